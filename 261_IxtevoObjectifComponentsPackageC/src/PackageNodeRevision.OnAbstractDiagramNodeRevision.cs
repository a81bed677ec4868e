/*
 * Gives package nodes a revision view by reusing the diagram node revision base, which takes the
 * session and the node revision. The only local member is Id, which reads the node's Id, or 0 when
 * there is no instance.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    /// <summary>
    /// Revision view of a package node, built on the diagram node revision base.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    public class PackageNodeRevision : AbstractDiagramNodeRevision, IPackageNode
    {
        public override Int64 Id { get { return Instance != null ? Instance.Id : 0; } }

        public PackageNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
            : base(session, instance)
        {

        }
    }
}
