using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// ViewDataService for Flow Port
    /// </summary>
    public class FlowPortViewDataService : EntityViewDataServiceBase<FlowPortViewData, FlowPort>
    {

        /// <summary>
        /// Creates a new ViewData instance initialized from a given domain entity.
        /// </summary>
        /// <param name="session">The RIA server session object</param>
        /// <param name="resultViewData">The created ViewData instance.</param>
        /// <param name="parentEntity">Parent Entity of the given domain entity</param>
        /// <param name="sourceEntity">The source domain entity.</param>
        /// <param name="entityType">Type of parent entity</param>
        /// <param name="depth">Depth of children included in view data</param>
        /// <param name="filter">Filtering out non-matching entities from Action<FlowPort> property</param>
        /// <returns>The created ViewData instance.</returns>
        protected override void CopyFromEntity(
            RiaSession session,
            FlowPortViewData resultViewData,
            object parentEntity,
            FlowPort sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // The hierarchy is only set when a stereotype exists; a null entity leaves it
            // untouched.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Only an owning block sets the owner; a port without one keeps OwnerEntityId
                // unset.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
            }
            else
            {
                // A null entity means a new port is being prepared, so its owner is taken from the
                // given parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

    }
}
