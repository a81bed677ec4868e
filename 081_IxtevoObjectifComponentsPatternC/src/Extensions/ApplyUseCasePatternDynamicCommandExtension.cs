/*
 * Ties the shared apply-pattern command extension to use case entities. It supplies the type id to
 * filter on and the localized header that the base class uses for the deviance sub-menu.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyUseCasePatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternUseCase";

        private const string UseCaseEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";

        public override string EntityType
        {
            get { return UseCaseEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyUseCasePatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }
    }
}
