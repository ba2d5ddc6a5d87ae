namespace Dradario.Bribera.PaypointIntegration.Forms
{
    partial class TransactionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label _displayText;
        private System.Windows.Forms.Label _transactionTypeLabel;
        private System.Windows.Forms.BindingSource _vmBindingSource;
        private System.Windows.Forms.Label _amountLabel;
        private System.Windows.Forms.Button _cancelButton;

        #region IDisposable Support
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
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransactionForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this._displayText = new System.Windows.Forms.Label();
            this._transactionTypeLabel = new System.Windows.Forms.Label();
            this._amountLabel = new System.Windows.Forms.Label();
            this._cancelButton = new System.Windows.Forms.Button();
            this._vmBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._vmBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Info;
            this.panel1.Controls.Add(this._displayText);
            this.panel1.Location = new System.Drawing.Point(0, 115);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(808, 302);
            this.panel1.TabIndex = 0;
            // 
            // _displayText
            // 
            this._displayText.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._vmBindingSource, "DisplayText", true));
            this._displayText.Font = new System.Drawing.Font("Arial", 27.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._displayText.Location = new System.Drawing.Point(3, 0);
            this._displayText.Name = "_displayText";
            this._displayText.Size = new System.Drawing.Size(802, 302);
            this._displayText.TabIndex = 0;
            this._displayText.Text = "_displayText";
            this._displayText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _transactionTypeLabel
            // 
            this._transactionTypeLabel.AutoSize = true;
            this._transactionTypeLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._vmBindingSource, "TransactionType", true));
            this._transactionTypeLabel.Font = new System.Drawing.Font("Arial", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._transactionTypeLabel.Location = new System.Drawing.Point(12, 9);
            this._transactionTypeLabel.Name = "_transactionTypeLabel";
            this._transactionTypeLabel.Size = new System.Drawing.Size(313, 32);
            this._transactionTypeLabel.TabIndex = 1;
            this._transactionTypeLabel.Text = "_transactionTypeLabel";
            // 
            // _amountLabel
            // 
            this._amountLabel.AutoSize = true;
            this._amountLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._vmBindingSource, "AmountText", true));
            this._amountLabel.Font = new System.Drawing.Font("Arial", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._amountLabel.Location = new System.Drawing.Point(12, 41);
            this._amountLabel.Name = "_amountLabel";
            this._amountLabel.Size = new System.Drawing.Size(186, 32);
            this._amountLabel.TabIndex = 2;
            this._amountLabel.Text = "_amountLabel";
            // 
            // _cancelButton
            // 
            this._cancelButton.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._cancelButton.Location = new System.Drawing.Point(608, 508);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(187, 55);
            this._cancelButton.TabIndex = 3;
            this._cancelButton.Text = "Avbryt";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
            // 
            // _vmBindingSource
            // 
            this._vmBindingSource.DataSource = typeof(Dradario.Bribera.PaypointIntegration.ViewModels.TransactionViewModel);
            // 
            // TransactionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(807, 575);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._amountLabel);
            this.Controls.Add(this._transactionTypeLabel);
            this.Controls.Add(this.panel1);
            this.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._vmBindingSource, "Title", true));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TransactionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TransactionForm";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TransactionFormFormClosed);
            this.Load += new System.EventHandler(this.TransactionFormLoad);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._vmBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
