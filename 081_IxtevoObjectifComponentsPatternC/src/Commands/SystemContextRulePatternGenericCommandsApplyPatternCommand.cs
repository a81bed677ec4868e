/*
 * Offers the apply-pattern action for SystemContextRule entities to users with Create and Write
 * access. Execute hands PatternService.ApplyPattern a list holding just the context view model,
 * plus the context entity id and view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    public class SystemContextRulePatternGenericCommandsApplyPatternCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var viewModels = new List<ViewModel>{contextViewModel};
            PatternService.ApplyPattern(DevianceContextEntityId, contextView, viewModels);
        }
        
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Requires both PatternService.CanExecuteApplyPattern to accept the view model and a
            // non-null active project; if either fails, the command is disabled.
            var project = WorkspaceService.GetActiveProject();
            return PatternService.CanExecuteApplyPattern(contextViewModel) && project != null;
        }
    }
}
