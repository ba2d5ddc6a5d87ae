// Stands in for the part WPF generates from MinimizedCustomerEcommerceView.xaml (XAML pages are not compiled in this
// build; WPF does not run under Mono): the named elements the code-behind binds, and
// InitializeComponent, which builds them in a plain stack.
using System.Windows.Controls;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    public partial class MinimizedCustomerEcommerceView : ReactiveUserControl<BnplPaymentViewModel>
    {
        internal TextBlock PaymentStartedViewTextLbl;
        internal TextBlock PaymentStartedMessageTextBlock;
        internal Button CloseAndFinishLaterButton;

        private void InitializeComponent()
        {
            var panel = new StackPanel();
            PaymentStartedViewTextLbl = new TextBlock();
            panel.Children.Add(PaymentStartedViewTextLbl);
            PaymentStartedMessageTextBlock = new TextBlock();
            panel.Children.Add(PaymentStartedMessageTextBlock);
            CloseAndFinishLaterButton = new Button();
            panel.Children.Add(CloseAndFinishLaterButton);
            Content = panel;
        }
    }
}
