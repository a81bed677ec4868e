/*
 * Hooks into saving and deleting a RequirementAttachRship and schedules an automatic revision of
 * its Requirement when the transaction commits.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    public class RequirementAttachRshipExtension : EntityWrapperExtensionBase<RequirementAttachRship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            // Both flags are returned, so the framework calls both the save hook and the delete
            // hook.
            return EntityExtensionType.OnSave | EntityExtensionType.OnDelete;
        }

        public override void OnSave(RiaSession session, RequirementAttachRship entity)
        {
            // Without a Requirement on the relationship there is nothing to revise, so nothing is
            // scheduled.
            if (entity.Requirement != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Requirement);
            }
        }

        public override void OnDelete(RiaSession session, RequirementAttachRship entity)
        {
            // No revision is scheduled when the Requirement is itself already marked deleted.
            if (entity.Requirement != null && !entity.Requirement.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Requirement);
            }
        }
    }
}
