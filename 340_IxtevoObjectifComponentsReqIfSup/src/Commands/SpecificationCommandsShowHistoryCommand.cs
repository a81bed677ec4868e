using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Command which opens a specification history dialog.
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecificationRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class SpecificationCommandsShowHistoryCommand : GenericProceedToNextViewCmd<SpecificationHistoryDialogModel>
    {
        /// <summary>
        /// Executes this command for the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model for this command</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Queries the view model to proceed.
        /// </summary>
        /// <param name="contextViewModel">The view model to query another view model.</param>
        /// <returns>The view model to proceed.</returns>
        public override SpecificationHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The base query builds the history dialog model for the context element.
            var hisoryDialogModel = base.QueryViewModelToProceed(contextViewModel);

            // Only a revision context gets highlighting; for a plain specification the dialog is
            // returned unchanged.
            if (hisoryDialogModel == null || !(DevianceContextEntityId is RevisionEntityId revisionEntityId))
            {
                return hisoryDialogModel;
            }
            
            // Marks the newest history entry that lies before the selected revision, so the user
            // sees where that revision sits in the history.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(hisoryDialogModel.HistoryEntryView.Select(he => he.ElementHistoryEntryView), revisionEntityId);

            return hisoryDialogModel;
        }

        /// <summary>
        /// Shows the specified view model.
        /// </summary>
        /// <param name="viewModelToShow">The view model to show.</param>
        protected override void ShowView(SpecificationHistoryDialogModel viewModelToShow)
        {
            // A null model means there is nothing to show, so no dialog is opened.
            if (viewModelToShow == null)
            {
                return;
            }

            // The factory instance is dropped on close so reopening the history queries a fresh
            // model.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (result) => { ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow); });
        }

        /// <summary>
        /// Determines whether the command can be executed at all.
        /// </summary>
        /// <returns>
        /// True if the user has the right to create revisions.
        /// </returns>
        /// <param name="contextViewModel">
        /// The model used to determine whether execution is possible.
        /// </param>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Opening history requires both the base checks and the session's revision permission.
            return base.CanExecute(contextViewModel)
                   && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
