/*
 * Keeps a set of child file-product view models and exposes them to bindings through a read-only
 * wrapper over a private collection. Items enter in three ways: through CreateItemInFileProducts,
 * built locally or by ViewModelService; through AddChild when attached by property name; or in
 * bulk from view data in CopyFromViewData. CopyToViewData rebuilds the view data list from the
 * current items.
 */
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductCommon;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// Model for Get File Products.
    /// </summary>
    [ViewModel(typeof(GetFileProductsViewData))]
    public class GetFileProductsViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Wraps _fileProducts from the constructor onward, so it shows every add and remove but
        /// cannot be changed through this property.
        /// </summary>
        public ReadOnlyObservableCollection<GetFileProductViewModel> FileProducts { get; private set; }
        private readonly ViewModelCollection<GetFileProductViewModel> _fileProducts = new ViewModelCollection<GetFileProductViewModel>();

        /// <summary>
        /// Creates new item to FileProducts.
        /// <para>
        /// If <paramref name="localInitialization"/> is <c> true </c>, then object is created locally and all
        /// calculated properties are initialized. If <paramref name="localInitialization"/> is <c> false </c>, then object
        /// is created in server and server returns the data to client.
        /// </para>
        /// </summary>
        public GetFileProductViewModel CreateItemInFileProducts(bool localInitialization)
        {
            GetFileProductViewModel viewModel;
            // With local initialization the item is built here, and InitNew receives this model's
            // EntityId and this model. Otherwise ViewModelService builds it. Either way the item
            // is added to the collection before it is returned.
            if (localInitialization)
            {
                viewModel = new GetFileProductViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<GetFileProductViewModel>(this);
            }
            _fileProducts.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Removes item from FileProducts.
        /// </summary>
        public void RemoveItemFromFileProducts(GetFileProductViewModel item)
        {
            _fileProducts.Remove(item);
        }

        /// <summary>
        /// Creates a new instance of the GetFileProductsViewModel class.
        /// </summary>
        public GetFileProductsViewModel()
        {
            // The wrapper is created here because FileProducts has a private setter and the field
            // is readonly. ReadOnlyObservableCollection takes an ObservableCollection, so
            // ViewModelCollection is one or derives from one.
            this.FileProducts = new ReadOnlyObservableCollection<GetFileProductViewModel>(_fileProducts);
        }

        protected override void Validate()
        {
            ValidateFileProducts();
        }

        private void ValidateFileProducts()
        {
            string error = null;
            SetValidationError("FileProducts", error);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The items follow whatever children the base class reports.
            children.AddRange(_fileProducts.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Items attached this way use the single-argument Add, unlike
            // CreateItemInFileProducts, and every child is given this model as parent afterwards.
            if (propertyName == "FileProducts")
                _fileProducts.Add((GetFileProductViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (GetFileProductsViewData)viewData;
            // The whole incoming list is handed to the collection together with this model; no
            // per-item work is done here.
            _fileProducts.CopyFromViewDataCollection<GetFileProductViewData>(this, data.FileProducts);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ((GetFileProductsViewData)viewData).FileProducts = _fileProducts.GetViewDataCollection<GetFileProductViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null) yield return this.EntityId;
        }
    }
}
