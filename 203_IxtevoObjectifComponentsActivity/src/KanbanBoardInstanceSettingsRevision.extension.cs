namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions {
    
    
    /// <summary>
    /// Extension for KanbanBoardInstanceSettingsRevision. A class providing methods to handle revisions of KanbanBoardInstanceSettings
    /// using KanbanBoardInstanceSettingsRevision.
    /// </summary>
    public static class KanbanBoardInstanceSettingsRevisionExtension {
        
        /// <summary>
        /// Method for retrieving revision of an entity KanbanBoardInstanceSettings with given wrapper instance and
        /// revision point id.
        /// </summary>
        /// <param name="wrapper">The instance of KanbanBoardInstanceSettings wrapper need to be retrieved.
        /// instance. </param>
        /// <param name="session">The Ria session that the revision wrapper need to be get with. </param>
        /// <param name="revisionPointId">The revision point id of the KanbanBoardInstanceSettings which need to be 
        /// retrieved. </param>
        /// <return>Revision of KanbanBoardInstanceSettings with given wrapper instance and revision point id if 
        /// exists otherwise null.</return>
        public static global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardInstanceSettingsRevision GetRevisionByRevisionPointId(this global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoardInstanceSettings wrapper, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId) {
            // All three checks run before any lookup; null arguments throw ArgumentException, not
            // ArgumentNullException.
            if ((wrapper == null)) {
                throw new global::System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new global::System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // 0 is treated as an unset revision point id and rejected.
            if ((revisionPointId == 0)) {
                throw new global::System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            // The lookup runs on wrapper.Instance, so the result depends on the current element
            // the wrapper holds.
            global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision revision = global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
            // The settings wrapper is built only when the revision's SubtypeName matches this
            // exact text; a missing revision or one of another subtype gives null.
            if (((revision != null) 
                        && (revision.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoardInstanc" +
                            "eSettings"))) {
                return new global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardInstanceSettingsRevision(session, revision);
            }
            return null;
        }
        
        /// <summary>
        /// Method for retrieving all revisions of an entity KanbanBoardInstanceSettings with given wrapper instance 
        /// and between given start and end revision times.
        /// </summary>
        /// <param name="wrapper">The instance of KanbanBoardInstanceSettings wrapper need to be retrieved.
        /// instance. </param>
        /// <param name="session">The Ria session that the revision wrapper need to be get with. </param>
        /// <param name="startRevisionTime">The start revision time.  </param>
        /// <param name="endRevisionTime">The end revision time. </param>
        /// <return>All revisions of KanbanBoardInstanceSettings with given wrapper instance and between given start 
        /// and end revision times.</return>
        public static global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardInstanceSettingsRevision> GetRevisionsByRevisionTime(this global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoardInstanceSettings wrapper, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::System.DateTime startRevisionTime, global::System.DateTime endRevisionTime) {
            if ((wrapper == null)) {
                throw new global::System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new global::System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are allowed; only a start after the end is rejected.
            if ((startRevisionTime > endRevisionTime)) {
                throw new global::System.ArgumentException("Start revision time can\'t be bigger than end date.", "startRevisionTime");
            }
            global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardInstanceSettingsRevision> returnList = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardInstanceSettingsRevision>();
            // With no instance there is nothing to look up, so the empty list is returned rather
            // than an exception.
            if ((wrapper.Instance == null)) {
                return returnList;
            }
            // Revisions of other subtypes in the range are dropped, so the result holds only
            // KanbanBoardInstanceSettings revisions, in the order the lookup returns them.
            foreach (global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision el in global::System.Linq.Enumerable.Where(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime), el => (el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoa" +
                            "rdInstanceSettings"))) {
                // Every wrapper gets the caller's session, which its User getter uses for later
                // queries.
                returnList.Add(new global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardInstanceSettingsRevision(session, el));
            }
            return returnList;
        }
    }
}
