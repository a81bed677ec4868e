namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;

	/// <summary>
	/// ViewModel for <see cref="BlockOperationHistoryDialogData"/>
	/// </summary>
	[ViewModel(typeof(BlockOperationHistoryDialogData))]
	public partial class BlockOperationHistoryDialogModel : ViewModel {
		/// <summary>
		/// Tha name of the logged entity at the time of the operations
		/// </summary>
		private string _name;

		/// <summary>
		/// Collection of refreshable ViewModel-children
		/// </summary>
		private readonly ViewModelCollection<BlockOperationHistoryEntryViewModel> _historyEntries = new ViewModelCollection<BlockOperationHistoryEntryViewModel>();

		/// <summary>
		/// Tha name of the logged entity at the time of the operations
		/// </summary>
		public string Name {
			get {
				return _name;
			}
			internal set {
				// The equality check skips the change notification when CopyFromViewData sets an
				// unchanged name on refresh.
				if (_name != value) {
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Read-only access to <see cref="BlockOperationHistoryDialogModel._historyEntries"/>
		/// </summary>
		public ReadOnlyObservableCollection<BlockOperationHistoryEntryViewModel> HistoryEntries {
			get;
			private set;
		}

		/// <param name="localInitialization">if true, new view model will be fully initializated by itself</param>
		public BlockOperationHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization) {
			BlockOperationHistoryEntryViewModel result;
			// With local initialization the entry is built here from this dialog's EntityId;
			// otherwise the view model service initializes it against this parent.
			if (localInitialization) {
				result = new BlockOperationHistoryEntryViewModel();
				result.InitNew(EntityId, this);
			} else {
				result = ViewModelService.InitViewModel<BlockOperationHistoryEntryViewModel>(this, 0, null);
			}

			// This Add overload takes the parent, unlike the one in AddChild, which sets the
			// parent separately afterwards.
			_historyEntries.Add(this, result);

			return result;
		}

		/// <summary>
		/// Removes child view model <paramref name="item"/> from collection property HistoryEntries
		/// without deleting entity tree below it.
		/// Caller must make sure that full refresh is made, because original state of
		/// collection can only be restored via full refresh
		/// </summary>
		public void RemoveItemFromHistoryEntries(BlockOperationHistoryEntryViewModel item) {
			// Removing the entry leaves its entities untouched, so the list only returns to its
			// full state after a full refresh.
			_historyEntries.Remove(item);
		}

		/// <summary>
		/// Constructs BlockOperationHistoryDialogModel
		/// </summary>
		public BlockOperationHistoryDialogModel() {
			// The read-only wrapper reflects later changes to _historyEntries, so it is created
			// once here and never replaced.
			HistoryEntries = new ReadOnlyObservableCollection<BlockOperationHistoryEntryViewModel>(_historyEntries);
		}

		/// <summary>
		/// Returns list of all view model children referenced by this instance.
		/// </summary>
		protected override List<ViewModel> GetChildren() {
			List<ViewModel> result = base.GetChildren();
			// Children are collected after the base children so that framework traversal also
			// reaches every history entry.
			result.AddRange(_historyEntries.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// Adds a child to given collection property.
		/// </summary>
		/// <param name="childViewModel">child view model</param>
		/// <param name="propertyName">collection property name</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			// The string must match the HistoryEntries property name exactly; any other name goes
			// to the base class.
			if (propertyName == "HistoryEntries") {
				_historyEntries.Add((BlockOperationHistoryEntryViewModel)childViewModel);
			} else {
				base.AddChild(childViewModel, propertyName);
			}

			// The parent is set for every child, including those handled by the base class.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copies values from view data to view model.
		/// </summary>
		/// <param name="viewData">viewData</param>
		protected override void CopyFromViewData(ViewData viewData) {
			BlockOperationHistoryDialogData typedViewData = (BlockOperationHistoryDialogData)viewData;

			Name = typedViewData.Name;

			// The collection is synchronized against the view data entries rather than cleared and
			// rebuilt.
			_historyEntries.CopyFromViewDataCollection<BlockOperationHistoryEntryViewData>(this, typedViewData.HistoryEntries);
		}

		/// <summary>
		/// Returns all entity ids observed this ViewModel.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			// Only this dialog's own entity is observed; the entries observe their own ids.
			if (EntityId != null) yield return EntityId;
		}
	}
}
