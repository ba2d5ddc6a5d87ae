// Stands in for the part WPF generates from QrCodeSoldatixBnplView.xaml (XAML pages are not compiled in this
// build; WPF does not run under Mono): the named elements the code-behind binds, and
// InitializeComponent, which builds them in a plain stack.
using System.Windows.Controls;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    public partial class QrCodeSoldatixBnplView : ReactiveUserControl<BnplPaymentViewModel>
    {
        internal Label QrCodeViewTitleLabel;
        internal Image QrCodeImage;
        internal Button SendSmsInsteadButton;
        internal Button CancelButton;

        private void InitializeComponent()
        {
            var panel = new StackPanel();
            QrCodeViewTitleLabel = new Label();
            panel.Children.Add(QrCodeViewTitleLabel);
            QrCodeImage = new Image();
            panel.Children.Add(QrCodeImage);
            SendSmsInsteadButton = new Button();
            panel.Children.Add(SendSmsInsteadButton);
            CancelButton = new Button();
            panel.Children.Add(CancelButton);
            Content = panel;
        }
    }
}
