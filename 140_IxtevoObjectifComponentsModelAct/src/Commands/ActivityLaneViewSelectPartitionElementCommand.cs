namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// ModelActivity : ActivityLaneViewSelectPartitionElementCommand
    /// </summary>
    [CommandPosition(8)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityLaneViewSelectPartitionElementCommand : ViewModelCommand<ActivityLaneViewModel>
    {
    }
}
