/*
 * Collects a phone number for an SMS send in the BNPL flow. On each activation the text box is
 * bound both ways to the view model's PhoneNumber and the send and cancel buttons to its commands.
 * The labels and captions are bound to its text properties, and an error label is shown or
 * collapsed from SendingSmsFailed. All bindings are disposed on deactivation.
 */
using System.Windows;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;
using System.Reactive.Disposables;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View;

/// <summary>
/// Captive-safe button press actions reside in the BnplPaymentViewModel.
/// </summary>
public partial class SmsInputView : ReactiveUserControl<BnplPaymentViewModel>
{
    public SmsInputView(BnplPaymentViewModel viewModel)
    {
        InitializeComponent();
        
        this.ViewModel = viewModel;

        this.WhenActivated(disposable =>
        {
            // SendingSmsFailed goes through ConvertSmsFailedToVisibility, so the error label
            // appears only while the flag is true.
            this.OneWayBind(ViewModel, vm => vm.SendingSmsFailed, 
                v => v.LblSendingError.Visibility, ConvertSmsFailedToVisibility)
                .DisposeWith(disposable);
            
            // Two-way binding: typing updates PhoneNumber, and changes the view model makes to it
            // show up in the text box.
            this.Bind(
                    ViewModel,
                    vm => vm.PhoneNumber,
                    v => v.TxtPhoneNumber.Text)
                .DisposeWith(disposable);
            
            this.BindCommand(ViewModel,
                vm => vm.SendSmsCommand,
                v => v.BtnSendSms).DisposeWith(disposable);
            this.BindCommand(ViewModel,
                vm => vm.CancelCommand,
                v => v.BtnCancel).DisposeWith(disposable);

            this.OneWayBind(ViewModel, r => r.SendSmsButtonText,
                v => v.BtnSendSms.Content).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.CancelButtonText, 
                v => v.BtnCancel.Content).DisposeWith(disposable);
            this.OneWayBind(ViewModel, r => r.SmsInputViewTitle,
                v => v.LblEnterPhoneTitle.Content).DisposeWith(disposable);
            this.OneWayBind(ViewModel, r => r.PhoneNumberText,
                v => v.LblPhoneNumber.Content).DisposeWith(disposable);
            this.OneWayBind(ViewModel, r => r.SendingSmsErrorText,
                v => v.LblSendingError.Content).DisposeWith(disposable);
        });
    }
    
    /// <summary>
    /// Maps false to Collapsed rather than Hidden, so the label also gives up its layout space;
    /// true maps to Visible.
    /// </summary>
    private Visibility ConvertSmsFailedToVisibility(bool failed)
    {
        if (!failed)
        {
            return Visibility.Collapsed;
        }
        return Visibility.Visible;
    }
}
