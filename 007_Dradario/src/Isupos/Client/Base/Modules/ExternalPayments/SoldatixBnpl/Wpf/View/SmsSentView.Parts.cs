// Stands in for the part WPF generates from SmsSentView.xaml (XAML pages are not compiled in this
// build; WPF does not run under Mono): the named elements the code-behind binds, and
// InitializeComponent, which builds them in a plain stack.
using System.Windows.Controls;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    public partial class SmsSentView : ReactiveUserControl<BnplPaymentViewModel>
    {
        internal Label LblSmsSentTitle;
        internal TextBlock LblSmsSentMessage;
        internal Button BtnClose;

        private void InitializeComponent()
        {
            var panel = new StackPanel();
            LblSmsSentTitle = new Label();
            panel.Children.Add(LblSmsSentTitle);
            LblSmsSentMessage = new TextBlock();
            panel.Children.Add(LblSmsSentMessage);
            BtnClose = new Button();
            panel.Children.Add(BtnClose);
            Content = panel;
        }
    }
}
