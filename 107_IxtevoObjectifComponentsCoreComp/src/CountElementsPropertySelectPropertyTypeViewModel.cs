/*
 * Keeps a list of child SelectPropertyTypeViewModel items for a count-elements property selection
 * and exposes it read-only as PropertyTypes. Items reach the private collection in three ways.
 * CreateItemInPropertyTypes builds one, AddChild attaches one under the "PropertyTypes" key, and
 * CopyFromViewData syncs the collection against the view data's list. CopyToViewData produces a
 * view data list from the current items. GetChildren appends all items after the base children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(CountElementsPropertySelectPropertyTypeViewData))]
    public class CountElementsPropertySelectPropertyTypeViewModel : ValidatingViewModel
    {
        public ReadOnlyObservableCollection<SelectPropertyTypeViewModel> PropertyTypes { get; private set; }
        /// <summary>
        /// With localInitialization the item is built here and initialised with this model's
        /// EntityId and this model as parent; otherwise ViewModelService creates it with this model
        /// as parent. Either way it is added with this model as owner and then returned.
        /// </summary>
        public SelectPropertyTypeViewModel CreateItemInPropertyTypes(bool localInitialization)
        {
            SelectPropertyTypeViewModel newItem;
            if (localInitialization)
            {
                newItem = new SelectPropertyTypeViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<SelectPropertyTypeViewModel>(this);
            }
            _propertyTypes.Add(this, newItem);
#pragma warning disable S4487
            return newItem;
#pragma warning restore S4487
        }

        public void RemoveItemFromPropertyTypes(SelectPropertyTypeViewModel item)
        {
            _propertyTypes.Remove(item);
        }
        /// <summary>
        /// Field initialisers run before the constructor body, so this collection already exists
        /// when the read-only wrapper is built around it.
        /// </summary>
        private readonly ViewModelCollection<SelectPropertyTypeViewModel> _propertyTypes = new ViewModelCollection<SelectPropertyTypeViewModel>();

        public CountElementsPropertySelectPropertyTypeViewModel()
        {
            // The wrapper is a live view over _propertyTypes, so later adds and removes show
            // through PropertyTypes without reassigning it.
            PropertyTypes = new ReadOnlyObservableCollection<SelectPropertyTypeViewModel>(_propertyTypes);
        }

        protected override void Validate()
        {
            ValidatePropertyTypes();
        }

        private void ValidatePropertyTypes()
        {
            string propertyTypesValidationMessage = null;
            SetValidationError("PropertyTypes", propertyTypesValidationMessage);
            
        }
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.AddRange(_propertyTypes.Cast<ViewModel>());

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "PropertyTypes":
                    _propertyTypes.Add((SelectPropertyTypeViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs after both branches, so children handled by the base class also get this model
            // as parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var countElementsSelectModelItemViewData = (CountElementsPropertySelectPropertyTypeViewData)viewData;
            // Passes this model as owner, the same owner CreateItemInPropertyTypes uses when
            // adding.
            _propertyTypes.CopyFromViewDataCollection(this, countElementsSelectModelItemViewData.PropertyTypes);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var countElementsSelectModelItemViewData = (CountElementsPropertySelectPropertyTypeViewData)viewData;
            countElementsSelectModelItemViewData.PropertyTypes = _propertyTypes.GetViewDataCollection<SelectPropertyTypeViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
