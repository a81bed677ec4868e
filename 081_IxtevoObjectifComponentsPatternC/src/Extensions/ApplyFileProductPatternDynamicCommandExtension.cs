/*
 * Ties the shared apply-pattern command extension to file product entities. It supplies the type
 * id to filter on and the localized deviance sub-menu header.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyFileProductPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternFileProduct";

        private const string FileProductEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct";

        public override string EntityType
        {
            get { return FileProductEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyFileProductPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }

        /// <summary>
        /// Overriding to true makes the context check succeed with an active organization even when
        /// no project is active.
        /// </summary>
        public override bool CanApplyPatternInOrganization
        {
            get { return true; }
        }
    }
}
