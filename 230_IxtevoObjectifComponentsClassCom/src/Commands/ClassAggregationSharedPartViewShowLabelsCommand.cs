/*
 * Makes the common label and every unique-part label of a multi-edge aggregation link visible,
 * starting from one of the link's shared parts. CanExecute and Execute resolve the link the same
 * way: the context view model, then its TopmostSharedPart, then that part's ParentViewModel cast
 * to GraphEdgeViewModel. Either method stops when any step is null or the edge is not a
 * multi-edge. The command stays enabled until every label is already shown. Execute sets every
 * flag that is still false and then asks ViewModelService for one update.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{	
	[CommandPositionAttribute(200)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ClassAggregationSharedPartViewShowLabelsCommand : ViewModelCommand<ClassAggregationSharedPartViewModel>
	{
		public override bool CanExecute(ClassAggregationSharedPartViewModel contextViewModel)
		{
			if (contextViewModel == null)
				return false;

            MultiEdgeSharedPartViewModel multiEdgeSharedPartViewModel = contextViewModel.TopmostSharedPart;
            if (multiEdgeSharedPartViewModel == null)
                return false;

            // The as-cast yields null for a parent that is not a GraphEdgeViewModel, and the null
            // check below then disables the command.
            GraphEdgeViewModel graphEdgeViewModel = multiEdgeSharedPartViewModel.ParentViewModel as GraphEdgeViewModel;
			if (graphEdgeViewModel == null || !graphEdgeViewModel.IsMultiEdge)
				return false;

            // With the common label hidden there is always something to show, so the method
            // returns true. With it shown, the result depends on the unique parts: [shown, hidden]
            // gives true, and [shown, shown] or an empty list gives false.
            if (graphEdgeViewModel.IsCommonLabelVisible)
            {
                IList<MultiEdgeUniquePartViewModel> uniquePartList = graphEdgeViewModel.GetAllUniqueParts();

                return uniquePartList.Any(uniqueEdge => !uniqueEdge.IsUniqueLabelVisible);
            }

			return true;
		}

		public override void Execute(ClassAggregationSharedPartViewModel contextViewModel, object contextView)
		{
            if (contextViewModel == null)
                return;

            MultiEdgeSharedPartViewModel multiEdgeSharedPartViewModel = contextViewModel.TopmostSharedPart;
            if (multiEdgeSharedPartViewModel == null)
                return;

            GraphEdgeViewModel graphEdgeViewModel = multiEdgeSharedPartViewModel.ParentViewModel as GraphEdgeViewModel;
			if (graphEdgeViewModel == null || !graphEdgeViewModel.IsMultiEdge)
				return;

            // Only flags that are still false get set, so labels that are already visible are left
            // alone.
            if (!graphEdgeViewModel.IsCommonLabelVisible)
            {
                graphEdgeViewModel.IsCommonLabelVisible = true;
            }

            foreach (MultiEdgeUniquePartViewModel uniqueEdge in graphEdgeViewModel.GetAllUniqueParts())
            {
                if (!uniqueEdge.IsUniqueLabelVisible)
                {
                    uniqueEdge.IsUniqueLabelVisible = true;
                }
            }

            // Runs once after all flags are set, so a single update covers both the edge and its
            // unique parts.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, graphEdgeViewModel);
		}
	}
}
