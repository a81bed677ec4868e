using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    // ReSharper disable once InconsistentNaming
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ActivityActionElementDialogRemoveBlockCommand : ViewModelCommand<ActivityActionElementDialogModel>
    {
    }
}
