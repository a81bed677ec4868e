/*
 * Backs a dialog that lists a form's edit history: a name, a collection of history entry view
 * models, and status fields for an operation. Entries arrive through CopyFromViewData or are added
 * with CreateItemInHistoryEntries. GetChildren and AddChild expose the entries and attach them to
 * this dialog as their parent. OperationSucceeded, OperationFailed and OperationStatus notify on
 * every assignment, while Name and IsRevisionCommandWorking notify only on a change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels {
	[ViewModel(typeof (FormEditHistoryDialogData))]
	public class FormEditHistoryDialogModel : ViewModel {
		#region Constructor

		public FormEditHistoryDialogModel() {
			HistoryEntries = new ReadOnlyObservableCollection<FormEditHistoryEntryViewModel>(_historyEntries);
		}

		#endregion

		#region Name

		private string _name;

		public string Name {
			get { return _name; }
			// Internal, so only this assembly, such as CopyFromViewData, can rename the dialog.
			internal set {
				if (_name != value) {
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		#endregion

		#region HistoryEntries

		private readonly ViewModelCollection<FormEditHistoryEntryViewModel> _historyEntries =
			new ViewModelCollection<FormEditHistoryEntryViewModel>();

		public ReadOnlyObservableCollection<FormEditHistoryEntryViewModel> HistoryEntries { get; private set; }

		/// <summary>
		/// With localInitialization true, the entry is built and initialized with this dialog's
		/// EntityId and this dialog as parent; otherwise ViewModelService creates it. In both cases
		/// it is added with this as owner.
		/// </summary>
		public FormEditHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization) {
			FormEditHistoryEntryViewModel newItem;
			if (localInitialization) {
				newItem = new FormEditHistoryEntryViewModel();
				newItem.InitNew(EntityId, this);
			}
			else {
				newItem = ViewModelService.InitViewModel<FormEditHistoryEntryViewModel>(this, 0, null);
			}
			_historyEntries.Add(this, newItem);
			return newItem;
		}

		#endregion


		protected override List<ViewModel> GetChildren() {
			List<ViewModel> viewModels = base.GetChildren();
			viewModels.AddRange(_historyEntries.Cast<ViewModel>());
			return viewModels;
		}

		/// <summary>
		/// Only HistoryEntries is handled here. Every child, including those passed to the base
		/// class, gets this dialog as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			switch (propertyName) {
				case "HistoryEntries":
					_historyEntries.Add((FormEditHistoryEntryViewModel) childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}


		/// <summary>
		/// Takes the name, then synchronizes the entry collection from the view data's
		/// HistoryEntries.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData) {
			var data = (FormEditHistoryDialogData) viewData;
			Name = data.Name;
			_historyEntries.CopyFromViewDataCollection(this, data.HistoryEntries);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (EntityId != null) yield return EntityId;
		}

		#region OperationSucceeded

		private bool _operationSucceeded;

		public bool OperationSucceeded {
			get { return _operationSucceeded; }
			// There is no equality guard, so assigning the same value still raises
			// OperationSucceeded.
			set {
				_operationSucceeded = value;
				FirePropertyChanged("OperationSucceeded");
			}
		}

		#endregion

		#region OperationFailed

		private bool _operationFailed;

		public bool OperationFailed {
			get { return _operationFailed; }
			// Like OperationSucceeded, this notifies on every assignment, including repeated false
			// or true.
			set {
				_operationFailed = value;
				FirePropertyChanged("OperationFailed");
			}
		}

		#endregion

		#region OperationStatus

		private string _operationStatus;

		public string OperationStatus {
			get { return _operationStatus; }
			// Notifies on every set, so writing the same status text again still reaches bindings.
			set {
				_operationStatus = value;
				FirePropertyChanged("OperationStatus");
			}
		}

		#endregion

		#region IsRevisionCommandWorking

		private bool _isRevisionCommandWorking;

		public bool IsRevisionCommandWorking {
			get { return _isRevisionCommandWorking; }
			// Unlike the three status properties above, this one is guarded and notifies only when
			// the flag flips.
			set {
				if (_isRevisionCommandWorking != value) {
					bool oldValue = _isRevisionCommandWorking;
					_isRevisionCommandWorking = value;
					FirePropertyChanged("IsRevisionCommandWorking");
				}
			}
		}

		#endregion

		public void RemoveItemFromHistoryEntries(FormEditHistoryEntryViewModel item) {
			_historyEntries.Remove(item);
		}
	}
}
