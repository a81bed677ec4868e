/*
 * Links saving and deleting a GoalDemandRelationship to an automatic revision of its Goal.
 * GetExtensionType gives OnCommit. The handlers call
 * CreateRevisionService.CreateAutoRevisionOnTransactionCommit with the current session.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices.Extensions
{
    public class GoalDemandRelationshipExtension : EntityWrapperExtensionBase<GoalDemandRelationship>
    {
   
        #region public Methods

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnCommit;
        }

        public override void OnSave(RiaSession session, GoalDemandRelationship entity)
        {
            if (entity.Goal != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Goal);
            }
        }

        public override void OnDelete(RiaSession session, GoalDemandRelationship entity)
        {
            // The extra IsEntityDeleted check on delete keeps a goal that is itself being deleted
            // from getting a revision. A null Goal is skipped in both handlers.
            if (entity.Goal != null && !entity.Goal.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Goal);
            }
        }

        #endregion public Methods
    }
}
