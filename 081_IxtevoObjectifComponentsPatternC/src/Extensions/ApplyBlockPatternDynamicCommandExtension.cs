/*
 * Ties the shared apply-pattern command extension to block entities. The base class offers
 * commands only for ids whose type id equals BlockEntityTypeId, and uses the localized
 * DevianceSubMenuName header when the context differs from the block.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyBlockPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternBlock";

        private const string BlockEntityTypeId = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block";

        public override string EntityType
        {
            get { return BlockEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyBlockPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }
    }
}
