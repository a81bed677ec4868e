/*
 * Adds two extension methods that turn the stored revisions of a ReqDescriptiveUrl wrapper's
 * Instance into ReqDescriptiveUrlRevision objects. One method fetches a single revision by
 * revision point id, and the other fetches every matching revision between two times. Arguments
 * are checked before anything is queried. Results are then narrowed to revisions whose SubtypeName
 * is exactly this wrapper's fully qualified type name.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    public static class ReqDescriptiveUrlRevisionExtension
    {
        public static ReqDescriptiveUrlRevision GetRevisionByRevisionPointId(this ReqDescriptiveUrl wrapper,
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

            // A zero id counts as unset and throws ArgumentException. Any other long value,
            // including a negative one, is passed on.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The exact string match drops revisions recorded for other subtypes, so such a
            // revision yields null just like a missing one.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ReqDescriptiveUrl")
            {
                return new ReqDescriptiveUrlRevision(session, revision);
            }

            return null;
        }

        public static IList<ReqDescriptiveUrlRevision> GetRevisionsByRevisionTime(
            this ReqDescriptiveUrl wrapper, RiaSession session, System.DateTime startRevisionTime,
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

            // The window may be a single instant, because start equal to end passes this check.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.",
                    nameof(startRevisionTime));
            }

            IList<ReqDescriptiveUrlRevision> result = new List<ReqDescriptiveUrlRevision>();

            // An absent Instance ends the call early with the empty list created above.
            if (wrapper.Instance == null)
            {
                return result;
            }

            var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
            // Where filters with exact, case-sensitive string equality against the fully qualified
            // type name.
            foreach (var revision in revisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ReqDescriptiveUrl"))
            {
                result.Add(new ReqDescriptiveUrlRevision(session, revision));
            }


            return result;
        }
    }
}
