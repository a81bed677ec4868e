/*
 * Persistent NHibernate entity holding newsfeed settings and retrieval times, with a one-to-one
 * link to a DatabaseUser and a list of NewsfeedEntry items. Public association members work
 * through members of the other entity, while the internal members change only this side's field or
 * list. Guards on identity and on the deleted state keep these calls from looping. NHibernate
 * drives the ILifecycle callbacks, which store the session for the static handler delegates and
 * Remove. Version encodes the state: 0 before the first save, positive once stored, and -1 from
 * the start of a delete.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Threading;

	using NHibernate;
	using NHibernate.Classic;
	using NHibernate.Proxy;

	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.AccessScope;
	using Ixtevo.RiaFramework.RiaAccessScopes;

	using Ixtevo.RiaFramework.RiaEntityAttributes;



    [SemanticEntityNameAttribute("Newsfeed")]
	[GuaranteedAcceessKindAttribute(AccessKind.All)] // <== IMPORTANT
	[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]  // <== IMPORTANT
	public class Newsfeed : ILifecycle, IValidatable
	{

		#region Attributes

        /// <summary>
        /// The class never assigns this field; it has only a getter, and Equals and GetHashCode are
        /// built on it.
        /// </summary>
        private long _id;
        public virtual long Id 
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Within this class, only ILifecycle.OnDelete writes this field: it sets it to -1 and
        /// restores it if the delete hooks throw.
        /// </summary>
        private long _version;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]  // <== IMPORTANT
        public virtual long Version 
        {
            get
            {
                return _version;
            }
        }

        private int _semanticVersion = 0;
        
        /// <summary>
        /// Raises a private counter by one, e.g. from 0 to 1. The counter is readable only through
        /// SemanticVersion, and nothing else here changes it.
        /// </summary>
        public virtual void Touch()
        {
            ++_semanticVersion;
        }

        // Follow the (poor) convention of NHibernate to use a SemanticVersion property to penetrate into the encapsulation
        // https://forum.hibernate.org/viewtopic.php?f=9&t=981818
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]  // <== IMPORTANT
        protected internal virtual int SemanticVersion
        {
            get
            {
                return _semanticVersion;
            }
        }

        /// <summary>
        /// Stays empty until the first save, when OnSave assigns a new Guid. The setter skips
        /// unchanged values and never raises UpdatedMethod.
        /// </summary>
        private System.Guid _uuid;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Guid Uuid
        {
            get
            {
                return _uuid;
            }
            set
            {
                if (_uuid == value)
                {
                    return;
                }
                _uuid = value;
            }
        }

        private bool _stub;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get
            {
                return _stub;
            }
            set
            {
                _stub = value;
            }
        }

        private bool _subscribeToNewsfeed;
        /// <summary>
        /// Raises UpdatedMethod with the property name on every assignment, even when the value
        /// does not change; the two retrieval dates do the same.
        /// </summary>
        public virtual bool SubscribeToNewsfeed
        {
            get
            {
                return _subscribeToNewsfeed;
            }
            set
            {
                _subscribeToNewsfeed = value;
                InvokeUpdatedMethods("SubscribeToNewsfeed");
            }
        }

        private System.Guid _ouid;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Guid Ouid
        {
            get
            {
                return _ouid;
            }
            set
            {
                if (_ouid == value)
                {
                    return;
                }
                _ouid = value;
            }
        }

        private System.DateTime _lastRetrievalOfNewsfeed;
        public virtual System.DateTime LastRetrievalOfNewsfeed
        {
            get
            {
                return _lastRetrievalOfNewsfeed;
            }
            set
            {
                _lastRetrievalOfNewsfeed = value;
                InvokeUpdatedMethods("LastRetrievalOfNewsfeed");
            }
        }

        /// <summary>
        /// If this is still empty at the first save, OnSave copies Uuid into it.
        /// </summary>
        private System.Guid _cuid;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Guid Cuid
        {
            get
            {
                return _cuid;
            }
            set
            {
                if (_cuid == value)
                {
                    return;
                }
                _cuid = value;
            }
        }

        #endregion

        #region Associations
        #region NewsfeedEntries


        /// <summary>
        /// The backing list is changed only through InternalAddItemToNewsfeedEntries and
        /// InternalRemoveItemFromNewsfeedEntries.
        /// </summary>
        private IList<NewsfeedEntry> _newsfeedEntries = new List<NewsfeedEntry>();
        /// <summary>
        /// Get NewsfeedEntries.
        /// </summary>
        public virtual ReadOnlyCollection<NewsfeedEntry> NewsfeedEntries
        {
            get
            {
                // Builds a fresh copy on every call, replacing each lazy proxy with its loaded
                // implementation. The read-only result is a snapshot: later additions or removals
                // do not show up in it, and it cannot be used to change the list.
                IList<NewsfeedEntry> result = new List<NewsfeedEntry>();
                for (int i = 0; i < _newsfeedEntries.Count; ++i)
                {
                    NewsfeedEntry entity = _newsfeedEntries[i];
                    INHibernateProxy proxy = entity as INHibernateProxy;
                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized) initializer.Initialize();
                        entity = (NewsfeedEntry)initializer.GetImplementation();
                    }
                    result.Add(entity);
                }
                return new ReadOnlyCollection<NewsfeedEntry>(result);
            }
        }

        /// <summary>
        /// Add to NewsfeedEntries.
        /// </summary>
        public virtual void AddItemToNewsfeedEntries(NewsfeedEntry item)
        {
            // Does not touch the list itself; it only points the item's Newsfeed property at this
            // newsfeed. If the item already points here, nothing happens.
            if (item.Newsfeed != this)
            {
                item.Newsfeed = this;
            }
        }

        /// <summary>
        /// Internal only. This method must not be invoked directly without taking additional precautions.
        /// It only adds the item to the internal collection.
        /// </summary>
        protected internal virtual void InternalAddItemToNewsfeedEntries(NewsfeedEntry item)
        {
            _newsfeedEntries.Add(item);
        }

        /// <summary>
        /// Remove from NewsfeedEntries.
        /// </summary>
        public virtual void RemoveItemFromNewsfeedEntries(NewsfeedEntry item)
        {
            // Once this newsfeed is deleted, removals are ignored;
            // InternalRemoveItemFromNewsfeedEntries ignores them as well.
            if (IsEntityDeleted)
            {
                return;
            }

            if (item.IsEntityDeleted)
            {
                // This Entity is aggregating with optional cardinality, 
                // but the child entity is being deleted; perform cleanup internally
                InternalRemoveItemFromNewsfeedEntries(item);
                return;
            }
            // Otherwise the link is cleared only if the item points at this newsfeed; an item that
            // belongs to another newsfeed is left alone.
            if (item.Newsfeed == this)
            {
                item.Newsfeed = null;
            }
        }

        /// <summary>
        /// Internal only. This method must not be invoked directly without taking additional precautions.
        /// It only removes the item from the internal collection unless this entity is deleted.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromNewsfeedEntries(NewsfeedEntry item)
        {
            if (!IsEntityDeleted)
            {
                _newsfeedEntries.Remove(item);
            }
        }



        #endregion
        #region DatabaseUser
        #region DatabaseUser DatabaseUser

        private DatabaseUser _databaseUser;

        /// <summary>
        /// Same lazy-proxy unwrapping as the entries getter, so callers get the loaded DatabaseUser
        /// rather than the proxy.
        /// </summary>
        public virtual DatabaseUser DatabaseUser
        {
            get
            {
                INHibernateProxy proxy = _databaseUser as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();
                    return (DatabaseUser)initializer.GetImplementation();
                }
                return _databaseUser;
            }
            set
            {
				// After deletion has begun, assignments are ignored, so OnDelete has to clear the
				// field directly.
				if (IsEntityDeleted)
				{
					return;
				}
                if (_databaseUser == value)
                {
                    return;
                }
                // The old user is detached before the field changes. The field is assigned before
                // value.SetNewsfeed(this) is called, so if that call reaches SetDatabaseUser with
                // the same user, the check against _databaseUser finds no change and returns.
                if (_databaseUser != null)
                {
                    _databaseUser.SetNewsfeed(null);
                }
                _databaseUser = value;
                if (value != null)
                {
                    value.SetNewsfeed(this);
                }
            }
        }

        /// <summary>
        /// Internal only. This method must not be invoked directly without taking additional precautions.
        /// This method exists to be used by SetNewsfeed on the associated entity.
        /// </summary>
        protected internal virtual void SetDatabaseUser(DatabaseUser item)
        {
            // A null argument clears only this side and does not notify the old user.
            if (item == null)
            {
                _databaseUser = null;
            }
            else if (item != _databaseUser)
            {
                DatabaseUser oldItem = _databaseUser;
                _databaseUser = item;
                // The old user is told to drop this newsfeed only while it is not deleted and
                // still points here. This stops a user that has already moved to another newsfeed
                // from being cleared by mistake.
                if (oldItem != null && !oldItem.IsEntityDeleted)
                {
                    // Equals returns false for a null Newsfeed, so a user with no newsfeed is left
                    // untouched.
                    if (this.Equals(oldItem.Newsfeed))
                    {
                        oldItem.SetNewsfeed(null);
                    }
                }
            }
        }
        #endregion
        #endregion

        #endregion

        #region Persistent entity related implementation

		/// <summary>
		/// Two unsaved instances (Version 0) are equal only when they are the same object;
		/// otherwise the Ids decide.
		/// </summary>
		public override bool Equals(object obj)
		{
			Newsfeed other = obj as Newsfeed;
			if ((object)other == null)
			{
				return false;
			}

			if (this.IsEntityTransient && other.IsEntityTransient)
			{
				// Casting one side to object makes this a reference comparison and avoids
				// re-entering the overloaded operator.
				return this == (object)other;
			}
			return Id == other.Id;
		}

		public static bool operator ==(Newsfeed item1, Newsfeed item2)
		{
			// Null-safe: two nulls are equal, a single null is unequal, and otherwise Equals
			// decides.
			return (object)item1 != null ? item1.Equals(item2) : (object)item2 == null;
		}

		public static bool operator !=(Newsfeed item1, Newsfeed item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Hashes the full type name plus the Id, e.g. Id 7 hashes the string ending in
			// "Newsfeed|7". Every instance with Id 0 shares one hash.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.Newsfeed|" + Id.ToString()).GetHashCode();
		}

		/// <summary>
		/// The state properties split Version by sign, so exactly one of them is true at any time.
		/// </summary>
		public virtual bool IsEntityTransient
		{
			get
			{
				return Version == 0;
			}
		}

		public virtual bool IsEntityPersistent
		{
			get
			{
				return Version > 0;
			}
		}

		public virtual bool IsEntityDeleted
		{
			get
			{
				return Version < 0;
			}
		}

		/// <summary>
		/// Each lifecycle callback first remembers the calling session for the hooks, handlers and
		/// Remove.
		/// </summary>
		void ILifecycle.OnLoad(ISession s, object id)
		{
			if (_session != s)
			{
				_session = s;
			}
			OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if (_session != s)
			{
				_session = s;
			}
			OnSave();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if (_session != s)
			{
				_session = s;
			}
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if (_session != s)
			{
				_session = s;
			}
			long previousVersion = _version;
			// IsEntityDeleted becomes true before OnDelete runs, which turns off the DatabaseUser
			// setter and the removal of entries during cleanup. If validation or a handler throws,
			// the previous version is restored and the exception passes on.
			_version = -1;
			try
			{
				OnDelete();
			}
			catch
			{
				_version = previousVersion;
				throw;
			}
			return LifecycleVeto.NoVeto;
		}

        protected NHibernate.ISession _session;
        #endregion


        #region Validation
        /// <summary>
        /// Static, so one multicast delegate serves every Newsfeed. Add and Remove combine or strip
        /// a handler, and the setter publishes the result through Interlocked.Exchange; the other
        /// handler groups work the same way.
        /// </summary>
        private static Func<Newsfeed, ISession, string> _validationMethod;

        public static Func<Newsfeed, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        public static void AddValidationMethod(Func<Newsfeed, ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<Newsfeed, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }
        #endregion

        #region DeletedMethod
        private static Action<ISession, Newsfeed> _deletedMethod;

        public static Action<ISession, Newsfeed> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<ISession, Newsfeed> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, Newsfeed> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        #endregion

        #region SavedMethod
        private static Action<ISession, Newsfeed> _savedMethod;

        public static Action<ISession, Newsfeed> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<ISession, Newsfeed> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<ISession, Newsfeed> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        #endregion

        #region UpdatedMethod
        private static Action<ISession, Newsfeed, string> _updatedMethod;

        public static Action<ISession, Newsfeed, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<ISession, Newsfeed, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, Newsfeed, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Passes _session, which stays null until a lifecycle callback has run, so handlers may
        /// receive a null session.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);

        }
        #endregion

		void IValidatable.Validate()
		{
			Validate();
		}

		protected virtual void OnLoad()
		{
		}

		protected virtual void OnSave()
		{
			// The identifiers are filled in before SavedMethod runs, so handlers see the final
			// Uuid and Cuid. For example, with both empty, a fresh Guid G becomes both values.
			if (_uuid == System.Guid.Empty)
			{
				_uuid = System.Guid.NewGuid();
			}
			if (_cuid == System.Guid.Empty)
			{
				_cuid = _uuid;
			}
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		protected virtual void OnUpdate()
		{
		}

		protected virtual void OnDelete()
		{
			// Validation runs before any handler and before the user link is cleared, so a failing
			// validator leaves the associations intact.
			Validate();
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// This uses the field rather than the DatabaseUser setter, because the setter returns
			// early once the entity is marked deleted. A user that is itself being deleted is not
			// called back; the local field is cleared in either case.
			if (this._databaseUser != null)
			{
				if (!this._databaseUser.IsEntityDeleted)
				{
					this._databaseUser.SetNewsfeed(null);
				}
			}
			this._databaseUser = null;
		}

		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string message = string.Empty;
				// Runs each validator separately and joins their results. Results "" and "X" give
				// "X" and throw; "A" and "B" give "A", a line break and "B"; if every result is
				// empty, nothing is thrown.
				foreach (Func<Newsfeed, ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<Newsfeed, ISession, string>>())
				{
					// The messages are joined with a line break between them.
					message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + validationMethod(this, _session);
				}
				if (!string.IsNullOrEmpty(message))
				{
					throw new ValidationFailure(message);
				}
			}
		}

		/// <summary>
		/// Initiate delete from the persistent store if the entity is persistent.
		/// </summary>
		public virtual void Remove()
		{
			// Only a stored entity is deleted; a transient or already deleted one is ignored.
			// _session is set only by the lifecycle callbacks, hence the explicit check.
			if (IsEntityPersistent)
			{
				if (_session == null)
				{
					throw new Exception("_session is null.");
				}

				_session.Delete(this);
			}
		}

		

        #region Attributes

		private System.DateTime _firstRetrievalOfNewsfeed;
		public virtual System.DateTime FirstRetrievalOfNewsfeed 
		{
			get
			{
				return _firstRetrievalOfNewsfeed;
			}
			// Notifies UpdatedMethod on every assignment, with no check for an unchanged value.
			set
			{
				_firstRetrievalOfNewsfeed = value;
				InvokeUpdatedMethods("FirstRetrievalOfNewsfeed");
			}
		}

		private bool _showLatestUnseenEntryOnStartUp;
		public virtual bool ShowLatestUnseenEntryOnStartUp 
		{
			get
			{
				return _showLatestUnseenEntryOnStartUp;
			}
			// Like the other flag, this notifies UpdatedMethod on each assignment, even when the
			// value is the same.
			set
			{
				_showLatestUnseenEntryOnStartUp = value;
				InvokeUpdatedMethods("ShowLatestUnseenEntryOnStartUp");
			}
		}

        #endregion

    }
}
