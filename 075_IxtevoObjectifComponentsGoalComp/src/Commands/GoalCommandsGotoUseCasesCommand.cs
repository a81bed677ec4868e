/*
 * A generic command bound by attribute to the Goal entity type and requiring read access. It opens
 * the relationship browser for the goal, asking for "UseCase" items and narrowing them with
 * ItemsFilter.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(900)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class GoalCommandsGotoUseCasesCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The owner entity of the clicked view model is the starting point, and the inherited
            // DevianceContextEntityId is passed along with it.
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId,
                "UseCase", ItemsFilter);
        }

        /// <summary>
        /// Holds the single string pair ("GoalDerivedUseCaseRshps", "UseCase"). The field is static
        /// and readonly, so every call and every instance shares this one mutable list.
        /// </summary>
        public static readonly List<Tuple<string, string>> ItemsFilter =
            new List<Tuple<string, string>> { new Tuple<string, string>("GoalDerivedUseCaseRshps", "UseCase") };
    }
}
