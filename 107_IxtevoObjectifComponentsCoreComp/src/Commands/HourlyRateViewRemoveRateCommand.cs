/*
 * Removes an hourly rate entry by delegating to its parent view model, which must implement
 * IViewModelWithHourlyRateDefinition.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(500)]
    public class HourlyRateViewRemoveRateCommand : ViewModelCommand<HourlyRateViewModel>
    {
        public override void Execute(HourlyRateViewModel contextViewModel, object contextView)
        {
            // The pattern match fails for a null parent or one of another type. Either case throws
            // ArgumentException, so the removal itself is always done by the parent.
            if (!(contextViewModel.ParentViewModel is IViewModelWithHourlyRateDefinition parent))
            {
                throw new ArgumentException("Invalid parent viewmodel");
            }
            parent.RemoveHourlyRate(contextViewModel);
        }
    }
}
