// Stand-in for the shop's booking server: `dotnet run --project stubs/BookingServer [-- --port N]` listens on 127.0.0.1:2806.
using System;
using System.Threading;

namespace BookingServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int porta = 2806;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--port" && !int.TryParse(args[i + 1], out porta))
                {
                    Console.Error.WriteLine("Porta non valida: " + args[i + 1]);
                    return 1;
                }
            }
            ServerPrenotazioni server = ServerPrenotazioni.Avvia(porta);
            server.Registro = true;
            Console.WriteLine("Server di prenotazione (stand-in) in ascolto su http://127.0.0.1:" + server.Porta + "/  (Ctrl+C per fermarlo)");

            ManualResetEvent fine = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; fine.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => fine.Set();
            fine.WaitOne();
            server.Ferma();
            return 0;
        }
    }
}
