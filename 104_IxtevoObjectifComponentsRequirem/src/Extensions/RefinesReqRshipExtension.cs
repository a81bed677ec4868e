/*
 * Hooks into saving and deleting a RefinesReqRship and schedules an automatic revision of its
 * target Requirement when the transaction commits.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    public class RefinesReqRshipExtension : EntityWrapperExtensionBase<RefinesReqRship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            // Combining both flags makes the framework call OnSave as well as OnDelete for this
            // relationship.
            return EntityExtensionType.OnSave | EntityExtensionType.OnDelete;
        }

        public override void OnSave(RiaSession session, RefinesReqRship entity)
        {
            // Only the target side is revised; if no target Requirement is set, nothing is
            // scheduled.
            if (entity.TargetRequirement != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.TargetRequirement);
            }
        }

        public override void OnDelete(RiaSession session, RefinesReqRship entity)
        {
            // The revision is skipped when the target Requirement is already marked deleted.
            if (entity.TargetRequirement != null && !entity.TargetRequirement.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.TargetRequirement);
            }
        }
    }
}
