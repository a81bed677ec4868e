/*
 * Makes every save or delete of a GoalAndRelationship request an automatic revision of its Goal on
 * transaction commit. GetExtensionType returns OnCommit. The revision is requested through
 * CreateRevisionService with the caller's session.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices.Extensions
{
    public class GoalAndRelationshipExtension : EntityWrapperExtensionBase<GoalAndRelationship>
    {
   
        #region public Methods

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnCommit;
        }

        public override void OnSave(RiaSession session, GoalAndRelationship entity)
        {
            if (entity.Goal != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Goal);
            }
        }

        public override void OnDelete(RiaSession session, GoalAndRelationship entity)
        {
            // A Goal already marked IsEntityDeleted is skipped, as is a missing Goal, so no
            // revision is queued for a goal being deleted.
            if (entity.Goal != null && !entity.Goal.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Goal);
            }
        }

        #endregion public Methods
    }
}
