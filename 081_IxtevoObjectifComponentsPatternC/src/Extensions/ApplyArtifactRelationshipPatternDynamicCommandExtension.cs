/*
 * Adds an apply-pattern submenu for ArtifactRelationship entities and takes its header from a
 * localization key on each read. Unlike the block, planned-system and system-context extensions,
 * it also overrides CanApplyPatternInOrganization to true. All other behaviour comes from
 * ApplyPatternDynamicCommandExtensionBase.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyArtifactRelationshipPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        // ReSharper disable once InconsistentNaming
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternArtifactRelationship";

        /// <inheritdoc />
        public override string EntityType => "Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship";

        /// <inheritdoc />
        public override string DevianceSubMenuName => LocalizationService.Localize(DevianceSubMenuNameLocalizationKey);

        /// <inheritdoc />
        public override bool CanApplyPatternInOrganization => true;
    }
}
