/*
 * Ties saves and deletions of an AssociatedProjectUser link to its Requirement. Each passes that
 * requirement, with the session, to CreateRevisionService.CreateAutoRevisionOnTransactionCommit.
 * GetExtensionType marks the extension as a relation extension.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    public class AssociatedProjectUserExtension : EntityWrapperExtensionBase<AssociatedProjectUser>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.RelationExtension;
        }

        public override void OnSave(RiaSession session, AssociatedProjectUser entity)
        {
            if (entity.Requirement != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Requirement);
            }
        }

        public override void OnDelete(RiaSession session, AssociatedProjectUser entity)
        {
            // A requirement already flagged IsEntityDeleted is not passed on here, unlike in
            // OnSave, which checks only for null.
            if (entity.Requirement != null && !entity.Requirement.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Requirement);
            }
        }
    }
}
