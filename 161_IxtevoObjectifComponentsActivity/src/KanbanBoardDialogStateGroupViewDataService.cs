/*
 * Builds the view data for one kanban board state group by copying the group's display and limit
 * settings and resolving the users and project groups attached to it. Resolution happens only when
 * the source is a KanbanBoardStateGroup and the session's active project or organisation is a
 * Project. Otherwise both associated collections stay empty. GetStateGroupAssociatedProjectUsers
 * is public and static, so it can be called apart from the copy, and it returns the matching
 * project groups.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// View data service for kanban board state group view data.
    /// </summary>
    public class KanbanBoardDialogStateGroupViewDataService :
        EntityViewDataServiceBase<KanbanBoardDialogStateGroupViewData, object>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, KanbanBoardDialogStateGroupViewData resultViewData,
            object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Both collections start empty so the two QueryViewDataCollection calls below always
            // receive a sequence, even for a non-matching source or no active project.
            IEnumerable<object> associatedProjectGroups = new List<object>();
            IEnumerable<object> associatedProjectUsers = new List<object>();
            var entity = sourceEntity as KanbanBoardStateGroup;
            if (entity != null)
            {
                resultViewData.Name = entity.Name;
                resultViewData.StateNames = entity.StateNames;
                resultViewData.Position = entity.Position;
                resultViewData.TargetStateId = entity.TargetStateId;
                resultViewData.WorkInProgressLimit = entity.WorkInProgressLimit;
                resultViewData.HasDefinedWiPLimit = entity.HasDefinedWiPLimit;
                resultViewData.KanbanBoardTileSize = entity.KanbanBoardTileSize;
                resultViewData.HasLoggedInUserFilter = entity.HasLoggedInUserFilter;

                var activeProject = session.GetActiveProjectOrOrganisationFromSession() as Project;
                if (activeProject != null)
                {
                    var projectUsersLogin = entity.UserLogIns;
                    // Keeps only the active project's users whose database login appears in the
                    // group's stored login list, so logins of users outside this project are
                    // dropped.
                    associatedProjectUsers = activeProject.ProjectUsers.Where(pu => projectUsersLogin.Contains(pu.User.DatabaseUser.Login));
                    associatedProjectGroups = GetStateGroupAssociatedProjectUsers(session, activeProject, entity);
                }
            }

            // Both collections are converted at the caller's depth and filter, so empty inputs
            // yield empty view data collections.
            resultViewData.AssociatedProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<StateGroupAssociatedProjectGroupData>(session,
                associatedProjectGroups, depth, filter);

            resultViewData.AssociatedProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<StateGroupAssociatedProjectUserData>(session,
                associatedProjectUsers, depth, filter);

        }

        public static List<ProjectGroup> GetStateGroupAssociatedProjectUsers(RiaSession session, Project currentProject,KanbanBoardStateGroup sourceEntityAsSerilizeableViewData)
        {
            // The owning pattern of the board that owns this group is the second way a project
            // group can qualify below.
            var effectivePattern = session.QueryEntity<IElement>(sourceEntityAsSerilizeableViewData.OwnerKanbanBoardId).GetOwningPattern();
            var projectGropus = new List<ProjectGroup>();
            // Each stored entry is split on commas and its second part is used as the UUID, so an
            // entry "x,y" is looked up as "y".
            var projectGroupIds = sourceEntityAsSerilizeableViewData.ProjectGroupIds.Select(pgi => pgi.Split(',')[1]);
            foreach (var projectGroupId in projectGroupIds)
            {
                var projectGroup = LocateElementsServices.GetEntityByUuid<ProjectGroup>(session, projectGroupId);
                // Entries whose UUID resolves to no project group are skipped.
                if (projectGroup == null) continue;
                // A group qualifies if it belongs to the current project or its pattern parent is
                // the board's owning pattern. When the board has no owning pattern, only the
                // project match applies.
                if (currentProject == projectGroup.Project || (effectivePattern != null && projectGroup.ParentAsPattern == effectivePattern))
                {
                    projectGropus.Add(projectGroup);
                }
            }

            return projectGropus;
        }

    }
}
