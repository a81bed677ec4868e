/*
 * Retrieves historical revisions of a RequirementsDiagramReference wrapper's Instance through a
 * RiaSession and wraps them as RequirementsDiagramReferenceRevision objects. Revisions can be
 * looked up either by revision point id or by a start and end time. Null wrappers and null
 * sessions throw ArgumentException. Only revisions whose SubtypeName equals this wrapper's fully
 * qualified type name are returned, so revisions of other subtypes are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    public static class RequirementsDiagramReferenceRevisionExtension
    {
        public static RequirementsDiagramReferenceRevision GetRevisionByRevisionPointId(this RequirementsDiagramReference wrapper,
            RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is treated as an unset id. Negative values are not rejected here.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // Instance is not checked for null in this method, unlike the time-range lookup below.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // For example, if the stored revision's SubtypeName names a different wrapper type,
            // the method returns null even though a revision exists.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference")
            {
                return new RequirementsDiagramReferenceRevision(session, revision);
            }

            return null;
        }

        public static IList<RequirementsDiagramReferenceRevision> GetRevisionsByRevisionTime(
            this RequirementsDiagramReference wrapper, RiaSession session, System.DateTime startRevisionTime,
            System.DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // A start equal to the end is accepted, and only a start strictly after the end
            // throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.",
                    nameof(startRevisionTime));
            }

            IList<RequirementsDiagramReferenceRevision> result = new List<RequirementsDiagramReferenceRevision>();

            // With no Instance, the method returns an empty list instead of querying.
            if (wrapper.Instance == null)
            {
                return result;
            }

            var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
            foreach (var revision in revisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference"))
            {
                // Each kept revision is wrapped with the same session that was used to fetch it.
                result.Add(new RequirementsDiagramReferenceRevision(session, revision));
            }


            return result;
        }
    }
}
