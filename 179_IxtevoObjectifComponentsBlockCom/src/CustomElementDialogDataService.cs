namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using CoreServices = Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    
    /// <summary>
    /// ViewDataService that handles the interaction between the <see cref="CustomElementDialogData"/> view data class
    /// and its related domain entity <see cref="CustomElement"/> and domain entity revision <see cref="CustomElementRevision"/>.
    /// </summary>
    [GeneratedCode("SharpDevelopDslScriptEngine", "5.1")]
    public class CustomElementDialogDataService : EntityAndRevisionViewDataServiceBase<CustomElementDialogData, CustomElement, CustomElementRevision>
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
        protected override void CopyFromEntity(RiaSession session, CustomElementDialogData resultViewData, object parentEntity, CustomElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            GrandChildCounts grandChildCounts = null;
            var dbUser = session.GetDatabaseUser();
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, dbUser, resultViewData.GetType());
            
            if (sourceEntity != null)
            {
            	if (depth == 1)
            	{
            		EntityId id = EntityService.GetEntityId(session, sourceEntity);
            		GetGrandChildCounts(session, id);
            	}
                
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.TagName = sourceEntity.TagName;
                if (sourceEntity.SourceCode != null)
                {
                    resultViewData.SourceCodeId = EntityService.GetEntityId(session, sourceEntity.SourceCode);
                    resultViewData.SourceCodeName = sourceEntity.SourceCode.Name;
                }
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.Block != null)
                {
                	resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
            
            if (grandChildCounts != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, grandChildCounts, childDepth, filter);
            }
        }
        
        /// <summary>
        /// Copies the data from the given source domain entity revision instance to the given target view data instance.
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
        protected override void CopyFromEntityRevision(RiaSession session, CustomElementDialogData resultViewData, object parentEntity, CustomElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            GrandChildCounts grandChildCounts = null;
            
            if (sourceEntity != null)
            {
            	if (depth == 1)
            	{
            		EntityId id = EntityService.GetEntityId(session, sourceEntity);
            		GetGrandChildCounts(session, id);
            	}
                
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.TagName = sourceEntity.TagName;
                if (sourceEntity.SourceCode != null)
                {
                    resultViewData.SourceCodeId = EntityService.GetEntityId(session, sourceEntity.SourceCode);
                    resultViewData.SourceCodeName = sourceEntity.SourceCode.Name;
                }
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
            }
            
            if (grandChildCounts != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, grandChildCounts, childDepth, filter);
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
        protected override void CopyToEntity(RiaSession session, CustomElement targetEntity, CustomElementDialogData sourceViewData)
        {
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.TagName = sourceViewData.TagName;
            targetEntity.SourceCode = EntityService.QueryEntity<FileProduct>(session, sourceViewData.SourceCodeId);
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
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
        /// The new CustomElement domain entity instance.
        /// </returns>
        protected override CustomElement CreateEntity(RiaSession session, object parentEntity)
        {
            CustomElement result = null;
            if (parentEntity is Block)
            {
                Block wrappedParentEntity = (Block)parentEntity;
                result = new CustomElement(session);
                result.Block = wrappedParentEntity;
            }
            else if (parentEntity is IElement)
            {
                IElement wrappedParentEntity = (IElement) parentEntity;
                result = new CustomElement(session);
                result.Instance.Parent = wrappedParentEntity;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
