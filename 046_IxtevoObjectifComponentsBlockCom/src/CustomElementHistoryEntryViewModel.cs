namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System.Collections.Generic;

	/// <summary>
	/// ViewModel for <see cref="CustomElementHistoryEntryViewData"/>
	/// </summary>
	[ViewModel(typeof(CustomElementHistoryEntryViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
	public class CustomElementHistoryEntryViewModel : ViewModel {
		/// <summary>
		/// View of an Element inside a CustomElementHistory
		/// </summary>
		private ElementHistoryEntryViewModel _elementHistoryEntryView;

		/// <summary>
		/// View of an Element inside a CustomElementHistory
		/// </summary>
		public ElementHistoryEntryViewModel ElementHistoryEntryView {
			get {
				return _elementHistoryEntryView;
			}
			private set {
				// The parent is set only when a different instance is assigned; passing null
				// leaves the old child's parent link unchanged.
				if (_elementHistoryEntryView != value) {
					_elementHistoryEntryView = value;
					if (_elementHistoryEntryView != null) {
						_elementHistoryEntryView.SetParentViewModel(this);
					}

					FirePropertyChanged("ElementHistoryEntryView");
				}
			}
		}

		/// <summary>
		/// Returns list of all view model children referenced by this instance.
		/// </summary>
		protected override List<ViewModel> GetChildren() {
			List<ViewModel> result = base.GetChildren();
			// A null child is added as is when no element history view is present.
			result.Add(_elementHistoryEntryView);
			return result;
		}

		/// <summary>
		/// Adds a child to given property
		/// </summary>
		/// <param name="childViewModel">child view model</param>
		/// <param name="propertyName">collection property name</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			if (propertyName == "ElementHistoryEntryView") {
				// The field is written directly, so no PropertyChanged fires here, unlike the
				// property setter.
				_elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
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
			CustomElementHistoryEntryViewData typedViewData = (CustomElementHistoryEntryViewData)viewData;

			// GetOrCreate may return an existing view model for the same view data, and the
			// equality check then skips the notification.
			ElementHistoryEntryView = (typedViewData.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, typedViewData.ElementHistoryEntryView) : null);
		}

		/// <summary>
		/// Returns all entity ids observed this ViewModel.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			// The nested element history view observes its own entities.
			if (EntityId != null) yield return EntityId;
		}
	}
}
