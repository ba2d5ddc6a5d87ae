/*
 * Starts the point-of-sale client in one of several modes: the full WinForms cashier UI, a
 * command-line cashier, a who-am-I query, or a database export or import. Every mode first calls
 * Initialize, which sets up the datastore, the thread culture and the static Cashier hub. The UI
 * path then probes the signing key, checks the database, writes default settings, builds the
 * control box, terminals and background managers, and starts the central service client. After
 * that it runs the message loop and tears everything down in a fixed order once the main form
 * closes. Most state lives in static Cashier members and in persisted settings, so the order of
 * calls here matters.
 */
using Dradario.Isupos.CentralAPI;
using Dradario.Isupos.CentralAPI.Model;
using Dradario.Isupos.Client.Base.Data.Central;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.Base.LicenseHandler;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base.Modules.ArticleUpdater;
using Dradario.Isupos.Client.Base.Modules.DataBackup;
using Dradario.Isupos.Client.Base.Modules.MessageCenter;
using Dradario.Isupos.Client.Base.Modules.ReceiptSender;
using Dradario.Isupos.Client.ControlBox;
using Dradario.Isupos.Client.ReceiptPrinting;
using Dradario.Isupos.PayworksLib;
using Dradario.Bribera.Translation;
using Dradario.Isupos.UiManager;
using FenviFen.Cashier;
using FenviFen.LicenseHandler;
using FenviFen.WebAPI;
using log4net;
using LorbeDor.Client.AutoRecovery;
using LorbeDor.Integration.Baxi.Lib;
using LorbeDor.Signing;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BriberaMain = Dradario.Isupos.Client.Base.Main;

namespace Dradario.Isupos.Client.Base
{
  /// <summary>
  /// Entry-point class for the client. A host calls SetAssembly, SetBootstrapVersion and
  /// SetAppDataPath as needed, then exactly one Start method; each Start method calls Initialize
  /// itself.
  /// </summary>
  public class Main
  {
    /// <summary>
    /// Control box handed to Cashier.CB by Initialize; StartCLI also stores the box it creates
    /// here, while StartUI assigns Cashier.CB directly.
    /// </summary>
    protected IControlBox _controlBox;
    /// <summary>
    /// Created and started in StartUI; because it is a WinForms timer, its Tick runs on the UI
    /// thread and only while the message loop is pumping.
    /// </summary>
    protected System.Windows.Forms.Timer sendCacheTimer;
    protected Cashier _cashier = new Cashier();
    /// <summary>
    /// Default datastore, replaceable through SetAssembly with ModuleTypeEnum.DataStorage; the
    /// replacement must happen before a Start method, since Initialize wires the migration
    /// callbacks onto this instance and publishes it as Cashier.DS.
    /// </summary>
    protected Datastore _datastore = new Datastore();
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Injects a module built by the host: the UI object goes straight into the static Cashier.UI,
    /// the datastore into this instance. Any other enum value is ignored, and a wrongly typed obj
    /// throws InvalidCastException at the cast.
    /// </summary>
    public void SetAssembly(ModuleTypeEnum type, object obj)
    {
      switch (type)
      {
        case ModuleTypeEnum.UI:
          Cashier.UI = (CashUI) obj;
          break;
        case ModuleTypeEnum.DataStorage:
          this._datastore = (Datastore) obj;
          break;
      }
    }

    /// <summary>
    /// When majorVerNum is omitted, the major version is the text before the first dot of verNum,
    /// e.g. "3.14.2" gives "3" and "7" gives "7"; verNum must then be non-null or Split throws.
    /// </summary>
    public void SetBootstrapVersion(string ver, string rev, string verNum, string majorVerNum = null)
    {
      Cashier.BootstrapVersion = ver;
      Cashier.BootstrapRevision = rev;
      Cashier.BootstrapVersionNumber = verNum;
      Cashier.BootstrapMajorVersion = majorVerNum ?? verNum.Split('.')[0];
    }

    /// <summary>
    /// Command-line cashier. Unlike StartUI there is no signing probe, no database language check
    /// and no WPF resource setup; defaults are written before the license is built so that
    /// LicenseKey exists, and the license is built before the control box because the control box
    /// reads Cashier.LIC.SerialNumber.
    /// </summary>
    public void StartCLI()
    {
        Initialize();
        Cashier.ConnectToDatabase();
        PresetSettings();
        Dradario.Isupos.Client.Base.Data.Receipt.ReceiptEntry.RoundingType = LocaleManager.RoundingType;
        Main.PresetAccountSettings();
        Cashier.LIC = new ISULicense((string) Cashier.GetSetting("LicenseKey"), this.GetCompanyOrgNumber());
        Cashier.CB = this._controlBox = this.CreateAndInitControlBox();
        var cash = new CashCLI();
        cash.Start();
    }

    /// <summary>
    /// Only Initialize runs before WhoAmI, so the database is never connected in this mode.
    /// </summary>
    public void StartWhoAmI()
    {
        Initialize();
        var cashCli = new CashCLI();
        cashCli.WhoAmI();
    }

    /// <summary>
    /// Headless export. A failed signing probe aborts before the database is touched. Export errors
    /// are reduced to their message on the console, and the database is disconnected whether or not
    /// the export succeeded.
    /// </summary>
    public void StartDbExport(string path, bool asJsonZip)
    {
      this.Initialize();

      try
      {
        // Signing a fixed string serves as a probe: any exception from the signer is treated as a
        // broken installation.
        RSASiging.Sign("I'm so lonley!");
      }
      catch
      {
        BriberaMain.log.Fatal((object) "The program installation is corrupt. Please reinstall the program.");
        int num = (int) MessageBox.Show("The program installation is corrupt. Please reinstall the program.", "Fatal error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return;
      }
      Cashier.ConnectToDatabase();
      // VAT rates and accounts are loaded before the export, unlike the import path, which does
      // not load them.
      Cashier.SetVatAndAccounts();
      try
      {
        BackupManager backupManager = new BackupManager();
        backupManager.ExportPath = path;
        backupManager.AsJsonZip = asJsonZip;
        string str = backupManager.Export();
        BriberaMain.log.Info((object) str);
        Console.WriteLine(str);
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.Message);
      }
      Cashier.DisconnectFromDatabase();
    }

    public void DisconnectFromDatabase()
    {
        Cashier.DisconnectFromDatabase();
    }

    /// <summary>
    /// Headless import of a backup file; same probe and disconnect pattern as StartDbExport, and
    /// the result text from Import is both logged and printed.
    /// </summary>
    public void StartDbImport(string filename)
    {
      this.Initialize();

      try
      {
        RSASiging.Sign("I'm so lonley!");
      }
      catch
      {
        BriberaMain.log.Fatal((object) "The program installation is corrupt. Please reinstall the program.");
        int num = (int) MessageBox.Show("The program installation is corrupt. Please reinstall the program.", "Fatal error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return;
      }
      Cashier.ConnectToDatabase();
      try
      {
        string str = new BackupManager().Import(filename);
        BriberaMain.log.Info((object) str);
        Console.WriteLine(str);
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.Message);
      }
      Cashier.DisconnectFromDatabase();
    }

    /// <summary>
    /// Must be set before StartUI if the recovery tool should see the right folder, since
    /// AttachDatabase passes Cashier.CommonAppDataPath to RecoveryManager.
    /// </summary>
    public void SetAppDataPath(string appDataPath) => Cashier.CommonAppDataPath = appDataPath;

    /// <summary>
    /// Creates a WPF Application object only when none exists, so WPF-based parts of the UI can
    /// resolve the merged button dictionary inside this WinForms process; constructing it also
    /// makes it Application.Current, which the next line relies on.
    /// </summary>
    public static void EnsureApplicationResources()
    {
      if (System.Windows.Application.Current != null)
        return;

      System.Windows.Application application = new System.Windows.Application();
      // OnExplicitShutdown keeps the WPF application alive when WPF windows close; it ends only
      // through RemoveApplicationResources.
      application.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
      System.Windows.Application.Current.Resources.MergedDictionaries.Add(System.Windows.Application.LoadComponent(new Uri("/Dradario.Isupos.Client.CashierUI;component/ResourceDictionaries/ButtonDictionary.xaml", UriKind.Relative)) as System.Windows.ResourceDictionary);
    }

    /// <summary>
    /// Counterpart of EnsureApplicationResources; called at the very end of StartUI, and does
    /// nothing if no WPF application exists.
    /// </summary>
    public static void RemoveApplicationResources()
    {
      if (System.Windows.Application.Current == null)
        return;
      System.Windows.Application.Current.Shutdown();
    }

    /// <summary>
    /// Full cashier start-up and shutdown; returns only after the main form or the registration
    /// form has closed and all services are stopped.
    /// </summary>
    public void StartUI()
    {
      EnsureApplicationResources();
      Initialize();

      // A failed probe returns before the database is opened, so nothing needs to be torn down.
      if (!TrySign()) return;

      // AttachDatabase leaves the database disconnected on every failure path, so returning here
      // is enough.
      if (!AttachDatabase())
      {
        log.Info((object) "All closed down!");
        return;
      }

      ReportDocument.Legal = LocaleManager.Legal;

      // SystemDefault lets the operating system choose the TLS version; the callback accepts a
      // server certificate only when validation reported no policy errors.
      ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.SystemDefault;
      ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback((sender, certificate, chain, errors) => { return errors == SslPolicyErrors.None; });

      // The lambda reads Cashier.DS at call time, so it resolves through whichever datastore
      // Initialize published.
      Dradario.Isupos.Client.Base.Data.Article.ArticleEntry.Resolve = s => Cashier.DS.ArticleDatastore.GetArticleEntry(s);
      EventManager.Log.ApplicationStart("");
      Cashier.VismaWcf = new VismaServiceIntegration();
      Cashier.CentralWcf = new CentralServiceIntegration();
      // A UI injected through SetAssembly is kept; otherwise the default CashUI is created here,
      // before any code below touches Cashier.UI.
      if (Cashier.UI == null)
        Cashier.UI = new CashUI();

      // Defaults must exist before the migrations and reads that follow, e.g. ControlBoxType and
      // LCDType are read without a null check further down.
      PresetSettings();

      Dradario.Isupos.Client.Base.Data.Receipt.ReceiptEntry.RoundingType = LocaleManager.RoundingType;

      // The theme migration must precede reading SelectedThemeName into the theme manager, so a
      // retired theme name never reaches ReApplyTheme.
      MigrateCentralServiceUrl();
      MigrateSelectedTheme();
      SetUseAccountCodesOnArticles();
      SetLcdType();
      Dradario.Isupos.UiManager.Themes.Manager.DesiredThemeName = Cashier.GetSettingString("SelectedThemeName");
      Cashier.UI.ReApplyTheme();
      Dradario.Isupos.Client.Base.Data.Article.ArticleEntry.DefaultPriceListId = Cashier.GetSettingString("DefaultPriceList");
      // The current price list starts empty on each launch; only the default comes from settings.
      Dradario.Isupos.Client.Base.Data.Article.ArticleEntry.CurrentPriceListId = "";
      Main.PresetAccountSettings();
      // Runs after PresetAccountSettings so the account and VAT settings it loads already have
      // their defaults.
      Cashier.SetVatAndAccounts();
      Main.SetDatabaseCreatedDate();
      // The license is rebuilt from the stored key and org number on every start; an empty key
      // later sends the user to the registration form.
      Cashier.LIC = new ISULicense((string) Cashier.GetSetting("LicenseKey"), this.GetCompanyOrgNumber());
      Cashier.DS.RunDataMigration();
      this.sendCacheTimer = new System.Windows.Forms.Timer();
      this.sendCacheTimer.Tick += new EventHandler(this.sendCacheTimer_Tick);
      // 30000 ms, so pending cache data is offered to the central service every 30 seconds while
      // the UI runs.
      this.sendCacheTimer.Interval = 30000;
      this.sendCacheTimer.Start();
      // Built after Cashier.LIC because CreateAndInitControlBox passes the license serial number
      // to Connect.
      Cashier.CB = this.CreateAndInitControlBox();
      Cashier.CTerm = new Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment.BabsPaymentForm();
      Cashier.WestTerminal = new Dradario.Isupos.Client.Base.Modules.WestInt();
      Cashier.PaypointTerminal = new PayPoint();
      Cashier.PayworksTerminal = new PayworksTerminal();
      Cashier.BelrirexTerminal = new BelrirexTerminal();
      Cashier.BaxiTerminal = new BaxiTerminal();
      Cashier.StartCashGuard();
      Cashier.IsUpdatingFromVisma = false;
      Cashier.IsExitingApplication = false;
      Cashier.CashDrawerWatchdog = new Dradario.Isupos.Client.Base.Modules.DrawerWatchdog.DrawerHandler();
      Cashier.CashDrawerWatchdog.DrawerClosed += (EventHandler<EventArgs>) ((sender, e) => EventManager.Log.CloseDrawer(""));
      // Each opening raises the persisted decimal counter by one, e.g. 41 becomes 42; a missing
      // counter reads as 0 and becomes 1.
      Cashier.CashDrawerWatchdog.DrawerOpened += (EventHandler<EventArgs>) ((sender, e) =>
      {
        EventManager.Log.OpenDrawer("");
        decimal setting = Cashier.GetSetting<decimal>("__drawer_open_count_total", 0M);
        ++setting;
        Cashier.SetSetting("__drawer_open_count_total", (object) setting);
      });
      Cashier.CampaignManager = new Dradario.Isupos.Client.Base.Modules.Discount.CampaignManager();
      Cashier.DiscountManager = new Dradario.Isupos.Client.Base.Modules.Discount.DiscountManager();
      // StartCentralAPI must come before LoadCentralUsers, which does nothing when Cashier.Central
      // is null.
      Cashier.StartCentralAPI();
      this.LoadCentralUsers();
      Main.StartCentralLinks();
      Dradario.Isupos.Client.Base.Modules.VoucherExport.Export.ResendCache();
      Cashier.ArticleSetManager = new Dradario.Isupos.Client.Base.Modules.ArticleSet.ArticleSetManager();
      Cashier.ArticleSetManager.Enable();
      Dradario.Isupos.Client.Base.Modules.QuickButtons.QuickButtonManager.Init();
      Dradario.Isupos.Client.Base.Modules.Orders.OrderManager.StartResender();
      Dradario.Isupos.Client.Base.Modules.AggregatedOrder.AggregatedOrderManager.Start();
      log.Info((object) "Starting CashUI");
      // PresetSettings writes an empty LicenseKey when none exists, so a fresh installation shows
      // only the registration form; in that branch no terminals are connected and the central
      // Service is never started, but the shutdown sequence below still runs.
      if (Cashier.LIC.LicenseKey == "")
      {
        Application.Run((Form) Cashier.UI.RegisterForm());
      }
      else
      {
        if (Cashier.LIC.IsDemoLicense)
          Cashier.UI.Text = "LorbeDor Kassa  DEMO";
        // A missing StartInFullScreen setting counts as full screen.
        if (this.ShouldStartInFullScreen())
        {
          ((Form) Cashier.UI).FormBorderStyle = FormBorderStyle.None;
          ((Form) Cashier.UI).WindowState = FormWindowState.Maximized;
        }
        else
        {
          ((Form) Cashier.UI).FormBorderStyle = FormBorderStyle.Sizable;
          ((Form) Cashier.UI).WindowState = FormWindowState.Normal;
        }
        Cashier.LCD.On();
        Cashier.InitalizeVGADisplay();
        Cashier.LoadWarningSound();
        Cashier.CashDrawerWatchdog.StarWatchdog();
        // RegisterClient queues the authority check, which can set or clear __isLockedDown; the
        // same object is stopped after the message loop ends.
        Dradario.Isupos.CentralAPI.Central central = this.RegisterClient();
        Service.Start(central);
        ReceiptSenderManager.Start();
        Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice.InvoiceSender.SenderManager.Start();
        Main.ConnectTerminals();
        // A locked register waits 10 seconds and reads the flag again, giving the authority task
        // queued by RegisterClient a chance to clear it. If it is still set, only a message is
        // shown and the message loop never starts.
        if ((bool) Cashier.GetSetting("__isLockedDown"))
        {
          Thread.Sleep(10000);
          if ((bool) Cashier.GetSetting("__isLockedDown"))
          {
            int num = (int) MessageBox.Show(Manager.Tr("Denna kassa har spärrats och kan ej användas.") + Environment.NewLine + Environment.NewLine + Manager.Tr("Upplåsning kan göras av Soldatix. ") + Environment.NewLine + Environment.NewLine + Manager.Tr("") + Environment.NewLine + Manager.Tr("E-post: support@vendor.example"), Manager.Tr("Spärrad kassa"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
          }
          else
          {
            Cashier.UI.PostInitializer();
            Application.Run((Form) Cashier.UI);
          }
        }
        else
        {
          try
          {
            // Automatic end-of-day gets a 60-second grace period from now before the manager is
            // initialized.
            Dradario.Isupos.Client.Base.Modules.AutomaticEOD.AutomaticEodSettings.GraceTime = DateTime.Now.AddSeconds(60.0);
            Dradario.Isupos.Client.Base.Modules.AutomaticEOD.AutomaticEODManager.Instance.Initialize();
            Cashier.UI.PostInitializer();

            // Exceptions that escape the main form's message loop are logged as fatal and shutdown
            // continues normally.
            Application.Run(Cashier.UI);
          }
          catch (Exception ex)
          {
            Main.log.Fatal((object) ex);
          }
        }

        // Baxi is disconnected here only when its setting is on, before the central Service is
        // stopped.
        if (Cashier.GetSetting<bool>("BaxiActive", false))
          Cashier.BaxiTerminal.Disconnect();
        Service.Stop(central);
      }
      // Set only when a demo-license factory reset is performed; it triggers deleting local
      // receipt and report folders after the database is closed.
      bool flag = false;
      object setting1 = Cashier.GetSetting("__factoryReset_lvl_1__");
      // The reset flag may be absent (null), hence the null check before the cast; a non-demo
      // license ignores the flag entirely, and it is then left in place.
      if (setting1 != null && (bool) setting1 && Cashier.LIC.IsDemoLicense)
      {
        flag = true;
        // Clearing the reset flag first makes the reset one-shot; the counters below are then
        // zeroed with the same types PresetSettings uses for them.
        Cashier.SetSetting("__factoryReset_lvl_1__", (object) null);
        Cashier.SetSetting("__currentCash", (object) 0M);
        Cashier.SetSetting("__float", (object) 0M);
        Cashier.SetSetting("__forceRegisterCash", (object) true);
        Cashier.SetSetting("__drawerOpened", (object) 0M);
        Cashier.SetSetting("__receiptCancel", (object) 0M);
        Cashier.SetSetting("__grandSales", (object) 0M);
        Cashier.SetSetting("__grandReturn", (object) 0M);
        Cashier.SetSetting("__ZReportLastReceipt", (object) 0);
        Cashier.SetSetting("__drawer_open_count_total", (object) 0M);
        Cashier.SetSetting("__proforma_count", (object) 0M);
        Cashier.SetSetting("__proforma_sum", (object) 0M);
        Cashier.SetSetting("__canceled_receipt_sum", (object) 0M);
        Cashier.SetSetting("__pay_in_count", (object) 0M);
        Cashier.SetSetting("__pay_in_sum", (object) 0M);
        Cashier.SetSetting("__pay_out_count", (object) 0M);
        Cashier.SetSetting("__pay_out_sum", (object) 0M);
        Cashier.SetSetting("__floatChange", (object) 0M);
        ArticleSynchronizer.ResetLastUpdateTime();
      }

      // Shutdown stops the producers (article sync, order resenders, central queue, managers,
      // cache timer) before the hardware and the event log, and closes the database only after the
      // application-end event has been logged.
      ArticleSynchronizer.Stop();
      Dradario.Isupos.Client.Base.Modules.AggregatedOrder.AggregatedOrderManager.Stop();
      Dradario.Isupos.Client.Base.Modules.Orders.OrderManager.StopResender();
      Cashier.CTerm.Cleanup();
      Cashier.Central.ClearQueue();
      Cashier.Central.Stop();
      Cashier.CampaignManager.Disable();
      Cashier.ArticleSetManager.Disable();
      this.sendCacheTimer.Stop();
      Cashier.LCD.Off();
      Cashier.CashDrawerWatchdog.StopWatchdog();
      EventManager.Log.ApplicationEnd("");
      Thread.Sleep(500);
      Cashier.DisconnectFromDatabase();
      // The WPF application is shut down last, after every component that might still use its
      // resources is stopped.
      RemoveApplicationResources();
      if (flag)
      {
        // Folders are taken relative to the current working directory, e.g. <cwd>\Data\Receipt and
        // <cwd>\Data\Reports; both deletions share one try, so a failure on the first skips the
        // second, and errors are only logged.
        string currentDirectory = Directory.GetCurrentDirectory();
        string path1 = string.Format("{0}\\Data\\Receipt", (object) currentDirectory);
        string path2 = string.Format("{0}\\Data\\Reports", (object) currentDirectory);
        try
        {
          Directory.Delete(path1, true);
          Directory.Delete(path2, true);
        }
        catch (Exception ex)
        {
          Main.log.Error((object) "Error while purging demo data.", ex);
        }
      }
      log.Info((object) "All closed down!");
    }

    /// <summary>Connects each card terminal whose setting is on.</summary>
    private static void ConnectTerminals()
    {
      if (Cashier.GetSetting<bool>("WestActive", false))
        Cashier.WestTerminal.Connect();
      if (Cashier.GetSetting<bool>("PaypointActive", false))
        Cashier.PaypointTerminal.Connect();
      if (Cashier.GetSetting<bool>("PayworksActive", false))
        Cashier.PayworksTerminal.Connect();
      if (Cashier.GetSetting<bool>("BelrirexActive", false))
        Cashier.BelrirexTerminal.Connect();
      if (Cashier.GetSetting<bool>("BaxiActive", false))
        Cashier.BaxiTerminal.Connect();
    }

    /// <summary>With the central service on: whether the server answers (Cashier.HasInternet), and the article sync.</summary>
    private static void StartCentralLinks()
    {
      if (!Cashier.IsCentralServiceActive)
        return;
      Cashier.CheckInternet();
      if (ArticleSynchronizer.AutoStartEnabled)
        ArticleSynchronizer.Start();
    }

    /// <summary>
    /// Same signing probe as the export and import paths; returns false after logging and showing a
    /// fatal message, so StartUI stops before attaching the database.
    /// </summary>
    private static bool TrySign()
    {
      try
      {
        RSASiging.Sign("I'm so lonley!");
      }
      catch
      {
        log.Fatal((object) "The program installation is corrupt. Please reinstall the program.");
        int num = (int) MessageBox.Show("The program installation is corrupt. Please reinstall the program.", "Fatal error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Chooses the control box implementation from the ControlBoxType setting, matched
    /// case-insensitively against "posplus"; any other value, including the default CleanCash,
    /// selects the hub. The setting must already exist, because a null value would throw at
    /// ToLower.
    /// </summary>
    private IControlBox CreateAndInitControlBox()
    {
      IControlBox obj;
      if (((string) Cashier.GetSetting("ControlBoxType")).ToLower() == "posplus")
      {
        obj = new PosPlusControlBox();

        // Both the wait dialog and the heartbeat error dialog lock the cashier while shown and
        // unlock it when hidden, using the same two handlers.
        obj.ShowWaitDialog += new EventHandler<EventArgs>(this._controlBox_OnShowDialogs);
        obj.HideWaitDialog += new EventHandler<EventArgs>(this._controlBox_OnHideDialogs);
        obj.ShowHeartBeatErrorDialog += new EventHandler<EventArgs>(this._controlBox_OnShowDialogs);
        obj.HideHeartBeatErrorDialog += new EventHandler<EventArgs>(this._controlBox_OnHideDialogs);
        obj.RequestingApplicationCloseDown += new EventHandler<EventArgs>(this._controlBox_RequestingApplicationCloseDown);
      }
      else
      {
        obj = (IControlBox) new CleanCashControlBoxHub();
        List<HubConnectionInformation> sublegalCC = new List<HubConnectionInformation>();
        // Collects one hub connection per sub-legal entity that has a non-blank control unit
        // connection string, paired with that entity's org number; entities without one are
        // skipped.
        SubLegal.Manager.GetList(false).Where<Dradario.Isupos.Client.Base.Data.SubLegalEntity>((Func<Dradario.Isupos.Client.Base.Data.SubLegalEntity, bool>) (e => !string.IsNullOrWhiteSpace(e.CleanCashConnectionString))).ToList<Dradario.Isupos.Client.Base.Data.SubLegalEntity>().ForEach((Action<Dradario.Isupos.Client.Base.Data.SubLegalEntity>) (e => sublegalCC.Add(new HubConnectionInformation()
        {
          ConnectionString = e.CleanCashConnectionString,
          OrgNumber = e.CompanyOrgNr
        })));
        // The main company's org number is passed separately from the sub-legal list, together
        // with the external-unit flag, which defaults to false.
        bool setting = Cashier.GetSetting<bool>("ControlBox.ExternCCU", false);
        ((CleanCashControlBoxHub) obj).SetupHub(Cashier.GetSettingString("CompanyOrgNr"), sublegalCC, setting);
      }
      // Both implementations report control-unit information through the shared reporter
      // singleton.
      obj.RegisterReportAction(new Action<string, ControlUnitInformation>(ControlUnitInformationReporter.Instance.Report));
      // The DisableCC setting is honoured only when Swedish functions are on; in every other
      // locale the control box is always disabled.
      if (LocaleManager.UseSwedishFunctions)
        obj.DisableControlBox = (bool) Cashier.GetSetting("DisableCC");
      else
        obj.DisableControlBox = true;
      // Connect runs for both branches and even when the box is disabled; it uses the license
      // serial number, so Cashier.LIC must be set beforehand.
      obj.Connect(Cashier.LIC.SerialNumber, Cashier.GetSettingString("CompanyOrgNr"), Cashier.GetSettingString("CashierNumber"), Cashier.GetSettingString("CleanCashConnectionString"), null, true);
      return obj;
    }

    /// <summary>
    /// Writes the creation date only once. It uses receipt number 1's completion time when that
    /// receipt exists, or now when there is no receipt; a first receipt without a completion time
    /// writes nothing, so the check repeats on the next start.
    /// </summary>
    private static void SetDatabaseCreatedDate()
    {
      if (Cashier.GetSetting("__DatabaseCreatedDate") != null)
        return;
      Dradario.Isupos.Client.Base.Data.Receipt.ReceiptEntry receiptEntry = Cashier.DS.ReceiptDatastore.GetReceiptEntry(1, "");
      if (receiptEntry == null)
      {
        Cashier.SetSetting("__DatabaseCreatedDate", DateTime.Now);
      }
      else
      {
        if (!receiptEntry.TransactionCompletedTime.HasValue)
          return;
        Cashier.SetSetting("__DatabaseCreatedDate", receiptEntry.TransactionCompletedTime.Value);
      }
    }

    /// <summary>
    /// Seeds accounting defaults; each account number and its label are written together only when
    /// the account key is missing, so values already stored are never overwritten. Labels go
    /// through the translation manager except the fixed and empty ones.
    /// </summary>
    private static void PresetAccountSettings()
    {
      if (Cashier.GetSetting("AccountSaleServiceVat0") == null)
      {
        Cashier.SetSetting("AccountSaleServiceVat0", 3044);
        Cashier.SetSetting("AccountSaleServiceVat0_Label", Manager.Tr("Tjänster"));
      }

      if (Cashier.GetSetting("AccountSaleServiceVat1") == null)
      {
        Cashier.SetSetting("AccountSaleServiceVat1", 3043);
        Cashier.SetSetting("AccountSaleServiceVat1_Label", Manager.Tr("Tjänster"));
      }

      if (Cashier.GetSetting("AccountSaleServiceVat2") == null)
      {
        Cashier.SetSetting("AccountSaleServiceVat2", 3042);
        Cashier.SetSetting("AccountSaleServiceVat2_Label", Manager.Tr("Tjänster"));
      }

      if (Cashier.GetSetting("AccountSaleServiceVat3") == null)
      {
        Cashier.SetSetting("AccountSaleServiceVat3", 3041);
        Cashier.SetSetting("AccountSaleServiceVat3_Label", Manager.Tr("Tjänster"));
      }

      if (Cashier.GetSetting("AccountSaleServiceVat4") == null)
      {
        Cashier.SetSetting("AccountSaleServiceVat4", 0);
        Cashier.SetSetting("AccountSaleServiceVat4_Label", Manager.Tr("Tjänster"));
      }

      if (Cashier.GetSetting("AccountSaleServiceVat5") == null)
      {
        Cashier.SetSetting("AccountSaleServiceVat5", 0);
        Cashier.SetSetting("AccountSaleServiceVat5_Label", Manager.Tr("Tjänster"));
      }

      if (Cashier.GetSetting("AccountSaleServiceVat6") == null)
      {
        Cashier.SetSetting("AccountSaleServiceVat6", 0);
        Cashier.SetSetting("AccountSaleServiceVat6_Label", Manager.Tr("Tjänster"));
      }

      if (Cashier.GetSetting("AccountSaleGoodsVat0") == null)
      {
        Cashier.SetSetting("AccountSaleGoodsVat0", 3054);
        Cashier.SetSetting("AccountSaleGoodsVat0_Label", Manager.Tr("Varor"));
      }

      if (Cashier.GetSetting("AccountSaleGoodsVat1") == null)
      {
        Cashier.SetSetting("AccountSaleGoodsVat1", 3053);
        Cashier.SetSetting("AccountSaleGoodsVat1_Label", Manager.Tr("Varor"));
      }

      if (Cashier.GetSetting("AccountSaleGoodsVat2") == null)
      {
        Cashier.SetSetting("AccountSaleGoodsVat2", 3052);
        Cashier.SetSetting("AccountSaleGoodsVat2_Label", Manager.Tr("Varor"));
      }

      if (Cashier.GetSetting("AccountSaleGoodsVat3") == null)
      {
        Cashier.SetSetting("AccountSaleGoodsVat3", 3051);
        Cashier.SetSetting("AccountSaleGoodsVat3_Label", Manager.Tr("Varor"));
      }

      if (Cashier.GetSetting("AccountSaleGoodsVat4") == null)
      {
        Cashier.SetSetting("AccountSaleGoodsVat4", 0);
        Cashier.SetSetting("AccountSaleGoodsVat4_Label", Manager.Tr("Varor"));
      }

      if (Cashier.GetSetting("AccountSaleGoodsVat5") == null)
      {
        Cashier.SetSetting("AccountSaleGoodsVat5", 0);
        Cashier.SetSetting("AccountSaleGoodsVat5_Label", Manager.Tr("Varor"));
      }

      if (Cashier.GetSetting("AccountSaleGoodsVat6") == null)
      {
        Cashier.SetSetting("AccountSaleGoodsVat6", 0);
        Cashier.SetSetting("AccountSaleGoodsVat6_Label", Manager.Tr("Varor"));
      }

      if (Cashier.GetSetting("AccountSaleGiftcardVat0") == null)
      {
        Cashier.SetSetting("AccountSaleGiftcardVat0", 2421);
        Cashier.SetSetting("AccountSaleGiftcardVat0_Label", Manager.Tr("Presentkort"));
      }

      if (Cashier.GetSetting("AccountSaleCouponVat0") == null)
      {
        Cashier.SetSetting("AccountSaleCouponVat0", 2420);
        Cashier.SetSetting("AccountSaleCouponVat0_Label", Manager.Tr("Övrigt"));
      }

      if (Cashier.GetSetting("AccountSalePrepayVat0") == null)
      {
        Cashier.SetSetting("AccountSalePrepayVat0", 2420);
        Cashier.SetSetting("AccountSalePrepayVat0_Label", Manager.Tr("Övrigt"));
      }

      if (Cashier.GetSetting("AccountSaleCashRefundSlipVat0") == null)
      {
        Cashier.SetSetting("AccountSaleCashRefundSlipVat0", 2420);
        Cashier.SetSetting("AccountSaleCashRefundSlipVat0_Label", Manager.Tr("Tillgodokvitto"));
      }

      if (Cashier.GetSetting("AccountSaleDebitVat0") == null)
      {
        Cashier.SetSetting("AccountSaleDebitVat0", 2420);
        Cashier.SetSetting("AccountSaleDebitVat0_Label", Manager.Tr("Övrigt"));
      }

      if (Cashier.GetSetting("AccountSaleValueCardVat0") == null)
      {
        Cashier.SetSetting("AccountSaleValueCardVat0", 2420);
        Cashier.SetSetting("AccountSaleValueCardVat0_Label", Manager.Tr("Värdekort"));
      }

      if (Cashier.GetSetting("AccountPaymentCard") == null)
      {
        Cashier.SetSetting("AccountPaymentCard", 1920);
        Cashier.SetSetting("AccountPaymentCard_Label", Manager.Tr("Kortbetalning"));
      }

      if (Cashier.GetSetting("AccountPaymentCash") == null)
      {
        Cashier.SetSetting("AccountPaymentCash", 1910);
        Cashier.SetSetting("AccountPaymentCash_Label", Manager.Tr("Kassa"));
      }

      // If the alias is missing it gets a first value here, but on a database that also lacks the
      // check account the block below overwrites the alias with the same value it writes as the
      // label.
      if (Cashier.GetSetting("AccountPaymentCheckAlias") == null)
        Cashier.SetSetting("AccountPaymentCheckAlias", "Swish");

      if (Cashier.GetSetting("AccountPaymentCheck") == null)
      {
        Cashier.SetSetting("AccountPaymentCheck", 1930);
        Cashier.SetSetting("AccountPaymentCheck_Label", Manager.Tr("Vipps"));
        Cashier.SetSetting("AccountPaymentCheckAlias", "Vipps");
      }

      if (Cashier.GetSetting("AccountPaymentInternalGiftcard") == null)
      {
        Cashier.SetSetting("AccountPaymentInternalGiftcard", 1910);
        Cashier.SetSetting("AccountPaymentInternalGiftcard_Label", Manager.Tr("Kassa"));
      }

      if (Cashier.GetSetting("AccountPaymentExternalGiftcard") == null)
      {
        Cashier.SetSetting("AccountPaymentExternalGiftcard", 1910);
        Cashier.SetSetting("AccountPaymentExternalGiftcard_Label", Manager.Tr("Kassa"));
      }

      if (Cashier.GetSetting("AccountPaymentCoupon") == null)
      {
        Cashier.SetSetting("AccountPaymentCoupon", 1910);
        Cashier.SetSetting("AccountPaymentCoupon_Label", Manager.Tr("Kassa"));
      }

      if (Cashier.GetSetting("AccountPaymentPrepay") == null)
      {
        Cashier.SetSetting("AccountPaymentPrepay", 1910);
        Cashier.SetSetting("AccountPaymentPrepay_Label", Manager.Tr("Kassa"));
      }

      if (Cashier.GetSetting("AccountPaymentDebit") == null)
      {
        Cashier.SetSetting("AccountPaymentDebit", 1910);
        Cashier.SetSetting("AccountPaymentDebit_Label", Manager.Tr("Kassa"));
      }

      if (Cashier.GetSetting("AccountPaymentValueCard") == null)
      {
        Cashier.SetSetting("AccountPaymentValueCard", 1910);
        Cashier.SetSetting("AccountPaymentValueCard_Label", Manager.Tr("Värdekort"));
      }

      // The four custom payment slots start with account 0 and an empty label.
      if (Cashier.GetSetting("AccountPaymentOwn0") == null)
      {
        Cashier.SetSetting("AccountPaymentOwn0", 0);
        Cashier.SetSetting("AccountPaymentOwn0_Label", "");
      }

      if (Cashier.GetSetting("AccountPaymentOwn1") == null)
      {
        Cashier.SetSetting("AccountPaymentOwn1", 0);
        Cashier.SetSetting("AccountPaymentOwn1_Label", "");
      }

      if (Cashier.GetSetting("AccountPaymentOwn2") == null)
      {
        Cashier.SetSetting("AccountPaymentOwn2", 0);
        Cashier.SetSetting("AccountPaymentOwn2_Label", "");
      }

      if (Cashier.GetSetting("AccountPaymentOwn3") == null)
      {
        Cashier.SetSetting("AccountPaymentOwn3", 0);
        Cashier.SetSetting("AccountPaymentOwn3_Label", "");
      }

      if (Cashier.GetSetting("AccountPaymentKlarna") == null)
      {
        Cashier.SetSetting("AccountPaymentKlarna", 1950);
        Cashier.SetSetting("AccountPaymentKlarna_Label", "Klarna");
      }

      if (Cashier.GetSetting("AccountPaymentCashRefundSlip") == null)
      {
        Cashier.SetSetting("AccountPaymentCashRefundSlip", 1955);
        Cashier.SetSetting("AccountPaymentCashRefundSlip_Label", Manager.Tr("Tillgodokvitto"));
      }

      if (Cashier.GetSetting("AccountOutputVat0") == null)
      {
        Cashier.SetSetting("AccountOutputVat0", 0);
        Cashier.SetSetting("AccountOutputVat0_Label", "");
      }

      if (Cashier.GetSetting("AccountOutputVat1") == null)
      {
        Cashier.SetSetting("AccountOutputVat1", 2630);
        Cashier.SetSetting("AccountOutputVat1_Label", Manager.Tr("Utgående mva 10%"));
      }

      if (Cashier.GetSetting("AccountOutputVat2") == null)
      {
        Cashier.SetSetting("AccountOutputVat2", 2620);
        Cashier.SetSetting("AccountOutputVat2_Label", Manager.Tr("Utgående mva 15%"));
      }

      if (Cashier.GetSetting("AccountOutputVat3") == null)
      {
        Cashier.SetSetting("AccountOutputVat3", 2610);
        Cashier.SetSetting("AccountOutputVat3_Label", Manager.Tr("Utgående mva 25%"));
      }

      if (Cashier.GetSetting("AccountOutputVat4") == null)
      {
        Cashier.SetSetting("AccountOutputVat4", 0);
        Cashier.SetSetting("AccountOutputVat4_Label", "");
      }

      if (Cashier.GetSetting("AccountOutputVat5") == null)
      {
        Cashier.SetSetting("AccountOutputVat5", 0);
        Cashier.SetSetting("AccountOutputVat5_Label", "");
      }

      if (Cashier.GetSetting("AccountOutputVat6") == null)
      {
        Cashier.SetSetting("AccountOutputVat6", 0);
        Cashier.SetSetting("AccountOutputVat6_Label", "");
      }

      if (Cashier.GetSetting("AccountRounding") == null)
      {
        Cashier.SetSetting("AccountRounding", 3740);
        Cashier.SetSetting("AccountRounding_Label", Manager.Tr("Öresutjämning"));
      }

      if (Cashier.GetSetting("AccountOtherAllowances") == null)
      {
        Cashier.SetSetting("AccountOtherAllowances", 3999);
        Cashier.SetSetting("AccountOtherAllowances_Label", Manager.Tr("Övriga ersättningar och intäkter"));
      }

      // Single values without labels are seeded through SetSettingIfNotExists.
      Cashier.SetSettingIfNotExists("AccountPrepaymentBalanceExVat", 2421);
      Cashier.SetSettingIfNotExists("AccountPrepaymentBalanceVat", 2422);
      Cashier.SetSettingIfNotExists("AccountFortnoxOrderSales", 0);
      // Each VAT rate is normalized to decimal: a missing rate gets its default (Vat1 10, Vat2 15,
      // Vat3 25, the rest 0), and a rate stored as int is rewritten as decimal, e.g. 12 becomes
      // 12M. The type checks use the value read before the default was written, so a freshly
      // defaulted rate is not touched again.
      object vat0 = Cashier.GetSetting("Vat0");
      if (vat0 == null)
        Cashier.SetSetting("Vat0", 0M);
      if (vat0 is int)
      {
        int vat0Whole = (int) vat0;
        Cashier.SetSetting("Vat0", (decimal) vat0Whole);
      }

      object vat1 = Cashier.GetSetting("Vat1");
      if (vat1 == null)
        Cashier.SetSetting("Vat1", 10M);
      if (vat1 is int)
      {
        int vat1Whole = (int) vat1;
        Cashier.SetSetting("Vat1", (decimal) vat1Whole);
      }

      object vat2 = Cashier.GetSetting("Vat2");
      if (vat2 == null)
        Cashier.SetSetting("Vat2", 15M);
      if (vat2 is int)
      {
        int vat2Whole = (int) vat2;
        Cashier.SetSetting("Vat2", (decimal) vat2Whole);
      }

      object vat3 = Cashier.GetSetting("Vat3");
      if (vat3 == null)
        Cashier.SetSetting("Vat3", 25M);
      if (vat3 is int)
      {
        int vat3Whole = (int) vat3;
        Cashier.SetSetting("Vat3", (decimal) vat3Whole);
      }

      object vat4 = Cashier.GetSetting("Vat4");
      if (vat4 == null)
        Cashier.SetSetting("Vat4", 0M);
      if (vat4 is int)
      {
        int vat4Whole = (int) vat4;
        Cashier.SetSetting("Vat4", (decimal) vat4Whole);
      }

      object vat5 = Cashier.GetSetting("Vat5");
      if (vat5 == null)
        Cashier.SetSetting("Vat5", 0M);
      if (vat5 is int)
      {
        int vat5Whole = (int) vat5;
        Cashier.SetSetting("Vat5", (decimal) vat5Whole);
      }

      object vat6 = Cashier.GetSetting("Vat6");
      if (vat6 == null)
        Cashier.SetSetting("Vat6", 0M);
      if (vat6 is int)
      {
        int vat6Whole = (int) vat6;
        Cashier.SetSetting("Vat6", (decimal) vat6Whole);
      }

      // Rate slot 3 is the default VAT type, which matches the 25 default written above.
      Cashier.SetSettingIfNotExists("DefaultVatType", 3);
      Cashier.SetSettingIfNotExists("DefaultArticleType", 0);
      if (Cashier.GetSetting("AccountSaleGoodsMarginProfit") == null)
      {
        Cashier.SetSetting("AccountSaleGoodsMarginProfit", 3220);
        Cashier.SetSetting("AccountSaleGoodsMarginProfit_Label", Manager.Tr("Vinstmarginalvaror"));
      }

      if (Cashier.GetSetting("AccountBuyGoodsMarginProfit") == null)
      {
        Cashier.SetSetting("AccountBuyGoodsMarginProfit", 4220);
        Cashier.SetSetting("AccountBuyGoodsMarginProfit_Label", Manager.Tr("Inköp Vinstmarginalvaror"));
      }

      if (Cashier.GetSetting("AccountOutputVatMarginProfit") == null)
      {
        Cashier.SetSetting("AccountOutputVatMarginProfit", 2616);
        Cashier.SetSetting("AccountOutputVatMarginProfit_Label", Manager.Tr("Utgående moms Vinstmarginalvaror"));
      }

      // Margin-profit VAT follows the same missing-or-int normalization as Vat0 to Vat6.
      object vatMarginProfit = Cashier.GetSetting("VatMarginProfit");
      if (vatMarginProfit == null)
        Cashier.SetSetting("VatMarginProfit", 25M);
      if (vatMarginProfit is int)
      {
        int vatMarginProfitWhole = (int) vatMarginProfit;
        Cashier.SetSetting("VatMarginProfit", (decimal) vatMarginProfitWhole);
      }

      // Without the _Update marker the margin-profit rate is forced to 25 even if another value
      // was stored, e.g. 12 becomes 25; the timestamp marker then makes this a one-time step.
      if (Cashier.GetSetting("VatMarginProfit_Update") == null)
      {
        Cashier.SetSetting("VatMarginProfit", 25M);
        Cashier.SetSetting("VatMarginProfit_Update", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
      }

      Cashier.SetSettingIfNotExists("__NO_SALE_DONE_SINCE_LAST_CLOSURE", true);
      Cashier.SetSettingIfNotExists("ReceiptImageFile", "");
      Cashier.SetSettingIfNotExists("ReceiptImageMaxHeight", 30f);
      Cashier.SetSettingIfNotExists("ReceiptImageMaxWidth", 72f);
      Cashier.SetSettingIfNotExists("OrderButtonName", "Order");
      Cashier.SetSettingIfNotExists("CentralServiceNameSetting", 1);
      // The control-unit information starts as the JSON of an empty collection.
      Cashier.SetSettingIfNotExists("ControlUnit.Overall.Information", new ControlUnitInformationCollection().ToJson());
      try
      {
        // Keeps the check payment label equal to its alias on every start, e.g. alias "A" with
        // label "B" gives label "A"; any failure is only logged.
        string checkAlias = Cashier.GetSetting<string>("AccountPaymentCheckAlias", "");
        string checkLabel = Cashier.GetSetting<string>("AccountPaymentCheck_Label", "");
        if (checkAlias != checkLabel)
        {
          Cashier.SetSetting("AccountPaymentCheck_Label", checkAlias);
        }
      }
      catch (Exception ex)
      {
        log.Fatal("Unable to handle FPT-388 bugfix!", ex);
      }
    }

    /// <summary>
    /// Missing setting means full screen; a stored non-bool value would throw at the cast.
    /// </summary>
    private bool ShouldStartInFullScreen()
    {
      object setting = Cashier.GetSetting("StartInFullScreen");
      return setting == null || (bool) setting;
    }

    /// <summary>
    /// Writes defaults for settings that do not exist yet, then runs the settings migrations, so
    /// every migration can assume these keys exist.
    /// </summary>
    private static void PresetSettings()
    {
      // An empty license key is what StartUI checks to show the registration form.
      Cashier.SetSettingIfNotExists("LicenseKey", (object) "");
      Cashier.SetSettingIfNotExists("__currentCash", 0M);
      Cashier.SetSettingIfNotExists("__float", 0M);
      Cashier.SetSettingIfNotExists("__floatChange", 0M);
      Cashier.SetSettingIfNotExists("__floatChangeCount", 0M);
      Cashier.SetSettingIfNotExists("__forceRegisterCash", (object) true);
      Cashier.SetSettingIfNotExists("__drawerOpened", 0M);
      Cashier.SetSettingIfNotExists("__receiptCancel", 0M);
      Cashier.SetSettingIfNotExists("CashierNumber", 1);
      Cashier.SetSettingIfNotExists("__grandSales", 0M);
      Cashier.SetSettingIfNotExists("__grandReturn", 0M);
      Cashier.SetSettingIfNotExists("__ZReportLastReceipt", 0);
      // The lock flag starts false; only the authority task in RegisterClient changes it
      // afterwards.
      Cashier.SetSettingIfNotExists("__isLockedDown", (object) false);
      Cashier.SetSettingIfNotExists("PosSerialNumber", (object) "DEMO");
      Cashier.SetSettingIfNotExists("BabsLanAddress", "");
      Cashier.SetSettingIfNotExists("BabsLanPort", 2000);
      Cashier.SetSettingIfNotExists("BabsComPort", 1);
      Cashier.SetSettingIfNotExists("BabsRs232Config", "");
      Cashier.SetSettingIfNotExists("BabsUseLan", true);
      Cashier.SetSettingIfNotExists("BabsActive", false);
      Cashier.SetSettingIfNotExists("WestActive", false);
      Cashier.SetSettingIfNotExists("WestTxnAddress", "203.0.113.42:55002");
      Cashier.SetSettingIfNotExists("WestConfigAddress", "203.0.113.42:55001");
      Cashier.SetSettingIfNotExists("WestTerminalPort", "3000");
      Cashier.SetSettingIfNotExists("VismaActive", false);
      Cashier.SetSettingIfNotExists("VismaUrl", "");
      Cashier.SetSettingIfNotExists("VismaUser", "");
      Cashier.SetSettingIfNotExists("VismaPass", "");
      Cashier.SetSettingIfNotExists("VismaDefaultCustomer", "");
      Cashier.SetSettingIfNotExists("VismaNotePerClosure", false);
      Cashier.SetSettingIfNotExists("StartInFullScreen", true);
      Cashier.SetSettingIfNotExists("ShowConsole", false);
      Cashier.SetSettingIfNotExists("DisableCC", false);
      // This default keeps CreateAndInitControlBox's unguarded ToLower from seeing null.
      Cashier.SetSettingIfNotExists("ControlBoxType", "CleanCash");
      Cashier.SetSettingIfNotExists("VismaServiceActive", false);
      Cashier.SetSettingIfNotExists("VismaServicePort", "");
      Cashier.SetSettingIfNotExists("VismaSericeHost", "");
      Cashier.SetSettingIfNotExists("CentralServiceActive", false);
      Cashier.SetSettingIfNotExists("CentralServiceUrl", "https://internal.vendor.example");
      Cashier.SetSettingIfNotExists("CentralServiceUsername", "");
      Cashier.SetSettingIfNotExists("CentralServicePassword", "");
      // The last-sync time starts at the Unix epoch, so the first article sync treats every
      // article as changed since then.
      Cashier.SetSettingIfNotExists("CentralServiceLastArticleSync", new DateTime(1970, 1, 1));
      Cashier.SetSettingIfNotExists("CentralServiceSynkOnLogin", false);
      Cashier.SetSettingIfNotExists("CentralServiceSyncAfterReceipt", false);
      Cashier.SetSettingIfNotExists("CentralParkedReceiptWarehousing", false);
      Cashier.SetSettingIfNotExists("CentralServiceUseCampaigns", true);
      Cashier.SetSettingIfNotExists("CentralWarnForUnupdatedArticles", true);
      Cashier.SetSettingIfNotExists("EnableCentralMemberCard", false);
      Cashier.SetSettingIfNotExists("EnableCentralCustomers", false);
      Cashier.SetSettingIfNotExists("CentralOrderV2Enable", false);
      Cashier.SetSettingIfNotExists("SerialLCDPort", "");
      Cashier.SetSettingIfNotExists("TableMarkerActive", false);
      Cashier.SetSettingIfNotExists("TableMarkerRequired", false);
      Cashier.SetSettingIfNotExists("UseAccountCodesOnArticles", false);
      // LCDType and SerialLCDPort are written as a pair, keyed on LCDType alone; if LCDType
      // exists, SerialLCDPort is left to the SetSettingIfNotExists call above.
      if ((string) Cashier.GetSetting("LCDType") == null)
      {
        Cashier.SetSetting("LCDType", "NONE");
        Cashier.SetSetting("SerialLCDPort", "");
      }
      Cashier.SetSettingIfNotExists("DefaultPriceList", "");
      Cashier.SetSettingIfNotExists("GiftCardScanSuffix", "");
      Cashier.SetSettingIfNotExists("PrepayScanPrefix", "");
      Cashier.SetSettingIfNotExists("PrepayScanSuffix", "");
      Cashier.SetSettingIfNotExists("NewGiftCardValidDays", 730);
      Cashier.SetSettingIfNotExists("NewValueCardValidDays", 360);
      Cashier.SetSettingIfNotExists("NewPrepayValidDays", 30);
      Cashier.SetSettingIfNotExists("VoucherPrinterName1", "");
      Cashier.SetSettingIfNotExists("VoucherPrinterName2", "");
      Cashier.SetSettingIfNotExists("VoucherPrinterName3", "");
      Cashier.SetSettingIfNotExists("VoucherPrinterName4", "");
      Cashier.SetSettingIfNotExists("VoucherPrinterName5", "");
      Cashier.SetSettingIfNotExists("ParkedReceiptSortOrder", 0);
      Cashier.SetSettingIfNotExists("PrintVoucher", 2);
      // The voucher number and its reset date are seeded together, keyed on VoucherNumber only.
      if (Cashier.GetSetting("VoucherNumber") == null)
      {
        Cashier.SetSetting("VoucherNumber", 0);
        Cashier.SetSetting("VoucherNumberLastReset", DateTime.Today);
      }
      Cashier.SetSettingIfNotExists("AutomaticDiscountForValueCard", false);
      Cashier.SetSettingIfNotExists("AutomaticDiscountForValueCardPercent", 0M);
      // CashGuard enablement and its port are also seeded as a pair, keyed on EnableCashGuard.
      if (Cashier.GetSetting("EnableCashGuard") == null)
      {
        Cashier.SetSetting("EnableCashGuard", false);
        Cashier.SetSetting("CashGuardPort", "");
      }
      Cashier.SetSettingIfNotExists("SIEExportAutomatic", false);
      Cashier.SetSettingIfNotExists("SIEExportPath", "C:\\");
      Cashier.SetSettingIfNotExists("SIEExportFilename", "ZDagrapport_{0}_{1}");
      Cashier.SetSettingIfNotExists("ReceiptPrinter80mm", true);
      Cashier.SetSettingIfNotExists("UseSecondaryMonitor", false);
      Cashier.SetSettingIfNotExists("SecondaryMonitorNumber", 1);
      Cashier.SetSettingIfNotExists("SecondaryMonitorRotatePictureTimeout", 30);
      Cashier.SetSettingIfNotExists("SecondaryMonitorImageDirectory", "");
      Cashier.SetSettingIfNotExists("SecondaryMonitorImageFilnamePattern", "");
      Cashier.SetSettingIfNotExists("SecondaryMonitorReceiptOrientation", 2);
      Cashier.SetSettingIfNotExists("FortnoxExportEODActive", false);
      Cashier.SetSettingIfNotExists("FortnoxEODVoucherSeries", "A");
      Cashier.SetSettingIfNotExists("FortnoxAccessToken", "");
      Cashier.SetSettingIfNotExists("FortnoxEODCostCenter", "");
      Cashier.SetSettingIfNotExists("FortnoxEODProject", "");
      // The client id is generated once per database and sent later in the ClientInfo header built
      // by RegisterClient.
      Cashier.SetSettingIfNotExists("__clientID", (object) Guid.NewGuid().ToString());
      Cashier.SetSettingIfNotExists("EnableCentralServiceOrder", false);
      Cashier.SetSettingIfNotExists("EnableCentralOrder", false);
      Cashier.SetSettingIfNotExists("PaypointActive", false);
      Cashier.SetSettingIfNotExists("PaypointPort", "");
      Cashier.SetSettingIfNotExists("PaypointBAX", "");
      Cashier.SetSettingIfNotExists("SelectedThemeName", "Light");
      Cashier.SetSettingIfNotExists("PayworksActive", false);
      Cashier.SetSettingIfNotExists("PayworksTestEnvironment", false);
      Cashier.SetSettingIfNotExists("PayworksCardReaderID", "");
      Cashier.SetSettingIfNotExists("PayworksMerchantID", "");
      Cashier.SetSettingIfNotExists("PayworksMerchantKey", "");
      Cashier.SetSettingIfNotExists("PayworksServerHost", "127.0.0.1");
      Cashier.SetSettingIfNotExists("PayworksServerPort", 8080);
      Cashier.SetSettingIfNotExists("PayworksRefundPin", "0000");
      Cashier.SetSettingIfNotExists("PayworksAutoBindTerminal", false);
      Cashier.SetSettingIfNotExists("PayworksBindTerminalId", "");
      Cashier.SetSettingIfNotExists("AskToPrintReceipt", false);
      Cashier.SetSettingIfNotExists("BelrirexActive", false);
      Cashier.SetSettingIfNotExists("BelrirexIP", "");
      Cashier.SetSettingIfNotExists("BelrirexPort", 1337);
      Cashier.SetSettingIfNotExists("BelrirexComPort", 0);
      Cashier.SetSettingIfNotExists("BelrirexBaudRate", 115200);
      Cashier.SetSettingIfNotExists("BelrirexUseSerial", false);
      Cashier.SetSettingIfNotExists("KlarnaEnable", false);
      Cashier.SetSettingIfNotExists("KlarnaCustomerLocale", "sv-SE");
      Cashier.SetSettingIfNotExists("KlarnaMerchantID", "");
      Cashier.SetSettingIfNotExists("KlarnaTestEnvironment", false);
      Cashier.SetSettingIfNotExists("KlarnaSharedSecret", "");
      Cashier.SetSettingIfNotExists("KlarnaSmsSenderID", "");
      Cashier.SetSettingIfNotExists("KlarnaPurchaseCountry", (object) "SE");
      Cashier.SetSettingIfNotExists("KlarnaCurrency", "SEK");
      Cashier.SetSettingIfNotExists("KlarnaSmsText", "Gå till länken {url} för att slutföra ditt köp.");
      Cashier.SetSettingIfNotExists("CustomerDatasource", Dradario.Isupos.Client.Base.Data.Customer.CustomerDatasourceEnum.Local);
      Cashier.SetSettingIfNotExists("CentralStoreType", StoreTypeEnum.None);
      Cashier.SetSettingIfNotExists("CashPaymentDisabled", false);
      // All Baxi settings are seeded together only when BaxiActive is missing; enum values are
      // stored as int.
      if (Cashier.GetSetting("BaxiActive") == null)
      {
        Cashier.SetSetting("BaxiActive", false);
        Cashier.SetSetting("BaxiUseIniFile", false);
        Cashier.SetSetting("BaxiConnectionType", (int) ConnectionTypeEnum.Serial);
        Cashier.SetSetting("BaxiComPort", 0);
        Cashier.SetSetting("BaxiOperationalCountry", (int) CountryEnum.Sweden);
      }

      // If EOD export was on, a marker records that it once was; the export flag itself is then
      // turned off on every start regardless of its value.
      if (Cashier.GetSetting<bool>("FortnoxExportEODActive", false))
        Cashier.SetSetting("Fortnox.EOD.WasOnceActive", true);
      Cashier.SetSetting("FortnoxExportEODActive", false);
      // Default article access rights for self-service users: the explicit false values block open
      // articles, margin-profit purchases and cash refund slips, while a null value leaves that
      // category unset.
      Cashier.SetSettingIfNotExists("ArticleAccessRights.UserType.SelfService", new ArticleAccessRights(true, false)
      {
        AllowOpenArticles = new bool?(false),
        AllowGambling = new bool?(),
        AllowTobacco = new bool?(),
        AllowAlcohol = new bool?(),
        AllowBuyGoodsMarginProfit = new bool?(false),
        AllowCashRefundSlip = new bool?(false),
        AllowPrepay = new bool?(),
        AllowValueCard = new bool?(),
        AllowGiftCard = new bool?(),
        AllowCoupon = new bool?(),
        AllowGoodsMarginProfit = new bool?(),
        AllowCommissionSale = new bool?(),
        AllowArticleSet = new bool?(),
        AllowService = new bool?(),
        AllowGoods = new bool?(),
        AllowHazardous = new bool?()
      });
      new Dradario.Isupos.Client.Base.SettingsMigrations.MigrationManager().DoMigrations();
    }

    /// <summary>
    /// Maps a missing theme and the retired names Purple and Classic to Light; the comparison is
    /// case-sensitive and any other name is kept.
    /// </summary>
    private void MigrateSelectedTheme()
    {
      object setting = Cashier.GetSetting("SelectedThemeName");
      if (setting == null)
        Cashier.SetSetting("SelectedThemeName", "Light");
      else if ((string) setting == "Purple")
        Cashier.SetSetting("SelectedThemeName", "Light");
      else if ((string) setting == "Classic")
        Cashier.SetSetting("SelectedThemeName", "Light");
    }

    /// <summary>
    /// A missing org number becomes an empty string, so the license is always built with a non-null
    /// value.
    /// </summary>
    private string GetCompanyOrgNumber() => (string) Cashier.GetSetting("CompanyOrgNr") ?? "";

    /// <summary>
    /// Falls back to STAR only when LCDType is null; PresetSettings normally writes NONE before
    /// this runs.
    /// </summary>
    private void SetLcdType() => Cashier.SetLCDType((string) Cashier.GetSetting("LCDType") ?? "STAR");

    /// <summary>
    /// The same flag is copied into both the Cashier hub and the article entry statics, so both
    /// read the same value.
    /// </summary>
    private void SetUseAccountCodesOnArticles()
    {
      bool setting = Cashier.GetSetting<bool>("UseAccountCodesOnArticles", false);
      Cashier.UseAccountCodesOnArticles = setting;
      Dradario.Isupos.Client.Base.Data.Article.ArticleEntry.UseAccountCodesOnArticles = setting;
    }

    /// <summary>
    /// A non-string or missing URL is left alone. A fixed set of older service addresses, compared
    /// after lowercasing and trimming, is rewritten to the current default; this includes the
    /// current default with a trailing slash.
    /// </summary>
    private static void MigrateCentralServiceUrl()
    {
      if (!(Cashier.GetSetting("CentralServiceUrl") is string setting))
        return;
      string str = setting.ToLower().Trim();
      if(str == "https://central.legacy.example" || str == "http://central.legacy.example" ||
            str == "http://stock.legacy.example" || str == "https://apps.vendor.example" ||
            str == "https://internal.vendor.example/")
            Cashier.SetSetting("CentralServiceUrl", "https://internal.vendor.example");
    }

    /// <summary>
    /// Connects, then reads the language id as the first database access. A read failure
    /// disconnects, launches the recovery tool (or shows an error if the tool cannot start) and
    /// returns false; a language mismatch also disconnects and returns false.
    /// </summary>
    private bool AttachDatabase()
    {
      Main.log.Info("Attaching databases...");
            Cashier.ConnectToDatabase();
            string setting = null;
      bool flag = false;
      string empty = string.Empty;
      try
      {
        setting = Cashier.GetSettingString("__db_language_id");
      }
      catch (Exception ex)
      {
        Main.log.Fatal("Unable to read data from database.", ex);
        empty = ex.Message;
        flag = true;
        Cashier.DisconnectFromDatabase();
      }
      if (flag)
      {
        try
        {
          Main.log.Debug("Spawning auto-recovery tool MfEseAutoRecTool");
          RecoveryManager.RunTool(Cashier.CommonAppDataPath, empty, AppContext.BaseDirectory);
          return false;
        }
        catch (Exception ex)
        {
          Main.log.ErrorFormat("Couldn't start Auto recovert tool. Reason: {0}", ex.Message);
          MessageBox.Show("Unable to read database.\n\nError message: " + empty + "\n\nPlease contact support.", "LorbeDor 3 - Fatal error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
          return false;
        }
      }
      else
      {
        // A database without a language id is stamped with the expected one, so only later starts
        // with a different language build are rejected.
        if (string.IsNullOrEmpty(setting))
          Cashier.SetSetting("__db_language_id", LocaleManager.ExpectedDatabaseLanguageID);
        else if (setting != LocaleManager.ExpectedDatabaseLanguageID)
        {
          BriberaMain.log.Fatal((object) "The database has been created with a different language version of this program and does not match. Please install the correct language version.");
          MessageBox.Show("The database has been created with a different language version if this program and does not match.\n\nPlease install the correct language version.", "Fatal error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
          Cashier.DisconnectFromDatabase();
          return false;
        }
        // Recovery leftovers are cleaned up only after a successful read and language check.
        RecoveryManager.CleanUp(Cashier.CommonAppDataPath);
        return true;
      }
    }

    /// <summary>
    /// The control box can ask for the whole application to be aborted and terminated.
    /// </summary>
    private void _controlBox_RequestingApplicationCloseDown(object sender, EventArgs e) => Cashier.AbortAndTerminate();

    private void _controlBox_OnHideDialogs(object sender, EventArgs e) => Cashier.Unlock(0);

    private void _controlBox_OnShowDialogs(object sender, EventArgs e) => Cashier.Lock(0);

    /// <summary>
    /// Sends cached data only while the central service is active; every exception is swallowed so
    /// a failed send never reaches the UI message loop, and the next tick simply retries.
    /// </summary>
    private void sendCacheTimer_Tick(object sender, EventArgs e)
    {
      try
      {
        if (!Cashier.IsCentralServiceActive)
          return;
        Cashier.SendCacheToCentral();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Shared set-up for every Start mode: it hooks the datastore's migration signals, initializes
    /// the datastore, builds the culture and publishes the datastore and control box to Cashier.
    /// The callbacks must be assigned before Init, which can raise them.
    /// </summary>
    protected void Initialize()
    {
      MfrsLocal.Update("00000000-0000-0000-0000-000000000000");
      DataMigrationDialog dataMigDialog = new DataMigrationDialog();
      this._datastore.DataMigrationStart = (Action) (() =>
      {
        Main.log.Debug((object) "DataMigration signal START");
        // The migration dialog runs modally on its own background thread so the caller is not
        // blocked; being a background thread, it cannot keep the process alive.
        Thread thread1 = new Thread((ThreadStart) (() => dataMigDialog.ShowDialog()));
        thread1.IsBackground = true;
        Thread thread2 = thread1;
        thread2.Start();
      });
      this._datastore.DataMigrationDone = (Action) (() =>
      {
        Main.log.Debug((object) "DataMigration signal DONE");
        // WeAreDoneHere ends the dialog; the reference is then cleared, so a second DONE signal
        // would hit null.
        dataMigDialog.WeAreDoneHere();
        dataMigDialog = (DataMigrationDialog) null;
      });

      _datastore.Init();

      // Dates and other formats stay Swedish; only the currency part of NumberFormat is copied
      // from the locale's language. If that culture cannot be created, the Swedish currency format
      // stays and the card terminal currency is not set.
      var culture = new CultureInfo("sv-SE");

      try
      {
        var localeCulture = new CultureInfo(LocaleManager.Language);

        culture.NumberFormat.CurrencyDecimalDigits = localeCulture.NumberFormat.CurrencyDecimalDigits;
        culture.NumberFormat.CurrencyDecimalSeparator = localeCulture.NumberFormat.CurrencyDecimalSeparator;
        culture.NumberFormat.CurrencyGroupSeparator = localeCulture.NumberFormat.CurrencyGroupSeparator;
        culture.NumberFormat.CurrencyGroupSizes = localeCulture.NumberFormat.CurrencyGroupSizes;
        culture.NumberFormat.CurrencyNegativePattern = localeCulture.NumberFormat.CurrencyNegativePattern;
        culture.NumberFormat.CurrencyPositivePattern = localeCulture.NumberFormat.CurrencyPositivePattern;
        culture.NumberFormat.CurrencySymbol = localeCulture.NumberFormat.CurrencySymbol;

        PayworksLib.Terminal.SetCurrency(LocaleManager.CurrencyCode);
      }
      catch (Exception ex)
      {
        Main.log.Error(ex.Message, ex);
      }

      // The resource culture and the current thread's culture are set only on the calling thread;
      // other threads keep their own culture.
      Dradario.Isupos.Client.Resources.Base.Culture = culture;
      Thread.CurrentThread.CurrentCulture = culture;

      Dradario.Isupos.CentralAPI.Util.Language = LocaleManager.Language;
      Cashier.DS = this._datastore;
      Cashier.CB = this._controlBox;
    }

    /// <summary>
    /// Builds the central API client with credentials only when the central service is active
    /// (otherwise empty ones), starts it, and queues a recurring authority check plus, with
    /// credentials, a one-time order-integration check.
    /// </summary>
    private Dradario.Isupos.CentralAPI.Central RegisterClient()
    {
      bool useAuth = false;

      Dradario.Isupos.CentralAPI.Central centralApi;

      if (Cashier.IsCentralServiceActive)
      {
        centralApi = new Dradario.Isupos.CentralAPI.Central(Cashier.GetSettingString("CentralServiceUrl"), Cashier.GetSettingString("CentralServiceUsername"), Cashier.GetSettingString("CentralServicePassword"));
        useAuth = true;
      } 
      else
        centralApi = new Dradario.Isupos.CentralAPI.Central(Cashier.GetSettingString("CentralServiceUrl"), "", "");

      // Identity sent in the ClientInfo header of each task below; the org number and serial
      // number come from the license, not from settings.
      ClientInfo clientInfo = new ClientInfo()
      {
        CashierNumber = Cashier.GetSettingString("CashierNumber"),
        ClientID = Cashier.GetSettingString("__clientID"),
        ClientVersion = Cashier.BootstrapVersionNumber + "." + Cashier.BootstrapRevision,
        CompanyName = Cashier.GetSettingString("CompanyName"),
        CompanyOrgNr = Cashier.LIC.OrgNum,
        LicenseKey = Cashier.GetSettingString("LicenseKey"),
        PosSerialNumber = Cashier.LIC.SerialNumber,
        IsDemo = Cashier.LIC.IsDemoLicense
      };

      centralApi.Start();

      // The authority check runs immediately and then recurs with an interval of 3600.
      centralApi.AddTask(new Dradario.Isupos.CentralAPI.Model.
            CentralTask<string>()
      {
        RequestURI = "api/authority",
        ExecuteAfter = DateTime.Now,
        IsRecurring = true,
        RecurringInterval = 3600,
        ClientInfoHeader = clientInfo.ToBase64String(),
        OnOKAfterExecution = (CentralTaskDelegate) (x =>
        {
          // The condition header is matched case-insensitively; when it is missing, FirstOrDefault
          // returns a default pair whose Key is null, and the lock flag stays unchanged.
          var kvp = (x.TaskResult.Headers.Where((KeyValuePair<string,string> e) => {
            return e.Key.ToLower() == "condition";
          })).FirstOrDefault();
          if (kvp.Key != null)
          {
            try
            {
              // The header value is Base64 of a UTF-8 enum name; a bad encoding or an unknown name
              // throws and is swallowed by the empty catch below, leaving the flag as it was.
              var newCondition = (ClientConditionEnum) Enum.Parse(typeof(ClientConditionEnum), Encoding.UTF8.GetString(Convert.FromBase64String(kvp.Value)));
              // Any condition other than AllGood persists the lock, tells the user, closes the
              // database and exits the message loop; the flag then blocks the UI on the next
              // start.
              if (newCondition != ClientConditionEnum.AllGood)
              {
                BriberaMain.log.Warn((object) "Client must be locked down!");
                Cashier.SetSetting("__isLockedDown", (object) true);

                // The callback can run off the UI thread, so Invoke shows the dialog on the form's
                // thread.
                if (Cashier.UI != null)
                {
                  ((Control) Cashier.UI).Invoke((Delegate) new MethodInvoker(() => MessageBox.Show((IWin32Window) Cashier.UI, Manager.Tr("Kassan är låst och kan inte användas. Kontakta supporten för att åtgärda problemet."), Manager.Tr("Kassan är låst!"), MessageBoxButtons.OK, MessageBoxIcon.Hand)));
                }
                else
                {
                  int num3 = (int) MessageBox.Show((IWin32Window)Cashier.UI, Manager.Tr("Kassan är låst och kan inte användas. Kontakta supporten för att åtgärda problemet."), Manager.Tr("Kassan är låst!"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

                Cashier.DisconnectFromDatabase();
                Application.Exit();
              }
              else
              {
                if (newCondition != ClientConditionEnum.AllGood)
                  return;

                BriberaMain.log.Debug((object)"Client must NOT be locked down!");

                // An AllGood answer clears the lock, which StartUI re-reads after its 10-second
                // wait.
                Cashier.SetSetting("__isLockedDown", (object) false);
              }
            }
            catch
            {
            }
          }
        }),
        OnErrorAfterExecution = (CentralTaskDelegate) (y => {})
      });

      // Only an authenticated client asks for the order integration; a successful answer sets the
      // flag to true and an error sets it to false, and the result is not logged as an exception.
      if (useAuth)
      {
        centralApi.AddTask(new CentralTask<string>()
        {
          RequestURI = "api/authority/fortnox",
          ExecuteAfter = DateTime.Now,
          IsRecurring = false,
          RecurringInterval = 3600,
          ClientInfoHeader = clientInfo.ToBase64String(),
          LogExceptions = false,
          OnExecution = (CentralTaskDelegate) (x => {}),
          OnOKAfterExecution = (CentralTaskDelegate) (x =>
          {
            BriberaMain.log.Debug((object) "This register has Fortnox Order integration activated.");
            Cashier.SetSetting("EnableFortnoxOrder", (object) true);
          }),
          OnErrorAfterExecution = (CentralTaskDelegate) (x =>
          {
            BriberaMain.log.Debug((object) "This register has Fortnox Order integration inactivated.");
                        Cashier.SetSetting("EnableFortnoxOrder", (object) false);
          })
        });
      }

      return centralApi;
    }

    /// <summary>
    /// Synchronizes cashier logins with the central user list through a one-time task; nothing is
    /// queued when Cashier.Central is null.
    /// </summary>
    private void LoadCentralUsers()
    {
      if (Cashier.Central == null)
        return;
      Cashier.Central.AddTask((CentralTask) new CentralTask<Dradario.Isupos.Client.Base.Data.WebAPI.CashierUsers.CashierUsersResult>()
      {
        RequestURI = "api/v2/cashierusers",
        ExecuteAfter = DateTime.Now,
        IsRecurring = false,
        RecurringInterval = 0,
        OnExecution = (CentralTaskDelegate) (x => Main.log.Debug("CentralUsers population start.")),
        OnOKAfterExecution = (CentralTaskDelegate) (x =>
        {
          Dradario.Isupos.Client.Base.Data.WebAPI.CashierUsers.CashierUsersResult result = (Dradario.Isupos.Client.Base.Data.WebAPI.CashierUsers.CashierUsersResult) x.TaskResult.Result;
          // First pass: every local central account whose username has no case-insensitive match
          // in the result is deactivated and stored. Local accounts are never touched; e.g.
          // central users u1 and u2 locally with only U1 online means u2 is deactivated. The list
          // is copied with ToList before any Store.
          foreach (UserEntry userToClear in (IEnumerable<UserEntry>) ((IEnumerable<UserEntry>) Cashier.DS.UserDatastore.GetUserEntryList()).Where<UserEntry>((Func<UserEntry, bool>) (user => user.CentralAccount)).ToList<UserEntry>())
          {
            if (result.list.FirstOrDefault<Dradario.Isupos.Client.Base.Data.WebAPI.CashierUsers.CashierUserResult>((Func<Dradario.Isupos.Client.Base.Data.WebAPI.CashierUsers.CashierUserResult, bool>) (onlineUser => onlineUser.CashierUser.UserName.ToLower() == userToClear.Username.ToLower())) == null)
            {
              Main.log.DebugFormat("Disabeling non used Central online user account: {0}", "******");
              userToClear.IsActive = false;
              Cashier.DS.UserDatastore.Store(userToClear);
            }
          }
          foreach (Dradario.Isupos.Client.Base.Data.WebAPI.CashierUsers.CashierUserResult cashierUserResult in result.list)
          {
            // Second pass: each online user is created when no local login exists, updated when
            // the local login is a central account, and skipped when it is a local account.
            UserEntry userEntry = Cashier.DS.UserDatastore.GetUserEntry(cashierUserResult.CashierUser.UserName);
            if (userEntry == null)
            {
              Main.log.DebugFormat("Creating Cashier login for user {0} from Central.", "******");
              try
              {
                UserEntry userEntry1 = new UserEntry(cashierUserResult.CashierUser.UserName);
                // The .Value reads on the nullable fields throw when the server leaves one empty;
                // the catch then logs the error and skips that user.
                int num = (int) cashierUserResult.CashierUser.AccessRight.Value;
                userEntry1.AccessRight = (UserAccessRightsEnum) num;
                userEntry1.CentralAccount = true;
                userEntry1.Firstname = cashierUserResult.CashierUser.FirstName;
                userEntry1.Lastname = cashierUserResult.CashierUser.LastName;
                userEntry1.Guid = cashierUserResult.CashierUser.Id;
                userEntry1.HideOnAutomaticLogout = cashierUserResult.CashierUser.HideOnAutomaticLogout.Value;
                userEntry1.IsActive = true;
                userEntry1.LogoutOnCloseReceipt = cashierUserResult.CashierUser.LogoutOnCloseReceipt.Value;
                userEntry1.Password = cashierUserResult.CashierUser.Password;
                // Logins taken from central always get an empty Legal value.
                userEntry1.Legal = "";
                Cashier.DS.UserDatastore.Store(userEntry1);
              }
              catch (Exception ex)
              {
                Main.log.Error("Unable to create Cashier login.", ex);
              }
            }
            else if (userEntry.CentralAccount)
            {
              Main.log.DebugFormat("Updating Cashier login for user {0} from Central.", "******");
              try
              {
                int num = (int) cashierUserResult.CashierUser.AccessRight.Value;
                userEntry.AccessRight = (UserAccessRightsEnum) num;
                userEntry.Firstname = cashierUserResult.CashierUser.FirstName;
                userEntry.Lastname = cashierUserResult.CashierUser.LastName;
                userEntry.Guid = cashierUserResult.CashierUser.Id;
                userEntry.HideOnAutomaticLogout = cashierUserResult.CashierUser.HideOnAutomaticLogout.Value;
                // An update always reactivates the login, undoing a deactivation from an earlier
                // sync if the user is listed again.
                userEntry.IsActive = true;
                userEntry.LogoutOnCloseReceipt = cashierUserResult.CashierUser.LogoutOnCloseReceipt.Value;
                userEntry.Password = cashierUserResult.CashierUser.Password;
                userEntry.Legal = "";
                Cashier.DS.UserDatastore.Store(userEntry);
              }
              catch (Exception ex)
              {
                Main.log.Error("Unable to create Cashier login.", ex);
              }
            }
            else
              Main.log.DebugFormat("User {0} is a local account and therefor won't be updated from Central.", "******");
          }
          Main.log.Debug("CentralUsers population executed.");
        }),
        OnErrorAfterExecution = (CentralTaskDelegate) (x => Main.log.Debug("CentralUsers population failed."))
      });
    }
  }
}
