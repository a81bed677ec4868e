/*
 * Adds two extension methods to a DependsReqRship wrapper that fetch its historical revisions and
 * wrap them as DependsReqRshipRevision. One method looks up a single revision point and the other
 * returns every revision in a time window. Both first validate their arguments, throwing
 * ArgumentException for null ones. They then ask the wrapper's Instance for revisions and drop any
 * whose SubtypeName is not the DependsReqRship type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    public static class DependsReqRshipRevisionExtension
    {
        public static DependsReqRshipRevision GetRevisionByRevisionPointId(this DependsReqRship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero counts as an unset revision point; any other value, including a negative one,
            // is passed on.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Null is returned both when no revision exists at that point and when the revision
            // found has another subtype.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship")
            {
                return new DependsReqRshipRevision(session, revision);
            }
            return null;
        }

        public static IList<DependsReqRshipRevision> GetRevisionsByRevisionTime(this DependsReqRship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are allowed; only a reversed window is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            var revisions = new List<DependsReqRshipRevision>();

            // A wrapper with no instance yields an empty list rather than an exception.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Revisions of other subtypes are skipped, and the rest keep the order the instance
            // returned them in.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship"))
            {
                revisions.Add(new DependsReqRshipRevision(session, revision));
            }
            return revisions;
        }
    }
}
