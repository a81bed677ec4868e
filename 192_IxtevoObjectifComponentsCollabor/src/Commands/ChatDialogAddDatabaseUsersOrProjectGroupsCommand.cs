/*
 * Lets the user pick database users and project groups in a dialog backed by the browser service
 * query, then adds the picks to the chat dialog. SetupDialog removes entries that are already
 * members, plus the active user. ProcessSelection copies each selected entry into a new ChatUsers
 * or ChatProjectGroups item. The property values come from the picked entity: its name, entity id
 * and stereotype hierarchy.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    /// <summary>
    /// The add databaseuser to selection command for a ChatDialog
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRightAttribute(AccessKind.None)]
    public class ChatDialogAddDatabaseUsersOrProjectGroupsCommand : SelectFromDialogAndProcessCmd<ChatDialogModel, SelectDatabaseUsersOrProjectGroupsDialogModel>
    {
        /// <summary>
        /// The service id
        /// </summary>
        protected override string ModelServiceId
        {
            // Browser service that supplies the entries shown in the selection dialog.
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <summary>
        /// The operation id
        /// </summary>
        protected override string OperationId
        {
            // Query operation run on that service to list the selectable users and project groups.
            get { return "QueryBrowserForSelectDatabaseUsersOrProjectGroups"; }
        }

        /// <summary>
        /// Processes the selection in the user dialog
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(ChatDialogModel contextViewModel, SelectDatabaseUsersOrProjectGroupsDialogModel dialogModel)
        {
            // Only entries marked IsSelected in the dialog are added; unselected ones are ignored.
            foreach (var databaseUser in dialogModel.DatabaseUsers.Where(dbu => dbu.IsSelected))
            {
                // The item is created in the collection first and filled afterwards. The catch
                // below removes it again if filling it throws MultiUserException, so no
                // half-filled user is left. Items added before the failure stay in place.
                var addedChatUser = contextViewModel.CreateItemInChatUsers();
                try
                {
                    addedChatUser.DatabaseUserFullName = databaseUser.FullName;
                    addedChatUser.DatabaseUserId = databaseUser.EntityId;
                    addedChatUser.StereoTypeHierarchy = databaseUser.StereoTypeHierarchy;
                }
                catch (MultiUserException)
                {
                    contextViewModel.RemoveItemFromChatUsers(addedChatUser);
                    throw;
                }
            }
            // Project groups follow the same pattern as users and are added after them. A failure
            // on a user stops the method before any group is added.
            foreach (var projectGroup in dialogModel.ProjectGroups.Where(pg => pg.IsSelected))
            {
                // If setting a property throws MultiUserException, the catch removes this
                // half-filled item before the exception is rethrown.
                var proejctGroup = contextViewModel.CreateItemInChatProjectGroups();
                try
                {
                    proejctGroup.ProjectGroupName = projectGroup.Name;
                    proejctGroup.ProjectGroupId = projectGroup.EntityId;
                    proejctGroup.StereoTypeHierarchy = projectGroup.StereoTypeHierarchy;
                }
                catch (MultiUserException)
                {
                    contextViewModel.RemoveItemFromChatProjectGroups(proejctGroup);
                    throw;
                }
            }
            // No view models are returned as a result of processing the selection.
            return null;
        }

        /// <summary>
        /// Adds filter criterias to the search dialog
        /// </summary>
        protected override void SetupDialog(ChatDialogModel contextViewModel, SelectDatabaseUsersOrProjectGroupsDialogModel dialogModel)
        {
            // Entries with a null DatabaseUserId are skipped; the ids are plain Id strings without
            // version.
            List<string> alreadySelectedDatabaseUserIds = contextViewModel.ChatUsers.Where(cu => cu.DatabaseUserId != null).Select(cu => cu.DatabaseUserId.Id).ToList();
            List<string> alreadySelectedProjectGroupIds = contextViewModel.ChatProjectGroups.Where(cg => cg.ProjectGroupId != null).Select(cu => cu.ProjectGroupId.Id).ToList();
            // Adding the active user's id keeps the current user out of the selectable list.
            // ActiveDatabaseUser must not be null here.
            alreadySelectedDatabaseUserIds.Add(ApplicationService.ActiveDatabaseUser.EntityId.Id);
            // Both lists are passed together, so existing members of either kind disappear from
            // the dialog.
            dialogModel.RemoveAlreadySelectedEntries(alreadySelectedDatabaseUserIds, alreadySelectedProjectGroupIds);
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        public override void Execute(ChatDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
