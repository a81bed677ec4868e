/*
 * Holds a read-only, change-notifying view of the active database user, filled from an
 * ActiveDatabaseUserViewData. CopyFromViewData pushes each view-data field through the internal
 * setters. Those setters raise a property-changed notification only when the value differs, so
 * refreshing with the same data stays silent. Nothing here copies values back to view data, and
 * the only entity observed is the model's own EntityId.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

	/// <summary>
	/// The attribute ties this view model to ActiveDatabaseUserViewData, and CopyFromViewData casts
	/// to that type, so any other view data would throw InvalidCastException.
	/// </summary>
	[ViewModelAttribute(typeof(ActiveDatabaseUserViewData))]
	public class ActiveDatabaseUserViewModel : ViewModel, IActiveDatabaseUser
	{
		private bool _isAdministrator;
		public bool IsAdministrator
		{
			get
			{
				return _isAdministrator;
			}
			internal set
			{
				if (this._isAdministrator != value)
				{
					this._isAdministrator = value;
					FirePropertyChanged("IsAdministrator");
				}
			}
		}

		private string _fullName;
		public string FullName
		{
			get
			{
				return _fullName;
			}
			internal set
			{
				// Strings are compared by value here, so assigning an equal string with a
				// different reference does not fire the notification.
				if (this._fullName != value)
				{
					this._fullName = value;
					FirePropertyChanged("FullName");
				}
			}
		}

		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			internal set
			{
				if (this._stereoTypeHierarchy != value)
				{
					this._stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private string _eMail;
		public string EMail
		{
			get
			{
				return _eMail;
			}
			internal set
			{
				if (this._eMail != value)
				{
					this._eMail = value;
					FirePropertyChanged("EMail");
				}
			}
		}

		private ExportImportRights _exportImportRights;
		public ExportImportRights ExportImportRights
		{
			get
			{
				return _exportImportRights;
			}
			internal set
			{
				if (this._exportImportRights != value)
				{
					this._exportImportRights = value;
					FirePropertyChanged("ExportImportRights");
				}
			}
		}

		private bool _passwordHasToBeChangedAtNextLogin;
		public bool PasswordHasToBeChangedAtNextLogin
		{
			get
			{
				return _passwordHasToBeChangedAtNextLogin;
			}
			internal set
			{
				if (this._passwordHasToBeChangedAtNextLogin != value)
				{
					this._passwordHasToBeChangedAtNextLogin = value;
					FirePropertyChanged("PasswordHasToBeChangedAtNextLogin");
				}
			}
		}

		public ActiveDatabaseUserViewModel()
			: base()
		{}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws for a different ViewData type. Each assignment below goes through
			// its setter, so only fields whose values changed announce a change.
			var typedViewData = (ActiveDatabaseUserViewData)viewData;
			IsAdministrator = typedViewData.IsAdministrator;
			FullName = typedViewData.FullName;
			StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
			EMail = typedViewData.EMail;
			ExportImportRights = typedViewData.ExportImportRights;
			PasswordHasToBeChangedAtNextLogin = typedViewData.PasswordHasToBeChangedAtNextLogin;
		}

		/// <summary>
		/// Provides all RiaEntities that are used in the ViewModel and that should be observed.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields nothing until the model has an EntityId, and never more than one id.
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}

		/// <summary>
		/// Explicit implementation, so callers going through IActiveDatabaseUser read the
		/// base-class EntityId.
		/// </summary>
		EntityId IActiveDatabaseUser.EntityId
		{
			get
			{
				return this.EntityId;
			}
		}
	}
}
