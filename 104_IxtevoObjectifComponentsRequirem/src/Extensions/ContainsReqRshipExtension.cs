/*
 * Ties saves and deletions of a ContainsReqRship to its SourceRequirement, passing it with the
 * session to CreateRevisionService.CreateAutoRevisionOnTransactionCommit. The TargetRequirement
 * gets no call. When RequirementFormExtension builds this link, the source is the containing
 * requirement. GetExtensionType marks this as a relation extension.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    public class ContainsReqRshipExtension : EntityWrapperExtensionBase<ContainsReqRship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.RelationExtension;
        }

        public override void OnSave(RiaSession session, ContainsReqRship entity)
        {
            if (entity.SourceRequirement != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceRequirement);
            }
        }

        public override void OnDelete(RiaSession session, ContainsReqRship entity)
        {
            // A source requirement already flagged IsEntityDeleted is not passed on here, unlike
            // in OnSave, which checks only for null.
            if (entity.SourceRequirement != null && !entity.SourceRequirement.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SourceRequirement);
            }
        }
    }
}
