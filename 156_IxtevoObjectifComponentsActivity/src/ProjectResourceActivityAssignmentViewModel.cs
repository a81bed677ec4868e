/*
 * Shows a project, its project users, project groups and resource requests as a tree grid with one
 * column per day of a date interval, and keeps that interval, the day columns and the children's
 * per-day working times in step. CopyFromViewData loads the children from view data and then
 * either picks a starting week from the activity dates or rebuilds the columns for the interval
 * already held. Interval changes from the two date setters or SetIntervalDates end in
 * UpdateGridColumns, which adds, renames or removes day columns and pushes the interval to every
 * child. SubElements joins four lists into one tree source. The single-item project list is kept
 * in sync by the FirePropertyChanged override. Rows are re-sorted whenever a column's sort index
 * or sort order changes.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System;
using System.Linq;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	#region Class ProjectResourceActivityAssignmentViewModel 
	
	/// <summary>
	/// The view model behind ProjectResourceActivityAssignmentViewData. It also serves grid
	/// settings through ISettingsView and sortable tree rows through ISortableTreeGridView.
	/// </summary>
	[ViewModel(typeof(ProjectResourceActivityAssignmentViewData))]
	public class ProjectResourceActivityAssignmentViewModel : ValidatingViewModel
			, Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition.ISettingsView
			, ISortableTreeGridView
	{
		public DateTime IntervalStartDate 
		{
			get
			{
				return _intervalStartDate;
			}
			
			set
			{
				// The start snaps to the first day of its week as TimeRecordingUtil defines it.
				// The end is then shifted by the same number of days, so the interval keeps its
				// length: moving the start 7 days later also moves the end 7 days later.
				var adaptedStartDate = TimeRecordingUtil.GetFirstDayOfWeek(value);
				var diffDays = (adaptedStartDate.Date - _intervalStartDate.Date).Days;
		
				var newIntervalEndDate = _intervalEndDate.Date.AddDays(diffDays);
		
				//Set dates if new start date is higher than current end date
				if(adaptedStartDate.Date > _intervalEndDate.Date)
				{
					// A start past the current end replaces both dates at once with the
					// length-preserving pair. Returning here keeps the start from being assigned a
					// second time below.
					SetIntervalDates(adaptedStartDate.Date, newIntervalEndDate);
					return;
				}
		
				if (_intervalStartDate != adaptedStartDate)
				{
					_intervalStartDate = adaptedStartDate;
					// The field is already updated, so SetIntervalDates compares only the end. It
					// still rebuilds the columns and raises both change notifications because the
					// shifted end differs from the old one.
					SetIntervalDates(_intervalStartDate.Date, newIntervalEndDate);
					FirePropertyChanged("IntervalStartDate");
				}
			}
		}
		
		public DateTime IntervalEndDate 
		{
			get
			{
				return _intervalEndDate;
			}
			
			set
			{
				// The end snaps to the last day of its week. Only an end before the current start
				// moves the start too, by the same day difference: an end moved 14 days earlier
				// moves the start 14 days earlier. Otherwise the start stays and the interval
				// grows or shrinks.
				var adaptedEndDate = TimeRecordingUtil.GetLastDayOfWeek(value);		
				//Set dates if new end date is lower than current start date
                if (adaptedEndDate.Date < _intervalStartDate.Date)
				{
					var diffDays = (adaptedEndDate.Date - _intervalEndDate.Date).Days;
					SetIntervalDates(_intervalStartDate.Date.AddDays(diffDays), adaptedEndDate.Date);
					return;
				}
		
				if (_intervalEndDate != adaptedEndDate)
				{
					_intervalEndDate = adaptedEndDate;
					UpdateGridColumns();
					FirePropertyChanged("IntervalEndDate");
				}
			}
		}

		/// <summary>
		/// Chooses the week containing today, clamped to the span of all activity dates. If today
		/// is before the first activity start, the first activity week is shown; if it is after the
		/// last activity end, the last activity week is shown. With no activities both bounds are
		/// the current time, so today's week is chosen.
		/// </summary>
		private void SetInitialIntervalDates()
		{
			CalculateActivityDateRange(out var minDate, out var maxDate);

			var today = DateTime.Today;

			DateTime start;
			DateTime end;
			if (today < minDate)
			{
				TimeRecordingUtil.GetFirstAndLastDayOfWeek(minDate, out start, out end);
			}
			else if (today > maxDate)
			{
				TimeRecordingUtil.GetFirstAndLastDayOfWeek(maxDate, out start, out end);
			}
			else
			{
				TimeRecordingUtil.GetFirstAndLastDayOfWeek(today, out start, out end);
			}

			SetIntervalDates(start, end);
		}

		/// <summary>
		/// Used by both date setters and the initial setup. Setting equal dates does nothing, so
		/// there are no column rebuilds and no notifications.
		/// </summary>
		public void SetIntervalDates(DateTime start, DateTime end)
		{
			if (_intervalStartDate == start && _intervalEndDate == end)
			{
				return;
			}
			
			_intervalStartDate = start;
			_intervalEndDate = end;

			UpdateGridColumns();
			
			FirePropertyChanged("IntervalStartDate");
			FirePropertyChanged("IntervalEndDate");			
		}

		/// <summary>
		/// Day column keys are numbered from the interval start, not by calendar date. Shifting the
		/// interval therefore reuses the existing columns and only rewrites their headers. An
		/// inverted interval leaves both the columns and the per-day values untouched.
		/// </summary>
		private void UpdateGridColumns()
		{
			if (_intervalEndDate < _intervalStartDate)
			{
				return;
			}

			var columnsChanged = false;

			// Both ends count: a Monday-to-Sunday interval gives 7 columns, indices 0 to 6.
			var numberOfDateColumns = (_intervalEndDate.Date - _intervalStartDate.Date).Days + 1;
			var columnsAdded = 0;

			for (var i = 0; i < numberOfDateColumns; i++)
			{
				var currKey = $"ActivityWorkingTimePerDayByDate[{i.ToString()}]";
				var currCol = _gridColumns.FirstOrDefault(vm => vm.Key == currKey);
				// Header shows the weekday abbreviation, day and month in the current UI culture.
				var currHeaderValue = string.Format(LocalizationService.GetCurrentCulture(), "{0:ddd, dd.MM.}", _intervalStartDate.AddDays(i).Date);

				if (currCol == null)
				{
					var newColumn = new GridColumnViewModel(currKey, typeof(ActivityWorkingTimePerDayViewModel).AssemblyQualifiedName, currHeaderValue, false);
					newColumn.InitNew(null, this);
					_gridColumns.Add(newColumn);
					columnsAdded++;
					columnsChanged = true;
				}
				else if (currCol.DisplayName != currHeaderValue)
				{
					currCol.SetDisplayName(currHeaderValue);
					columnsChanged = true;
				}
			}

			// The index is the text between the brackets: the key
			// "ActivityWorkingTimePerDayByDate[9]" splits into "ActivityWorkingTimePerDayByDate",
			// "9" and an empty string. Shrinking from 14 to 7 days removes indices 7 through 13.
			var columnsToRemove = _gridColumns.Where(gc =>
				gc.Key.StartsWith("ActivityWorkingTimePerDayByDate") &&
				int.TryParse(gc.Key.Split('[', ']')[1], out var index) &&
				index >= numberOfDateColumns)
				.ToList(); //to list for remove to work

			foreach (var currColToRemove in columnsToRemove)
			{
				_gridColumns.Remove(currColToRemove);
				columnsChanged = true;
			}

			// After additions the collection is cleared and refilled in its current order, so
			// listeners receive a full reset on top of the single add notifications.
			if (columnsAdded > 0)
			{
				var listOfGridColumns = _gridColumns.ToList();
				_gridColumns.Clear();
				foreach (var column in listOfGridColumns)
				{
					_gridColumns.Add(column);
				}
			}

			// Runs even when no column changed, so children always hold values for the current
			// interval.
			FillActivityWorkingTimesPerDayViewModels(_intervalStartDate, _intervalEndDate);
			
			if (columnsChanged)
			{
				FirePropertyChanged("GridColumns");
			}
		}

		/// <summary>
		/// Hands the interval to the project row, when one is set, and to every user, group and
		/// resource request row so each can fill its own per-day view models.
		/// </summary>
		public void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
		{
			if(Project != null)
			{
				Project.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
			}
			
			foreach(var projectUser in ProjectUsers)
			{
				projectUser.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
			}
			
			foreach(var projectGroup in ProjectGroups)
			{
				projectGroup.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
			}
			
			foreach(var resourceRequest in ResourceRequests)
			{
				resourceRequest.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
			}
		}
	
		private DateTime _intervalStartDate;
		private DateTime _intervalEndDate;

		/// <summary>
		/// One flat tree source, in this order: the project, then project users, project groups and
		/// resource requests.
		/// </summary>
		public ObservableCompositeList SubElements => _subElements;

		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
		
		public TreeViewSortCriteria SubElementsSortCriteria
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
		/// The read-only wrappers are added rather than copies, so later additions to or removals
		/// from the underlying collections appear in SubElements. _projectList holds at most the
		/// current project.
		/// </summary>
		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
			_subElements.AddList(_projectList);
			_subElements.AddList(ProjectUsers);
			_subElements.AddList(ProjectGroups);
			_subElements.AddList(ResourceRequests);

			FirePropertyChanged("SubElements");
		}
		
		private ObservableCompositeList _subElements;

		private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

		public ObservableCollection<ResourceAssignmentProjectTreeViewModel> _projectList = new ObservableCollection<ResourceAssignmentProjectTreeViewModel>();

		/// <summary>
		/// The read-only wrappers must exist before InitSubElements, which adds them to the
		/// composite list.
		/// </summary>
		public ProjectResourceActivityAssignmentViewModel()
		{
			ResourceRequests = new ReadOnlyObservableCollection<ResourceAssignmentResourceRequestTreeViewModel>(_resourceRequests);
			ProjectGroups = new ReadOnlyObservableCollection<ResourceAssignmentProjectGroupTreeViewModel>(_projectGroups);
			ProjectUsers = new ReadOnlyObservableCollection<ResourceAssignmentProjectUserTreeViewModel>(_projectUsers);

			InitSubElements();

			_gridColumns.CollectionChanged += _gridColumns_CollectionChanged;
			
			// Whenever a column's SortIndex or SortOrder changes, bindings to GridColumns are
			// refreshed. The rows are re-sorted unless the view model is refreshing.
			_gridColumns.Observe(this, () =>
			{
				FirePropertyChanged("GridColumns");

				if (!IsRefreshing)
				{
					TreeQueryViewModelHelper.SortSubElements(this, GridColumns, nameof(SubElements));
				}
			}, nameof(GridColumnViewModel.SortIndex), nameof(GridColumnViewModel.SortOrder));
			
			ObserveChildren(_resourceRequests);
			ObserveChildren(_projectGroups);
			ObserveChildren(_projectUsers);
		}

		/// <summary>
		/// Any add, remove or reset of columns may change whether non-day columns exist.
		/// </summary>
		private void _gridColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			FirePropertyChanged(nameof(HasCustomizedGridColumns));
		}

		public ReadOnlyObservableCollection<ResourceAssignmentProjectUserTreeViewModel> ProjectUsers { get; private set; }

		private readonly ViewModelCollection<ResourceAssignmentProjectUserTreeViewModel> _projectUsers = new ViewModelCollection<ResourceAssignmentProjectUserTreeViewModel>();

		/// <summary>
		/// With local initialization the row is built here and initialized with this view model's
		/// EntityId and this view model as its parent. Otherwise ViewModelService creates it.
		/// Either way it is added to the backing collection behind ProjectUsers.
		/// </summary>
		public ResourceAssignmentProjectUserTreeViewModel CreateItemInProjectUsers(bool localInitialization)
		{
			ResourceAssignmentProjectUserTreeViewModel newItem;
			if (localInitialization)
			{
				newItem = new ResourceAssignmentProjectUserTreeViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<ResourceAssignmentProjectUserTreeViewModel>(this);
			}
			_projectUsers.Add(this, newItem);
			
			
			return newItem;
		}
		public bool RememberCalculationModeDecision { get; set; }
		public ReadOnlyObservableCollection<ResourceAssignmentResourceRequestTreeViewModel> ResourceRequests { get; private set; }

		private readonly ViewModelCollection<ResourceAssignmentResourceRequestTreeViewModel> _resourceRequests = new ViewModelCollection<ResourceAssignmentResourceRequestTreeViewModel>();

		/// <summary>
		/// Same creation rules as CreateItemInProjectUsers, for resource request rows.
		/// </summary>
		public ResourceAssignmentResourceRequestTreeViewModel CreateItemInResourceRequests(bool localInitialization)
		{
			ResourceAssignmentResourceRequestTreeViewModel newItem;
			if (localInitialization)
			{
				newItem = new ResourceAssignmentResourceRequestTreeViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<ResourceAssignmentResourceRequestTreeViewModel>(this);
			}
			_resourceRequests.Add(this, newItem);
			
			
			return newItem;
		}
		public ReadOnlyObservableCollection<ResourceAssignmentProjectGroupTreeViewModel> ProjectGroups { get; private set; }

		private readonly ViewModelCollection<ResourceAssignmentProjectGroupTreeViewModel> _projectGroups = new ViewModelCollection<ResourceAssignmentProjectGroupTreeViewModel>();

		/// <summary>
		/// Same creation rules as CreateItemInProjectUsers, for project group rows.
		/// </summary>
		public ResourceAssignmentProjectGroupTreeViewModel CreateItemInProjectGroups(bool localInitialization)
		{
			ResourceAssignmentProjectGroupTreeViewModel newItem;
			if (localInitialization)
			{
				newItem = new ResourceAssignmentProjectGroupTreeViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<ResourceAssignmentProjectGroupTreeViewModel>(this);
			}
			_projectGroups.Add(this, newItem);
			
			
			return newItem;
		}

		/// <summary>
		/// The setter assigns the dictionary reference itself. It also raises "Item[]" so bindings
		/// that go through the string indexer re-read their values.
		/// </summary>
		public Dictionary<string, object> AdditionalValues { get { return _additionalValues; } private set { if(_additionalValues != value) { _additionalValues = value; Validate(); FirePropertyChanged(nameof(AdditionalValues)); FirePropertyChanged("Item[]"); } } }
		
		private Dictionary<string, object> _additionalValues;

        /// <summary>
        /// Reads check AdditionalValues first, so a key held there hides the named property of the
        /// same name, and an unknown key returns null. Writes to the three named keys go to their
        /// typed properties, and the cast throws if the value has another type. Any other key is
        /// stored in the dictionary.
        /// </summary>
        public object this[string index]
        {
			get
			{
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}

				switch(index)
				{
					case "StereoTypeHierarchy":
						return StereoTypeHierarchy;
					case "WorkloadUnit":
						return WorkloadUnit;
					case "TimeUnit":
						return TimeUnit;
				}

				return null;
			}
			set 
			{ 
				switch(index)
				{
					case "StereoTypeHierarchy":
						StereoTypeHierarchy = (string)value;
						break;
					case "WorkloadUnit":
						WorkloadUnit = (WorkloadUnit)value;
						break;
					case "TimeUnit":
						TimeUnit = (TimeUnit)value;
						break;
					default:
						_additionalValues[index] = value;
						FirePropertyChanged("Item[]");
						break;
				}
			}
        }

		/// <summary>
		/// A new read-only wrapper is returned on each read. It views the live column collection,
		/// so it reflects later changes.
		/// </summary>
		public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns => new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns);

		public string Name { get { return _name; } private set { if(_name != value) { _name = value; Validate(); FirePropertyChanged("Name"); } } }

		private string _name;

		#region ViewModel Tree Members

		public event EventHandler<EventArgs> ChildViewModelsChanged;

		public void InvokeChildViewModelsChanged(EventArgs e)
		{
			ChildViewModelsChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Get TreeGrid ChildRows
		/// </summary>
		/// <returns>List of ViewModel Children</returns>
		public List<ViewModel> GetTreeGridChildRows()
		{
			// Rows are returned as resource requests, project groups, project users and then the
			// project, which differs from the order used by SubElements.
			var column = new List<ViewModel>(); 
			column.AddRange(_resourceRequests.Cast<ViewModel>());
			column.AddRange(_projectGroups.Cast<ViewModel>());
			column.AddRange(_projectUsers.Cast<ViewModel>());
			column.Add(_project);
			return column;
		}

		#endregion

		#region Validation

		/// <summary>
		/// Runs every per-property validator. Each one shown here sets a null error for its
		/// property, which clears any earlier error.
		/// </summary>
		protected override void Validate()
		{
			ValidateProjectUsers();
			ValidateResourceRequests();
			ValidateProjectGroups();
			ValidateAdditionalValues();
			ValidateName();
			ValidateIntervalStartDate();
			ValidateIntervalEndDate();
			ValidateSubElementsSortCriteria();
			ValidateRememberCalculationModeDecision();
			ValidateCalculationModeDecisionIsFixedWorkload();
			ValidateProject();
			ValidateSettings();
		    ValidateStereoTypeHierarchy();
		    ValidateWorkloadUnit();
		    ValidateTimeUnit();
		}

		private void ValidateAdditionalValues()
		{
			var validationError = default(string);

			SetValidationError("AdditionalValues", validationError);
		}

		private void ValidateName()
		{
			var validationError = default(string);

			SetValidationError("Name", validationError);
		}

		#endregion

		#region ViewModel

		/// <summary>
		/// Beyond the base children, it adds all three row collections, the settings, the project
		/// and every grid column.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_resourceRequests.Cast<ViewModel>());
			children.AddRange(_projectGroups.Cast<ViewModel>());
			children.AddRange(_projectUsers.Cast<ViewModel>());
			children.Add(_settings);
			children.Add(_project);
			children.AddRange(_gridColumns.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Routes a child by the name of the property it belongs to. Settings and Project are
		/// assigned to their fields directly, so their setters' Validate and notifications do not
		/// run here. The parent link is set for every branch, including the base one.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel,
			string propertyName)
		{
			if (propertyName == "ResourceRequests")
			{
				_resourceRequests.Add((ResourceAssignmentResourceRequestTreeViewModel)childViewModel);
			}
			else if (propertyName == "ProjectGroups")
			{
				_projectGroups.Add((ResourceAssignmentProjectGroupTreeViewModel)childViewModel);
			}
			else if (propertyName == "ProjectUsers")
			{
				_projectUsers.Add((ResourceAssignmentProjectUserTreeViewModel)childViewModel);
			}
			else if (propertyName == "Settings")
			{
				_settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
			}
			else if (propertyName == "Project")
			{
				_project = (ResourceAssignmentProjectTreeViewModel)childViewModel;
			}
			else if (propertyName == "GridColumns")
			{
				_gridColumns.Add((GridColumnViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Order matters: the rows must be loaded before the interval step below, because
			// CalculateActivityDateRange reads their activities.
			var typed = (ProjectResourceActivityAssignmentViewData)viewData;
			//copy simple types
			StereoTypeHierarchy = typed.StereoTypeHierarchy;
			WorkloadUnit = typed.WorkloadUnit;
			TimeUnit = typed.TimeUnit;
			//copy viewdata references
			_resourceRequests.CopyFromViewDataCollection<ResourceAssignmentResourceRequestTreeViewData>(this, typed.ResourceRequests);
			_projectGroups.CopyFromViewDataCollection<ResourceAssignmentProjectGroupTreeViewData>(this, typed.ProjectGroups);
			_projectUsers.CopyFromViewDataCollection<ResourceAssignmentProjectUserTreeViewData>(this, typed.ProjectUsers);
			Settings = typed.Settings != null ? ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, typed.Settings) : null;
			Project = typed.Project != null ? ViewModelFactory.GetOrCreate<ResourceAssignmentProjectTreeViewModel>(this, typed.Project) : null;
			_gridColumns.CopyFromViewDataCollection<GridColumnViewData>(this, typed.GridColumns);
			//copy fields with public setter
			Name = typed.Name;
			//copy fields with guarded/readonly/non-existent setter
			AdditionalValues = typed.AdditionalValues;

			//set intitial interval dates if not known, e.g. after opening a template
			//or re-apply column widths, col order, col visibility, column sorting
			if (IntervalStartDate == DateTime.MinValue || IntervalEndDate == DateTime.MinValue)
			{
				SetInitialIntervalDates();
			}
			else
			{
				UpdateGridColumns();
			}
			
			// Stored widths, order, visibility and sorting are applied only after the day columns
			// exist, so those columns are covered too; the rows are then sorted to match.
			GridSettingsHandler.ApplySettings(GridColumns, Settings);
			TreeQueryViewModelHelper.SortSubElements(this, GridColumns, nameof(SubElements));
		}

		/// <summary>
		/// Collects activity resources from users, groups and resource requests, but not from the
		/// project row. It takes the earliest ActivityStartDate and the latest ActivityEndDate. For
		/// example, activities from 3 to 10 and from 8 to 20 of a month give a range of 3 to 20.
		/// </summary>
		private void CalculateActivityDateRange(out DateTime minDate, out DateTime maxDate)
		{
			var activityResources = new List<ResourceAssignmentActivityResourceTreeViewModel>();

			foreach (var userTree in ProjectUsers)
			{
				activityResources.AddRange(userTree.ActivityResources);
			}

			foreach (var groupTree in ProjectGroups)
			{
				activityResources.AddRange(groupTree.ActivityResources);
			}

			foreach (var resourceTree in ResourceRequests)
			{
				activityResources.AddRange(resourceTree.ActivityResources);
			}

			if (activityResources.Count > 0)
			{
				minDate = activityResources.Min(res => res.ActivityStartDate);
				maxDate = activityResources.Max(res => res.ActivityEndDate);
			}
			else
			{
				minDate = DateTime.Now;
				maxDate = DateTime.Now;
			}
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// Writes back only the three row collections, Settings, Project and the
			// AdditionalValues reference; the interval and the grid columns are not written.
			var typed = (ProjectResourceActivityAssignmentViewData)viewData;
			//copy viewdata references
			typed.ResourceRequests = _resourceRequests.GetViewDataCollection<ResourceAssignmentResourceRequestTreeViewData>();
			typed.ProjectGroups = _projectGroups.GetViewDataCollection<ResourceAssignmentProjectGroupTreeViewData>();
			typed.ProjectUsers = _projectUsers.GetViewDataCollection<ResourceAssignmentProjectUserTreeViewData>();
			typed.Settings = Settings?.GetViewData<CustomizedViewTypeSettingsViewData>();
			typed.Project = Project?.GetViewData<ResourceAssignmentProjectTreeViewData>();
			
			typed.AdditionalValues = AdditionalValues;

		}

		/// <summary>
		/// Yields this view model's EntityId when set, otherwise nothing.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			yield break;
		}
		
		/// <summary>
		/// Removing from the backing collection also removes the row from ResourceRequests and
		/// SubElements through their live views.
		/// </summary>
		public void RemoveItemFromResourceRequests(ResourceAssignmentResourceRequestTreeViewModel item)
		{
			_resourceRequests.Remove(item);
		}
		
		public void RemoveItemFromProjectUsers(ResourceAssignmentProjectUserTreeViewModel item)
		{
			_projectUsers.Remove(item);
		}
		
		public void RemoveItemFromProjectGroups(ResourceAssignmentProjectGroupTreeViewModel item)
		{
			_projectGroups.Remove(item);
		}
		
		public bool CalculationModeDecisionIsFixedWorkload { get; set; }

		private void ValidateIntervalStartDate()
		{
			var validationError = default(string);

			SetValidationError("IntervalStartDate", validationError);
		}

		private void ValidateIntervalEndDate()
		{
			var validationError = default(string);

			SetValidationError("IntervalEndDate", validationError);
		}

		private void ValidateSubElementsSortCriteria()
		{
			var validationError = default(string);

			SetValidationError("SubElementsSortCriteria", validationError);
		}

		private void ValidateRememberCalculationModeDecision()
		{
			var validationError = default(string);

			SetValidationError("RememberCalculationModeDecision", validationError);
		}

		private void ValidateProject()
		{
			var validationError = default(string);

			SetValidationError("Project", validationError);
		}

		private void ValidateCalculationModeDecisionIsFixedWorkload()
		{
			var validationError = default(string);

			SetValidationError("CalculationModeDecisionIsFixedWorkload", validationError);
		}

		/// <summary>
		/// The new project is given this view model as parent before validation. The notification
		/// below also replaces the content of _projectList through the FirePropertyChanged
		/// override.
		/// </summary>
		public ResourceAssignmentProjectTreeViewModel Project
		{
			get
			{
				return _project;
			}
			set
			{
				if (_project != value)
				{
					_project = value;
					if (_project != null)
						_project.SetParentViewModel(this);
					Validate();
					FirePropertyChanged("Project");
				}
			}
		}

		/// <summary>
		/// The new settings are given this view model as parent, then validation runs and the
		/// change is announced.
		/// </summary>
		public CustomizedViewTypeSettingsViewModel Settings
		{
			get
			{
				return _settings;
			}
			set
			{
				if (_settings != value)
				{
					_settings = value;
					if (_settings != null)
						_settings.SetParentViewModel(this);
					Validate();
					FirePropertyChanged("Settings");
				}
			}
		}

		private void ValidateSettings()
		{
			var validationError = default(string);

			SetValidationError("Settings", validationError);
		}

		private CustomizedViewTypeSettingsViewModel _settings;

		private ResourceAssignmentProjectTreeViewModel _project;

		//overwrite FirePropertyChanged for workaround to add object
		protected void FirePropertyChanged(string changedPropertyName)
		{
			// Calls made inside this class resolve here rather than to the base method. When the
			// announced project is not the one in _projectList, the list is emptied and refilled
			// with it, unless it is null. SubElements is then announced so the tree shows the
			// change.
			if (changedPropertyName == "Project" && !_projectList.Contains(_project))
			{
				_projectList.Clear();

				if (_project != null)
				{
					_projectList.Add(_project);
				}

				FirePropertyChanged("SubElements");
			}

			base.FirePropertyChanged(changedPropertyName);
		}

		/// <summary>
		/// Hands the current columns and Settings to GridSettingsHandler to build the settings view
		/// models.
		/// </summary>
		public IEnumerable<ViewModel> GetSettings()
		{
			return GridSettingsHandler.GetSettings(this, GridColumns, Settings);
		}

		private void ValidateProjectUsers()
		{
			var validationError = default(string);
			SetValidationError("ProjectUsers", validationError);
		}

		private void ValidateResourceRequests()
		{
			var validationError = default(string);
			SetValidationError("ResourceRequests", validationError);
		}

		private void ValidateProjectGroups()
		{
			var validationError = default(string);
			SetValidationError("ProjectGroups", validationError);
		}
		#endregion

	/// <summary>
	/// Raises "Item[]" as well, because the indexer also exposes this value.
	/// </summary>
	public string StereoTypeHierarchy { get { return _stereoTypeHierarchy; } set { if(_stereoTypeHierarchy != value) { _stereoTypeHierarchy = value; Validate(); FirePropertyChanged(nameof(StereoTypeHierarchy)); FirePropertyChanged("Item[]"); } } }
	
	private string _stereoTypeHierarchy;
		
	private void ValidateStereoTypeHierarchy()
	{
		var validationError = default(string);

		SetValidationError("StereoTypeHierarchy", validationError);
	}
	
	/// <summary>
	/// Raises "Item[]" as well, because the indexer also exposes this value.
	/// </summary>
	public WorkloadUnit WorkloadUnit { get { return _workloadUnit; } set { if(_workloadUnit != value) { _workloadUnit = value; Validate(); FirePropertyChanged(nameof(WorkloadUnit)); FirePropertyChanged("Item[]"); } } }
	
	private WorkloadUnit _workloadUnit;
		
	private void ValidateWorkloadUnit()
	{
		var validationError = default(string);

		SetValidationError("WorkloadUnit", validationError);
	}
	
	/// <summary>
	/// Raises "Item[]" as well, because the indexer also exposes this value.
	/// </summary>
	public TimeUnit TimeUnit { get { return _timeUnit; } set { if(_timeUnit != value) { _timeUnit = value; Validate(); FirePropertyChanged(nameof(TimeUnit)); FirePropertyChanged("Item[]"); } } }
	
	private TimeUnit _timeUnit;
		
	private void ValidateTimeUnit()
	{
		var validationError = default(string);

		SetValidationError("TimeUnit", validationError);
	}
	
	/// <summary>
	/// True as soon as any column has a type other than the per-day working-time view model used
	/// for the day columns.
	/// </summary>
	public bool HasCustomizedGridColumns => GridColumns.Any(column => column.FullTypeName != typeof(ActivityWorkingTimePerDayViewModel).AssemblyQualifiedName);
	}
	
	#endregion
	
}
