using System.Diagnostics;
using System.IO;

namespace LorbeDor.Client.AutoRecovery
{
    /// <summary>
    /// Starts the database auto-recovery tool (MfEseAutoRecTool, installed beside the program) when
    /// the database cannot be read, and removes what a recovery run left once the database opens
    /// again.
    /// </summary>
    public static class RecoveryManager
    {
        public const string ToolName = "MfEseAutoRecTool.exe";
        public const string RecoveryFolder = "AutoRecovery";

        /// <summary>Starts the tool on the data folder with the error that was met; throws when it cannot be started.</summary>
        public static void RunTool(string dataPath, string errorMessage, string programPath)
        {
            string tool = Path.Combine(programPath, ToolName);
            if (!File.Exists(tool))
                throw new FileNotFoundException("The auto-recovery tool is not installed.", tool);
            Process.Start(new ProcessStartInfo(tool, "\"" + dataPath + "\" \"" + (errorMessage ?? "").Replace("\"", "'") + "\"") { UseShellExecute = false });
        }

        /// <summary>Removes the recovery tool's working folder under the data folder.</summary>
        public static void CleanUp(string dataPath)
        {
            string folder = Path.Combine(dataPath ?? "", RecoveryFolder);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}
