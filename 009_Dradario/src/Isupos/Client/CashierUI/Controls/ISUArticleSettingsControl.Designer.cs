namespace Dradario.Isupos.Client.CashierUI.Controls
{
    partial class ISUArticleSettingsControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ISUArticleSettingsControl));
            this.articleList = new System.Windows.Forms.DataGridView();
            this.Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArticleNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArticleName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GroupText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtArticleNumber = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.txtBarcode = new System.Windows.Forms.TextBox();
            this.txtCostPrice = new System.Windows.Forms.TextBox();
            this.txtGrossPrice = new System.Windows.Forms.TextBox();
            this.txtNetPrice = new System.Windows.Forms.TextBox();
            this.listVat = new System.Windows.Forms.ComboBox();
            this.txtGroup = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkOpenArticle = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.createQuickButton = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkAskForSerialNo = new System.Windows.Forms.CheckBox();
            this.chkAccumulative = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.listSubLegal = new System.Windows.Forms.ComboBox();
            this.numCommissionValue = new System.Windows.Forms.NumericUpDown();
            this.labelCommissionValue = new System.Windows.Forms.Label();
            this.btnConnectedArticles = new System.Windows.Forms.Button();
            this.txtConnectedArticles = new System.Windows.Forms.TextBox();
            this.EditVoucherTexts = new System.Windows.Forms.Button();
            this.VoucherTexts = new System.Windows.Forms.ComboBox();
            this.ShowVoucherDialog = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.listVoucherPrintType = new System.Windows.Forms.ComboBox();
            this.listVoucherPrinter = new System.Windows.Forms.ComboBox();
            this.listArticleType = new System.Windows.Forms.ComboBox();
            this.chkScale = new System.Windows.Forms.CheckBox();
            this.chkSyncWithCentral = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtText = new System.Windows.Forms.TextBox();
            this.chkActive = new System.Windows.Forms.CheckBox();
            this.listUnit = new System.Windows.Forms.ComboBox();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnShowAll = new System.Windows.Forms.Button();
            this.btnVisma = new System.Windows.Forms.Button();
            this.vismaMessage = new System.Windows.Forms.TextBox();
            this.btnCentralInfo = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.btnFilter = new System.Windows.Forms.Button();
            this.btnNew = new System.Windows.Forms.Button();
            this.showInactive = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.articleList)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCommissionValue)).BeginInit();
            this.SuspendLayout();
            // 
            // articleList
            // 
            this.articleList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.articleList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.articleList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Id,
            this.ArticleNumber,
            this.ArticleName,
            this.GroupText});
            this.articleList.Location = new System.Drawing.Point(3, 3);
            this.articleList.MultiSelect = false;
            this.articleList.Name = "articleList";
            this.articleList.ReadOnly = true;
            this.articleList.RowHeadersVisible = false;
            this.articleList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.articleList.Size = new System.Drawing.Size(568, 521);
            this.articleList.TabIndex = 0;
            this.articleList.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.articleList_RowEnter);
            this.articleList.Scroll += new System.Windows.Forms.ScrollEventHandler(this.articleList_Scroll);
            // 
            // Id
            // 
            this.Id.DataPropertyName = "DatastoreId";
            this.Id.HeaderText = "Id";
            this.Id.Name = "Id";
            this.Id.ReadOnly = true;
            this.Id.Visible = false;
            // 
            // ArticleNumber
            // 
            this.ArticleNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.ArticleNumber.DataPropertyName = "ArticleNumber";
            this.ArticleNumber.HeaderText = "ArtikelNr";
            this.ArticleNumber.Name = "ArticleNumber";
            this.ArticleNumber.ReadOnly = true;
            this.ArticleNumber.Width = 72;
            // 
            // ArticleName
            // 
            this.ArticleName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ArticleName.DataPropertyName = "Name";
            this.ArticleName.HeaderText = "Namn";
            this.ArticleName.Name = "ArticleName";
            this.ArticleName.ReadOnly = true;
            // 
            // GroupText
            // 
            this.GroupText.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.GroupText.DataPropertyName = "GroupName";
            this.GroupText.HeaderText = "Grupp";
            this.GroupText.Name = "GroupText";
            this.GroupText.ReadOnly = true;
            this.GroupText.Width = 61;
            // 
            // txtArticleNumber
            // 
            this.txtArticleNumber.Enabled = false;
            this.txtArticleNumber.Location = new System.Drawing.Point(86, 3);
            this.txtArticleNumber.Name = "txtArticleNumber";
            this.txtArticleNumber.Size = new System.Drawing.Size(260, 20);
            this.txtArticleNumber.TabIndex = 0;
            // 
            // txtName
            // 
            this.txtName.Enabled = false;
            this.txtName.Location = new System.Drawing.Point(86, 29);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(260, 20);
            this.txtName.TabIndex = 1;
            // 
            // txtDescription
            // 
            this.txtDescription.Enabled = false;
            this.txtDescription.Location = new System.Drawing.Point(86, 82);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(260, 21);
            this.txtDescription.TabIndex = 3;
            // 
            // txtBarcode
            // 
            this.txtBarcode.Enabled = false;
            this.txtBarcode.Location = new System.Drawing.Point(86, 268);
            this.txtBarcode.Name = "txtBarcode";
            this.txtBarcode.Size = new System.Drawing.Size(260, 20);
            this.txtBarcode.TabIndex = 10;
            // 
            // txtCostPrice
            // 
            this.txtCostPrice.Enabled = false;
            this.txtCostPrice.Location = new System.Drawing.Point(86, 215);
            this.txtCostPrice.Name = "txtCostPrice";
            this.txtCostPrice.Size = new System.Drawing.Size(260, 20);
            this.txtCostPrice.TabIndex = 8;
            // 
            // txtGrossPrice
            // 
            this.txtGrossPrice.Enabled = false;
            this.txtGrossPrice.Location = new System.Drawing.Point(86, 163);
            this.txtGrossPrice.Name = "txtGrossPrice";
            this.txtGrossPrice.Size = new System.Drawing.Size(260, 20);
            this.txtGrossPrice.TabIndex = 6;
            this.txtGrossPrice.Leave += new System.EventHandler(this.txtGrossPrice_Leave);
            // 
            // txtNetPrice
            // 
            this.txtNetPrice.Enabled = false;
            this.txtNetPrice.Location = new System.Drawing.Point(86, 189);
            this.txtNetPrice.Name = "txtNetPrice";
            this.txtNetPrice.Size = new System.Drawing.Size(260, 20);
            this.txtNetPrice.TabIndex = 7;
            this.txtNetPrice.Leave += new System.EventHandler(this.txtNetPrice_Leave);
            // 
            // listVat
            // 
            this.listVat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listVat.Enabled = false;
            this.listVat.FormattingEnabled = true;
            this.listVat.Location = new System.Drawing.Point(86, 136);
            this.listVat.Name = "listVat";
            this.listVat.Size = new System.Drawing.Size(260, 21);
            this.listVat.TabIndex = 5;
            this.listVat.Leave += new System.EventHandler(this.listVat_Leave);
            // 
            // txtGroup
            // 
            this.txtGroup.Enabled = false;
            this.txtGroup.FormattingEnabled = true;
            this.txtGroup.Location = new System.Drawing.Point(86, 241);
            this.txtGroup.Name = "txtGroup";
            this.txtGroup.Size = new System.Drawing.Size(260, 21);
            this.txtGroup.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Artikelnummer";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 13);
            this.label2.TabIndex = 14;
            this.label2.Text = "Namn";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 82);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(62, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "Beskrivning";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 112);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(35, 13);
            this.label4.TabIndex = 16;
            this.label4.Text = "Enhet";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 139);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(35, 13);
            this.label5.TabIndex = 17;
            this.label5.Text = "Moms";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(7, 192);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(73, 13);
            this.label7.TabIndex = 19;
            this.label7.Text = "Pris inkl moms";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 166);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(76, 13);
            this.label8.TabIndex = 20;
            this.label8.Text = "Pris exkl moms";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(7, 271);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(56, 13);
            this.label9.TabIndex = 21;
            this.label9.Text = "Streckkod";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(7, 244);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(36, 13);
            this.label10.TabIndex = 22;
            this.label10.Text = "Grupp";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(7, 218);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(55, 13);
            this.label11.TabIndex = 23;
            this.label11.Text = "Inköpspris";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(7, 322);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(50, 13);
            this.label12.TabIndex = 25;
            this.label12.Text = "Artikeltyp";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.chkOpenArticle);
            this.panel1.Controls.Add(this.btnSave);
            this.panel1.Controls.Add(this.btnEdit);
            this.panel1.Controls.Add(this.createQuickButton);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.chkAskForSerialNo);
            this.panel1.Controls.Add(this.chkAccumulative);
            this.panel1.Controls.Add(this.label15);
            this.panel1.Controls.Add(this.listSubLegal);
            this.panel1.Controls.Add(this.numCommissionValue);
            this.panel1.Controls.Add(this.labelCommissionValue);
            this.panel1.Controls.Add(this.btnConnectedArticles);
            this.panel1.Controls.Add(this.txtConnectedArticles);
            this.panel1.Controls.Add(this.EditVoucherTexts);
            this.panel1.Controls.Add(this.VoucherTexts);
            this.panel1.Controls.Add(this.ShowVoucherDialog);
            this.panel1.Controls.Add(this.label14);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.listVoucherPrintType);
            this.panel1.Controls.Add(this.listVoucherPrinter);
            this.panel1.Controls.Add(this.listArticleType);
            this.panel1.Controls.Add(this.chkScale);
            this.panel1.Controls.Add(this.chkSyncWithCentral);
            this.panel1.Controls.Add(this.label13);
            this.panel1.Controls.Add(this.txtText);
            this.panel1.Controls.Add(this.chkActive);
            this.panel1.Controls.Add(this.listUnit);
            this.panel1.Controls.Add(this.txtNetPrice);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.txtArticleNumber);
            this.panel1.Controls.Add(this.txtName);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.txtDescription);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.txtBarcode);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.txtCostPrice);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.txtGrossPrice);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.listVat);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.txtGroup);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Location = new System.Drawing.Point(577, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(353, 628);
            this.panel1.TabIndex = 26;
            // 
            // chkOpenArticle
            // 
            this.chkOpenArticle.AutoSize = true;
            this.chkOpenArticle.Enabled = false;
            this.chkOpenArticle.Location = new System.Drawing.Point(259, 420);
            this.chkOpenArticle.Name = "chkOpenArticle";
            this.chkOpenArticle.Size = new System.Drawing.Size(89, 17);
            this.chkOpenArticle.TabIndex = 51;
            this.chkOpenArticle.Text = "Öppen artikel";
            this.chkOpenArticle.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.Location = new System.Drawing.Point(260, 590);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(87, 33);
            this.btnSave.TabIndex = 17;
            this.btnSave.Text = "Spara";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Visible = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEdit.BackColor = System.Drawing.Color.PaleGreen;
            this.btnEdit.BackgroundImage = global::Dradario.Isupos.Client.CashierUI.Properties.Resources.bg;
            this.btnEdit.Enabled = false;
            this.btnEdit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEdit.Location = new System.Drawing.Point(259, 590);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(87, 33);
            this.btnEdit.TabIndex = 16;
            this.btnEdit.Text = "Redigera";
            this.btnEdit.UseVisualStyleBackColor = false;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // createQuickButton
            // 
            this.createQuickButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.createQuickButton.Enabled = false;
            this.createQuickButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.createQuickButton.Location = new System.Drawing.Point(99, 590);
            this.createQuickButton.Name = "createQuickButton";
            this.createQuickButton.Size = new System.Drawing.Size(129, 33);
            this.createQuickButton.TabIndex = 49;
            this.createQuickButton.Text = "Skapa snabbknapp";
            this.createQuickButton.UseVisualStyleBackColor = true;
            this.createQuickButton.Click += new System.EventHandler(this.createQuickButton_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.BackColor = System.Drawing.Color.IndianRed;
            this.btnCancel.BackgroundImage = global::Dradario.Isupos.Client.CashierUI.Properties.Resources.bg;
            this.btnCancel.Enabled = false;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(6, 590);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 33);
            this.btnCancel.TabIndex = 18;
            this.btnCancel.Text = "Avbryt";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkAskForSerialNo
            // 
            this.chkAskForSerialNo.AutoSize = true;
            this.chkAskForSerialNo.Enabled = false;
            this.chkAskForSerialNo.Location = new System.Drawing.Point(86, 420);
            this.chkAskForSerialNo.Name = "chkAskForSerialNo";
            this.chkAskForSerialNo.Size = new System.Drawing.Size(139, 17);
            this.chkAskForSerialNo.TabIndex = 50;
            this.chkAskForSerialNo.Text = "Fråga efter serienummer";
            this.chkAskForSerialNo.UseVisualStyleBackColor = true;
            // 
            // chkAccumulative
            // 
            this.chkAccumulative.AutoSize = true;
            this.chkAccumulative.Enabled = false;
            this.chkAccumulative.Location = new System.Drawing.Point(259, 402);
            this.chkAccumulative.Name = "chkAccumulative";
            this.chkAccumulative.Size = new System.Drawing.Size(84, 17);
            this.chkAccumulative.TabIndex = 48;
            this.chkAccumulative.Text = "Ackumulativ";
            this.chkAccumulative.UseVisualStyleBackColor = true;
            this.chkAccumulative.CheckedChanged += new System.EventHandler(this.chkAccumulative_CheckedChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(8, 375);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(64, 13);
            this.label15.TabIndex = 47;
            this.label15.Text = "Tillhör bolag";
            // 
            // listSubLegal
            // 
            this.listSubLegal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listSubLegal.Enabled = false;
            this.listSubLegal.FormattingEnabled = true;
            this.listSubLegal.Location = new System.Drawing.Point(86, 372);
            this.listSubLegal.Name = "listSubLegal";
            this.listSubLegal.Size = new System.Drawing.Size(260, 21);
            this.listSubLegal.TabIndex = 46;
            // 
            // numCommissionValue
            // 
            this.numCommissionValue.Enabled = false;
            this.numCommissionValue.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numCommissionValue.Location = new System.Drawing.Point(124, 346);
            this.numCommissionValue.Name = "numCommissionValue";
            this.numCommissionValue.Size = new System.Drawing.Size(222, 20);
            this.numCommissionValue.TabIndex = 45;
            // 
            // labelCommissionValue
            // 
            this.labelCommissionValue.AutoSize = true;
            this.labelCommissionValue.Location = new System.Drawing.Point(7, 348);
            this.labelCommissionValue.Name = "labelCommissionValue";
            this.labelCommissionValue.Size = new System.Drawing.Size(110, 13);
            this.labelCommissionValue.TabIndex = 44;
            this.labelCommissionValue.Text = "Kommissionsvärde i %";
            // 
            // btnConnectedArticles
            // 
            this.btnConnectedArticles.Enabled = false;
            this.btnConnectedArticles.Location = new System.Drawing.Point(5, 287);
            this.btnConnectedArticles.Name = "btnConnectedArticles";
            this.btnConnectedArticles.Size = new System.Drawing.Size(75, 32);
            this.btnConnectedArticles.TabIndex = 42;
            this.btnConnectedArticles.Text = "Underartiklar";
            this.btnConnectedArticles.UseVisualStyleBackColor = true;
            this.btnConnectedArticles.Click += new System.EventHandler(this.btnConnectedArticles_Click);
            // 
            // txtConnectedArticles
            // 
            this.txtConnectedArticles.Enabled = false;
            this.txtConnectedArticles.Location = new System.Drawing.Point(86, 293);
            this.txtConnectedArticles.Name = "txtConnectedArticles";
            this.txtConnectedArticles.Size = new System.Drawing.Size(260, 20);
            this.txtConnectedArticles.TabIndex = 41;
            // 
            // EditVoucherTexts
            // 
            this.EditVoucherTexts.Enabled = false;
            this.EditVoucherTexts.Location = new System.Drawing.Point(5, 497);
            this.EditVoucherTexts.Name = "EditVoucherTexts";
            this.EditVoucherTexts.Size = new System.Drawing.Size(75, 44);
            this.EditVoucherTexts.TabIndex = 40;
            this.EditVoucherTexts.Text = "Redigera Bongtexter";
            this.EditVoucherTexts.UseVisualStyleBackColor = true;
            this.EditVoucherTexts.Click += new System.EventHandler(this.EditVoucherTexts_Click);
            // 
            // VoucherTexts
            // 
            this.VoucherTexts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.VoucherTexts.Enabled = false;
            this.VoucherTexts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.VoucherTexts.FormattingEnabled = true;
            this.VoucherTexts.Items.AddRange(new object[] {
            "Med andra artiklar",
            "Ensam"});
            this.VoucherTexts.Location = new System.Drawing.Point(86, 497);
            this.VoucherTexts.Name = "VoucherTexts";
            this.VoucherTexts.Size = new System.Drawing.Size(260, 21);
            this.VoucherTexts.TabIndex = 39;
            // 
            // ShowVoucherDialog
            // 
            this.ShowVoucherDialog.AutoSize = true;
            this.ShowVoucherDialog.Enabled = false;
            this.ShowVoucherDialog.Location = new System.Drawing.Point(86, 524);
            this.ShowVoucherDialog.Name = "ShowVoucherDialog";
            this.ShowVoucherDialog.Size = new System.Drawing.Size(239, 17);
            this.ShowVoucherDialog.TabIndex = 38;
            this.ShowVoucherDialog.Text = "Visa bongtextdialog när artikel läggs på kvitto";
            this.ShowVoucherDialog.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(8, 473);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(46, 13);
            this.label14.TabIndex = 37;
            this.label14.Text = "Bongtyp";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 446);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(63, 13);
            this.label6.TabIndex = 36;
            this.label6.Text = "Bongutskrift";
            // 
            // listVoucherPrintType
            // 
            this.listVoucherPrintType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listVoucherPrintType.Enabled = false;
            this.listVoucherPrintType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listVoucherPrintType.FormattingEnabled = true;
            this.listVoucherPrintType.Items.AddRange(new object[] {
            "Med andra artiklar",
            "Ensam",
            "Ensam, en bong per styck"});
            this.listVoucherPrintType.Location = new System.Drawing.Point(86, 470);
            this.listVoucherPrintType.Name = "listVoucherPrintType";
            this.listVoucherPrintType.Size = new System.Drawing.Size(260, 21);
            this.listVoucherPrintType.TabIndex = 13;
            // 
            // listVoucherPrinter
            // 
            this.listVoucherPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listVoucherPrinter.Enabled = false;
            this.listVoucherPrinter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listVoucherPrinter.FormattingEnabled = true;
            this.listVoucherPrinter.Items.AddRange(new object[] {
            "Ingen",
            "Bongskrivare 1",
            "Bongskrivare 2",
            "Bongskrivare 3",
            "Bongskrivare 4",
            "Bongskrivare 5"});
            this.listVoucherPrinter.Location = new System.Drawing.Point(86, 443);
            this.listVoucherPrinter.Name = "listVoucherPrinter";
            this.listVoucherPrinter.Size = new System.Drawing.Size(260, 21);
            this.listVoucherPrinter.TabIndex = 12;
            // 
            // listArticleType
            // 
            this.listArticleType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listArticleType.Enabled = false;
            this.listArticleType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listArticleType.FormattingEnabled = true;
            this.listArticleType.Location = new System.Drawing.Point(86, 319);
            this.listArticleType.Name = "listArticleType";
            this.listArticleType.Size = new System.Drawing.Size(260, 21);
            this.listArticleType.TabIndex = 11;
            this.listArticleType.SelectedIndexChanged += new System.EventHandler(this.listArticleType_SelectedIndexChanged);
            this.listArticleType.Leave += new System.EventHandler(this.listArticleType_Leave);
            // 
            // chkScale
            // 
            this.chkScale.AutoSize = true;
            this.chkScale.Enabled = false;
            this.chkScale.Location = new System.Drawing.Point(173, 402);
            this.chkScale.Name = "chkScale";
            this.chkScale.Size = new System.Drawing.Size(84, 17);
            this.chkScale.TabIndex = 15;
            this.chkScale.Text = "Använd våg";
            this.chkScale.UseVisualStyleBackColor = true;
            // 
            // chkSyncWithCentral
            // 
            this.chkSyncWithCentral.AutoSize = true;
            this.chkSyncWithCentral.Enabled = false;
            this.chkSyncWithCentral.Location = new System.Drawing.Point(86, 547);
            this.chkSyncWithCentral.Name = "chkSyncWithCentral";
            this.chkSyncWithCentral.Size = new System.Drawing.Size(102, 17);
            this.chkSyncWithCentral.TabIndex = 16;
            this.chkSyncWithCentral.Text = "Lagerförd artikel";
            this.chkSyncWithCentral.UseVisualStyleBackColor = true;
            this.chkSyncWithCentral.Visible = false;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(8, 58);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(77, 13);
            this.label13.TabIndex = 30;
            this.label13.Text = "Extra kvittotext";
            // 
            // txtText
            // 
            this.txtText.Enabled = false;
            this.txtText.Location = new System.Drawing.Point(86, 55);
            this.txtText.Name = "txtText";
            this.txtText.Size = new System.Drawing.Size(260, 20);
            this.txtText.TabIndex = 2;
            // 
            // chkActive
            // 
            this.chkActive.AutoSize = true;
            this.chkActive.Enabled = false;
            this.chkActive.Location = new System.Drawing.Point(86, 402);
            this.chkActive.Name = "chkActive";
            this.chkActive.Size = new System.Drawing.Size(81, 17);
            this.chkActive.TabIndex = 14;
            this.chkActive.Text = "Aktiv artikel";
            this.chkActive.UseVisualStyleBackColor = true;
            // 
            // listUnit
            // 
            this.listUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listUnit.Enabled = false;
            this.listUnit.FormattingEnabled = true;
            this.listUnit.Items.AddRange(new object[] {
            "St",
            "Kg",
            "Liter",
            "Meter"});
            this.listUnit.Location = new System.Drawing.Point(86, 109);
            this.listUnit.Name = "listUnit";
            this.listUnit.Size = new System.Drawing.Size(260, 21);
            this.listUnit.TabIndex = 4;
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDelete.Location = new System.Drawing.Point(492, 551);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(80, 36);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "Radera";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Visible = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnShowAll
            // 
            this.btnShowAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnShowAll.Location = new System.Drawing.Point(174, 551);
            this.btnShowAll.Name = "btnShowAll";
            this.btnShowAll.Size = new System.Drawing.Size(80, 36);
            this.btnShowAll.TabIndex = 2;
            this.btnShowAll.Text = "Visa alla";
            this.btnShowAll.UseVisualStyleBackColor = true;
            this.btnShowAll.Visible = false;
            this.btnShowAll.Click += new System.EventHandler(this.btnShowAll_Click);
            // 
            // btnVisma
            // 
            this.btnVisma.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnVisma.Location = new System.Drawing.Point(88, 593);
            this.btnVisma.Name = "btnVisma";
            this.btnVisma.Size = new System.Drawing.Size(80, 34);
            this.btnVisma.TabIndex = 29;
            this.btnVisma.Text = "Uppdatera från Visma";
            this.btnVisma.UseVisualStyleBackColor = true;
            this.btnVisma.Visible = false;
            this.btnVisma.Click += new System.EventHandler(this.btnVisma_Click);
            // 
            // vismaMessage
            // 
            this.vismaMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vismaMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.vismaMessage.ForeColor = System.Drawing.Color.DarkRed;
            this.vismaMessage.Location = new System.Drawing.Point(174, 594);
            this.vismaMessage.Multiline = true;
            this.vismaMessage.Name = "vismaMessage";
            this.vismaMessage.ReadOnly = true;
            this.vismaMessage.Size = new System.Drawing.Size(397, 32);
            this.vismaMessage.TabIndex = 30;
            this.vismaMessage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.vismaMessage.Visible = false;
            // 
            // btnCentralInfo
            // 
            this.btnCentralInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCentralInfo.Location = new System.Drawing.Point(3, 594);
            this.btnCentralInfo.Name = "btnCentralInfo";
            this.btnCentralInfo.Size = new System.Drawing.Size(80, 34);
            this.btnCentralInfo.TabIndex = 31;
            this.btnCentralInfo.Text = "Lagerstatus";
            this.btnCentralInfo.UseVisualStyleBackColor = true;
            this.btnCentralInfo.Visible = false;
            this.btnCentralInfo.Click += new System.EventHandler(this.btnCentralInfo_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // btnFilter
            // 
            this.btnFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnFilter.BackColor = System.Drawing.Color.RoyalBlue;
            this.btnFilter.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFilter.BackgroundImage")));
            this.btnFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFilter.Location = new System.Drawing.Point(88, 551);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(80, 36);
            this.btnFilter.TabIndex = 1;
            this.btnFilter.Text = "Filtrera";
            this.btnFilter.UseVisualStyleBackColor = false;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // btnNew
            // 
            this.btnNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNew.BackColor = System.Drawing.Color.RoyalBlue;
            this.btnNew.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNew.BackgroundImage")));
            this.btnNew.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNew.Location = new System.Drawing.Point(2, 551);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(80, 36);
            this.btnNew.TabIndex = 0;
            this.btnNew.Text = "Ny";
            this.btnNew.UseVisualStyleBackColor = false;
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // showInactive
            // 
            this.showInactive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.showInactive.AutoSize = true;
            this.showInactive.Location = new System.Drawing.Point(451, 528);
            this.showInactive.Name = "showInactive";
            this.showInactive.Size = new System.Drawing.Size(120, 17);
            this.showInactive.TabIndex = 32;
            this.showInactive.Text = "Visa inaktiva artiklar";
            this.showInactive.UseVisualStyleBackColor = true;
            this.showInactive.CheckedChanged += new System.EventHandler(this.showInactive_CheckedChanged);
            // 
            // ISUArticleSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.showInactive);
            this.Controls.Add(this.btnCentralInfo);
            this.Controls.Add(this.btnVisma);
            this.Controls.Add(this.btnShowAll);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.vismaMessage);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.articleList);
            this.Name = "ISUArticleSettingsControl";
            this.Size = new System.Drawing.Size(933, 634);
            ((System.ComponentModel.ISupportInitialize)(this.articleList)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCommissionValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView articleList;
        private System.Windows.Forms.TextBox txtArticleNumber;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.TextBox txtBarcode;
        private System.Windows.Forms.TextBox txtCostPrice;
        private System.Windows.Forms.TextBox txtGrossPrice;
        private System.Windows.Forms.TextBox txtNetPrice;
        private System.Windows.Forms.ComboBox listVat;
        private System.Windows.Forms.ComboBox txtGroup;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox listUnit;
        private System.Windows.Forms.Button btnNew;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.CheckBox chkActive;
        private System.Windows.Forms.Button btnFilter;
        private System.Windows.Forms.Button btnShowAll;
        private System.Windows.Forms.Button btnVisma;
        private System.Windows.Forms.TextBox vismaMessage;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtText;
        private System.Windows.Forms.CheckBox chkSyncWithCentral;
        private System.Windows.Forms.Button btnCentralInfo;
        private System.Windows.Forms.CheckBox chkScale;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Id;
        private System.Windows.Forms.DataGridViewTextBoxColumn ArticleNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn ArticleName;
        private System.Windows.Forms.DataGridViewTextBoxColumn GroupText;
        private System.Windows.Forms.ComboBox listArticleType;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox listVoucherPrintType;
        private System.Windows.Forms.ComboBox listVoucherPrinter;
        private System.Windows.Forms.CheckBox ShowVoucherDialog;
        private System.Windows.Forms.Button EditVoucherTexts;
        private System.Windows.Forms.ComboBox VoucherTexts;
        private System.Windows.Forms.Button btnConnectedArticles;
        private System.Windows.Forms.TextBox txtConnectedArticles;
        private System.Windows.Forms.Label labelCommissionValue;
        private System.Windows.Forms.NumericUpDown numCommissionValue;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.ComboBox listSubLegal;
        private System.Windows.Forms.CheckBox chkAccumulative;
        private System.Windows.Forms.Button createQuickButton;
        private System.Windows.Forms.CheckBox chkAskForSerialNo;
        private System.Windows.Forms.CheckBox chkOpenArticle;
        private System.Windows.Forms.CheckBox showInactive;
    }
}
