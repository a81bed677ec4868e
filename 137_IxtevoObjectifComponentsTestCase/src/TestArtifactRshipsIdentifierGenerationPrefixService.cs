/*
 * Gives a fallback identifier prefix for artifact relationships, based on the relationship's
 * stereotype or any stereotype it derives from. When none of the known test-related stereotypes
 * match, the method reports failure with an empty prefix.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
    public class TestArtifactRshipsIdentifierGenerationPrefixService : IdentifierGenerationPrefixServiceBase<EntityComponent.Entities.ArtifactRelationship>
    {
        public override bool TryGetIdentierPrefixFallback(EntityComponent.Entities.IStereoType stereoType, out string fallbackPrefix)
        {
            // The checks run in order and the first match wins. A stereotype that derives from
            // both "Test" and "BugTestRship" therefore gets "T", not "BTR".
            if (stereoType.IsStereotypeOrSubStereotypeOf("Test"))
            {
                fallbackPrefix = "T";
                return true;
            }

            else if (stereoType.IsStereotypeOrSubStereotypeOf("AssociatedTestProjectUser"))
            {
                fallbackPrefix = "TPU";
                return true;
            }

            else if (stereoType.IsStereotypeOrSubStereotypeOf("TestStep"))
            {
                fallbackPrefix = "TS";
                return true;
            }

            else if (stereoType.IsStereotypeOrSubStereotypeOf("BugTestRship"))
            {
                fallbackPrefix = "BTR";
                return true;
            }

            else if (stereoType.IsStereotypeOrSubStereotypeOf("BugTestStepRship"))
            {
                fallbackPrefix = "BTSR";
                return true;
            }

            // When nothing matches, the method returns false and sets the out parameter to an
            // empty string, because C# requires it to be assigned.
            fallbackPrefix = string.Empty;
            return false;
        }
    }
}
