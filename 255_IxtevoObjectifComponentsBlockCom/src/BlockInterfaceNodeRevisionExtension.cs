/*
 * Turns the stored revisions of a block interface node into BlockInterfaceNodeRevision wrappers.
 * Each method guards the wrapper and session arguments, then queries wrapper.Instance for
 * IAbstractDiagramNodeRevision records. It keeps only those whose SubtypeName is the node's full
 * type name string. The id lookup gives a single wrapper or null. The time lookup gives a new list
 * that stays empty when nothing matches or when there is no instance.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public static class BlockInterfaceNodeRevisionExtension
    {
        public static BlockInterfaceNodeRevision GetRevisionByRevisionPointId(this BlockInterfaceNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A revisionPointId of 0 means "not set" and throws. No other value is filtered here.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            IAbstractDiagramNodeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Two conditions must both hold: a record was found, and its SubtypeName matches
            // exactly. Otherwise the method returns null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode")
            {
                return new BlockInterfaceNodeRevision(session, revision);
            }
            return null;
        }

        public static System.Collections.Generic.IList<BlockInterfaceNodeRevision> GetRevisionsByRevisionTime(this BlockInterfaceNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Ranges where start equals end are allowed. Only a start strictly later than the end
            // is refused.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            System.Collections.Generic.IList<BlockInterfaceNodeRevision> revisions = new System.Collections.Generic.List<BlockInterfaceNodeRevision>();
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            // Node revisions of other subtypes from the same instance are skipped by this filter.
            foreach (IAbstractDiagramNodeRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((IAbstractDiagramNodeRevision el) =>
            {
                return el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode";
            }))
            {
                // Wrappers are created in the order the instance returns records, and all of them
                // share the passed session.
                revisions.Add(new BlockInterfaceNodeRevision(session, item));
            }
            return revisions;
        }
    }
}
