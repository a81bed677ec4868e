/*
 * Backs a dialog that lists block diagram elements, keeping them as child view models in a private
 * collection that is exposed read-only through BlockDiagrams. Items are added by
 * CreateItemInBlockDiagrams or through AddChild, removed by RemoveItemFromBlockDiagrams, and
 * synchronised with the dialog's view data by the copy methods. The dialog counts as valid only
 * while the list holds at least one element.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System.Linq;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	/// <inheritdoc cref="ShowBlockDiagramsDialogData"/>
	[ViewModel(typeof(ShowBlockDiagramsDialogData))]
	public class ShowBlockDiagramsDialogModel : ValidatingViewModel {
		/// <summary>
		/// This collection is the only place the list can be changed. The read-only wrapper built
		/// in the constructor reflects its changes but cannot alter them.
		/// </summary>
		private readonly ViewModelCollection<BlockDiagramElementViewModel> _blockDiagrams = new ViewModelCollection<BlockDiagramElementViewModel>();

		public ShowBlockDiagramsDialogModel() {
			BlockDiagrams = new ReadOnlyObservableCollection<BlockDiagramElementViewModel>(_blockDiagrams);
		}

		/// <summary>
		/// Gets or sets BlockDiagrams from this view model.
		/// </summary>
		public ReadOnlyObservableCollection<BlockDiagramElementViewModel> BlockDiagrams { get; private set; }

		/// <summary>
		/// With localInitialization set, the item is built here and initialised with this dialog's
		/// EntityId and with this dialog as its parent. Otherwise ViewModelService creates and
		/// initialises it. Either way it is appended, so each call adds exactly one item.
		/// </summary>
		public BlockDiagramElementViewModel CreateItemInBlockDiagrams(bool localInitialization) {
			BlockDiagramElementViewModel item;
			if (localInitialization) {
				item = new BlockDiagramElementViewModel();
				item.InitNew(this.EntityId, this);
			}
			else {
				item = ViewModelService.InitViewModel<BlockDiagramElementViewModel>(this);
			}
			_blockDiagrams.Add(this, item);
			return item;
		}

		public void RemoveItemFromBlockDiagrams(BlockDiagramElementViewModel item) {
			_blockDiagrams.Remove(item);
		}

		/// <inheritdoc />
		protected override void Validate() {
			ValidateBlockDiagrams();
		}

		/// <summary>
		/// Returns the base class's children followed by every block diagram element, so callers of
		/// GetChildren see the list items too.
		/// </summary>
		protected override List<ViewModel> GetChildren() {
			var children = base.GetChildren();
			children.AddRange(_blockDiagrams.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Children arriving for the BlockDiagrams property are appended to the list, and any other
		/// property is left to the base class. The parent link is set in both cases.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			if (propertyName == "BlockDiagrams") {
				this._blockDiagrams.Add((BlockDiagramElementViewModel)childViewModel);
			}
			else {
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData) {
			var myViewData = (ShowBlockDiagramsDialogData)viewData;
			this._blockDiagrams.CopyFromViewDataCollection(this, myViewData.BlockDiagrams);
		}

		protected override void CopyToViewData(ViewData viewData) {
			((ShowBlockDiagramsDialogData)viewData).BlockDiagrams = this._blockDiagrams.GetViewDataCollection<BlockDiagramElementViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (!Equals(EntityId, null)) {
				yield return EntityId;
			}
		}

		/// <inheritdoc />
		public override bool IsValid => base.IsValid && this.BlockDiagrams.Count > 0;

		/// <summary>
		/// Records no error for BlockDiagrams. The rule that the list must not be empty lives in
		/// IsValid, which returns false with zero items whatever the recorded errors are.
		/// </summary>
		private void ValidateBlockDiagrams() {
			string errorString = null;
            SetValidationError("BlockDiagrams", errorString);
		}
	}
}
