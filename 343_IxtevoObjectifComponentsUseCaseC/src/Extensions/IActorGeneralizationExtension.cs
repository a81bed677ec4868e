/*
 * Requests an automatic revision of the specialized actor whenever an IActorGeneralization is
 * saved or deleted, scheduled on the transaction commit of the RiaSession behind the raw
 * NHibernate session. Both hooks first resolve that RiaSession, and only the specialized side of
 * the generalization is touched.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.Extensions
{
    public class IActorGeneralizationExtension : EntityExtensionBase<IActorGeneralization>
    {
        /// <inheritdoc/>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.AutoRevision;
        }

        /// <inheritdoc/>
        public override void OnSave(ISession session, IActorGeneralization entity)
        {
            // Without a RiaSession attached to the NHibernate session there is nothing to register
            // the revision on, so the hook does nothing.
            if (!session.TryGetRiaSession(out RiaSession outSession))
            {
                return;
            }

            if (entity.SpecializedActor != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(outSession, entity.SpecializedActor, false, true);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(ISession session, IActorGeneralization entity)
        {
            if (!session.TryGetRiaSession(out RiaSession outSession))
            {
                return;
            }

            // A specialized actor already flagged as deleted gets no revision, even though the
            // generalization pointing at it is being removed.
            if (entity.SpecializedActor != null && !entity.SpecializedActor.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(outSession, entity.SpecializedActor, false, true);
            }
        }
    }
}
