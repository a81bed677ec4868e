namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
	using System;
	using System.Collections.Generic;
	using System.Linq;


	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;


	using CWB = Ixtevo.Objectif.Components.BackstageComponent;
	using CWBE = Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
	using CWBS = Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
	using CWBVD = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
	using RF = Ixtevo.RiaFramework.RiaFilter;
	using RFS = Ixtevo.RiaFramework.RiaServices;
	using RFVD = Ixtevo.RiaFramework.RiaViewData;
	using USN = Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
	using USVD = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
	using WSVD = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;

	/// <summary> 
	/// Holds user related service operations 
	/// </summary> 
	public partial class UserService : RFS.IModelService
	{
		#region Methods

		public RFVD.ViewData BrowseProjectUsers(RFS.RiaSession session, object contextEntity, IEnumerable<RFVD.ViewData> inputViewDatas, IEnumerable<RF.Filter> filter)
		{
			// The project is resolved in a fixed order: the entity itself, then its owning project
			// for a project user or group, then the session's context entity id. The first
			// non-null wins.
			Project contextProject = contextEntity as Project;
			if (contextProject == null)
			{
				contextProject = (contextEntity as ProjectUser)?.Project;
			}

			if (contextProject == null)
			{
				contextProject = (contextEntity as ProjectGroup)?.Project;
			}

			if (contextProject == null)
			{
				contextProject = (session.SessionInfo as ObjectifSessionInfo) != null
					? session.QueryEntity<Project>(((ObjectifSessionInfo)session.SessionInfo).ContextEntityId)
					: null;
			}

			if (contextProject == null)
			{
				throw new InvalidOperationException("context project is not set");
			}

			// int.MaxValue as page size loads all assignable users in one page so each of them
			// gets its availability calculated.
			var result = session.QueryViewData<USVD.AssignableUsersDialogData>(contextProject, int.MaxValue, filter);
			// Only a ProjectGroup context triggers the availability reduction; the other context
			// types were used only to find the project.
			CalculateRelativeAvailabilities(session, result.AssignableUsers.Items, contextEntity as ProjectGroup);
			return result;
		}

		private void CalculateRelativeAvailabilities(
			RFS.RiaSession session,
			IEnumerable<USVD.AssignableUserViewData> usersToCalculateFor,
			ProjectGroup contextGroup)
		{
			// Availabilities are only reduced when browsing from a group; for a project or project
			// user context the values from the view data stay untouched.
			if (contextGroup == null)
			{
				// nothing to do here
				return;
			}

			foreach (var user in usersToCalculateFor)
			{
				CalculateRelativeAvailability(session, user, contextGroup);
			}
		}

		private void CalculateRelativeAvailabilities(
			RFS.RiaSession session,
			IEnumerable<USVD.AssignableGroupViewData> groupsToCalculateFor,
			ProjectGroup contextGroup)
		{
			if (contextGroup == null)
			{
				// nothing to do here
				return;
			}

			foreach (var group in groupsToCalculateFor)
			{
				CalculateRelativeAvailability(session, group, contextGroup);
			}
		}

		private void CalculateRelativeAvailability(
			RFS.RiaSession session,
			USVD.AssignableUserViewData userToCalculateFor,
			ProjectGroup contextGroup)
		{
			var projectUser = session.QueryEntity<ProjectUser>(userToCalculateFor.EntityId);

			/* R-36763: Die in der Maske auszuweisende maximale Verfügbarkeit soll um die Verfügbarkeiten der User in anderen
			 * Gruppen des Projekts reduziert werden. Für Member in der aktuellen Gruppe soll aber nicht berücksichtigt werden,
			 * wenn darin bereits eine kleinere Verfügbarkeit für den obersten User gilt. Damit können sie in der aktuellen Gruppe
			 * verwendet werden, auch wenn er koordinatorisch nicht mehr verfügbar wäre bei Duplizierung seiner Verfügbarkeit.
			 * 
			 * Solcher, die via Untergruppe Verfügbarkeit in der aktuellen Gruppe haben, wird trotzdem auf diese Verfügbarkeit
			 * reduziert, da sonst die Anzeige der maximalen Verfügbarkeiten völlig anders wäre als bei Mitgliedern direkt in der
			 * Gruppe.
			 * */
			if (contextGroup.ChildProjectGroupMembers.Any(m => m.MemberProjectUser != null && m.MemberProjectUser.Id.ToString() == userToCalculateFor.EntityId.Id))
			{
				// The user is already a direct member of the context group, so its own membership
				// share is left out of the sum. Example: 0.5 here and 0.3 in another group gives
				// max 1 - 0.3 = 0.7, not 0.2, so a smaller existing value in this group never
				// blocks an edit.
				userToCalculateFor.MaxAvailableRelativeAvailability = Math.Max(
					0,
					1 - projectUser.MemberOfGroup.Where(m => m.ProjectGroup != contextGroup).Sum(m => m.RelativeAvailability));
			}
			else
			{
				// Not a direct member, including users who only reach this group through a
				// subgroup, so every membership counts. Example: 0.6 + 0.5 gives 1 - 1.1, clamped
				// to 0 by Math.Max.
				userToCalculateFor.MaxAvailableRelativeAvailability = Math.Max(
					0,
					1 - projectUser.MemberOfGroup.Sum(m => m.RelativeAvailability));
			}

			// The proposed availability starts at the maximum still free, so the dialog never
			// preselects more than the user has left.
			userToCalculateFor.RelativeAvailability = userToCalculateFor.MaxAvailableRelativeAvailability;
		}

		private void CalculateRelativeAvailability(
			RFS.RiaSession session,
			USVD.AssignableGroupViewData groupToCalculateFor,
			ProjectGroup contextGroup)
		{
			var projectGroup = session.QueryEntity<ProjectGroup>(groupToCalculateFor.EntityId);

			/* R-36672: Die in der Maske auszuweisende maximale Verfügbarkeit für eine Gruppe soll - wie bei den Benutzern in der
			 * gleichen Maske - um die Verfügbarkeiten von Gruppenmitgliedern in anderen Gruppen verringert werden. Analog zu
			 * Einzelbenutzern soll aber auch hier eine für die aktuelle Gruppe größere Verfügbarkeit nicht als Blockade gelten.
			 * Das ist derzeit wohl der bessere Fall. Von den Verfügbarkeiten sollen diese nun nicht abgezogen werden. Genauso
			 * soll im Falle, dass der Benutzer direkt in einer Gruppe ist, in der diese Gruppe auch Mitglied ist, die
			 * Verfügbarkeit dieser Gruppe nicht für deren Maximal-Verfügbarkeit zählen. */

			if (contextGroup.ChildProjectGroupMembers.Any(m => m.MemberProjectGroup != null && m.MemberProjectGroup.Id.ToString() == groupToCalculateFor.EntityId.Id))
			{
				// Same rule as for users: a group already directly in the context group does not
				// have its share there subtracted from its maximum.
				groupToCalculateFor.MaxAvailableRelativeAvailability = Math.Max(
					0,
					1 - projectGroup.MemberOfGroup.Where(m => m.ProjectGroup != contextGroup).Sum(m => m.RelativeAvailability));
			}
			else
			{
				// Clamped at 0 so overbooked groups show zero rather than a negative availability.
				groupToCalculateFor.MaxAvailableRelativeAvailability = Math.Max(
					0,
					1 - projectGroup.MemberOfGroup.Sum(m => m.RelativeAvailability));
			}

			groupToCalculateFor.RelativeAvailability = groupToCalculateFor.MaxAvailableRelativeAvailability;
		}

		/// <summary>
		/// Fügt im Zielprojekt in den Zielgruppen die betroffenen Benutzer ein (oder aktualisiert ihre Verfügbarkeit) und entfernt
		/// sie am Quellprojekt bzw. aus Quellgruppen.
		/// </summary>
		/// <param name="session">zugrundeliegende Client/Server Session</param>
		/// <param name="contextEntity">ganz egal</param>
		/// <param name="inputViewDatas">lediglich ein Element dieses Enumerables wird verwendet. Es muss vom Typ
		/// <see cref="USVD.ProjectGroupMemberAvailabilitiesDialogData"/> sein.</param>
		/// <param name="filter">ganz egal</param>
		/// <returns>nichts von Interesse</returns>
		public RFVD.ViewData DropMembersOnGroupForMove(RFS.RiaSession session, object contextEntity, IEnumerable<RFVD.ViewData> inputViewDatas, IEnumerable<RF.Filter> filter)
		{
			// Only the first input view data is read; an empty sequence throws from First before
			// the type check.
			var inputData = inputViewDatas.First() as USVD.ProjectGroupMemberAvailabilitiesDialogData;
			if (inputData == null)
			{
				throw new ArgumentException($"inputViewData must be of type '{typeof(USVD.ProjectGroupMemberAvailabilitiesDialogData).Name}'", nameof(inputViewDatas));
			}

			// The target group is the first ProjectGroups entry of the input, not contextEntity,
			// even though the error message names contextEntity.
			var targetGroup = session.QueryEntity<ProjectGroup>(inputData.ProjectGroups.Items.First().EntityId);
			if (targetGroup == null)
			{
				throw new ArgumentException($"contextEntity must be of type '{typeof(ProjectGroup).Name}'", nameof(contextEntity));
			}

			var loginUser = session.GetDatabaseUser();
			// Only project administrators of the target group's project may move members; everyone
			// else gets the localized rights message with their login.
			if (!loginUser.IsAdminInContext(targetGroup.Project))
			{
				throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", loginUser.Login));
			}

			// Füge ggf. einzelne Benutzer in die Zielgruppe hinzu
			var userMembers = inputData.ProjectGroups.Items.First().ProjectGroupMembers.Items.Where(m => m.MemberProjectUser != null).ToList();
			if (userMembers.Any())
			{
				var result = new USVD.ProjectGroupMemberAvailabilitiesDialogData
				{
					ProjectGroups = new RFVD.ViewDataCollection<USVD.ProjectGroupContextViewData>(),
				};

				result.ProjectGroups.Add(
					session.QueryViewData<USVD.ProjectGroupContextViewData>(
						targetGroup,
						0));
				// The result holds only the user members, so AddProjectUsersToGroup adds users and
				// never subgroups.
				result.ProjectGroups.Items.Single().ProjectGroupMembers = new RFVD.ViewDataCollection<USVD.ProjectGroupMemberAvailabilityViewData>(userMembers);

				// entferne die gefundenen Benutzer in der aktuellen Projektgruppe
				foreach (var user in userMembers.Where(m => m.OwnerProjectGroup != null))
				{
					var containingGroup = session.QueryEntity<ProjectGroup>(user.OwnerProjectGroup.EntityId);
					this.DeleteMemberUser(session, containingGroup, new[] { user.MemberProjectUser }, new RF.Filter[0]);
				}

				// The project passed here comes from the session, not from targetGroup.Project,
				// which the rights check above uses.
				this.AddProjectUsersToGroup(session, session.GetProject(), result, filter);
			}

			// Füge ggf. Untergruppen in die Zielgruppe hinzu
			var groupMembers = inputData.ProjectGroups.Items.First().ProjectGroupMembers.Items.Where(m => m.MemberProjectGroup != null).ToList();
			if (groupMembers.Any())
			{
				var assignableProjectGroups = this.GetAssignableProjectGroupsForGroup(session.GetProject(), targetGroup, this.GetAssignedSystemGroups(targetGroup));
				// viewDatas is a deferred query: the filter against assignableProjectGroups and
				// the Select run only when AssignGroupsToGroup enumerates it, which is after the
				// DeleteMemberGroup calls below. Keep that in mind before materializing it earlier
				// or reordering the loop.
				var viewDatas = groupMembers
					.Where(m => assignableProjectGroups.Any(g => g.Id.ToString() == m.MemberProjectGroup.EntityId.Id))                       // Filter
					.Select(
						m => new USVD.AssignableGroupViewData
						{
							EntityId = m.MemberProjectGroup.EntityId,
							RelativeAvailability = m.RelativeAvailability,
						});
				foreach (var group in groupMembers.Where(m => m.OwnerProjectGroup != null))
				{
					var containingGroup = session.QueryEntity<ProjectGroup>(group.OwnerProjectGroup.EntityId);
					this.DeleteMemberGroup(session, containingGroup, new[] { group.MemberProjectGroup }, new RF.Filter[0]);
				}

				this.AssignGroupsToGroup(session, targetGroup, viewDatas, Enumerable.Empty<RF.Filter>());
			}

			// The move only has side effects; callers get no view data back.
			return null;
		}

		#endregion
	}
}
