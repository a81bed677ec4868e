/*
 * Wraps a list of ElementAccessViewModel items that is loaded only from
 * ElementAccessHistoryViewData or through framework AddChild calls, because there are no create or
 * remove methods. The constructor exposes the list read-only and registers an observer. When an
 * item's AccessDateTime change is reported, the observer raises PropertyChanged for
 * ElementAccesses itself, so bindings to the whole list are told too. GetChildren and AddChild
 * keep the framework child tree tied to the same collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// UI binding counterpart for the <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementAccessHistoryViewData"/> view data.
    /// </summary>
[ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementAccessHistoryViewData))]
public class ElementAccessHistoryViewModel
		: Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private readonly ViewModelCollection<ElementAccessViewModel> _elementAccesses = new ViewModelCollection<ElementAccessViewModel>();
		public ReadOnlyObservableCollection<ElementAccessViewModel> ElementAccesses { get; private set; }

        public ElementAccessHistoryViewModel()
        {
            this.ElementAccesses = new ReadOnlyObservableCollection<ElementAccessViewModel>(this._elementAccesses);
            // The string names the item property to watch, and the lambda raises change for the
            // list property. What triggers the callback is up to ViewModelCollection.Observe.
            this._elementAccesses.Observe(this, () => FirePropertyChanged("ElementAccesses"), "AccessDateTime");
        }
		protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(this._elementAccesses.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
			return children;
		}

		protected override void AddChild(RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "ElementAccesses":
					// A child that is not an ElementAccessViewModel makes this cast throw
					// InvalidCastException.
					this._elementAccesses.Add((ElementAccessViewModel)childViewModel);
					break;
				default: base.AddChild(childViewModel, propertyName); break;
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
		{
			var vd = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementAccessHistoryViewData)viewData;
			
			// Replaces the list contents from the view data's ElementAccesses, with this as owner.
			this._elementAccesses.CopyFromViewDataCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementAccessViewData>(this, vd.ElementAccesses);
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// A null EntityId gives an empty sequence.
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
	}
}
