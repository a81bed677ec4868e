/*
 * Opens the relationship browser for a use case with the type name "Goal", for users with list
 * access.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1900)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [CommandRequiredAccessRight(AccessKind.List)]
    public class UseCaseCommandsGotoGoalsCommand
        : GenericViewModelCommand
    {
        /// <summary>
        /// The single filter entry pairs "GetChildGoalDerivedUseCaseRshps" with "Goal". The list is
        /// static and mutable, so any change reaches every use of this command.
        /// </summary>
        public static readonly List<System.Tuple<string, string>> ItemsFilter = new List<System.Tuple<string, string>>
        {
            new System.Tuple<string, string>("GetChildGoalDerivedUseCaseRshps", "Goal"),
        };

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The browser receives the context's OwnerEntityId and DevianceContextEntityId, the
            // type name "Goal" and ItemsFilter.
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId, "Goal", ItemsFilter);
        }
    }
}
