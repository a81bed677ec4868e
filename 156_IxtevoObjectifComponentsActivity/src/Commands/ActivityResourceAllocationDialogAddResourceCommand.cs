/*
 * Adds a new resource row to the activity resource allocation dialog, preset to one hour of
 * planned working time.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Create)]
public class ActivityResourceAllocationDialogAddResourceCommand : ViewModelCommand<ActivityResourceAllocationDialogModel>
    {
        public override void Execute(ActivityResourceAllocationDialogModel contextViewModel, object contextView)
        {
            var item = contextViewModel.CreateItemInActivityResources(raiseCollectionChanged: true); // default
            item.PlannedWorkingTimeUnit = TimeUnit.Hour;  // 1 hour
            // Value and unit must agree: 36,000,000,000 ticks / 10,000,000 ticks per second =
            // 3,600 s = 1 hour, matching TimeUnit.Hour.
            item.PlannedWorkingTime = 36000000000L;        // 3600*10^7 embedded conversion from hours --> ticks (10^7)
        }
    }
}
