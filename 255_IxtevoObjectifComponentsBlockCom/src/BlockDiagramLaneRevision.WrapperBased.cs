/*
 * Wraps a diagram lane revision as a BlockDiagramLane wrapper that also exposes the lane revision
 * interface. The extension methods build one only for entities whose SubtypeName equals the
 * SubType string.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.RiaFramework.RiaServices;





using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions {
    [Ixtevo.RiaFramework.RiaEntityAttributes.SubType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane")]
    public partial class BlockDiagramLaneRevision : Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramLaneRevision {
        /// <summary>
        /// Passes session and revision entity unchanged to the base wrapper; it adds no state or
        /// checks of its own.
        /// </summary>
        public BlockDiagramLaneRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramLaneRevision instance) : 
                base(session, instance) {
        }
    }
}
