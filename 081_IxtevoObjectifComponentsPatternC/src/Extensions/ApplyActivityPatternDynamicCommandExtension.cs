/*
 * Ties the shared apply-pattern command extension to activity entities. It gives the entity type
 * id that selected ids must match, and a localized sub-menu header that the base class uses when
 * the context view model is not the activity itself.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyActivityPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternActivity";

        private const string ActivityEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";

        public override string EntityType
        {
            get { return ActivityEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyActivityPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }
    }
}
