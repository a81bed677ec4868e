/*
 * Extension methods on a current BlockInterfaceOperation entity wrapper that look up its past
 * revisions, either at one revision point or over a time range. Each method first checks its
 * arguments and throws ArgumentException, not ArgumentNullException, even for null arguments. Each
 * then asks the wrapped instance for its revision elements and wraps only those whose SubtypeName
 * is the BlockInterfaceOperation subtype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
	public static class BlockInterfaceOperationRevisionExtension
	{
        /// <summary>
        /// Gets the revision according to given Revision point ID.
        /// </summary>
        /// <param name="wrapper">Domain entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="revisionPointId">Target revision point.</param>
        /// <returns>Returns a revision of given entities.</returns>
        public static BlockInterfaceOperationRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceOperation wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A revision point id of 0 is treated as not set and rejected; no other value is
            // checked here.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            // The wrapped instance resolves the revision itself using the given session; this
            // method only filters the result and wraps it.
            IDomainElementRevision revisionElement = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // Returns null when no element exists at that point or when the element has another
            // subtype, so callers must check for null.
            if (revisionElement != null && revisionElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceOperation")
            {
                return new BlockInterfaceOperationRevision(session, revisionElement);
            }

            return null;
        }

        /// <summary>
        /// Get revisions related to entity according to given revision time span inclusively.
        /// </summary>
        /// <param name="wrapper">Domain entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionTime">Start of the time span.</param>
        /// <param name="endRevisionTime">End of the time span.</param>
        /// <returns>List of entities found during given time span.</returns>
        public static IList<BlockInterfaceOperationRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceOperation wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Equal start and end times pass this check; the summary describes the span as
            // inclusive.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<BlockInterfaceOperationRevision> returnList = new List<BlockInterfaceOperationRevision>();

            // An entity with no instance has no history to search, so it returns an empty list
            // instead of throwing.
            if (wrapper.Instance == null)
            {
                return returnList;
            }

            // Elements of other subtypes are skipped, and the kept ones stay in the order the
            // instance returned them.
            foreach (var blockinterfaceoperation in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceOperation"))
            {
                returnList.Add(new BlockInterfaceOperationRevision(session, blockinterfaceoperation));
            }

            return returnList;
        }
    }
}
