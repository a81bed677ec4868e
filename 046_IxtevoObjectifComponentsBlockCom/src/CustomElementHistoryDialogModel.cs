namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;

	/// <summary>
	/// ViewModel for <see cref="CustomElementHistoryDialogData"/>
	/// </summary>
	[ViewModel(typeof(CustomElementHistoryDialogData))]
	public partial class CustomElementHistoryDialogModel : ViewModel {
		/// <summary>
		/// Tha name of the logged entity at the time of the operations
		/// </summary>
		private string _name;

		/// <summary>
		/// Collection of refreshable ViewModel-children
		/// </summary>
		private readonly ViewModelCollection<CustomElementHistoryEntryViewModel> _historyEntries = new ViewModelCollection<CustomElementHistoryEntryViewModel>();

		/// <summary>
		/// Tha name of the logged entity at the time of the operations
		/// </summary>
		public string Name {
			get {
				return _name;
			}
			internal set {
				// A refresh that repeats the same name raises no notification.
				if (_name != value) {
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Read-only access to <see cref="CustomElementHistoryDialogModel._historyEntries"/>
		/// </summary>
		public ReadOnlyObservableCollection<CustomElementHistoryEntryViewModel> HistoryEntries {
			get;
			private set;
		}

		/// <param name="localInitialization">if true, new view model will be fully initializated by itself</param>
		public CustomElementHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization) {
			CustomElementHistoryEntryViewModel result;
			// Local initialization uses this dialog's EntityId; otherwise the service initializes
			// the entry with index 0 and no data.
			if (localInitialization) {
				result = new CustomElementHistoryEntryViewModel();
				result.InitNew(EntityId, this);
			} else {
				result = ViewModelService.InitViewModel<CustomElementHistoryEntryViewModel>(this, 0, null);
			}

			// The parent is passed in, so this Add sets up ownership; AddChild uses the other
			// overload and sets the parent itself.
			_historyEntries.Add(this, result);

			return result;
		}

		/// <summary>
		/// Removes child view model <paramref name="item"/> from collection property HistoryEntries
		/// without deleting entity tree below it.
		/// Caller must make sure that full refresh is made, because original state of
		/// collection can only be restored via full refresh
		/// </summary>
		public void RemoveItemFromHistoryEntries(CustomElementHistoryEntryViewModel item) {
			// The entity tree stays, so callers must do a full refresh to restore the collection.
			_historyEntries.Remove(item);
		}

		/// <summary>
		/// Constructs CustomElementHistoryDialogModel
		/// </summary>
		public CustomElementHistoryDialogModel() {
			// The wrapper is a live view of _historyEntries and must not be reassigned.
			HistoryEntries = new ReadOnlyObservableCollection<CustomElementHistoryEntryViewModel>(_historyEntries);
		}

		/// <summary>
		/// Returns list of all view model children referenced by this instance.
		/// </summary>
		protected override List<ViewModel> GetChildren() {
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_historyEntries.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// Adds a child to given collection property.
		/// </summary>
		/// <param name="childViewModel">child view model</param>
		/// <param name="propertyName">collection property name</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			if (propertyName == "HistoryEntries") {
				// The string must match the HistoryEntries property name or the child falls
				// through to the base.
				_historyEntries.Add((CustomElementHistoryEntryViewModel)childViewModel);
			} else {
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copies values from view data to view model.
		/// </summary>
		/// <param name="viewData">viewData</param>
		protected override void CopyFromViewData(ViewData viewData) {
			CustomElementHistoryDialogData typedViewData = (CustomElementHistoryDialogData)viewData;

			Name = typedViewData.Name;

			// Entries are synchronized with the view data, not replaced wholesale.
			_historyEntries.CopyFromViewDataCollection<CustomElementHistoryEntryViewData>(this, typedViewData.HistoryEntries);
		}

		/// <summary>
		/// Returns all entity ids observed this ViewModel.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (EntityId != null) yield return EntityId;
		}
	}
}
