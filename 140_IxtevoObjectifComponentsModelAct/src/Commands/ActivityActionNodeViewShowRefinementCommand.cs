/*
 * Opens the diagram that refines an activity action node. It asks the model activity service's
 * GetRefiningDiagram operation for an ActivityDiagramWindowModel for the node, then shows the
 * result as a document in the pane service's document content host.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
	[CommandPositionAttribute(1900)]
	[CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class ActivityActionNodeViewShowRefinementCommand : ProceedToNextViewCmd<ActivityActionNodeViewModel, ActivityDiagramWindowModel>
	{
		protected string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.ModelActivityService"; }
		}

		protected string OperationId
		{
			get { return "GetRefiningDiagram"; }
		}

		public override ActivityDiagramWindowModel QueryViewModelToProceed(ActivityActionNodeViewModel contextViewModel)
		{
			List<ViewModel> methodInputViewModels = new List<ViewModel>(); 
			var contextInputViewModels = new List<ViewModel>(); 
			// Both input lists are passed empty, so the operation works from the context node
			// alone; a result of any other type becomes null through the as cast.
			return ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, contextInputViewModels, methodInputViewModels) as ActivityDiagramWindowModel;
		}

		protected override void ShowView(ActivityDiagramWindowModel viewModelToShow)
		{
			// A null result, such as when no refining diagram is returned, opens nothing.
			if (viewModelToShow != null)
			{
				Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
			}
		}
	}
}
