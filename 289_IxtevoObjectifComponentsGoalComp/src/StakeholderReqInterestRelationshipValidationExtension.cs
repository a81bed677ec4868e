/*
 * Flags a stakeholder interest relationship as a duplicate when the stakeholder already has
 * another interest relationship to the same target element. Matches are counted in the
 * stakeholder's StakeholderReqInterestRelationship collection by target Id. A duplicate produces a
 * pipe-delimited message key with two names. An empty string means no error.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    /// <summary>
    /// This extension validates the StakeholderReqInterestRelationship instances on creation. It checks if there is already a relationship between two nodes and if so returns an error.
    /// </summary>
    public class StakeholderReqInterestRelationshipValidationExtension : EntityWrapperExtensionBase<StakeholderReqInterestRelationship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.NotifyOnValidation;
        }

        public override string OnValidate(RiaSession session, StakeholderReqInterestRelationship stakeholderReqInterestRelationship)
        {
            // A deleted relationship is always accepted, so removing a duplicate does not fail
            // validation.
            if (stakeholderReqInterestRelationship.IsEntityDeleted)
            {
                return string.Empty;
            }

            // Counting is by target element Id; one match (count 1) passes, while two
            // relationships to the same target give a count of 2 and an error.
            var numberOfExistingRelationships = stakeholderReqInterestRelationship.Stakeholder.StakeholderReqInterestRelationship.Count(cur =>
                cur.TargetElement.Id.Equals(stakeholderReqInterestRelationship.TargetElement.Id));

            string stakeholderName = stakeholderReqInterestRelationship.Stakeholder.Name;
            string sourceElementName = stakeholderReqInterestRelationship.TargetElement.Name;

            if (numberOfExistingRelationships > 1)
            {
                // The target element's name fills {0} and the stakeholder's name fills {1}, so the
                // target comes first in the message.
                return string.Format("_MESSAGE_|StakeholderReqInterestRelationshipValidationExtension_Exceptions_RelationshipAlreadyExists|{0}|{1}", sourceElementName,
                    stakeholderName);
            }
            
            return string.Empty;
        }
    }
}
