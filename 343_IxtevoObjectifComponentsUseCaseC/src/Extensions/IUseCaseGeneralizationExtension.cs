/*
 * Requests an automatic revision of the specialized use case when an IUseCaseGeneralization is
 * saved or deleted, registered on commit of the RiaSession that backs the NHibernate session. Only
 * the specialized side of the generalization is revised.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.Extensions
{
    public class IUseCaseGeneralizationExtension : EntityExtensionBase<IUseCaseGeneralization>
    {
        /// <inheritdoc/>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.AutoRevision;
        }

        /// <inheritdoc/>
        public override void OnSave(ISession session, IUseCaseGeneralization entity)
        {
            // If the NHibernate session carries no RiaSession, the hook returns without
            // registering anything.
            if (!session.TryGetRiaSession(out RiaSession outSession))
            {
                return;
            }

            if (entity.SpecializedUseCase != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(outSession, entity.SpecializedUseCase, false, true);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(ISession session, IUseCaseGeneralization entity)
        {
            if (!session.TryGetRiaSession(out RiaSession outSession))
            {
                return;
            }

            // Skips a specialized use case already flagged deleted, so removing it together with
            // the generalization adds no revision for it.
            if (entity.SpecializedUseCase != null && !entity.SpecializedUseCase.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(outSession, entity.SpecializedUseCase, false, true);
            }
        }
    }
}
