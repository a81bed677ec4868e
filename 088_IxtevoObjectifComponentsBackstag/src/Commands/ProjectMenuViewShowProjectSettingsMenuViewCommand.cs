/*
 * Switches the backstage menu to the project settings menu by setting the parent's ActiveMenu. The
 * parent must be a BackstageMenuViewModel, or the cast throws.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectMenuViewShowProjectSettingsMenuViewCommand : ViewModelCommand<ProjectMenuViewModel>
    {
        public override void Execute(ProjectMenuViewModel contextViewModel, object contextView)
        {
            ((BackstageMenuViewModel)contextViewModel.ParentViewModel).ActiveMenu = contextViewModel.ProjectSettingsMenu;
        }

	    public override bool CanExecute(ProjectMenuViewModel contextViewModel)
	    {
		    // The command is disabled while the project has a pending delete.
		    return contextViewModel.IsDeletePending == false;
	    }
    }
}
