/*
 * Models one activity for earned-value figures as a bindable view model. It holds progress flags
 * and a percentage, planned and actual personal costs, start and end dates, three nullable
 * calculated values, and three child collections of sub-activities, cost entries and working-time
 * entries. The scalar setters work like those of the cost and working-time view models: they act
 * only on a real change, rerun Validate, and notify for the property and for "Item[]". The child
 * lists are private and exposed through read-only wrappers, so outside code changes them through
 * the create, remove, AddChild and copy methods. CopyFromViewData sets the scalars first, then
 * synchronizes the child lists, then sets the dynamic dictionary.
 */
#pragma warning disable 436

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  #region EarnedValueActivityDataViewModel
  /// <summary>
  /// The ViewModel attribute pairs this class with EarnedValueActivityDataViewData, the type that
  /// both copy methods cast to.
  /// </summary>
  [ViewModel(typeof(EarnedValueActivityDataViewData))]
  public class EarnedValueActivityDataViewModel : ValidatingViewModel
  {
    /// <summary>
    /// The backing fields are written only inside their property setters, so validation and
    /// notifications are not bypassed by the indexer or by the copy methods.
    /// </summary>
    private long _percentageDone;
    private bool _isStarted;
    private bool _isFinished;
    private double _personalCostsPlanned;
    private bool _ignoreChildren;
    private double _personalCostsActual;
    private DateTime _startDate;
    private DateTime _endDate;
    /// <summary>
    /// The three calculated values are nullable. Null is a separate state that the setter checks
    /// treat as equal only to another null.
    /// </summary>
    private double? _calculatedEarnedValue;
    private double? _calculatedPlannedValue;
    private double? _calculatedActualCost;

    // Childobjects
    private readonly ViewModelCollection<EarnedValueActivityDataViewModel> _childActivities = new ViewModelCollection<EarnedValueActivityDataViewModel>();
    /// <summary>
    /// The private lists hold the children. The public read-only wrappers built in the constructor
    /// show the same items and forward their change events.
    /// </summary>
    private readonly ViewModelCollection<EarnedValueActivityCostDataViewModel> _activityCosts = new ViewModelCollection<EarnedValueActivityCostDataViewModel>();
    private readonly ViewModelCollection<EarnedValueActivityWorkingTimeDataViewModel> _activityWorkingTimes = new ViewModelCollection<EarnedValueActivityWorkingTimeDataViewModel>();

    // Additional properties
    private Dictionary<string, object> _additionalValues;

    /// <summary>
    /// Builds the wrappers once. Their properties have private setters and are not reassigned
    /// elsewhere, so bindings to them stay valid for the object's life.
    /// </summary>
    public EarnedValueActivityDataViewModel()
    {
      // Initializing child Collection properties
      ChildActivities = new ReadOnlyObservableCollection<EarnedValueActivityDataViewModel>(_childActivities);
      ActivityCosts = new ReadOnlyObservableCollection<EarnedValueActivityCostDataViewModel>(_activityCosts);
      ActivityWorkingTimes = new ReadOnlyObservableCollection<EarnedValueActivityWorkingTimeDataViewModel>(_activityWorkingTimes);

      // Only the cost and working-time lists are handed to the base class's ObserveChildren.
      ObserveChildren(_activityCosts);
      ObserveChildren(_activityWorkingTimes);
    }

    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
    public long PercentageDone
    {
      get { return _percentageDone; }
      set
      {
        // An equal assignment is ignored. On a change, Validate runs before the notifications, so
        // validation state is already updated when listeners react.
        if (_percentageDone != value)
        {
          var oldValue = _percentageDone;
          _percentageDone = value;
          Validate();
          FirePropertyChanged("PercentageDone");
          FirePropertyChanged("Item[]");
        }
      }
    }

    public bool IsStarted
    {
      get { return _isStarted; }
      set
      {
        if (_isStarted != value)
        {
          var oldValue = _isStarted;
          _isStarted = value;
          Validate();
          FirePropertyChanged("IsStarted");
          FirePropertyChanged("Item[]");
        }
      }
    }

    public bool IsFinished
    {
      get { return _isFinished; }
      set
      {
        if (_isFinished != value)
        {
          var oldValue = _isFinished;
          _isFinished = value;
          Validate();
          FirePropertyChanged("IsFinished");
          FirePropertyChanged("Item[]");
        }
      }
    }

    /// <summary>
    /// Doubles compare exactly. For example, 0.1 + 0.2 differs from 0.3 and still counts as a
    /// change.
    /// </summary>
    public double PersonalCostsPlanned
    {
      get { return _personalCostsPlanned; }
      set
      {
        if (_personalCostsPlanned != value)
        {
          var oldValue = _personalCostsPlanned;
          _personalCostsPlanned = value;
          Validate();
          FirePropertyChanged("PersonalCostsPlanned");
          FirePropertyChanged("Item[]");
        }
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
    public bool IgnoreChildren
    {
      get { return _ignoreChildren; }
      set
      {
        if (_ignoreChildren != value)
        {
          var oldValue = _ignoreChildren;
          _ignoreChildren = value;
          Validate();
          FirePropertyChanged("IgnoreChildren");
          FirePropertyChanged("Item[]");
        }
      }
    }

    public double PersonalCostsActual
    {
      get { return _personalCostsActual; }
      set
      {
        if (_personalCostsActual != value)
        {
          var oldValue = _personalCostsActual;
          _personalCostsActual = value;
          Validate();
          FirePropertyChanged("PersonalCostsActual");
          FirePropertyChanged("Item[]");
        }
      }
    }

    /// <summary>
    /// StartDate and EndDate are not nullable, so before any value is set both hold
    /// DateTime.MinValue.
    /// </summary>
    public DateTime StartDate
    {
      get { return _startDate; }
      set
      {
        if (_startDate != value)
        {
          var oldValue = _startDate;
          _startDate = value;
          Validate();
          FirePropertyChanged("StartDate");
          FirePropertyChanged("Item[]");
        }
      }
    }

    public DateTime EndDate
    {
      get { return _endDate; }
      set
      {
        if (_endDate != value)
        {
          var oldValue = _endDate;
          _endDate = value;
          Validate();
          FirePropertyChanged("EndDate");
          FirePropertyChanged("Item[]");
        }
      }
    }

    public double? CalculatedEarnedValue
    {
      get { return _calculatedEarnedValue; }
      set
      {
        if (_calculatedEarnedValue != value)
        {
          var oldValue = _calculatedEarnedValue;
          _calculatedEarnedValue = value;
          Validate();
          FirePropertyChanged("CalculatedEarnedValue");
          FirePropertyChanged("Item[]");
        }
      }
    }

    public double? CalculatedPlannedValue
    {
      get { return _calculatedPlannedValue; }
      set
      {
        if (_calculatedPlannedValue != value)
        {
          var oldValue = _calculatedPlannedValue;
          _calculatedPlannedValue = value;
          Validate();
          FirePropertyChanged("CalculatedPlannedValue");
          FirePropertyChanged("Item[]");
        }
      }
    }

    public double? CalculatedActualCost
    {
      get { return _calculatedActualCost; }
      set
      {
        if (_calculatedActualCost != value)
        {
          var oldValue = _calculatedActualCost;
          _calculatedActualCost = value;
          Validate();
          FirePropertyChanged("CalculatedActualCost");
          FirePropertyChanged("Item[]");
        }
      }
    }

    #region Child Properties

    /// <summary>
    /// ChildActivities has no create or remove method here. Its items arrive through AddChild or
    /// CopyFromViewData.
    /// </summary>
    public ReadOnlyObservableCollection<EarnedValueActivityDataViewModel> ChildActivities { get; private set; }

    public ReadOnlyObservableCollection<EarnedValueActivityCostDataViewModel> ActivityCosts { get; private set; }

    /// <exception cref="InvalidOperationException">Thrown if the collection values are not valid.</exception>
    /// <exception cref="RiaConversationException">Thrown if the collection values are not valid.</exception>        
    /// <param name="localInitialization">If true, the view model will be initialized with local database calls.</param>
    public EarnedValueActivityCostDataViewModel CreateItemInActivityCosts(bool localInitialization)
    {
      // Create and add child, set everything with respect to the context:  
      EarnedValueActivityCostDataViewModel childItem;
      // The local path builds the child here and initializes it with this activity's EntityId and
      // this view model. Otherwise ViewModelService creates and initializes it, with this view
      // model as its first argument.
      if (localInitialization)
      {
        // For local initialization:
        childItem = new EarnedValueActivityCostDataViewModel();
        childItem.InitNew(EntityId, this);
      }
      else
      {
        // For remote initialization:
        childItem = ViewModelService.InitViewModel<EarnedValueActivityCostDataViewModel>(this, 0, null);
      }
      // Add new item now
      _activityCosts.Add(this, childItem);
      // The child is added before it is returned, so the caller gets an item that is already in
      // ActivityCosts and visible through the wrapper.
      return childItem;
    }

    /// <summary>
    /// Removes the item from the AcitivityCosts collection. 
    /// </summary>
    /// <param name="item">The item to remove.</param>
    public void RemoveItemFromActivityCosts(EarnedValueActivityCostDataViewModel item)
    {
      // Removing from the private list also updates the read-only ActivityCosts wrapper that
      // bindings observe.
      _activityCosts.Remove(item);
    }

    /// <summary>
    /// A read-only view of the working-time entries that stays in step with the private list.
    /// </summary>
    public ReadOnlyObservableCollection<EarnedValueActivityWorkingTimeDataViewModel> ActivityWorkingTimes { get; private set; }

    /// <exception cref="InvalidOperationException">Thrown if the collection values are not valid.</exception>
    /// <exception cref="RiaConversationException">Thrown if the collection values are not valid.</exception>        
    /// <param name="localInitialization">If true, the view model will be initialized with local database calls.</param>
    public EarnedValueActivityWorkingTimeDataViewModel CreateItemInActivityWorkingTimes(bool localInitialization)
    {
      // Create and add child, set everything with respect to the context:  
      EarnedValueActivityWorkingTimeDataViewModel childItem;
      // Uses the same two initialization paths as CreateItemInActivityCosts, here for working-time
      // entries.
      if (localInitialization)
      {
        // For local initialization:
        childItem = new EarnedValueActivityWorkingTimeDataViewModel();
        childItem.InitNew(EntityId, this);
      }
      else
      {
        // For remote initialization:
        childItem = ViewModelService.InitViewModel<EarnedValueActivityWorkingTimeDataViewModel>(this, 0, null);
      }
      // Add new item now
      _activityWorkingTimes.Add(this, childItem);
      return childItem;
    }

    /// <summary>
    /// Removes the item from the AcitivityWorkingTimes collection. 
    /// </summary>
    /// <param name="item">The item to remove.</param>
    public void RemoveItemFromActivityWorkingTimes(EarnedValueActivityWorkingTimeDataViewModel item)
    {
      _activityWorkingTimes.Remove(item);
    }
    #endregion

    #region Additional properties
    /// <summary>
    /// Dictionary for additional (dynamic) values. This member is meant to be accessed from JavaScript.
    /// </summary>
    public Dictionary<string, object> AdditionalValues
    {
      get { return _additionalValues; }
      private set
      {
        // The comparison is by reference. Another dictionary instance counts as a change even when
        // its contents are equal.
        if (!ReferenceEquals(_additionalValues, value))
        {
          var oldValue = _additionalValues;
          _additionalValues = value;
          Validate();
          FirePropertyChanged("AdditionalValues");
          FirePropertyChanged("Item[]");
        }
      }
    }

    /// <summary>
    /// Returns a property value based on the property name. This member is meant to be accessed from JavaScript.
    /// </summary>
    /// <param name="index">Name of the property to access.</param>
    public object this[string index]
    {
      get
      {
        // Dictionary entries are checked before typed names. A key such as "EndDate" in
        // AdditionalValues hides the typed value on read.
        if (_additionalValues != null && _additionalValues.ContainsKey(index))
          return _additionalValues[index];
        if (index == "PercentageDone") { return PercentageDone; }
        else
        if (index == "IsStarted") { return IsStarted; }
        else
        if (index == "IsFinished") { return IsFinished; }
        else
        if (index == "PersonalCostsPlanned") { return PersonalCostsPlanned; }
        else
        if (index == "IgnoreChildren") { return IgnoreChildren; }
        else
        if (index == "PersonalCostsActual") { return PersonalCostsActual; }
        else
        if (index == "StartDate") { return StartDate; }
        else
        if (index == "EndDate") { return EndDate; }
        else
        if (index == "CalculatedEarnedValue") { return CalculatedEarnedValue; }
        else
        if (index == "CalculatedPlannedValue") { return CalculatedPlannedValue; }
        else
        if (index == "CalculatedActualCost") { return CalculatedActualCost; }

        // A name found neither in the dictionary nor among the typed properties gives null.
        return null;
      }
      set
      {
        // Each cast unboxes to the exact property type. PercentageDone needs a boxed long, so a
        // boxed int 50 throws InvalidCastException. StartDate and EndDate throw on null, while the
        // three calculated values accept it.
        if (index == "PercentageDone") { PercentageDone = (long)value; }
        else
        if (index == "IsStarted") { IsStarted = (bool)value; }
        else
        if (index == "IsFinished") { IsFinished = (bool)value; }
        else
        if (index == "PersonalCostsPlanned") { PersonalCostsPlanned = (double)value; }
        else
        if (index == "IgnoreChildren") { IgnoreChildren = (bool)value; }
        else
        if (index == "PersonalCostsActual") { PersonalCostsActual = (double)value; }
        else
        if (index == "StartDate") { StartDate = (DateTime)value; }
        else
        if (index == "EndDate") { EndDate = (DateTime)value; }
        else
        if (index == "CalculatedEarnedValue") { CalculatedEarnedValue = (double?)value; }
        else
        if (index == "CalculatedPlannedValue") { CalculatedPlannedValue = (double?)value; }
        else
        if (index == "CalculatedActualCost") { CalculatedActualCost = (double?)value; }
        else
        {
          // Any other name is stored in the dictionary. This raises only "Item[]" and does not run
          // Validate.
          _additionalValues[index] = value;
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region Validation
    /// <summary>
    /// Runs every per-property check, including the three collections and the dictionary. Because
    /// every setter calls it, one change repeats all fifteen checks.
    /// </summary>
    protected override void Validate()
    {
      ValidatePercentageDone();
      ValidateIsStarted();
      ValidateIsFinished();
      ValidatePersonalCostsPlanned();
      ValidateIgnoreChildren();
      ValidatePersonalCostsActual();
      ValidateStartDate();
      ValidateEndDate();
      ValidateCalculatedEarnedValue();
      ValidateCalculatedPlannedValue();
      ValidateCalculatedActualCost();
      ValidateChildActivities();
      ValidateActivityCosts();
      ValidateActivityWorkingTimes();
      ValidateAdditionalValues();
    }

    /// <summary>
    /// Each check passes a null message for its property name to SetValidationError.
    /// </summary>
    private void ValidatePercentageDone()
    {
      string message = null;
      SetValidationError("PercentageDone", message);
    }

    private void ValidateIsStarted()
    {
      string message = null;
      SetValidationError("IsStarted", message);
    }

    private void ValidateIsFinished()
    {
      string message = null;
      SetValidationError("IsFinished", message);
    }

    private void ValidatePersonalCostsPlanned()
    {
      string message = null;
      SetValidationError("PersonalCostsPlanned", message);
    }

    private void ValidateIgnoreChildren()
    {
      string message = null;
      SetValidationError("IgnoreChildren", message);
    }

    private void ValidatePersonalCostsActual()
    {
      string message = null;
      SetValidationError("PersonalCostsActual", message);
    }

    private void ValidateStartDate()
    {
      string message = null;
      SetValidationError("StartDate", message);
    }

    private void ValidateEndDate()
    {
      string message = null;
      SetValidationError("EndDate", message);
    }

    private void ValidateChildActivities()
    {
      string message = null;
      SetValidationError("ChildActivities", message);
    }

    private void ValidateCalculatedEarnedValue()
    {
      string message = null;
      SetValidationError("CalculatedEarnedValue", message);
    }

    private void ValidateActivityCosts()
    {
      string message = null;
      SetValidationError("ActivityCosts", message);
    }

    private void ValidateCalculatedPlannedValue()
    {
      string message = null;
      SetValidationError("CalculatedPlannedValue", message);
    }

    private void ValidateActivityWorkingTimes()
    {
      string message = null;
      SetValidationError("ActivityWorkingTimes", message);
    }

    private void ValidateCalculatedActualCost()
    {
      string message = null;
      SetValidationError("CalculatedActualCost", message);
    }

    private void ValidateAdditionalValues()
    {
      string message = null;
      SetValidationError("AdditionalValues", message);
    }
    #endregion

    protected override List<ViewModel> GetChildren()
    {
      // Starts from the children the base class reports, then appends sub-activities, cost entries
      // and working-time entries, in that order.
      List<ViewModel> children = base.GetChildren();
      children.AddRange(_childActivities.Cast<ViewModel>());
      children.AddRange(_activityCosts.Cast<ViewModel>());
      children.AddRange(_activityWorkingTimes.Cast<ViewModel>());
      return children;
    }

    /// <exception cref="RiaConversationException">Thrown if the value cannot be accepted, e.g. because of an invalid property name.</exception>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // The property name picks the target list, and the cast must match that list's element type.
      // A mismatch throws InvalidCastException before anything is added.
      if (propertyName == "ChildActivities")
      {
        _childActivities.Add((EarnedValueActivityDataViewModel)childViewModel);
      }
      else
      if (propertyName == "ActivityCosts")
      {
        _activityCosts.Add((EarnedValueActivityCostDataViewModel)childViewModel);
      }
      else
      if (propertyName == "ActivityWorkingTimes")
      {
        _activityWorkingTimes.Add((EarnedValueActivityWorkingTimeDataViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      // The parent link is set after the add, whichever branch ran. If an add or the base call
      // throws, no parent is set.
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // The cast throws InvalidCastException for any other ViewData type. Scalars go through their
      // setters first, so each changed value validates and notifies. The child lists are
      // synchronized next, with this view model as the first argument.
      EarnedValueActivityDataViewData earnedValueActivityDataViewData = (EarnedValueActivityDataViewData)viewData;
      PercentageDone = earnedValueActivityDataViewData.PercentageDone;
      IsStarted = earnedValueActivityDataViewData.IsStarted;
      IsFinished = earnedValueActivityDataViewData.IsFinished;
      PersonalCostsPlanned = earnedValueActivityDataViewData.PersonalCostsPlanned;
      IgnoreChildren = earnedValueActivityDataViewData.IgnoreChildren;
      PersonalCostsActual = earnedValueActivityDataViewData.PersonalCostsActual;
      StartDate = earnedValueActivityDataViewData.StartDate;
      EndDate = earnedValueActivityDataViewData.EndDate;
      CalculatedEarnedValue = earnedValueActivityDataViewData.CalculatedEarnedValue;
      CalculatedPlannedValue = earnedValueActivityDataViewData.CalculatedPlannedValue;
      CalculatedActualCost = earnedValueActivityDataViewData.CalculatedActualCost;

      // synchronizing child view models with child view datas
      _childActivities.CopyFromViewDataCollection(this, earnedValueActivityDataViewData.ChildActivities);
      _activityCosts.CopyFromViewDataCollection(this, earnedValueActivityDataViewData.ActivityCosts);
      _activityWorkingTimes.CopyFromViewDataCollection(this, earnedValueActivityDataViewData.ActivityWorkingTimes);

      // AdditionalValues is set after the collections. Because its setter compares references,
      // passing back the same dictionary instance raises nothing.
      AdditionalValues = earnedValueActivityDataViewData.AdditionalValues;
    }

    /// <summary>
    /// Writes the scalar values back. It fills ActivityCosts and ActivityWorkingTimes from
    /// GetViewDataCollection on each private list, with the same cast rule as CopyFromViewData.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      EarnedValueActivityDataViewData earnedValueActivityDataViewData = (EarnedValueActivityDataViewData)viewData;
      earnedValueActivityDataViewData.PercentageDone = PercentageDone;
      earnedValueActivityDataViewData.IsStarted = IsStarted;
      earnedValueActivityDataViewData.IsFinished = IsFinished;
      earnedValueActivityDataViewData.PersonalCostsPlanned = PersonalCostsPlanned;
      earnedValueActivityDataViewData.IgnoreChildren = IgnoreChildren;
      earnedValueActivityDataViewData.PersonalCostsActual = PersonalCostsActual;
      earnedValueActivityDataViewData.StartDate = StartDate;
      earnedValueActivityDataViewData.EndDate = EndDate;
      earnedValueActivityDataViewData.ActivityCosts = _activityCosts.GetViewDataCollection<EarnedValueActivityCostDataViewData>();
      earnedValueActivityDataViewData.ActivityWorkingTimes = _activityWorkingTimes.GetViewDataCollection<EarnedValueActivityWorkingTimeDataViewData>();
      earnedValueActivityDataViewData.AdditionalValues = AdditionalValues;
    }

    /// <summary>
    /// Yields this view model's EntityId when it is set, and nothing otherwise.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
    }
  }
  #endregion EarnedValueActivityDataViewModel
}
