/*
 * Checks and reacts to deletion of a containment link between two requirements, where the source
 * requirement contains the target. OnValidate runs three checks in order and returns the first
 * failure as a pipe-separated message key followed by its arguments, or an empty string when the
 * link passes. The checks are: both ends belong to the same project, no second link joins the same
 * pair, and the link does not form a cycle. The cycle check is HasParentRequirement, which climbs
 * from the source through incoming containment links looking for the target. OnDelete does nothing
 * but flag the target requirement's PlannedWorkload as changed.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    
    public class ContainsReqRshpValidation : EntityWrapperExtensionBase<ContainsReqRship> {
        
        public override EntityExtensionType GetExtensionType() {
            // The two flags are combined, so this extension asks for both validation and delete
            // callbacks.
            return EntityExtensionType.Validation | EntityExtensionType.Delete;
        }
        
        public override string OnValidate(RiaSession session, ContainsReqRship containsReqRship) {
            if (containsReqRship.IsEntityDeleted) {
                return string.Empty;
            }
            Requirement source = containsReqRship.SourceRequirement;
            Requirement target = containsReqRship.TargetRequirement;
            Ixtevo.Objectif.Components.EntityComponent.Entities.Project sourceProject = source.Instance.GetProject();
            Ixtevo.Objectif.Components.EntityComponent.Entities.Project targetProject = target.Instance.GetProject();
            // This check fires only when both projects are known. If either requirement has no
            // project, the link passes this step.
            if (((sourceProject != null) 
                        && ((targetProject != null) 
                        && (sourceProject.Id != targetProject.Id)))) {
                return ("_MESSAGE_|ContainsReqRshpValidation_Exceptions_CrossProject");
            }
            // Excluding the link's own Id stops it from matching itself. Only a second link with
            // the same source and target counts as a duplicate.
            if (source.ChildContainsReqRships.Any((c) => ((c.Id != containsReqRship.Id) 
                        && ((c.SourceRequirement.Id == source.Id) 
                        && (c.TargetRequirement.Id == target.Id))))) {
                return string.Format("_MESSAGE_|ContainsReqRshpValidation_Exceptions_ContainsRshpAlreadyExists|{0}|{1}", target.Name, source.Name);
            }
            List<long> checkedRequirements = new List<long>();
            // Example: A already contains B, and a new link makes B contain A, so the source is B
            // and the target is A. B's incoming link comes from A, which is the target, so the
            // call returns true and the link is rejected.
            if (HasParentRequirement(containsReqRship.SourceRequirement, containsReqRship.TargetRequirement.Id, ref checkedRequirements)) {
                return ("_MESSAGE_|ContainsReqRshpValidation_Exceptions_RecursiveRshpNA");
            }
            return string.Empty;
        }
        
        public override void OnDelete(RiaSession session, ContainsReqRship entity) {
            // A missing link, a missing source or a deleted source skips the workload refresh.
            if (((entity == null) 
                        || ((entity.SourceRequirement == null) 
                        || entity.SourceRequirement.IsEntityDeleted))) {
                return;
            }
            if ((entity.TargetRequirement != null)) {
                // The target has lost its container, so its PlannedWorkload is announced as
                // changed.
                entity.TargetRequirement.EntityUpdated("PlannedWorkload");
            }
        }

        /// <summary>
        /// Walks recursively up through incoming containment links from sourceRequirement and
        /// returns true as soon as any ancestor's Id equals targetRequirementId. The list of
        /// visited Ids makes each requirement be expanded at most once, so shared ancestors or
        /// existing cycles cannot cause endless recursion.
        /// </summary>
        internal static bool HasParentRequirement(Requirement sourceRequirement, long targetRequirementId, ref List<long> alreadyCheckedRequirementIds) {
            if (alreadyCheckedRequirementIds.Contains(sourceRequirement.Id)) {
                return false;
            }

            alreadyCheckedRequirementIds.Add(sourceRequirement.Id);

            foreach (ContainsReqRship rel in sourceRequirement.IncomingContainsReqRship) {
                if (rel.SourceRequirement.Id == targetRequirementId) {
                    return true;
                }

                if (HasParentRequirement(rel.SourceRequirement, targetRequirementId, ref alreadyCheckedRequirementIds)) {
                    return true;
                }
            }

            return false;
        }
    }
}
