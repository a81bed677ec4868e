/*
 * Backs an import log dialog made of a log text and a list of child log-entry view models, and
 * moves both to and from an ImportLogDialogData. The children live in a private
 * ViewModelCollection that is exposed read-only through LogEntriesList. They enter it either
 * through CreateItemInLogEntriesList or through the framework's AddChild. GetChildren reports them
 * alongside the base children, and CopyToViewData turns them back into a collection of
 * ImportLogEntryViewData.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(ImportLogDialogData))]
	public class ImportLogDialogModel : ValidatingViewModel
	{
		#region LogText

		private string _logText;

		public string LogText
		{
			get { return _logText; }
			set
			{
				if (_logText != value)
				{
					var oldValue = _logText;
					_logText = value;
					Validate();
					FirePropertyChanged(nameof(LogText));
				}
			}
		}
		#endregion LogText

		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (ImportLogDialogData)viewData;
			LogText = typedViewData.LogText;
			// The text goes through its setter, so it is validated and announced, and then the
			// entry list is filled from the data's own list.
			_logEntriesList.CopyFromViewDataCollection(this, typedViewData.LogEntriesList);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		/// <summary>
		/// Validates the text and the list, each clearing its error with a null message.
		/// </summary>
		protected override void Validate()
		{
			ValidateLogText();
			ValidateLogEntriesList();
		}

		private void ValidateErrorText()
		{
			string errorMessage = null;

			SetValidationError("ErrorText", errorMessage);
		}

		private void ValidateLogText()
		{
			string errorMessage = null;

			SetValidationError(nameof(LogText), errorMessage);
		}

		#region LogEntriesList

		private readonly ViewModelCollection<ImportLogEntryViewModel> _logEntriesList = new ViewModelCollection<ImportLogEntryViewModel>();

		/// <summary>
		/// The read-only wrapper is built over the same private collection, so entries added or
		/// removed there show up in LogEntriesList while outside code cannot change the list
		/// through it.
		/// </summary>
		public ImportLogDialogModel()
		{
			LogEntriesList = new ReadOnlyObservableCollection<ImportLogEntryViewModel>(_logEntriesList);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var typedViewData = (ImportLogDialogData)viewData;
			typedViewData.LogText = LogText;
			// The list is written back as view data built from the current child models, so
			// entries added since the last copy are included.
			typedViewData.LogEntriesList = _logEntriesList.GetViewDataCollection<ImportLogEntryViewData>();
		}

		public ReadOnlyObservableCollection<ImportLogEntryViewModel> LogEntriesList { get; private set; }

		/// <summary>
		/// When localInitialization is true, the child is created here and initialised with this
		/// model's EntityId and this model as its parent. Otherwise ViewModelService creates it. In
		/// both cases it is appended through Add(this, …) and then returned to the caller.
		/// </summary>
		public ImportLogEntryViewModel CreateItemInLogEntriesList(bool localInitialization)
		{
			ImportLogEntryViewModel childViewModel;
			if (localInitialization)
			{
				childViewModel = new ImportLogEntryViewModel();
				childViewModel.InitNew(EntityId, this);
			}
			else
				childViewModel = ViewModelService.InitViewModel<ImportLogEntryViewModel>(this, 0,null);
			_logEntriesList.Add(this, childViewModel);
			return childViewModel;
		}

		public void RemoveItemFromLogEntriesList(ImportLogEntryViewModel item)
		{
			_logEntriesList.Remove(item);
		}

		private void ValidateLogEntriesList()
		{
			string errorMessage = null;

			SetValidationError(nameof(LogEntriesList), errorMessage);
		}

		/// <summary>
		/// Adds every log entry to the base children, so the entries are part of what this model
		/// reports as its children.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_logEntriesList.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// A child arriving under the LogEntriesList name goes into the list, and any other name is
		/// left to the base class. The parent is set to this model in both cases.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(LogEntriesList))
			{
				_logEntriesList.Add((ImportLogEntryViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		#endregion LogEntriesList
	}
}
