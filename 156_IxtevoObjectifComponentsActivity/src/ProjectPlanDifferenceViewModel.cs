/*
 * Presents a read-only comparison of two project plans, a baseline and a current one, together
 * with a tree of root activity differences and a set of grid columns. CopyFromViewData fills the
 * model from a ProjectPlanDifferenceViewData, obtains both plans through the view model factory,
 * marks every grid column read-only and rebuilds the title, while CopyToViewData writes the same
 * parts back. The child collections are private and shown only through read-only wrappers, so
 * additions go through AddChild or the CreateItemIn methods. The title depends on
 * CurrentProjectPlan and the two revision dates, and the setters of those dates recompute it. Many
 * IProjectPlanView and Gantt settings members return fixed values that turn off editing, inline
 * creation and critical path display.
 */
#region ReSharper using directives
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
#endregion

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  /// <summary>
  /// View of TDs for considering the difference of planning maintained in projects and project plan definitions.
  /// </summary>
  [ViewModel( typeof( ProjectPlanDifferenceViewData ) )]
  [IsRefreshContextData]
  public class ProjectPlanDifferenceViewModel : ValidatingViewModel, IProjectPlanView, IGanttViewProjectSettings
  {
    #region IProjectPlanView Members -->

    /// <summary>
    /// Returns this instance, so code that holds the interface can reach the view model API without
    /// a cast.
    /// </summary>
    public ViewModel AsViewModel
    {
      get { return this; }
    }

    public List<string> ActivityStereoTypeIdsWithCreateRights { get; set; }

    public List<string> ActivityStereoTypeIdsWithEditRights { get; set; }

    public IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForCreationOfActivities { get; set; }
    public IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForEditOfActivities { get; set; }

    /// <summary>
    /// Starts as an empty set in the constructor; nothing in this class adds to it.
    /// </summary>
    public HashSet<string> StereoTypesWithHiddenCreateActivityCommand { get; set; }

    public event EventHandler<EventArgs> ChildViewModelsChanged;

    /// <summary> Raises the <see cref="ChildViewModelsChanged"/> event. </summary>
    /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
    public void InvokeChildViewModelsChanged( EventArgs e )
    {
      // Copying the delegate to a local first means a handler removed between the null check and
      // the call cannot cause a null dereference.
      var viewModelsChanged = ChildViewModelsChanged;
      if ( viewModelsChanged != null )
      {
        viewModelsChanged( this, e );
      }
    }

    #endregion

    #region root activity differences
    /// <summary>
    /// Backing store for RootActivityDifferences; only this class changes it, through AddChild,
    /// CopyFromViewData, CreateItemInRootActivityDifferences and
    /// RemoveItemFromRootActivityDifferences.
    /// </summary>
    private readonly ViewModelCollection< ActivityDifferenceViewModel > _rootActivityDifferences = new ViewModelCollection< ActivityDifferenceViewModel >();

    /// <summary>
    /// Initialize collections of ProjectPlanDifferenceViewModel
    /// </summary>
    public ProjectPlanDifferenceViewModel()
    {
      // Field initializers run before the constructor body, so both private collections already
      // exist here. The read-only wrappers let observers see changes without being able to add or
      // remove items.
      RootActivityDifferences = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityDifferenceViewModel>( _rootActivityDifferences );
      GridColumns = new System.Collections.ObjectModel.ReadOnlyObservableCollection<TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel>( _gridColumns );

      // The stereotype lists and sets start empty rather than null, so callers can enumerate them
      // before any data is loaded.
      StereoTypesWithHiddenCreateActivityCommand = new HashSet<string>();
      AvailableStereoTypesForCreationOfActivities = new List<ProjectPlanAvailableActivityStereoTypeInfo>();
      AvailableStereoTypesForEditOfActivities = new List<ProjectPlanAvailableActivityStereoTypeInfo>();
      ActivityStereoTypeIdsWithCreateRights = new List<string>();
      ActivityStereoTypeIdsWithEditRights = new List<string>();
    }

    /// <summary> Collection of child view models for root activity differences.</summary>
    public System.Collections.ObjectModel.ReadOnlyObservableCollection< ActivityDifferenceViewModel > RootActivityDifferences { get; private set; }
    #endregion
    #region baselineProjectPlan
    private ProjectPlanViewModel _baselineProjectPlan;

    public ProjectPlanViewModel BaselineProjectPlan
    {
      get { return _baselineProjectPlan; }
      set
      {
        // The reference comparison skips reassignment, parent linking, validation and notification
        // when the same plan is assigned again.
        if ( _baselineProjectPlan != value )
        {
          _baselineProjectPlan = value;
          // Only a non-null plan is linked; assigning null leaves the previous plan's parent link
          // as it was.
          if ( _baselineProjectPlan != null )
          {
            _baselineProjectPlan.SetParentViewModel( this );
          }
          // Revalidation runs before the change notification, so listeners that react to the
          // property see validation state that is already current.
          Validate();
          FirePropertyChanged( "BaselineProjectPlan" );
        }
      }
    }
    #endregion
    #region currentProjectPlan
    private ProjectPlanViewModel _currentProjectPlan;

    public ProjectPlanViewModel CurrentProjectPlan
    {
      get { return _currentProjectPlan; }
      set
      {
        if ( _currentProjectPlan != value )
        {
          _currentProjectPlan = value;
          if ( _currentProjectPlan != null )
          {
            _currentProjectPlan.SetParentViewModel( this );
          }
          Validate();
          FirePropertyChanged( "CurrentProjectPlan" );
        }
      }
    }
    #endregion
    #region child handling
    /// <summary>
    /// Child order is base children, root activity differences, baseline plan, current plan and
    /// then grid columns. The two plan fields are added as they are, whether or not they hold a
    /// plan.
    /// </summary>
    protected override List< ViewModel > GetChildren( )
    {
      var list = base.GetChildren( );

      list.AddRange( _rootActivityDifferences.Cast< ViewModel >( ) );
      list.Add( _baselineProjectPlan );
      list.Add( _currentProjectPlan );
      list.AddRange( _gridColumns.Cast< ViewModel >( ) );

      return list;
    }

    /// <summary>
    /// The property name selects the target collection or field. The two plans are assigned to
    /// their fields directly, which skips the setter's Validate and FirePropertyChanged. Unknown
    /// names are passed to the base class.
    /// </summary>
    protected override void AddChild( ViewModel childViewModel, string propertyName )
    {
      if ( propertyName == "RootActivityDifferences" )
      {
        _rootActivityDifferences.Add( ( ActivityDifferenceViewModel ) childViewModel );
      }
      else
      if ( propertyName == "BaselineProjectPlan" )
      {
        _baselineProjectPlan = ( ProjectPlanViewModel ) childViewModel;
      }
      else
      if ( propertyName == "CurrentProjectPlan" )
      {
        _currentProjectPlan = ( ProjectPlanViewModel ) childViewModel;
      }
      else
      if ( propertyName == "GridColumns" )
      {
        _gridColumns.Add( ( TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel ) childViewModel );
      }
      else
      {
        base.AddChild( childViewModel, propertyName );
      }
      // Runs for every branch, including the base fallback, so each added child gets this model as
      // parent.
      childViewModel.SetParentViewModel( this );
    }
    #endregion
    #region data handling
    protected override void CopyFromViewData( ViewData viewData )
    {
      // The cast throws InvalidCastException if the framework passes a view data of another type.
      ProjectPlanDifferenceViewData vd = ( ProjectPlanDifferenceViewData ) viewData;

      // This name can be replaced by UpdateName further down when a current plan and a revision
      // date exist.
      Name = vd.Name;

      _rootActivityDifferences.CopyFromViewDataCollection( this, vd.RootActivityDifferences );

      // Going through the plan setters means each plan gets its parent link, validation and a
      // change notification; a null plan in the view data clears the property.
      BaselineProjectPlan = ( vd.BaselineProjectPlan != null ) ?
        ViewModelFactory.GetOrCreate< ProjectPlanViewModel >( this, vd.BaselineProjectPlan ) : null;

      CurrentProjectPlan = ( vd.CurrentProjectPlan != null ) ?
        ViewModelFactory.GetOrCreate< ProjectPlanViewModel >( this, vd.CurrentProjectPlan ) : null;
      _gridColumns.CopyFromViewDataCollection( this, vd.GridColumns );

      // A new settings model is created on every copy, so earlier Gantt settings are not kept.
      _currentGanttViewSettings = new GanttViewSettingsModel( );
      // Runs after CurrentProjectPlan is set so that the title can use the new plan's name.
      UpdateName();

      // Columns are loaded first and then all forced to read-only, since this view does not allow
      // edits.
      SetEditableGridColumns( _gridColumns );
    }

    /// <summary>
    /// Despite its name, this sets every given column to read-only; a null sequence is ignored and
    /// an empty one changes nothing.
    /// </summary>
    public static void SetEditableGridColumns( IEnumerable<TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel> columns )
    {
      if ( columns == null )
      {
        return;
      }

      foreach ( var curColumn in columns )
      {
        curColumn.SetIsReadOnly( true );
      }
    }

    /// <summary>
    /// Yields at most one id: this model's own EntityId, or nothing when that id is null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if ( EntityId != null )
      {
        yield return EntityId;
      }
    }
    #endregion
    #region refreshDisabled
    /// <summary>
    /// Auto-property with no change notification or validation of its own.
    /// </summary>
    public bool RefreshDisabled { get; set; }
    #endregion
    #region IsEditable
    /// <summary>
    /// Always false, which matches the read-only grid columns set during CopyFromViewData.
    /// </summary>
    public bool IsEditable
    {
      get { return false; }
    }
    #endregion
    #region gridColumns
    /// <summary>
    /// Backing store for GridColumns, filled by CopyFromViewData, AddChild or
    /// CreateItemInGridColumns.
    /// </summary>
    private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

    public System.Collections.ObjectModel.ReadOnlyObservableCollection<GridColumnViewModel> GridColumns { get; private set; }
    
    /// <summary>
    /// Create a new instance of GridColumnViewModel and initialize it.
    /// </summary>
    /// <param name="localInitialization">Flag indicating if initialization shall only be done locally.</param>
    /// <returns>The new item.</returns>
    public GridColumnViewModel CreateItemInGridColumns( bool localInitialization )
    {
      GridColumnViewModel item;
      // Local initialization builds and initializes the column in place with this model's EntityId
      // and this model as owner; otherwise ViewModelService.InitViewModel supplies it.
      if ( localInitialization )
      {
        item = new GridColumnViewModel();
        item.InitNew( EntityId, this );
      }
      else
      {
        item = ViewModelService.InitViewModel< GridColumnViewModel >( this, 0, null );
      }
      // The item is added with this model passed as owner, unlike RemoveItemFromGridColumns, which
      // only removes it.
      _gridColumns.Add( this, item );
      return item;
    }

    /// <summary>
    /// Remove a GridColumnViewModel.
    /// </summary>
    /// <param name="item">The item to remove.</param>
    public void RemoveItemFromGridColumns( GridColumnViewModel item )
    {
      _gridColumns.Remove( item );
    }
    #endregion
    #region name
    private string _name;

    public string Name
    {
      get { return _name; }
      set
      {
        if ( _name != value )
        {
          _name = value;
          Validate();
          FirePropertyChanged( "Name" );
        }
      }
    }

    /// <summary>
    /// The title is only rebuilt when a current plan exists and RevisionDate is not
    /// default(DateTime); otherwise Name keeps its previous value. With an older date set as well,
    /// the format arguments are the plan name, the older short date and the newer short date;
    /// without one, they are the plan name and the revision date.
    /// </summary>
    internal void UpdateName()
    {
      if (CurrentProjectPlan != null)
      {
        if (RevisionDate != default(DateTime))
        {
          if (OlderRevisionDate != default(DateTime))
          {
            Name = string.Format(LocalizationService.Localize("ProjectPlanDifferenceView_BetweenRevisions_Title"), CurrentProjectPlan.Name, OlderRevisionDate.ToShortDateString(), RevisionDate.ToShortDateString());
          }
          else
          {
            // Single-revision title, chosen when OlderRevisionDate is still default(DateTime).
            Name = string.Format(LocalizationService.Localize("ProjectPlanDifferenceView_Title"), CurrentProjectPlan.Name, RevisionDate.ToShortDateString());
          }
        } 
      }
    }
    #endregion
    #region revisionDate
    /// <summary>
    /// default(DateTime) here means no revision chosen, and UpdateName then leaves the title alone.
    /// </summary>
    private DateTime _revisionDate;
    internal DateTime RevisionDate
    {
      get { return _revisionDate; }
      set
      {
        // Only a real change rebuilds the title; unlike Name, the revision dates raise no property
        // change notification of their own.
        if (_revisionDate != value)
        {
          _revisionDate = value;
          UpdateName();
        }
      }
    }
    #endregion
    #region olderRevisionDate
    private DateTime _olderRevisionDate;


    /// <summary>
    /// Setting this without RevisionDate does not change the title, because UpdateName checks
    /// RevisionDate first.
    /// </summary>
    internal DateTime OlderRevisionDate
    {
      get { return _olderRevisionDate; }
      set
      {
        if (_olderRevisionDate != value)
        {
          _olderRevisionDate = value;
          UpdateName();

        }
      }
    }
    #endregion
    #region validation
    /// <summary>
    /// Runs every per-property check in a fixed order. Each check passes a null message to
    /// SetValidationError, so none of them reports a message here. Validate is called from the Name
    /// and plan setters.
    /// </summary>
    protected override void Validate()
    {
      ValidateRootActivityDifferences();
      ValidateBaselineProjectPlan();
      ValidateCurrentProjectPlan();
      ValidateRefreshDisabled();
      ValidateGridColumns();
      ValidateName();
      ValidateRevisionDate();
      ValidateOlderRevisionDate();
      ValidateShowCriticalPathOnDemand();
      ValidateIsShowCriticalPathOnDemandInitialized();
      ValidateShowCriticalPath();
      ValidateInlineCreationOfActivitiesEnabled();
      ValidateAvailableStereoTypesForCreationOfActivities();
      ValidateInstanceIdOfActivityViewWithInlineCreateRowToExpand();
      ValidateActivityStereoTypeIdsWithCreateRights();
      ValidateStereoTypesWithHiddenCreateActivityCommand();
      ValidateInstanceIdOfCreateActivityViewToFocus();
      ValidateGridWidth();
      ValidateActivityStereoTypeIdsWithEditRights();
      ValidateAvailableStereoTypesForEditOfActivities();
      ValidateCurrentActivityWithPorts();
    }

    /// <summary>
    /// Passes a null message for BaselineProjectPlan.
    /// </summary>
    private void ValidateBaselineProjectPlan()
    {
      string message = null;
      SetValidationError( "BaselineProjectPlan", message );
    }

    private void ValidateCurrentProjectPlan()
    {
      string message = null;
      SetValidationError( "CurrentProjectPlan", message );
    }

    private void ValidateRefreshDisabled()
    {
      string message = null;
      SetValidationError( "RefreshDisabled", message );
    }

    private void ValidateName()
    {
      string message = null;
      SetValidationError( "Name", message );
    }

    private void ValidateRevisionDate()
    {
      string message = null;
      SetValidationError( "RevisionDate", message );
    }
    #endregion
    #region copyToViewData
    protected override void CopyToViewData( ViewData viewData )
    {
      // Fills only the parts that CopyFromViewData reads; revision dates, Gantt settings and
      // stereotype lists are not written.
      ProjectPlanDifferenceViewData vd = ( ProjectPlanDifferenceViewData ) viewData;

      vd.Name = Name;
      // Builds a new view data collection from the current children rather than reusing the
      // incoming one.
      vd.RootActivityDifferences = _rootActivityDifferences.GetViewDataCollection< ActivityDifferenceViewData >( ); 
      vd.BaselineProjectPlan = ( BaselineProjectPlan != null ) ?
        BaselineProjectPlan.GetViewData< ProjectPlanViewData >( ) : null;

      vd.CurrentProjectPlan = ( CurrentProjectPlan != null ) ?
        CurrentProjectPlan.GetViewData< ProjectPlanViewData >( ) : null;
      vd.GridColumns = _gridColumns.GetViewDataCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData>();
    }
    #endregion
    #region corresponding methods

    /// <summary>
    /// Create a new instance of ActivityDifferenceViewModel and initialize it.
    /// </summary>
    /// <param name="localInitialization">Flag indicating if initialization shall only be done locally.</param>
    /// <returns>The new item.</returns>
    public ActivityDifferenceViewModel CreateItemInRootActivityDifferences( bool localInitialization )
    {
      ActivityDifferenceViewModel item;
      if ( localInitialization )
      {
        item = new ActivityDifferenceViewModel();
        item.InitNew( EntityId, this );
      }
      else
      {
        // The non-local path lets ViewModelService create the item, with this model as context.
        item = ViewModelService.InitViewModel< ActivityDifferenceViewModel >( this, 0, null );
      }
      // Same owner handling as CreateItemInGridColumns: the new difference is added with this
      // model as owner.
      _rootActivityDifferences.Add( this, item );
      return item;
    }

    /// <summary>
    /// Remove a ActivityDifferenceViewModel.
    /// </summary>
    /// <param name="item">The item to remove.</param>
    public void RemoveItemFromRootActivityDifferences( ActivityDifferenceViewModel item )
    {
      // Only removes the item from the backing collection; the removed item keeps its parent link.
      _rootActivityDifferences.Remove( item );
    }
    #endregion
    #region corresponding methods
    private void ValidateRootActivityDifferences()
    {
      string message = null;
      SetValidationError( "RootActivityDifferences", message );
    }
    #endregion
    #region corresponding methods
    private void ValidateGridColumns()
    {
      string message = null;
      SetValidationError( "GridColumns", message );
    }
    #endregion
    #region olderRevisionDate
    private void ValidateOlderRevisionDate()
    {
      string message = null;
      SetValidationError( "OlderRevisionDate", message );
    }
    #endregion
    #region IProjectPlanView members -->

    /// <summary>
    /// WorkloadUnit of current ProjectPlan.
    /// </summary>
    public WorkloadUnit WorkloadUnit
    {
      // Falls back to the enum default when no current plan is loaded; TimeUnit and
      // SchedulingPrecision follow the same rule.
      get { return _currentProjectPlan != null ? _currentProjectPlan.WorkloadUnit : default(WorkloadUnit); }
    }

    /// <summary>
    /// TimeUnit of current ProjectPlan.
    /// </summary>
    public TimeUnit TimeUnit
    {
      get { return _currentProjectPlan != null ? _currentProjectPlan.TimeUnit : default(TimeUnit); }
    }

    /// <summary>
    /// The grid filter.
    /// </summary>
    public GridFilterViewModel GridFilter { get { return null; } }

    /// <summary>
    /// Supports display of critical path.
    /// </summary>
    public bool SupportsDisplayOfCriticalPath { get { return false; } }

    /// <summary>
    /// Create instances within this view with inline creation mode
    /// </summary>
    public bool SupportsInlineCreationOfActivities { get { return false; } }

    /// <summary>
    /// Plain stored flag; its setter returns early on an unchanged value, so it notifies only on a
    /// real change.
    /// </summary>
    private bool _showCriticalPathOnDemand;

    public bool ShowCriticalPathOnDemand
    {
      get
      {
        return _showCriticalPathOnDemand;
      }

      set
      {
        if (_showCriticalPathOnDemand == value)
        {
          return;
        }
        _showCriticalPathOnDemand = value;
        FirePropertyChanged("ShowCriticalPathOnDemand");
      }
    }

    private bool _isShowCriticalPathOnDemandInitialized;

    /// External state when the state of ShowCriticalPathOnDemand was initialized
    public bool IsShowCriticalPathOnDemandInitialized
    {
      get
      {
        return _isShowCriticalPathOnDemandInitialized;
      }
      set
      {
        if (_isShowCriticalPathOnDemandInitialized == value)
        {
          return;
        }
        _isShowCriticalPathOnDemandInitialized = value;
        FirePropertyChanged("IsShowCriticalPathOnDemandInitialized");
      }
    }

    /// <summary>
    /// Explicit implementations forward the base class lazy-loading state to the interface.
    /// </summary>
    bool IProjectPlanView.HasLazyLoadedChildren
    {
      get { return HasLazyLoadedChildren; }
    }

    bool IProjectPlanView.AreLazyChildrenLoaded
    {
      get { return AreLazyChildrenLoaded; }
    }

    /// <summary>
    /// Fixed to false, and the setter drops any value, so binding to it has no effect in this view.
    /// </summary>
    public bool ShowCriticalPath 
    { 
      get
      {
        return false;
      }
      set
      {
      }
    }
    
    /// <summary>
    /// Also fixed to false with an ignored setter, which agrees with
    /// SupportsInlineCreationOfActivities.
    /// </summary>
    public bool InlineCreationOfActivitiesEnabled 
    { 
      get
      {
        return false;
      }
      set
      {
      }
    }
  
  /// <summary>
  /// Passes a null message for ShowCriticalPathOnDemand.
  /// </summary>
  private void ValidateShowCriticalPathOnDemand()
  {
    string message = null;
    SetValidationError( "ShowCriticalPathOnDemand", message );
  }
  
  private void ValidateIsShowCriticalPathOnDemandInitialized()
  {
    string message = null;
    SetValidationError( "IsShowCriticalPathOnDemandInitialized", message );
  }
  
  private void ValidateShowCriticalPath()
  {
    string message = null;
    SetValidationError( "ShowCriticalPath", message );
  }
  
  private void ValidateInlineCreationOfActivitiesEnabled()
  {
    string message = null;
    SetValidationError( "InlineCreationOfActivitiesEnabled", message );
  }
  
  private void ValidateAvailableStereoTypesForCreationOfActivities()
  {
    string message = null;
    SetValidationError( "AvailableStereoTypesForCreationOfActivities", message );
  }
    #endregion
  #region Property: CurrentGanttViewSettings

  /// <summary>
  /// Replaced by a new GanttViewSettingsModel in every CopyFromViewData; before the first copy it
  /// is null.
  /// </summary>
  private GanttViewSettingsModel _currentGanttViewSettings;
  public GanttViewSettingsModel CurrentGanttViewSettings
  {
    get { return _currentGanttViewSettings; }
  }
  #endregion

  #region Property: InstanceIdOfActivityViewWithInlineCreateRowToExpand
  /// <summary>
  /// Always null, and assignments are dropped.
  /// </summary>
  public long? InstanceIdOfActivityViewWithInlineCreateRowToExpand
  {
    // project plan don't support inline create
    get { return null; }
    set
    {
    }
  }

  #endregion

  #region Property: InstanceIdOfCreateActivityViewToFocus
  /// <summary>
  /// Stored value with no notification; its check in Validate passes a null message.
  /// </summary>
  public long? InstanceIdOfCreateActivityViewToFocus { get; set; }
  #endregion

  private void ValidateInstanceIdOfActivityViewWithInlineCreateRowToExpand()
  {
    string message = null;
    SetValidationError( "InstanceIdOfActivityViewWithInlineCreateRowToExpand", message );
  }
  
  private void ValidateActivityStereoTypeIdsWithCreateRights()
  {
    string message = null;
    SetValidationError( "ActivityStereoTypeIdsWithCreateRights", message );
  }
  
  private void ValidateStereoTypesWithHiddenCreateActivityCommand()
  {
    string message = null;
    SetValidationError( "StereoTypesWithHiddenCreateActivityCommand", message );
  }
  #region Property: SubElements

  /// <summary>
  /// Cached on first read of SubElements.
  /// </summary>
  private ObservableCompositeList _subElements;
  public ObservableCompositeList SubElements
  {
    get
    {
      // Later reads return the same list instance instead of building a new one.
      if (_subElements != null)
      {
        return _subElements;
      }

      // The list wraps the read-only RootActivityDifferences collection, not a copy of its current
      // items.
      _subElements = new ObservableCompositeList();
      _subElements.AddList(RootActivityDifferences);

      return _subElements;
    }
  }
  #endregion
  #region Property: SchedulingPrecision

  public SchedulingPrecision SchedulingPrecision
  {
    get
    {
      // Uses the current plan's precision when a plan is loaded, otherwise the enum default.
      return CurrentProjectPlan != null ? CurrentProjectPlan.SchedulingPrecision : default(SchedulingPrecision);
    }
  }

  #endregion
  #region Property: GridWidth
  /// <summary> Gets or sets the width of the grid. </summary>
  public double? GridWidth { get; set; }
  #endregion

  /// <summary>
  /// Gantt view export settings are not provided by this view.
  /// </summary>
  public ProjectPlanExportGanttViewSettingsModel GanttViewExportSettings 
  {
    // Always null for this view.
    get { return null; }
  }

  #region Property: CurrentActivityWithPorts
  /// <summary>
  /// Always null, and the setter ignores assignments.
  /// </summary>
  public ActivityWithPortsViewModel CurrentActivityWithPorts
  {
    get { return null; }
    set
    {
    }
  }
  #endregion
  /// <summary>
  /// Passes a null message for InstanceIdOfCreateActivityViewToFocus.
  /// </summary>
  private void ValidateInstanceIdOfCreateActivityViewToFocus()
  {
    string message = null;
    SetValidationError( "InstanceIdOfCreateActivityViewToFocus", message );
  }
  
  private void ValidateGridWidth()
  {
    string message = null;
    SetValidationError( "GridWidth", message );
  }
  
  private void ValidateActivityStereoTypeIdsWithEditRights()
  {
    string message = null;
    SetValidationError( "ActivityStereoTypeIdsWithEditRights", message );
  }
  
  private void ValidateAvailableStereoTypesForEditOfActivities()
  {
    string message = null;
    SetValidationError( "AvailableStereoTypesForEditOfActivities", message );
  }
  
  /// <summary>
  /// Last check in Validate's sequence; like the others, it passes a null message.
  /// </summary>
  private void ValidateCurrentActivityWithPorts()
  {
    string message = null;
    SetValidationError( "CurrentActivityWithPorts", message );
  }

  /// <summary>
  /// Always hide input/output button in project plan difference view.
  /// </summary>
  public bool HideInputOutputButton => true;
}
}
