/*
 * Base for the view models. It keeps the Form passed to Load as View and raises PropertyChanged,
 * Close and ShowDialog through View.RunOnUiThread, so those handlers run on the form's UI thread,
 * possibly after the raising call returns. FormShown and FormHidden are raised synchronously from
 * Load and FormClosed. Load must run before any marshalled event with subscribers is raised,
 * because View is what marshals it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dradario.Bribera.PaypointIntegration.Forms;
using log4net;

namespace Dradario.Bribera.PaypointIntegration.ViewModels
{
    internal class ViewModelBase : INotifyPropertyChanged
    {
        public event EventHandler Close;
        public event EventHandler FormShown;
        public event EventHandler FormHidden;
        protected readonly ILog _log;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<ShowDialogEventArgs> ShowDialog;

        protected Form View;

        /// <summary>
        /// Each raiser copies the delegate to a local first, so an unsubscription between the null
        /// check and the call cannot leave it null.
        /// </summary>
        protected virtual void OnClose()
        {
            var h = Close;
            if (h != null)
                View.RunOnUiThread(() => h(this, EventArgs.Empty));
        }

        protected virtual void OnShowDialog(ShowDialogEventArgs e)
        {
            var h = ShowDialog;
            if (h != null)
                View.RunOnUiThread(() => h(this, e));
        }

        protected virtual void OnFormShown()
        {
            var h = FormShown;
            if (h != null)
                h(this, EventArgs.Empty);
        }

        protected virtual void OnFormHidden()
        {
            var h = FormHidden;
            if (h != null)
                h(this, EventArgs.Empty);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var h = PropertyChanged;
            if (h != null)
                View.RunOnUiThread(() => h(this, new PropertyChangedEventArgs(propertyName)));
        }

        protected ViewModelBase(ILog log)
        {
            _log = log;
        }

        public virtual void Load(Form view)
        {
            View = view;
            OnFormShown();
        }

        public virtual void FormClosed()
        {
            OnFormHidden();
        }
    }
}
