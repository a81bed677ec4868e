/*
 * Holds a tree root with name and stereotype fields and a child list of view models, kept in
 * _viewGroups. The children are exposed read-only as ViewGroups and again through the SubElements
 * composite list. CopyFromViewData fills the scalars through their setters and synchronizes the
 * children from the view data's ViewGroups; only Name travels back in CopyToViewData. AddChild and
 * GetChildren let the framework route and list children, and every added child gets this object as
 * its parent.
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
    [ViewModel(typeof(SelectViewGroupDialogOrganizationRootViewData))]
    public class SelectViewGroupDialogOrganizationRootViewModel : ValidatingViewModel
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
        /// This read-only wrapper over _viewGroups lets bindings observe the list without changing
        /// it. The constructor can build it because field initializers such as _viewGroups run
        /// before the constructor body.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> ViewGroups { get; private set; }
        private ViewModelCollection<ViewModel> _viewGroups = new ViewModelCollection<ViewModel>();

        public SelectViewGroupDialogOrganizationRootViewModel()
        {
            // Order matters: InitSubElements reads ViewGroups, which stays null until this line
            // has run.
            ViewGroups = new ReadOnlyObservableCollection<ViewModel>(_viewGroups);

            InitSubElements();
            ObserveChildren<ViewModel>(_viewGroups);
        }

        /// <summary>
        /// Covers the scalar fields and also the collection, sort and expansion state, each under
        /// its literal property name; every check passes null.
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
        /// Starts from the base children list and appends every view group, so callers get both
        /// sets in one list.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childModels = base.GetChildren();
            childModels.AddRange(_viewGroups.Cast<ViewModel>());
            return childModels;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only the exact name "ViewGroups" routes into the local collection; any other
            // property name goes to the base handling.
            if (propertyName == "ViewGroups")
            {
                _viewGroups.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent link is set in both branches, after the child is stored.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectViewGroupDialogOrganizationRootViewData)viewData;

            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            // The children are filled through the writable backing collection because ViewGroups
            // is only a read-only wrapper; this object is passed to the helper along with the
            // source list.
            _viewGroups.CopyFromViewDataCollection(this, data.ViewGroups);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SelectViewGroupDialogOrganizationRootViewData)viewData;
            // Only Name is written back; the stereotype fields, the hierarchy and the child list
            // stay as loaded.
            data.Name = Name;
        }

        /// <summary>
        /// Yields this node's id and then the stereotype id, each only when it is not null.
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
        /// InitSubElements sets this once from the constructor and nothing replaces it, so
        /// SubElements always returns the same instance.
        /// </summary>
        private ObservableCompositeList _subElements;

        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            // The composite holds just the one list, so SubElements shows the same items as
            // ViewGroups.
            subElements.AddList(ViewGroups);

            _subElements = subElements;
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Defaults to sorting by name; a change notifies but does not revalidate.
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
                // Setting the same expansion state returns early and raises no event.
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
