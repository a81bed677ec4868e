/*
 * Makes the common label and every unique-part label of a multi-edge aggregation link visible,
 * starting from one of the link's unique parts. The link is found through TopmostSharedPart and
 * that part's ParentViewModel cast to GraphEdgeViewModel. Either method stops when any step is
 * null or the edge is not a multi-edge. The command is enabled while at least one label is hidden.
 * Execute sets every flag that is false and then requests one update from ViewModelService.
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
	[CommandPositionAttribute(900)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ClassAggregationUniquePartViewShowLabelsCommand : ViewModelCommand<ClassAggregationUniquePartViewModel>
	{
		public override bool CanExecute(ClassAggregationUniquePartViewModel contextViewModel)
		{
			if (contextViewModel == null)
				return false;

            MultiEdgeSharedPartViewModel multiEdgeSharedPartViewModel = contextViewModel.TopmostSharedPart;
            if (multiEdgeSharedPartViewModel == null)
                return false;

            // A parent that is not a GraphEdgeViewModel becomes null here and disables the
            // command.
            GraphEdgeViewModel graphEdgeViewModel = multiEdgeSharedPartViewModel.ParentViewModel as GraphEdgeViewModel;
			if (graphEdgeViewModel == null || !graphEdgeViewModel.IsMultiEdge)
				return false;

            // A hidden common label always leaves work to do. When it is shown, unique parts
            // [shown, hidden] give true, and [shown, shown] or an empty list gives false.
            if (graphEdgeViewModel.IsCommonLabelVisible)
            {
                IList<MultiEdgeUniquePartViewModel> uniquePartList = graphEdgeViewModel.GetAllUniqueParts();

                return uniquePartList.Any(uniqueEdge => !uniqueEdge.IsUniqueLabelVisible);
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

            // Flags are written only when they are false, so visible labels are not touched.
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

            // Called once after the loop, so one update carries the common flag and all
            // unique-part flags.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, graphEdgeViewModel);
		}
	}
}
