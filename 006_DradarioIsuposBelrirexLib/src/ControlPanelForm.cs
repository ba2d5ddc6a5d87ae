/*
 * Shows a small always-on-top panel of terminal actions and passes each button press on to
 * subscribers by raising an event, without acting on the terminal itself. A terminal's Connected
 * and ConnectionFailed events, hooked up through BindEvents, become message boxes, but only while
 * the panel is visible. Showing or hiding the panel raises Shown or Hidden. Several handlers hide
 * the panel before raising their event, so Hidden subscribers run first.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Dradario.Isupos.Belrirex.Lib.DataModel;

namespace Dradario.Isupos.Belrirex.Lib
{
    public class ControlPanelForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button reconnect;
        private Button manualReversal;
        private Button manuelSettlement;
        private Button close;
        /// <summary>
        /// Restart-terminal button, wired to RestartTerminal_Click in InitializeComponent.
        /// </summary>
        private Button button1;

        /// <summary>
        /// Shown and Hidden are raised from ControlPanelForm_VisibleChanged on every change of
        /// visibility, including calls to Hide.
        /// </summary>
        public event EventHandler<EventArgs> Shown;
        public event EventHandler<EventArgs> Hidden;
        /// <summary>
        /// Raised only by the buttons; each is skipped when it has no subscribers.
        /// </summary>
        public event EventHandler<EventArgs> Reversal;
        public event EventHandler<EventArgs> Reconnect;
        public event EventHandler<EventArgs> Settlement;
        public event EventHandler<EventArgs> RestartTerminal;

        public ControlPanelForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Calling this twice for the same terminal adds each handler twice, so every message box
        /// would then appear twice.
        /// </summary>
        public void BindEvents(Terminal belrirex)
        {
            belrirex.Connected += this.OnConnected;
            belrirex.ConnectionFailed += this.OnConnectionFailed;
        }

        private void OnConnectionFailed(object sender, ErrorEventArgs e)
        {
            // Connection results are reported only while the panel is open, for example after
            // Reconnect was pressed.
            if (!this.Visible)
                return;

            // The terminal may raise its events on another thread, so the message box is
            // marshalled to the UI thread and owned by this form.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => {
                    MessageBox.Show(
                        this,
                        "Det gick inte att ansluta till terminalen.\n\r\n\rSe till att den är ansluten och påslagen.",
                        "Anslutning misslyckad",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation
                    );
                }));
                return;
            }

            MessageBox.Show(
                this,
                "Det gick inte att ansluta till terminalen.\n\r\n\rSe till att den är inkopplad och påslagen.",
                "Anslutning misslyckad",
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation
            );
        }

        private void OnConnected(object sender, EventArgs e)
        {
            if (!this.Visible)
                return;

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => {
                    MessageBox.Show(
                        this,
                        "Anslutningen mot terminalen gick bra.",
                        "Anslutning lyckad",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk
                    );
                }));
                return;
            }

            MessageBox.Show(
                this,
                "Anslutningen mot terminalen gick bra.",
                "Anslutning lyckad",
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk
            );
        }

        private void close_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Also runs for the first Show, since VisibleChanged fires whenever Visible flips.
        /// </summary>
        private void ControlPanelForm_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                if (Shown != null)
                {
                    // Raised before the form is brought forward, so Shown subscribers run while
                    // the panel may still sit behind other windows.
                    Shown(this, new EventArgs());
                }

                // Show may have been called off the UI thread, so raising and focusing the window
                // is marshalled onto it.
                if (this.InvokeRequired){
                    this.Invoke(new MethodInvoker(() => {
                        this.BringToFront();
                        Activate();
                    }));
                    return;
                }

                this.BringToFront();
                Activate();
                return;
            }

            if (Hidden != null)
            {
                Hidden(this, new EventArgs());
            }
        }

        /// <summary>
        /// May be called from any thread, and does nothing when the panel is already hidden.
        /// </summary>
        public void HideOnEvent()
        {
            if (!this.Visible)
                return;

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => {
                    this.Hide();
                }));
                return;
            }

            this.Hide();
        }

        private void reconnect_Click(object sender, EventArgs e)
        {
            if (Reconnect != null)
            {
                Reconnect(this, new EventArgs());
            }
        }

        private void manualReversal_Click(object sender, EventArgs e)
        {
            // Hide raises VisibleChanged at once, so Hidden subscribers finish before Reversal is
            // raised.
            this.Hide();
            // Blocks the UI thread for 200 ms between hiding the panel and raising Reversal.
            Thread.Sleep(200);

            if (Reversal != null)
            {
                Reversal(this, new EventArgs());
            }
        }

        private void manuelSettlement_Click(object sender, EventArgs e)
        {
            this.Hide();

            if (Settlement != null)
            {
                Settlement(this, new EventArgs());
            }
        }

        private void RestartTerminal_Click(object sender, EventArgs e)
        {
            // The event is raised only when the user picks Yes, and answering No leaves the panel
            // open.
            if (MessageBox.Show("Vill du starta om kortterminalen?","Starta om terminalen",MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                if (RestartTerminal != null)
                {
                    RestartTerminal(this, new EventArgs());
                }
                // Hidden here comes after RestartTerminal, which is the reverse of the order in
                // the reversal and settlement handlers.
                this.Hide();
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless designer components are added, so only the base form is
            // disposed then.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.reconnect = new System.Windows.Forms.Button();
            this.manualReversal = new System.Windows.Forms.Button();
            this.manuelSettlement = new System.Windows.Forms.Button();
            this.close = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // reconnect
            // 
            this.reconnect.Location = new System.Drawing.Point(12, 12);
            this.reconnect.Name = "reconnect";
            this.reconnect.Size = new System.Drawing.Size(150, 66);
            this.reconnect.TabIndex = 0;
            this.reconnect.Text = "Återanslut";
            this.reconnect.UseVisualStyleBackColor = true;
            this.reconnect.Click += new System.EventHandler(this.reconnect_Click);
            // 
            // manualReversal
            // 
            this.manualReversal.Location = new System.Drawing.Point(12, 99);
            this.manualReversal.Name = "manualReversal";
            this.manualReversal.Size = new System.Drawing.Size(150, 66);
            this.manualReversal.TabIndex = 1;
            this.manualReversal.Text = "Ångra senaste transaktion";
            this.manualReversal.UseVisualStyleBackColor = true;
            this.manualReversal.Click += new System.EventHandler(this.manualReversal_Click);
            // 
            // manuelSettlement
            // 
            this.manuelSettlement.Location = new System.Drawing.Point(12, 185);
            this.manuelSettlement.Name = "manuelSettlement";
            this.manuelSettlement.Size = new System.Drawing.Size(150, 66);
            this.manuelSettlement.TabIndex = 2;
            this.manuelSettlement.Text = "Manuellt dagsavslut";
            this.manuelSettlement.UseVisualStyleBackColor = true;
            this.manuelSettlement.Click += new System.EventHandler(this.manuelSettlement_Click);
            // 
            // close
            // 
            this.close.Location = new System.Drawing.Point(398, 185);
            this.close.Name = "close";
            this.close.Size = new System.Drawing.Size(150, 66);
            this.close.TabIndex = 3;
            this.close.Text = "Stäng";
            this.close.UseVisualStyleBackColor = true;
            this.close.Click += new System.EventHandler(this.close_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(398, 12);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(150, 66);
            this.button1.TabIndex = 4;
            this.button1.Text = "Starta om terminalen";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.RestartTerminal_Click);
            // 
            // ControlPanelForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 265);
            this.ControlBox = false;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.close);
            this.Controls.Add(this.manuelSettlement);
            this.Controls.Add(this.manualReversal);
            this.Controls.Add(this.reconnect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ControlPanelForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Kontrollpanel";
            this.TopMost = true;
            this.VisibleChanged += new System.EventHandler(this.ControlPanelForm_VisibleChanged);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
