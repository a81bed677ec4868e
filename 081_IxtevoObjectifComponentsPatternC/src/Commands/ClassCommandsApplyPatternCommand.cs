using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>
	/// The command to execute applies command for <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IClass"/>.
	/// </summary>
	[CommandPosition(0)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
	[CommandRequiredAccessRight(AccessKind.List | AccessKind.Write)]
	public class ClassCommandsApplyPatternCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
	{
		/// <summary>
		/// Executes apply command for the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IClass"/> context view model.
		/// </summary>
		public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// The apply service takes a list of targets; here it always holds only the one clicked
			// element.
			List<ViewModel> list = new List<ViewModel>
			{ 
				contextViewModel
			};
			// The context entity id identifies the target element; the template is picked inside
			// the service.
			PatternService.ApplyPattern(DevianceContextEntityId, contextView, list);
		}
		
		/// <summary>
		/// Specifies the <see cref="Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel"/> (and all the associated view models like activities, test cases, goals, etc.) can be applied.
		/// </summary>
		public override bool CanExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			// A template can be applied only inside an open project, so a null active project
			// disables the command.
			ViewModel project = WorkspaceService.GetActiveProject();
			return PatternService.CanExecuteApplyPattern(contextViewModel) && project != null;
		}
	}
}
