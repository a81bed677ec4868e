#region Using Directives

using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

#endregion

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>
	/// Opens the state machine. 
	/// Because the command is the default command for the StateMachine entity type, it gets executed when the user double clicks on a state machine.
	/// </summary>
	[DefaultCommand]
	[CommandPosition(100)]
	[GenericeCommandForEntityType(typeof(IStateMachine))]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class StateMachineCommandsOpenCommand : GenericProceedToNextViewCmd<ProcessStateMachineDiagramWindowModel>
	{
		#region Methods

		/// <inheritdoc />
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Get the state machine view model for the context entity.
			SystemProcessStateMachineViewModel stateMachineViewModel = ViewModelService.QueryViewModel<SystemProcessStateMachineViewModel>(DevianceContextEntityId);

		    //open the first state machine diagram	
            SystemProcessStateMachineDiagramViewModel selectedStateMachineDiagram = stateMachineViewModel.StateMachineDiagrams.FirstOrDefault();
			// A state machine with no diagrams opens nothing and shows no message, since
			// FirstOrDefault yields null on an empty list.
			if (selectedStateMachineDiagram != null)
			{
			    // The window model is queried for the first diagram only; any further diagrams of
			    // the state machine are not opened by this command.
			    ProcessStateMachineDiagramWindowModel stateMachineDiagramViewModel =
			        ViewModelService.QueryViewModel<ProcessStateMachineDiagramWindowModel>(
			            selectedStateMachineDiagram);
				// The diagram window opens as a document pane, not as a modal dialog.
				WpfViewService.PaneService.OpenInDocumentContentHost(stateMachineDiagramViewModel);
			}
		}

		/// <inheritdoc />
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// A null context would make the base check and the later query fail, so the command is
			// disabled instead.
			if (contextViewModel == null)
			{
				return false;
			}

			return base.CanExecute(contextViewModel);
		}
		#endregion
	}
}
