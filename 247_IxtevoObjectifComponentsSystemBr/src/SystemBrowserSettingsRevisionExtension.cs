/*
 * Lets a SystemBrowserSettings wrapper reach its history, either one revision by revision point id
 * or all revisions within a time window. Both methods validate their arguments and ask the wrapped
 * instance for raw element revisions. They keep only revisions whose subtype name is the
 * SystemBrowserSettings type and wrap each in a SystemBrowserSettingsRevision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappersRevisions
{
    public static class SystemBrowserSettingsRevisionExtension
    {
        public static SystemBrowserSettingsRevision GetRevisionByRevisionPointId(this SystemBrowserEntityWrappers.SystemBrowserSettings wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // A revision point id of 0 is treated as unset and rejected. A revision of another
            // subtype, or no revision at all, gives null instead of an exception.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers.SystemBrowserSettings")
                return new SystemBrowserSettingsRevision(session, revision);
            return null;
        }

        public static IList<SystemBrowserSettingsRevision> GetRevisionsByRevisionTime(this SystemBrowserEntityWrappers.SystemBrowserSettings wrapper,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // Equal start and end times are allowed; only a start later than the end is rejected.
            // A wrapper whose Instance is null yields an empty list instead of an error.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            IList<SystemBrowserSettingsRevision> result = new List<SystemBrowserSettingsRevision>();
            if (wrapper.Instance == null) return result;
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el =>
                el.SubtypeName == "Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers.SystemBrowserSettings"))
            {
                result.Add(new SystemBrowserSettingsRevision(session, revision));
            }
            return result;
        }
    }
}
