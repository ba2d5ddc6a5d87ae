using System.Windows.Forms;

namespace Dradario.Isupos.UiManager.Gui
{
    /// <summary>
    /// Base of the program's screens (here and in 007 and 009). InitializeISUGui, called by each
    /// screen after InitializeComponent (and again by CashUI.ReApplyTheme), gives the screen and
    /// its controls the colours of the selected theme.
    /// </summary>
    public class ISUGuiForm : Form
    {
        protected void InitializeISUGui()
        {
            new Themes.Manager().Decorate(this, true);
        }
    }
}
