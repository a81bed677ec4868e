/*
 * Ties the shared apply-pattern command extension to class entities. It supplies the type id that
 * the base class compares with each EntityId.EntityTypeId, and the localized header used when the
 * menu's context is not the class itself.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyClassPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternClass";

        private const string ClassEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass";

        public override string EntityType
        {
            get { return ClassEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyClassPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }
    }
}
