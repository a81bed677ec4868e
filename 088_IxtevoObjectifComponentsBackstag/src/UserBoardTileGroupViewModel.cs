/*
 * Models one group of board tiles, mirroring UserBoardTileGroupViewData with a name and a child
 * collection of UserBoardTileViewModel items. CopyFromViewData sets the name and rebuilds the
 * tiles, while CopyToViewData writes back only the tiles. Tiles enter through
 * CreateItemInUserBoardTiles or through AddTile, which goes via AddChild so the parent link is
 * also set, and GetChildren reports them. UserBoardViewModel flattens the tiles of all groups into
 * one list.
 */
#region Using Directives

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModelAttribute(typeof (UserBoardTileGroupViewData))]
	public class UserBoardTileGroupViewModel : ValidatingViewModel
	{
		#region Properties

		private string _name;
		public string Name
		{
			get { return _name; }
			// The setter is internal and runs no Validate; in this file the name comes only from
			// view data.
			internal set
			{
				if (_name!=value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		private readonly ViewModelCollection<UserBoardTileViewModel> _userBoardTiles = new ViewModelCollection<UserBoardTileViewModel>();

		public UserBoardTileGroupViewModel()
		{
			// The read-only wrapper follows the live tile collection, so one instance built here
			// stays current.
			UserBoardTiles = new ReadOnlyObservableCollection<UserBoardTileViewModel>(_userBoardTiles);
			ObserveChildren(_userBoardTiles);
		}

		public ReadOnlyObservableCollection<UserBoardTileViewModel> UserBoardTiles { get; private set; }

		public UserBoardTileViewModel CreateItemInUserBoardTiles(bool localInitialization)
		{
			UserBoardTileViewModel result;
			// Local initialization builds the tile here with this group's EntityId and this as
			// parent; otherwise ViewModelService creates it. The tile is then added with this as
			// owner.
			if (localInitialization)
			{
				result = new UserBoardTileViewModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<UserBoardTileViewModel>(this);
			}

			_userBoardTiles.Add(this, result);
			return result;
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_userBoardTiles.Cast<ViewModel>());
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Only UserBoardTiles is routed here; other names go to the base, and every child gets
			// this as parent afterwards.
			switch( propertyName )
			{
				case "UserBoardTiles":
					_userBoardTiles.Add((UserBoardTileViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

      childViewModel.SetParentViewModel(this);
		}

		public void RemoveItemFromUserBoardTiles(UserBoardTileViewModel item)
		{
			_userBoardTiles.Remove(item);
		}

		#endregion

		#region ValidatingViewModel Members

		protected override void Validate()
		{
			ValidateName();
			ValidateUserBoardTiles();
		}

		#endregion

		#region ViewModel Members

		protected override void CopyFromViewData(ViewData viewData)
		{
			UserBoardTileGroupViewData data = (UserBoardTileGroupViewData)viewData;

			Name = data.Name;

			// Tiles are rebuilt from the view data collection with this group as owner.
			_userBoardTiles.CopyFromViewDataCollection(this, data.UserBoardTiles);
		}

		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			UserBoardTileGroupViewData data = (UserBoardTileGroupViewData)viewData;

			// The name is not written back; only the tile collection goes to the view data.
			data.UserBoardTiles = _userBoardTiles.GetViewDataCollection<UserBoardTileViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields this group's id only when it is set; otherwise the sequence is empty.
			if (EntityId != null)
				yield return EntityId;
		}

		#endregion

		#region UserBoardTiles Members

		private void ValidateUserBoardTiles()
		{
			string error = null;
			SetValidationError("UserBoardTiles", error);
		}

		#endregion

		#region Public Methods

		public void AddTile(UserBoardTileViewModel tile)
		{
			// Going through AddChild both adds the tile and sets this group as its parent.
			AddChild(tile, "UserBoardTiles");
		}

		#endregion
	}
}
