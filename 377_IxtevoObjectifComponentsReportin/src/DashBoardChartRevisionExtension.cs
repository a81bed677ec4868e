namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions {

    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServices;
    using ReportingComponent.ReportingEntityWrapper;

    /// <summary>
    /// Chart counterpart of the dashboard lookups, with the same argument rules and the same
    /// subtype filter.
    /// </summary>
    public static class DashBoardChartRevisionExtension {
        /// <returns>DashBoardChartRevision</returns>
        /// <param name="wrapper">DomainEntityWrapper on which the extension method is called.</param>
        /// <param name="session">RiaSession which is needed for revision queries.</param>
        /// <param name="revisionPointId">RevisionPointId at which the revision of the wrapper is to be found.</param>
        /// <generated>
        /// Returns the wrapper revision at the revision point id.
        /// </generated>
        public static DashBoardChartRevision GetRevisionByRevisionPointId(this DashBoardChart wrapper, RiaSession session, long revisionPointId) {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // Zero is the "not set" value for a revision point id and is refused before any query
            // runs.
            if (revisionPointId == default(long)) throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            // Instance is read without a null check here, so a wrapper with no instance fails on
            // this line, while the time-span lookup returns an empty list for the same case.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if ((revision != null) && (revision.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart")) {
                return new DashBoardChartRevision(session, revision);
            }
            return null;
        }

        /// <returns>IList&lt;DashBoardChartRevision&gt;</returns>
        /// <param name="wrapper">DomainEntityWrapper on which the extension method is called.</param>
        /// <param name="session">RiaSession which is needed for revision queries.</param>
        /// <param name="startRevisionTime">Start of the time interval in which revisions shall be found. Inclusive.</param>
        /// <param name="endRevisionTime">End of the time interval in which revisions shall be found. Exclusive.</param>
        /// <generated>
        /// Returns all revisions of the wrapper in a given interval.
        /// </generated>
        public static IList<DashBoardChartRevision> GetRevisionsByRevisionTime(this DashBoardChart wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // Only a reversed span is rejected; a span whose start equals its end passes this
            // check.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            IList<DashBoardChartRevision> result = new List<DashBoardChartRevision>();
            if (wrapper.Instance == null) return result;
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)) {
                // The exact subtype string must match; revisions of other types in the same
                // history are dropped.
                if (revision.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart") {
                    result.Add(new DashBoardChartRevision(session, revision));
                }
            }
            return result;
        }

    }

}
