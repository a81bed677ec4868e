/*
 * Requests an automatic revision of the owning ParentSystemContextRule whenever a
 * ContextElementRuleApplication is saved or deleted. GetExtensionType marks the hook as OnCommit.
 * Both handlers go through CreateRevisionService.CreateAutoRevisionOnTransactionCommit with the
 * given session.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices.Extensions
{
    public class ContextElementRuleApplicationExtension : EntityWrapperExtensionBase<ContextElementRuleApplication>
    {
   
        #region public Methods

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnCommit;
        }

        public override void OnSave(RiaSession session, ContextElementRuleApplication entity)
        {
            // An application with no ParentSystemContextRule triggers nothing.
            if (entity.ParentSystemContextRule != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentSystemContextRule);
            }
        }

        public override void OnDelete(RiaSession session, ContextElementRuleApplication entity)
        {
            // Deletion adds a second guard: a rule already flagged IsEntityDeleted is not revised,
            // since it is going away itself.
            if (entity.ParentSystemContextRule != null && !entity.ParentSystemContextRule.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentSystemContextRule);
            }
        }

        #endregion public Methods
    }
}
