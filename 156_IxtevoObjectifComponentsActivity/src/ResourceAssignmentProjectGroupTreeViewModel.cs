/*
 * Backs one project-group row of a resource-assignment tree grid. It holds the row's
 * activity-resource child rows, per-day workload rows, extra child rows and a string-keyed bag of
 * extra values. CopyFromViewData loads all of this from the matching view data and, when an
 * enclosing ProjectResourceActivityAssignmentViewModel exists, indexes the workload rows by day
 * offset from that model's interval, adding zeroed placeholder rows for days that have none.
 * CopyToViewData writes the collections and extra values back. RefreshWorkloads blanks workload
 * rows dated outside the span covered by the activity resources.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModelAttribute(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceAssignmentProjectGroupTreeViewData))]
	public class ResourceAssignmentProjectGroupTreeViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList _subElements;

//INSERT-START:specialProperties

		private System.Collections.Generic.Dictionary<int, ActivityResourceWorkloadPerDayViewModel> _activityWorkingTimePerDayByDate = new System.Collections.Generic.Dictionary<int, ActivityResourceWorkloadPerDayViewModel>();
		public System.Collections.Generic.Dictionary<int, ActivityResourceWorkloadPerDayViewModel> ActivityWorkingTimePerDayByDate
		{
			get            
			{
				return _activityWorkingTimePerDayByDate;
			}
		}

		/// <summary>
		/// Starts as the enumeration value 1 by cast; the setter below raises a change notification
		/// only when the value actually changes.
		/// </summary>
		private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria _subElementsSortCriteria = (Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria) 1;
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}

		public Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }

			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

		/// <summary>
		/// Reads ActivityResources, so it must run after the constructor has created that wrapper;
		/// otherwise a null list would be added.
		/// </summary>
		private void InitSubElements()
		{
			_subElements = new Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList();
			_subElements.AddList(ActivityResources);
		}

		private System.Collections.Generic.Dictionary<string, object> _additionalValues;
		public System.Collections.Generic.Dictionary<string, object> AdditionalValues
		{
			get { return _additionalValues; }

			// Compares by reference, so assigning a different dictionary with equal contents still
			// revalidates and notifies. "Item[]" makes bindings on the indexer re-read every key.
			private set
			{
				if (!(ReferenceEquals(_additionalValues, value)))
				{
					Dictionary<string, object> oldValue = _additionalValues;

					_additionalValues = value;

					Validate();
					FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// Dictionary entries win over the built-in keys: if AdditionalValues holds "Name", that
		/// entry is returned instead of the Name property. Unknown keys give null. A null key
		/// throws from ContainsKey once the dictionary exists.
		/// </summary>
		public object this[string index]
		{
			get
			{
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}

				if (index == "Name")
				{
					return Name;
				}

				if (index == "TimeStamp")
				{
					return TimeStamp;
				}

				return null;
			}

			set
			{
				// The setter writes straight into the dictionary, creating it first when
				// AdditionalValues has not been set. It does not run validation.
				if (_additionalValues == null)
				{
					_additionalValues = new System.Collections.Generic.Dictionary<string, object>();
				}
				_additionalValues[index] = value;
				FirePropertyChanged("Item[]");
			}
		}

		private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
		/// <summary>
		/// Each read builds a new read-only wrapper over the same live collection, so two reads are
		/// never the same instance.
		/// </summary>
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
		{
			get
			{
				return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
			}
		}

		/// <summary>
		/// Lists activity-resource rows first, then the extra rows. Unlike GetChildren, it leaves
		/// out the workload rows.
		/// </summary>
		public List<ViewModel> GetTreeGridChildRows()
		{
			var result = new List<ViewModel>();
			result.AddRange(_activityResources.Cast<ViewModel>());
			result.AddRange(_additionalChildRows.Cast<ViewModel>());

			return result;
		}

		protected override void Validate()
		{
			ValidateAdditionalValues();
			ValidateName();
			ValidateActivityResources();
			ValidateWorkloadsPerDay();
			ValidateSubElementsSortCriteria();
			ValidateIsExpanded();
			ValidateTimeStamp();
		}

		/// <summary>
		/// Each Validate* member in this class clears its property's error by passing null; none of
		/// them produces a message.
		/// </summary>
		private void ValidateAdditionalValues()
		{
			String errorMessage = null;
			SetValidationError("AdditionalValues", errorMessage);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if the view data is of any other type.
			var typedViewData = (Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceAssignmentProjectGroupTreeViewData) viewData;
			Name = typedViewData.Name;
			TimeStamp = typedViewData.TimeStamp;
			_activityResources.CopyFromViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceAssignmentActivityResourceTreeViewData>(this, typedViewData.ActivityResources);
			_workloadsPerDay.CopyFromViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceWorkloadPerDayViewData>(this, typedViewData.WorkloadsPerDay);
			_additionalChildRows.CopyFromViewDataCollection<ViewData>(this, typedViewData.AdditionalChildRows);
			// Assigned last, because this setter runs Validate and should see the collections
			// already loaded.
			AdditionalValues = typedViewData.AdditionalValues;

			// Filling needs an enclosing assignment model for the interval dates. It also requires
			// that the direct parent is that type and is not refreshing. With no enclosing model,
			// only the day index is cleared; the workload rows themselves stay.
			var projAssignment = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelNavigationService.FindParentViewModel<ProjectResourceActivityAssignmentViewModel>(this);
			if (projAssignment != null)
			{
				if (!_parentUpdateSkipped && ParentViewModel is ProjectResourceActivityAssignmentViewModel && !ParentViewModel.IsRefreshing)
				{
					FillWorkloadsPerDayViewModels(projAssignment.IntervalStartDate, projAssignment.IntervalEndDate);
				}
			}
			else
			{
				_activityWorkingTimePerDayByDate.Clear();
			}

			// After an in-call fill (which sets the flag), or after one external fill followed by
			// this call, the flag is reset here. So exactly one copy is skipped after an outside
			// fill, and the next copy can fill again.
			if (_parentUpdateSkipped && ParentViewModel is ProjectResourceActivityAssignmentViewModel && !ParentViewModel.IsRefreshing)
			{
				_parentUpdateSkipped = false;
			}
		}

		private bool _parentUpdateSkipped;

		/// <summary>
		/// Keys are whole days from the start date, ignoring time of day: a start on day D and an
		/// end two days later give keys 0, 1 and 2. If the end is before the start, nothing is
		/// created. Only days missing from the index get a placeholder.
		/// </summary>
		private void CreateNewWorkloadViewModelsForInterval(DateTime intervalStart, DateTime intervalEnd)
		{
			var intDate = intervalStart.Date;
			while (intDate <= intervalEnd.Date)
			{
				var key = (intDate.Date - intervalStart.Date).Days;
				if (!_activityWorkingTimePerDayByDate.ContainsKey(key))
				{
					var wlvm = new ActivityResourceWorkloadPerDayViewModel();
					wlvm.InitNew(EntityId, this);
					wlvm.Date = intDate;
					// Placeholders start with zero times and are flagged as outside the activity
					// interval. They are added to WorkloadsPerDay, so later fills index them as
					// existing rows.
					wlvm.TotalPlannedWorkingTime = 0.0;
					wlvm.AvailableWorkingTime = 0.0;
					wlvm.IsOutOfActivityStartEndInterval = true;
					_workloadsPerDay.Add(wlvm);
					_activityWorkingTimePerDayByDate.Add(key, wlvm);
				}

				intDate = intDate.Date.AddDays(1);
			}
		}

		/// <summary>
		/// Rebuilds the index from every current workload row. Rows dated before the start get
		/// negative keys. Two rows on the same calendar day make Dictionary.Add throw
		/// ArgumentException.
		/// </summary>
		private void UpdateWorkloadPerDayFromExistingWorkingTimes(DateTime intervalStart)
		{
			_activityWorkingTimePerDayByDate.Clear();
			foreach (var awtpd in WorkloadsPerDay)
			{
				var key = (awtpd.Date.Date - intervalStart.Date).Days;
				_activityWorkingTimePerDayByDate.Add(key, awtpd);
			}

			// Tells the next CopyFromViewData not to refill.
			_parentUpdateSkipped = true;
		}

		public void FillWorkloadsPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
		{
			// Existing rows are indexed first so the next step creates placeholders only for
			// uncovered days.
			UpdateWorkloadPerDayFromExistingWorkingTimes(intervalStart);
			CreateNewWorkloadViewModelsForInterval(intervalStart, intervalEnd);

			FirePropertyChanged("ActivityWorkingTimePerDayByDate");
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var typedViewData = (Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceAssignmentProjectGroupTreeViewData) viewData;
			typedViewData.ActivityResources = _activityResources.GetViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceAssignmentActivityResourceTreeViewData>();
			typedViewData.WorkloadsPerDay = _workloadsPerDay.GetViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceWorkloadPerDayViewData>();
			typedViewData.AdditionalValues = AdditionalValues;
		}

		/// <summary>
		/// Yields nothing while EntityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
//INSERT-END:specialProperties

		public ResourceAssignmentProjectGroupTreeViewModel() 
		{
//INSERT-START:specialInitialization
			ActivityResources = new ReadOnlyObservableCollection<ResourceAssignmentActivityResourceTreeViewModel>(_activityResources);
			// Both read-only wrappers must exist before InitSubElements runs.
			WorkloadsPerDay = new ReadOnlyObservableCollection<ActivityResourceWorkloadPerDayViewModel>(_workloadsPerDay);
			InitSubElements();
//INSERT-END:specialInitialization
			ObserveChildren<ResourceAssignmentActivityResourceTreeViewModel>(_activityResources);
		}

		private string _name;
		/// <summary>
		/// Hides the base Name. The setter also raises "Item[]" because the indexer exposes Name.
		/// </summary>
		public new string Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					String oldValue = _name;

					_name = value;

					FirePropertyChanged("Name");
					FirePropertyChanged("Item[]");
				}
			}
		}

		private readonly ViewModelCollection<ResourceAssignmentActivityResourceTreeViewModel> _activityResources = new ViewModelCollection<ResourceAssignmentActivityResourceTreeViewModel>();
		public ReadOnlyObservableCollection<ResourceAssignmentActivityResourceTreeViewModel> ActivityResources { get; private set; }

		/// <summary>
		/// When true, the item is initialised here with this row's EntityId and this row as parent.
		/// Otherwise ViewModelService builds it, with 0 and null as arguments. Either way it is
		/// added with this row as owner.
		/// </summary>
		public ResourceAssignmentActivityResourceTreeViewModel CreateItemInActivityResources(bool localInitialization)
		{
			ResourceAssignmentActivityResourceTreeViewModel item;
			if (localInitialization == true)
			{
				item = new ResourceAssignmentActivityResourceTreeViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<ResourceAssignmentActivityResourceTreeViewModel>(this, 0, null);
			}
			_activityResources.Add(this, item);
			return item;
		}

		public void RemoveItemFromActivityResources(ResourceAssignmentActivityResourceTreeViewModel item)
		{
			_activityResources.Remove(item);
		}

		private void ValidateName()
		{
			String errorMessage = null;
			SetValidationError("Name", errorMessage);
		}

		/// <summary>
		/// Unlike GetTreeGridChildRows, this includes the workload rows after the base children.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_activityResources.Cast<ViewModel>());
			result.AddRange(_workloadsPerDay.Cast<ViewModel>());
			result.AddRange(_additionalChildRows.Cast<ViewModel>());

			return result;
		}

		/// <summary>
		/// Routes by property name; any other name goes to the base class. The casts throw if the
		/// child is of the wrong type.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ActivityResources")
			{
				_activityResources.Add((ResourceAssignmentActivityResourceTreeViewModel) childViewModel);
			}
			else if (propertyName == "WorkloadsPerDay")
			{
				_workloadsPerDay.Add((ActivityResourceWorkloadPerDayViewModel) childViewModel);
			}
			else if (propertyName == "AdditionalChildRows")
			{
				_additionalChildRows.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// Runs for every branch, including the base one, so each added child points back to
			// this row.
			childViewModel.SetParentViewModel(this);
		}

		private readonly ViewModelCollection<ActivityResourceWorkloadPerDayViewModel> _workloadsPerDay = new ViewModelCollection<ActivityResourceWorkloadPerDayViewModel>();
		public ReadOnlyObservableCollection<ActivityResourceWorkloadPerDayViewModel> WorkloadsPerDay { get; private set; }

		public ActivityResourceWorkloadPerDayViewModel CreateItemInWorkloadsPerDay(bool localInitialization)
		{
			ActivityResourceWorkloadPerDayViewModel item;
			if (localInitialization == true)
			{
				item = new ActivityResourceWorkloadPerDayViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<ActivityResourceWorkloadPerDayViewModel>(this, 0, null);
			}
			_workloadsPerDay.Add(this, item);
			return item;
		}

		public void RemoveItemFromWorkloadsPerDay(ActivityResourceWorkloadPerDayViewModel item)
		{
			_workloadsPerDay.Remove(item);
		}
//INSERT-START:specialMethod

		internal void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
		{
			// Each activity-resource child fills its own per-day rows first; this row's own day
			// index is rebuilt afterwards.
			foreach (var relvm in ActivityResources)
			{
				relvm.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
			}
			
			FillWorkloadsPerDayViewModels(intervalStart, intervalEnd);
		}

//INSERT-END:specialMethod

		private void ValidateSubElementsSortCriteria()
		{
			String errorMessage = null;
			SetValidationError("SubElementsSortCriteria", errorMessage);
		}

//INSERT-START:specialMethods
		internal void RefreshWorkloads()
		{
			if (ActivityResources.Count == 0)
			{
				_workloadsPerDay.Clear();
				foreach (KeyValuePair<int, ActivityResourceWorkloadPerDayViewModel> kv in _activityWorkingTimePerDayByDate)
				{
					kv.Value.AvailableWorkingTime = 0.0;
					kv.Value.TotalPlannedWorkingTime = 0.0;
					kv.Value.IsOutOfActivityStartEndInterval = true;
				}
			}
			else
			{
				// The span runs from the earliest start to the latest end across all resources:
				// spans of days 3 to 5 and 4 to 8 give days 3 to 8.
				var minDate = ActivityResources.Min(ar => ar.ActivityStartDate);
				var maxDate = ActivityResources.Max(ar => ar.ActivityEndDate);
				foreach (KeyValuePair<int, ActivityResourceWorkloadPerDayViewModel> kv in _activityWorkingTimePerDayByDate)
				{
					// Only rows outside the span are changed. Rows inside it keep their current
					// values and flag; nothing here sets the flag back to false.
					if (kv.Value != null && (kv.Value.Date.Date < minDate.Date || kv.Value.Date.Date > maxDate.Date))
					{
						kv.Value.AvailableWorkingTime = 0.0;
						kv.Value.TotalPlannedWorkingTime = 0.0;
						kv.Value.IsOutOfActivityStartEndInterval = true;
					}
				}
			}
		}
//INSERT-END:specialMethods

		private void ValidateActivityResources()
		{
			String errorMessage = null;
			SetValidationError("ActivityResources", errorMessage);
		}

		private void ValidateWorkloadsPerDay()
		{
			String errorMessage = null;
			SetValidationError("WorkloadsPerDay", errorMessage);
		}

		public Boolean IsExpanded { get; set; }
		private void ValidateIsExpanded()
		{
			String errorMessage = null;
			SetValidationError("IsExpanded", errorMessage);
		}

		/// <summary>
		/// The setter raises "Item[]" as well, since the indexer exposes TimeStamp.
		/// </summary>
		private DateTime _timeStamp;
		public DateTime TimeStamp
		{
			get { return _timeStamp; }
			internal set
			{
				if (_timeStamp != value)
				{
					DateTime oldValue = _timeStamp;

					_timeStamp = value;

					FirePropertyChanged("TimeStamp");
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateTimeStamp()
		{
			String errorMessage = null;
			SetValidationError("TimeStamp", errorMessage);
		}
	}
}
