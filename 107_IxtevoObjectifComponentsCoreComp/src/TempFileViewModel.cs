/*
 * Holds a temporary file path copied both ways between the model and TempFileViewData,
 * revalidating whenever the path changes; only the inherited EntityId is observed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(TempFileViewData))]
	public class TempFileViewModel : ValidatingViewModel
	{
		private string _filePath;

		public TempFileViewModel()
		{
		}

		public string FilePath
		{
			get
			{
				return _filePath;
			}
			set
			{
				// A repeated path skips both validation and the notice.
				if (_filePath != value)
				{
					_filePath = value;
					Validate();
					FirePropertyChanged("FilePath");
				}
			}
		}

		protected override void Validate()
  {
			ValidateFilePath();
		}

		private void ValidateFilePath()
		{
			// The message is null on every call, whatever the path.
			string validationErrorMessage = null;
			SetValidationError("FilePath", validationErrorMessage);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			TempFileViewData data = (TempFileViewData)viewData;
			// Goes through the setter, so a loaded path that differs triggers validation and a
			// notice.
			FilePath = data.FilePath;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			TempFileViewData data = (TempFileViewData)viewData;
			data.FilePath = FilePath;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
	}
}
