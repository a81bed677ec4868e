/*
 * Gives a fallback identifier prefix for artifacts, but only for the "TestSetExecution" stereotype
 * and any stereotype derived from it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
    public class TestArtifactsIdentifierGenerationPrefixService : IdentifierGenerationPrefixServiceBase<EntityComponent.Entities.Artifact>
    {
        public override bool TryGetIdentierPrefixFallback(EntityComponent.Entities.IStereoType stereoType, out string fallbackPrefix)
        {
            if (stereoType.IsStereotypeOrSubStereotypeOf("TestSetExecution"))
            {
                fallbackPrefix = "TSE";
                return true;
            }

            // Any other stereotype gets an empty prefix and a false result.
            fallbackPrefix = string.Empty;
            return false;
        }
    }
}
