/*
 * Presents an element group as a tree node with its name, its stereotype name, id and hierarchy, a
 * collection of group items, an optional current-element-state child and a collection of
 * additional children. The constructor wraps both child collections in read-only views and merges
 * them into SubElements, with additional children listed before group items. Children arrive
 * through CopyFromViewData from ElementGroupViewData, through AddChild by property name, or
 * through CreateItemInGroupItems, and RemoveItemFromGroupItems takes items out. Changes to the
 * validated properties re-run the whole Validate chain, and the observed ids are the group's own
 * EntityId and its stereotype's id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// Represents an ElementGroup.
    /// </summary>
    [ViewModel(typeof(ElementGroupViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ElementGroupViewModel : ValidatingViewModel
	{
        /// <summary>
        /// Backing list for GroupItems. Callers see only the read-only wrapper and change it
        /// through CreateItemInGroupItems, RemoveItemFromGroupItems or AddChild.
        /// </summary>
        private readonly ViewModelCollection<ElementGroupItemViewModel> _groupItems = new ViewModelCollection<ElementGroupItemViewModel>();
        /// <summary>
        /// Sub-elements sort by name by default; changing the criteria only raises notification and
        /// runs no validation.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        private ObservableCompositeList _subElements;
        public ElementGroupViewModel()
        {
            // Both read-only wrappers must exist before InitSubElements adds them to the composite
            // list. _additionalChildren already exists at this point because its field initializer
            // runs before the constructor body.
            GroupItems = new ReadOnlyObservableCollection<ElementGroupItemViewModel>(_groupItems);
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            InitSubElements();
            ObserveChildren<ElementGroupItemViewModel>(_groupItems);
            ObserveChildren<ViewModel>(_additionalChildren);
        }
        private void InitSubElements()
        {
            // The order of the AddList calls sets the listing order. For a group with two
            // additional children and three items, SubElements lists the two additional children
            // first, then the three items.
            var subElements = new ObservableCompositeList();
            subElements.AddList(AdditionalChildren);
            subElements.AddList(GroupItems);
            _subElements = subElements;
        }
        public ObservableCompositeList SubElements { get { return _subElements; } }
        public TreeViewSortCriteria SubElementsSortCriteria
        { 
          get
          {
            return _subElementsSortCriteria;
          }
          set
          {
            if (_subElementsSortCriteria != value)
            {
                _subElementsSortCriteria = value;
                FirePropertyChanged("SubElementsSortCriteria");
            }
          }
        }
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Gets name of the element group.
        /// </summary>
        public string Name
        {
			get
            {
                return _name;
            }
			set
			{
				if (_name != value)
				{
					var prev_name = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
        }
        /// <summary>
        /// Gets name of the group item stereotype.
        /// </summary>
        public string StereoTypeName
        {
			get
            {
                return _stereoTypeName;
            }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
        }
        /// <summary>
        /// Gets unique identifier of the stereotype.
        /// </summary>
        public EntityId StereoTypeId
        {
			get
            {
                return _stereoTypeId;
            }
			set
			{
                // Unlike the other setters, this one always stores and validates the new id; only
                // the notification is filtered.
                var prev_stereoTypeId = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				// Notifies when an id replaces null, or when the previous id differs from the new
				// one ignoring version. An id that differs only in version is stored without
				// notification, and null replacing null raises nothing.
				if (prev_stereoTypeId == null && _stereoTypeId != null
					|| prev_stereoTypeId != null && !prev_stereoTypeId.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
        }
        /// <summary>
        /// Gets stereotype hierarchy.
        /// </summary>
        public string StereoTypeHierarchy
        {
			get
            {
                return _stereoTypeHierarchy;
            }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					var prev_stereoTypeHierarchy = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
        }

        /// <summary>
        /// Gets list of group items in the element group.
        /// </summary>
        public ReadOnlyObservableCollection<ElementGroupItemViewModel> GroupItems { get; private set; }
        /// <summary>
        /// Returns a new ElementGroupItemViewModel instance.
        /// </summary>
        /// <param name="localInitialization"><c>true</c> - when ElementGroupItemViewModel is not of a persisted type (new); <c>false</c>s otherwise.</param>
        /// <remarks>
        /// New ElementGroupItemViewModel instance is automatically added to <see cref="GroupItems"/> collection; with
        /// local initialization it is initialized using InitNew.
        /// </remarks>
        public ElementGroupItemViewModel CreateItemInGroupItems(bool localInitialization)
        {
            ElementGroupItemViewModel item;
            // A local item is built here and initialized with this group's EntityId and this group
            // as parent; otherwise ViewModelService creates it for this parent. Either way it is
            // appended to the backing list before it is returned.
            if (localInitialization)
            {
                item = new ElementGroupItemViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ElementGroupItemViewModel>(this);
            }

            _groupItems.Add(this, item);
            return item;
        }
		/// <summary>
		/// Any change to a validated property runs all nine checks below, each reporting a null
		/// error under its property name.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidateGroupItems();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
			ValidateCurrentElementStateView();
            ValidateAdditionalChildren();
		}
		private void ValidateName()
		{
			String validationError = null;
			SetValidationError("Name", validationError);
		}
		private void ValidateStereoTypeName()
		{
			String validationError = null;
			SetValidationError("StereoTypeName", validationError);
		}
		private void ValidateStereoTypeId()
		{
			String validationError = null;
			SetValidationError("StereoTypeId", validationError);
		}
		private void ValidateStereoTypeHierarchy()
		{
			String validationError = null;
			SetValidationError("StereoTypeHierarchy", validationError);
		}
		/// <summary>
		/// Children are listed in this order: base children, group items, the current-element-state
		/// view, then additional children.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var list = base.GetChildren();
			list.AddRange(_groupItems.Cast<ViewModel>());
			list.Add(_currentElementStateView);
			list.AddRange(_additionalChildren.Cast<ViewModel>());
			return list;
		}
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Routes the child by the property it belongs to, and unmatched names fall through to
			// the base class. On every path, base included, this group is then set as the child's
			// parent.
			if (propertyName == "GroupItems")
			{
				_groupItems.Add((ElementGroupItemViewModel)childViewModel);
			}
			else if (propertyName == "CurrentElementStateView")
			{
				_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
			}
			else if (propertyName == "AdditionalChildren")
			{
				_additionalChildren.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
        protected override void CopyFromViewData(ViewData viewData)
        {
			var elementGroupViewData = (ElementGroupViewData)viewData;
            Name = elementGroupViewData.Name;
            StereoTypeName = elementGroupViewData.StereoTypeName;
            StereoTypeId = elementGroupViewData.StereoTypeId;
            StereoTypeHierarchy = elementGroupViewData.StereoTypeHierarchy;
			// Both child collections are filled from the view data collections through
			// CopyFromViewDataCollection, with this group passed as parent.
			_groupItems.CopyFromViewDataCollection<ElementGroupItemViewData>(this, elementGroupViewData.GroupItems);
			// If the view data has no state view, the child is cleared. Otherwise ViewModelFactory
			// supplies one for this parent, and the private setter re-parents it and revalidates
			// when the instance changes.
			CurrentElementStateView = elementGroupViewData.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, elementGroupViewData.CurrentElementStateView) : null;
			_additionalChildren.CopyFromViewDataCollection<ViewData>(this, elementGroupViewData.AdditionalChildren);
        }
        protected override void CopyToViewData(ViewData viewData)
        {
			// Only Name, StereoTypeId and the group items are written back; stereotype name,
			// hierarchy, the state view and the additional children are not written.
			var elementGroupViewData = (ElementGroupViewData)viewData;
            elementGroupViewData.Name = Name;
            elementGroupViewData.StereoTypeId = StereoTypeId;
			elementGroupViewData.GroupItems = _groupItems.GetViewDataCollection<ElementGroupItemViewData>();
        }
		/// <summary>
		/// Yields zero, one or two ids: the group's own EntityId first, then the stereotype id,
		/// each only when it is not null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
		private void ValidateSubElementsSortCriteria()
		{
			String validationError = null;
			SetValidationError("SubElementsSortCriteria", validationError);
		}
		private void ValidateGroupItems()
		{
			String validationError = null;
			SetValidationError("GroupItems", validationError);
		}
        /// <summary>
        /// Plain auto-property: changes raise no notification and run no validation.
        /// </summary>
        public bool IsExpanded { get; set;}
		private void ValidateIsExpanded()
		{
			String validationError = null;
			SetValidationError("IsExpanded", validationError);
		}
        /// <summary>
        /// Removal goes through the backing list because GroupItems itself is read-only.
        /// </summary>
        public void RemoveItemFromGroupItems(ElementGroupItemViewModel item)
        {
            _groupItems.Remove(item);
        }
        private CurrentElementStateViewModel _currentElementStateView;
        /// <summary>
        /// Gets or sets CurrentElementStateView.
        /// </summary>
        public CurrentElementStateViewModel CurrentElementStateView
        {
			get
            {
                return _currentElementStateView;
            }
			private set
			{
				// The comparison is by reference, so assigning the same instance again does
				// nothing. A new non-null child is re-parented to this group before validation and
				// notification.
				if (_currentElementStateView != value)
				{
					_currentElementStateView = value;
                    if (_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }
					Validate();
					FirePropertyChanged("CurrentElementStateView");
				}
			}
        }
		private void ValidateCurrentElementStateView()
		{
			String validationError = null;
			SetValidationError("CurrentElementStateView", validationError);
		}
        /// <summary>
        /// Holds children of any ViewModel type. They are exposed read-only through
        /// AdditionalChildren and appear in SubElements ahead of the group items.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// Gets collection of AdditionalChildren.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }
		private void ValidateAdditionalChildren()
		{
			String validationError = null;
			SetValidationError("AdditionalChildren", validationError);
		}
    }
}
