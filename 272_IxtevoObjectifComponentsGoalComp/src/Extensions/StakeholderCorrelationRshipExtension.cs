/*
 * Ties saving and deleting a StakeholderCorrelationRship to an automatic revision of
 * ParentCorrelationFromStakeholder, the stakeholder on the originating side. GetExtensionType
 * reports OnCommit. Both handlers call CreateRevisionService.CreateAutoRevisionOnTransactionCommit
 * with the received session.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices.Extensions
{
    public class StakeholderCorrelationRshipExtension : EntityWrapperExtensionBase<StakeholderCorrelationRship>
    {
   
        #region public Methods

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnCommit;
        }

        public override void OnSave(RiaSession session, StakeholderCorrelationRship entity)
        {
            if (entity.ParentCorrelationFromStakeholder != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentCorrelationFromStakeholder);
            }
        }

        public override void OnDelete(RiaSession session, StakeholderCorrelationRship entity)
        {
            // As in the other relationship extensions, deletion skips a parent that is null or
            // already flagged IsEntityDeleted. A stakeholder being removed alongside the
            // relationship gets no revision.
            if (entity.ParentCorrelationFromStakeholder != null && !entity.ParentCorrelationFromStakeholder.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentCorrelationFromStakeholder);
            }
        }

        #endregion public Methods
    }
}
