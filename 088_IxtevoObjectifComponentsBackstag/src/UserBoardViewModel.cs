/*
 * Models the user board: tile groups loaded from UserBoardViewData, a flattened list of all their
 * tiles sorted by TileIndex, and license texts shown to the user. CopyFromViewData sets the
 * expiration time and license count, rebuilds the groups, then builds FlatTileList from them.
 * ResetTileIndices writes each tile's position in that list back into its TileIndex, so the list
 * must exist first. LicenseWarning, LicenseMessage and AllocatedClientLicensesMessage are computed
 * on each read, and the setters of their inputs raise notifications for them.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModelAttribute(typeof (UserBoardViewData))]
	public class UserBoardViewModel : ValidatingViewModel
	{
		#region Properties

		private ObservableCollection<UserBoardTileViewModel> _flatTileList;
		public ObservableCollection<UserBoardTileViewModel> FlatTileList
		{
			get { return _flatTileList; }
			// No equality check: every assignment, even the same collection, raises FlatTileList.
			set
			{
				_flatTileList = value;
				FirePropertyChanged("FlatTileList");
			}
		}

		/// <summary>
		/// Set all UserBoardTiles to the Index in the FlatTileList-Collection.
		/// </summary>
		public void ResetTileIndices()
		{
			// Needs FlatTileList to be set, which CopyFromViewData does; afterwards the tiles hold
			// 0 to Count - 1 in list order, e.g. three tiles get 0, 1, 2.
			for( int i = 0; i < FlatTileList.Count; i++ )
			{
				FlatTileList[i].TileIndex = i;
			}
		}

		private readonly ViewModelCollection<UserBoardTileGroupViewModel> _userBoardTileGroups = new ViewModelCollection<UserBoardTileGroupViewModel>();

		public UserBoardViewModel()
		{
			// The read-only wrapper follows the live group collection, so one instance built here
			// stays current.
			UserBoardTileGroups = new ReadOnlyObservableCollection<UserBoardTileGroupViewModel>(_userBoardTileGroups);
			ObserveChildren(_userBoardTileGroups);
		}

		public ReadOnlyObservableCollection<UserBoardTileGroupViewModel> UserBoardTileGroups { get; private set; }

		#endregion

		#region ValidatingViewModel Members

		protected override void Validate()
		{
			ValidateUserBoardTileGroups();
			ValidateFlatTileList();
			ValidateFirstExpirationTime();
			ValidateAllocatedClientLicenses();
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_userBoardTileGroups.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// Only UserBoardTileGroups is routed here; other names go to the base, and every child
		/// gets this as parent afterwards.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch( propertyName )
			{
				case "UserBoardTileGroups":
					_userBoardTileGroups.Add((UserBoardTileGroupViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
      
      childViewModel.SetParentViewModel(this);
		}

		#endregion

		#region ViewModel Members

		protected override void CopyFromViewData(ViewData viewData)
		{
			UserBoardViewData data = (UserBoardViewData)viewData;

			// License values are set before the groups; each changed value validates and notifies
			// its derived message properties.
			FirstExpirationTime = data.FirstExpirationTime;
			AllocatedClientLicenses = data.AllocatedClientLicenses;

			_userBoardTileGroups.CopyFromViewDataCollection(this, data.UserBoardTileGroups);

			// Must follow the group copy, because the flat list is read from UserBoardTileGroups.
			UpdateCurrentTileList();
		}

		private void UpdateCurrentTileList()
		{
			// Flattens tiles across groups and sorts by TileIndex; OrderBy is stable, so equal
			// indices keep group order. Example: group A with indices 2 and 0, group B with 1
			// gives A(0), B(1), A(2).
			IOrderedEnumerable<UserBoardTileViewModel> newList = UserBoardTileGroups.SelectMany(cur => cur.UserBoardTiles).OrderBy(cur => cur.TileIndex);

			// A new collection of the same tile instances; later changes to the groups do not
			// alter it until it is rebuilt.
			FlatTileList = new ObservableCollection<UserBoardTileViewModel>(newList);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			UserBoardViewData data = (UserBoardViewData)viewData;

			// Only the groups are written back; the expiration time and license count flow one
			// way.
			data.UserBoardTileGroups = _userBoardTileGroups.GetViewDataCollection<UserBoardTileGroupViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		#endregion

		#region UserBoardTileGroups Members

		public UserBoardTileGroupViewModel CreateItemInUserBoardTileGroups(bool localInitialization)
		{
			UserBoardTileGroupViewModel result;
			// Local initialization builds the group here with this board's EntityId and this as
			// parent; otherwise ViewModelService creates it.
			if (localInitialization)
			{
				result = new UserBoardTileGroupViewModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<UserBoardTileGroupViewModel>(this);
			}

			_userBoardTileGroups.Add(this, result);
			return result;
		}

		public void RemoveItemFromUserBoardTileGroups(UserBoardTileGroupViewModel item)
		{
			_userBoardTileGroups.Remove(item);
		}

		private void ValidateUserBoardTileGroups()
		{
			string error = null;
			SetValidationError("UserBoardTileGroups", error);
		}

		#endregion

		#region FlatTileList Members

		private void ValidateFlatTileList()
		{
			string error = null;
			SetValidationError("FlatTileList", error);
		}

		#endregion

		#region First Expiration Time

		private DateTime? _firstExpirationTime;
		public DateTime? FirstExpirationTime
		{
			get { return _firstExpirationTime; }
			set
			{
			  DateTime? oldValue = _firstExpirationTime;
              DateTime? newValue = value;

              // A change is a switch between null and a value, or two values that differ; null
              // over null and equal values do nothing.
              if(oldValue.HasValue != newValue.HasValue || (oldValue.HasValue && oldValue.GetValueOrDefault() != newValue.GetValueOrDefault()))
				{
			    _firstExpirationTime = value;

			    // LicenseWarning and LicenseMessage are derived from this value, so they are
			    // announced as changed too.
			    FirePropertyChanged("LicenseWarning");
			    FirePropertyChanged("LicenseMessage");
					Validate();
					FirePropertyChanged("FirstExpirationTime");
				}
			}
		}

		private void ValidateFirstExpirationTime()
		{
			string error = null;
			SetValidationError("FirstExpirationTime", error);
		}

		#endregion

		#region LicenseWarning Property

		public string LicenseWarning
		{
			get
			{
				// No expiration, or one on a past calendar day, gives no warning; a time earlier
				// today still counts as today and warns.
				if (FirstExpirationTime ==null || FirstExpirationTime.Value.Date<DateTime.Now.Date)
				{
					return string.Empty;
				}

				// Administrators are warned whenever the date is today or later; other users only
				// within 14 days, e.g. 10 days ahead warns, 20 days does not.
				if (!ApplicationService.ActiveDatabaseUser.IsAdministrator )
				{
					// This measures from the current time of day, not from the date as the check
					// above does.
					if (FirstExpirationTime.Value.Subtract(DateTime.Now)>TimeSpan.FromDays(14))
					{
						return string.Empty;
					}
				}

        // The localized pattern receives the expiration time as its only argument.
        return String.Format((string)LocalizationManager.Instance.Localize("UserBoard_LicensesWillExpire", true, false, false), FirstExpirationTime.Value);
			}
		}

		#endregion

		#region AllocatedClientLicenses Property

		private long _allocatedClientLicenses;

		public long AllocatedClientLicenses
		{
			get
			{
				return _allocatedClientLicenses;
			}
			set
			{
				if (_allocatedClientLicenses!=value)
				{
					long oldValue = _allocatedClientLicenses;
					_allocatedClientLicenses = value;

					FirePropertyChanged("AllocatedClientLicensesMessage");
					FirePropertyChanged("LicenseMessage");
					Validate();
					FirePropertyChanged("AllocatedClientLicenses");
				}

				
			}
		}

		public string AllocatedClientLicensesMessage
		{
			get
			{
				// Only administrators see this message; everyone else gets an empty string.
				if ( !ApplicationService.ActiveDatabaseUser.IsAdministrator)
				{
					return string.Empty;
				}

				string databasename = String.Empty;
            // The database name is the part after the last '/', e.g. "x/y/Sales" gives "Sales"; no
            // slash or a trailing slash leaves it empty.
            if(!string.IsNullOrEmpty(ApplicationService.ConnectedEndpointBaseAddress))
            {
                int lastSlashIndex = ApplicationService.ConnectedEndpointBaseAddress.LastIndexOf('/');
                if(lastSlashIndex != -1)
                    databasename = ApplicationService.ConnectedEndpointBaseAddress.Substring(lastSlashIndex + 1);
            }

            // The localized pattern receives the database name, then the allocated license count.
            return String.Format((string)LocalizationManager.Instance.Localize("UserBoard_AllocatedClientLicenses", true, false, false), databasename, AllocatedClientLicenses);
			}
		}

		public string LicenseMessage
		{
			get
			{
				// Only the expiry warning is returned; AllocatedClientLicensesMessage is not part
				// of it.
				return LicenseWarning;
			}
		}

		private void ValidateAllocatedClientLicenses()
		{
			string error = null;
			SetValidationError("AllocatedClientLicenses", error);
		}

		#endregion
	}
}
