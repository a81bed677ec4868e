/*
 * Adds incoming control flows to an activity by picking activities in a selection dialog served by
 * the ActivityDialogService operation QuerySelectActivityDialog. GetFilters builds negated filters
 * from the activity's own id and the ids of its current input sources, so those activities are not
 * offered. ProcessSelection reads the dialog's SelectedElements and turns each new pattern
 * activity into an input control flow item created on the context model.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Command for the 'activity' dialog for the operation 'AddInputControlFlow'.
    ///<para>Behavior:</para>
    /// <para>Queries a selection dialog of available elements of type 'SelectActivityDialog'/'' for the operation 'AddInputControlFlow'.</para>
    /// <para>Shows the selection dialog and updates the values of the selected items in a message that can be processed by the other modules on client and server side.</para>
    /// </summary>
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.All)]
    [IsSessionContextIndependent]
    public class ActivityDialogAddInputControlFlowCommand : SelectFromDialogAndProcessCmd<ActivityDialogModel, SelectActivityDialogModel>
    {
        #region Overrides

        /// <summary>
        /// Excludes the activity itself and every activity that already flows into it, so the
        /// dialog offers only new sources.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(ActivityDialogModel contextViewModel)
        {
            var idsToFilter = new List<string>();
            // Without an EntityId the own id is left out, and the child-hierarchy filter further
            // down is skipped as well.
            if (contextViewModel.EntityId != null)
            {
                idsToFilter.Add(contextViewModel.EntityId.Id);
            }

            // Input flows whose SourceActivityId is null are skipped, so only flows with a known
            // source contribute ids.
            idsToFilter.AddRange(
                contextViewModel.InputControlFlows
                    .Where(icf => icf.SourceActivityId != null)
                    .Select(icf => icf.SourceActivityId.Id)
            );

            // Distinct drops repeats before joining, so own id A and flows from B, B and C give
            // the parameter "A|B|C".
            var idsToFilterAsString = string.Join("|", idsToFilter.Distinct());

            // The method is an iterator, so the ids above are gathered only when the caller first
            // enumerates the filters, reading the context model at that moment. This first filter
            // applies a negated ElementHasIdIn to remove the collected ids from PatternActivities.
            yield return new RiaFramework.RiaFilter.Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                CollectionName = "PatternActivities",
                Condition = new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = idsToFilterAsString,
                    Negate = true
                }
            };
            // The negated IsInChildHierarchyOf filter excludes the activity's own child hierarchy
            // from ChildActivities, and it needs the own id as its parameter.
            if (contextViewModel.EntityId != null)
            {
                yield return new RiaFramework.RiaFilter.Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                    CollectionName = "ChildActivities",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "IsInChildHierarchyOf",
                        Param = contextViewModel.EntityId.Id,
                        Negate = true
                    }
                };
            }

            // The same id list is also removed from ChildActivities, so excluded activities are
            // hidden there as well.
            yield return new RiaFramework.RiaFilter.Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                CollectionName = "ChildActivities",
                Condition = new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = idsToFilterAsString
                        ,
                    Negate = true
                }
            };
        }

        /// <summary>
        /// The selection dialog comes from ActivityDialogService, not from the core browser used by
        /// the port commands.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService";

        protected override string OperationId => "QuerySelectActivityDialog";

        /// <inheritdoc/>
        public override IEnumerable<ViewModel> ProcessSelection(ActivityDialogModel contextViewModel, SelectActivityDialogModel dialogModel)
        {
            foreach (ViewModel viewModel in dialogModel.SelectedElements)
            {
                // The exact runtime type comparison ignores subclasses of PatternActivityViewModel
                // and all other element types. EqualsIgnoreVersion compares ids without their
                // version, so an activity that is already a source under another version is not
                // added again.
                if (viewModel.GetType() == typeof(PatternActivityViewModel)
                    && !contextViewModel.InputControlFlows.Any(icf => icf.SourceActivityId.EqualsIgnoreVersion(viewModel.EntityId)))
                {
                    var item = contextViewModel.CreateItemInInputControlFlows();
                    // Name, StereoTypeId and StereoTypeName are read by reflection from the
                    // runtime type, which the check above has fixed as PatternActivityViewModel,
                    // and are passed to Init along with the entity id.
                    item.Init(viewModel.EntityId, (string)viewModel.GetType().GetProperty("Name").GetValue(viewModel), (RiaFramework.RiaViewData.EntityId)viewModel.GetType().GetProperty("StereoTypeId").GetValue(viewModel), (string)viewModel.GetType().GetProperty("StereoTypeName").GetValue(viewModel));
                }
            }
            // No view models are returned, because the new flows exist only as items created on
            // the context model.
            return null;
        }
        #endregion
    }
}
