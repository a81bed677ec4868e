/*
 * Backs a selection dialog whose tree offers root activities, view groups and packages copied from
 * SelectElementGroupItemsDialogData. The constructor wraps three private collections in read-only
 * views, merges them into SubElements and observes them as children, so AddChild and
 * CopyFromViewData only ever touch the private lists. Callers set up the dialog through the Add
 * methods, which switch on type and stereotype checking or the visibility filter as a side effect.
 * SelectionIsValid and IsValidViewModel then judge the children whose IsSelected flag is set,
 * while IsSubElementVisible, exposed as SubElementsFilterPredicate, decides which children the
 * tree shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(SelectElementGroupItemsDialogData))]
	public class SelectElementGroupItemsDialogModel : ValidatingViewModel
	{
		private string _acceptedStereoTypeHierarchy;
		private string _dialogCaption;
		private string _invalidSelectionErrorMessage;
		private EntityId _preloadedEntityId;
		private ObservableCompositeList _subElements;

		/// <summary>
		/// Package children are stored as plain ViewModel, so any view model type can arrive under
		/// Packages, unlike the two typed lists.
		/// </summary>
		private readonly ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();
		private readonly ViewModelCollection<CoreActivityViewModel> _rootActivities = new ViewModelCollection<CoreActivityViewModel>();
		/// <summary>
		/// Default ordering until a caller sets SubElementsSortCriteria.
		/// </summary>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.TypeAndPositionAndStereotype;
		/// <summary>
		/// Matched by exact GetType() in IsValidViewModel and IsSubElementVisible, so subclasses of
		/// a listed type do not match; duplicates are allowed.
		/// </summary>
		private readonly List<Type> _validViewModelTypes = new List<Type>();
		/// <summary>
		/// Names compared with each '|' separated part of an element's StereoTypeHierarchy;
		/// AddValidStereotype keeps this list free of duplicates.
		/// </summary>
		private readonly List<string> _validStereotypes = new List<string>();
		private readonly ViewModelCollection<CoreViewGroupViewModel> _viewGroups = new ViewModelCollection<CoreViewGroupViewModel>();
		private readonly List<Type> _visibleViewModelTypes = new List<Type>();

		public SelectElementGroupItemsDialogModel()
		{
			RootActivities = new ReadOnlyObservableCollection<CoreActivityViewModel>(_rootActivities);
			ViewGroups = new ReadOnlyObservableCollection<CoreViewGroupViewModel>(_viewGroups);
			Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);
			// InitSubElements reads the three read-only properties, which is why they are assigned
			// before it runs.
			InitSubElements();
			ObserveChildren(_rootActivities);
			ObserveChildren(_viewGroups);
			ObserveChildren(_packages);
		}

		/// <summary>
		/// Stereotype hierarchy that every selected element must match for the selection to be valid.
		/// </summary>
		public string AcceptedStereotypeHierarchy
		{
			get { return _acceptedStereoTypeHierarchy; }
			set
			{
				if (_acceptedStereoTypeHierarchy != value)
				{
					_acceptedStereoTypeHierarchy = value;
					FirePropertyChanged(nameof(AcceptedStereotypeHierarchy));
				}
			}
		}

		/// <summary>
		/// Flag to determine whether selected elements are checked against the valid view model types and stereotypes.
		/// </summary>
		public bool CheckForValidViewModelType { get; set; }

		/// <summary>
		/// Current childviewmodel of the View.
		/// </summary>
		public ViewModel DisplayedChildViewModel { get; set; }

		/// <summary>
		/// Error message that is displayed when the user tries to confirm an invalid selection.
		/// </summary>
		public string InvalidSelectionErrorMessage
		{
			get
			{
				//if default, we take the from localisation service
				if (string.IsNullOrEmpty(_invalidSelectionErrorMessage))
				{
					var defaultErrorMsg = LocalizationService.Localize("SelectElementsDialogModel_InvalidSelection");
					// A localized result that begins with '@' is replaced by the fixed English
					// message.
					if (defaultErrorMsg.StartsWith("@"))
					{
						defaultErrorMsg = "Please select valid elements";
					}

					return defaultErrorMsg;
				}

				return _invalidSelectionErrorMessage;
			}
			// Setting null or empty brings back the localized default; no change notification is
			// raised.
			set { _invalidSelectionErrorMessage = value; }
		}
		
		/// <summary>
		/// Flag to enable filtering of the displayed sub elements.
		/// </summary>
		public bool IsVisibleViewModelFilterEnabled { get; set; }

		/// <summary>
		/// Packages that can be selected as children.
		/// </summary>
		public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }
		/// <summary>
		/// EntityId of an entity that should be selected when the dialog is opened
		/// </summary>
		public EntityId PreloadedEntityId
		{
			get { return _preloadedEntityId; }
			set
			{
				var oldValue = _preloadedEntityId;
				_preloadedEntityId = value;
				// Validate runs on every assignment, even when the id is unchanged, and before the
				// change test.
				Validate();
				if (oldValue == null && _preloadedEntityId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_preloadedEntityId))
				{
					FirePropertyChanged(nameof(PreloadedEntityId));
				}
			}
		}

		/// <summary>
		/// RootActivities that can be selected as children.
		/// </summary>
		public ReadOnlyObservableCollection<CoreActivityViewModel> RootActivities { get; private set; }

		public IEnumerable<ViewModel> SelectedElements
		{
			get
			{
				// Computed on each access from GetSelectedChildren(true); no selection list is
				// stored.
				return GetSelectedChildren(true);
			}
			set
			{
				// Unselect all currently selected children
				foreach (var currentlySelectedChild in GetSelectedChildren(true))
				{
					currentlySelectedChild.IsSelected = false;
				}
				// Select new selected children
				foreach (var newSelectedChild in value)
				{
					newSelectedChild.IsSelected = true;
				}

				FirePropertyChanged(nameof(SelectedElements));
				// SelectionIsValid is computed from the selection, so its notification has to be
				// raised here by hand.
				FirePropertyChanged(nameof(SelectionIsValid));
			}
		}

		public bool SelectionIsValid
		{
			get
			{
				// An empty selection is never valid.
				if (SelectedElements == null || !SelectedElements.Any())
				{
					return false;
				}

				foreach (var selectedElement in SelectedElements)
				{
					// The type and stereotype test applies only once one of the AddValid methods
					// has switched CheckForValidViewModelType on.
					if (CheckForValidViewModelType && !IsValidViewModel(selectedElement))
					{
						return false;
					}

					if (!string.IsNullOrWhiteSpace(AcceptedStereotypeHierarchy))
					{
						// Found by reflection, so any child type with a public StereoTypeHierarchy
						// property, such as CoreViewGroupViewModel, can pass, while types without
						// it fail.
						var fiStereotypeHier = selectedElement.GetType().GetProperty("StereoTypeHierarchy");
						if (fiStereotypeHier == null)
						{
							return false;
						}
						string selectedElementStereoHierarchy = fiStereotypeHier.GetValue(selectedElement, null) as string;
						// The hierarchy must equal the accepted one or end with '|' plus it: with
						// accepted "B", both "B" and "A|B" pass, but "AB" and "B|C" fail.
						if (selectedElementStereoHierarchy == null ||
							(selectedElementStereoHierarchy != AcceptedStereotypeHierarchy &&
							 !selectedElementStereoHierarchy.EndsWith("|" + AcceptedStereotypeHierarchy)))
						{
							return false;
						}
					}
				}
				return true;
			}
		}

		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}

		public Predicate<object> SubElementsFilterPredicate
		{
			get { return IsSubElementVisible; }
		}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged(nameof(SubElementsSortCriteria));
				}
			}
		}

		/// <summary>
		/// ViewGroups that can be selected as children.
		/// </summary>
		public ReadOnlyObservableCollection<CoreViewGroupViewModel> ViewGroups { get; private set; }

		/// <summary>
		/// Adds a view model type that is valid for selection.
		/// </summary>
		public void AddValidViewModelType(Type viewModelType)
		{
			// A null type is ignored and leaves checking as it was.
			if (viewModelType == null)
			{
				return;
			}
			// Adding any type turns checking on; nothing in this class turns it off again.
			CheckForValidViewModelType = true;
			_validViewModelTypes.Add(viewModelType);
		}

		public void AddValidViewModelTypeFullName(string viewModelTypeFullName)
		{
			if (viewModelTypeFullName == null)
			{
				return;
			}
			// Resolved by full name among ViewModelFactory's known types; an unknown name is
			// ignored and checking stays as it was.
			var type = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);
			if (type != null)
			{
				CheckForValidViewModelType = true;
				_validViewModelTypes.Add(type);
			}
		}

		public void AddValidStereotype(string stereotype)
		{
			if (string.IsNullOrEmpty(stereotype))
			{
				return;
			}
			// Checking turns on even when the stereotype is already listed.
			CheckForValidViewModelType = true;
			if(!_validStereotypes.Contains(stereotype))
				_validStereotypes.Add(stereotype);
		}

		/// <summary>
		/// Adds a view model type that is shown when the visibility filter is enabled.
		/// </summary>
		public void AddVisibleViewModelType(Type viewModelType)
		{
			if (viewModelType == null)
			{
				return;
			}
			// Registering any visible type switches the visibility filter on.
			IsVisibleViewModelFilterEnabled = true;
			_visibleViewModelTypes.Add(viewModelType);
		}

		public void AddVisibleViewModelTypeFullName(string viewModelTypeFullName)
		{
			if (viewModelTypeFullName == null)
			{
				return;
			}
			// An unknown type name is ignored without enabling the filter.
			var type = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);
			if (type != null)
			{
				IsVisibleViewModelFilterEnabled = true;
				_visibleViewModelTypes.Add(type);
			}
		}

		public void ForceValidityCheck()
		{
			// Lets callers refresh bindings to SelectionIsValid after IsSelected flags or validity
			// settings change outside the SelectedElements setter.
			FirePropertyChanged(nameof(SelectionIsValid));
		}
		
		public bool IsValidViewModel(ViewModel viewModel)
		{
			// With checking off, every element, even null, counts as valid.
			if (!CheckForValidViewModelType)
			{
				return true;
			}
			if (viewModel == null)
			{
				return false;
			}
			
			// An exact type match wins first; otherwise the element's stereotypes are tried.
			if (_validViewModelTypes.Contains(viewModel.GetType()))
			{
				return true;
			}
			
			var fiStereotypeHier = viewModel.GetType().GetProperty("StereoTypeHierarchy");
			if (fiStereotypeHier!=null)
			{
				string selectedElementStereoHierarchy = fiStereotypeHier.GetValue(viewModel, null) as string;
				if (!string.IsNullOrEmpty(selectedElementStereoHierarchy))
				{
					// Split on '|': "A|B|C" passes when "A", "B" or "C" is a valid stereotype, so
					// a match anywhere in the chain counts here, unlike the suffix rule in
					// SelectionIsValid.
					var stereoTypes = selectedElementStereoHierarchy.Split('|');
					if(stereoTypes.Any(curSType => _validStereotypes.Contains(curSType)))
						return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Checks if all selected elements are of the required type.
		/// </summary>
		public bool ValidateSelection()
		{
			if (!CheckForValidViewModelType)
			{
				return true;
			}
			// Unlike SelectionIsValid, an empty selection passes here and
			// AcceptedStereotypeHierarchy is not consulted.
			return SelectedElements.All(IsValidViewModel);
		}

		/// <summary>
		/// Adds a ViewModel to the viewmodel. Also used to populate the child views in the dialog
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name picks the target list; the casts throw if a child of the wrong
			// type arrives for RootActivities or ViewGroups.
			if (propertyName == nameof(RootActivities))
			{
				_rootActivities.Add((CoreActivityViewModel)childViewModel);
			}
			else if (propertyName == nameof(ViewGroups))
			{
				_viewGroups.Add((CoreViewGroupViewModel)childViewModel);
			}
			else if (propertyName == nameof(Packages))
			{
				_packages.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// The parent is set for every child, including those handed to the base class.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (SelectElementGroupItemsDialogData)viewData;
			// Assigned through the setter, so Validate runs and a change notification may fire
			// before the collections are copied.
			PreloadedEntityId = data.PreloadedEntityId;
			_rootActivities.CopyFromViewDataCollection(this, data.RootActivities);
			_viewGroups.CopyFromViewDataCollection(this, data.ViewGroups);
			_packages.CopyFromViewDataCollection(this, data.Packages);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (SelectElementGroupItemsDialogData)viewData;
		}

		protected override List<ViewModel> GetChildren()
		{
			// Base children come first, then activities, view groups and packages in that order.
			var childList = base.GetChildren();
			childList.AddRange(_rootActivities.Cast<ViewModel>());
			childList.AddRange(_viewGroups.Cast<ViewModel>());
			childList.AddRange(_packages.Cast<ViewModel>());
			return childList;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			
			if (PreloadedEntityId != null)
			{
				yield return PreloadedEntityId;
			}
		}

		/// <summary>
		/// Each Validate step passes a null error text to SetValidationError for its own property
		/// name.
		/// </summary>
		protected override void Validate()
		{
			ValidatePreloadedEntityId();
			ValidateRootActivities();
			ValidateViewGroups();
			ValidatePackages();
			ValidateAcceptedStereotypeHierarchy();
			ValidateCheckForValidViewModelType();
			ValidateDisplayedChildViewModel();
			ValidateInvalidSelectionErrorMessage();
			ValidateIsVisibleViewModelFilterEnabled();
			ValidateSelectedElements();
			ValidateSubElementsSortCriteria();
		}

		private void ValidateAcceptedStereotypeHierarchy()
		{
			string result = null;
			SetValidationError(nameof(AcceptedStereotypeHierarchy), result);
		}

		private void ValidateCheckForValidViewModelType()
		{
			string result = null;
			SetValidationError(nameof(CheckForValidViewModelType), result);
		}

		private void ValidateDisplayedChildViewModel()
		{
			string result = null;
			SetValidationError(nameof(DisplayedChildViewModel), result);
		}

		private void ValidateInvalidSelectionErrorMessage()
		{
			string result = null;
			SetValidationError(nameof(InvalidSelectionErrorMessage), result);
		}

		private void ValidateIsVisibleViewModelFilterEnabled()
		{
			string result = null;
			SetValidationError(nameof(IsVisibleViewModelFilterEnabled), result);
		}

		private void ValidatePackages()
		{
			string result = null;
			SetValidationError(nameof(Packages), result);
		}

		private void ValidatePreloadedEntityId()
		{
			string result = null;
			SetValidationError(nameof(PreloadedEntityId), result);
		}

		private void ValidateRootActivities()
		{
			string result = null;
			SetValidationError(nameof(RootActivities), result);
		}

		private void ValidateSelectedElements()
		{
			string result = null;
			SetValidationError(nameof(SelectedElements), result);
		}

		private void ValidateSubElementsSortCriteria()
		{
			string result = null;
			SetValidationError(nameof(SubElementsSortCriteria), result);
		}

		private void ValidateViewGroups()
		{
			string result = null;
			SetValidationError(nameof(ViewGroups), result);
		}

		private void InitSubElements()
		{
			// The order of the AddList calls fixes the order of the lists in the composite:
			// activities, then packages, then view groups.
			var subElements = new ObservableCompositeList();
			subElements.AddList(RootActivities);
			_subElements = subElements;

			_subElements.AddList(Packages);
			_subElements.AddList(ViewGroups);
		}

		private bool IsSubElementVisible(object obj)
		{
			// With the filter off, every child is shown.
			if (!IsVisibleViewModelFilterEnabled)
			{
				return true;
			}
			
			if (obj == null)
			{
				return false;
			}

			if (_visibleViewModelTypes.Contains(obj.GetType()))
			{
				return true;
			}

			// Types made valid for selection are shown too, so a selectable type need not also be
			// registered as visible.
			if (_validViewModelTypes.Contains(obj.GetType()))
			{
				return true;
			}

			return false;
		}
	}
}
