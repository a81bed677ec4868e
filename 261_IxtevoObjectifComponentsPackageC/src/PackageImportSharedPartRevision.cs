/*
 * Wraps a shared edge-part revision as the shared part of a package import, adding only an Id that
 * reads 0 when no instance is held; the constructor passes both arguments to the base class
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
    [DomainEntityWrapperRevision(typeof(IAbstractSharedEdgePartRevision))]
    public class PackageImportSharedPartRevision : AbstractSharedEdgePartRevision, IPackageImportSharedPart
    {
        public override Int64 Id { get { return Instance != null ? Instance.Id : 0; } }

        public PackageImportSharedPartRevision(RiaSession session, IAbstractSharedEdgePartRevision instance)
            : base(session, instance)
        {

        }
    }
}
