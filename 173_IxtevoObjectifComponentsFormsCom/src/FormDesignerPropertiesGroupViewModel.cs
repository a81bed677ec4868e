/*
 * Models one group node in the form designer's property tree. It keeps item and sub-group view
 * models in two private collections, exposes them read-only, and merges them into SubElements for
 * tree display. The constructor builds the wrappers and the composite list, then subscribes so
 * that IsEmpty is re-announced whenever either collection or a relevant child property changes.
 * CopyFromViewData and CopyToViewData move Name, Position and both child collections to and from
 * FormDesignerPropertiesGroupViewData. UpdateNamesForCultureChange walks down the tree to refresh
 * localized text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels {
	[ViewModel(typeof (FormDesignerPropertiesGroupViewData))]
	public class FormDesignerPropertiesGroupViewModel : ValidatingViewModel {
		#region Constructor
		public FormDesignerPropertiesGroupViewModel() {
			// The read-only wrappers must exist before InitSubElements, because it adds Items and
			// SubGroups to the composite list. Before that, both properties are still null.
			Items = new ReadOnlyObservableCollection<FormDesignerPropertiesItemViewModel>(_items);

			SubGroups = new ReadOnlyObservableCollection<FormDesignerPropertiesSubGroupViewModel>(_subGroups);

			InitSubElements();

			// An item's AvailableInContext change re-raises IsEmpty on this group, and so can
			// change what the tree shows for it.
			_items.Observe(this, delegate () { FirePropertyChanged(nameof(IsEmpty)); }, "AvailableInContext");
			// Adding or removing items also changes IsEmpty, so the collection event is hooked as
			// well.
			_items.CollectionChanged += delegate { FirePropertyChanged(nameof(IsEmpty));};

			// Watching each sub-group's IsEmpty lets emptiness bubble upward through nested
			// groups.
			_subGroups.Observe(this, delegate () { FirePropertyChanged(nameof(IsEmpty)); }, "IsEmpty");
			_subGroups.CollectionChanged += delegate { FirePropertyChanged(nameof(IsEmpty)); };
		}
		#endregion

		#region Items

		#region Members
		private readonly ViewModelCollection<FormDesignerPropertiesItemViewModel> _items =
			new ViewModelCollection<FormDesignerPropertiesItemViewModel>();
		#endregion

		#region Properties

		// ObservableCollection --> IList for TreeViewElements
		public ReadOnlyObservableCollection<FormDesignerPropertiesItemViewModel> Items { get; private set; }
		#endregion

		#region Methods
		/// <summary>
		/// With localInitialization true, the item is built here and initialized with this group's
		/// EntityId and this group as parent. Otherwise ViewModelService creates it. Both paths add
		/// the item through _items.Add(this, newItem).
		/// </summary>
		public FormDesignerPropertiesItemViewModel CreateItemInItems(bool localInitialization) {
			FormDesignerPropertiesItemViewModel newItem;
			if (localInitialization) {
				newItem = new FormDesignerPropertiesItemViewModel();
				newItem.InitNew(EntityId, this);
			}
			else {
				newItem = ViewModelService.InitViewModel<FormDesignerPropertiesItemViewModel>(this, 0, null);
			}
			_items.Add(this, newItem);

			return newItem;
		}

		public void RemoveItemFromItems(FormDesignerPropertiesItemViewModel item) {
			_items.Remove(item);
		}

		/// <summary>
		/// Refreshes this group's LocalizedName first, then recurses into each sub-group, then asks
		/// each item to relocalize its own name and description.
		/// </summary>
		public void UpdateNamesForCultureChange() {
			FirePropertyChanged(nameof(LocalizedName));

			foreach (var subGroup in SubGroups)
				subGroup.UpdateNamesForCultureChange();

			foreach (var item in Items)
				item.LocalizeNameAndDescription();
		}

		/// <summary>
		/// Internal entry point for code in this assembly. It uses the single-argument Add, unlike
		/// CreateItemInItems.
		/// </summary>
		internal void AddItem(FormDesignerPropertiesItemViewModel item) {
			_items.Add(item);
		}

		#endregion

		#endregion

		#region SubElements

		#region Members

		private ObservableCompositeList _subElements;
		/// <summary>
		/// The sort order starts as ViewModelTypeAndName. The setter below notifies only on a real
		/// change.
		/// </summary>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;
		private readonly ViewModelCollection<FormDesignerPropertiesSubGroupViewModel> _subGroups =
			new ViewModelCollection<FormDesignerPropertiesSubGroupViewModel>();
		#endregion

		#region Properties

		// ObservableCollection --> IList for TreeViewElements
		public ObservableCompositeList SubElements { get { return _subElements; } }

		public TreeViewSortCriteria SubElementsSortCriteria { 
			get { return _subElementsSortCriteria;  } 
			set {
				if (_subElementsSortCriteria != value) {
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			} 
		}

		public bool IsEmpty {
			get {
				// A group is empty only if it has no sub-groups or all of them are empty, and also
				// no items or all of them are empty. Example: two empty sub-groups and one item
				// whose IsEmpty is false gives false; no children at all gives true.
				if (SubGroups.Count == 0 || SubGroups.All(subGroup => subGroup.IsEmpty)) {
					return Items.Count == 0 || Items.All(item => item.IsEmpty);
				}
				return false;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// The composite list holds Items first and SubGroups second. It is built once, so later
		/// additions appear through the observable source lists.
		/// </summary>
		private void InitSubElements() {
			ObservableCompositeList result = new ObservableCompositeList();
			result.AddList(Items);
			result.AddList(SubGroups);
			_subElements = result;
		}

		#endregion

		#endregion

		#region Children
		/// <summary>
		/// Appends items and then sub-groups after whatever children the base class reports.
		/// </summary>
		protected override List<ViewModel> GetChildren() {
			List<ViewModel> viewModels = base.GetChildren();
			viewModels.AddRange(_items.Cast<ViewModel>());
			viewModels.AddRange(_subGroups.Cast<ViewModel>());
			return viewModels;
		}

		/// <summary>
		/// Names other than Items and SubGroups go to the base class. Every child, including those,
		/// then has this group set as its parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			switch (propertyName) {
				case "Items":
					_items.Add((FormDesignerPropertiesItemViewModel) childViewModel);
					break;
				case "SubGroups":
					_subGroups.Add((FormDesignerPropertiesSubGroupViewModel) childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}
		#endregion

		#region Copying
		/// <summary>
		/// Name is set through its setter, so LocalizedName and Name notifications fire and
		/// Validate runs. Both child collections are then synchronized from the view data.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData) {
			var data = (FormDesignerPropertiesGroupViewData) viewData;
			Name = data.Name;
			Position = data.Position;
			_items.CopyFromViewDataCollection(this, data.Items);
			_subGroups.CopyFromViewDataCollection(this, data.SubGroups);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (EntityId != null) yield return EntityId;
		}
		#endregion

		#region IsExpanded

		private bool _isExpanded;

		public bool IsExpanded {
			get { return _isExpanded; }
			set {
				if (_isExpanded != value) {
					_isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}

		#endregion

		#region SubGroups

		public ReadOnlyObservableCollection<FormDesignerPropertiesSubGroupViewModel> SubGroups { get; private set; }

		public FormDesignerPropertiesSubGroupViewModel CreateItemInSubGroups(bool localInitialization) {
			FormDesignerPropertiesSubGroupViewModel newItem;
			if (localInitialization) {
				newItem = new FormDesignerPropertiesSubGroupViewModel();
				newItem.InitNew(EntityId, this);
			}
			else {
				newItem = ViewModelService.InitViewModel<FormDesignerPropertiesSubGroupViewModel>(this, 0, null);
			}
			_subGroups.Add(this, newItem);

			return newItem;
		}

		public void RemoveItemFromSubGroups(FormDesignerPropertiesSubGroupViewModel item) {
			_subGroups.Remove(item);
		}

		#endregion

		#region LocalizedName
		/// <summary>
		/// Computed on every read from the current Name via LocalizationService. It holds no cached
		/// value.
		/// </summary>
		public string LocalizedName => LocalizationService.Localize(Name).ToString();

		#endregion

		#region Validation
		/// <summary>
		/// Six checks run. ValidatePosition sits in the Position region rather than with the
		/// others.
		/// </summary>
		protected override void Validate() {
			ValidateItems();
			ValidateSubElementsSortCriteria();
			ValidateIsExpanded();
			ValidateSubGroups();
			ValidateName();
			ValidatePosition();
		}

		private void ValidateItems() {
			string validationResult = null;
			SetValidationError("Items", validationResult);
		}
		private void ValidateSubElementsSortCriteria() {
			string validationResult = null;
			SetValidationError("SubElementsSortCriteria", validationResult);
		}
		private void ValidateName() {
			string validationResult = null;
			SetValidationError("Name", validationResult);
		}
		private void ValidateIsExpanded() {
			string validationResult = null;
			SetValidationError("IsExpanded", validationResult);
		}
		private void ValidateSubGroups() {
			string validationResult = null;
			SetValidationError("SubGroups", validationResult);
		}
		#endregion

		#region Name

		private string _name;

		public string Name {
			get { return _name; }
			set {
				if (_name != value) {
					string oldValue = _name;
					_name = value;
					// LocalizedName depends on Name, so its notification is raised here, before
					// Validate and before the Name notification.
					FirePropertyChanged(nameof(LocalizedName));
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		#endregion
		#region CopyToViewData
		/// <summary>
		/// Replaces data.Items and data.SubGroups with collections built from the current child
		/// view models.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData) {
			var data = (FormDesignerPropertiesGroupViewData) viewData;
			data.Name = Name;
			data.Position = Position;
			data.Items = _items.GetViewDataCollection<FormDesignerPropertiesItemViewData>();
			data.SubGroups = _subGroups.GetViewDataCollection<FormDesignerPropertiesSubGroupViewData>();
		}
		#endregion

		#region Position

		private long _position;

		public long Position {
			get { return _position; }
			set {
				if (_position != value) {
					long oldValue = _position;
					_position = value;
					Validate();
					FirePropertyChanged("Position");
				}
			}
		}

		private void ValidatePosition() {
			string validationResult = null;
			SetValidationError("Position", validationResult);
		}

		#endregion

		/// <summary>
		/// Compares the raw _name, not LocalizedName, with an exact, case-sensitive string match.
		/// </summary>
		public bool IsFrequentyUsedPropertiesGroup => _name == "FrequentlyUsedPropertiesGroup";
	}
}
