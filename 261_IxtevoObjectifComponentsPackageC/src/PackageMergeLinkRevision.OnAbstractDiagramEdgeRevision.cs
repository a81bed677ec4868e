/*
 * Wraps a generic diagram edge revision as a package merge link, adding only an Id that reads 0
 * when no instance is held; the constructor passes both arguments to the edge base class
 * unchanged.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
    public class PackageMergeLinkRevision : AbstractDiagramEdgeRevision, IPackageMergeLink
    {
        public override Int64 Id { get { return Instance != null ? Instance.Id : 0; } }

        public PackageMergeLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
            : base(session, instance)
        {

        }
    }
}
