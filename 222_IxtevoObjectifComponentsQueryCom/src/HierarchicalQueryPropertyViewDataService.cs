/*
 * Maps HierarchicalQueryProperty entities, the columns of a hierarchical query, to and from view
 * data. Reading copies display name, property name and kind, sort index and order, date-time
 * format, position, calculated-type name and read-only flag, and sets the owner id from the query
 * or the parent. Writing copies the same nine fields back and saves the property. New properties
 * are added to a HierarchicalQuery's property list, also when the query arrives inside a domain
 * wrapper.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    /// <summary>
    /// This class is the ViewData service for the HierarchicalQueryPropertyViewData viewdata type.    
    /// </summary>
    public class HierarchicalQueryPropertyViewDataService : EntityViewDataServiceBase<HierarchicalQueryPropertyViewData, HierarchicalQueryProperty>
    {
    

        /// <summary>
        /// Like the other services, a missing source entity means only the owner id is filled from
        /// parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, HierarchicalQueryPropertyViewData resultViewData, object parentEntity, HierarchicalQueryProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int relDepth = Math.Max(0, depth - 1);

            object firstSubArtifactsGroup = null;

            if (sourceEntity != null)
            {                
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                // These nine assignments mirror CopyToEntity one for one, so a field added on one
                // side needs the matching line on the other to survive a round trip.
                resultViewData.DisplayName = sourceEntity.DisplayName;
                resultViewData.PropertyName = sourceEntity.PropertyName;
                resultViewData.PropertyKind = sourceEntity.PropertyKind;
                resultViewData.SortIndex = sourceEntity.SortIndex;
                resultViewData.SortOrder = sourceEntity.SortOrder;
                resultViewData.DateTimeFormat = sourceEntity.DateTimeFormat;
                resultViewData.Position = sourceEntity.Position;
                resultViewData.CalculatedPropertyFullTypeName = sourceEntity.CalculatedPropertyFullTypeName;
                resultViewData.IsReadOnly = sourceEntity.IsReadOnly;
                // Left unset when the property has no query; OwnerEntityId then keeps whatever
                // value the view data had.
                if (sourceEntity.HierarchicalQuery != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.HierarchicalQuery);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            if (firstSubArtifactsGroup != null)
            {
                resultViewData.LayoutSettings = ViewDataServiceFactory.QueryViewData<HierarchicalQueryPropertyLayoutSettingsViewData>(
                    session,
                    firstSubArtifactsGroup,
                    relDepth,
                    filter);
            }
        }
        
        /// <summary>
        /// Only scalar fields are written back; the owning query and any layout settings are not
        /// touched here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, HierarchicalQueryProperty targetEntity, HierarchicalQueryPropertyViewData sourceViewData)
        {
            
            targetEntity.DisplayName = sourceViewData.DisplayName;
            targetEntity.PropertyName = sourceViewData.PropertyName;
            targetEntity.PropertyKind = sourceViewData.PropertyKind;
            targetEntity.SortIndex = sourceViewData.SortIndex;
            targetEntity.SortOrder = sourceViewData.SortOrder;
            targetEntity.DateTimeFormat = sourceViewData.DateTimeFormat;
            targetEntity.Position = sourceViewData.Position;
            targetEntity.CalculatedPropertyFullTypeName = sourceViewData.CalculatedPropertyFullTypeName;
            targetEntity.IsReadOnly = sourceViewData.IsReadOnly;

            // Saves the property itself; the parent query is saved elsewhere.
            session.SaveOrUpdate(targetEntity);
        }
 
        /// <summary>
        /// Returns null when the parent cannot own a property.
        /// </summary>
        protected override HierarchicalQueryProperty CreateEntity(RiaSession session, object parentEntity)
        {
            HierarchicalQueryProperty result = null;

            if (parentEntity is HierarchicalQuery query)
            {
                result = new HierarchicalQueryProperty();
                // Adding through the query links the new property to it before any field is copied
                // in.
                query.AddItemToQueryProperties(result);
            }
            else if (typeof(RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the domain wrapper and retries with the wrapped object.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
