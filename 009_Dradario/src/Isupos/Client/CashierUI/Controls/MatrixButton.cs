/*
 * Defines the button placed in the matrix; it carries the entry's Function and Command and shows
 * either a hotkey image or its text. The constructor sets Function, Command and PanelName before
 * reading HasImage. The first access to HasImage searches the hotkey image folder and caches both
 * the result and ImagePath. Spacer entries become disabled, borderless, transparent placeholders
 * of the given size.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using System;
using System.IO;
using Dradario.Isupos.Client.Base;

namespace Dradario.Isupos.Client.CashierUI.Controls {

    public class MatrixButton : Button {

        /// <summary>
        /// One static logger shared by all instances and named after this type.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string _barcode;
        private bool _hasImage;

        public Base.Data.Settings.MatrixButtonFunctionEnum Function { get; set; }

        public string Command { get; set; }

        public string PanelName { get; set; }

        /// <summary>
        /// Looks once, on first read, for an image in CommonAppDataPath/images/hotkeys, trying jpg,
        /// png, gif and then bmp. Article buttons look for the cleaned Command, so command "12/34"
        /// tries 1234.jpg first. Group buttons look for panel. followed by the cleaned PanelName,
        /// and any other function stops at once with no image. The result stays cached even if
        /// Command or PanelName change later, and after an exception it is reported as false.
        /// </summary>
        public bool HasImage {
            get {
                if (!ImageIsValidated) {
                    try {
                        string imagesPath = string.Format(@"{0}/images/hotkeys", Cashier.CommonAppDataPath);
                        if (!Directory.Exists(imagesPath)) {
                            _hasImage = false;
                        } else {
                            List<string> extensions = new List<string>() { "jpg", "png", "gif", "bmp" };

                            string possibleFileName;
                            foreach (var extension in extensions) {
                                possibleFileName = string.Empty;
                                // Artikelknapp ska endast försöka hitta bild med namnet på artikelnumret, inte heller med panelens namn. Se F16254.
                                if (Function == Base.Data.Settings.MatrixButtonFunctionEnum.Article) {
                                    possibleFileName = string.Format(@"{0}/{1}.{2}", imagesPath, WashFilename(Command), extension);
                                } else if (Function == Base.Data.Settings.MatrixButtonFunctionEnum.Group) {
                                    possibleFileName = string.Format(@"{0}/panel.{1}.{2}", imagesPath, WashFilename(PanelName), extension);
                                } else {
                                    break;
                                }

                                if (!string.IsNullOrWhiteSpace(possibleFileName) && File.Exists(possibleFileName)) {
                                    _hasImage = true;
                                    ImagePath = possibleFileName;
                                    break;
                                }
                            }
                        }
                    } catch (Exception ex) {
                        log.Fatal(@"Something is fishy.", ex);
                    }
                    // Set even after a failure, so the search never repeats.
                    ImageIsValidated = true;
                }
                return _hasImage;
            }
        }

        private bool ImageIsValidated { get; set; }

        public string ImagePath { get; set; }

        /// <summary>
        /// Trims the name and strips the characters \ / : * ? " &lt; &gt; |, so " A/B? " becomes
        /// "AB". A null name throws, which HasImage catches and logs.
        /// </summary>
        private string WashFilename(string fname) {
            string filename = fname.Trim().Replace(@"\", "").Replace(@"/", "").Replace(@":", "").Replace(@"*", "").Replace(@"?", "").Replace(@"""", "").Replace(@"<", "").Replace(">", "").Replace(@"|", "");
            return filename;
        }

        public MatrixButton() {
            SetDefault();
        }

        /// <summary>
        /// Width, height and font size default to 100, 100 and 8 when omitted.
        /// </summary>
        public MatrixButton(string text, Base.Data.Settings.MatrixButtonFunctionEnum function, string command, int width = 100, int height = 100, int fontSize = 8) {
            
            SetDefault();

            if (function != Base.Data.Settings.MatrixButtonFunctionEnum.Spacer) {
                this.Function = function;
                this.Command = command;
                this.Width = width;
                this.Height = height;
                this.PanelName = text;
                // This is the first read of HasImage, so Function, Command and PanelName must
                // already be set.
                this.Text = HasImage ? "" : text;
                if (HasImage) {
                    try {
                        this.BackgroundImage = new Bitmap(ImagePath);
                        this.BackgroundImageLayout = ImageLayout.Zoom;
                    } catch (Exception ex) {
                        // If the found file can't be loaded as a bitmap, the button falls back to
                        // showing its text.
                        this.Text = PanelName;
                        log.ErrorFormat(@"Image file {0} couldn't be loaded. {1}", ImagePath, ex.Message);
                    }
                } else {
                    this.BackgroundImage = CashierUI.Properties.Resources.bg;
                    this.BackgroundImageLayout = ImageLayout.Stretch;
                }
                // Group buttons are drawn bold so they stand out from action buttons.
                if (Function == Base.Data.Settings.MatrixButtonFunctionEnum.Group) {
                    this.Font = new Font(this.Font.SystemFontName, fontSize, FontStyle.Bold);
                } else {
                    this.Font = new Font(this.Font.SystemFontName, fontSize);
                }

            } else {

                // A spacer keeps SetDefault's empty text and is disabled, so it takes no clicks
                // and no focus.
                TabStop = false;
                FlatStyle = FlatStyle.Flat;
                FlatAppearance.BorderSize = 0;

                this.Width = width;
                this.Height = height;
                this.BackColor = Color.Transparent;
                this.Enabled = false;
            }
        }

        /// <summary>
        /// Returning true marks Return as handled, so it never reaches base processing such as
        /// dialog-key handling or a form's accept button.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            if (keyData == Keys.Return) {
                // Never ever return from process.
                return true;
            } else {
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// Defaults are applied before any constructor-specific values; BuildButtomMatrix or the
        /// spacer branch later replaces the yellow background.
        /// </summary>
        private void SetDefault() {
            this.Width = 50;
            this.Height = 50;
            this.Text = "";
            this.BackColor = Color.Yellow;
            PanelName = "";
        }

        /// <summary>
        /// Reads as an empty string, never null, when unset.
        /// </summary>
        public string Barcode {
            get {
                if (this._barcode == null)
                    return "";
                return this._barcode;
            }
            set {
                this._barcode = value;
            }
        }
    }
}
