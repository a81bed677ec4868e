/*
 * Guards the closing of the import-products dialog window. Once attached, the behavior listens to
 * the window's Closing event. When the dialog is dismissed without a true DialogResult and its
 * view model holds unsaved changes, it asks the user to confirm. Confirming removes the view model
 * from the ViewModelFactory and lets the window close, while declining cancels the close. A view
 * model with no changes is removed without asking.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Behaviors
{
    using System.ComponentModel;
    using System.Windows;

    using System.Windows.Interactivity;

    using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;

    internal class ImportFileProductsDialogWindowClosingBehavior : Behavior<Window>
    {
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", 
            typeof(bool),
            typeof(ImportFileProductsDialogWindowClosingBehavior),
            new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
            "IsEnabled",
            typeof(bool),
            typeof(ImportFileProductsDialogWindowClosingBehavior),
            new UIPropertyMetadata(true));

        public static readonly DependencyProperty SaveCommandProperty = DependencyProperty.Register(
            "SaveCommand",
            typeof(string),
            typeof(ImportFileProductsDialogWindowClosingBehavior),
            new UIPropertyMetadata(null));

        #region Properties
        public bool IsReadOnly
        {
            get { return (bool)this.GetValue(IsReadOnlyProperty); }
            set { this.SetValue(IsReadOnlyProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)this.GetValue(IsEnabledProperty); }
            set { this.SetValue(IsEnabledProperty, value); }
        }

        public string SaveCommand
        {
            get { return (string)this.GetValue(SaveCommandProperty); }
            set { this.SetValue(SaveCommandProperty, value); }
        }
        #endregion

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Closing += this.OnWindowClosing;
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.Closing -= this.OnWindowClosing;
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Nothing is done when another handler has already cancelled the close, or when the
            // behavior is read-only or disabled. In those cases the outcome is left as decided
            // elsewhere, and the view model is not removed here.
            if (e.Cancel || this.IsReadOnly || !this.IsEnabled)
            {
                return;
            }

            var window = (Window)sender;
            // A true DialogResult means the dialog was accepted, so no prompt is shown and the
            // view model stays registered. Null and false both fall through to the checks below.
            if (window.DialogResult.GetValueOrDefault())
            {
                return;
            }

            var importFileProductsDialogViewModel = window.DataContext as ImportFileProductsDialogViewModel;
            if (importFileProductsDialogViewModel == null)
            {
                return;
            }

            // With no unsaved changes the window may close without a prompt, but the view model is
            // still removed from the factory, the same as after a confirmed cancel.
            if (importFileProductsDialogViewModel.IsDirty == false)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(importFileProductsDialogViewModel, true);
                return;
            }

            // Message and caption come from localization keys that the view model itself supplies.
            var message = Localize(importFileProductsDialogViewModel.UploadCancelMessageLocalizationKey);
            var caption = Localize(importFileProductsDialogViewModel.UploadCancelCaptionLocalizationKey);
            var answer = ViewModelService.ViewService.Confirm(message, caption, window);
            if (answer)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(importFileProductsDialogViewModel, true);
            }

            // Cancel is set only after the answer is known. True lets the window close once the
            // view model has been removed. False keeps the window open with the view model and its
            // unsaved changes in place.
            e.Cancel = !answer;
        }

        private static string Localize(string localizationKey)
        {
            return LocalizationService.Localize(localizationKey);
        }
    }
}
