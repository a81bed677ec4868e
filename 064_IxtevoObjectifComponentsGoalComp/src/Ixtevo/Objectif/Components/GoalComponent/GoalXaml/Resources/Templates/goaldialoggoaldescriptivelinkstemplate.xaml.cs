/*
 * Handles a mouse-up on a descriptive link button inside a list template. It makes the clicked
 * link the selected URL on the enclosing links view model, found by walking up from the button.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Resources.Templates
{
    public partial class GoalDialogGoalDescriptiveLinksTemplate
    {
        private void SelectDescriptiveLinkPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only TransparentButton senders are handled; any other sender returns without
                // changing the selection.
                if (!(sender is TransparentButton button)) return;

                // outer view model holding parent of current list item
                var statementImmediateVm = UiHelper.TryFindParentDataContext<GoalDialogGoalDescriptiveLinksViewModel>(button);

                if (statementImmediateVm != null)
                {
                    // The button's own data context is the list item; if it is not a
                    // GoalDescriptiveLinkViewModel, the current selection is kept.
                    if (button.DataContext is GoalDescriptiveLinkViewModel d)
                    {
                        statementImmediateVm.SelectedDescriptiveUrl = d;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception goes to the shared error provider instead of escaping the event
                // handler.
                ErrorProvider.Instance.AddError(ex);
            }
        }
    }
}
