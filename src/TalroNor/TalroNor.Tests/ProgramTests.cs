/*
 * Runs the built TalroNor program as a child process against a one-request local HTTP server, then
 * checks its exit code, its console output and the files it leaves beside the input XML. Prepara
 * supplies the temporary folder, the endpoint URL and a task that yields what the server received.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class ProgramTests
{
    // Ejecuta TalroNor como proceso hijo: código de salida y lo que imprime.
    static (int, string) Run(params string[] args)
    {
        // The test assembly's output folder must contain TalroNor.dll; only standard output is
        // captured.
        var p = Process.Start(new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "TalroNor.dll"), .. args]) { RedirectStandardOutput = true });
        // Reading all the output before WaitForExit keeps the child from blocking on a full pipe.
        var salida = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return (p.ExitCode, salida);
    }

    // Crea pedido.xml en una carpeta temporal y un servidor que guarda cuerpo y Content-Type y responde con un eco.
    static (string, string, Task<(string, string)>) Prepara(int status)
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(dir + "/pedido.xml", "<pedido>ñ</pedido>");
        // Binding to port 0 lets the OS choose a free port; the listener is stopped so
        // HttpListener can take that port.
        var t = new TcpListener(IPAddress.Loopback, 0);
        t.Start();
        var url = $"http://localhost:{((IPEndPoint)t.LocalEndpoint).Port}/";
        t.Stop();
        var h = new HttpListener();
        h.Prefixes.Add(url);
        h.Start();
        return (dir, url + "getMultiDataWSDL.php", Task.Run(() =>
        {
            // The task answers just one request, so each Prepara server serves one program run.
            var c = h.GetContext();
            var body = new StreamReader(c.Request.InputStream).ReadToEnd();
            c.Response.StatusCode = status;
            c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("eco:" + body));
            c.Response.Close();
            return (body, c.Request.ContentType);
        }));
    }

    [Fact]
    public async Task EnviaPedidoYGuardaRespuesta()
    {
        var (dir, url, recibido) = Prepara(200);
        Assert.Equal(0, Run(dir + "/pedido.xml", url).Item1);
        Assert.Equal(("<pedido>ñ</pedido>", "application/soap+xml"), await recibido);
        Assert.Equal("eco:<pedido>ñ</pedido>", File.ReadAllText(dir + "/zallanex_response.xml"));
    }

    [Fact]
    public void InformaDelError()
    {
        Assert.Equal((1, "Número de parámetros incorrecto\n"), Run());
        var (dir, url, _) = Prepara(500);
        // Only the last case reaches the server, which answers 500.
        foreach (var (args, motivo) in new[] { (new[] { dir + "/pedido.xml", "ftp://x/" }, "La URL informada es incorrecta"), ([dir + "/no.xml"], "No se ha encontrado el fichero"), ([dir + "/pedido.xml", url], "(500)") })
        {
            Assert.Equal(1, Run(args).Item1);
            Assert.Contains(motivo, File.ReadAllText(dir + "/error.txt"));
            // Removing error.txt keeps a previous case's message from satisfying the next check.
            File.Delete(dir + "/error.txt");
            Assert.False(File.Exists(dir + "/zallanex_response.xml"));
        }
    }
}
