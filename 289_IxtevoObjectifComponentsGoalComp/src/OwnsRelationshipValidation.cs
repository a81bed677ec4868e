using Ixtevo.RiaFramework.RiaServices;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    /// <summary>
    /// This extension validates the OwnsRelationship instances on creation. It checks if there is already a relationship between two nodes and if so returns an error.
    /// </summary>
    public class OwnsRelationshipValidation : EntityWrapperExtensionBase<OwnsRelationship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.NotifyOnValidation;
        }

        /// <summary>
        /// Rejects a second OwnsRelationship from one stakeholder to the same goal.
        /// </summary>
        public override string OnValidate(RiaSession session, OwnsRelationship ownsRelationship)
        {
            // Deleted relationships are skipped so that removing one is never blocked.
            if (ownsRelationship.IsEntityDeleted)
            {
                return string.Empty;
            }
            
            // Matches are compared by goal Id. A count above 1 means at least two links exist to
            // the same goal.
            int numberOfExistingRelationships = ownsRelationship.Stakeholder.OwnsRelationships.Count(
                cur => cur.TargetGoal.Id.Equals(ownsRelationship.TargetGoal.Id));

            string sourceStakeholderName = ownsRelationship.SourceStakeholder.Name;
            string targetElementName = ownsRelationship.TargetGoal.Name;

            if (numberOfExistingRelationships > 1)
            {
                // The arguments are the stakeholder name and then the goal name, after the
                // resource key.
                return string.Format("_MESSAGE_|OwnsRelationshipValidationExtension_Exceptions_RelationshipAlreadyExists|{0}|{1}", sourceStakeholderName, targetElementName);
            }

            return string.Empty;
        }
    }
}
