/*
 * Wraps the stored revisions of a UseCaseDerivedReqLink wrapper's Instance as
 * UseCaseDerivedReqLinkRevision objects, using a RiaSession for both the lookup and the new
 * wrappers. Revisions are found either by a single revision point id or by a time window.
 * Arguments are checked first, with an ArgumentException for each bad value. Revisions whose
 * SubtypeName differs from this wrapper's fully qualified type name are discarded.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    public static class UseCaseDerivedReqLinkRevisionExtension
    {
        public static UseCaseDerivedReqLinkRevision GetRevisionByRevisionPointId(this UseCaseDerivedReqLink wrapper,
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

            // Only the value zero is rejected as unset.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // A null revision and a revision recorded under another subtype both make the method
            // return null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink")
            {
                return new UseCaseDerivedReqLinkRevision(session, revision);
            }

            return null;
        }

        public static IList<UseCaseDerivedReqLinkRevision> GetRevisionsByRevisionTime(
            this UseCaseDerivedReqLink wrapper, RiaSession session, System.DateTime startRevisionTime,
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

            // The check allows start and end to be equal, so a zero-length window is valid.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.",
                    nameof(startRevisionTime));
            }

            IList<UseCaseDerivedReqLinkRevision> result = new List<UseCaseDerivedReqLinkRevision>();

            // A wrapper without an Instance gives an empty list rather than null.
            if (wrapper.Instance == null)
            {
                return result;
            }

            var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
            // Matching uses exact string equality on the fully qualified type name, so every other
            // subtype is left out of the result.
            foreach (var revision in revisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink"))
            {
                result.Add(new UseCaseDerivedReqLinkRevision(session, revision));
            }


            return result;
        }
    }
}
