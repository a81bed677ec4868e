/*
 * Requests an automatic revision of the parent actor whenever a RepresentsRship wrapper is saved
 * or deleted, registered on transaction commit of the given RiaSession. It passes the same two
 * flag arguments as the other actor-related hooks.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.Extensions
{
    public class RepresentsRshipExtension : EntityWrapperExtensionBase<RepresentsRship>
    {
        /// <inheritdoc/>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.AutoRevision;
        }

        /// <inheritdoc/>
        public override void OnSave(RiaSession session, RepresentsRship entity)
        {
            if (entity.ParentActor != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentActor, false, true);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(RiaSession session, RepresentsRship entity)
        {
            // A parent actor already flagged as deleted is not revised when the RepresentsRship is
            // removed with it.
            if (entity.ParentActor != null && !entity.ParentActor.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentActor, false, true);
            }
        }
    }
}
