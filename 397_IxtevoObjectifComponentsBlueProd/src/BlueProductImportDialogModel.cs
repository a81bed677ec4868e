using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Diagnostics.CodeAnalysis;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewModels
{
	/// <summary>
	/// Generated view model class for view data <see cref="BlueProductImportDialogData"/>.
	/// </summary>
	[SuppressMessage("Ixtevo.CodeAnalysis.Analyzers.ViewModelCopyPropertyChecker", "MCA2038")]
	[SuppressMessage("Ixtevo.CodeAnalysis.Analyzers.SetterChecker", "MCA2049")]
	[ViewModel(typeof(BlueProductImportDialogData))]
	public class BlueProductImportDialogModel : ValidatingViewModel
	{
		#region Properties

		/// <summary>
		/// Every setter in this class follows the same pattern: it does nothing when the value is
		/// unchanged, so assigning the same value fires no change event and triggers no
		/// re-validation.
		/// </summary>
		private string _oracleUser;

		/// <summary>
		/// Gets or sets the property &quot;OracleUser&quot; of this view model.
		/// </summary>
		public string OracleUser
		{
			get
			{
				return _oracleUser;
			}
			set
			{
				if (_oracleUser != value)
				{
					string oldValue = _oracleUser;
					_oracleUser = value;
					// Validate re-runs every property validator, not just this one, before the
					// change event fires. Bindings that react to the event therefore already see
					// the updated error state.
					Validate();
					FirePropertyChanged(nameof(OracleUser));
				}
			}
		}

		/// <summary>
		/// Validates the property &quot;OracleUser&quot; of this view model.
		/// </summary>
		private void ValidateOracleUser()
		{
			string errorMessage = null;
			// Null, empty and whitespace-only input are all rejected, so a user name of "  "
			// counts as missing.
			if(string.IsNullOrWhiteSpace(_oracleUser))
			{
				errorMessage = LocalizationService.Localize("BlueProductImportDialog_ValidationUser");
			}
			SetValidationError(nameof(OracleUser), errorMessage);
		}

		private string _oracleHost;

		/// <summary>
		/// Gets or sets the property &quot;OracleHost&quot; of this view model.
		/// </summary>
		public string OracleHost
		{
			get
			{
				return _oracleHost;
			}
			set
			{
				if (_oracleHost != value)
				{
					string oldValue = _oracleHost;
					_oracleHost = value;
					Validate();
					FirePropertyChanged(nameof(OracleHost));
				}
			}
		}

		/// <summary>
		/// The port is held as text. Only its presence is checked here; nothing in this class
		/// parses it as a number.
		/// </summary>
		private string _oraclePort;

		/// <summary>
		/// Gets or sets the property &quot;OraclePort&quot; of this view model.
		/// </summary>
		public string OraclePort
		{
			get
			{
				return _oraclePort;
			}
			set
			{
				if (_oraclePort != value)
				{
					string oldValue = _oraclePort;
					_oraclePort = value;
					Validate();
					FirePropertyChanged(nameof(OraclePort));
				}
			}
		}

		/// <summary>
		/// The service name is required in the same way as host and port; see
		/// ValidateOracleService.
		/// </summary>
		private string _oracleService;

		/// <summary>
		/// Gets or sets the property &quot;OracleService&quot; of this view model.
		/// </summary>
		public string OracleService
		{
			get
			{
				return _oracleService;
			}
			set
			{
				if (_oracleService != value)
				{
					string oldValue = _oracleService;
					_oracleService = value;
					Validate();
					FirePropertyChanged(nameof(OracleService));
				}
			}
		}

		/// <summary>
		/// The password is copied to and from the view data like every other connection field.
		/// </summary>
		private string _oracleUserPassword;

		/// <summary>
		/// Gets or sets the property &quot;OracleUserPassword&quot; of this view model.
		/// </summary>
		public string OracleUserPassword
		{
			get
			{
				return _oracleUserPassword;
			}
			set
			{
				if (_oracleUserPassword != value)
				{
					string oldValue = _oracleUserPassword;
					_oracleUserPassword = value;
					Validate();
					FirePropertyChanged(nameof(OracleUserPassword));
				}
			}
		}

		/// <summary>
		/// The schema is required; see ValidateOracleSchema.
		/// </summary>
		private string _oracleSchema;

		/// <summary>
		/// Gets or sets the property &quot;OracleSchema&quot; of this view model.
		/// </summary>
		public string OracleSchema
		{
			get
			{
				return _oracleSchema;
			}
			set
			{
				if (_oracleSchema != value)
				{
					string oldValue = _oracleSchema;
					_oracleSchema = value;
					Validate();
					FirePropertyChanged(nameof(OracleSchema));
				}
			}
		}

		/// <summary>
		/// Validates the property &quot;OracleHost&quot; of this view model.
		/// </summary>
		private void ValidateOracleHost()
		{
			string errorMessage = null;
			if (string.IsNullOrWhiteSpace(_oracleHost))
			{
				errorMessage = LocalizationService.Localize("BlueProductImportDialog_ValidationHost");
			}
			SetValidationError(nameof(OracleHost), errorMessage);
		}


        private void ValidateOraclePort()
        {
			string errorMessage = null;
			if (string.IsNullOrWhiteSpace(_oraclePort))
			{
				errorMessage = LocalizationService.Localize("BlueProductImportDialog_ValidationPort");
			}
			SetValidationError(nameof(OraclePort), errorMessage);
		}

		/// <summary>
		/// Validates the property &quot;OracleService&quot; of this view model.
		/// </summary>
		private void ValidateOracleService()
        {
			string errorMessage = null;
			if (string.IsNullOrWhiteSpace(_oracleService))
			{
				errorMessage = LocalizationService.Localize("BlueProductImportDialog_ValidationService");
			}
			SetValidationError(nameof(OracleService), errorMessage);
		}

		/// <summary>
		/// Validates the property &quot;OracleUserPassword&quot; of this view model.
		/// </summary>
		private void ValidateOracleUserPassword()
        {
			string errorMessage = null;
			// Whitespace-only passwords are rejected here, together with null and empty ones.
			if (string.IsNullOrWhiteSpace(_oracleUserPassword))
			{
				errorMessage = LocalizationService.Localize("BlueProductImportDialog_ValidationPassword");
			}
			else if (_oracleUserPassword.Length < 1)
			{
			    errorMessage = LocalizationService.Localize("BlueProductImportDialog_ValidationPasswordMinLength");
			}
			SetValidationError(nameof(OracleUserPassword), errorMessage);
		}

		/// <summary>
		/// Validates the property &quot;OracleSchema&quot; of this view model.
		/// </summary>
		private void ValidateOracleSchema()
		{
			string errorMessage = null;
			if (string.IsNullOrWhiteSpace(_oracleSchema))
			{
				errorMessage = LocalizationService.Localize("BlueProductImportDialog_ValidationSchema");
			}
			SetValidationError(nameof(OracleSchema), errorMessage);
		}
		/// <summary>
		/// This project id is copied to and from the view data but never validated. Zero is
		/// accepted like any other value.
		/// </summary>
		private long _selectedProjectId;

		/// <summary>
		/// Gets or sets the property &quot;SelectedProjectId&quot; of this view model.
		/// </summary>
		public long SelectedProjectId
		{
			get
			{
				return _selectedProjectId;
			}
			set
			{
				if (_selectedProjectId != value)
				{
					long oldValue = _selectedProjectId;
					_selectedProjectId = value;
					Validate();
					FirePropertyChanged(nameof(SelectedProjectId));
				}
			}
		}

		/// <summary>
		/// The mutable list stays private. Callers see it only through the read-only BlueProjects
		/// wrapper and change it through CreateItemInBlueProjects and RemoveItemFromBlueProjects.
		/// </summary>
		private readonly ViewModelCollection<BlueProjectViewModel> _blueProjects = new ViewModelCollection<BlueProjectViewModel>();

		/// <summary>
		/// Initializes a new instance of the <see cref="BlueProductImportDialogModel"/> class.
		/// </summary>
		public BlueProductImportDialogModel()
		{
			// The wrapper is built once over the same list, so later changes to _blueProjects show
			// through it without replacing the property.
			BlueProjects = new ReadOnlyObservableCollection<BlueProjectViewModel>(_blueProjects);
		}

		/// <summary>
		/// Gets the property &quot;BlueProjects&quot; of this view model.
		/// </summary>
        public ReadOnlyObservableCollection<BlueProjectViewModel> BlueProjects { get; private set; }

		/// <summary>
		/// Creates an item in property <see cref="BlueProjects"/>.
		/// </summary>
		/// <param name="localInitialization">If true, the item will be initialized synchronously; otherwise, the item will be initialized asynchronously by the server.</param>
		public BlueProjectViewModel CreateItemInBlueProjects(bool localInitialization)
		{
			BlueProjectViewModel newItemViewModel;
			// With local initialization, the item is set up synchronously under this model's
			// EntityId. Otherwise the view model service creates it with id 0, and the server
			// fills it in later.
			if (localInitialization)
			{
				newItemViewModel = new BlueProjectViewModel();
				newItemViewModel.InitNew(this.EntityId, this);
			}
			else
			{
				newItemViewModel = ViewModelService.InitViewModel<BlueProjectViewModel>(this, 0, null);
			}
			// This model is passed along with the item so that the collection records it as the
			// item's parent.
			_blueProjects.Add(this, newItemViewModel);
			return newItemViewModel;
		}

		/// <summary>
		/// Removes an item from property <see cref="BlueProjects"/>.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromBlueProjects(BlueProjectViewModel item)
		{
			// Removing an item that is not in the list is left to the collection to handle.
			_blueProjects.Remove(item);
		}
		/// <summary>
		/// Validates the property &quot;SelectedProjectId&quot; of this view model.
		/// </summary>
		private void ValidateSelectedProjectId()
		{
			string errorMessage = null;
			SetValidationError(nameof(SelectedProjectId), errorMessage);
		}

		/// <summary>
		/// Overridden. See base class <see cref="ViewModel"/>.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			// The project items are appended to the base children so that framework-wide
			// operations also reach each project.
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_blueProjects);
			return children;
		}

		/// <summary>
		/// Overridden. See base class <see cref="ViewModel"/>.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Children for BlueProjects go into the private list, and all other property names are
			// handed to the base class.
			switch (propertyName)
			{
				case nameof(BlueProjects):
					_blueProjects.Add((BlueProjectViewModel) childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// The parent is set on both branches, so every child added here points back to this
			// dialog model.
			childViewModel.SetParentViewModel(this);
		}
		private bool _isConnected;

		/// <summary>
		/// Gets or sets the property &quot;IsConnected&quot; of this view model.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return _isConnected;
			}
			set
			{
				if (_isConnected != value)
				{
					bool oldValue = _isConnected;
					_isConnected = value;
					Validate();
					FirePropertyChanged(nameof(IsConnected));
				}
			}
		}

		/// <summary>
		/// Validates the property &quot;IsConnected&quot; of this view model.
		/// </summary>
		private void ValidateIsConnected()
		{
			string errorMessage = null;
			SetValidationError(nameof(IsConnected), errorMessage);
		}

		private bool _isConnecting;

		/// <summary>
		/// Gets or sets the property &quot;IsConnecting&quot; of this view model.
		/// </summary>
		public bool IsConnecting
		{
			get
			{
				return _isConnecting;
			}
			set
			{
				if (_isConnecting != value)
				{
					bool oldValue = _isConnecting;
					_isConnecting = value;
					Validate();
					FirePropertyChanged(nameof(IsConnecting));
				}
			}
		}

		/// <summary>
		/// Validates the property &quot;IsConnecting&quot; of this view model.
		/// </summary>
		private void ValidateIsConnecting()
		{
			string errorMessage = null;
			SetValidationError(nameof(IsConnecting), errorMessage);
		}

		/// <summary>
		/// Together with IsConnecting and IsConnected, this flag is only stored and copied here.
		/// The command classes set IsConnecting.
		/// </summary>
		private bool _isImportInProgress;

        /// <summary>
        /// Gets or sets the property &quot;IsImportInProgress&quot; of this view model.
        /// </summary>
        public bool IsImportInProgress
        {
            get
            {
                return _isImportInProgress;
            }
            set
            {
                if (_isImportInProgress != value)
                {
                    bool oldValue = _isImportInProgress;
                    _isImportInProgress = value;
                    Validate();
                    FirePropertyChanged(nameof(IsImportInProgress));
                }
            }
        }

		/// <summary>
		/// Validates the property &quot;IsAquiringData&quot; of this view model.
		/// </summary>
		private void ValidateIsAquiringData()
		{
			string errorMessage = null;
			SetValidationError("IsAquiringData", errorMessage);
		}

		private string _contentPath;

		/// <summary>
		/// Gets or sets the property &quot;ContentPath&quot; of this view model.
		/// </summary>
		public string ContentPath
		{
			get
			{
				return _contentPath;
			}
			set
			{
				if (_contentPath != value)
				{
					string oldValue = _contentPath;
					_contentPath = value;
					Validate();
					FirePropertyChanged(nameof(ContentPath));
				}
			}
		}

		/// <summary>
		/// Validates the property &quot;ContentPath&quot; of this view model.
		/// </summary>
		private void ValidateContentPath()
		{
			string errorMessage = null;
			// Null, empty and whitespace-only paths all produce the localized content-path error.
			if (string.IsNullOrWhiteSpace(_contentPath))
			{
				errorMessage = LocalizationService.Localize("BlueProductImportDialog_ValidationContentPath");
			}
			SetValidationError(nameof(ContentPath), errorMessage);

		}

		/// <summary>
		/// Validates the property &quot;BlueProjects&quot; of this view model.
		/// </summary>
		private void ValidateBlueProjects()
		{
			string errorMessage = null;
			SetValidationError(nameof(BlueProjects), errorMessage);
		}



		/// <summary>
		/// Validates the property &quot;IsImportInProgress&quot; of this view model.
		/// </summary>
		private void ValidateIsImportInProgress()
		{
			string errorMessage = null;
			SetValidationError(nameof(IsImportInProgress), errorMessage);
		}

        private bool _importSucceeded;

        /// <summary>
        /// Gets or sets the property &quot;ImportSucceeded&quot; of this view model.
        /// </summary>
        public bool ImportSucceeded
		{
			get
			{
				return _importSucceeded;
			}
			set
			{
				if (_importSucceeded != value)
				{
					bool oldValue = _importSucceeded;
					_importSucceeded = value;
					Validate();
					FirePropertyChanged(nameof(ImportSucceeded));
				}
			}
		}

        private bool _importFailed;

        /// <summary>
        /// Gets or sets the property &quot;ImportFailed&quot; of this view model.
        /// </summary>
        public bool ImportFailed
        {
            get
            {
                return _importFailed;
            }
            set
            {
                if (_importFailed != value)
                {
                    bool oldValue = _importFailed;
                    _importFailed = value;
                    Validate();
                    FirePropertyChanged(nameof(ImportFailed));
                }
            }
        }

        /// <summary>
        /// Validates the property &quot;OperationSucceeded&quot; of this view model.
        /// </summary>
        private void ValidateOperationSucceeded()
        {
            string errorMessage = null;
            SetValidationError("OperationSucceeded", errorMessage);
        }

        /// <summary>
        /// Validates the property &quot;OperationFailed&quot; of this view model.
        /// </summary>
        private void ValidateOperationFailed()
        {
            string errorMessage = null;
            SetValidationError("OperationFailed", errorMessage);
        }

        private string _importStatus;

        /// <summary>
        /// Gets or sets the property &quot;ImportStatus&quot; of this view model.
        /// </summary>
        public string ImportStatus
        {
            get
            {
                return _importStatus;
            }
            set
            {
                if (_importStatus != value)
                {
                    string oldValue = _importStatus;
                    _importStatus = value;
                    Validate();
                    FirePropertyChanged(nameof(ImportStatus));
                }
            }
        }

		/// <summary>
		/// Validates the property &quot;ImportSucceeded&quot; of this view model.
		/// </summary>
		private void ValidateImportSucceeded()
		{
			string errorMessage = null;
			SetValidationError(nameof(ImportSucceeded), errorMessage);
		}

		/// <summary>
		/// Validates the property &quot;ImportFailed&quot; of this view model.
		/// </summary>
		private void ValidateImportFailed()
		{
			string errorMessage = null;
			SetValidationError(nameof(ImportFailed), errorMessage);
		}

        /// <summary>
		/// Validates the property &quot;ImportStatus&quot; of this view model.
		/// </summary>
		private void ValidateImportStatus()
        {
            string errorMessage = null;
            SetValidationError(nameof(ImportStatus), errorMessage);
        }

        /// <summary>
        /// This clears the outcome of a previous import: both result flags, the warning flag and
        /// the status text. It is called before each connect attempt and at the end of every copy
        /// from the view data.
        /// </summary>
        internal void ResetImportStatus()
		{
			ImportFailed = false;
			ImportSucceeded = false;
            ImportHasWarnings = false;
			// The status becomes an empty string rather than null.
			ImportStatus = string.Empty;
		}

		/// <summary>
		/// This always returns true, so the framework does not offer a manual refresh for this
		/// dialog. Reloads happen through commands such as the connect command.
		/// </summary>
		public override bool IsManualRefreshDisabled
        {
			get
			{
				return true;
			}
		}

		private bool _importHasWarnings;

        /// <summary>
        /// Gets or sets the property &quot;ImportHasWarnings&quot; of this view model.
        /// </summary>
        public bool ImportHasWarnings
        {
            get
            {
                return _importHasWarnings;
            }
            set
            {
                if (_importHasWarnings != value)
                {
                    bool oldValue = _importHasWarnings;
                    _importHasWarnings = value;
                    Validate();
                    FirePropertyChanged(nameof(ImportHasWarnings));
                }
            }
        }

        /// <summary>
        /// Validates the property &quot;ImportHasWarnings&quot; of this view model.
        /// </summary>
        private void ValidateImportHasWarnings()
        {
            string errorMessage = null;
            SetValidationError(nameof(ImportHasWarnings), errorMessage);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates the values of all properties in this viewmodel.
        /// </summary>
        [SuppressMessage("Ixtevo.CodeAnalysis.Analyzers.PersistencyScopeAttributeChecker", "MCA2042")]
        protected override void Validate()
        {
            // The validators run in a fixed order. Each one sets or clears the error for exactly
            // one property name, so the order does not change the result.
            ValidateOracleUser();
            ValidateOracleHost();
            ValidateOraclePort();
            ValidateOracleService();
            ValidateOracleUserPassword();
            ValidateOracleSchema();
            ValidateSelectedProjectId();
            ValidateBlueProjects();
            ValidateIsConnected();
            ValidateIsConnecting();
            ValidateIsImportInProgress();
            ValidateContentPath();
            ValidateImportSucceeded();
            ValidateImportFailed();
            ValidateImportStatus();
            ValidateImportHasWarnings();
        }


        /// <summary>
		/// To be implemented in the derived class. Copies all properties values
		/// from the view data to this view.
		/// </summary>
		/// <param name="viewData">The view data from which to copy all properties values.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the framework passes view data of any other type.
            var vd = (BlueProductImportDialogData) viewData;
            // Each assignment goes through its setter. Every changed value therefore re-runs
            // validation and raises its own change event.
            OracleUser = vd.OracleUser;
            OracleHost = vd.OracleHost;
            OraclePort = vd.OraclePort;
            OracleService = vd.OracleService;
            OracleUserPassword = vd.OracleUserPassword;
            OracleSchema = vd.OracleSchema;
            SelectedProjectId = vd.SelectedProjectId;
            IsConnected = vd.IsConnected;
            IsConnecting = vd.IsConnecting;
            IsImportInProgress = vd.IsImportInProgress;
            ContentPath = vd.ContentPath;
            ImportSucceeded = vd.ImportSucceeded;
			ImportFailed = vd.ImportFailed;
			ImportStatus = vd.ImportStatus;
			ImportHasWarnings = vd.ImportHasWarnings;
            // The project list is replaced from the view data collection, with this model passed
            // as the parent.
            _blueProjects.CopyFromViewDataCollection(this, vd.BlueProjects);
			// Validation runs once more after the collection copy, so errors reflect the final
			// state even when no scalar setter fired.
			Validate();
			// The reset runs after the copy. Any ImportSucceeded, ImportFailed, ImportStatus or
			// ImportHasWarnings value that just came from the view data is cleared again.
			ResetImportStatus();
		}

        /// <summary>
        /// To be implemented in the derived class. Copies all properties values from this view to the view data.
        /// </summary>
        /// <param name="viewData">The view data to which to copy all properties values.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (BlueProductImportDialogData) viewData;
            vd.OracleUser = OracleUser;
            vd.OracleHost = OracleHost;
            vd.OraclePort = OraclePort;
            vd.OracleService = OracleService;
            vd.OracleUserPassword = OracleUserPassword;
            vd.OracleSchema = OracleSchema;
            vd.SelectedProjectId = SelectedProjectId;
            // A fresh view data collection is built from the current project items rather than
            // edited in place.
            vd.BlueProjects = _blueProjects.GetViewDataCollection<BlueProjectViewData>();
            vd.IsConnected = IsConnected;
            vd.IsConnecting = IsConnecting;
            vd.IsImportInProgress = IsImportInProgress;
            vd.ContentPath = ContentPath;
			vd.ImportSucceeded = ImportSucceeded;
			vd.ImportFailed = ImportFailed;
			vd.ImportStatus = ImportStatus;
			vd.ImportHasWarnings = ImportHasWarnings;
        }

        /// <summary>
		/// Overridden. See base class <see cref="ViewModel"/>.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // When EntityId is null the method yields nothing, so the model observes no entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

		#endregion
	}
}
