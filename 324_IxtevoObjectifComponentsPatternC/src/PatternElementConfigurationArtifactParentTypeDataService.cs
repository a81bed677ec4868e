/*
 * Turns an ArtifactParentTypeInfo into view data that holds its type name and one
 * PatternElementConfigurationArtifactParentRootStereoTypeData per root stereotype, built through
 * ViewDataServiceFactory. PatternElementConfigurationViewDataService reaches this service by
 * passing it each configuration's available artifact types.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class PatternElementConfigurationArtifactParentTypeDataService : EntityViewDataServiceBase<PatternElementConfigurationArtifactParentTypeData, object>
    {
        protected override void CopyFromEntity(RiaSession session, PatternElementConfigurationArtifactParentTypeData resultViewData, object parentEntity, object sourceEntity, Type entityType,
            int depth, IEnumerable<Filter> filter)
        {
            var nextDepth = Math.Max(0, depth-1);

            IEnumerable<IStereoType> rootStereoTypes = new List<IStereoType>();

            var artifactParentTypeInfo = sourceEntity as ArtifactParentTypeInfo;
            // Any other source type, null included, is rejected with an ArgumentException rather
            // than yielding empty view data.
            if (artifactParentTypeInfo == null)
            {
                throw new ArgumentException("Entity is not valid", "sourceEntity");
            }

            rootStereoTypes = artifactParentTypeInfo.RootStereoTypes;
            resultViewData.ParentType = artifactParentTypeInfo.TypeName;

            // Each root stereotype is mapped by the root stereotype service, under the caller's
            // depth and filter.
            resultViewData.ArtifactParentRootStereoTypes
                = ViewDataServiceFactory.QueryViewDataCollection<PatternElementConfigurationArtifactParentRootStereoTypeData>(session, rootStereoTypes, depth, filter);
        }
    }
}
