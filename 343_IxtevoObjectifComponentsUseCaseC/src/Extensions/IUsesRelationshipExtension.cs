/*
 * Requests an automatic revision of the including use case when an IUsesRelationship is saved or
 * deleted, registered on commit of the RiaSession that backs the NHibernate session. Only the
 * including side of the relationship is revised.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.Extensions
{
    public class IUsesRelationshipExtension : EntityExtensionBase<IUsesRelationship>
    {
        /// <inheritdoc/>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.AutoRevision;
        }

        /// <inheritdoc/>
        public override void OnSave(ISession session, IUsesRelationship entity)
        {
            // If the NHibernate session carries no RiaSession, the hook returns without
            // registering anything.
            if (!session.TryGetRiaSession(out RiaSession outSession))
            {
                return;
            }

            if (entity.IncludingUseCase != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(outSession, entity.IncludingUseCase, false, true);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(ISession session, IUsesRelationship entity)
        {
            if (!session.TryGetRiaSession(out RiaSession outSession))
            {
                return;
            }

            // Skips an including use case already flagged deleted, so deleting it together with
            // the relationship adds no revision for it.
            if (entity.IncludingUseCase != null && !entity.IncludingUseCase.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(outSession, entity.IncludingUseCase, false, true);
            }
        }
    }
}
