/*
 * Shows a print dialog for the diagram in a state machine diagram window. The dialog model points
 * at the window model as its diagram and is initialised as new. It then receives the stored
 * printer configuration from the export service and is shown modally.
 */
#region Using Directives

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;

#endregion

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>
	/// Shows a print dialog for the state machine diagram
	/// </summary>
	[CommandPosition(900)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ProcessStateMachineDiagramWindowPrintCommand : ViewModelCommand<ProcessStateMachineDiagramWindowModel>
	{
		#region Methods

		/// <inheritdoc />
		public override void Execute(ProcessStateMachineDiagramWindowModel contextViewModel, object contextView)
		{
			var printDialogModel = new PrintDiagramDialogModel
			{
				DiagramViewModel = contextViewModel
			};
			printDialogModel.InitNew();
			// Comes after InitNew, so the copied printer settings are the last values written
			// before the dialog opens.
			DiagramService.Export.CopyPrinterConfigurationToDialogModel(printDialogModel);
			ViewModelService.ViewService.ShowDialog(printDialogModel, contextView);
		}

		#endregion
	}
}
