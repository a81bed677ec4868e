using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>
	/// The command to execute the apply command for <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityWrapper.IPersonaScenario"/>.
	/// </summary>
	[CommandPosition(0)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")]
	[CommandRequiredAccessRight(AccessKind.List | AccessKind.Write)]
	public class PersonaScenarioCommandsApplyPatternCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
	{
		/// <summary>
		/// Executes the apply command for the <see cref="Ixtevo.Objectif.Components.EntityComponent.EntityWrapper.IPersonaScenario"/> context view model.
		/// </summary>
		public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// Always a one-element list with the clicked persona scenario.
			List<ViewModel> list = new List<ViewModel>
			{ 
				contextViewModel
			};
			// The context entity id identifies the persona scenario to which the template is
			// applied.
			PatternService.ApplyPattern(DevianceContextEntityId, contextView, list);
		}
		
		/// <summary>
		/// Specifies the <see cref="Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel"/> (and all the associated view models like activities, test cases, goals, etc.) can be applied.
		/// </summary>
		public override bool CanExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			// Requires an active project in addition to the service check; null disables the
			// command.
			ViewModel project = WorkspaceService.GetActiveProject();
			return PatternService.CanExecuteApplyPattern(contextViewModel) && project != null;
		}
	}
}
