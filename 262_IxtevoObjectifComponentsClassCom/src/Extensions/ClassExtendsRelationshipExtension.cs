/*
 * Records changes to an extends relationship: when it is saved or deleted, schedules an automatic
 * revision of both the extended and the extending class for commit time. Nothing happens unless
 * the NHibernate session has an associated RiaSession.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices.Extensions
{
    public class ClassExtendsRelationshipExtension : EntityExtensionBase<ClassExtendsRelationship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.UpdateTrace;
        }

        public override void OnSave(NHibernate.ISession session, ClassExtendsRelationship entity)
        {
            if (!session.TryGetRiaSession(out var riaSession)) return;

            // Each side is checked for null on its own, so a relationship missing one end still
            // revises the other.
            if (entity.ExtendedClass != null)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession,entity.ExtendedClass);

            if (entity.ExtendingClass != null)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession,entity.ExtendingClass);

        }
        public override void OnDelete(NHibernate.ISession session, ClassExtendsRelationship entity)
        {
            if (!session.TryGetRiaSession(out var riaSession)) return;

            // A class that is itself marked deleted receives no revision.
            if (entity.ExtendedClass != null && !entity.ExtendedClass.IsEntityDeleted)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession,entity.ExtendedClass);

            if (entity.ExtendingClass != null && !entity.ExtendingClass.IsEntityDeleted)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession,entity.ExtendingClass);

        }
    }

}
