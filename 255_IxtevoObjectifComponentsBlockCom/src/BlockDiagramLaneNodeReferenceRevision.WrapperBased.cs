/*
 * Wraps a lane node reference revision as a BlockDiagramLaneNodeReference wrapper that also
 * exposes the revision interface. The SubType string matches the one the extension methods compare
 * with SubtypeName before building one.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.RiaFramework.RiaServices;





using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions {
    [Ixtevo.RiaFramework.RiaEntityAttributes.SubType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference")]
    public partial class BlockDiagramLaneNodeReferenceRevision : Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramLaneNodeReferenceRevision {
        /// <summary>
        /// Hands the session and revision entity straight to the base wrapper and checks neither;
        /// the extension methods reject a null session before calling it.
        /// </summary>
        public BlockDiagramLaneNodeReferenceRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramLaneNodeReferenceRevision instance) : 
                base(session, instance) {
        }
    }
}
