/*
 * Represents one directory node in a comparison tree and keeps its selection checkbox in step with
 * its child files and subdirectories. Display values and child collections are filled from a
 * CompareDirectoryViewData in CopyFromViewData, which then derives the ChildChanged and
 * checked-out summary flags from the children. When this directory's three-state selection is set
 * to true or false, the PropertyChanged handler pushes it down to the eligible children. When a
 * child's selection changes, HandleSubProductSelectionChanged recalculates this directory as true,
 * false or partial (null). The _isSettingChildSelectionValues flag stops that recalculation while
 * the parent is pushing values down.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// The attribute ties this view model to CompareDirectoryViewData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(CompareDirectoryViewData))]
    public class CompareDirectoryViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private byte[] _stereoTypeIcon;
        private byte[] _currentStateIcon;
        private string _currentStateName;
        private EntityId _stereoTypeId;
        private EntityId _currentStateId;
        private string _stereoTypeHierarchy;
        private readonly ViewModelCollection<CompareFileViewModel> _subFiles = new ViewModelCollection<CompareFileViewModel>();
        private readonly ViewModelCollection<CompareDirectoryViewModel> _subDirectories = new ViewModelCollection<CompareDirectoryViewModel>();
        private TreeViewSortCriteria _subElementsSortCriteria;
        /// <summary>
        /// True only while the PropertyChanged handler is writing selection values into children,
        /// so that the child notifications it causes do not recompute this directory's state
        /// halfway through.
        /// </summary>
        private bool _isSettingChildSelectionValues;
        private bool _isCreated;
        private bool _isRemoved;
        private bool _isExpanded;
        /// <summary>
        /// Set only in InitializeChangedFlags and never raised as a property change, so bindings
        /// see the value from the last copy.
        /// </summary>
        private bool _childChanged;
        private bool _hasNotModifiedFilesCheckedOutByCurrentUser;
        private string _localPath;

        public string Name
        {
            get
            {
                return _name;
            }
            // The setter is internal, so outside this assembly the name can change only through
            // CopyFromViewData.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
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
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public byte[] StereoTypeIcon
        {
            get
            {
                return _stereoTypeIcon;
            }
            internal set
            {
                // Arrays are compared by reference here, so a new array with identical bytes still
                // stores the value and raises the notification.
                if (_stereoTypeIcon != value)
                {
                    _stereoTypeIcon = value;
                    FirePropertyChanged("StereoTypeIcon");
                }
            }
        }

        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }
            internal set
            {
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged("CurrentStateIcon");
                }
            }
        }

        public string CurrentStateName
        {
            get
            {
                return _currentStateName;
            }
            internal set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    FirePropertyChanged("CurrentStateName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            // The new id is always stored, but the notification fires only when null changes to
            // non-null or when the ids differ apart from version. A new version of the same entity
            // is therefore stored without telling bindings.
            internal set
            {
                var previousValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((previousValue == null && _stereoTypeId != null) ||
                    (previousValue != null && !previousValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }
            // Uses the same rule as StereoTypeId: the value is always stored, and a change that
            // only bumps the version raises no notification.
            internal set
            {
                var previousValue = _currentStateId;
                _currentStateId = value;
                if ((previousValue == null && _currentStateId != null) ||
                    (previousValue != null && !previousValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged("CurrentStateId");
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            // Unlike the plain setters above, this one runs the full Validate before notifying, so
            // errors are updated before bindings react.
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var previousValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public ReadOnlyObservableCollection<CompareFileViewModel> SubFiles { get; private set; }

        /// <summary>
        /// When localInitialization is true, the child is built here and InitNew gets this
        /// directory's EntityId and this as parent. Otherwise ViewModelService builds it. In both
        /// cases the child is added to the private list behind SubFiles, and that list is
        /// registered with the selection observer in the constructor.
        /// </summary>
        public CompareFileViewModel CreateItemInSubFiles(bool localInitialization)
        {
            CompareFileViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new CompareFileViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<CompareFileViewModel>(this);
            }

            _subFiles.Add(this, viewModel);

            return viewModel;
        }

        /// <summary>
        /// Removal goes through the private list because SubFiles is a read-only wrapper that
        /// callers cannot change.
        /// </summary>
        public void RemoveItemFromSubFiles(CompareFileViewModel item)
        {
            _subFiles.Remove(item);
        }

        public ReadOnlyObservableCollection<CompareDirectoryViewModel> SubDirectories { get; private set; }

        /// <summary>
        /// Uses the same two creation paths as CreateItemInSubFiles, but for nested directories,
        /// which then join the tree as children of this one.
        /// </summary>
        public CompareDirectoryViewModel CreateItemInSubDirectories(bool localInitialization)
        {
            CompareDirectoryViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new CompareDirectoryViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<CompareDirectoryViewModel>(this);
            }

            _subDirectories.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromSubDirectories(CompareDirectoryViewModel item)
        {
            _subDirectories.Remove(item);
        }

        public ObservableCompositeList SubElements { get; private set; }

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
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        /// <summary>
        /// Directories are added before files, so the combined list shows subdirectories first and
        /// files after them.
        /// </summary>
        private void InitSubElements()
        {
            SubElements = new ObservableCompositeList();
            SubElements.AddList(SubDirectories);
            SubElements.AddList(SubFiles);
        }

        /// <summary>
        /// The read-only wrappers must exist before InitSubElements, because it adds those wrappers
        /// to the composite list.
        /// </summary>
        public CompareDirectoryViewModel()
        {
            SubFiles = new ReadOnlyObservableCollection<CompareFileViewModel>(_subFiles);
            SubDirectories = new ReadOnlyObservableCollection<CompareDirectoryViewModel>(_subDirectories);

            InitSubElements();
            PropertyChanged += CompareDirectoryViewModel_PropertyChanged;

            // Subdirectories are watched on their three-state value and files on their plain
            // IsSelected, so both feed HandleSubProductSelectionChanged.
            _subDirectories.Observe(this,
                HandleSubProductSelectionChanged,
                nameof(IsSelectedThreeState));

            _subFiles.Observe(this,
                HandleSubProductSelectionChanged,
                nameof(IsSelected));
        }

        /// <summary>
        /// Reacts only when this directory's own three-state selection becomes true or false. A
        /// null (partial) value is left alone, so the null assignment at the end of this method
        /// does not run the handler again.
        /// </summary>
        void CompareDirectoryViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(IsSelectedThreeState) || IsSelectedThreeState == null)
            {
                return;
            }

            try
            {
                if (IsSelectedThreeState == false && IsDisabled)
                {
                    IsSelectedThreeState = false;
                }

                // Raised before any child is touched and cleared in the finally block, so child
                // callbacks return early even if an exception is thrown.
                _isSettingChildSelectionValues = true;
                var children = GetAllChildren();

                foreach (var dir in children.OfType<CompareDirectoryViewModel>())
                {
                    // When deselecting, removed subdirectories keep their current selection. Other
                    // subdirectories take the new value only if they have something to commit.
                    if (dir.IsRemoved && IsSelectedThreeState == false)
                    {
                        continue;
                    }

                    if (dir.IsCreated || dir.ChildChanged || dir.HasNotModifiedFilesCheckedOutByCurrentUser)
                    {
                        dir.IsSelectedThreeState = IsSelectedThreeState;
                    }
                }

                // The order of checks matters. An unmodified file checked out by the current user,
                // within the size limit, always follows the parent. A locked or oversized file
                // never does. Removed or older-local files follow only when the parent is
                // selecting.
                foreach (var file in children.OfType<CompareFileViewModel>())
                {
                    if (file.NotModifiedCheckedOutByCurrentUser && !file.ExceedsFileSizeLimit)
                    {
                        file.IsSelectedThreeState = IsSelectedThreeState;
                        continue;
                    }

                    if (file.IsLocked || file.ExceedsFileSizeLimit)
                    {
                        continue;
                    }

                    if (file.IsRemoved || file.IsLocalChangeOlder)
                    {
                        if (IsSelectedThreeState == false)
                        {
                            continue;
                        }
                    }

                    // Reaching here with IsSelectedThreeState false means the file is not removed
                    // and not older, so only created or changed files get cleared.
                    if (file.IsCreated || file.IsRemoved || file.HasChanges)
                    {
                        file.IsSelectedThreeState = IsSelectedThreeState;
                    }
                }

                // Counts direct children that cannot be selected. Because && binds tighter than
                // ||, a file counts when it has none of the four commit states, or when it is
                // locked or too large, whatever its other states.
                var disabledCount = 0;
                disabledCount += SubDirectories.Count(dir => dir.IsDisabled);
                disabledCount += SubFiles.Count(file => !file.IsCreated && !file.IsRemoved && !file.HasChanges && !file.NotModifiedCheckedOutByCurrentUser || file.IsLocked || file.ExceedsFileSizeLimit);


                // Example: a directory is selected while one of its three files is locked.
                // disabledCount is 1, so the directory ends up partial (null) instead of fully
                // selected.
                if (IsSelectedThreeState == true &&
                    disabledCount > 0)
                {
                    IsSelectedThreeState = null;
                }
            }
            finally
            {
                _isSettingChildSelectionValues = false;
            }
        }

        /// <summary>
        /// A directory is disabled when it has nothing to commit: it is not created or removed, has
        /// no changed children, and has no unmodified checked-out files.
        /// </summary>
        private bool IsDisabled
        {
            get
            {
                return !IsCreated &&
                    !IsRemoved &&
                    !ChildChanged &&
                    !HasNotModifiedFilesCheckedOutByCurrentUser;
            }
        }

        /// <summary>
        /// Runs whenever a child's selection changes.
        /// </summary>
        private void HandleSubProductSelectionChanged()
        {
            // The dialog's validity is rechecked first, before the guards below, so it runs even
            // while the parent is pushing values or this directory is disabled.
            if (TopMostViewModel is CompareDirectoryDialogModel parent)
            {
                parent.ForceValidityCheck();
            }

            if (_isSettingChildSelectionValues ||
                IsDisabled)
            {
                return;
            }

            // Only direct children are counted. Subdirectories count as selected only when fully
            // true, and files count through IsSelected.
            var totalChildCount = 0;
            totalChildCount += SubDirectories.Count;
            totalChildCount += SubFiles.Count;


            var selectedChildCount = 0;
            selectedChildCount += SubDirectories.Count(dir => dir.IsSelectedThreeState ?? false);
            selectedChildCount += SubFiles.Count(file => file.IsSelected);


            // Partial subdirectories are counted separately, so a tree with nothing fully selected
            // but some partial branches is not treated as empty.
            var nullCount = 0;
            nullCount += SubDirectories.Count(dir => dir.IsSelectedThreeState == null);


            var disabledCount = 0;
            disabledCount += SubDirectories.Count(dir => dir.IsDisabled);
            disabledCount += SubFiles.Count(file => !file.IsCreated && !file.IsRemoved && !file.HasChanges && !file.NotModifiedCheckedOutByCurrentUser || file.IsLocked || file.ExceedsFileSizeLimit);


            // Example: two files, neither selected, and no partial subdirectory, so the result is
            // false. If one subdirectory were partial, the next branch would give null instead,
            // because 0 selected is not equal to the total.
            if (selectedChildCount <= 0 && nullCount == 0)
            {
                IsSelectedThreeState = false;
                return;
            }


            // Fully selected needs every child selected, no disabled children, and this directory
            // not removed. Any other mix is shown as partial.
            if (disabledCount > 0 ||
                selectedChildCount != totalChildCount ||
                IsRemoved)
            {
                IsSelectedThreeState = null;
            }
            else
            {
                IsSelectedThreeState = true;
            }
        }

        /// <summary>
        /// Each validator passes a null error for its own property name, so a run of Validate
        /// records no errors for these properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeIcon();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateStereoTypeId();
            ValidateCurrentStateId();
            ValidateStereoTypeHierarchy();
            ValidateSubFiles();
            ValidateSubDirectories();
            ValidateIsCreated();
            ValidateIsRemoved();
            ValidateSubElements();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateLocalPath();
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

        private void ValidateStereoTypeIcon()
        {
            string validationError = null;
            SetValidationError("StereoTypeIcon", validationError);
        }

        private void ValidateCurrentStateIcon()
        {
            string validationError = null;
            SetValidationError("CurrentStateIcon", validationError);
        }

        private void ValidateCurrentStateName()
        {
            string validationError = null;
            SetValidationError("CurrentStateName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        private void ValidateCurrentStateId()
        {
            string validationError = null;
            SetValidationError("CurrentStateId", validationError);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        private void ValidateSubFiles()
        {
            string validationError = null;
            SetValidationError("SubFiles", validationError);
        }

        private void ValidateSubDirectories()
        {
            string validationError = null;
            SetValidationError("SubDirectories", validationError);
        }

        /// <summary>
        /// Files are appended after the base children and before subdirectories, so subdirectories
        /// come last in the list this returns.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_subFiles.Cast<ViewModel>());
            result.AddRange(_subDirectories.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// The property name decides which private list receives the child, and unknown names go to
        /// the base class. Every child has its parent set afterwards, whichever branch was taken.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "SubFiles":
                    _subFiles.Add((CompareFileViewModel)childViewModel);
                    break;
                case "SubDirectories":
                    _subDirectories.Add((CompareDirectoryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each assignment goes through the property setters, so notifications and Validate run as
        /// values arrive.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CompareDirectoryViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeIcon = data.StereoTypeIcon;
            CurrentStateIcon = data.CurrentStateIcon;
            CurrentStateName = data.CurrentStateName;
            StereoTypeId = data.StereoTypeId;
            CurrentStateId = data.CurrentStateId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            IsCreated = data.IsCreated;
            IsRemoved = data.IsRemoved;
            LocalPath = data.LocalPath;

            // The child collections must be filled before InitializeChangedFlags, because the
            // flags are computed from them.
            _subFiles.CopyFromViewDataCollection(this, data.SubFiles);
            _subDirectories.CopyFromViewDataCollection(this, data.SubDirectories);
            InitializeChangedFlags();
        }


        /// <summary>
        /// Only the child collections and LocalPath are written back to the view data. Display
        /// fields and the created and removed flags are not copied out.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CompareDirectoryViewData)viewData;
            data.SubFiles = _subFiles.GetViewDataCollection<CompareFileViewData>();
            data.SubDirectories = _subDirectories.GetViewDataCollection<CompareDirectoryViewData>();
            data.LocalPath = LocalPath;
        }

        /// <summary>
        /// Reads the ChildChanged value each subdirectory holds at this point, so a change deep in
        /// the tree reaches this flag only through the subdirectories' own flags. Example: a
        /// subdirectory whose only file was removed has ChildChanged set, so this directory gets
        /// ChildChanged set too.
        /// </summary>
        private void InitializeChangedFlags()
        {
            var dirChanged =
                SubDirectories.Any(dir => dir.IsCreated || dir.IsRemoved || dir.ChildChanged);

            var fileModified =
                SubFiles.Any(file => file.IsCreated || file.IsRemoved || file.HasChanges);

            var dirNotModifedChecou =
                SubDirectories.Any(dir => dir.HasNotModifiedFilesCheckedOutByCurrentUser);

            // Oversized files are left out here, matching the handler, which never selects them.
            var fileNotModifedChecou =
                SubFiles.Any(file => file.NotModifiedCheckedOutByCurrentUser && !file.ExceedsFileSizeLimit);

            _childChanged = dirChanged || fileModified;
            _hasNotModifiedFilesCheckedOutByCurrentUser = dirNotModifedChecou || fileNotModifedChecou;
        }

        /// <summary>
        /// Yields this node's own id, then the stereotype id, then the state id, skipping any that
        /// are null.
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
            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }


        public bool IsCreated
        {
            get
            {
                return _isCreated;
            }
            // Runs Validate before notifying. The stored previousValue is not read afterwards.
            set
            {
                if (_isCreated != value)
                {
                    var previousValue = _isCreated;
                    _isCreated = value;
                    Validate();
                    FirePropertyChanged("IsCreated");
                }
            }
        }

        public bool IsRemoved
        {
            get
            {
                return _isRemoved;
            }
            // Changing the removed flag also affects selection: a removed directory cannot be
            // fully selected in HandleSubProductSelectionChanged and is skipped when a parent
            // deselects.
            set
            {
                if (_isRemoved != value)
                {
                    var previousValue = _isRemoved;
                    _isRemoved = value;
                    Validate();
                    FirePropertyChanged("IsRemoved");
                }
            }
        }

        private void ValidateIsCreated()
        {
            string validationError = null;
            SetValidationError("IsCreated", validationError);
        }

        private void ValidateIsRemoved()
        {
            string validationError = null;
            SetValidationError("IsRemoved", validationError);
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Read-only. Its value comes only from InitializeChangedFlags.
        /// </summary>
        public bool ChildChanged
        {
            get
            {
                return _childChanged;
            }
        }

        /// <summary>
        /// Feeds IsDisabled and the parent's decision on whether to push selection down into this
        /// directory.
        /// </summary>
        public bool HasNotModifiedFilesCheckedOutByCurrentUser
        {
            get
            {
                return _hasNotModifiedFilesCheckedOutByCurrentUser;
            }
        }

        private void ValidateSubElements()
        {
            string validationError = null;
            SetValidationError("SubElements", validationError);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError("SubElementsSortCriteria", validationError);
        }

        private void ValidateIsExpanded()
        {
            string validationError = null;
            SetValidationError("IsExpanded", validationError);
        }

        /// <summary>
        /// A directory has no lock owner, so this always returns null.
        /// </summary>
        public string LockedByUser => null;

        /// <summary>
        /// Both date properties always return default(DateTime), which is DateTime.MinValue.
        /// </summary>
        public System.DateTime LocalModificationDate => default(System.DateTime);

        public System.DateTime FileModificationDate => default(System.DateTime);

        public string LocalPath
        {
            get
            {
                return _localPath;
            }
            // Like IsCreated, this runs Validate before raising the change. The value is also
            // written back in CopyToViewData.
            set
            {
                if (_localPath != value)
                {
                    var previousValue = _localPath;
                    _localPath = value;
                    Validate();
                    FirePropertyChanged("LocalPath");
                }
            }
        }

        private void ValidateLocalPath()
        {
            string validationError = null;
            SetValidationError("LocalPath", validationError);
        }
    }
}
