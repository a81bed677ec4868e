/*
 * Represents a tree root that carries name and stereotype fields and a child list of view models
 * stored in _viewGroups. That list is published read-only as ViewGroups and wrapped again by the
 * SubElements composite. Loading goes through CopyFromViewData, which uses the property setters
 * and synchronizes the child list; saving through CopyToViewData returns only Name. The framework
 * adds children through AddChild, which also makes this object their parent, and lists them
 * through GetChildren.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectViewGroupDialogProjectRootViewData))]
    public class SelectViewGroupDialogProjectRootViewModel : ValidatingViewModel
    {
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        private string _stereoTypeName;
        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged();
                }
            }
        }

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                EntityId oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;

                if (oldStereoTypeId == null && _stereoTypeId != null || oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged();
                }
            }
        }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The wrapper stops outside code from changing the list while still raising its change
        /// events. It can be created in the constructor because the _viewGroups initializer has
        /// already run by then.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> ViewGroups { get; private set; }
        private ViewModelCollection<ViewModel> _viewGroups = new ViewModelCollection<ViewModel>();

        public SelectViewGroupDialogProjectRootViewModel()
        {
            // This must come before InitSubElements, which adds ViewGroups to the composite list
            // and would otherwise see null.
            ViewGroups = new ReadOnlyObservableCollection<ViewModel>(_viewGroups);

            InitSubElements();
            ObserveChildren<ViewModel>(_viewGroups);
        }

        /// <summary>
        /// Besides the four scalar fields, this also refreshes entries for the child list, the sort
        /// criterion and the expansion flag, each with a null error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();

            ValidateViewGroups();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        private void ValidateViewGroups()
        {
            string validationError = null;
            SetValidationError("ViewGroups", validationError);
        }

        /// <summary>
        /// Combines the base children with every view group into one list.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childModels = base.GetChildren();
            childModels.AddRange(_viewGroups.Cast<ViewModel>());
            return childModels;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only children for the property named exactly "ViewGroups" land in the local
            // collection; other names are handled by the base class.
            if (propertyName == "ViewGroups")
            {
                _viewGroups.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Whichever branch ran, the child is then linked back to this view model as its
            // parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectViewGroupDialogProjectRootViewData)viewData;

            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            // The child list is synchronized through the backing collection with this object
            // passed in, since ViewGroups itself cannot be written.
            _viewGroups.CopyFromViewDataCollection(this, data.ViewGroups);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SelectViewGroupDialogProjectRootViewData)viewData;
            // Name is the only value copied back; the stereotype values, the hierarchy and the
            // children are not.
            data.Name = Name;
        }

        /// <summary>
        /// Yields lazily: this node's EntityId first, then StereoTypeId, and skips either one when
        /// it is null.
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

        /// <summary>
        /// This is assigned once, from the constructor through InitSubElements, and never
        /// reassigned.
        /// </summary>
        private ObservableCompositeList _subElements;

        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            // With ViewGroups as the only member, SubElements lists exactly the view groups.
            subElements.AddList(ViewGroups);

            _subElements = subElements;
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Starts at sorting by name; the setter notifies on change but does not call Validate.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged();
                }
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError("SubElementsSortCriteria", validationError);
        }
        private bool _isExpanded;
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                // Returns early when the value is unchanged, so no change event fires.
                if (_isExpanded == value)
                    return;

                _isExpanded = value;
                FirePropertyChanged();
            }
        }
        private void ValidateIsExpanded()
        {
            string validationError = null;
            SetValidationError("IsExpanded", validationError);
        }
    }
}
