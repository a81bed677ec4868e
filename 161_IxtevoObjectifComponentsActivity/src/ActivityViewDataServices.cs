/*
 * Converts project resource workload chart entities into the view-data objects sent to the client,
 * and converts edited view data back into entities. Each class derives from
 * EntityViewDataServiceBase and overrides CopyFromEntity to fill a view-data object. The two
 * chart-instance services also override CopyToEntity to write edits back and save them, and
 * CreateEntity to build a new instance under a package or element. The chart service gets its data
 * points from a calculation command run through ModelServiceFactory, then attaches the current
 * user's saved view settings for that chart. LoadExtendingEntities adds chart instances as extra
 * children of a system package view.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
  using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

  /// <summary>
  /// Fills the workload chart view data. It uses a server-side calculation and, when the source is
  /// a chart instance, adds the per-user chart settings and stereotype hierarchy.
  /// </summary>
  public class ProjectResourceWorkloadChartViewDataService : EntityViewDataServiceBase<ProjectResourceWorkloadChartViewData, object>
  {
    /// <summary>
    /// The calculated result is copied field by field into resultViewData rather than replacing it,
    /// because the base class owns the resultViewData instance.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, ProjectResourceWorkloadChartViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Child depth is clamped at zero. Depth 3 gives 2, and depth 0 stays 0 instead of becoming
      // -1.
      int childDepth = Math.Max (0, depth - (1));
      IEnumerable<object> resourceWorkloadDataPoint =  new List<object>();
      ProjectResourceWorkloadChartInstanceSettings projectResourceWorkloadChartSettings = null;
      if (sourceEntity != null)
      {
        // The service and method are named by string and run through ModelServiceFactory. The
        // result is cast with "as", so a null result or a result of another type falls through to
        // the code after this block.
        var calculatedWorkload = ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectResourceCalculationService", "CalculateProjectResourceWorkloadChart", sourceEntity, new ViewData[] {}, filter) as ProjectResourceWorkloadChartViewData;
       if (calculatedWorkload != null)
        {
          // Copies only these five fields from the calculated object. Any other field of
          // calculatedWorkload is not carried over.
          resultViewData.EntityId = calculatedWorkload.EntityId;
          resultViewData.ResourceWorkloadDataPoints = calculatedWorkload.ResourceWorkloadDataPoints;
          resultViewData.WorkingTimeUnit = calculatedWorkload.WorkingTimeUnit;
          resultViewData.Name = calculatedWorkload.Name;
          resultViewData.DataPointInterval = calculatedWorkload.DataPointInterval;
          
          // Only chart instances get saved settings and a stereotype hierarchy. Any other source
          // entity gets just the calculated fields.
          if (sourceEntity is ProjectResourceWorkloadChartInstance)
          {
            var wrapper = sourceEntity as ProjectResourceWorkloadChartInstance;
            // LoadSettings may return without setting ChartSettings, so ChartSettings can stay
            // unset for users with no project membership.
            LoadSettings(session, resultViewData, wrapper);
            resultViewData.StereoTypeHierarchy = wrapper.StereoType.GetStereoTypeHierarchy(session);
          }

          // Returning here skips the collection query below, so that query runs only when there is
          // no source entity or no calculated result.
          return;
        }
      }
     
      resultViewData.ResourceWorkloadDataPoints = ViewDataServiceFactory.QueryViewDataCollection<ProjectResourceWorkloadDataPointViewData>(session, resourceWorkloadDataPoint, depth, filter);
      if (projectResourceWorkloadChartSettings != null)
      {
        resultViewData.ChartSettings = ViewDataServiceFactory.QueryViewData<ProjectResourceWorkloadChartInstanceSettingsViewData>(session, projectResourceWorkloadChartSettings, childDepth, filter);
      }
    }

    /// <summary>
    /// Resolves the chart settings by following a chain: session user, then the project that
    /// contains the chart, then the user's membership in that project, then the saved setting for
    /// this view. If any link is missing, the method returns early and leaves ChartSettings
    /// untouched.
    /// </summary>
    private void LoadSettings(RiaSession session, ProjectResourceWorkloadChartViewData resultViewData, ProjectResourceWorkloadChartInstance chartInstance)
    {
      // This is a direct cast, so a session whose SessionInfo is not an ObjectifSessionInfo throws
      // InvalidCastException instead of returning.
      var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
      var user = EntityService.QueryEntity<User>(session, sessionInfo.UserEntityId);
      if (user == null)
      {
        return;
      }

      // If the chart's element context is not a Project, the cast gives null and the method
      // returns. Settings are kept per project user.
      var projectContext = chartInstance.Instance.GetElementContext(session) as Project;
      if (projectContext == null)
      {
        return;
      }

      // A user is expected to have at most one ProjectUser per project. If there are several, the
      // first match is used.
      var projectUser = user.ProjectUsers.Where(pu => pu.Project == projectContext).FirstOrDefault();
      if (projectUser == null)
      {
        return;
      }

      // The instance UUID, as a string, is the key that ties a saved setting to this chart view.
      // It is compared with the stored ViewUuid by string equality.
      var viewUuid = chartInstance.Instance.Uuid.ToString();
      var setting = projectUser.GetProjectResourceWorkloadChartInstanceSettings(session).FirstOrDefault(s => s.ViewUuid == viewUuid);
      if (setting == null)
      {
        // With no saved setting, the defaults are an unscaled window (scale 1) at position 0,
        // owned by the project user. This object is only returned to the client and is not saved
        // here.
        resultViewData.ChartSettings = new ProjectResourceWorkloadChartInstanceSettingsViewData();
        resultViewData.ChartSettings.OwnerEntityId = EntityService.GetEntityId(session, projectUser);
        resultViewData.ChartSettings.ViewUuid = viewUuid;
        resultViewData.ChartSettings.WindowScaleHorizontal = 1d;
        resultViewData.ChartSettings.WindowPositionHorizontal = 0d;
      }
      else
      {
        // A saved setting is converted at depth 0 with no filter, so only its own fields are
        // loaded.
        resultViewData.ChartSettings = ViewDataServiceFactory.QueryViewData<ProjectResourceWorkloadChartInstanceSettingsViewData>(session, setting, 0);
      }

    }
  }
  public class ProjectResourceWorkloadDataPointViewDataService : EntityViewDataServiceBase<ProjectResourceWorkloadDataPointViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, ProjectResourceWorkloadDataPointViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }
  }
  /// <summary>
  /// Loads and saves the fields shown in the chart instance's edit dialog, including the report
  /// date range, the data point interval and the context activity or project group.
  /// </summary>
  public class ProjectResourceWorkloadChartInstanceDialogDataService : EntityViewDataServiceBase<ProjectResourceWorkloadChartInstanceDialogData, ProjectResourceWorkloadChartInstance>
  {
    protected override void CopyFromEntity(RiaSession session, ProjectResourceWorkloadChartInstanceDialogData resultViewData, object parentEntity, ProjectResourceWorkloadChartInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {

      // A null source means the dialog is for a new instance, so it is seeded with default
      // interval values and the owning pattern of the parent element.
      if (sourceEntity == null)
      {
        resultViewData.DataPointInterval = 1L;
        resultViewData.ReportMaxDateRelativeIntervalTimeUnit = 2L;
        resultViewData.ReportMaxDateRelativeIntervalCount = 12L;

        var parentElement = parentEntity as IElement;
        if (parentElement != null)
        {
          var owningPattern = parentElement.GetOwningPattern();
          // The pattern id and its hierarchical owner id are set together, and both become null
          // when there is no owning pattern.
          resultViewData.OwningPatternId = owningPattern != null ? EntityService.GetEntityId(session, owningPattern) : null;
          resultViewData.OwningPatternHierarchicalId = owningPattern != null ? owningPattern.HierarchicalOwnerId : null;
        }

      }
      else
      {
        var patternParent = sourceEntity.Instance.GetOwningPattern();
        resultViewData.OwningPatternId = patternParent != null ? EntityService.GetEntityId(session, patternParent) : null;
        resultViewData.OwningPatternHierarchicalId = patternParent != null ? patternParent.HierarchicalOwnerId : null;
        
        // A context activity takes precedence over a project group. Only one of the two id/name
        // pairs is filled, and CopyToEntity applies the same order.
        if (sourceEntity.ContextActivity != null)
        {
          resultViewData.ContextActivityId = EntityService.GetEntityId(session, sourceEntity.ContextActivity);
          resultViewData.ContextActivityName = sourceEntity.ContextActivity.Name;
        }
        else if(sourceEntity.ProjectGroup != null)
        {
          resultViewData.ProjectGroupId = EntityService.GetEntityId(session, sourceEntity.ProjectGroup);
          resultViewData.ProjectGroupName = sourceEntity.ProjectGroup.Name;
        }
      }

      // For an existing instance, this block overwrites the defaults set above with the stored
      // values. Owner information comes from the package when there is one.
      if (sourceEntity != null)
      {
        resultViewData.DataPointInterval = sourceEntity.DataPointInterval;
        resultViewData.ReportMinDate = sourceEntity.ReportMinDate;
        resultViewData.ReportMaxDate = sourceEntity.ReportMaxDate;
        resultViewData.Name = sourceEntity.Instance.Name;
        resultViewData.ReportMaxDateRelativeIntervalTimeUnit = sourceEntity.ReportMaxDateRelativeIntervalTimeUnit;
        resultViewData.ReportMaxDateRelativeIntervalCount = sourceEntity.ReportMaxDateRelativeIntervalCount;
        resultViewData.ReportMinDateKind = sourceEntity.ReportMinDateKind;
        resultViewData.ReportMaxDateKind = sourceEntity.ReportMaxDateKind;
        if (sourceEntity.Package != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
        }
      }
      else if (parentEntity != null)
      {
        // For a new instance, the parent entity becomes the owner, so the dialog knows where the
        // instance will be created.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    /// <summary>
    /// Writes the dialog fields onto the instance and saves it. The stereotype is assigned only
    /// when missing, so an existing stereotype is kept.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, ProjectResourceWorkloadChartInstance targetEntity, ProjectResourceWorkloadChartInstanceDialogData sourceViewData)
    {
      if (targetEntity.StereoType == null)
      {
        targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(ProjectResourceWorkloadChartInstance));
      }

      // The same precedence as CopyFromEntity applies. When neither id is supplied, the instance's
      // referenced element is cleared.
      if (sourceViewData.ContextActivityId != null)
      {
        targetEntity.ContextActivity = EntityService.QueryEntity<Activity>(session, sourceViewData.ContextActivityId);
      }
      else if (sourceViewData.ProjectGroupId != null)
      {
        targetEntity.ProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, sourceViewData.ProjectGroupId);
      }
      else
      {
        targetEntity.Instance.ReferencedElement = null;
      }

      // These fields are copied unconditionally, so null or default values from the dialog replace
      // the stored ones.
      targetEntity.DataPointInterval = sourceViewData.DataPointInterval;
      targetEntity.ReportMinDate = sourceViewData.ReportMinDate;
      targetEntity.ReportMaxDate = sourceViewData.ReportMaxDate;
      targetEntity.Instance.Name = sourceViewData.Name;
      targetEntity.ReportMaxDateRelativeIntervalTimeUnit = sourceViewData.ReportMaxDateRelativeIntervalTimeUnit;
      targetEntity.ReportMaxDateRelativeIntervalCount = sourceViewData.ReportMaxDateRelativeIntervalCount;
      targetEntity.ReportMinDateKind = sourceViewData.ReportMinDateKind;
      targetEntity.ReportMaxDateKind = sourceViewData.ReportMaxDateKind;

      // The save happens after every field is set, so one SaveOrUpdate persists the whole edit.
      session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// Creates a new chart instance under the given parent. A package becomes the instance's
    /// package, and an element becomes its instance's parent. A wrapper is unwrapped with
    /// GetInstance and handled recursively. Any other parent yields null.
    /// </summary>
    protected override ProjectResourceWorkloadChartInstance CreateEntity(RiaSession session, object parentEntity)
    {
      ProjectResourceWorkloadChartInstance wrapper = null;

      // Package is tested before element, so a parent that implements both interfaces is treated
      // as a package.
      if (parentEntity is IPackage)
      {
        var package = (IPackage)parentEntity;

        wrapper = new ProjectResourceWorkloadChartInstance(session);
        wrapper.Package = package;
      }
      else if (parentEntity is IElement)
      {
        var element = (IElement)parentEntity;

        wrapper = new ProjectResourceWorkloadChartInstance(session);
        wrapper.Instance.Parent = element;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        wrapper = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return wrapper;
    }

  }
  /// <summary>
  /// Supplies the instance view data used where a chart instance is listed, such as package
  /// children: name, stereotype, owner and stereotype hierarchy.
  /// </summary>
  public class ProjectResourceWorkloadChartInstanceViewDataService : EntityViewDataServiceBase<ProjectResourceWorkloadChartInstanceViewData, ProjectResourceWorkloadChartInstance>
  {
    protected override void CopyFromEntity(RiaSession session, ProjectResourceWorkloadChartInstanceViewData resultViewData, object parentEntity, ProjectResourceWorkloadChartInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {

      // The hierarchy comes from the wrapper's StereoType, while the id and name below come from
      // Instance.StereoType. These are two separate references.
      if (sourceEntity != null && sourceEntity.StereoType != null)
      {
        resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
      }
      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Instance.Name;

        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }

        if (sourceEntity.Package != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }

    }

    protected override void CopyToEntity(RiaSession session, ProjectResourceWorkloadChartInstance targetEntity, ProjectResourceWorkloadChartInstanceViewData sourceViewData)
    {
      targetEntity.Instance.Name = sourceViewData.Name;
      // The stereotype is looked up by the id sent from the client, and the result is assigned as
      // the instance's stereotype.
      targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

      session.SaveOrUpdate(targetEntity);
    }

    protected override ProjectResourceWorkloadChartInstance CreateEntity(RiaSession session, object parentEntity)
    {
      ProjectResourceWorkloadChartInstance wrapper = null;

      if (parentEntity is IPackage)
      {
        var package = (IPackage)parentEntity;

        wrapper = new ProjectResourceWorkloadChartInstance(session);
        wrapper.Package = package;
      }
      else if (parentEntity is IElement)
      {
        var element = (IElement)parentEntity;

        wrapper = new ProjectResourceWorkloadChartInstance(session);
        wrapper.Instance.Parent = element;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        wrapper = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return wrapper;
    }
    
    /// <summary>
    /// Hides the base static method. It yields items only when all three conditions hold: the
    /// parent view data's full type name matches the system package view data, the extension point
    /// is "AdditionalChildren", and the parent entity is a package. In every other case it yields
    /// nothing.
    /// </summary>
    public static new IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
    {
      if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData"
        && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
      {
        // Because this is an iterator, nothing is queried until the caller enumerates. The filter
        // goes to GetItems together with the collection name of the package's chart instances.
        foreach (var entry in GetItems<ProjectResourceWorkloadChartInstance>(session, ((IPackage)parentEntity).GetProjectResourceWorkloadChartInstances(session),  "ProjectResourceWorkloadChartInstances", filter))
        {
          // Each instance is paired with its view-data type, so the caller builds it with
          // ProjectResourceWorkloadChartInstanceViewDataService.
          yield return new KeyValuePair<object, Type>(entry, typeof(ProjectResourceWorkloadChartInstanceViewData));
        }
      }
    }
  }
  public class ActivityCalculationModeDialogDataService : EntityViewDataServiceBase<ActivityCalculationModeDialogData, object>
  {
    protected override void CopyFromEntity(RiaSession session, ActivityCalculationModeDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {

    }
  }
  public class QueryProjectResourceWorkloadChartViewInfoDataService : EntityViewDataServiceBase<QueryProjectResourceWorkloadChartViewInfoData, object>
  {
    protected override void CopyFromEntity(RiaSession session, QueryProjectResourceWorkloadChartViewInfoData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {

    }
  }
  public class AssignActivityResourceDialogDataService : EntityViewDataServiceBase<AssignActivityResourceDialogData, object>
  {
    protected override void CopyFromEntity(RiaSession session, AssignActivityResourceDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {

    }
  }
  public class DefaultAcceptedStatesRequestViewDataService : EntityViewDataServiceBase<DefaultAcceptedStatesRequestViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, DefaultAcceptedStatesRequestViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {

    }
  }
  /// <summary>
  /// Fills the response's DefaultAcceptedStates collection from the view-data factory at the
  /// caller's depth, passing the filter through.
  /// </summary>
  public class DefaultAcceptedStatesResponseViewDataService : EntityViewDataServiceBase<DefaultAcceptedStatesResponseViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, DefaultAcceptedStatesResponseViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      var childDepth = Math.Max (0, depth - (1));
      IEnumerable<object> defaultAcceptedState =  new List<object>();
      resultViewData.DefaultAcceptedStates = ViewDataServiceFactory.QueryViewDataCollection<DefaultAcceptedStatesViewData>(session, defaultAcceptedState, depth, filter);
    }
  }
  /// <summary>
  /// Fills the AcceptedStates collection with AcceptedActivityPortStateViewData items, using the
  /// factory at the caller's depth.
  /// </summary>
  public class DefaultAcceptedStatesViewDataService : EntityViewDataServiceBase<DefaultAcceptedStatesViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, DefaultAcceptedStatesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      var childDepth = Math.Max (0, depth - (1));
      IEnumerable<AcceptedActivityPortState> acceptedStates =  new List<AcceptedActivityPortState>();
      resultViewData.AcceptedStates = ViewDataServiceFactory.QueryViewDataCollection<AcceptedActivityPortStateViewData>(session, acceptedStates, depth, filter);
    }
  }
  
}
