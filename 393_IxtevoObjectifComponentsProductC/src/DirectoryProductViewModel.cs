/*
 * Holds the tree-view state of a directory node: stereotype data, a name and a position, plus four
 * kinds of children (file nodes, nested directory nodes, one current-element-state child and extra
 * children). CopyFromViewData loads the scalar values through their setters and then syncs the
 * child collections and the state child from a DirectoryProductViewData. CopyToViewData writes
 * back only Name, Position and ElementPositionId. The private ViewModelCollection fields are the
 * mutable stores. The public read-only collections wrap them, and SubElements is built over those
 * wrappers, all once in the constructor.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// The attribute pairs this view model with DirectoryProductViewData, which is the type both
    /// copy methods cast their argument to.
    /// </summary>
    [ViewModel(typeof(DirectoryProductViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class DirectoryProductViewModel
        : ValidatingViewModel
    {
        /// <summary>
        /// Backing store for FileProducts. It is filled by AddChild or CopyFromViewDataCollection
        /// and is readonly, so the wrapper built over it in the constructor stays attached to it.
        /// </summary>
        private readonly ViewModelCollection<FileProductViewModel> _fileProducts = new ViewModelCollection<FileProductViewModel>();
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private readonly ViewModelCollection<DirectoryProductViewModel> _subDirectoryProducts = new ViewModelCollection<DirectoryProductViewModel>();
        /// <summary>
        /// Built by InitSubElements in the constructor and never rebuilt in this class.
        /// </summary>
        private ObservableCompositeList _subElements;
        private string _name;
        private string _stereoTypeHierarchy;
        private bool _isExpanded;
        private CurrentElementStateViewModel _currentElementStateView;
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        private long _position;
        private EntityId _elementPositionId;

        /// <summary>
        /// The three wrapper properties must be assigned before InitSubElements runs, because it
        /// reads them. Calling it first would hand null lists to the composite. Only the
        /// additional-children collection is passed to ObserveChildren here.
        /// </summary>
        public DirectoryProductViewModel()
        {
            FileProducts = new ReadOnlyObservableCollection<FileProductViewModel>(_fileProducts);
            SubDirectoryProducts = new ReadOnlyObservableCollection<DirectoryProductViewModel>(_subDirectoryProducts);
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            InitSubElements();
            ObserveChildren(_additionalChildren);
        }

        /// <summary>
        /// The lists are added in the order additional children, file products, subdirectories.
        /// </summary>
        private void InitSubElements()
        {
            var result = new ObservableCompositeList();
            result.AddList(AdditionalChildren);
            result.AddList(FileProducts);
            result.AddList(SubDirectoryProducts);
            _subElements = result;
        }

        /// <summary>
        /// This is client-side state only: it starts at Name, is not read from or written to the
        /// view data, and raises a notification only on a real change.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        public ObservableCompositeList SubElements => _subElements;

        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// The new id is always stored, but a notification is raised only when the old value was
        /// null and the new one is not, or when the two ids differ ignoring version. For example,
        /// replacing version 1 of an entity id with version 2 updates the field silently.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public ReadOnlyObservableCollection<FileProductViewModel> FileProducts { get; private set; }

        /// <summary>
        /// Runs every per-property validator in turn. The Name, StereoTypeHierarchy, Position,
        /// ElementPositionId and CurrentElementStateView setters call it before raising their
        /// notification.
        /// </summary>
        protected override void Validate()
        {
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateFileProducts();
            ValidateSubElementsSortCriteria();
            ValidateStereoTypeHierarchy();
            ValidateSubDirectoryProducts();
            ValidateName();
            ValidateIsExpanded();
            ValidateCurrentElementStateView();
            ValidateAdditionalChildren();
            ValidatePosition();
            ValidateElementPositionId();
        }

        /// <summary>
        /// Each Validate method in this class has this shape: it passes a null error for a single
        /// property name to SetValidationError.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeName), error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeId), error);
        }

        /// <summary>
        /// Starts from the base class list and appends files, subdirectories, the state child and
        /// the additional children, in that order. The state child is added even when it is null.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();

            result.AddRange(_fileProducts.Cast<ViewModel>());
            result.AddRange(_subDirectoryProducts.Cast<ViewModel>());
            result.Add(_currentElementStateView);

            result.AddRange(_additionalChildren.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Builds a fresh list without calling the base method. It reads each collection through
        /// GetAllItemsRegardlessOfAccessKind instead of enumerating it the way GetChildren does.
        /// </summary>
        protected override List<ViewModel> GetObservedChildren()
        {
            var result = new List<ViewModel>();

            result.AddRange(_fileProducts.GetAllItemsRegardlessOfAccessKind());
            result.AddRange(_subDirectoryProducts.GetAllItemsRegardlessOfAccessKind());
            result.Add(_currentElementStateView);
            result.AddRange(_additionalChildren.GetAllItemsRegardlessOfAccessKind());
            return result;
        }

        /// <summary>
        /// Routes a child to its store by property name, and a mismatched type makes the cast
        /// throw. The state child is assigned to the field directly, bypassing the setter's
        /// Validate and notification. Names not matched here go to the base class, but every path
        /// ends by making this instance the child's parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(FileProducts))
                _fileProducts.Add((FileProductViewModel)childViewModel);
            else if (propertyName == nameof(SubDirectoryProducts))
                _subDirectoryProducts.Add((DirectoryProductViewModel)childViewModel);
            else if (propertyName == nameof(CurrentElementStateView))
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            else if (propertyName == nameof(AdditionalChildren))
                _additionalChildren.Add(childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The cast throws for any other view data type. Scalar setters run first, so their
        /// notifications and validation fire before the child collections change. A null state
        /// child in the view data clears CurrentElementStateView; otherwise
        /// ViewModelFactory.GetOrCreate supplies one with this instance passed in.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var directoryProductViewData = (DirectoryProductViewData)viewData;
            StereoTypeName = directoryProductViewData.StereoTypeName;
            StereoTypeId = directoryProductViewData.StereoTypeId;
            StereoTypeHierarchy = directoryProductViewData.StereoTypeHierarchy;
            Name = directoryProductViewData.Name;
            Position = directoryProductViewData.Position;
            ElementPositionId = directoryProductViewData.ElementPositionId;

            _fileProducts.CopyFromViewDataCollection(this, directoryProductViewData.FileProducts);
            _subDirectoryProducts.CopyFromViewDataCollection(this, directoryProductViewData.SubDirectoryProducts);
            CurrentElementStateView = directoryProductViewData.CurrentElementStateView == null ? null : ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, directoryProductViewData.CurrentElementStateView);
            _additionalChildren.CopyFromViewDataCollection(this, directoryProductViewData.AdditionalChildren);
        }

        public ReadOnlyObservableCollection<DirectoryProductViewModel> SubDirectoryProducts { get; private set; }

        /// <summary>
        /// Only the three user-editable values go back. Stereotype data, IsExpanded, the sort
        /// criteria and all children are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var directoryProductViewData = (DirectoryProductViewData)viewData;
            directoryProductViewData.Name = Name;
            directoryProductViewData.Position = Position;
            directoryProductViewData.ElementPositionId = ElementPositionId;
        }

        /// <summary>
        /// Strings are compared by value, and validation runs before the change notification is
        /// raised.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    var old = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Yields up to three ids, in the order own id, stereotype id, element position id,
        /// skipping any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (StereoTypeId != null)
                yield return StereoTypeId;

            if (ElementPositionId != null)
                yield return ElementPositionId;
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError(nameof(Name), error);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string error = null;
            SetValidationError(nameof(SubElementsSortCriteria), error);
        }

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var old = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeHierarchy), error);
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        private void ValidateIsExpanded()
        {
            string error = null;
            SetValidationError(nameof(IsExpanded), error);
        }

        private void ValidateFileProducts()
        {
            string error = null;
            SetValidationError(nameof(FileProducts), error);
        }

        private void ValidateSubDirectoryProducts()
        {
            string error = null;
            SetValidationError(nameof(SubDirectoryProducts), error);
        }

        /// <summary>
        /// Uses reference comparison. On a change it sets this instance as parent of the new child
        /// (skipped for null), validates, then notifies. It is private, so only CopyFromViewData
        /// uses it.
        /// </summary>
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get => _currentElementStateView;
            private set
            {
                if (!ReferenceEquals(_currentElementStateView, value))
                {
                    _currentElementStateView = value;
                    _currentElementStateView?.SetParentViewModel(this);

                    Validate();
                    FirePropertyChanged(nameof(CurrentElementStateView));
                }
            }
        }

        private void ValidateCurrentElementStateView()
        {
            string error = null;
            SetValidationError(nameof(CurrentElementStateView), error);
        }

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        private void ValidateAdditionalChildren()
        {
            string error = null;
            SetValidationError(nameof(AdditionalChildren), error);
        }


        /// <summary>
        /// Sent back to the view data by CopyToViewData, together with ElementPositionId.
        /// </summary>
        public long Position
        {
            get => _position;
            set
            {
                if (_position != value)
                {
                    var oldPosition = _position;
                    _position = value;
                    Validate();
                    FirePropertyChanged(nameof(Position));
                }
            }
        }

        /// <summary>
        /// Validate runs on every assignment, even when the id is unchanged. The notification
        /// follows the same ignore-version rule as StereoTypeId.
        /// </summary>
        public EntityId ElementPositionId
        {
            get => _elementPositionId;
            set
            {
                var oldValue = _elementPositionId;
                _elementPositionId = value;
                Validate();
                if ((oldValue == null && _elementPositionId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId)))
                {
                    FirePropertyChanged(nameof(ElementPositionId));
                }
            }
        }

        private void ValidatePosition()
        {
            string error = null;
            SetValidationError(nameof(Position), error);
        }

        private void ValidateElementPositionId()
        {
            string error = null;
            SetValidationError(nameof(ElementPositionId), error);
        }
    }
}
