/*
 * Builds the button lists that quick-button panels show from a cached tree of product groups and
 * from cached articles, and keeps that tree fresh. A lazily created singleton reads the tree from
 * a local compact file. It then fetches a new copy from the web API on a background thread,
 * carries over the download state of image files it already knows, saves the tree and prunes old
 * thumbnails. GetQuickButtons chooses which groups to expand, and GetButtonsForGroup turns their
 * subgroups and articles into entries styled from the shared static Template. Image lookups start
 * thumbnail downloads and stamp each image's last display time, which the cleanup uses to age
 * files out.
 */
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Groups;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Dradario.Isupos.Client.Base.Modules.QuickButtons
{
    public class QuickButtonManager
    {
        #region Initialization and singleton

        /// <summary>
        /// Guards creating the singleton and updating lastLoaded. It is a different lock from
        /// DavyJonesLocker, which guards the cache file.
        /// </summary>
        private static readonly object Kraken = new object();
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType); // It is ok to use reflection here since it is a singleton.
        /// <summary>
        /// Style copied into every generated button. SetTemplate replaces it for all later calls,
        /// while entries already built keep the sizes and flags they were given.
        /// </summary>
        private static MatrixButtonEntry Template = new()
        {
            Width = 120,
            Height = 120,
            FontSize = 12,
            FontSizeDetails = 10,
            HideRow1 = false,
            HideRow2 = false
        };

        private static QuickButtonManager _manager = null;
        /// <summary>
        /// Marks when a load was started, not when it finished. It is set before LoadData runs, so
        /// a failed or slow API fetch still waits a full minute before the next attempt.
        /// </summary>
        private static DateTime lastLoaded = DateTime.MinValue;
        /// <summary>
        /// Lazily creates the singleton and reloads data at most once a minute. Reloads run
        /// outside the lock so a slow cache read never blocks other callers; the first load runs
        /// inside it so no caller sees the instance before its data is set. The double check
        /// inside the lock makes only one of the racing threads set loadOnExit and trigger the
        /// load.
        /// </summary>
        public static QuickButtonManager Instance
        {
            get
            {
                bool loadOnExit = false;
                if (_manager == null)
                {
                    lock (Kraken)
                    {
                        if (_manager == null)
                        {
                            var manager = new QuickButtonManager();
                            lastLoaded = DateTime.Now;
                            manager.LoadData();
                            _manager = manager;
                        }
                    }
                }
                else if (lastLoaded.AddMinutes(1) < DateTime.Now)
                {
                    lock (Kraken)
                    {
                        if (lastLoaded.AddMinutes(1) < DateTime.Now)
                        {
                            loadOnExit = true;
                            lastLoaded = DateTime.Now;
                        }
                    }

                    // LoadCache reads the file on the calling thread here, and only the API fetch
                    // moves to a background thread. The caller therefore gets the instance holding
                    // whatever was just read from disk.
                    if (loadOnExit) _manager.LoadData();
                }
                return _manager;
            }
        }

        /// <summary>
        /// Forces the first load, then stores one placeholder entry and sets the setting so the
        /// placeholder is not created again on later starts.
        /// </summary>
        public static void Init()
        {
            _ = Instance;

            // Autokreera en knapp ifall det är första gången starten kör.

            bool ok = Cashier.GetSetting("QuickButton.HasAutocreatedPlaceholder", false);
            // Both conditions must hold. If entries already exist, the flag stays unset and the
            // check repeats on each Init until a start finds the store empty.
            if (!ok && Cashier.DS.MatrixButtonDatastore.GetMatrixButtonEntryList().Count == 0)
            {
                Cashier.DS.MatrixButtonDatastore.Store(new()
                {
                    Active = true,
                    Function = MatrixButtonFunctionEnum.AutogenPlaceholder,
                    Width = 120,
                    Height = 120,
                    FontSize = 12,
                    FontSizeDetails = 10,
                    SortOrder = 0,
                    HideRow1 = false,
                    HideRow2 = false
                });
                Cashier.SetSetting("QuickButton.HasAutocreatedPlaceholder", true);
            }
        }

        #endregion

        /// <summary>
        /// Goes through GetPath on every read, so reading the name also creates the cache directory
        /// if it is missing.
        /// </summary>
        private string Filename {
            get
            {
                return GetPath(LOCAL_STORE_PATH) + "\\qbgd.dat";
            }
        }

        /// <summary>
        /// Serialises reads and writes of the cache file, since SaveCache runs on background
        /// threads started by every GetQuickButtons call and by LoadFromApps.
        /// </summary>
        private readonly object DavyJonesLocker = new();
        
        // -------------------------------
        // Constants
        // -------------------------------
        private const string LOCAL_STORE_PATH = @"\cache";
        private const string LOCAL_FILE_NAME = @"qbgd.dat";
        private const string LOCAL_IMAGE_PATH = @"\images\autogen";

        /// <summary>
        /// LoadFromApps replaces this whole reference rather than editing the object in place.
        /// </summary>
        private GroupsInformation groupData;

        /// <summary>
        /// Private, so the only instance is the one created inside Instance.
        /// </summary>
        private QuickButtonManager()
        {
            // ctor
        }

        // -------------------------------
        // Methods
        // -------------------------------
        public static void SetTemplate(MatrixButtonEntry e)
        {
            Template = e;
        }

        /// <summary>
        /// The order matters: LoadCache must set groupData before the background fetch starts,
        /// because LoadFromApps merges file state out of groupData.Groups and
        /// groupData.UsedImageFiles.
        /// </summary>
        public void LoadData()
        {
            LoadCache();
            new System.Threading.Thread(() =>
            {
                LoadFromApps();
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// 
        /// This is the main method for QuickButtonManager. Call this from panels with a selected group id (may be blank for main quick buttons)
        /// 
        /// It will then vary the generated quick buttons. First, any selected group will be fetched from the local group information cache - no network
        /// access when buttons are needed. 
        /// 
        /// If no selected group is specified, the quick buttons that are predefined for the system will be produced.
        /// 
        /// Then, child groups and child products like any sub groups or articles in the selected group will be mixed together.
        /// 
        /// </summary>
        /// <param name="group">The group to pick products from. May be blank for top level items.</param>
        public static List<MatrixButtonEntry> GetQuickButtons(string group)
        {
            List<MatrixButtonEntry> buttons = new();

            // Null, empty and whitespace-only ids all count as the top level here.
            if(string.IsNullOrWhiteSpace(group))
            {
                if (Instance.groupData.QuickButtonStart == null)
                {
                    buttons = Instance.GetButtonsForGroup(null);
                }
                else
                {
                    // Each entry is expanded in order, and the empty Guid string stands for the
                    // top level. For example, [Guid.Empty, "12"] yields the top-level buttons
                    // followed by the buttons of group 12. Each list is cut to the maximum on its
                    // own, so the combined list can be longer than that maximum.
                    foreach(string p in Instance.groupData.QuickButtonStart)
                    {
                        if(p == Guid.Empty.ToString())
                        {
                            buttons.AddRange(Instance.GetButtonsForGroup(null));
                        }
                        else
                        {
                            buttons.AddRange(Instance.GetButtonsForGroup(p));
                        }
                    }
                }
            } 
            else
            {
                buttons = Instance.GetButtonsForGroup(group);
            }

            // Saves on every call, whether or not anything changed. When the datastore has no
            // record for an image, GetImage sets LocalFileName on the file object held in
            // groupData itself, and this save writes that value to disk.
            new System.Threading.Thread(() =>
            {
                Instance.SaveCache();
            })
            { IsBackground = true }.Start();

            return buttons;
        }

        #region Button generation
        private List<MatrixButtonEntry> GetButtonsForGroup(string group)
        {
            List<MatrixButtonEntry> buttons = new();

            if(string.IsNullOrWhiteSpace(group))
            {
                // Top level: parentless groups flagged as quick buttons, ordered by DisplayOrder
                // then Name, followed by the articles listed under an empty group id. Groups
                // always come before articles.
                foreach(var g in Instance.groupData.Groups.Where((e) => { return string.IsNullOrWhiteSpace(e.ParentId) && e.IsQuickButton; }).OrderBy((e) => e.DisplayOrder).ThenBy((e) => e.Name))
                {
                    // While ticket ordering is enabled, a travel group id produces a booking
                    // button instead of a navigation button.
                    if(HasTravelTicketBooker(g.Id))
                    {
                        var thisgroup = Instance.groupData.Groups.Where((e) => e.Id == g.Id).FirstOrDefault();
                        if (thisgroup != null) {
                            buttons.Add(Instance.GetTravelBookingButton(thisgroup));
                        }
                    } else
                    {
                        buttons.Add(Instance.GetButtonFromGroup(g));
                    }
                }
                foreach(var art in Cashier.DS.ArticleDatastore.GetCachedArticleListQuickButton("").OrderBy((e) => e.DisplayOrder).ThenBy((e) => e.Name))
                {
                    buttons.Add(Instance.GetButtonFromArticle(art));
                }
            } 
            else
            {
                // A travel group returns only its single booking button, with no subgroups or
                // articles. Any other group may get an "open ticket booker" button first, followed
                // by its child groups and then its articles.
                if(HasTravelTicketBooker(group))
                {
                    var thisgroup = Instance.groupData.Groups.Where((e) => e.Id == group).FirstOrDefault();
                    if (thisgroup != null)
                    {
                        buttons.Add(Instance.GetTravelBookingButton(thisgroup));
                    }
                }
                else
                {
                    if (HasTicketBooker(group))
                    {
                        var thisgroup = Instance.groupData.Groups.Where((e) => e.Id == group).FirstOrDefault();
                        if (thisgroup != null)
                        {
                            buttons.Add(Instance.GetTicketBookingButton(thisgroup));
                        }
                    }
                    foreach (var g in Instance.groupData.Groups.Where((e) => { return e.ParentId == group && e.IsQuickButton; }).OrderBy((e) => e.DisplayOrder).ThenBy((e) => e.Name))
                    {
                        // A child group that needs reservation only becomes a booking button named
                        // after that child, instead of a button that opens the child group.
                        if (HasReservationTicketOnlyBooker(g.Id))
                        {
                            var thisgroup = Instance.groupData.Groups.Where((e) => e.Id == g.Id).FirstOrDefault();
                            if (thisgroup != null)
                            {
                                buttons.Add(Instance.GetTravelBookingButton(thisgroup));
                            }
                        }
                        else
                        {
                            buttons.Add(Instance.GetButtonFromGroup(g));
                        }
                    }
                    foreach (var art in Cashier.DS.ArticleDatastore.GetCachedArticleListQuickButton(group).OrderBy((e) => e.DisplayOrder).ThenBy((e) => e.Name))
                    {
                        buttons.Add(Instance.GetButtonFromArticle(art));
                    }
                }

            }

            // Defaults to 25 and keeps 25 if reading the setting throws. Take returns every entry
            // when max is larger than the count and an empty list when max is zero or negative.
            int max = 25;
            try
            {
                max = Cashier.GetSetting("QuickButton.MaxButtonsInPanel", 25);
            } 
            catch(Exception e)
            {
                log.Error(e);
            }
            return buttons.Take(max).ToList();
        }
        #endregion

        #region Ticket booker
        private bool HasTicketBooker(string groupId)
        {
            bool hasBooker = false;
            // Answers false whenever ticket ordering is off or missing. Only all-digit ids are
            // checked against the datastore.
            if(Cashier.AppsTicketOrder?.IsEnabled ?? false)
            {
                if (IsOnlyNumbers(groupId ?? ""))
                {
                    hasBooker = Cashier.DS.ArticleDatastore.HasReservationRequired(groupId);
                }
            }
            return hasBooker;
        }

        private bool HasReservationTicketOnlyBooker(string groupId)
        {
            bool hasBooker = false;
            if (Cashier.AppsTicketOrder?.IsEnabled ?? false)
            {
                if (IsOnlyNumbers(groupId ?? ""))
                {
                    hasBooker = Cashier.DS.ArticleDatastore.HasReservationRequiredOnly(groupId);
                }
            }
            return hasBooker;
        }

        /// <summary>
        /// Decides from the id prefix alone, ignoring case and making no datastore call. For
        /// example, "TravelGroup_7" gives true while ticket ordering is enabled.
        /// </summary>
        private bool HasTravelTicketBooker(string groupId)
        {
            bool hasBooker = false;
            if (!string.IsNullOrWhiteSpace(groupId))
            {
                if (Cashier.AppsTicketOrder?.IsEnabled ?? false)
                {
                    if (groupId.ToLower().StartsWith("travelgroup_"))
                    {
                        hasBooker = true;
                    }
                }
            }
            return hasBooker;
        }

        /// <summary>
        /// Accepts only ASCII '0' to '9', so other Unicode digits return false. An empty string
        /// returns true because the loop never runs.
        /// </summary>
        private bool IsOnlyNumbers(string data)
        {
            foreach (char c in data)
            {
                if (c < '0' || c > '9') return false;
            }
            return true;
        }
        #endregion

        #region DTO getters
        private MatrixButtonEntry GetButtonFromGroup(Group group)
        {

            // A null Color falls back to white; any other string is passed to
            // ColorTranslator.FromHtml as it is.
            return new MatrixButtonEntry()
            {
                Name = group.Name,
                Function = MatrixButtonFunctionEnum.Group,
                ButtonData = group.Id,
                FontSize = Template.FontSize,
                Width = Template.Width,
                Height = Template.Height,
                FontSizeDetails = Template.FontSizeDetails,
                ButtonColor = System.Drawing.ColorTranslator.FromHtml(group.Color ?? "#ffffff"),
                Image = GetImage(group),
                IsAutoGen = true,
                HideRow1 = Template.HideRow1,
                HideRow2 = Template.HideRow2
            };
        }

        private MatrixButtonEntry GetButtonFromArticle(ArticleListEntry article)
        {

            // The null result is added to the button list by GetButtonsForGroup as it is.
            if (article == null) return null;
            // Open articles show a translated word instead of a price. Others show NetPrice in the
            // C format, which uses the current culture's currency symbol and decimals.
            return new MatrixButtonEntry()
            {
                Name = article.Name,
                Function = MatrixButtonFunctionEnum.Article,
                ButtonData = article.ArticleNumber,
                FontSize = Template.FontSize,
                Width = Template.Width,
                Height = Template.Height,
                FontSizeDetails = Template.FontSizeDetails,
                ButtonColor = System.Drawing.ColorTranslator.FromHtml(article.Color ?? "#ffffff"),
                Image = GetImage(article),
                Details = article.IsOpenArticle ? Dradario.Bribera.Translation.Manager.Tr("Öppen") : $"{article.NetPrice:C}",
                IsAutoGen = true,
                HideRow1 = Template.HideRow1,
                HideRow2 = Template.HideRow2
            };
        }

        private MatrixButtonEntry GetTicketBookingButton(Group group)
        {
            // Classifies the event type by the parent id prefix, ignoring case. It falls back to
            // NorticEvent when no prefix matches, so the first branch only restates the default.
            // For example, a parent "Travel_3" gives NorticTravel. "travelgroup_x" does not start
            // with "travel_", so the branch order does not hide the travel group case.
            string parentId = (group.ParentId ?? "").ToLower();
            TicketEventType ticketEventType = TicketEventType.NorticEvent;
            if (parentId.StartsWith("event_"))
            {
                ticketEventType = TicketEventType.NorticEvent;
            } 
            else if (parentId.StartsWith("travel_"))
            {
                ticketEventType = TicketEventType.NorticTravel;
            } 
            else if (parentId.StartsWith("travelgroup_"))
            {
                ticketEventType = TicketEventType.NorticTravelGroup;
            }

            return new MatrixButtonEntry()
            {
                Name = Dradario.Bribera.Translation.Manager.Tr("Öppna biljettbokare"),
                Function = MatrixButtonFunctionEnum.AutogenTicketBooking,
                ButtonData = group.Id,
                FontSize = Template.FontSize,
                Width = Template.Width,
                Height = Template.Height,
                FontSizeDetails = Template.FontSizeDetails,
                ButtonColor = System.Drawing.ColorTranslator.FromHtml(group.Color ?? "#ffffff"),
                Image = null,
                IsAutoGen = true,
                HideRow1 = Template.HideRow1,
                HideRow2 = Template.HideRow2,
                TicketEventType = ticketEventType
            };
        }


        private MatrixButtonEntry GetTravelBookingButton(Group group)
        {
            string parentId = (group.ParentId ?? "").ToLower();
            TicketEventType ticketEventType = TicketEventType.NorticEvent;
            // Checks the group's own id or its parent's id for each kind, in the order event,
            // travel, travel group. For example, group "travelgroup_5" under parent "event_2" ends
            // up NorticEvent, because the event check matches first.
            if (group.Id.ToLower().StartsWith("event_") || parentId.StartsWith("event_"))
            {
                ticketEventType = TicketEventType.NorticEvent;
            }
            else if (group.Id.ToLower().StartsWith("travel_") || parentId.StartsWith("travel_"))
            {
                ticketEventType = TicketEventType.NorticTravel;
            }
            else if (group.Id.ToLower().StartsWith("travelgroup_") || parentId.StartsWith("travelgroup_"))
            {
                ticketEventType = TicketEventType.NorticTravelGroup;
            }

            return new MatrixButtonEntry()
            {
                Name = group.Name,
                Function = MatrixButtonFunctionEnum.AutogenTicketBooking,
                ButtonData = group.Id,
                FontSize = Template.FontSize,
                Width = Template.Width,
                Height = Template.Height,
                FontSizeDetails = Template.FontSizeDetails,
                ButtonColor = System.Drawing.ColorTranslator.FromHtml(group.Color ?? "#ffffff"),
                Image = null,
                IsAutoGen = true,
                HideRow1 = Template.HideRow1,
                HideRow2 = Template.HideRow2,
                TicketEventType = ticketEventType
            };
        }
        #endregion

        #region Image handling
        /// <summary>
        /// Uses the group's main file and prefers the datastore record with the same Guid over the
        /// copy held in the group.
        /// </summary>
        private string GetImage(Group group)
        {
            string image = null;
            if (group != null && group.Files != null)
            {
                ProductFile file = group.Files.FirstOrDefault((e) => e.IsMainFile);
                if(file != null)
                {

                    ProductFile cacheFile = Cashier.DS.ArticleDatastore.GetProductFile(file.Guid);
                    if (cacheFile == null) cacheFile = file;

                    // If the file is not marked downloaded or is missing on disk, the local path
                    // becomes the autogen image folder plus the Guid, and a thumbnail download
                    // starts. Its callback records whether the file appeared. The path is returned
                    // at once, so the caller may get a path whose file does not exist yet.
                    if (!cacheFile.IsDownloaded || !File.Exists(cacheFile.LocalFileName ?? ""))
                    {
                        cacheFile.LocalFileName = GetPath(LOCAL_IMAGE_PATH) + "\\" + cacheFile.Guid;
                        AppsApi.DownloadFile(cacheFile.URL + "?thumbnail=true", cacheFile.LocalFileName, () => {
                            cacheFile.IsDownloaded = File.Exists(cacheFile.LocalFileName);
                            Cashier.DS.ArticleDatastore.UpdateProductFile(cacheFile);
                        });
                    }

                    // Stamping the display time on every lookup keeps TidyUpOldFiles from deleting
                    // an image that is still shown.
                    cacheFile.LastDisplayedTime = System.DateTime.Now;
                    Cashier.DS.ArticleDatastore.UpdateProductFile(cacheFile);
                    image = cacheFile.LocalFileName;
                }
            }
            return image;
        }

        /// <summary>
        /// Follows the same steps as the Group overload, so a change to the download or ageing
        /// rules has to be made in both.
        /// </summary>
        private string GetImage(ArticleListEntry article)
        {
            string image = null;
            if (article != null && article.Files != null)
            {
                ProductFile file = article.Files.FirstOrDefault((e) => e.IsMainFile);
                if (file != null)
                {

                    ProductFile cacheFile = Cashier.DS.ArticleDatastore.GetProductFile(file.Guid);
                    if (cacheFile == null) cacheFile = file;

                    if (!cacheFile.IsDownloaded || !File.Exists(cacheFile.LocalFileName ?? ""))
                    {
                        cacheFile.LocalFileName = GetPath(LOCAL_IMAGE_PATH) + "\\" + cacheFile.Guid;
                        AppsApi.DownloadFile(cacheFile.URL + "?thumbnail=true", cacheFile.LocalFileName, () => {
                            cacheFile.IsDownloaded = File.Exists(cacheFile.LocalFileName);
                            Cashier.DS.ArticleDatastore.UpdateProductFile(cacheFile);
                        });
                    }

                    cacheFile.LastDisplayedTime = System.DateTime.Now;
                    Cashier.DS.ArticleDatastore.UpdateProductFile(cacheFile);
                    image = cacheFile.LocalFileName;
                }
            }
            return image;
        }
        #endregion

        #region Loading and saving data
        private void LoadCache()
        {
            // A null result from Load becomes an empty object. When the file is missing, an empty
            // tree is written out so the file exists on the next start.
            if (File.Exists(Filename))
            {
                lock (DavyJonesLocker)
                { 
                    groupData = new CompactFileHandler<GroupsInformation>().Load(Filename) ?? new();
                }
            } 
            else
            {
                groupData = new GroupsInformation();
                SaveCache();
            }
        }

        private void SaveCache()
        {
            // Nothing is written before the first LoadCache has set groupData.
            if (groupData == null) return;

            lock (DavyJonesLocker)
            {
                new CompactFileHandler<GroupsInformation>().Save(Filename, groupData);
            }
        }

        private void LoadFromApps()
        {
            if(!AppsApi.AppsEnabled)
            {
                return; // No sense loading if cannot reach API.
            }

            // A null response leaves the current tree and the cache file untouched.
            GroupsInformation response = AppsApi.GetGroupsInformation();
            if(response == null)
            {
                return; // Do not update cache if failure.
            }

            // The local UsedImageFiles list is kept in place of whatever the API sent.
            response.UsedImageFiles = groupData.UsedImageFiles;

            // Matches groups by Id and files by Guid to carry over the download flag and local
            // path. For example, if local group "12" had file G downloaded at path P, the new G
            // gets IsDownloaded true and LocalFileName P, so the thumbnail is not fetched again.
            foreach(Group g in response.Groups)
            {
                Group localGroup = groupData.Groups.FirstOrDefault((e) => { return e.Id == g.Id; });
                if (localGroup != null && g.Files != null)
                {
                    foreach (ProductFile f in g.Files)
                    {
                        if (localGroup.Files != null)
                        {
                            ProductFile localFile = localGroup.Files.FirstOrDefault((e) => { return e.Guid == f.Guid; });
                            if (localFile != null)
                            {
                                f.IsDownloaded = localFile.IsDownloaded;
                                f.LocalFileName = localFile.LocalFileName;
                            }
                        }
                    }
                }
            }

            /*
             * Finally register the new group data after having copied unchanged file information.
             */

            groupData = response;

            SaveCache();
            // Runs only after a successful fetch and save.
            TidyUpOldFiles();
        }

        private void TidyUpOldFiles()
        {
            // Image files are named by Guid, as GetImage names them, so each file name is looked
            // up as a datastore record. A file with no record is deleted. A file last displayed
            // more than a month ago has its record and its file deleted. IO or access errors are
            // logged and the file is retried on a later run.
            foreach(string file in Directory.GetFiles(GetPath(LOCAL_IMAGE_PATH)))
            {
                try { 
                    ProductFile pf = Cashier.DS.ArticleDatastore.GetProductFile(Path.GetFileName(file));

                    if (pf == null)
                    {
                        log.DebugFormat("Going to purge unused button image " + file);
                        File.Delete(file);
                    } 
                    else if(pf.LastDisplayedTime < DateTime.Now.AddMonths(-1))
                    {
                        log.DebugFormat("Going to purge old button image " + file);
                        Cashier.DS.ArticleDatastore.DeleteProductFile(pf.Guid);
                        File.Delete(file);
                    }
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    log.WarnFormat("Old file " + file + " could not be deleted. Trying another time.");
                }
            }
        }

        /// <summary>
        /// Common method to create cache directories if they are not available.
        /// </summary>
        private static string GetPath(string localStorePath)
        {
            // Appends the subpath to the common application data path. If creating the directory
            // fails, the error is logged as fatal but the path is still returned, so later file
            // operations run against a directory that does not exist.
            string path = Cashier.CommonAppDataPath + localStorePath;

            if (!string.IsNullOrWhiteSpace(path) && !Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch
                {
                    log.FatalFormat("Directory is missing and cannot be created. Path: {0}", path);
                }
            }

            return path;
        }
        #endregion
    }
}
