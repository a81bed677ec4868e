using System;
using System.Collections.Generic;
using System.Linq;
using NHibernateClassic = global::NHibernate.Classic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using global::NHibernate;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Read-only snapshot of a database user account at one revision point. Password and two-factor
	/// fields hold the stored byte arrays as they were saved.
	/// </summary>
	[RevisionedEntityType(typeof(DatabaseUser))]
	public class DatabaseUserRevision : IElementRevision
	{
		#region Fields

		private long _databaseUserRevisionPointId;
		private long _databaseUserId;
		private string _login;
		private string _fullName;
		private byte[] _passwordHash;
		private byte[] _passwordSalt;
		private bool _isDisabled;
		private bool _isAdministrator;
		private byte[] _photo;
		private string _eMail;
		private bool _canLogin;
		private string _initials;
		private string _phone;
		private string _mobile;
		private string _activeDirectorySecurityIdentifier;
		private bool _isNamedUserLicenseAssigned;
		private ExportImportRights _exportImportRights;
		private byte[] _temporaryPasswordHash;
		private byte[] _temporaryPasswordSalt;
		private DateTime? _temporaryPasswordExpirationDateTime;
		private bool _useTwoFactorAuthentication;
		private DateTime? _passwordModificationDateTime;
		private bool _passwordDoesNotExpire;
		private bool _userCanNotChangePassword;
		private bool _passwordHasToBeChangedAtNextLogin;
		private bool _isTwoFactorAuthenticationConfigured;
		private byte[] _twoFactorAuthenticationSecret;
		private byte[] _temporaryTwoFactorAuthenticationSecret;
		private DateTime? _temporaryTwoFactorAuthenticationSecretExpirationDateTime;
		private bool _canOnlyAssignUsersFromOwnOrganization;

		#endregion Fields
		#region Properties

		/// <summary>Gets the revision point identifier of the revision.</summary>
		/// <remarks>
		/// This identifier is used internally by the server.
		/// Never use it in the client side.
		/// </remarks>
		/// <value>The value of <see cref="DatabaseUserRevisionPointId" />.</value>
		public virtual long DatabaseUserRevisionPointId
		{
			get { return _databaseUserRevisionPointId; }
		}

		/// <summary>Gets unique identifier of the original class at time revision class was created.</summary>
		/// <remarks>
		/// Never use it to retrieve entity from the session. To get an entity from the session, use Id
		/// </remarks>
		/// <value>The value of <see cref="DatabaseUserId" />.</value>
		public virtual long DatabaseUserId
		{
			get { return _databaseUserId; }
		}

		/// <summary>Gets The login name of the user.</summary>
		/// <value>The value of <see cref="Login" />.</value>
		public virtual string Login
		{
			get { return _login; }
		}

		/// <summary>Gets The full name of the user.</summary>
		/// <value>The value of <see cref="FullName" />.</value>
		public virtual string FullName
		{
			get { return _fullName; }
		}

		/// <summary>Gets The password hash value.</summary>
		/// <value>The value of <see cref="PasswordHash" />.</value>
		[ByteArrayFormat("Undefined")]
		public virtual byte[] PasswordHash
		{
			get { return _passwordHash; }
		}

		/// <summary>Gets The password salt value.</summary>
		/// <value>The value of <see cref="PasswordSalt" />.</value>
		[ByteArrayFormat("Undefined")]
		public virtual byte[] PasswordSalt
		{
			get { return _passwordSalt; }
		}

		/// <summary>Gets Determines whether this instance is login disabled.</summary>
		/// <value>The value of <see cref="IsDisabled" />.</value>
		public virtual bool IsDisabled
		{
			get { return _isDisabled; }
		}

		/// <summary>Gets Determines whether this instance is administrator.</summary>
		/// <value>The value of <see cref="IsAdministrator" />.</value>
		public virtual bool IsAdministrator
		{
			get { return _isAdministrator; }
		}

		/// <summary>Gets The photo.</summary>
		/// <value>The value of <see cref="Photo" />.</value>
		[ByteArrayFormat("Image")]
		public virtual byte[] Photo
		{
			get { return _photo; }
		}

		/// <summary>Gets The client working folders.</summary>
		/// <value>The value of <see cref="WorkingFolders" />.</value>
		[Subsets(typeof(IElementRevision), "Clients")]
		public virtual ReadOnlyCollection<WorkingFolderRevision> WorkingFolders
		{
			get
			{
				// Working folders as of ContextRevisionPointId. DeleteRemoval snapshots are
				// dropped, and each remaining folder gets this user's context point so its own
				// navigation agrees with the user's.
				var entities = RevisionQueryService.GetOwnerMappingRelationshipRevisions<WorkingFolderRevision>(
					_session,
					"WorkingFolderRevision",
					"WorkingFolderId",
					"WorkingFolderRevisionPointId",
					"ServerElement",
					_databaseUserId, this.ContextRevisionPointId);
				IList<WorkingFolderRevision> list = new List<WorkingFolderRevision>();
				foreach (WorkingFolderRevision item in from entity in entities
													   where entity.RevisionKind != EntityRevisionKind.Delete
													   select entity)
				{
					// This mutates the returned folder snapshots; if a folder is shared in the
					// session, it also moves that folder's context.
					item.ContextRevisionPointId = this.ContextRevisionPointId;
					list.Add(item);
				}
				return new ReadOnlyCollection<WorkingFolderRevision>(list);
			}
		}

		/// <summary>
		/// Same filter as WorkingFolders, but at the caller's point, and that point is the one
		/// pushed onto each folder.
		/// </summary>
		public virtual ReadOnlyCollection<WorkingFolderRevision> GetWorkingFolders(long contextRevisionPointId)
		{
			var entities = RevisionQueryService.GetOwnerMappingRelationshipRevisions<WorkingFolderRevision>(
				_session,
				"WorkingFolderRevision",
				"WorkingFolderId",
				"WorkingFolderRevisionPointId",
				"ServerElement",
				_databaseUserId, contextRevisionPointId);
			IList<WorkingFolderRevision> list = new List<WorkingFolderRevision>();
			foreach (WorkingFolderRevision item in from entity in entities
												   where entity.RevisionKind != EntityRevisionKind.Delete
												   select entity)
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				list.Add(item);
			}
			return new ReadOnlyCollection<WorkingFolderRevision>(list);
		}

		/// <summary>Gets The email address of the user.</summary>
		/// <value>The value of <see cref="EMail" />.</value>
		public virtual string EMail
		{
			get { return _eMail; }
		}

		/// <summary>Gets Users of this Organization.</summary>
		/// <value>The value of <see cref="OrganizationUsers" />.</value>
		public virtual ReadOnlyCollection<UserRevision> OrganizationUsers
		{
			get
			{
				// Unlike WorkingFolders, this result is not filtered by RevisionKind and no
				// context point is pushed onto the users.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<UserRevision>(
					_session,
					"IElementRevision",
					"UserRevision",
					"UserId",
					"DatabaseUser", "UserRevisionPointId", _databaseUserId, ContextRevisionPointId);
			}
		}

		/// <summary>Gets Determines whether this instance is login enable.</summary>
		/// <value>The value of <see cref="CanLogin" />.</value>
		public virtual bool CanLogin
		{
			get { return _canLogin; }
		}

		public virtual ReadOnlyCollection<UserRevision> GetOrganizationUsers(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<UserRevision>(
				_session,
				"IElementRevision",
				"UserRevision",
				"UserId",
				"DatabaseUser", "UserRevisionPointId", _databaseUserId, contextRevisionPointId);
		}

		/// <summary>Gets The initials of the user.</summary>
		/// <value>The value of <see cref="Initials" />.</value>
		public virtual string Initials
		{
			get { return _initials; }
		}

		/// <summary>Gets The phone number of the user.</summary>
		/// <value>The value of <see cref="Phone" />.</value>
		public virtual string Phone
		{
			get { return _phone; }
		}

		/// <summary>Gets The mobile number of the user.</summary>
		/// <value>The value of <see cref="Mobile" />.</value>
		public virtual string Mobile
		{
			get { return _mobile; }
		}

		/// <summary>Gets The security identifier string from active directory.</summary>
		/// <value>The value of <see cref="ActiveDirectorySecurityIdentifier" />.</value>
		public virtual string ActiveDirectorySecurityIdentifier
		{
			get { return _activeDirectorySecurityIdentifier; }
		}

		/// <summary>Gets Determines if this instance has a named user license assigned.</summary>
		/// <value>The value of <see cref="IsNamedUserLicenseAssigned" />.</value>
		public virtual bool IsNamedUserLicenseAssigned
		{
			get { return _isNamedUserLicenseAssigned; }
		}

		/// <summary>
		/// Cache overload: uses ContextRevisionPointId and the given cache instead of a
		/// caller-chosen point.
		/// </summary>
		public virtual ReadOnlyCollection<UserRevision> GetOrganizationUsers(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<UserRevision>(
				_session,
				"IElementRevision",
				"UserRevision",
				"UserId",
				"DatabaseUser", "UserRevisionPointId", _databaseUserId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>Gets the export import rights.</summary>
		/// <value>The value of <see cref="ExportImportRights" />.</value>
		public virtual ExportImportRights ExportImportRights
		{
			get { return _exportImportRights; }
		}

		/// <summary>Gets The temporary password hash value.</summary>
		/// <value>The value of <see cref="TemporaryPasswordHash" />.</value>
		[ByteArrayFormat("Undefined")]
		public virtual byte[] TemporaryPasswordHash
		{
			get { return _temporaryPasswordHash; }
		}

		/// <summary>Gets The temporary password salt value.</summary>
		/// <value>The value of <see cref="TemporaryPasswordSalt" />.</value>
		[ByteArrayFormat("Undefined")]
		public virtual byte[] TemporaryPasswordSalt
		{
			get { return _temporaryPasswordSalt; }
		}

		/// <summary>Gets The expiration date time of the temporary password.</summary>
		/// <value>The value of <see cref="TemporaryPasswordExpirationDateTime" />.</value>
		public virtual DateTime? TemporaryPasswordExpirationDateTime
		{
			get { return _temporaryPasswordExpirationDateTime; }
		}

		/// <summary>Gets Determines if two factor authentication should be used.</summary>
		/// <value>The value of <see cref="UseTwoFactorAuthentication" />.</value>
		public virtual bool UseTwoFactorAuthentication
		{
			get { return _useTwoFactorAuthentication; }
		}

		/// <summary>Gets The last time the password was modified.</summary>
		/// <value>The value of <see cref="PasswordModificationDateTime" />.</value>
		public virtual DateTime? PasswordModificationDateTime
		{
			get { return _passwordModificationDateTime; }
		}

		/// <summary>Gets Determines if the password does not expire.</summary>
		/// <value>The value of <see cref="PasswordDoesNotExpire" />.</value>
		public virtual bool PasswordDoesNotExpire
		{
			get { return _passwordDoesNotExpire; }
		}

		/// <summary>Gets Determines whether the user can not change the password.</summary>
		/// <value>The value of <see cref="UserCanNotChangePassword" />.</value>
		public virtual bool UserCanNotChangePassword
		{
			get { return _userCanNotChangePassword; }
		}

		/// <summary>Gets Determines if the user has to change the password at next login.</summary>
		/// <value>The value of <see cref="PasswordHasToBeChangedAtNextLogin" />.</value>
		public virtual bool PasswordHasToBeChangedAtNextLogin
		{
			get { return _passwordHasToBeChangedAtNextLogin; }
		}

		/// <summary>Gets Determines if the user has a configured two factor authentication secret.</summary>
		/// <value>The value of <see cref="IsTwoFactorAuthenticationConfigured" />.</value>
		public virtual bool IsTwoFactorAuthenticationConfigured
		{
			get { return _isTwoFactorAuthenticationConfigured; }
		}

		/// <summary>Gets The two factor authentication secret.</summary>
		/// <value>The value of <see cref="TwoFactorAuthenticationSecret" />.</value>
		[ByteArrayFormat("Undefined")]
		public virtual byte[] TwoFactorAuthenticationSecret
		{
			get { return _twoFactorAuthenticationSecret; }
		}

		/// <summary>Gets The temporary two factor authentication secret.</summary>
		/// <value>The value of <see cref="TemporaryTwoFactorAuthenticationSecret" />.</value>
		[ByteArrayFormat("Undefined")]
		public virtual byte[] TemporaryTwoFactorAuthenticationSecret
		{
			get { return _temporaryTwoFactorAuthenticationSecret; }
		}

		/// <summary>Gets The expiration date time of temporary two factor authentication secret.</summary>
		/// <value>The value of <see cref="TemporaryTwoFactorAuthenticationSecretExpirationDateTime" />.</value>
		public virtual DateTime? TemporaryTwoFactorAuthenticationSecretExpirationDateTime
		{
			get { return _temporaryTwoFactorAuthenticationSecretExpirationDateTime; }
		}

		/// <summary>Gets Employee presence of this user.</summary>
		/// <value>The value of <see cref="EmployeePresence" />.</value>
		public virtual EmployeePresenceRevision EmployeePresence
		{
			get
			{
				// Single owned record as of ContextRevisionPointId. The entity name and revision
				// type names are both "EmployeePresenceRevision" here.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevision<EmployeePresenceRevision>(
					_session,
					"EmployeePresenceRevision",
					"EmployeePresenceRevision",
					"EmployeePresenceId",
					"DatabaseUser", "EmployeePresenceRevisionPointId", _databaseUserId, ContextRevisionPointId);
			}
		}

		public virtual EmployeePresenceRevision GetEmployeePresence(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<EmployeePresenceRevision>(
				_session,
				"EmployeePresenceRevision",
				"EmployeePresenceRevision",
				"EmployeePresenceId",
				"DatabaseUser", "EmployeePresenceRevisionPointId", _databaseUserId, contextRevisionPointId);
		}

		public virtual EmployeePresenceRevision GetEmployeePresence(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<EmployeePresenceRevision>(
				_session,
				"EmployeePresenceRevision",
				"EmployeePresenceRevision",
				"EmployeePresenceId",
				"DatabaseUser", "EmployeePresenceRevisionPointId", _databaseUserId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>Gets Determines whether only users from own organization can be assigned.</summary>
		/// <value>The value of <see cref="CanOnlyAssignUsersFromOwnOrganization" />.</value>
		public virtual bool CanOnlyAssignUsersFromOwnOrganization
		{
			get { return _canOnlyAssignUsersFromOwnOrganization; }
		}


		#endregion Properties

		public DatabaseUserRevision()
		{ }
  	}
}
