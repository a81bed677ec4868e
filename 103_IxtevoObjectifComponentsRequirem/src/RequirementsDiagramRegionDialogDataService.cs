namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using CoreServices = Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    
    /// <summary>
    /// ViewDataService that handles the interaction between the <see cref="RequirementsDiagramRegionDialogData"/> view data class
    /// and its related domain entity <see cref="RequirementsDiagramRegion"/>.
    /// </summary>
    [GeneratedCode("SharpDevelopDslScriptEngine", "5.1")]
    public class RequirementsDiagramRegionDialogDataService : EntityViewDataServiceBase<RequirementsDiagramRegionDialogData, RequirementsDiagramRegion>
    {
        /// <summary>
        /// Copies the data from the given source domain entity instance to the given target view data instance.
        /// </summary>
        /// <param name='session'>
        /// Current RIA session.
        /// </param>
        /// <param name='resultViewData'>
        /// Target view data instance.
        /// </param>
        /// <param name='sourceEntity'>
        /// Source value for the copy action.
        /// </param>
        /// <param name='depth'>
        /// Repeats the copy action up to "depth-1" intervals to the related child entities of the views and copies their data to the related child
        /// view data objects. 0 means copying the directly related view data only.
        /// </param>
        /// <param name="parentEntity">
        /// Optional the Parent entity from which the CopyFromEntity is called. This is meant for create
        /// actions, where there is no source entity.
        /// </param>
        /// <param name="filter">
        /// Filter to detect if some children of the entity in loop should be excluded from being mapped.
        /// </param>
        protected override void CopyFromEntity(RiaSession session, RequirementsDiagramRegionDialogData resultViewData, object parentEntity, RequirementsDiagramRegion sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
            		grandChildCounts = GetGrandChildCounts(session, id);
                }

                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.DX = sourceEntity.Instance.DX;
                resultViewData.DY = sourceEntity.Instance.DY;
                var sortedRequirementsDiagramLanes = GetItems<RequirementsDiagramLane>(session, sourceEntity.RequirementsDiagramLanes, "RequirementsDiagramLanes", filter);
                resultViewData.RequirementsDiagramLanes = ViewDataServiceFactory.QueryViewDataCollection<RequirementsDiagramLaneDialogData>(session, sortedRequirementsDiagramLanes, depth, filter, grandChildCounts);
                if (sourceEntity.RequirementsDiagram != null)
                {
                	resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        
        /// <summary>
        /// Copies the data from the given source view data instance to the given target domain entity instance.
        /// </summary>
        /// <param name='session'>
        /// Current RIA session.
        /// </param>
        /// <param name='targetEntity'>
        /// Target domain entity instance.
        /// </param>
        /// <param name='sourceViewData'>
        /// Source value for the copy action.
        /// </param>
        protected override void CopyToEntity(RiaSession session, RequirementsDiagramRegion targetEntity, RequirementsDiagramRegionDialogData sourceViewData)
        {
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.DX = sourceViewData.DX;
            targetEntity.Instance.DY = sourceViewData.DY;
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList<RequirementsDiagramLane, RequirementsDiagramLaneDialogData>(session, targetEntity, targetEntity.RequirementsDiagramLanes, sourceViewData.RequirementsDiagramLanes);

        }
        
        /// <summary>
        /// Creates a domain entity instance for the view data with an empty name and the global stereotype of the region type.
        /// </summary>
        /// <param name="session">
        /// Current RIA session.
        /// </param>
        /// <param name="parentEntity">
        /// The parent domain entity instance needed to create a new child entity.
        /// </param>
        /// <param name='sourceViewData'>
        /// Source for data values to update view data with.
        /// </param>
        /// <returns>The new RequirementsDiagramRegion domain entity instance.</returns>
        protected override RequirementsDiagramRegion CreateEntity(RiaSession session, object parentEntity, RequirementsDiagramRegionDialogData sourceViewData)
        {
            var entity = this.CreateEntity(session, parentEntity);
            
            entity.Name = string.Empty;
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(RequirementsDiagramRegion));            
            return entity;
        }
        
        /// <summary>
        /// Creates a domain entity instance for the view data.
        /// </summary>
        /// <param name="session">
        /// Current RIA session.
        /// </param>
        /// <param name="parentEntity">
        /// The parent domain entity instance needed to create a new child entity.
        /// </param>
        /// <returns>
        /// The new RequirementsDiagramRegion domain entity instance.
        /// </returns>
        protected override RequirementsDiagramRegion CreateEntity(RiaSession session, object parentEntity)
        {
            RequirementsDiagramRegion result = null;
            if (parentEntity is RequirementsDiagram)
            {
                RequirementsDiagram wrappedParentEntity = (RequirementsDiagram)parentEntity;
                result = new RequirementsDiagramRegion(session);
                result.RequirementsDiagram = wrappedParentEntity;
            }
            else if (parentEntity is IElement)
            {
                IElement wrappedParentEntity = (IElement) parentEntity;
                result = new RequirementsDiagramRegion(session);
                ((IDiagramElement)result.Instance).Parent = wrappedParentEntity;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
