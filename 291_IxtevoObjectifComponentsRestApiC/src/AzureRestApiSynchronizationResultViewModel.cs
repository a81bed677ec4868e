/*
 * Holds the outcome of an Azure synchronization: a success flag, the exception messages, and an
 * optional child ImportLogDialogModel. CopyFromViewData gets the child through
 * ViewModelFactory.GetOrCreate, and CopyToViewData turns it back into ImportLogDialogData with
 * GetViewData. Both the ImportLogDialog setter and AddChild make this model the child's parent.
 * None of the validators ever reports an error.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
	[ViewModel(typeof(AzureRestApiSynchronizationResultViewData))]
	public class AzureRestApiSynchronizationResultViewModel : ValidatingViewModel
	{
		#region Properties

		private bool _success;
		private List<String> _exceptionMessages;
		private ImportLogDialogModel _importLogDialog;

		public bool Success
		{
			get { return _success; }
			set
			{
				if (_success != value)
				{
					_success = value;
					Validate();
					FirePropertyChanged("Success");
				}
			}
		}

		/// <summary>
		/// The guard compares references. Changing the contents of the same list raises nothing.
		/// CopyFromViewData assigns the list from the view data directly, so both sides share one
		/// list instance.
		/// </summary>
		public List<string> ExceptionMessages
		{
			get { return _exceptionMessages; }
			set
			{
				if (_exceptionMessages != value)
				{
					_exceptionMessages = value;
					Validate();
					FirePropertyChanged("ExceptionMessages");
				}
			}
		}

		public ImportLogDialogModel ImportLogDialog
		{
			get { return _importLogDialog; }
			set
			{
				if (_importLogDialog != value)
				{
					_importLogDialog = value;
					if (_importLogDialog != null)
					{
						_importLogDialog.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("ImportLogDialog");
				}
			}
		}

		#endregion

		public AzureRestApiSynchronizationResultViewModel()
		{
		}

		#region Validation

		protected override void Validate()
		{
			ValidateSuccess();
			ValidateExceptionMessages();
			ValidateImportLogDialog();
		}

		private void ValidateSuccess()
		{
			string errorString = null;
			SetValidationError("Success", errorString);
		}

		private void ValidateExceptionMessages()
		{
			string errorString = null;
			SetValidationError("ExceptionMessages", errorString);
		}

		private void ValidateImportLogDialog()
		{
			string errorString = null;
			SetValidationError("ImportLogDialog", errorString);
		}

		#endregion

		#region ChildManagement

		/// <summary>
		/// Adds the log dialog to the base children so that framework traversal reaches it.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_importLogDialog);
			return children;
		}

		/// <summary>
		/// The framework attaches the child through this method. It assigns the field directly and
		/// bypasses the setter, so no Validate or change notification happens. The parent is set in
		/// both branches.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ImportLogDialog")
			{
				_importLogDialog = (ImportLogDialogModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		#endregion

		#region CopyFrom / CopyTo

		protected override void CopyFromViewData(ViewData viewData)
		{
			AzureRestApiSynchronizationResultViewData data = (AzureRestApiSynchronizationResultViewData)viewData;
			Success = data.Success;
			ExceptionMessages = data.ExceptionMessages;
			// A null child in the view data clears the property; otherwise the factory supplies
			// the model, and the setter then reparents it.
			ImportLogDialog = data.ImportLogDialog == null ? null : ViewModelFactory.GetOrCreate<ImportLogDialogModel>(this, data.ImportLogDialog);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			AzureRestApiSynchronizationResultViewData data = (AzureRestApiSynchronizationResultViewData)viewData;
			data.Success = Success;
			data.ExceptionMessages = ExceptionMessages;
			data.ImportLogDialog = ImportLogDialog == null ? null : ImportLogDialog.GetViewData<ImportLogDialogData>();
		}

		#endregion

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (base.EntityId != null)
			{
				yield return base.EntityId;
			}
			
		}

		
	}
}
