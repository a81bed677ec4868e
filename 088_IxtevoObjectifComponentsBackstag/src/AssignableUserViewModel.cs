/*
 * Represents one user who can be assigned: database login, full name and id, a user id, an
 * availability fraction with its upper limit, and a stereotype hierarchy string. CopyFromViewData
 * sets every field through the setters. The availability, limit and hierarchy setters each rerun
 * the full Validate pass before notifying, so errors are already current when listeners react.
 * ValidateRelativeAvailability is the only check that can produce an error; the others always pass
 * null. CopyToViewData returns only UserId and RelativeAvailability, so the remaining fields flow
 * one way, from the view data into this model.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	using System;
	using System.Collections.Generic;

	using BackstageViewDatas;

	using CoreComponent.CoreViewServices;

	using RiaFramework.RiaViewData;
	using RiaFramework.RiaViewModel;

	[ViewModel(typeof(AssignableUserViewData))]
	public class AssignableUserViewModel
		: ValidatingViewModel
	{
		private string _databaseUserLogin;
		private string _databaseUserFullName;
		private EntityId _databaseUserId;
		private EntityId _userId;
		private double _relativeAvailability;
		private double _maxAvailableRelativeAvailability;
		private string _stereoTypeHierarchy;

		public AssignableUserViewModel()
		{ }

		/// <summary>
		/// Setters are used, so each changed value raises its own notification.
		/// RelativeAvailability is set before its limit. On a fresh instance with availability 0.3
		/// and limit 0.8, the first validation compares 0.3 with the old limit 0 and records the
		/// too-high error. The Validate run from the limit setter then clears it.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			AssignableUserViewData userViewData = (AssignableUserViewData)viewData;
			DatabaseUserLogin = userViewData.DatabaseUserLogin;
			DatabaseUserFullName = userViewData.DatabaseUserFullName;
			DatabaseUserId = userViewData.DatabaseUserId;
			RelativeAvailability = userViewData.RelativeAvailability;
			MaxAvailableRelativeAvailability = userViewData.MaxAvailableRelativeAvailability;
			StereoTypeHierarchy = userViewData.StereoTypeHierarchy;
			UserId = userViewData.UserId;
		}

		/// <summary>
		/// Yields each non-null id in this order: own EntityId, DatabaseUserId, UserId.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (DatabaseUserId != null)
			{
				yield return DatabaseUserId;
			}

			if (UserId != null)
			{
				yield return UserId;
			}
		}

		/// <summary>
		/// gets/sets DatabaseUserLogin
		/// </summary>
		public string DatabaseUserLogin
		{
			get { return _databaseUserLogin; }
			internal set
			{
				if (_databaseUserLogin != value)
				{
					_databaseUserLogin = value;
					FirePropertyChanged(nameof(DatabaseUserLogin));
				}
			}
		}

		/// <summary>
		/// gets/sets DatabaseUserFullName
		/// </summary>
		public string DatabaseUserFullName
		{
			get { return _databaseUserFullName; }
			internal set
			{
				if (_databaseUserFullName != value)
				{
					_databaseUserFullName = value;
					FirePropertyChanged(nameof(DatabaseUserFullName));
				}
			}
		}

		/// <summary>
		/// gets/sets DatabaseUserId
		/// </summary>
		public EntityId DatabaseUserId
		{
			get { return _databaseUserId; }
			internal set
			{
				// The new value is always stored, but a notification follows only a change of
				// identity. Null to a value notifies, null to null does not, and a value that
				// EqualsIgnoreVersion matches to the old one is stored silently, so a version-only
				// change raises nothing.
				EntityId oldDatabaseUserId = _databaseUserId;
				_databaseUserId = value;

				if ((oldDatabaseUserId == null && _databaseUserId != null) || (oldDatabaseUserId != null && !oldDatabaseUserId.EqualsIgnoreVersion(_databaseUserId)))
				{
					FirePropertyChanged(nameof(DatabaseUserId));
				}
			}
		}

		/// <summary>
		/// gets/sets UserId
		/// </summary>
		public EntityId UserId
		{
			get { return _userId; }
			private set
			{
				// Same rule as DatabaseUserId: the value is always stored, and a notification is
				// raised only when the identity, ignoring version, differs.
				EntityId oldUserId = _userId;
				_userId = value;

				if ((oldUserId == null && _userId != null) || (oldUserId != null && !oldUserId.EqualsIgnoreVersion(_userId)))
				{
					FirePropertyChanged(nameof(UserId));
				}
			}
		}

		public double RelativeAvailability
		{
			get { return _relativeAvailability; }
			set
			{
				if (_relativeAvailability != value)
				{
					_relativeAvailability = value;
					// Validate runs before the notification, so the error state is already updated
					// when listeners see the new value.
					Validate();
					FirePropertyChanged(nameof(RelativeAvailability));
				}
			}
		}

		/// <summary>
		/// Returns the base result directly, skipping the PropagateDialogValidation call that the
		/// IsValid override makes.
		/// </summary>
		public bool SelfAndChildrenAreValid
		{
			get
			{
				return base.IsValid;
			}
		}

		public override bool IsValid
		{
			get
			{
				PropagateDialogValidation();
				return base.IsValid;
			}
		}

		protected override void Validate()
		{
			ValidateDatabaseUserLogin();
			ValidateDatabaseUserFullName();
			ValidateDatabaseUserId();
			ValidateUserId();
			ValidateRelativeAvailability();
			ValidateMaxAvailableRelativeAvailability();
			ValidateStereoTypeHierarchy();
		}

		private void ValidateDatabaseUserLogin()
		{
			string validationError = null;
			SetValidationError("DatabaseUserLogin", validationError);
		}

		private void ValidateDatabaseUserFullName()
		{
			string validationError = null;
			SetValidationError("DatabaseUserFullName", validationError);
		}

		private void ValidateDatabaseUserId()
		{
			string validationError = null;
			SetValidationError("DatabaseUserId", validationError);
		}

		private void ValidateUserId()
		{
			string validationError = null;
			SetValidationError("UserId", validationError);
		}

		/// <summary>
		/// Runs two checks, with the bounds check last so its message wins. Values are compared at
		/// two decimals: 0.504 against a limit of 0.5 gives 0.50 and 0.50, so no error; 0.51 gives
		/// the too-high message formatted with 0.5 * 100 = 50. Availability 1.2 fails both checks,
		/// and only the out-of-bounds message is kept.
		/// </summary>
		private void ValidateRelativeAvailability()
		{
			string validationError = null;
			if (Math.Round(_relativeAvailability, 2) > Math.Round(_maxAvailableRelativeAvailability, 2))
			{
				validationError = string.Format(LocalizationService.Localize("ProjectGroupMember_Validation_RelativeAvailabilityTooHigh"), _maxAvailableRelativeAvailability * 100);
			}

			// The bounds are inclusive: 0 and 1 pass, while -0.01 or 1.01 fail.
			if ((_relativeAvailability < 0) || (_relativeAvailability > 1))
			{
				validationError = LocalizationService.Localize("ProjectGroupMember_Validation_RelativeAvailabilityOutOfBounds");
			}

			SetValidationError("RelativeAvailability", validationError);
		}

		/// <summary>
		/// Only these two values are returned; the login, name, database id, limit and hierarchy
		/// are not.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			AssignableUserViewData userViewData = (AssignableUserViewData)viewData;
			userViewData.UserId = UserId;
			userViewData.RelativeAvailability = RelativeAvailability;
		}

		public double MaxAvailableRelativeAvailability
		{
			get { return _maxAvailableRelativeAvailability; }
			set
			{
				if (_maxAvailableRelativeAvailability != value)
				{
					_maxAvailableRelativeAvailability = value;
					// Changing the limit reruns validation, which can set or clear the too-high
					// error on RelativeAvailability without that value changing.
					Validate();
					FirePropertyChanged(nameof(MaxAvailableRelativeAvailability));
				}
			}
		}

		private void ValidateMaxAvailableRelativeAvailability()
		{
			string validationError = null;
			SetValidationError("MaxAvailableRelativeAvailability", validationError);
		}

		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged(nameof(StereoTypeHierarchy));
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string validationError = null;
			SetValidationError("StereoTypeHierarchy", validationError);
		}
	}
}
