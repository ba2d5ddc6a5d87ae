/*
 * Holds the latest version, update message and download URL received from the server, setting
 * HasChanges when any of them changes. RunningVersion is rebuilt on every read from the bootstrap
 * version number and revision. Assigning LatestVersion recomputes IsUpToDate with AppVer, which
 * compares up to four dot-separated numeric parts.
 */
namespace Dradario.Isupos.Client.Base.Modules.MessageCenter
{
    using System;
    using log4net;
    using Newtonsoft.Json;
    using System.Reflection;

    public class VersionInformation
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public bool IsUpToDate { get; private set; }
        public bool HasChanges { get; set; }

        private string _latestVersion;
        public string LatestVersion
        {
            get
            {
                return _latestVersion;
            }
            set
            {
                if (_latestVersion != value) HasChanges = true;
                _latestVersion = value;
                if (RunningVersion == _latestVersion)
                {
                    IsUpToDate = true;
                }
                else
                {
                    IsUpToDate = !AppVer.IsGreater(new AppVer(RunningVersion), new AppVer(_latestVersion));
                }
            }
        }

        public string RunningVersion
        {
            get
            {
                // Joined with a dot and recomputed on every read.
                return String.Format("{0}.{1}", Cashier.BootstrapVersionNumber, Cashier.BootstrapRevision);
            }
        }

        private string _updateMessage;
        public string UpdateMessage
        {
            get
            {
                return _updateMessage;
            }
            set
            {
                if (_updateMessage != value) HasChanges = true;
                _updateMessage = value;
            }
        }

        private string _downloadURL;
        public string DownloadURL
        {
            get
            {
                return _downloadURL;
            }
            set
            {
                if (_downloadURL != value) HasChanges = true;
                _downloadURL = value;
            }
        }

        class AppVer
        {
            static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            public int A { get; set; }
            public int B { get; set; }
            public int C { get; set; }
            public int D { get; set; }
            public AppVer()
            {
            }
            /// <summary>
            /// Missing or non-numeric parts stay 0 and parts after the fourth are ignored, so
            /// "1.2.x" gives 1,2,0,0. A null string throws inside the try, is logged, and leaves
            /// every part at 0.
            /// </summary>
            public AppVer(string ver)
            {
                try
                {
                    var vSplit = ver.Split('.');
                    if (vSplit.Length > 0)
                    {
                        int I = 0;
                        int.TryParse(vSplit[0], out I);
                        A = I;
                    }
                    if (vSplit.Length > 1)
                    {
                        int I = 0;
                        int.TryParse(vSplit[1], out I);
                        B = I;
                    }
                    if (vSplit.Length > 2)
                    {
                        int I = 0;
                        int.TryParse(vSplit[2], out I);
                        C = I;
                    }
                    if (vSplit.Length > 3)
                    {
                        int I = 0;
                        int.TryParse(vSplit[3], out I);
                        D = I;
                    }

                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }

            /// <summary>
            /// Compares part by part from A to D and returns true only if newVer is strictly
            /// greater; equal versions give false.
            /// </summary>
            static public bool IsGreater(AppVer oldVer, AppVer newVer)
            {
                if (newVer.A > oldVer.A) return true;
                if (newVer.A == oldVer.A && newVer.B > oldVer.B) return true;
                if (newVer.A == oldVer.A && newVer.B == oldVer.B && newVer.C > oldVer.C) return true;
                if (newVer.A == oldVer.A && newVer.B == oldVer.B && newVer.C == oldVer.C && newVer.D > oldVer.D) return true;
                return false;
            }
        }
    }
}
