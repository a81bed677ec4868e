/*
 * Ties saves and deletions of a DependsReqRship to its ClientRequirement, passing it with the
 * session to CreateRevisionService.CreateAutoRevisionOnTransactionCommit. The ServerRequirement
 * gets no call. In RequirementFormExtension the client is the requirement that depends on the
 * server. GetExtensionType marks this as a relation extension.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    public class DependsReqRshipExtension : EntityWrapperExtensionBase<DependsReqRship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.RelationExtension;
        }

        public override void OnSave(RiaSession session, DependsReqRship entity)
        {
            if (entity.ClientRequirement != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ClientRequirement);
            }
        }

        public override void OnDelete(RiaSession session, DependsReqRship entity)
        {
            // A client requirement already flagged IsEntityDeleted is not passed on here, unlike
            // in OnSave, which checks only for null.
            if (entity.ClientRequirement != null && !entity.ClientRequirement.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ClientRequirement);
            }
        }
    }
}
