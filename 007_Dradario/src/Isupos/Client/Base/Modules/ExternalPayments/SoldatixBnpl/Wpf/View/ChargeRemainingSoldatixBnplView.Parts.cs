// Stands in for the part WPF generates from ChargeRemainingSoldatixBnplView.xaml (XAML pages are not compiled in this
// build; WPF does not run under Mono): the named elements the code-behind binds, and
// InitializeComponent, which builds them in a plain stack.
using System.Windows.Controls;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    public partial class ChargeRemainingSoldatixBnplView : ReactiveUserControl<BnplPaymentViewModel>
    {
        internal Label QrCodeViewTitleLabel;
        internal Image QrCodeImage;
        internal TextBlock MessageTextBlock;
        internal Button SendButton;
        internal Button CancelButton;

        private void InitializeComponent()
        {
            var panel = new StackPanel();
            QrCodeViewTitleLabel = new Label();
            panel.Children.Add(QrCodeViewTitleLabel);
            QrCodeImage = new Image();
            panel.Children.Add(QrCodeImage);
            MessageTextBlock = new TextBlock();
            panel.Children.Add(MessageTextBlock);
            SendButton = new Button();
            panel.Children.Add(SendButton);
            CancelButton = new Button();
            panel.Children.Add(CancelButton);
            Content = panel;
        }
    }
}
