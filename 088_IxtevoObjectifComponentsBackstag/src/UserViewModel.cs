/*
 * Holds one user's data as loaded from UserViewData: rights, last login, administrator and
 * current-user flags, and the default root path. It also holds the linked database user's id,
 * login, name, e-mail and login state, plus the geographical region's name and id. Setters are
 * internal and are filled in CopyFromViewData. Most store the value and raise a change
 * notification only when it differs, while the two EntityId setters compare old and new ignoring
 * version. GetObservedEntityIds reports the user's own id together with those two ids, so the
 * user, its database user and its region are all observed.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(UserViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class UserViewModel : ViewModel
    {
        #region Constructors
        public UserViewModel()
        {
        }
        #endregion

        #region Data handling

        /// <summary>
        /// Kept as the raw long value from the view data; nothing here interprets it.
        /// </summary>
        private long _rights;

		public long Rights
        {
            get { return _rights; }
            internal set
            {
                if (_rights != value)
                {
                    _rights = value;
                    FirePropertyChanged("Rights");
                }
            }
        }

		/// <summary>
		/// Kept as the string the view data provides; nothing here parses it.
		/// </summary>
		private string _lastLogin;
		public string LastLogin
		{
			get { return _lastLogin; }
			internal set
			{
                if (_lastLogin != value)
                {
                    _lastLogin = value;
                    FirePropertyChanged("LastLogin");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast is unchecked, so any other view data type throws InvalidCastException.
            // Every value goes through its setter, so ordinary fields raise PropertyChanged only
            // when they actually changed, and the two id setters decide by comparing ignoring
            // version.
            UserViewData source = (UserViewData) viewData;
            Rights = source.Rights;
            LastLogin = source.LastLogin;
            IsAdministrator = source.IsAdministrator;
            DefaultRootPath = source.DefaultRootPath;
            DatabaseUserLogin = source.DatabaseUserLogin;
            DatabaseUserFullName = source.DatabaseUserFullName;
            DatabaseUserId = source.DatabaseUserId;
            GeographicalRegionName = source.GeographicalRegionName;
            GeographicalRegionId = source.GeographicalRegionId;
            CurrentUserCanEditAvailability = source.CurrentUserCanEditAvailability;
            IsCurrentUser = source.IsCurrentUser;
            DatabaseUserCanLogin = source.DatabaseUserCanLogin;
            DatabaseUserIsDisabled = source.DatabaseUserIsDisabled;
            DatabaseUserEMail = source.DatabaseUserEMail;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields up to three ids in this order: the user itself, its database user and its
            // region. Null ids are skipped; for example, with all but the region set, two ids are
            // yielded.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (DatabaseUserId != null)
            {
                yield return DatabaseUserId;
            }
            if (GeographicalRegionId != null)
            {
                yield return GeographicalRegionId;
            }
        }


        #region - CurrentUserCanEditAvailability -

        private bool _currentUserCanEditAvailability;
        public bool CurrentUserCanEditAvailability
        {
            get { return _currentUserCanEditAvailability; }
            internal set
            {
                if (_currentUserCanEditAvailability != value)
                {
                    _currentUserCanEditAvailability = value;
                    FirePropertyChanged("CurrentUserCanEditAvailability");
                }
            }
        }

        #endregion // CurrentUserCanEditAvailability



        #region - IsAdministrator -

        private bool _isAdministrator;
        public bool IsAdministrator
        {
            get { return _isAdministrator; }
            internal set
            {
                if (_isAdministrator != value)
                {
                    _isAdministrator = value;
                    FirePropertyChanged("IsAdministrator");
                }
            }
        }

        #endregion // IsAdministrator


        #region - DefaultRootPath -

        private string _defaultRootPath;
        public string DefaultRootPath
        {
            get { return _defaultRootPath; }
            internal set
            {
                if (_defaultRootPath != value)
                {
                    _defaultRootPath = value;
                    FirePropertyChanged("DefaultRootPath");
                }
            }
        }

        #endregion // DefaultRootPath



        #region - DatabaseUserLogin -

        private string _databaseUserLogin;
        public string DatabaseUserLogin
        {
            get { return _databaseUserLogin; }
            internal set
            {
                if (_databaseUserLogin != value)
                {
                    _databaseUserLogin = value;
                    FirePropertyChanged("DatabaseUserLogin");
                }
            }
        }

        #endregion // DatabaseUserLogin


        #region - DatabaseUserFullName -

        private string _databaseUserFullName;
        public string DatabaseUserFullName
        {
            get { return _databaseUserFullName; }
            internal set
            {
                if (_databaseUserFullName != value)
                {
                    _databaseUserFullName = value;
                    FirePropertyChanged("DatabaseUserFullName");
                }
            }
        }

        #endregion // DatabaseUserFullName


        #region - DatabaseUserId -

        private EntityId _databaseUserId;
        public EntityId DatabaseUserId
        {
            get { return _databaseUserId; }
            internal set
            {
                // The new id is always stored, even when only its version differs, so the field
                // holds the latest version. A notification is raised when the id goes from null to
                // non-null, or when a non-null old id is not equal to the new one ignoring
                // version. Example: the same user id with a newer version is stored silently, and
                // null to null raises nothing.
                EntityId oldDatabaseUserId = _databaseUserId;
                _databaseUserId = value;
                if ((oldDatabaseUserId == null && _databaseUserId != null) || (oldDatabaseUserId != null && !oldDatabaseUserId.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
            }
        }

        #endregion // DatabaseUserId



        #region - IsCurrentUser -

        /// <summary>
        /// Taken as given from the view data; nothing here compares this user with the logged-in
        /// account.
        /// </summary>
        private bool _isCurrentUser;
        public bool IsCurrentUser
        {
            get { return _isCurrentUser; }
            internal set
            {
                if (_isCurrentUser != value)
                {
                    _isCurrentUser = value;
                    FirePropertyChanged("IsCurrentUser");
                }
            }
        }

        #endregion // IsCurrentUser


        #region - GeographicalRegionName -

        private string _geographicalRegionName;
        public string GeographicalRegionName
        {
            get { return _geographicalRegionName; }
            internal set
            {
                if (_geographicalRegionName != value)
                {
                    _geographicalRegionName = value;
                    FirePropertyChanged("GeographicalRegionName");
                }
            }
        }

        #endregion // GeographicalRegionName


        #region - GeographicalRegionId -

        private EntityId _geographicalRegionId;
        public EntityId GeographicalRegionId
        {
            get { return _geographicalRegionId; }
            internal set
            {
                // Follows the same rule as DatabaseUserId: the value is always stored, and a
                // change is announced only when the region differs ignoring version.
                EntityId oldGeographicalRegionId = _geographicalRegionId;
                _geographicalRegionId = value;
                if ((oldGeographicalRegionId == null && _geographicalRegionId != null) || (oldGeographicalRegionId != null && !oldGeographicalRegionId.EqualsIgnoreVersion(_geographicalRegionId)))
                {
                    FirePropertyChanged("GeographicalRegionId");
                }
            }
        }

        #endregion // GeographicalRegionId



        #region - DatabaseUserCanLogin -

        /// <summary>
        /// DatabaseUserCanLogin and DatabaseUserIsDisabled are copied independently; nothing here
        /// keeps the two consistent with each other.
        /// </summary>
        private bool _databaseUserCanLogin;
        public bool DatabaseUserCanLogin
        {
            get { return _databaseUserCanLogin; }
            internal set
            {
                if (_databaseUserCanLogin != value)
                {
                    _databaseUserCanLogin = value;
                    FirePropertyChanged("DatabaseUserCanLogin");
                }
            }
        }

        #endregion // DatabaseUserCanLogin


        #region - DatabaseUserIsDisabled -

        private bool _databaseUserIsDisabled;
        public bool DatabaseUserIsDisabled
        {
            get { return _databaseUserIsDisabled; }
            internal set
            {
                if (_databaseUserIsDisabled != value)
                {
                    _databaseUserIsDisabled = value;
                    FirePropertyChanged("DatabaseUserIsDisabled");
                }
            }
        }
        #endregion // DatabaseUserIsDisabled


        #region - DatabaseUserEMail -

        private string _databaseUserEMail;
        public string DatabaseUserEMail
        {
            get { return _databaseUserEMail; }
            internal set
            {
                if (_databaseUserEMail != value)
                {
                    _databaseUserEMail = value;
                    FirePropertyChanged("DatabaseUserEMail");
                }
            }
        }

        #endregion // DatabaseUserEMail

        #endregion DataHandling
    }
}
