/*
 * Requests an automatic revision of the Stakeholder whenever an OwnsRelationship is saved or
 * deleted. GetExtensionType marks the hook as OnCommit. Both handlers pass the session and the
 * Stakeholder to CreateRevisionService.CreateAutoRevisionOnTransactionCommit.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices.Extensions
{
    public class OwnsRelationshipExtension : EntityWrapperExtensionBase<OwnsRelationship>
    {
   
        #region public Methods

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnCommit;
        }

        public override void OnSave(RiaSession session, OwnsRelationship entity)
        {
            if (entity.Stakeholder != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Stakeholder);
            }
        }

        public override void OnDelete(RiaSession session, OwnsRelationship entity)
        {
            // Deletion revises the Stakeholder only when it exists and is not itself flagged
            // IsEntityDeleted. A stakeholder removed in the same session is therefore left alone.
            if (entity.Stakeholder != null && !entity.Stakeholder.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Stakeholder);
            }
        }

        #endregion public Methods
    }
}
