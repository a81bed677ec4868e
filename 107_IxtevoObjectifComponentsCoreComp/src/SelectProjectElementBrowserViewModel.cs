/*
 * Drives a browser in which the user picks one element from a set of child view models and judges
 * whether that pick is acceptable. Children arrive from the view data's AdditionalChildren
 * collection, are exposed read-only, and are wrapped in the SubElements composite list. Selection
 * lives on the children through IsSelected, which SelectedElement reads and writes.
 * SelectionIsValid combines the required access kind with blacklisted and accepted stereotype
 * hierarchies added through the TryAdd methods. Callers set those filters and then call
 * ForceValidityCheck so bound views re-read SelectionIsValid.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectProjectElementBrowserViewData))]
    public class SelectProjectElementBrowserViewModel : ValidatingViewModel
    {
        #region Private fields

        private bool _IsResetDisabled;
        /// <summary>
        /// Accepted hierarchies. Empty means every hierarchy is accepted. Entries are only appended
        /// and duplicates are kept.
        /// </summary>
        private IList<string> _acceptedStereoTypeHierarchies = new List<string>();
        /// <summary>
        /// Blacklisted hierarchies. Empty means nothing is blacklisted. Entries are only appended.
        /// </summary>
        private IList<string> _blacklistedStereoTypeHierarchies = new List<string>();
        /// <summary>
        /// Backing store for AdditionalChildren, filled through AddChild and CopyFromViewData.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// While this is None, IsRequiredAccessKindValid passes without inspecting the selected
        /// element.
        /// </summary>
        private AccessKind _requiredAccessKind = AccessKind.None;
        private bool _requiredAccessKindCheckEqual;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;
        private ObservableCompositeList _subElements;

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters. AdditionalChildren must wrap _additionalChildren before InitSubElements
        /// adds it to the composite list. Reversed, InitSubElements would read a still-null
        /// AdditionalChildren.
        /// </summary>
        public SelectProjectElementBrowserViewModel() : base()
        {
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            InitSubElements();
            ObserveChildren(_additionalChildren);
        }

        #endregion

        #region Public properties       

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        /// <summary>
        /// Plain auto-property: assigning it raises no change notification.
        /// </summary>
        public ViewModel DisplayedChildViewModel { get; set; }

        public bool IsResetDisabled
        {
            get
            {
                return _IsResetDisabled;
            }
            set
            {
                if (_IsResetDisabled != value)
                {
                    _IsResetDisabled = value;
                    FirePropertyChanged("IsResetDisabled");
                }
            }
        }

        public AccessKind RequiredAccessKind
        {
            get
            {
                return _requiredAccessKind;
            }
            set
            {
                if (_requiredAccessKind != value)
                {
                    _requiredAccessKind = value;
                    FirePropertyChanged("RequiredAccessKind");
                }
            }
        }

        public bool RequiredAccessKindCheckEqual
        {
            get
            {
                return _requiredAccessKindCheckEqual;
            }
            set
            {
                if (_requiredAccessKindCheckEqual != value)
                {
                    _requiredAccessKindCheckEqual = value;
                    FirePropertyChanged("RequiredAccessKindCheckEqual");
                }
            }
        }

        /// <summary>
        /// The getter returns the first child that GetSelectedChildren reports, or null. The setter
        /// clears IsSelected on each child returned by GetSelectedChildren(true) and then marks the
        /// new value selected. It always notifies both SelectedElement and SelectionIsValid, even
        /// when the same element is reassigned. Assigning null just clears the selection.
        /// </summary>
        public ViewModel SelectedElement
        {
            get
            {
                return GetSelectedChildren().FirstOrDefault();
            }
            set
            {
                foreach (ViewModel child in GetSelectedChildren(true))
                {
                    child.IsSelected = false;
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
        /// Checks stop at the first failure: no selection, access kind not met, no readable
        /// stereotype hierarchy, hierarchy blacklisted. Only after all of these does the accepted
        /// list decide. Because the blacklist is tested first, a hierarchy matched by both lists is
        /// rejected. SelectedElement is recomputed from the children on each access here.
        /// </summary>
        public bool SelectionIsValid
        {
            get
            {
                if (SelectedElement == null)
                {
                    return false;
                }

                if (!IsRequiredAccessKindValid())
                {
                    // Return early, as requiredAccess is already not satisfiable 
                    return false;
                }

                string stereoTypeHierarchyOfSelectedElement;
                if (!SelectedElement.TryGetStereoTypeHierarchy(out stereoTypeHierarchyOfSelectedElement))
                {
                    return false;
                }

                // The blacklist check should be done before the accepted check
                if (IsStereoTypeHierarchyBlacklisted(stereoTypeHierarchyOfSelectedElement))
                {
                    // Return early, as Blacklisted is already not satisfiable 
                    return false;
                }

                return IsStereoTypeHierarchyAccepted(stereoTypeHierarchyOfSelectedElement);
            }
        }

        /// <summary>
        /// A null or empty list accepts everything. Otherwise the result is true at the first
        /// configured entry whose IsOrHasInHierarchy holds for the checked hierarchy, and false if
        /// none does. The call is made on the configured entry, with the element's hierarchy as the
        /// argument.
        /// </summary>
        private bool IsStereoTypeHierarchyAccepted(string stereoTypeHierarchyToCheck)
        {
            if (_acceptedStereoTypeHierarchies == null || _acceptedStereoTypeHierarchies.Count == 0)
            {
                return true;
            }

            foreach (string acceptedStereoTypeHierarchy in _acceptedStereoTypeHierarchies)
            {
                if (acceptedStereoTypeHierarchy.IsOrHasInHierarchy(stereoTypeHierarchyToCheck))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirrors the accepted check with the opposite default: no entries means nothing is
        /// blacklisted.
        /// </summary>
        private bool IsStereoTypeHierarchyBlacklisted(string stereoTypeHierarchyToCheck)
        {
            if (_blacklistedStereoTypeHierarchies == null || _blacklistedStereoTypeHierarchies.Count == 0)
            {
                return false;
            }

            foreach (string blacklistedStereoTypeHierarchy in _blacklistedStereoTypeHierarchies)
            {
                if (blacklistedStereoTypeHierarchy.IsOrHasInHierarchy(stereoTypeHierarchyToCheck))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The list is built once in the constructor, so this always returns the same instance.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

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
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        #endregion

        #region ViewModel-specific operation

        /// <summary>
        /// Children registered under the AdditionalChildren property name go into the local
        /// collection; any other name defers to the base class. SetParentViewModel runs after both
        /// branches, so every child gets this view model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(AdditionalChildren))
            {
                _additionalChildren.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region ViewData handling

        /// <summary>
        /// Only the child collection is synchronised here. Filters, access settings and sort
        /// criteria are not read from the view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vvm = (SelectProjectElementBrowserViewData)viewData;

            _additionalChildren.CopyFromViewDataCollection(this, vvm.AdditionalChildren);
        }

        /// <summary>
        /// Nothing is written to the view data. The only effect is clearing the selection, which
        /// also raises the SelectedElement and SelectionIsValid notifications.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vvd = (SelectProjectElementBrowserViewData)viewData;

            SelectedElement = null;
        }

        /// <summary>
        /// SelectionIsValid is computed on read and has no setter. After changing filters or access
        /// settings, callers use this so bindings re-read it.
        /// </summary>
        public void ForceValidityCheck()
        {
            FirePropertyChanged(nameof(SelectionIsValid));
        }

        /// <summary>
        /// Appends the additional children to the base list, so callers of GetChildren reach them
        /// too.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.AddRange(_additionalChildren.Cast<ViewModel>());

            return children;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Registers the read-only AdditionalChildren view, so later additions to
        /// _additionalChildren can appear through SubElements without rebuilding the list.
        /// </summary>
        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            subElements.AddList(this.AdditionalChildren);
            _subElements = subElements;
        }

        /// <summary>
        /// Each property notifies on its own, and checkEqual defaults to false. Neither raises
        /// SelectionIsValid, so ForceValidityCheck is needed afterwards for bound views to refresh.
        /// </summary>
        public void SetRequiredAccessKind(AccessKind requiredAccessKind, bool checkEqual = false)
        {
            RequiredAccessKind = requiredAccessKind;
            RequiredAccessKindCheckEqual = checkEqual;
        }

        #endregion

        #region Validation

        /// <summary>
        /// Runs the seven per-property checks in a fixed order; each passes null for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateAdditionalChildren();
            ValidateSelectedElement();
            ValidateSubElementsSortCriteria();
            ValidateIsResetDisabled();
            ValidateDisplayedChildViewModel();
            ValidateRequiredAccessKind();
            ValidateRequiredAccessKindCheckEqual();
        }

        private void ValidateAdditionalChildren()
        {
            string validationError = null;

            SetValidationError("AdditionalChildren", validationError);
        }

        private void ValidateDisplayedChildViewModel()
        {
            string validationError = null;
            SetValidationError("DisplayedChildViewModel", validationError);
        }

        private void ValidateIsResetDisabled()
        {
            string validationError = null;
            SetValidationError("IsResetDisabled", validationError);
        }

        private void ValidateRequiredAccessKind()
        {
            string validationError = null;
            SetValidationError("RequiredAccessKind", validationError);
        }

        private void ValidateRequiredAccessKindCheckEqual()
        {
            string validationError = null;
            SetValidationError("RequiredAccessKindCheckEqual", validationError);
        }

        private void ValidateSelectedElement()
        {
            string validationError = null;

            SetValidationError("SelectedElement", validationError);
        }

        /// <summary>
        /// Called only from SelectionIsValid after its null check, so SelectedElement is non-null
        /// here and its EntityId is used directly. With AccessKind.None the element is not
        /// consulted at all.
        /// </summary>
        private bool IsRequiredAccessKindValid()
        {
            if (_requiredAccessKind == AccessKind.None)
            {
                return true;
            }

            return SelectedElement.EntityId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;

            SetValidationError(nameof(SubElementsSortCriteria), validationError);
        }

        #endregion

        #region StereoType

        /// <summary>
        /// A null sequence is ignored. Each entry goes through the single-item overload, so blank
        /// entries are dropped and repeated ones are added again. Additions raise no
        /// SelectionIsValid notification.
        /// </summary>
        public void TryAddAcceptedStereoTypeHierarchies(IEnumerable<string> acceptedStereoTypeHierarchies)
        {
            if (acceptedStereoTypeHierarchies == null)
            {
                return;
            }

            foreach (string acceptedStereoTypeHierarchy in acceptedStereoTypeHierarchies)
            {
                TryAddAcceptedStereoTypeHierarchy(acceptedStereoTypeHierarchy);
            }
        }

        /// <summary>
        /// Skips null, empty and whitespace-only strings. Anything else is appended exactly as
        /// given, without trimming.
        /// </summary>
        public void TryAddAcceptedStereoTypeHierarchy(string acceptedStereoTypeHierarchy)
        {
            if (string.IsNullOrWhiteSpace(acceptedStereoTypeHierarchy))
            {
                return;
            }

            _acceptedStereoTypeHierarchies.Add(acceptedStereoTypeHierarchy);
        }

        /// <summary>
        /// Same handling as the accepted variant: null is ignored, and each entry is filtered by
        /// the single-item overload.
        /// </summary>
        public void TryAddBlacklistedStereoTypeHierarchies(IEnumerable<string> blacklistedStereoTypeHierarchies)
        {
            if (blacklistedStereoTypeHierarchies == null)
            {
                return;
            }

            foreach (string blacklistedStereoTypeHierarchy in blacklistedStereoTypeHierarchies)
            {
                TryAddBlaclistedStereoTypeHierarchy(blacklistedStereoTypeHierarchy);
            }
        }

        /// <summary>
        /// Skips blank input and appends anything else unchanged, duplicates included.
        /// </summary>
        public void TryAddBlaclistedStereoTypeHierarchy(string blacklistedStereoTypeHierarchy)
        {
            if (string.IsNullOrWhiteSpace(blacklistedStereoTypeHierarchy))
            {
                return;
            }

            _blacklistedStereoTypeHierarchies.Add(blacklistedStereoTypeHierarchy);
        }

        #endregion

    }
}
