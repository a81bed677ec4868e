/*
 * Ties the shared apply-pattern command extension to requirement entities. It supplies the type id
 * that the base class filters selected ids on, and the localized header used when the menu's
 * context is not the requirement itself.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyRequirementPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternRequirement";

        private const string RequirementEntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";

        public override string EntityType
        {
            get { return RequirementEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyRequirementPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }
    }
}
