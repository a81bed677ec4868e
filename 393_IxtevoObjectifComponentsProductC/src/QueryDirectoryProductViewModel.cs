using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
	/// <summary>
	/// The viewmodel <see cref="QueryDirectoryProductViewModel"/> contains business logic and state for controlling the behavior of the corresponding view. 
	/// <para>
	/// It is only contained in a certain viewmodel structure. 
	/// The structure is defined in <see cref="ProductViewDatas.QueryDirectoryProductViewData"/>. 
	/// You will notice that the viewmodel looks quite similar as the corresponding viewdata. This is intended.
	/// <see cref="QueryDirectoryProductViewModel"/> can hold references to other viewmodels. 
	/// </para>
	/// <para>
	/// The <see cref="ViewModelAttribute"/> links <see cref="QueryDirectoryProductViewModel"/> to the corresponding <see cref="ProductViewDatas.QueryDirectoryProductViewData"/>,
	/// i.e. <see cref="ViewModel"/> and <see cref="ViewData"/> with the same structure and semantic are linked to each other.
	/// </para>
	/// </summary>
	[ViewModel(typeof(Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryDirectoryProductViewData))]
	public class QueryDirectoryProductViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		/// <summary>
		/// Same per-field pattern as the file model: set through properties, validate, then notify.
		/// </summary>
		private System.String _name;
		private System.String _newName;
		/// <summary>
		/// These lists are owned here and are never replaced. Views see them only through the
		/// read-only wrappers built in the constructor.
		/// </summary>
		private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.QueryFileProductViewModel> _queryFileProducts = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.QueryFileProductViewModel>();
		private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.QueryDirectoryProductViewModel> _queryDirectoryProducts = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.QueryDirectoryProductViewModel>();
		private System.String _rootPath;
		private System.String _workingFolderPath;
		private System.Double _maxFileSize;
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		public QueryDirectoryProductViewModel()
		{
			// The wrappers are built once over the same lists, so items added or removed later
			// show up in them without reassigning the properties.
			QueryFileProducts = new ReadOnlyObservableCollection<QueryFileProductViewModel>(_queryFileProducts);
			QueryDirectoryProducts = new ReadOnlyObservableCollection<QueryDirectoryProductViewModel>(_queryDirectoryProducts);
		}
		
		public System.String Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					_name = value;
					this.Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		
		public System.String NewName
		{
			get
			{
				return _newName;
			}
			set
			{
				if (_newName != value)
				{
					_newName = value;
					this.Validate();
					FirePropertyChanged("NewName");
				}
			}
		}
		
		public ReadOnlyObservableCollection<QueryFileProductViewModel> QueryFileProducts{ get; private set; }
		/// <summary>
		/// Creates and adds a new ViewModel to the collection QueryFileProducts.
		/// </summary>
		public QueryFileProductViewModel CreateItemInQueryFileProducts(bool localInitialization)
		{
			QueryFileProductViewModel result;
			// With local initialization, the child gets this model's entity id and this model as
			// its parent. Otherwise the view model service builds it.
			if (localInitialization)
			{
				result = new QueryFileProductViewModel();
				result.InitNew(this.EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<QueryFileProductViewModel>(this);
			}
			// The child is added only after it is fully initialized, so collection listeners never
			// see a half-built item.
			_queryFileProducts.Add(this, result);
			
			return result;
		}
		/// <summary>
		/// Removes the item from the collection.
		/// </summary>
		public void RemoveItemFromQueryFileProducts(QueryFileProductViewModel item)
		{
			// Removing an item that is not in the list is left to the collection.
			_queryFileProducts.Remove(item);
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
				// A directory can hold directories, so this builds a nested tree with this model
				// as the parent.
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
			ValidateName();
			ValidateNewName();
			ValidateQueryFileProducts();
			ValidateQueryDirectoryProducts();
			ValidateRootPath();
			ValidateWorkingFolderPath();
			ValidateMaxFileSize();
		}
		
		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}
		
		private void ValidateNewName()
		{
			string validationError = null;
			SetValidationError("NewName", validationError);
		}

		protected override List<ViewModel> GetChildren()
		{
			// The base children come first and the two lists follow, in file-then-directory order,
			// each in its list's order.
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_queryFileProducts.Cast<ViewModel>());
			result.AddRange(_queryDirectoryProducts.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// The property name picks the target list. Unknown names go to the base class.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "QueryFileProducts")
			{
				_queryFileProducts.Add((Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.QueryFileProductViewModel) childViewModel);
			}
			else if (propertyName == "QueryDirectoryProducts")
			{
				_queryDirectoryProducts.Add((Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.QueryDirectoryProductViewModel) childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}			
			
			// The parent is set for every child, including ones the base class handled.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryDirectoryProductViewData data = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryDirectoryProductViewData)viewData;
			Name = data.Name;
			NewName = data.NewName;
			RootPath = data.RootPath;
			WorkingFolderPath = data.WorkingFolderPath;
			// Scalars are copied before the child lists, so they already hold the new values while
			// the children are rebuilt.
			MaxFileSize = data.MaxFileSize;
			// Children are rebuilt from the view data lists, with this model passed as their
			// parent.
			_queryFileProducts.CopyFromViewDataCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryFileProductViewData>(this, data.QueryFileProducts);
			_queryDirectoryProducts.CopyFromViewDataCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryDirectoryProductViewData>(this, data.QueryDirectoryProducts);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryDirectoryProductViewData data = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryDirectoryProductViewData)viewData;
			data.Name = Name;
			data.NewName = NewName;
			data.RootPath = RootPath;
			data.WorkingFolderPath = WorkingFolderPath;
			data.MaxFileSize = MaxFileSize;
			// Each list is written out as a fresh view data collection, so the result reflects the
			// lists at the moment of the call.
			data.QueryFileProducts = _queryFileProducts.GetViewDataCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryFileProductViewData>();
			data.QueryDirectoryProducts = _queryDirectoryProducts.GetViewDataCollection<Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryDirectoryProductViewData>();
		}
		
		/// <summary>
		/// This method shall return all EntityIds of the ViewModel.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only this model's own id is observed. Children report their own ids.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		public System.String RootPath
		{
			get
			{
				return _rootPath;
			}
			set
			{
				if (_rootPath != value)
				{
					_rootPath = value;
					this.Validate();
					FirePropertyChanged("RootPath");
				}
			}
		}
		
		public System.String WorkingFolderPath
		{
			get
			{
				return _workingFolderPath;
			}
			set
			{
				if (_workingFolderPath != value)
				{
					_workingFolderPath = value;
					this.Validate();
					FirePropertyChanged("WorkingFolderPath");
				}
			}
		}
		
		private void ValidateRootPath()
		{
			string validationError = null;
			SetValidationError("RootPath", validationError);
		}
		
		private void ValidateWorkingFolderPath()
		{
			string validationError = null;
			SetValidationError("WorkingFolderPath", validationError);
		}
		
		private void ValidateQueryFileProducts()
		{
			string validationError = null;
			SetValidationError("QueryFileProducts", validationError);
		}
		
		private void ValidateQueryDirectoryProducts()
		{
			string validationError = null;
			SetValidationError("QueryDirectoryProducts", validationError);
		}
		/// <summary>
		/// Held as a double and copied straight to and from view data. No range is enforced here.
		/// </summary>
		public System.Double MaxFileSize
		{
			get
			{
				return _maxFileSize;
			}
			set
			{
				if (_maxFileSize != value)
				{
					_maxFileSize = value;
					this.Validate();
					FirePropertyChanged("MaxFileSize");
				}
			}
		}

		private void ValidateMaxFileSize()
		{
			string validationError = null;
			SetValidationError("MaxFileSize", validationError);
		}
	}
}
