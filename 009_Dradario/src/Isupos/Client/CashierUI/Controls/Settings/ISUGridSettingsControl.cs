/*
 * Base control for the register tabs. Subclasses add bound columns and keys in their constructors
 * and set Grid.DataSource themselves. The grid fills the control and the key row is docked under
 * it. The status label joins the key row only when a subclass calls AddStatus, so it sits after
 * the keys added before that call.
 */
using Translation = Dradario.Bribera.Translation;
using System.Drawing;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// Common form of the settings tabs that edit a register (users, customers, currencies,
    /// quick buttons): a grid of the entries and a row of keys under it.
    /// </summary>
    public class ISUGridSettingsControl : UserControl
    {
        protected readonly DataGridView Grid;
        protected readonly FlowLayoutPanel Keys;
        protected readonly Label lblStatus;

        public ISUGridSettingsControl()
        {
            Grid = new DataGridView()
            {
                Name = "Grid", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            Keys = new FlowLayoutPanel() { Name = "Keys", Dock = DockStyle.Bottom, Height = 50 };
            lblStatus = new Label() { Name = "lblStatus", AutoSize = false, Size = new Size(420, 40), TextAlign = ContentAlignment.MiddleLeft };
            // Docking is applied from the last-added control backwards, so Keys takes the bottom
            // strip first and Grid fills what is left.
            Controls.Add(Grid);
            Controls.Add(Keys);
        }

        protected Button AddKey(string text, string name, System.EventHandler click)
        {
            // The caption is translated while Name stays fixed, so the button can be found by name
            // in any language.
            Button b = new Button() { Name = name, Text = Translation.Manager.Tr(text), Size = new Size(130, 40) };
            b.Click += click;
            Keys.Controls.Add(b);
            return b;
        }

        protected void AddStatus()
        {
            Keys.Controls.Add(lblStatus);
        }

        /// <summary>
        /// A column is editable only when readOnly is false. The property name also serves as the
        /// column name, so Grid.Columns[property] finds the column.
        /// </summary>
        protected void AddColumn(string header, string property, bool readOnly = true)
        {
            Grid.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = property, HeaderText = Translation.Manager.Tr(header), DataPropertyName = property, ReadOnly = readOnly
            });
        }

        protected void AddCheckColumn(string header, string property, bool readOnly = true)
        {
            Grid.Columns.Add(new DataGridViewCheckBoxColumn()
            {
                Name = property, HeaderText = Translation.Manager.Tr(header), DataPropertyName = property, ReadOnly = readOnly
            });
        }
    }
}
