/*
 * Adds an apply-pattern action for activity entities. Execute puts the context view model alone
 * into a list and passes that list, DevianceContextEntityId and the view to
 * PatternService.ApplyPattern. CanExecute enables the command only when an active project exists
 * and the pattern service accepts the context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
    public class ActivityCommandsApplyPatternCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var contexts = new List<ViewModel> {contextViewModel};
            PatternService.ApplyPattern(DevianceContextEntityId, contextView, contexts);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The active-project check comes first. With && short-circuiting, the pattern service
            // is not consulted at all while no project is open.
            return WorkspaceService.GetActiveProject() != null &&  PatternService.CanExecuteApplyPattern(contextViewModel);
        }
    }
}
