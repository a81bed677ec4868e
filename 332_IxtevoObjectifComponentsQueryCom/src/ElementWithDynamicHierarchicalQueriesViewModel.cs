/*
 * Represents one element together with the list of dynamic hierarchical queries available for it,
 * held as child view models. A child enters the list in one of three ways: the framework adds it
 * through AddChild, CopyFromViewData syncs the list against the view data's list, or
 * CreateItemInAvailableDynamicHierarchicalQueries makes a new one.
 * RemoveItemFromAvailableDynamicHierarchicalQueries takes an item out. Consumers see the list only
 * through a read-only wrapper, and GetChildren reports the items to the framework after the base
 * children.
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

    [ViewModel(typeof( QueryViewDatas::ElementWithDynamicHierarchicalQueriesViewData) )]
    public class ElementWithDynamicHierarchicalQueriesViewModel : ValidatingViewModel
    {
        /// <summary>
        /// This is the single backing list, and it is readonly so the wrapper built in the
        /// constructor stays bound to the same instance for the object's lifetime.
        /// </summary>
        private readonly ViewModelCollection<AvailableDynamicHierarchicalQueryViewModel> _availableDynamicHierarchicalQueries =
            new ViewModelCollection<AvailableDynamicHierarchicalQueryViewModel>();

        public ReadOnlyObservableCollection<AvailableDynamicHierarchicalQueryViewModel> AvailableDynamicHierarchicalQueries { get; private set; }

        public ElementWithDynamicHierarchicalQueriesViewModel()
        {
            // The wrapper reflects every add and remove on the private list, but the list cannot
            // be changed through the wrapper.
            this.AvailableDynamicHierarchicalQueries = new ReadOnlyObservableCollection<AvailableDynamicHierarchicalQueryViewModel>(this._availableDynamicHierarchicalQueries);
		}

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "AvailableDynamicHierarchicalQueries":
                    // A child of any other type arriving under this name makes the cast throw
                    // InvalidCastException; any other name falls through to the base class.
                    this._availableDynamicHierarchicalQueries.Add((AvailableDynamicHierarchicalQueryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // This runs after either branch, so a child handed to the base implementation also
            // gets this object as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var source = (QueryViewDatas::ElementWithDynamicHierarchicalQueriesViewData)viewData;
		    _availableDynamicHierarchicalQueries.CopyFromViewDataCollection(this, source.AvailableDynamicHierarchicalQueries);
		}

        protected override void CopyToViewData(ViewData viewData)
        {
            var target = (QueryViewDatas::ElementWithDynamicHierarchicalQueriesViewData)viewData;
        }

        public AvailableDynamicHierarchicalQueryViewModel CreateItemInAvailableDynamicHierarchicalQueries(bool localInitialization)
        {
            AvailableDynamicHierarchicalQueryViewModel result;
            // If true, the item is built here and initialised with this element's EntityId and
            // this object as parent. If false, ViewModelService builds and initialises it with
            // this object as parent. In both cases the result is then appended to the list.
            if (localInitialization)
            {
                result = new AvailableDynamicHierarchicalQueryViewModel();
                result.InitNew(base.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<AvailableDynamicHierarchicalQueryViewModel>(this);
            }
            _availableDynamicHierarchicalQueries.Add(this, result);
            return result;
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Items are appended after the base children, so the returned order is the base
            // children first, then the queries in list order.
            children.AddRange(_availableDynamicHierarchicalQueries.Cast<ViewModel>());
            return children;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) { yield return EntityId; }
        }

        public void RemoveItemFromAvailableDynamicHierarchicalQueries(AvailableDynamicHierarchicalQueryViewModel item)
        {
            _availableDynamicHierarchicalQueries.Remove(item);
        }

		protected override void Validate()
		{
			ValidateAvailableDynamicHierarchicalQueries();
		}

		private void ValidateAvailableDynamicHierarchicalQueries()
		{
			string errorMessage = null;
			SetValidationError("AvailableDynamicHierarchicalQueries", errorMessage) ;		}
    }
}

#pragma warning restore 1591
