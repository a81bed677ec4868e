/*
 * Ties the shared apply-pattern command extension to goal entities. The base class keeps only ids
 * whose type id equals GoalEntityTypeId, and shows the localized DevianceSubMenuName header when
 * the context view model is not that goal.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyGoalPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternGoal";

        private const string GoalEntityTypeId = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal";

        public override string EntityType
        {
            get { return GoalEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyGoalPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }
    }
}
