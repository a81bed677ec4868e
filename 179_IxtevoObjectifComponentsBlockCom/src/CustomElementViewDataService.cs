namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using CoreServices = Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    
    /// <summary>
    /// ViewDataService that handles the interaction between the <see cref="CustomElementViewData"/> view data class
    /// and its related domain entity <see cref="CustomElement"/>.
    /// </summary>
    [GeneratedCode("SharpDevelopDslScriptEngine", "5.1")]
    public class CustomElementViewDataService : EntityViewDataServiceBase<CustomElementViewData, CustomElement>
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
        protected override void CopyFromEntity(RiaSession session, CustomElementViewData resultViewData, object parentEntity, CustomElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            
            if (sourceEntity != null 
                && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            
            if (sourceEntity != null)
            {
            	if (depth == 1)
            	{
            		EntityId id = EntityService.GetEntityId(session, sourceEntity);
            		GetGrandChildCounts(session, id);
            	}
                
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.SourceCode != null)
                {
                    resultViewData.SourceCodeId = EntityService.GetEntityId(session, sourceEntity.SourceCode);
                    resultViewData.SourceCodeName = sourceEntity.SourceCode.Name;
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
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
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
    }
}
