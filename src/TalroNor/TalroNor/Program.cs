using System;
using System.IO;
using System.Net;

namespace TalroNor
{
    class Program
    {
        private static string xml_file = "";
        private static string xml_dir = "";
        private static string ws_url = "https://servicios.supplier.example/electro/getMultiDataWSDL.php";

        static void Main(string[] args)
        {
            // Comprobar parámetros de entrada.
            if (args.Length == 0) ExitWithError("Número de parámetros incorrecto");

            // El primer parámetro es el fichero de la petición.
            xml_file = args[0];
            // Errors and the response go here; a bare file name gives an empty directory, so the
            // response lands in the working directory and error.txt is skipped.
            xml_dir = Path.GetDirectoryName(xml_file);

            // El segundo llega opcionalmente.
            if (args.Length > 1)
            {
                Uri uriResult;
                bool result = Uri.TryCreate(args[1], UriKind.Absolute, out uriResult)
                    && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
                // Only absolute http or https URLs replace the default endpoint.
                if (result) ws_url = args[1];
                else ExitWithError("La URL informada es incorrecta");
            }

            // Comprobar que el fichero existe.
            if (!File.Exists(xml_file))
            {
                ExitWithError("No se ha encontrado el fichero");
            }
            EnviaPedido();
        }

        private static void ExitWithError(string error)
        {
            // Guardar error y finalizar.
            if (Directory.Exists(xml_dir))
            {
                // Guardar el error en el directorio.
                File.WriteAllText(Path.Combine(xml_dir, "error.txt"), error);
            }
            Console.WriteLine(error);
            // Exit never returns, so callers need no return after ExitWithError.
            Environment.Exit(1);
        }

        private static void EnviaPedido()
        {
            try
            {
                // Leer el fichero.
                string request = File.ReadAllText(xml_file);
                // Lanzar consulta y guardar resultado.
                WebClient client = new WebClient();
                client.Headers.Add("Content-Type", "application/soap+xml");

                // UploadString posts the file text as the request body.
                string reply = client.UploadString(ws_url, request);

                // Guardar la respuesta.
                File.WriteAllText(Path.Combine(xml_dir, "zallanex_response.xml"), reply);
            }
            catch (Exception ex)
            {
                // Read, network and write failures all end here with exit code 1.
                ExitWithError(ex.Message);
            }
        }
    }
}
