// Stands in for the part WPF generates from QrCodeShownView.xaml (XAML pages are not compiled in this
// build; WPF does not run under Mono): the named elements the code-behind binds, and
// InitializeComponent, which builds them in a plain stack.
using System.Windows.Controls;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    public partial class QrCodeShownView
    {
        internal Label LblTest;
        internal Image ImgBarCode;
        internal Button BtnSendSms;
        internal Button BtnCancel;

        private void InitializeComponent()
        {
            var panel = new StackPanel();
            LblTest = new Label();
            panel.Children.Add(LblTest);
            ImgBarCode = new Image();
            panel.Children.Add(ImgBarCode);
            BtnSendSms = new Button();
            panel.Children.Add(BtnSendSms);
            BtnCancel = new Button();
            panel.Children.Add(BtnCancel);
            Content = panel;
        }
    }
}
