/*
 * Saves user availability for the project behind a value stream, using data edited in a dialog.
 * AssignUserToProject checks the caller's rights on that project. It then creates a ProjectUser
 * for each new user in the dialog, or loads the existing one, and replaces that project user's
 * calendars with those from the dialog. ExecuteCommand routes only this operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    public class ValueStreamUserDialogService : IModelService
    {
        #region IModelService Members

        /// <summary>
        /// Returns null at every exit. A context entity that is not a ValueStream is ignored, while
        /// wrong input or a value stream with no project throws.
        /// </summary>
        public ViewData AssignUserToProject(RiaSession session, object contextEntity, IEnumerable <ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            var valueStream = contextEntity as ValueStream;
            if (valueStream == null) return null;

            var userDialogData = inputViewDatas.FirstOrDefault() as ValueStreamUserDialogData;
            if (userDialogData == null)
            {
                throw new Exception("inputViewData must be of type ValueStreamUserDialogData");
            }

            var project = valueStream.ValueStreamProject;
            if (project == null)
            {
                throw new Exception("_MESSAGE_|ValueStreamUserDialog_No_Assigned_Project");
            }

            var currentUser = session.GetDatabaseUser();
            // Rights are checked against the value stream's project before anything is written.
            if (!currentUser.CanEditProjectUsers(project))
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", currentUser.Login));
            }

            var userService = new UserService();
            foreach (var replacingUser in userDialogData.ReplacingUsers.Items)
            {

                ProjectUser projectUser = null;
                // A replacing user without a ProjectUserId is new to the project and gets a
                // ProjectUser created for it.
                if (replacingUser.ProjectUserId == null)
                {
                    projectUser = userService.CreateProjectUser(session, project, replacingUser.UserId, false);
                }
                else
                {
                    projectUser = EntityService.QueryEntity<ProjectUser>(session, replacingUser.ProjectUserId);
                    // An existing ProjectUser is checked again against its own Project, which need
                    // not be the value stream's project.
                    if (projectUser != null && !currentUser.CanEditProjectUsers(projectUser.Project))
                    {
                        throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", currentUser.Login));
                    }
                }

                // Syncs the project user's owned Calendars list with the calendars sent from the
                // dialog.
                ViewDataServiceFactory.SaveOwnedEntityList(session, projectUser, projectUser.Calendars,
                    replacingUser.ProjectUserAvailabilities.Calendars);

            }

            return result;
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "AssignUserToProject")
            {
                result = AssignUserToProject(session, contextEntity, inputViewDatas, filter);
            }
            else throw new Exception(string.Format("Unknown operation id: {0}", operationId));

            return result;
        }

        #endregion
    }
}
