/*
 * Hooks into saving and deleting a GoalDerivedReqRshp and schedules an automatic revision of the
 * linked Requirement when the transaction commits.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    public class GoalDerivedReqRshpExtension : EntityWrapperExtensionBase<GoalDerivedReqRshp>
    {
        /// <summary>
        /// Both flags are combined, so the framework invokes both OnSave and OnDelete for this
        /// relationship type.
        /// </summary>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnSave | EntityExtensionType.OnDelete;
        }

        public override void OnSave(RiaSession session, GoalDerivedReqRshp entity)
        {
            // A relationship without a Requirement triggers no revision.
            if (entity.Requirement != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Requirement);
            }
        }

        public override void OnDelete(RiaSession session, GoalDerivedReqRshp entity)
        {
            // No revision is scheduled for a Requirement that is itself already marked as deleted.
            if (entity.Requirement != null && !entity.Requirement.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Requirement);
            }
        }
    }
}
