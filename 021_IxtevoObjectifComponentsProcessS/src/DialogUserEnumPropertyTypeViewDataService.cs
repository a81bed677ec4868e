/*
 * Builds view data for an enum property type. Its values are read through the base GetItems with
 * the filter and turned into a collection of DialogUserEnumPropertyTypeValueViewData. The owner id
 * is taken from the entity's Parent or, when there is no entity, from parentEntity. Grandchild
 * counts are queried only at depth 1.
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
   public class DialogUserEnumPropertyTypeViewDataService : EntityViewDataServiceBase<DialogUserEnumPropertyTypeViewData, IEnumPropertyType>
   {
      protected override void CopyFromEntity(RiaSession session, DialogUserEnumPropertyTypeViewData resultViewData, Object parentEntity, IEnumPropertyType sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
      {
         IEnumerable<IEnumPropertyTypeValue> valueEnumables = new List<IEnumPropertyTypeValue>();
         if (sourceEntity != null)
         {
            valueEnumables = GetItems<IEnumPropertyTypeValue>(session, sourceEntity.Values, "Values", filter);
         }

         if (sourceEntity != null)
         {
            GrandChildCounts grandChildCounts = null;

            // Only at depth 1 are grandchild counts looked up by this entity's id; at any other
            // depth null is passed to the collection query.
            if (depth == 1)
            {
               EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
               grandChildCounts = GetGrandChildCounts(session, entityId);
            }
            // Depth and filter are passed on unchanged to the collection query for the values.
            resultViewData.Values = ViewDataServiceFactory.QueryViewDataCollection<DialogUserEnumPropertyTypeValueViewData>(session, valueEnumables, depth, filter, grandChildCounts);
            if (sourceEntity.Parent != null)
            {
               resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Parent);
            }
         }
         else if (parentEntity != null)
         {
            // With no source entity only OwnerEntityId is set, and Values stays as the view data
            // already had it.
            resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
         }
      }
   }
}
