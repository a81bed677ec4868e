/*
 * Validates a derived-requirement relationship. It returns an empty string when the relationship
 * is valid, or a message-key string with its arguments when it is not. Deleted relationships are
 * not checked. It first rejects a second link between the same source and target. It then walks
 * upward through the source's incoming relationships and rejects the link if the target is already
 * an ancestor, since that would close a cycle.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    public class DerivedReqRshipValidationExtension : EntityWrapperExtensionBase<DerivedReqRship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(RiaSession session, DerivedReqRship derivedReqRship)
        {
            if (derivedReqRship.IsEntityDeleted)
            {
                return string.Empty;
            }
        
            // Counting above one, not zero, allows one matching entry, such as this relationship
            // itself. Two links from A to B give a count of 2 and fail.
            if (derivedReqRship.SourceRequirement.OutgoingDerivedReqRships.Count(cur => cur.TargetRequirement.Id.Equals(derivedReqRship.TargetRequirement.Id)) > 1)
            {
                return string.Format("_MESSAGE_|DerivedReqRshipValidationExtension_Exceptions_RelationshipAlreadyExists|{0}|{1}", derivedReqRship.TargetRequirement.Name, derivedReqRship.SourceRequirement.Name);
            }
        
            var alreadyCheckedRequirementIds = new List<long>();

            if (IsDerivedFromRequirement(derivedReqRship.SourceRequirement, derivedReqRship.TargetRequirement.Id, ref alreadyCheckedRequirementIds))
            {
                return "_MESSAGE_|DerivedReqRshipValidationExtension_Exceptions_CircularDependenciesNotAllowed";
            }
        
            return string.Empty;
        }

        /// <summary>
        /// Depth-first search over incoming links. Example: given an existing link A→B, validating
        /// B→A visits B, finds A as the source of an incoming link, and returns true.
        /// </summary>
        private static bool IsDerivedFromRequirement(Requirement sourceRequirement, long targetRequirementId, ref List<long> alreadyCheckedRequirementIds)
        {
            // The visited list expands a shared ancestor only once and stops endless recursion on
            // cycles that already exist.
            if (alreadyCheckedRequirementIds.Contains(sourceRequirement.Id))
            {
                return false;
            }
        
            alreadyCheckedRequirementIds.Add(sourceRequirement.Id);
        
            foreach (DerivedReqRship connectedDerivedReqRships in sourceRequirement.IncomingDerivedReqRships)
            {
                if (connectedDerivedReqRships.SourceRequirement.Id == targetRequirementId)
                {
                    return true;
                }
        
                if (IsDerivedFromRequirement(connectedDerivedReqRships.SourceRequirement, targetRequirementId, ref alreadyCheckedRequirementIds))
                {
                    return true;
                }
            }
        
            return false;
        }
    }
}
