/*
 * Hides the common label of a multi-edge aggregation link, starting from the link's topmost label.
 * The link is the label's ParentViewModel cast straight to ClassAggregationLinkViewModel, with no
 * shared part in between. The command is offered only while the common label is visible. Execute
 * clears that flag and asks ViewModelService to update the label and the link.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{	
	[CommandPositionAttribute(100)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ClassAggregationTopMostLabelViewHideRoleCommand : ViewModelCommand<ClassAggregationTopMostLabelViewModel>
	{
		public override bool CanExecute(ClassAggregationTopMostLabelViewModel contextViewModel)
		{
			if (contextViewModel == null)
				return false;

            // An as-cast, so a parent of any other type gives null and disables the command.
            ClassAggregationLinkViewModel graphEdgeViewModel = contextViewModel.ParentViewModel as ClassAggregationLinkViewModel;
			if (graphEdgeViewModel == null || !graphEdgeViewModel.IsMultiEdge)
				return false;

			// Enabled only when hiding would change something. Execute does not check this again
			// and simply writes false.
			return graphEdgeViewModel.IsCommonLabelVisible;
		}

		public override void Execute(ClassAggregationTopMostLabelViewModel contextViewModel, object contextView)
		{
			if (contextViewModel == null)
				return;

            ClassAggregationLinkViewModel graphEdgeViewModel = contextViewModel.ParentViewModel as ClassAggregationLinkViewModel;
            if (graphEdgeViewModel == null || !graphEdgeViewModel.IsMultiEdge)
				return;

            graphEdgeViewModel.IsCommonLabelVisible = false;

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, graphEdgeViewModel);
		}
	}
}
