// Part of the stand-in that replaces the app's three REST services (stubs/PortalServer): the
// command line. `PortalServer.exe [port]` serves dados.json from its own folder on
// http://127.0.0.1:port/ (default 8080) until Enter, end of input or Ctrl-C.
using System;
using System.IO;

namespace PortalServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var porta = args.Length > 0 ? int.Parse(args[0]) : 8080;
            var servidor = new ServidorPortal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dados.json"));
            Console.WriteLine(servidor.Iniciar(porta));
            Console.ReadLine();
            servidor.Parar();
        }
    }
}
