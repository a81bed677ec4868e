using System;

using System.Collections.Generic;

using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions {
    /// <summary>
    /// Extender to entity wrappers and entity revision wrappers for revision related utility methods.
    /// </summary>
    public static class BlockDiagramLaneRevisionExtension {
        /// <summary>
        /// Gets the revisions by using existing revision point id by instance revision point id revisions are copied if wrapper instance becomes new revision later.
        /// </summary>
        /// <param name="wrapper">The extended wrapper.</param>
        /// <param name="session">Session under which the query is executed.</param>
        /// <param name="revisionPointId">RevisionPoint identifier.</param>
        public static BlockDiagramLaneRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId) {
            if(null == wrapper) {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if(null == session) {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Zero is the default value of long, so it is rejected as an unset revision point
            // rather than sent as an identifier.
            if(revisionPointId == default(long)) {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            var entity = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The entity is wrapped only when its subtype name matches this lane type exactly. A
            // missing entity or any other subtype gives null, not an exception, so callers must
            // check the result.
            if(null != entity && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane") {
                return new BlockDiagramLaneRevision(session, entity);
            }

            return null;
        }

        /// <summary>
        /// Gets the revisions by revision time.
        /// </summary>
        /// <param name="wrapper">The extended wrapper.</param>
        /// <param name="session">Session under which the query is executed.</param>
        /// <param name="startRevisionTime">The start revision time.</param>
        /// <param name="endRevisionTime">The end revision time.</param>
        public static IList<BlockDiagramLaneRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) {
            if(null == wrapper) {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if(null == session) {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Equal start and end times pass this check, so a single instant is a valid range.
            if(startRevisionTime > endRevisionTime) {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<BlockDiagramLaneRevision> revisions = new System.Collections.Generic.List<BlockDiagramLaneRevision>();
            // A wrapper with no underlying instance has no history, so the caller gets an empty
            // list rather than null.
            if(null == wrapper.Instance) {
                return revisions;
            }

            // Revisions of other subtypes are dropped so that every element can be wrapped as a
            // lane revision. The list is filled right away, so the query runs once here under the
            // given session.
            var entities = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane");
            foreach(var entity in entities) {
                revisions.Add(new BlockDiagramLaneRevision(session, entity));
            }

            return revisions;
        }
    }
}
