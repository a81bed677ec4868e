using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>
	/// The command to aplly applies command for <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct"/>.
	/// </summary>
	[CommandPosition(0)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
	[CommandRequiredAccessRight(AccessKind.List | AccessKind.Write)]
	public class DirectoryProductCommandsApplyPatternCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
	{
		/// <summary>
		/// Executes apply command for the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct"/> context view model.
		/// </summary>
		public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// Always a one-element list with the clicked directory.
			List<ViewModel> list = new List<ViewModel>
			{ 
				contextViewModel
			};
			// Same service call as for model elements; only the availability check differs.
			PatternService.ApplyPattern(DevianceContextEntityId, contextView, list);
		}
		
		/// <summary>
		/// Specifies the <see cref="Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel"/> (and all the associated view models like activities, test cases, goals, etc.) can be applied in the tree context.
		/// </summary>
		public override bool CanExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			// Directories use the context check and do not require an active project, unlike the
			// model element commands.
			return PatternService.CanExecuteApplyPatternInContext(contextViewModel);
		}
	}
}
