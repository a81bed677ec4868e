/*
 * Builds the dialog view data for one kanban state group from its deserialized form. Scalar fields
 * are copied directly. Stored user logins become the matching project users of the active project.
 * Stored group ids become project groups that belong to that project or to the pattern owning the
 * board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementKanbanBoardDialogStateGroupViewDataService : EntityViewDataServiceBase<ElementKanbanBoardDialogStateGroupViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ElementKanbanBoardDialogStateGroupViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<object> loggedInUsers = new List<object>();
            IEnumerable<object> associatedProjectGroups = new List<object>();
            // A source that is not a state group leaves only empty user and group collections.
            var sourceEntityAsSerilizeableViewData = sourceEntity as ElementKanbanBoardStateGroup;
            if (sourceEntityAsSerilizeableViewData != null)
            {
                resultViewData.Name = sourceEntityAsSerilizeableViewData.Name;
                resultViewData.StateNames = sourceEntityAsSerilizeableViewData.StateNames;
                resultViewData.Position = sourceEntityAsSerilizeableViewData.Position;
                resultViewData.TargetStateId = sourceEntityAsSerilizeableViewData.TargetStateId;
                resultViewData.WorkInProgressLimit = sourceEntityAsSerilizeableViewData.WorkInProgressLimit;
                resultViewData.HasDefinedWiPLimit = sourceEntityAsSerilizeableViewData.HasDefinedWiPLimit;
                resultViewData.KanbanBoardTileSize = sourceEntityAsSerilizeableViewData.KanbanBoardTileSize;
                resultViewData.HasLoggedInUserFilter = sourceEntityAsSerilizeableViewData.HasLoggedInUserFilter;
                // Users and groups are resolved only when the active session context is a Project.
                var project = session.GetActiveProjectOrOrganisationFromSession() as Project;
                if (project != null)
                {
                    var projectUsersLogin = sourceEntityAsSerilizeableViewData.UserLogIns;
                    // Keeps project users whose database login is in the stored list. An empty
                    // list matches nobody.
                    loggedInUsers = project.ProjectUsers.Where(pu => projectUsersLogin.Contains(pu.User.DatabaseUser.Login));

                    associatedProjectGroups = ElementKanbanBoardDialogStateGroupViewDataService.GetStateGroupAssociatedProjectUsers(session, project, sourceEntityAsSerilizeableViewData);
                }
            }
            resultViewData.AssociatedProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<StateGroupAssociatedProjectUserData>(session, loggedInUsers, depth, filter);
            resultViewData.AssociatedProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<StateGroupAssociatedProjectGroupData>(session, associatedProjectGroups, depth, filter);
        }

        /// <summary>
        /// Get all associated project groups from kanban board state groups
        /// </summary>
        public static List<ProjectGroup> GetStateGroupAssociatedProjectUsers(RiaSession session, Project currentProject,
            ElementKanbanBoardStateGroup sourceEntityAsSerilizeableViewData)
        {
            // OwnerKanbanBoardId is set by the dialog data service when the groups are loaded.
            var owningPattern = session.QueryEntity<IElement>(sourceEntityAsSerilizeableViewData.OwnerKanbanBoardId)
                .GetOwningPattern();
            var relevantProjectGroups = new List<ProjectGroup>();
            // Each stored id has the form "Cuid,Uuid,Ouid"; only the second field, the Uuid, is
            // used.
            foreach (string projectGroupUuid in sourceEntityAsSerilizeableViewData.ProjectGroupIds.Select(pgi => pgi.Split(',')[1]))
            {
                // Groups that no longer exist are skipped silently.
                var projectGroupEntity = LocateElementsServices.GetEntityByUuid<ProjectGroup>(session, projectGroupUuid);
                if (projectGroupEntity is null)
                {
                    continue;
                }

                // check if project group is from current project and same pattern
                var intersection = ReferenceEquals(currentProject, projectGroupEntity.Project) || (
                    owningPattern != null &&
                    ReferenceEquals(projectGroupEntity.ParentAsPattern, owningPattern));
                if (intersection)
                    relevantProjectGroups.Add(projectGroupEntity);
            }

            // Order follows the stored ids; nothing here removes repeats.
            return relevantProjectGroups;
        }
    }
}
