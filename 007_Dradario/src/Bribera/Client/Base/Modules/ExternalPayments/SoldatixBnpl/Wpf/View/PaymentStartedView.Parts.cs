// Stands in for the part WPF generates from PaymentStartedView.xaml (XAML pages are not compiled in this
// build; WPF does not run under Mono): the named elements the code-behind binds, and
// InitializeComponent, which builds them in a plain stack.
using System.Windows.Controls;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    public partial class PaymentStartedView
    {
        internal TextBlock LblTitle;
        internal TextBlock LblMessage;
        internal Button BtnClose;

        private void InitializeComponent()
        {
            var panel = new StackPanel();
            LblTitle = new TextBlock();
            panel.Children.Add(LblTitle);
            LblMessage = new TextBlock();
            panel.Children.Add(LblMessage);
            BtnClose = new Button();
            panel.Children.Add(BtnClose);
            Content = panel;
        }
    }
}
