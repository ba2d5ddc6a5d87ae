namespace Dradario.Isupos.Client.CashierUI.Controls {
    partial class ISUButtonMatrixControl {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.btnToRootLevel = new System.Windows.Forms.Button();
            this.btnOnLevelUp = new System.Windows.Forms.Button();
            this.TableMarkerLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPanel.AutoScroll = true;
            this.buttonPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.buttonPanel.Location = new System.Drawing.Point(4, 3);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(522, 264);
            this.buttonPanel.TabIndex = 0;
            // 
            // btnToRootLevel
            // 
            this.btnToRootLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnToRootLevel.BackgroundImage = global::Dradario.Isupos.Client.CashierUI.Properties.Resources.bg;
            this.btnToRootLevel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnToRootLevel.Location = new System.Drawing.Point(422, 273);
            this.btnToRootLevel.Name = "btnToRootLevel";
            this.btnToRootLevel.Size = new System.Drawing.Size(104, 37);
            this.btnToRootLevel.TabIndex = 2;
            this.btnToRootLevel.Text = "Tillbaka";
            this.btnToRootLevel.UseVisualStyleBackColor = true;
            this.btnToRootLevel.Click += new System.EventHandler(this.btnToRootLevel_Click);
            // 
            // btnOnLevelUp
            // 
            this.btnOnLevelUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOnLevelUp.BackgroundImage = global::Dradario.Isupos.Client.CashierUI.Properties.Resources.bg;
            this.btnOnLevelUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnOnLevelUp.Location = new System.Drawing.Point(4, 273);
            this.btnOnLevelUp.Name = "btnOnLevelUp";
            this.btnOnLevelUp.Size = new System.Drawing.Size(104, 37);
            this.btnOnLevelUp.TabIndex = 3;
            this.btnOnLevelUp.Text = "Tillbaka en nivå";
            this.btnOnLevelUp.UseVisualStyleBackColor = true;
            this.btnOnLevelUp.Visible = false;
            this.btnOnLevelUp.Click += new System.EventHandler(this.btnOnLevelUp_Click);
            // 
            // TableMarkerLabel
            // 
            this.TableMarkerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.TableMarkerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TableMarkerLabel.Location = new System.Drawing.Point(115, 273);
            this.TableMarkerLabel.Name = "TableMarkerLabel";
            this.TableMarkerLabel.Size = new System.Drawing.Size(301, 37);
            this.TableMarkerLabel.TabIndex = 4;
            this.TableMarkerLabel.Text = "Bord #12";
            this.TableMarkerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.TableMarkerLabel.Click += new System.EventHandler(this.TableMarkerLabel_Click);
            // 
            // ISUButtonMatrixControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TableMarkerLabel);
            this.Controls.Add(this.btnOnLevelUp);
            this.Controls.Add(this.btnToRootLevel);
            this.Controls.Add(this.buttonPanel);
            this.Name = "ISUButtonMatrixControl";
            this.Size = new System.Drawing.Size(529, 313);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel buttonPanel;
        private System.Windows.Forms.Button btnToRootLevel;
        private System.Windows.Forms.Button btnOnLevelUp;
        private System.Windows.Forms.Label TableMarkerLabel;
    }
}
