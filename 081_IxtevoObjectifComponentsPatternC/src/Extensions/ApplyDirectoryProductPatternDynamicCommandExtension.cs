/*
 * Ties the shared apply-pattern command extension to directory product entities. It supplies the
 * type id to filter on and the localized header for the deviance sub-menu.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyDirectoryProductPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternDirectoryProduct";

        private const string DirectoryProductEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct";

        public override string EntityType
        {
            get { return DirectoryProductEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyDirectoryProductPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }

        /// <summary>
        /// True means the commands may show with only an active organization and no active project;
        /// the base class's context checks read this flag.
        /// </summary>
        public override bool CanApplyPatternInOrganization
        {
            get { return true; }
        }
    }
}
