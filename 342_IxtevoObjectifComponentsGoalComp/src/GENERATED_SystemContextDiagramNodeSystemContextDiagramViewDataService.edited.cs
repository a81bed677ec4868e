using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>
    /// View data service for SystemContextDiagramNodeSystemContextDiagramViewData of SystemContextDiagram.
    /// </summary>
    public class SystemContextDiagramNodeSystemContextDiagramViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextDiagramNodeSystemContextDiagramViewData, SystemContextDiagram,SystemContextDiagramRevision>
    {
        /// <summary>Copy properties from entity to resultViewData.</summary>
        /// <param name="session">The session that holds the transaction.</param>
        /// <param name="resultViewData">The view data to which the information is copied.</param>
        /// <param name="parentEntity">The parent of the entity has no parent.</param>
        /// <param name="sourceEntity">The source of the information.</param>
        /// <param name="entityType">The type of the entity.</param>
        /// <param name="depth">Level of recursion.</param>
        /// <param name="filter">Member filtering on incoming properties.</param>
        protected override void CopyFromEntity(RiaSession session, SystemContextDiagramNodeSystemContextDiagramViewData resultViewData, Object parentEntity, SystemContextDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // This node view fills only the diagram's name, stereotype and owner; no child nodes,
            // links or extension entries are loaded.
            if (sourceEntity != null)
            {
                // Instance is dereferenced without a null check, so a diagram lacking one throws
                // here.
                resultViewData.Name = sourceEntity.Instance.Name;
                // Without a stereotype, StereoTypeId and StereoTypeName keep their existing
                // values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Package wins over ParentAsPattern; when both are null OwnerEntityId stays unset.
                if (sourceEntity.Package != null) 
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                } 
                else if (sourceEntity.ParentAsPattern != null) 
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                } 
                
                
            }
            else
            {
                // Only when there is no source entity is the caller's parentEntity used as owner,
                // and only if it is not null.
                if (parentEntity != null) // if did not find any parent, don't set OwnerEntityId, RIA framework will handle.
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>Copy properties from a revision entity to the view data.</summary>
        /// <param name="session">The session that holds the transaction.</param>
        /// <param name="resultViewData">The view data to which the information is copied.</param>
        /// <param name="parentEntity">The parent of the entity has no parent.</param>
        /// <param name="sourceEntity">The revision entity of the view data.</param>
        /// <param name="depth">Level of recursion.</param>
        /// <param name="filter">Member filtering on incoming properties.</param>
        protected override void CopyFromEntityRevision(RiaSession session, SystemContextDiagramNodeSystemContextDiagramViewData resultViewData, Object parentEntity, SystemContextDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // The revision path sets only name and stereotype; OwnerEntityId is never assigned
            // here, even when parentEntity is given.
            if (sourceEntity != null)
            {
                // The name comes from the revision's Instance, which is assumed to be present.
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                
            }
        }
    }
}
