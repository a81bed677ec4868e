using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices
{
    /// <summary>
    /// The StereoTypeAggregationViewDataService provides the service retrieving, storing and query for a StereoTypeAggregationViewData.
    /// </summary>
    public class StereoTypeAggregationViewDataService
        : EntityViewDataServiceBase<StereoTypeAggregationViewData, StereoTypeAggregation>
    {
        /// <summary>
        /// Copies all properties of source StereoTypeAggregation to target StereoTypeAggregationViewData
        /// </summary>
        /// <param name="session">
        ///  Persistence session
        /// </param>
        /// <param name="resultViewData">
        ///  Target StereoTypeAggregationViewData to fill
        /// </param>
        /// <param name="parentEntity">
        ///  Parent entity this StereoTypeAggregation shall be added to
        /// </param>
        /// <param name="sourceEntity">
        ///  Source StereoTypeAggregation to copy
        /// </param>
        /// <param name="entityType">
        /// </param>
        /// <param name="depth">
        ///  Depth of copy operation
        /// </param>
        /// <param name="filter">
        /// </param>
        protected override void CopyFromEntity(
            RiaSession session,
            StereoTypeAggregationViewData resultViewData,
            object parentEntity,
            StereoTypeAggregation sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // if sourceEntity is not null,  populate the basic properties of the view data
            if (sourceEntity != null)
            {
                // Parent and child stereotypes are each optional; a missing one leaves its
                // matching view data fields unset.
                if (sourceEntity.ParentElementStereoType != null)
                {
                    // The hierarchy is computed with the session, so loading this view data may
                    // query the store.
                    resultViewData.OwnerStereoTypeHierarchy =
                        sourceEntity.ParentElementStereoType.GetStereoTypeHierarchy(session);
                }

                if (sourceEntity.ParentElementStereoType != null)
                {
                    // Id and name of the parent stereotype are set together, so both are present
                    // or both are absent.
                    resultViewData.OwnerStereoTypeId = EntityService.GetEntityId(
                        session,
                        sourceEntity.ParentElementStereoType);

                    resultViewData.OwnerStereoTypeName = sourceEntity.ParentElementStereoType.Name;
                }

                // copy properties
                if (sourceEntity.ChildElementStereoType != null)
                {
                    // OwnerEntityId refers to the child stereotype, not the parent; the parent's
                    // details go into the OwnerStereoType fields.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(
                        session,
                        sourceEntity.ChildElementStereoType);
                }
            }
            else if (parentEntity != null)
            {
                // A pairing not yet created takes its owner id from the parent entity it is being
                // added to.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
