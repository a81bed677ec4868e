/*
 * Adds an apply-pattern action for package entities. Execute passes a one-element list holding the
 * context view model, DevianceContextEntityId and the view to PatternService.ApplyPattern.
 */
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
    public class PackageCommandsApplyPatternCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var contexts = new List<ViewModel> { contextViewModel };
            PatternService.ApplyPattern(DevianceContextEntityId, contextView, contexts);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // There is no active-project check here, unlike the activity and requirement commands.
            // Enabling is left entirely to the pattern service's in-context check.
            return PatternService.CanExecuteApplyPatternInContext(contextViewModel);
        }
    }
}
