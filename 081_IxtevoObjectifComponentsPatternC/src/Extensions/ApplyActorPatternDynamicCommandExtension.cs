/*
 * Ties the shared apply-pattern command extension to actor entities. It names the type id that
 * entity ids must carry to get pattern commands, and the localized header shown when the menu is
 * opened from a context other than that actor.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyActorPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternActor";

        private const string ActorEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor";

        public override string EntityType
        {
            get { return ActorEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyActorPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }
    }
}
