/*
 * Fills a DialogUserPropertyTypeViewData from a property type entity for dialog display. With a
 * source entity it copies the name and type, turns the default value into a nested
 * DialogUserPropertyViewData, and records the entity's parent as owner. Without one it records the
 * parent entity as owner and asks the factory to initialise an empty value. An enum property type
 * also gets its enum view data queried at the reduced depth.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    /// <summary>
    /// Implementation class for DialogUserPropertyTypeViewDataService
    /// </summary>
    public class DialogUserPropertyTypeViewDataService : EntityViewDataServiceBase<DialogUserPropertyTypeViewData, IPropertyType>
    {
        protected override void CopyFromEntity(RiaSession session, DialogUserPropertyTypeViewData resultViewData, object parentEntity, IPropertyType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Children are loaded one level shallower, clamped at zero: depth 3 gives 2, depth 1
            // gives 0, and depth 0 stays 0 instead of going negative.
            var childDepth = Math.Max(0, depth - 1);
            IEnumPropertyType enumPropertyType = null;
            object richPropertyOwner = parentEntity;

            if (sourceEntity != null)
            {
                // A property type without a default value gets a fresh, empty value object; when a
                // default exists, Value is filled by the query further down instead.
                if (sourceEntity.DefaultValue == null)
                    resultViewData.Value = new DialogUserPropertyViewData();


                if (sourceEntity is IEnumPropertyType)
                    enumPropertyType = (IEnumPropertyType)sourceEntity;
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are only computed for a depth-1 query, from the property
                // type's entity id, and go with the default-value query; at any other depth null
                // is passed.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity != null)
                {
                    resultViewData.Name = sourceEntity.Name;
                    resultViewData.Type = sourceEntity.Type;
                    if (sourceEntity.DefaultValue != null)
                    {
                        resultViewData.Value =
                            ViewDataServiceFactory.QueryViewData<DialogUserPropertyViewData>(session, sourceEntity.DefaultValue, childDepth, filter, grandChildCounts);
                    }
                }
                // set the context:
                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }


            }
            else
            {
                if (parentEntity != null)
                {
                    // set the context:
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // With no entity, the value is initialised by the factory against the parent
                // entity, which richPropertyOwner holds.
                resultViewData.Value = ViewDataServiceFactory.InitViewData<DialogUserPropertyViewData>(session, richPropertyOwner, childDepth, filter);
            }

            // Copy the Enum property type
            if (enumPropertyType != null)
            {
                resultViewData.EnumProperty = ViewDataServiceFactory.QueryViewData<DialogUserEnumPropertyTypeViewData>(session, enumPropertyType, childDepth, filter);
            }
        }
    }
}
