/*
 * Event data for PimDotNet.Display, holding the text read from the paypoint object's display
 * field.
 */
using System;

namespace Dradario.Bribera.PaypointIntegration.Pim
{
    internal class PimDisplayEventArgs : EventArgs
    {
        public string Message { get; private set; }

        public PimDisplayEventArgs(string message)
        {
            Message = message;
        }
    }
}
