/*
 * Replaces a Kanban state group's associated project groups and project users with the entries the
 * user picks in a selection dialog. QueryDialog runs a browser-service operation against the state
 * group's parent view model and, when a dialog model comes back, SetupDialog pre-ticks the entries
 * that match the current associations and the logged-in-user flag. ProcessSelection then rebuilds
 * both association lists from the ticked entries. Groups are matched by Uuid and users by login,
 * so the values copied in ProcessSelection are the ones SetupDialog compares on the next opening.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	[CommandPositionAttribute( 800 )]
	[CommandRequiredAccessRightAttribute( AccessKind.Write )]
	public class KanbanBoardDialogStateGroupViewSelectAssociatedProjectGroupOrUsersCommand : SelectFromDialogAndProcessCmd<KanbanBoardDialogStateGroupViewModel, SelectProjectGroupOrUsersDialogModel>
	{
		protected override string ModelServiceId
		{ get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }

		protected override string OperationId
		{ get { return "QueryBrowserForSelectProjectGroupOrUsersIncludePattern"; } }

		public override IEnumerable<ViewModel> ProcessSelection( KanbanBoardDialogStateGroupViewModel contextViewModel, SelectProjectGroupOrUsersDialogModel dialogModel )
		{
			// Both lists are emptied first, so afterwards they hold only what is ticked in this
			// dialog rather than adding to earlier entries.
			contextViewModel.RemoveAllFromAssociatedProjectGroups();
			contextViewModel.RemoveAllFromAssociatedProjectUsers();

			// The Where filters by runtime type, so the explicit cast in the foreach always
			// succeeds. User and logged-in-user entries are skipped here.
			foreach( SelectProjectGroupViewModel pg in dialogModel.SelectedElements.Where( pg => pg is SelectProjectGroupViewModel ) )
			{
				var newPg = contextViewModel.CreateItemInAssociatedProjectGroups( true );

				newPg.Name = pg.Name;
				// Uuid is the key SetupDialog uses to tick this group again when the dialog is
				// reopened.
				newPg.Uuid = pg.Uuid;
				newPg.Cuid = pg.Cuid;
				newPg.Ouid = pg.Ouid;
			}
			foreach( SelectProjectUserViewModel pu in dialogModel.SelectedElements.Where( pu => pu is SelectProjectUserViewModel ) )
			{
				var newPu = contextViewModel.CreateItemInAssociatedProjectUsers( true );

				newPu.Name = pu.Name;
				// The login is stored under UserLogIn because SetupDialog matches dialog users by
				// DatabaseUserLogin against this value.
				newPu.UserLogIn = pu.DatabaseUserLogin;
			}
			// The logged-in-user entry is not added to the user list; it only sets a flag, which
			// is true if any ticked element is a LoggedInUserViewModel.
			contextViewModel.HasLoggedInUserFilter = dialogModel.SelectedElements.Any( se => se is LoggedInUserViewModel );

			contextViewModel.RefreshProjectUserAndGroupNames();

			// No view models are returned for the caller to handle.
			return null;
		}

		protected override void SetupDialog( KanbanBoardDialogStateGroupViewModel contextViewModel, SelectProjectGroupOrUsersDialogModel dialogModel )
		{
			dialogModel.CheckForNoneSelectedDisabled = true;
			// The stored flag is passed back to the dialog so a prior logged-in-user choice shows
			// as ticked.
			dialogModel.InitLoggedInUser( contextViewModel.HasLoggedInUserFilter );

			foreach( var selectedProjectGroup in contextViewModel.AssociatedProjectGroups )
			{
				// An association with no matching Uuid in the dialog's group list is left out
				// silently, and nothing is ticked for it.
				var projectGroup = dialogModel.ProjectGroups.FirstOrDefault( pg => pg.Uuid == selectedProjectGroup.Uuid );

				if( projectGroup != null )
					projectGroup.IsSelected = true;
			}

			foreach( var selectedProjectUser in contextViewModel.AssociatedProjectUsers )
			{
				// Users are matched on login; a stored user that is not in the dialog's list stays
				// unticked.
				var projectUser = dialogModel.ProjectUsers.FirstOrDefault( pu => pu.DatabaseUserLogin == selectedProjectUser.UserLogIn );

				if( projectUser != null )
					projectUser.IsSelected = true;
			}
		}

		public override void Execute( KanbanBoardDialogStateGroupViewModel contextViewModel, object contextView )
		{
			base.Execute( contextViewModel, contextView );
		}

		public override SelectProjectGroupOrUsersDialogModel QueryDialog( KanbanBoardDialogStateGroupViewModel contextViewModel )
		{
			var inputViewModels = GetInputViewModels( contextViewModel );
			var filters = GetFilters( contextViewModel );
			var viewModelsToRefresh = GetViewModelsToRefresh( contextViewModel );
			// Uses the parent's EntityId, or its OwnerEntityId when EntityId is null.
			var entityType = contextViewModel.ParentViewModel.EntityId ?? contextViewModel.ParentViewModel.OwnerEntityId;

			var returnViewModel = ViewModelService.ExecuteOperation(
					ModelServiceId,
					OperationId,
					contextViewModel.ParentViewModel,
					entityType,
					inputViewModels,
					filters,
					viewModelsToRefresh ) as SelectProjectGroupOrUsersDialogModel;

			// The `as` cast yields null for a missing or differently typed result; null is then
			// returned without calling SetupDialog.
			if( returnViewModel != null )
				SetupDialog( contextViewModel, returnViewModel );
			return returnViewModel;
		}
	}
}
