/*
 * Holds the tree-view state of a file node: stereotype data, a name, checkout information, a
 * current-element-state child and extra children. CopyFromViewData loads every value from a
 * FileProductViewData through the setters and then rebuilds SubElements over the additional
 * children. CopyToViewData returns StereoTypeId, CheckOutPath, Name and CheckOutUserId. A
 * PropertyChanged handler added in the constructor ties the checkout user to display hints:
 * whenever a CheckOutUserId change is announced, ItemCustomColor and ItemBoldFont are recomputed
 * from IsLocked and IsLockedByCurrentUser. IsLockedByCurrentUser compares the checkout user with
 * the database user id in the session held by ViewModelService.
 */
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// The attribute pairs this view model with FileProductViewData, the type both copy methods
    /// cast to.
    /// </summary>
    [ViewModel(typeof(FileProductViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic |
                              SupportedExtendedViewModelCommandKind.GenericDynamic |
                              SupportedExtendedViewModelCommandKind.Generic)]
    public class FileProductViewModel
        : ValidatingViewModel, ICheckOutFileProductView
    {
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _name;
        /// <summary>
        /// Null while no checkout user is set; otherwise one of the two constants chosen in
        /// UpdateItemCustomColor.
        /// </summary>
        private long? _itemCustomColor;
        /// <summary>
        /// Either true or null, never false, as set by UpdateItemBoldFont.
        /// </summary>
        private bool? _itemBoldFont;
        private bool _isExpanded;
        /// <summary>
        /// Null until the first CopyFromViewData, which replaces it with a new composite list on
        /// every call.
        /// </summary>
        private ObservableCompositeList _subElements;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        private string _stereoTypeHierarchy;
        private string _checkOutPath;
        private EntityId _checkOutUserId;
        private bool _currentUserIsAdminForFile;
        private CurrentElementStateViewModel _currentElementStateView;
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

        /// <summary>
        /// The handler reacts only to the CheckOutUserId notification. That notification is skipped
        /// when the id changes only in version, so a version-only change leaves the color and font
        /// as they were. Only the additional-children collection is passed to ObserveChildren.
        /// </summary>
        public FileProductViewModel()
        {
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(CheckOutUserId))
                {
                    UpdateItemCustomColor();
                    UpdateItemBoldFont();
                }
            };
            ObserveChildren(_additionalChildren);

        }

        /// <summary>
        /// Both lock cases give true, and an unlocked file gives null rather than false. For
        /// example, with CheckOutUserId null, IsLockedByCurrentUser and IsLocked are both false, so
        /// the result is null.
        /// </summary>
        private void UpdateItemBoldFont()
        {
            ItemBoldFont = IsLockedByCurrentUser ? true : IsLocked ? true : null;
        }


        /// <summary>
        /// There are three outcomes: locked by the current user gives the first constant, locked by
        /// another user gives the second, and unlocked gives null. IsLockedByCurrentUser is tested
        /// first, because it implies IsLocked.
        /// </summary>
        private void UpdateItemCustomColor()
        {
            ItemCustomColor = IsLockedByCurrentUser ? 0xFF0000C0 : IsLocked ? 0xFFB10000 : null;
        }

        /// <summary>
        /// Nullable comparison treats null versus true as a change, so moving between locked and
        /// unlocked always notifies.
        /// </summary>
        public bool? ItemBoldFont
        {
            get => _itemBoldFont;
            set
            {
                if (_itemBoldFont == value)
                    return;
                _itemBoldFont = value;
                FirePropertyChanged(nameof(ItemBoldFont));
            }
        }

        public long? ItemCustomColor
        {
            get => _itemCustomColor;
            set
            {
                if (_itemCustomColor == value)
                    return;
                _itemCustomColor = value;
                FirePropertyChanged(nameof(ItemCustomColor));
            }
        }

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
        /// Unlike the directory version, this setter is public and calls Validate on every
        /// assignment. The notification uses the ignore-version rule.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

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

        /// <summary>
        /// Every validator below passes a null error for one property name to SetValidationError.
        /// Several setters call this before raising their notification.
        /// </summary>
        protected override void Validate()
        {
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateName();
            ValidateStereoTypeHierarchy();
            ValidateCheckOutUserId();
            ValidateCheckOutPath();
            ValidateCurrentUserIsAdminForFile();
            ValidateCurrentElementStateView();
            ValidateAdditionalChildren();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateCheckOutUserFullName();
            ValidateItemBoldFont();
            ValidateItemCustomColor();
            ValidateMaxFileSize();
        }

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
        private void ValidateName()
        {
            string error = null;
            SetValidationError(nameof(Name), error);
        }

        /// <summary>
        /// The cast throws for any other view data type. CheckOutUserFullName is assigned before
        /// CheckOutUserId, so when the id's notification triggers the color and font recomputation,
        /// the matching name is already in place. InitSubElements runs last, after the additional
        /// children are synced.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var fileProductViewData = (FileProductViewData)viewData;
            StereoTypeName = fileProductViewData.StereoTypeName;
            StereoTypeId = fileProductViewData.StereoTypeId;
            StereoTypeHierarchy = fileProductViewData.StereoTypeHierarchy;
            CheckOutPath = fileProductViewData.CheckOutPath;
            CurrentUserIsAdminForFile = fileProductViewData.CurrentUserIsAdminForFile;
            Name = fileProductViewData.Name;
            CheckOutUserFullName = fileProductViewData.CheckOutUserFullName;
            CheckOutUserId = fileProductViewData.CheckOutUserId;
            MaxFileSize = fileProductViewData.MaxFileSize;
            CurrentElementStateView = fileProductViewData.CurrentElementStateView == null ? null : ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, fileProductViewData.CurrentElementStateView);
            _additionalChildren.CopyFromViewDataCollection(this, fileProductViewData.AdditionalChildren);

            InitSubElements();

        }

        /// <summary>
        /// Each call creates a new list and announces SubElements, so a binding must re-read the
        /// property to reach the current list.
        /// </summary>
        private void InitSubElements()
        {
            var result = new ObservableCompositeList();
            result.AddList(AdditionalChildren);
            _subElements = result;
            FirePropertyChanged(nameof(SubElements));
        }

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

        /// <summary>
        /// Only these four values go back. Full name, admin flag, maximum size and children are not
        /// written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var fileProductViewData = (FileProductViewData)viewData;
            fileProductViewData.StereoTypeId = StereoTypeId;
            fileProductViewData.CheckOutPath = CheckOutPath;
            fileProductViewData.Name = Name;
            fileProductViewData.CheckOutUserId = CheckOutUserId;
        }

        /// <summary>
        /// Yields up to three ids, in the order own id, stereotype id, checkout user id, skipping
        /// nulls.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (StereoTypeId != null)
                yield return StereoTypeId;

            if (CheckOutUserId != null)
                yield return CheckOutUserId;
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

        /// <summary>
        /// Derived from CheckOutUserId and raises no notification of its own. Consumers see changes
        /// through the CheckOutUserId notification and the hints recomputed from it.
        /// </summary>
        public bool IsLocked => CheckOutUserId != null;

        /// <summary>
        /// Evaluated on each read. It gives false when there is no checkout user or no session. It
        /// casts the session to ObjectifSessionInfo and compares ids ignoring version.
        /// </summary>
        public bool IsLockedByCurrentUser => CheckOutUserId != null && ViewModelService.Instance.SessionInfo != null && CheckOutUserId.EqualsIgnoreVersion(((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId);

        public string CheckOutPath
        {
            get => _checkOutPath;
            set
            {
                if (_checkOutPath != value)
                {
                    var old = _checkOutPath;
                    _checkOutPath = value;
                    Validate();
                    FirePropertyChanged(nameof(CheckOutPath));
                }
            }
        }

        private void ValidateCheckOutPath()
        {
            string error = null;
            SetValidationError(nameof(CheckOutPath), error);
        }

        private void ValidateCheckOutUserId()
        {
            string error = null;
            SetValidationError(nameof(CheckOutUserId), error);
        }

        /// <summary>
        /// The new id is always stored and validated. A notification, and with it the color and
        /// font update, follows only when the id actually changes ignoring version. For example,
        /// null to an id notifies, but null to null does not.
        /// </summary>
        public EntityId CheckOutUserId
        {
            get => _checkOutUserId;
            set
            {
                var oldValue = _checkOutUserId;
                _checkOutUserId = value;
                Validate();
                if ((oldValue == null && _checkOutUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_checkOutUserId)))
                {
                    FirePropertyChanged(nameof(CheckOutUserId));
                }
            }
        }

        /// <summary>
        /// Read from the view data but never written back by CopyToViewData.
        /// </summary>
        public bool CurrentUserIsAdminForFile
        {
            get => _currentUserIsAdminForFile;
            set
            {
                if (_currentUserIsAdminForFile != value)
                {
                    var oldCurrentUserIsAdmin = _currentUserIsAdminForFile;
                    _currentUserIsAdminForFile = value;
                    Validate();
                    FirePropertyChanged(nameof(CurrentUserIsAdminForFile));
                }
            }
        }

        private void ValidateCurrentUserIsAdminForFile()
        {
            string error = null;
            SetValidationError(nameof(CurrentUserIsAdminForFile), error);
        }

        /// <summary>
        /// It is private, so it is set only from CopyFromViewData. On a reference change it makes
        /// this instance the parent of a non-null child, validates, then notifies.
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

        /// <summary>
        /// Appends the state child, even when it is null, followed by the additional children, to
        /// the base class list.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.Add(_currentElementStateView);
            result.AddRange(_additionalChildren);
            return result;
        }

        /// <summary>
        /// Routes a child to the state field or the additional collection by property name. The
        /// direct field write skips the setter's validation and notification. Names not matched
        /// here go to the base class, and the parent link is set on every path.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(CurrentElementStateView))
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            else if (propertyName == nameof(AdditionalChildren))
                _additionalChildren.Add(childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        private void ValidateAdditionalChildren()
        {
            string error = null;
            SetValidationError(nameof(AdditionalChildren), error);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string error = null;
            SetValidationError(nameof(SubElementsSortCriteria), error);
        }

        private void ValidateIsExpanded()
        {
            string error = null;
            SetValidationError(nameof(IsExpanded), error);
        }

        /// <summary>
        /// Its setter is internal and does not call Validate, unlike most setters here.
        /// </summary>
        public string CheckOutUserFullName
        {
            get => _checkOutUserFullName;
            internal set
            {
                if (_checkOutUserFullName != value)
                {
                    _checkOutUserFullName = value;
                    FirePropertyChanged(nameof(CheckOutUserFullName));
                }
            }
        }

        private void ValidateCheckOutUserFullName()
        {
            string error = null;
            SetValidationError(nameof(CheckOutUserFullName), error);
        }

        private void ValidateItemBoldFont()
        {
            string error = null;
            SetValidationError(nameof(ItemBoldFont), error);
        }

        private void ValidateItemCustomColor()
        {
            string error = null;
            SetValidationError(nameof(ItemCustomColor), error);
        }

        /// <summary>
        /// Nullable double comparison, so switching between null and a number counts as a change
        /// and triggers Validate and a notification.
        /// </summary>
        public double? MaxFileSize
        {
            get => _maxFileSize;
            set
            {
                if (_maxFileSize != value)
                {
                    var oldMaxFileSize = _maxFileSize;
                    _maxFileSize = value;
                    Validate();
                    FirePropertyChanged(nameof(MaxFileSize));
                }
            }
        }

        private void ValidateMaxFileSize()
        {
            string error = null;
            SetValidationError(nameof(MaxFileSize), error);
        }

        /// <summary>
        /// Backing fields for CheckOutUserFullName and MaxFileSize.
        /// </summary>
        private string _checkOutUserFullName;
        private double? _maxFileSize;
    }
}
