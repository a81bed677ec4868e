/*
 * Represents one entity placeholder in a pattern dialog together with its child property
 * placeholders, loaded from and saved to PatternDialogEntityPlaceholderViewData. The children live
 * in a private ViewModelCollection. That collection is exposed read-only as PropertyPlaceholders
 * and is also added to the SubElements composite list. Children enter the collection through the
 * AddChild override, through CopyFromViewDataCollection on load, or through
 * CreateItemInPropertyPlaceholders, and GetChildren reports them alongside the base children.
 * IsExpanded and SubElementsSortCriteria are view-only state that is neither loaded from nor saved
 * to the view data.
 */
#nullable disable

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof (PatternDialogEntityPlaceholderViewData))]
    public class PatternDialogEntityPlaceholderViewModel : ValidatingViewModel
    {
        /// <summary>
        /// This is the mutable backing store. Outside code sees it only through the read-only
        /// PropertyPlaceholders wrapper.
        /// </summary>
        private readonly ViewModelCollection<PatternDialogEntityPropertyPlaceholderViewModel> _propertyPlaceholders = new ViewModelCollection<PatternDialogEntityPropertyPlaceholderViewModel>();
        private bool _isExpanded;
        private string _name;
        private string _qualifiedPath;
        private string _stereoTypeHierarchy;
        private string _stereoTypeName;
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Sorting is by name until a caller changes it.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        private string _uniqueIdentifier;

        #region Construction

        public PatternDialogEntityPlaceholderViewModel()
        {
            // Order matters here: InitSubElements adds PropertyPlaceholders to the composite list,
            // so the wrapper must exist first or InitSubElements would pass null.
            PropertyPlaceholders = new ReadOnlyObservableCollection<PatternDialogEntityPropertyPlaceholderViewModel>(_propertyPlaceholders);
            InitSubElements();
        }

        #endregion

        #region Public properties

        public bool IsExpanded
        {
            set
            {
                if (_isExpanded == value)
                    return;

                _isExpanded = value;
                FirePropertyChanged(nameof (IsExpanded));
            }
            get => _isExpanded;
        }

        public string Name
        {
            // The data-backed string setters compare by value and, on a change, revalidate before
            // raising PropertyChanged. IsExpanded and SubElementsSortCriteria skip validation.
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof (Name));
                }
            }
            get => _name;
        }

        public ReadOnlyObservableCollection<PatternDialogEntityPropertyPlaceholderViewModel> PropertyPlaceholders { get; private set; }

        public string QualifiedPath
        {
            set
            {
                if (_qualifiedPath != value)
                {
                    _qualifiedPath = value;
                    Validate();
                    FirePropertyChanged(nameof (QualifiedPath));
                }
            }
            get => _qualifiedPath;
        }

        public string StereoTypeHierarchy
        {
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof (StereoTypeHierarchy));
                }
            }
            get => _stereoTypeHierarchy;
        }

        public string StereoTypeName
        {
            set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    Validate();
                    FirePropertyChanged(nameof (StereoTypeName));
                }
            }
            get => _stereoTypeName;
        }

        /// <summary>
        /// Returns the same instance for the model's lifetime. It is built once in the constructor
        /// and already contains PropertyPlaceholders.
        /// </summary>
        public ObservableCompositeList SubElements => _subElements;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            set
            {
                if (_subElementsSortCriteria == value)
                    return;

                _subElementsSortCriteria = value;
                FirePropertyChanged(nameof (SubElementsSortCriteria));
            }
            get => _subElementsSortCriteria;
        }

        public string UniqueIdentifier
        {
            set
            {
                if (_uniqueIdentifier != value)
                {
                    _uniqueIdentifier = value;
                    Validate();
                    FirePropertyChanged(nameof (UniqueIdentifier));
                }
            }
            get => _uniqueIdentifier;
        }

        #endregion

        #region Protected methods

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes each child by the property it belongs to and leaves any other property name
            // to the base class. Both paths then set this model as the child's parent.
            if (propertyName == nameof (PropertyPlaceholders))
            {
                _propertyPlaceholders.Add((PatternDialogEntityPropertyPlaceholderViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (PatternDialogEntityPlaceholderViewData)viewData;
            UniqueIdentifier = data.UniqueIdentifier;
            Name = data.Name;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            StereoTypeName = data.StereoTypeName;
            QualifiedPath = data.QualifiedPath;
            // Scalar properties are copied first. The child collection is then synchronised with
            // the data's placeholder list, with this model as owner.
            _propertyPlaceholders.CopyFromViewDataCollection(this, data.PropertyPlaceholders);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (PatternDialogEntityPlaceholderViewData)viewData;
            data.UniqueIdentifier = UniqueIdentifier;
            data.Name = Name;
            data.StereoTypeHierarchy = StereoTypeHierarchy;
            data.StereoTypeName = StereoTypeName;
            data.QualifiedPath = QualifiedPath;
            // The placeholder list is produced from the current child view models, not kept from
            // the loaded data.
            data.PropertyPlaceholders = _propertyPlaceholders.GetViewDataCollection<PatternDialogEntityPropertyPlaceholderViewData>();
        }

        public PatternDialogEntityPropertyPlaceholderViewModel CreateItemInPropertyPlaceholders(bool localInitialization)
        {
            PatternDialogEntityPropertyPlaceholderViewModel viewModel;
            // With local initialization the child is created directly and initialized with this
            // model's EntityId and this model as parent. Otherwise ViewModelService builds it. In
            // both cases the child is then added with this model as owner and returned.
            if (localInitialization)
            {
                viewModel = new PatternDialogEntityPropertyPlaceholderViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<PatternDialogEntityPropertyPlaceholderViewModel>(this);
            }

            _propertyPlaceholders.Add(this, viewModel);
            return viewModel;
        }

        protected override List<ViewModel> GetChildren()
        {
            // Extends the base list rather than replacing it, so children already known to the
            // base class stay included.
            var children = base.GetChildren();
            children.AddRange(_propertyPlaceholders.Cast<ViewModel>());
            return children;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the entity's own id is observed. The child placeholders' ids are not included
            // here.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(PropertyPlaceholders);
        }

        public void RemoveItemFromPropertyPlaceholders(PatternDialogEntityPropertyPlaceholderViewModel item)
        {
            // Removes the item only from the backing collection. The read-only
            // PropertyPlaceholders wrapper shows the change because it wraps that same list.
            _propertyPlaceholders.Remove(item);
        }

        #endregion

        #region Protected methods: Validation

        /// <summary>
        /// Clears the error for each property in turn, including PropertyPlaceholders and the
        /// view-only properties, so this method never sets an error.
        /// </summary>
        protected override void Validate()
        {
            ValidateUniqueIdentifier();
            ValidateName();
            ValidateStereoTypeHierarchy();
            ValidateStereoTypeName();
            ValidateQualifiedPath();
            ValidatePropertyPlaceholders();
            ValidateIsExpanded();
            ValidateSubElementsSortCriteria();
        }

        private void ValidateIsExpanded()
        {
            SetValidationError(nameof (IsExpanded), null);
        }

        private void ValidateName()
        {
            SetValidationError(nameof (Name), null);
        }

        private void ValidatePropertyPlaceholders()
        {
            SetValidationError(nameof (PropertyPlaceholders), null);
        }

        private void ValidateQualifiedPath()
        {
            SetValidationError(nameof (QualifiedPath), null);
        }

        private void ValidateStereoTypeName()
        {
            SetValidationError(nameof (StereoTypeName), null);
        }

        private void ValidateStereoTypeHierarchy()
        {
            SetValidationError(nameof (StereoTypeHierarchy), null);
        }

        private void ValidateSubElementsSortCriteria()
        {
            SetValidationError(nameof (SubElementsSortCriteria), null);
        }

        private void ValidateUniqueIdentifier()
        {
            SetValidationError(nameof (UniqueIdentifier), null);
        }

        #endregion
    }
}
