/*
 * Requests automatic revisions of both ends of an ICommunicatesRelationship, its use case and its
 * actor, when the relationship is saved or deleted. Each hook resolves the RiaSession from the
 * NHibernate session, then checks each end on its own, so a missing or deleted use case does not
 * stop the actor from being revised, and the reverse.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.Extensions
{
    public class ICommunicatesRelationshipExtension : EntityExtensionBase<ICommunicatesRelationship>
    {
        /// <inheritdoc/>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.AutoRevision;
        }

        /// <inheritdoc/>
        public override void OnSave(ISession session, ICommunicatesRelationship entity)
        {
            // No RiaSession behind the NHibernate session means neither end gets a revision.
            if (!session.TryGetRiaSession(out RiaSession outSession))
            {
                return;
            }

            if (entity.UseCase != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(outSession, entity.UseCase, false, true);
            }

            if (entity.Actor != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(outSession, entity.Actor, false, true);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(ISession session, ICommunicatesRelationship entity)
        {
            if (!session.TryGetRiaSession(out RiaSession outSession))
            {
                return;
            }

            // On delete, ends already flagged deleted are skipped; for example, deleting a use
            // case along with this relationship still revises the surviving actor.
            if (entity.UseCase != null && !entity.UseCase.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(outSession, entity.UseCase, false, true);
            }

            if (entity.Actor != null && !entity.Actor.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(outSession, entity.Actor, false, true);
            }
        }
    }
}
