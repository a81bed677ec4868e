using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Opens the relationship browser on the requirements this stakeholder has an interest in.
    /// </summary>
    [CommandPosition(800)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class StakeholderCommandsGotoRequirementsCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId,
                "Requirement", ItemsFilter);
        }

        /// <summary>
        /// Pair of relationship collection and far-end role: the stakeholder's requirement-interest
        /// links, listing the requirement end.
        /// </summary>
        public static readonly List<Tuple<string, string>> ItemsFilter =
            new List<Tuple<string, string>> { new Tuple<string, string>("ChildStakeholderReqInterestRelationships", "Requirement") };
    }
}
