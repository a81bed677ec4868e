/*
 * Opens the process state machine diagram that a reference points to, showing it as a document
 * pane when the reference's command runs.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	[CommandPosition(500)]
	[DefaultCommand(Priority = 100)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProcessStateMachineDiagramReferenceViewOpenProcessStateMachineDiagramCommand : ProceedToNextViewCmd<
		ProcessStateMachineDiagramReferenceViewModel, ProcessStateMachineDiagramWindowModel>
	{

		/// <summary>
		/// Replaces the base behaviour entirely: the window model is looked up by
		/// ProcessStateMachineDiagramId and handed to the pane service, and base.Execute is not
		/// called.
		/// </summary>
		public override void Execute(ProcessStateMachineDiagramReferenceViewModel contextViewModel, object contextView)
		{
			var targetViewModel = ViewModelService.QueryViewModel<ProcessStateMachineDiagramWindowModel>(
				contextViewModel.ProcessStateMachineDiagramId);
			
			WpfViewService.PaneService.OpenInDocumentContentHost(targetViewModel);
		}
	}
}
