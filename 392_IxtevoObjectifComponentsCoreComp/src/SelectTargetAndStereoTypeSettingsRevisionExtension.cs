/*
 * Adds two lookups to the current settings wrapper that fetch its stored history and wrap each
 * matching revision in SelectTargetAndStereoTypeSettingsRevision. Both methods validate their
 * arguments first, then ask the wrapper's instance for revisions using the given session. They
 * keep only revisions whose subtype name equals the settings type's full name, so revisions of
 * other subtypes are dropped rather than wrapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions
{
    public static class SelectTargetAndStereoTypeSettingsRevisionExtension
    {
        public static SelectTargetAndStereoTypeSettingsRevision GetRevisionByRevisionPointId(this SelectTargetAndStereoTypeSettings wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // A revision point id of 0 counts as unset and is rejected; any other value, negative
            // included, is passed on.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Returns null both when no revision exists at that point and when the revision found
            // belongs to another subtype.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetAndStereoTypeSettings")
            {
                return new SelectTargetAndStereoTypeSettingsRevision(session, revision);
            }
            
            return null;
        }

        public static IList<SelectTargetAndStereoTypeSettingsRevision> GetRevisionsByRevisionTime(this SelectTargetAndStereoTypeSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // Equal start and end times are accepted; only a start later than the end throws.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            var retVal = new List<SelectTargetAndStereoTypeSettingsRevision>();
            // A wrapper without an instance yields an empty list instead of an exception.
            if (wrapper.Instance == null)
            {
                return retVal;
            }

            // The result keeps the order returned by the instance's query, minus the revisions
            // filtered out by subtype.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                                                     .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetAndStereoTypeSettings"))
            {
                retVal.Add(new SelectTargetAndStereoTypeSettingsRevision(session, revision));
            }

            return retVal;
        }
    }
}
