// Compile-level stand-in for ReactiveUI.Wpf (not served on NuGet here): a WPF UserControl that is
// ReactiveUI's view for one view model, so ReactiveUI's binding and activation extensions apply.
// WPF does not run under Mono; this exists so part 007's WPF views compile.
using System.Windows;
using System.Windows.Controls;

namespace ReactiveUI
{
    public class ReactiveUserControl<TViewModel> : UserControl, IViewFor<TViewModel>
        where TViewModel : class
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel), typeof(TViewModel), typeof(ReactiveUserControl<TViewModel>), new PropertyMetadata(null));

        public TViewModel BindingRoot => ViewModel;

        public TViewModel ViewModel
        {
            get => (TViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }
    }
}

namespace ReactiveUI.Wpf
{
    /// <summary>The platform namespace the views import; nothing in it is called.</summary>
    public static class Registrations
    {
    }
}
