// Stands in for the part WPF generates from QrCodeView.xaml (XAML pages are not compiled in this
// build; WPF does not run under Mono): the named elements the code-behind binds, and
// InitializeComponent, which builds them in a plain stack.
using System.Windows.Controls;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    public partial class QrCodeView
    {
        internal Label LblTitle;
        internal Image ImgBarCode;

        private void InitializeComponent()
        {
            var panel = new StackPanel();
            LblTitle = new Label();
            panel.Children.Add(LblTitle);
            ImgBarCode = new Image();
            panel.Children.Add(ImgBarCode);
            Content = panel;
        }
    }
}
