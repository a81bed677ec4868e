/*
 * Edits the file size in bytes and the name of a file product mail entry, copying both to and from
 * a FileProductMailViewData. Each setter re-runs Validate before raising its change.
 */
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
	[ViewModel(typeof(FileProductMailViewData))]
	public class FileProductMailViewModel : ValidatingViewModel
	{
		public long FileSizeInBytes
		{
			get { return _fileSizeInBytes; }
			set
			{
				// Returns early on an equal size, so no validation or notification happens for a
				// repeated value.
				if (_fileSizeInBytes == value) return;
				_fileSizeInBytes = value;
				Validate();
				FirePropertyChanged("FileSizeInBytes");
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name == value) return;
				_name = value;
				Validate();
				FirePropertyChanged("Name");
			}
		}

		protected override void Validate()
		{
			ValidateFileSizeInBytes(); 
			ValidateName();
		}

		private void ValidateFileSizeInBytes()
		{
			string validationError = null;


			SetValidationError("FileSizeInBytes", validationError);
		}

		/// <summary>
		/// Passes a null error for Name to SetValidationError.
		/// </summary>
		private void ValidateName()
		{
			string validationError = null;

			SetValidationError("Name", validationError);
		}

		/// <summary>
		/// Assigning through the setters means each value that differs validates and notifies on
		/// its own, size first and then name.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (FileProductMailViewData)viewData;
			FileSizeInBytes = data.FileSizeInBytes;
			Name = data.Name;

		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (FileProductMailViewData)viewData;
			data.FileSizeInBytes = FileSizeInBytes;
			data.Name = Name;

		}

		/// <summary>
		/// Observes only this model's own EntityId, and nothing while it is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		private long _fileSizeInBytes;
		private string _name;
	}
}
