/*
 * Allows a system process state machine view model to be dropped only onto a system package view
 * model. The drop type is ignored.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Extensions
{
    public class TreeViewStateMachineDroppable: ViewModelDroppable<SystemProcessStateMachineViewModel, ViewModel>
    {
        public override bool IsDroppableOn(SystemProcessStateMachineViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Any other target, including null, gives false.
            return targetViewModel is SystemPackageViewModel;
        }
    }
}
