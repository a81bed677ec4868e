/*
 * Fills a notice directory view with two child collections, subdirectories and files, which the
 * view data factory builds from lists of source objects. Subdirectories use this same view data
 * type, so a tree of any depth can be built by nesting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class NoticeDirectoryViewDataService : EntityViewDataServiceBase<NoticeDirectoryViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session,
                                               NoticeDirectoryViewData resultViewData,
                                               object parentEntity,
                                               object sourceEntity,
                                               Type entityType,
                                               Int32 depth,
                                               IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            var directories = new List<Object>();
            var files = new List<Object>();

            // Both collections are queried with the current depth and the same filter that this
            // call received.
            resultViewData.SubDirectories = ViewDataServiceFactory.QueryViewDataCollection<NoticeDirectoryViewData>(session, directories, depth, filter);
            resultViewData.SubFiles = ViewDataServiceFactory.QueryViewDataCollection<NoticeFileViewData>(session, files, depth, filter);
        }

    }
}
