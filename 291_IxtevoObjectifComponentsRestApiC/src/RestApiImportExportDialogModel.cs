/*
 * Backs a dialog that runs an import or an export against a REST API configuration. IsImport picks
 * the direction, which chooses the localization keys for the action text and the dialog title.
 * HasExportImportRights combines the direction with whether Application is a Jira configuration.
 * CopyFromViewData reads Application, DeleteRemovedItems, OnlyUpdateExistingItems, IsImport and
 * Name; CopyToViewData writes all of these back except IsImport. The result members that come from
 * IRestApiSynchronizationDialogModel are set with no equality check and no validation, so each
 * assignment raises a change notification. None of the validators ever reports an error.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Interfaces;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    [ViewModel(typeof(RestApiImportExportDialogData))]
	public class RestApiImportExportDialogModel : ValidatingViewModel, IRestApiSynchronizationDialogModel
	{
		#region Properties

		private string _application;
		private bool _deleteRemovedItems;
		private bool _onlyUpdateExistingItems;
		private bool _isImport;
		private string _name;
		private bool _operationSucceeded;
		private bool _operationSucceededWithWarnings;
		private bool _operationFailed;
		private string _operationStatus;
		private ImportLogDialogModel _synchronizationLogDialog;

		public string Application
		{
			get { return _application; }
			set
			{
				if (_application != value)
				{
					_application = value;
					Validate();
					FirePropertyChanged("Application");
				}
			}
		}

		public bool DeleteRemovedItems
		{
			get { return _deleteRemovedItems; }
			set
			{
				if (_deleteRemovedItems != value)
				{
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
					_onlyUpdateExistingItems = value;
					Validate();
					FirePropertyChanged("OnlyUpdateExistingItems");
				}
			}
		}

		public bool IsImport
		{
			get { return _isImport; }
			set
			{
				if (_isImport != value)
				{
					_isImport = value;
					Validate();
					FirePropertyChanged("IsImport");
				}
			}
		}

		#endregion

		public RestApiImportExportDialogModel()
		{
		}

		#region Validation

		/// <summary>
		/// Resets the error entry of each property on every pass. All of them stay null, so the
		/// model never turns invalid.
		/// </summary>
		protected override void Validate()
		{
			ValidateApplication();
			ValidateDeleteRemovedItems();
			ValidateOnlyUpdateExistingItems();
			ValidateIsImport();
			ValidateName();
			ValidateOperationSucceeded();
			ValidateOperationSucceededWithWarnings();
			ValidateOperationFailed();
			ValidateOperationStatus();
			ValidateSynchronizationLogDialog();
		}

		private void ValidateApplication()
		{
			string errorString = null;
			SetValidationError("Application", errorString);
		}

		private void ValidateDeleteRemovedItems()
		{
			string errorString = null;
			SetValidationError("DeleteRemovedItems", errorString);
		}

		private void ValidateOnlyUpdateExistingItems()
		{
			string errorString = null;
			SetValidationError("OnlyUpdateExistingItems", errorString);
		}

		private void ValidateIsImport()
		{
			string errorString = null;
			SetValidationError("IsImport", errorString);
		}

		#endregion

		#region CopyFrom / CopyTo

		protected override void CopyFromViewData(ViewData viewData)
		{
			RestApiImportExportDialogData data = (RestApiImportExportDialogData)viewData;
			Application = data.Application;
			DeleteRemovedItems = data.DeleteRemovedItems;
			OnlyUpdateExistingItems = data.OnlyUpdateExistingItems;
			IsImport = data.IsImport;
			Name = data.Name;
		}

		/// <summary>
		/// IsImport is not written back, so the direction flows only from the view data into the
		/// model.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			RestApiImportExportDialogData data = (RestApiImportExportDialogData)viewData;
			data.Application = Application;
			data.Name = Name;
			data.DeleteRemovedItems = DeleteRemovedItems;
			data.OnlyUpdateExistingItems = OnlyUpdateExistingItems;
		}

		#endregion

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (base.EntityId != null)
			{
				yield return base.EntityId;
			}
			
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		private void ValidateName()
		{
			string errorString = null;
			SetValidationError("Name", errorString);
		}


		#region IRestApiSynchronizationDialogModel
		/// <summary>
		/// The result flags are independent booleans. Nothing here stops OperationSucceeded,
		/// OperationSucceededWithWarnings and OperationFailed from being true at the same time.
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

		/// <summary>
		/// Unlike ImportLogDialog in the synchronization result model, this setter does not make
		/// this model the dialog's parent.
		/// </summary>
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
		/// Computed on each read. IsImport true selects "RestApiSynchronizationDialog_Import", and
		/// false selects the export key.
		/// </summary>
		public string ActionLocalization
		{
			get
			{
				string dataId = IsImport ? "RestApiSynchronizationDialog_Import" : "RestApiSynchronizationDialog_Export";
				return LocalizationManager.Instance.LocalizeString(dataId, true, false, false);
			}
		}


		public string DialogTitleLocalization
		{
			get
			{
				// The key is built by appending a suffix. IsImport true gives
				// "RestApiImportExportDialog_Title_Import", and false gives
				// "RestApiImportExportDialog_Title_Export".
				string dataId = "RestApiImportExportDialog_Title_";

				if (IsImport)
				{
					dataId += "Import";
				}
				else
				{
					dataId += "Export";
				}

				return LocalizationManager.Instance.LocalizeString(dataId, true, false, false);
			}
		}
		#endregion
		
		#region Validation

		private void ValidateOperationSucceeded()
		{
			string errorString = null;
			SetValidationError("OperationSucceeded", errorString);
		}

		private void ValidateOperationSucceededWithWarnings()
		{
			string errorString = null;
			SetValidationError("OperationSucceededWithWarnings", errorString);
		}

		private void ValidateOperationFailed()
		{
			string errorString = null;
			SetValidationError("OperationFailed", errorString);
		}

		private void ValidateOperationStatus()
		{
			string errorString = null;
			SetValidationError("OperationStatus", errorString);
		}

		private void ValidateSynchronizationLogDialog()
		{
			string errorString = null;
			SetValidationError("SynchronizationLogDialog", errorString);
		}
		
		/// <summary>
		/// Reads the backing fields directly. The Jira flag comes from
		/// RestApiApplicationConstants.IsJiraConfiguration on the current _application value, and
		/// ExportImportRightsService decides the result from the direction and that flag. It is
		/// recomputed on every read, so it follows later changes to Application or IsImport.
		/// </summary>
		public bool HasExportImportRights
		{
			get
			{
				bool isJiraImportExport = RestApiApplicationConstants.IsJiraConfiguration(_application);

				return ExportImportRightsService.HasRestApiExportImportRights(_isImport, isJiraImportExport);
			}
		}
		#endregion
	}
}
