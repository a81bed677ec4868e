/*
 * Requests an automatic revision of the parent persona whenever a NeedsRship wrapper is saved or
 * deleted, registered on transaction commit of the given RiaSession. Unlike the actor-related
 * hooks, it calls the two-argument CreateAutoRevisionOnTransactionCommit form, without the two
 * flag arguments those pass.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.Extensions
{
    public class NeedsRshipExtension : EntityWrapperExtensionBase<NeedsRship>
    {
        /// <inheritdoc/>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.AutoRevision;
        }

        /// <inheritdoc/>
        public override void OnSave(RiaSession session, NeedsRship entity)
        {
            if (entity.ParentPersona != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentPersona);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(RiaSession session, NeedsRship entity)
        {
            // A parent persona already flagged as deleted is not revised when the NeedsRship is
            // removed.
            if (entity.ParentPersona != null && !entity.ParentPersona.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentPersona);
            }
        }
    }
}
