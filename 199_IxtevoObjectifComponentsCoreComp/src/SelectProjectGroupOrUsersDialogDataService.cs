/*
 * Builds the dialog data for choosing project groups or project users. Both child collections are
 * read from the project through GetItems with the filter and converted into selection view data,
 * sharing one set of grandchild counts at depth 1. The owner id comes from the project's Owner or,
 * without a project, from the parent entity. AllUsers and LoggedInUser are each filled at one
 * level less depth only when their local source is non-null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectProjectGroupOrUsersDialogDataService : EntityViewDataServiceBase<SelectProjectGroupOrUsersDialogData, Project>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, SelectProjectGroupOrUsersDialogData resultViewData, object parentEntity, Project sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth minus one, clamped at zero: depth 1 gives 0 and depth 0 also gives 0; it feeds
            // only AllUsers and LoggedInUser.
            var cousinsDepth = System.Math.Max(0, depth - 1);

            IEnumerable<ProjectGroup> childProjectGroupsList = new List<ProjectGroup>();
            
            if (sourceEntity != null)
            {
                childProjectGroupsList = GetItems<ProjectGroup>(session, sourceEntity.ProjectGroups, nameof(Project.ProjectGroups), filter);
                    
            }
            // Stays an empty list without a project; with one, it holds the project users returned
            // by GetItems.
            IEnumerable<ProjectUser> childProjectUsersList = new List<ProjectUser>();
            
            if (sourceEntity != null)
            {
                childProjectUsersList = GetItems<ProjectUser>(session, sourceEntity.ProjectUsers, nameof(Project.ProjectUsers), filter);
                    
            }
                        
                    
            object allUsersLocal = null;
            object loggedInUserLocal = null;
            
            if (sourceEntity != null)
            {
                // Fetched once for the project's id only when depth is exactly 1, then passed to
                // both collection queries below; at other depths both receive null.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var parentId   = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentId);
                }
                                                
                //Cousins
                resultViewData.ProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<SelectProjectGroupViewData>(session, childProjectGroupsList, depth, filter, grandChildCounts);
                // Project users are converted at the same depth as the groups, not at the reduced
                // depth used for AllUsers and LoggedInUser.
                resultViewData.ProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<SelectProjectUserViewData>(session, childProjectUsersList, depth, filter, grandChildCounts);
                
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // Without a project, the parent entity's id stands in as the owner; with neither,
                // OwnerEntityId stays unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            // Each optional member is built independently, so AllUsers can be set while
            // LoggedInUser is left unchanged, or the other way round.
            if(allUsersLocal != null) 
                resultViewData.AllUsers = ViewDataServiceFactory.QueryViewData<DefaultAllUserViewData>(session, allUsersLocal, cousinsDepth, filter);
            if(loggedInUserLocal != null) 
                resultViewData.LoggedInUser = ViewDataServiceFactory.QueryViewData<LoggedInUserViewData>(session, loggedInUserLocal, cousinsDepth, filter);
        }
    }
}
