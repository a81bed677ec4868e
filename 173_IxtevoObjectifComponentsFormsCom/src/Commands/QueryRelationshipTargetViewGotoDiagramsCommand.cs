/*
 * Lets the user pick a diagram showing a query relationship's target entity and records the last
 * diagram opened on the owning form dialog. Execute asks OpenDiagramsService for a select-diagrams
 * dialog model and, if one is returned, shows it with a callback. A null model ends the command
 * with nothing shown. After an OK, the callback stores LastOpenedDiagram on the top-most
 * FormDialogModel, and whatever the result it removes the dialog model from the view model
 * factory. IsVisible adds the condition that the target entity belongs to the current session
 * context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandPosition(1900)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class QueryRelationshipTargetViewGotoDiagramsCommand : ViewModelCommand<QueryRelationshipTargetViewModel>
    {
        public override void Execute(QueryRelationshipTargetViewModel contextViewModel, object contextView)
        {
            var viewModelToShow = QueryViewModelToProceed(contextViewModel);

            ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(QueryRelationshipTargetViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.TargetEntityId);
        }

        private void ShowView(
            QueryRelationshipTargetViewModel contextViewModel,
            SelectDiagramsDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
            {
                return;
            }

            // The dialog's result is handled in the callback rather than here, so the follow-up
            // work runs once the dialog closes.
            ViewService.ShowDialog(
                viewModelToShow,
                null,
                null,
                result => OnDialogClosed(contextViewModel, viewModelToShow, result));
        }

        private void OnDialogClosed(
            QueryRelationshipTargetViewModel contextViewModel,
            SelectDiagramsDialogModel viewModelToShow,
            DialogResult dialogResult)
        {
            if ((dialogResult == DialogResult.OK) && (viewModelToShow.LastOpenedDiagram != null))
            {
                ((FormDialogModel)contextViewModel.TopMostViewModel).LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
            }

            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
        }

        public override bool IsVisible(QueryRelationshipTargetViewModel contextViewModel)
        {
            return base.IsVisible(contextViewModel) &&
                   CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextViewModel.TargetEntityId);
        }
    }
}
