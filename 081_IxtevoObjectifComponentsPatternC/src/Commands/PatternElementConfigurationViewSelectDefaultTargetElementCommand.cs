/*
 * Lets the user pick the default target element of a pattern element configuration through a
 * dialog. Execute asks SelectElementService for a dialog model and shows it; on confirmation, the
 * selected element goes to DefaultTargetElementChanged, and a cancel changes nothing. The dialog
 * model is removed from the view model factory in a finally block, whatever the dialog result and
 * even if showing it throws.
 */
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(1900)]
    [CommandRequiredAccessRight()]
    public class PatternElementConfigurationViewSelectDefaultTargetElementCommand : ViewModelCommand<PatternElementConfigurationViewModel>
    {
        public override void Execute(PatternElementConfigurationViewModel contextViewModel, object contextView)
        {
            ViewModel dialogModel = QueryDialog(contextViewModel);
            // Without a dialog model there is nothing to show or remove, so the command ends here.
            if (dialogModel is null)
                return;

            try
            {
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                    ProcessSelection(contextViewModel, dialogModel);
                else
                    OnCancelDialog(contextViewModel, dialogModel);
            }
            finally
            {
                OnDisposeDialog(dialogModel);
            }
        }

        private ViewModel QueryDialog(PatternElementConfigurationViewModel contextViewModel)
        {
            SelectElementService selectElementService = new(contextViewModel);
            return selectElementService.QueryDialog();
        }

        private IEnumerable<ViewModel> ProcessSelection(PatternElementConfigurationViewModel contextViewModel,
                                                        ViewModel dialogModel)
        {
            ViewModel selectedElement = SelectElementService.GetSelectedElement(dialogModel);
            contextViewModel.DefaultTargetElementChanged(selectedElement);

            // Execute ignores this value; it is always null.
            return null;
        }

        private void OnCancelDialog(PatternElementConfigurationViewModel contextViewModel, ViewModel dialogModel) { }
        private void OnDisposeDialog(ViewModel dialogModel) => ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
    }
}
