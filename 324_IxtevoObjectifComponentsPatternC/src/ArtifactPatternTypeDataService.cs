/*
 * Fills ArtifactPatternTypeData from an ArtifactParentTypeInfo: the parent type name and a view
 * collection built from its root stereotypes. A source of any other type leaves ParentType unset
 * and yields an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class ArtifactPatternTypeDataService : EntityViewDataServiceBase<ArtifactPatternTypeData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ArtifactPatternTypeData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int expansion = Math.Max(0, depth-1);
            // This starts empty so that the collection below is still built, just with no items,
            // when the source is not an ArtifactParentTypeInfo.
            IEnumerable<IStereoType> artifactParentRootStereoTypes = new List<IStereoType>();

            var artifactParentIndicator = sourceEntity as ArtifactParentTypeInfo;

            if (artifactParentIndicator != null)
            {
                resultViewData.ParentType = artifactParentIndicator.TypeName;
                artifactParentRootStereoTypes = artifactParentIndicator.RootStereoTypes;
            }

            // The root stereotypes become ArtifactParentRootStereoTypeData items, with the same
            // depth and filters passed on.
            resultViewData.ArtifactParentRootStereoTypes = ViewDataServiceFactory.QueryViewDataCollection<ArtifactParentRootStereoTypeData>(
                session, artifactParentRootStereoTypes, depth, filter);
        }
    }
}
