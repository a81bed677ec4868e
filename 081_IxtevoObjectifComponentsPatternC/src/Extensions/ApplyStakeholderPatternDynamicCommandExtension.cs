/*
 * Ties the shared apply-pattern command extension to stakeholder entities. It supplies the type id
 * that entity ids must match to receive commands, and the localized header shown when the context
 * view model is another element.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyStakeholderPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternStakeholder";

        private const string StakeholderEntityTypeId = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";

        public override string EntityType
        {
            get { return StakeholderEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyStakeholderPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }
    }
}
