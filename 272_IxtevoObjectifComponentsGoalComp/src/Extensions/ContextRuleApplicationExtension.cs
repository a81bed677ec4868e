/*
 * Ties saving and deleting a ContextRuleApplication to an automatic revision of its
 * ParentSystemContextRule. The extension type is OnCommit. Each handler calls
 * CreateRevisionService.CreateAutoRevisionOnTransactionCommit with the session it received.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices.Extensions
{
    public class ContextRuleApplicationExtension : EntityWrapperExtensionBase<ContextRuleApplication>
    {
   
        #region public Methods

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnCommit;
        }

        public override void OnSave(RiaSession session, ContextRuleApplication entity)
        {
            if (entity.ParentSystemContextRule != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentSystemContextRule);
            }
        }

        public override void OnDelete(RiaSession session, ContextRuleApplication entity)
        {
            // Unlike OnSave, deletion also skips a parent rule whose IsEntityDeleted flag is set.
            // This keeps a removed rule from being scheduled for a revision.
            if (entity.ParentSystemContextRule != null && !entity.ParentSystemContextRule.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentSystemContextRule);
            }
        }

        #endregion public Methods
    }
}
