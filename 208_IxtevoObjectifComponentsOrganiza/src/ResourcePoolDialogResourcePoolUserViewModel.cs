/*
 * Holds one user entry of the resource-pool dialog: an availability percentage, the stereotype
 * name and id, an administrator flag, the user id, the full name and the database user id. Values
 * arrive from ResourcePoolDialogResourcePoolUserViewData in CopyFromViewData or through Init. The
 * public setters run Validate before they notify, so the error state is current when listeners
 * react. Only RelativeAvailability has a real rule, 0 to 100; the other checks clear their
 * entries. The stereotype fields are loaded but never written back.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
	[ViewModel( typeof( ResourcePoolDialogResourcePoolUserViewData ) )]
	public class ResourcePoolDialogResourcePoolUserViewModel : ValidatingViewModel
	{
		#region member variables
		/// <summary>
		/// A percentage; ValidateRelativeAvailability accepts 0 through 100 inclusive.
		/// </summary>
		long _relativeAvailability;
		string _stereoTypeName;
		EntityId _stereoTypeId;
		bool _userIsAdministrator;
		EntityId _userId;
		string _userFullName;
		EntityId _databaseUserId;
		#endregion member variables

		#region properties
		#region RelativeAvailability
		/// <summary>
		/// RelativeAvailability is the relative monthly availability for the resourcePool user.
		/// </summary>
		public long RelativeAvailability
		{
			get { return _relativeAvailability; }
			set
			{
				if( _relativeAvailability != value )
				{
                    _relativeAvailability = value;
					// Validate runs before the notification, so the range error is already set
					// when bound controls refresh.
					Validate();
						FirePropertyChanged( "RelativeAvailability" );
				}
			}
		}
		#endregion RelativeAvailability

        #region IsValid
        /// <summary>
        /// Each read runs PropagateDialogValidation first. SelfAndChildrenAreValid below reads
        /// base.IsValid directly and skips that step; it is what the dialog's
        /// SelfAndChildrenAreValid calls for each user.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                this.PropagateDialogValidation();
                return base.IsValid;
            }
        }

        public bool SelfAndChildrenAreValid
        {
            get
            {
                return base.IsValid;
            }
        }
        #endregion IsValid

        #region StereoTypeName
        /// <summary>
        /// StereoTypeName is the stereoType name for the resourcePool user.
        /// </summary>
        public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				// Unlike the public setters, the StereoTypeName and StereoTypeId setters do not
				// call Validate.
				if( _stereoTypeName != value )
				{
					_stereoTypeName = value;
					FirePropertyChanged( "StereoTypeName" );
				}
			}
		}
		#endregion StereoTypeName

		#region StereoTypeId
		/// <summary>
		/// StereoTypeId is the stereoType id for the resourcePool user.
		/// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				EntityId oldId = _stereoTypeId;
				_stereoTypeId = value;
				if( (oldId == null && _stereoTypeId != null) || (oldId != null && !oldId.EqualsIgnoreVersion( _stereoTypeId )) )
				{
					FirePropertyChanged( "StereoTypeId" );
				}
			}
		}
		#endregion StereoTypeId

		#region UserId
		/// <summary>
		/// UserId is the id of the user.
		/// </summary>
		public EntityId UserId
		{
			get { return _userId; }
			set
			{
				EntityId oldId = _userId;
				// The new id is stored before the comparison. Validate runs on every assignment,
				// even of the same id, while the notification fires only for null to value or a
				// change EqualsIgnoreVersion does not treat as equal.
				_userId = value;
					Validate();
				if( (oldId == null && _userId != null) || (oldId != null && !oldId.EqualsIgnoreVersion( _userId )) )
				{
					FirePropertyChanged( "UserId" );
				}
			}
		}
		#endregion UserId

		#region UserIsAdministrator
		public bool UserIsAdministrator
		{
			get { return _userIsAdministrator; }
			set
			{
				if( _userIsAdministrator != value )
				{
                    _userIsAdministrator = value;
						Validate();
						FirePropertyChanged( "UserIsAdministrator" );
				}
			}
		}
		#endregion UserIsAdministrator

		#region UserFullName
		/// <summary>
		/// UserFullName is the userFullName field in userViewData user.
		/// </summary>
		public string UserFullName
		{
			get { return _userFullName; }
			set
			{
				if( _userFullName != value )
				{
                    _userFullName = value;
					Validate();
						FirePropertyChanged( "UserFullName" );
				}
			}
		}
		#endregion UserFullName

		#region DatabaseUserId
		/// <summary>
		/// DatabaseUserId is the id of the owning databaseUser.
		/// </summary>
		public EntityId DatabaseUserId
		{
			get { return _databaseUserId; }
			set
			{
				EntityId oldId = _databaseUserId;
				_databaseUserId = value;
					// Same pattern as UserId: the value is always stored and always validated, and
					// the notification depends on the version-insensitive comparison.
					Validate();
				if( (oldId == null && _databaseUserId != null) || (oldId != null && !oldId.EqualsIgnoreVersion( _databaseUserId )) )
				{
					FirePropertyChanged( "DatabaseUserId" );
				}
			}
		}
		#endregion DatabaseUserId
		#endregion properties

		#region event handlers
        /// <summary>
        /// Does no setup; the fields keep their defaults until CopyFromViewData, Init or the
        /// dialog's InitNew call fills them.
        /// </summary>
        public ResourcePoolDialogResourcePoolUserViewModel()
        {
		}
		/// <summary>
		/// Sets an entry for every property; only ValidateRelativeAvailability can yield an error.
		/// </summary>
		protected override void Validate()
		{
			ValidateRelativeAvailability();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateUserId();
			ValidateUserIsAdministrator();
			ValidateUserFullName();
			ValidateDatabaseUserId();
		}

		/// <summary>
		/// Goes through the setters, so one load can run Validate up to five times: once each for
		/// RelativeAvailability, UserIsAdministrator and UserFullName when they change, and for
		/// UserId and DatabaseUserId on every assignment.
		/// </summary>
		protected override void CopyFromViewData( ViewData viewData )
		{
			ResourcePoolDialogResourcePoolUserViewData data = (ResourcePoolDialogResourcePoolUserViewData)viewData;
			RelativeAvailability = data.RelativeAvailability;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			UserId = data.UserId;
			UserIsAdministrator = data.UserIsAdministrator;
			UserFullName = data.UserFullName;
			DatabaseUserId = data.DatabaseUserId;
		}

		/// <summary>
		/// StereoTypeName and StereoTypeId are read in CopyFromViewData but are not copied out
		/// here.
		/// </summary>
		protected override void CopyToViewData( ViewData viewData )
		{
			ResourcePoolDialogResourcePoolUserViewData data = (ResourcePoolDialogResourcePoolUserViewData)viewData;
			data.RelativeAvailability = RelativeAvailability;
			data.UserId = UserId;
			data.UserIsAdministrator = UserIsAdministrator;
			data.UserFullName = UserFullName;
			data.DatabaseUserId = DatabaseUserId;
		}

        /// <summary>
        /// Yields the entry's own id, then the stereotype, user and database user ids in that
        /// order, skipping any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }

            if (this.UserId != null)
            {
                yield return this.UserId;
            }

            if (this.DatabaseUserId != null)
            {
                yield return this.DatabaseUserId;
            }
        }
        #endregion event handlers

        /// <summary>
        /// Sets only the two ids and the name. RelativeAvailability keeps its current value, 0 on a
        /// new instance, which passes the range check.
        /// </summary>
        internal void Init(EntityId databaseUserId, EntityId userId, string fullName)
        {
            DatabaseUserId = databaseUserId;
            UserId = userId;
            UserFullName = fullName;
        }

		#region RelativeAvailability
		private void ValidateRelativeAvailability()
		{
			string result = null;

			// For example, 0 and 100 pass, while -1 and 101 record the localized error.
			if( _relativeAvailability < 0 || _relativeAvailability > 100 )
            {
				result = LocalizationService.Localize( "ResourcePoolDialog_InvalidRelativeAvailable" );
			}

			SetValidationError( "RelativeAvailability", result );
		}
		#endregion RelativeAvailability

		#region StereoTypeName
		private void ValidateStereoTypeName()
		{
			string result = null;

			SetValidationError( "StereoTypeName", result );
		}
		#endregion StereoTypeName

		#region StereoTypeId
		private void ValidateStereoTypeId()
		{
			string result = null;

			SetValidationError( "StereoTypeId", result );
		}
		#endregion StereoTypeId

		#region UserId
		private void ValidateUserId()
		{
			string result = null;

			SetValidationError( "UserId", result );
		}
		#endregion UserId

		#region UserIsAdministrator
		private void ValidateUserIsAdministrator()
		{
			string result = null;

			SetValidationError( "UserIsAdministrator", result );
		}
		#endregion UserIsAdministrator

		#region UserFullName
		private void ValidateUserFullName()
		{
			string result = null;

			SetValidationError( "UserFullName", result );
		}
		#endregion UserFullName

		#region DatabaseUserId
		private void ValidateDatabaseUserId()
		{
			string result = null;

			SetValidationError( "DatabaseUserId", result );
		}
		#endregion DatabaseUserId
	}
}
