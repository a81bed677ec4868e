using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Dialog model for picking a group element from the project tree; SelectionIsValid accepts a
    /// pick only if its type, stereotype hierarchy and access kind all fit the filters set by the
    /// caller.
    /// </summary>
    [ViewModel(typeof(SelectViewGroupDialogData))]
    public class SelectViewGroupDialogModel : ValidatingViewModel
    {
        private EntityId _preloadedEntityId;

        public EntityId PreloadedEntityId
        {
            get { return _preloadedEntityId; }
            set
            {
                // The old value is kept so the change event fires only when the id really changes,
                // ignoring its version.
                EntityId oldValue = _preloadedEntityId;
                _preloadedEntityId = value;

                // Validate runs before the change check, so it also runs when the new id equals
                // the old one.
                Validate();

                // Setting null over a non-null id fires no event, since the second branch needs
                // oldValue to be non-null and then compares against null.
                if (oldValue == null && _preloadedEntityId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_preloadedEntityId))
                {
                    FirePropertyChanged("PreloadedEntityId");
                }
            }
        }

        #region SubElements
        private ObservableCompositeList _subElements;

        // ------------- SubElementsSortCriteria --------------------------
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;

        /// <summary>
        /// Only consulted once ValidateViewModelType is true; while empty and unset, any view model
        /// type passes.
        /// </summary>
        private HashSet<Type> _validViewModelTypes = new HashSet<Type>();

        /// <summary>
        /// Read is the neutral default: SelectionIsValid skips the access check entirely while the
        /// required kind is Read.
        /// </summary>
        private AccessKind _requiredAccessKind = AccessKind.Read;
        /// <summary>
        /// Empty means no stereotype filter; see ValidateAcceptedStereoTypeHierarchy.
        /// </summary>
        private IList<string> _acceptedStereoTypeHierarchies = new List<string>();

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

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
        /// Wraps the single project root in a composite list so the tree binds to one top-level
        /// node; called after ProjectElement is set from view data.
        /// </summary>
        private void InitSubElements()
        {
            var list = new List<SelectViewGroupDialogProjectRootViewModel>() { ProjectElement };

            var compositeList = new ObservableCompositeList();
            compositeList.AddList(list);

            _subElements = compositeList;
        }

        #endregion

        #region SelectedElementsToolbarState
        /// <summary>
        /// Derived from the selection flags of the children rather than stored, so it always
        /// reflects what the tree has selected.
        /// </summary>
        public ViewModel SelectedElement
        {
            get
            {
                // This could change with a one onselection turing, due to the case that we are implementing a single selection behaviour 
                //        Only if we anounce the multi-selection in the init could happen more selected elements at the same time. In that case this will just return the first.
                return GetSelectedChildren(true).FirstOrDefault();
            }
            set
            {
                // Reset all selections
                IEnumerable<ViewModel> selectedChildren = this.GetSelectedChildren(true);
                // Every selected child is cleared first so at most one element stays selected
                // after the set.
                foreach (var selectedChild in selectedChildren)
                {
                    selectedChild.IsSelected = false;
                }

                if (value != null)
                {
                    value.IsSelected = true; // can trigger this setter again 
                }

                // Fires on every set, even when the same element is set again.
                FirePropertyChanged("SelectedElement");
            }
        }
        #endregion

        #region IsResetDisabled
        private bool _IsResetDisabled;
        public bool IsResetDisabled
        {
            get { return _IsResetDisabled; }
            set
            {
                if (_IsResetDisabled != value)
                {
                    _IsResetDisabled = value;
                    FirePropertyChanged("IsResetDisabled");
                }
            }
        }
        #endregion
        private bool ValidateViewModelType { get; set; }

        /// <summary>
        /// The type is recorded only if the factory knows it by full name; an unknown type is
        /// silently ignored and does not switch on type filtering.
        /// </summary>
        public void AddValidViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException("viewModelType");
            }

            Type type;
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelType.FullName, out type))
            {
                if (_validViewModelTypes.Contains(viewModelType) == false)
                {
                    _validViewModelTypes.Add(viewModelType);
                }
                // Once any type is registered, every selection whose exact runtime type is not in
                // the set is rejected; subclasses do not match.
                ValidateViewModelType = true;
            }
        }

        /// <summary>
        /// Same as AddValidViewModelType, but stores the type the factory resolves from the name.
        /// </summary>
        public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException("viewModelTypeFullName");
            }

            Type type;
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out type))
            {
                if (_validViewModelTypes.Contains(type) == false)
                {
                    _validViewModelTypes.Add(type);
                }
                ValidateViewModelType = true;
            }
        }

        /// <summary>
        /// Not change-notified on its own; callers use ForceValidityCheck to make bindings re-read
        /// it.
        /// </summary>
        public bool SelectionIsValid
        {
            get
            {
                if (SelectedElement != null)
                {
                    if (ValidateViewModelType && _validViewModelTypes.Contains(SelectedElement.GetType()) == false)
                    {
                        return false;
                    }
                    if (!ValidateAcceptedStereoTypeHierarchy(SelectedElement))
                    {
                        return false;
                    }
                    // With RequiredAccessKindCheckEqual set, the access kind must match exactly;
                    // otherwise it must be at least the required kind.
                    if (_requiredAccessKind != AccessKind.Read &&
                        !SelectedElement.EntityId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual))
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }

        public void ForceValidityCheck()
        {
            FirePropertyChanged("SelectionIsValid");
        }

        /// <summary>
        /// The project root is appended to the base children so that selection lookups also search
        /// the tree.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            list.Add(_projectElement);
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            //  This method adds the given child-viewmodel to the pre-build children list.
            //  This is from a pure technical sour necessary so that the initial initialization can be handled.
            //  This method is a override and should be overwritten as soon the viewModel has more or another children
            //    by: adding the children property in the switch statement.
            //        - variable name must be the same as the property name
            switch (propertyName)
            {
                case "ProjectElement":
                    // Assigned to the field directly to bypass the ProjectElement setter, so no
                    // Validate or change event runs during initial build.
                    _projectElement = (SelectViewGroupDialogProjectRootViewModel)childViewModel; break; // 1 time
                default:
                    base.AddChild(childViewModel, propertyName); break;
            }
            // Runs for every child, including those handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // cast viewData to the type of ViewData in the attribute
            SelectViewGroupDialogData init = (SelectViewGroupDialogData)viewData;
            PreloadedEntityId = init.PreloadedEntityId;
            // Reuses an existing view model for the same data when the factory has one.
            ProjectElement = init.ProjectElement == null ? null : ViewModelFactory.GetOrCreate<SelectViewGroupDialogProjectRootViewModel>(this, init.ProjectElement);

            // Must follow the ProjectElement assignment, because the list is built from it.
            InitSubElements();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // cast viewData to the type of ViewData in the attribute
            ((SelectViewGroupDialogData)viewData).ProjectElement = ProjectElement == null ? null : ProjectElement.GetViewData<SelectViewGroupDialogProjectRootViewData>();
        }

        /// <summary>
        /// Also observes the preloaded entity, so changes to it reach this model.
        /// </summary>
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

        protected override void Validate()
        {
            ValidatePreloadedEntityId();
            ValidateSubElementsSortCriteria();
            ValidateSelectedElement();
            ValidateIsResetDisabled();
            ValidateValidateViewModelType();
            ValidateRequiredAccessKind();
            ValidateRequiredAccessKindCheckEqual();
            ValidateProjectElement();
            ValidateCustomTitle();
        }
        private void ValidatePreloadedEntityId()
        {
            string error = null;
            SetValidationError("PreloadedEntityId", error);
        }
        private void ValidateSubElementsSortCriteria()
        {
            string error = null;
            SetValidationError("SubElementsSortCriteria", error);
        }
        private void ValidateSelectedElement()
        {
            string error = null;
            SetValidationError("SelectedElement", error);
        }
        private void ValidateIsResetDisabled()
        {
            string error = null;
            SetValidationError("IsResetDisabled", error);
        }
        private void ValidateValidateViewModelType()
        {
            string error = null;
            SetValidationError("ValidateViewModelType", error);
        }
        #region RequiredAccessKind
        public AccessKind RequiredAccessKind
        {
            get { return _requiredAccessKind; }
            set
            {
                if (_requiredAccessKind == value)
                {
                    return;
                }

                _requiredAccessKind = value;
                FirePropertyChanged("RequiredAccessKind");
            }
        }

        /// <summary>
        /// False means "at least" the required access kind; true means exactly that kind.
        /// </summary>
        private bool _requiredAccessKindCheckEqual = false;

        public bool RequiredAccessKindCheckEqual
        {
            get { return _requiredAccessKindCheckEqual; }
            set
            {
                if (_requiredAccessKindCheckEqual == value)
                {
                    return;
                }

                _requiredAccessKindCheckEqual = value;
                FirePropertyChanged("RequiredAccessKindCheckEqual");
            }
        }

        /// <summary>
        /// Setting up the Required Access Kind of the dialog
        /// </summary>
        /// <param name="requiredAccessKind">AccessKind setting</param>
        /// <param name="checkEqual">If true the execution of SelectionIsValid
        /// checks if access kind is Equal otherwise it checks if access kind is at least</param>
        public void SetRequiredAccessKind(AccessKind requiredAccessKind, bool checkEqual = false)
        {
            RequiredAccessKind = requiredAccessKind;
            RequiredAccessKindCheckEqual = checkEqual;
        }
        private void ValidateRequiredAccessKind()
        {
            string error = null;
            SetValidationError("RequiredAccessKind", error);
        }
        private void ValidateRequiredAccessKindCheckEqual()
        {
            string error = null;
            SetValidationError("RequiredAccessKindCheckEqual", error);
        }
        #endregion
        #region ProjectElement
        private SelectViewGroupDialogProjectRootViewModel _projectElement;
        public SelectViewGroupDialogProjectRootViewModel ProjectElement
        {
            get { return _projectElement; }
            set
            {
                if (_projectElement != value)
                {
                    _projectElement = value;

                    if (_projectElement != null)
                    {
                        _projectElement.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("ProjectElement");
                }
            }
        }
        private void ValidateProjectElement()
        {
            string error = null;
            SetValidationError("ProjectElement", error);
        }
        #endregion
        #region AcceptedStereoTypeHierarchies
        /// <summary>
        /// Adds a stereo type hierarchy to the accepted hierarchies. Note a PsnScope could have the stereo type "Project|ProductLine|PSN-Scope"
        /// This allows to filter out by the the whole "Project|ProductLine" hierarchy or the "PSN-Scope",".
        /// </summary>
        public void AddAcceptedStereoTypeHierarchy(string stereoTypeHierarchy)
        {
            if (string.IsNullOrWhiteSpace(stereoTypeHierarchy))
            {
                throw new ArgumentNullException(nameof(stereoTypeHierarchy));
            }

            if (_acceptedStereoTypeHierarchies.Contains(stereoTypeHierarchy))
            {
                return;
            }
            _acceptedStereoTypeHierarchies.Add(stereoTypeHierarchy);
        }

        public void AddAcceptedStereoTypeHierarchies(IList<string> acceptedStereoTypeHierarchies)
        {
            if (acceptedStereoTypeHierarchies == null)
            {
                throw new ArgumentNullException(nameof(acceptedStereoTypeHierarchies));
            }

            foreach (string s in acceptedStereoTypeHierarchies)
            {
                AddAcceptedStereoTypeHierarchy(s);
            }
        }
        /// <summary>
        /// Checks that the given viewModel is a viewModel that could have a valid StereoTypeHierarchy and that is included in
        /// the valid StereoTypeHierarchies
        /// </summary>
        private bool ValidateAcceptedStereoTypeHierarchy(ViewModel selectedElement)
        {
            // No filter configured, so any element is accepted, even one without a
            // StereoTypeHierarchy.
            if (_acceptedStereoTypeHierarchies == null || _acceptedStereoTypeHierarchies.Count == 0)
            {
                // no specific stereotypes, everything is accepted
                return true;
            }
            string stereoTypeHierarchy;
            // An element with no readable hierarchy string is rejected whenever a filter is set.
            if (!TryGetStereoTypeHierarchy(selectedElement, out stereoTypeHierarchy))
            {
                return false;
            }
            foreach (string s in _acceptedStereoTypeHierarchies)
            {
                if (stereoTypeHierarchy == s)
                {
                    return true;
                }

                // Suffix matching on a "|" boundary lets a filter name the last segments;
                // "ProductLine|PSN-Scope" matches "Project|ProductLine|PSN-Scope", but "Scope"
                // does not match "PSN-Scope".
                if (stereoTypeHierarchy.EndsWith("|" + s))
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Checks that the given viewModel is a viewModel that could have a valid StereoTypeHierarchy and returns in the out
        /// parameter the value.
        /// </summary>
        private bool TryGetStereoTypeHierarchy(ViewModel viewModel, out string stereoTypeHierarchy)
        {
            stereoTypeHierarchy = null;
            if (viewModel == null)
            {
                return false;
            }

            // Read by reflection so that any view model exposing a public StereoTypeHierarchy
            // property can be filtered, without a shared interface.
            PropertyInfo stereoTypeHierarchyProperty = viewModel.GetType().GetProperty("StereoTypeHierarchy");

            if (stereoTypeHierarchyProperty == null)
            {
                return false;
            }

            // A non-string value counts the same as a missing one.
            stereoTypeHierarchy = stereoTypeHierarchyProperty.GetValue(viewModel, null) as string;
            if (stereoTypeHierarchy == null)
            {
                return false;
            }

            return true;
        }

        #endregion
        #region CustomTitle
        private string _customTitle;
        /// <summary>
        /// Custom title for the dialog. The title can be autoformated, meaning that the property could be
        /// used in the form Select [{0}] where "{0}" is a placehodler for the string replacement in the beginning
        /// of the label. E.g. "Select [{0}]" or "[{0}]" are possible Values.
        /// </summary>
        public string CustomTitle
        {
            get { return _customTitle; }
            set
            {
                if (_customTitle == value)
                {
                    return;
                }

                _customTitle = value;

                FirePropertyChanged("CustomTitle");
                // HasCustomTitle derives from the same field, so both change together.
                FirePropertyChanged("HasCustomTitle");

            }
        }
        public bool HasCustomTitle
        {
            // An empty string counts as no custom title.
            get { return !String.IsNullOrEmpty(_customTitle); }
        }

        private void ValidateCustomTitle()
        {
            string error = null;
            SetValidationError("CustomTitle", error);
        }
        #endregion

    }
}
