using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {
  /// <summary>
  /// Data service for ProjectGroupMemberViewData.
  /// </summary>
  public class ProjectGroupMemberViewDataService: EntityViewDataServiceBase<ProjectGroupMemberViewData, ProjectGroupMember> {

    /// <summary>
    /// Copies the data from the viewdatas..
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="resultViewData">The viewdata to be filled with the data.</param>
    /// <param name="parentEntity">The parent entity.</param>
    /// <param name="sourceEntity">The source entity.</param>
    /// <param name="entityType">Type of the entity.</param>
    /// <param name="depth">The depth.</param>
    /// <param name="filter">The filter.</param>
    protected override void CopyFromEntity(RiaSession session, ProjectGroupMemberViewData resultViewData, object parentEntity, ProjectGroupMember sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
      // Group and user member ids are set on their own; a member row may carry either one or both.
      if (sourceEntity != null) {
        if (sourceEntity.MemberProjectGroup != null) {
          resultViewData.MemberProjectGroupId = EntityService.GetEntityId(session, sourceEntity.MemberProjectGroup);
        }
        if (sourceEntity.MemberProjectUser != null) {
          resultViewData.MemberProjectUserId = EntityService.GetEntityId(session, sourceEntity.MemberProjectUser);
        }                
        
        // The owning group becomes the view's owner. Without it, the factory's value stays.
        if (sourceEntity.ProjectGroup != null) {
          // Set the owner (is not set correctly by Factory, sets to a default instance of an element)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectGroup);
        }
      }
      else {
        //set the owner (is not set correctly by factory)
        if (parentEntity != null) {
          // A new, unsaved member takes its owner from the parent group it is created under.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }        
      }
    }
  } // class ProjectGroupMemberViewDataService
} // namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
