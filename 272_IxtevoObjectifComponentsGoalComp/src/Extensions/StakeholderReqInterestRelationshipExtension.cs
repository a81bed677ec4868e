/*
 * Requests an automatic revision of ParentStakeholder whenever a
 * StakeholderReqInterestRelationship is saved or deleted. The extension type is OnCommit. Both
 * handlers route through CreateRevisionService.CreateAutoRevisionOnTransactionCommit with the
 * given session.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices.Extensions
{
    public class StakeholderReqInterestRelationshipExtension : EntityWrapperExtensionBase<StakeholderReqInterestRelationship>
    {
   
        #region public Methods

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnCommit;
        }

        public override void OnSave(RiaSession session, StakeholderReqInterestRelationship entity)
        {
            if (entity.ParentStakeholder != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentStakeholder);
            }
        }

        public override void OnDelete(RiaSession session, StakeholderReqInterestRelationship entity)
        {
            // On delete, the revision is skipped when ParentStakeholder is null or already flagged
            // IsEntityDeleted, so a stakeholder deleted in the same session is not revised.
            if (entity.ParentStakeholder != null && !entity.ParentStakeholder.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentStakeholder);
            }
        }

        #endregion public Methods
    }
}
