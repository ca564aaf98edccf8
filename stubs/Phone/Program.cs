// Stand-in phone, the executable: starts the app, prints its screen, and reads one command a line from
// standard input until quit (or the end of the input).
using System;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            PhoneHost phone;
            try
            {
                phone = PhoneHost.Start(args, Console.WriteLine);
            }
            catch (ArgumentException ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine("usage: Phone [--server HOST:PORT] [--package NAME] [--data DIR] [--tablet] [--lang CODE] [--position LAT,LON] [--activity \"Type, Assembly\"]");
                return 2;
            }
            Console.WriteLine(phone.Screen());
            string riga;
            while ((riga = Console.ReadLine()) != null)
            {
                riga = riga.Trim();
                if (riga == "")
                    continue;
                if (riga == "quit")
                    break;
                Console.WriteLine("> " + riga);
                Console.WriteLine(phone.Do(riga));
            }
            phone.Stop();
            // the app's own threads end on their own; the phone is switched off
            Environment.Exit(0);
            return 0;
        }
    }
}
