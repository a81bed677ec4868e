/*
 * Publishes a revision point from its history entry. It calls the PublishRevision operation of the
 * project revision model service through the ExecuteCmd base and then refreshes only the entry's
 * own view model. The Execute and GetExecuteAsync overrides just defer to the base.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(400)]
    public class ProjectHistoryEntryViewPublishRevisionCommand : ExecuteCmd<ProjectHistoryEntryViewModel>
    {
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices.ProjectRevisionService";

        protected override string OperationId => "PublishRevision";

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

            // A null publish state counts as unpublished and enables the command, while true
            // disables it. Unpublish uses the opposite rule, so exactly one of the two commands is
            // enabled for any entry with a view.
            if (contextViewModel.ElementHistoryEntryView.IsRevisionPointPublished.HasValue)
            {
                return !contextViewModel.ElementHistoryEntryView.IsRevisionPointPublished.Value;
            }

            return true;
        }
    }
}
