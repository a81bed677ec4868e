/*
 * Handles project membership for a user service: adding and deleting project users, taking a group
 * out of a group's members and listing the profiles that can be assigned. AddProjectUsers checks
 * the caller's rights and the session context, then calls CreateProjectUser for each selected
 * user. CreateProjectUser either reactivates a disabled membership or builds a new ProjectUser. A
 * new one gets a calendar derived from the user's calendars through
 * GetDefaultWorkingTimeForNewProjectUser and SetDefaultWorkdays, the project is pinned to the
 * user's board, and the project user is saved. DeleteProjectUser removes group memberships before
 * the project user itself and refreshes the user board afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
	public partial class UserService : IModelService
	{
		public ViewData DeleteMemberGroup(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			if (!(contextEntity is ProjectGroup)) {
				throw new InvalidOperationException("ContextEntity must be ProjectGroup");
			}
			// The group to take out is the one named by the first input view data's EntityId; an
			// empty input makes First throw.
			ProjectGroup assignedGroup = EntityService.QueryEntity<ProjectGroup>(session, inputViewDatas.First().EntityId);
			var projectGroup = (ProjectGroup)contextEntity;
			// First throws InvalidOperationException when the assigned group is not a member; only
			// the first matching membership is removed.
			projectGroup.ChildProjectGroupMembers.First(m => m.MemberProjectGroup is not null && m.MemberProjectGroup.Id == assignedGroup.Id).Remove();
			session.SaveOrUpdate(projectGroup);
			return null;
		}

		private static IEnumerable<Profile> GetAssignedProfiles(Object contextEntity)
		{
			// Returns a lazy projection of the profile relationships, or null for any other
			// context type.
			if (contextEntity is ProjectGroup) return ((ProjectGroup)contextEntity).ChildProjectGroupProfileRshps.Select(r => r.TargetProfile);
			if (contextEntity is ProjectUser) return ((ProjectUser)contextEntity).ChildProjectUserProfileRshps.Select(r => r.TargetProfile);
			return null;
		}

		private static Project GetProjectOfContext(Object contextEntity)
		{
			if (contextEntity is ProjectGroup) return ((ProjectGroup)contextEntity).Project;
			if (contextEntity is ProjectUser) return ((ProjectUser)contextEntity).Project;
			return null;
		}

		public ViewData BrowseAssignableProfiles(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// Falls back to the session's project when the context is neither a ProjectGroup nor a
			// ProjectUser.
			var project = GetProjectOfContext(contextEntity) ?? session.GetProject();
			// Private and global profiles are excluded before the caller's filter is applied.
			var assignableProfilesForProject = FilterService.GetItems<Profile>(session, project.Profiles.Where(p => !p.IsPrivate && !p.IsGlobal), "Profiles", filter);
			return new AssignableProfilesDialogData()
			{
				AssignableProfileView = ViewDataServiceFactory.QueryViewDataCollection<AssignableProfileViewData>(session, assignableProfilesForProject, 0, filter),
			};
		}


		public ViewData AddProjectUsers(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			if (session is null)
			{
				throw new ArgumentNullException(nameof(session));
			}

			if (contextEntity is null)
			{
				throw new ArgumentNullException(nameof(contextEntity));
			}

			Project project = contextEntity as Project;
			if (project is null)
			{
				throw new ArgumentException("'contextEntity' is null. Expected instance of Project.");
			}

			// Only AvailableUserViewData entries count; when there are none the method returns
			// before the rights check.
			var availableUserViewDatas = inputViewDatas.OfType<AvailableUserViewData>().ToList();
			if (availableUserViewDatas.Count == 0)
			{
				return null; // nothing to do
			}

			DatabaseUser databaseUser = session.GetDatabaseUser();
			// The error text is a pipe-separated message key followed by the login.
			if (!databaseUser.CanEditProjectUsers(project))
			{
				throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", databaseUser.Login));
			}
			// The project must also be the session's current context, compared by reference.
			if (session.GetContextOrDefault() as Project != project)
			{
				throw new Exception("Instance of project is not correct.");
			}

			// Users are created one at a time. A failure stops the loop, and the users handled
			// before it have already gone through SaveOrUpdate.
			foreach (AvailableUserViewData userViewData in availableUserViewDatas)
			{
				CreateProjectUser(session, project, userViewData.EntityId, userViewData.IsProjectAdmin);
			}

			return null;
		}

		public ProjectUser CreateProjectUser(RiaSession session, Project project, EntityId userId, bool isProjectAdministrator)
		{
			// A userId that does not load a User passes null on, and the static overload reports
			// that as EntityDeleted.
			User user = EntityService.QueryEntity(session, userId) as User;
			return CreateProjectUser(session, project, user, isProjectAdministrator);
		}

		public static ProjectUser CreateProjectUser(RiaSession session, Project project, User user, bool isProjectAdministrator)
		{
			IStereoType projectUserStereotype = session.GetGlobalStereoTypeByType(typeof(ProjectUser));

			// determine if valid user and not already assigned
			if (user == null || user.IsDisabled)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
			}

			// A user already in the project is reactivated if disabled and returned without a new
			// calendar or board pin. An active membership throws, with the login and the project
			// name in the message.
			ProjectUser projectUserCandidate = UserExtension.GetProjectUser(user, project);
			if (projectUserCandidate != null)
			{
				if (projectUserCandidate.IsDisabled)
				{
					projectUserCandidate.IsDisabled = false;
					projectUserCandidate.IsActive = true;
					session.SaveOrUpdate(projectUserCandidate);
					return projectUserCandidate;
				}

				throw new Exception("_MESSAGE_|UserService_CreateProjectUser_AlreadyAssigned|" + user.DatabaseUser.Login + "|" + project.Name);
			}

			// default rights
			ProjectUser projectUser = new ProjectUser()
			{
				Name = string.Empty, //Important to be set, is overriden after save method, because of the name generator
				StereoType = projectUserStereotype,
				Project = project,
				User = user,
				IsActive = true,
				IsProjectAdministrator = isProjectAdministrator,
				IsDisabled = false,
				Rights = 0L,
				RootPath = string.Empty,
				InternalHourlyRateDefault = HourlyRateDefaultKind.User,
				ExternalHourlyRateDefault = HourlyRateDefaultKind.None,
				InternalRights = 1L,
				ExportImportRights = user.GetExportImportRights(),
				OverrideExportImportRights = false
			};

			// The calendar is built before the save and reads User and Project, which the
			// initializer above has already set.
			SetDefaultCalendar(projectUser);

			// add to user board
			try
			{
				// Any failure while pinning is swallowed, so the project user is still saved.
				UserBoardService.PinElementToUserBoard(session, user.DatabaseUser, project);
			}
			catch { }

			session.SaveOrUpdate(projectUser);
			return projectUser;
		}

		private static void SetDefaultCalendar(ProjectUser projectUser)
		{
			// When the user has no calendars, no project user calendar is created.
			if (!GetDefaultWorkingTimeForNewProjectUser(projectUser.User, projectUser.Project, out var workingDayAvailableWorkingTime, out var workingDayAvailableWorkingTimeUnit)) return;

			var calendar = new Calendar()
			{
				CalendarType = CalendarType.ProjectUserCalendar,
				ProjectUser = projectUser,
				ValidFromDate = null,
				ValidToDate = null,
				AvailableWorkingTime = workingDayAvailableWorkingTime,
				AvailableWorkingTimeUnit = workingDayAvailableWorkingTimeUnit
			};

			SetDefaultWorkdays(calendar);
		}

		public static bool GetDefaultWorkingTimeForNewProjectUser(User user, Project project, out long workingDayAvailableWorkingTime, out TimeUnit workingDayAvailableWorkingTimeUnit)
		{
			// These defaults, 8 hours in ticks with unit Day, are what the out values hold when
			// false is returned; SetDefaultCalendar then creates no calendar.
			workingDayAvailableWorkingTime = TimeSpan.FromHours(8).Ticks;
			workingDayAvailableWorkingTimeUnit = TimeUnit.Day;

			IEnumerable<Calendar> collection = user.Calendars;
			if (collection.Count() == 0) return false;
			// For a Portfolio stereotype or substereotype the time is 0 and only the unit is
			// chosen. That is the user's unit when there is exactly one calendar within the
			// project default, else the project's unit.
			if (project.StereoType.IsStereotypeOrSubStereotypeOf("Portfolio"))
			{
				workingDayAvailableWorkingTime = 0;
				workingDayAvailableWorkingTimeUnit = collection.Count() == 1 && collection.First().AvailableWorkingTime <= project.DefaultWorkingTimePerDay ?
					collection.First().AvailableWorkingTimeUnit :
					project.DefaultWorkingTimeUnit;
			}
			else if (collection.Count() == 1)
			{
				Calendar userCalendar = collection.First();
				// A single calendar is capped at the project default: 10 against a default of 8
				// gives 8 in the project's unit, while 6 stays 6 in the user's unit.
				if (userCalendar.AvailableWorkingTime > project.DefaultWorkingTimePerDay)
				{
					workingDayAvailableWorkingTime = project.DefaultWorkingTimePerDay;
					workingDayAvailableWorkingTimeUnit = project.DefaultWorkingTimeUnit;
				}
				else
				{
					workingDayAvailableWorkingTime = userCalendar.AvailableWorkingTime;
					workingDayAvailableWorkingTimeUnit = userCalendar.AvailableWorkingTimeUnit;
				}
			}
			else
			{
				// Two or more user calendars give the project default.
				workingDayAvailableWorkingTime = project.DefaultWorkingTimePerDay;
				workingDayAvailableWorkingTimeUnit = project.DefaultWorkingTimeUnit;
			}

			return true;
		}

		public static void SetDefaultWorkdays(Calendar projectUserCalendar)
		{
			//copy workdays from user calendar
			if (projectUserCalendar.ProjectUser.User.Calendars.Count == 1)
			{
				// Reached only when the user has exactly one calendar. Weekdays and their time
				// intervals are copied, and each copy is tied to its parent only through its
				// Calendar or WorkingWeekday property.
				foreach (WorkingWeekday userWorkingWeekday in projectUserCalendar.ProjectUser.User.Calendars.First().WorkingWeekdays)
				{
					var projectUserWorkingWeekday = new WorkingWeekday()
					{
						Calendar = projectUserCalendar,
						Weekday = userWorkingWeekday.Weekday
					};
					foreach (var wdti in userWorkingWeekday.WorkingDayTimeIntervals)
					{
						var timeInterval = new WorkingDayTimeInterval();
						timeInterval.WorkingWeekday = projectUserWorkingWeekday;
						timeInterval.WorkingDayTimeIntervalType = wdti.WorkingDayTimeIntervalType;
						timeInterval.EndTime = wdti.EndTime;
						timeInterval.StartTime = wdti.StartTime;
					}
				}
			}
			else
			{
				//no userCalendar found > use default Mo-Fr without Public Holiday
				foreach (Weekday day in Enum.GetValues(typeof(Weekday)))
				{
					// Every Weekday value except Saturday and Sunday gets a working weekday, with
					// no time intervals.
					if (day != Weekday.Saturday && day != Weekday.Sunday)
					{
						var projectUserWorkingWeekday = new WorkingWeekday();
						projectUserWorkingWeekday.Calendar = projectUserCalendar;
						projectUserWorkingWeekday.Weekday = day;
					}
				}
			}
		}

		/// <summary>
		/// This method deletes selected project users.
		/// </summary>
		public ViewData DeleteProjectUser(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			if (session is null)
			{
				throw new ArgumentNullException("'session' is null.");
			}

			if (contextEntity is null)
			{
				throw new ArgumentNullException("'contextEntity' is null.");
			}

			if (!(contextEntity is ProjectUser project))
			{
				throw new ArgumentException("'contextEntity' is not ProjectUser.");
			}

			// A project user that is no longer persistent is reported as EntityDeleted, and so is
			// one whose project is missing or deleted.
			if (!project.IsEntityPersistent)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
			}

			Project selectedProject = project.Project;
			if (selectedProject is null || selectedProject.IsDeleted)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
			}

			DatabaseUser databaseUser = session.GetDatabaseUser();
			if (!databaseUser.CanEditProjectUsers(selectedProject))
			{
				throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", databaseUser.Login));
			}

			// Group memberships are removed before the project user itself.
			foreach (ProjectGroupMember member in project.MemberOfGroup)
			{
				member.Remove();
			}
			// The database user is captured before removal, for the error message and the board
			// refresh.
			var userToBeDeleted = project.User.DatabaseUser;
			try
			{
				project.Remove();
				// Flushing inside the try makes database failures surface here, where they are
				// replaced by a message naming the login.
				session.Flush();
			}
			catch
			{
				throw new Exception(string.Format("_MESSAGE_|WorkspaceServices_Exceptions_DatabaseUserIsInUse|{0}", userToBeDeleted.Login));
			}

			// remove deleted project from dataBaseUsers board(s)
			DatabaseUserService.RefreshUserBoard(session, userToBeDeleted);

			return null;
		}

		private void RemoveUserBoardTiles(RiaSession session, Project activeProject, ProjectUser userToDelete)
		{
			// Returns without doing anything when either argument is null.
			if (activeProject is null || userToDelete is null)
			{
				return;
			}

			// Removes each of the project's tiles whose board belongs to the same database user as
			// the project user.
			foreach (UserBoardTile userBoardTile in activeProject.GetUserBoardTiles(session))
			{
				DatabaseUser databaseUser = userBoardTile.UserBoardTileGroup.UserBoard.DatabaseUser;
				if (userToDelete.User.DatabaseUser.Equals(databaseUser))
				{
					userBoardTile.Instance.Remove();
				}

			}
		}
	}
}
