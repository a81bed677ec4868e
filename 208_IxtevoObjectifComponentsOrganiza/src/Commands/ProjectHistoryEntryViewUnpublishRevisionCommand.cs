/*
 * Unpublishes a revision point from its history entry. It calls the UnpublishRevision operation of
 * the project revision model service through the ExecuteCmd base and then refreshes only that
 * entry's view model. The Execute and GetExecuteAsync overrides only defer to the base.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(500)]
    public class ProjectHistoryEntryViewUnpublishRevisionCommand : ExecuteCmd<ProjectHistoryEntryViewModel>
    {
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices.ProjectRevisionService";

        protected override string OperationId => "UnpublishRevision";

        /// <summary>
        /// Only the clicked entry is refreshed, so its published state can update after the call.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ProjectHistoryEntryViewModel contextViewModel) =>
            new List<ViewModel>()
            {
                contextViewModel
            };

        protected override bool GetExecuteAsync(ProjectHistoryEntryViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ProjectHistoryEntryViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The command is disabled when there is no entry or no history entry view behind it.
        /// </summary>
        public override bool CanExecute(ProjectHistoryEntryViewModel contextViewModel)
        {
            if (contextViewModel == null || contextViewModel.ElementHistoryEntryView == null)
            {
                return false;
            }

            // The command is enabled only when the publish state is known and true. A null state
            // gives false here but true for the publish command, so the two commands never both
            // apply.
            if (contextViewModel.ElementHistoryEntryView.IsRevisionPointPublished.HasValue)
            {
                return contextViewModel.ElementHistoryEntryView.IsRevisionPointPublished.Value;
            }

            return false;
        }
    }
}
