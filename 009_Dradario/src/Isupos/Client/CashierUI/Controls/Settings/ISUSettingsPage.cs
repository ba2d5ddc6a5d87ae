using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// Common form of the settings tabs that edit plain settings: one row per setting (a check
    /// box for a yes/no setting, a text box otherwise), filled from the settings by LoadFields and
    /// written back by the Save key. A setting is stored in the type the code reads it as (the row's
    /// own type, else the stored value's): text that is not a number is refused for a number. A
    /// row left empty whose setting was never set stays unset.
    /// </summary>
    public class ISUSettingsPage : UserControl
    {
        protected readonly TableLayoutPanel Fields;
        protected readonly FlowLayoutPanel Bottom;
        protected readonly Button btnSave;
        protected readonly Label lblStatus;
        private readonly List<KeyValuePair<string, Control>> editors = new List<KeyValuePair<string, Control>>();

        public ISUSettingsPage()
        {
            Fields = new TableLayoutPanel() { Name = "Fields", Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true, Padding = new Padding(8) };
            Fields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 260));
            Fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Bottom = new FlowLayoutPanel() { Name = "Bottom", Dock = DockStyle.Bottom, Height = 50 };
            btnSave = new Button() { Name = "btnSave", Text = Translation.Manager.Tr("Spara"), Size = new Size(120, 40) };
            btnSave.Click += (s, e) => Save();
            lblStatus = new Label() { Name = "lblStatus", AutoSize = false, Size = new Size(500, 40), TextAlign = ContentAlignment.MiddleLeft };
            Bottom.Controls.Add(btnSave);
            Bottom.Controls.Add(lblStatus);
            Controls.Add(Fields);
            Controls.Add(Bottom);
        }

        /// <summary>Adds a row editing setting <paramref name="key"/>, of <paramref name="type"/> when it may be unset.</summary>
        protected void AddSetting(string label, string key, bool yesNo = false, bool secret = false, Type type = null)
        {
            Control editor = yesNo
                ? (Control)new CheckBox() { Name = key, AutoSize = true }
                : new TextBox() { Name = key, Width = 360, UseSystemPasswordChar = secret, Tag = type };
            Fields.Controls.Add(new Label() { Text = Translation.Manager.Tr(label), AutoSize = false, Width = 250, Height = 24, TextAlign = ContentAlignment.MiddleLeft });
            Fields.Controls.Add(editor);
            editors.Add(new KeyValuePair<string, Control>(key, editor));
        }

        /// <summary>Fills every row from the settings.</summary>
        public virtual void LoadFields()
        {
            foreach (var e in editors)
            {
                object value = Cashier.GetSetting(e.Key);
                if (e.Value is CheckBox)
                    ((CheckBox)e.Value).Checked = value is bool && (bool)value;
                else
                    e.Value.Text = value == null ? "" : Convert.ToString(value);
            }
            lblStatus.Text = "";
        }

        /// <summary>Writes every row back to the settings.</summary>
        public virtual bool Save()
        {
            foreach (var e in editors)
            {
                object old = Cashier.GetSetting(e.Key);
                object value;
                if (e.Value is CheckBox)
                    value = ((CheckBox)e.Value).Checked;
                else if (old == null && e.Value.Text == "")
                    continue;
                else
                {
                    try
                    {
                        value = Convert.ChangeType(e.Value.Text, (Type)e.Value.Tag ?? old?.GetType() ?? typeof(string));
                    }
                    catch (Exception)
                    {
                        lblStatus.Text = string.Format(Translation.Manager.Tr("Felaktigt värde: {0}"), e.Key);
                        e.Value.Focus();
                        return false;
                    }
                }
                Cashier.SetSetting(e.Key, value);
            }
            lblStatus.Text = Translation.Manager.Tr("Inställningarna är sparade");
            return true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!DesignMode)
            {
                try { LoadFields(); }
                catch (Exception) { /* no datastore (designer) */ }
            }
        }
    }
}
