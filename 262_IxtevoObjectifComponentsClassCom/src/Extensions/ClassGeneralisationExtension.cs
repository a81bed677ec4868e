/*
 * When a generalisation is saved or deleted, schedules an automatic revision of the subclass, made
 * on transaction commit; no other end is revised here. Without a RiaSession on the NHibernate
 * session both hooks do nothing.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices.Extensions
{
    public class ClassGeneralisationExtension : EntityExtensionBase<IGeneralisation>
    {

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.UpdateTrace;
        }

        public override void OnSave(NHibernate.ISession session, IGeneralisation entity)
        {
            if (!session.TryGetRiaSession(out var riaSession))
                return;
            if (entity.SubClass != null)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.SubClass);
        }

        public override void OnDelete(NHibernate.ISession session, IGeneralisation entity)
        {
            if (!session.TryGetRiaSession(out var riaSession))
                return;

            // On delete the subclass is skipped if it is null or already marked deleted.
            if (entity.SubClass != null && !entity.SubClass.IsEntityDeleted)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.SubClass);
        }
    }
}
