/*
 * Entity extension for Import entities, registered for the create and update validation checks.
 * Whenever an import is saved or deleted, it requests an automatic revision of the importing
 * package, to be made when the transaction commits. Both handlers need a RiaSession behind the
 * NHibernate session and do nothing when there is none.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageServices.Extensions
{
    public class PackageImportExtension : EntityExtensionBase<Import>
    {
        public override EntityExtensionType GetExtensionType()
        {
            // The flags are combined with bitwise OR, so the extension takes part in both create
            // and update checks.
            return EntityExtensionType.ValidationCreateCheck | EntityExtensionType.ValidationUpdateCheck;
        }

        public override void OnSave(ISession session, Import entity)
        {
            RiaSession riaSession;
            if (!session.TryGetRiaSession(out riaSession))
            {
                //an operation is done after the transaction is committed and a revision is created
                return;
            }

            // An import with no importing package triggers no revision.
            if (entity.PackageImportingPackage != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.PackageImportingPackage);
            }
        }

        public override void OnDelete(ISession session, Import entity)
        {
            RiaSession riaSession;
            if (!session.TryGetRiaSession(out riaSession))
            {
                //an operation is done after the transaction is committed and a revision is created
                return;
            }

            // On delete, an importing package that is already marked deleted is skipped. This
            // avoids requesting a revision for a package that is being removed in the same
            // operation.
            if (entity.PackageImportingPackage != null && !entity.PackageImportingPackage.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.PackageImportingPackage);
            }
        }

    }

}
