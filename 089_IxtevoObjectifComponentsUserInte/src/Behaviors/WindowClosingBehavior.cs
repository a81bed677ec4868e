using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    /// <summary>
    /// Behavior to mimic the closing behaviors of the windows
    ///     * Attached to the window
    ///     A question is posed to the user when closing if the viewmodel is dirty 
    /// </summary>
    public class WindowClosingBehavior : Behavior<Window>
    {
        #region DependencyProperties, Fields and Construction

        private static readonly string DefaultConfirmMessageQuestionLocalizationKey = "Dialog_ConfirmQuestion_ConfirmClose";
        private static readonly string DefaultConfirmMessageTitleLocalizationKey = "Dialog_ConfirmCaption_ConfirmClose";
        private static readonly string DefaultInvalidMessageQuestionLocalizationKey = "Dialog_ConfirmQuestion_ConfirmInValidClose";
        private static readonly string DefaultInvalidMessageTitleLocalizationKey = "Dialog_ConfirmCaption_ConfirmInValidClose";

        /// <summary>
        /// IsReadOnly - readonly dependency property window closing behavior
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(WindowClosingBehavior),
                                        new UIPropertyMetadata(false));

        /// <summary>
        /// Gets or sets the is read only.
        /// </summary>
        /// <value>
        /// The is read only.
        /// </value>
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }

        /// <summary>
        /// IsEnabled - readonly dependency property window closing behavior
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(WindowClosingBehavior),
                                        new UIPropertyMetadata(true));

        /// <summary>
        /// Gets or sets a value indicating whether this WindowClosingBehavior is enabled.
        /// </summary>
        /// <value>
        /// true if this instance is enabled, false otherwise.
        /// </value>
        public bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }

        /// <summary>
        /// SaveCommand - readonly dependency property window closing behavior
        /// </summary>
        public static readonly DependencyProperty SaveCommandProperty =
            DependencyProperty.Register("SaveCommand", typeof(string), typeof(WindowClosingBehavior),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the save command.
        /// </summary>
        /// <value>
        /// The save command.
        /// </value>
        public string SaveCommand { get { return (string)GetValue(SaveCommandProperty); } set { SetValue(SaveCommandProperty, value); } }


        /// <summary>
        /// CustomQuestionLocalizationKey - readonly dependency property window closing behavior
        /// </summary>
        public static readonly DependencyProperty CustomConfirmMessageQuestionLocalizationKeyProperty =
            DependencyProperty.Register("CustomConfirmMessageQuestionLocalizationKey", typeof(string), typeof(WindowClosingBehavior),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the custom question localization key shown when the the window being closed is valid.
        /// </summary>
        /// <value>
        /// The custom question localization key.
        /// </value>
        public string CustomConfirmMessageQuestionLocalizationKey { get { return (string)GetValue(CustomConfirmMessageQuestionLocalizationKeyProperty); } set { SetValue(CustomConfirmMessageQuestionLocalizationKeyProperty, value); } }

        /// <summary>
        /// CustomMessageTitleLocalizationKey - readonly dependency property window closing behavior
        /// </summary>
        public static readonly DependencyProperty CustomConfirmMessageTitleLocalizationKeyProperty =
            DependencyProperty.Register("CustomConfirmMessageTitleLocalizationKey", typeof(string), typeof(WindowClosingBehavior),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the custom title localization key shown when the the window being closed is valid.
        /// </summary>
        /// <value>
        /// The custom message title localization key.
        /// </value>
        public string CustomConfirmMessageTitleLocalizationKey { get { return (string)GetValue(CustomConfirmMessageTitleLocalizationKeyProperty); } set { SetValue(CustomConfirmMessageTitleLocalizationKeyProperty, value); } }


        /// <summary>
        /// CustomQuestionLocalizationKey - readonly dependency property window closing behavior
        /// </summary>
        public static readonly DependencyProperty CustomInvalidMessageQuestionLocalizationKeyProperty =
            DependencyProperty.Register("CustomInvalidMessageQuestionLocalizationKey", typeof(string), typeof(WindowClosingBehavior),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the custom question localization key shown when the the window being closed is invalid.
        /// </summary>
        /// <value>
        /// The custom question localization key.
        /// </value>
        public string CustomInvalidMessageQuestionLocalizationKey { get { return (string)GetValue(CustomInvalidMessageQuestionLocalizationKeyProperty); } set { SetValue(CustomInvalidMessageQuestionLocalizationKeyProperty, value); } }

        /// <summary>
        /// CustomMessageTitleLocalizationKey - readonly dependency property window closing behavior
        /// </summary>
        public static readonly DependencyProperty CustomInvalidMessageTitleLocalizationKeyProperty =
            DependencyProperty.Register("CustomInvalidMessageTitleLocalizationKey", typeof(string), typeof(WindowClosingBehavior),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the custom title localization key shown when the the window being closed is invalid.
        /// </summary>
        /// <value>
        /// The custom message title localization key.
        /// </value>
        public string CustomInvalidMessageTitleLocalizationKey { get { return (string)GetValue(CustomInvalidMessageTitleLocalizationKeyProperty); } set { SetValue(CustomInvalidMessageTitleLocalizationKeyProperty, value); } }

        /// <summary>
        /// Called after the behavior is attached
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Closing += OnWindowClosing;
        }

        /// <summary>
        /// Called when the behavior is being detached 
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Closing -= OnWindowClosing;
        }
        #endregion

        #region Events
        /// <summary>
        /// On the window closed we ask the user if the window is dirty
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Leave the close alone if another Closing handler has already cancelled it, or if the
            // behavior is read-only or disabled.
            if (e.Cancel || IsReadOnly || !IsEnabled)
            {
                return;
            }

            Window window = (Window)sender;

            // A window whose own code has set DialogResult to true is accepted as is, so the
            // question is not asked. The Yes path without a save command also takes this exit.
            if (window.DialogResult == true)
            {
                return;
            }

            // Only a ValidatingViewModel as DataContext is handled. Any other window closes
            // without a question.
            ValidatingViewModel dataModel = window.DataContext as ValidatingViewModel;

            if (dataModel == null)
            {
                return;
            }

            // the ViewModel could contain a 'SemanticElement' property that holds a nested ViewModel
            // that should be used for closing the VM - if such a property exist it overrules the 
            // ViewModel that is made available through [window].DataContext
            var semanticElementProperty = dataModel.GetType().GetProperty("SemanticElement");
            // When present, the property must hold a non-null ValidatingViewModel. The cast and
            // the IsDirty check below rely on that. From here on, the nested model is the one
            // checked, saved and removed.
            if (semanticElementProperty != null)
            {
                dataModel = (ValidatingViewModel)semanticElementProperty.GetValue(dataModel, null);
            }

            // A clean model closes without a question. It is still removed from the factory so the
            // instance is released.
            if (!dataModel.IsDirty)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dataModel, true);
                return;
            }

            // it is enough to use the result of 'IsValid' if the VM doesn't have 'SelfAndChildrenAreValid'
            PropertyInfo prop = dataModel.GetType().GetProperty("SelfAndChildrenAreValid", typeof(bool));
            // GetProperty with typeof(bool) matches only a bool property of that name. Without
            // one, the model counts as valid and IsValid alone decides.
            bool selfAndChildrenAreValid = (prop == null) || (bool)prop.GetValue(dataModel);

            // A valid model gets save, discard or stay. An invalid one cannot be saved, so it only
            // gets discard or stay.
            if (dataModel.IsValid && selfAndChildrenAreValid)
            {
                string question = Localize(CustomConfirmMessageQuestionLocalizationKey ?? DefaultConfirmMessageQuestionLocalizationKey);
                string title = Localize(CustomConfirmMessageTitleLocalizationKey ?? DefaultConfirmMessageTitleLocalizationKey);
                
                DialogResult dlgResult = ViewModelService.ViewService.ConfirmOrCancel(question, title);

                if (dlgResult == DialogResult.Yes)
                {
                    if (!string.IsNullOrEmpty(SaveCommand) && dataModel.Commands.ContainsKey(SaveCommand))
                    {
                        // The close is cancelled before the save runs. The window stays open
                        // unless the save command, which receives the window, closes it. For async
                        // commands BeginExecute returns at once, so the cancel must already be in
                        // place.
                        e.Cancel = true;
                        var command = dataModel.Commands[SaveCommand];
                        var asyncCommand = command as IAsyncViewModelCommand;

                        // Use appropriate execution based on command type
                        if (asyncCommand != null)
                        {
                            // For async commands, use BeginExecute with window info
                            asyncCommand.BeginExecute(dataModel, window);
                        }
                        else
                        {
                            // For non-async commands, wrap in try-catch and handle exceptions
                            try
                            {
                                // A failing synchronous save is reported to the error provider.
                                // Cancel is already true, so the window stays open with its
                                // changes.
                                command.Execute(dataModel, window);
                            }
                            catch (Exception ex)
                            {
                                RiaViewModelService.AddErrorToErrorProvider(ex);
                            }
                        }
                    }
                    else
                    {
                        // With no save command, or one missing from Commands, Yes just lets the
                        // close go on with DialogResult true. WPF accepts this only for a window
                        // shown with ShowDialog.
                        window.DialogResult = true;
                    }
                }
                else if (dlgResult == DialogResult.No)
                {
                    // Discard removes the model from the factory and lets the window close.
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dataModel, true);
                    e.Cancel = false;
                }
                else
                {
                    // Cancel, or any other result, keeps the window open.
                    e.Cancel = true;
                }
            }
            else
            {
                string question = Localize(CustomInvalidMessageQuestionLocalizationKey ?? DefaultInvalidMessageQuestionLocalizationKey);
                string title = Localize(CustomInvalidMessageTitleLocalizationKey ?? DefaultInvalidMessageTitleLocalizationKey);

                // True discards the changes and closes the window. False keeps it open.
                bool result = ViewModelService.ViewService.Confirm(question, title, window);

                if (result)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dataModel, true);
                }

                e.Cancel = !result;
            }
        }

        private static string Localize(string localizationKey)
        {
            return LocalizationService.Localize(localizationKey);
        }
        #endregion
    }
}
