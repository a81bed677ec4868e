/*
 * Holds one activity-resource row of a resource assignment tree: values copied from
 * ResourceAssignmentActivityResourceTreeViewData, child collections of recorded and per-day
 * working times, an optional project user and extra child rows. CopyFromViewData fills everything
 * through the property setters, which raise a change for the property and for "Item[]" so that
 * grids bound through the string indexer refresh as well. It then rebuilds a day-offset map of
 * per-day working times over the displayed interval of the nearest suitable ancestor and asks a
 * tree-row parent to refresh its workloads. CopyToViewData sends back only the publicly writable
 * values, ResourceRequestId, the two working-time collections and the extra-values dictionary.
 * Names the indexer does not know are kept in that dictionary, and its entries take precedence
 * over properties on reads.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// The ViewModel attribute ties this class to ResourceAssignmentActivityResourceTreeViewData,
    /// which is the type CopyFromViewData and CopyToViewData cast their argument to; a view data
    /// object of any other type makes those casts throw InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ResourceAssignmentActivityResourceTreeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class ResourceAssignmentActivityResourceTreeViewModel	:	ValidatingViewModel
    {
    	/// <summary>
    	/// This and the backing fields below hold values copied in from view data. Most of them
    	/// change only through internal setters. Only the workload unit, workload, stereotype
    	/// hierarchy, project group project id and fixed planned workload have public setters, and
    	/// those five are the scalar values written back in CopyToViewData.
    	/// </summary>
    	private TimeUnit _plannedWorkingTimeUnit;

    	private long _plannedWorkingTime;

    	private long _totalPlannedWorkingTime;

    	private TimeUnit _remainingWorkingTimeUnit;

    	private long _remainingWorkingTime;

    	private long _plannedWorkingTimeOnFirstDay;

    	private long _plannedWorkingTimeOnLastDay;

    	private string _name;

    	private EntityId _activityId;

    	private DateTime _activityStartDate;

    	private DateTime _activityEndDate;

    	/// <summary>
    	/// Recorded working times of this row, exposed read-only through
    	/// ActivityResourceWorkingTimes; this is the only collection the constructor passes to
    	/// ObserveChildren.
    	/// </summary>
    	private readonly ViewModelCollection<ActivityResourceWorkingTimeRecordingViewModel> _activityResourceWorkingTimes = new ViewModelCollection<ActivityResourceWorkingTimeRecordingViewModel>();

    	/// <summary>
    	/// Per-day working times. After FillActivityWorkingTimesPerDayViewModels has run for an
    	/// interval, every day of that interval has an item here, including zero-time fillers for
    	/// days that had no data.
    	/// </summary>
    	private readonly ViewModelCollection<ActivityResourceWorkingTimePerDayViewModel> _activityResourceWorkingTimesPerDay = new ViewModelCollection<ActivityResourceWorkingTimePerDayViewModel>();

    	/// <summary>
    	/// Extra named values read and written through the indexer; it stays null until view data
    	/// supplies a dictionary or the indexer setter stores a name it does not handle directly.
    	/// </summary>
    	private Dictionary<string, object> _additionalValues;

    	/// <summary>
    	/// Only ever set to false in this class: cleared in CopyFromViewData and in
    	/// UpdateWorkingTimesPerDayFromExistingWorkingTimes once a tree-row parent is not
    	/// refreshing. While it is false and this row is refreshing, the update step asks such a
    	/// parent to refresh.
    	/// </summary>
    	private bool _parentUpdateSkipped;

    	/// <summary>
    	/// Extra child rows for tree grids; copied from view data and returned by GetChildren and
    	/// GetTreeGridChildRows, but not written back in CopyToViewData.
    	/// </summary>
    	private readonly ViewModelCollection<RiaFramework.RiaViewModel.ViewModel> _additionalChildRows = new ViewModelCollection<RiaFramework.RiaViewModel.ViewModel>();

    	private EntityId _resourceRequestProjectId;

    	private EntityId _projectProjectId;

    	private EntityId _resourceRequestId;

    	/// <summary>
    	/// Optional project user child, set either through the ProjectUser setter from view data or
    	/// directly by AddChild.
    	/// </summary>
    	private ResourceAssignemntProjectUserDetailViewModel _projectUser;

    	private WorkloadUnit _workloadUnit;

    	private long _workload;

    	private string _stereoTypeName;

    	private EntityId _stereoTypeId;

    	private string _stereoTypeHierarchy;

    	private EntityId _projectGroupProjectId;

    	private long _activityFixedPlannedWorkload;

    	private ActivitySchedulingKind _activitySchedulingKind;

    	private long _activityWorkloadFromRequirements;

    	private DateTime _timeStamp;

    	/// <summary>
    	/// Deviation commands get the activity as their context entity; the list holds ActivityId
    	/// as it is, so it contains a null entry while ActivityId is unset.
    	/// </summary>
    	protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    	{
    	    return new List<EntityId>
    		{
                ActivityId
            };
        }

		public ResourceAssignmentActivityResourceTreeViewModel()
		{
			// The public collections are read-only wrappers over the private ones, so outside code
			// sees every add and remove but has to use the CreateItem and RemoveItem methods to
			// change them.
			this.ActivityResourceWorkingTimes = new ReadOnlyObservableCollection<ActivityResourceWorkingTimeRecordingViewModel>(this._activityResourceWorkingTimes);
			this.ActivityResourceWorkingTimesPerDay = new ReadOnlyObservableCollection<ActivityResourceWorkingTimePerDayViewModel>(this._activityResourceWorkingTimesPerDay);
			// Only the recorded working times are observed; per-day items and additional rows are
			// not passed to ObserveChildren.
			base.ObserveChildren(this._activityResourceWorkingTimes);
		}

        /// <summary>
        /// PlannedWorkingTimeUnit	(<see cref="TimeUnit" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
		public TimeUnit PlannedWorkingTimeUnit 
		{ 
			get 
            { 
                return _plannedWorkingTimeUnit; 
            } 
            
            internal set 
            {
        		// The equality check keeps a repeated assignment of the same value from raising
        		// notifications, which matters because CopyFromViewData assigns every property on
        		// each copy.
        		if (_plannedWorkingTimeUnit != value)
        		{
        			_plannedWorkingTimeUnit = value;
        			FirePropertyChanged("PlannedWorkingTimeUnit");
					// Item[] is raised together with the named property, because the indexer can
					// return this value by name and bindings through it would otherwise show a
					// stale value.
					FirePropertyChanged("Item[]");
        		}
			}
		}
        /// <summary>
        /// PlannedWorkingTime	(<see cref="Long" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
		public long PlannedWorkingTime 
		{ 
			get 
            { 
                return _plannedWorkingTime; 
            } 
            
            internal set 
            {
        		// A long compares by value; for example assigning 480 when the field already holds
        		// 480 raises nothing, while 480 to 360 raises PlannedWorkingTime and Item[].
        		if (_plannedWorkingTime != value)
        		{
        			_plannedWorkingTime = value;
        			FirePropertyChanged("PlannedWorkingTime");
					FirePropertyChanged("Item[]");
        		}
			}
		}
        /// <summary>
        /// TotalPlannedWorkingTime	(<see cref="Long" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
		public long TotalPlannedWorkingTime 
		{ 
			get 
            { 
                return _totalPlannedWorkingTime; 
            } 
            
            internal set 
            {
        		if (_totalPlannedWorkingTime != value)
        		{
        			_totalPlannedWorkingTime = value;
        			FirePropertyChanged("TotalPlannedWorkingTime");
					FirePropertyChanged("Item[]");
        		}
			}
		}
        /// <summary>
        /// RemainingWorkingTimeUnit	(<see cref="TimeUnit" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
		public TimeUnit RemainingWorkingTimeUnit 
		{ 
			get 
            { 
                return _remainingWorkingTimeUnit; 
            } 
            
            internal set 
            {
        		if (_remainingWorkingTimeUnit != value)
        		{
        			_remainingWorkingTimeUnit = value;
        			FirePropertyChanged("RemainingWorkingTimeUnit");
					FirePropertyChanged("Item[]");
        		}
			}
		}
        /// <summary>
        /// RemainingWorkingTime	(<see cref="Long" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
		public long RemainingWorkingTime 
		{ 
			get 
            { 
                return _remainingWorkingTime; 
            } 
            
            internal set 
            {
        		if (_remainingWorkingTime != value)
        		{
        			_remainingWorkingTime = value;
        			FirePropertyChanged("RemainingWorkingTime");
					FirePropertyChanged("Item[]");
        		}
			}
		}
        /// <summary>
        /// PlannedWorkingTimeOnFirstDay	(<see cref="Long" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
		public long PlannedWorkingTimeOnFirstDay 
		{ 
			get 
            { 
                return _plannedWorkingTimeOnFirstDay; 
            } 
            
            internal set 
            {
        		if (_plannedWorkingTimeOnFirstDay != value)
        		{
        			_plannedWorkingTimeOnFirstDay = value;
        			FirePropertyChanged("PlannedWorkingTimeOnFirstDay");
					FirePropertyChanged("Item[]");
        		}
			}
		}
        /// <summary>
        /// PlannedWorkingTimeOnLastDay	(<see cref="Long" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
		public long PlannedWorkingTimeOnLastDay 
		{ 
			get 
            { 
                return _plannedWorkingTimeOnLastDay; 
            } 
            
            internal set 
            {
        		if (_plannedWorkingTimeOnLastDay != value)
        		{
        			_plannedWorkingTimeOnLastDay = value;
        			FirePropertyChanged("PlannedWorkingTimeOnLastDay");
					FirePropertyChanged("Item[]");
        		}
			}
		}
        /// <summary>
        /// Name	(<see cref="String" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
		public string Name 
		{ 
			get 
            { 
                return _name; 
            } 
            
            internal set 
            {
        		// Strings compare by content here, so an equal string from new view data raises
        		// nothing; going from null to any string, even an empty one, counts as a change.
        		if (_name != value)
        		{
        			_name = value;
        			FirePropertyChanged("Name");
					FirePropertyChanged("Item[]");
        		}
			}
		}
        /// <summary>
        /// ActivityId	(<see cref="EntityId" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
		public EntityId ActivityId 
		{ 
			get 
            { 
                return _activityId; 
            } 
            
            internal set 
            {
                // The name notification fires only on a real change as judged by
                // EqualsIgnoreVersion: null to non-null fires, null to null does not, and the same
                // entity carrying another version does not.
                var isFirePropertyChanged = _activityId == null && value != null || _activityId != null && !_activityId.EqualsIgnoreVersion(value);
				// The new value is stored on every assignment, so an id that differs only by
				// version still replaces the old one.
				_activityId = value;
				if (isFirePropertyChanged)
        		{
        			FirePropertyChanged("ActivityId");
        		}
				// Item[] is raised on every assignment, even an unchanged id, unlike the
				// value-type setters above.
				FirePropertyChanged("Item[]");
			}
		}
        /// <summary>
        /// ActivityStartDate	(<see cref="DateTime" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
		public DateTime ActivityStartDate 
		{ 
			get 
            { 
                return _activityStartDate; 
            } 
            
            internal set 
            {
        		// DateTime equality compares ticks only, so a value that differs only in its Kind
        		// counts as equal and raises nothing.
        		if (_activityStartDate != value)
        		{
        			_activityStartDate = value;
        			FirePropertyChanged("ActivityStartDate");
					FirePropertyChanged("Item[]");
        		}
			}
		}
        /// <summary>
        /// ActivityEndDate	(<see cref="DateTime" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
		public DateTime ActivityEndDate 
		{ 
			get 
            { 
                return _activityEndDate; 
            } 
            
            internal set 
            {
        		if (_activityEndDate != value)
        		{
        			_activityEndDate = value;
        			FirePropertyChanged("ActivityEndDate");
					FirePropertyChanged("Item[]");
        		}
			}
		}
        /// <summary>
        /// ActivityResourceWorkingTimes
        /// See <see cref="ReadOnlyObservableCollection{T}" /> of type <see cref="ActivityResourceWorkingTimeRecordingViewModel" />.
        /// 
        /// Changer: private (Not annotated as UtLowestLayerAccessor).
        /// 
        ///
        /// </summary>
        public ReadOnlyObservableCollection<ActivityResourceWorkingTimeRecordingViewModel> ActivityResourceWorkingTimes { get; private set; }

		/// <summary>
		/// Creates a new item of type <see cref="ActivityResourceWorkingTimeRecordingViewModel" />.
		/// </summary>
		/// <param name="localInitialization">Interprete the creation as local only or cause server notification.</param>
		/// <returns>The new <see cref="ActivityResourceWorkingTimeRecordingViewModel" />.</returns>
        public ActivityResourceWorkingTimeRecordingViewModel CreateItemInActivityResourceWorkingTimes(bool localInitialization)
        {
			ActivityResourceWorkingTimeRecordingViewModel newViewModel;
            // With localInitialization true the item is built here and initialized with this row's
            // EntityId and this row as owner; otherwise ViewModelService.InitViewModel creates it
            // with this row and 0 as arguments.
            if (localInitialization)
            {
				newViewModel = new ActivityResourceWorkingTimeRecordingViewModel();
				newViewModel.InitNew(this.EntityId, this);
			}
            else
            {
            	newViewModel = ViewModelService.InitViewModel<ActivityResourceWorkingTimeRecordingViewModel>(this, 0);
            }

        	// Either way the item is added with this row passed to the collection's Add, and the
        	// same instance is returned so the caller can fill it in.
        	this._activityResourceWorkingTimes.Add(this, newViewModel);

			return newViewModel;
        }

		/// <summary>
		/// Removes an item of type <see cref="ActivityResourceWorkingTimeRecordingViewModel" />.
		/// </summary>
		/// <param name="item">The <see cref="ActivityResourceWorkingTimeRecordingViewModel" /> to remove.</param>
		public void RemoveItemFromActivityResourceWorkingTimes(ActivityResourceWorkingTimeRecordingViewModel item)
		{
			// Removing from the private collection also removes the item from the read-only
			// ActivityResourceWorkingTimes view.
			this._activityResourceWorkingTimes.Remove(item);
		}
        /// <summary>
        /// ActivityResourceWorkingTimesPerDay
        /// See <see cref="ReadOnlyObservableCollection{T}" /> of type <see cref="ActivityResourceWorkingTimePerDayViewModel" />.
        /// 
        /// Changer: private (Not annotated as UtLowestLayerAccessor).
        /// 
        ///
        /// </summary>
        public ReadOnlyObservableCollection<ActivityResourceWorkingTimePerDayViewModel> ActivityResourceWorkingTimesPerDay { get; private set; }

		/// <summary>
		/// Creates a new item of type <see cref="ActivityResourceWorkingTimePerDayViewModel" />.
		/// </summary>
		/// <param name="localInitialization">Interprete the creation as local only or cause server notification.</param>
		/// <returns>The new <see cref="ActivityResourceWorkingTimePerDayViewModel" />.</returns>
        public ActivityResourceWorkingTimePerDayViewModel CreateItemInActivityResourceWorkingTimesPerDay(bool localInitialization)
        {
			ActivityResourceWorkingTimePerDayViewModel newViewModel;
            // Same two creation paths as for recorded working times, here for per-day items.
            if (localInitialization)
            {
				newViewModel = new ActivityResourceWorkingTimePerDayViewModel();
				newViewModel.InitNew(this.EntityId, this);
			}
            else
            {
            	newViewModel = ViewModelService.InitViewModel<ActivityResourceWorkingTimePerDayViewModel>(this, 0);
            }

        	// Items created here are not entered in ActivityWorkingTimePerDayByDate; the map picks
        	// them up on the next FillActivityWorkingTimesPerDayViewModels call, which rebuilds it
        	// from this collection.
        	this._activityResourceWorkingTimesPerDay.Add(this, newViewModel);

			return newViewModel;
        }

		/// <summary>
		/// Removes an item of type <see cref="ActivityResourceWorkingTimePerDayViewModel" />.
		/// </summary>
		/// <param name="item">The <see cref="ActivityResourceWorkingTimePerDayViewModel" /> to remove.</param>
		public void RemoveItemFromActivityResourceWorkingTimesPerDay(ActivityResourceWorkingTimePerDayViewModel item)
		{
			// The day map is not touched here; it is rebuilt from the collection on the next fill,
			// so until then it can still hold the removed item.
			this._activityResourceWorkingTimesPerDay.Remove(item);
		}
        /// <summary>
        /// AdditionalValues	(<see cref="Dictionary`2" />).
        /// 
        /// Changer: private (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
		public Dictionary<string, object> AdditionalValues
		{
			get 
            { 
                return _additionalValues; 
            } 
            
            private set 
            {
        		// Compared by reference, so a different dictionary with equal contents still
        		// counts as a change, while the same instance does not, even after its entries
        		// were edited.
        		if (! ReferenceEquals(_additionalValues, value))
        		{
        			_additionalValues = value;
					// Validate runs before the notifications, so listeners reacting to them
					// already see the validation state it set.
					Validate();
        			FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
        		}
			}
		}		
		
		/// <summary>
		/// Indexer to access view model property values by property designation.
		/// </summary>
		/// <param name="index">The property designation.</param>
		public object this[string index]
		{
			get
			{
				// Extra values are checked first, so an entry stored under a property's name hides
				// that property. Names that match nothing return null, and value-type properties
				// come back boxed as object.
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}
				if(index == "PlannedWorkingTimeUnit")
				{
					return PlannedWorkingTimeUnit;
				}
				if(index == "PlannedWorkingTime")
				{
					return PlannedWorkingTime;
				}
				if(index == "TotalPlannedWorkingTime")
				{
					return TotalPlannedWorkingTime;
				}
				if(index == "RemainingWorkingTimeUnit")
				{
					return RemainingWorkingTimeUnit;
				}
				if(index == "RemainingWorkingTime")
				{
					return RemainingWorkingTime;
				}
				if(index == "PlannedWorkingTimeOnFirstDay")
				{
					return PlannedWorkingTimeOnFirstDay;
				}
				if(index == "PlannedWorkingTimeOnLastDay")
				{
					return PlannedWorkingTimeOnLastDay;
				}
				if(index == "Name")
				{
					return Name;
				}
				if(index == "ActivityId")
				{
					return ActivityId;
				}
				if(index == "ActivityStartDate")
				{
					return ActivityStartDate;
				}
				if(index == "ActivityEndDate")
				{
					return ActivityEndDate;
				}
				// ResourceRequestId and ProjectUser have no branch in this chain, so reading them
				// by name gives null unless an extra value with that name exists.
				if(index == "ProjectProjectId")
				{
					return ProjectProjectId;
				}
				if(index == "ResourceRequestProjectId")
				{
					return ResourceRequestProjectId;
				}
				if(index == "WorkloadUnit")
				{
					return WorkloadUnit;
				}
				if(index == "Workload")
				{
					return Workload;
				}
				if(index == "StereoTypeName")
				{
					return StereoTypeName;
				}
				if(index == "StereoTypeId")
				{
					return StereoTypeId;
				}
				if(index == "StereoTypeHierarchy")
				{
					return StereoTypeHierarchy;
				}
				if(index == "ProjectGroupProjectId")
				{
					return ProjectGroupProjectId;
				}
				if(index == "ActivityFixedPlannedWorkload")
				{
					return ActivityFixedPlannedWorkload;
				}
				if(index == "ActivitySchedulingKind")
				{
					return ActivitySchedulingKind;
				}
				if(index == "ActivityWorkloadFromRequirements")
				{
					return ActivityWorkloadFromRequirements;
				}
				if(index == "TimeStamp")
				{
					return TimeStamp;
				}
				return null;
			}
			set
			{
				// Only the five properties with public setters are assigned directly. Each cast
				// throws InvalidCastException when value has another type, and a null value for
				// the WorkloadUnit, Workload or ActivityFixedPlannedWorkload casts throws
				// NullReferenceException while unboxing.
				if (index == "WorkloadUnit")
				{
					this.WorkloadUnit = (WorkloadUnit)value;
					return;
				}
				if (index == "Workload")
				{
					this.Workload = (long)value;
					return;
				}
				if (index == "StereoTypeHierarchy")
				{
					this.StereoTypeHierarchy = (string)value;
					return;
				}
				if (index == "ProjectGroupProjectId")
				{
					// Going through the property setter means Validate and the change
					// notifications run just as for a direct assignment.
					this.ProjectGroupProjectId = (EntityId)value;
					return;
				}
				if (index == "ActivityFixedPlannedWorkload")
				{
					this.ActivityFixedPlannedWorkload = (long)value;
					return;
				}
				// Any other name, including read-only property names, is stored in
				// AdditionalValues, which is created when it has not been set, and the stored
				// value then shadows the property on reads.
				_additionalValues ??= new Dictionary<string, object>();
				_additionalValues[index] = value;
				// For a stored extra value only Item[] is raised; no named property change and no
				// Validate call follow.
				FirePropertyChanged("Item[]");
			}
		}
		/// <summary>
        /// AdditionalChildRows
        /// See <see cref="ReadOnlyObservableCollection{T}" /> of type <see cref="ViewModel" />.
        /// 
        /// Changer: private (Not annotated as UtLowestLayerAccessor).
        /// 
        ///
        /// </summary>
		public ReadOnlyObservableCollection<RiaFramework.RiaViewModel.ViewModel> AdditionalChildRows
		{
			get 
            { 
                // Each read returns a new read-only wrapper over the same private collection, so
                // two reads give different objects that show the same items.
                return new ReadOnlyObservableCollection<RiaFramework.RiaViewModel.ViewModel>(this._additionalChildRows); 
            }
		}
	
		/// <summary>
		/// Gets all view models that are additional child rows.
		/// </summary>
		/// <returns>The list of view models.</returns>
		public List<RiaFramework.RiaViewModel.ViewModel> GetTreeGridChildRows()
		{
			// Returns a snapshot: rows added or removed later do not appear in the returned list,
			// and editing the list does not change this row.
			List<RiaFramework.RiaViewModel.ViewModel> result = new List<RiaFramework.RiaViewModel.ViewModel>();
			result.AddRange(this._additionalChildRows.Cast<RiaFramework.RiaViewModel.ViewModel>());
	
			return result;
		}
        
        protected override void Validate()
        {
			// Every validator below passes a null error, so this clears any stored error for each
			// listed name, in this order. It runs from every setter that calls Validate, including
			// AdditionalValues and ProjectUser.
			ValidatePlannedWorkingTimeUnit();
			ValidatePlannedWorkingTime();
			ValidateTotalPlannedWorkingTime();
			ValidateRemainingWorkingTimeUnit();
			ValidateRemainingWorkingTime();
			ValidatePlannedWorkingTimeOnFirstDay();
			ValidatePlannedWorkingTimeOnLastDay();
			ValidateName();
			ValidateActivityId();
			ValidateActivityStartDate();
			ValidateActivityEndDate();
			ValidateActivityResourceWorkingTimes();
			ValidateActivityResourceWorkingTimesPerDay();
			ValidateAdditionalValues();
			ValidateResourceRequestProjectId();
			ValidateProjectProjectId();
			ValidateResourceRequestId();
			ValidateProjectUser();
			ValidateWorkloadUnit();
			ValidateWorkload();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidateProjectGroupProjectId();
			ValidateActivityFixedPlannedWorkload();
			ValidateActivitySchedulingKind();
			ValidateActivityWorkloadFromRequirements();
			ValidateTimeStamp();
		}
	
		/// <summary>
		/// Passing null to SetValidationError records that PlannedWorkingTimeUnit has no error.
		/// </summary>
		private void ValidatePlannedWorkingTimeUnit()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("PlannedWorkingTimeUnit", validationError);
		}		
		
		private void ValidatePlannedWorkingTime()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("PlannedWorkingTime", validationError);
		}		
		
		private void ValidateTotalPlannedWorkingTime()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("TotalPlannedWorkingTime", validationError);
		}		
		
		private void ValidateRemainingWorkingTimeUnit()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("RemainingWorkingTimeUnit", validationError);
		}		
		
		private void ValidateRemainingWorkingTime()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("RemainingWorkingTime", validationError);
		}		
		
		private void ValidatePlannedWorkingTimeOnFirstDay()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("PlannedWorkingTimeOnFirstDay", validationError);
		}		
		
		private void ValidatePlannedWorkingTimeOnLastDay()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("PlannedWorkingTimeOnLastDay", validationError);
		}		
		
		/// <summary>
		/// Same pattern for ActivityId: the error slot is always cleared, whatever the id holds.
		/// </summary>
		private void ValidateActivityId()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("ActivityId", validationError);
		}		
		
		private void ValidateActivityStartDate()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("ActivityStartDate", validationError);
		}		
		
		private void ValidateActivityEndDate()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("ActivityEndDate", validationError);
		}
        /// <summary>
        /// The extra-values dictionary is not inspected; its error slot is only cleared.
        /// </summary>
        private void ValidateAdditionalValues()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("AdditionalValues", validationError);
		}
        #region GetChildren / AddChild

		protected override List<RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            // Starts from the base class children, then appends recordings, per-day items, the
            // project user and the extra rows, in that order.
            List<RiaFramework.RiaViewModel.ViewModel> children = base.GetChildren();
            children.AddRange(this._activityResourceWorkingTimes.Cast<RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(this._activityResourceWorkingTimesPerDay.Cast<RiaFramework.RiaViewModel.ViewModel>());
            // The project user is added even while it is null, so the list can hold a null entry.
            children.Add(this._projectUser);
            children.AddRange(this._additionalChildRows.Cast<RiaFramework.RiaViewModel.ViewModel>());
            return children;
        }

		protected override void AddChild(RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
        {
			// Routing is by the property name the caller gives; a childViewModel of the wrong type
			// for its name throws InvalidCastException from the cast.
			if (propertyName == "ActivityResourceWorkingTimes")
            {
                this._activityResourceWorkingTimes.Add((ActivityResourceWorkingTimeRecordingViewModel)childViewModel);
            }
			else if (propertyName == "ActivityResourceWorkingTimesPerDay")
            {
                this._activityResourceWorkingTimesPerDay.Add((ActivityResourceWorkingTimePerDayViewModel)childViewModel);
            }
			else if (propertyName == "ProjectUser")
            {
                // Assigning the field directly skips the ProjectUser setter, so no Validate call
                // and no ProjectUser notification happen here; the parent link is set below.
                this._projectUser = (ResourceAssignemntProjectUserDetailViewModel)childViewModel;
            }
			else if (propertyName == "AdditionalChildRows")
            {
                this._additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            
			// Runs after every branch, including names handed to the base class, so each added
			// child ends up with this row as its parent.
			childViewModel.SetParentViewModel(this);
        }

		#endregion

		protected override void CopyFromViewData(ViewData viewData)
        {
            ResourceAssignmentActivityResourceTreeViewData resourceAssignmentActivityResourceTreeViewData = (ResourceAssignmentActivityResourceTreeViewData)viewData;
			// Scalars go through their setters: each value that differs raises its own and Item[]
			// notifications, and the five publicly writable ones also run Validate.
			this.PlannedWorkingTimeUnit = resourceAssignmentActivityResourceTreeViewData.PlannedWorkingTimeUnit;
			this.PlannedWorkingTime = resourceAssignmentActivityResourceTreeViewData.PlannedWorkingTime;
			this.TotalPlannedWorkingTime = resourceAssignmentActivityResourceTreeViewData.TotalPlannedWorkingTime;
			this.RemainingWorkingTimeUnit = resourceAssignmentActivityResourceTreeViewData.RemainingWorkingTimeUnit;
			this.RemainingWorkingTime = resourceAssignmentActivityResourceTreeViewData.RemainingWorkingTime;
			this.PlannedWorkingTimeOnFirstDay = resourceAssignmentActivityResourceTreeViewData.PlannedWorkingTimeOnFirstDay;
			this.PlannedWorkingTimeOnLastDay = resourceAssignmentActivityResourceTreeViewData.PlannedWorkingTimeOnLastDay;
			this.Name = resourceAssignmentActivityResourceTreeViewData.Name;
			// ActivityId is assigned before the per-day fill below, because the gap fillers
			// created there copy this row's ActivityId.
			this.ActivityId = resourceAssignmentActivityResourceTreeViewData.ActivityId;
			this.ActivityStartDate = resourceAssignmentActivityResourceTreeViewData.ActivityStartDate;
			this.ActivityEndDate = resourceAssignmentActivityResourceTreeViewData.ActivityEndDate;
			this.ProjectProjectId = resourceAssignmentActivityResourceTreeViewData.ProjectProjectId;
			this.ResourceRequestProjectId = resourceAssignmentActivityResourceTreeViewData.ResourceRequestProjectId;
			this.WorkloadUnit = resourceAssignmentActivityResourceTreeViewData.WorkloadUnit;
			this.Workload = resourceAssignmentActivityResourceTreeViewData.Workload;
			this.StereoTypeName = resourceAssignmentActivityResourceTreeViewData.StereoTypeName;
			this.StereoTypeId = resourceAssignmentActivityResourceTreeViewData.StereoTypeId;
			this.StereoTypeHierarchy = resourceAssignmentActivityResourceTreeViewData.StereoTypeHierarchy;
			this.ProjectGroupProjectId = resourceAssignmentActivityResourceTreeViewData.ProjectGroupProjectId;
			this.ActivityFixedPlannedWorkload = resourceAssignmentActivityResourceTreeViewData.ActivityFixedPlannedWorkload;
			this.ActivitySchedulingKind = resourceAssignmentActivityResourceTreeViewData.ActivitySchedulingKind;
			this.ActivityWorkloadFromRequirements = resourceAssignmentActivityResourceTreeViewData.ActivityWorkloadFromRequirements;
			this.TimeStamp = resourceAssignmentActivityResourceTreeViewData.TimeStamp;
			this.ResourceRequestId = resourceAssignmentActivityResourceTreeViewData.ResourceRequestId;
			// Collections are refreshed after the scalars, so the per-day items already exist when
			// the day map is rebuilt from them below.
			this._activityResourceWorkingTimes.CopyFromViewDataCollection(this, resourceAssignmentActivityResourceTreeViewData.ActivityResourceWorkingTimes);
			this._activityResourceWorkingTimesPerDay.CopyFromViewDataCollection(this, resourceAssignmentActivityResourceTreeViewData.ActivityResourceWorkingTimesPerDay);
			// A null ProjectUser in the view data clears the child; otherwise
			// ViewModelFactory.GetOrCreate supplies the instance, and the setter links it to this
			// row and validates.
			this.ProjectUser = resourceAssignmentActivityResourceTreeViewData.ProjectUser != null ? ViewModelFactory.GetOrCreate<ResourceAssignemntProjectUserDetailViewModel>(this, resourceAssignmentActivityResourceTreeViewData.ProjectUser) : null;
			this._additionalChildRows.CopyFromViewDataCollection(this, resourceAssignmentActivityResourceTreeViewData.AdditionalChildRows);
			// AdditionalValues is the last value copied; its setter runs Validate when the
			// dictionary instance differs from the current one.
			this.AdditionalValues = resourceAssignmentActivityResourceTreeViewData.AdditionalValues;

			// Both ancestor lookups run; when both exist, a
			// ProjectResourceActivityAssignmentViewModel ancestor wins over a
			// UserResourceAssignmentViewModel one.
			var parentActivityViewModel = ViewModelNavigationService.FindParentViewModel<ProjectResourceActivityAssignmentViewModel>(this);
			var parentUserResourceAssignmentViewModel = ViewModelNavigationService.FindParentViewModel<UserResourceAssignmentViewModel>(this);

			if (parentActivityViewModel != null)
			{
				// The per-day items are laid out over the ancestor's displayed interval; for
				// example IntervalStartDate on day D and IntervalEndDate on day D+6 gives map keys
				// 0 to 6.
				FillActivityWorkingTimesPerDayViewModels(parentActivityViewModel.IntervalStartDate, parentActivityViewModel.IntervalEndDate);
			}
			else if (parentUserResourceAssignmentViewModel != null)
			{
				FillActivityWorkingTimesPerDayViewModels(parentUserResourceAssignmentViewModel.IntervalStartDate, parentUserResourceAssignmentViewModel.IntervalEndDate);
			}
			else
			{
				// Without such an ancestor only the day map is emptied; the per-day items
				// themselves stay in the collection.
				_activityWorkingTimePerDayByDate.Clear();
			}

			// Parent workloads are refreshed only after all of this row's values and per-day items
			// have been copied.
			RefreshParentWorkloads();

			// Clears the skip flag once a tree-row parent is no longer refreshing; other parent
			// types leave the flag as it is.
			if (_parentUpdateSkipped)
			{
				if (ParentViewModel is ResourceAssignmentProjectUserTreeViewModel
				    || ParentViewModel is ResourceAssignmentProjectGroupTreeViewModel
				    || ParentViewModel is ResourceAssignmentResourceRequestTreeViewModel
				    || ParentViewModel is UserResourceAssignmentProjectUserTreeViewModel)
				{
					if (ParentViewModel.IsRefreshing == false)
					{
						_parentUpdateSkipped = false;
					}
				}
			}
        }

		/// <summary>
		/// Calls RefreshWorkloads of parent view model if necessary.
		/// </summary>
		private void RefreshParentWorkloads()
		{
			// The four tree-row parent types are tested in turn and at most one RefreshWorkloads
			// call happens; a null or other parent leads to no call, since an is test is false for
			// null.
			if (ParentViewModel is ResourceAssignmentProjectUserTreeViewModel)
			{
				((ResourceAssignmentProjectUserTreeViewModel)ParentViewModel).RefreshWorkloads();
				return;
			}

			if (ParentViewModel is ResourceAssignmentProjectGroupTreeViewModel)
			{
				((ResourceAssignmentProjectGroupTreeViewModel)ParentViewModel).RefreshWorkloads();
				return;
			}

			if (ParentViewModel is ResourceAssignmentResourceRequestTreeViewModel)
			{
				((ResourceAssignmentResourceRequestTreeViewModel)ParentViewModel).RefreshWorkloads();
				return;
			}

			if (ParentViewModel is UserResourceAssignmentProjectUserTreeViewModel)
			{
				((UserResourceAssignmentProjectUserTreeViewModel)ParentViewModel).RefreshWorkloads();
			}
		}

		protected override void CopyToViewData(ViewData viewData)
        {
            ResourceAssignmentActivityResourceTreeViewData resourceAssignmentActivityResourceTreeViewData = (ResourceAssignmentActivityResourceTreeViewData)viewData;            
            // Only values that can change on this side are written back: the five publicly
            // writable properties, ResourceRequestId, the two working-time collections and the
            // extra values. Read-only values such as Name, the dates and the working times are
            // not.
            resourceAssignmentActivityResourceTreeViewData.WorkloadUnit = this.WorkloadUnit;
            resourceAssignmentActivityResourceTreeViewData.Workload = this.Workload;
            resourceAssignmentActivityResourceTreeViewData.ProjectGroupProjectId = this.ProjectGroupProjectId;
            resourceAssignmentActivityResourceTreeViewData.ActivityFixedPlannedWorkload = this.ActivityFixedPlannedWorkload;
			resourceAssignmentActivityResourceTreeViewData.ResourceRequestId = this.ResourceRequestId;
			// Both child collections are converted back into view data lists of their item types.
			resourceAssignmentActivityResourceTreeViewData.ActivityResourceWorkingTimes = this._activityResourceWorkingTimes.GetViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>();
			resourceAssignmentActivityResourceTreeViewData.ActivityResourceWorkingTimesPerDay = this._activityResourceWorkingTimesPerDay.GetViewDataCollection<ActivityResourceWorkingTimePerDayViewData>();
			// The dictionary reference itself is passed, so while both hold the same instance,
			// entries stored later through the indexer are visible in the view data too.
			resourceAssignmentActivityResourceTreeViewData.AdditionalValues = this.AdditionalValues;
        }

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields lazily, in this fixed order, each id that is not null; duplicates are not
			// removed, so equal ResourceRequestProjectId and ProjectProjectId values are both
			// yielded.
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (this.ActivityId != null)
			{
				yield return this.ActivityId;
			}
			if (this.ResourceRequestProjectId != null)
			{
				yield return this.ResourceRequestProjectId;
			}
			if (this.ProjectProjectId != null)
			{
				yield return this.ProjectProjectId;
			}
			if (this.ResourceRequestId != null)
			{
				yield return this.ResourceRequestId;
			}
			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}
			if (this.ProjectGroupProjectId != null)
			{
				yield return this.ProjectGroupProjectId;
			}
		}
		#region BusinessLogic
        
		private void ValidateName()
		{
			// Name has no rule; its error slot is only cleared.
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("Name", validationError);
		}

		/// <summary>
		/// For all working time per day view models of the activity updates intervals and working times that can be read from the activity.
		/// For those days within the interval for which there is no working time from the resource available new view models will be created.
		/// </summary>
		/// <param name="intervalStart">Start of interval to update.</param>
		private void UpdateWorkingTimesPerDayFromExistingWorkingTimes(DateTime intervalStart)
		{
			// The map is rebuilt from scratch, keyed by whole days from intervalStart's date to
			// the item's date. For an interval starting on day D at 14:00, an item dated D+2 at
			// 09:00 gets key 2 and one dated D-1 gets key -1, since only the date parts are
			// subtracted. Two items on the same day make Dictionary.Add throw ArgumentException.
			_activityWorkingTimePerDayByDate.Clear();
			foreach (var workingTimePerDayViewModel in _activityResourceWorkingTimesPerDay)
			{
				_activityWorkingTimePerDayByDate.Add((workingTimePerDayViewModel.Date.Date - intervalStart.Date).Days, workingTimePerDayViewModel);
			}

			// While this row is refreshing and no skip is recorded, a tree-row parent that is not
			// refreshing itself is asked to refresh. The early return only leaves this method, so
			// the caller still fills the missing days.
			if (_parentUpdateSkipped == false
			    && IsRefreshing)
			{
				if (ParentViewModel is ResourceAssignmentProjectUserTreeViewModel
				    || ParentViewModel is ResourceAssignmentProjectGroupTreeViewModel
				    || ParentViewModel is ResourceAssignmentResourceRequestTreeViewModel
				    || ParentViewModel is UserResourceAssignmentProjectUserTreeViewModel)
				{
					if (ParentViewModel.IsRefreshing == false)
					{
						ViewModelService.RefreshViewModel(ParentViewModel, 0, true);
						return;
					}
				}
			}

			// ParentViewModel.IsRefreshing is read directly, so a parent has to be attached when
			// this runs; once a tree-row parent is idle, the skip flag is cleared.
			if (ParentViewModel.IsRefreshing == false)
			{
				if (ParentViewModel is ResourceAssignmentProjectUserTreeViewModel
					|| ParentViewModel is ResourceAssignmentProjectGroupTreeViewModel
					|| ParentViewModel is ResourceAssignmentResourceRequestTreeViewModel
					|| ParentViewModel is UserResourceAssignmentProjectUserTreeViewModel)
				{
					_parentUpdateSkipped = false;
				}
			}
		}

		/// <summary>
		/// Creates new view models for all days within the interval that have no view model so far.
		/// </summary>
		/// <param name="intervalStart">Start of interval to update.</param>
		/// <param name="intervalEnd">End of interval to update.</param>
		private void CreateNewWorkingTimeViewModelsForInterval(DateTime intervalStart, DateTime intervalEnd)
		{
			// Walks every calendar day from intervalStart to intervalEnd inclusive, ignoring the
			// time of day; when intervalEnd's date is before intervalStart's, the loop does not
			// run. Example: start D, end D+2 and an existing item at key 1 produce new items for
			// keys 0 and 2.
			DateTime currentDate = intervalStart.Date;
			while (currentDate <= intervalEnd.Date)
			{
				// Uses the same day offset as the map keys, so an existing item is recognized
				// whatever time of day it carries.
				int indexInWorkingTimesPerDayList = (currentDate.Date - intervalStart.Date).Days;
				if (_activityWorkingTimePerDayByDate.ContainsKey(indexInWorkingTimesPerDayList) == false)
				{
					// Each gap filler is initialized with this row's EntityId and this row as
					// owner, and it starts with zero planned and zero actual time.
					var newActivityResourceWorkingTime = new ActivityResourceWorkingTimePerDayViewModel();
					newActivityResourceWorkingTime.InitNew(EntityId, this);
					// The activity id is taken from this row's ActivityId property.
					newActivityResourceWorkingTime.ActivityId = this.ActivityId;
					newActivityResourceWorkingTime.ActivityResourceId = this.EntityId;
					newActivityResourceWorkingTime.Date = currentDate;
					newActivityResourceWorkingTime.PlannedWorkingTime = 0;
					newActivityResourceWorkingTime.TotalActualWorkingTime = 0;
					// Every filler carries IsOutOfActivityStartEndInterval set to true.
					newActivityResourceWorkingTime.IsOutOfActivityStartEndInterval = true;
					// Fillers go into both the per-day collection and the map, so a later fill
					// over the same days finds them and creates no second item.
					this._activityResourceWorkingTimesPerDay.Add(newActivityResourceWorkingTime);
					_activityWorkingTimePerDayByDate.Add(indexInWorkingTimesPerDayList, newActivityResourceWorkingTime);
				}

				// Stepping from the date part keeps every iteration at midnight.
				currentDate = currentDate.Date.AddDays(1);
			}
		}
		
		/// <summary>
		/// Updates the collection of view models for each day within the interval to contain.
		/// One view model for each day in the given interval.
		/// </summary>
		/// <param name="intervalStart">Start of the set interval that is displayed.</param>
		/// <param name="intervalEnd">End of the set interval that is displayed.</param>
		public void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
		{
			// Order matters: the map has to be rebuilt from the current items before gaps are
			// looked for, otherwise days already covered would get a second item.
			UpdateWorkingTimesPerDayFromExistingWorkingTimes(intervalStart);
			CreateNewWorkingTimeViewModelsForInterval(intervalStart, intervalEnd);

			// The dictionary raises no change events itself, so this notification is what tells
			// bindings that the map was rebuilt.
			FirePropertyChanged(nameof(ActivityWorkingTimePerDayByDate));
		}
		
		#region CalculatedProperty: ActivityWorkingTimePerDayByDate
		/// <summary>
		/// Maps a day offset, counted from the interval start of the last fill, to the per-day item
		/// of that day; CopyFromViewData clears it when no interval ancestor is found.
		/// </summary>
		private Dictionary<int, ActivityResourceWorkingTimePerDayViewModel> _activityWorkingTimePerDayByDate = new Dictionary<int, ActivityResourceWorkingTimePerDayViewModel>();
		
		/// <summary>
		/// ActivityWorkingTimePerDayByDate	(<see cref="Dictionary`2" />).
		/// 
		/// Changer: private (Not annotated as UtLowestLayerAccessor).
		/// 
		/// 
		/// </summary>
		public Dictionary<int, ActivityResourceWorkingTimePerDayViewModel> ActivityWorkingTimePerDayByDate 
		{ 
			get 
            { 
                // Returns the live dictionary, not a copy, so callers see later rebuilds and any
                // change they make alters this row's map.
                return _activityWorkingTimePerDayByDate; 
            } 
		}
		#endregion
		#region CalculatedProperty: ResourceRequestProjectId
   		
		/// <summary>
        /// ResourceRequestProjectId	(<see cref="EntityId" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public EntityId ResourceRequestProjectId 
   		{ 
   			get 
            { 
                return _resourceRequestProjectId; 
            } 
            
            internal set 
            {
                // Same rule as ActivityId: the name fires only on a change judged by
                // EqualsIgnoreVersion, while the value is always stored and Item[] always raised.
                var isFirePropertyChanged = _resourceRequestProjectId == null && value != null || _resourceRequestProjectId != null && !_resourceRequestProjectId.EqualsIgnoreVersion(value);
				_resourceRequestProjectId = value;
				if (isFirePropertyChanged)
        		{
        			FirePropertyChanged("ResourceRequestProjectId");
        		}
				FirePropertyChanged("Item[]");
			}
   		}
		#endregion
		#region CalculatedProperty: ProjectProjectId
   		
		/// <summary>
        /// ProjectProjectId	(<see cref="EntityId" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public EntityId ProjectProjectId 
   		{ 
   			get 
            { 
                return _projectProjectId; 
            } 
            
            internal set 
            {
                // Same rule as ActivityId for the project's id: stored on every assignment, named
                // notification only on a real change, Item[] always.
                var isFirePropertyChanged = _projectProjectId == null && value != null || _projectProjectId != null && !_projectProjectId.EqualsIgnoreVersion(value);
				_projectProjectId = value;
				if (isFirePropertyChanged)
        		{
        			FirePropertyChanged("ProjectProjectId");
        		}
				FirePropertyChanged("Item[]");
			}
   		}
		#endregion
		#region CalculatedProperty: ResourceRequestId
   		
		/// <summary>
        /// ResourceRequestId	(<see cref="EntityId" />).
        /// 
        /// Changer: private (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public EntityId ResourceRequestId 
   		{ 
   			get 
            { 
                return _resourceRequestId; 
            } 
            
            private set 
            {
                // Same change test as the other id setters, but only ResourceRequestId is raised,
                // not Item[]; the indexer has no ResourceRequestId branch either.
                var isFirePropertyChanged = _resourceRequestId == null && value != null || _resourceRequestId != null && !_resourceRequestId.EqualsIgnoreVersion(value);
				_resourceRequestId = value;
				if (isFirePropertyChanged)
        		{
        			FirePropertyChanged("ResourceRequestId");
        		}
			}
   		}
        private void ValidateRoleId()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("RoleId", validationError);
		}		
		
		/// <summary>
		/// The project user child is not checked; its error slot is only cleared.
		/// </summary>
		private void ValidateProjectUser()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("ProjectUser", validationError);
		}	
		
		private void ValidateResourceRequestId()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("ResourceRequestId", validationError);
		}
		#endregion
		#region CalculatedProperty: ProjectUser
   		
		/// <summary>
        /// ProjectUser	(<see cref="ResourceAssignemntProjectUserDetailViewModel" />).
        /// 
        /// Changer: private (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public ResourceAssignemntProjectUserDetailViewModel ProjectUser 
   		{ 
   			get 
            { 
                return _projectUser; 
            } 
            
            private set 
            {
        		// Compared by reference. A non-null new user gets this row as its parent before
        		// Validate and the notification run; clearing to null leaves the old user's parent
        		// link as it was, and no Item[] is raised.
        		if (! ReferenceEquals(_projectUser, value))
        		{
        			_projectUser = value;
        			if (_projectUser != null)
        			{
        				_projectUser.SetParentViewModel(this);
        			}
					Validate();
        			FirePropertyChanged("ProjectUser");
        		}
			}
   		}
        private void ValidateResourceRequestProjectId()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("ResourceRequestProjectId", validationError);
		}		
		
		private void ValidateProjectProjectId()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("ProjectProjectId", validationError);
		}
		#endregion
		#region CalculatedProperty: WorkloadUnit
   		
		/// <summary>
        /// WorkloadUnit	(<see cref="WorkloadUnit" />).
        /// 
        /// Changer: public (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public WorkloadUnit WorkloadUnit 
   		{ 
   			get 
            { 
                return _workloadUnit; 
            } 
            
            set 
            {
        		// Publicly writable, also through the indexer, so it runs Validate before
        		// notifying; the value is written back in CopyToViewData.
        		if (_workloadUnit != value)
        		{
        			_workloadUnit = value;
					Validate();
        			FirePropertyChanged("WorkloadUnit");
					FirePropertyChanged("Item[]");
        		}
			}
   		}
		#endregion
		#region CalculatedProperty: Workload
   		
		/// <summary>
        /// Workload	(<see cref="Long" />).
        /// 
        /// Changer: public (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public long Workload 
   		{ 
   			get 
            { 
                return _workload; 
            } 
            
            set 
            {
        		// For example setting Workload from 8 to 8 does nothing, while 8 to 16 runs
        		// Validate and then raises Workload and Item[].
        		if (_workload != value)
        		{
        			_workload = value;
					Validate();
        			FirePropertyChanged("Workload");
					FirePropertyChanged("Item[]");
        		}
			}
   		}
        private void ValidateWorkloadUnit()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("WorkloadUnit", validationError);
		}		
		
		private void ValidateWorkload()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("Workload", validationError);
		}
		#endregion
		#region CalculatedProperty: StereoTypeName
   		
		/// <summary>
        /// StereoTypeName	(<see cref="String" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public string StereoTypeName 
   		{ 
   			get 
            { 
                return _stereoTypeName; 
            } 
            
            internal set 
            {
        		// Internal setter: no Validate call, only the two notifications when the name
        		// changes.
        		if (_stereoTypeName != value)
        		{
        			_stereoTypeName = value;
        			FirePropertyChanged("StereoTypeName");
					FirePropertyChanged("Item[]");
        		}
			}
   		}
		#endregion
		#region CalculatedProperty: StereoTypeId
   		
		/// <summary>
        /// StereoTypeId	(<see cref="EntityId" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public EntityId StereoTypeId 
   		{ 
   			get 
            { 
                return _stereoTypeId; 
            } 
            
            internal set 
            {
                // Same id rule as ActivityId; StereoTypeId is also one of the ids yielded by
                // GetObservedEntityIds when it is not null.
                var isFirePropertyChanged = _stereoTypeId == null && value != null || _stereoTypeId != null && !_stereoTypeId.EqualsIgnoreVersion(value);
				_stereoTypeId = value;
				if (isFirePropertyChanged)
        		{
        			FirePropertyChanged("StereoTypeId");
        		}
				FirePropertyChanged("Item[]");
			}
   		}
        private void ValidateStereoTypeName()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("StereoTypeName", validationError);
		}		
		
		private void ValidateStereoTypeId()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("StereoTypeId", validationError);
		}		
		
		private void ValidateProjectGroupProjectId()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("ProjectGroupProjectId", validationError);
		}
		#endregion
		#region CalculatedProperty: StereoTypeHierarchy
   		
		/// <summary>
        /// StereoTypeHierarchy	(<see cref="String" />).
        /// 
        /// Changer: public (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public string StereoTypeHierarchy 
   		{ 
   			get 
            { 
                return _stereoTypeHierarchy; 
            } 
            
            set 
            {
        		// Publicly writable and settable through the indexer by name; a null value is
        		// accepted and compared like any other string.
        		if (_stereoTypeHierarchy != value)
        		{
        			_stereoTypeHierarchy = value;
					Validate();
        			FirePropertyChanged("StereoTypeHierarchy");
					FirePropertyChanged("Item[]");
        		}
			}
   		}
        /// <summary>
        /// The recorded working-time collection is not checked; its error slot is only cleared.
        /// </summary>
        private void ValidateActivityResourceWorkingTimes()
		{
			string validationError = null;
			
			// Aggregation: No implementation neccessary.
			
			SetValidationError("ActivityResourceWorkingTimes", validationError);
		}

		#endregion
		#region CalculatedProperty: ProjectGroupProjectId
   		
		/// <summary>
        /// ProjectGroupProjectId	(<see cref="EntityId" />).
        /// 
        /// Changer: public (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public EntityId ProjectGroupProjectId 
   		{ 
   			get 
            { 
                return _projectGroupProjectId; 
            } 
            
            set 
            {
                // Unlike the other id setters, this one runs Validate on every assignment, changed
                // or not, and always raises Item[]; ProjectGroupProjectId itself is raised only
                // when the id differs ignoring version.
                var isFirePropertyChanged = _projectGroupProjectId == null && value != null || _projectGroupProjectId != null && !_projectGroupProjectId.EqualsIgnoreVersion(value);
				_projectGroupProjectId = value;
				Validate();
				if (isFirePropertyChanged)
        		{
        			FirePropertyChanged("ProjectGroupProjectId");
        		}
        		FirePropertyChanged("Item[]");
			}
   		}
		#endregion
		#region CalculatedProperty: StereoTypeHierarchy
		
		/// <summary>
		/// Stereotype hierarchy has no rule; its error slot is only cleared.
		/// </summary>
		private void ValidateStereoTypeHierarchy()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("StereoTypeHierarchy", validationError);
		}		
		
		/// <summary>
		/// The per-day collection is not checked; its error slot is only cleared.
		/// </summary>
		private void ValidateActivityResourceWorkingTimesPerDay()
		{
			string validationError = null;
			
			// Aggregation: No implementation neccessary.
			
			SetValidationError("ActivityResourceWorkingTimesPerDay", validationError);
		}
		#endregion
		#region CalculatedProperty: ActivityFixedPlannedWorkload
   		
		/// <summary>
        /// ActivityFixedPlannedWorkload	(<see cref="Long" />).
        /// 
        /// Changer: public (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public long ActivityFixedPlannedWorkload 
   		{ 
   			get 
            { 
                return _activityFixedPlannedWorkload; 
            } 
            
            set 
            {
        		// Publicly writable and sent back in CopyToViewData; a change runs Validate before
        		// the two notifications.
        		if (_activityFixedPlannedWorkload != value)
        		{
        			_activityFixedPlannedWorkload = value;
					Validate();
        			FirePropertyChanged("ActivityFixedPlannedWorkload");
					FirePropertyChanged("Item[]");
        		}
			}
   		}
		#endregion
		#region CalculatedProperty: ActivitySchedulingKind
   		
		/// <summary>
        /// ActivitySchedulingKind	(<see cref="ActivitySchedulingKind" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public ActivitySchedulingKind ActivitySchedulingKind 
   		{ 
   			get 
            { 
                return _activitySchedulingKind; 
            } 
            
            internal set 
            {
        		// Internal setter for an enum value; an equal value raises nothing.
        		if (_activitySchedulingKind != value)
        		{
        			_activitySchedulingKind = value;
        			FirePropertyChanged("ActivitySchedulingKind");
					FirePropertyChanged("Item[]");
        		}
			}
   		}
		#endregion
		#region CalculatedProperty: ActivityWorkloadFromRequirements
   		
		/// <summary>
        /// ActivityWorkloadFromRequirements	(<see cref="Long" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public long ActivityWorkloadFromRequirements 
   		{ 
   			get 
            { 
                return _activityWorkloadFromRequirements; 
            } 
            
            internal set 
            {
        		// Internal setter; only CopyFromViewData assigns it in this class.
        		if (_activityWorkloadFromRequirements != value)
        		{
        			_activityWorkloadFromRequirements = value;
        			FirePropertyChanged("ActivityWorkloadFromRequirements");
					FirePropertyChanged("Item[]");
        		}
			}
   		}
        /// <summary>
        /// The fixed planned workload has no rule; its error slot is only cleared.
        /// </summary>
        private void ValidateActivityFixedPlannedWorkload()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("ActivityFixedPlannedWorkload", validationError);
		}		
		
		private void ValidateActivitySchedulingKind()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("ActivitySchedulingKind", validationError);
		}		
		
		private void ValidateActivityWorkloadFromRequirements()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("ActivityWorkloadFromRequirements", validationError);
		}
		#endregion
		#region CalculatedProperty: TimeStamp
   		
		/// <summary>
        /// TimeStamp	(<see cref="DateTime" />).
        /// 
        /// Changer: internal (Not annotated as UtLowestLayerAccessor).
        /// 
        /// 
        /// </summary>
   		public DateTime TimeStamp 
   		{ 
   			get 
            { 
                return _timeStamp; 
            } 
            
            internal set 
            {
        		// Internal setter; like the other dates, equality here compares ticks only.
        		if (_timeStamp != value)
        		{
        			_timeStamp = value;
        			FirePropertyChanged("TimeStamp");
					FirePropertyChanged("Item[]");
        		}
			}
   		}
        /// <summary>
        /// TimeStamp has no rule; its error slot is only cleared, as for every other validator
        /// called from Validate.
        /// </summary>
        private void ValidateTimeStamp()
		{
			string validationError = null;
			
			// Calculated Property: No implementation neccessary.
			
			SetValidationError("TimeStamp", validationError);
		}
		#endregion
		#endregion
	}
}
