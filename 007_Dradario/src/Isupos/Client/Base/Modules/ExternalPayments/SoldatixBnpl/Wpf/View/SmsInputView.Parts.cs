// Stands in for the part WPF generates from SmsInputView.xaml (XAML pages are not compiled in this
// build; WPF does not run under Mono): the named elements the code-behind binds, and
// InitializeComponent, which builds them in a plain stack.
using System.Windows.Controls;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    public partial class SmsInputView
    {
        internal Label LblEnterPhoneTitle;
        internal Label LblPhoneNumber;
        internal TextBox TxtPhoneNumber;
        internal Label LblSendingError;
        internal Button BtnSendSms;
        internal Button BtnCancel;

        private void InitializeComponent()
        {
            var panel = new StackPanel();
            LblEnterPhoneTitle = new Label();
            panel.Children.Add(LblEnterPhoneTitle);
            LblPhoneNumber = new Label();
            panel.Children.Add(LblPhoneNumber);
            TxtPhoneNumber = new TextBox();
            panel.Children.Add(TxtPhoneNumber);
            LblSendingError = new Label();
            panel.Children.Add(LblSendingError);
            BtnSendSms = new Button();
            panel.Children.Add(BtnSendSms);
            BtnCancel = new Button();
            panel.Children.Add(BtnCancel);
            Content = panel;
        }
    }
}
