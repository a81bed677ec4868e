/*
 * View model for a list of users, filled from UsersViewData: it holds two boolean flags and a
 * collection of UserViewModel children. Data comes in through CopyFromViewData, which sets the
 * flags through their setters and fills the child collection. Children can also be created or
 * removed through CreateItemInUsers and RemoveItemFromUsers, or attached by property name in
 * AddChild. The private collection is exposed only through a read-only wrapper. Each flag change
 * reruns validation of every property before change notification is raised.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(UsersViewData))]
	public class UsersViewModel : ValidatingViewModel
	{
		/// <summary>
		/// The name of the this UI control used for UI testing purposes.
		/// Will only return a value if the localized string for this view model's class name exists (a localization id is available).
		/// </summary>
		public string Name
		{
			get
			{
				// Looks up the type's full name, so the result depends on the concrete runtime
				// type, not on UsersViewModel.
				string localizedString = LocalizationService.Localize(GetType().FullName);
				if(!localizedString.StartsWith("@"))
				{
					return localizedString;
				}
				else
				{
					return string.Empty;
				}
			}
		}

        public UsersViewModel()
        {
            // Field initializers run before the constructor body, so _users already exists here
            // even though it is declared lower down. The wrapper reflects later additions and
            // removals.
            Users = new ReadOnlyObservableCollection<UserViewModel>(_users);
        }
        
        public bool IsAdministrativeMode
        {
            get { return _isAdministrativeMode; }
            set
            {
                // Assigning the current value returns early, with no revalidation and no
                // notification.
                if (_isAdministrativeMode != value)
                {
                    _ = _isAdministrativeMode;
                    _isAdministrativeMode = value;
                    // Validate runs before FirePropertyChanged, so validation errors are refreshed
                    // before listeners react.
                    Validate();
                    FirePropertyChanged("IsAdministrativeMode");
                }
            }
        }

        /// <summary>
        /// Retrieves the collection of all the user records.
        /// </summary>
        public ReadOnlyObservableCollection<UserViewModel> Users { get; private set; }

        /// <summary>
        /// If localInitialization is true, the item is built here and given this view model's
        /// EntityId and parent. Otherwise ViewModelService builds it. Either way the item is added
        /// to _users with this view model passed in.
        /// </summary>
        public UserViewModel CreateItemInUsers(bool localInitialization)
        {
            UserViewModel item;
            if (localInitialization)
            {
                item = new UserViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<UserViewModel>(this);
            }
            _users.Add(this, item);
            return item;
        }

        public void RemoveItemFromUsers(UserViewModel item)
        {
            _users.Remove(item);
        }

        protected override void Validate()
        {
            // All three properties are revalidated on every call, whichever flag changed.
            ValidateIsAdministrativeMode();
            ValidateUsers();
            ValidateIsDemoMode();
        }

        private void ValidateIsAdministrativeMode()
        {
            string isAdministrativeModeErrorMessage = default(string);
            SetValidationError("IsAdministrativeMode", isAdministrativeModeErrorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Adding each user means traversals over children reach every UserViewModel.
            children.AddRange(_users.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only "Users" is handled here; any other property name is passed to the base class.
            switch (propertyName)
            {
                case "Users":
                    _users.Add((UserViewModel)childViewModel);
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent is set for every child, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }

        private readonly ViewModelCollection<UserViewModel> _users = new ViewModelCollection<UserViewModel>();

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if a different ViewData type is passed.
            UsersViewData myViewData = (UsersViewData)viewData;
            // Assigning through the setters means each changed flag triggers Validate and a change
            // notification. Unchanged flags do neither.
            IsAdministrativeMode = myViewData.IsAdministrativeMode;
            IsDemoMode = myViewData.IsDemoMode;
            _users.CopyFromViewDataCollection<UserViewData>(this, myViewData.Users);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            UsersViewData myViewData = (UsersViewData)viewData;
            _ = myViewData;
        }

        bool _isAdministrativeMode = false;
        bool _isDemoMode = false;

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // With no EntityId, an empty sequence is returned.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateSelectedUserDetails()
        {
            string selectedUserDetailsErrorMessage = default(string);
            SetValidationError("SelectedUserDetails", selectedUserDetailsErrorMessage);
        }

        private void ValidateUsers()
        {
            string usersErrorMessage = default(string);
            SetValidationError("Users", usersErrorMessage);
        }

        public bool IsDemoMode
        {
            get { return _isDemoMode; }
            set
            {
                if (_isDemoMode != value)
                {
                    _ = _isDemoMode;
                    _isDemoMode = value;
                    Validate();
                    FirePropertyChanged("IsDemoMode");
                }
            }
        }

        private void ValidateIsDemoMode()
        {
            string isDemoModeErrorMessage = default(string);
            SetValidationError("IsDemoMode", isDemoModeErrorMessage);
        }
    }
}
