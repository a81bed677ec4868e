/*
 * Requests an automatic revision of the extending use case when an IExtendsRelationship is saved
 * or deleted, registered on commit of the RiaSession that backs the NHibernate session. Only the
 * extending side of the relationship is revised.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.Extensions
{
    public class IExtendsRelationshipExtension : EntityExtensionBase<IExtendsRelationship>
    {
        /// <inheritdoc/>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.AutoRevision;
        }

        /// <inheritdoc/>
        public override void OnSave(ISession session, IExtendsRelationship entity)
        {
            // If the NHibernate session carries no RiaSession, the hook returns without
            // registering anything.
            if (!session.TryGetRiaSession(out RiaSession outSession))
            {
                return;
            }

            if (entity.ExtendingUseCase != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(outSession, entity.ExtendingUseCase, false, true);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(ISession session, IExtendsRelationship entity)
        {
            if (!session.TryGetRiaSession(out RiaSession outSession))
            {
                return;
            }

            // Skips an extending use case already flagged deleted, so deleting it together with
            // the relationship adds no revision for it.
            if (entity.ExtendingUseCase != null && !entity.ExtendingUseCase.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(outSession, entity.ExtendingUseCase, false, true);
            }
        }
    }
}
