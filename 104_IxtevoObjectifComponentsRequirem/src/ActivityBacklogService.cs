/*
 * Serves the activity backlog operations of a model service. ExecuteCommand maps an operation id
 * to one of three jobs: finding the backlog package of an activity, listing the activities that
 * realize a package, or saving one edited backlog row or view setting. A save takes the first
 * input view data and picks a handler by its runtime type. The handler reloads the entity, rejects
 * deleted or version-mismatched data with MultiUserException, then applies name, workload, rank,
 * state and extra view columns, each guarded by the access kind carried in the reloaded EntityId.
 * Grid layout settings are stored per user, and edited elements are saved and queued for an
 * automatic revision on commit.
 */
#pragma warning disable 436
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
  /// <summary>
  /// Stateless service: every method gets what it needs from the RiaSession and its arguments, so
  /// one instance can serve any number of calls.
  /// </summary>
  public class ActivityBacklogService : IModelService
  {
    /// <summary>
    /// Get all backlog ViewData based on the activity backlog.
    /// </summary>
    /// <param name="contextEntity">The activity of which the backlog will be returned.</param>
    public ViewData GetActivityBacklog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
      IEnumerable<Filter> filter)
    {
      // Any context that is not an Activity, including null, yields null rather than an error, so
      // the client simply gets no backlog.
      if (!(contextEntity is Activity contextActivity))
      {
        return null;
      }
      // there is not supposed to be more than one currently, and we need a valid one
      var activityRealizePackageRship = contextActivity.ChildActivityRealizePackageRships.FirstOrDefault();
      if (activityRealizePackageRship == null)
      {
        return null;
      }
      // The result carries only the id of the realized package, so the client can open a query
      // browser preloaded with that package.
      return new QueryBrowserInfoData
      {
        PreLoadedEntityId = EntityService.GetEntityId(session, activityRealizePackageRship.Package)
      };
    }

    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData returnValue = null;
      // Operation ids are matched by exact, case-sensitive string comparison.
      if (operationId == "GetActivityBacklog")
      {
        returnValue = GetActivityBacklog(session, contextEntity, inputViewDatas, filter);
      }
      else if (operationId == "SaveActivityBacklogItem")
      {
        returnValue = SaveActivityBacklogItem(session, contextEntity, inputViewDatas, filter);
      }
      else if (operationId == "QueryBacklogActivities")
      {
        returnValue = QueryBacklogActivities(session, contextEntity, inputViewDatas, filter);
      }
      else
      {
        // An unknown id fails loudly instead of returning null, which keeps null meaning "nothing
        // to return" for the known operations.
        throw new Exception(string.Format("Unknown operation id: {0}", operationId));
      }

      return returnValue;
    }

    /// <summary>
    /// Persists one edited backlog item or view setting; always returns null, and the result of any
    /// write comes back to the client only as an exception on failure.
    /// </summary>
    public ViewData SaveActivityBacklogItem(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
      IEnumerable<Filter> filter)
    {
      // Only the first element is saved; a client sending several rows in one call would lose all
      // but the first.
      var specializedViewData = inputViewDatas.FirstOrDefault();

      // An empty input list is treated as "nothing to save" and is not an error.
      if (specializedViewData == null)
        return null;

      // The type tests run in this order and the first match wins, so a view data matching two of
      // these types is handled only by the earlier branch.
      if (specializedViewData is RequirementsBacklogRequirementViewData)
        SaveRequirementsBacklogRequirementViewData(session, specializedViewData as RequirementsBacklogRequirementViewData);
      else if (specializedViewData is RequirementsBacklogRequirementReferenceViewData)
        SaveRequirementsBacklogRequirementReferenceViewData(session, specializedViewData as RequirementsBacklogRequirementReferenceViewData);
      else if (specializedViewData is RequirementsBacklogUseCaseViewData)
        SaveRequirementsBacklogUseCaseViewData(session, specializedViewData as RequirementsBacklogUseCaseViewData);
      else if (specializedViewData is RequirementsBacklogUseCaseReferenceViewData)
        SaveRequirementsBacklogUseCaseReferenceViewData(session, specializedViewData as RequirementsBacklogUseCaseReferenceViewData);
      else if (specializedViewData is RequirementsSchedulingActivityRealizeReqRshipViewData)
      {
        SaveSchedulingBacklogActivityRealizeReqRshipViewData(session, specializedViewData as RequirementsSchedulingActivityRealizeReqRshipViewData);
      }
      else if (specializedViewData is RequirementsBacklogPackageViewData)
      {
        // The customized view that produced the row is reloaded from its QueryId; if it is not a
        // CustomizedViewType the cast gives null and the handler below silently does nothing.
        var queryReferenceViewType = EntityService.QueryEntity(session, specializedViewData.QueryId);

        var viewType = queryReferenceViewType as CustomizedViewType;
        SaveRequirementsBacklogPackageViewData(session, specializedViewData as RequirementsBacklogPackageViewData, viewType);
      }
      else if (specializedViewData is RequirementsSchedulingActivityViewData)
      {
        var queryReferenceViewType = EntityService.QueryEntity(session, specializedViewData.QueryId);

        var viewType = queryReferenceViewType as CustomizedViewType;
        SaveRequirementsBacklogActivityViewData(session, specializedViewData as RequirementsSchedulingActivityViewData, viewType);
      }
      else if (specializedViewData is RequirementsBacklogViewData || specializedViewData is DomainBacklogViewData ||
               specializedViewData is RequirementsBacklogSchedulingViewData || specializedViewData is RequirementsSchedulingViewData)
      {
        // These four grid-level view datas share one handler that stores only whether the grid
        // headers are expanded.
        var queryReferenceViewType = EntityService.QueryEntity(session, specializedViewData.QueryId);

        var viewType = queryReferenceViewType as CustomizedViewType;
        SaveBacklogViewSetting(session, specializedViewData, viewType);
      }

      // A view data of any other type falls through every branch and is ignored without error.
      return null;
    }

    /// <summary>
    /// Stores the headers-expanded flag of a whole backlog grid in an ActivityBacklogSettings
    /// element owned by the current user, creating that element on first use.
    /// </summary>
    private void SaveBacklogViewSetting(RiaSession session, ViewData viewData, CustomizedViewType customizedViewType)
    {
      if (customizedViewType == null)
        return;

      // The session info is cast directly, so a session whose info is not an ObjectifSessionInfo
      // throws InvalidCastException here.
      var objectifSession = (ObjectifSessionInfo)session.SessionInfo;
      var currentUser = EntityService.QueryEntity<User>(session, objectifSession.UserEntityId);
      // The key joins the view data id and the id of the customized view's owner with an
      // underscore; for example view data id "reqBacklog" and owner id 7 give "reqBacklog_7", so
      // one user keeps separate settings per view and owner.
      var uuid = viewData.Id + "_" + customizedViewType.Owner.Id;

      ActivityBacklogSettings settingsElement = null;
      if (currentUser != null && !string.IsNullOrEmpty(uuid))
      {
        // Looks up an existing settings element for this user and key; when no user is found the
        // lookup is skipped and a new element is always built.
        settingsElement = currentUser.GetUserActivityBacklogSettings(session, uuid);
      }

      // If existing Activity Backlog doesn't exist create and set the properties
      if (settingsElement == null)
      {
        // A new element gets an empty name, the global stereotype registered for
        // ActivityBacklogSettings, the current user and the key, so the next lookup with the same
        // key finds it.
        settingsElement = new ActivityBacklogSettings(session)
        {
          Name = string.Empty,
          StereoType = session.GetGlobalStereoTypeByType(typeof(ActivityBacklogSettings)),
          User = currentUser,
          ViewUuid = uuid
        };
      }

      // Each branch copies the same flag from a differently typed ViewSettings; only the view data
      // types listed in SaveActivityBacklogItem reach this method.
      if (viewData is RequirementsBacklogViewData requirementsBacklogViewData)
      {
        settingsElement.GridHeadersExpanded = requirementsBacklogViewData.ViewSettings.GridHeadersExpanded;
      }
      else if (viewData is DomainBacklogViewData domainBacklogViewData)
      {
        settingsElement.GridHeadersExpanded = domainBacklogViewData.ViewSettings.GridHeadersExpanded;
      }
      else if (viewData is RequirementsBacklogSchedulingViewData requirementsBacklogSchedulingViewData)
      {
        settingsElement.GridHeadersExpanded = requirementsBacklogSchedulingViewData.ViewSettings.GridHeadersExpanded;
      }
      else if (viewData is RequirementsSchedulingViewData requirementsSchedulingViewData)
      {
        settingsElement.GridHeadersExpanded = requirementsSchedulingViewData.ViewSettings.GridHeadersExpanded;
      }

      // SaveOrUpdate covers both cases: a newly created element is inserted and a found one is
      // updated.
      session.SaveOrUpdate(settingsElement);
    }

    /// <summary>
    /// Stores column, grid-expanded and group-by settings for a package row view, using the same
    /// user-and-key scheme as SaveBacklogViewSetting.
    /// </summary>
    private void SaveRequirementsBacklogPackageViewData(RiaSession session, RequirementsBacklogPackageViewData viewData,
      CustomizedViewType customizedViewType)
    {
      // Without a customized view there is no owner id for the key, so nothing is stored.
      if (customizedViewType == null)
        return;

      var objectifSession = (ObjectifSessionInfo)session.SessionInfo;
      var currentUser = EntityService.QueryEntity<User>(session, objectifSession.UserEntityId);

      // Same key format as the grid-level settings, for example "pkgRow_7", but the element type
      // is ActivityBacklogItemSettings, so the two kinds of settings are looked up separately.
      var uuid = viewData.Id + "_" + customizedViewType.Owner.Id;

      var settingsElement = GetOrCreateActivityBacklogItemSettings(session, currentUser, uuid);
      // The three settings are replaced wholesale from the client; nothing is merged with the
      // stored values.
      settingsElement.ColumnSettings = viewData.ViewSettings.ColumnSettings;
      settingsElement.GridExpanded = viewData.ViewSettings.GridExpanded;
      settingsElement.GroupByColumnSettings = viewData.ViewSettings.GroupByColumnSettings;

      session.SaveOrUpdate(settingsElement);
    }

    /// <summary>
    /// Same steps as the package variant, applied to an activity row in the scheduling view.
    /// </summary>
    private void SaveRequirementsBacklogActivityViewData(RiaSession session, RequirementsSchedulingActivityViewData viewData,
      CustomizedViewType customizedViewType)
    {
      if (customizedViewType == null)
        return;

      var objectifSession = (ObjectifSessionInfo)session.SessionInfo;
      var currentUser = EntityService.QueryEntity<User>(session, objectifSession.UserEntityId);

      var uuid = viewData.Id + "_" + customizedViewType.Owner.Id;

      var settingsElement = GetOrCreateActivityBacklogItemSettings(session, currentUser, uuid);
      settingsElement.ColumnSettings = viewData.ViewSettings.ColumnSettings;
      settingsElement.GridExpanded = viewData.ViewSettings.GridExpanded;
      settingsElement.GroupByColumnSettings = viewData.ViewSettings.GroupByColumnSettings;

      session.SaveOrUpdate(settingsElement);
    }

    /// <summary>
    /// Returns the item settings stored for this user and key, or a new unsaved element when none
    /// exists or no user is known; callers must SaveOrUpdate it.
    /// </summary>
    private ActivityBacklogItemSettings GetOrCreateActivityBacklogItemSettings(RiaSession session, User currentUser, string uuid)
    {
      ActivityBacklogItemSettings settingsElement = null;
      if (currentUser != null && !string.IsNullOrEmpty(uuid))
      {
        settingsElement = currentUser.GetUserActivityBacklogItemSettings(session, uuid);
      }

      // If existing Activity Backlog Item doesn't exist create and set the properties
      if (settingsElement == null)
      {
        // A new element is linked to the user and key but not yet persisted; it becomes visible to
        // later lookups only after the caller saves it.
        settingsElement = new ActivityBacklogItemSettings(session)
        {
          Name = string.Empty,
          StereoType = session.GetGlobalStereoTypeByType(typeof(ActivityBacklogItemSettings)),
          User = currentUser,
          ViewUuid = uuid
        };
      }

      return settingsElement;
    }

    /// <summary>
    /// Saves one requirement row of the backlog, with optimistic concurrency: the row must still
    /// exist and its version must equal the version the client loaded.
    /// </summary>
    private void SaveRequirementsBacklogRequirementViewData(RiaSession session,
    RequirementsBacklogRequirementViewData viewData)
    {
      var requirementEntity = EntityService.QueryEntity<Requirement>(session, viewData.EntityId);

      if (requirementEntity == null)
        throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);

      // The fresh EntityId holds both the current version and the caller's access kind, which the
      // Update helpers check before writing.
      var entityId = EntityService.GetEntityId(session, requirementEntity);

      // A version mismatch means someone else saved the requirement in the meantime, so the
      // client's row is stale and nothing is written.
      if (viewData.EntityId.Version != entityId.Version)
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      // Each helper compares with the stored value first and checks rights only if it changes, so
      // sending back an unchanged row needs no write right.
      UpdatePlannedWorkload(session, requirementEntity, entityId, viewData.PlannedWorkload);
      UpdateName(session, requirementEntity, entityId, viewData.Name);
      // The rank belongs to the underlying element instance, not to the Requirement wrapper.
      PersistRelativeRank(session, requirementEntity.Instance, entityId, viewData.RelativeRank);
      ChangeState(session, requirementEntity, entityId, viewData.CurrentStateId);
      // Extra columns from the customized view are applied last; a failure there still throws
      // before SaveOrUpdate.
      PersistAdditionalProperties(session, viewData, requirementEntity, entityId, viewData.AdditionalValues);

      session.SaveOrUpdate(requirementEntity);
      // The revision is queued for commit time, so it reflects all changes made in this
      // transaction.
      CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirementEntity);
    }

    /// <summary>
    /// Saves a requirement row shown through its relationship to an activity: the relative workload
    /// goes to the relationship, everything else to the requirement itself.
    /// </summary>
    private void SaveSchedulingBacklogActivityRealizeReqRshipViewData(RiaSession session, RequirementsSchedulingActivityRealizeReqRshipViewData viewData)
    {
      var activityRealizeReqRship = EntityService.QueryEntity<ActivityRealizeReqRship>(session, viewData.EntityId);

      if (activityRealizeReqRship == null)
        throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);

      var entityId = EntityService.GetEntityId(session, activityRealizeReqRship);

      // The version check covers the relationship only; the requirement's version is not compared
      // here, unlike in the reference handlers.
      if (viewData.EntityId.Version != entityId.Version)
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      var requirement = activityRealizeReqRship.Requirement;
      // A second EntityId is fetched so that writes to the requirement are checked against the
      // rights on the requirement, not on the relationship.
      var requirementEntityId = EntityService.GetEntityId(session, requirement);

      // The relationship is changed but only the requirement is passed to SaveOrUpdate below.
      UpdateRelativeWorkload(session, activityRealizeReqRship, entityId, viewData.RelativeWorkload);
      UpdatePlannedWorkload(session, requirement, requirementEntityId, viewData.PlannedWorkload);
      UpdateName(session, requirement, requirementEntityId, viewData.Name);
      ChangeState(session, requirement, requirementEntityId, viewData.CurrentStateId);
      PersistAdditionalProperties(session, viewData, requirement, requirementEntityId, viewData.AdditionalValues);

      session.SaveOrUpdate(requirement);
      CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement);
    }

    /// <summary>
    /// Saves a row that shows a requirement through a RequirementReference; both the reference and
    /// the referenced requirement are checked for deletion and for version.
    /// </summary>
    private void SaveRequirementsBacklogRequirementReferenceViewData(RiaSession session,
    RequirementsBacklogRequirementReferenceViewData viewData)
    {
      var requirementReferenceEntity = EntityService.QueryEntity<RequirementReference>(session, viewData.EntityId);

      // A reference whose target is gone counts as deleted too, since the row's values cannot be
      // written anywhere.
      if (requirementReferenceEntity == null || requirementReferenceEntity.Requirement == null)
        throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);

      var entityId = EntityService.GetEntityId(session, requirementReferenceEntity);

      if (viewData.EntityId.Version != entityId.Version)
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      var requirement = requirementReferenceEntity.Requirement;
      var requirementEntityId = EntityService.GetEntityId(session, requirement);

      // The view data carries the requirement's version separately, so a change to the requirement
      // by another user is caught even when the reference itself is unchanged.
      if (viewData.RequirementId.Version != requirementEntityId.Version)
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      // Core fields and state are written to the referenced requirement, using the requirement's
      // own rights.
      UpdatePlannedWorkload(session, requirement, requirementEntityId, viewData.PlannedWorkload);
      UpdateName(session, requirement, requirementEntityId, viewData.Name);
      PersistRelativeRank(session, requirement.Instance, requirementEntityId, viewData.RelativeRank);
      ChangeState(session, requirement, requirementEntityId, viewData.CurrentStateId);
      // The reference overload can write extra columns to either the reference or the requirement,
      // depending on the view path of each column.
      PersistAdditionalProperties(session, viewData, requirementReferenceEntity, entityId,
        requirementEntityId, viewData.AdditionalValues);

      session.SaveOrUpdate(requirement);
      CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement);
    }

    /// <summary>
    /// Saves a use case row; same steps as the requirement row, but the use case is passed to the
    /// rank and state helpers directly.
    /// </summary>
    private void SaveRequirementsBacklogUseCaseViewData(RiaSession session, RequirementsBacklogUseCaseViewData viewData)
    {
      var useCaseEntity = EntityService.QueryEntity<IUseCase>(session, viewData.EntityId);

      if (useCaseEntity == null)
        throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);

      var entityId = EntityService.GetEntityId(session, useCaseEntity);

      if (viewData.EntityId.Version != entityId.Version)
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      UpdatePlannedWorkload(session, useCaseEntity, entityId, viewData.PlannedWorkload);
      UpdateName(session, useCaseEntity, entityId, viewData.Name);
      PersistRelativeRank(session, useCaseEntity, entityId, viewData.RelativeRank);
      ChangeState(session, useCaseEntity, entityId, viewData.CurrentStateId);
      PersistAdditionalProperties(session, viewData, useCaseEntity, entityId, viewData.AdditionalValues);

      session.SaveOrUpdate(useCaseEntity);
      // Unlike the requirement handlers, the use case handlers pass two extra flags to the
      // revision service.
      CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, useCaseEntity, false, true);
    }

    /// <summary>
    /// Public helper that sets name, planned workload and state of a requirement in one step and
    /// queues a revision; the state is validated first, but unlike the backlog handlers there is no
    /// version or access-right check here.
    /// </summary>
    public void SaveRealizeRequirementViewData(RiaSession session, Requirement requirementToSave, string name, long plannedWorkload, EntityId currentStateId)
    {
      // A null state id means "no state", which AssertIsValidState accepts.
      var currentState = currentStateId != null ? EntityService.QueryEntity<IState>(session, currentStateId) : null;
      AssertIsValidState(session, requirementToSave.Instance, currentState);

      // All three values are assigned even when they equal the stored ones.
      requirementToSave.Name = name;
      requirementToSave.PlannedWorkload = plannedWorkload;
      requirementToSave.Instance.CurrentState = currentState;
      
      session.SaveOrUpdate(requirementToSave);
      CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirementToSave);
    }

    /// <summary>
    /// Saves a row that shows a use case through a UseCaseReference; mirrors the requirement
    /// reference handler, checking versions of both the reference and the use case.
    /// </summary>
    private void SaveRequirementsBacklogUseCaseReferenceViewData(RiaSession session,
    RequirementsBacklogUseCaseReferenceViewData viewData)
    {
      var useCaseReferenceEntity = EntityService.QueryEntity<UseCaseReference>(session, viewData.EntityId);

      if (useCaseReferenceEntity == null || useCaseReferenceEntity.UseCase == null)
        throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);

      var entityId = EntityService.GetEntityId(session, useCaseReferenceEntity);

      if (viewData.EntityId.Version != entityId.Version)
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      var useCase = useCaseReferenceEntity.UseCase;
      var useCaseEntityId = EntityService.GetEntityId(session, useCase);

      // A stale use case version is rejected even when the reference's own version matches.
      if (viewData.UseCaseId.Version != useCaseEntityId.Version)
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      UpdatePlannedWorkload(session, useCase, useCaseEntityId, viewData.PlannedWorkload);
      UpdateName(session, useCase, useCaseEntityId, viewData.Name);
      PersistRelativeRank(session, useCase, useCaseEntityId, viewData.RelativeRank);
      ChangeState(session, useCase, useCaseEntityId, viewData.CurrentStateId);
      PersistAdditionalProperties(session, viewData, useCaseReferenceEntity, entityId,
        useCaseEntityId, viewData.AdditionalValues);

      session.SaveOrUpdate(useCase);
      CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, useCase, false, true);
    }

    /// <summary>
    /// Sets the relative rank of an element, creating its ElementRank only when a non-zero rank is
    /// first needed.
    /// </summary>
    private void PersistRelativeRank(RiaSession session, IElement contextEntity, EntityId contextEntityId, long relativeRankToSet)
    {
      // The requested rank is clamped to 0 through 32000: 40000 becomes 32000 and -5 becomes 0.
      var relativeRank = Math.Min(relativeRankToSet, 32000);
      relativeRank = Math.Max(relativeRank, 0);

      // Zero means "no rank": it never creates an ElementRank and only clears an existing one.
      if (relativeRank == 0)
      {
        // no existing rank and none is requested:
        if (contextEntity.ElementRank == null || contextEntity.ElementRank.RelativeRank == 0)
          return;

        // set to 0
        contextEntity.ElementRank.RelativeRank = relativeRank;
        return;
      }

      // An unchanged rank is left alone so the element is not touched.
      if (contextEntity.ElementRank != null)
      {
        if (contextEntity.ElementRank.RelativeRank == relativeRank)
          return;
      }
      else
      {
        // The new rank object points back to its element; the rank value is set just below.
        contextEntity.ElementRank = new ElementRank{ Element = contextEntity};
      }

      // No access right is checked here, unlike the Update helpers, so rank changes are not
      // guarded by the write right.
      contextEntity.ElementRank.RelativeRank = relativeRank;
    }

    /// <summary>
    /// Writes the extra columns of a requirement reference row; each column of the customized view
    /// is applied either to the reference itself, when it has no path, or to the referenced
    /// requirement, when its path matches the view's path to the requirement.
    /// </summary>
    private void PersistAdditionalProperties(RiaSession session,
    RequirementsBacklogRequirementReferenceViewData viewData,
    RequirementReference requirementReference, EntityId requirementReferenceEntityId,
    EntityId requirementEntityId,
    Dictionary<string, object> additionalValues)
    {
      // The values are keyed by attribute name, or by property type uuid for user-defined
      // properties; a column with no matching key is skipped.
      if (viewData == null)
        return;

      // get the required objects
      var queryReferenceViewType = EntityService.QueryEntity(session, viewData.QueryId);
      // Without a customized view there is no column list, so no extra values are written.
      var viewType = queryReferenceViewType as CustomizedViewType;

      if (viewType == null)
        return;

      // get the path of the relationship between query target and reference target
      var targetPath = viewType.GetViewType(session).ViewTypePaths.FirstOrDefault(path => path.NavigationProperty == "Requirement");

      // get the refered from element
      var requirement = requirementReference.Requirement;

      // The customized view definition itself is version-checked, since a changed view could map
      // the client's values to different columns.
      if (viewData.QueryId.Version != EntityService.GetEntityVersion(viewType))
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      // Columns that have an AttributeUuid are filtered out and never written here.
      foreach (var attr in viewType.CustomizedViewAttributes.Where(attr => !attr.AttributeUuid.HasValue))
      {
        var viewAttribute = attr.GetViewAttribute(session);

        switch (attr.AttributeKind)
        {
          case ViewAttributeKind.BUILD_IN_PROPERTY:
            // Built-in properties are looked up by name via reflection on the element instance; a
            // column missing from the values dictionary is left unchanged.
            if (viewAttribute == null || !additionalValues.TryGetValue(viewAttribute.Name, out var newValue))
              break;

            if (attr.CustomizedViewTypePath == null)
            {
              // The property is looked up on the runtime type of the instance, so a name that does
              // not exist there gives null and SetValue does nothing.
              SetValue(requirementReference.Instance, requirementReferenceEntityId,
                requirementReference.Instance.GetType().GetProperty(viewAttribute.Name),
                newValue);
            }
            else if(targetPath != null && attr.CustomizedViewTypePath.PathUuid == targetPath.PathUuid)
            {
              SetValue(requirement.Instance, requirementEntityId,
                requirement.Instance.GetType().GetProperty(viewAttribute.Name),
                newValue);
            }

            break;
          // Domain element properties are looked up on the wrapper types RequirementReference or
          // Requirement rather than on the instance.
          case ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY:
            if (viewAttribute == null || !additionalValues.TryGetValue(viewAttribute.Name, out var virtualValue))
              break;

            if (attr.CustomizedViewTypePath == null)
            {
              SetValue(requirementReference, requirementReferenceEntityId,
                typeof(RequirementReference).GetProperty(viewAttribute.Name),
                virtualValue);
            }
            else if (targetPath != null && attr.CustomizedViewTypePath.PathUuid == targetPath.PathUuid)
            {
              SetValue(requirement, requirementEntityId,
                typeof(Requirement).GetProperty(viewAttribute.Name),
                virtualValue);
            }

            break;
          case ViewAttributeKind.USER_DEFINED_PROPERTY:
            // User-defined columns are keyed by the uuid of their stereotype property type in
            // string form, not by attribute name.
            if (attr.StereoTypePropertyType == null)
              break;

            if (!additionalValues.TryGetValue(attr.StereoTypePropertyType.Uuid.ToString(), out var stereoTypeValue))
              break;
            
            // Columns on any other path are ignored in every branch.
            if (attr.CustomizedViewTypePath == null)
            {
              UpdateUserDefinedProperty(session, requirementReference, requirementReferenceEntityId,
                attr.StereoTypePropertyType, stereoTypeValue);
            }
            else if (targetPath != null && attr.CustomizedViewTypePath.PathUuid == targetPath.PathUuid)
            {
              UpdateUserDefinedProperty(session, requirement, requirementEntityId,
                attr.StereoTypePropertyType, stereoTypeValue);
            }

            break;
        }
      }
    }

    /// <summary>
    /// Use case reference version of the column writer; it handles only built-in and user-defined
    /// columns, so domain element columns are skipped.
    /// </summary>
    private void PersistAdditionalProperties(RiaSession session,
    RequirementsBacklogUseCaseReferenceViewData viewData,
    UseCaseReference useCaseReference, EntityId useCaseReferenceEntityId,
    EntityId useCaseEntityId, Dictionary<string, object> additionalValues)
    {
      if (viewData == null)
        return;

      // get the required objects
      var queryReferenceViewType = EntityService.QueryEntity(session, viewData.QueryId);
      var viewType = queryReferenceViewType as CustomizedViewType;

      if (viewType == null)
        return;

      // get the path of the relationship between query target and reference target
      var targetPath = viewType.GetViewType(session).ViewTypePaths.FirstOrDefault(path => path.NavigationProperty == "UseCase");

      // get the refered from element
      var useCase = useCaseReference.UseCase;

      if (viewData.QueryId.Version != EntityService.GetEntityVersion(viewType))
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      foreach (var attr in viewType.CustomizedViewAttributes.Where(attr => !attr.AttributeUuid.HasValue))
      {
        var viewAttribute = attr.GetViewAttribute(session);

        switch (attr.AttributeKind)
        {
          case ViewAttributeKind.BUILD_IN_PROPERTY:
            if (viewAttribute == null || !additionalValues.TryGetValue(viewAttribute.Name, out var newValue))
              break;

            if (attr.CustomizedViewTypePath == null)
            {
              SetValue(useCaseReference.Instance, useCaseReferenceEntityId,
                useCaseReference.Instance.GetType().GetProperty(viewAttribute.Name),
                newValue);
            }
            else if(targetPath != null && attr.CustomizedViewTypePath.PathUuid == targetPath.PathUuid)
            {
              // The use case is written directly, since IUseCase has no separate instance here.
              SetValue(useCase, useCaseEntityId,
                useCase.GetType().GetProperty(viewAttribute.Name),
                newValue);
            }

            break;
          case ViewAttributeKind.USER_DEFINED_PROPERTY:
            if (attr.StereoTypePropertyType == null)
              break;

            if (!additionalValues.TryGetValue(attr.StereoTypePropertyType.Uuid.ToString(), out var stereoTypeValue))
              break;

            if (attr.CustomizedViewTypePath == null)
            {
              UpdateUserDefinedProperty(session, useCaseReference, useCaseReferenceEntityId,
                attr.StereoTypePropertyType, stereoTypeValue);
            }
            else if (targetPath != null && attr.CustomizedViewTypePath.PathUuid == targetPath.PathUuid)
            {
              UpdateUserDefinedProperty(session, useCase, useCaseEntityId,
                attr.StereoTypePropertyType, stereoTypeValue);
            }

            break;
        }
      }
    }


    /// <summary>
    /// Requirement row version of the column writer; only columns without a view path are written,
    /// because a plain requirement row has no referenced element.
    /// </summary>
    private void PersistAdditionalProperties(RiaSession session,
    RequirementsBacklogRequirementViewData viewData,
    Requirement requirement, EntityId requirementEntityId,
    Dictionary<string, object> additionalValues)
    {
      if (viewData == null)
        return;

      // get the required objects
      var queryReferenceViewType = EntityService.QueryEntity(session, viewData.QueryId);
      var viewType = queryReferenceViewType as CustomizedViewType;

      if (viewType == null)
        return;

      if (viewData.QueryId.Version != EntityService.GetEntityVersion(viewType))
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      foreach (var attr in viewType.CustomizedViewAttributes.Where(attr => !attr.AttributeUuid.HasValue))
      {
        var viewAttribute = attr.GetViewAttribute(session);

        switch (attr.AttributeKind)
        {
          case ViewAttributeKind.BUILD_IN_PROPERTY:
            if (viewAttribute == null || !additionalValues.TryGetValue(viewAttribute.Name, out var newValue))
              break;

            // A column on any path belongs to some other element, so it is skipped.
            if (attr.CustomizedViewTypePath != null)
              break;

            SetValue(requirement.Instance, requirementEntityId,
              requirement.Instance.GetType().GetProperty(viewAttribute.Name),
              newValue);
            break;
          case ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY:
            if (viewAttribute == null || !additionalValues.TryGetValue(viewAttribute.Name, out var virtualValue))
              break;

            if (attr.CustomizedViewTypePath != null)
              break;

            SetValue(requirement, requirementEntityId,
              typeof(Requirement).GetProperty(viewAttribute.Name),
              virtualValue);
            break;
          case ViewAttributeKind.USER_DEFINED_PROPERTY:
            if (attr.StereoTypePropertyType == null)
              break;

            if (!additionalValues.TryGetValue(attr.StereoTypePropertyType.Uuid.ToString(), out var stereoTypeValue))
              break;

            if (attr.CustomizedViewTypePath != null)
              break;

            UpdateUserDefinedProperty(session, requirement, requirementEntityId,
              attr.StereoTypePropertyType, stereoTypeValue);
            break;
        }
      }
    }

    /// <summary>
    /// Same rules as the requirement row writer, for a requirement reached through an activity
    /// relationship; only the requirement is written, never the relationship.
    /// </summary>
    private void PersistAdditionalProperties(RiaSession session,RequirementsSchedulingActivityRealizeReqRshipViewData viewData, 
      Requirement requirement, EntityId requirementEntityId, Dictionary<string, object> additionalValues)
    {
      if (viewData == null)
        return;

      // get the required objects
      var queryReferenceViewType = EntityService.QueryEntity(session, viewData.QueryId);
      var viewType = queryReferenceViewType as CustomizedViewType;

      if (viewType == null)
        return;

      if (viewData.QueryId.Version != EntityService.GetEntityVersion(viewType))
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      foreach (var attr in viewType.CustomizedViewAttributes.Where(attr => !attr.AttributeUuid.HasValue))
      {
        var viewAttribute = attr.GetViewAttribute(session);

        switch (attr.AttributeKind)
        {
          case ViewAttributeKind.BUILD_IN_PROPERTY:
            if (viewAttribute == null || !additionalValues.TryGetValue(viewAttribute.Name, out var newValue))
              break;

            if (attr.CustomizedViewTypePath != null)
              break;

            SetValue(requirement.Instance, requirementEntityId,
              requirement.Instance.GetType().GetProperty(viewAttribute.Name),
              newValue);
            break;
          case ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY:
            if (viewAttribute == null || !additionalValues.TryGetValue(viewAttribute.Name, out var virtualValue))
              break;

            if (attr.CustomizedViewTypePath != null)
              break;

            SetValue(requirement, requirementEntityId,
              typeof(Requirement).GetProperty(viewAttribute.Name),
              virtualValue);
            break;
          case ViewAttributeKind.USER_DEFINED_PROPERTY:
            if (attr.StereoTypePropertyType == null)
              break;

            if (!additionalValues.TryGetValue(attr.StereoTypePropertyType.Uuid.ToString(), out var stereoTypeValue))
              break;

            if (attr.CustomizedViewTypePath != null)
              break;

            UpdateUserDefinedProperty(session, requirement, requirementEntityId,
              attr.StereoTypePropertyType, stereoTypeValue);
            break;
        }
      }
    }

    /// <summary>
    /// Use case row version; as with the use case reference, domain element columns are not handled
    /// and are skipped.
    /// </summary>
    private void PersistAdditionalProperties(RiaSession session,
    RequirementsBacklogUseCaseViewData viewData,
    IUseCase useCase, EntityId useCaseEntityId,
    Dictionary<string, object> additionalValues)
    {
      if (viewData == null)
        return;

      // get the required objects
      var queryReferenceViewType = EntityService.QueryEntity(session, viewData.QueryId);
      var viewType = queryReferenceViewType as CustomizedViewType;

      if (viewType == null)
        return;

      if (viewData.QueryId.Version != EntityService.GetEntityVersion(viewType))
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      foreach (var attr in viewType.CustomizedViewAttributes.Where(attr => !attr.AttributeUuid.HasValue))
      {
        var viewAttribute = attr.GetViewAttribute(session);

        switch (attr.AttributeKind)
        {
          case ViewAttributeKind.BUILD_IN_PROPERTY:
            if (viewAttribute == null || !additionalValues.TryGetValue(viewAttribute.Name, out var newValue))
              break;

            if (attr.CustomizedViewTypePath != null)
              break;

            SetValue(useCase, useCaseEntityId,
              useCase.GetType().GetProperty(viewAttribute.Name),
              newValue);
            break;
          case ViewAttributeKind.USER_DEFINED_PROPERTY:
            if (attr.StereoTypePropertyType == null)
              break;

            if (!additionalValues.TryGetValue(attr.StereoTypePropertyType.Uuid.ToString(), out var stereoTypeValue))
              break;

            if (attr.CustomizedViewTypePath != null)
              break;

            UpdateUserDefinedProperty(session, useCase, useCaseEntityId,
              attr.StereoTypePropertyType, stereoTypeValue);
            break;
        }
      }
    }

    /// <summary>
    /// Writes a client value to a reflected property, converting it from its string form; a null or
    /// read-only property is skipped without error.
    /// </summary>
    private static void SetValue(object rowEntity, EntityId rowEntityId, PropertyInfo propertyInfo, object newValue)
    {
      if (propertyInfo != null && propertyInfo.CanWrite)
      {
        // Binary properties are never set through this path.
        if (typeof(byte[]).IsAssignableFrom(propertyInfo.PropertyType))
        {
          // will be handled separately
          return;
        }

        // The value is turned into text first, so null becomes the empty string.
        var uiValue = newValue == null ? string.Empty : newValue.ToString();

        // The write right is checked only once a property will actually be set, but even if the
        // value is unchanged.
        AssertWriteRight(rowEntityId);

        if (propertyInfo.PropertyType.IsEnum)
        {
          // Enums arrive as the text of their integer value: "2" sets the member whose value is 2;
          // a non-numeric or empty string makes int.Parse throw.
          propertyInfo.SetValue(rowEntity, Enum.ToObject(propertyInfo.PropertyType, int.Parse(uiValue)), null);
        }
        else
        {
          propertyInfo.SetValue(rowEntity, GetParsedValue(propertyInfo, uiValue), null);
        }
      }
    }

    /// <summary>
    /// Converts text to the property's nullable type; empty text gives null and malformed text
    /// throws from Parse.
    /// </summary>
    private static object GetParsedValue(PropertyInfo propertyInfo, object value)
    {
      var propertyType = propertyInfo.PropertyType;
      var uiValue = value == null ? string.Empty : value.ToString();

      // nullable bool
      if (typeof(bool?).IsAssignableFrom(propertyType))
      {
        // For a plain bool property, empty text yields null, which reflection cannot assign to a
        // non-nullable value type.
        return !string.IsNullOrEmpty(uiValue) ? new bool?(bool.Parse(uiValue)) : new bool?();
      }

      // nullable long
      if (typeof(long?).IsAssignableFrom(propertyType))
      {
        return !string.IsNullOrEmpty(uiValue) ? new long?(long.Parse(uiValue)) : new long?();
      }

      // nullable double
      if (typeof(double?).IsAssignableFrom(propertyType))
      {
        return !string.IsNullOrEmpty(uiValue) ? new double?(double.Parse(uiValue)) : new double?();
      }

      // nullable DateTime
      if (typeof(DateTime?).IsAssignableFrom(propertyType))
      {
        // DateTime.Parse uses the server's current culture.
        return !string.IsNullOrEmpty(uiValue) ? new DateTime?(DateTime.Parse(uiValue)) : new DateTime?();
      }

      // Other types, strings among them, get the value unchanged; from SetValue that is already a
      // string.
      return value;
    }

    /// <summary>
    /// Writes a stereotype-defined property of an element from its text form, choosing the setter
    /// by the property type and checking the write right just before each write.
    /// </summary>
    private static void UpdateUserDefinedProperty(RiaSession session, object entityOrWrapper, EntityId contextEntityId,
        IPropertyType propertyType, object newValue)
    {
      var wrapper = entityOrWrapper as IDomainEntityWrapper;
      // Accepts either a domain entity wrapper or a plain element; anything else leaves entity
      // null and the call does nothing.
      var entity = wrapper != null ? wrapper.GetInstance() as IElement : entityOrWrapper as IElement;

      if (entity == null || propertyType == null)
        return;

      var contextElement = entity.GetElementContext(session);
      var stereoType = entity.StereoType;
      var uiValue = newValue == null ? string.Empty : newValue.ToString();
      // Stays null when the property type has no default, so the comparison below can never match.
      string defaultValueFromStereoType = null;

      if (propertyType.DefaultValue != null)
        defaultValueFromStereoType = stereoType.GetPropertyTypeDefaultValueAsString(propertyType.Name, contextElement);

      // if the UI value is the same as the default value...
      var property =
          entity.AllProperties.FirstOrDefault(p => p.PropertyType.Name.Equals(propertyType.Name));

      // When the text equals the stereotype's default and no property is stored yet, nothing is
      // written, so default values are not stored explicitly; an existing property is still
      // updated.
      if (uiValue.Equals(defaultValueFromStereoType))
        if (property == null)
          return;

      bool boolValue;
      switch (propertyType.Type)
      {
        case PropertyTypeType.PTT_BOOLEANPROPERTY:
          if (bool.TryParse(uiValue, out boolValue))
          {
            AssertWriteRight(contextEntityId);
            entity.SetPropertyValueAsBool(session, propertyType.Name, boolValue, contextElement);
          }
          else
          {
            // The message text is a resource key and the property name separated by pipes, which
            // the client turns into a readable message.
            throw new Exception(
              $"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_BoolExpected|{propertyType.Name}");
          }
          break;
        // Element reference properties cannot be edited from the backlog; any value for them, even
        // an unchanged one, throws.
        case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
          throw new Exception(
            $"_MESSAGE_|QueryServices_Exceptions_ElementReferencesAreNotEditable|{propertyType.Name}");
        case PropertyTypeType.PTT_ENUMPROPERTY:
          AssertWriteRight(contextEntityId);
          // Enum values are passed as text; no parsing or check happens here.
          entity.SetPropertyValueAsEnumValue(session, propertyType.Name, uiValue, contextElement);
          break;
        case PropertyTypeType.PTT_NUMERICPROPERTY:
          // Empty text clears a numeric property by storing null.
          if (string.IsNullOrEmpty(uiValue))
          {
            AssertWriteRight(contextEntityId);
            entity.SetPropertyValueAsLong(session, propertyType.Name, null, contextElement);
          }
          else
          {
            long editValue;
            if (long.TryParse(uiValue, out editValue))
            {
              AssertWriteRight(contextEntityId);
              entity.SetPropertyValueAsLong(session, propertyType.Name, editValue, contextElement);
            }
            else
            {
              throw new Exception(
                $"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|{propertyType.Name}");
            }
          }
          break;
        case PropertyTypeType.PTT_DOUBLEPROPERTY:
          if (string.IsNullOrEmpty(uiValue))
          {
            AssertWriteRight(contextEntityId);
            entity.SetPropertyValueAsDouble(session, propertyType.Name, null, contextElement);
          }
          else
          {
            double doubleValue;
            if (double.TryParse(uiValue, out doubleValue))
            {
              AssertWriteRight(contextEntityId);
              entity.SetPropertyValueAsDouble(session, propertyType.Name, doubleValue, contextElement);
            }
            else
            {
              throw new Exception(
              $"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|{propertyType.Name}");
            }
          }
          break;
        // Unbound enumerations are free text and are stored like strings.
        case PropertyTypeType.UnboundEnumeration:
        case PropertyTypeType.PTT_STRINGPROPERTY:
          AssertWriteRight(contextEntityId);
          entity.SetPropertyValueAsString(session, propertyType.Name, uiValue, contextElement);
          break;
        case PropertyTypeType.PTT_DATEPROPERTY:
        case PropertyTypeType.PTT_DATETIMEPROPERTY:
          // An empty date removes the stored property instead of writing a null value.
          if (string.IsNullOrEmpty(uiValue))
          {
            AssertWriteRight(contextEntityId);

            var existingProperty = entity.GetProperty(propertyType.Name, contextElement);
            // remove the existing value
            session.Delete(existingProperty);
          }
          else
          {
            DateTime dateValue;
            if (DateTime.TryParse(uiValue, out dateValue))
            {
              AssertWriteRight(contextEntityId);
              entity.SetPropertyValueAsDateTime(session, propertyType.Name, dateValue, contextElement);
            }
            else
            {
              throw new Exception(
              $"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|{propertyType.Name}");
            }
          }

          break;
      }
    }

    /// <summary>
    /// Query all activities in the current package that contains a backlog.
    /// </summary>
    public ViewData QueryBacklogActivities(RiaSession session, object contextEntity,
    IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // Unlike GetActivityBacklog, a wrong context type is an error here, not a null result.
      if (!(contextEntity is IPackage contextPackage))
        throw new ArgumentException("contextEntity");

      var simpleElementViewDatas = new List<SimpleElementViewData>();

      foreach (var activityRealizePackageRship in contextPackage.ActivityRealizePackageRships)
      {
        simpleElementViewDatas.Add(ViewDataServiceFactory.QueryViewData<SimpleElementViewData>(session, activityRealizePackageRship.ParentActivity));
      }

      // A package with no realizing activities gives an empty collection, not null.
      return new SimpleElementsViewData
      {
        Elements = new ViewDataCollection<SimpleElementViewData>(simpleElementViewDatas)
      };
    }

    /// <summary>
    /// Sets the share of workload on an activity relationship; equal values are left alone, so no
    /// write right is needed for them.
    /// </summary>
    private void UpdateRelativeWorkload(RiaSession session, ActivityRealizeReqRship activityRealizeReqRship, EntityId currentEntityId, double relativeWorkload)
    {
      // Exact double equality, so only an identical value counts as unchanged.
      if (activityRealizeReqRship.RelativeWorkload == relativeWorkload)
        return;

      AssertWriteRight(currentEntityId);

      activityRealizeReqRship.RelativeWorkload = relativeWorkload;
    }

    /// <summary>
    /// Each Update helper follows one pattern: skip when unchanged, check the write right, then
    /// assign.
    /// </summary>
    private void UpdatePlannedWorkload(RiaSession session, Requirement requirement, EntityId currentEntityId, long plannedWorkload)
    {
      if (requirement.PlannedWorkload == plannedWorkload)
        return;

      AssertWriteRight(currentEntityId);

      requirement.PlannedWorkload = plannedWorkload;
    }

    private void UpdateName(RiaSession session, Requirement requirement, EntityId currentEntityId, string name)
    {
      if (requirement.Name == name)
        return;

      AssertWriteRight(currentEntityId);

      requirement.Name = name;
    }

    private void UpdatePlannedWorkload(RiaSession session, IUseCase useCase, EntityId currentEntityId, long plannedWorkload)
    {
      if (useCase.PlannedWorkload == plannedWorkload)
        return;

      AssertWriteRight(currentEntityId);

      useCase.PlannedWorkload = plannedWorkload;
    }

    private void UpdateName(RiaSession session, IUseCase useCase, EntityId currentEntityId, string name)
    {
      if (useCase.Name == name)
        return;

      AssertWriteRight(currentEntityId);

      useCase.Name = name;
    }

    /// <summary>
    /// Moves the requirement to the state with the given id, or clears the state when the id is
    /// null.
    /// </summary>
    private void ChangeState(RiaSession session, Requirement requirement, EntityId currentEntityId, EntityId currentStateEntityId)
    {
      var currentState = currentStateEntityId != null ? EntityService.QueryEntity<IState>(session, currentStateEntityId) : null;

      // The queried state is compared by reference with the current one; when they are the same
      // object nothing changes and no ChangeState right is needed.
      if (requirement.Instance.CurrentState == currentState)
        return;

      // The rights check comes before validation, so a caller without the right gets an access
      // error even for an invalid state.
      AssertChangeStateRight(currentEntityId);
      AssertIsValidState(session, requirement.Instance, currentState);

      requirement.Instance.CurrentState = currentState;
    }

    /// <summary>
    /// Use case version of ChangeState; the state is read and set on the use case directly.
    /// </summary>
    private void ChangeState(RiaSession session, IUseCase useCase, EntityId currentEntityId, EntityId currentStateEntityId)
    {
      var currentState = currentStateEntityId != null ? EntityService.QueryEntity<IState>(session, currentStateEntityId) : null;

      if (useCase.CurrentState == currentState)
        return;

      AssertChangeStateRight(currentEntityId);
      AssertIsValidState(session, useCase, currentState);

      useCase.CurrentState = currentState;
    }

    /// <summary>
    /// The access kinds travel in the EntityId, so checks need no session lookup.
    /// </summary>
    private static void AssertChangeStateRight(EntityId entityId)
    {
      if (!entityId.HasChangeStateAccessKind())
        throw new InsufficientAccessRightsException(AccessKind.ChangeState, entityId.ElementAccessKind);
    }

    private static void AssertWriteRight(EntityId entityId)
    {
      if (!entityId.HasWriteAccessKind())
        throw new InsufficientAccessRightsException(AccessKind.Write, entityId.ElementAccessKind);
    }

    /// <summary>
    /// Accepts null as "no state"; otherwise the state must belong to the state machine of the
    /// element's context.
    /// </summary>
    private static void AssertIsValidState(RiaSession session, IElement element, IState stateElement)
    {
      if (stateElement == null)
        return;

      // An element whose context has no state machine accepts no state other than null.
      var stateMachine = element.GetContextStateMachine(session, element.GetElementContext());

      // The message carries the state name and element name after a resource key, pipe-separated,
      // for the client to render.
      if (stateMachine == null || !stateMachine.States.Contains(stateElement))
        throw new Exception($"_MESSAGE_|BacklogService_Exceptions_StateNotValid|{stateElement.Name}|{element.Name}");
    }
  }

}
