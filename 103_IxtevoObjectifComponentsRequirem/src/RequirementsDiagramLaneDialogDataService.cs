namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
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
    /// ViewDataService that handles the interaction between the <see cref="RequirementsDiagramLaneDialogData"/> view data class
    /// and its related domain entity <see cref="RequirementsDiagramLane"/>.
    /// </summary>
    [GeneratedCode("SharpDevelopDslScriptEngine", "5.1")]
    public class RequirementsDiagramLaneDialogDataService : EntityViewDataServiceBase<RequirementsDiagramLaneDialogData, RequirementsDiagramLane>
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
        protected override void CopyFromEntity(RiaSession session, RequirementsDiagramLaneDialogData resultViewData, object parentEntity, RequirementsDiagramLane sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var dbUser = session.GetDatabaseUser();
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, dbUser, resultViewData.GetType());
            if (sourceEntity != null)
            {
                resultViewData.LaneHasNoveReferences = sourceEntity.LaneNodeReferences.Any();
            }
            else
            {
                resultViewData.LaneHasNoveReferences = false;
            }
            
            if (sourceEntity != null)
            {
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Orientation = sourceEntity.Instance.Orientation;
                resultViewData.Start = sourceEntity.Instance.Start;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Package != null)
                {
                    resultViewData.PackageId = EntityService.GetEntityId(session, sourceEntity.Package);
                    resultViewData.PackageName = sourceEntity.Package.Name;
                }
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.RequirementsDiagramRegion != null)
                {
                	resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagramRegion);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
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
        protected override void CopyToEntity(RiaSession session, RequirementsDiagramLane targetEntity, RequirementsDiagramLaneDialogData sourceViewData)
        {
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Instance.Orientation = sourceViewData.Orientation;
            targetEntity.Instance.Start = sourceViewData.Start;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Package = EntityService.QueryEntity<IPackage>(session, sourceViewData.PackageId);
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// Creates a domain entity instance for the view data with an empty name and the global stereotype of the lane type.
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
        /// <returns>The new RequirementsDiagramLane domain entity instance.</returns>
        protected override RequirementsDiagramLane CreateEntity(RiaSession session, object parentEntity, RequirementsDiagramLaneDialogData sourceViewData)
        {
            var entity = this.CreateEntity(session, parentEntity);
            
            entity.Name = string.Empty;
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(RequirementsDiagramLane));            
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
        /// The new RequirementsDiagramLane domain entity instance.
        /// </returns>
        protected override RequirementsDiagramLane CreateEntity(RiaSession session, object parentEntity)
        {
            RequirementsDiagramLane result = null;
            if (parentEntity is RequirementsDiagramRegion)
            {
                RequirementsDiagramRegion wrappedParentEntity = (RequirementsDiagramRegion)parentEntity;
                result = new RequirementsDiagramLane(session);
                result.RequirementsDiagramRegion = wrappedParentEntity;
            }
            else if (parentEntity is IElement)
            {
                IElement wrappedParentEntity = (IElement) parentEntity;
                result = new RequirementsDiagramLane(session);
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
