namespace Dradario.Bribera.PaypointIntegration.Forms
{
    partial class ControlPanelForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.FlowLayoutPanel _buttonLayoutPanel;
        private System.Windows.Forms.Button _testCommunicationButton;
        private System.Windows.Forms.Button _copyLastTransactionButton;
        private System.Windows.Forms.Button _copyLastReconcilliationButton;
        private System.Windows.Forms.Button _printStoredTransactionsButton;
        private System.Windows.Forms.Button _sendOfflineTransactionsButton;
        private System.Windows.Forms.Button _printTurnoverButton;
        private System.Windows.Forms.Button _reverseLastTransactionButton;
        private System.Windows.Forms.Button _closeButton;
        private System.Windows.Forms.BindingSource _vmBindingSource;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlPanelForm));
            this._buttonLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._testCommunicationButton = new System.Windows.Forms.Button();
            this._copyLastTransactionButton = new System.Windows.Forms.Button();
            this._copyLastReconcilliationButton = new System.Windows.Forms.Button();
            this._printStoredTransactionsButton = new System.Windows.Forms.Button();
            this._sendOfflineTransactionsButton = new System.Windows.Forms.Button();
            this._printTurnoverButton = new System.Windows.Forms.Button();
            this._reverseLastTransactionButton = new System.Windows.Forms.Button();
            this._closeButton = new System.Windows.Forms.Button();
            this._vmBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._buttonLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._vmBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _buttonLayoutPanel
            // 
            this._buttonLayoutPanel.Controls.Add(this._testCommunicationButton);
            this._buttonLayoutPanel.Controls.Add(this._copyLastTransactionButton);
            this._buttonLayoutPanel.Controls.Add(this._copyLastReconcilliationButton);
            this._buttonLayoutPanel.Controls.Add(this._printStoredTransactionsButton);
            this._buttonLayoutPanel.Controls.Add(this._sendOfflineTransactionsButton);
            this._buttonLayoutPanel.Controls.Add(this._printTurnoverButton);
            this._buttonLayoutPanel.Controls.Add(this._reverseLastTransactionButton);
            this._buttonLayoutPanel.Controls.Add(this._closeButton);
            this._buttonLayoutPanel.Location = new System.Drawing.Point(3, 2);
            this._buttonLayoutPanel.Name = "_buttonLayoutPanel";
            this._buttonLayoutPanel.Size = new System.Drawing.Size(802, 531);
            this._buttonLayoutPanel.TabIndex = 0;
            // 
            // _testCommunicationButton
            // 
            this._testCommunicationButton.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._testCommunicationButton.Location = new System.Drawing.Point(3, 3);
            this._testCommunicationButton.Name = "_testCommunicationButton";
            this._testCommunicationButton.Size = new System.Drawing.Size(799, 60);
            this._testCommunicationButton.TabIndex = 0;
            this._testCommunicationButton.Text = "Testa kommunikation / Skriv ut lagrade rapporter";
            this._testCommunicationButton.UseVisualStyleBackColor = true;
            this._testCommunicationButton.Click += new System.EventHandler(this.TestCommunicationButtonClick);
            // 
            // _copyLastTransactionButton
            // 
            this._copyLastTransactionButton.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._copyLastTransactionButton.Location = new System.Drawing.Point(3, 69);
            this._copyLastTransactionButton.Name = "_copyLastTransactionButton";
            this._copyLastTransactionButton.Size = new System.Drawing.Size(799, 60);
            this._copyLastTransactionButton.TabIndex = 1;
            this._copyLastTransactionButton.Text = "Kopia senaste transaktion";
            this._copyLastTransactionButton.UseVisualStyleBackColor = true;
            this._copyLastTransactionButton.Click += new System.EventHandler(this._copyLastTransactionButton_Click);
            // 
            // _copyLastReconcilliationButton
            // 
            this._copyLastReconcilliationButton.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._copyLastReconcilliationButton.Location = new System.Drawing.Point(3, 135);
            this._copyLastReconcilliationButton.Name = "_copyLastReconcilliationButton";
            this._copyLastReconcilliationButton.Size = new System.Drawing.Size(799, 60);
            this._copyLastReconcilliationButton.TabIndex = 2;
            this._copyLastReconcilliationButton.Text = "Kopia senaste dagsavslut";
            this._copyLastReconcilliationButton.UseVisualStyleBackColor = true;
            this._copyLastReconcilliationButton.Click += new System.EventHandler(this.CopyLastReconcilliationButtonClick);
            // 
            // _printStoredTransactionsButton
            // 
            this._printStoredTransactionsButton.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._printStoredTransactionsButton.Location = new System.Drawing.Point(3, 201);
            this._printStoredTransactionsButton.Name = "_printStoredTransactionsButton";
            this._printStoredTransactionsButton.Size = new System.Drawing.Size(799, 60);
            this._printStoredTransactionsButton.TabIndex = 3;
            this._printStoredTransactionsButton.Text = "Skriv ut lagrade transaktioner";
            this._printStoredTransactionsButton.UseVisualStyleBackColor = true;
            this._printStoredTransactionsButton.Click += new System.EventHandler(this.PrintStoredTransactionsButtonClick);
            // 
            // _sendOfflineTransactionsButton
            // 
            this._sendOfflineTransactionsButton.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._sendOfflineTransactionsButton.Location = new System.Drawing.Point(3, 267);
            this._sendOfflineTransactionsButton.Name = "_sendOfflineTransactionsButton";
            this._sendOfflineTransactionsButton.Size = new System.Drawing.Size(799, 60);
            this._sendOfflineTransactionsButton.TabIndex = 4;
            this._sendOfflineTransactionsButton.Text = "Skicka offline-transaktioner";
            this._sendOfflineTransactionsButton.UseVisualStyleBackColor = true;
            this._sendOfflineTransactionsButton.Click += new System.EventHandler(this.SendOfflineTransactionsButtonClick);
            // 
            // _printTurnoverButton
            // 
            this._printTurnoverButton.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._printTurnoverButton.Location = new System.Drawing.Point(3, 333);
            this._printTurnoverButton.Name = "_printTurnoverButton";
            this._printTurnoverButton.Size = new System.Drawing.Size(799, 60);
            this._printTurnoverButton.TabIndex = 5;
            this._printTurnoverButton.Text = "Omsättningsrapport";
            this._printTurnoverButton.UseVisualStyleBackColor = true;
            this._printTurnoverButton.Click += new System.EventHandler(this.PrintTurnoverButtonClick);
            // 
            // _reverseLastTransactionButton
            // 
            this._reverseLastTransactionButton.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._reverseLastTransactionButton.Location = new System.Drawing.Point(3, 399);
            this._reverseLastTransactionButton.Name = "_reverseLastTransactionButton";
            this._reverseLastTransactionButton.Size = new System.Drawing.Size(799, 60);
            this._reverseLastTransactionButton.TabIndex = 6;
            this._reverseLastTransactionButton.Text = "Makulera senaste transaktion";
            this._reverseLastTransactionButton.UseVisualStyleBackColor = true;
            this._reverseLastTransactionButton.Click += new System.EventHandler(this.ReverseLastTransactionButtonClick);
            // 
            // _closeButton
            // 
            this._closeButton.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._closeButton.Location = new System.Drawing.Point(3, 465);
            this._closeButton.Name = "_closeButton";
            this._closeButton.Size = new System.Drawing.Size(799, 60);
            this._closeButton.TabIndex = 7;
            this._closeButton.Text = "Stäng";
            this._closeButton.UseVisualStyleBackColor = true;
            this._closeButton.Click += new System.EventHandler(this.CloseButtonClick);
            // 
            // _vmBindingSource
            // 
            this._vmBindingSource.DataSource = typeof(Dradario.Bribera.PaypointIntegration.ViewModels.ControlPanelViewModel);
            // 
            // ControlPanelForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(807, 575);
            this.Controls.Add(this._buttonLayoutPanel);
            this.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._vmBindingSource, "Title", true));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ControlPanelForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ControlPanelForm";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ControlPanelFormFormClosed);
            this.Load += new System.EventHandler(this.ControlPanelFormLoad);
            this._buttonLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._vmBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
