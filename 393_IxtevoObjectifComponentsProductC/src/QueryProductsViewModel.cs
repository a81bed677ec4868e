using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
	/// <summary>
	/// The viewmodel <see cref="QueryProductsViewModel"/> contains business logic and state for controlling the behavior of the corresponding view. 
	/// <para>
	/// It is only contained in a certain viewmodel structure. 
	/// The structure is defined in <see cref="ProductViewDatas.QueryProductsViewData"/>. 
	/// You will notice that the viewmodel looks quite similar as the corresponding viewdata. This is intended.
	/// <see cref="QueryProductsViewModel"/> can hold references to other viewmodels. 
	/// </para>
	/// <para>
	/// The <see cref="ViewModelAttribute"/> links <see cref="QueryProductsViewModel"/> to the corresponding <see cref="ProductViewDatas.QueryProductsViewData"/>,
	/// i.e. <see cref="ViewModel"/> and <see cref="ViewData"/> with the same structure and semantic are linked to each other.
	/// </para>
	/// </summary>
	[ViewModel(typeof(Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryProductsViewData))]
	public class QueryProductsViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		/// <summary>
		/// Top-level model. It holds the root directories and files, one optional temporary file,
		/// and the files not yet checked out.
		/// </summary>
		private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.QueryDirectoryProductViewModel> _queryDirectoryProducts = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.QueryDirectoryProductViewModel>();
		private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.QueryFileProductViewModel> _queryFileProducts = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.QueryFileProductViewModel>();
		private FileInfoViewModel _tempFile;
		private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.CheckOutFileInfoViewModel> _notCheckedOutFiles = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.CheckOutFileInfoViewModel>();
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		public QueryProductsViewModel()
		{
			// The read-only wrappers share the private lists, so adds and removes through the
			// methods below show up in bound views.
			QueryDirectoryProducts = new ReadOnlyObservableCollection<QueryDirectoryProductViewModel>(_queryDirectoryProducts);
			QueryFileProducts = new ReadOnlyObservableCollection<QueryFileProductViewModel>(_queryFileProducts);
			NotCheckedOutFiles = new ReadOnlyObservableCollection<CheckOutFileInfoViewModel>(_notCheckedOutFiles);
		}
		
		public ReadOnlyObservableCollection<QueryDirectoryProductViewModel> QueryDirectoryProducts{ get; private set; }
		/// <summary>
		/// Creates and adds a new ViewModel to the collection QueryDirectoryProducts.
		/// </summary>
		public QueryDirectoryProductViewModel CreateItemInQueryDirectoryProducts(bool localInitialization)
		{
			QueryDirectoryProductViewModel result;
			if (localInitialization)
			{
				result = new QueryDirectoryProductViewModel();
				// The new child takes this model's entity id and this model as its parent.
				result.InitNew(this.EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<QueryDirectoryProductViewModel>(this);
			}
			_queryDirectoryProducts.Add(this, result);
			
			return result;
		}
		/// <summary>
		/// Removes the item from the collection.
		/// </summary>
		public void RemoveItemFromQueryDirectoryProducts(QueryDirectoryProductViewModel item)
		{
			_queryDirectoryProducts.Remove(item);
		}
		
		protected override void Validate()
		{
			ValidateQueryDirectoryProducts();
			ValidateQueryFileProducts();
			ValidateTempFile();
			ValidateNotCheckedOutFiles();
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_queryDirectoryProducts.Cast<ViewModel>());
			result.AddRange(_queryFileProducts.Cast<ViewModel>());
			// The temp file is a single child, not a list, so it is added directly. It can be null
			// when no temp file is set.
			result.Add(_tempFile);
			result.AddRange(_notCheckedOutFiles.Cast<ViewModel>());
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "QueryDirectoryProducts")
			{
				_queryDirectoryProducts.Add((Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.QueryDirectoryProductViewModel) childViewModel);
			}
			else if (propertyName == "QueryFileProducts")
			{
				_queryFileProducts.Add((Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.QueryFileProductViewModel) childViewModel);
			}
			else if (propertyName == "TempFile")
			{
				// Assigning the field directly skips the setter, so no validation or notice
				// happens here. The parent is set at the end of this method.
				_tempFile = (FileInfoViewModel) childViewModel;
			}
			else if (propertyName == "NotCheckedOutFiles")
			{
				_notCheckedOutFiles.Add((Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.CheckOutFileInfoViewModel) childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}			
			
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryProductsViewData data = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryProductsViewData)viewData;
			_queryDirectoryProducts.CopyFromViewDataCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryDirectoryProductViewData>(this, data.QueryDirectoryProducts);
			_queryFileProducts.CopyFromViewDataCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryFileProductViewData>(this, data.QueryFileProducts);
			// A null temp file in the view data clears the property. Otherwise the factory either
			// reuses or creates the model. The value goes through the setter so views are told.
			TempFile = (data.TempFile != null) ? ViewModelFactory.GetOrCreate<FileInfoViewModel>(this, data.TempFile) : null;
			_notCheckedOutFiles.CopyFromViewDataCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.CheckOutFileInfoViewData>(this, data.NotCheckedOutFiles);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryProductsViewData data = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryProductsViewData)viewData;
			data.QueryDirectoryProducts = _queryDirectoryProducts.GetViewDataCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryDirectoryProductViewData>();
			data.QueryFileProducts = _queryFileProducts.GetViewDataCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryFileProductViewData>();
			// A missing temp file becomes null in the view data, not an empty object.
			data.TempFile = (TempFile != null) ? TempFile.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.FileInfoViewData>() : null;
			data.NotCheckedOutFiles = _notCheckedOutFiles.GetViewDataCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.CheckOutFileInfoViewData>();
		}
		
		/// <summary>
		/// This method shall return all EntityIds of the ViewModel.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Child models report their own ids, so only this model's own id is observed here.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		public ReadOnlyObservableCollection<QueryFileProductViewModel> QueryFileProducts{ get; private set; }
		/// <summary>
		/// Creates and adds a new ViewModel to the collection QueryFileProducts.
		/// </summary>
		public QueryFileProductViewModel CreateItemInQueryFileProducts(bool localInitialization)
		{
			QueryFileProductViewModel result;
			if (localInitialization)
			{
				result = new QueryFileProductViewModel();
				result.InitNew(this.EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<QueryFileProductViewModel>(this);
			}
			_queryFileProducts.Add(this, result);
			
			return result;
		}
		/// <summary>
		/// Removes the item from the collection.
		/// </summary>
		public void RemoveItemFromQueryFileProducts(QueryFileProductViewModel item)
		{
			_queryFileProducts.Remove(item);
		}
		
		private void ValidateQueryDirectoryProducts()
		{
			string validationError = null;
			SetValidationError("QueryDirectoryProducts", validationError);
		}
		
		private void ValidateQueryFileProducts()
		{
			string validationError = null;
			SetValidationError("QueryFileProducts", validationError);
		}

		public ReadOnlyObservableCollection<CheckOutFileInfoViewModel> NotCheckedOutFiles{ get; private set; }

		private void ValidateTempFile()
		{
			string validationError = null;
			SetValidationError("TempFile", validationError);
		}
		/// <summary>
		/// Creates and adds a new ViewModel to the collection NotCheckedOutFiles.
		/// </summary>
		public CheckOutFileInfoViewModel CreateItemInNotCheckedOutFiles(bool localInitialization)
		{
			// The same create pattern as the other lists: initialize locally or through the
			// service, then add with this model as the owner.
			CheckOutFileInfoViewModel result;
			if (localInitialization)
			{
				result = new CheckOutFileInfoViewModel();
				result.InitNew(this.EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<CheckOutFileInfoViewModel>(this);
			}
			_notCheckedOutFiles.Add(this, result);
			
			return result;
		}
		/// <summary>
		/// Removes the item from the collection.
		/// </summary>
		public void RemoveItemFromNotCheckedOutFiles(CheckOutFileInfoViewModel item)
		{
			_notCheckedOutFiles.Remove(item);
		}
		public FileInfoViewModel TempFile
		{
			get
			{
				return _tempFile;
			}
			set
			{
				// This is a reference comparison, so assigning an equal but distinct instance
				// still counts as a change.
				if (_tempFile != value)
				{
					_tempFile = value;
					if (_tempFile != null)
					{
						// The new temp file is given this model as its parent. A replaced file
						// keeps whatever parent it had.
						_tempFile.SetParentViewModel(this);
					}
					// Validation runs before the notice, so listeners see the error state that
					// matches the new temp file.
					this.Validate();
					FirePropertyChanged("TempFile");
				}
			}
		}

		private void ValidateNotCheckedOutFiles()
		{
			string validationError = null;
			SetValidationError("NotCheckedOutFiles", validationError);
		}
	}
}
