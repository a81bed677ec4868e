/*
 * Hooks into saving and deleting a ContextElementRelationship so that its SystemContextElement
 * gets an automatic revision. GetExtensionType reports OnCommit. OnSave and OnDelete both pass the
 * parent and the same session to CreateRevisionService.CreateAutoRevisionOnTransactionCommit.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices.Extensions
{
    public class ContextElementRelationshipExtension : EntityWrapperExtensionBase<ContextElementRelationship>
    {
   
        #region public Methods

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnCommit;
        }

        public override void OnSave(RiaSession session, ContextElementRelationship entity)
        {
            if (entity.SystemContextElement != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SystemContextElement);
            }
        }

        public override void OnDelete(RiaSession session, ContextElementRelationship entity)
        {
            // On delete, the parent is also skipped when it is itself flagged IsEntityDeleted, so
            // no revision is requested for an element being removed in the same session.
            if (entity.SystemContextElement != null && !entity.SystemContextElement.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SystemContextElement);
            }
        }

        #endregion public Methods
    }
}
