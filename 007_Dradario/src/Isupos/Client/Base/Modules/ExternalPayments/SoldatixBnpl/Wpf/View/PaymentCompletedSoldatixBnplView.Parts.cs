// Stands in for the part WPF generates from PaymentCompletedSoldatixBnplView.xaml (XAML pages are not compiled in this
// build; WPF does not run under Mono): the named elements the code-behind binds, and
// InitializeComponent, which builds them in a plain stack.
using System.Windows.Controls;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    public partial class PaymentCompletedSoldatixBnplView : ReactiveUserControl<BnplPaymentViewModel>
    {
        internal Label HeaderTextLabel;
        internal TextBlock MessageTextBlock;
        internal Label AmountLeftToChargeLabel;
        internal TextBox AmountLeftToChargeTextBox;
        internal Button CancelButton;

        private void InitializeComponent()
        {
            var panel = new StackPanel();
            HeaderTextLabel = new Label();
            panel.Children.Add(HeaderTextLabel);
            MessageTextBlock = new TextBlock();
            panel.Children.Add(MessageTextBlock);
            AmountLeftToChargeLabel = new Label();
            panel.Children.Add(AmountLeftToChargeLabel);
            AmountLeftToChargeTextBox = new TextBox();
            panel.Children.Add(AmountLeftToChargeTextBox);
            CancelButton = new Button();
            panel.Children.Add(CancelButton);
            Content = panel;
        }
    }
}
