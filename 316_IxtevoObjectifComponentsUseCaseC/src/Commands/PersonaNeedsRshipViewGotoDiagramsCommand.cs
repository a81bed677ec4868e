using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Provides a command to goto diagrams.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(700)]
    public class PersonaNeedsRshipViewGotoDiagramsCommand :
        ViewModelCommand<PersonaNeedsRshipViewModel>
    {
        /// <summary>
        /// Executes the specified context.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context UI.</param>
        public override void Execute(PersonaNeedsRshipViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
            ShowView(viewModelToProceed);
        }

        /// <summary>
        /// Querys the view model to proceed.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns></returns>
        public SelectDiagramsDialogModel QueryViewModelToProceed(PersonaNeedsRshipViewModel contextViewModel)
        {
            // Looks up the diagrams for the linked requirement, not for the relationship view
            // model.
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.RequirementId);
        }

        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            // No dialog is shown when the query returned nothing.
            if (viewModelToShow == null)
            {
                return;
            }

            // The dialog's view model is removed from the factory once the dialog closes, whatever
            // its result.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null,
                null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
        }
    }
}
