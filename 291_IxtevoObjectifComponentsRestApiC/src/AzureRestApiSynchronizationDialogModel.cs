/*
 * View model for a synchronization dialog that holds child configuration view models, two sync
 * option flags, an application value, import and export rights flags, and the result state of the
 * last operation. CopyFromViewData loads the options, rights and children from the dialog data,
 * resets most of the result state and validates. CopyToViewData writes back only the configuration
 * list and the two option flags. Validate runs a check for every property, but only the
 * configuration check can produce an error, when no configuration is selected for sync. Items
 * enter the list through CreateItemInAvailableConfigurations or AddChild and are exposed through a
 * read-only wrapper.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Interfaces;using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
	[ViewModel(typeof(AzureRestApiSynchronizationDialogData))]
	public class AzureRestApiSynchronizationDialogModel : ValidatingViewModel, IRestApiSynchronizationDialogModel
    {
        /// <summary>
        /// Read-only wrapper over _availableConfigurations, built once in the constructor; adds and
        /// removes made to the inner collection show through it.
        /// </summary>
        public ReadOnlyObservableCollection<AvailableRestApiConfigurationViewModel> AvailableConfigurations { get; private set; }

		/// <summary>
		/// With localInitialization true the item is constructed here and initialized with this
		/// model's EntityId and this as parent; otherwise InitViewModel builds it with format id 0.
		/// Either way it is added with this model as owner and then returned.
		/// </summary>
		public AvailableRestApiConfigurationViewModel CreateItemInAvailableConfigurations(bool localInitialization)
		{
			AvailableRestApiConfigurationViewModel item;

			if (localInitialization)
			{
				item = new AvailableRestApiConfigurationViewModel();
				item.InitNew(this.EntityId, this);
			}
			else
			{
				item = this.InitViewModel<AvailableRestApiConfigurationViewModel>(0/*FormatId*/);
			}

			_availableConfigurations.Add(this, item);
			return item;
		}

		/// <summary>
		/// Validate is not called here, so the no-selection error reflects this removal only on the
		/// next validation run.
		/// </summary>
		public void RemoveItemFromAvailableConfigurations(AvailableRestApiConfigurationViewModel item)
		{
			_availableConfigurations.Remove(item);
		}
		/// <summary>
		/// Readonly, so the wrapper created in the constructor always refers to this same instance.
		/// </summary>
		private readonly ViewModelCollection<AvailableRestApiConfigurationViewModel> _availableConfigurations = new ViewModelCollection<AvailableRestApiConfigurationViewModel>();

		public AzureRestApiSynchronizationDialogModel()
			: base()
		{
			this.AvailableConfigurations = new ReadOnlyObservableCollection<AvailableRestApiConfigurationViewModel>(_availableConfigurations);

        }

		/// <summary>
		/// Public hook that reruns the full Validate of this dialog, which is itself protected.
		/// </summary>
		public void ValidateFromChildViewModel()
		{
			Validate();
		}


        /// <summary>
        /// Every check reports through SetValidationError, passing null for properties that have no
        /// error.
        /// </summary>
        protected override void Validate()
		{
			ValidateAvailableConfigurations();
			ValidateOperationSucceeded();
			ValidateOperationFailed();
			ValidateOperationStatus();
			ValidateSynchronizationLogDialog();
			ValidateDeleteRemovedItems();
			ValidateOnlyUpdateExistingItems();
			ValidateOperationSucceededWithWarnings();
			ValidateApplication();
			ValidateHasImportRights();
			ValidateHasExportRights();

		}
        private void ValidateAvailableConfigurations()
		{
			string error = null;
			// All returns true for an empty sequence, so an empty list also gets the error. For
			// example, three items with none selected set the error, while one selected item makes
			// it null.
			if (_availableConfigurations == null ||
				_availableConfigurations.All(ac => !ac.IsSelectedForSync))
			{
				error = LocalizationService.Localize("RestApiSynchronizationDialog_Validation_NoConfigurationsSelected");
			}
			SetValidationError("AvailableConfigurations", error);
		}
		/// <summary>
		/// Appends the configuration items after the base children, so they are listed as children
		/// of this model.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();

			children.AddRange(_availableConfigurations.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Children for AvailableConfigurations go into the local list and all others go to the
		/// base; in both branches the child then gets this model as parent. The cast throws
		/// InvalidCastException if a child of another type arrives under that name.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "AvailableConfigurations":
					_availableConfigurations.Add((AvailableRestApiConfigurationViewModel)childViewModel);
					break;
		
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
			}

			childViewModel.SetParentViewModel(this);
		}
		/// <summary>
		/// The flags are assigned through their setters, and each changed flag runs Validate before
		/// the list is copied. The final Validate is the run that sees the new configuration list.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			AzureRestApiSynchronizationDialogData data = (AzureRestApiSynchronizationDialogData)viewData;

			this.DeleteRemovedItems = data.DeleteRemovedItems;
			this.OnlyUpdateExistingItems = data.OnlyUpdateExistingItems;
			this.Application = data.Application;
			this.HasImportRights = data.HasImportRights;
			this.HasExportRights = data.HasExportRights;

			_availableConfigurations.CopyFromViewDataCollection<AvailableRestApiConfigurationViewData>(
				this, data.AvailableConfigurations);

			// Success, warnings and failure are set to false and the log dialog is dropped;
			// OperationStatus is left as it was.
			this.OperationSucceeded = false;
			this.OperationSucceededWithWarnings = false;
			this.OperationFailed = false;
			this.SynchronizationLogDialog = null;
			this.Validate();

		}

		/// <summary>
		/// Application, the rights flags and the result state flow only from view data to model;
		/// they are not written here.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			AzureRestApiSynchronizationDialogData data = (AzureRestApiSynchronizationDialogData)viewData;

			data.AvailableConfigurations = 
				_availableConfigurations.GetViewDataCollection<AvailableRestApiConfigurationViewData>();

			data.OnlyUpdateExistingItems = this.OnlyUpdateExistingItems;
			data.DeleteRemovedItems = this.DeleteRemovedItems;
				
		}
		
		/// <summary>
		/// Yields EntityId when it is set and nothing otherwise, so a model without an id observes
		/// no entity.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
		/// <summary>
		/// Backing fields for the result of the last operation. Their setters notify on every
		/// assignment, even with an unchanged value, and do not validate.
		/// </summary>
		private bool _operationSucceeded;
		private bool _operationSucceededWithWarnings;
		private bool _operationFailed;
		private string _operationStatus;
		private ImportLogDialogModel _synchronizationLogDialog;

		public bool OperationSucceeded
		{
			get { return _operationSucceeded; }
			set
			{
				_operationSucceeded = value;
				FirePropertyChanged("OperationSucceeded");
			}
		}

		public bool OperationSucceededWithWarnings
		{
			get { return _operationSucceededWithWarnings; }
			set
			{
				_operationSucceededWithWarnings = value;
				FirePropertyChanged("OperationSucceededWithWarnings");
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

		public ImportLogDialogModel SynchronizationLogDialog
		{
			get { return _synchronizationLogDialog; }
			set
			{
				_synchronizationLogDialog = value;
				FirePropertyChanged("SynchronizationLogDialog");
			}
		}

		/// <summary>
		/// Has no rule, so the error is always null; the same holds for the other result checks.
		/// </summary>
		private void ValidateOperationSucceeded()
		{
			string error = null;
			SetValidationError("OperationSucceeded", error);
		}

		private void ValidateOperationFailed()
		{
			string error = null;
			SetValidationError("OperationFailed", error);
		}

		private void ValidateOperationStatus()
		{
			string error = null;
			SetValidationError("OperationStatus", error);
		}

		private void ValidateSynchronizationLogDialog()
		{
			string error = null;
			SetValidationError("SynchronizationLogDialog", error);
		}
		private bool _deleteRemovedItems;
		private bool _onlyUpdateExistingItems;

		/// <summary>
		/// Only a real change runs Validate, which also rechecks the configuration list, and
		/// PropertyChanged fires after validation.
		/// </summary>
		public bool DeleteRemovedItems
		{
			get { return _deleteRemovedItems; }
			set
			{
				if (_deleteRemovedItems != value)
				{
					bool oldValue = _deleteRemovedItems;

					_deleteRemovedItems = value;
					Validate();
					FirePropertyChanged("DeleteRemovedItems");
				}
			}
		}

		public bool OnlyUpdateExistingItems
		{
			get { return _onlyUpdateExistingItems; }
			set
			{
				if (_onlyUpdateExistingItems != value)
				{
					bool oldValue = _onlyUpdateExistingItems;

					_onlyUpdateExistingItems = value;
					Validate();
					FirePropertyChanged("OnlyUpdateExistingItems");
				}
			}
		}

		private void ValidateDeleteRemovedItems()
		{
			string error = null;
			SetValidationError("DeleteRemovedItems", error);
		}

		private void ValidateOnlyUpdateExistingItems()
		{
			string error = null;
			SetValidationError("OnlyUpdateExistingItems", error);
		}

		private void ValidateOperationSucceededWithWarnings()
        {
            string error = null;
            SetValidationError("OperationSucceededWithWarnings", error);
        }

		/// <summary>
		/// Application and the rights flags follow the same change check, validate, notify order as
		/// the option flags.
		/// </summary>
		private string _application;
		private bool _hasImportRights;
		private bool _hasExportRights;

		public string Application
		{
			get { return _application; }
			set
			{
				if (_application != value)
				{
					string oldValue = _application;
					_application = value;
					Validate();
					FirePropertyChanged("Application");
				}
			}
		}

		private void ValidateApplication()
		{
			string error = null;
			SetValidationError("Application", error);
		}

		public bool HasImportRights
		{
			get { return _hasImportRights; }
			set
			{
				if (_hasImportRights != value)
				{
					bool oldValue = _hasImportRights;

					_hasImportRights = value;
					Validate();
					FirePropertyChanged("HasImportRights");
				}
			}
		}

		public bool HasExportRights
		{
			get { return _hasExportRights; }
			set
			{
				if (_hasExportRights != value)
				{
					bool oldValue = _hasExportRights;

					_hasExportRights = value;
					Validate();
					FirePropertyChanged("HasExportRights");
				}
			}
		}

		/// <summary>
		/// Neither rights flag has a rule, so both checks set null.
		/// </summary>
		private void ValidateHasImportRights()
		{
			string error = null;
			SetValidationError("HasImportRights", error);
		}

		private void ValidateHasExportRights()
		{
			string error = null;
			SetValidationError("HasExportRights", error);
		}

	}
}
