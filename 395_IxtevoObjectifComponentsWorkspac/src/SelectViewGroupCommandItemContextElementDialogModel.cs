/*
 * Dialog model for picking one element from a tree whose single top-level entry is an org-view
 * child model. The selection is not stored in a field. It is read from and written to the
 * children's IsSelected flags, and it can be restricted to view model types registered by full
 * name. CopyFromViewData copies names and ids and creates the org child through ViewModelFactory.
 * It then wraps that child in a composite list for binding and clears the selection.
 * CopyToViewData sends back only ShortName, Name and the org child's view data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// Represents a dialog for selecting a command item context element.
    /// </summary>
    [ViewModel(typeof(SelectViewGroupCommandItemContextElementDialogData))]
    public class SelectViewGroupCommandItemContextElementDialogModel : ValidatingViewModel
    {
        #region fields
        private string _shortName;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private EntityId _preloadedEntityId;

        /// <summary>
        /// Filled only by AddValidViewModelTypeFullName. SelectionIsValid and IsValidViewModel
        /// consult it only while CheckForValidViewModelType is true.
        /// </summary>
        private HashSet<Type> _validViewModelTypes = new HashSet<Type>();

        private string _stereoTypeHierarchy;
        private SelectViewGroupCommandItemContextElementOrgViewModel _selectViewGroupCommandItemContextElementOrgView;
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Defaults to Combined; its setter only notifies and never validates.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Combined;
        #endregion

        #region properties
        public string ShortName
        {
            get
            {
                return _shortName;
            }

            set
            {
                if (_shortName != value)
                {
                    var oldValue = _shortName;
                    _shortName = value;

                    Validate();

                    FirePropertyChanged("ShortName");
                }
            }
        }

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
                    var oldValue = _name;
                    _name = value;

                    Validate();

                    FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

            // Internal setter without Validate; it only notifies on a real string change.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            internal set
            {
                EntityId old = _stereoTypeId;
                _stereoTypeId = value;
                // Same gating as PreloadedEntityId: fires on null to non-null, or when the ids
                // differ ignoring version.
                if (old == null && _stereoTypeId != null || old != null && !old.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public EntityId PreloadedEntityId
        {
            get
            {
                return _preloadedEntityId;
            }

            set
            {
                EntityId old = _preloadedEntityId;
                _preloadedEntityId = value;

                // Validate runs on every assignment, even when the id is unchanged; only the
                // notification is gated.
                Validate();

                if (old == null && _preloadedEntityId != null || old != null && !old.EqualsIgnoreVersion(_preloadedEntityId))
                {
                    FirePropertyChanged("PreloadedEntityId");
                }
            }
        }

        public ViewModel SelectedElement
        {
            get
            {
                // Returns the first child that GetSelectedChildren(true) yields, or null when none
                // is selected.
                return GetSelectedChildren(true).FirstOrDefault();
            }
            set
            {
                // first reset current selection
                foreach (ViewModel child in GetSelectedChildren(true))
                {
                    // Every child reported as selected is cleared first, so assigning null simply
                    // empties the selection.
                    child.IsSelected = false;
                }

                if (value != null)
                {
                    value.IsSelected = true;
                }

                FirePropertyChanged(nameof(SelectedElement));
                // SelectionIsValid is derived from SelectedElement, so it is re-raised here for
                // bindings.
                FirePropertyChanged(nameof(SelectionIsValid));
            }
        }

        public void AddValidViewModelTypeFullName(string viewModelTypeFullName)
        {

            // A null name throws. A name that matches no known type is ignored and does not enable
            // the type check.
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(viewModelTypeFullName));
            }
            // Matches Type.FullName exactly against the factory's known view model types; the
            // first match is used.
            var viewModelType = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);

            if (viewModelType != null)
            {
                // Any resolvable type switches checking on, and nothing in this class switches it
                // off again. This method raises no notification, so ForceValidityCheck may be
                // needed afterwards.
                CheckForValidViewModelType = true;
                _validViewModelTypes.Add(viewModelType);
            }
        }

        public void ForceValidityCheck()
        {
            // Re-raises SelectionIsValid for changes that bypass the SelectedElement setter, such
            // as new valid types or a child's IsSelected set directly.
            FirePropertyChanged(nameof(SelectionIsValid));
        }

        private bool ValidateViewModelType
        {
            get; set;
        }

        /// <summary>
        /// Validates the selected view model on the basis of <see cref="CheckForValidViewModelType"/> and the types supplied to <see cref="AddValidViewModelTypeFullName(string)"/>.
        /// </summary>
        public bool SelectionIsValid
        {
            get
            {
                // Example: with nothing selected the result is false. With a selection and the
                // check off it is true. With the check on, type A registered and a B selected, it
                // is false.
                if (SelectedElement != null)
                {
                    if (CheckForValidViewModelType && !_validViewModelTypes.Contains(SelectedElement.GetType()))
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// To be checked must also supply view models to <see cref="AddValidViewModelTypeFullName(string)"/>.
        /// Defaults to false:
        /// When checked selection will be considered invalid if selected view model type is not in <see cref="AddValidViewModelTypeFullName(string)"/>
        /// </summary>
        public bool CheckForValidViewModelType
        {
            get; set;
        }

        public bool IsValidViewModel(ViewModel viewModel)
        {
            // Unlike SelectionIsValid, this needs no selection. With the check on, a null argument
            // throws on GetType.
            if (!CheckForValidViewModelType)
            {
                return true;
            }
            return _validViewModelTypes.Contains(viewModel.GetType());
        }

        /// <summary>
        /// Custom localized string which should be displayed instead of the default StereoTypeName
        /// in the Selection Dialog.
        /// It is an outgoing property of the dialog model, which can be set from outside.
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
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;

                    Validate();

                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public SelectViewGroupCommandItemContextElementOrgViewModel SelectViewGroupCommandItemContextElementOrgView
        {
            get
            {
                return this._selectViewGroupCommandItemContextElementOrgView;
            }
            set
            {
                // Compared by reference, so reassigning the same instance does nothing.
                if (this._selectViewGroupCommandItemContextElementOrgView != value)
                {
                    this._selectViewGroupCommandItemContextElementOrgView = value;

                    if (_selectViewGroupCommandItemContextElementOrgView != null)
                    {
                        // The new org view gets this dialog as its parent; a replaced instance is
                        // not detached here.
                        _selectViewGroupCommandItemContextElementOrgView.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("SelectViewGroupCommandItemContextElementOrgView");
                }
            }
        }
        #endregion

        #region Constructors
        public SelectViewGroupCommandItemContextElementDialogModel()
        {}
        #endregion

        #region validation
        /// <summary>
        /// Every check below passes a null message; none of them currently rejects a value.
        /// </summary>
        protected override void Validate()
        {
            ValidateShortName();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidatePreloadedEntityId();
            ValidateStereoTypeHierarchy();
            ValidateSelectViewGroupCommandItemContextElementOrgView();

            ValidateSelectedElement();
            ValidateValidateViewModelType();
            ValidateCheckForValidViewModelType();
            ValidateSubElementsSortCriteria();
        }

        private void ValidateShortName()
        {
            string errorMessage = null;

            SetValidationError("ShortName", errorMessage);
        }

        private void ValidateName()
        {
            string errorMessage = null;

            SetValidationError("Name", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeId", errorMessage);
        }

        private void ValidatePreloadedEntityId()
        {
            string errorMessage = null;

            SetValidationError("PreloadedEntityId", errorMessage);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeHierarchy", errorMessage);
        }

        private void ValidateSelectViewGroupCommandItemContextElementOrgView()
        {
            string errorMessage = null;

            SetValidationError("SelectViewGroupCommandItemContextElementOrgView", errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // The org view is appended even when it is null, so the list can then hold a null
            // entry.
            children.Add(_selectViewGroupCommandItemContextElementOrgView);

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // A child attached under the org-view property name is stored straight into the field,
            // bypassing the setter, so no Validate or notification runs. Other names go to the
            // base implementation, and both paths set this dialog as parent.
            if (propertyName == nameof(SelectViewGroupCommandItemContextElementOrgView))
            {
                this._selectViewGroupCommandItemContextElementOrgView = (SelectViewGroupCommandItemContextElementOrgViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion validation

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectViewGroupCommandItemContextElementDialogData)viewData;

            ShortName = data.ShortName;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;

            PreloadedEntityId = data.PreloadedEntityId;

            StereoTypeHierarchy = data.StereoTypeHierarchy;
            // The child model is obtained from the factory with this dialog as owner. It is null
            // when the view data carries no org view.
            SelectViewGroupCommandItemContextElementOrgView = data.SelectViewGroupCommandItemContextElementOrgView != null ? ViewModelFactory.GetOrCreate<SelectViewGroupCommandItemContextElementOrgViewModel>(this, data.SelectViewGroupCommandItemContextElementOrgView) : null;

            // Must follow the org view assignment, since InitSubElements reads that property.
            InitSubElements();

            // it is important to check at this point within the code, cause somewhere in the code there seem to be another logic deciding which tab should be shown, the tab that has "SelectedElement == null"
            // e.g. vsdTree_SelectedItemChanged in SelectViewGroupCommandItemContextElementDialog is triggered earlier. In case the second tab is selected before the first one, it is tried to resolve a null-selement therefor the exception shall be fired!
            // The CompositeListViewSource, seems to fire a notification which sets selectedIndex to zero for both tabs (vsdTree and vsdOrg ItemSources are initialized), maybe both take notification and try to select firstelemenet. Maybe vsdOrg takes the notification earlier (its position in source-list is higher and therefor should be preferred) and initializes SelectedItem before CompositeListViewSource notifies vsdTree, which tries to resolve a null-Element in SelectedItemValue, cause vsdOrg is not initialized yet, which results in a null exception
            // Not sure about these things, because of the dependency injection, but in any case it works, cause of clearing selected item gere (It should not break other things)
            SelectedElement = null;

        }

        /// <summary>
        /// Null until CopyFromViewData runs. Each load swaps in a new list without raising a
        /// notification for SubElements.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if(_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        /// <summary>
        /// Builds a one-item list holding the org view (possibly null) and adds it to a fresh
        /// composite list, making it the tree's only top-level entry.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();

            var vsdTreeList = new List<SelectViewGroupCommandItemContextElementOrgViewModel>();
            vsdTreeList.Add(this.SelectViewGroupCommandItemContextElementOrgView);
            _subElements.AddList(vsdTreeList);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Stereotype name and id, preloaded id and hierarchy are load-only and are not written
            // back.
            var data = (SelectViewGroupCommandItemContextElementDialogData)viewData;

            data.ShortName = ShortName;
            data.Name = Name;

            // The org child converts itself to its own view data type; null stays null.
            data.SelectViewGroupCommandItemContextElementOrgView = SelectViewGroupCommandItemContextElementOrgView != null ? SelectViewGroupCommandItemContextElementOrgView.GetViewData<SelectViewGroupCommandItemContextElementOrgViewData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the own id, stereotype id and preloaded id in that order, skipping any that
            // are null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (PreloadedEntityId != null)
            {
                yield return PreloadedEntityId;
            }
        }

        #region validation
        private void ValidateSelectedElement()
        {
            string errorMessage = null;

            SetValidationError("SelectedElement", errorMessage);
        }

        private void ValidateValidateViewModelType()
        {
            string errorMessage = null;

            SetValidationError("ValidateViewModelType", errorMessage);
        }

        private void ValidateCheckForValidViewModelType()
        {
            string errorMessage = null;

            SetValidationError("CheckForValidViewModelType", errorMessage);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string errorMessage = null;

            SetValidationError("SubElementsSortCriteria", errorMessage);
        }

        #endregion
    }
}
