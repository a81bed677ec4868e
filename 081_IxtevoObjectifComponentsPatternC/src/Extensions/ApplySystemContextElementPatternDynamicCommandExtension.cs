/*
 * Adds an apply-pattern submenu for SystemContextElement entities, which are identified by the
 * full type-name string below. The header text is looked up by localization key each time
 * DevianceSubMenuName is read. All other behaviour comes from the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplySystemContextElementPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        // ReSharper disable once InconsistentNaming
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternSystemContextElement";

        /// <inheritdoc />
        public override string EntityType => "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement";

        /// <inheritdoc />
        public override string DevianceSubMenuName => LocalizationService.Localize(DevianceSubMenuNameLocalizationKey);
    }
}
