namespace Dradario.Isupos.Client.CashierUI.Controls
{
    partial class ISUSettingsViewControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.tabPane = new System.Windows.Forms.TabControl();
            this.tabArticle = new System.Windows.Forms.TabPage();
            this.isuArticleSettingsControl1 = new Dradario.Isupos.Client.CashierUI.Controls.ISUArticleSettingsControl();
            this.tabButtonMatrix = new System.Windows.Forms.TabPage();
            this.isuButtonMatrixSettingsControl1 = new Dradario.Isupos.Client.CashierUI.Controls.ISUButtonMatrixSettingsControl2();
            this.tabPrinter = new System.Windows.Forms.TabPage();
            this.isuPrinterSettingsControl1 = new Dradario.Isupos.Client.CashierUI.Controls.ISUPrinterSettingsControl();
            this.tabUser = new System.Windows.Forms.TabPage();
            this.isuUserSettingsControl1 = new Dradario.Isupos.Client.CashierUI.Controls.ISUUserSettingsControl();
            this.tabMisc = new System.Windows.Forms.TabPage();
            this.isuMiscSettings1 = new Dradario.Isupos.Client.CashierUI.Controls.ISUMiscSettings();
            this.tabIntegrations = new System.Windows.Forms.TabPage();
            this.isuIntegrationControl1 = new Dradario.Isupos.Client.CashierUI.Controls.ISUIntegrationControl();
            this.tabAbout = new System.Windows.Forms.TabPage();
            this.isuAbout1 = new Dradario.Isupos.Client.CashierUI.Controls.ISUAbout();
            this.tabCustomer = new System.Windows.Forms.TabPage();
            this.customerControl1 = new Dradario.Isupos.Client.CashierUI.Controls.ISUCustomerSettingsControl();
            this.tabMixedSettings = new System.Windows.Forms.TabPage();
            this.mixedSettingsControl = new Dradario.Isupos.Client.CashierUI.Controls.ISUMixedSettingsControl();
            this.tabCentral = new System.Windows.Forms.TabPage();
            this.isuCentralIntegrationControl1 = new Dradario.Isupos.Client.CashierUI.Controls.ISUCentralIntegrationControl();
            this.tabCurrencySettings = new System.Windows.Forms.TabPage();
            this.currencySettingsControl = new Dradario.Isupos.Client.CashierUI.Controls.ISUCurrencySettings();
            this.tabPane.SuspendLayout();
            this.tabArticle.SuspendLayout();
            this.tabButtonMatrix.SuspendLayout();
            this.tabPrinter.SuspendLayout();
            this.tabUser.SuspendLayout();
            this.tabMisc.SuspendLayout();
            this.tabIntegrations.SuspendLayout();
            this.tabAbout.SuspendLayout();
            this.tabCustomer.SuspendLayout();
            this.tabMixedSettings.SuspendLayout();
            this.tabCentral.SuspendLayout();
            this.tabCurrencySettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPane
            // 
            this.tabPane.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPane.Controls.Add(this.tabArticle);
            this.tabPane.Controls.Add(this.tabButtonMatrix);
            this.tabPane.Controls.Add(this.tabCustomer);
            this.tabPane.Controls.Add(this.tabPrinter);
            this.tabPane.Controls.Add(this.tabUser);
            this.tabPane.Controls.Add(this.tabMisc);
            this.tabPane.Controls.Add(this.tabIntegrations);
            this.tabPane.Controls.Add(this.tabCentral);
            this.tabPane.Controls.Add(this.tabMixedSettings);
            this.tabPane.Controls.Add(this.tabCurrencySettings);
            this.tabPane.Controls.Add(this.tabAbout);
            this.tabPane.Location = new System.Drawing.Point(3, 3);
            this.tabPane.Name = "tabPane";
            this.tabPane.SelectedIndex = 0;
            this.tabPane.Size = new System.Drawing.Size(936, 648);
            this.tabPane.TabIndex = 0;
            this.tabPane.ItemSize = new System.Drawing.Size(82, 30);
            this.tabPane.SelectedIndexChanged += new System.EventHandler(this.tabPane_SelectedIndexChanged);
            // 
            // tabArticle
            // 
            this.tabArticle.Controls.Add(this.isuArticleSettingsControl1);
            this.tabArticle.Location = new System.Drawing.Point(4, 22);
            this.tabArticle.Name = "tabArticle";
            this.tabArticle.Padding = new System.Windows.Forms.Padding(3);
            this.tabArticle.Size = new System.Drawing.Size(928, 622);
            this.tabArticle.TabIndex = 3;
            this.tabArticle.Text = "Artiklar";
            this.tabArticle.UseVisualStyleBackColor = true;
            // 
            // isuArticleSettingsControl1
            // 
            this.isuArticleSettingsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isuArticleSettingsControl1.Location = new System.Drawing.Point(3, 3);
            this.isuArticleSettingsControl1.Name = "isuArticleSettingsControl1";
            this.isuArticleSettingsControl1.Size = new System.Drawing.Size(922, 616);
            this.isuArticleSettingsControl1.TabIndex = 0;
            // 
            // tabButtonMatrix
            // 
            this.tabButtonMatrix.Controls.Add(this.isuButtonMatrixSettingsControl1);
            this.tabButtonMatrix.Location = new System.Drawing.Point(4, 22);
            this.tabButtonMatrix.Name = "tabButtonMatrix";
            this.tabButtonMatrix.Padding = new System.Windows.Forms.Padding(3);
            this.tabButtonMatrix.Size = new System.Drawing.Size(928, 622);
            this.tabButtonMatrix.TabIndex = 1;
            this.tabButtonMatrix.Text = "Snabbknappar";
            this.tabButtonMatrix.UseVisualStyleBackColor = true;
            // 
            // isuButtonMatrixSettingsControl1
            // 
            this.isuButtonMatrixSettingsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isuButtonMatrixSettingsControl1.Location = new System.Drawing.Point(3, 3);
            this.isuButtonMatrixSettingsControl1.Name = "isuButtonMatrixSettingsControl1";
            this.isuButtonMatrixSettingsControl1.Size = new System.Drawing.Size(922, 616);
            this.isuButtonMatrixSettingsControl1.TabIndex = 0;
            // 
            // tabPrinter
            // 
            this.tabPrinter.Controls.Add(this.isuPrinterSettingsControl1);
            this.tabPrinter.Location = new System.Drawing.Point(4, 22);
            this.tabPrinter.Name = "tabPrinter";
            this.tabPrinter.Padding = new System.Windows.Forms.Padding(3);
            this.tabPrinter.Size = new System.Drawing.Size(928, 622);
            this.tabPrinter.TabIndex = 2;
            this.tabPrinter.Text = "Kvitto, Rapporter och Skrivare";
            this.tabPrinter.UseVisualStyleBackColor = true;
            // 
            // isuPrinterSettingsControl1
            // 
            this.isuPrinterSettingsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isuPrinterSettingsControl1.Location = new System.Drawing.Point(3, 3);
            this.isuPrinterSettingsControl1.Name = "isuPrinterSettingsControl1";
            this.isuPrinterSettingsControl1.Size = new System.Drawing.Size(922, 616);
            this.isuPrinterSettingsControl1.TabIndex = 0;
            // 
            // tabUser
            // 
            this.tabUser.Controls.Add(this.isuUserSettingsControl1);
            this.tabUser.Location = new System.Drawing.Point(4, 22);
            this.tabUser.Name = "tabUser";
            this.tabUser.Padding = new System.Windows.Forms.Padding(3);
            this.tabUser.Size = new System.Drawing.Size(928, 622);
            this.tabUser.TabIndex = 4;
            this.tabUser.Text = "Användare";
            this.tabUser.UseVisualStyleBackColor = true;
            // 
            // isuUserSettingsControl1
            // 
            this.isuUserSettingsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isuUserSettingsControl1.Location = new System.Drawing.Point(3, 3);
            this.isuUserSettingsControl1.Name = "isuUserSettingsControl1";
            this.isuUserSettingsControl1.Size = new System.Drawing.Size(922, 616);
            this.isuUserSettingsControl1.TabIndex = 0;
            // 
            // tabMisc
            // 
            this.tabMisc.Controls.Add(this.isuMiscSettings1);
            this.tabMisc.Location = new System.Drawing.Point(4, 22);
            this.tabMisc.Name = "tabMisc";
            this.tabMisc.Padding = new System.Windows.Forms.Padding(3);
            this.tabMisc.Size = new System.Drawing.Size(928, 622);
            this.tabMisc.TabIndex = 0;
            this.tabMisc.Text = "Kvittouppgifter";
            this.tabMisc.UseVisualStyleBackColor = true;
            // 
            // isuMiscSettings1
            // 
            this.isuMiscSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isuMiscSettings1.Location = new System.Drawing.Point(3, 3);
            this.isuMiscSettings1.Name = "isuMiscSettings1";
            this.isuMiscSettings1.Size = new System.Drawing.Size(922, 616);
            this.isuMiscSettings1.TabIndex = 0;
            // 
            // tabIntegrations
            // 
            this.tabIntegrations.Controls.Add(this.isuIntegrationControl1);
            this.tabIntegrations.Location = new System.Drawing.Point(4, 22);
            this.tabIntegrations.Name = "tabIntegrations";
            this.tabIntegrations.Padding = new System.Windows.Forms.Padding(3);
            this.tabIntegrations.Size = new System.Drawing.Size(928, 622);
            this.tabIntegrations.TabIndex = 5;
            this.tabIntegrations.Text = "Integrationer";
            this.tabIntegrations.UseVisualStyleBackColor = true;
            // 
            // isuIntegrationControl1
            // 
            this.isuIntegrationControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isuIntegrationControl1.Location = new System.Drawing.Point(3, 3);
            this.isuIntegrationControl1.Name = "isuIntegrationControl1";
            this.isuIntegrationControl1.Size = new System.Drawing.Size(922, 616);
            this.isuIntegrationControl1.TabIndex = 0;
            // 
            // tabAbout
            // 
            this.tabAbout.Controls.Add(this.isuAbout1);
            this.tabAbout.Location = new System.Drawing.Point(4, 22);
            this.tabAbout.Name = "tabAbout";
            this.tabAbout.Size = new System.Drawing.Size(928, 622);
            this.tabAbout.TabIndex = 6;
            this.tabAbout.Text = "Om ISUPOS 3";
            this.tabAbout.UseVisualStyleBackColor = true;
            // 
            // isuAbout1
            // 
            this.isuAbout1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isuAbout1.Location = new System.Drawing.Point(0, 0);
            this.isuAbout1.Name = "isuAbout1";
            this.isuAbout1.Size = new System.Drawing.Size(928, 622);
            this.isuAbout1.TabIndex = 0;
            // 
            // tabCustomer
            // 
            this.tabCustomer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCustomer.Controls.Add(this.customerControl1);
            this.tabCustomer.Location = new System.Drawing.Point(4, 22);
            this.tabCustomer.Name = "tabCustomer";
            this.tabCustomer.Padding = new System.Windows.Forms.Padding(3);
            this.tabCustomer.Size = new System.Drawing.Size(922, 616);
            this.tabCustomer.TabIndex = 3;
            this.tabCustomer.Text = "Kundregister";
            this.tabCustomer.UseVisualStyleBackColor = true;
            // 
            // customerControl1
            // 
            this.customerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customerControl1.Location = new System.Drawing.Point(3, 3);
            this.customerControl1.Name = "customerControl1";
            this.customerControl1.Size = new System.Drawing.Size(922, 616);
            this.customerControl1.TabIndex = 0;
            // 
            // tabMixedSettings
            // 
            this.tabMixedSettings.Controls.Add(this.mixedSettingsControl);
            this.tabMixedSettings.Location = new System.Drawing.Point(4, 22);
            this.tabMixedSettings.Name = "tabMixedSettings";
            this.tabMixedSettings.Size = new System.Drawing.Size(928, 622);
            this.tabMixedSettings.TabIndex = 8;
            this.tabMixedSettings.Text = "Övrigt";
            this.tabMixedSettings.UseVisualStyleBackColor = true;
            // 
            // mixedSettingsControl
            // 
            this.mixedSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mixedSettingsControl.Location = new System.Drawing.Point(3, 3);
            this.mixedSettingsControl.Name = "mixedSettingsControl";
            this.mixedSettingsControl.Size = new System.Drawing.Size(922, 616);
            this.mixedSettingsControl.TabIndex = 0;
            // 
            // tabCurrencySettings
            // 
            this.tabCurrencySettings.Controls.Add(this.currencySettingsControl);
            this.tabCurrencySettings.Location = new System.Drawing.Point(4, 22);
            this.tabCurrencySettings.Name = "tabCurrencySettings";
            this.tabCurrencySettings.Size = new System.Drawing.Size(928, 622);
            this.tabCurrencySettings.TabIndex = 9;
            this.tabCurrencySettings.Text = "Valuta";
            this.tabCurrencySettings.UseVisualStyleBackColor = true;
            // 
            // currencySettingsControl
            // 
            this.currencySettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currencySettingsControl.Location = new System.Drawing.Point(3, 3);
            this.currencySettingsControl.Name = "currencySettingsControl";
            this.currencySettingsControl.Size = new System.Drawing.Size(922, 616);
            this.currencySettingsControl.TabIndex = 0;
            // 
            // tabCentral
            // 
            this.tabCentral.Controls.Add(this.isuCentralIntegrationControl1);
            this.tabCentral.Location = new System.Drawing.Point(4, 22);
            this.tabCentral.Name = "tabCentral";
            this.tabCentral.Padding = new System.Windows.Forms.Padding(3);
            this.tabCentral.Size = new System.Drawing.Size(928, 622);
            this.tabCentral.TabIndex = 2;
            this.tabCentral.Text = "Central";
            this.tabCentral.UseVisualStyleBackColor = true;
            // 
            // isuCentralIntegrationControl1
            // 
            this.isuCentralIntegrationControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isuCentralIntegrationControl1.Location = new System.Drawing.Point(3, 3);
            this.isuCentralIntegrationControl1.Name = "isuCentralIntegrationControl1";
            this.isuCentralIntegrationControl1.Size = new System.Drawing.Size(922, 616);
            this.isuCentralIntegrationControl1.TabIndex = 0;
            // 
            // ISUSettingsViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabPane);
            this.Name = "ISUSettingsViewControl";
            this.Size = new System.Drawing.Size(942, 654);
            this.tabPane.ResumeLayout(false);
            this.tabArticle.ResumeLayout(false);
            this.tabButtonMatrix.ResumeLayout(false);
            this.tabPrinter.ResumeLayout(false);
            this.tabUser.ResumeLayout(false);
            this.tabMisc.ResumeLayout(false);
            this.tabIntegrations.ResumeLayout(false);
            this.tabAbout.ResumeLayout(false);
            this.tabCustomer.ResumeLayout(false);
            this.tabMixedSettings.ResumeLayout(false);
            this.tabCentral.ResumeLayout(false);
            this.tabCurrencySettings.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl tabPane;
        private System.Windows.Forms.TabPage tabMisc;
        private System.Windows.Forms.TabPage tabButtonMatrix;
        private System.Windows.Forms.TabPage tabArticle;
        private System.Windows.Forms.TabPage tabPrinter;
        private System.Windows.Forms.TabPage tabCentral;
        private ISUCentralIntegrationControl isuCentralIntegrationControl1;
        private ISUArticleSettingsControl isuArticleSettingsControl1;
        private ISUButtonMatrixSettingsControl2 isuButtonMatrixSettingsControl1;
        private ISUPrinterSettingsControl isuPrinterSettingsControl1;
        private ISUMiscSettings isuMiscSettings1;
        private System.Windows.Forms.TabPage tabUser;
        private ISUUserSettingsControl isuUserSettingsControl1;
        private System.Windows.Forms.TabPage tabIntegrations;
        private ISUIntegrationControl isuIntegrationControl1;
        private System.Windows.Forms.TabPage tabAbout;
        private ISUAbout isuAbout1;
        private System.Windows.Forms.TabPage tabCustomer;
        private ISUCustomerSettingsControl customerControl1;
        private System.Windows.Forms.TabPage tabMixedSettings;
        private ISUMixedSettingsControl mixedSettingsControl;
        private System.Windows.Forms.TabPage tabCurrencySettings;
        private ISUCurrencySettings currencySettingsControl;
    }
}
