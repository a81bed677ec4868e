/*
 * Code-behind for the pattern dialog window that passes view events on to its PatternDialogModel.
 * While either the Save or the Save-and-new command reports IsWorking, key presses inside the dock
 * panel are swallowed and closing the window is cancelled. Expand and collapse events of expanders
 * go to the parent dialog model's UpdateExpandedCollapsedState. Clicks on the command icon and on
 * two check box labels change the model only when it is neither read-only nor a revision view.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for PatternDialog.xaml.
    /// </summary>
    public partial class PatternDialog : Window
    {
        public PatternDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // No key is blocked until both buttons and their commands exist. Once they do, each
            // command must be a ViewCommand, because the cast below throws otherwise.
            if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null || this.SaveButton == null || this.SaveButton.Command == null)
            {
                return;
            }

            if (((RiaFramework.RiaXamlView.ViewCommand)this.SaveAndNewButton.Command).IsWorking || ((RiaFramework.RiaXamlView.ViewCommand)this.SaveButton.Command).IsWorking)
            {
                // Marking the preview event handled stops the key from reaching any control inside
                // the panel while a save runs.
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null || this.SaveButton == null || this.SaveButton.Command == null)
            {
                return;
            }

            if (((RiaFramework.RiaXamlView.ViewCommand)this.SaveAndNewButton.Command).IsWorking || ((RiaFramework.RiaXamlView.ViewCommand)this.SaveButton.Command).IsWorking)
            {
                // Cancelling keeps the window open until both commands have finished. The same
                // null guard means closing is never blocked before the buttons are wired.
                e.Cancel = true;
            }
        }

        private void PatternElementConfigurationExpanded(object sender, RoutedEventArgs e)
        {
            HandlePatternElementConfigurationExpandedCollapsedEvent(sender, false);
        }

        private void PatternElementConfigurationCollapsed(object sender, RoutedEventArgs e)
        {
            HandlePatternElementConfigurationExpandedCollapsedEvent(sender, true);
        }

        /// <summary>
        /// isCollapsed is false from the Expanded handler and true from the Collapsed one. An
        /// expander is ignored if its DataContext is not a PatternElementConfigurationViewModel or
        /// if GetParentViewModel finds no PatternDialogModel.
        /// </summary>
        private void HandlePatternElementConfigurationExpandedCollapsedEvent(object sender, bool isCollapsed)
        {
            var patternElementConfiguration = (sender as Expander)?.DataContext as PatternElementConfigurationViewModel;
            var patternDialog               = (patternElementConfiguration as ViewModel)?.GetParentViewModel<PatternDialogModel>();
            if (patternDialog == null)
            {
                return;
            }

            patternDialog.UpdateExpandedCollapsedState(patternElementConfiguration, isCollapsed);
        }

        private void PatternEntityWithPlaceholdersExpanded(object sender, RoutedEventArgs e)
        {
            PatternEntityWithPlaceholdersExpandedCollapsedEvent(sender, false);
        }

        private void PatternEntityWithPlaceholdersCollapsed(object sender, RoutedEventArgs e)
        {
            PatternEntityWithPlaceholdersExpandedCollapsedEvent(sender, true);
        }

        /// <summary>
        /// Follows the same steps for entity placeholder expanders, passing the
        /// PatternDialogEntityPlaceholderViewModel to the same update method.
        /// </summary>
        private void PatternEntityWithPlaceholdersExpandedCollapsedEvent(object sender, bool isCollapsed)
        {
            var patternDialogEntityPlaceholder = (sender as Expander)?.DataContext as PatternDialogEntityPlaceholderViewModel;
            var patternDialog                  = (patternDialogEntityPlaceholder as ViewModel)?.GetParentViewModel<PatternDialogModel>();
            if (patternDialog == null)
            {
                return;
            }

            patternDialog.UpdateExpandedCollapsedState(patternDialogEntityPlaceholder, isCollapsed);
        }

        private void ApplyCommandIconClick(object sender, RoutedEventArgs e)
        {
            // Checks the window's own DataContext, whereas label clicks check the check box's
            // DataContext.
            if (!TryGetEditableDataContext(this, out var patternDialog))
            {
                return;
            }

            // The icon is replaced only when TryGetIcon returns true; a false result keeps the
            // current ApplyCommandIcon.
            if (ImageExtension.TryGetIcon(out byte[] iconBytes))
            {
                patternDialog.ApplyCommandIcon = iconBytes;
            }
        }

        private void ApplyPatternWithoutDialogLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The label toggles its check box only while the model allows applying the pattern
            // without the dialog.
            bool CanChangeApplyPatternWithoutDialog(PatternDialogModel dialogModel)
            {
                return dialogModel.CanApplyPatternWithoutDialog;
            }

            InternalHandleCheckBoxLabelMouseLeftButtonDown(sender, CanChangeApplyPatternWithoutDialog);
        }

        private void ApplyCommandIsTopLevelCommandCheckBoxLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            InternalHandleCheckBoxLabelMouseLeftButtonDown(sender, null);
        }

        /// <summary>
        /// Lets a click on a Label toggle the CheckBox set as its Target. It checks, in order, that
        /// the box is enabled, that the box's DataContext is an editable dialog model, and that the
        /// optional extra check passes. If any step fails, the box is left unchanged.
        /// </summary>
        private void InternalHandleCheckBoxLabelMouseLeftButtonDown(object sender, Func<PatternDialogModel, bool> additionalCheck)
        {
            if (!TryGetEnabledCheckBoxFromLabel(sender, out var checkBox))
            {
                return;
            }

            if (!TryGetEditableDataContext(checkBox, out var patternDialog))
            {
                return;
            }

            if (additionalCheck != null && !additionalCheck.Invoke(patternDialog))
            {
                return;
            }

            // Negating a bool? keeps null as null, so a check box in the indeterminate state stays
            // there, while true and false swap.
            checkBox.IsChecked = !checkBox.IsChecked;
        }

        private bool TryGetEnabledCheckBoxFromLabel(object sender, out CheckBox checkBox)
        {
            checkBox = null;
            if (!(sender is Label label))
            {
                return false;
            }

            if (!(label.Target is CheckBox labelCheckBox))
            {
                return false;
            }

            if (!labelCheckBox.IsEnabled)
            {
                return false;
            }

            checkBox = labelCheckBox;

            return true;
        }

        /// <summary>
        /// Editable means the DataContext is a PatternDialogModel that is neither IsReadOnly nor
        /// IsRevisionViewModel. On false, the out value is null.
        /// </summary>
        private bool TryGetEditableDataContext(FrameworkElement frameworkElement, out PatternDialogModel patternDialog)
        {
            patternDialog = null;

            if (!(frameworkElement.DataContext is PatternDialogModel patternDialogContext))
            {
                return false;
            }

            if (patternDialogContext.IsReadOnly || patternDialogContext.IsRevisionViewModel)
            {
                return false;
            }

            patternDialog = patternDialogContext;
            return true;
        }
    }
}
