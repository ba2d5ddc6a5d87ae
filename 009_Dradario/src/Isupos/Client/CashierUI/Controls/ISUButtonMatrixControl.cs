/*
 * Shows a configurable grid of cashier buttons and turns presses into actions on the current
 * receipt. The full button list is loaded once into _buttons. BuildButtomMatrix filters that list
 * by group name, orders it by SortOrder and recreates MatrixButton controls in the flow panel.
 * Group buttons descend one level and record each level's name and group, so the back-one-level
 * button can rebuild the parent, while the root button resets to the ungrouped set. Article, text
 * and discount presses are passed outward through events the owner must handle, check-in and
 * check-out go to Cashier.CentralWcf, and table-marker presses write the current receipt's
 * TableMarker and refresh the bottom label.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using ThemeManager = Dradario.Isupos.UiManager.Themes.Manager;
using Dradario.Bribera.Translation;

#endregion

namespace Dradario.Isupos.Client.CashierUI.Controls {
    public partial class ISUButtonMatrixControl : UserControl {
        /// <summary>
        /// Name of the button pressed to reach each depth, keyed by level number, used for the back
        /// button's caption. Entries are overwritten but never removed, so keys deeper than the
        /// current level may still hold an earlier path.
        /// </summary>
        private readonly Dictionary<int, string> levelNames = new Dictionary<int, string>();
        /// <summary>
        /// Group string for each depth, read by btnOnLevelUp_Click to rebuild the parent level.
        /// </summary>
        private readonly Dictionary<int, string> levelGroups = new Dictionary<int, string>();
        /// <summary>
        /// Every configured entry from all groups, inactive ones included; filtering happens on
        /// each build.
        /// </summary>
        private List<Base.Data.Settings.MatrixButtonEntry> _buttons;
        /// <summary>
        /// Current navigation depth, 0 at the root.
        /// </summary>
        private int level;
        private bool isTableMarkerEnabled;
        /// <summary>
        /// The designer's large label font, captured on the first SetTableMarker call before any
        /// swap, so it can be restored once a marker exists.
        /// </summary>
        private System.Drawing.Font bigFont;

        public ISUButtonMatrixControl() {
            InitializeComponent();

            // A failure here leaves whichever of _buttons and isTableMarkerEnabled was not yet set
            // at its default, null and false.
            try {
                LoadButtons();
                isTableMarkerEnabled = (bool)Cashier.GetSetting("TableMarkerActive", false);
                if (isTableMarkerEnabled) {
                    // The border marks the label as clickable; TableMarkerLabel_Click only acts
                    // when this flag is set.
                    TableMarkerLabel.BorderStyle = BorderStyle.FixedSingle;
                }
            } catch {
                // Plankan får inte ritas upp i Visual Studio. Kolla inte mot databasen då.
            }
        }

        /// <summary>
        /// Replaces the cached list only; the panel keeps its current buttons until
        /// BuildButtomMatrix runs again.
        /// </summary>
        public void LoadButtons() {
            _buttons = Cashier.DS.MatrixButtonDatastore.GetMatrixButtonEntryList();
        }

        public void SetTableMarker() {
            if (bigFont == null) {
                bigFont = TableMarkerLabel.Font;
            }
            // There are three outcomes. With no marker and the feature on, the label shows a
            // prompt in the smaller button font. With no marker and the feature off, the label is
            // blanked. With a marker set, the label uses the big font with the marker appended, so
            // marker "12" ends in " #12".
            if (string.IsNullOrWhiteSpace(Cashier.DS.CurrentReceipt.TableMarker)) {
                if (isTableMarkerEnabled) {
                    TableMarkerLabel.Text = Manager.Tr("Ange bordsnummer");
                    TableMarkerLabel.Font = btnToRootLevel.Font;
                } else {
                    TableMarkerLabel.Text = "";
                }
            } else {
                TableMarkerLabel.Font = bigFont;
                TableMarkerLabel.Text = Manager.Tr("Bord") + " #" + Cashier.DS.CurrentReceipt.TableMarker;
            }
        }

        /// <summary>
        /// Rebuilds the panel for one group; an empty string is the root and also resets level and
        /// hides the back-one-level button. Group names match after lower-casing and trimming, so "
        /// Drinks " matches "drinks". Entries are bucketed by SortOrder in a SortedList, giving
        /// ascending order, and entries sharing a SortOrder keep their order from _buttons:
        /// SortOrders 3, 1, 3 come out as the 1 entry, then both 3 entries in list order.
        /// </summary>
        public void BuildButtomMatrix(string group) {
            // Runs on every rebuild, so any navigation also refreshes the table label.
            SetTableMarker();
            if (group == "") {
                level = 0;
                btnOnLevelUp.Visible = false;
            }
            var manager = new ThemeManager();
            var sortedButtons = new SortedList<int, List<Base.Data.Settings.MatrixButtonEntry>>();
            foreach (Base.Data.Settings.MatrixButtonEntry matrixButtonEntry in _buttons) {
                if (group.ToLower().Trim() == matrixButtonEntry.Group.ToLower().Trim()) {
                    if (!sortedButtons.ContainsKey(matrixButtonEntry.SortOrder)) {
                        sortedButtons.Add(matrixButtonEntry.SortOrder, new List<Base.Data.Settings.MatrixButtonEntry>());
                    }
                    sortedButtons[matrixButtonEntry.SortOrder].Add(matrixButtonEntry);
                }
            }
            // The old buttons are copied out and detached before disposal, so disposing them
            // doesn't alter the collection while it is being walked.
            var oldButtons = new Control[buttonPanel.Controls.Count];
            buttonPanel.Controls.CopyTo(oldButtons, 0);
            buttonPanel.Controls.Clear();
            foreach (Control oldButton in oldButtons) {
                oldButton.Dispose();
            }

            MatrixButton newButton;
            foreach (List<Base.Data.Settings.MatrixButtonEntry> matrixButtonEntryList in sortedButtons.Values) {
                foreach (Base.Data.Settings.MatrixButtonEntry matrixButtonEntry in matrixButtonEntryList) {
                    // Inactive entries are dropped only here, after bucketing, so they never get a
                    // control.
                    if (!matrixButtonEntry.Active) {
                        continue;
                    }
                    newButton = new MatrixButton(matrixButtonEntry.Name, matrixButtonEntry.Function, matrixButtonEntry.ButtonData, matrixButtonEntry.Width, matrixButtonEntry.Height, matrixButtonEntry.FontSize);
                    buttonPanel.Controls.Add(newButton);
                    // BackColor is assigned after Decorate, so the entry's configured color is the
                    // final value and replaces the yellow default set by MatrixButton.
                    manager.Decorate(newButton, false);
                    newButton.BackColor = matrixButtonEntry.ButtonColor;
                    // Spacer buttons are created disabled, so this handler isn't raised for them.
                    newButton.Click += functionButton_Click;
                }
            }
        }

        /// <summary>
        /// Dispatches on the pressed button's Function and uses its Command as the argument. The
        /// events are raised directly, so with no subscriber the AddArticle, SetArticleText and
        /// SetReceiptText cases throw NullReferenceException. The discount cases sit in try blocks
        /// that swallow that exception and any parse failure.
        /// </summary>
        private void functionButton_Click(object sender, EventArgs e) {
            var pressedButton = (MatrixButton)sender;
            if (pressedButton.Function == Base.Data.Settings.MatrixButtonFunctionEnum.Group) {

                // Level is raised before the rebuild; if Command is empty, the rebuild resets it
                // to 0 and the entry below is stored under key 0.
                level += 1;
                BuildButtomMatrix(pressedButton.Command);

                // The level is recorded after the build, so the name at level - 1 is the parent's.
                // Example: root, then Food (level 1), then Pizza (level 2) makes the back button
                // name Food.
                if (levelNames.ContainsKey(level)) {
                    levelNames[level] = pressedButton.Text;
                    levelGroups[level] = pressedButton.Command;
                } else {
                    levelNames.Add(level, pressedButton.Text);
                    levelGroups.Add(level, pressedButton.Command);
                }

                // At level 1 the parent is the root, which the root button already reaches, so the
                // back-one-level button is hidden.
                if (level >= 2) {
                    btnOnLevelUp.Text = Manager.Tr("Tillbaka till") + " " + levelNames[level - 1];
                    btnOnLevelUp.Visible = true;
                } else {
                    btnOnLevelUp.Visible = false;
                }
            } else if (pressedButton.Function == Base.Data.Settings.MatrixButtonFunctionEnum.Article) {
                AddArticle(pressedButton.Command);
            } else if (pressedButton.Function == Base.Data.Settings.MatrixButtonFunctionEnum.ArticleText) {
                SetArticleText(pressedButton.Command);
            } else if (pressedButton.Function == Base.Data.Settings.MatrixButtonFunctionEnum.ReceiptText) {
                SetReceiptText(pressedButton.Command);
            } else if (pressedButton.Function == Base.Data.Settings.MatrixButtonFunctionEnum.DiscountAll) {
                try {
                    // Convert.ToDecimal parses with the current culture, so whether "10,5" or
                    // "10.5" parses depends on it; a failed parse silently does nothing.
                    DiscountReceipt(Convert.ToDecimal(pressedButton.Command));
                } catch {
                }
            } else if (pressedButton.Function == Base.Data.Settings.MatrixButtonFunctionEnum.DiscountLastAndAlike) {
                try {
                    DiscountUndiscountedArticles(Convert.ToDecimal(pressedButton.Command));
                } catch {
                }
            } else if (pressedButton.Function == Base.Data.Settings.MatrixButtonFunctionEnum.DiscountLast) {
                try {
                    DiscountLastArticle(Convert.ToDecimal(pressedButton.Command));
                } catch {
                }
            } else if (pressedButton.Function == Base.Data.Settings.MatrixButtonFunctionEnum.CentralCheckin) {
                // The dialog is shown modally, and the text entered in FilterText is sent as the
                // identifier for the check-in.
                var dialog = new TextKeyboardDialog();
                dialog.MessageText = Manager.Tr("Ange personnummer för att checka in");
                dialog.FilterText = "";

                DialogResult res = dialog.ShowDialog();
                if (res == DialogResult.OK) {
                    var result = Cashier.CentralWcf.Checkin(dialog.FilterText);
                    // Any status other than Ok shows the service's message and status value; Ok
                    // shows a confirmation.
                    if (result.Status != Lagerkoll.CentralServiceLibrary.ResultStatusEnum.Ok) {
                        MessageBox.Show(Manager.Tr("Det gick inte att checka in.") + Environment.NewLine + Environment.NewLine + Manager.Tr("Felmeddelande från Central") + ": " + result.Message + " (" + result.Status + ")");
                    } else {
                        MessageBox.Show(Manager.Tr("Du har nu checkat in."));
                    }
                    dialog.Dispose();
                }
            } else if (pressedButton.Function == Base.Data.Settings.MatrixButtonFunctionEnum.CentralCheckout) {
                var dialog = new TextKeyboardDialog();
                dialog.MessageText = Manager.Tr("Ange personnummer för att checka ut");
                dialog.FilterText = "";

                DialogResult res = dialog.ShowDialog();
                if (res == DialogResult.OK) {
                    var result = Cashier.CentralWcf.Checkout(dialog.FilterText);
                    if (result.Status != Lagerkoll.CentralServiceLibrary.ResultStatusEnum.Ok) {
                        MessageBox.Show(Manager.Tr("Det gick inte att checka ut.") + Environment.NewLine + Environment.NewLine + Manager.Tr("Felmeddelande från Central") + ": " + result.Message + " (" + result.Status + ")");
                    } else {
                        MessageBox.Show(Manager.Tr("Du har nu checkat ut."));
                    }
                    dialog.Dispose();
                }
            } else if (pressedButton.Function == Base.Data.Settings.MatrixButtonFunctionEnum.TableMarker) {
                // An empty command asks for the marker in a dialog prefilled with the current one,
                // while a set command is applied directly. Both then return to the root, whose
                // rebuild refreshes the label.
                if (String.IsNullOrWhiteSpace(pressedButton.Command)) {
                    using (TableMarkerDialog dialog = new TableMarkerDialog()) {
                        dialog.TableMarker = Cashier.DS.CurrentReceipt.TableMarker;
                        if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) {
                            Cashier.DS.CurrentReceipt.TableMarker = dialog.TableMarker;
                            btnToRootLevel_Click(null, null);
                        }
                    }
                } else {
                    Cashier.DS.CurrentReceipt.TableMarker = pressedButton.Command;
                    btnToRootLevel_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Sender and event arguments are unused, so other methods call this with nulls to return
        /// to the root.
        /// </summary>
        private void btnToRootLevel_Click(object sender, EventArgs e) {
            level = 0;
            BuildButtomMatrix("");
            btnOnLevelUp.Visible = false;
        }

        /// <summary>
        /// Looks up a scanned barcode among all entries, regardless of group or Active flag, and
        /// performs the first matching entry's action using its ButtonData. Returns false for an
        /// empty barcode or when nothing handles it. A discount whose data fails to parse, or an
        /// entry of an unhandled function such as CentralCheckin, lets the search continue to later
        /// entries with the same barcode.
        /// </summary>
        public bool PressBarcodeButton(string barcode) {
            if (barcode == "") return false;
            foreach (var buttonItem in _buttons) {
                if (buttonItem.Barcode == barcode) {
                    if (buttonItem.Function == Base.Data.Settings.MatrixButtonFunctionEnum.Group) {
                        // Shows the group without changing level or the level history, unlike a
                        // pressed group button.
                        BuildButtomMatrix(buttonItem.ButtonData);
                        return true;
                    } else if (buttonItem.Function == Base.Data.Settings.MatrixButtonFunctionEnum.Article) {
                        AddArticle(buttonItem.ButtonData);
                        return true;
                    } else if (buttonItem.Function == Base.Data.Settings.MatrixButtonFunctionEnum.ArticleText) {
                        SetArticleText(buttonItem.ButtonData);
                        return true;
                    } else if (buttonItem.Function == Base.Data.Settings.MatrixButtonFunctionEnum.ReceiptText) {
                        SetReceiptText(buttonItem.ButtonData);
                        return true;
                    } else if (buttonItem.Function == Base.Data.Settings.MatrixButtonFunctionEnum.DiscountAll) {
                        try {
                            DiscountReceipt(Convert.ToDecimal(buttonItem.ButtonData));
                            return true;
                        } catch { }
                    } else if (buttonItem.Function == Base.Data.Settings.MatrixButtonFunctionEnum.DiscountLastAndAlike) {
                        try {
                            DiscountUndiscountedArticles(Convert.ToDecimal(buttonItem.ButtonData));
                            return true;
                        } catch { }
                    } else if (buttonItem.Function == Base.Data.Settings.MatrixButtonFunctionEnum.DiscountLast) {
                        try {
                            DiscountLastArticle(Convert.ToDecimal(buttonItem.ButtonData));
                            return true;
                        } catch { }
                    } else if (buttonItem.Function == Base.Data.Settings.MatrixButtonFunctionEnum.TableMarker) {
                        // Unlike a pressed table-marker button, this only refreshes the label and
                        // stays on the current level.
                        Cashier.DS.CurrentReceipt.TableMarker = buttonItem.ButtonData;
                        SetTableMarker();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Steps back using the stored group for the new level. Example: at level 2 the level
        /// becomes 1, levelGroups[1] is rebuilt, and the button hides because 1 &lt; 2. At level 0
        /// there is normally no key 0, so the root is rebuilt.
        /// </summary>
        private void btnOnLevelUp_Click(object sender, EventArgs e) {
            level -= 1;
            if (levelGroups.ContainsKey(level)) {
                BuildButtomMatrix(levelGroups[level]);
            } else {
                BuildButtomMatrix("");
            }


            if (level >= 2) {
                btnOnLevelUp.Text = Manager.Tr("Tillbaka till") + " " + levelNames[level - 1];
                btnOnLevelUp.Visible = true;
            } else {
                btnOnLevelUp.Visible = false;
            }
            // Keeps level at 0 or above after the decrement.
            if (level < 0) {
                level = 0;
            }
        }

        /// <summary>
        /// Lets the cashier edit the marker by clicking the label when the feature is enabled; it
        /// refreshes only the label and keeps the current level.
        /// </summary>
        private void TableMarkerLabel_Click(object sender, EventArgs e) {
            if (isTableMarkerEnabled) {
                using (TableMarkerDialog dialog = new TableMarkerDialog()) {
                    dialog.TableMarker = Cashier.DS.CurrentReceipt.TableMarker;
                    if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) {
                        Cashier.DS.CurrentReceipt.TableMarker = dialog.TableMarker;
                        SetTableMarker();

                    }
                }
            }
        }
        /// <summary>
        /// Raised by Article buttons and barcodes, carrying the button's command string.
        /// </summary>
        public delegate void AddArticleHandler(string articleNumber);

        public event AddArticleHandler AddArticle;

        public delegate void SetArticleTextHandler(string text);

        public event SetArticleTextHandler SetArticleText;

        public delegate void SetReceiptTextHandler(string text);

        public event SetReceiptTextHandler SetReceiptText;

        #region Discounts

        /// <summary>
        /// The discount events receive the number parsed from the button's Command or the entry's
        /// ButtonData.
        /// </summary>
        public delegate void DiscountReceiptHandler(decimal percent);

        public event DiscountReceiptHandler DiscountReceipt;

        public delegate void DiscountUndiscountedArticlesHandler(decimal percent);

        public event DiscountUndiscountedArticlesHandler DiscountUndiscountedArticles;

        public delegate void DiscountLastArticleHandler(decimal percent);

        public event DiscountLastArticleHandler DiscountLastArticle;

        #endregion
    }
}
