/*
 * Requests an automatic revision of the merged package, made at transaction commit, whenever a
 * PackageMerge is saved or deleted. Unlike the Import extension, the handlers get a RiaSession
 * directly, so there is no session lookup and no early return.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageServices.Extensions
{
    public class PackageMergeExtension : EntityWrapperExtensionBase<PackageMerge>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.ValidationCreateCheck | EntityExtensionType.ValidationUpdateCheck;
        }

        public override void OnSave(RiaSession session, PackageMerge entity)
        {
            // A merge with no merged package triggers no revision.
            if (entity.MergedPackage != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.MergedPackage);
            }
        }

        public override void OnDelete(RiaSession session, PackageMerge entity)
        {
            // A merged package that is already marked deleted gets no revision on delete.
            if (entity.MergedPackage != null && !entity.MergedPackage.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.MergedPackage);
            }
        }
    }
}
