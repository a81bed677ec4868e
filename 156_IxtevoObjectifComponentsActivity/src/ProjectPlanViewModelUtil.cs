#region UsingDirectives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Helpers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using CoreViewServices = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using ViewModelDefinition = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
#endregion UsingDirectives

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  /// <summary>
  /// Helper class for project plan view model related operations.
  /// </summary>
  public static class ProjectPlanViewModelUtil
  {
    #region StaticFields

    private const string CreateActivityServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService";
    private const string CreateActivityOperationId = "CreateActivity";
    private const string CreateRootActivityOperationId = "CreateRootActivity";

    private static readonly string CreateActivityCommand;

    private static readonly List<string> EditableGridColumns;
    #endregion StaticFields

    #region Constructors

    /// <summary>
    /// Initializes the <see cref="ProjectPlanViewModelUtil"/> class.
    /// </summary>
    static ProjectPlanViewModelUtil()
    {
      // The full type name of the create activity command is used as the key for looking up
      // stereotypes where that command is hidden.
      CreateActivityCommand = typeof (ActivityCommandsCreateActivityCommand).FullName;
      // Keys of the built-in grid columns that SetEditableGridColumns leaves editable; all other
      // non-user-defined columns are made read-only.
      EditableGridColumns = new List<string>()
      {
        "Name",
        "StartDate",
        "EndDate",
        "CalculationMode",
        "PercentageDone",
        "DurationUnit",
        "WorkloadUnit",
        "Workload",
        "Restriction",
        "RestrictionDate",
        "DurationInTicks",
        "WorkloadInResourceTicks",
        "SchedulingKind",
        "FixedPlannedWorkloadInTicks"
      };
    }
    #endregion Constructors

    #region StaticMethods

    /// <summary>
    /// Sets the first level columns to editable.
    /// </summary>
    /// <param name="columns"></param>
    public static void SetEditableGridColumns(IEnumerable<TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel> columns)
    {
      if (columns == null)
      {
        return;
      }

      foreach (GridColumnViewModel c in columns)
      {
        // User-defined properties are editable when they are short text not taken from an external
        // text source, or one of the listed numeric, date, duration or boolean kinds; every other
        // column is editable only if its key is in EditableGridColumns, and all remaining columns
        // are set read-only explicitly.
        if (c.IsUserDefinedProperty && ((c.TreeQueryPropertyTypeKind == TreeQueryComponent.TreeQueryViewDatas.TreeQueryPropertyTypeKind.Text && c.LargeTextFormat != LargeTextFormat.ExternalTextSource) ||
          (c.TreeQueryPropertyTypeKind == TreeQueryComponent.TreeQueryViewDatas.TreeQueryPropertyTypeKind.Percentage || c.TreeQueryPropertyTypeKind == TreeQueryComponent.TreeQueryViewDatas.TreeQueryPropertyTypeKind.Integer ||
                                                  c.TreeQueryPropertyTypeKind == TreeQueryComponent.TreeQueryViewDatas.TreeQueryPropertyTypeKind.Long || c.TreeQueryPropertyTypeKind == TreeQueryComponent.TreeQueryViewDatas.TreeQueryPropertyTypeKind.Double ||
                                                  c.TreeQueryPropertyTypeKind == TreeQueryComponent.TreeQueryViewDatas.TreeQueryPropertyTypeKind.Date || c.TreeQueryPropertyTypeKind == TreeQueryComponent.TreeQueryViewDatas.TreeQueryPropertyTypeKind.DurationFloored ||
                                                  c.TreeQueryPropertyTypeKind == TreeQueryComponent.TreeQueryViewDatas.TreeQueryPropertyTypeKind.Boolean)))
        {
          c.SetIsReadOnly(false);
        }
        else
        {
          // Matching by key is case-sensitive, so a column key that differs in case from the list
          // entries stays read-only.
          c.SetIsReadOnly(!EditableGridColumns.Contains(c.Key));
        }
      }
    }

    /// <summary>
    /// Determines the project plan, gantt chart, or organization plan view model to which the context view model belongs.
    /// </summary>
    /// <param name="contextViewModel">The ViewModel, from which the surrounding project plan, gantt chart, or organization plan view model shall be determined.</param>
    /// <returns>The project plan, gantt chart, or organization plan view model or null if there isn't any.</returns>
    public static RiaFramework.RiaViewModel.ViewModel? GetGanttViewModel(RiaFramework.RiaViewModel.ViewModel contextViewModel)
    {
      // The plan types are tried in a fixed order and the first match wins, so if a context view
      // model is nested inside more than one of these types, the type checked earlier is returned
      // even when a later type is the nearer parent.
      RiaFramework.RiaViewModel.ViewModel? ganttViewModel = contextViewModel.GetThisOrParentViewModelOfType<ProjectPlanViewModel>();
      if (ganttViewModel != null)
      {
        return ganttViewModel;
      }

      ganttViewModel = contextViewModel.GetThisOrParentViewModelOfType<ActivityProjectPlanViewModel>();
      if (ganttViewModel != null)
      {
        return ganttViewModel;
      }

      ganttViewModel = contextViewModel.GetThisOrParentViewModelOfType<ProjectPlanWithWorkloadChartViewModel>();
      if (ganttViewModel != null)
      {
        return ganttViewModel;
      }

      ganttViewModel = contextViewModel.GetThisOrParentViewModelOfType<ProjectPlanDifferenceViewModel>();
      if (ganttViewModel != null)
      {
        return ganttViewModel;
      }

      ganttViewModel = contextViewModel.GetThisOrParentViewModelOfType<ActivityProjectPlanDifferenceViewModel>();
      if (ganttViewModel != null)
      {
        return ganttViewModel;
      }

      ganttViewModel = contextViewModel.GetThisOrParentViewModelOfType<OrganizationPlanViewModel>();
      if (ganttViewModel != null)
      {
        return ganttViewModel;
      }

      return null;
    }

    /// <summary>
    /// Determines the project plan, gantt chart, or organization plan view model of the specified model type to which the context view model belongs.
    /// </summary>
    /// <typeparam name="TGanttViewModelType">The model type of the view model to be determined; must be derived from <see cref="RiaFramework.RiaViewModel.ViewModel"/>.</typeparam>
    /// <param name="contextViewModel">The ViewModel, from which the surrounding project plan, gantt chart, or organization plan view model shall be determined.</param>
    /// <returns>The project plan, gantt chart, or organization plan view model or null if there isn't any.</returns>
    public static TGanttViewModelType? GetGanttViewModel<TGanttViewModelType>(RiaFramework.RiaViewModel.ViewModel contextViewModel) where TGanttViewModelType : RiaFramework.RiaViewModel.ViewModel
    {
      return contextViewModel.GetThisOrParentViewModelOfType<TGanttViewModelType>();
    }

    /// <summary>
    /// Determines the project plan, gantt chart, or organization plan view model to be refreshed for multiple selected view models.
    /// The project plan, gantt chart, or organization plan view model to be refreshed is only determined if the selected view models belong to the same one.
    /// </summary>
    /// <param name="contextViewModels">The ViewModels, from which the surrounding project plan, gantt chart, or organization plan view model shall be determined.</param>
    /// <param name="useAsyncRefresh">True, if the GanttViewModel instance is returned to which the context view models belong, and it has columns to trigger a revision refresh.</param>
    /// <returns>The project plan, gantt chart, or organization plan view model to be refreshed or null if there isn't any or the selected view models belongs to different ones.</returns>
    public static RiaFramework.RiaViewModel.ViewModel? GetSingleProjectPlanViewModelToRefresh(IEnumerable<RiaFramework.RiaViewModel.ViewModel> contextViewModels, out bool useAsyncRefresh)
    {
      useAsyncRefresh = false;

      RiaFramework.RiaViewModel.ViewModel? singleGanttViewModel = null;
      // The loop stops at the first context view model that has no surrounding plan or that
      // belongs to a different plan than the ones before it; in both cases null is returned and
      // useAsyncRefresh stays false. With an empty sequence singleGanttViewModel stays null, so
      // null is returned as well.
      foreach (RiaFramework.RiaViewModel.ViewModel contextViewModel in contextViewModels)
      {
        RiaFramework.RiaViewModel.ViewModel? ganttViewModel = GetGanttViewModel(contextViewModel);
        if (ganttViewModel == null)
        {
          singleGanttViewModel = null;
          break;
        }

        if (singleGanttViewModel == null)
        {
          singleGanttViewModel = ganttViewModel;
        }
        else if (singleGanttViewModel != ganttViewModel)
        {
          singleGanttViewModel = null;
          break;
        }
      }

      if (singleGanttViewModel == null)
      {
        return null;
      }

      // Only when all context view models share one plan is that plan passed on; this also
      // disables its refresh and computes useAsyncRefresh from its columns.
      return GetProjectPlanViewModelToRefresh(singleGanttViewModel, out useAsyncRefresh);
    }

    /// <summary>
    /// Determines the project plan, gantt chart, or organization plan view model to be refreshed.
    /// </summary>
    /// <param name="contextViewModel">The ViewModel, from which the surrounding project plan, gantt chart, or organization plan view model shall be determined.</param>
    /// <param name="useAsyncRefresh">True, if the GanttViewModel instance is returned to which the context view model belongs, and it has columns to trigger a revision refresh.</param>
    /// <returns>The project plan, gantt chart, or organization plan view model to be refreshed or null if there isn't any.</returns>
    public static RiaFramework.RiaViewModel.ViewModel? GetProjectPlanViewModelToRefresh(RiaFramework.RiaViewModel.ViewModel contextViewModel, out bool useAsyncRefresh)
    {
      useAsyncRefresh = false;
      RiaFramework.RiaViewModel.ViewModel? ganttViewModel = GetGanttViewModel(contextViewModel);
      if (ganttViewModel == null)
      {
        return null;
      }

      // Every plan type found here gets RefreshDisabled set to true before it is returned, so the
      // caller owns a plan whose automatic refresh is suspended;
      // InvokeProjectPlanChildViewModelsChanged sets it back to false, so the two calls are meant
      // to be used as a pair.
      if (ganttViewModel is ProjectPlanViewModel projectPlanViewModel)
      {
        projectPlanViewModel.RefreshDisabled = true;
        useAsyncRefresh = HasRevisionContextColumns(projectPlanViewModel.GridColumns);
        return projectPlanViewModel;
      }

      if (ganttViewModel is ActivityProjectPlanViewModel activityProjectPlanViewModel)
      {
        activityProjectPlanViewModel.RefreshDisabled = true;
        useAsyncRefresh = HasRevisionContextColumns(activityProjectPlanViewModel.GridColumns);
        return activityProjectPlanViewModel;
      }

      if (ganttViewModel is ProjectPlanWithWorkloadChartViewModel projectPlanWithWorkloadChartViewModel)
      {
        projectPlanWithWorkloadChartViewModel.RefreshDisabled = true;
        useAsyncRefresh = HasRevisionContextColumns(projectPlanWithWorkloadChartViewModel.GridColumns);
        return projectPlanWithWorkloadChartViewModel;
      }

      if (ganttViewModel is ProjectPlanDifferenceViewModel projectPlanDifferenceViewModel)
      {
        projectPlanDifferenceViewModel.RefreshDisabled = true;
        useAsyncRefresh = HasRevisionContextColumns(projectPlanDifferenceViewModel.GridColumns);
        return projectPlanDifferenceViewModel;
      }

      if (ganttViewModel is ActivityProjectPlanDifferenceViewModel activityProjectPlanDifferenceViewModel)
      {
        activityProjectPlanDifferenceViewModel.RefreshDisabled = true;
        useAsyncRefresh = HasRevisionContextColumns(activityProjectPlanDifferenceViewModel.GridColumns);
        return activityProjectPlanDifferenceViewModel;
      }

      if (ganttViewModel is OrganizationPlanViewModel organizationPlanViewModel)
      {
        organizationPlanViewModel.RefreshDisabled = true;
        useAsyncRefresh = HasRevisionContextColumns(organizationPlanViewModel.GridColumns);
        return organizationPlanViewModel;
      }


      return null;
    }

    /// <summary>
    /// Determines whether any of the given grid columns has the revision context.
    /// </summary>
    /// <param name="gridColumns">GridColumnViewModels to be checked for revision context.</param>
    /// <returns>True, if any of the given columns has the revision context.</returns>
    private static bool HasRevisionContextColumns(IEnumerable<GridColumnViewModel> gridColumns)
    {
      return gridColumns.Any(c => c.IsRevisionContext);
    }

    /// <summary>
    /// Invokes the ChildViewModelsChanged-Event on the view model.
    /// </summary>
    /// <param name="viewModel">The ViewModel on which thie ChildViewModelsChanged-Event shall be invoked.</param>
    public static void InvokeProjectPlanChildViewModelsChanged(RiaFramework.RiaViewModel.ViewModel viewModel)
    {
      if (viewModel == null)
      {
        return;
      }

      // This is the counterpart of GetProjectPlanViewModelToRefresh: RefreshDisabled is reset to
      // false before the event is raised, so the event can trigger the plan's own refresh. A view
      // model of any other type is left untouched.
      if (viewModel is ProjectPlanViewModel projectPlanViewModel)
      {
        projectPlanViewModel.RefreshDisabled = false;
        projectPlanViewModel.InvokeChildViewModelsChanged(new EventArgs());
        return;
      }

      if (viewModel is ActivityProjectPlanViewModel activityProjectPlanViewModel)
      {
        activityProjectPlanViewModel.RefreshDisabled = false;
        activityProjectPlanViewModel.InvokeChildViewModelsChanged(new EventArgs());
        return;
      }

      if (viewModel is ProjectPlanWithWorkloadChartViewModel projectPlanWithWorkloadChartViewModel)
      {
        projectPlanWithWorkloadChartViewModel.RefreshDisabled = false;
        projectPlanWithWorkloadChartViewModel.InvokeChildViewModelsChanged(new EventArgs());
        return;
      }

      if (viewModel is ProjectPlanDifferenceViewModel projectPlanDifferenceViewModel)
      {
        projectPlanDifferenceViewModel.RefreshDisabled = false;
        projectPlanDifferenceViewModel.InvokeChildViewModelsChanged(new EventArgs());
        return;
      }

      if (viewModel is ActivityProjectPlanDifferenceViewModel activityProjectPlanDifferenceViewModel)
      {
        activityProjectPlanDifferenceViewModel.RefreshDisabled = false;
        activityProjectPlanDifferenceViewModel.InvokeChildViewModelsChanged(new EventArgs());
        return;
      }

      if (viewModel is OrganizationPlanViewModel organizationPlanViewModel)
      {
        organizationPlanViewModel.RefreshDisabled = false;
        organizationPlanViewModel.InvokeChildViewModelsChanged(new EventArgs());
        return;
      }
    }

    /// <summary>
    /// Indicates whether the adding of CreateActivityView instances is allowed or not.
    /// </summary>
    /// <param name="activityView">The <see cref="IActivityView"/> instance that contains an IGanttViewProjectSettings object.</param>
    /// <param name="ignoreAvailableStereoTypesCheck">Ignores the AvailableStereoTypesForCreationOfActivities check if <see langword="true" />, otherwise false.</param>
    /// <returns>true if allowed, otherwise false.</returns>
    public static bool AllowsAddingOfCreateActivityView(this IActivityView activityView, bool ignoreAvailableStereoTypesCheck = false)
    {
      if (activityView == null)
      {
        return false;
      }

      IGanttViewProjectSettings? ganttViewProjectSettings = activityView.GetThisOrParentAsGanttViewProjectSettings();
      if (ganttViewProjectSettings == null)
      {
        return false;
      }

      IProjectPlanView? projectPlanViewInstance = ganttViewProjectSettings.GetProjectPlanViewInstance();
      if (projectPlanViewInstance == null)
      {
        return false;
      }

      // Inline creation needs both support by the view and the feature being switched on; the
      // sortable tree grid and a "Name" column are also required, because the inline row captures
      // at least a name.
      if (!projectPlanViewInstance.SupportsInlineCreationOfActivities || !projectPlanViewInstance.InlineCreationOfActivitiesEnabled)
      {
        return false;
      }

      if (projectPlanViewInstance is not ISortableTreeGridView sortableTreeGridView)
      {
        return false;
      }

      // ReSharper disable once SimplifyLinqExpressionUseNonAny
      // Dont simplify due to coverage check
      if (sortableTreeGridView.GridColumns?.FirstOrDefault(gc => gc.Key == "Name") == null)
      {
        return false;
      }

      // An empty or missing list of creatable stereotypes forbids adding the row unless the caller
      // explicitly skips this check; a null list compares as false here.
      return ignoreAvailableStereoTypesCheck || (ganttViewProjectSettings.AvailableStereoTypesForCreationOfActivities?.Count > 0);
    }

    /// <summary>
    /// Indicates whether the editing of activity stereotypes is allowed or not.
    /// </summary>
    /// <param name="projectPlanViewInstance">The <see cref="IProjectPlanView"/> instance.</param>
    /// <returns>true if allowed, otherwise false.</returns>
    public static bool AllowsEditingOfActivityStereoType(this IProjectPlanView projectPlanViewInstance)
    {
      if (projectPlanViewInstance == null)
      {
        return false;
      }

      if (!projectPlanViewInstance.SupportsInlineCreationOfActivities)
      {
        return false;
      }

      return true;
    }


    /// <summary>
    /// Initializes the available stereotypes to be used as execution target by the create activity view.
    /// </summary>
    /// <param name="ganttViewProjectSettings">The <see cref="IGanttViewProjectSettings"/>  instance.</param>
    public static void InitStereoTypesForCreateActivityView(this IGanttViewProjectSettings ganttViewProjectSettings)
    {
      if (ganttViewProjectSettings == null)
      {
        return;
      }

      IProjectPlanView? projectPlanViewInstance = ganttViewProjectSettings.GetProjectPlanViewInstance();
      if (projectPlanViewInstance == null)
      {
        return;
      }

      if (!projectPlanViewInstance.SupportsInlineCreationOfActivities || !projectPlanViewInstance.InlineCreationOfActivitiesEnabled)
      {
        return;
      }

      // WorkspaceMenu is read only when the application service instance exists; without it the
      // stereotype lists are left exactly as they were, not cleared.
      ViewModelDefinition.IWorkspaceMenu? workspaceMenu = CoreViewServices.ApplicationService.Instance == null ? null : CoreViewServices.ApplicationService.WorkspaceMenu;
      if (workspaceMenu == null)
      {
        return;
      }

      // The creation list is cleared and refilled every time, so repeated calls do not produce
      // duplicate entries.
      ganttViewProjectSettings.InitStereoTypesWithHiddenCreateActivityCommand(workspaceMenu);
      ganttViewProjectSettings.InitAvailableActivityStereoTypesForInlineCreationOfActivities(workspaceMenu);
    }

    /// <summary>
    /// Initializes the available activity stereotypes for inline creation of activities.
    /// </summary>
    /// <param name="ganttViewProjectSettings">The <see cref="IGanttViewProjectSettings"/>  instance.</param>
    /// <param name="workspaceMenu">The <see cref="ViewModelDefinition.IWorkspaceMenu"/> instance.</param>
    private static void InitAvailableActivityStereoTypesForInlineCreationOfActivities(this IGanttViewProjectSettings ganttViewProjectSettings, ViewModelDefinition.IWorkspaceMenu workspaceMenu)
    {
      // Initialization of available stereotypes for create activity view
      ganttViewProjectSettings.AvailableStereoTypesForCreationOfActivities.Clear();

      // The base Activity stereotype is added first, then its sub-stereotypes across the
      // hierarchy, so the base type always comes before the derived ones in the list; if the base
      // type is not in the cache, the list stays empty.
      if (workspaceMenu.GetStereotypeByObjectifTypeFromCache("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity") is CachedStereoTypeViewModel activityStereoType)
      {
        ganttViewProjectSettings.AddStereoTypeToAvailableStereoTypesForCreationOfActivitiesCollection(activityStereoType, workspaceMenu);
        var subStereoTypes = workspaceMenu.GetSubStereotypesInHierarchyFromCache(activityStereoType.Id, false);
        foreach (CachedStereoTypeViewModel subStereoType in subStereoTypes.OfType<CachedStereoTypeViewModel>())
        {
          ganttViewProjectSettings.AddStereoTypeToAvailableStereoTypesForCreationOfActivitiesCollection(subStereoType, workspaceMenu);
        }
      }
    }

    /// <summary>
    /// Initializes the available stereotypes for activity edit
    /// </summary>
    /// <param name="ganttViewProjectSettings">The <see cref="IGanttViewProjectSettings"/> instance</param>
    public static void InitActivityStereoTypesForEdit(this IGanttViewProjectSettings ganttViewProjectSettings)
    {
      if (ganttViewProjectSettings == null)
      {
        return;
      }

      IProjectPlanView? projectPlanViewInstance = ganttViewProjectSettings.GetProjectPlanViewInstance();
      if (projectPlanViewInstance == null)
      {
        return;
      }

      // Editing stereotypes depends only on support for inline creation, not on it being enabled,
      // which matches AllowsEditingOfActivityStereoType.
      if (!projectPlanViewInstance.SupportsInlineCreationOfActivities)
      {
        return;
      }

      ViewModelDefinition.IWorkspaceMenu? workspaceMenu = CoreViewServices.ApplicationService.Instance == null ? null : CoreViewServices.ApplicationService.WorkspaceMenu;
      if (workspaceMenu == null)
      {
        return;
      }

      ganttViewProjectSettings.InitAvailableActivityStereoTypesForEditOfActivities(workspaceMenu);
    }

    /// <summary>
    /// Initializes the available activity stereotypes for edit of activities.
    /// </summary>
    /// <param name="ganttViewProjectSettings">The <see cref="IGanttViewProjectSettings"/>  instance.</param>
    /// <param name="workspaceMenu">The <see cref="ViewModelDefinition.IWorkspaceMenu"/> instance.</param>
    private static void InitAvailableActivityStereoTypesForEditOfActivities(this IGanttViewProjectSettings ganttViewProjectSettings, ViewModelDefinition.IWorkspaceMenu workspaceMenu)
    {
      // Unlike the creation list, the edit list may be null here; in that case clearing is
      // skipped, while the adds below still pass the same collection.
      ganttViewProjectSettings.AvailableStereoTypesForEditOfActivities?.Clear();
      if (workspaceMenu.GetStereotypeByObjectifTypeFromCache("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity") is CachedStereoTypeViewModel activityStereoType)
      {
        AddAvailableStereoTypeToTheCollection(activityStereoType, ganttViewProjectSettings.AvailableStereoTypesForEditOfActivities, ganttViewProjectSettings.ActivityStereoTypeIdsWithEditRights);
        var subStereoTypes = workspaceMenu.GetSubStereotypesInHierarchyFromCache(activityStereoType.Id, false);
        foreach (CachedStereoTypeViewModel subStereoType in subStereoTypes.OfType<CachedStereoTypeViewModel>())
        {
          AddAvailableStereoTypeToTheCollection(subStereoType, ganttViewProjectSettings.AvailableStereoTypesForEditOfActivities, ganttViewProjectSettings.ActivityStereoTypeIdsWithEditRights);
        }
      }
    }

    /// <summary>
    /// Adds a stereotype to the available stereotypes for creation of activities.
    /// </summary>
    /// <param name="ganttViewProjectSettings">The <see cref="IGanttViewProjectSettings"/>  instance.</param>
    /// <param name="stereoType">The <see cref="CachedStereoTypeViewModel"/> instance.</param>
    /// <param name="workspaceMenu">The <see cref="ViewModelDefinition.IWorkspaceMenu"/> instance.</param>
    private static void AddStereoTypeToAvailableStereoTypesForCreationOfActivitiesCollection(this IGanttViewProjectSettings ganttViewProjectSettings,
      CachedStereoTypeViewModel stereoType, ViewModelDefinition.IWorkspaceMenu workspaceMenu)
    {
      if (stereoType == null)
      {
        return;
      }

      // Do not add hidden CreateActivityViews
      if (ganttViewProjectSettings.StereoTypesWithHiddenCreateActivityCommand.Contains(stereoType.Id))
      {
        return;
      }

      AddAvailableStereoTypeToTheCollection(stereoType, ganttViewProjectSettings.AvailableStereoTypesForCreationOfActivities, ganttViewProjectSettings.ActivityStereoTypeIdsWithCreateRights);
    }

    /// <summary>
    /// Adds the <see cref="CachedStereoTypeViewModel"/> to an available target collection.
    /// </summary>
    /// <param name="stereoType">stereotype to add</param>
    /// <param name="targetCollection">target collection for the stereotype</param>
    /// <param name="stereoTypeIdsWithRights">stereotype ids with given rights</param>
    private static void AddAvailableStereoTypeToTheCollection(CachedStereoTypeViewModel stereoType,
      IList<ProjectPlanAvailableActivityStereoTypeInfo> targetCollection, List<string>? stereoTypeIdsWithRights)
    {
      // Do not add stereotype to the available stereotypes if no right on it was granted.
      if (stereoTypeIdsWithRights != null && !stereoTypeIdsWithRights.Contains(stereoType.Id))
      {
        return;
      }

      var projectPlanAvailableActivityStereoTypeInfo = new ProjectPlanAvailableActivityStereoTypeInfo(stereoType.EntityId, stereoType.Name, stereoType.StereoTypeHierarchy, stereoType.Icon);
      targetCollection.Add(projectPlanAvailableActivityStereoTypeInfo);
    }

    /// <summary>
    /// Initialise the list of stereotypes with hidden create activity command
    /// </summary>
    /// <param name="ganttViewProjectSettings">The IGanttViewProjectSettings instance.</param>
    /// <param name="workspaceMenu">The <see cref="ViewModelDefinition.IWorkspaceMenu"/> instance.</param>
    private static void InitStereoTypesWithHiddenCreateActivityCommand(this IGanttViewProjectSettings ganttViewProjectSettings,
      ViewModelDefinition.IWorkspaceMenu workspaceMenu)
    {
      // The set is rebuilt from the workspace menu cache, so earlier entries do not survive a new
      // initialisation.
      ganttViewProjectSettings.StereoTypesWithHiddenCreateActivityCommand.Clear();

      // Initialising the list of stereotypes with known hidden create activity command
      IEnumerable<string> hiddenStereotypeIds = workspaceMenu.GetHiddenFunctionalScopeStereoTypeIdsFromCache(CreateActivityCommand);
      foreach (string hiddenStereotypeId in hiddenStereotypeIds)
      {
        ganttViewProjectSettings.StereoTypesWithHiddenCreateActivityCommand.Add(hiddenStereotypeId);
      }
    }

    /// <summary>
    /// Initializes the project plan with the given instance child view models due date filter. 
    /// </summary>
    /// <param name="projectPlanViewModel">Project plan to filter.</param>
    /// <param name="filterDueDate">The Filter Due date to invoke the InstanceChildViewModels query. </param>
    public static void InitProjectPlanActivityDueDateFilter(RiaFramework.RiaViewModel.ViewModel? projectPlanViewModel, DateTime? filterDueDate)
    {
      if (projectPlanViewModel == null)
      {
        return;
      }

      // Existing filters are always cleared, so a null due date leaves the plan with no filter at
      // all, not with the previous filter.
      projectPlanViewModel.ClearFilter();
      if (filterDueDate.HasValue)
      {
        var filter = GanttFilterHelper.CreateProjectPlanActivityDueDateFilter(filterDueDate);
        if (filter != null)
        {
          projectPlanViewModel.AddFilter(filter);
        }
      }
    }
    
    /// <summary>
    /// Refreshes the project plan view model, i.e. all data will be reloaded.
    /// </summary>
    /// <param name="projectPlanViewModel">The ViewModel that shall be refreshed.</param>
    /// <remarks>If a project plan view model is refreshed, its refresh is disabled as already refreshed.
    /// Therefore, this is triggered manually by this function call.</remarks>
    public static void RefreshProjectPlan(RiaFramework.RiaViewModel.ViewModel? projectPlanViewModel)
    {
      if (projectPlanViewModel == null)
      {
        return;
      }


      var projectPlanModelsBeforeRefresh = projectPlanViewModel.GetAllChildren(true).ToHashSet();

      // The refresh can replace child view models, so the set of children is captured before and
      // after it; any instance present only in the "before" set is no longer part of the plan and
      // is removed from the view model factory here, which is why the snapshot must be taken
      // before the refresh call and not after.
      RiaFramework.RiaViewModel.ViewModelService.RefreshViewModelsWithAllLoadedChildren(new RiaFramework.RiaViewModel.ViewModel[] { projectPlanViewModel }, false);

      var projectPlanModelsAfterRefresh = projectPlanViewModel.GetAllChildren(true).ToHashSet();

      // Remove instances not in refreshed projectPlanModels
      foreach (var projectPlanModel in projectPlanModelsBeforeRefresh)
      {
        if (!projectPlanModelsAfterRefresh.Contains(projectPlanModel))
        {
          RiaFramework.RiaViewModel.ViewModelFactory.RemoveViewModelInstanceFromFactory(projectPlanModel, true);
        }
      }
    }

    /// <summary>
    /// Gets the <see cref="IProjectPlanView"/> or IActivityProjectPlanView instance for the ganttViewProjectSettings (if it's hosted in one)
    /// </summary>
    /// <param name="ganttViewProjectSettings">The <see cref="IGanttViewProjectSettings"/>  instance.</param>
    /// <returns>the <see cref="IProjectPlanView"/> instance or null</returns>
    public static IProjectPlanView? GetProjectPlanViewInstance(this IGanttViewProjectSettings ganttViewProjectSettings)
    {
      // Settings objects that are not view models cannot be walked up the parent chain, so they
      // never have a project plan view.
      if (ganttViewProjectSettings is not RiaFramework.RiaViewModel.ViewModel result)
      {
        return null;
      }

      var thisOrParentAsProjectPlanViewModel = result.GetThisOrParentViewModelOfType<ProjectPlanViewModel>();

      // The same lookup order as GetGanttViewModel is kept here; ?? groups from the right, so the casts
      // give each part of the chain a common IProjectPlanView type.
      return thisOrParentAsProjectPlanViewModel ??
             result.GetThisOrParentViewModelOfType<ActivityProjectPlanViewModel>() ??
             (IProjectPlanView?)result.GetThisOrParentViewModelOfType<ProjectPlanWithWorkloadChartViewModel>() ??
             result.GetThisOrParentViewModelOfType<ProjectPlanDifferenceViewModel>() ??
             (IProjectPlanView?)result.GetThisOrParentViewModelOfType<ActivityProjectPlanDifferenceViewModel>() ??
             result.GetThisOrParentViewModelOfType<OrganizationPlanViewModel>();
    }

    /// <summary>
    /// Gets the <see cref="IGanttViewProjectSettings"/> instance from the <paramref name="activityView"/> or the parent's GetThisOrParentAsIGanttViewProjectSettings.
    /// </summary>
    /// <param name="activityView">The <see cref="IActivityView"/> instance.</param>
    /// <returns>The <see cref="IGanttViewProjectSettings"/> instance or null.</returns>
    public static IGanttViewProjectSettings? GetThisOrParentAsGanttViewProjectSettings(this IActivityView activityView)
    {
      if (activityView == null)
      {
        return null;
      }

      if (activityView is IGanttViewProjectSettings result)
      {
        return result;
      }

      // The search follows parents while they are activity views; the first non-activity parent is
      // only cast, so a settings object above it is not found.
      RiaFramework.RiaViewModel.ViewModel parentViewModel = activityView.ParentViewModel;
      return activityView.ParentViewModel is IActivityView parentView ? parentView.GetThisOrParentAsGanttViewProjectSettings() : parentViewModel as IGanttViewProjectSettings;
    }

    /// <summary>
    /// Checks whether all needed properties are set for the creation of an activity.
    /// </summary>
    /// <param name="createActivityViewModel">The CreateActivityViewModel instance to check.</param>
    /// <param name="addErrorMessagesToOutputProvider">Indicates if the error messages shall be added to the OutputProvider.</param>
    /// <returns>true if valid, otherwise false.</returns>
    public static bool AreInlineActivityPropertiesValid(this CreateActivityViewModel createActivityViewModel, bool addErrorMessagesToOutputProvider)
    {
      if (createActivityViewModel == null)
      {
        throw new ArgumentNullException(nameof(createActivityViewModel));
      }

      // The stereotype is checked before the name, so at most one error message is added for each
      // call, even when both values are missing.
      if (createActivityViewModel.StereoTypeId == null)
      {
        if (addErrorMessagesToOutputProvider)
        {
          OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, "_MESSAGE_|CreateActivityView_Errors_StereoTypeIdNotSet");
        }

        return false;
      }

      // A name made up only of whitespace counts as missing.
      if (string.IsNullOrWhiteSpace(createActivityViewModel.Name))
      {
        if (addErrorMessagesToOutputProvider)
        {
          OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, "_MESSAGE_|CreateActivityView_Errors_NameNotSet");
        }

        return false;
      }

      return true;
    }

    /// <summary>
    /// Tries to add a new activity via execution of CreateActivity operation on server. 
    /// </summary>
    /// <param name="createActivityViewModel">The <see cref="CreateActivityViewModel"/> instance.</param>
    /// <param name="projectPlanView">The <see cref="IProjectPlanView"/> instance.</param>
    /// <returns>true if successful, otherwise false.</returns>
    public static bool TryAddInlineActivity(this CreateActivityViewModel createActivityViewModel, IProjectPlanView projectPlanView)
    {
      if (createActivityViewModel == null)
      {
        throw new ArgumentNullException(nameof(createActivityViewModel));
      }

      if (projectPlanView == null)
      {
        throw new ArgumentNullException(nameof(projectPlanView));
      }

      try
      {
        var activityViewModel = new SimpleActivityViewModel
        {
          StereoTypeId = createActivityViewModel.StereoTypeId,
          Name = createActivityViewModel.Name
        };

        // The new activity is initialised with the owner, which is either a parent activity or a
        // project; the owner's entity type decides which server operation is called.
        activityViewModel.InitNew(createActivityViewModel.OwnerEntityId);

        // Owners of any other entity type skip the server call, yet the method still resets the
        // name and returns true.
        switch (createActivityViewModel.OwnerEntityId.EntityTypeId)
        {
          case "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity":
            RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(CreateActivityServiceId, CreateActivityOperationId, activityViewModel, createActivityViewModel.OwnerEntityId, activityViewModel, new List<RiaFramework.RiaViewModel.ViewModel>(), logClientTime: false, conversation: null);
            break;
          case "Ixtevo.Objectif.Components.EntityComponent.Entities.Project":
            var result = RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(CreateActivityServiceId, CreateRootActivityOperationId, activityViewModel, createActivityViewModel.OwnerEntityId, activityViewModel, new List<RiaFramework.RiaViewModel.ViewModel>(), logClientTime: false, conversation: null);
            var createRootActivityInfo = result as CreatedRootActivityInfoViewModel;
            // When the project receives its first root activity, the create row is re-owned by
            // that activity, so further inline creations become its children.
            if (createRootActivityInfo?.IsSingleRootActivity == true)
            {
              // add message to PleaseNote in OutputProvider
              var message = "_MESSAGE_|InlineCreationOfActivities_CreateActivityView_RootActivityCreated|" + createRootActivityInfo.Name;
              OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Info, message);
              createActivityViewModel.SetActivityAsOwner(createRootActivityInfo.EntityId);
            }
            break;
        }
        

        // Focus is kept on the same create row, and the name is cleared only after a successful
        // call, so on failure the typed name remains for a retry.
        projectPlanView.InstanceIdOfCreateActivityViewToFocus = createActivityViewModel.InstanceId;
        createActivityViewModel.Name = string.Empty; // Reset name to allow next inline activity

      }
      catch (Exception exc)
      {
        OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, exc.Message);
        return false;
      }

      return true;
    }
    #endregion StaticMethods
  }
}
