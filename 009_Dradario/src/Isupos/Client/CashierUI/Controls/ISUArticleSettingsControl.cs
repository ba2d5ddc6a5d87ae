/*
 * Lets the user browse, filter, create, edit and delete articles in the local article datastore,
 * and sends each saved article to the central service. UpdateArticleList binds the grid, and
 * RowEnter calls ShowSelectedEntry. That method loads an article into _article and the detail
 * fields, then locks them. btnEdit_Click unlocks the fields; btnSave_Click ends the edit by
 * writing them back through StoreEntry, and btnCancel_Click ends it by reloading the stored
 * article. _article is shared state that every edit, save, delete and dialog works on, so
 * ShowSelectedEntry must have run before any of them. Two global settings change the layout: while
 * Cashier reports a running VismaActive update, the list and buttons are locked, and with
 * CentralServiceActive a stock-status button appears.
 */
using Translation = Dradario.Bribera.Translation;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    public partial class ISUArticleSettingsControl : UserControl
    {
        /// <summary>
        /// Group id and colour preselected in the quick-button dialog; createQuickButton_Click sets
        /// both after each confirmed button, so the next button defaults to the same group and
        /// colour.
        /// </summary>
        private string lastSelectedGroup { get; set; }
        private Color lastSelectedColor { get; set; }
        /// <summary>
        /// The article shown in the detail panel, either read from the datastore or created by
        /// NewArticle. Save writes the fields into this same object, and some dialogs change it
        /// directly, so those changes live in memory until the next reload or save.
        /// </summary>
        protected ArticleEntry _article = null;

        /// <summary>
        /// Defaults used when a new, unstored entry is shown. They are updated when the article
        /// type list or the VAT list loses focus.
        /// </summary>
        protected ArticleTypeEnum lastSelectedArticleType = ArticleEntry.DefaultArticleType;
        protected ArticleVatType lastSelectedVatType = ArticleEntry.DefaultVatType;
        /// <summary>
        /// Company OrgNr from the last save, given to the next new entry; an empty value stands for
        /// the main company in the company list.
        /// </summary>
        private string lastSelectedForLegal = "";
        /// <summary>
        /// Filter text and field from the last confirmed filter dialog. StoreEntry passes them to
        /// UpdateArticleList again, so the list keeps its filter after a save.
        /// </summary>
        private string lastFilterText = "";
        private ArticleFilterField lastSelectedField;
        /// <summary>
        /// Voucher dialog texts being edited, one choice per CRLF-separated line; they reach the
        /// article only when StoreEntry runs.
        /// </summary>
        protected string _voucherTexts = "";

        /// <summary>
        /// Set to true only when the filter dialog returns OK; any other dialog result sets it back
        /// to false.
        /// </summary>
        private bool _filterActive = false;

        /// <summary>
        /// Creates an instance of the ISUArticleSettingsControl
        /// </summary>
        public ISUArticleSettingsControl()
        {
            // The controls must exist before LoadDataAndSetupFields fills and binds them.
            InitializeComponent();
            //Populate fields with info
            LoadDataAndSetupFields();
            // Subscribes to a static event on Cashier, which may be raised off the UI thread; the
            // handler below deals with that.
            Cashier.UpdatingFromVismaChanged += Cashier_UpdatingFromVismaChanged;
            // Set after the first load, so the first quick-button dialog starts with no group and
            // a white colour.
            lastSelectedGroup = "";
            lastSelectedColor = Color.White;
        }

        /// <summary>
        /// Control properties are changed only on the UI thread. A call from another thread is
        /// therefore marshalled with a synchronous Invoke, and this call returns without doing the
        /// work twice.
        /// </summary>
        private void Cashier_UpdatingFromVismaChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    SetVismaIsUpdatingFields();
                }));
                return;
            }

            SetVismaIsUpdatingFields();
        }

        /// <summary>
        /// Has three states. While an update runs without error, the list and all action buttons
        /// are locked and a wait message is shown. After an error they are unlocked and a retry
        /// message is shown. Otherwise they are unlocked and the message is hidden. Edit is only
        /// disabled here; ShowSelectedEntry enables it again.
        /// </summary>
        private void SetVismaIsUpdatingFields()
        {
            // The error flag wins: if both flags are set, the error branch runs.
            if (Cashier.IsUpdatingFromVisma && !Cashier.HasUpdatingFromVismaError)
            {
                btnVisma.Enabled = false;
                articleList.Enabled = false;
                btnNew.Enabled = false;
                btnFilter.Enabled = false;
                btnShowAll.Enabled = false;
                btnDelete.Enabled = false;
                btnEdit.Enabled = false;
                vismaMessage.Visible = true;
                vismaMessage.Text = Translation.Manager.Tr("Uppdaterar artiklar från Visma.") + System.Environment.NewLine +
                                    Translation.Manager.Tr("Vänligen vänta!");
            }
            else
            {
                if (Cashier.HasUpdatingFromVismaError)
                {
                    vismaMessage.Visible = false;
                    btnVisma.Enabled = true;
                    articleList.Enabled = true;
                    btnNew.Enabled = true;
                    btnFilter.Enabled = true;
                    btnShowAll.Enabled = true;
                    btnDelete.Enabled = true;
                    vismaMessage.Visible = true;
                    vismaMessage.Text = Translation.Manager.Tr("Uppdatering av artiklar falerade.") + System.Environment.NewLine +
                                        Translation.Manager.Tr("Vänligen försök igen.");
                }
                else
                {
                    vismaMessage.Visible = false;
                    btnVisma.Enabled = true;
                    articleList.Enabled = true;
                    btnNew.Enabled = true;
                    btnFilter.Enabled = true;
                    btnShowAll.Enabled = true;
                    btnDelete.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Order matters. FillAccountField must come before FillVatFields reads the selected type.
        /// UpdateArticleList selects a row, which sets _article before SetVoucherFields reads it.
        /// The two integration setups run last because they override button visibility that
        /// ShowSelectedEntry sets.
        /// </summary>
        public void LoadDataAndSetupFields()
        {
            // Only the designer's columns are shown; their DataPropertyName values pick
            // DatastoreId, ArticleNumber, Name and GroupName from each ArticleEntry.
            articleList.AutoGenerateColumns = false;
            FillAccountField();
            FillVatFields();

            UpdateArticleList();

            SetVoucherFields();

            SetupFieldsForVismaIntegration();
            SetupFiledForCentralIntegration();
        }

        /// <summary>
        /// Rebuilds the VAT list from scratch, so any selection is lost and callers must select
        /// again; 0% is always the first item. With a type selected, a rate is offered only if it
        /// is non-zero and the default accounts have a non-zero account for that type and rate.
        /// Margin-profit VAT is offered only in that branch. With no type selected, only the
        /// non-zero rates Vat1 to Vat6 are offered. Example: Vat1 at 25 with a Goods account gives
        /// the item "25%".
        /// </summary>
        protected void FillVatFields()
        {
            if (listArticleType.SelectedItem != null)
            {
                ArticleTypeEnum articleType = ((DropDownArticleTypeEntry)listArticleType.SelectedItem).ArticleType;

                //Commission articles use the same accounts as used goods
                if (articleType == ArticleTypeEnum.CommissionSale)
                {
                    // Affects only the account lookups below; the selected list item stays
                    // CommissionSale.
                    articleType = ArticleTypeEnum.GoodsMarginProfit;
                }

                //Go though list and fill fields with selected vat types
                listVat.Items.Clear();

                listVat.Items.Add(new DropDownVatEntry("0%", ArticleVatType.Vat0));

                if ((ArticleEntry.GetVat(ArticleVatType.Vat1) != 0) &&
                    (ArticleEntry.DefaultAccounts.GetAccount(articleType, ArticleVatType.Vat1) != 0))
                {
                    string s = string.Format("{0}%", ArticleEntry.GetVat(ArticleVatType.Vat1));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.Vat1));
                }
                if ((ArticleEntry.GetVat(ArticleVatType.Vat2) != 0) &&
                    (ArticleEntry.DefaultAccounts.GetAccount(articleType, ArticleVatType.Vat2) != 0))
                {
                    string s = string.Format("{0}%", ArticleEntry.GetVat(ArticleVatType.Vat2));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.Vat2));
                }
                if ((ArticleEntry.GetVat(ArticleVatType.Vat3) != 0) &&
                    (ArticleEntry.DefaultAccounts.GetAccount(articleType, ArticleVatType.Vat3) != 0))
                {
                    string s = string.Format("{0}%", ArticleEntry.GetVat(ArticleVatType.Vat3));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.Vat3));
                }
                if ((ArticleEntry.GetVat(ArticleVatType.Vat4) != 0) &&
                    (ArticleEntry.DefaultAccounts.GetAccount(articleType, ArticleVatType.Vat4) != 0))
                {
                    string s = string.Format("{0}%", ArticleEntry.GetVat(ArticleVatType.Vat4));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.Vat4));
                }
                if ((ArticleEntry.GetVat(ArticleVatType.Vat5) != 0) &&
                    (ArticleEntry.DefaultAccounts.GetAccount(articleType, ArticleVatType.Vat5) != 0))
                {
                    string s = string.Format("{0}%", ArticleEntry.GetVat(ArticleVatType.Vat5));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.Vat5));
                }
                if ((ArticleEntry.GetVat(ArticleVatType.Vat6) != 0) &&
                    (ArticleEntry.DefaultAccounts.GetAccount(articleType, ArticleVatType.Vat6) != 0))
                {
                    string s = string.Format("{0}%", ArticleEntry.GetVat(ArticleVatType.Vat6));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.Vat6));
                }
                // Added last, so when it is offered it is the final item. listArticleType_Leave
                // relies on this when it picks the last index for margin types.
                if ((ArticleEntry.GetVat(ArticleVatType.VatMarginProfit) != 0) &&
                    (ArticleEntry.DefaultAccounts.GetAccount(articleType, ArticleVatType.VatMarginProfit) != 0))
                {
                    string s = string.Format(Dradario.Bribera.Translation.Manager.Tr("{0}% marginalvinst moms"), ArticleEntry.GetVat(ArticleVatType.VatMarginProfit));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.VatMarginProfit));
                }

            }
            else
            {
                listVat.Items.Clear();

                listVat.Items.Add(new DropDownVatEntry("0%", ArticleVatType.Vat0));

                if (ArticleEntry.GetVat(ArticleVatType.Vat1) != 0)
                {
                    string s = string.Format("{0}%", ArticleEntry.GetVat(ArticleVatType.Vat1));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.Vat1));
                }
                if (ArticleEntry.GetVat(ArticleVatType.Vat2) != 0)
                {
                    string s = string.Format("{0}%", ArticleEntry.GetVat(ArticleVatType.Vat2));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.Vat2));
                }
                if (ArticleEntry.GetVat(ArticleVatType.Vat3) != 0)
                {
                    string s = string.Format("{0}%", ArticleEntry.GetVat(ArticleVatType.Vat3));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.Vat3));
                }
                if (ArticleEntry.GetVat(ArticleVatType.Vat4) != 0)
                {
                    string s = string.Format("{0}%", ArticleEntry.GetVat(ArticleVatType.Vat4));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.Vat4));
                }
                if (ArticleEntry.GetVat(ArticleVatType.Vat5) != 0)
                {
                    string s = string.Format("{0}%", ArticleEntry.GetVat(ArticleVatType.Vat5));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.Vat5));
                }
                if (ArticleEntry.GetVat(ArticleVatType.Vat6) != 0)
                {
                    string s = string.Format("{0}%", ArticleEntry.GetVat(ArticleVatType.Vat6));
                    listVat.Items.Add(new DropDownVatEntry(s, ArticleVatType.Vat6));
                }
            }
        }

        /// <summary>
        /// The list indexes are used directly as enum values, both here and in StoreEntry, so the
        /// designer's item order must match VoucherPrinterEnum and VoucherPrintTypeEnum. With no
        /// article, both lists fall back to their first item.
        /// </summary>
        protected void SetVoucherFields()
        {
            if (_article != null)
            {
                listVoucherPrinter.SelectedIndex = (int)_article.VoucherPrinter;
                listVoucherPrintType.SelectedIndex = (int)_article.VoucherPrintType;
            }
            else
            {
                listVoucherPrinter.SelectedIndex = 0;
                listVoucherPrintType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// A fixed list of five types. Callers select an item by comparing ArticleType, not by its
        /// index.
        /// </summary>
        protected void FillAccountField()
        {
            //Go though list and fill fields with selected account types
            listArticleType.Items.Clear();

            listArticleType.Items.Add(new DropDownArticleTypeEntry(ArticleTypeEnum.Goods));
            listArticleType.Items.Add(new DropDownArticleTypeEntry(ArticleTypeEnum.Service));
            listArticleType.Items.Add(new DropDownArticleTypeEntry(ArticleTypeEnum.GiftCard));
            listArticleType.Items.Add(new DropDownArticleTypeEntry(ArticleTypeEnum.GoodsMarginProfit));
            listArticleType.Items.Add(new DropDownArticleTypeEntry(ArticleTypeEnum.CommissionSale));
        }

        /// <summary>
        /// Rebinds the grid from the datastore and selects the article that was shown before,
        /// matched by article number. Inactive articles are included only when showInactive is
        /// checked. Without useFilter, every article is listed in datastore order. With it, an
        /// article is listed when the chosen field contains filterText, ignoring case. Ends by
        /// loading the selected row into the detail panel.
        /// </summary>
        public void UpdateArticleList(string filterText = "", ArticleFilterField filterOption = ArticleFilterField.AllFields, bool useFilter = false)
        {
            // Auto-sizing is off while the grid is rebound and is switched back on at the end.
            articleList.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            articleList.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // Unbinding first means the grid and the group combo hold no rows while the new lists
            // are built.
            articleList.DataSource = null;
            txtGroup.DataSource = null;
            // If the previously shown article is not in the new list, rowIndex and datastoreId
            // both stay 0. The first row is then highlighted and its article shown.
            string selectedArticleNumber = "";
            int rowIndex = 0;
            int datastoreId = 0;
            if (_article != null)
            {
                selectedArticleNumber = _article.ArticleNumber;
            }

            List<ArticleEntry> articleEntryList;
            if (showInactive.Checked)
            {
                articleEntryList = Cashier.DS.ArticleDatastore.GetArticleEntryList();
            }
            else
            {
                articleEntryList = Cashier.DS.ArticleDatastore.GetArticleEntryList().Where(x => x.Active).ToList();
            }
            List<ArticleEntry> filteredList = new List<ArticleEntry>();
            List<string> groups = new List<string>();
            // The filter is plain text, as in the sale view's article list.
            filterText = Regex.Escape(filterText);

            // i counts only listed articles, so it is the grid row index of each match.
            int i = 0;
            foreach (ArticleEntry article in articleEntryList)
            {
                // Groups are collected from every article read, before filtering, so the group
                // combo offers all groups even when the grid is filtered.
                if (article.GroupName != null && !groups.Contains(article.GroupName))
                    groups.Add(article.GroupName);

                bool addToResult = false;
                if (useFilter)
                {
                    // filterText is escaped above, so characters such as "." or "(" match
                    // themselves. A null field value makes Regex.IsMatch throw. AllFields tries name,
                    // article number, barcode and group in that order and stops at the first
                    // match. Product model and attributes are searched only by their own options.
                    switch (filterOption)
                    {
                        case ArticleFilterField.AllFields:
                            if (Regex.IsMatch(article.Name, filterText, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                            {
                                addToResult = true;
                            }
                            else if (Regex.IsMatch(article.ArticleNumber, filterText, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                            {
                                addToResult = true;
                            }
                            else if (Regex.IsMatch(article.Barcode, filterText, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                            {
                                addToResult = true;
                            }
                            else if (Regex.IsMatch(article.GroupName, filterText, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                            {
                                addToResult = true;
                            }
                            break;

                        case ArticleFilterField.ArticleName:
                            if (Regex.IsMatch(article.Name, filterText, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                            {
                                addToResult = true;
                            }
                            break;

                        case ArticleFilterField.ArticleNumber:
                            if (Regex.IsMatch(article.ArticleNumber, filterText, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                            {
                                addToResult = true;
                            }
                            break;

                        case ArticleFilterField.Barcode:
                            if (Regex.IsMatch(article.Barcode, filterText, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                            {
                                addToResult = true;
                            }
                            break;

                        case ArticleFilterField.GroupName:
                            if (Regex.IsMatch(article.GroupName, filterText, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                            {
                                addToResult = true;
                            }
                            break;

                        case ArticleFilterField.ProductModel:
                            if (Regex.IsMatch(article.ProductModel, filterText, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                            {
                                addToResult = true;
                            }
                            break;

                        case ArticleFilterField.Attribute:
                            if (Regex.IsMatch(article.Attributes, filterText, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                            {
                                addToResult = true;
                            }
                            break;
                    }
                }
                else
                {
                    addToResult = true;
                }
                if (addToResult)
                {
                    filteredList.Add(article);
                    // If several listed articles share the number, the last one is selected.
                    if (selectedArticleNumber == article.ArticleNumber)
                    {
                        rowIndex = i;
                        datastoreId = article.DatastoreId;
                    }
                    i++;
                }
            }

            // Alphabetical order for the group combo.
            groups.Sort();

            // Only the AllFields filter reorders the result, by article number as a string, so
            // "1000" sorts before "999". The row index found above is then stale, so it is looked
            // up again by DatastoreId. FindIndex returns -1 when nothing matched, and Math.Max
            // turns that into row 0.
            if (useFilter)
            {
                switch (filterOption)
                {
                    case ArticleFilterField.AllFields:
                        filteredList = (from x in filteredList orderby x.ArticleNumber ascending select x).ToList();
                        rowIndex = Math.Max(0, filteredList.FindIndex(x => x.DatastoreId == datastoreId));
                        break;
                }
            }
            articleList.DataSource = filteredList;
            txtGroup.DataSource = groups;
            // Selecting and scrolling the row can raise RowEnter, which also calls
            // ShowSelectedEntry; the direct call makes sure the panel matches the row. An empty
            // list leaves the panel and _article unchanged.
            if (filteredList.Count > 0)
            {
                articleList.Rows[rowIndex].Selected = true;
                articleList.FirstDisplayedScrollingRowIndex = rowIndex;
                ShowSelectedEntry(filteredList[rowIndex].DatastoreId);
            }
            articleList.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            articleList.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCellsExceptHeader;
        }

        /// <summary>
        /// Loads an article into the detail panel, resets the buttons to viewing state (Edit shown,
        /// Save hidden, Cancel disabled) and locks all fields. A positive id reads the article into
        /// _article. Zero or less clears the fields to new-entry defaults but keeps the current
        /// _article, so the caller must already hold the unstored entry there. Its company is then
        /// set from lastSelectedForLegal. overrideNotStored keeps Edit enabled for such an entry.
        /// </summary>
        public void ShowSelectedEntry(int datastoreId, bool overrideNotStored = false)
        {
            btnEdit.Visible = true;
            btnEdit.Enabled = true;
            btnCancel.Visible = true;
            btnCancel.Enabled = false;
            btnSave.Visible = false;
            btnSave.Enabled = false;
            // New is hidden when articles use account codes.
            btnNew.Visible = !Cashier.UseAccountCodesOnArticles;
            btnNew.Enabled = true;

            if (datastoreId > 0)
            {
                _article = Cashier.DS.ArticleDatastore.GetArticleEntry(datastoreId);
                txtArticleNumber.Text = _article.ArticleNumber;
                txtName.Text = _article.Name;
                txtText.Text = _article.Text;
                txtDescription.Text = _article.Description;
                txtGrossPrice.Text = String.Format("{0:0.00}", _article.GrossPrice);
                txtNetPrice.Text = String.Format("{0:0.00}", _article.NetPrice);
                txtCostPrice.Text = String.Format("{0:0.00}", _article.CostPrice);
                txtBarcode.Text = _article.Barcode;
                // Unit is stored untranslated (St, Kg, Liter or Meter) and shown translated.
                // StoreEntry maps it back by list index, not by text.
                listUnit.Text = Translation.Manager.Tr(_article.Unit);
                chkActive.Checked = _article.Active;
                chkSyncWithCentral.Checked = _article.Stocked;
                chkScale.Checked = _article.UseScale;
                txtConnectedArticles.Text = _article.ConnectedArticlesString;
                // The designer leaves Minimum at 0 and Maximum at 100. A stored value outside that
                // range makes this assignment throw ArgumentOutOfRangeException, and StoreEntry
                // keeps saved values inside it.
                numCommissionValue.Value = _article.CommissionValue;
                chkAskForSerialNo.Checked = _article.AskForSerialNumber;
                // The check box shows the inverse of the stored NonAccumulative flag.
                chkAccumulative.Checked = !_article.NonAccumulative;
                // The type must be selected before FillVatFields builds the VAT list for it.
                // Selecting it also raises SelectedIndexChanged, which sets the commission field
                // and enables createQuickButton.
                foreach (DropDownArticleTypeEntry item in listArticleType.Items)
                {
                    if (item.ArticleType == _article.ArticleType)
                    {
                        listArticleType.SelectedItem = item;
                        break;
                    }
                }
                FillVatFields();

                // If the article's VAT type is not among the offered rates, the list is left with
                // no selection.
                foreach (DropDownVatEntry item in listVat.Items)
                {
                    if (item.VatType == _article.VatType)
                    {
                        listVat.SelectedItem = item;
                        break;
                    }
                }

                txtGroup.Text = _article.GroupName;
                ShowVoucherDialog.Checked = _article.ShowVoucherEditDialog;
                SetVoucherTexts(_article.VoucherDialogTexts);
                // Keeps the raw text, so the edit dialog shows it unchanged and the next save
                // writes it unchanged.
                _voucherTexts = _article.VoucherDialogTexts;
                chkOpenArticle.Checked = _article.OpenArticle;
            }
            if (datastoreId <= 0)
            {
                txtArticleNumber.Text = "";
                txtName.Text = "";
                txtText.Text = "";
                txtDescription.Text = "";
                txtGrossPrice.Text = String.Format("{0:0.00}", 0);
                txtNetPrice.Text = String.Format("{0:0.00}", 0);
                txtCostPrice.Text = String.Format("{0:0.00}", 0);
                txtBarcode.Text = "";
                listUnit.Text = "";
                txtGroup.Text = "";
                chkActive.Checked = true;
                // The flags of a new entry, not those of the article shown before.
                chkSyncWithCentral.Checked = false;
                chkScale.Checked = false;
                chkAskForSerialNo.Checked = false;
                chkAccumulative.Checked = true;
                chkOpenArticle.Checked = false;

                txtConnectedArticles.Text = "";
                ShowVoucherDialog.Checked = false;
                SetVoucherTexts("");
                _voucherTexts = "";
                numCommissionValue.Value = 0;

                // Written into the unstored entry held in _article, so the company list below
                // selects the last saved company.
                _article.ForLegal = lastSelectedForLegal;
                foreach (DropDownArticleTypeEntry item in listArticleType.Items)
                {
                    if (item.ArticleType == lastSelectedArticleType)
                    {
                        listArticleType.SelectedItem = item;
                        break;
                    }
                }
                FillVatFields();
                foreach (DropDownVatEntry item in listVat.Items)
                {
                    if (item.VatType == lastSelectedVatType)
                    {
                        listVat.SelectedItem = item;
                        break;
                    }
                }
                // Only btnNew_Click passes true. Otherwise a cleared panel cannot be edited.
                if (overrideNotStored)
                {
                    btnEdit.Enabled = true;
                }
                else
                {
                    btnEdit.Enabled = false;
                }
            }
            // Stock status is offered only for stocked articles.
            if (chkSyncWithCentral.Checked)
            {
                btnCentralInfo.Enabled = true;
            }
            else
            {
                btnCentralInfo.Enabled = false;
            }

            // The combo is unbound before ValueMember and DisplayMember are set, and then rebound
            // to the new list.
            listSubLegal.DataSource = null;
            listSubLegal.ValueMember = "OrgNr";
            listSubLegal.DisplayMember = "Name";

            List<ListEntry> newList = new List<ListEntry>();


            // The first entry is the main company with an empty OrgNr, matching articles whose
            // ForLegal is empty.
            newList.Add(new ListEntry() { Name = "[" + Dradario.Bribera.Translation.Manager.Tr("Huvudbolag") + "]", OrgNr = "" });

            SubLegal.Manager.GetList().ForEach(x =>
            {
                newList.Add(new ListEntry() { Name = x.CompanyName, OrgNr = x.CompanyOrgNr });
            });

            // The result is -1 when the article's company is not listed, which leaves the combo
            // with no selection; StoreEntry then keeps the article's current company.
            int index = newList.FindIndex(x => x.OrgNr == _article.ForLegal);

            listSubLegal.DataSource = newList;
            listSubLegal.SelectedIndex = index;
            // Runs after _article is set, so the voucher lists show the values of the article now
            // in _article.
            SetVoucherFields();
            EnableEditFields(false);
        }

        /// <summary>
        /// Null leaves the current choices in place; an empty string gives one empty choice. Lines
        /// are split on CRLF only, so text with bare LF line breaks stays a single choice.
        /// </summary>
        private void SetVoucherTexts(string data)
        {
            if (data == null)
            {
                return;
            }
            VoucherTexts.Items.Clear();
            string[] lines = Regex.Split(data, "\r\n");
            VoucherTexts.Items.AddRange(lines);
        }

        private void tstButton_Click(object sender, EventArgs e)
        {
            UpdateArticleList();
        }

        private void articleList_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Column 0 is the hidden Id column bound to DatastoreId. RowEnter can also fire while
            // the grid is being rebound, so this can run during UpdateArticleList (under Mono
            // before the row's cells have their values: the row is then shown on the next enter).
            if (articleList[0, e.RowIndex].Value == null) return;
            int datastoreId = (int)articleList[0, e.RowIndex].Value;

            ShowSelectedEntry(datastoreId);
        }

        /// <summary>
        /// Enters edit mode. The grid and the list-level buttons are locked so the selection cannot
        /// change during the edit, leaving Save and Cancel as the only ways out.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            articleList.Enabled = false;
            btnEdit.Visible = false;
            btnEdit.Enabled = true;
            btnCancel.Visible = true;
            btnCancel.Enabled = true;
            btnSave.Visible = true;
            btnSave.Enabled = true;
            btnNew.Visible = !Cashier.UseAccountCodesOnArticles;
            btnNew.Enabled = false;

            btnFilter.Enabled = false;
            btnShowAll.Enabled = false;
            btnVisma.Enabled = false;

            EnableEditFields(true);
        }

        /// <summary>
        /// Leaves edit mode without storing anything, restores the viewing buttons and reloads the
        /// shown article.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            articleList.Enabled = true;
            btnEdit.Visible = true;
            btnEdit.Enabled = true;
            btnCancel.Visible = true;
            btnCancel.Enabled = false;
            btnSave.Visible = false;
            btnSave.Enabled = true;
            btnNew.Visible = !Cashier.UseAccountCodesOnArticles;
            btnNew.Enabled = true;

            btnFilter.Enabled = true;
            btnShowAll.Enabled = true;
            btnVisma.Enabled = true;

            // The edits are dropped: the stored article is read again and shown (an entry that is
            // not stored yet is shown cleared).
            ShowSelectedEntry(_article.DatastoreId);

            if (_article.DatastoreId < 1)
            {
                btnEdit.Enabled = false;
            }

            EnableEditFields(false);
        }

        /// <summary>
        /// On a failed store, the control stays in edit mode so the fields can be corrected.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            bool StoreSuccess = StoreEntry();
            if (StoreSuccess == false)
            {
                return;
            }

            articleList.Enabled = true;
            btnEdit.Visible = true;
            btnEdit.Enabled = true;
            btnCancel.Visible = true;
            btnCancel.Enabled = false;
            btnSave.Visible = false;
            btnSave.Enabled = true;
            btnNew.Visible = !Cashier.UseAccountCodesOnArticles;
            btnNew.Enabled = true;

            btnFilter.Enabled = true;
            btnShowAll.Enabled = true;
            btnVisma.Enabled = true;

            EnableEditFields(false);
        }

        /// <summary>
        /// Checks the edit fields, copies them into _article, stores the article locally and in
        /// central, then refreshes the list with the last filter. Returns false after a message box
        /// when the article number is missing, a price does not convert, or an open article has a
        /// non-zero price; nothing is stored in those cases. Returns false without a message when
        /// there is no article.
        /// </summary>
        protected bool StoreEntry()
        {
            if (_article == null)
            {
                return false;
            }
            if (true /* the data model has no deposit (Panthantering) type */)
            {

                decimal grossPrice = 0;
                decimal netPrice = 0;
                decimal costPrice = 0;

                // The text is trimmed, so a number made only of spaces counts as missing.
                if (txtArticleNumber.Text.Trim().Length < 1)
                {
                    System.Windows.Forms.MessageBox.Show(Translation.Manager.Tr("En artikel måste ha ett artikelnummer!"));
                    return false;
                }
                // Convert.ToDecimal uses the current culture, so the decimal separator must match
                // it; for example "12,50" under a comma culture gives 12.50. An empty field stays
                // 0.
                try
                {
                    if (txtNetPrice.Text != "")
                        netPrice = Convert.ToDecimal(txtNetPrice.Text);
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show(Translation.Manager.Tr("Felaktigt format på fältet Pris Brutto"));
                    return false;
                }

                try
                {
                    if (txtGrossPrice.Text != "")
                        grossPrice = Convert.ToDecimal(txtGrossPrice.Text);
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show(Translation.Manager.Tr("Felaktigt format på fältet Pris Netto"));
                    return false;
                }
                try
                {
                    if (txtCostPrice.Text != "")
                        costPrice = Convert.ToDecimal(txtCostPrice.Text);
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show(Translation.Manager.Tr("Felaktigt format på fältet Inköpspris"));
                    return false;
                }

                // An open article must have 0 in the price-including-VAT field.
                if (chkOpenArticle.Checked && netPrice != 0)
                {
                    System.Windows.Forms.MessageBox.Show(Translation.Manager.Tr("En öppen artikel måste ha priset 0 kr."));
                    return false;
                }

                //
                //Update all fields on the entry
                //

                decimal oldPrice = _article.NetPrice;

                // For stored articles this field is locked, so the number written back is the one
                // that was loaded; only new entries get a typed number.
                _article.ArticleNumber = txtArticleNumber.Text.Trim();
                _article.Name = txtName.Text.Trim();
                _article.Text = txtText.Text.Trim();
                _article.Description = txtDescription.Text.Trim();
                _article.Barcode = txtBarcode.Text.Trim();

                // The index order matches the designer items; no selection (-1) falls back to St.
                switch (listUnit.SelectedIndex)
                {
                    case 0: _article.Unit = "St"; break;
                    case 1: _article.Unit = "Kg"; break;
                    case 2: _article.Unit = "Liter"; break;
                    case 3: _article.Unit = "Meter"; break;
                    default: _article.Unit = "St"; break;
                }

                _article.NetPrice = netPrice;
                _article.GrossPrice = grossPrice;
                _article.CostPrice = costPrice;
                _article.GroupName = txtGroup.Text.Trim();
                _article.Active = chkActive.Checked;
                _article.Stocked = chkSyncWithCentral.Checked;
                _article.UseScale = chkScale.Checked;
                _article.NonAccumulative = !chkAccumulative.Checked;
                _article.OpenArticle = chkOpenArticle.Checked;
                // Serial numbers are asked for only on non-accumulative articles; an accumulative
                // article always stores false.
                if (chkAccumulative.Checked)
                {
                    _article.AskForSerialNumber = false;
                }
                else
                {
                    _article.AskForSerialNumber = chkAskForSerialNo.Checked;
                }

                // Keeps the stored commission between 0 and 100 percent.
                if (numCommissionValue.Value < 0) { numCommissionValue.Value = 0; }
                if (numCommissionValue.Value > 100) { numCommissionValue.Value = 100; }
                _article.CommissionValue = numCommissionValue.Value;
                // With no selection, reading VatType from a null item throws, and the default VAT
                // type is stored instead; the article type below works the same way.
                try
                {
                    _article.VatType = ((DropDownVatEntry)listVat.SelectedItem).VatType;
                }
                catch
                {
                    _article.VatType = ArticleEntry.DefaultVatType;
                }

                try
                {
                    _article.ArticleType = ((DropDownArticleTypeEntry)listArticleType.SelectedItem).ArticleType;
                }
                catch
                {
                    _article.ArticleType = ArticleEntry.DefaultArticleType;
                }

                //Gross price and Net price same for some types
                if (
                        (_article.ArticleType == ArticleTypeEnum.CommissionSale)
                     || (_article.ArticleType == ArticleTypeEnum.GoodsMarginProfit)
                )
                {
                    // Margin-profit and commission articles always get margin-profit VAT, and the
                    // price excluding VAT is set to the price including VAT. For example, 200
                    // entered gives 200 in both.
                    _article.VatType = ArticleVatType.VatMarginProfit;
                    _article.GrossPrice = _article.NetPrice;
                }

                // A price change on a stored article is written to the journal with the old and
                // new price including VAT. New entries are not journalled.
                if (oldPrice != _article.NetPrice && _article.DatastoreId > 0)
                {
                    Cashier.WriteJournal("PRISÄNDRING", string.Format("Artikel={0} Gammalt pris={1} Nytt pris={2}", _article.ArticleNumber, oldPrice, _article.NetPrice));
                }
                // SelectedValue is the OrgNr of the chosen company, empty for the main company. It
                // is also remembered as the default for the next new article. With no selection
                // (the article's company is no longer listed) the article keeps its company.
                if (listSubLegal.SelectedValue != null)
                {
                    _article.ForLegal = listSubLegal.SelectedValue.ToString();
                    lastSelectedForLegal = listSubLegal.SelectedValue.ToString();
                }
                //
                // End update
                //
            }
            // Voucher settings are copied on every save; the list indexes are cast straight to the
            // enums, as in SetVoucherFields.
            _article.ShowVoucherEditDialog = ShowVoucherDialog.Checked;
            _article.VoucherDialogTexts = _voucherTexts;
            _article.VoucherPrinter = (VoucherPrinterEnum)listVoucherPrinter.SelectedIndex;
            _article.VoucherPrintType = (VoucherPrintTypeEnum)listVoucherPrintType.SelectedIndex;

            // The article is stored locally first and then sent to the central service.
            Cashier.DS.ArticleDatastore.Store(_article);
            Cashier.UpdateArticleInCentral(_article);

            // Rebinding selects the saved article by its number and reloads it through
            // ShowSelectedEntry, so the panel shows what was stored. If the article no longer
            // passes the filter or the inactive setting, the first row is shown instead.
            UpdateArticleList(lastFilterText, lastSelectedField, this._filterActive);

            return true;
        }

        /// <summary>
        /// Enables or disables all editable detail fields together. The article number can be
        /// edited only for an unstored entry, so stored numbers never change here. The method
        /// expects listArticleType to have a selection.
        /// </summary>
        private void EnableEditFields(bool enabled)
        {
            if (_article != null && _article.DatastoreId <= 0)
            {
                txtArticleNumber.Enabled = enabled;
            }
            else
            {
                txtArticleNumber.Enabled = false;
            }

            if (true /* the data model has no deposit (Panthantering) type */)
            {
                txtName.Enabled = enabled;
                txtText.Enabled = enabled;
                txtDescription.Enabled = enabled;
                txtNetPrice.Enabled = enabled;
                txtCostPrice.Enabled = enabled;
                txtBarcode.Enabled = enabled;
                txtGroup.Enabled = enabled;
                listUnit.Enabled = enabled;
                // With account codes on articles, the VAT list stays locked even while editing.
                if (Cashier.UseAccountCodesOnArticles)
                    listVat.Enabled = false;
                else
                    listVat.Enabled = enabled;
                listArticleType.Enabled = enabled;
                chkActive.Enabled = enabled;
                chkScale.Enabled = enabled;
                chkAccumulative.Enabled = enabled;

                // Reapplied here so that with VismaActive the edit buttons stay hidden.
                SetupFieldsForVismaIntegration();

                btnConnectedArticles.Enabled = enabled;
                // The connected-articles text is display only; it changes only through its dialog.
                txtConnectedArticles.Enabled = false;
                // A quick button can be created only while not editing.
                createQuickButton.Enabled = !enabled;
                chkAskForSerialNo.Enabled = enabled;
                chkOpenArticle.Enabled = enabled;

                // For margin and commission types, the price excluding VAT is derived from the
                // price including VAT, so its field stays locked while editing.
                if (((((DropDownArticleTypeEntry)listArticleType.SelectedItem).ArticleType == ArticleTypeEnum.GoodsMarginProfit) ||
                    (((DropDownArticleTypeEntry)listArticleType.SelectedItem).ArticleType == ArticleTypeEnum.CommissionSale)) &&
                    enabled == true)
                {
                    txtGrossPrice.Enabled = false;
                }
                else
                {
                    txtGrossPrice.Enabled = enabled;
                }
                // The commission value is shown only for commission articles.
                if (((DropDownArticleTypeEntry)listArticleType.SelectedItem).ArticleType == ArticleTypeEnum.CommissionSale)
                {
                    numCommissionValue.Enabled = enabled;
                    numCommissionValue.Visible = true;
                    labelCommissionValue.Visible = true;
                }
                else
                {
                    numCommissionValue.Enabled = false;
                    numCommissionValue.Visible = false;
                    labelCommissionValue.Visible = false;
                }

                listSubLegal.Enabled = enabled;
            }
            listVoucherPrinter.Enabled = enabled;
            listVoucherPrintType.Enabled = enabled;
            ShowVoucherDialog.Enabled = enabled;
            EditVoucherTexts.Enabled = enabled;
            VoucherTexts.Enabled = enabled;
        }

        /// <summary>
        /// Creates an unstored entry, proposes an article number, shows the cleared entry with Edit
        /// allowed and goes straight into edit mode. The proposal is one more than the largest
        /// article number that parses as an integer after every character other than digits and
        /// dots is removed, and it is never below 1000. Example: "A-1500" and "980" give 1501;
        /// "12.5" keeps its dot, does not parse and is ignored.
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            _article = Cashier.DS.ArticleDatastore.NewArticle();

            //Generate a new articlenumber
            int nextFree = 1000;
            int entryNumber;
            string cleanNumber;
            foreach (ArticleEntry entry in Cashier.DS.ArticleDatastore.GetArticleEntryList())
            {
                entryNumber = 0;
                cleanNumber = Regex.Replace(entry.ArticleNumber, "[^0-9.]", "");
                // Numbers beyond the Int32 range fail TryParse and are skipped.
                if (Int32.TryParse(cleanNumber, out entryNumber))
                {
                    if (entryNumber >= nextFree)
                    {
                        nextFree = entryNumber + 1;
                    }
                }
            }

            // Must run before the number is written, because ShowSelectedEntry clears the field.
            ShowSelectedEntry(_article.DatastoreId, true);
            txtArticleNumber.Text = nextFree.ToString();

            btnEdit_Click(null, null);
        }

        /// <summary>
        /// Asks for confirmation before deleting the shown article and ignores unstored entries.
        /// The list is rebound whether or not deletion was confirmed.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (_article.DatastoreId <= 0)
                return;

            DialogResult dr = MessageBox.Show(this, Translation.Manager.Tr("Du kommer nu att ta bort artikel") + "`" + _article.Name + "´.\n" +
                                                       Translation.Manager.Tr("Är du säker på att du vill göra det?"),
                                                       Translation.Manager.Tr("Bekräfta"),
                                                       MessageBoxButtons.YesNo,
                                                       MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                Cashier.DS.ArticleDatastore.Delete(_article);
            }
            UpdateArticleList();
        }

        /// <summary>
        /// Example: 100 entered with a 25% rate gives 125.00 in the price-including-VAT field and
        /// 100.00 here.
        /// </summary>
        private void txtGrossPrice_Leave(object sender, EventArgs e)
        {
            // With no rate selected, the default rate that StoreEntry stores is used.
            DropDownVatEntry dve = (DropDownVatEntry)listVat.SelectedItem ?? new DropDownVatEntry("", ArticleEntry.DefaultVatType);
            decimal grossPrice = 0;

            try
            {
                grossPrice = Convert.ToDecimal(txtGrossPrice.Text);
            }
            catch
            {
                return;
            }

            // Price including VAT = price excluding VAT × (1 + rate / 100). Text that does not
            // parse leaves both fields untouched.
            txtNetPrice.Text = String.Format("{0:0.00}", grossPrice * (1 + (dve.Vat / 100)));
            txtGrossPrice.Text = String.Format("{0:0.00}", grossPrice);
        }

        /// <summary>
        /// The reverse of txtGrossPrice_Leave: the price excluding VAT is derived from the price
        /// including VAT. Example: 125 at 25% gives 100.00.
        /// </summary>
        private void txtNetPrice_Leave(object sender, EventArgs e)
        {
            // Also called directly, with null arguments, after the VAT rate or the article type
            // changes. With no rate selected, the default rate that StoreEntry stores is used.
            DropDownVatEntry dve = (DropDownVatEntry)listVat.SelectedItem ?? new DropDownVatEntry("", ArticleEntry.DefaultVatType);
            decimal netPrice = 0;

            try
            {
                netPrice = Convert.ToDecimal(txtNetPrice.Text);
            }
            catch
            {
                return;
            }
            // With margin-profit VAT the price excluding VAT is not recalculated; StoreEntry sets
            // it equal to this price on save.
            if (dve.VatType != ArticleVatType.VatMarginProfit) //Inget moms på om denna typ
            {
                txtGrossPrice.Text = String.Format("{0:0.00}", netPrice / (1 + (dve.Vat / 100)));
            }

            txtNetPrice.Text = String.Format("{0:0.00}", netPrice);
        }

        private void listAccount_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the filter dialog preset with the last field. OK applies and remembers the filter;
        /// any other result shows the full list and turns filtering off. Show all is visible only
        /// while a filter is active, and the VismaActive layout is applied again afterwards.
        /// </summary>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            ArticleFilterDialog dialog = new ArticleFilterDialog(true);
            dialog.StartPosition = FormStartPosition.CenterParent;
            dialog.FilterOption = lastSelectedField;
            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                //Filter list and update the list
                UpdateArticleList(dialog.FilterText, dialog.FilterOption, true);
                this.lastFilterText = dialog.FilterText;
                this.lastSelectedField = dialog.FilterOption;
                this._filterActive = true;
            }
            else
            {
                UpdateArticleList();
                this._filterActive = false;
            }

            dialog.Close();
            if (_filterActive)
            {
                btnShowAll.Visible = true;
            }
            else
            {
                btnShowAll.Visible = false;
            }
            SetupFieldsForVismaIntegration();
        }

        /// <summary>
        /// Rebinds the list without a filter and hides the button.
        /// </summary>
        private void btnShowAll_Click(object sender, EventArgs e)
        {
            UpdateArticleList();
            btnShowAll.Visible = false;
        }

        /// <summary>
        /// When a price is present, recalculates the price excluding VAT for the newly chosen rate.
        /// The rate is also remembered as the default for new entries.
        /// </summary>
        private void listVat_Leave(object sender, EventArgs e)
        {
            if (txtGrossPrice.Text.Trim() != "")
                txtNetPrice_Leave(null, null);
            if (listVat.SelectedIndex != -1)
                lastSelectedVatType = ((DropDownVatEntry)listVat.SelectedItem).VatType;
        }

        /// <summary>
        /// Starts the update and then applies the layout again, so the updating state appears once
        /// Cashier reports it.
        /// </summary>
        private void btnVisma_Click(object sender, EventArgs e)
        {
            if (!Cashier.IsUpdatingFromVisma)
            {
                Cashier.UpdateArticlesFromVisma();
                // Blocks the UI thread for half a second before the layout is applied.
                System.Threading.Thread.Sleep(500);
                SetupFieldsForVismaIntegration();
            }
            Cashier.UpdateArticlesFromVisma();
        }

        /// <summary>
        /// Makes the changes to the form so it looks and feels like the Visma Integration is used.
        /// </summary>
        public void SetupFieldsForVismaIntegration()
        {
            bool vismaIntegration = (bool)Cashier.GetSetting("VismaActive");
            // With the integration on, New, Edit, Save and Cancel are hidden and the updating
            // state is applied; any exception while doing so is ignored.
            if (vismaIntegration)
            {
                try
                {
                    btnVisma.Visible = true;
                    btnNew.Visible = false;
                    btnCancel.Visible = false;
                    btnSave.Visible = false;
                    btnEdit.Visible = false;

                    SetVismaIsUpdatingFields();
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    // Buttons are reset only while the Visma button is still visible, so switching
                    // the integration off restores New and Edit once, without overriding later
                    // edit-mode states.
                    if (btnVisma.Visible == true)
                    {
                        btnVisma.Visible = false;
                        btnNew.Visible = true;
                        btnCancel.Visible = false;
                        btnSave.Visible = false;
                        btnEdit.Visible = true;
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Makes the changes to the form so it looks and feels like the Central Service is used.
        /// </summary>
        public void SetupFiledForCentralIntegration()
        {
            // With the central service on, the stock-status button is shown, and New is hidden
            // when articles use account codes.
            bool centralIntegration = (bool)Cashier.GetSetting("CentralServiceActive");
            if (centralIntegration == true)
            {

                btnCentralInfo.Visible = true;
                if (Cashier.UseAccountCodesOnArticles)
                {
                    btnNew.Visible = false;
                }
            }
            else
            {
                btnCentralInfo.Visible = false;
            }
        }

        /// <summary>
        /// Reads the article number from the selected grid row, not from _article, and shows its
        /// stock information. Does nothing when no row is selected.
        /// </summary>
        private void btnCentralInfo_Click(object sender, EventArgs e)
        {
            if (articleList.SelectedRows.Count <= 0)
            {
                return;
            }

            string artNo = ((ArticleEntry)articleList.SelectedRows[0].DataBoundItem).ArticleNumber;

            CentralInformationDialog cid = new CentralInformationDialog();
            cid.ShowInformation(artNo);
        }

        /// <summary>
        /// Resizes the columns once scrolling has paused for the 500 ms interval; the tick stops
        /// the timer so the resize runs only once per pause.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Stop();
            // A Windows Forms Timer ticks on the UI thread, so normally the direct call below
            // runs.
            if (articleList.InvokeRequired)
            {
                articleList.Invoke(new MethodInvoker(() =>
                {
                    articleList.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
                }));
                return;
            }

            articleList.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
        }

        /// <summary>
        /// Restarting the timer on each scroll event means that only the last event in a burst
        /// leads to a resize.
        /// </summary>
        private void articleList_Scroll(object sender, ScrollEventArgs e)
        {
            timer1.Stop();

            timer1.Start();
        }

        /// <summary>
        /// After the type changes, rebuilds the VAT list for the new type, selects the remembered
        /// rate or otherwise the first rate, and recalculates the prices. Expects a type to be
        /// selected.
        /// </summary>
        private void listArticleType_Leave(object sender, EventArgs e)
        {
            // Remembered as the default type for the next new entry.
            lastSelectedArticleType = ((DropDownArticleTypeEntry)listArticleType.SelectedItem).ArticleType;

            if (listVat.SelectedIndex != -1)
            {
                ArticleVatType avt = ((DropDownVatEntry)listVat.SelectedItem).VatType;
            }

            FillVatFields();

            foreach (DropDownVatEntry item in listVat.Items)
            {
                if (item.VatType == lastSelectedVatType)
                {
                    listVat.SelectedItem = item;
                    break;
                }
            }

            // If the remembered rate is not offered for this type, the first item (0%) is
            // selected.
            if (listVat.SelectedIndex == -1)
                listVat.SelectedIndex = 0;

            txtNetPrice_Leave(null, null);

            // Margin and commission types get the last VAT item, which is the margin-profit rate
            // when it is offered, and the price-excluding-VAT field is locked.
            if (lastSelectedArticleType == ArticleTypeEnum.GoodsMarginProfit || lastSelectedArticleType == ArticleTypeEnum.CommissionSale)
            {
                listVat.SelectedIndex = listVat.Items.Count - 1;
                txtGrossPrice.Enabled = false;
            }
            else
            {
                txtGrossPrice.Enabled = true;
            }
        }

        /// <summary>
        /// Edits the voucher texts as plain lines. OK replaces both _voucherTexts and the list
        /// items; any other result keeps them.
        /// </summary>
        private void EditVoucherTexts_Click(object sender, EventArgs e)
        {
            EditTextNoKeyboard dialog = new EditTextNoKeyboard();
            dialog.WindowTitle = Translation.Manager.Tr("Redigera Bongtexter");
            dialog.Title.Text = Translation.Manager.Tr("Varje rad kommer bli ett eget val i den dialogruta som kommer att visas när artikeln läggs till på kvittot.");
            dialog.Data.Text = _voucherTexts;

            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                _voucherTexts = dialog.Data.Text;
                SetVoucherTexts(_voucherTexts);
            }
        }

        private void btnConnectedArticles_Click(object sender, EventArgs e)
        {
            if (_article == null)
            {
                return;
            }
            // The dialog shows the article's current connected articles, with its name and number
            // as a heading, and is disposed after use.
            EditConnectedArticlesDialog dialog = new EditConnectedArticlesDialog();
            dialog.ConnectedArticles = _article.ConnectedArticles;
            dialog.MainArticleName = string.Format("{0} ({1})", _article.Name, _article.ArticleNumber);
            DialogResult dr = dialog.ShowDialog();
            // The dialog's list is copied back when the dialog is closed with OK. It goes straight
            // into _article and is stored with the next save, unless the edit is cancelled.
            if (dr == DialogResult.OK)
            {
                _article.ConnectedArticles = dialog.ConnectedArticles;
                txtConnectedArticles.Text = _article.ConnectedArticlesString;
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Shows the commission value only for commission articles and enables createQuickButton
        /// whenever the type selection changes. In ShowSelectedEntry, EnableEditFields runs
        /// afterwards and sets the viewing state.
        /// </summary>
        private void listArticleType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (((DropDownArticleTypeEntry)listArticleType.SelectedItem).ArticleType == ArticleTypeEnum.CommissionSale)
            {
                numCommissionValue.Enabled = true;
                numCommissionValue.Visible = true;
                labelCommissionValue.Visible = true;
            }
            else
            {
                numCommissionValue.Enabled = false;
                numCommissionValue.Visible = false;
                labelCommissionValue.Visible = false;
            }
            // The condition is the constant false, so the company row is always shown.
            if (false /* the data model has no tobacco type */)
            {
                label15.Visible = false;
                listSubLegal.Visible = false;
            }
            else
            {
                label15.Visible = true;
                listSubLegal.Visible = true;
            }
            createQuickButton.Enabled = true;
        }

        /// <summary>
        /// Adds a button for the shown, stored article to the chosen button group. Its sort order
        /// is one more than the group's highest, or 0 for an empty group; for example, existing
        /// orders 3 and 7 give 8. The chosen group and colour are remembered for next time.
        /// </summary>
        private void createQuickButton_Click(object sender, EventArgs e)
        {
            if (_article == null || _article.DatastoreId <= 0) { return; }
            CreateNewArticleButtonDialog dialog = new CreateNewArticleButtonDialog();
            dialog.SelectedGroupId = lastSelectedGroup;
            dialog.SelectedColor = lastSelectedColor;
            DialogResult dr = dialog.ShowDialog(this.ParentForm);
            if (dr == DialogResult.OK)
            {

                List<MatrixButtonEntry> btns = Cashier.DS.MatrixButtonDatastore.GetMatrixButtonEntryList();
                var q = btns.Where(b => b.Group == dialog.SelectedGroupId);
                int newOrderNumber = 0;
                if (q.Count() > 0)
                {
                    var splayOrderQuery = q.Max(b => b.SortOrder);
                    newOrderNumber = splayOrderQuery;
                    newOrderNumber++;
                }
                // ButtonData holds the article number, so the button finds its article by that
                // number.
                MatrixButtonEntry entry = new MatrixButtonEntry()
                {
                    Name = _article.Name,
                    Active = true,
                    Width = 120,
                    Height = 120,
                    ButtonColor = dialog.SelectedColor,
                    FontSize = 12,
                    ButtonData = _article.ArticleNumber,
                    Group = dialog.SelectedGroupId,
                    Function = MatrixButtonFunctionEnum.Article,
                    SortOrder = newOrderNumber
                };
                Cashier.DS.MatrixButtonDatastore.Store(entry);
                this.lastSelectedGroup = dialog.SelectedGroupId;
                this.lastSelectedColor = dialog.SelectedColor;
            }
            dialog.Dispose();
            dialog = null;
        }

        /// <summary>
        /// The serial-number option applies only to non-accumulative articles, matching StoreEntry,
        /// which stores false for accumulative ones.
        /// </summary>
        private void chkAccumulative_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAccumulative.Checked)
            {
                chkAskForSerialNo.Visible = false;
            }
            else
            {
                chkAskForSerialNo.Visible = true;
            }
        }

        /// <summary>
        /// Rebinds the list without a filter, with or without inactive articles.
        /// </summary>
        private void showInactive_CheckedChanged(object sender, EventArgs e)
        {
            UpdateArticleList();
        }
    }
}
