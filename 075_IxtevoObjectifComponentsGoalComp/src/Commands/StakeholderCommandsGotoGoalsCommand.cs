using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Opens the relationship browser on the goals this stakeholder owns, the reverse of the
    /// goal-to-stakeholder jump.
    /// </summary>
    [CommandPosition(700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class StakeholderCommandsGotoGoalsCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId,
                "Goal", ItemsFilter);
        }

        /// <summary>
        /// Outgoing owns relationships are followed to their target goal end, so only owned goals
        /// are listed.
        /// </summary>
        public static readonly List<Tuple<string, string>> ItemsFilter =
            new List<Tuple<string, string>> { new Tuple<string, string>("OwnsRelationships", "TargetGoal") };
    }
}
