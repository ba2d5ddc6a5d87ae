/*
 * Carries what a view model wants shown in a message box (icon, text, title and buttons), and
 * turns it into a MessageBox.Show call. View models raise it through ViewModelBase.ShowDialog, and
 * the Show extension maps the enums onto Windows Forms values and blocks until the box is closed.
 */
using System;
using System.Windows.Forms;

namespace Dradario.Bribera.PaypointIntegration.ViewModels
{
    internal class ShowDialogEventArgs : EventArgs
    {
        public enum Buttons
        {
            Ok
        }

        public enum IconTypes
        {
            None,
            Info,
            Question,
            Warning,
            Error
        }

        public IconTypes IconType { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public Buttons DisplayButtons { get; private set; }

        public ShowDialogEventArgs(IconTypes iconType, string message, string title, Buttons buttons)
        {
            IconType = iconType;
            Message = message;
            Title = title;
            DisplayButtons = buttons;
        }
    }

    internal static class ShowDialogEventArgsExtensions
    {
        /// <summary>
        /// Info maps to Asterisk, Warning to Exclamation, Error to Hand and Question to Question;
        /// None and any other value give no icon.
        /// </summary>
        private static MessageBoxIcon GetIcon(ShowDialogEventArgs.IconTypes icon)
        {
            switch (icon)
            {
                case ShowDialogEventArgs.IconTypes.Info:
                    return MessageBoxIcon.Asterisk;
                case ShowDialogEventArgs.IconTypes.Question:
                    return MessageBoxIcon.Question;
                case ShowDialogEventArgs.IconTypes.Warning:
                    return MessageBoxIcon.Exclamation;
                case ShowDialogEventArgs.IconTypes.Error:
                    return MessageBoxIcon.Hand;
                default:
                    return MessageBoxIcon.None;
            }
        }

        /// <summary>
        /// Buttons has only Ok, so the argument is ignored and OK is always returned.
        /// </summary>
        private static MessageBoxButtons GetButtons(ShowDialogEventArgs.Buttons buttons)
        {
            return MessageBoxButtons.OK;
        }

        public static DialogResult Show(this ShowDialogEventArgs @this)
        {
            return MessageBox.Show(@this.Message, @this.Title, GetButtons(@this.DisplayButtons), GetIcon(@this.IconType));
        }
    }
}
