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
    /// This service copies components for RequirementPackageDiagramNodePackageDiagramViewData from PackageDiagram and PackageDiagramRevision.
    /// It also creates components contained in RequirementPackageDiagramNodePackageDiagramViewData from components contained in 
    /// PackageDiagram and PackageDiagramRevision.
    /// </summary>
    public class RequirementPackageDiagramNodePackageDiagramViewDataService :
        EntityAndRevisionViewDataServiceBase<RequirementPackageDiagramNodePackageDiagramViewData, PackageDiagram, PackageDiagramRevision>
    {
        /// <summary>
        /// Copies properties from an entity to a RequirementPackageDiagramNodePackageDiagramViewData.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to copy properties to.</param>
        /// <param name="parentEntity">Entity containing the entity.</param>
        /// <param name="sourceEntity">Source entity, the one to copy properties from.</param>
        /// <param name="entityType">Type of view data class to copy the entity to, may be same or base/super class type.</param>
        /// <param name="depth">Depth of current hierarchy.</param>
        /// <param name="filter">Filters for lists in view data.</param>
        protected override void CopyFromEntity( RiaSession session, RequirementPackageDiagramNodePackageDiagramViewData resultViewData, Object parentEntity,
            PackageDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
             
            // A null source sets only the owner id from the parent entity; the name and stereotype
            // keep their defaults.
            if( sourceEntity != null)
            {
                // The diagram's own name is shown on the node that refers to it.
                resultViewData.PackageDiagramName = sourceEntity.Instance.Name;
                if( sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Package takes priority over ParentAsPattern when both are set; with neither set,
                // the owner id stays unset.
                if(sourceEntity.Package != null)
                {
                
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.Package);
                }
                else if(sourceEntity.ParentAsPattern != null)
                {
                
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.ParentAsPattern);
                }
            }
            else if(parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId( session, parentEntity);
            }
        }

        /// <summary>
        /// Copies properties from an entity revision to a RequirementPackageDiagramNodePackageDiagramViewData.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to copy properties to.</param>
        /// <param name="parentEntity">Reference to parent entity.</param>
        /// <param name="sourceEntity">Source entity revision, the one to copy properties from.</param>
        /// <param name="depth">Depth of current hierarchy.</param>
        /// <param name="filter">Filters for search operations.</param>
        protected override void CopyFromEntityRevision( RiaSession session, RequirementPackageDiagramNodePackageDiagramViewData resultViewData, Object parentEntity,
            PackageDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
             
            // From a revision only the name and stereotype are copied; OwnerEntityId is never set.
            if( sourceEntity != null)
            {
                resultViewData.PackageDiagramName = sourceEntity.Instance.Name;
                if( sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }

        /// <summary>
        /// View data service for RequirementPackageDiagramNodePackageDiagramViewData.
        /// </summary>
        public RequirementPackageDiagramNodePackageDiagramViewDataService()
        {
        }

    }
}
