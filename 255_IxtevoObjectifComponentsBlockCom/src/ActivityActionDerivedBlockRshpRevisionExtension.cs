using System;
using System.Collections.Generic;
using System.Linq;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// Extension methods to the <see cref="ActivityActionDerivedBlockRshp"/> domain entity wrapper
    /// to access revisions of the same Block element.
    /// </summary>
    public static class ActivityActionDerivedBlockRshpRevisionExtension
    {
        /// <summary>
        /// Gets revision of <see cref="ActivityActionDerivedBlockRshp"/> domain entity wrapper by revision point. <para></para>
        /// </summary>
        /// <returns> Revision by revision point or NULL, if element does not exist at given revision point time. </returns>
        /// <param name="wrapper"> domain entity wrapper instance </param>
        /// <param name="session"> RiaSession object </param>
        /// <param name="revisionPointId"> identifier of revision point for filtering </param>
        public static ActivityActionDerivedBlockRshpRevision GetRevisionByRevisionPointId(this ActivityActionDerivedBlockRshp wrapper, RiaSession session, long revisionPointId)
        {
            // Null arguments raise ArgumentException rather than ArgumentNullException, so callers
            // catching by type must catch the base exception.
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Zero is treated as "no revision point", so it is rejected instead of being passed to
            // the lookup.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            // A null Instance on the wrapper is not checked here, unlike the time-range method,
            // which returns an empty list in that case.
            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The stored revision may belong to a different subtype of the same base entity; only
            // the exact subtype name matches, so a sibling subtype yields null rather than a
            // wrongly typed wrapper.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ActivityActionDerivedBlockRshp")
            {
                return new ActivityActionDerivedBlockRshpRevision(session, element);
            }
            return null;
        }

        /// <summary>
        /// Gets list of revisions of <see cref="ActivityActionDerivedBlockRshp"/> domain entity wrapper between given datetimes. <para></para>
        /// </summary>
        /// <returns>List of element revisions</returns>
        /// <param name="wrapper"> domain entity wrapper instance </param>
        /// <param name="session"> RiaSession object </param>
        /// <param name="startRevisionTime"> Start time of revision filtering range </param>
        /// <param name="endRevisionTime"> End time of revision filtering range </param>
        public static IList<ActivityActionDerivedBlockRshpRevision> GetRevisionsByRevisionTime(this ActivityActionDerivedBlockRshp wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Equal start and end times are allowed, so a single instant is a valid range.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<ActivityActionDerivedBlockRshpRevision> revisions = new List<ActivityActionDerivedBlockRshpRevision>();

            // An unbound wrapper has no history; returning an empty list keeps callers free of
            // null checks.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Revisions whose subtype name differs are dropped, so the result can be shorter than
            // the underlying history, or empty.
            foreach (var element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((EntityRevisions.IDomainDependencyRevision el) => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ActivityActionDerivedBlockRshp"))
                revisions.Add(new ActivityActionDerivedBlockRshpRevision(session, element));

            return revisions;
        }
    }
}
