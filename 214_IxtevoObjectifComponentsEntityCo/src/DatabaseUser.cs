/*
 * Holds one persisted user record for NHibernate: login and profile values, password and
 * two-factor data, and links to related entities. Every property setter stores its value and then
 * calls InvokeUpdatedMethods, which runs the static update handlers before the base class logic.
 * Validation, save, delete and update handlers are static delegates shared by all instances, added
 * and removed through the Add and Remove methods. Related entities sit in private lists that
 * change only through the Internal and Set methods, while the public Add and Remove methods change
 * the back-reference on the item. Collection getters unwrap NHibernate proxies and return
 * read-only snapshots, and Validate runs the registered validators and then checks that the salt
 * and hash are paired.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
    #region Using directives
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;

    using NHibernate;
    using NHibernate.Classic;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    #endregion
    
    [SemanticEntityName("DatabaseUser")]
    [GuaranteedAcceessKind(AccessKind.Create|AccessKind.Delete|AccessKind.Write|AccessKind.ChangeState|AccessKind.Read) ]
    public class DatabaseUser : IElement {
        #region Populating fields and properties

        /// <summary>
        /// Each scalar property follows the same pattern: a private backing field and a virtual
        /// property, since NHibernate needs virtual members to build lazy-loading proxies. The
        /// setter stores the value first and then raises InvokeUpdatedMethods, so handlers read the
        /// new value. It does not compare old and new values, so handlers also run when the same
        /// value is assigned again.
        /// </summary>
        private string _login;

        private string _fullName;

        /// <summary>
        /// Paired with _passwordSalt: Validate throws when exactly one of the two is null. An empty
        /// array counts as set, because only null is tested.
        /// </summary>
        private byte[] _passwordHash;

        private byte[] _passwordSalt;

        private bool _isDisabled;

        private bool _isAdministrator;

        private byte[] _photo;

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string Login {
            get { return this._login; }
            set {
                this._login = value;
                // Handlers receive only this string to tell which property changed, so the literal
                // must be changed along with the property if the property is renamed.
                this.InvokeUpdatedMethods("Login");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string FullName {
            get { return this._fullName; }
            set {
                this._fullName = value;
                this.InvokeUpdatedMethods("FullName");
            }
        }

        [ByteArrayFormat("Undefined")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual byte[] PasswordHash {
            get { return this._passwordHash; }
            set {
                this._passwordHash = value;
                this.InvokeUpdatedMethods("PasswordHash");
            }
        }

        [ByteArrayFormat("Undefined")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual byte[] PasswordSalt {
            get { return this._passwordSalt; }
            set {
                this._passwordSalt = value;
                this.InvokeUpdatedMethods("PasswordSalt");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual bool IsDisabled {
            get { return this._isDisabled; }
            set {
                this._isDisabled = value;
                this.InvokeUpdatedMethods("IsDisabled");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual bool IsAdministrator {
            get { return this._isAdministrator; }
            set {
                this._isAdministrator = value;
                this.InvokeUpdatedMethods("IsAdministrator");
            }
        }

        [ByteArrayFormat("Image")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual byte[] Photo {
            get { return this._photo; }
            set {
                this._photo = value;
                this.InvokeUpdatedMethods("Photo");
            }
        }



        /// <summary>
        /// Static, so a validator registered once applies to every DatabaseUser in the process
        /// until it is removed. The field holds a multicast delegate that Validate splits into its
        /// single entries.
        /// </summary>
        private static Func<DatabaseUser, ISession, string> _validationMethod;

        public static Func<DatabaseUser, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                // Publishes the new delegate with an atomic exchange and discards the previous
                // value that Exchange returns. The setter is private, so callers can only change
                // the delegate through AddValidationMethod and RemoveValidationMethod.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        public static void AddValidationMethod(Func<DatabaseUser, ISession, string> validationMethod)
        {
            // Delegate.Combine treats a null current value as empty, so the first registration
            // just stores the given delegate. Adding the same delegate twice puts it in the list
            // twice, and Validate then calls it twice.
            ValidationMethod = (Func<DatabaseUser, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<DatabaseUser, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching entry and returns null once the list is
            // empty. For example, the list A, B, A becomes A, B after one Remove(A). Removing a
            // delegate that was never added leaves the list unchanged.
            ValidationMethod = (Func<DatabaseUser, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }



        /// <summary>
        /// Handlers here are raised from OnDelete, before the base deletion logic, and receive the
        /// session and the entity being deleted.
        /// </summary>
        private static Action<ISession, DatabaseUser> _deletedMethod;

        public static Action<ISession, DatabaseUser> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<ISession, DatabaseUser> deletedMethod)
        {
            // Combining follows the same rules as AddValidationMethod: a null start is treated as
            // empty, and duplicates are kept.
            DeletedMethod = (Action<ISession, DatabaseUser>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, DatabaseUser> deletedMethod)
        {
            // Removes the last matching handler, and leaves null once none remain, which OnDelete
            // checks before calling.
            DeletedMethod = (Action<ISession, DatabaseUser>)Delegate.Remove(DeletedMethod, deletedMethod);
        }



        /// <summary>
        /// Handlers here get the session, the entity and the name of the changed property. They are
        /// raised from InvokeUpdatedMethods on every property assignment, not from OnUpdate.
        /// </summary>
        private static Action<ISession, DatabaseUser, string> _updatedMethod;
        public static Action<ISession, DatabaseUser, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<ISession, DatabaseUser, string> updatedMethod)
        {
            // Adding the same handler twice makes it run twice for every property assignment.
            UpdatedMethod = (Action<ISession, DatabaseUser, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, DatabaseUser, string> updatedMethod)
        {
            // Removes the last matching entry, and leaves null when the list becomes empty.
            UpdatedMethod = (Action<ISession, DatabaseUser, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }



        /// <summary>
        /// Handlers here are raised from OnSave after the base save logic and receive the session
        /// and the saved entity.
        /// </summary>
        private static Action<ISession, DatabaseUser> _savedMethod;

        public static Action<ISession, DatabaseUser> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<ISession, DatabaseUser> savedMethod)
        {
            // Like the other Add methods, a null start is treated as empty, so the first handler
            // is stored as is.
            SavedMethod = (Action<ISession, DatabaseUser>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, DatabaseUser> savedMethod)
        {
            SavedMethod = (Action<ISession, DatabaseUser>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion
        #region Protected events

        /// <summary>
        /// Adds nothing to the base load handling; no static handler is raised on load.
        /// </summary>
        protected override void OnLoad() {
            base.OnLoad();



        }

        /// <summary>
        /// The base save logic runs first, so SavedMethod handlers see the entity after the base
        /// class has done its part. An exception thrown by a handler comes out of OnSave.
        /// </summary>
        protected override void OnSave() {
            base.OnSave();


            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        /// <summary>
        /// Raises no static handler; changes to single properties are reported through
        /// InvokeUpdatedMethods instead.
        /// </summary>
        protected override void OnUpdate() {
            base.OnUpdate();

        }

        /// <summary>
        /// DeletedMethod handlers run before base.OnDelete, so they still see the entity and its
        /// collections as they were before the base deletion logic.
        /// </summary>
        protected override void OnDelete() {
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            base.OnDelete();

        }
        #endregion

        /// <summary>
        /// Checks in a fixed order: base validation, then each registered validator, then the
        /// pairing of the password salt and hash. The first stage that fails throws
        /// ValidationFailure, so the later stages run only when the earlier ones pass.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                // Calls each entry of the invocation list on its own, because calling a multicast
                // Func directly returns only the last delegate's result. Going entry by entry
                // keeps every validator's message.
                foreach (Func<DatabaseUser, ISession, string> del in ValidationMethod.GetInvocationList().Cast<Func<DatabaseUser, ISession, string>>())
                {
                    // Validators take the entity before the session, while the save, delete and
                    // update handlers take the session first.
                    string error = del(this, _session);
                    if (!string.IsNullOrEmpty(error))
                    {
                        // Messages are joined with Environment.NewLine, and null or empty results
                        // are skipped. For example, results "x", null and "y" give "x" + NewLine +
                        // "y", with no leading separator.
                        errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + error;
                    }
                }

                if (!string.IsNullOrEmpty(errors))
                {
                    // All collected messages go into one exception, so the pair check below is
                    // reached only if every validator returned null or empty.
                    throw new ValidationFailure(errors);
                }
            }

            // Treats the salt and hash as a pair: the check passes when both are null or both are
            // non-null. For example, a salt with a null hash throws, and two empty arrays pass.
            if ((_passwordSalt != null && _passwordHash == null) ||
                     (_passwordSalt == null && _passwordHash != null))
            {
                throw new ValidationFailure("Both PasswordSalt and PasswordHash must be either set or not set.");
            }
        }

        #region Methods

		/// <summary>
		/// A stored flag only; nothing in this class computes it from IsDisabled or the password
		/// fields.
		/// </summary>
		private bool _canLogin;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool CanLogin
		{
			get { return this._canLogin; }
			set
			{
				this._canLogin = value;
				InvokeUpdatedMethods("CanLogin");
			}
		}

        #endregion
        #region Subsets
        /// <summary>
        /// Builds its result from the inherited Clients collection, keeping only the elements whose
        /// runtime type is WorkingFolder.
        /// </summary>
        [Subsets(typeof(IElement), "Clients")]
        public virtual ReadOnlyCollection<WorkingFolder> WorkingFolders
        {
            get
            {
                IList<WorkingFolder> result = new List<WorkingFolder>();
                // When Clients is null, the result is an empty collection rather than null.
                if (Clients != null)
                {
                    foreach (IDependsRelationship item in Clients)
                    {
                        WorkingFolder subtype = item as WorkingFolder;
                        if (subtype != null)
                        {
                            result.Add(subtype);
                        }
                    }
                }
                // Wraps a newly built list, so the returned collection does not follow later
                // changes to Clients.
                return new ReadOnlyCollection<WorkingFolder>(result);
            }
        }
        #endregion


		private string _eMail;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		[LinkFormat("EMail")]
		public virtual string EMail
		{
			get { return this._eMail; }
			set
			{
				this._eMail = value;
				InvokeUpdatedMethods("EMail");
			}
		}

		/// <summary>
		/// Walks _organizationUsers by index and replaces each NHibernate proxy with its loaded
		/// object, so callers get real User instances. The result is a read-only snapshot that does
		/// not follow later changes to the list.
		/// </summary>
		public virtual ReadOnlyCollection<User> OrganizationUsers
		{
			get 
			{
                IList<User> result = new List<User>();
                for (int i = 0; i < _organizationUsers.Count; i++)
                {
                    User item = _organizationUsers[i];
                    // Only proxies need this step; a plain User is added as it is.
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxyItem != null) {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        // Initialize loads a proxy that is not yet loaded, which needs the proxy's
                        // session. GetImplementation then returns the underlying object, which is
                        // cast back to User.
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        item = (User)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<User>(result);
			}
		}
		/// <summary>
		/// Only sets the back-reference on the item and does not touch _organizationUsers itself.
		/// The list changes through InternalAddItemToOrganizationUsers, which is protected internal
		/// and so can be called from the User side. The check skips the assignment when the item
		/// already points here.
		/// </summary>
		public virtual void AddItemToOrganizationUsers(User item)
        {
            if (item.DatabaseUser != this) {
                item.DatabaseUser = this;
            }
        }
        /// <summary>
        /// Appends without a duplicate check, so callers must not add the same item twice.
        /// </summary>
        protected internal virtual void InternalAddItemToOrganizationUsers(User item)
        {
            _organizationUsers.Add(item);
        }
        /// <summary>
        /// Has no effect when this user is already deleted.
        /// </summary>
        public virtual void RemoveItemFromOrganizationUsers(User item)
        {
            if (this.IsEntityDeleted)
                return;
            // A deleted item is taken out of the local list directly, without assigning to its
            // DatabaseUser.
            if (item.IsEntityDeleted) {
                InternalRemoveItemFromOrganizationUsers(item);
                return;
            }
            
            // A live item is detached only if it still points at this user, and an item owned by
            // another user is left alone. Like the add path, this method changes only the item's
            // reference and leaves the local list to the Internal method.
            if (item.DatabaseUser == this) {
                item.DatabaseUser = null;
            }
        }
        /// <summary>
        /// Checks the deleted flag a second time, because it can also be called from outside this
        /// class.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromOrganizationUsers(User item)
        {
            if (!this.IsEntityDeleted)
                _organizationUsers.Remove(item);
        }
        /// <summary>
        /// Starts as an empty list, so the getter and the Add and Remove methods work on a new user
        /// that has not been saved.
        /// </summary>
        IList<User> _organizationUsers = new List<User>();


		/// <summary>
		/// Same unwrap-and-snapshot pattern as OrganizationUsers, over _elementNotifications.
		/// </summary>
		public virtual ReadOnlyCollection<ElementNotification> ElementNotifications
		{
			get 
			{
                IList<ElementNotification> result = new List<ElementNotification>();
                for (int i = 0; i < _elementNotifications.Count; i++)
                {
                    ElementNotification item = _elementNotifications[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxyItem != null) {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        item = (ElementNotification)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<ElementNotification>(result);
			}
		}
		/// <summary>
		/// Uses the item's DatabaseUserToNotify property as the back-reference for this collection.
		/// </summary>
		public virtual void AddItemToElementNotifications(ElementNotification item)
        {
            if (item.DatabaseUserToNotify != this) {
                item.DatabaseUserToNotify = this;
            }
        }
        protected internal virtual void InternalAddItemToElementNotifications(ElementNotification item)
        {
            _elementNotifications.Add(item);
        }
        /// <summary>
        /// Follows the same order as RemoveItemFromOrganizationUsers: stop if this user is deleted,
        /// remove a deleted item locally, otherwise clear DatabaseUserToNotify if it points here.
        /// </summary>
        public virtual void RemoveItemFromElementNotifications(ElementNotification item)
        {
            if (this.IsEntityDeleted)
                return;
            if (item.IsEntityDeleted) {
                InternalRemoveItemFromElementNotifications(item);
                return;
            }
            
            if (item.DatabaseUserToNotify == this) {
                item.DatabaseUserToNotify = null;
            }
        }
        /// <summary>
        /// Does nothing once this user is deleted, so the list keeps its contents during deletion.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromElementNotifications(ElementNotification item)
        {
            if (!this.IsEntityDeleted)
                _elementNotifications.Remove(item);
        }

		private string _initials;

		public virtual string Initials
		{
			get { return this._initials; }
			set
			{
				this._initials = value;
				InvokeUpdatedMethods("Initials");
			}
		}

		private string _phone;

		public virtual string Phone
		{
			get { return this._phone; }
			set
			{
				this._phone = value;
				InvokeUpdatedMethods("Phone");
			}
		}

		private string _mobile;

		public virtual string Mobile
		{
			get { return this._mobile; }
			set
			{
				this._mobile = value;
				InvokeUpdatedMethods("Mobile");
			}
		}

		private string _activeDirectorySecurityIdentifier;

		public virtual string ActiveDirectorySecurityIdentifier
		{
			get { return this._activeDirectorySecurityIdentifier; }
			set
			{
				this._activeDirectorySecurityIdentifier = value;
				InvokeUpdatedMethods("ActiveDirectorySecurityIdentifier");
			}
		}

        /// <summary>
        /// Runs the static UpdatedMethod handlers first and the base update logic second, for every
        /// property setter in this class.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
			// Reads the delegate into a local once, so the null check and the call use the same
			// delegate even if a handler is removed in between.
			var func = UpdatedMethod;
			if (func != null)
				func(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
        }

		private bool _isNamedUserLicenseAssigned;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool IsNamedUserLicenseAssigned
		{
			get { return this._isNamedUserLicenseAssigned; }
			set
			{
				this._isNamedUserLicenseAssigned = value;
				InvokeUpdatedMethods("IsNamedUserLicenseAssigned");
			}
		}

		/// <summary>
		/// A one-to-one link stored in a list: the getter returns the first element, after
		/// unwrapping it if it is a proxy, or null when the list is empty.
		/// </summary>
		public virtual Newsfeed Newsfeed
		{
			get 
			{
				Newsfeed result = null;
				if (_newsfeed.Count > 0) {
					result = _newsfeed[0];
                    NHibernate.Proxy.INHibernateProxy proxyResult = result as NHibernate.Proxy.INHibernateProxy;
                    if (proxyResult != null) {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyResult.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        result = (Newsfeed)lazyInitializer.GetImplementation();
                    }
                }
                return result;
			}
			// Does nothing when this user is deleted. Null detaches every current newsfeed, and
			// any other value becomes the only entry.
			set { 
                if ( ! this.IsEntityDeleted) {
                    if (value == null) {
                        // Loops over a copy, because removing from a list while enumerating that
                        // same list throws InvalidOperationException.
                        foreach (Newsfeed item in new List<Newsfeed>(_newsfeed)) {
                            _newsfeed.Remove(item);
                            item.SetDatabaseUser(null);
                        }
                    } else {
                        // Adds the value and tells it about this owner through SetDatabaseUser
                        // only when it is new, so assigning the current newsfeed again changes
                        // nothing.
                        if (!_newsfeed.Contains(value)) {
                            _newsfeed.Add(value);
                            value.SetDatabaseUser(this);
                        }
                        
                        // Drops every other entry and clears its owner. For example, the list [A]
                        // after setting B becomes [A, B], then A is removed and
                        // A.SetDatabaseUser(null) is called, leaving [B].
                        if (_newsfeed.Count > 1) {
                            foreach (Newsfeed item in new List<Newsfeed>(_newsfeed)) {
                                if (item != value) {
                                    _newsfeed.Remove(item);
                                    item.SetDatabaseUser(null);
                                }
                            }
                        }
                    }
                }
            }
		}
        /// <summary>
        /// The counterpart used from the Newsfeed side: it changes only the local list and never
        /// calls back into the item.
        /// </summary>
        protected internal virtual void SetNewsfeed(Newsfeed item) {
            if (item == null) {
                foreach (Newsfeed i in new List<Newsfeed>(_newsfeed)) {
                    _newsfeed.Remove(i);
                }
            } else {
                if (!_newsfeed.Contains(item)) {
                    _newsfeed.Add(item);
                }
                
                if (_newsfeed.Count > 1) {
                    foreach (Newsfeed i in new List<Newsfeed>(_newsfeed)) {
                        // Removes another entry only if it is not deleted and its DatabaseUser
                        // equals this user. Entries that are deleted or belong to another user
                        // stay in the list.
                        if (i != item && ! i.IsEntityDeleted && this.Equals(i.DatabaseUser)) {
                            _newsfeed.Remove(i);
                        }
                    }
                }
            }
        }


		/// <summary>
		/// Same unwrap-and-snapshot pattern as the other collections, over _personalAccessTokens.
		/// </summary>
		public virtual ReadOnlyCollection<AccessToken> PersonalAccessTokens
		{
			get 
			{
                IList<AccessToken> result = new List<AccessToken>();
                for (int i = 0; i < _personalAccessTokens.Count; i++)
                {
                    AccessToken item = _personalAccessTokens[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxyItem != null) {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        item = (AccessToken)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<AccessToken>(result);
			}
		}
		/// <summary>
		/// Sets the token's DatabaseUser; the list itself is changed through
		/// InternalAddItemToPersonalAccessTokens.
		/// </summary>
		public virtual void AddItemToPersonalAccessTokens(AccessToken item)
        {
            if (item.DatabaseUser != this) {
                item.DatabaseUser = this;
            }
        }
        protected internal virtual void InternalAddItemToPersonalAccessTokens(AccessToken item)
        {
            _personalAccessTokens.Add(item);
        }
        /// <summary>
        /// Stops if this user is deleted, removes a deleted token locally, and otherwise clears the
        /// token's DatabaseUser only if it points here.
        /// </summary>
        public virtual void RemoveItemFromPersonalAccessTokens(AccessToken item)
        {
            if (this.IsEntityDeleted)
                return;
            if (item.IsEntityDeleted) {
                InternalRemoveItemFromPersonalAccessTokens(item);
                return;
            }
            
            if (item.DatabaseUser == this) {
                item.DatabaseUser = null;
            }
        }
        protected internal virtual void InternalRemoveItemFromPersonalAccessTokens(AccessToken item)
        {
            if (!this.IsEntityDeleted)
                _personalAccessTokens.Remove(item);
        }

		/// <summary>
		/// Stored and reported like the other scalars; nothing in this class reads it.
		/// </summary>
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights _exportImportRights;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights ExportImportRights
		{
			get { return this._exportImportRights; }
			set
			{
				this._exportImportRights = value;
				InvokeUpdatedMethods("ExportImportRights");
			}
		}

		/// <summary>
		/// Validate does not check this field or TemporaryPasswordSalt; its pair check covers only
		/// PasswordHash and PasswordSalt.
		/// </summary>
		private byte[] _temporaryPasswordHash;
        [ByteArrayFormat("Undefined")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual byte[] TemporaryPasswordHash
		{
			get { return this._temporaryPasswordHash; }
			set
			{
				this._temporaryPasswordHash = value;
				InvokeUpdatedMethods("TemporaryPasswordHash");
			}
		}

		private byte[] _temporaryPasswordSalt;
        [ByteArrayFormat("Undefined")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual byte[] TemporaryPasswordSalt
		{
			get { return this._temporaryPasswordSalt; }
			set
			{
				this._temporaryPasswordSalt = value;
				InvokeUpdatedMethods("TemporaryPasswordSalt");
			}
		}

		private DateTime? _temporaryPasswordExpirationDateTime;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual DateTime? TemporaryPasswordExpirationDateTime
		{
			get { return this._temporaryPasswordExpirationDateTime; }
			set
			{
				this._temporaryPasswordExpirationDateTime = value;
				InvokeUpdatedMethods("TemporaryPasswordExpirationDateTime");
			}
		}

		private bool _useTwoFactorAuthentication;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool UseTwoFactorAuthentication
		{
			get { return this._useTwoFactorAuthentication; }
			set
			{
				this._useTwoFactorAuthentication = value;
				InvokeUpdatedMethods("UseTwoFactorAuthentication");
			}
		}

		/// <summary>
		/// Same unwrap-and-snapshot pattern as the other collections, over _authenticatedClients.
		/// </summary>
		public virtual ReadOnlyCollection<AuthenticatedClient> AuthenticatedClients
		{
			get 
			{
                IList<AuthenticatedClient> result = new List<AuthenticatedClient>();
                for (int i = 0; i < _authenticatedClients.Count; i++)
                {
                    AuthenticatedClient item = _authenticatedClients[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxyItem != null) {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        item = (AuthenticatedClient)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<AuthenticatedClient>(result);
			}
		}
		/// <summary>
		/// Sets the client's DatabaseUser; the list itself is changed through
		/// InternalAddItemToAuthenticatedClients.
		/// </summary>
		public virtual void AddItemToAuthenticatedClients(AuthenticatedClient item)
        {
            if (item.DatabaseUser != this) {
                item.DatabaseUser = this;
            }
        }
        protected internal virtual void InternalAddItemToAuthenticatedClients(AuthenticatedClient item)
        {
            _authenticatedClients.Add(item);
        }
        /// <summary>
        /// Follows the same three steps as the other Remove methods: stop if this user is deleted,
        /// remove a deleted item locally, otherwise clear its DatabaseUser if it points here.
        /// </summary>
        public virtual void RemoveItemFromAuthenticatedClients(AuthenticatedClient item)
        {
            if (this.IsEntityDeleted)
                return;
            if (item.IsEntityDeleted) {
                InternalRemoveItemFromAuthenticatedClients(item);
                return;
            }
            
            if (item.DatabaseUser == this) {
                item.DatabaseUser = null;
            }
        }
        protected internal virtual void InternalRemoveItemFromAuthenticatedClients(AuthenticatedClient item)
        {
            if (!this.IsEntityDeleted)
                _authenticatedClients.Remove(item);
        }

		private DateTime? _passwordModificationDateTime;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual DateTime? PasswordModificationDateTime
		{
			get { return this._passwordModificationDateTime; }
			set
			{
				this._passwordModificationDateTime = value;
				InvokeUpdatedMethods("PasswordModificationDateTime");
			}
		}

		private bool _passwordDoesNotExpire;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool PasswordDoesNotExpire
		{
			get { return this._passwordDoesNotExpire; }
			set
			{
				this._passwordDoesNotExpire = value;
				InvokeUpdatedMethods("PasswordDoesNotExpire");
			}
		}

		private bool _userCanNotChangePassword;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool UserCanNotChangePassword
		{
			get { return this._userCanNotChangePassword; }
			set
			{
				this._userCanNotChangePassword = value;
				InvokeUpdatedMethods("UserCanNotChangePassword");
			}
		}

		private bool _passwordHasToBeChangedAtNextLogin;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool PasswordHasToBeChangedAtNextLogin
		{
			get { return this._passwordHasToBeChangedAtNextLogin; }
			set
			{
				this._passwordHasToBeChangedAtNextLogin = value;
				InvokeUpdatedMethods("PasswordHasToBeChangedAtNextLogin");
			}
		}

		private bool _isTwoFactorAuthenticationConfigured;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool IsTwoFactorAuthenticationConfigured
		{
			get { return this._isTwoFactorAuthenticationConfigured; }
			set
			{
				this._isTwoFactorAuthenticationConfigured = value;
				InvokeUpdatedMethods("IsTwoFactorAuthenticationConfigured");
			}
		}

		private byte[] _twoFactorAuthenticationSecret;
        [ByteArrayFormat("Undefined")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual byte[] TwoFactorAuthenticationSecret
		{
			get { return this._twoFactorAuthenticationSecret; }
			set
			{
				this._twoFactorAuthenticationSecret = value;
				InvokeUpdatedMethods("TwoFactorAuthenticationSecret");
			}
		}

		private byte[] _temporaryTwoFactorAuthenticationSecret;
        [ByteArrayFormat("Undefined")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual byte[] TemporaryTwoFactorAuthenticationSecret
		{
			get { return this._temporaryTwoFactorAuthenticationSecret; }
			set
			{
				this._temporaryTwoFactorAuthenticationSecret = value;
				InvokeUpdatedMethods("TemporaryTwoFactorAuthenticationSecret");
			}
		}

		private DateTime? _temporaryTwoFactorAuthenticationSecretExpirationDateTime;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual DateTime? TemporaryTwoFactorAuthenticationSecretExpirationDateTime
		{
			get { return this._temporaryTwoFactorAuthenticationSecretExpirationDateTime; }
			set
			{
				this._temporaryTwoFactorAuthenticationSecretExpirationDateTime = value;
				InvokeUpdatedMethods("TemporaryTwoFactorAuthenticationSecretExpirationDateTime");
			}
		}

		/// <summary>
		/// Same unwrap-and-snapshot pattern, over _passwordHistory. Its Add and Remove methods come
		/// after the LoginAttemptHistory property.
		/// </summary>
		public virtual ReadOnlyCollection<PasswordHistory> PasswordHistory
		{
			get 
			{
                IList<PasswordHistory> result = new List<PasswordHistory>();
                for (int i = 0; i < _passwordHistory.Count; i++)
                {
                    PasswordHistory item = _passwordHistory[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxyItem != null) {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        item = (PasswordHistory)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<PasswordHistory>(result);
			}
		}
		/// <summary>
		/// A one-to-one link with the same list-backed getter and setter as Newsfeed: set to null
		/// to detach, or to a value to make it the only entry.
		/// </summary>
		public virtual LoginAttemptHistory LoginAttemptHistory
		{
			get 
			{
				LoginAttemptHistory result = null;
				if (_loginAttemptHistory.Count > 0) {
					result = _loginAttemptHistory[0];
                    NHibernate.Proxy.INHibernateProxy proxyResult = result as NHibernate.Proxy.INHibernateProxy;
                    if (proxyResult != null) {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyResult.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        result = (LoginAttemptHistory)lazyInitializer.GetImplementation();
                    }
                }
                return result;
			}
			set { 
                if ( ! this.IsEntityDeleted) {
                    if (value == null) {
                        foreach (LoginAttemptHistory item in new List<LoginAttemptHistory>(_loginAttemptHistory)) {
                            _loginAttemptHistory.Remove(item);
                            item.SetDatabaseUser(null);
                        }
                    } else {
                        if (!_loginAttemptHistory.Contains(value)) {
                            _loginAttemptHistory.Add(value);
                            value.SetDatabaseUser(this);
                        }
                        
                        // Any previous entry is removed and its owner cleared. For example, [H1]
                        // after setting H2 becomes [H2], and H1.SetDatabaseUser(null) is called.
                        if (_loginAttemptHistory.Count > 1) {
                            foreach (LoginAttemptHistory item in new List<LoginAttemptHistory>(_loginAttemptHistory)) {
                                if (item != value) {
                                    _loginAttemptHistory.Remove(item);
                                    item.SetDatabaseUser(null);
                                }
                            }
                        }
                    }
                }
            }
		}
		/// <summary>
		/// Sets the history entry's DatabaseUser; the list itself is changed through
		/// InternalAddItemToPasswordHistory.
		/// </summary>
		public virtual void AddItemToPasswordHistory(PasswordHistory item)
        {
            if (item.DatabaseUser != this) {
                item.DatabaseUser = this;
            }
        }
        protected internal virtual void InternalAddItemToPasswordHistory(PasswordHistory item)
        {
            _passwordHistory.Add(item);
        }
        /// <summary>
        /// Stops if this user is deleted, removes a deleted entry locally, and otherwise clears
        /// DatabaseUser only if it points here.
        /// </summary>
        public virtual void RemoveItemFromPasswordHistory(PasswordHistory item)
        {
            if (this.IsEntityDeleted)
                return;
            if (item.IsEntityDeleted) {
                InternalRemoveItemFromPasswordHistory(item);
                return;
            }
            
            if (item.DatabaseUser == this) {
                item.DatabaseUser = null;
            }
        }
        protected internal virtual void InternalRemoveItemFromPasswordHistory(PasswordHistory item)
        {
            if (!this.IsEntityDeleted)
                _passwordHistory.Remove(item);
        }
        /// <summary>
        /// Changes only the local list, for calls from the LoginAttemptHistory side. Other entries
        /// are dropped only when they are not deleted and their DatabaseUser equals this user.
        /// </summary>
        protected internal virtual void SetLoginAttemptHistory(LoginAttemptHistory item) {
            if (item == null) {
                foreach (LoginAttemptHistory i in new List<LoginAttemptHistory>(_loginAttemptHistory)) {
                    _loginAttemptHistory.Remove(i);
                }
            } else {
                if (!_loginAttemptHistory.Contains(item)) {
                    _loginAttemptHistory.Add(item);
                }
                
                if (_loginAttemptHistory.Count > 1) {
                    foreach (LoginAttemptHistory i in new List<LoginAttemptHistory>(_loginAttemptHistory)) {
                        if (i != item && ! i.IsEntityDeleted && this.Equals(i.DatabaseUser)) {
                            _loginAttemptHistory.Remove(i);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// A one-to-one link following the Newsfeed pattern: the first list entry is returned,
		/// unwrapped if it is a proxy, or null when the list is empty.
		/// </summary>
		public virtual EmployeePresence EmployeePresence
		{
			get 
			{
				EmployeePresence result = null;
				if (_employeePresence.Count > 0) {
					result = _employeePresence[0];
                    NHibernate.Proxy.INHibernateProxy proxyResult = result as NHibernate.Proxy.INHibernateProxy;
                    if (proxyResult != null) {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyResult.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        result = (EmployeePresence)lazyInitializer.GetImplementation();
                    }
                }
                return result;
			}
			set { 
                if ( ! this.IsEntityDeleted) {
                    if (value == null) {
                        foreach (EmployeePresence item in new List<EmployeePresence>(_employeePresence)) {
                            _employeePresence.Remove(item);
                            item.SetDatabaseUser(null);
                        }
                    } else {
                        if (!_employeePresence.Contains(value)) {
                            _employeePresence.Add(value);
                            value.SetDatabaseUser(this);
                        }
                        
                        if (_employeePresence.Count > 1) {
                            foreach (EmployeePresence item in new List<EmployeePresence>(_employeePresence)) {
                                if (item != value) {
                                    _employeePresence.Remove(item);
                                    item.SetDatabaseUser(null);
                                }
                            }
                        }
                    }
                }
            }
		}
        /// <summary>
        /// Changes only the local list and never calls SetDatabaseUser. It removes only other
        /// entries that are live and still owned by this user.
        /// </summary>
        protected internal virtual void SetEmployeePresence(EmployeePresence item) {
            if (item == null) {
                foreach (EmployeePresence i in new List<EmployeePresence>(_employeePresence)) {
                    _employeePresence.Remove(i);
                }
            } else {
                if (!_employeePresence.Contains(item)) {
                    _employeePresence.Add(item);
                }
                
                if (_employeePresence.Count > 1) {
                    foreach (EmployeePresence i in new List<EmployeePresence>(_employeePresence)) {
                        if (i != item && ! i.IsEntityDeleted && this.Equals(i.DatabaseUser)) {
                            _employeePresence.Remove(i);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Holds the authorizations in which this user is the AuthorizedForDatabaseUser.
		/// GrantedEmployeeDataAuthorizations below holds the other role, and both are snapshots
		/// with proxies unwrapped.
		/// </summary>
		public virtual ReadOnlyCollection<EmployeeDataAuthorization> EmployeeDataAuthorizations
		{
			get 
			{
                IList<EmployeeDataAuthorization> result = new List<EmployeeDataAuthorization>();
                for (int i = 0; i < _employeeDataAuthorizations.Count; i++)
                {
                    EmployeeDataAuthorization item = _employeeDataAuthorizations[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxyItem != null) {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        item = (EmployeeDataAuthorization)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<EmployeeDataAuthorization>(result);
			}
		}
		/// <summary>
		/// Holds the authorizations in which this user is the AuthorizedDatabaseUser. The same item
		/// type appears in both lists in different roles, so each Add and Remove pair must use the
		/// matching property.
		/// </summary>
		public virtual ReadOnlyCollection<EmployeeDataAuthorization> GrantedEmployeeDataAuthorizations
		{
			get 
			{
                IList<EmployeeDataAuthorization> result = new List<EmployeeDataAuthorization>();
                for (int i = 0; i < _grantedEmployeeDataAuthorizations.Count; i++)
                {
                    EmployeeDataAuthorization item = _grantedEmployeeDataAuthorizations[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxyItem != null) {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        item = (EmployeeDataAuthorization)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<EmployeeDataAuthorization>(result);
			}
		}
		/// <summary>
		/// Sets AuthorizedDatabaseUser, which belongs to the granted list. Use
		/// AddItemToEmployeeDataAuthorizations for the AuthorizedForDatabaseUser role.
		/// </summary>
		public virtual void AddItemToGrantedEmployeeDataAuthorizations(EmployeeDataAuthorization item)
        {
            if (item.AuthorizedDatabaseUser != this) {
                item.AuthorizedDatabaseUser = this;
            }
        }
        protected internal virtual void InternalAddItemToGrantedEmployeeDataAuthorizations(EmployeeDataAuthorization item)
        {
            _grantedEmployeeDataAuthorizations.Add(item);
        }
        /// <summary>
        /// Clears AuthorizedDatabaseUser only if it points here; a deleted item is instead removed
        /// from _grantedEmployeeDataAuthorizations directly.
        /// </summary>
        public virtual void RemoveItemFromGrantedEmployeeDataAuthorizations(EmployeeDataAuthorization item)
        {
            if (this.IsEntityDeleted)
                return;
            if (item.IsEntityDeleted) {
                InternalRemoveItemFromGrantedEmployeeDataAuthorizations(item);
                return;
            }
            
            if (item.AuthorizedDatabaseUser == this) {
                item.AuthorizedDatabaseUser = null;
            }
        }
        protected internal virtual void InternalRemoveItemFromGrantedEmployeeDataAuthorizations(EmployeeDataAuthorization item)
        {
            if (!this.IsEntityDeleted)
                _grantedEmployeeDataAuthorizations.Remove(item);
        }
		/// <summary>
		/// Sets AuthorizedForDatabaseUser, which belongs to _employeeDataAuthorizations, not to the
		/// granted list.
		/// </summary>
		public virtual void AddItemToEmployeeDataAuthorizations(EmployeeDataAuthorization item)
        {
            if (item.AuthorizedForDatabaseUser != this) {
                item.AuthorizedForDatabaseUser = this;
            }
        }
        protected internal virtual void InternalAddItemToEmployeeDataAuthorizations(EmployeeDataAuthorization item)
        {
            _employeeDataAuthorizations.Add(item);
        }
        /// <summary>
        /// Clears AuthorizedForDatabaseUser only if it points here; a deleted item is instead
        /// removed from _employeeDataAuthorizations directly.
        /// </summary>
        public virtual void RemoveItemFromEmployeeDataAuthorizations(EmployeeDataAuthorization item)
        {
            if (this.IsEntityDeleted)
                return;
            if (item.IsEntityDeleted) {
                InternalRemoveItemFromEmployeeDataAuthorizations(item);
                return;
            }
            
            if (item.AuthorizedForDatabaseUser == this) {
                item.AuthorizedForDatabaseUser = null;
            }
        }
        protected internal virtual void InternalRemoveItemFromEmployeeDataAuthorizations(EmployeeDataAuthorization item)
        {
            if (!this.IsEntityDeleted)
                _employeeDataAuthorizations.Remove(item);
        }

		/// <summary>
		/// These lists start empty so that a new user can be used before it is loaded or saved. The
		/// one-to-one lists for Newsfeed, LoginAttemptHistory and EmployeePresence are kept at one
		/// entry by their setters.
		/// </summary>
		IList<ElementNotification> _elementNotifications = new List<ElementNotification>();

		IList<Newsfeed> _newsfeed = new List<Newsfeed>();

		IList<AccessToken> _personalAccessTokens = new List<AccessToken>();

		IList<AuthenticatedClient> _authenticatedClients = new List<AuthenticatedClient>();

		IList<PasswordHistory> _passwordHistory = new List<PasswordHistory>();

		IList<LoginAttemptHistory> _loginAttemptHistory = new List<LoginAttemptHistory>();

		IList<EmployeePresence> _employeePresence = new List<EmployeePresence>();

		IList<EmployeeDataAuthorization> _employeeDataAuthorizations = new List<EmployeeDataAuthorization>();

		IList<EmployeeDataAuthorization> _grantedEmployeeDataAuthorizations = new List<EmployeeDataAuthorization>();

		private bool _canOnlyAssignUsersFromOwnOrganization;

		/// <summary>
		/// A stored flag raised through InvokeUpdatedMethods like the others; nothing in this class
		/// enforces it when users are added.
		/// </summary>
		public virtual bool CanOnlyAssignUsersFromOwnOrganization
		{
			get { return this._canOnlyAssignUsersFromOwnOrganization; }
			set
			{
				this._canOnlyAssignUsersFromOwnOrganization = value;
				InvokeUpdatedMethods("CanOnlyAssignUsersFromOwnOrganization");
			}
		}

	}
}
