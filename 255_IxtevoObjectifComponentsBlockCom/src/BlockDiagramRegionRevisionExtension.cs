using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// Extension methods that fetch historical versions of a BlockDiagramRegion, either at one
    /// revision point or across a time range.
    /// </summary>
    public static class BlockDiagramRegionRevisionExtension
    {
        /// <summary>
        /// Get BlockDiagramRegion by revision point. 
        /// </summary>
        /// <param name="wrapper">BlockDiagramRegion wrapper as a target.</param> 
        /// <param name="session">RiaSession required for database access.</param>
        /// <param name="revisionPointId">Revision point Id which is a target to get revision element of given wrapper.</param>
        /// <returns>Returns BlockDiagramRegionRevision for the given wrapper and point of time.</returns>
        public static BlockDiagramRegionRevision GetRevisionByRevisionPointId(this BlockDiagramRegion wrapper, RiaFramework.RiaServices.RiaSession session, Int64 revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            
            // Zero means no revision point was given, so it is rejected instead of being passed to
            // the query.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            
            IAbstractDiagramRegionRevision revisionOfInstance = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision whose subtype is not BlockDiagramRegion, or no revision at that point,
            // gives null instead of a wrapper.
            if (revisionOfInstance != null && revisionOfInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramRegion")
            {
                return new BlockDiagramRegionRevision(session, revisionOfInstance);
            }
            
            return null;
        }
        
        
        /// <summary>
        /// Get BlockDiagramRegion by revision date. 
        /// </summary>
        /// <param name="wrapper">BlockDiagramRegion wrapper as a target.</param> 
        /// <param name="session">RiaSession required for database access.</param>
        /// <param name="startRevisionTime">Revision start time.</param>
        /// <param name="endRevisionTime">Revision end time.</param>
        /// <returns>Returns BlockDiagramRegionRevision for the given wrapper in given time range.</returns>
        public static IList<BlockDiagramRegionRevision> GetRevisionsByRevisionTime(this BlockDiagramRegion wrapper, RiaFramework.RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            
            // Equal start and end times are allowed; only a start after the end is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<BlockDiagramRegionRevision> blockDiagramRegionRevisionBlockDiagramRegionRevisionDynamicList = new List<BlockDiagramRegionRevision>();

            // A wrapper without an instance yields an empty list instead of an exception.
            if (wrapper.Instance == null)
            {
                return blockDiagramRegionRevisionBlockDiagramRegionRevisionDynamicList;
            }

            // Revisions of other subtypes found in the range are skipped, so the list may be
            // shorter than the raw revision history.
            foreach (IAbstractDiagramRegionRevision el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(p => p.SubtypeName ==  "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramRegion"))
            {
                blockDiagramRegionRevisionBlockDiagramRegionRevisionDynamicList.Add(new BlockDiagramRegionRevision(session, el));
            }
            
            return blockDiagramRegionRevisionBlockDiagramRegionRevisionDynamicList;
        }
    }
}
