/*
 * Blocks validation of a stored requirement while another user holds its element lock. The
 * returned message carries the lock holder's user name; otherwise the result is an empty string.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers {
    using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    
    public class RequirementValidationExtension : EntityWrapperExtensionBase< Requirement> {
        
        public override EntityExtensionType GetExtensionType() {
            return EntityExtensionType.Validation;
        }
        
        public override string OnValidate(RiaSession session, Requirement requirement) {
            ElementLock otherLock;
            // Transient requirements and calls without a session skip the lock lookup. otherLock
            // is read only after IsElementLockedByAnotherUser has returned true.
            if (!requirement.IsEntityTransient && session != null && requirement.Instance.IsElementLockedByAnotherUser(session, out otherLock))
            {
                return string.Format("_MESSAGE_|RequirementValidationExtension_Exceptions_RequirementIsLocked|{0}", otherLock.UserName);
            }

            return string.Empty;
        }
    }
}
