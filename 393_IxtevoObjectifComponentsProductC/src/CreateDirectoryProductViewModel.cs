/*
 * Holds the editable state of a directory product: a name plus two owned child lists,
 * sub-directories of this same type (so instances form a tree) and file products. Outside code
 * reads the children only through read-only wrappers and adds or removes them through the
 * CreateItemIn… and RemoveItemFrom… methods. CopyFromViewData and CopyToViewData move the name and
 * both lists between this model and its CreateDirectoryProductViewData. Validate is re-run on each
 * Name change and reports one entry per property.
 */
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
	[ViewModel(typeof(CreateDirectoryProductViewData))]
	public class CreateDirectoryProductViewModel : ValidatingViewModel
	{
		public string Name
		{
			get { return _name; }
			// Equal values return early, so reassigning the same name neither re-validates nor
			// raises a change; validation runs before the notification so listeners see the
			// updated error state.
			set
			{
				if (_name == value) return;
				_name = value;
				Validate();
				FirePropertyChanged("Name");
			}
		}

		/// <summary>
		/// With localInitialization the child is built here and initialised with this model's
		/// EntityId and this as parent; otherwise ViewModelService builds it. Either way it is
		/// appended to the owned list, and the same instance is returned for the caller to fill in.
		/// </summary>
		public CreateDirectoryProductViewModel CreateItemInSubDirectoryProducts(bool localInitialization)
		{
			CreateDirectoryProductViewModel vm;
			if (localInitialization)
			{
				vm = new CreateDirectoryProductViewModel();
				vm.InitNew(EntityId, this);
			}
			else
			{
				vm = ViewModelService.InitViewModel<CreateDirectoryProductViewModel>(this);
			}
			_subDirectoryProducts.Add(this, vm);
			return vm;
		}

		public void RemoveItemFromSubDirectoryProducts(CreateDirectoryProductViewModel item)
		{
			_subDirectoryProducts.Remove(item);
		}

		/// <summary>
		/// The public collections are read-only views over the private ViewModelCollection fields,
		/// so changes to the private lists show through them; ObserveChildren is registered once
		/// per list here.
		/// </summary>
		public CreateDirectoryProductViewModel()
		{
			SubDirectoryProducts = new System.Collections.ObjectModel.ReadOnlyObservableCollection<CreateDirectoryProductViewModel>(_subDirectoryProducts);
			FileProducts = new System.Collections.ObjectModel.ReadOnlyObservableCollection<GetFileProductViewModel>(_fileProducts);
			ObserveChildren<CreateDirectoryProductViewModel>(_subDirectoryProducts);
			ObserveChildren<GetFileProductViewModel>(_fileProducts);
		}

		protected override void Validate()
		{

			ValidateName(); 
			ValidateSubDirectoryProducts();
			ValidateFileProducts(); 
		}

		/// <summary>
		/// Passes a null error for Name to SetValidationError.
		/// </summary>
		private void ValidateName()
		{
			string validationError = null;


			SetValidationError("Name", validationError);
		}

		private void ValidateSubDirectoryProducts()
		{
			string validationError = null;


			SetValidationError("SubDirectoryProducts", validationError);
		}
		

		/// <summary>
		/// Children come back as the base class's list followed by every sub-directory and then
		/// every file product, in list order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
            children.AddRange(_subDirectoryProducts.Cast<ViewModel>());
			children.AddRange(_fileProducts.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Routes a child by property name; a child whose type does not match its property name
		/// fails the cast. Any other name goes to the base class, and in every case the child's
		/// parent is set to this model.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if(propertyName == "SubDirectoryProducts")
				_subDirectoryProducts.Add((CreateDirectoryProductViewModel)childViewModel);
			else if(propertyName == "FileProducts")
				_fileProducts.Add((GetFileProductViewModel)childViewModel);
			else
				base.AddChild(childViewModel, propertyName);
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// The cast throws if the data is of another type; Name goes through its setter, so it
		/// validates and notifies, while both lists are rebuilt from the data's collections with
		/// this model as owner.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (CreateDirectoryProductViewData)viewData;
			Name = data.Name;
			_subDirectoryProducts.CopyFromViewDataCollection(this, data.SubDirectoryProducts);
			_fileProducts.CopyFromViewDataCollection(this, data.FileProducts);

		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (CreateDirectoryProductViewData)viewData;
			data.Name = Name;
			// Fresh view-data collections are built from the current children rather than kept in
			// sync.
			data.SubDirectoryProducts = _subDirectoryProducts.GetViewDataCollection<CreateDirectoryProductViewData>();
			data.FileProducts = _fileProducts.GetViewDataCollection<GetFileProductViewData>();

		}

		/// <summary>
		/// Yields nothing while EntityId is null, otherwise just that one id.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		private readonly ViewModelCollection<CreateDirectoryProductViewModel> _subDirectoryProducts = new ViewModelCollection<CreateDirectoryProductViewModel>();
		public System.Collections.ObjectModel.ReadOnlyObservableCollection<CreateDirectoryProductViewModel> SubDirectoryProducts
			{ get; private set; }
		private readonly ViewModelCollection<GetFileProductViewModel> _fileProducts = new ViewModelCollection<GetFileProductViewModel>();
		public System.Collections.ObjectModel.ReadOnlyObservableCollection<GetFileProductViewModel> FileProducts
			{ get; private set; }
		public GetFileProductViewModel CreateItemInFileProducts(bool localInitialization)
		{
			GetFileProductViewModel vm;
			if (localInitialization)
			{
				vm = new GetFileProductViewModel();
				vm.InitNew(EntityId, this);
			}
			else
			{
				vm = ViewModelService.InitViewModel<GetFileProductViewModel>(this);
			}
			_fileProducts.Add(this, vm);
			return vm;
		}

		public void RemoveItemFromFileProducts(GetFileProductViewModel item)
		{
			_fileProducts.Remove(item);
		}

		private string _name;

		private void ValidateFileProducts()
		{
			string validationError = null;


			SetValidationError("FileProducts", validationError);
		}
	}
}
