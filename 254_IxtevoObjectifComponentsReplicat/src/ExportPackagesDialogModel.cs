/*
 * Backs the package export dialog with a tree of packages and root activities whose tri-state
 * check marks are kept consistent in both directions. CopyFromViewData fills the scalar properties
 * and child collections from the server data, then subscribes a static handler to every package.
 * That handler pushes a node's check state down to all descendants and recomputes each ancestor.
 * Children that load lazily are wired up once they reach the Synchronized state. CopyToViewData
 * then walks SubElements recursively into a tree of export entries carrying each node's check
 * mark. The handler's pending set and re-entry guard are static, so every instance of the dialog
 * shares them.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// Represents a view model, which is used for a 'ExportPackages' dialog.
    /// </summary>
    [ViewModel(
        typeof (ExportPackagesDialogData))]
    public class ExportPackagesDialogModel : ValidatingViewModel
    {
        #region Private fields

        /// <summary>
        /// Built once by InitSubElements and exposed through SubElements. It combines Packages and
        /// RootActivities in that order, and GetEntitesToExport walks it.
        /// </summary>
        private ObservableCompositeList _subElements;
        private string _filePath;

        /// <summary>
        /// Mutable backing store for the read-only EntitiesToExport view. It is changed only
        /// through AddChild, CreateItemInEntitiesToExport, RemoveItemFromEntitiesToExport and
        /// CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ExportEntityViewModel> _entitiesToExport =
            new ViewModelCollection<ExportEntityViewModel>();

        private bool _isFullSystemExport;
        private bool _isExportInProgress;

        /// <summary>
        /// Nodes that have reported AreLazyChildrenLoaded but whose new children are not yet
        /// subscribed. Because the field is static, every dialog instance shares the same set.
        /// </summary>
        private static readonly HashSet<ViewModel> _updateOnSynchronized = new HashSet<ViewModel>();

        /// <summary>
        /// Re-entry guard for the IsMarkedThreeState handling. It is static, so while one check
        /// change propagates, IsMarkedThreeState notifications from every instance are ignored.
        /// </summary>
        private static bool _suspendIsMarkedThreeStateUpdate;

        private bool _operationSucceeded;
        private bool _operationFailed;
        private string _operationStatus;

        private ViewModelCollection<ExportActivityViewModel> _rootActivities =
            new ViewModelCollection<ExportActivityViewModel>();

        /// <summary>
        /// Typed as plain ViewModel, so a package entry may be any view model type; AddChild does
        /// not cast it.
        /// </summary>
        private ViewModelCollection<ViewModel> _packages =
            new ViewModelCollection<ViewModel>();

        private bool _isEncrypted;
        private bool _canExportSxmiOrXmi;
        private bool _hasSxmiExportRights;
        private bool _hasXmiExportRights;

        #endregion

        
        /// <summary>
        /// Raises a change notification only when the value differs. Unlike the other setters it
        /// does not run Validate. It starts as Name, from the initializer on its backing field
        /// further down.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }
        #region Private methods

        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(Packages);
            // The order matters: GetEntitesToExport emits all packages before any root activity.
            _subElements.AddList(RootActivities);
        }

        #endregion

        #region Public properties

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Backing field for SubElementsSortCriteria.
        /// </summary>
        TreeViewSortCriteria _subElementsSortCriteria =
            TreeViewSortCriteria.Name;

        #endregion

        #region Constructor, initialization, disposal

        /// <summary>
        /// Each read-only wrapper is a live view over its private collection, so items added later
        /// through AddChild or CopyFromViewData become visible to bindings.
        /// </summary>
        public ExportPackagesDialogModel()
        {
            // The wrappers must exist before InitSubElements runs, because it reads Packages and
            // RootActivities. Reversing the order would hand null lists to the composite list.
            EntitiesToExport =
                new ReadOnlyObservableCollection<ExportEntityViewModel>(_entitiesToExport);
            RootActivities =
                new ReadOnlyObservableCollection<ExportActivityViewModel>(_rootActivities);
            Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);
            InitSubElements();
            ObserveChildren(_packages);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Runs every per-property check. Only ValidateFilePath can produce a message; all the
        /// others pass null, which clears any error stored for their property.
        /// </summary>
        protected override void Validate()
        {
            ValidateFilePath();
            ValidateIsFullSystemExport();
            ValidateIsExportInProgress();
            ValidateEntitiesToExport();
            ValidateOperationSucceeded();
            ValidateOperationFailed();
            ValidateOperationStatus();
            ValidateRootActivities();
            ValidateSubElementsSortCriteria();
            ValidatePackages();
            ValidateIsEncrypted();
            ValidateCanExportSxmiOrXmi();
            ValidateHasSxmiExportRights();
            ValidateHasXmiExportRights();
        }

        #endregion

        #region Properties

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                // The equality check keeps a repeated assignment from re-validating and raising a
                // second notification.
                if (_filePath != value)
                {
                    string oldValue = _filePath;
                    _filePath = value;
                    // Validation runs before the notification, so listeners reacting to FilePath
                    // already see the updated error state.
                    Validate();
                    FirePropertyChanged("FilePath");
                }
            }
        }

        public bool IsFullSystemExport
        {
            get
            {
                return _isFullSystemExport;
            }
            set
            {
                if (_isFullSystemExport != value)
                {
                    var oldValue = _isFullSystemExport;
                    _isFullSystemExport = value;
                    Validate();
                    FirePropertyChanged("IsFullSystemExport");
                }
            }
        }
        public bool IsExportInProgress
        {
            get
            {
                return _isExportInProgress;
            }
            set
            {
                if (_isExportInProgress != value)
                {
                    var oldValue = _isExportInProgress;
                    _isExportInProgress = value;
                    Validate();
                    FirePropertyChanged("IsExportInProgress");
                }
            }
        }
        #endregion

        #region Validation

        /// <summary>
        /// Null and "" both fail here. For example, clearing the path field stores the localized
        /// FilePathIsEmpty message, and any non-empty path clears it.
        /// </summary>
        private void ValidateFilePath()
        {
            string message = null;
            if (string.IsNullOrEmpty(_filePath))
            {
                message =
                          LocalizationService.Localize(
                              "GenericDialog_Validation_FilePathIsEmpty");
            }
            SetValidationError("FilePath", message);
        }

        #endregion

        #region Children handling (copying, saving, view model management)

        /// <summary>
        /// Extends the base children in a fixed order: entities to export, then root activities,
        /// then packages.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_entitiesToExport.Cast<ViewModel>());
            result.AddRange(_rootActivities.Cast<ViewModel>());
            result.AddRange(_packages.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Routes a child to the collection named by propertyName. The casts throw
        /// InvalidCastException if the child has the wrong type. Any other property name goes to
        /// the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel,
                                         string propertyName)
        {
            if (propertyName == "EntitiesToExport")
            {
                _entitiesToExport.Add((ExportEntityViewModel) childViewModel);
            }
            else if (propertyName == "RootActivities")
            {
                _rootActivities.Add((ExportActivityViewModel) childViewModel);
            }
            else if (propertyName == "Packages")
            {
                _packages.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // This runs for every branch, including the base one, so each added child gets this
            // dialog as its parent.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region Synchronization

        /// <summary>
        /// Each scalar setter below calls Validate on a real change, so validation state is rebuilt
        /// as the data arrives.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ExportPackagesDialogData data =
                (ExportPackagesDialogData) viewData;
            IsFullSystemExport = data.IsFullSystemExport;
            FilePath = data.FilePath;
            IsEncrypted = data.IsEncrypted;
            CanExportSxmiOrXmi = data.CanExportSxmiOrXmi;
            HasSxmiExportRights = data.HasSxmiExportRights;
            HasXmiExportRights = data.HasXmiExportRights;
            _entitiesToExport.CopyFromViewDataCollection(
                this, data.EntitiesToExport);
            _rootActivities.CopyFromViewDataCollection(
                this, data.RootActivities);
            _packages.CopyFromViewDataCollection(this,
                                                                 data.Packages);
            // These assignments come after the copied values. The final IsEncrypted therefore
            // equals HasSxmiExportRights and IsFullSystemExport is always true, whatever the data
            // held. Both result flags are also cleared for the new session.
            IsEncrypted = data.HasSxmiExportRights;
            IsFullSystemExport = true;
            OperationFailed = false;
            OperationSucceeded = false;
            // Only the top-level packages are subscribed here. Deeper nodes are subscribed when
            // they finish a lazy load, in ViewModelPropertyChanged.
            foreach (var package in _packages)
            {
                package.PropertyChanged += ViewModelPropertyChanged;
            }
        }

        /// <summary>
        /// Static handler shared by every subscribed node in the tree; sender is the node whose
        /// property changed. It reacts to AreLazyChildrenLoaded, ViewModelState and
        /// IsMarkedThreeState and ignores every other property.
        /// </summary>
        private static void ViewModelPropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            var model = (ViewModel)sender;
            // Lazy children are loaded in two steps: this property arrives first and only marks the
            // node. The new children are wired up later, when the node next reports the
            // Synchronized state.
            if (e.PropertyName == "AreLazyChildrenLoaded")
            {
                _updateOnSynchronized.Add(model);
                return;
            }
            
            if (e.PropertyName == "ViewModelState")
            {
                // This runs only for nodes that were marked earlier, and only when they become
                // Synchronized. Other state changes leave the node pending.
                if (_updateOnSynchronized.Contains(model) &&
                    model.ViewModelState == ViewModelState.Synchronized)
                {
                    foreach (var child in model.GetAllChildren())
                    {
                        // A node whose own state is null, meaning indeterminate, does not
                        // overwrite its children's states. They are subscribed all the same.
                        if (model.IsMarkedThreeState.HasValue)
                        {
                            child.IsMarkedThreeState =
                                model.IsMarkedThreeState;
                        }
                        child.PropertyChanged += ViewModelPropertyChanged;
                    }
                    // Removing the node means a later Synchronized event does nothing until it
                    // reports AreLazyChildrenLoaded again.
                    _updateOnSynchronized.Remove(model);
                    return;
                }
            }
            else if (e.PropertyName == "IsMarkedThreeState")
            {
                // Setting the flag first means that IsMarkedThreeState notifications set off by
                // the assignments below re-enter this handler and are ignored, so one user change
                // propagates once.
                if (!_suspendIsMarkedThreeStateUpdate)
                {
                    _suspendIsMarkedThreeStateUpdate = true;
                    if (model.IsMarkedThreeState.HasValue)
                    {
                        UpdateAllChildren(
                            model,
                            model.IsMarkedThreeState);
                    }
                    else
                    {
                        // A click that leaves a node indeterminate is turned into unchecked, and
                        // the whole subtree follows.
                        model.IsMarkedThreeState =
                            false;
                        UpdateAllChildren(
                            model,
                            false);
                    }
                    // The guard is still set here, so each ancestor assignment does not start a
                    // new propagation.
                    UpdateParent(model);
                    _suspendIsMarkedThreeStateUpdate = false;
                }
            }
        }

        /// <summary>
        /// Depth-first and recursive: every descendant at every depth receives the same value, and
        /// null entries in a child list are skipped.
        /// </summary>
        private static void UpdateAllChildren(
            ViewModel model,
            bool? isChecked)
        {
            foreach (var child in model.GetAllChildren())
            {
                if (child != null)
                {
                    child.IsMarkedThreeState = isChecked;
                    UpdateAllChildren(child, isChecked);
                }
            }
        }

        /// <summary>
        /// Recomputes each ancestor from its direct children, walking up until a node has no parent
        /// or its parent is the dialog itself. Example: children [true, false] give the parent
        /// null. Children [true, true] give true. If any child is null, neither All test passes, so
        /// the result is null.
        /// </summary>
        private static void UpdateParent(ViewModel model)
        {
            var viewModel = model.ParentViewModel;
            
            if (viewModel != null  && !(viewModel is ExportPackagesDialogModel))
            {
                // Null entries are dropped before counting. If no children remain, the first All
                // check is vacuously true and the parent becomes false.
                var children = viewModel.GetAllChildren().Where(c => c != null).ToList();
                if (children.All(c => c.IsMarkedThreeState.HasValue && !c.IsMarkedThreeState.Value))
                {
                    viewModel.IsMarkedThreeState = false;
                }
                else if (children.All(c => c.IsMarkedThreeState.HasValue && c.IsMarkedThreeState.Value))
                {
                    viewModel.IsMarkedThreeState = true;
                }
                else
                {
                    viewModel.IsMarkedThreeState = null;
                }
                // Recursing with the ancestor just changed carries the recomputed state to the
                // root of the tree.
                UpdateParent(viewModel);
            }
        }

        

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ExportPackagesDialogData)viewData;

            data.EntitiesToExport =
                _entitiesToExport.GetViewDataCollection<
                    ExportEntityViewData>();
            data.IsEncrypted = IsEncrypted;
            data.IsFullSystemExport = IsFullSystemExport;
            data.FilePath = FilePath;


            // This assignment comes last, so the entity list sent back is the one built from the
            // SubElements tree. The list taken from _entitiesToExport two statements earlier is
            // replaced.
            data.EntitiesToExport = GetEntitesToExport();
        }


        /// <summary>
        /// Emits one entry per top-level element, packages first, then root activities, each with
        /// its subtree nested. For IsChecked, GetValueOrDefault turns an indeterminate null into
        /// false. A partly selected package is therefore sent unchecked, while its checked
        /// descendants still appear as checked sub-entries.
        /// </summary>
        private ViewDataCollection<ExportEntityViewData> GetEntitesToExport()
        {
            var list = new List<ExportEntityViewData>();
            foreach (ViewModel checkBox in SubElements)
            {
                var module = new ExportEntityViewData
                {
                    Id = checkBox.EntityId,
                    IsChecked = checkBox.IsMarkedThreeState.GetValueOrDefault(),
                    SubEntitiesToExport = GetSubEntitesToExport(checkBox)
                };
                list.Add(module);
            }

            return new ViewDataCollection<ExportEntityViewData>(list);
        }

        /// <summary>
        /// Same mapping as GetEntitesToExport applied to a node's children, recursing to any depth.
        /// Null children are skipped, and a leaf yields an empty collection.
        /// </summary>
        private ViewDataCollection<ExportEntityViewData> GetSubEntitesToExport(ViewModel view)
        {
            var list = new List<ExportEntityViewData>();
            foreach (var child in view.GetAllChildren())
            {
                if (child != null)
                {
                    var module = new ExportEntityViewData
                    {
                        Id = child.EntityId,
                        IsChecked =
                            child.IsMarkedThreeState.GetValueOrDefault(),
                        SubEntitiesToExport =
                            GetSubEntitesToExport(child)
                    };
                    list.Add(module);
                }
            }
            return new ViewDataCollection<ExportEntityViewData>(list);
        }       

        /// <summary>
        /// Yields nothing when the dialog has no EntityId; otherwise yields only its own id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }
        #endregion



        private void ValidateIsFullSystemExport()
        {
            string message = null;
            SetValidationError("IsFullSystemExport", message);
        }

        private void ValidateIsExportInProgress()
        {
            string message = null;
            SetValidationError("IsExportInProgress", message);
        }

        public ReadOnlyObservableCollection<ExportEntityViewModel> EntitiesToExport
        {
            get;
            private set;
        }

        /// <summary>
        /// Both paths add the new item through _entitiesToExport.Add(this, ...), so it appears in
        /// EntitiesToExport at once. With localInitialization the item is initialized in memory
        /// against this dialog's EntityId; otherwise ViewModelService creates it.
        /// </summary>
        public ExportEntityViewModel CreateItemInEntitiesToExport(bool localInitialization)
        {
            ExportEntityViewModel result;
            if (localInitialization)
            {
                result = new ExportEntityViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ExportEntityViewModel>(
                    this, 0, null);
            }
            _entitiesToExport.Add(this, result);
            return result;
        }

        public void RemoveItemFromEntitiesToExport(ExportEntityViewModel item)
        {
            _entitiesToExport.Remove(item);
        }

        /// <summary>
        /// These result setters do not check equality and do not validate: every assignment raises
        /// a notification, even an unchanged value.
        /// </summary>
        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }
        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }
        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        
        private void ValidateOperationSucceeded()
        {
            string message = null;
            SetValidationError("OperationSucceeded", message);
        }
        
        private void ValidateOperationFailed()
        {
            string message = null;
            SetValidationError("OperationFailed", message);
        }



        private void ValidateOperationStatus()
        {
            string message = null;
            SetValidationError("OperationStatus", message);
        }

        public ReadOnlyObservableCollection<ExportActivityViewModel> RootActivities
        {
            get;
            private set;
        }

        private void ValidateSubElementsSortCriteria()
        {
            string message = null;
            SetValidationError("SubElementsSortCriteria", message);
        }

        /// <summary>
        /// Same two creation paths as CreateItemInEntitiesToExport, adding to RootActivities
        /// instead.
        /// </summary>
        public ExportActivityViewModel CreateItemInRootActivities(bool localInitialization)
        {
            ExportActivityViewModel result;
            if (localInitialization)
            {
                result = new ExportActivityViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ExportActivityViewModel>(
                    this, 0, null);
            }
            _rootActivities.Add(this, result);
            return result;
        }

        public ReadOnlyObservableCollection<ViewModel> Packages
        {
            get;
            private set;
        }

        public void RemoveItemFromRootActivities(ExportActivityViewModel item)
        {
            _rootActivities.Remove(item);
        }

        public bool IsEncrypted
        {
            get { return _isEncrypted; }
            set
            {
                if (_isEncrypted != value)
                {
                    var oldValue = _isEncrypted;
                    _isEncrypted = value;
                    Validate();
                    FirePropertyChanged("IsEncrypted");
                }
            }
        }

        private void ValidateIsEncrypted()
        {
            string message = null;
            SetValidationError("IsEncrypted", message);
        }

        private void ValidateEntitiesToExport()
        {
            string message = null;

            SetValidationError("EntitiesToExport", message);
        }

        private void ValidateRootActivities()
        {
            string message = null;
            SetValidationError("RootActivities", message);
        }

        private void ValidatePackages()
        {
            string message = null;
            SetValidationError("Packages", message);
        }

        public bool HasSxmiExportRights
        {
            get { return _hasSxmiExportRights; }
            set
            {
                if (_hasSxmiExportRights != value)
                {
                    var oldValue = _hasSxmiExportRights;
                    _hasSxmiExportRights = value;
                    Validate();
                    FirePropertyChanged("HasSxmiExportRights");
                }
            }
        }

        public bool HasXmiExportRights
        {
            get { return _hasXmiExportRights; }
            set
            {
                if (_hasXmiExportRights != value)
                {
                    var oldValue = _hasXmiExportRights;
                    _hasXmiExportRights = value;
                    Validate();
                    FirePropertyChanged("HasXmiExportRights");
                }
            }
        }

        public bool CanExportSxmiOrXmi
        {
            get { return _canExportSxmiOrXmi; }
            set
            {
                if (_canExportSxmiOrXmi != value)
                {
                    var oldValue = _canExportSxmiOrXmi;
                    _canExportSxmiOrXmi = value;
                    Validate();
                    FirePropertyChanged(nameof(CanExportSxmiOrXmi));
                }
            }
        }

        private void ValidateCanExportSxmiOrXmi()
        {
            string message = null;
            SetValidationError(nameof(CanExportSxmiOrXmi), message);
        }

        private void ValidateHasSxmiExportRights()
        {
            string message = null;
            SetValidationError(nameof(HasSxmiExportRights), message);
        }

        private void ValidateHasXmiExportRights()
        {
            string message = null;
            SetValidationError(nameof(HasXmiExportRights), message);
        }

       
    }
}
