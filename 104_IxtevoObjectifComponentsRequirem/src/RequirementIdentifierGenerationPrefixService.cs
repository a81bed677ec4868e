/*
 * Supplies the fallback identifier prefix for requirements from their stereotype, and
 * TryGetIdentierPrefixFallback always reports success. Hierarchy checks run in a fixed order and
 * the first match wins. A stereotype under both Constraint and Bug therefore gets "CON". The
 * "JIRA_" name test applies only when none of the six hierarchy checks match, and "REQ" is the
 * default.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
    public class RequirementIdentifierGenerationPrefixService : IdentifierGenerationPrefixServiceBase<Requirement>
    {
        /// <summary>
        /// Always returns true with a non-null prefix, since every path of
        /// GetIdentierPrefixFallback ends in a string literal.
        /// </summary>
        public override bool TryGetIdentierPrefixFallback(IStereoType stereoType, out string fallbackPrefix)
        {
            fallbackPrefix = GetIdentierPrefixFallback(stereoType);
            return true;
        }

        /// <summary>
        /// Public and static so the mapping can be used without an instance.
        /// </summary>
        public static string GetIdentierPrefixFallback(IStereoType stereoType)
        {
            if (stereoType.IsStereotypeOrSubStereotypeOf("Constraint"))
            {
                return "CON";
            }

            if(stereoType.IsStereotypeOrSubStereotypeOf("FunctionalRequirement"))
            {
                return "FR";
            }

            if (stereoType.IsStereotypeOrSubStereotypeOf("QualityRequirement"))
            {
                return "QR";
            }

            if (stereoType.IsStereotypeOrSubStereotypeOf("UserStory"))
            {
                return "US";
            }

            if (stereoType.IsStereotypeOrSubStereotypeOf("Issue"))
            {
                return "I";
            }

            if (stereoType.IsStereotypeOrSubStereotypeOf("Bug"))
            {
                return "BUG";
            }
            
            // Unlike the checks above, this looks at the stereotype's own name, not its ancestors.
            // "JIRA_Task" with no matching ancestor gives "J", but "JIRA_Bug" deriving from Bug
            // gives "BUG".
            if (stereoType.Name.StartsWith("JIRA_"))
            {
                return "J";
            }

            // Reached for any stereotype matching none of the rules above.
            return "REQ";
        }
    }}
