using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// Import Project Components From Cloud Storage Dialog Model
    /// </summary>
    [ViewModel(typeof(ImportProjectComponentsFromCloudStorageDialogData))]
    public class ImportProjectComponentsFromCloudStorageDialogModel : ValidatingViewModel
    {
        #region public properties

        /// <summary>
        /// Import File Path
        /// </summary>
        public string ImportFilePath
        {
            get => _importFilePath;
            set
            {
                if (_importFilePath != value)
                {
                    string oldValue = _importFilePath;
                    _importFilePath = value;
                    Validate();
                    FirePropertyChanged(nameof(ImportFilePath));
                }
            }
        }
        private string _importFilePath;

        /// <summary>
        /// Available Project Components From Cloud Storage
        /// </summary>
        public ReadOnlyObservableCollection<AvailableProjectComponentFromCloudStorageViewModel> AvailableProjectComponentsFromCloudStorage { get; }

        /// <summary>
        /// Adds an item to <see cref="AvailableProjectComponentsFromCloudStorage"/>.
        /// </summary>
        /// <param name="localInitialization">Indicates whether the model to be created is local only or if it is to be identified (initialized) in the client proxy via the view model identifier.</param>
        /// <returns>The created item</returns>
        public AvailableProjectComponentFromCloudStorageViewModel CreateItemInAvailableProjectComponentsFromCloudStorage(bool localInitialization)
        {
            AvailableProjectComponentFromCloudStorageViewModel item;
            // A local item is bound to this dialog's entity id directly; otherwise the framework
            // creates and registers it with the client proxy.
            if (localInitialization)
            {
                item = new AvailableProjectComponentFromCloudStorageViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<AvailableProjectComponentFromCloudStorageViewModel>(this);
            }
            // Adding with this dialog as owner links the item into the tree, unlike the
            // one-argument Add used in AddChild.
            _availableProjectComponentsFromCloudStorage.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes a given item from <see cref="AvailableProjectComponentsFromCloudStorage"/>.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public void RemoveItemFromAvailableProjectComponentsFromCloudStorage(AvailableProjectComponentFromCloudStorageViewModel item)
        {
            // Removing an item does not clear SelectedComponentFromCloudStorage if it was the
            // selection.
            _availableProjectComponentsFromCloudStorage.Remove(item);
        }

        /// <summary>
        /// Adds an existing item to <see cref="AvailableProjectComponentsFromCloudStorage"/>.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public void AddItemToAvailableProjectComponentsFromCloudStorage(AvailableProjectComponentFromCloudStorageViewModel item)
        {
            _availableProjectComponentsFromCloudStorage.Add(this, item);
        }
        private readonly ViewModelCollection<AvailableProjectComponentFromCloudStorageViewModel> _availableProjectComponentsFromCloudStorage = new ViewModelCollection<AvailableProjectComponentFromCloudStorageViewModel>();

        #endregion public properties

        #region constructors

        public ImportProjectComponentsFromCloudStorageDialogModel()
        {
            // The read-only wrapper exposes the backing collection live, so later adds and removes
            // show up through it.
            AvailableProjectComponentsFromCloudStorage = new ReadOnlyObservableCollection<AvailableProjectComponentFromCloudStorageViewModel>(_availableProjectComponentsFromCloudStorage);
        }

        #endregion constructors

        #region protected/private methods

        /// <summary>
        /// Validates the view model.
        /// </summary>
        protected override void Validate()
        {
            // Every property is revalidated on each call; the order only fixes when errors are
            // set.
            ValidateImportFilePath();
            ValidateAvailableProjectComponentsFromCloudStorage();
            ValidateOperationSucceeded();
            ValidateOperationFailed();
            ValidateImportOperationStatusMessage();
            ValidateSelectedComponentFromCloudStorage();
            ValidateIsImportInProgress();
            ValidateOperationCanceled();
        }

        /// <summary>
        /// Validates the property <see cref="ImportFilePath"/>.
        /// </summary>
        void ValidateImportFilePath()
        {
            string validationError = null;
            SetValidationError(nameof(ImportFilePath), validationError);
        }

        /// <summary>
        /// Validates the property <see cref="AvailableProjectComponentsFromCloudStorage"/>.
        /// </summary>
        void ValidateAvailableProjectComponentsFromCloudStorage()
        {
            string validationError = null;
            SetValidationError(nameof(AvailableProjectComponentsFromCloudStorage), validationError);
        }

        /// <summary>
        /// Callback to get all children
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_availableProjectComponentsFromCloudStorage.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Callback to add child elements
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(AvailableProjectComponentsFromCloudStorage))
            {
                // Children delivered by the framework skip the owner-taking Add overload; the
                // parent is set just after.
                _availableProjectComponentsFromCloudStorage.Add((AvailableProjectComponentFromCloudStorageViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set whatever collection received the child.
            childViewModel.SetParentViewModel(this);
        }


        /// <summary>
        /// Copies values from the data object into the view model.
        /// </summary>
        /// <param name="viewData">Data object used to transfer data of a view model.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ImportProjectComponentsFromCloudStorageDialogData data = (ImportProjectComponentsFromCloudStorageDialogData)viewData;
            ImportFilePath = data.ImportFilePath;
            // The component list is rebuilt from the view data; the selection is not reset here.
            _availableProjectComponentsFromCloudStorage.CopyFromViewDataCollection(this, data.AvailableProjectComponentsFromCloudStorage);
            // Every load resets the progress and outcome flags, so a reopened dialog starts idle
            // with no result shown.
            IsImportInProgress = false;
            OperationFailed = false;
            OperationSucceeded = false;
            OperationCanceled = false;
        }

        /// <summary>
        /// Copies the values from <see cref="ValidatingViewModel"/> to the given <paramref name="viewData"/>.
        /// </summary>
        /// <param name="viewData">The view data retrieve the data from the view model.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            ImportProjectComponentsFromCloudStorageDialogData modelViewData = (ImportProjectComponentsFromCloudStorageDialogData)viewData;
            // Only the component list is written back; the path, flags and status message stay in
            // the view model.
            modelViewData.AvailableProjectComponentsFromCloudStorage = _availableProjectComponentsFromCloudStorage.GetViewDataCollection<AvailableProjectComponentFromCloudStorageViewData>();
        }

        /// <summary>
        /// See <see cref="ViewModel.GetObservedEntityIds"/>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Checks if item import process is in progress.
        /// </summary>
        public bool IsImportInProgress
        {
            get => _isImportInProgress;
            set
            {
                if (_isImportInProgress != value)
                {
                    _isImportInProgress = value;
                    FirePropertyChanged(nameof(IsImportInProgress));
                }
            }
        }
        private bool _isImportInProgress;

        /// <summary>
        /// Checks if the current process execution has ended successfully or has finished with errors.
        /// </summary>
        public bool OperationSucceeded
        {
            get => _operationSucceeded;
            set
            {
                // No equality check: assigning the same value still raises a change, so the view
                // can react to a repeated result.
                _operationSucceeded = value;
                FirePropertyChanged(nameof(OperationSucceeded));
            }
        }
        private bool _operationSucceeded;

        /// <summary>
        /// Checks if the current process execution has ended with errors or has finished successfully.
        /// </summary>
        public bool OperationFailed
        {
            get => _operationFailed;
            set
            {
                // Like OperationSucceeded, this always notifies, even when the value is unchanged.
                _operationFailed = value;
                FirePropertyChanged(nameof(OperationFailed));
            }
        }
        private bool _operationFailed;

        /// <summary>
        /// Checks if the current operation has been cancelled.
        /// </summary>
        public bool OperationCanceled
        {
            get => _operationCanceled;
            set
            {
                // Always notifies; the three outcome flags are independent and nothing here keeps
                // them mutually exclusive.
                _operationCanceled = value;
                FirePropertyChanged(nameof(OperationCanceled));
            }
        }
        private bool _operationCanceled;

        /// <summary>
        /// Contains the current processing status message which will be displayed in the current import operation dialog.
        /// </summary>
        public string ImportOperationStatusMessage
        {
            get => _tmportOperationStatusMessage;
            set
            {
                // The status message notifies only when its text changes.
                if (_tmportOperationStatusMessage != value)
                {
                    _tmportOperationStatusMessage = value;
                    FirePropertyChanged(nameof(ImportOperationStatusMessage));
                }
            }
        }
        private string _tmportOperationStatusMessage;

        /// <summary>
        /// The selected component in order to import it later into to the current model tree.
        /// </summary>
        public AvailableProjectComponentFromCloudStorageViewModel SelectedComponentFromCloudStorage
        {
            get => _selectedComponentFromCloudStorage;
            set
            {
                // Selection is compared by reference; picking the same instance again does
                // nothing.
                if (_selectedComponentFromCloudStorage != value)
                {
                    _selectedComponentFromCloudStorage = value;
                    // Validation runs before the change is announced, so listeners see the errors
                    // already updated.
                    Validate();
                    FirePropertyChanged(nameof(SelectedComponentFromCloudStorage));
                }
            }
        }
        private AvailableProjectComponentFromCloudStorageViewModel _selectedComponentFromCloudStorage;

        /// <summary>
        /// Validates the property <see cref="OperationSucceeded"/>
        /// </summary>
        void ValidateOperationSucceeded()
        {
            string validationError = null;
            SetValidationError(nameof(OperationSucceeded), validationError);
        }
        /// <summary>
        /// Validates the property <see cref="OperationFailed"/>
        /// </summary>
        void ValidateOperationFailed()
        {
            string validationError = null;
            SetValidationError(nameof(OperationFailed), validationError);
        }
        /// <summary>
        /// Validates the property <see cref="ImportOperationStatusMessage"/>
        /// </summary>
        void ValidateImportOperationStatusMessage()
        {
            string validationError = null;
            SetValidationError(nameof(ImportOperationStatusMessage), validationError);
        }
        /// <summary>
        /// Validates the property <see cref="SelectedComponentFromCloudStorage"/>
        /// </summary>
        void ValidateSelectedComponentFromCloudStorage()
        {
            string validationError = null;
            SetValidationError(nameof(SelectedComponentFromCloudStorage), validationError);
        }

        /// <summary>
        /// Validates the property <see cref="IsImportInProgress"/>
        /// </summary>
        void ValidateIsImportInProgress()
        {
            string validationError = null;
            SetValidationError(nameof(IsImportInProgress), validationError);
        }
        /// <summary>
        /// Validates the property OperationCanceled; it always clears its error.
        /// </summary>
        void ValidateOperationCanceled()
        {
            string validationError = null;
            SetValidationError(nameof(OperationCanceled), validationError);
        }
        #endregion protected/private methods
    }
}
