/*
 * Moves a query property one step up in sort priority by swapping sort indexes with the property
 * just before it among the properties of the same configuration.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Command for raising sort priority for the selected column.
    /// </summary>
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class HierarchicalQueryPropertyViewRaiseSortPriorityCommand : ViewModelCommand<HierarchicalQueryPropertyViewModel>
    {
        /// <inheritdoc/>
        public override bool CanExecute(HierarchicalQueryPropertyViewModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.DialogModel != null && !contextViewModel.DialogModel.IsReadOnly;
        }

        /// <inheritdoc/>
        public override void Execute(HierarchicalQueryPropertyViewModel contextViewModel, object contextView)
        {
            var queryProperties = (contextViewModel.ParentViewModel as HierarchicalQueryConfigurationViewModel)?.QueryProperties.ToList<HierarchicalQueryPropertyViewModel>();
            if (queryProperties == null)
                return;

            // Index 0 is already the highest priority, so nothing changes.
            if (contextViewModel.SortIndex < 1)
                return;

            // Example: with A=0, B=1 and C=2, raising C finds B at 1, sets B to 2 and C to 1. If
            // no property holds the lower index, both stay unchanged.
            var selectedPropertyIndexViewModel = queryProperties.FirstOrDefault(i => i.SortIndex == contextViewModel.SortIndex - 1);
            if (selectedPropertyIndexViewModel != null)
            {
                selectedPropertyIndexViewModel.SortIndex += 1;
                contextViewModel.SortIndex -= 1;
            }
        }
    }
}
