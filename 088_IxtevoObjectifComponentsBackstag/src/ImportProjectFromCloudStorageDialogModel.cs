/*
 * Backs the dialog for importing a project from cloud storage. It keeps the import file path, the
 * project kind, a list of available projects held as child view models, the selected entry, and
 * flags and a message about the import operation. Entries reach the list through
 * CreateItemInAvailableProjectsFromCloudStorage, the Add, Remove and Clear methods, AddChild or
 * CopyFromViewData. Outside code reads them only through the read-only
 * AvailableProjectsFromCloudStorage wrapper built in the constructor. Only the path, the kind and
 * the list travel to and from view data; the flags, status message and selection live only in this
 * view model.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(ImportProjectFromCloudStorageDialogData))]
	public class ImportProjectFromCloudStorageDialogModel : ValidatingViewModel
	{
		#region Properties

		#region ImportFilePath

		private string _importFilePath;

		public string ImportFilePath
		{
			get { return _importFilePath; }
			set
			{
				if (_importFilePath != value)
				{
					// Remove old values
					string oldImportFilePath = _importFilePath;
					// Set new view model value
					_importFilePath = value;
					// Fire change listeners
					Validate();
					FirePropertyChanged("ImportFilePath");
				}
			}
		}
		#endregion ImportFilePath
		#region CollectionX

		/// <summary>
		/// Writable backing list owned by this dialog; being private, it is changed only by this
		/// class. The read-only wrapper shows its changes because it wraps this same instance
		/// rather than a copy.
		/// </summary>
		private readonly ViewModelCollection<AvailableProjectFromCloudStorageViewModel> _availableProjectsFromCloudStorage =
			new ViewModelCollection<AvailableProjectFromCloudStorageViewModel>();

		public ReadOnlyObservableCollection<AvailableProjectFromCloudStorageViewModel> AvailableProjectsFromCloudStorage
		{
			get;
			private set;
		}

		/// <summary>
		/// With localInitialization true, the entry is built here and initialised with this
		/// dialog's EntityId and this dialog as parent. Otherwise ViewModelService.InitViewModel
		/// creates it from this dialog and 0. Either way the entry is appended with this dialog as
		/// owner and returned, so the caller can fill in its properties afterwards.
		/// </summary>
		public AvailableProjectFromCloudStorageViewModel CreateItemInAvailableProjectsFromCloudStorage(bool localInitialization)
		{
			AvailableProjectFromCloudStorageViewModel projectCreated;
			if (localInitialization)
			{
				projectCreated = new AvailableProjectFromCloudStorageViewModel();
				projectCreated.InitNew(this.EntityId, this);
			}
			else
			{
				projectCreated = ViewModelService.InitViewModel<AvailableProjectFromCloudStorageViewModel>(this, 0);
			}

			_availableProjectsFromCloudStorage.Add(this, projectCreated);

			return projectCreated;
		}

		#endregion CollectionX

		#endregion Properties

		#region Additional Functionality

		/// <summary>
		/// The wrapper is created once here and its setter is private, so bindings to
		/// AvailableProjectsFromCloudStorage keep one instance for the dialog's lifetime.
		/// </summary>
		public ImportProjectFromCloudStorageDialogModel()
		{
			AvailableProjectsFromCloudStorage = new ReadOnlyObservableCollection<AvailableProjectFromCloudStorageViewModel>(_availableProjectsFromCloudStorage);
		}

		#endregion Additional Functionality

		#region Validations

		/// <summary>
		/// Runs every validator of the dialog, including those for the flags and the status
		/// message. This happens whenever ImportFilePath, ProjectKindToImport or
		/// SelectedTemplateFromCloudStorage changes; the flag and message setters do not call it.
		/// </summary>
		protected override void Validate()
		{
			ValidateImportFilePath();
			ValidateAvailableProjectsFromCloudStorage();
			ValidateOperationSucceeded();
			ValidateOperationFailed();
			ValidateIsCreationInProgress();
			ValidateImportOperationStatusMessage();
			ValidateSelectedTemplateFromCloudStorage();
			ValidateProjectKindToImport();
		}

		private void ValidateImportFilePath()
		{
			string validationError = null;

			SetValidationError("ImportFilePath", validationError);
		}
		private void ValidateAvailableProjectsFromCloudStorage()
		{
			string validationError = null;

			SetValidationError("AvailableProjectsFromCloudStorage", validationError);
		}
		#endregion Validations

		#region Child ViewModel handling

		/// <summary>
		/// Returns the base children followed by every available project entry, in list order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_availableProjectsFromCloudStorage.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Only the property name AvailableProjectsFromCloudStorage routes the child into the local
		/// list, where it is added without the owner argument that the create and add methods pass.
		/// Any other name goes to the base. In both cases the parent is then set to this dialog.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "AvailableProjectsFromCloudStorage")
			{
				_availableProjectsFromCloudStorage.Add((AvailableProjectFromCloudStorageViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		#endregion Child ViewModel handling

		#region Redo/Undo Infrastructure
		/// <summary>
		/// The scalar values are assigned through their setters first, each triggering validation.
		/// The list is then rebuilt from the view data collection with this dialog as owner.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ImportProjectFromCloudStorageDialogData importProjectFromCloudStorageDialogData = (ImportProjectFromCloudStorageDialogData)viewData;
			ImportFilePath = importProjectFromCloudStorageDialogData.ImportFilePath;
			ProjectKindToImport = importProjectFromCloudStorageDialogData.ProjectKindToImport;
			this._availableProjectsFromCloudStorage.CopyFromViewDataCollection(this, importProjectFromCloudStorageDialogData.AvailableProjectsFromCloudStorage);
		}

		/// <summary>
		/// Replaces the view data's list with a collection built from the current entries rather
		/// than editing the existing one.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ImportProjectFromCloudStorageDialogData importProjectFromCloudStorageDialogData = (ImportProjectFromCloudStorageDialogData)viewData;
			importProjectFromCloudStorageDialogData.ImportFilePath = ImportFilePath;
			importProjectFromCloudStorageDialogData.ProjectKindToImport = ProjectKindToImport;
			importProjectFromCloudStorageDialogData.AvailableProjectsFromCloudStorage = this._availableProjectsFromCloudStorage.GetViewDataCollection<AvailableProjectFromCloudStorageViewData>();
		}

		#endregion Redo/Undo Infrastructure

		#region Observer Infrastructure
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		#endregion Observer Infrastructure

		#region Properties
		#region OperationSucceeded

		private bool _operationSucceeded;

		/// <summary>
		/// Unlike most setters here, this one has no equality check, so every assignment, even of
		/// the same value, raises a notification. It does not run validation.
		/// </summary>
		public bool OperationSucceeded
		{
			get { return _operationSucceeded; }
			set { _operationSucceeded = value; FirePropertyChanged("OperationSucceeded"); }
		}
		#endregion OperationSucceeded
		#region OperationFailed

		private bool _operationFailed;

		/// <summary>
		/// Behaves like OperationSucceeded: it notifies on every assignment and skips validation.
		/// </summary>
		public bool OperationFailed
		{
			get { return _operationFailed; }
			set { _operationFailed = value; FirePropertyChanged("OperationFailed"); }
		}
		#endregion OperationFailed
		#region IsCreationInProgress

		private bool _isCreationInProgress;

		/// <summary>
		/// Notifies only when the value changes and, like ImportOperationStatusMessage, does not
		/// rerun validation.
		/// </summary>
		public bool IsCreationInProgress
		{
			get { return _isCreationInProgress; }
			set
			{
				if (_isCreationInProgress != value)
				{
					// Set new view model value
					_isCreationInProgress = value;
					// Fire change listeners
					FirePropertyChanged("IsCreationInProgress");
				}
			}
		}
		#endregion IsCreationInProgress
		#region ImportOperationStatusMessage

		private string _tmportOperationStatusMessage;

		public string ImportOperationStatusMessage
		{
			get { return _tmportOperationStatusMessage; }
			set
			{
				if (_tmportOperationStatusMessage != value)
				{
					// Set new view model value
					_tmportOperationStatusMessage = value;
					// Fire change listeners
					FirePropertyChanged("ImportOperationStatusMessage");
				}
			}
		}
		#endregion ImportOperationStatusMessage
		#region SelectedTemplateFromCloudStorage

		private AvailableProjectFromCloudStorageViewModel _selectedTemplateFromCloudStorage;

		public AvailableProjectFromCloudStorageViewModel SelectedTemplateFromCloudStorage
		{
			get { return _selectedTemplateFromCloudStorage; }
			set
			{
				// The field is updated before Validate runs, so the validators see the new
				// selection. Assigning null counts as a change whenever an entry was selected.
				if (_selectedTemplateFromCloudStorage != value)
				{
					// Set new view model value
					_selectedTemplateFromCloudStorage = value;
					Validate();
					// Fire change listeners
					FirePropertyChanged("SelectedTemplateFromCloudStorage");
				}
			}
		}
		#endregion SelectedTemplateFromCloudStorage

		#endregion Properties

		#region Validations

		private void ValidateOperationSucceeded()
		{
			string validationError = null;

			SetValidationError("OperationSucceeded", validationError);
		}
		private void ValidateOperationFailed()
		{
			string validationError = null;

			SetValidationError("OperationFailed", validationError);
		}
		private void ValidateIsCreationInProgress()
		{
			string validationError = null;

			SetValidationError("IsCreationInProgress", validationError);
		}
		private void ValidateImportOperationStatusMessage()
		{
			string validationError = null;

			SetValidationError("ImportOperationStatusMessage", validationError);
		}
		private void ValidateSelectedTemplateFromCloudStorage()
		{
			string validationError = null;

			SetValidationError("SelectedTemplateFromCloudStorage", validationError);
		}
		#endregion Validations

		#region Additional Functionality

		/// <summary>
		/// Adds an existing entry with this dialog as owner, the same call the create method makes
		/// after building one.
		/// </summary>
		public void AddItemToAvailableProjectsFromCloudStorage(AvailableProjectFromCloudStorageViewModel item)
		{
			_availableProjectsFromCloudStorage.Add(this, item);
		}

		public void RemoveItemFromAvailableProjectsFromCloudStorage(AvailableProjectFromCloudStorageViewModel item)
		{
			_availableProjectsFromCloudStorage.Remove(item);
		}

		/// <summary>
		/// Empties the list without changing SelectedTemplateFromCloudStorage.
		/// </summary>
		public void ClearAvailableProjectsFromCloudStorage()
		{
			_availableProjectsFromCloudStorage.Clear();
		}
		#endregion Additional Functionality

		#region Properties
		#region ProjectKindToImport

		private ProjectKind _projectKindToImport;

		public ProjectKind ProjectKindToImport
		{
			get { return _projectKindToImport; }
			set
			{
				if (_projectKindToImport != value)
				{
					// Remove old values
					ProjectKind oldProjectKindToImport = _projectKindToImport;
					// Set new view model value
					_projectKindToImport = value;
					// Fire change listeners
					Validate();
					FirePropertyChanged("ProjectKindToImport");
				}
			}
		}
		#endregion ProjectKindToImport

		#endregion Properties

		#region Validations

		private void ValidateProjectKindToImport()
		{
			string validationError = null;

			SetValidationError("ProjectKindToImport", validationError);
		}
		#endregion Validations
	}
}
