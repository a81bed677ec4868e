/*
 * On save or delete of a depends relationship, schedules an automatic revision of its client
 * element at transaction commit, provided a RiaSession is attached to the NHibernate session. Only
 * the client element is revised; no other end is touched here.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices.Extensions
{
    public class IDependsRelationshipExtension : EntityExtensionBase<IDependsRelationship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.UpdateTrace;
        }

        public override void OnSave(NHibernate.ISession session, IDependsRelationship entity)
        {
            if (!session.TryGetRiaSession(out var riaSession))
                return;

            // The check compares the exact runtime type, so an entity whose type derives from
            // IDependsRelationship does not trigger the revision.
            if (entity.ClientElement != null && entity.GetType() == typeof(IDependsRelationship))
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.ClientElement);
        }
        public override void OnDelete(NHibernate.ISession session, IDependsRelationship entity)
        {
            if (!session.TryGetRiaSession(out var riaSession))
                return;

            // On delete, a client element already marked deleted is also skipped.
            if (entity.ClientElement != null && entity.GetType() == typeof(IDependsRelationship) &&
                !entity.ClientElement.IsEntityDeleted)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.ClientElement);
        }
    }

}
