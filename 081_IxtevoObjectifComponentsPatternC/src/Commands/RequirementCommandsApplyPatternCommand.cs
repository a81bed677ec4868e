/*
 * Adds an apply-pattern action for requirement entities, with the same flow as the activity
 * command. The context view model goes into a one-element list, which is passed with
 * DevianceContextEntityId and the view to PatternService.ApplyPattern.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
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
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
    public class RequirementCommandsApplyPatternCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var contexts = new List<ViewModel> { contextViewModel };
            PatternService.ApplyPattern(DevianceContextEntityId, contextView, contexts);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // revisionService holds the result of GetActiveProject. The pattern service check runs
            // first here, so it is called even when no project is open, unlike in the activity
            // command.
            var revisionService = WorkspaceService.GetActiveProject();
            return PatternService.CanExecuteApplyPattern(contextViewModel) && revisionService != null;
        }
    }
}
