/*
 * Offers an apply-pattern command for Block entities. Execute wraps the invoking view model in a
 * one-element change-context list and passes it, with DevianceContextEntityId and the view, to
 * PatternService.ApplyPattern.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write | Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
    public class BlockCommandsApplyPatternCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var viewModelsOfChangeContext = new List<ViewModel> { contextViewModel };
            PatternService.ApplyPattern(this.DevianceContextEntityId, contextView, viewModelsOfChangeContext);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            var loadedProjectViewModel = WorkspaceService.GetActiveProject();
            // Both conditions must hold, so with no active project in the workspace the command
            // stays disabled even when the pattern service would allow it.
            return PatternService.CanExecuteApplyPattern(contextViewModel) && loadedProjectViewModel != null;
        }
    }
}
