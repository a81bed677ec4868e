using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    /// <summary>
    /// This service copies components for RequirementPackageDiagramNodeSimpleViewData from RequirementPackageDiagramNode and RequirementPackageDiagramNodeRevision.
    /// It also creates components contained in RequirementPackageDiagramNodeSimpleViewData from components contained in 
    /// RequirementPackageDiagramNode and RequirementPackageDiagramNodeRevision.
    /// </summary>
    public class RequirementPackageDiagramNodeSimpleViewDataService :
        EntityAndRevisionViewDataServiceBase<RequirementPackageDiagramNodeSimpleViewData, RequirementPackageDiagramNode, RequirementPackageDiagramNodeRevision>
    {
        /// <summary>
        /// Copies properties from an entity to a RequirementPackageDiagramNodeSimpleViewData.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to copy properties to.</param>
        /// <param name="parentEntity">Entity containing the entity.</param>
        /// <param name="sourceEntity">Source entity, the one to copy properties from.</param>
        /// <param name="entityType">Type of view data class to copy the entity to, may be same or base/super class type.</param>
        /// <param name="depth">Depth of current hierarchy.</param>
        /// <param name="filter">Filters for lists in view data.</param>
        protected override void CopyFromEntity( RiaSession session, RequirementPackageDiagramNodeSimpleViewData resultViewData, Object parentEntity,
            RequirementPackageDiagramNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
             
            // A null source sets only the owner id from the parent entity; position, size and
            // state keep their defaults.
            if( sourceEntity != null)
            {
                // Position, size, expansion and stacking order are copied as stored, so the node
                // is drawn where it was saved and keeps its front-to-back order.
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;

                if( sourceEntity.PackageDiagram != null)
                {
                // The stereotype shown is that of the referenced package diagram, read through its
                // Instance, not a stereotype of the node.
                if( sourceEntity.PackageDiagram.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.PackageDiagram.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.PackageDiagram.Instance.StereoType.Name;
                }
                    // PackageDiagramId names the diagram the node stands for; this differs from
                    // the owner, which is the diagram the node sits on.
                    resultViewData.PackageDiagramId = EntityService.GetEntityId( session, sourceEntity.PackageDiagram);
                }

                // The owner is taken from the first non-null reference in this order: requirements
                // diagram, then parent activity, block, class, goal, internal block, package,
                // system context and use case diagrams. If several are set, the earlier one wins;
                // if none is set, the owner id stays unset.
                if(sourceEntity.RequirementsDiagram != null)
                {
                
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.RequirementsDiagram);
                }
                else if(sourceEntity.ParentActivityDiagram != null)
                {
                
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.ParentActivityDiagram);
                }
                else if(sourceEntity.ParentBlockDiagram != null)
                {
                
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.ParentBlockDiagram);
                }
                else if(sourceEntity.ParentClassDiagram != null)
                {
                
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.ParentClassDiagram);
                }
                else if(sourceEntity.ParentGoalDiagram != null)
                {
                
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.ParentGoalDiagram);
                }
                else if(sourceEntity.ParentInternalBlockDiagram != null)
                {
                
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.ParentInternalBlockDiagram);
                }
                else if(sourceEntity.ParentPackageDiagram != null)
                {
                
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.ParentPackageDiagram);
                }
                else if(sourceEntity.ParentSystemContextDiagram != null)
                {
                
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.ParentSystemContextDiagram);
                }
                else if(sourceEntity.ParentUseCaseDiagram != null)
                {
                
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.ParentUseCaseDiagram);
                }
            }
            else if(parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId( session, parentEntity);
            }
        }

        /// <summary>
        /// Copies properties from an entity revision to a RequirementPackageDiagramNodeSimpleViewData.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to copy properties to.</param>
        /// <param name="parentEntity">Reference to parent entity.</param>
        /// <param name="sourceEntity">Source entity revision, the one to copy properties from.</param>
        /// <param name="depth">Depth of current hierarchy.</param>
        /// <param name="filter">Filters for search operations.</param>
        protected override void CopyFromEntityRevision( RiaSession session, RequirementPackageDiagramNodeSimpleViewData resultViewData, Object parentEntity,
            RequirementPackageDiagramNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
             
            // The revision path copies layout and the referenced diagram, but never sets
            // OwnerEntityId.
            if( sourceEntity != null)
            {
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;

                if( sourceEntity.PackageDiagram != null)
                {
                // The stereotype comes from the referenced package diagram by the same rule as in
                // the entity path.
                if( sourceEntity.PackageDiagram.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.PackageDiagram.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.PackageDiagram.Instance.StereoType.Name;
                }
                    resultViewData.PackageDiagramId = EntityService.GetEntityId( session, sourceEntity.PackageDiagram);
                }
            }
        }

        /// <summary>
        /// View data service for RequirementPackageDiagramNodeSimpleViewData.
        /// </summary>
        public RequirementPackageDiagramNodeSimpleViewDataService()
        {
        }

    }
}
