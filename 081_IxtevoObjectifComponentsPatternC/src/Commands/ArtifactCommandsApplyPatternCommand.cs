/*
 * Offers the apply-pattern action for the Artifact entity type to users with Create and Write
 * access. Execute puts the context view model into a one-element list and passes it, with the
 * context entity id and view, to PatternService.ApplyPattern.
 */
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact")]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    public class ArtifactCommandsApplyPatternCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var viewModels = new List<ViewModel>{contextViewModel};
            PatternService.ApplyPattern(DevianceContextEntityId, contextView, viewModels);
        }
        
        public override bool CanExecute(ViewModel contextViewModel)
        {          
            // Unlike the sibling apply-pattern commands, this command makes no active-project
            // check and leaves the decision entirely to the service.
            return PatternService.CanExecuteApplyPatternInContext(contextViewModel);
        }
    }
}
