/*
 * Command, at position 100 and requiring read access, that copies the selected backlogs into the
 * context elements of the selected backlog view of the assignment view. Execute and CanExecute use
 * the same test: at least one selected backlog and a backlog view with IsSelected set, the first
 * such view being used. Each backlog not yet present becomes a new non-source, non-hierarchical
 * context item carrying the backlog's stereotype data and its source value stream's project data,
 * appended after the current non-source items and cached.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;
  using System.Linq;

    [CommandPositionAttribute(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class CreateValueStreamsDialogBacklogAssignmentViewAssignBacklogsToViewCommand
        : ViewModelCommand<CreateValueStreamsDialogBacklogAssignmentViewModel>
    {
        public override void Execute(CreateValueStreamsDialogBacklogAssignmentViewModel contextViewModel,
            object contextView)
        {
            var selectedBacklogs = contextViewModel.SelectedBacklogs;
            var selectedPackagingView =
                contextViewModel.BacklogViews.FirstOrDefault(bv => bv.IsSelected);

            if (!selectedBacklogs.Any() || selectedPackagingView == null)
            {
                return;
            }

            var selectedPackagingContextElements = selectedPackagingView.CustomizedViewTypeHoldingContextElements;

            foreach (var selectedBacklog in selectedBacklogs)
            {
                // Skips backlogs already present, compared by entity id with EqualsIgnoreVersion,
                // so repeating the command adds no duplicates.
                if (selectedPackagingContextElements.ContextElements.Any(
                        el => el.ContextElementId.EqualsIgnoreVersion(selectedBacklog.EntityId)))
                {
                    continue;
                }

                // The project id, name and stereotype hierarchy come from the source value stream
                // view that contains the backlog.
                var source = selectedBacklog.GetParentViewModel<CreateValueStreamsDialogSourceValueStreamViewModel>();

                var contextItem = selectedPackagingContextElements.CreateItemInContextElements(true);
                contextItem.ContextElementId = selectedBacklog.EntityId;
                contextItem.ContextElementName = selectedBacklog.Name;
                contextItem.IsSource = false;
                contextItem.Hierarchical = false;
                // One more than the highest Position among the non-source items in the collection
                // at this point; for example, non-source positions 1, 2 and 4 give 5, and source
                // items' positions play no part.
                contextItem.Position =
                    selectedPackagingContextElements.ContextElements.Where(el => !el.IsSource).Max(el => el.Position) +
                    1;
                contextItem.StereoTypeId = selectedBacklog.StereoTypeId;
                contextItem.StereoTypeName = selectedBacklog.StereoTypeName;
                contextItem.StereoTypeHierarchy = selectedBacklog.StereoTypeHierarchy;
                contextItem.ProjectId = source.ValueStreamProjectId;
                contextItem.ProjectName = source.ValueStreamProjectName;
                contextItem.ProjectStereoTypeHierarchy = source.ValueStreamProjectStereoTypeHierarchy;

                // Called only after the ids, stereotype and project data are set on the item.
                contextItem.ObserveIsSelectedInSourceValueStreams();

                ViewModelCache.CacheViewModel(contextItem);
            }
        }

        /// <summary>
        /// Mirrors the guard in Execute, so the command is disabled exactly when Execute would
        /// return without adding anything.
        /// </summary>
        public override bool CanExecute(CreateValueStreamsDialogBacklogAssignmentViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            var selectedBacklogs = contextViewModel.SelectedBacklogs;
            var selectedPackagingView =
                contextViewModel.BacklogViews.FirstOrDefault(bv => bv.IsSelected);

            return selectedBacklogs.Any() && selectedPackagingView != null;
        }
    }
}
