// Stand-in for the phone (the Android host's part): loads one of the apps, gives it a private home folder,
// points its SharedConfig at the booking service, starts it on the Android stand-in, then reads one command
// a line from standard input and prints the screen after each.
//
//   dotnet run --project stubs/Device -- admin|customer [--service URL] [--data DIR]
//
// Commands: tap ID | type ID TEXT | item LIST_ID N | dialog BUTTON_TEXT | back | push KEY=VALUE ... |
//           press TEXT | write HINT_OR_TEXT = VALUE | input N TEXT | scroll LIST_ID | notification N |
//           token | boot | sms FROM TEXT | link URL | script METHOD [DATA] | calendar |
//           screen | quit   (a line starting with # is skipped)
using System;
using System.Collections.Generic;
using System.IO;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0 || !Phone.Apps.ContainsKey(args[0]))
            {
                Console.Error.WriteLine("usage: Device admin|customer [--service URL] [--data DIR]");
                return 2;
            }
            string service = "http://127.0.0.1:5000/BookItSvc.svc/";
            string data = Path.Combine(Path.GetTempPath(), "tellelio-device", args[0]);
            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--service") service = args[i + 1];
                else if (args[i] == "--data") data = args[i + 1];
            }

            var phone = new Phone(args[0], service, data);
            phone.Start();
            Console.Write(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                Console.WriteLine("> " + line);
                try { phone.Command(line); }
                catch (Exception e) { Console.WriteLine("! " + e.Message); }
                Console.Write(phone.Screen());
            }
            return 0;
        }
    }
}
