/*
 * Ties the shared apply-pattern command extension to persona scenario entities. The base class
 * compares each entity's type id with PersonaScenarioEntityTypeId, and uses the localized
 * DevianceSubMenuName header when the context is not that scenario.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyPersonaScenarioPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternPersonaScenario";

        private const string PersonaScenarioEntityTypeId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario";

        public override string EntityType
        {
            get { return PersonaScenarioEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyPersonaScenarioPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }
    }
}
