// Starts the control unit stand-in (see ControlUnitStandIn.cs) as its own program:
//   mono TeldeLorControlUnit.exe [port] [user] [password]
// It prints the connection string to give the POS as its control unit connection string, and
// answers until stdin is closed or the process is stopped.
using System;

namespace TeldeLorControlUnit
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            string user = args.Length > 1 ? args[1] : "pos";
            string password = args.Length > 2 ? args[2] : "secret";
            using (var unit = new ControlUnitStandIn(user, password))
            {
                unit.Start(port);
                Console.WriteLine(unit.ConnectionString);
                Console.Out.Flush();
                while (Console.ReadLine() != null)
                {
                }
            }
            return 0;
        }
    }
}
