/*
 * Builds the context view data that holds selected directories, selected files and satisfied
 * requirements. The factory produces them as CompareDirectoryViewData, CompareFileViewData and
 * SatisfiedRequirementViewData items. The parent and source entities are not read, so the result
 * depends only on the session, depth and filters.
 */
#region

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class SatisfiedRequirementsContextViewDataService
        : EntityViewDataServiceBase<SatisfiedRequirementsContextViewData, object>
    {
        protected override void CopyFromEntity(
          RiaSession session,
          SatisfiedRequirementsContextViewData resultViewData,
          object parentEntity,
          object sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max( 0, depth - 1 );

            // Each list is typed to match the source entity of its view data, as with IElement for
            // SatisfiedRequirementViewData. They start as new lists so the factory always receives
            // non-null sequences.
            IEnumerable<DirectoryProduct> directories = new List<DirectoryProduct>();
            IEnumerable<FileProduct> files = new List<FileProduct>();
            IEnumerable<IElement> satisfiedRequirementElements = new List<IElement>();

            resultViewData.SelectedDirectories =
              ViewDataServiceFactory.QueryViewDataCollection<CompareDirectoryViewData>( session, directories, depth, filter );
            resultViewData.SelectedFiles =
              ViewDataServiceFactory.QueryViewDataCollection<CompareFileViewData>( session, files, depth, filter );
            resultViewData.SatisfiedRequirements =
              ViewDataServiceFactory.QueryViewDataCollection<SatisfiedRequirementViewData>( session, satisfiedRequirementElements, depth, filter );
        }
    }
}
