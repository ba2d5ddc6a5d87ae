/*
 * Turns a nullable terminal status into the Swedish text shown to the user, and returns an empty
 * string whenever there is nothing to show.
 */
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Helper
{
    public class StatusTextBuilder
    {
        public static string ToString(StatusType? status)
        {
            // A null status yields an empty string, the same as NotSet.
            if(!status.HasValue) 
                return "";

            if (status != null)
            {
                switch (status)
                {
                    // default shares the NotSet branch, so a value cast from an integer outside
                    // the enum also yields an empty string instead of throwing.
                    default:
                    case StatusType.NotSet:
                        return "";

                    case StatusType.WaitForCard:
                        return "Presentera kort";

                    case StatusType.WaitForPin:
                        return "Ange pin";

                    case StatusType.Connecting:
                        return "Ansluter...";

                    case StatusType.Connected:
                        return "Ansluten";

                    case StatusType.Disconnected:
                        return "Nedkopplad";

                    case StatusType.Sending:
                        return "Skickar data";

                    case StatusType.Receiving:
                        return "Tar emot data";

                    case StatusType.Finished:
                        return "Klar";

                    // This text tells the user that the terminal is waiting for manual entry.
                    case StatusType.WaitForUserInput:
                        return "Väntar på manuell inmatning";
                }
            }
            return "";
        }
    }
}
