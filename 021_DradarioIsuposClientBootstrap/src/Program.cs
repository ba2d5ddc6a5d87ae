/*
 * Starts the cashier client. Main picks a mode from the command line, and the constructor sets up
 * WinForms rendering before running Bootstrap. Bootstrap settles the data folder, points the log
 * file into it, creates the cache, log and image folders, loads the display language and registers
 * a cashier UI module and a datastore with a Base.Main instance. StartApplication then hands
 * control to that instance. The order matters: the data path must be final before logging and the
 * datastore use it.
 */
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using System;
using System.Reflection;
using System.Runtime;
using System.Security.Permissions;
using System.Windows.Forms;
using System.IO;

using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.EsentDatastore;
using Dradario.Isupos.Client.CashierUI;

namespace Dradario.Isupos.Client.Bootstrap
{
    public class Program
    {
	    /// <summary>
	    /// Logger named after the Program type; it is only usable for file output after Bootstrap
	    /// redirects the appender.
	    /// </summary>
	    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	    
	    /// <summary>
	    /// Null until Bootstrap assigns it, so StartApplication must only run after that
	    /// assignment.
	    /// </summary>
	    protected Dradario.Isupos.Client.Base.Main main;
	    /// <summary>
	    /// Used only by the dbexport, dump and dbimport modes; stays null unless a caller passes
	    /// it.
	    /// </summary>
	    private string file;

	    [STAThread]
	    static void Main(string[] args)
	    {
		    // With arguments present, only "-cli" as the first one starts anything; any other
		    // argument constructs nothing and Main returns.
		    if (args.Length >= 1) {
			    if (args[0] == "-cli") {
				    new Program("cli");
			    }			
		    } else {
			    new Program("ui");
		    }
	    }

	    public Program(string param, string file = null)
	    {
		    this.file = file;
		    Application.EnableVisualStyles();
		    Application.SetCompatibleTextRenderingDefault(false);		

		    Bootstrap(param);
	    }

	    public void Bootstrap(string param)
	    {

		    Assembly b = Assembly.GetExecutingAssembly();
		    System.Version version = b.GetName().Version;
		    string shortversion = String.Format("{0}.{1}.{2}", version.Major,version.Minor,version.Build);
		    string displayversion = String.Format("{0}.{1}.{2} {3}", version.Major,version.Minor,version.Build,Dradario.Isupos.Client.Base.LocaleManager.Legal);
		    string fullversion = displayversion;


            // Check if one of the older data folders exists and use it
		    // Do this before loading datapath or datastore
		    String path = Application.CommonAppDataPath;
            // Replace changes nothing unless CommonAppDataPath contains "ISUPOS\Kassa". The
            // AffärsIT folder wins over the RenlaRel one when both exist.
            String currentpath = path.Replace("ISUPOS\\Kassa", "AffärsIT\\ISUPOS Kassa");
            String temppath = path.Replace("ISUPOS\\Kassa", "RenlaRel\\ISUPOS Kassa");

                if (Directory.Exists(currentpath))
                {
                    path = currentpath;
                }
                else if(Directory.Exists(temppath))
                {
                    path = temppath;
                }


		    log4net.Config.XmlConfigurator.Configure();

		    // Setup logging to path for logfile
		    // This must be done after path is set to correct value
		    Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
		    // Only the appender named "LogFileAppender" is moved; if the configuration has none,
		    // logging keeps its configured target.
		    foreach(IAppender app in hierarchy.Root.Appenders) {
			    if(app is FileAppender && app.Name.Equals("LogFileAppender")) {
				    FileAppender fa = (FileAppender)app;
				    // Set the path to directory specific fr this user.
				    // Use system setting for making/opening
				    string logFileLocation = path + @"\Logfiles\ISUPOS\Logfile.txt";
				    fa.File = logFileLocation;
				    // log4net applies a changed File property only after ActivateOptions, so
				    // without this call the log would still open at the old location.
				    fa.ActivateOptions();
			    }
		    }

		    log.Info("Application start. Version: " + displayversion + ", Revision: " + version.Revision.ToString());
		    log.Info("Using datapath: " + path);

		    // Create missing folders
		    if (!Directory.Exists(path + @"\cache")) {
			    Directory.CreateDirectory(path + @"\cache");
		    }

		    if (!Directory.Exists(path + @"\cache\central")) {
			    Directory.CreateDirectory(path + @"\cache\central");
		    }

		    if (!Directory.Exists(path + @"\cache\visma")) {
			    Directory.CreateDirectory(path + @"\cache\visma");
		    }

		    if (!Directory.Exists(path + @"\Logfiles\CashGuard"))
		    {
			    Directory.CreateDirectory(path + @"\Logfiles\CashGuard");
		    }

		    if (!Directory.Exists(path + @"\images")) {
			    Directory.CreateDirectory(path + @"\images");
		    }

		    if (!Directory.Exists(path + @"\images\Hotkeys")) {
			    Directory.CreateDirectory(path + @"\images\Hotkeys");
		    }

		    // The language name must be set before Load, which reads translations for that name.
		    Dradario.Bribera.Translation.Manager.LanguageName = Dradario.Isupos.Client.Base.LocaleManager.DefaultDisplayLanguage;
			Dradario.Bribera.Translation.Manager.Load();
			
		    //Start program
		    main = new Dradario.Isupos.Client.Base.Main();
		    main.SetBootstrapVersion(displayversion, version.Revision.ToString(), shortversion);
		    main.SetAppDataPath(path);
			
			Dradario.Isupos.Client.CashierUI.CashUI cui = new Dradario.Isupos.Client.CashierUI.CashUI();
            Fentelor.DbManager.Datastore ed = new Fentelor.DbManager.Datastore(path);
            // Both modules are registered before StartApplication, so whichever mode runs has its
            // UI and data storage in place.
            main.SetAssembly(ModuleTypeEnum.UI, cui);
			main.SetAssembly(ModuleTypeEnum.DataStorage, ed);
	    
        	StartApplication(param);
	    }

	    // "postinstall" starts nothing here: the folder and language set-up in Bootstrap is its job.
	    private void StartApplication(string param) {
		    // An unrecognised mode matches no branch, and the method returns without starting
		    // anything.
		    if (param == "cli") {
			    main.StartCLI();
		    } else if (param == "ui") {
			    main.StartUI();
		    } else if (param == "who") {
			    main.StartWhoAmI();
		    } else if (param == "dbexport" || param == "dump") {
			    // "dump" runs the same export path and differs only in passing true as the second
			    // argument.
			    main.StartDbExport(file, param == "dump");
		    } else if (param == "dbimport") {
			    main.StartDbImport(file);
		    }
	    }
    }
}
