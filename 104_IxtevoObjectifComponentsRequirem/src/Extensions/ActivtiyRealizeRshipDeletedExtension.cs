/*
 * Handles deletion of ContainsReqRship entities: GetExtensionType reports OnDelete, so OnDelete is
 * called for each deleted relationship and moves its Instance to the ContainsRelationshipDeleted
 * state through StateHandler within the same session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
   public class ActivtiyRealizeRshipDeletedExtension : EntityWrapperExtensionBase<ContainsReqRship>
   {
      public override EntityExtensionType GetExtensionType()
      {
         return EntityExtensionType.OnDelete;
      }

      public override void OnDelete(RiaSession session, ContainsReqRship entity)
      {
         StateHandler.ChangeState(session, entity.Instance, "ContainsRelationshipDeleted");
      }
   }
}
