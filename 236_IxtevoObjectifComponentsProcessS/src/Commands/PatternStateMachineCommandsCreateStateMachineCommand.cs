/*
 * Creates a state machine through a dialog for Pattern entities, in the same way as the package
 * variant. The dialog model is initialised for the context entity and shown modally. It is
 * inserted only when the dialog is confirmed.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Defines the PatternStateMachineCommandsCreateStateMachineCommand.</summary>
	[CommandPosition(100)]
	[GenericeCommandForEntityType(typeof(Pattern))]
	[CommandCreatingTypes(typeof(IStateMachine))]

	public class PatternStateMachineCommandsCreateStateMachineCommand : GenericCreateViewWithDialogCmd<ProcessStateMachineDialogModel>
		{
		/// <see cref="GenericCreateViewWithDialogCmd{T}"/>
		protected override bool GetExecuteAsync(ViewModel contextViewModel, ProcessStateMachineDialogModel inputViewModel)
			{
			// Adds no behaviour and passes the base decision on unchanged.
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
			}

		/// <see cref="GenericCreateViewWithDialogCmd{T}"/>
		public override void Execute(ViewModel contextViewModel, object contextView)
			{
			// Create the Dialog 
			var viewmodel = ViewModelService.InitViewModel<ProcessStateMachineDialogModel>(DevianceContextEntityId, DialogModelQueryDepth);
			// A cancelled dialog leaves nothing to insert.
			if (ViewModelService.ViewService.ShowDialog(viewmodel, contextView))
				{
				// Goes through the override above, which returns the base result.
				var executeAsync = GetExecuteAsync(contextViewModel, viewmodel);
				// Inserts the confirmed dialog model in the mode chosen above.
				ViewModelService.InsertViewModel(viewmodel, executeAsync);
				}
			}
		}
}
