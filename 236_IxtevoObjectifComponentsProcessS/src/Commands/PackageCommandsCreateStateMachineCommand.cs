/*
 * Offers a command on package entities that creates a state machine through a dialog. Execute
 * initialises a ProcessStateMachineDialogModel for the entity the command works on, at
 * DialogModelQueryDepth, and shows it modally. Only when the dialog returns true does it ask the
 * base class how to run the insert and then insert the filled model.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Defines the PackageCommandsCreateStateMachineCommand.</summary>
	[CommandPosition(100)]
	[GenericeCommandForEntityType(typeof(IPackage))]
	[CommandCreatingTypes(typeof(IStateMachine))]

	public class PackageCommandsCreateStateMachineCommand : GenericCreateViewWithDialogCmd<ProcessStateMachineDialogModel>, IGenericConfigurableCommand
		{
		/// <see cref="GenericCreateViewWithDialogCmd{T}"/>
		public override void Execute(ViewModel contextViewModel, object contextView)
			{
			// Create the Dialog 
			var viewmodel = ViewModelService.InitViewModel<ProcessStateMachineDialogModel>(DevianceContextEntityId, DialogModelQueryDepth);
			// A false result, such as a cancelled dialog, ends the command without inserting
			// anything.
			if (ViewModelService.ViewService.ShowDialog(viewmodel, contextView))
				{
				// The execution mode is decided only after the dialog has closed, so it is taken
				// from the filled dialog model.
				var executeAsync = this.GetExecuteAsync(contextViewModel, viewmodel);
				// The model inserted is the same instance the user just edited.
				ViewModelService.InsertViewModel(viewmodel, executeAsync);
				}
			}
		}
}
