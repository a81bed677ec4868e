/*
 * Turns a ProjectGroup entity into SelectProjectGroupViewData for a selection list. It copies the
 * group's identifiers, name and stereotype, tags the result with the fixed hierarchy name of the
 * ProjectGroup type, and converts the child group members to ProjectGroupMemberViewData with
 * grandchild counts at depth 1. The owner id comes from the group's Owner or, without a group,
 * from the parent entity.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectProjectGroupViewDataService : EntityViewDataServiceBase<SelectProjectGroupViewData, ProjectGroup>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, SelectProjectGroupViewData resultViewData, object parentEntity, ProjectGroup sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var cousinsDepth = System.Math.Max(0, depth - 1);

            IEnumerable<ProjectGroupMember> childProjectGroupMemberList = new List<ProjectGroupMember>();
            
            if (sourceEntity != null)
            {
                // GetItems receives the member name and the filter along with the group's child
                // member collection; without a group the list stays empty.
                childProjectGroupMemberList = GetItems<ProjectGroupMember>(session, sourceEntity.ChildProjectGroupMembers, nameof(ProjectGroup.ChildProjectGroupMembers), filter);
                    
            }
            
                                    
            if(sourceEntity != null)
            {
                // The hierarchy is the literal type name from nameof, "ProjectGroup", set
                // alongside the Cuid and Ouid identifiers.
                resultViewData.StereoTypeHierarchy = nameof(ProjectGroup);
                resultViewData.Cuid = sourceEntity.Cuid;
                resultViewData.Ouid = sourceEntity.Ouid;
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are looked up by the group's id only at depth 1 and passed to
                // the member collection query; otherwise null is passed.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var parentId   = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentId);
                }
                                                
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Uuid = sourceEntity.Uuid;
                // Stereotype id and name are copied only when a stereotype is present; otherwise
                // both keep their defaults.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId   = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
              
                //Cousins
                resultViewData.ChildProjectGroupMembers = ViewDataServiceFactory.QueryViewDataCollection<ProjectGroupMemberViewData>(session, childProjectGroupMemberList, depth, filter, grandChildCounts);
                
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // Without a group, the parent entity's id is recorded as the owner; if the parent
                // is null too, OwnerEntityId stays unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}
