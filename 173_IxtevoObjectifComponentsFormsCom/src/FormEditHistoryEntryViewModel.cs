/*
 * Wraps a single ElementHistoryEntryViewModel as the child of one history entry. The child is
 * filled from FormEditHistoryEntryViewData through ViewModelFactory, and is null when the view
 * data carries none.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels {
	[ViewModel(typeof (FormEditHistoryEntryViewData))]
	public class FormEditHistoryEntryViewModel : ViewModel {
		#region ElementHistoryEntryView

		private ElementHistoryEntryViewModel _elementHistoryEntryView;

		public ElementHistoryEntryViewModel ElementHistoryEntryView {
			get { return _elementHistoryEntryView; }
			// Private, so only CopyFromViewData changes the child. A non-null new value gets this
			// entry as parent before the notification fires.
			private set {
				if (_elementHistoryEntryView != value) {
					_elementHistoryEntryView = value;
					if (_elementHistoryEntryView != null) {
						_elementHistoryEntryView.SetParentViewModel(this);
					}
					FirePropertyChanged("ElementHistoryEntryView");
				}
			}
		}

		#endregion


		protected override List<ViewModel> GetChildren() {
			List<ViewModel> viewModels = base.GetChildren();
			// Appends the single child after the base children, whatever value the field holds.
			viewModels.Add(_elementHistoryEntryView);
			return viewModels;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			switch (propertyName) {
				case "ElementHistoryEntryView":
					// Writes the field directly and bypasses the setter, so no
					// ElementHistoryEntryView notification fires on this path. The parent is still
					// set below.
					_elementHistoryEntryView = (ElementHistoryEntryViewModel) childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}


		protected override void CopyFromViewData(ViewData viewData) {
			var data = (FormEditHistoryEntryViewData) viewData;
			// Null view data gives a null child. Otherwise ViewModelFactory.GetOrCreate supplies
			// the model, and the setter attaches it.
			ElementHistoryEntryView = data.ElementHistoryEntryView != null
				? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView)
				: null;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (EntityId != null) yield return EntityId;
		}
	}
}
