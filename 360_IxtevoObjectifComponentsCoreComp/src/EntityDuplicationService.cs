/*
 * Lets project administrators read and store the rules for how activities are duplicated, and
 * offers those rules to other code. ExecuteCommand routes a query operation, which builds dialog
 * data from stored or default settings, and a save operation, which writes dialog flags back as
 * serialized configuration. The settings live in an EntityDuplicationSettings record keyed by
 * project and the Activity type's full name, with its Configuration holding a serialized
 * ActivityDuplicationSettings. Both dialog operations require a Project context and check that the
 * logged-in user is an administrator there before reading or writing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
	public class EntityDuplicationService : IModelService
	{
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData result = null;
			if (operationId == "QueryEntityDuplicationSettingsDialog")
			{
				result = QueryEntityDuplicationSettingsDialog(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "SaveEntityDuplicationSettingsDialog")
			{
				// The first input must be dialog data; another view data type makes the cast throw
				// InvalidCastException, while an empty input passes null and is rejected by the
				// save method.
				result = SaveEntityDuplicationSettingsDialog(session, contextEntity, (EntityDuplicationSettingsDialogData)inputViewDatas.FirstOrDefault(), filter);
			}
			else
			{
				throw new Exception(string.Format("Unknown operation id: {0}", operationId));
			}
			return result;
		}

		public ViewData QueryEntityDuplicationSettingsDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			if (contextEntity == null)
			{
				throw new ArgumentNullException("contextEntity");
			}
			Project contextProject = contextEntity as Project;
			if (contextProject == null)
			{
				throw new ArgumentException("Context entity is not project", "contextEntity");
			}

			// The admin check runs before any settings are loaded, so unauthorized users never
			// receive the dialog content.
			AssertCurrentUserIsAdmin(session, contextProject);

			var resultViewData = ViewDataServiceFactory.InitViewData<EntityDuplicationSettingsDialogData>(session, contextProject, 0, filter);

			// Falls back to the default settings when the project has none stored or they do not
			// deserialize.
			var settings = GetActivityDuplicationSettings(contextProject, session);

			InitDialogDataFromSettings(settings, resultViewData);

			return resultViewData;
		}

		/// <summary>
		/// Returns null on success; the caller gets no view data back.
		/// </summary>
		public ViewData SaveEntityDuplicationSettingsDialog(RiaSession session, object contextEntity, EntityDuplicationSettingsDialogData inputViewData, IEnumerable<Filter> filter)
		{
			if (contextEntity == null)
			{
				throw new ArgumentNullException("contextEntity");
			}
			if (inputViewData == null)
			{
				throw new ArgumentNullException("inputViewData");
			}
			var contextProject = contextEntity as Project;
			if (contextProject == null)
			{
				throw new ArgumentException("Context entity is not project", "contextEntity");
			}

			AssertCurrentUserIsAdmin(session, contextProject);

			var activityTypeName = typeof(Activity).FullName;

			// An existing record for the project and Activity type is updated in place; otherwise
			// a new record bound to both is created, so each save reuses one record rather than
			// adding another.
			var settings = contextProject.GetDuplicationSettingsForEntityType(session, activityTypeName);
			if (settings == null)
				settings = new EntityDuplicationSettings { Project = contextProject, EntityTypeName = activityTypeName };
			
			//init serialized settings from dialog
			settings.Configuration = InitSettingsFromDialog(inputViewData).Serialize();

			// Persists either the updated or the newly created record through the same call.
			session.SaveOrUpdate(settings);

			// No need to return anything
			return null;
		}

		/// <summary>
		/// With null settings every flag defaults to true except DuplicateSuccessors, which
		/// defaults to false. For example, null settings give DuplicatePredecessors true and
		/// DuplicateSuccessors false.
		/// </summary>
		private static void InitDialogDataFromSettings(ActivityDuplicationSettings activitySettings, EntityDuplicationSettingsDialogData resultViewData)
		{
			bool hasSettings = activitySettings != null;
			resultViewData.DuplicateUserDefinedProperties = !hasSettings || activitySettings.DuplicateUserDefinedProperties;
			resultViewData.DuplicateCurrentState = !hasSettings || activitySettings.DuplicateState;
			resultViewData.DuplicatePredecessors = !hasSettings || activitySettings.DuplicatePredecessors;
			resultViewData.DuplicateSuccessors = hasSettings ? activitySettings.DuplicateSuccessors : false;
			resultViewData.DuplicateActivityResources = !hasSettings || activitySettings.DuplicateResources;
			resultViewData.DuplicateRequirementAssignments = !hasSettings || activitySettings.DuplicateRequirementAssignments;
			resultViewData.DuplicateSubActivities = !hasSettings || activitySettings.DuplicateChildActivities;
			resultViewData.SetCurrentDateForActivitiesStartedInPast = !hasSettings || activitySettings.SetCurrentDateForActivitiesStartedInPast;

			// Sub-activity flags follow the same default rule independently: missing sub-activity
			// settings yield true for all except successors, even when the parent settings exist.
			var subActivitySettings = activitySettings?.SubActivitySettings;
			bool hasSubActSettings = subActivitySettings != null;
			resultViewData.DuplicateSubActivityPredecessors = !hasSubActSettings || subActivitySettings.DuplicatePredecessors;
			resultViewData.DuplicateSubActivitySuccessors = hasSubActSettings ? subActivitySettings.DuplicateSuccessors : false;
			resultViewData.DuplicateSubActivityResources = !hasSubActSettings || subActivitySettings.DuplicateResources;
			resultViewData.DuplicateSubActivityRequirementAssignments = !hasSubActSettings || subActivitySettings.DuplicateRequirementAssignments;
		}

		private static ActivityDuplicationSettings InitSettingsFromDialog(EntityDuplicationSettingsDialogData inputViewData)
		{
			// The nested SubActivitySettings initializer sets properties on the instance the
			// constructor already provides rather than creating a new one, so that property must
			// be non-null after construction.
			return new ActivityDuplicationSettings
			{
				DuplicateUserDefinedProperties = inputViewData.DuplicateUserDefinedProperties,
				DuplicateState = inputViewData.DuplicateCurrentState,
				DuplicatePredecessors = inputViewData.DuplicatePredecessors,
				DuplicateSuccessors = inputViewData.DuplicateSuccessors,
				DuplicateResources = inputViewData.DuplicateActivityResources,
				DuplicateRequirementAssignments = inputViewData.DuplicateRequirementAssignments,
				DuplicateChildActivities = inputViewData.DuplicateSubActivities,
				SetCurrentDateForActivitiesStartedInPast = inputViewData.SetCurrentDateForActivitiesStartedInPast,
				SubActivitySettings =
				{
					DuplicatePredecessors = inputViewData.DuplicateSubActivityPredecessors,
					DuplicateSuccessors = inputViewData.DuplicateSubActivitySuccessors,
					DuplicateResources = inputViewData.DuplicateSubActivityResources,
					DuplicateRequirementAssignments = inputViewData.DuplicateSubActivityRequirementAssignments
				}
			};
		}

		/// <summary>
		/// Throws a message-key exception that carries the user's login, so the client can show
		/// which account lacked rights.
		/// </summary>
		private static void AssertCurrentUserIsAdmin(RiaSession session, Project contextProject)
		{
			var loggedInUser = session.GetDatabaseUser();
			bool isAdminInProject = loggedInUser.IsAdminInContext(contextProject);
			if (!isAdminInProject)
			{
				throw new Exception("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|" + loggedInUser.Login);
			}
		}

		/// <summary>
		/// Callers always receive an ActivityDuplicationSettings: stored settings when present and
		/// readable, otherwise the defaults.
		/// </summary>
		public static ActivityDuplicationSettings GetActivityDuplicationSettings(Project contextProject, RiaSession session)
		{
			if (!TryGetActivityDuplicationSettings(contextProject, session, out var settings))
			{
				return ActivityDuplicationSettings.GetDefaultActivityDuplicationSettings();
			}

			return settings;
		}

		/// <summary>
		/// Null arguments throw instead of returning false; false means only that no usable stored
		/// configuration exists.
		/// </summary>
		public static bool TryGetActivityDuplicationSettings(Project contextProject, RiaSession session, out ActivityDuplicationSettings activityDuplicationSettings)
		{
			if (contextProject == null)
			{
				throw new ArgumentNullException(nameof(contextProject));
			}

			if (session == null)
			{
				throw new ArgumentNullException(nameof(session));
			}

			var settings = contextProject.GetDuplicationSettingsForEntityType(session, typeof(Activity).FullName);

			// Passes null when no record exists; a null result from Deserialize makes the method
			// return false.
			activityDuplicationSettings = ActivityDuplicationSettings.Deserialize(settings?.Configuration);

			return activityDuplicationSettings != null;
		}
	}
}
