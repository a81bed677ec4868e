using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Declares position and access for the command but holds no logic of its own.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectCalendarsViewAddWorkingDayCommand : ViewModelCommand<ProjectCalendarsViewModel>
    {
    }
}
