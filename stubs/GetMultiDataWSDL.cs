// Sustituto del servicio getMultiDataWSDL.php del proveedor, para ejecutar TalroNor donde ese servicio no se alcanza.
using System.Net;
using System.Text;
using System.Xml.Linq;

XNamespace soap = "http://www.w3.org/2003/05/soap-envelope";
var listener = new HttpListener();
listener.Prefixes.Add($"http://localhost:{args[0]}/");
listener.Start();
while (true)
{
    var c = listener.GetContext();
    string reply;
    try
    {
        // Primer elemento del Body: se responde con <nombre>Response y sus hijos.
        var op = XDocument.Load(c.Request.InputStream).Root.Element(soap + "Body").Elements().First();
        reply = new XElement(soap + "Envelope", new XElement(soap + "Body", new XElement(op.Name + "Response", op.Nodes()))).ToString();
        c.Response.ContentType = "application/soap+xml";
    }
    catch (Exception ex)
    {
        c.Response.StatusCode = 500;
        reply = ex.Message;
    }
    Console.WriteLine($"{c.Request.Url} {c.Response.StatusCode}");
    c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply));
    c.Response.Close();
}
