/*
 * Ties the shared apply-pattern command extension to test case entities. It supplies the type id
 * compared with each EntityId.EntityTypeId, and a localized header used when the context view
 * model is not the test case.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyTestCasePatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternTestCase";

        private const string TestCaseEntityTypeId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";

        public override string EntityType
        {
            get { return TestCaseEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyTestCasePatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }
    }
}
