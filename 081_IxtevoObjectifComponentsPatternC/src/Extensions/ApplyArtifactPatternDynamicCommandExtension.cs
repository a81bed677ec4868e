/*
 * Ties the shared apply-pattern command extension to artifact entities. It supplies the type id to
 * filter on and a localized header for the deviance sub-menu.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyArtifactPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternArtifact";

        private const string ArtifactEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact";

        public override string EntityType
        {
            get { return ArtifactEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyArtifactPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }

        /// <summary>
        /// Returning true lets artifact commands appear when no project is active, provided an
        /// organization is active.
        /// </summary>
        public override bool CanApplyPatternInOrganization
        {
            get { return true; }
        }
    }
}
