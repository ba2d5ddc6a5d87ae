// Stands in for the part WPF generates from SmsSoldatixBnplView.xaml (XAML pages are not compiled in this
// build; WPF does not run under Mono): the named elements the code-behind binds, and
// InitializeComponent, which builds them in a plain stack.
using System.Windows.Controls;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    public partial class SmsSoldatixBnplView : ReactiveUserControl<BnplPaymentViewModel>
    {
        internal Label SmsInputViewTitleLabel;
        internal Label PhoneNumberLabel;
        internal Label SendingSmsErrorLabel;
        internal Button SendSmsButton;
        internal Button CancelButton;

        private void InitializeComponent()
        {
            var panel = new StackPanel();
            SmsInputViewTitleLabel = new Label();
            panel.Children.Add(SmsInputViewTitleLabel);
            PhoneNumberLabel = new Label();
            panel.Children.Add(PhoneNumberLabel);
            SendingSmsErrorLabel = new Label();
            panel.Children.Add(SendingSmsErrorLabel);
            SendSmsButton = new Button();
            panel.Children.Add(SendSmsButton);
            CancelButton = new Button();
            panel.Children.Add(CancelButton);
            Content = panel;
        }
    }
}
