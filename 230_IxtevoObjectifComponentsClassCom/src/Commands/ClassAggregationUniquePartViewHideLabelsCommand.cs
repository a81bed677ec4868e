/*
 * Hides the common label and every unique-part label of a multi-edge aggregation link, starting
 * from one of the link's unique parts. The link is found through the part's TopmostSharedPart and
 * that part's ParentViewModel cast to GraphEdgeViewModel. Either method stops when any step is
 * null or the edge is not a multi-edge. The command stays enabled until every label is hidden.
 * Execute clears every flag that is still true and then requests one update.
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
	[CommandPositionAttribute(800)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ClassAggregationUniquePartViewHideLabelsCommand : ViewModelCommand<ClassAggregationUniquePartViewModel>
	{
		public override bool CanExecute(ClassAggregationUniquePartViewModel contextViewModel)
		{
			if (contextViewModel == null)
				return false;

            MultiEdgeSharedPartViewModel multiEdgeSharedPartViewModel = contextViewModel.TopmostSharedPart;
            if (multiEdgeSharedPartViewModel == null)
                return false;

            GraphEdgeViewModel graphEdgeViewModel = multiEdgeSharedPartViewModel.ParentViewModel as GraphEdgeViewModel;
			if (graphEdgeViewModel == null || !graphEdgeViewModel.IsMultiEdge)
				return false;

            // With the common label visible there is always something to hide, so the method
            // returns true. With it hidden, the unique parts decide: [hidden, shown] gives true,
            // and [hidden, hidden] or an empty list gives false.
            if (!graphEdgeViewModel.IsCommonLabelVisible)
            {
                IList<MultiEdgeUniquePartViewModel> uniquePartList = graphEdgeViewModel.GetAllUniqueParts();

                return uniquePartList.Any(uniqueEdge => uniqueEdge.IsUniqueLabelVisible);
            }

			return true;
		}

		public override void Execute(ClassAggregationUniquePartViewModel contextViewModel, object contextView)
		{
            if (contextViewModel == null)
                return;

            MultiEdgeSharedPartViewModel multiEdgeSharedPartViewModel = contextViewModel.TopmostSharedPart;
            if (multiEdgeSharedPartViewModel == null)
                return;

            GraphEdgeViewModel graphEdgeViewModel = multiEdgeSharedPartViewModel.ParentViewModel as GraphEdgeViewModel;
			if (graphEdgeViewModel == null || !graphEdgeViewModel.IsMultiEdge)
				return;

            // Only flags that are still true get cleared, so labels that are already hidden are
            // left alone.
            if (graphEdgeViewModel.IsCommonLabelVisible)
            {
                graphEdgeViewModel.IsCommonLabelVisible = false;
            }

            foreach (MultiEdgeUniquePartViewModel uniqueEdge in graphEdgeViewModel.GetAllUniqueParts())
            {
                if (uniqueEdge.IsUniqueLabelVisible)
                {
                    uniqueEdge.IsUniqueLabelVisible = false;
                }
            }

            // Runs once after every flag is cleared, so a single update covers the edge and all of
            // its unique parts.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, graphEdgeViewModel);
		}
	}
}
