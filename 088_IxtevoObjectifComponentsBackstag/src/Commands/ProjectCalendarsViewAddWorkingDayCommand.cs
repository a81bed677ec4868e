using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Adds a working day to the project working days whose calendars this view shows, as that
    /// view's add-appointment command adds one.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectCalendarsViewAddWorkingDayCommand : ViewModelCommand<ProjectCalendarsViewModel>
    {
        public override void Execute(ProjectCalendarsViewModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is ProjectWorkingDaysViewModel projectWorkingDaysViewModel)
            {
                new ProjectWorkingDaysViewAddAppointmentCommand().Execute(projectWorkingDaysViewModel, contextView);
            }
        }
    }
}
