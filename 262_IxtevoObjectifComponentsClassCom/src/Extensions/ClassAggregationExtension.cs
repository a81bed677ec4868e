/*
 * Whenever an aggregation is saved or deleted, schedules an automatic revision, made on
 * transaction commit, for its container and its part. Both hooks return without effect when the
 * NHibernate session carries no RiaSession.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices.Extensions
{
    public class ClassAggregationExtension : EntityExtensionBase<IAggregation>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.UpdateTrace;
        }

        public override void OnSave(NHibernate.ISession session, IAggregation entity)
        {
            if (!session.TryGetRiaSession(out var riaSession)) return;
            if (entity.Container != null)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.Container);
            if (entity.Part != null)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.Part);
        }

        public override void OnDelete(NHibernate.ISession session, IAggregation entity)
        {
            if (!session.TryGetRiaSession(out var riaSession)) return;

            // On delete, an end that is itself being deleted gets no revision; null ends are
            // skipped in both hooks.
            if (entity.Container != null && !entity.Container.IsEntityDeleted)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.Container);
            if (entity.Part != null && !entity.Part.IsEntityDeleted)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(riaSession, entity.Part);
        }
    }
}
