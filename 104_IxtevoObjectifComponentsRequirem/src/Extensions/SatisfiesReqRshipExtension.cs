/*
 * Hooks into saving and deleting a SatisfiesReqRship and schedules an automatic revision of the
 * satisfying Element when the transaction commits.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    public class SatisfiesReqRshipExtension : EntityWrapperExtensionBase<SatisfiesReqRship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            // With both flags set, the framework calls OnSave and OnDelete for this relationship.
            return EntityExtensionType.OnSave | EntityExtensionType.OnDelete;
        }

        public override void OnSave(RiaSession session, SatisfiesReqRship entity)
        {
            if (entity.Element != null)
            {
                // Unlike the other relationship extensions, this passes two extra flag arguments,
                // false and true, to the revision call.
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Element, false, true);
            }
        }

        public override void OnDelete(RiaSession session, SatisfiesReqRship entity)
        {
            // No revision is scheduled for an Element that is already marked deleted; the same
            // flags are used as on save.
            if (entity.Element != null && !entity.Element.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Element, false, true);
            }
        }
    }
}
