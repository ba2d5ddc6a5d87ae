// Starts the Apps HUB order API stand-in (stubs/HttpStandIn/AppsOrderApi.cs) as its own program:
//   mono AppsOrderApi.exe [username] [password]
// It prints its URL, the value for the voucher printing program's Apps.Url setting, and answers
// until standard input is closed or the process is stopped. Orders are placed with it by POST
// /api/order (see orders/ beside this file).
using System;

namespace AppsOrderApi
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string username = args.Length > 0 ? args[0] : "voucher";
            string password = args.Length > 1 ? args[1] : "secret";
            using (var api = new StandIns.AppsOrderApi(username, password))
            {
                Console.WriteLine(api.Url);
                Console.Out.Flush();
                while (Console.ReadLine() != null)
                {
                }
            }
            return 0;
        }
    }
}
