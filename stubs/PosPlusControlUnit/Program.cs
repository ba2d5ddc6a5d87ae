// Starts the PosPlus control unit stand-in (see PosPlusPeer.cs) as its own program on one end of a
// serial line (e.g. a socat pty pair; run with LD_PRELOAD=stubs/ptyserial/libptyserial.so):
//   mono PosPlusControlUnit.exe <port>
// It answers until stdin is closed or the process is stopped.
using System;

namespace PosPlusControlUnit
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var unit = new PosPlusPeer())
            {
                unit.Start(args[0]);
                Console.WriteLine("PosPlus stand-in on " + args[0]);
                while (Console.ReadLine() != null)
                {
                }
            }
            return 0;
        }
    }
}
