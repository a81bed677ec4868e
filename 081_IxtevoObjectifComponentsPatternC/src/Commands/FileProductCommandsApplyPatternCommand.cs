using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>
	/// The command to execute the apply command for <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct"/>.
	/// </summary>
	[CommandPosition(100)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
	[CommandRequiredAccessRight(AccessKind.List | AccessKind.Write)]
	public class FileProductCommandsApplyPatternCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
	{
		/// <summary>
		/// Executes apply command for the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct"/> context view model.
		/// </summary>
		public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// Always a one-element list with the clicked file.
			List<ViewModel> list = new List<ViewModel>
			{ 
				contextViewModel
			};
			// The cast only states the parameter type; the list is passed unchanged.
			PatternService.ApplyPattern(DevianceContextEntityId, contextView, list);
		}
		
		/// <summary>
		/// Specifies the <see cref="Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel"/> (and all the associated view models like activities, test cases, goals, etc.) can be applied in the tree context.
		/// </summary>
		public override bool CanExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			// Files use the context check and do not require an active project.
			return PatternService.CanExecuteApplyPatternInContext(contextViewModel);
		}
	}
}
