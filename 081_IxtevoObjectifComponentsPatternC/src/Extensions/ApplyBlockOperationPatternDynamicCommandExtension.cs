/*
 * Adds an apply-pattern submenu for BlockOperation entities, which are identified by the full
 * type-name string below. The header text is looked up by localization key each time
 * DevianceSubMenuName is read. Everything else comes from the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyBlockOperationPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        // ReSharper disable once InconsistentNaming
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternBlock";

        /// <inheritdoc />
        public override string EntityType => "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation";

        /// <inheritdoc />
        public override string DevianceSubMenuName => LocalizationService.Localize(DevianceSubMenuNameLocalizationKey);
    }
}
