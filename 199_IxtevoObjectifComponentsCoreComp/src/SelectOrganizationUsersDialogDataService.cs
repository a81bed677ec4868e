/*
 * Builds the dialog data for choosing users of an organization. The organization's Users, read
 * through GetItems with the filter, become SelectOrganizationUserViewData entries, with grandchild
 * counts attached at depth 1. The owner id comes from the organization's Owner or, without an
 * organization, from the parent entity. AllUsers is filled at one level less depth when its local
 * source is non-null.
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
    public class SelectOrganizationUsersDialogDataService : EntityViewDataServiceBase<SelectOrganizationUsersDialogData, Organization>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, SelectOrganizationUsersDialogData resultViewData, object parentEntity, Organization sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth minus one, not below zero: depth 2 gives 1 and depth 0 gives 0; it is used
            // only for AllUsers.
            var cousinsDepth = System.Math.Max(0, depth - 1);

            IEnumerable<User> childUsersList = new List<User>();
            
            if (sourceEntity != null)
            {
                // GetItems receives the member name and the filter along with the organization's
                // user collection.
                childUsersList = GetItems<User>(session, sourceEntity.Users, nameof(Organization.Users), filter);
                    
            }
                        
                    
            object allUsersLocal = null;
            
            if (sourceEntity != null)
            {
                // Counts are looked up by the organization's id only at depth 1 and passed into
                // the user collection query; at other depths null is passed.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var parentId   = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentId);
                }
                                                
                //Cousins
                resultViewData.Users = ViewDataServiceFactory.QueryViewDataCollection<SelectOrganizationUserViewData>(session, childUsersList, depth, filter, grandChildCounts);
                
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            // Checked after the owner is set; AllUsers keeps its previous value when the local
            // source is null.
            if(allUsersLocal != null) 
                resultViewData.AllUsers = ViewDataServiceFactory.QueryViewData<DefaultAllUserViewData>(session, allUsersLocal, cousinsDepth, filter);
        }
    }
}
