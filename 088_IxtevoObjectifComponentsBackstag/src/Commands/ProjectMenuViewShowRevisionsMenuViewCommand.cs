using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	/// <summary>
	/// This is used by the userinterface of the commands. Do not remove it.
	/// </summary>
	[CommandPosition(1300)]
	[CommandRequiredAccessRight(AccessKind.None)]		
	public class ProjectMenuViewShowRevisionsMenuViewCommand: ViewModelCommand<ProjectMenuViewModel>
	{
		/// <inheritdoc />
		public override void Execute(ProjectMenuViewModel contextViewModel, object contextView)
		{
			((BackstageMenuViewModel)contextViewModel.ParentViewModel).ActiveMenu = contextViewModel.ProjectRevisionMenu;
		}
		
		/// <inheritdoc />
		public override bool CanExecute(ProjectMenuViewModel contextViewModel)
		{
			// Projects marked for deletion cannot show their revisions.
			return !contextViewModel.IsDeletePending;
		}
	}
}
