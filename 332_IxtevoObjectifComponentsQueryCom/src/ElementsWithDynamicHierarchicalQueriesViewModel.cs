/*
 * Top-level list of elements, each an ElementWithDynamicHierarchicalQueriesViewModel that carries
 * its own available queries, which gives a two-level tree. The list is filled from view data
 * through CopyFromViewData or AddChild, grown with CreateItemInElementsWithQueries and shrunk with
 * RemoveItemFromElementsWithQueries. Only a read-only wrapper is public, and GetChildren hands the
 * elements to the framework after the base children.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    
    using QueryViewDatas = Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

    [ViewModel(typeof( QueryViewDatas::ElementsWithDynamicHierarchicalQueriesViewData) )]
    public class ElementsWithDynamicHierarchicalQueriesViewModel : ViewModel
    {
        private readonly ViewModelCollection<ElementWithDynamicHierarchicalQueriesViewModel> _elementsWithQueries =
            new ViewModelCollection<ElementWithDynamicHierarchicalQueriesViewModel>();

        public ReadOnlyObservableCollection<ElementWithDynamicHierarchicalQueriesViewModel> ElementsWithQueries { get; private set; }

        public ElementsWithDynamicHierarchicalQueriesViewModel()
        {
            this.ElementsWithQueries = new ReadOnlyObservableCollection<ElementWithDynamicHierarchicalQueriesViewModel>(this._elementsWithQueries);
        }

        public ElementWithDynamicHierarchicalQueriesViewModel CreateItemInElementsWithQueries(bool localInitialization)
        {
            ElementWithDynamicHierarchicalQueriesViewModel result;
            if (localInitialization)
            {
                result = new ElementWithDynamicHierarchicalQueriesViewModel();
                // Local creation passes this list's own EntityId to the new element, which in turn
                // passes its own id to any query it creates locally.
                result.InitNew(base.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ElementWithDynamicHierarchicalQueriesViewModel>(this);
            }
            _elementsWithQueries.Add(this, result);
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ElementsWithQueries":
                    // A child of another type arriving under this name makes the cast throw
                    // InvalidCastException; other names fall through to the base class.
                    this._elementsWithQueries.Add((ElementWithDynamicHierarchicalQueriesViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // This runs for both branches, so every child added here ends up with this list as its
            // parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var source = (QueryViewDatas::ElementsWithDynamicHierarchicalQueriesViewData)viewData;
		    // Only the elements list is copied, because this view model has no scalar properties
		    // of its own.
		    _elementsWithQueries.CopyFromViewDataCollection(this, source.ElementsWithQueries);
		}


		
		protected override List<ViewModel> GetChildren()
		{
		    var children = base.GetChildren();
		    children.AddRange(_elementsWithQueries.Cast<ViewModel>());
		    return children;
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this object's own id is yielded, when set; the elements' ids are not included.
            if (EntityId != null) { yield return EntityId; }
        }
		
		public void RemoveItemFromElementsWithQueries(ElementWithDynamicHierarchicalQueriesViewModel item)
		{
		    _elementsWithQueries.Remove(item);
		}
	}
}

#pragma warning restore 1591
