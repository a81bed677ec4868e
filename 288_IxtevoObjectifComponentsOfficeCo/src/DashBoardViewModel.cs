/*
 * Represents a dashboard with an id, a name and a nested list of DashBoardItemViewModel children,
 * bound to DashBoardViewData. Items live in a private ViewModelCollection and are exposed only
 * through a read-only wrapper, so callers add and remove them with CreateItemInDashBoardItems and
 * RemoveItemFromDashBoardItems. CopyFromViewData and CopyToViewData move the scalar fields and
 * hand the item list to the collection. GetChildren and AddChild let the framework walk and
 * rebuild the tree with this model as each item's parent.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
	[ViewModel(typeof(DashBoardViewData))]
	public class DashBoardViewModel : ValidatingViewModel
	{
		#region Id
		private string _id;

		public string Id
		{
			get { return _id; }
			set
			{
				if (_id != value)
				{
					string oldValue = _id;
					_id = value;
					Validate();
					this.FirePropertyChanged("Id");
				}
			}
		}

		#endregion
		#region Name
		private string _name;

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					string oldValue = _name;
					_name = value;
					Validate();
					this.FirePropertyChanged("Name");
				}
			}
		}

		#endregion
		#region DashBoardItems
		/// <summary>
		/// Read-only view over _dashBoardItems; it reflects every add and remove on that collection
		/// without holding its own copy.
		/// </summary>
		public ReadOnlyObservableCollection<DashBoardItemViewModel> DashBoardItems { get; private set; }
		
		private readonly ViewModelCollection<DashBoardItemViewModel> _dashBoardItems = new ViewModelCollection<DashBoardItemViewModel>();
		public DashBoardItemViewModel CreateItemInDashBoardItems(bool localInitialization)
		{
			DashBoardItemViewModel result;
			// True builds the item here and initializes it with this dashboard's EntityId and this
			// model as parent; false lets ViewModelService create and initialize it.
			if (localInitialization)
			{
				result = new DashBoardItemViewModel();
				result.InitNew(this.EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<DashBoardItemViewModel>(this);
			}
			// The item joins the list in both branches before it is returned, so the caller gets
			// an already attached child.
			_dashBoardItems.Add(this, result);
			return result;
		}
		
		public void RemoveItemFromDashBoardItems(DashBoardItemViewModel item)
		{
			_dashBoardItems.Remove(item);
		}
		#endregion
		
		public DashBoardViewModel()
		{
			// Field initializers run before the constructor body, so _dashBoardItems already
			// exists when it is wrapped here.
			this.DashBoardItems = new ReadOnlyObservableCollection<DashBoardItemViewModel>(_dashBoardItems);
		}

		protected override void Validate()
		{
			ValidateId();
			ValidateName();
			ValidateDashBoardItems();
		}

		private void ValidateId()
		{
			string error = null;

			SetValidationError("Id", error);
		}

		private void ValidateName()
		{
			string error = null;

			SetValidationError("Name", error);
		}

		private void ValidateDashBoardItems()
		{
			string error = null;

			SetValidationError("DashBoardItems", error);
		}

		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			// Appends the items after the base children so tree walks reach each dashboard item.
			result.AddRange(_dashBoardItems.Cast<ViewModel>());
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "DashBoardItems":
					_dashBoardItems.Add((DashBoardItemViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Runs after the switch, so every child gets this model as parent, including those
			// handed to the base.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			DashBoardViewData specificViewData = (DashBoardViewData)viewData;
			Id = specificViewData.Id;
			Name = specificViewData.Name;
			// The item list is rebuilt through the collection helper, which receives this model as
			// owner of the items it creates.
			_dashBoardItems.CopyFromViewDataCollection(this, specificViewData.DashBoardItems);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			DashBoardViewData specificViewData = (DashBoardViewData)viewData;
			specificViewData.Id = Id;
			specificViewData.Name = Name;
			specificViewData.DashBoardItems = _dashBoardItems.GetViewDataCollection<DashBoardItemViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
	}
}
