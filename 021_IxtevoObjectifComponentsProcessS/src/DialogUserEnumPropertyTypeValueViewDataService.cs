/*
 * Fills a dialog view-data object from an enum property type value entity: its Name, plus the
 * entity id of its Parent as owner. When no source entity is given, the owner id comes from
 * parentEntity instead. The class is exported for MEF composition and overrides only the
 * entity-to-view-data direction of its base service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
   [Export]
   public class DialogUserEnumPropertyTypeValueViewDataService : EntityViewDataServiceBase<DialogUserEnumPropertyTypeValueViewData, IEnumPropertyTypeValue>
   {
      protected override void CopyFromEntity(RiaSession session, DialogUserEnumPropertyTypeValueViewData resultViewData, Object parentEntity, IEnumPropertyTypeValue sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
      {
         if (sourceEntity != null)
         {
            resultViewData.Name = sourceEntity.Name;
            if (sourceEntity.Parent != null)
            {
               resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Parent);
            }
         }
         else if (parentEntity != null)
         {
            // Reached only when sourceEntity is null; if parentEntity is also null, the view data
            // is left untouched.
            resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
         }
      }
   }
}
