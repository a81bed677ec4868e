/*
 * Presents one resource's time recording as a bindable, validating view model. It holds planned
 * and remaining times with their units, user ids, a bag of extra values and a child collection of
 * ActivityResourceWorkingTimeRecordingViewModel items. Data comes in through CopyFromViewData,
 * which pushes each value through its property setter so that validation and notifications run,
 * and goes out through CopyToViewData into an ActivityResourceTimeRecordingViewData. Each setter
 * that acts reruns the full Validate pass and raises its own name and "Item[]", so bindings
 * through the string indexer refresh along with direct property bindings. Children are added
 * through CreateItemInActivityResourceWorkingTimes or AddChild and are exposed only through a
 * read-only wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  /// <summary>
  /// The attribute pairs this view model with ActivityResourceTimeRecordingViewData, the type that
  /// CopyFromViewData and CopyToViewData cast to.
  /// </summary>
  [ViewModelAttribute( typeof( ActivityResourceTimeRecordingViewData ) )]
  public class ActivityResourceTimeRecordingViewModel : ValidatingViewModel
  {
    public ActivityResourceTimeRecordingViewModel()
    {
      // Field initializers run before this body, so the backing collection already exists here.
      // The wrapper is a live read-only view over it: Add and Remove on the backing collection
      // show up to bindings, but outside callers cannot change it through this property.
      ActivityResourceWorkingTimes = new ReadOnlyObservableCollection<ActivityResourceWorkingTimeRecordingViewModel>( _activityResourceWorkingTimes );
      // Registers the same backing instance that the wrapper, GetChildren and AddChild use with
      // the base class's child observation.
      this.ObserveChildren( _activityResourceWorkingTimes );
    }

    public EntityId ProjectUserId
    {
      get { return _projectUserId; }
      set
      {
        // Unlike the scalar setters, this one always stores the value and validates, even when the
        // id is unchanged. The ProjectUserId event fires only when the value goes from null to an
        // id, or when a non-null old id differs from the new one under EqualsIgnoreVersion, so
        // null to null and a version-only change are not announced. "Item[]" is raised on every
        // assignment.
        var oldValue = _projectUserId;
        _projectUserId = value;
        Validate();
        if( ( oldValue == null && _projectUserId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion( _projectUserId ) ) )
        {
          FirePropertyChanged( "ProjectUserId" );
        }
        FirePropertyChanged( "Item[]" );
      }
    }

    public ReadOnlyObservableCollection<ActivityResourceWorkingTimeRecordingViewModel> ActivityResourceWorkingTimes { get; private set; }

    /// <summary>
    /// With localInitialization true, the child is built here and InitNew receives this view
    /// model's EntityId and this as its parent; otherwise ViewModelService creates and initializes
    /// it. In both cases the item is already in ActivityResourceWorkingTimes, with this as owner,
    /// when it is returned.
    /// </summary>
    public ActivityResourceWorkingTimeRecordingViewModel CreateItemInActivityResourceWorkingTimes( bool localInitialization )
    {
      ActivityResourceWorkingTimeRecordingViewModel item;
      if( localInitialization )
      {
        item = new ActivityResourceWorkingTimeRecordingViewModel();
        item.InitNew( EntityId, this );
      }
      else
      {
        item = ViewModelService.InitViewModel<ActivityResourceWorkingTimeRecordingViewModel>( this );
      }
      _activityResourceWorkingTimes.Add( this, item );
      return item;
    }

    /// <summary>
    /// The private setter is reached only from CopyFromViewData. The != test compares references,
    /// so assigning the same dictionary instance again raises nothing, while a different dictionary
    /// with equal contents counts as a change.
    /// </summary>
    public Dictionary<string, Object> AdditionalValues
    {
      get { return _additionalValues; }
      private set
      {
        if( _additionalValues != value )
        {
          var oldValue = _additionalValues;
          _additionalValues = value;
          Validate();
          FirePropertyChanged( "AdditionalValues" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    /// <summary>
    /// Gives string-keyed access to the named properties plus any extra values for "Item[]" binding
    /// paths. A read checks AdditionalValues first, so an extra key that matches a property name
    /// shadows that property. Unknown names with no extra entry return null.
    /// </summary>
    public Object this[string index]
    {
      get
      {
        if( _additionalValues != null && _additionalValues.ContainsKey( index ) ) return _additionalValues[ index ];
        switch( index )
        {
          case "PlannedWorkingTimeUnit": return PlannedWorkingTimeUnit;
          case "PlannedWorkingTime": return PlannedWorkingTime;
          case "TotalPlannedWorkingTime": return TotalPlannedWorkingTime;
          case "RemainingWorkingTimeUnit": return RemainingWorkingTimeUnit;
          case "RemainingWorkingTime": return RemainingWorkingTime;
          case "PlannedWorkingTimeOnFirstDay": return PlannedWorkingTimeOnFirstDay;
          case "PlannedWorkingTimeOnLastDay": return PlannedWorkingTimeOnLastDay;
          case "UserId": return UserId;
          case "ProjectUserIsActive": return ProjectUserIsActive;
          case "ProjectUserId": return ProjectUserId;
          default: return null;
        }
      }
      // Writes take the opposite precedence: a known property name always goes to the property
      // setter. The cast there needs the boxed value to be exactly that type, so a boxed Int32 for
      // PlannedWorkingTime fails the Int64 unbox. Example: if AdditionalValues holds
      // "RemainingWorkingTime", then this["RemainingWorkingTime"] = 5L updates the property, yet
      // reading it back still returns the dictionary entry.
      set
      {
        switch( index )
        {
          case "PlannedWorkingTimeUnit": PlannedWorkingTimeUnit = (TimeUnit)value; break;
          case "PlannedWorkingTime": PlannedWorkingTime = (Int64)value; break;
          case "TotalPlannedWorkingTime": TotalPlannedWorkingTime = (Int64)value; break;
          case "RemainingWorkingTimeUnit": RemainingWorkingTimeUnit = (TimeUnit)value; break;
          case "RemainingWorkingTime": RemainingWorkingTime = (Int64)value; break;
          case "PlannedWorkingTimeOnFirstDay": PlannedWorkingTimeOnFirstDay = (Int64)value; break;
          case "PlannedWorkingTimeOnLastDay": PlannedWorkingTimeOnLastDay = (Int64)value; break;
          case "UserId": UserId = (EntityId)value; break;
          case "ProjectUserIsActive": ProjectUserIsActive = (Boolean)value; break;
          case "ProjectUserId": ProjectUserId = (EntityId)value; break;
          // Any other name is stored in AdditionalValues without validation, and only "Item[]" is
          // raised because no named property exists to announce.
          default:
            _additionalValues[ index ] = value;
            FirePropertyChanged( "Item[]" );
            break;
        }
      }
    }

    /// <summary>
    /// Runs every field validator after any single change, so all properties have their errors
    /// refreshed together, in the order listed here.
    /// </summary>
    protected override void Validate()
    {
      ValidateProjectUserId();
      ValidateActivityResourceWorkingTimes();
      ValidateAdditionalValues();
      ValidatePlannedWorkingTimeUnit();
      ValidatePlannedWorkingTime();
      ValidateTotalPlannedWorkingTime();
      ValidateRemainingWorkingTimeUnit();
      ValidateRemainingWorkingTime();
      ValidatePlannedWorkingTimeOnFirstDay();
      ValidatePlannedWorkingTimeOnLastDay();
      ValidateUserId();
      ValidateProjectUserIsActive();
    }

    /// <summary>
    /// Each Validate method in this class follows this pattern: it passes a null message to
    /// SetValidationError under its property's name.
    /// </summary>
    private void ValidateProjectUserId()
    {
      string message = null;
      SetValidationError( "ProjectUserId", message );
    }

    private void ValidateAdditionalValues()
    {
      string message = null;
      SetValidationError( "AdditionalValues", message );
    }

    /// <summary>
    /// Callers of GetChildren get the base list first, followed by the working-time items.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.AddRange( _activityResourceWorkingTimes.Cast<ViewModel>() );
      return children;
    }

    /// <summary>
    /// The property name says which collection a child belongs to. "ActivityResourceWorkingTimes"
    /// puts the child into the local collection, and the cast throws InvalidCastException for any
    /// other view model type. Other names go to the base class. Both branches then set this as the
    /// child's parent.
    /// </summary>
    protected override void AddChild( ViewModel childViewModel, string propertyName )
    {
      if( propertyName == "ActivityResourceWorkingTimes" )
      {
        _activityResourceWorkingTimes.Add( (ActivityResourceWorkingTimeRecordingViewModel)childViewModel );
      }
      else
      {
        base.AddChild( childViewModel, propertyName );
      }
      childViewModel.SetParentViewModel( this );
    }

    private void ValidatePlannedWorkingTimeUnit()
    {
      string message = null;
      SetValidationError( "PlannedWorkingTimeUnit", message );
    }

    /// <summary>
    /// Loads state through the property setters, so each assignment validates and raises
    /// notifications when the value changes. The child collection is filled from the view data's
    /// items, and AdditionalValues is replaced last; until then the indexer still reads from the
    /// previous dictionary.
    /// </summary>
    protected override void CopyFromViewData( ViewData viewData )
    {
      // Any ViewData that is not an ActivityResourceTimeRecordingViewData throws
      // InvalidCastException here.
      var myViewData = (ActivityResourceTimeRecordingViewData)viewData;
      PlannedWorkingTimeUnit = myViewData.PlannedWorkingTimeUnit;
      PlannedWorkingTime = myViewData.PlannedWorkingTime;
      TotalPlannedWorkingTime = myViewData.TotalPlannedWorkingTime;
      RemainingWorkingTimeUnit = myViewData.RemainingWorkingTimeUnit;
      RemainingWorkingTime = myViewData.RemainingWorkingTime;
      PlannedWorkingTimeOnFirstDay = myViewData.PlannedWorkingTimeOnFirstDay;
      PlannedWorkingTimeOnLastDay = myViewData.PlannedWorkingTimeOnLastDay;
      UserId = myViewData.UserId;
      ProjectUserIsActive = myViewData.ProjectUserIsActive;
      ProjectUserId = myViewData.ProjectUserId;
      _activityResourceWorkingTimes.CopyFromViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>( this, myViewData.ActivityResourceWorkingTimes );
      AdditionalValues = myViewData.AdditionalValues;
    }

    private void ValidatePlannedWorkingTime()
    {
      string message = null;
      SetValidationError( "PlannedWorkingTime", message );
    }

    /// <summary>
    /// Writes the current values back. AdditionalValues is assigned by reference, so the view data
    /// and this view model share one dictionary afterwards, and later indexer writes to extra keys
    /// are visible in both.
    /// </summary>
    protected override void CopyToViewData( ViewData viewData )
    {
      var myViewData = (ActivityResourceTimeRecordingViewData)viewData;
      myViewData.PlannedWorkingTimeUnit = PlannedWorkingTimeUnit;
      myViewData.PlannedWorkingTime = PlannedWorkingTime;
      myViewData.TotalPlannedWorkingTime = TotalPlannedWorkingTime;
      myViewData.RemainingWorkingTimeUnit = RemainingWorkingTimeUnit;
      myViewData.RemainingWorkingTime = RemainingWorkingTime;
      myViewData.PlannedWorkingTimeOnFirstDay = PlannedWorkingTimeOnFirstDay;
      myViewData.PlannedWorkingTimeOnLastDay = PlannedWorkingTimeOnLastDay;
      myViewData.UserId = UserId;
      myViewData.ProjectUserIsActive = ProjectUserIsActive;
      myViewData.ProjectUserId = ProjectUserId;
      myViewData.ActivityResourceWorkingTimes = _activityResourceWorkingTimes.GetViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>();
      myViewData.AdditionalValues = AdditionalValues;
    }

    private void ValidateTotalPlannedWorkingTime()
    {
      string message = null;
      SetValidationError( "TotalPlannedWorkingTime", message );
    }

    /// <summary>
    /// Yields the non-null ids among EntityId, ProjectUserId and UserId, in that order: at most
    /// three, and none while all are null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if( EntityId != null ) yield return EntityId;
      if( ProjectUserId != null ) yield return ProjectUserId;
      if( UserId != null ) yield return UserId;
    }

    private void ValidateRemainingWorkingTimeUnit()
    {
      string message = null;
      SetValidationError( "RemainingWorkingTimeUnit", message );
    }

    private void ValidateRemainingWorkingTime()
    {
      string message = null;
      SetValidationError( "RemainingWorkingTime", message );
    }

    /// <summary>
    /// The readonly backing store for the children, shared by the read-only wrapper, child
    /// observation, GetChildren, AddChild and the create and remove methods.
    /// </summary>
    private readonly ViewModelCollection<ActivityResourceWorkingTimeRecordingViewModel> _activityResourceWorkingTimes = new ViewModelCollection<ActivityResourceWorkingTimeRecordingViewModel>();

    /// <summary>
    /// The scalar setters use a plain != test and do nothing when the value is unchanged: no
    /// validation and no events. When the value changes, Validate runs before the notifications are
    /// raised.
    /// </summary>
    public TimeUnit PlannedWorkingTimeUnit
    {
      get { return _plannedWorkingTimeUnit; }
      set
      {
        if( _plannedWorkingTimeUnit != value )
        {
          var oldValue = _plannedWorkingTimeUnit;
          _plannedWorkingTimeUnit = value;
          Validate();
          FirePropertyChanged( "PlannedWorkingTimeUnit" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    public Int64 PlannedWorkingTime
    {
      get { return _plannedWorkingTime; }
      set
      {
        if( _plannedWorkingTime != value )
        {
          var oldValue = _plannedWorkingTime;
          _plannedWorkingTime = value;
          Validate();
          FirePropertyChanged( "PlannedWorkingTime" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    private void ValidatePlannedWorkingTimeOnFirstDay()
    {
      string message = null;
      SetValidationError( "PlannedWorkingTimeOnFirstDay", message );
    }

    private void ValidatePlannedWorkingTimeOnLastDay()
    {
      string message = null;
      SetValidationError( "PlannedWorkingTimeOnLastDay", message );
    }

    public Int64 TotalPlannedWorkingTime
    {
      get { return _totalPlannedWorkingTime; }
      set
      {
        if( _totalPlannedWorkingTime != value )
        {
          var oldValue = _totalPlannedWorkingTime;
          _totalPlannedWorkingTime = value;
          Validate();
          FirePropertyChanged( "TotalPlannedWorkingTime" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    public TimeUnit RemainingWorkingTimeUnit
    {
      get { return _remainingWorkingTimeUnit; }
      set
      {
        if( _remainingWorkingTimeUnit != value )
        {
          var oldValue = _remainingWorkingTimeUnit;
          _remainingWorkingTimeUnit = value;
          Validate();
          FirePropertyChanged( "RemainingWorkingTimeUnit" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    public Int64 RemainingWorkingTime
    {
      get { return _remainingWorkingTime; }
      set
      {
        if( _remainingWorkingTime != value )
        {
          var oldValue = _remainingWorkingTime;
          _remainingWorkingTime = value;
          Validate();
          FirePropertyChanged( "RemainingWorkingTime" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    public Int64 PlannedWorkingTimeOnFirstDay
    {
      get { return _plannedWorkingTimeOnFirstDay; }
      set
      {
        if( _plannedWorkingTimeOnFirstDay != value )
        {
          var oldValue = _plannedWorkingTimeOnFirstDay;
          _plannedWorkingTimeOnFirstDay = value;
          Validate();
          FirePropertyChanged( "PlannedWorkingTimeOnFirstDay" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    public Int64 PlannedWorkingTimeOnLastDay
    {
      get { return _plannedWorkingTimeOnLastDay; }
      set
      {
        if( _plannedWorkingTimeOnLastDay != value )
        {
          var oldValue = _plannedWorkingTimeOnLastDay;
          _plannedWorkingTimeOnLastDay = value;
          Validate();
          FirePropertyChanged( "PlannedWorkingTimeOnLastDay" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    /// <summary>
    /// Removes the item from the backing collection; the read-only wrapper reflects the removal.
    /// </summary>
    public void RemoveItemFromActivityResourceWorkingTimes( ActivityResourceWorkingTimeRecordingViewModel item )
    {
      _activityResourceWorkingTimes.Remove( item );
    }

    /// <summary>
    /// Follows the same pattern as ProjectUserId. It always stores the value and validates,
    /// announces UserId only on a change that ignores version, and raises "Item[]" every time.
    /// </summary>
    public EntityId UserId
    {
      get { return _userId; }
      set
      {
        var oldValue = _userId;
        _userId = value;
        Validate();
        if( ( oldValue == null && _userId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion( _userId ) ) )
        {
          FirePropertyChanged( "UserId" );
        }
        FirePropertyChanged( "Item[]" );
      }
    }

    private void ValidateUserId()
    {
      string message = null;
      SetValidationError( "UserId", message );
    }

    private void ValidateActivityResourceWorkingTimes()
    {
      string message = null;
      SetValidationError( "ActivityResourceWorkingTimes", message );
    }

    public Boolean ProjectUserIsActive
    {
      get { return _projectUserIsActive; }
      set
      {
        if( _projectUserIsActive != value )
        {
          var oldValue = _projectUserIsActive;
          _projectUserIsActive = value;
          Validate();
          FirePropertyChanged( "ProjectUserIsActive" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    private void ValidateProjectUserIsActive()
    {
      string message = null;
      SetValidationError( "ProjectUserIsActive", message );
    }

    #region fields

    /// <summary>
    /// Each field is assigned only in its property setter, so validation and notifications
    /// accompany every change.
    /// </summary>
    private EntityId _projectUserId;
    /// <summary>
    /// Null until CopyFromViewData supplies a dictionary; the indexer getter checks for null before
    /// reading it.
    /// </summary>
    private Dictionary<string, Object> _additionalValues;
    private TimeUnit _plannedWorkingTimeUnit;
    private Int64 _plannedWorkingTime;
    private Int64 _totalPlannedWorkingTime;
    private TimeUnit _remainingWorkingTimeUnit;
    private Int64 _remainingWorkingTime;
    private Int64 _plannedWorkingTimeOnFirstDay;
    private Int64 _plannedWorkingTimeOnLastDay;
    private EntityId _userId;
    private Boolean _projectUserIsActive;

    #endregion fields
  }
}
