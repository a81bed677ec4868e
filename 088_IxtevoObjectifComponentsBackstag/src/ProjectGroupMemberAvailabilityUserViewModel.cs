/*
 * Describes a user's entry for project group availability: a full name, a database user id and a
 * user id, mapped to and from ProjectGroupMemberAvailabilityUserViewData. The two id setters
 * compare with EqualsIgnoreVersion, so a new version of the same entity is stored without a
 * notification. Both ids are observed alongside the model's own entity id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(ProjectGroupMemberAvailabilityUserViewData))]
	public class ProjectGroupMemberAvailabilityUserViewModel : ValidatingViewModel
	{
		#region Properties

		private string _databaseUserFullName;

		public string DatabaseUserFullName
		{
			get { return _databaseUserFullName; }
			set
			{
				if (_databaseUserFullName != value)
				{
					// Remove old values
					string oldDatabaseUserFullName = _databaseUserFullName;
					// Set new view model value
					_databaseUserFullName = value;
					// Fire change listeners
					Validate();
					FirePropertyChanged("DatabaseUserFullName");
				}
			}
		}

		private EntityId _databaseUserId;

		public EntityId DatabaseUserId
		{
			get { return _databaseUserId; }
			// Stores and validates on every assignment, even an equal one. It notifies only when
			// the id goes from null to non-null, or no longer matches the old id when version is
			// ignored; null over null raises nothing.
			set
			{
				// Remove old values
				EntityId oldDatabaseUserId = _databaseUserId;
				// Set new view model value
				_databaseUserId = value;
				Validate();

				if ((oldDatabaseUserId == null && _databaseUserId != null) || (oldDatabaseUserId != null && !oldDatabaseUserId.EqualsIgnoreVersion(_databaseUserId)))
				{
					// Fire change listeners
					FirePropertyChanged("DatabaseUserId");
				}
			}
		}

		private EntityId _userId;

		public EntityId UserId
		{
			get { return _userId; }
			// The setter is private, so only CopyFromViewData sets it. It follows the same
			// notification rule as DatabaseUserId but does not run Validate.
			private set
			{
				// Remove old values
				EntityId oldUserId = _userId;
				// Set new view model value
				_userId = value;

				if ((oldUserId == null && _userId != null) || (oldUserId != null && !oldUserId.EqualsIgnoreVersion(_userId)))
				{
					// Fire change listeners
					FirePropertyChanged("UserId");
				}
			}
		}

		#endregion Properties

		#region Validations

		protected override void Validate()
		{
			ValidateDatabaseUserFullName();
			ValidateDatabaseUserId();
			ValidateUserId();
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
		#endregion Validations

		#region ViewModel Infrastructure
		/// <summary>
		/// Sets the name and the database id before UserId, each through its setter, so the
		/// notifications fire in that order.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ProjectGroupMemberAvailabilityUserViewData tViewData = (ProjectGroupMemberAvailabilityUserViewData)viewData;
			DatabaseUserFullName = tViewData.DatabaseUserFullName;
			DatabaseUserId = tViewData.DatabaseUserId;
			UserId = tViewData.UserId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ProjectGroupMemberAvailabilityUserViewData tViewData = (ProjectGroupMemberAvailabilityUserViewData)viewData;
			tViewData.DatabaseUserFullName = DatabaseUserFullName;
			tViewData.DatabaseUserId = DatabaseUserId;
			tViewData.UserId = UserId;
		}

		/// <summary>
		/// Yields up to three ids, in the order own id, database user id, user id, skipping any
		/// that are null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
			if (DatabaseUserId != null)
				yield return DatabaseUserId;
			if (UserId != null)
				yield return UserId;
		}

		#endregion ViewModel Infrastructure
	}
}
