/*
 * Reports an error when a context element relationship duplicates another one from the same system
 * context element to the same planned system. Matches are counted in the source element's
 * ContextRelationships. An error is returned as a pipe-delimited message key followed by the two
 * names. An empty string means the relationship passes.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    /// <summary>
    /// This extension validates the ContextElementRelationship instances on creation. It checks if there is already a relationship between two nodes and if so returns an error.
    /// </summary>
    public class ContextElementRelationshipValidationExtension : EntityWrapperExtensionBase<ContextElementRelationship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.NotifyOnValidation;
        }

        public override string OnValidate(RiaSession session, ContextElementRelationship contextElementRelationship)
        {
            // Deleted relationships skip the check, so deleting one of two duplicates reports
            // nothing.
            if (contextElementRelationship.IsEntityDeleted)
            {
                return string.Empty;
            }
            // Matching is by planned system Id, not by reference; a lone match such as the
            // relationship itself (count 1) passes, while a second one (count 2) triggers the
            // error below.
            var numberOfExistingRelationships = contextElementRelationship.SystemContextElement.ContextRelationships.Count(
                cur => cur.PlannedSystem.Id.Equals(contextElementRelationship.PlannedSystem.Id));

            string sourceElementName = contextElementRelationship.SystemContextElement.Name;
            string targetElementName = contextElementRelationship.PlannedSystem.Name;

            if (numberOfExistingRelationships > 1)
            {
                // The source element name fills {0} and the planned system name fills {1}.
                return
                    string.Format(
                        "_MESSAGE_|ContextElementRelationshipValidationExtension_Exceptions_RelationshipAlreadyExists|{0}|{1}",
                        sourceElementName, targetElementName);
            }

            return string.Empty;
        }
    }
}
