/*
 * Parent list holding ElementWithCurrentStateIdViewModel items in one private collection, exposed
 * read-only as Elements. Items come from CopyFromViewData, framework AddChild calls, or
 * CreateItemInElements, which builds them either locally or through ViewModelService. GetChildren
 * reports the same items to the framework, so the child tree matches what bindings show.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// UI binding counterpart for the <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementsWithCurrentStateIdViewData"/> view data.
    /// </summary>
[ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementsWithCurrentStateIdViewData))]
public class ElementsWithCurrentStateIdViewModel
		: Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private readonly ViewModelCollection<ElementWithCurrentStateIdViewModel> _elements = new ViewModelCollection<ElementWithCurrentStateIdViewModel>();
		public ReadOnlyObservableCollection<ElementWithCurrentStateIdViewModel> Elements { get; private set; }		
		/// <summary>
		/// Returns the new item after it is already in Elements.
		/// </summary>
		public ElementWithCurrentStateIdViewModel CreateItemInElements(bool localInitialization)
		{
			ElementWithCurrentStateIdViewModel item;
			if (localInitialization)
			{
				// With local init the item gets this list's EntityId and this as parent through
				// InitNew.
				item = new ElementWithCurrentStateIdViewModel();
				item.InitNew(this.EntityId, this);
			}
			else
			{
				// Otherwise ViewModelService builds and initializes the item with this as parent.
				item = ViewModelService.InitViewModel<ElementWithCurrentStateIdViewModel>(this);
			}
			// This overload passes this as owner; AddChild uses the one-argument Add and sets the
			// parent itself.
			this._elements.Add(this, item);
			return item;
		}
		
		public void RemoveItemFromElements(ElementWithCurrentStateIdViewModel item)
		{
			// Removes the item from the bound list; nothing else is reset here.
			this._elements.Remove(item);
		}
		
		public ElementsWithCurrentStateIdViewModel()
		{
			// Built once over the same collection, so later changes show through without replacing
			// Elements.
			this.Elements = new ReadOnlyObservableCollection<ElementWithCurrentStateIdViewModel>(this._elements);
		}
		
		protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(this._elements.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
			return children;
		}

		protected override void AddChild(RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Elements":
					// The cast throws InvalidCastException if the framework passes another child
					// type.
					this._elements.Add((ElementWithCurrentStateIdViewModel)childViewModel);
					break;
				default: base.AddChild(childViewModel, propertyName); break;
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
		{
			var vd = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementsWithCurrentStateIdViewData)viewData;
			
			// Syncs Elements with the view data's Elements, with this as owner.
			this._elements.CopyFromViewDataCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementWithCurrentStateIdViewData>(this, vd.Elements);
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Empty when EntityId is null.
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
	}
}
