/*
 * OK handler for the process state machine dialog. It compares the stereotypes the dialog started
 * with against those now selected and, if any were removed, asks the user to confirm before
 * closing. The confirmation outcome is stored on the model as whether element states tied to the
 * removed stereotypes should be deleted. A separate handler makes clicking an event's button
 * select that event in the model.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using ProcessStateMachineViewModels;
    using RiaFramework.RiaViewModel;
    using UserInterfaceComponent.UiCore.Resources.Controls;
    using UserInterfaceComponent.UiLocalization;

    /// <summary>
    /// Interaction logic for ProcessStateMachineDialog.xaml
    /// </summary>
    public partial class ProcessStateMachineDialog
    {
        public ProcessStateMachineDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            var model = (ProcessStateMachineDialogModel)DataContext;

            var removedStates = string.Empty;
            // Builds a comma-separated list, e.g. "A, B", of the original stereotypes whose
            // EntityId no longer matches any current one by EqualsIgnoreVersion.
            foreach (var st in model.OriginalContextStereoTypes)
            {
                if (!model.ContextStereoTypes.Any(s => s.EntityId.EqualsIgnoreVersion(st.EntityId)))
                {
                    if(!string.IsNullOrEmpty(removedStates))
                    {
                        removedStates += ", "; // separator
                    }
                    removedStates += st.Name;
                }
            }

            if (!string.IsNullOrEmpty(removedStates))
            {
                var result = ViewModelService.ViewService.ConfirmOrCancel(string.Format(LocalizationManager.Instance.LocalizeString("StateMachineDialog_RemoveStates_Message"), removedStates), LocalizationManager.Instance.LocalizeString("StateMachineDialog_RemoveStates_Header"));
                // Cancel keeps the dialog open. Otherwise the dialog closes, and the model flag is
                // true only for the None result.
                if(result != RiaFramework.RiaViewModel.DialogResult.Cancel)
                {
                    model.DeleteElementStatesForRemovedStereoTypes = result == RiaFramework.RiaViewModel.DialogResult.None;
                    DialogResult = true;
                }
            }
            else
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// As a preview event, this runs before the button's own mouse-up handling.
        /// </summary>
        private void TransparentButtonPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var transparentButton = sender as TransparentButton;
            if (transparentButton == null)
            {
                return;
            }

            var model = this.DataContext as ProcessStateMachineDialogModel;
            var stateMachineEvent = transparentButton.DataContext as ProcessEventViewModel;
            if (model != null && stateMachineEvent != null)
            {
                model.SelectedEvent = stateMachineEvent;
            }
        }
    }
}
