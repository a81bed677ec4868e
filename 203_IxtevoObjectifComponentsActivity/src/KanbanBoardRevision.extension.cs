namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions {
    
    
    /// <summary>
    /// Extension for KanbanBoardRevision. A class providing methods to handle revisions of KanbanBoard
    /// using KanbanBoardRevision.
    /// </summary>
    public static class KanbanBoardRevisionExtension {
        
        /// <summary>
        /// Method for retrieving revision of an entity KanbanBoard with given wrapper instance and
        /// revision point id.
        /// </summary>
        /// <param name="wrapper">The instance of KanbanBoard wrapper need to be retrieved.
        /// instance. </param>
        /// <param name="session">The Ria session that the revision wrapper need to be get with. </param>
        /// <param name="revisionPointId">The revision point id of the KanbanBoard which need to be 
        /// retrieved. </param>
        /// <return>Revision of KanbanBoard with given wrapper instance and revision point id if 
        /// exists otherwise null.</return>
        public static global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardRevision GetRevisionByRevisionPointId(this global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard wrapper, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId) {
            // These checks throw ArgumentException, not ArgumentNullException, even for null
            // arguments.
            if ((wrapper == null)) {
                throw new global::System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new global::System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // A revision point id of 0 is taken to mean not set and is rejected before any lookup.
            if ((revisionPointId == 0)) {
                throw new global::System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision revision = global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
            // The revision is wrapped only if it is still a KanbanBoard subtype; a missing
            // revision, or one of another subtype, gives null.
            if (((revision != null) 
                        && (revision.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard"))) {
                return new global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardRevision(session, revision);
            }
            return null;
        }
        
        /// <summary>
        /// Method for retrieving all revisions of an entity KanbanBoard with given wrapper instance 
        /// and between given start and end revision times.
        /// </summary>
        /// <param name="wrapper">The instance of KanbanBoard wrapper need to be retrieved.
        /// instance. </param>
        /// <param name="session">The Ria session that the revision wrapper need to be get with. </param>
        /// <param name="startRevisionTime">The start revision time.  </param>
        /// <param name="endRevisionTime">The end revision time. </param>
        /// <return>All revisions of KanbanBoard with given wrapper instance and between given start 
        /// and end revision times.</return>
        public static global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardRevision> GetRevisionsByRevisionTime(this global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard wrapper, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::System.DateTime startRevisionTime, global::System.DateTime endRevisionTime) {
            if ((wrapper == null)) {
                throw new global::System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new global::System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are accepted; only a reversed range is rejected.
            if ((startRevisionTime > endRevisionTime)) {
                throw new global::System.ArgumentException("Start revision time can\'t be bigger than end date.", "startRevisionTime");
            }
            global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardRevision> returnList = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardRevision>();
            // A wrapper with no instance has no history to search, so an empty list is returned
            // instead of an exception.
            if ((wrapper.Instance == null)) {
                return returnList;
            }
            // Revisions in the range whose SubtypeName is not KanbanBoard are left out, so the
            // list can be shorter than the element's full history.
            foreach (global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision el in global::System.Linq.Enumerable.Where(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime), el => (el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard"))) {
                returnList.Add(new global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.KanbanBoardRevision(session, el));
            }
            return returnList;
        }
    }
}
