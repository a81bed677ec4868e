/*
 * Maps HierarchicalQueryNavigationInfo entities to and from view data as flat field copies.
 * Reading copies navigation path, source property name, color and where conditions and sets the
 * owner id from the query. Writing copies the same four fields back and saves. A new instance is
 * created only under a HierarchicalQuery, directly or through a domain wrapper.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    /// <summary>
    /// This class is the ViewData service for the HierarchicalQueryNavigationInfoViewData viewdata type.    
    /// </summary>
    public class HierarchicalQueryNavigationInfoViewDataService : EntityViewDataServiceBase<HierarchicalQueryNavigationInfoViewData, HierarchicalQueryNavigationInfo>
    {
    

        /// <summary>
        /// The owner id comes from the entity's own query when present; otherwise, for a
        /// not-yet-existing entity, from parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, HierarchicalQueryNavigationInfoViewData resultViewData, object parentEntity, HierarchicalQueryNavigationInfo sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.NavigationPath = sourceEntity.NavigationPath;
                resultViewData.SourceArtifactPropertyName = sourceEntity.SourceArtifactPropertyName;
                resultViewData.Color = sourceEntity.Color;
                resultViewData.WhereConditions = sourceEntity.WhereConditions;
                if (sourceEntity.HierarchicalQuery != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.HierarchicalQuery);
            }
            else if(parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        
        /// <summary>
        /// Writes exactly the four fields read in CopyFromEntity; the owning query is not changed
        /// here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, HierarchicalQueryNavigationInfo targetEntity, HierarchicalQueryNavigationInfoViewData sourceViewData)
        {
            
            targetEntity.NavigationPath = sourceViewData.NavigationPath;
            targetEntity.SourceArtifactPropertyName = sourceViewData.SourceArtifactPropertyName;
            targetEntity.Color = sourceViewData.Color;
            targetEntity.WhereConditions = sourceViewData.WhereConditions;

            session.SaveOrUpdate(targetEntity);
        }
 
        /// <summary>
        /// Returns null for a parent that is neither a HierarchicalQuery nor a wrapper.
        /// </summary>
        protected override HierarchicalQueryNavigationInfo CreateEntity(RiaSession session, object parentEntity)
        {
            HierarchicalQueryNavigationInfo result = null;

            if (parentEntity is HierarchicalQuery query)
            {
                result = new HierarchicalQueryNavigationInfo();
                query.AddItemToQueryNavigationInfos(result);
            }
            else if (typeof(RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion peels one wrapper layer per call until a HierarchicalQuery or an
                // unsupported object is reached.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
