/*
 * Gives every TestCase the fixed fallback identifier prefix "TC", whatever its stereotype.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
    public class TestCaseIdentifierGenerationPrefixService : IdentifierGenerationPrefixServiceBase<TestCase>
    {
        /// <summary>
        /// Returns a fallback prefix for the specified <paramref name="stereoType"/>.
        /// </summary>
        public override bool TryGetIdentierPrefixFallback(EntityComponent.Entities.IStereoType stereoType, out string fallbackPrefix)
        {
            // The stereoType argument is never read, so the method returns "TC" and true for every
            // input, including null.
            fallbackPrefix = "TC";
            return true;
        }
    }
}
