/*
 * Hooks into saving and deleting a UseCaseDerivedReqRshp and schedules an automatic revision of
 * its parent Requirement when the transaction commits.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    public class UseCaseDerivedReqRshpExtension : EntityWrapperExtensionBase<UseCaseDerivedReqRshp>
    {
        public override EntityExtensionType GetExtensionType()
        {
            // The combined flags make the framework invoke both the save hook and the delete hook.
            return EntityExtensionType.OnSave | EntityExtensionType.OnDelete;
        }

        public override void OnSave(RiaSession session, UseCaseDerivedReqRshp entity)
        {
            // Only the parent Requirement is revised; if it is missing, nothing is scheduled.
            if (entity.ParentRequirement != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentRequirement);
            }
        }

        public override void OnDelete(RiaSession session, UseCaseDerivedReqRshp entity)
        {
            // No revision is scheduled when the parent Requirement is itself already marked
            // deleted.
            if (entity.ParentRequirement != null && !entity.ParentRequirement.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentRequirement);
            }
        }
    }
}
