using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices
{
    /// <summary>
    /// ViewDataService for top level <see cref="AvailableArtifactsViewData"/>.
    /// </summary>
    public class AvailableArtifactsViewDataService : EntityViewDataServiceBase<AvailableArtifactsViewData, object>
    {
        /// <summary>
        /// Gets the <see cref="AvailableArtifactsViewData"/> from the specified <see cref="RiaSession"/>.
        /// </summary>
        /// <param name="session">The session to load the <see cref="AvailableArtifactsViewData"/> </param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntity(RiaSession session, AvailableArtifactsViewData resultViewData, object parentEntity, object sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The collection is always built from an empty list, so AvailableArtifacts never holds
            // any items here, whatever the source entity is.
            IEnumerable<object> availableArtifacts = new List<object>();

            resultViewData.AvailableArtifacts = ViewDataServiceFactory.QueryViewDataCollection<AvailableArtifactViewData>(
                session, availableArtifacts, depth, filter);
        }
    }
}
