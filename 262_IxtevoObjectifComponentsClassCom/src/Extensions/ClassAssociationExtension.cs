/*
 * Whenever an association is saved or deleted, requests an automatic revision, made when the
 * transaction commits, for both classes it connects. The hooks return immediately when no
 * RiaSession can be obtained from the NHibernate session, and an end left null is skipped.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices.Extensions
{
    public class ClassAssociationExtension : EntityExtensionBase<IAssociation>
    {

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.UpdateTrace;
        }

        public override void OnSave(NHibernate.ISession session, IAssociation entity)
        {
            if (!session.TryGetRiaSession(out var riaSession))
                return;
            // Each end is handled on its own, so if both ends refer to the same class the call is
            // made twice.
            if (entity.FirstClass != null)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.FirstClass);
            if (entity.SecondClass != null)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.SecondClass);
        }

        public override void OnDelete(NHibernate.ISession session, IAssociation entity)
        {
            if (!session.TryGetRiaSession(out var riaSession))
                return;

            // During delete, a class already marked deleted is skipped, so only the surviving ends
            // of the association get a revision.
            if (entity.FirstClass != null && !entity.FirstClass.IsEntityDeleted)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.FirstClass);
            if (entity.SecondClass != null && !entity.SecondClass.IsEntityDeleted)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.SecondClass);
        }
    }
}
