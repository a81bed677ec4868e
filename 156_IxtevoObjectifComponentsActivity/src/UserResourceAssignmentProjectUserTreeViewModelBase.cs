/*
 * Represents one project row in a user resource assignment tree grid. It holds project fields,
 * child activity resource rows, per-day workload rows and extra rows, and exposes fields by string
 * name through an indexer for grid columns. Loading from view data copies the fields and child
 * collections. Then, when an ancestor UserResourceAssignmentViewModel exists, it rebuilds a
 * day-offset map over that ancestor's interval and adds zero-hour placeholder days for offsets no
 * loaded workload covers. Removing or resetting activity resources calls RefreshWorkloads, which
 * zeroes planned time on days outside the remaining activities' combined span. Most setters
 * validate and then raise both their own name and "Item[]" so that cells bound through the indexer
 * update.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.VisualBasic;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(UserResourceAssignmentProjectUserTreeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Extended | SupportedExtendedViewModelCommandKind.GenericDynamic)]	public class UserResourceAssignmentProjectUserTreeViewModel : ValidatingViewModel
	{
		/// <summary>
		/// The list always holds exactly one entry, ProjectId, even when that id is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			return new List<EntityId>() { ProjectId };
		}
		//Custom code for ActivityWorkingTimePerDay
		public Dictionary<int, ActivityResourceWorkloadPerDayViewModel> ActivityWorkingTimePerDayByDate
		{
			get { return _activityWorkingTimePerDayByDate; }
		}

		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}
		ObservableCompositeList _subElements;
		/// <summary>
		/// The composite list wraps only ActivityResources; workload days and additional child rows
		/// are not part of SubElements.
		/// </summary>
		void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
			_subElements.AddList(ActivityResources);
		}
		Dictionary<int, ActivityResourceWorkloadPerDayViewModel> _activityWorkingTimePerDayByDate = new Dictionary<int, ActivityResourceWorkloadPerDayViewModel>();

		/// <summary>
		/// The read-only wrappers must exist before InitSubElements, which adds ActivityResources
		/// to the composite list. The handler is attached so that later removals and resets refresh
		/// the workload days.
		/// </summary>
		public UserResourceAssignmentProjectUserTreeViewModel()
		{
			ActivityResources = new ReadOnlyObservableCollection<ResourceAssignmentActivityResourceTreeViewModel>(_activityResources);
			WorkloadsPerDay = new ReadOnlyObservableCollection<ActivityResourceWorkloadPerDayViewModel>(_workloadsPerDay);
			InitSubElements();
			_activityResources.CollectionChanged += ActivityResources_CollectionChanged;
			this.ObserveChildren(_activityResources);
		}

		readonly ViewModelCollection<ResourceAssignmentActivityResourceTreeViewModel> _activityResources =
			new ViewModelCollection<ResourceAssignmentActivityResourceTreeViewModel>();
		readonly ViewModelCollection<ViewModel> _additionalChildRows =
			new ViewModelCollection<ViewModel>();
		readonly ViewModelCollection<ActivityResourceWorkloadPerDayViewModel> _workloadsPerDay =
			new ViewModelCollection<ActivityResourceWorkloadPerDayViewModel>();

		/// <summary>
		/// Only Reset and Remove trigger a refresh. Additions leave workload days untouched until
		/// the next fill.
		/// </summary>
		private void ActivityResources_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Reset || e.Action == NotifyCollectionChangedAction.Remove)
			{
				RefreshWorkloads();
			}
		}

		/// <summary>
		/// Name of the project
		/// </summary>
		/// <category>Default</category>
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					// Add custom code before here if needed.
					_name = value;
					// Add custom code after here if needed.
					Validate();
					FirePropertyChanged("Name");
					//Workaround to making grid refresh correctly, Indexer is also basically a series of properties.
					FirePropertyChanged("Item[]");
				}
			}
		}
		string _name;

		public ReadOnlyObservableCollection<ResourceAssignmentActivityResourceTreeViewModel> ActivityResources { get; private set; }
		/// <summary>
		/// When localInitialization is true, the child is built here and initialised with this
		/// row's EntityId and this row as parent. Otherwise the view model service creates it. In
		/// both cases it is added with this row as owner.
		/// </summary>
		public ResourceAssignmentActivityResourceTreeViewModel CreateItemInActivityResources(bool localInitialization)
		{
			ResourceAssignmentActivityResourceTreeViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new ResourceAssignmentActivityResourceTreeViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<ResourceAssignmentActivityResourceTreeViewModel>(this);
			}
			_activityResources.Add(this, viewModel);
			return viewModel;
		}
		public void RemoveItemFromActivityResources(ResourceAssignmentActivityResourceTreeViewModel item)
		{
			_activityResources.Remove(item);
		}

		/// <summary>
		/// Additional values for grid's columns
		/// </summary>
		/// <category>Default</category>
		public Dictionary<string, object> AdditionalValues
		{
			get { return _additionalValues; }
			private set
			{
				if (_additionalValues != value)
				{
					_additionalValues = value;
					Validate();
					FirePropertyChanged("AdditionalValues");
					//Workaround to making grid refresh correctly, Indexer is also basically a series of properties.
					FirePropertyChanged("Item[]");
				}
			}
		}
		Dictionary<string, object> _additionalValues;

		/// <summary>
		/// Indexer to use with grid
		/// </summary>
		public object this[string index]
		{
			// AdditionalValues is checked first, so an additional entry keyed "Name" shadows the
			// Name property. A name that matches neither an entry nor a property returns null.
			get
			{
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
					return _additionalValues[index];
				if (index == "StereoTypeHierarchy") return StereoTypeHierarchy;
				if (index == "ProjectKind") return ProjectKind;
				if (index == "ProjectId") return ProjectId;
				if (index == "StereoTypeName") return StereoTypeName;
				if (index == "StereoTypeId") return StereoTypeId;
				if (index == "Name") return Name;
				if (index == "TimeStamp") return TimeStamp;
				if (index == "ProjectStatus") return ProjectStatus;
				return null;
			}
			// Known names cast the value to the property's type, so a value of the wrong type
			// throws InvalidCastException. "TimeStamp" has no branch here, so setting it stores an
			// additional value, which the getter then returns ahead of the property.
			set
			{
				if (index == "StereoTypeHierarchy") { StereoTypeHierarchy = (string)value; return; }
				if (index == "ProjectKind") { ProjectKind = (ProjectKind)value; return; }
				if (index == "ProjectId") { ProjectId = (EntityId)value; return; }
				if (index == "StereoTypeName") { StereoTypeName = (string)value; return; }
				if (index == "StereoTypeId") { StereoTypeId = (EntityId)value; return; }
				if (index == "Name") { Name = (string)value; return; }
				if (index == "ProjectStatus") { ProjectStatus = (ProjectStatusKind)value; return; }
				// Names that match no property land here; AdditionalValues is created when it was
				// never assigned.
				_additionalValues ??= new Dictionary<string, object>();
				_additionalValues[index] = value;
				FirePropertyChanged("Item[]");
			}
		}
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows { get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); } }
		/// <summary>
		/// Tree grid children are the activity resources followed by the additional rows. Workload
		/// days are left out, unlike in GetChildren.
		/// </summary>
		public List<ViewModel> GetTreeGridChildRows()
		{
			List<ViewModel> children = new List<ViewModel>();
			children.AddRange(_activityResources.Cast<ViewModel>());
			children.AddRange(_additionalChildRows.Cast<ViewModel>());
			return children;
		}

		protected override void Validate()
		{
			ValidateName();
			ValidateActivityResources();
			ValidateAdditionalValues();
			ValidateWorkloadsPerDay();
			ValidateStereoTypeHierarchy();
			ValidateProjectKind();
			ValidateProjectId();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateIsExpanded();
			ValidateTimeStamp();
			ValidateProjectStatus();
		}

		private void ValidateAdditionalValues()
		{
			string error = null;
			SetValidationError("AdditionalValues", error);
		}

		/// <summary>
		/// The base children come first, then activity resources, workload days and additional
		/// rows, in that order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_activityResources.Cast<ViewModel>());
			children.AddRange(_workloadsPerDay.Cast<ViewModel>());
			children.AddRange(_additionalChildRows.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// The child is routed by property name, and SetParentViewModel runs after every branch,
		/// including the base fallback.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ActivityResources")
			{
				_activityResources.Add((ResourceAssignmentActivityResourceTreeViewModel)childViewModel);
			}
			else if (propertyName == "WorkloadsPerDay")
			{
				_workloadsPerDay.Add((ActivityResourceWorkloadPerDayViewModel)childViewModel);
			}
			else if (propertyName == "AdditionalChildRows")
			{
				_additionalChildRows.Add(childViewModel);
			}
			else
				base.AddChild(childViewModel, propertyName);

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Scalar fields and child collections are copied before the day map is built, because
		/// UpdateWorkloadPerDayFromExistingWorkingTimes reads the freshly loaded WorkloadsPerDay.
		/// Without an ancestor UserResourceAssignmentViewModel, the map is only cleared.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			UserResourceAssignmentProjectUserTreeViewData viewDataTyped = (UserResourceAssignmentProjectUserTreeViewData)viewData;
			StereoTypeHierarchy = viewDataTyped.StereoTypeHierarchy;
			ProjectKind = viewDataTyped.ProjectKind;
			ProjectId = viewDataTyped.ProjectId;
			StereoTypeName = viewDataTyped.StereoTypeName;
			StereoTypeId = viewDataTyped.StereoTypeId;
			Name = viewDataTyped.Name;
			TimeStamp = viewDataTyped.TimeStamp;
			ProjectStatus = viewDataTyped.ProjectStatus;
			_activityResources.CopyFromViewDataCollection(this, viewDataTyped.ActivityResources);
			_workloadsPerDay.CopyFromViewDataCollection(this, viewDataTyped.WorkloadsPerDay);
			_additionalChildRows.CopyFromViewDataCollection(this, viewDataTyped.AdditionalChildRows);
			AdditionalValues = viewDataTyped.AdditionalValues;

			var parentrow = ViewModelNavigationService.FindParentViewModel<UserResourceAssignmentViewModel>(this);
			if (parentrow != null)
			{
				FillWorkloadsPerDayViewModels(parentrow.IntervalStartDate, parentrow.IntervalEndDate);
			}
			else
			{
				_activityWorkingTimePerDayByDate.Clear();
			}
			// The skipped-update flag is reset only when the parent is a user tree row that is not
			// itself refreshing.
			if (_parentUpdateSkipped && ParentViewModel is UserResourceAssignmentUserTreeViewModel && !ParentViewModel.IsRefreshing) { _parentUpdateSkipped = false; }
		}
		bool _parentUpdateSkipped = false;

		/// <summary>
		/// Walks calendar days inclusively and ignores time of day. A start on day D at 15:00 and
		/// an end on D+2 at 09:00 give offsets 0, 1 and 2. An end date before the start date
		/// creates nothing.
		/// </summary>
		private void CreateNewWorkloadViewModelsForInterval(DateTime intervalStart, DateTime intervalEnd)
		{
			DateTime date = intervalStart.Date;
			while (date <= intervalEnd.Date)
			{
				int index = (date.Date - intervalStart.Date).Days;
				// Existing offsets keep their loaded workload; only missing days get a
				// placeholder.
				if (!_activityWorkingTimePerDayByDate.ContainsKey(index))
				{
					var workloadViewModel = new ActivityResourceWorkloadPerDayViewModel();
					workloadViewModel.InitNew(EntityId, this);
					workloadViewModel.Date = date;
					workloadViewModel.TotalPlannedWorkingTime = 0;
					workloadViewModel.AvailableWorkingTime = 0;
					// Placeholders carry zero hours and are marked out of interval until real data
					// replaces them.
					workloadViewModel.IsOutOfActivityStartEndInterval = true;
					_workloadsPerDay.Add(workloadViewModel);
					_activityWorkingTimePerDayByDate.Add(index, workloadViewModel);
				}
				date = date.Date.AddDays(1);
			}
		}

		/// <summary>
		/// Rebuilds the map from the loaded workload rows, keyed by day offset from intervalStart.
		/// Days before the start get negative keys, and two rows on the same date make
		/// Dictionary.Add throw ArgumentException.
		/// </summary>
		private void UpdateWorkloadPerDayFromExistingWorkingTimes(DateTime intervalStart)
		{
			// The map is cleared only when there are loaded rows. With an empty WorkloadsPerDay,
			// earlier entries stay in place.
			if (WorkloadsPerDay.Any())
			{
				_activityWorkingTimePerDayByDate.Clear();
			}

			foreach (var item in WorkloadsPerDay)
			{
				_activityWorkingTimePerDayByDate.Add((item.Date.Date - intervalStart.Date).Days, item);
			}

			// When this row is refreshing and its parent is a user tree row that is not
			// refreshing, the parent is refreshed through the view model service.
			if (!_parentUpdateSkipped && IsRefreshing && ParentViewModel is UserResourceAssignmentUserTreeViewModel && !ParentViewModel.IsRefreshing)
			{
				ViewModelService.RefreshViewModel(ParentViewModel);
			}
			else if (ParentViewModel is UserResourceAssignmentUserTreeViewModel && !ParentViewModel.IsRefreshing)
			{
				_parentUpdateSkipped = false;
			}
		}

		/// <summary>
		/// The map must be rebuilt from existing rows first so that
		/// CreateNewWorkloadViewModelsForInterval fills only the gaps. The notification then lets
		/// bindings on the dictionary re-read it.
		/// </summary>
		public void FillWorkloadsPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
		{
			UpdateWorkloadPerDayFromExistingWorkingTimes(intervalStart);

			CreateNewWorkloadViewModelsForInterval(intervalStart, intervalEnd);

			FirePropertyChanged("ActivityWorkingTimePerDayByDate");
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			UserResourceAssignmentProjectUserTreeViewData viewDataTyped = (UserResourceAssignmentProjectUserTreeViewData)viewData;
			viewDataTyped.ProjectKind = ProjectKind;
			viewDataTyped.ProjectId = ProjectId;
			viewDataTyped.StereoTypeName = StereoTypeName;
			viewDataTyped.StereoTypeId = StereoTypeId;
			viewDataTyped.Name = Name;
			viewDataTyped.ProjectStatus = ProjectStatus;
			viewDataTyped.ActivityResources = _activityResources.GetViewDataCollection<ResourceAssignmentActivityResourceTreeViewData>();
			viewDataTyped.WorkloadsPerDay = _workloadsPerDay.GetViewDataCollection<ActivityResourceWorkloadPerDayViewData>();
			viewDataTyped.AdditionalValues = AdditionalValues;
		}

		/// <summary>
		/// Yields up to three ids in a fixed order, skipping any that are null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
				yield return this.EntityId;
			if (ProjectId != null)
				yield return ProjectId;
			if (StereoTypeId != null)
				yield return StereoTypeId;
		}

		/// <summary>
		/// Each activity resource fills its own days for the interval first, then this row rebuilds
		/// its workload days for the same interval.
		/// </summary>
		internal void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
		{
			foreach (var activityResource in ActivityResources)
			{
				activityResource.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
			}
			FillWorkloadsPerDayViewModels(intervalStart, intervalEnd);
		}

		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}

		public ReadOnlyObservableCollection<ActivityResourceWorkloadPerDayViewModel> WorkloadsPerDay { get; private set; }
		/// <summary>
		/// Follows the same creation rule as CreateItemInActivityResources, but for workload day
		/// rows.
		/// </summary>
		public ActivityResourceWorkloadPerDayViewModel CreateItemInWorkloadsPerDay(bool localInitialization)
		{
			ActivityResourceWorkloadPerDayViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new ActivityResourceWorkloadPerDayViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<ActivityResourceWorkloadPerDayViewModel>(this);
			}
			_workloadsPerDay.Add(this, viewModel);
			return viewModel;
		}
		public void RemoveItemFromWorkloadsPerDay(ActivityResourceWorkloadPerDayViewModel item)
		{
			_workloadsPerDay.Remove(item);
		}

		/// <summary>
		/// With no activity resources left, WorkloadsPerDay is emptied, but the map keeps its
		/// objects and zeroes and flags each of them. Otherwise only days outside the span from the
		/// earliest start to the latest end lose planned time. For activities covering days 3 to 5,
		/// days 2 and 6 are zeroed and flagged, while days 3 to 5 keep their values and their flag.
		/// </summary>
		internal void RefreshWorkloads()
		{
			if (ActivityResources.Count == 0)
			{
				_workloadsPerDay.Clear();
				foreach (var entry in _activityWorkingTimePerDayByDate)
				{
					entry.Value.AvailableWorkingTime = 0;
					entry.Value.TotalPlannedWorkingTime = 0;
					entry.Value.IsOutOfActivityStartEndInterval = true;
				}
				return;
			}

			DateTime earliestStart = ActivityResources.Min(cur => cur.ActivityStartDate);
			DateTime latestEnd = ActivityResources.Max(cur => cur.ActivityEndDate);
			foreach (var entry in _activityWorkingTimePerDayByDate)
			{
				var workload = entry.Value;
				if (workload == null)
					continue;
				// Comparison is by calendar date, so a workload at any time on the latest end date
				// still counts as inside.
				bool outsideInterval = workload.Date.Date < earliestStart.Date || workload.Date.Date > latestEnd.Date;
				if (outsideInterval)
				{
					workload.TotalPlannedWorkingTime = 0;
					workload.IsOutOfActivityStartEndInterval = true;
				}
			}
		}

		private void ValidateProjectId()
		{
			string error = null;
			SetValidationError("ProjectId", error);
		}

		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
					FirePropertyChanged("Item[]");
				}
			}
		}
		string _stereoTypeHierarchy;

		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					Validate();
					FirePropertyChanged("StereoTypeName");
					FirePropertyChanged("Item[]");
				}
			}
		}
		string _stereoTypeName;

		private void ValidateStereoTypeHierarchy()
		{
			string error = null;
			SetValidationError("StereoTypeHierarchy", error);
		}

		/// <summary>
		/// Always stores and validates. StereoTypeId is raised only when the id changes without
		/// regard to version, so an id that differs only in version raises just "Item[]".
		/// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
				EntityId previous = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				bool changed = (previous == null && _stereoTypeId != null)
					|| (previous != null && !previous.EqualsIgnoreVersion(_stereoTypeId));
				if (changed)
					FirePropertyChanged("StereoTypeId");
				FirePropertyChanged("Item[]");
			}
		}
		EntityId _stereoTypeId;

		private void ValidateProjectKind()
		{
			string error = null;
			SetValidationError("ProjectKind", error);
		}

		public ProjectKind ProjectKind
		{
			get { return _projectKind; }
			set
			{
				if (_projectKind != value)
				{
					_projectKind = value;
					Validate();
					FirePropertyChanged("ProjectKind");
					FirePropertyChanged("Item[]");
				}
			}
		}
		ProjectKind _projectKind;

		private void ValidateStereoTypeName()
		{
			string error = null;
			SetValidationError("StereoTypeName", error);
		}

		/// <summary>
		/// Follows the same rule as StereoTypeId: the value is always stored, the comparison
		/// ignores version, and "Item[]" fires on every assignment.
		/// </summary>
		public EntityId ProjectId
		{
			get { return _projectId; }
			set
			{
				EntityId previous = _projectId;
				_projectId = value;
				Validate();
				bool changed = (previous == null && _projectId != null)
					|| (previous != null && !previous.EqualsIgnoreVersion(_projectId));
				if (changed)
					FirePropertyChanged("ProjectId");
				FirePropertyChanged("Item[]");
			}
		}
		EntityId _projectId;

		private void ValidateStereoTypeId()
		{
			string error = null;
			SetValidationError("StereoTypeId", error);
		}

		private void ValidateActivityResources()
		{
			string error = null;
			SetValidationError("ActivityResources", error);
		}

		private void ValidateWorkloadsPerDay()
		{
			string error = null;
			SetValidationError("WorkloadsPerDay", error);
		}

		/// <summary>
		/// Auto-property: changing it raises no notification.
		/// </summary>
		public bool IsExpanded { get; set; }

		private void ValidateIsExpanded()
		{
			string error = null;
			SetValidationError("IsExpanded", error);
		}

		public DateTime TimeStamp
		{
			get { return _timeStamp; }
			// Unlike the other setters, this one does not call Validate; it only notifies.
			internal set
			{
				if (_timeStamp != value)
				{
					_timeStamp = value;
					FirePropertyChanged("TimeStamp");
					FirePropertyChanged("Item[]");
				}
			}
		}
		DateTime _timeStamp;

		private void ValidateTimeStamp()
		{
			string error = null;
			SetValidationError("TimeStamp", error);
		}

		public ProjectStatusKind ProjectStatus
		{
			get { return _projectStatus; }
			set
			{
				if (_projectStatus != value)
				{
					_projectStatus = value;
					Validate();
					FirePropertyChanged("ProjectStatus");
					FirePropertyChanged("Item[]");
				}
			}
		}
		ProjectStatusKind _projectStatus;

		private void ValidateProjectStatus()
		{
			string error = null;
			SetValidationError("ProjectStatus", error);
		}
	}
}
