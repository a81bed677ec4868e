/*
 * Drives a dialog in which the user picks an element from a tree rooted at one topmost
 * organization, and decides whether the current pick is acceptable. CopyFromViewData sets the
 * preloaded id and the reset flag, then obtains the topmost organization through ViewModelFactory
 * and rebuilds the one-entry root list. SubElements, built in the constructor, exposes that root
 * list as a composite list. The selection is not stored here: SelectedElement reads and writes the
 * IsSelected flags of children. SelectionIsValid combines three filters set by callers (allowed
 * view-model types, a stereotype hierarchy suffix and a required access kind), and
 * ForceValidityCheck re-announces it after a filter changes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectOrganizationOrProjectDialogData))]
    public class SelectOrganizationOrProjectDialogModel : ValidatingViewModel
    {
        #region main organization
        /// <summary>
        /// After CopyFromViewData this list holds exactly one entry, the current
        /// TopmostOrganization.
        /// </summary>
        private readonly ViewModelCollection<SelectOrganizationOrProjectOrganizationViewModel> _topmostOrganizationList = new ViewModelCollection<SelectOrganizationOrProjectOrganizationViewModel>();

        private SelectOrganizationOrProjectOrganizationViewModel _topmostOrganization;

        public ReadOnlyObservableCollection<SelectOrganizationOrProjectOrganizationViewModel> TopmostOrganizationList { get; private set; }

        public SelectOrganizationOrProjectOrganizationViewModel TopmostOrganization
        {
            get { return _topmostOrganization; }
            set
            {
                // A non-null organization is attached to this model as its parent before
                // validation and notification run.
                if (_topmostOrganization != value)
                {
                    _topmostOrganization = value;
                    if (_topmostOrganization != null)
                    {
                        _topmostOrganization.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(TopmostOrganization));
                }
            }
        }

        /// <summary>
        /// The read-only list must exist before InitSubElements runs, because InitSubElements hands
        /// that list to the composite; with the two steps swapped, AddList would receive null.
        /// </summary>
        public SelectOrganizationOrProjectDialogModel()
        {
            TopmostOrganizationList = new ReadOnlyObservableCollection<SelectOrganizationOrProjectOrganizationViewModel>(_topmostOrganizationList);
            InitSubElements();
        }

        /// <summary>
        /// Runs every property check. Each passes a null message, so the error for each listed
        /// property is cleared. The filter setters further down do not call this method.
        /// </summary>
        protected override void Validate()
        {
            ValidateTopmostOrganization();
			ValidateSelectedElement();
			ValidateDisplayedChildViewModel();
			ValidateSubElementsSortCriteria();
			ValidateTopmostOrganizationList();
			ValidateRequiredAccessKind();
			ValidateValidateViewModelType();
			ValidateAcceptedStereotypeHierarchy();
			ValidateRequiredAccessKindCheckEqual();
			ValidatePreloadedEntityId();
			ValidateIsResetDisabled();
        }

		
		private void ValidateTopmostOrganization()
        {
			string errorMessage = null;

			SetValidationError(nameof(TopmostOrganization), errorMessage);
        }
        /// <summary>
        /// The topmost organization is added to whatever the base class reports as children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_topmostOrganization);
            return children;
        }

        /// <summary>
        /// A child named TopmostOrganization is stored in the field directly, bypassing the setter,
        /// so no validation or notification happens. Other names are left to the base class. The
        /// parent link is set in both cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(TopmostOrganization))
            {
                 _topmostOrganization = (SelectOrganizationOrProjectOrganizationViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Order matters here: the scalar values are set first, then the organization, and only
        /// then is the root list cleared and refilled, so the list mirrors the organization just
        /// assigned.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (SelectOrganizationOrProjectDialogData)viewData;
            PreloadedEntityId = typedViewData.PreloadedEntityId;
            IsResetDisabled = typedViewData.IsResetDisabled;
            // GetOrCreate receives this model as the owner. A null organization in the data leaves
            // the property null.
            TopmostOrganization = typedViewData.TopmostOrganization != null ? ViewModelFactory.GetOrCreate<SelectOrganizationOrProjectOrganizationViewModel>(this, typedViewData.TopmostOrganization) : null;
            _topmostOrganizationList.Clear();
            _topmostOrganizationList.Add(TopmostOrganization);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (SelectOrganizationOrProjectDialogData)viewData;
            typedViewData.PreloadedEntityId = PreloadedEntityId;
            typedViewData.IsResetDisabled = IsResetDisabled;
            // The organization is written back as its own view data, or as null when there is
            // none.
            typedViewData.TopmostOrganization = TopmostOrganization != null ? TopmostOrganization.GetViewData<SelectOrganizationOrProjectOrganizationViewData>() : null;
        }

        /// <summary>
        /// Yields the own id and then the preloaded id, skipping nulls.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (PreloadedEntityId != null)
                yield return PreloadedEntityId;
        }
        #endregion main organization

        #region selection
        /// <summary>
        /// The getter returns the first child that GetSelectedChildren(true) reports. The setter
        /// clears the flag on every selected child and then marks the new value, so at most that
        /// one element stays selected through this property; assigning null just clears the
        /// selection. SelectionIsValid is announced as well, because it depends on the selection.
        /// </summary>
        public ViewModel SelectedElement
        {
            get { return GetSelectedChildren(true).FirstOrDefault(); }
            set
            {
                foreach (var selected in GetSelectedChildren(true))
                {
                    selected.IsSelected = false;
                }
                if (value != null)
                {
                    value.IsSelected = true;
                }
                FirePropertyChanged(nameof(SelectedElement));
                FirePropertyChanged(nameof(SelectionIsValid));
            }
        }

        /// <summary>
        /// With the default Read, the access test in SelectionIsValid always passes.
        /// </summary>
        private AccessKind _requiredAccessKind = AccessKind.Read;
        public AccessKind RequiredAccessKind
        {
            get { return _requiredAccessKind; }
            set
            {
                if (_requiredAccessKind == value)
                    return;
                _requiredAccessKind = value;
                FirePropertyChanged(nameof(RequiredAccessKind));
            }
        }

        private bool ValidateViewModelType { get; set; }
        private HashSet<Type> _validViewModelTypes = new HashSet<Type>();
        /// <summary>
        /// A null type throws. A type that ViewModelFactory cannot resolve by its full name is
        /// ignored and does not switch on the type filter. The first accepted type turns filtering
        /// on, and from then on only selections whose exact runtime type is in the set pass;
        /// subclasses do not. Nothing is announced, so callers follow up with ForceValidityCheck.
        /// </summary>
        public void AddValidViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException(nameof(viewModelType));
            }

            Type viewModelMixinBaseType;
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelType.FullName, out viewModelMixinBaseType))
            {
                if (!_validViewModelTypes.Contains(viewModelType))
                {
                    _validViewModelTypes.Add(viewModelType);
                }
                ValidateViewModelType = true;
            }
        }

        /// <summary>
        /// A null or whitespace value turns the stereotype filter off in SelectionIsValid.
        /// </summary>
        private String _acceptedStereoTypeHierarchy;

        public String AcceptedStereotypeHierarchy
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
        /// Passed as the second argument of EntityId.HasAccessKind when an access kind other than
        /// Read is required.
        /// </summary>
        private bool _requiredAccessKindCheckEqual;

        public bool RequiredAccessKindCheckEqual
        {
            get { return _requiredAccessKindCheckEqual; }
            set
            {
                if (_requiredAccessKindCheckEqual == value)
                    return;
                _requiredAccessKindCheckEqual = value;
                FirePropertyChanged(nameof(RequiredAccessKindCheckEqual));
            }
        }

        #endregion selection

        /// <summary>
        /// A plain auto-property that raises no change notification when it is set.
        /// </summary>
        public ViewModel DisplayedChildViewModel { get; set; }

        private void ValidateSelectedElement()
        {
			string errorMessage = null;

			SetValidationError(nameof(SelectedElement), errorMessage);
        }

        private void ValidateDisplayedChildViewModel()
        {
			string errorMessage = null;

			SetValidationError(nameof(DisplayedChildViewModel), errorMessage);
        }

        #region SubElements
        private ObservableCompositeList _subElements;

        /// <summary>
        /// The composite list starts with only the topmost-organization list inside it.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(TopmostOrganizationList);
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Starts as Position and only notifies when the value actually changes.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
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
        private void ValidateSubElementsSortCriteria()
        {
			string errorMessage = null;

			SetValidationError(nameof(SubElementsSortCriteria), errorMessage);
        }
        #endregion SubElements

		/// <summary>
		/// The checks run in order, and the first failure returns false. No selection gives false.
		/// If the type filter is on, the exact runtime type must be registered. If a stereotype
		/// filter is set, the selection must expose a matching hierarchy string. Finally the access
		/// check runs. For example, with AcceptedStereotypeHierarchy "C", a selection with
		/// hierarchy "A|B|C" and RequiredAccessKind Read, the result is true.
		/// </summary>
		public bool SelectionIsValid
        {
            get
            {
                if (SelectedElement != null)
                {
                    if (ValidateViewModelType && !_validViewModelTypes.Contains(SelectedElement.GetType()))
                    {
                        return false;
                    }
                    if (!string.IsNullOrWhiteSpace(AcceptedStereotypeHierarchy))
                    {
                        // The property is looked up by reflection on the selection's runtime type
                        // under the exact name "StereoTypeHierarchy". If it is missing, or its
                        // value is null or not a string, the selection is rejected.
                        PropertyInfo stereotypeHierarchieProperty = SelectedElement.GetType().GetProperty("StereoTypeHierarchy");
                        if (stereotypeHierarchieProperty == null)
                        {
                            return false;
                        }
                        String stereotypeHierarchie = stereotypeHierarchieProperty.GetValue(SelectedElement, null) as string;
                        if (stereotypeHierarchie == null)
                        {
                            return false;
                        }
                        // The hierarchy is a "|"-separated path. It matches if it equals the
                        // accepted value or ends with "|" plus it, so "A|B|C" accepts "C" and
                        // "B|C" but not "A|B". An exact match still goes through the access check
                        // below.
                        if (stereotypeHierarchie != AcceptedStereotypeHierarchy && !stereotypeHierarchie.EndsWith("|" + AcceptedStereotypeHierarchy))
                        {
                            return false;
                        }
                    }
                    // A Read requirement accepts any selection that got this far; any other kind
                    // is decided by the selection's EntityId.HasAccessKind.
                    return (_requiredAccessKind == AccessKind.Read || SelectedElement.EntityId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual));
                }
                return false;
            }
        }

        /// <summary>
        /// The filter setters and AddValidViewModelType do not announce SelectionIsValid, so
        /// callers call this after changing a filter to make bound views re-read it.
        /// </summary>
        public void ForceValidityCheck()
        {
            FirePropertyChanged("SelectionIsValid");
        }

        private void ValidateTopmostOrganizationList()
        {
            string errorMessage = null;

            SetValidationError(nameof(TopmostOrganizationList), errorMessage);
        }

        private void ValidateRequiredAccessKind()
        {
            string errorMessage = null;

            SetValidationError(nameof(RequiredAccessKind), errorMessage);
        }

        private void ValidateValidateViewModelType()
        {
            string errorMessage = null;

            SetValidationError(nameof(ValidateViewModelType), errorMessage);
        }

        private void ValidateAcceptedStereotypeHierarchy()
        {
            string errorMessage = null;

            SetValidationError(nameof(AcceptedStereotypeHierarchy), errorMessage);
        }

        private void ValidateRequiredAccessKindCheckEqual()
        {
            string errorMessage = null;

            SetValidationError(nameof(RequiredAccessKindCheckEqual), errorMessage);
        }

        #region PreloadedEntityId

        private EntityId _preloadedEntityId;

        /// <summary>
        /// Behaves like ParentElementId in the import setting: the value is always stored and
        /// validated, but the change is announced only when the id differs apart from its version.
        /// </summary>
        public EntityId PreloadedEntityId
        {
            get { return _preloadedEntityId; }
            set
            {
                var oldValue = _preloadedEntityId;
                _preloadedEntityId = value;
                Validate();
                if ((oldValue == null && _preloadedEntityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_preloadedEntityId)))
                {
                    FirePropertyChanged(nameof(PreloadedEntityId));
                }
            }
        }
        private void ValidatePreloadedEntityId()
        {
			string errorMessage = null;

			SetValidationError(nameof(PreloadedEntityId), errorMessage);
        }
        #endregion PreloadedEntityId

        #region IsResetDisabled

        private bool _isResetDisabled;

        /// <summary>
        /// Only a real change is stored, validated and announced.
        /// </summary>
        public bool IsResetDisabled
        {
            get { return _isResetDisabled; }
            set
            {
                if (_isResetDisabled != value)
                {
                    var oldValue = _isResetDisabled;
                    _isResetDisabled = value;
                    Validate();
                    FirePropertyChanged(nameof(IsResetDisabled));
                }
            }
        }

        private void ValidateIsResetDisabled()
        {
			string errorMessage = null;

			SetValidationError(nameof(IsResetDisabled), errorMessage);
        }

        #endregion IsResetDisabled
    }
}
