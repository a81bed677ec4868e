using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>
	/// The command to execute applies command for <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase"/>.
	/// </summary>
	[CommandPosition(0)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
	[CommandRequiredAccessRight(AccessKind.List | AccessKind.Write)]
	public class UseCaseCommandsApplyPatternCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
	{
		/// <summary>
		/// Executes apply command for the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase"/> context view model.
		/// </summary>
		public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// Always a one-element list with the clicked use case.
			List<ViewModel> list = new List<ViewModel>
			{ 
				contextViewModel
			};
			// The context entity id identifies the use case to which the template is applied.
			PatternService.ApplyPattern(DevianceContextEntityId, contextView, list);
		}
		
		/// <summary>
		/// Specifies the <see cref="Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel"/> (and all the associated view models like activities, test cases, goals, etc.) can be applied.
		/// </summary>
		public override bool CanExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			// Both the service check and an open project are required; with no active project the
			// command is disabled.
			ViewModel project = WorkspaceService.GetActiveProject();
			return PatternService.CanExecuteApplyPattern(contextViewModel) && project != null;
		}
	}
}
