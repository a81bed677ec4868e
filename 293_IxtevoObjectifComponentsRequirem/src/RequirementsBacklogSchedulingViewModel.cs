/*
 * A view model for a scheduling view that holds two lists of child rows (backlog packages and
 * activities), three lists of grid column view models and one settings child. CopyFromViewData
 * loads everything from a RequirementsBacklogSchedulingViewData. CopyToViewData writes back the
 * two row lists, the package and activity column lists, the settings and the additional values.
 * When a column in GridColumns changes its SortIndex or SortOrder, the SubElements of every row
 * are sorted again. A string indexer serves dynamic bindings from the AdditionalValues dictionary,
 * with StereoTypeHierarchy as a named special case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// The attribute ties this view model to RequirementsBacklogSchedulingViewData, which is the
	/// type CopyFromViewData and CopyToViewData cast their argument to.
	/// </summary>
	[ViewModelAttribute(typeof(RequirementsBacklogSchedulingViewData))]
	public class RequirementsBacklogSchedulingViewModel : ValidatingViewModel, ISortableTreeGridView
	{
		#region Private fields

		/// <summary>
		/// This is the writable store behind RequirementsBacklogs, and the constructor wraps this
		/// same instance, so adds and removes here show through the read-only property.
		/// </summary>
		readonly ViewModelCollection<RequirementsBacklogPackageViewModel> _requirementsBacklogs = new ViewModelCollection<RequirementsBacklogPackageViewModel>();
		readonly ViewModelCollection<RequirementsSchedulingActivityViewModel> _activities = new ViewModelCollection<RequirementsSchedulingActivityViewModel>();
		/// <summary>
		/// Columns whose SortIndex or SortOrder changes here trigger a re-sort of all rows, through
		/// the observer set up in the constructor.
		/// </summary>
		readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();
		readonly ViewModelCollection<GridColumnViewModel> _packageGridColumns = new ViewModelCollection<GridColumnViewModel>();
		readonly ViewModelCollection<GridColumnViewModel> _activityGridColumns = new ViewModelCollection<GridColumnViewModel>();
		/// <summary>
		/// This stays null until CopyFromViewData assigns it or the indexer setter first creates
		/// it.
		/// </summary>
		Dictionary<String, Object> _additionalValues;
		String _name;
		String _stereoTypeHierarchy;
		ActivityBacklogSettingsViewModel _viewSettings;

		#endregion
		
		#region Public properties

		/// <summary>
		/// This is assigned once in the constructor and is never replaced.
		/// </summary>
		public ReadOnlyObservableCollection<RequirementsBacklogPackageViewModel> RequirementsBacklogs {
			get;
			private set;
		}

		/// <summary>
		/// With localInitialization the item is built here and initialised with this view model's
		/// EntityId and with this as its parent; otherwise ViewModelService builds it. Either way
		/// it is added through Add(this, newItem).
		/// </summary>
		public RequirementsBacklogPackageViewModel CreateItemInRequirementsBacklogs(bool localInitialization)
		{
			RequirementsBacklogPackageViewModel newItem;
			if (localInitialization)
			{
				newItem = new RequirementsBacklogPackageViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<RequirementsBacklogPackageViewModel>(this);
			}
			_requirementsBacklogs.Add(this, newItem);
			return newItem;
		}

		public void RemoveItemFromRequirementsBacklogs(RequirementsBacklogPackageViewModel item)
		{
			_requirementsBacklogs.Remove(item);
		}

		public ReadOnlyObservableCollection<RequirementsSchedulingActivityViewModel> Activities {
			get;
			private set;
		}

		/// <summary>
		/// This follows the same two creation paths as CreateItemInRequirementsBacklogs, but the
		/// item goes into the activities list.
		/// </summary>
		public RequirementsSchedulingActivityViewModel CreateItemInActivities(bool localInitialization)
		{
			RequirementsSchedulingActivityViewModel newItem;
			if (localInitialization)
			{
				newItem = new RequirementsSchedulingActivityViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<RequirementsSchedulingActivityViewModel>(this);
			}
			_activities.Add(this, newItem);
			return newItem;
		}

		public void RemoveItemFromActivities(RequirementsSchedulingActivityViewModel item)
		{
			_activities.Remove(item);
		}

		/// <summary> 
		/// Additional values for objects dynamic binding
		/// </summary>
		public Dictionary<String, Object> AdditionalValues {
			get { return _additionalValues; }
			// The check is reference inequality, so only a different dictionary instance triggers
			// Validate and the notifications; "Item[]" is raised as well so that indexer bindings
			// read the new entries.
			private set {
				if (_additionalValues != value) {
					Object oldValue = _additionalValues;
					_additionalValues = value;
					Validate();
					FirePropertyChanged("AdditionalValues");
				    FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary> 
		/// Additional values index
		/// </summary>
		public Object this[String index] {
			// A dictionary entry wins over the named property, so if AdditionalValues holds a
			// "StereoTypeHierarchy" key, that value is returned instead of the property. Any other
			// unknown key yields null.
			get {
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
					return _additionalValues[index];

				#region StereoTypeHierarchy
						
				if (index == "StereoTypeHierarchy")
					return StereoTypeHierarchy;

				#endregion

				return null;
			}
			set { 
				
				#region StereoTypeHierarchy
				
				// StereoTypeHierarchy goes to its property, which raises its own notifications,
				// and never enters the dictionary. A value that is neither null nor a string makes
				// the cast throw.
				if (index == "StereoTypeHierarchy") {
					StereoTypeHierarchy = (System.String)value;
					return;
				}			
				
				#endregion
				
				// Creates the dictionary if AdditionalValues was never loaded.
				(_additionalValues ??= new Dictionary<string, object>())[index] = value; 
				// "Item[]" is raised on every set, even when the stored value did not change.
				FirePropertyChanged("Item[]");
			}
		}

		public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns {
			// Each read returns a new read-only wrapper over the same _gridColumns instance.
			get { return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns); }
		}

		public String Name {
			get { return _name; }
			private set {
				if (_name != value) {
					String oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// The new modifier hides the base event, so handlers that subscribe through a base-type
		/// reference are not called by InvokeChildViewModelsChanged.
		/// </summary>
		public new event EventHandler<EventArgs> ChildViewModelsChanged;

		public void InvokeChildViewModelsChanged(EventArgs e)
		{
			if (this.ChildViewModelsChanged != null)
			{
				this.ChildViewModelsChanged(this, e);
			}
		}
		#region ISortableTreeGridView Members
		/// <summary>
		/// Returns a new list holding all backlog packages first and then all activities. Changing
		/// the list does not change the collections.
		/// </summary>
		public List<ViewModel> GetTreeGridChildRows()
		{
			var childrens = new List<ViewModel>();
			childrens.AddRange(_requirementsBacklogs.Cast<ViewModel>());
			childrens.AddRange(_activities.Cast<ViewModel>());
			return childrens;
		}
		#endregion
		
		#endregion

        #region Constructor
		public RequirementsBacklogSchedulingViewModel()
		{
			// These wrappers must exist before InitSubElementsCollections runs, because it adds
			// RequirementsBacklogs and Activities to the composite lists.
			this.RequirementsBacklogs = new ReadOnlyObservableCollection<RequirementsBacklogPackageViewModel>(_requirementsBacklogs);
			this.Activities = new ReadOnlyObservableCollection<RequirementsSchedulingActivityViewModel>(_activities); 
			this.PackageGridColumns = new ReadOnlyObservableCollection<GridColumnViewModel>(_packageGridColumns);
			this.ActivityGridColumns = new ReadOnlyObservableCollection<GridColumnViewModel>(_activityGridColumns);

			this.InitSubElementsCollections(); 
			
			// The callback is registered for SortIndex and SortOrder. It always notifies
			// GridColumns, but it skips the re-sort while IsRefreshing is set; CopyFromViewData
			// sorts explicitly once loading is done.
			this._gridColumns.Observe(this, (() =>
            {
                this.FirePropertyChanged("GridColumns");

				if (!IsRefreshing)
				{
					foreach (RequirementsBacklogPackageViewModel vm in this.RequirementsBacklogs)
					{
						TreeQueryViewModelHelper.SortSubElements(vm, this.GridColumns, "SubElements");
					}
					foreach (RequirementsSchedulingActivityViewModel vm in this.Activities)
					{
						TreeQueryViewModelHelper.SortSubElements(vm, this.GridColumns, "SubElements");
					}
				}
			}), "SortIndex", "SortOrder");
		}
		#endregion
		
		#region Validate
		/// <summary>
		/// Called by most property setters, so loading several properties runs this several times.
		/// Each validator passes a null result for its property name.
		/// </summary>
		protected override void Validate()
		{
			ValidateRequirementsBacklogs();
			ValidateActivities(); 
			ValidateAdditionalValues(); 
			ValidateName();
			ValidatePackageGridColumns();
			ValidateActivityGridColumns();
			ValidateStereoTypeHierarchy();
			ValidateViewSettings();
			ValidateSubElementsSortCriteria();
		}
		
		void ValidateRequirementsBacklogs()
		{
			String result = null;
			
			SetValidationError("RequirementsBacklogs", result);
		}

		void ValidateActivities()
		{
			String result = null;
			
			SetValidationError("Activities", result);
		}

		void ValidateAdditionalValues()
		{
			String result = null;
			
			SetValidationError("AdditionalValues", result);
		}

		void ValidateName()
		{
			String result = null;
			
			SetValidationError("Name", result);
		}
		#endregion
		
		#region Internal methods
		/// <summary>
		/// Appends this view model's children to the base list in a fixed order: backlogs,
		/// activities, package columns, activity columns, settings and grid columns.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_requirementsBacklogs);
			children.AddRange(_activities);
			children.AddRange(_packageGridColumns);
			children.AddRange(_activityGridColumns);
			children.Add(_viewSettings);
			children.AddRange(_gridColumns);
			
			return children;
		}

		/// <summary>
		/// Routes a child to its store by property name and passes unknown names to the base.
		/// SetParentViewModel runs for every child, including those the base handled. A child of
		/// the wrong type makes the cast throw.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, String propertyName)
		{
			if (propertyName == "RequirementsBacklogs") {
				_requirementsBacklogs.Add((RequirementsBacklogPackageViewModel)childViewModel);
			}
			else if (propertyName == "Activities") {
				_activities.Add((RequirementsSchedulingActivityViewModel)childViewModel);
			}
			else if (propertyName == "PackageGridColumns") {
				_packageGridColumns.Add((GridColumnViewModel)childViewModel);
			}
			else if (propertyName == "ActivityGridColumns") {
				_activityGridColumns.Add((GridColumnViewModel)childViewModel);
			}
			else if (propertyName == "ViewSettings") {
				_viewSettings = (ActivityBacklogSettingsViewModel)childViewModel;
			}
			else if (propertyName == "GridColumns") {
				_gridColumns.Add((GridColumnViewModel)childViewModel);
			}
			else { 
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// GridColumns is copied after the row lists, so the explicit sort at the end uses the
		/// loaded columns. Name and AdditionalValues come last, and their setters call Validate
		/// again.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			RequirementsBacklogSchedulingViewData viewDataRequirementsBacklogScheduling = (RequirementsBacklogSchedulingViewData)viewData;
			this.StereoTypeHierarchy = viewDataRequirementsBacklogScheduling.StereoTypeHierarchy;
			_requirementsBacklogs.CopyFromViewDataCollection(this, viewDataRequirementsBacklogScheduling.RequirementsBacklogs);
			_activities.CopyFromViewDataCollection(this, viewDataRequirementsBacklogScheduling.Activities);
			_packageGridColumns.CopyFromViewDataCollection(this, viewDataRequirementsBacklogScheduling.PackageGridColumns);
			_activityGridColumns.CopyFromViewDataCollection(this, viewDataRequirementsBacklogScheduling.ActivityGridColumns);
			// When the view data has settings, the factory returns an existing or new settings
			// view model; otherwise the settings are cleared to null.
			this.ViewSettings = viewDataRequirementsBacklogScheduling.ViewSettings != null ? ViewModelFactory.GetOrCreate<ActivityBacklogSettingsViewModel>(this, viewDataRequirementsBacklogScheduling.ViewSettings) : null;
			_gridColumns.CopyFromViewDataCollection(this, viewDataRequirementsBacklogScheduling.GridColumns);
			this.Name = viewDataRequirementsBacklogScheduling.Name;
			this.AdditionalValues = viewDataRequirementsBacklogScheduling.AdditionalValues;

			// Each row's SubElements are sorted by the current GridColumns under the name
			// "SubElements". Rows in both lists get the same treatment.
			foreach (RequirementsBacklogPackageViewModel vm in this.RequirementsBacklogs)
			{
				TreeQueryViewModelHelper.SortSubElements(vm, this.GridColumns, "SubElements");
			}
			foreach (RequirementsSchedulingActivityViewModel vm in this.Activities)
			{
				TreeQueryViewModelHelper.SortSubElements(vm, this.GridColumns, "SubElements");
			}

			// Any column keyed "AssociatedProjectUsers" is made read-only after every load.
			this._gridColumns?.Where(c => c.Key == "AssociatedProjectUsers").ForEach(c => c.SetIsReadOnly(true));
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			RequirementsBacklogSchedulingViewData viewDataRequirementsBacklogScheduling = (RequirementsBacklogSchedulingViewData)viewData;
			// Each collection is turned into fresh view data. GridColumns, Name and
			// StereoTypeHierarchy are not written here.
			viewDataRequirementsBacklogScheduling.RequirementsBacklogs = _requirementsBacklogs.GetViewDataCollection<RequirementsBacklogPackageViewData>();
			viewDataRequirementsBacklogScheduling.Activities = _activities.GetViewDataCollection<RequirementsSchedulingActivityViewData>();
			viewDataRequirementsBacklogScheduling.PackageGridColumns = _packageGridColumns.GetViewDataCollection<GridColumnViewData>();
			viewDataRequirementsBacklogScheduling.ActivityGridColumns = _activityGridColumns.GetViewDataCollection<GridColumnViewData>();
			viewDataRequirementsBacklogScheduling.ViewSettings = this.ViewSettings != null ? this.ViewSettings.GetViewData<ActivityBacklogSettingsViewData>() : null;
			viewDataRequirementsBacklogScheduling.AdditionalValues = this.AdditionalValues;
		}

		/// <summary>
		/// Yields nothing when EntityId is null and one id otherwise.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		/// <summary>
		/// Same as GetObservedEntityIds, but for QueryId.
		/// </summary>
		protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
		{
			if (QueryId != null)
				yield return QueryId;
		}
		#endregion
	
		#region Public properties

		public ReadOnlyObservableCollection<GridColumnViewModel> PackageGridColumns {
			get;
			private set;
		}

		/// <summary>
		/// This uses the same local-or-service creation as the other CreateItemIn methods and adds
		/// to the package column list.
		/// </summary>
		public GridColumnViewModel CreateItemInPackageGridColumns(bool localInitialization)
		{
			GridColumnViewModel newItem;
			if (localInitialization)
			{
				newItem = new GridColumnViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<GridColumnViewModel>(this);
			}
			_packageGridColumns.Add(this, newItem);
			return newItem;
		}

		public void RemoveItemFromPackageGridColumns(GridColumnViewModel item)
		{
			_packageGridColumns.Remove(item);
		}

		public ReadOnlyObservableCollection<GridColumnViewModel> ActivityGridColumns {
			get;
			private set;
		}

		/// <summary>
		/// This is the same as CreateItemInPackageGridColumns, but for the activity column list.
		/// </summary>
		public GridColumnViewModel CreateItemInActivityGridColumns(bool localInitialization)
		{
			GridColumnViewModel newItem;
			if (localInitialization)
			{
				newItem = new GridColumnViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<GridColumnViewModel>(this);
			}
			_activityGridColumns.Add(this, newItem);
			return newItem;
		}

		public void RemoveItemFromActivityGridColumns(GridColumnViewModel item)
		{
			_activityGridColumns.Remove(item);
		}
		
		#endregion
		
		#region Validate
		
		void ValidatePackageGridColumns()
		{
			String result = null;
			
			SetValidationError("PackageGridColumns", result);
		}

		void ValidateActivityGridColumns()
		{
			String result = null;
			
			SetValidationError("ActivityGridColumns", result);
		}
		EntityId lastSelectedViewModel;
		public void UpdateRowsAlternativeSelection(ViewModel gridViewModel, ViewModel activeRowViewModel)
		{
			if (this.lastSelectedViewModel != null && activeRowViewModel != null && activeRowViewModel.ViewModelState != Ixtevo.RiaFramework.RiaViewModel.ViewModelState.Added && this.lastSelectedViewModel.EqualsIgnoreVersion(activeRowViewModel.EntityId))
			{
				return;
			}

			// A row that is still in the Added state never changes the selection.
			if (activeRowViewModel != null && activeRowViewModel.ViewModelState == Ixtevo.RiaFramework.RiaViewModel.ViewModelState.Added)
			{
				return;
			}

			var requirementsBacklogPackageViewModels = this.RequirementsBacklogs;
			var requirementsSchedulingActivityViewModels = this.Activities;

			// Both row lists are updated through the selection helper, keyed by the grid's
			// EntityId, so gridViewModel must not be null once this point is reached.
			RequirementBacklogsSelectionHelper.UpdateBacklogRowsSelection(requirementsBacklogPackageViewModels, gridViewModel.EntityId, activeRowViewModel);
			RequirementBacklogsSelectionHelper.UpdateActivityRowsSelection(requirementsSchedulingActivityViewModels, gridViewModel.EntityId, activeRowViewModel);
		}
		#endregion
		
		#region Public properties
		
		/// <summary>
		/// Unlike Name, the setter is public. It also raises "Item[]", because the indexer exposes
		/// this value.
		/// </summary>
		public String StereoTypeHierarchy {
			get { return _stereoTypeHierarchy; }
			set {
				if (_stereoTypeHierarchy != value) {
					String oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				    FirePropertyChanged("Item[]");
				}
			}
		}
		#endregion
		
		#region Validate
		void ValidateStereoTypeHierarchy()
		{
			String result = null;
			
			SetValidationError("StereoTypeHierarchy", result);
		}
		#endregion
		
		#region Public properties
		
		/// <summary>
		/// A new non-null value gets this as its parent. A replaced value keeps whatever parent it
		/// had.
		/// </summary>
		public ActivityBacklogSettingsViewModel ViewSettings {
			get { return _viewSettings; }
			set {
				if (_viewSettings != value) {
					_viewSettings = value; 					
					if (_viewSettings != null) {
						_viewSettings.SetParentViewModel(this); 
					}
					Validate();
					FirePropertyChanged("ViewSettings");
				}
			}
		}
		#endregion
		
		#region Validate
		void ValidateViewSettings() {
		
		 	String result = null;
			
			SetValidationError("ViewSettings", result);
		}
		#endregion


		#region ISortableTreeGridView Members

		/// <summary>
		/// Each composite list wraps exactly one read-only collection, so it follows adds and
		/// removes on the matching writable store.
		/// </summary>
		void InitSubElementsCollections()
        {
			_requirementsBacklogsObservableCompositeList = new ObservableCompositeList();
			_requirementsBacklogsObservableCompositeList.AddList(RequirementsBacklogs);

			_activitiesObservableCompositeList = new ObservableCompositeList();
			_activitiesObservableCompositeList.AddList(Activities);
		}

		private ObservableCompositeList _requirementsBacklogsObservableCompositeList;

		public ObservableCompositeList RequirementsBacklogsObservableCompositeList
        {
			get { return _requirementsBacklogsObservableCompositeList; }
        }

		private ObservableCompositeList _activitiesObservableCompositeList;

		public ObservableCompositeList ActivitiesObservableCompositeList
		{
			get { return _activitiesObservableCompositeList; }
		}

		/// <summary>
		/// Starts at PackageChildPositionAndStereotype. Unlike the other setters, this one only
		/// notifies and never calls Validate.
		/// </summary>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.PackageChildPositionAndStereotype;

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
		#endregion

		#region Validate
		void ValidateSubElementsSortCriteria()
		{
			String result = null;

			SetValidationError("SubElementsSortCriteria", result);
		}
		#endregion
		/// <summary>
		/// Through the ISortableTreeGridView interface, SubElements is always null for this view
		/// model.
		/// </summary>
		ObservableCompositeList ISortableTreeGridView.SubElements => null;
	}
}
