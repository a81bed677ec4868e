/*
 * Backs the dialog that imports one or more files into a target, holding the file names, a
 * description, the target id, an element state and one of two optional target-selection dialogs.
 * Child view models come in through CopyFromViewData or AddChild and are parented to this dialog.
 * CanExecuteImport and SelfAndChildrenAreValid decide readiness by checking the directory-product
 * type of whichever selection is present, in a fixed priority order. The localization-key
 * properties switch between single and multiple wording from the number of file names.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
	[ViewModel(typeof(ImportFileProductsDialogViewData))]
	public class ImportFileProductsDialogViewModel : ValidatingViewModel
	{
		public string FileDescription
		{
			get { return _fileDescription; }
			set
			{
				if (_fileDescription == value) return;
				_fileDescription = value;
				Validate();
				FirePropertyChanged("FileDescription");
			}
		}

		public List<string> FileProductNames
		{
			get => _fileProductNames;
			set
			{
				// The early return compares list references, so a different list with the same
				// names still counts as a change. The joined string is refreshed before validation
				// and the notification: ["a.txt", "b.txt"] becomes "a.txt\nb.txt", and null
				// becomes an empty string.
				if (_fileProductNames == value) return;
				_fileProductNames = value;
				FileProductNamesString = _fileProductNames == null ? string.Empty : string.Join("\n", _fileProductNames);
				Validate();
				FirePropertyChanged("FileProductNames");
			}
		}

		public EntityId TargetId
		{
			get { return _targetId; }
			set
			{
				// Validate runs on every assignment, but the change event is raised only when a
				// null id becomes non-null, or a non-null id is replaced by one that differs when
				// versions are ignored. Null to null raises nothing.
				var oldTargetId = _targetId;
				_targetId = value;
				Validate();
				if ((oldTargetId == null && _targetId != null)
					|| (oldTargetId != null && !oldTargetId.EqualsIgnoreVersion(_targetId)))
					FirePropertyChanged("TargetId");
			}
		}

		public ElementStateViewModel Element
		{
			get { return _element; }
			set
			{
				// A new non-null element is parented to this dialog before validation and
				// notification; clearing it to null skips the parenting call.
				if (_element == value) return;
				_element = value;

				_element?.SetParentViewModel(this);
				Validate();
				FirePropertyChanged("Element");
			}
		}

		public ImportFileProductsDialogViewModel()
		{
		}

		protected override void Validate()
		{
			ValidateFileDescription();
			ValidateFileProductNames();
			ValidateTargetId();
			ValidateElement();
			ValidateSelectActivityPortTargetDialog();
			ValidateName();
			ValidateSelectTargetAndStereoTypeDialog();
			ValidateFileProductNamesString();
			ValidateIsImportOfDirectory();

		}

		private void ValidateFileDescription()
		{
			string validationError = null;

			SetValidationError("FileDescription", validationError);
		}

		private void ValidateFileProductNames()
		{
			string validationError = null;

			SetValidationError("FileProductNames", validationError);
		}

		private void ValidateTargetId()
		{
			string validationError = null;

			SetValidationError("TargetId", validationError);
		}

		private void ValidateElement()
		{
			string validationError = null;

			SetValidationError("Element", validationError);
		}

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_element);
			children.Add(_selectActivityPortTargetDialog);
			children.Add(_selectTargetAndStereoTypeDialog);
			return children;
		}

		/// <summary>
		/// Assigns the backing fields directly, unlike the property setters, so no Validate or
		/// change notification runs here. Only the final SetParentViewModel call links the child.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if(propertyName == "Element")
				_element = ((ElementStateViewModel) childViewModel);
			else if(propertyName == "SelectActivityPortTargetDialog")
				_selectActivityPortTargetDialog = ((SelectActivityPortTargetDialogModel)childViewModel);
			else if (propertyName == "SelectTargetAndStereoTypeDialog")
				_selectTargetAndStereoTypeDialog = ((SelectTargetAndStereoTypeDialogModel)childViewModel);
			else
				base.AddChild(childViewModel, propertyName);
			
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Each assignment goes through its property setter. Element and the two dialogs are taken
		/// from ViewModelFactory.GetOrCreate with this as parent when the data holds them, and
		/// cleared when it does not.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ImportFileProductsDialogViewData)viewData;
			FileDescription = data.FileDescription;
			FileProductNames = data.FileProductNames;
			TargetId = data.TargetId;
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;
			SelectActivityPortTargetDialog = data.SelectActivityPortTargetDialog != null ? ViewModelFactory.GetOrCreate<SelectActivityPortTargetDialogModel>(this, data.SelectActivityPortTargetDialog) : null;
			SelectTargetAndStereoTypeDialog = data.SelectTargetAndStereoTypeDialog != null ? ViewModelFactory.GetOrCreate<SelectTargetAndStereoTypeDialogModel>(this, data.SelectTargetAndStereoTypeDialog) : null;

		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (ImportFileProductsDialogViewData)viewData;
			data.FileDescription = FileDescription;
			data.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
			data.SelectActivityPortTargetDialog = SelectActivityPortTargetDialog != null ? SelectActivityPortTargetDialog.GetViewData<SelectActivityPortTargetDialogData>() : null;
			data.SelectTargetAndStereoTypeDialog = SelectTargetAndStereoTypeDialog != null ? SelectTargetAndStereoTypeDialog.GetViewData<SelectTargetAndStereoTypeDialogData>() : null;


		}

		/// <summary>
		/// Yields up to two ids: this model's EntityId, then TargetId, skipping whichever is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;

			if (TargetId != null) yield return TargetId;
		}

		public SelectActivityPortTargetDialogModel SelectActivityPortTargetDialog
		{
			get { return _selectActivityPortTargetDialog; }
			set
			{
				if (_selectActivityPortTargetDialog == value) return;
				_selectActivityPortTargetDialog = value;

				_selectActivityPortTargetDialog?.SetParentViewModel(this);
				Validate();
				FirePropertyChanged("SelectActivityPortTargetDialog");
			}
		}

		private void ValidateSelectActivityPortTargetDialog()
		{
			string validationError = null;

			SetValidationError("SelectActivityPortTargetDialog", validationError);
		}

		public string Name { get; set; }

		/// <summary>
		/// True from two names upward. For example, three names make it true, so the four
		/// localization-key properties below pick their multiple-file keys.
		/// </summary>
		public bool IsMultiple => FileProductNames.Count > 1;

		public SelectTargetAndStereoTypeDialogModel SelectTargetAndStereoTypeDialog
		{
			get { return _selectTargetAndStereoTypeDialog; }
			set
			{
				if (_selectTargetAndStereoTypeDialog == value) return;
				_selectTargetAndStereoTypeDialog = value;

				_selectTargetAndStereoTypeDialog?.SetParentViewModel(this);
				Validate();
				FirePropertyChanged("SelectTargetAndStereoTypeDialog");
			}
		}

		private void ValidateName()
		{
			string validationError = null;

			SetValidationError("Name", validationError);
		}

		private void ValidateSelectTargetAndStereoTypeDialog()
		{
			string validationError = null;

			SetValidationError("SelectTargetAndStereoTypeDialog", validationError);
		}

		/// <summary>
		/// Unlike the other setters this one notifies without calling Validate. Besides direct
		/// assignment, it is kept in step by the FileProductNames setter.
		/// </summary>
		public string FileProductNamesString
		{
			get => _fileProductNamesAsString;
			set
			{
				if (value == _fileProductNamesAsString)
				{
					return;
				}

				_fileProductNamesAsString = value;
				FirePropertyChanged(nameof(FileProductNamesString));
			}
		}

		private void ValidateFileProductNamesString()
		{
			string validationError = null;

			SetValidationError("FileProductNamesString", validationError);
		}

		/// <summary>
		/// The port-target dialog is checked first, then the stereotype dialog. Either one permits
		/// import only when its selected target is a DirectoryProduct, so a dialog with no
		/// selection gives false. With neither dialog present, import is always allowed.
		/// </summary>
		public bool CanExecuteImport()
		{
			if (SelectActivityPortTargetDialog != null)
			{
				return SelectActivityPortTargetDialog.SelectedTargetId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct";
			}
			if (SelectTargetAndStereoTypeDialog != null)
			{
				return SelectTargetAndStereoTypeDialog.SelectedTargetId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct";

			}
			return true;
		}

		public string UploadOnCancelCaptionLocalizationKey
		{
			get { return
					IsMultiple ? "ImportFileProductsDialog_Title_MultipleImport"
					: "ImportFileProductsDialog_Title_SingleImport"; }
		}

		public string UploadOnCancelQuestionLocalizationKey
		{
			get { return
					IsMultiple ? "ImportFileProductsDialog_UploadOnCancel_MultiFileQuestion"
					: "ImportFileProductsDialog_UploadOnCancel_SingleFileQuestion"; }
		}

		public string UploadCancelCaptionLocalizationKey
		{
			get { return IsMultiple ? "ImportFileProductsDialog_Title_MultipleImport" : "ImportFileProductsDialog_Title_SingleImport"; }

		}

		public string UploadCancelMessageLocalizationKey => IsMultiple ? "ImportFileProductsDialog_UploadCancel_MultiFileQuestion" : "ImportFileProductsDialog_UploadCancel_SingleFileQuestion";

		public bool IsImportOfDirectory
		{
			get => _isImportOfDirectory;
			set
			{
				if (_isImportOfDirectory == value)
				{
					return;
				}

				_isImportOfDirectory = value;
				FirePropertyChanged(nameof(IsImportOfDirectory));
			}
		}

		

		/// <summary>
		/// Checks in a fixed order and stops at the first decision. Invalid state returns false. A
		/// port dialog needs a selected port and a DirectoryProduct target. Next a stereotype
		/// dialog needs a DirectoryProduct target. Without dialogs, a DirectoryProduct TargetId
		/// passes. Otherwise, only a directory import onto an IPackage target passes. Example: no
		/// dialogs, TargetId of type IPackage and IsImportOfDirectory true gives true, while the
		/// same with IsImportOfDirectory false falls through to false.
		/// </summary>
		public bool SelfAndChildrenAreValid
		{
			get
			{
				if (!IsValid)
				{
					return false;
				}

				if (SelectActivityPortTargetDialog != null)
				{
					if (!SelectActivityPortTargetDialog.IsPortSelected)
					{
						return false;
					}
					return SelectActivityPortTargetDialog.SelectedTargetId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct";
				}

				if (SelectTargetAndStereoTypeDialog != null)
				{
					return SelectTargetAndStereoTypeDialog.SelectedTargetId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct";
				}

				if (TargetId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")
				{
					return true;
				}

				if (IsImportOfDirectory)
				{
					return TargetId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
				}

				return false;
			}
		}

		private void ValidateIsImportOfDirectory()
		{
			string validationError = null;

			SetValidationError("IsImportOfDirectory", validationError);
		}

		

		/// <summary>
		/// Backing fields for the properties above; the three child fields are also filled directly
		/// by AddChild.
		/// </summary>
		private string _fileDescription;
		private List<string> _fileProductNames;
		private EntityId _targetId;
		private ElementStateViewModel _element;
		private SelectActivityPortTargetDialogModel _selectActivityPortTargetDialog;
		private SelectTargetAndStereoTypeDialogModel _selectTargetAndStereoTypeDialog;
		private string _fileProductNamesAsString;
		private bool _isImportOfDirectory;
	}
}
