/*
 * Ties the shared apply-pattern command extension to persona entities. It supplies the type id
 * that selected ids must match, and a localized header that the base class shows when the context
 * view model is a different element.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyPersonaPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternPersona";

        private const string PersonaEntityTypeId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona";

        public override string EntityType
        {
            get { return PersonaEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyPersonaPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }
    }
}
