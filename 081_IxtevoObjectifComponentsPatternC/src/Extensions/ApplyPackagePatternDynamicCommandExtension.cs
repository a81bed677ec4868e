/*
 * Configures the apply-pattern command for package entities: it targets the IPackage entity type,
 * takes its submenu header from a localized resource key, and allows applying the pattern in an
 * organization.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyPackagePatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternPackage";

        public override string EntityType => "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";

        public override string DevianceSubMenuName => LocalizationService.Localize(DevianceSubMenuNameLocalizationKey);

        public override bool CanApplyPatternInOrganization => true;
    }
}
