/*
 * Holds an endpoint's output and input sequence numbers, both starting at 999.
 */
namespace Belrirex.Connect2T
{
    internal class TargetEndPoint
    {
        public int OutputSeqNr = 999;
        public int InputSeqNr = 999;

        public TargetEndPoint()
        {
        }
    }
}
