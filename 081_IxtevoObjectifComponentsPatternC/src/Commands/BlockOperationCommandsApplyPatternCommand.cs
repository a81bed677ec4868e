/*
 * Offers the apply-pattern action for BlockOperation entities to users with Create and Write
 * access. Execute wraps the context view model in a one-element list and hands it, with the
 * context entity id and view, to PatternService.ApplyPattern.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    public class BlockOperationCommandsApplyPatternCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var viewModels = new List<ViewModel>{contextViewModel};
            PatternService.ApplyPattern(DevianceContextEntityId, contextView, viewModels);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The active project is looked up on every check. Its null test only decides the
            // result once PatternService has accepted the view model, and with no open project the
            // command stays disabled.
            var project = WorkspaceService.GetActiveProject();
            return PatternService.CanExecuteApplyPattern(contextViewModel) && project != null;
        }
    }
}
