/*
 * Shows one article's stock and catalogue data from the central service in a read-only dialog.
 * ShowInformation stores the article number, starts backgroundWorker1 and then blocks in
 * ShowDialog. The worker calls Cashier.CentralWcf.GetArticle and keeps the answer in the result
 * field. RunWorkerCompleted then fills the text boxes or clears them and sets infoStatus, while
 * the dialog is still open. The articleNumber and result fields are the only state shared between
 * the caller, the worker thread and the completion handler.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Isupos.UiManager.Gui;
using Dradario.Bribera.Translation;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.UiManager;
using Dradario.Lagerkoll.CentralServiceLibrary;


namespace Dradario.Isupos.Client.CashierUI
{
    public class CentralInformationDialog : ISUGuiForm
    {

        public CentralInformationDialog()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the form's controls already exist when the form
            // is handed to the translation manager.
            Translation.Manager.Initialize(this);
            InitializeISUGui();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        string articleNumber = "";
        public void ShowInformation(string ArticleNumber)
        {
            articleNumber = ArticleNumber;
            // When the worker is still busy from an earlier call, no new fetch starts and no
            // status text is set. The dialog then shows whatever that running fetch delivers.
            if (!backgroundWorker1.IsBusy)
            {
                this.infoStatus.Text = Translation.Manager.Tr("Uppdaterar information...");
                backgroundWorker1.RunWorkerAsync();
            }
            // ShowDialog blocks until the dialog closes. The completion handler is delivered
            // through this modal message loop and fills the fields while the dialog is visible.
            this.ShowDialog();
        }

        GetArticleResult result;
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on the worker thread. Any exception is turned into a null result, so the
                // completion handler reports a communication problem instead of failing.
                this.result = Cashier.CentralWcf.GetArticle(articleNumber);
            }
            catch
            {
                this.result = null;
            }
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // There are three outcomes: null (no answer), Ok (fill every field), Warning (article
            // unknown centrally), and any other status (show the service's Message). Every outcome
            // except Ok clears all ten text boxes.
            if (this.result == null)
            {
                this.txtArticleName.Text = "";
                this.txtArticleNumber.Text = "";
                this.txtBrand.Text = "";
                this.txtGroup.Text = "";
                this.txtLocation.Text = "";
                this.txtQuantity.Text = "";
                this.txtSerialNumber.Text = "";
                this.txtSubGroup.Text = "";
                this.infoStatus.Text = Translation.Manager.Tr("Kommunikationsproblem mot Central.");

                this.txtProductModel.Text = "";
                this.txtAttributeCombo.Text = "";
                return;
            }
            if (this.result.Status == ResultStatusEnum.Ok)
            {
                txtArticleName.Text = this.result.Article.Name;
                txtArticleNumber.Text = this.result.Article.ArticleNumber;
                txtBrand.Text = this.result.Article.Brand;
                txtGroup.Text = this.result.Article.GroupName;
                txtLocation.Text = this.result.Article.Location;
                // "0.##" keeps at most two decimals and drops trailing zeros, so 3.0 becomes "3"
                // and 2.456 becomes "2.46". The unit follows after a space.
                txtQuantity.Text = this.result.Article.Quantity.ToString("0.##") + " " + this.result.Article.Unit;
                txtSerialNumber.Text = this.result.Article.SerialNumber;
                txtSubGroup.Text = this.result.Article.SubGroupName;
                this.infoStatus.Text = "";
                txtProductModel.Text = this.result.Article.ProductModel;
                txtAttributeCombo.Text = this.result.Article.AttributeCombo;
            }
            else if (this.result.Status == ResultStatusEnum.Warning)
            {
                this.txtArticleName.Text = "";
                this.txtArticleNumber.Text = "";
                this.txtBrand.Text = "";
                this.txtGroup.Text = "";
                this.txtLocation.Text = "";
                this.txtQuantity.Text = "";
                this.txtSerialNumber.Text = "";
                this.txtSubGroup.Text = "";
                this.infoStatus.Text = Translation.Manager.Tr("Artikeln finns inte i Central.");

                txtProductModel.Text = "";
                txtAttributeCombo.Text = "";
            }
            else
            {
                this.txtArticleName.Text = "";
                this.txtArticleNumber.Text = "";
                this.txtBrand.Text = "";
                this.txtGroup.Text = "";
                this.txtLocation.Text = "";
                this.txtQuantity.Text = "";
                this.txtSerialNumber.Text = "";
                this.txtSubGroup.Text = "";
                this.infoStatus.Text = result.Message;

                txtProductModel.Text = "";
                txtAttributeCombo.Text = "";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.txtArticleNumber = new TextBox();
            this.txtArticleName = new TextBox();
            this.txtBrand = new TextBox();
            this.txtLocation = new TextBox();
            this.txtGroup = new TextBox();
            this.txtSubGroup = new TextBox();
            this.txtSerialNumber = new TextBox();
            this.txtQuantity = new TextBox();
            this.btnClose = new Button();
            this.infoStatus = new Label();
            this.backgroundWorker1 = new BackgroundWorker();
            this.txtAttributeCombo = new TextBox();
            this.txtProductModel = new TextBox();
            this.label9 = new Label();
            this.label10 = new Label();
            this.SuspendLayout();

            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(73, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Artikelnummer";

            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 41);
            this.label2.Name = "label2";
            this.label2.Size = new Size(62, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Artikelnamn";

            this.label3.AutoSize = true;
            this.label3.Location = new Point(12, 67);
            this.label3.Name = "label3";
            this.label3.Size = new Size(37, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Märke";

            this.label4.AutoSize = true;
            this.label4.Location = new Point(12, 93);
            this.label4.Name = "label4";
            this.label4.Size = new Size(30, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Plats";

            this.label5.AutoSize = true;
            this.label5.Location = new Point(13, 119);
            this.label5.Name = "label5";
            this.label5.Size = new Size(36, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Grupp";

            this.label6.AutoSize = true;
            this.label6.Location = new Point(12, 147);
            this.label6.Name = "label6";
            this.label6.Size = new Size(63, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "Undergrupp";

            this.label7.AutoSize = true;
            this.label7.Location = new Point(12, 173);
            this.label7.Name = "label7";
            this.label7.Size = new Size(68, 13);
            this.label7.TabIndex = 6;
            this.label7.Text = "Serienummer";

            this.label8.AutoSize = true;
            this.label8.Location = new Point(12, 199);
            this.label8.Name = "label8";
            this.label8.Size = new Size(31, 13);
            this.label8.TabIndex = 7;
            this.label8.Text = "Antal";

            this.txtArticleNumber.Location = new Point(91, 12);
            this.txtArticleNumber.Name = "txtArticleNumber";
            this.txtArticleNumber.ReadOnly = true;
            this.txtArticleNumber.Size = new Size(295, 20);
            this.txtArticleNumber.TabIndex = 8;

            this.txtArticleName.Location = new Point(91, 38);
            this.txtArticleName.Name = "txtArticleName";
            this.txtArticleName.ReadOnly = true;
            this.txtArticleName.Size = new Size(295, 20);
            this.txtArticleName.TabIndex = 9;

            this.txtBrand.Location = new Point(91, 64);
            this.txtBrand.Name = "txtBrand";
            this.txtBrand.ReadOnly = true;
            this.txtBrand.Size = new Size(295, 20);
            this.txtBrand.TabIndex = 10;

            this.txtLocation.Location = new Point(91, 90);
            this.txtLocation.Name = "txtLocation";
            this.txtLocation.ReadOnly = true;
            this.txtLocation.Size = new Size(295, 20);
            this.txtLocation.TabIndex = 11;

            this.txtGroup.Location = new Point(91, 116);
            this.txtGroup.Name = "txtGroup";
            this.txtGroup.ReadOnly = true;
            this.txtGroup.Size = new Size(295, 20);
            this.txtGroup.TabIndex = 12;

            this.txtSubGroup.Location = new Point(91, 144);
            this.txtSubGroup.Name = "txtSubGroup";
            this.txtSubGroup.ReadOnly = true;
            this.txtSubGroup.Size = new Size(295, 20);
            this.txtSubGroup.TabIndex = 13;

            this.txtSerialNumber.Location = new Point(91, 170);
            this.txtSerialNumber.Name = "txtSerialNumber";
            this.txtSerialNumber.ReadOnly = true;
            this.txtSerialNumber.Size = new Size(295, 20);
            this.txtSerialNumber.TabIndex = 14;

            this.txtQuantity.Location = new Point(91, 196);
            this.txtQuantity.Name = "txtQuantity";
            this.txtQuantity.ReadOnly = true;
            this.txtQuantity.Size = new Size(295, 20);
            this.txtQuantity.TabIndex = 15;

            this.btnClose.Location = new Point(284, 289);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(102, 35);
            this.btnClose.TabIndex = 16;
            this.btnClose.Text = "Stäng";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);

            this.infoStatus.AutoSize = true;
            this.infoStatus.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.infoStatus.Location = new Point(12, 300);
            this.infoStatus.Name = "infoStatus";
            this.infoStatus.Size = new Size(88, 13);
            this.infoStatus.TabIndex = 17;
            this.infoStatus.Text = "Hämtar data...";

            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);

            this.txtAttributeCombo.Location = new Point(91, 248);
            this.txtAttributeCombo.Name = "txtAttributeCombo";
            this.txtAttributeCombo.ReadOnly = true;
            this.txtAttributeCombo.Size = new Size(295, 20);
            this.txtAttributeCombo.TabIndex = 21;

            this.txtProductModel.Location = new Point(91, 222);
            this.txtProductModel.Name = "txtProductModel";
            this.txtProductModel.ReadOnly = true;
            this.txtProductModel.Size = new Size(295, 20);
            this.txtProductModel.TabIndex = 20;

            this.label9.AutoSize = true;
            this.label9.Location = new Point(12, 251);
            this.label9.Name = "label9";
            this.label9.Size = new Size(40, 13);
            this.label9.TabIndex = 19;
            this.label9.Text = "Attribut";

            this.label10.AutoSize = true;
            this.label10.Location = new Point(12, 225);
            this.label10.Name = "label10";
            this.label10.Size = new Size(74, 13);
            this.label10.TabIndex = 18;
            this.label10.Text = "Produktmodell";

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(398, 336);
            this.Controls.Add(this.txtAttributeCombo);
            this.Controls.Add(this.txtProductModel);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.infoStatus);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.txtQuantity);
            this.Controls.Add(this.txtSerialNumber);
            this.Controls.Add(this.txtSubGroup);
            this.Controls.Add(this.txtGroup);
            this.Controls.Add(this.txtLocation);
            this.Controls.Add(this.txtBrand);
            this.Controls.Add(this.txtArticleName);
            this.Controls.Add(this.txtArticleNumber);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "CentralInformationDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Lagerstatus";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private TextBox txtArticleNumber;
        private TextBox txtArticleName;
        private TextBox txtBrand;
        private TextBox txtLocation;
        private TextBox txtGroup;
        private TextBox txtSubGroup;
        private TextBox txtSerialNumber;
        private TextBox txtQuantity;
        private Button btnClose;
        private Label infoStatus;
        private BackgroundWorker backgroundWorker1;
        private TextBox txtAttributeCombo;
        private TextBox txtProductModel;
        private Label label9;
        private Label label10;
    }
}
