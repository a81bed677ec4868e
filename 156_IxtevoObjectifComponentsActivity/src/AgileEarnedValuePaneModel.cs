/*
 * Holds the state of a pane that charts agile earned value for one activity: chart limits, sprint
 * duration, the earned-value kind and currency, and three child collections of data points.
 * CopyFromViewData fills the model from an AgileEarnedValuePaneData, rebuilds the three
 * collections, raises change notifications for derived properties, and then sets the header and
 * default name. CopyToViewData writes only the scalar values back. Derived read-only properties
 * pick a current data point by date and compare its indices with 1. The kind, kept in one shared
 * field, decides whether units and labels refer to costs or to workload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(AgileEarnedValuePaneData))]
	public class AgileEarnedValuePaneModel : ValidatingViewModel
	{
		/// <summary>
		/// Backing fields for the bindable properties; CopyFromViewData assigns them through their
		/// setters, so loading raises the same notifications and validation as editing.
		/// </summary>
		private string _header;
		private string _name;
		private double _maxValueStoriesCompleted;
		private double _maxValuePerformanceIndex;
		private double _maxValueEarnedValue;
		private double _maxValueVelocity;
		private long _sprintDuration;
		/// <summary>
		/// Raw value behind both EarnedValueKind and EarnedValueKindAsEnum; either setter changes
		/// what both report, and EarnedValueUnit and the label properties read it through the enum
		/// cast.
		/// </summary>
		private long _earnedValueKind;
		private double _maxValueCostsPerformanceIndex;
		private double _maxValueEarnedValueCosts;
		private string _currencyUnit;
		private string _activityName;
		private EntityId _activityId;
		/// <summary>
		/// True only when the latest point's earned value strictly exceeds its planned value; equal
		/// values count as not ahead, and the null guard yields false.
		/// </summary>
		public bool IsEarnedValueAheadOfSchedule
		{
			get
			{
				if (LatestDataPoint == null) return false;
				return LatestDataPoint.EarnedValue > LatestDataPoint.PlannedValue;
			}
		}
		/// <summary>
		/// Reuses the schedule index test, so the completion estimate reads as ahead exactly when
		/// the latest point's SPI is above 1.
		/// </summary>
		public bool IsEstimatedCompletionAheadOfSchedule {
			get
			{
				return IsSPIAheadOfSchedule;
			}
		}
		/// <summary>
		/// Reuses the cost index test, so the estimate at complete reads as ahead exactly when the
		/// latest point's CPI is above 1.
		/// </summary>
		public bool IsEstimateAtCompleteAheadOfSchedule {
			get
			{
				return IsCPIAheadOfSchedule;
			}
		}
		
		/// <summary>
		/// Strictly greater than 1: an index of exactly 1.0 reads as on schedule, not ahead.
		/// </summary>
		public bool IsSPIAheadOfSchedule {
			get
			{
				if (LatestDataPoint == null) return false;
				return LatestDataPoint.ScheduledPerformanceIndex > 1;
			}
		}
		
		public bool IsCPIAheadOfSchedule {
			get
			{
				if (LatestDataPoint == null) return false;
				return LatestDataPoint.CostPerformanceIndex > 1;
			}
		}

		/// <summary>
		/// Fixed at true; the value never depends on the pane's data.
		/// </summary>
		public override bool IsAutoRefreshDisabled { get { return true; } }
		public string Header
		{
			get 
			{
				return _header;
			}
			// Unlike most other setters, a changed header is announced without running Validate.
			set 
			{
				if (_header != value)
				{
					_header = value;
					FirePropertyChanged("Header");
				}
			}
		}
		/// <summary>
		/// Caps the latest point's date at today. A past point or today's point gives its own date,
		/// while a future point, which is chosen only when every point lies after today, gives
		/// today. Example: points only on the 10th and 12th with today the 7th make the 10th the
		/// latest point, so the result is the 7th.
		/// </summary>
		public DateTime CalculationDate
		{
			get
			{
				var latestDataPoint = LatestDataPoint;
				return latestDataPoint.Date <= DateTime.Today
					? latestDataPoint.Date
					: DateTime.Today;
			}
		}
		/// <summary>
		/// Picks the point to report as current, recomputed on every read. With no points it
		/// returns a fresh model dated today that is not added to the collection. Otherwise an
		/// exact match on today wins; failing that, the point with the greatest date not after
		/// today; failing that, the earliest point overall. Example: points on the 1st, 5th and
		/// 10th give the 5th when today is the 7th, and the 1st when today is before the 1st.
		/// </summary>
		public AgileEarnedValueDataPointModel LatestDataPoint {
			get {
				if (!AgileEarnedValueDataPoints.Any()) return new AgileEarnedValueDataPointModel { Date = DateTime.Today };
				var today = DateTime.Today;
				var latestForToday = AgileEarnedValueDataPoints.FirstOrDefault(cur => cur.Date == today);
				if (latestForToday != null) return latestForToday;
				// Compares only the date part, so a point later today with a time of day still
				// counts as not after today; the exact lookup below then finds it by its full
				// value.
				var previousDataPoints = AgileEarnedValueDataPoints.Where(cur => cur.Date.Date <= today);
				if (previousDataPoints.Any())
				{
					var latestDateBeforeToday = previousDataPoints.Max(cur => cur.Date);
					var latest = AgileEarnedValueDataPoints.FirstOrDefault(cur => cur.Date == latestDateBeforeToday);
					if (latest != null) return latest;
				}
				var earliestAvailableDate = AgileEarnedValueDataPoints.Min(cur => cur.Date);
				return AgileEarnedValueDataPoints.FirstOrDefault(cur => cur.Date == earliestAvailableDate);
			}
		}
		
		/// <summary>
		/// Private mutable collections; callers see them only through read-only wrappers and change
		/// them via the CreateItemIn and RemoveItemFrom methods, AddChild or CopyFromViewData.
		/// </summary>
		private readonly ViewModelCollection<AgileEarnedValueDataPointModel> _agileEarnedValueDataPoints = new ViewModelCollection<AgileEarnedValueDataPointModel>();
		private readonly ViewModelCollection<AgileEarnedValueVelocityDataPointModel> _velocityDataPoints = new ViewModelCollection<AgileEarnedValueVelocityDataPointModel>();
		private readonly ViewModelCollection<WorkloadPerStateDataPointModel> _requirementWorkloadPerStateDataPoints = new ViewModelCollection<WorkloadPerStateDataPointModel>();
		
		public AgileEarnedValuePaneModel()
		{
			// The wrappers are created once here and only ever assigned here, so bindings to these
			// properties stay attached when the underlying lists are reloaded.
			AgileEarnedValueDataPoints = new System.Collections.ObjectModel.ReadOnlyObservableCollection<AgileEarnedValueDataPointModel>(_agileEarnedValueDataPoints);
			VelocityDataPoints = new System.Collections.ObjectModel.ReadOnlyObservableCollection<AgileEarnedValueVelocityDataPointModel>(_velocityDataPoints);
			RequirementWorkloadPerStateDataPoints = new System.Collections.ObjectModel.ReadOnlyObservableCollection<WorkloadPerStateDataPointModel>(_requirementWorkloadPerStateDataPoints);
		}
		
		/// <summary>
		/// Runs every property check in turn. Each check clears its own error by passing null, so a
		/// pass leaves no validation errors. Every setter that calls Validate repeats this whole
		/// pass, not just its own check.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateMaxValueStoriesCompleted();
			ValidateMaxValuePerformanceIndex();
			ValidateAgileEarnedValueDataPoints();
			ValidateMaxValueEarnedValue();
			ValidateActivityName();
			ValidateHeader();
			ValidateMaxValueVelocity();
			ValidateVelocityDataPoints();
			ValidateSprintDuration();
			ValidateRequirementWorkloadPerStateDataPoints();
			ValidateEarnedValueKind();
			ValidateCurrencyUnit();
			ValidateEarnedValueKindAsEnum();
			ValidateActivityId();
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if view data of another type is passed in.
			AgileEarnedValuePaneData agileEarnedValuePaneViewData = (AgileEarnedValuePaneData)viewData;
			Name = agileEarnedValuePaneViewData.Name;
			MaxValueStoriesCompleted = agileEarnedValuePaneViewData.MaxValueStoriesCompleted;
			MaxValuePerformanceIndex = agileEarnedValuePaneViewData.MaxValuePerformanceIndex;
			MaxValueEarnedValue = agileEarnedValuePaneViewData.MaxValueEarnedValue;
			MaxValueVelocity = agileEarnedValuePaneViewData.MaxValueVelocity;
			SprintDuration = agileEarnedValuePaneViewData.SprintDuration;
			EarnedValueKind = agileEarnedValuePaneViewData.EarnedValueKind;
			CurrencyUnit = agileEarnedValuePaneViewData.CurrencyUnit;
			ActivityName = agileEarnedValuePaneViewData.ActivityName;
			ActivityId = agileEarnedValuePaneViewData.ActivityId;
			// Collections are rebuilt after the scalar properties, each from the matching view
			// data list, with this model passed along.
			_agileEarnedValueDataPoints.CopyFromViewDataCollection<AgileEarnedValueDataPointData>(this, agileEarnedValuePaneViewData.AgileEarnedValueDataPoints);
			_velocityDataPoints.CopyFromViewDataCollection<AgileEarnedValueVelocityDataPointData>(this, agileEarnedValuePaneViewData.VelocityDataPoints);
			_requirementWorkloadPerStateDataPoints.CopyFromViewDataCollection<WorkloadPerStateDataPointData>(this, agileEarnedValuePaneViewData.RequirementWorkloadPerStateDataPoints);
			// LatestDataPoint and the flags derived from it have no setters, so they are announced
			// here once the points and the kind are in place; without this, bindings would keep
			// values computed from the previous data.
			FirePropertyChanged("AgileEarnedValueDataPoints");
			FirePropertyChanged("EarnedValueKindAsEnum");
			FirePropertyChanged("EarnedValueUnit");
			FirePropertyChanged("LatestDataPoint");
			FirePropertyChanged("CalculationDate");
			FirePropertyChanged("IsEarnedValueAheadOfSchedule");
			FirePropertyChanged("IsEstimatedCompletionAheadOfSchedule");
			FirePropertyChanged("IsEstimateAtCompleteAheadOfSchedule");
			FirePropertyChanged("IsSPIAheadOfSchedule");
			FirePropertyChanged("IsCPIAheadOfSchedule");
			FirePropertyChanged("IsEarnedValueCostsAheadOfSchedule");
			FirePropertyChanged("IsEstimatedCompletionCostsAheadOfSchedule");
			FirePropertyChanged("IsEstimateAtCompleteCostsAheadOfSchedule");
			FirePropertyChanged("IsSPICostsAheadOfSchedule");
			FirePropertyChanged("IsCPICostsAheadOfSchedule");
			// Must come after ActivityName is assigned, since the localized pattern is formatted
			// with that name.
			Header = string.Format(LocalizationService.Localize("AgileEarnedValuePane_Header"), ActivityName);
			// Only use default name if no name is loaded
			if (string.IsNullOrEmpty(Name))
			{
				Name = LocalizationService.Localize("AgileEarnedValuePane_Title");
			}
			// Leaves the velocity list non-empty after a load by adding one placeholder point
			// stamped with the current date and time and initialised against this pane's entity
			// id.
			if (!VelocityDataPoints.Any())
			{
				var dataPoint = new AgileEarnedValueVelocityDataPointModel { Date = DateTime.Now };
				dataPoint.InitNew(EntityId);
				_velocityDataPoints.Add(dataPoint);
			}
		}

		/// <summary>
		/// Writes back only the scalar values. The three point collections and Header are not
		/// copied, so edits to them do not reach the view data through this method.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			AgileEarnedValuePaneData agileEarnedValuePaneViewData = (AgileEarnedValuePaneData)viewData;
			agileEarnedValuePaneViewData.Name = Name;
			agileEarnedValuePaneViewData.MaxValueStoriesCompleted = MaxValueStoriesCompleted;
			agileEarnedValuePaneViewData.MaxValuePerformanceIndex = MaxValuePerformanceIndex;
			agileEarnedValuePaneViewData.MaxValueEarnedValue = MaxValueEarnedValue;
			agileEarnedValuePaneViewData.MaxValueVelocity = MaxValueVelocity;
			agileEarnedValuePaneViewData.SprintDuration = SprintDuration;
			agileEarnedValuePaneViewData.EarnedValueKind = EarnedValueKind;
			agileEarnedValuePaneViewData.CurrencyUnit = CurrencyUnit;
			agileEarnedValuePaneViewData.ActivityName = ActivityName;
			agileEarnedValuePaneViewData.ActivityId = ActivityId;
		}
		
		/// <summary>
		/// Yields the pane's own id and then the activity id, skipping whichever is null, so the
		/// sequence holds zero, one or two ids.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
				yield return this.EntityId;
			if (ActivityId != null)
				yield return ActivityId;
		}				
		public string Name
		{
			get 
			{
				return _name;
			}
			set 
			{
				// Equal values are ignored; otherwise the field changes, the full validation pass
				// runs, and only then is the change announced. The other scalar setters follow the
				// same order.
				if (_name != value)
				{
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		
		private void ValidateName()
		{
		    string errorMessage = null;
			SetValidationError("Name", errorMessage);
		}
		
		private void ValidateMaxValuePerformanceIndex()
		{
		    string errorMessage = null;
			SetValidationError("MaxValuePerformanceIndex", errorMessage);
		}
		
		private void ValidateAgileEarnedValueDataPoints()
		{
		    string errorMessage = null;
			SetValidationError("AgileEarnedValueDataPoints", errorMessage);
		}
		
		/// <summary>
		/// Extends the base list with every point from all three collections, in this order: earned
		/// value, velocity, workload per state.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> ret = base.GetChildren();
			ret.AddRange(_agileEarnedValueDataPoints.Cast<ViewModel>());
			ret.AddRange(_velocityDataPoints.Cast<ViewModel>());
			ret.AddRange(_requirementWorkloadPerStateDataPoints.Cast<ViewModel>());
			return ret;
		}
		/// <summary>
		/// Routes a child by the property name it belongs to, and unknown names fall back to the
		/// base class. Every child, whichever branch took it, is then given this model as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "AgileEarnedValueDataPoints")
			{
				_agileEarnedValueDataPoints.Add((AgileEarnedValueDataPointModel)childViewModel);
			}
			else if (propertyName == "VelocityDataPoints")
			{
				_velocityDataPoints.Add((AgileEarnedValueVelocityDataPointModel)childViewModel);
			}
			else if (propertyName == "RequirementWorkloadPerStateDataPoints")
			{
				_requirementWorkloadPerStateDataPoints.Add((WorkloadPerStateDataPointModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}		
		
		public double MaxValueStoriesCompleted
		{
			get 
			{
				return _maxValueStoriesCompleted;
			}
			set 
			{
				if (_maxValueStoriesCompleted != value)
				{
					double oldValue = _maxValueStoriesCompleted;
					_maxValueStoriesCompleted = value;
					Validate();
					FirePropertyChanged("MaxValueStoriesCompleted");
				}
			}
		}
		
		public double MaxValuePerformanceIndex
		{
			get 
			{
				return _maxValuePerformanceIndex;
			}
			set 
			{
				if (_maxValuePerformanceIndex != value)
				{
					double oldValue = _maxValuePerformanceIndex;
					_maxValuePerformanceIndex = value;
					Validate();
					FirePropertyChanged("MaxValuePerformanceIndex");
				}
			}
		}
		public System.Collections.ObjectModel.ReadOnlyObservableCollection<AgileEarnedValueDataPointModel> AgileEarnedValueDataPoints { get; private set; }
		/// <summary>
		/// With localInitialization true the item is constructed and initialised here against this
		/// pane's entity id and this model; otherwise the view model service creates it. Either way
		/// it is appended to the private list and returned, so the caller can fill it in place.
		/// </summary>
		public AgileEarnedValueDataPointModel CreateItemInAgileEarnedValueDataPoints(bool localInitialization)
		{
			AgileEarnedValueDataPointModel result = null;
			if (localInitialization)
			{
			    result = new AgileEarnedValueDataPointModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<AgileEarnedValueDataPointModel>(this, 0, null);
			}
			_agileEarnedValueDataPoints.Add(this, result);
			return result;
		}
		public void RemoveItemFromAgileEarnedValueDataPoints(AgileEarnedValueDataPointModel item)
		{
			// Removes from the private list; the read-only wrapper reflects the removal.
			_agileEarnedValueDataPoints.Remove(item);
		}
		
		public double MaxValueEarnedValue
		{
			get 
			{
				return _maxValueEarnedValue;
			}
			set 
			{
				if (_maxValueEarnedValue != value)
				{
					double oldValue = _maxValueEarnedValue;
					_maxValueEarnedValue = value;
					Validate();
					FirePropertyChanged("MaxValueEarnedValue");
				}
			}
		}
		
		private void ValidateMaxValueEarnedValue()
		{
		    string errorMessage = null;
			SetValidationError("MaxValueEarnedValue", errorMessage);
		}
		
		public string ActivityName
		{
			get 
			{
				return _activityName;
			}
			set 
			{
				if (_activityName != value)
				{
					string oldValue = _activityName;
					_activityName = value;
					Validate();
					FirePropertyChanged("ActivityName");
				}
			}
		}
		
		private void ValidateActivityName()
		{
		    string errorMessage = null;
			SetValidationError("ActivityName", errorMessage);
		}
		
		private void ValidateMaxValueStoriesCompleted()
		{
		    string errorMessage = null;
			SetValidationError("MaxValueStoriesCompleted", errorMessage);
		}
		
		private void ValidateHeader()
		{
		    string errorMessage = null;
			SetValidationError("Header", errorMessage);
		}
		
		public double MaxValueVelocity
		{
			get 
			{
				return _maxValueVelocity;
			}
			set 
			{
				if (_maxValueVelocity != value)
				{
					double oldValue = _maxValueVelocity;
					_maxValueVelocity = value;
					Validate();
					FirePropertyChanged("MaxValueVelocity");
				}
			}
		}
		
		private void ValidateMaxValueVelocity()
		{
		    string errorMessage = null;
			SetValidationError("MaxValueVelocity", errorMessage);
		}
		public System.Collections.ObjectModel.ReadOnlyObservableCollection<AgileEarnedValueVelocityDataPointModel> VelocityDataPoints { get; private set; }
		/// <summary>
		/// Same two creation routes as CreateItemInAgileEarnedValueDataPoints, appending to the
		/// velocity list instead.
		/// </summary>
		public AgileEarnedValueVelocityDataPointModel CreateItemInVelocityDataPoints(bool localInitialization)
		{
			AgileEarnedValueVelocityDataPointModel result = null;
			if (localInitialization)
			{
			    result = new AgileEarnedValueVelocityDataPointModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<AgileEarnedValueVelocityDataPointModel>(this, 0, null);
			}
			_velocityDataPoints.Add(this, result);
			return result;
		}
		public void RemoveItemFromVelocityDataPoints(AgileEarnedValueVelocityDataPointModel item)
		{
			_velocityDataPoints.Remove(item);
		}
		
		private void ValidateVelocityDataPoints()
		{
		    string errorMessage = null;
			SetValidationError("VelocityDataPoints", errorMessage);
		}
		
		public long SprintDuration
		{
			get 
			{
				return _sprintDuration;
			}
			set 
			{
				if (_sprintDuration != value)
				{
					long oldValue = _sprintDuration;
					_sprintDuration = value;
					Validate();
					FirePropertyChanged("SprintDuration");
				}
			}
		}
		
		private void ValidateSprintDuration()
		{
		    string errorMessage = null;
			SetValidationError("SprintDuration", errorMessage);
		}
		public System.Collections.ObjectModel.ReadOnlyObservableCollection<WorkloadPerStateDataPointModel> RequirementWorkloadPerStateDataPoints { get; private set; }
		/// <summary>
		/// Same two creation routes as CreateItemInAgileEarnedValueDataPoints, appending to the
		/// workload-per-state list instead.
		/// </summary>
		public WorkloadPerStateDataPointModel CreateItemInRequirementWorkloadPerStateDataPoints(bool localInitialization)
		{
			WorkloadPerStateDataPointModel result = null;
			if (localInitialization)
			{
			    result = new WorkloadPerStateDataPointModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<WorkloadPerStateDataPointModel>(this, 0, null);
			}
			_requirementWorkloadPerStateDataPoints.Add(this, result);
			return result;
		}
		public void RemoveItemFromRequirementWorkloadPerStateDataPoints(WorkloadPerStateDataPointModel item)
		{
			_requirementWorkloadPerStateDataPoints.Remove(item);
		}
		
		private void ValidateRequirementWorkloadPerStateDataPoints()
		{
		    string errorMessage = null;
			SetValidationError("RequirementWorkloadPerStateDataPoints", errorMessage);
		}
		
		public long EarnedValueKind
		{
			get 
			{
				return _earnedValueKind;
			}
			set 
			{
				// Announces EarnedValueKindAsEnum and EarnedValueUnit before validation and its
				// own name after it, so views bound to either form of the kind refresh together.
				if (_earnedValueKind != value)
				{
					long oldValue = _earnedValueKind;
					_earnedValueKind = value;
					FirePropertyChanged("EarnedValueKindAsEnum");
					FirePropertyChanged("EarnedValueUnit");
					Validate();
					FirePropertyChanged("EarnedValueKind");
				}
			}
		}
		
		private void ValidateEarnedValueKind()
		{
		    string errorMessage = null;
			SetValidationError("EarnedValueKind", errorMessage);
		}
		
		public string CurrencyUnit
		{
			get 
			{
				return _currencyUnit;
			}
			set 
			{
				if (_currencyUnit != value)
				{
					string oldValue = _currencyUnit;
					_currencyUnit = value;
					Validate();
					FirePropertyChanged("CurrencyUnit");
				}
			}
		}
		
		private void ValidateCurrencyUnit()
		{
		    string errorMessage = null;
			SetValidationError("CurrencyUnit", errorMessage);
		}

		public EarnedValueKind EarnedValueKindAsEnum
		{
			get
			{
				return (EarnedValueKind)_earnedValueKind;
			}
			set
			{
				// Converts the enum to its underlying number before comparing, so assigning the
				// kind that is already stored changes nothing and raises no notification.
				long newValue = (long)value;
				if (_earnedValueKind != newValue)
				{
					long oldValue = _earnedValueKind;
					_earnedValueKind = newValue;
					FirePropertyChanged("EarnedValueKind");
					FirePropertyChanged("EarnedValueKindAsEnum");
					FirePropertyChanged("EarnedValueUnit");
					Validate();
				}
			}
		}		

			public EntityId ActivityId
			{
				get
				{
					return _activityId;
				}
				set 
				{
					// Unlike the other setters, this one always stores and validates the value.
					// Notification fires only when an id appears where there was none, or when the
					// new id differs from the old one ignoring version. Example: replacing an id
					// with the same entity at another version swaps the stored object without
					// announcing it.
					EntityId oldValue = _activityId;
					_activityId = value;
					Validate();
					if ((oldValue == null && _activityId != null)
						|| (oldValue != null && !oldValue.EqualsIgnoreVersion(_activityId)))
					{
						FirePropertyChanged("ActivityId"); 
					}
				}
			}
		
		private void ValidateEarnedValueKindAsEnum()
		{
		    string errorMessage = null;
			SetValidationError("EarnedValueKindAsEnum", errorMessage);
		}
		
		private void ValidateActivityId()
		{
		    string errorMessage = null;
			SetValidationError("ActivityId", errorMessage);
		}

		/// <summary>
		/// The Costs kind shows the loaded currency unit. Every other kind, including numbers
		/// outside the enum, gets the localized person-days short unit.
		/// </summary>
		public string EarnedValueUnit
		{
			get
			{
				if (EarnedValueKindAsEnum == ActivityViewDatas.Enums.EarnedValueKind.Costs)
				{
					return CurrencyUnit;
				}
				return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_ShortUnit_PersonDays");
			}
		}

		/// <summary>
		/// This and the label properties below follow the same rule: the costs text for the Costs
		/// kind and the workload text otherwise, looked up again on each read.
		/// </summary>
		public string PlannedValueLocalization
		{
			get
			{
				if (EarnedValueKindAsEnum == ActivityViewDatas.Enums.EarnedValueKind.Costs) return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_PlannedValueCosts");
				return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_PlannedValueWorkload");
			}
		}

		public string ActualValueLocalization
		{
			get
			{
				if (EarnedValueKindAsEnum == ActivityViewDatas.Enums.EarnedValueKind.Costs) return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_ActualValueCosts");
				return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_ActualValueWorkload");
			}
		}

		public string EarnedValueLocalization
		{
			get
			{
				if (EarnedValueKindAsEnum == ActivityViewDatas.Enums.EarnedValueKind.Costs) return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_EarnedValueCosts");
				return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_EarnedValueWorkload");
			}
		}

		public string EstimateAtCompleteLocalization
		{
			get
			{
				if (EarnedValueKindAsEnum == ActivityViewDatas.Enums.EarnedValueKind.Costs) return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_EstimateAtCompleteCosts");
				return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_EstimateAtCompleteWorkload");
			}
		}
	}
}
