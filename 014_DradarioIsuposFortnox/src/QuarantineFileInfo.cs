/*
 * Tracks one cached report file for one access token and decides, on a growing back-off schedule,
 * when a resend may be tried. Connector keeps these in a static list, reads Resend before each
 * attempt, and sets MarkForDelete after a successful send or an unreadable file, after which the
 * file is never tried again. Reading Resend has a side effect: each true result counts a retry and
 * stamps LastSend, so it must be read only once per attempt.
 */
using System;

namespace Dradario.Isupos.Fortnox
{
    public class QuarantineFileInfo
    {
        /// <summary>
        /// Retries starts at zero, so the first Resend read returns true without looking at
        /// LastSend.
        /// </summary>
        public QuarantineFileInfo(string accessToken, string filename)
        {
            AccessToken = accessToken;
            Filename = filename;
            Retries = 0;
            LastSend = new DateTime(1970, 1, 1);
        }

        public string AccessToken { get; private set; }
        public string Filename { get; private set; }
        /// <summary>
        /// Counts granted attempts, not failures: it grows on each true read of Resend, whatever
        /// the send's outcome.
        /// </summary>
        private int Retries { get; set; }
        public DateTime LastSend { get; private set; }
        public bool MarkForDelete { get; set; }

        /// <summary>
        /// True if we should try to resend the file to Fortnox.
        /// </summary>
        public bool Resend
        {
            get
            {
                bool ret = false;
                // Wait since LastSend grows with Retries: 1, 2, 5, 10, 15, 20, 30, 45, 60 and 90
                // minutes. For example, after the second granted attempt (Retries 2) the next is
                // allowed only once more than 2 minutes have passed.
                switch (Retries)
                {
                    case 0:
                        ret = true;
                        break;
                    case 1:
                        if (LastSend.AddMinutes(1) < DateTime.Now)
                        {
                            ret = true;
                        }
                        break;
                    case 2:
                        if (LastSend.AddMinutes(2) < DateTime.Now)
                        {
                            ret = true;
                        }
                        break;
                    case 3:
                        if (LastSend.AddMinutes(5) < DateTime.Now)
                        {
                            ret = true;
                        }
                        break;
                    case 4:
                        if (LastSend.AddMinutes(10) < DateTime.Now)
                        {
                            ret = true;
                        }
                        break;
                    case 5:
                        if (LastSend.AddMinutes(15) < DateTime.Now)
                        {
                            ret = true;
                        }
                        break;
                    case 6:
                        if (LastSend.AddMinutes(20) < DateTime.Now)
                        {
                            ret = true;
                        }
                        break;
                    case 7:
                        if (LastSend.AddMinutes(30) < DateTime.Now)
                        {
                            ret = true;
                        }
                        break;
                    case 8:
                        if (LastSend.AddMinutes(45) < DateTime.Now)
                        {
                            ret = true;
                        }
                        break;
                    case 9:
                        if (LastSend.AddMinutes(60) < DateTime.Now)
                        {
                            ret = true;
                        }
                        break;
                    case 10:
                        if (LastSend.AddMinutes(90) < DateTime.Now)
                        {
                            ret = true;
                        }
                        break;
                    // From the eleventh granted attempt on, every further try waits more than 120
                    // minutes.
                    default:
                        if (LastSend.AddMinutes(120) < DateTime.Now)
                        {
                            ret = true;
                        }
                        break;
                }

                // Only a granted read updates state, so denied reads never restart the wait.
                if (ret)
                {
                    Retries++;
                    LastSend = DateTime.Now;
                }

                return ret;
            }
        }
    }
}
