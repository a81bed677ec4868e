/*
 * Message is a persisted entity that takes part in NHibernate's classic lifecycle and validation
 * callbacks, and NotificationMessage derives from it. Each property setter stores its value, and
 * most of them then report the property name to the static updated handlers. When the session
 * saves, updates or deletes the entity, the explicit ILifecycle methods first remember the
 * session. They then call the overridable OnSave, OnUpdate or OnDelete hook. OnSave fills in
 * missing identifiers, and OnDelete runs validation and the deleted handlers. Validation, save,
 * delete and update handlers sit in static multicast delegates, so they are shared by every
 * instance of a type, and NotificationMessage keeps a second, separate set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    // Entity with a surrogate Id and a Version whose sign marks transient (0), persistent (above
    // 0) or deleted (below 0). A Guid Uuid and Cuid are assigned on first save, and child status
    // rows are managed through paired public and internal add/remove methods.
    [SemanticEntityName("Message")]
    #region Class Message
    public class Message : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable
    {
        #region Constructor
        public Message()
        {
        }
        #endregion

        #region Entity Properties


        #region Id
        //Backing field.
        private long _id;
        
        /// <summary>
        /// Has no setter, so the value only changes when something writes _id directly. Equals and
        /// GetHashCode depend on it.
        /// </summary>
        public virtual long Id
        {
            get 
			{
                // Direct read is allowed only in the ID property (NHibernate convention).
                return _id;
            }
        }
        #endregion

        #region Version
        //Backing field.
        private long _version;
        
        /// <summary>
        /// Read-only here. Its sign drives IsEntityTransient, IsEntityPersistent and
        /// IsEntityDeleted, and OnDelete sets _version to -1 while the delete runs.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get 
			{
                // Direct read is allowed only in the VERSION property (NHibernate convention).
                return _version;
            }
        }
        #endregion

        #region SemanticVersion
        //Backing field.
        private int _semanticVersion;
        
        /// <summary>
        /// Increments the counter exposed through SemanticVersion. It fires no updated handler and
        /// does not touch Version.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }
        /// <summary>
        /// Exposed only within the assembly and to subclasses. The only code here that changes it
        /// is Touch.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get 
			{
                // Direct read is allowed only in the SEMANTICVERSION property (NHibernate convention).
                return _semanticVersion;
            }
        }
        #endregion

        #region EntityTypeName
        //Backing field.
        private string _entityTypeName;
        
        /// <summary>
        /// Has no setter. OnSave and OnUpdate write the runtime class name into the field, for
        /// example "NotificationMessage" for the subtype, but only while the entity is not yet
        /// persistent.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string EntityTypeName
        {
            get 
			{
                // Direct read is allowed only in the ENTITYTYPENAME property (NHibernate convention).
                return _entityTypeName;
            }
        }
        #endregion

        #region Stub
        //Backing field.
        private bool _stub;
        
        /// <summary>
        /// The setter assigns without comparing first and raises no updated notification, unlike
        /// Content or SendDate.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get 
			{
                return _stub;
            }
            set 
			{
				bool newValue = value;


				_stub = newValue;
			}
        }
        #endregion

        #region Uuid
        //Backing field.
        private Guid _uuid;
        
        /// <summary>
        /// OnSave fills this with a new Guid when it is still Guid.Empty, so a value set before the
        /// first save is kept.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid
        {
            get 
			{
                return _uuid;
            }
            set 
			{
				Guid newValue = value;
				// Assigning the same Guid again is a no-op. In any case this setter fires no
				// updated handlers.
				if (_uuid == newValue)
					return;

				_uuid = newValue;
			}
        }
        #endregion

        #region Content
        //Backing field.
        private string _content;
        
        [LargeTextFormat("Undefined")]
        public virtual string Content
        {
            get
            {
                return _content;
            }
            set
            {
                var newValue = value;
                // The value is stored and handlers are notified even when it equals the old
                // content, so every assignment produces an update notification.
                _content = newValue;
                // Calls the virtual InvokeUpdatedMethods, so on a NotificationMessage both the
                // subtype's handlers and the Message handlers receive "Content".
                InvokeUpdatedMethods("Content");
            }
        }
        #endregion

        #region Ouid
        //Backing field.
        private Guid _ouid;
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Ouid
        {
            get 
			{
                return _ouid;
            }
            set 
			{
				Guid newValue = value;
				if (_ouid == newValue)
					return;

				_ouid = newValue;
			}
        }
        #endregion

        #region SendDate
        //Backing field.
        private DateTime _sendDate;
        
        /// <summary>
        /// Like Content, the setter stores and notifies on every assignment, including an
        /// assignment of the same date.
        /// </summary>
        [TimeFormat(TimeFormatKind.Local)]
        public virtual DateTime SendDate
        {
            get 
			{
                return _sendDate;
            }
            set 
			{
				DateTime newValue = value;

				_sendDate = newValue;
                InvokeUpdatedMethods("SendDate");
			}
        }
        #endregion

        #region Cuid
        //Backing field.
        private Guid _cuid;
        
        /// <summary>
        /// If this is still Guid.Empty when OnSave runs, it is set equal to Uuid, so a new entity
        /// with no explicit Cuid ends up with Cuid == Uuid.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Cuid
        {
            get 
			{
				return _cuid;
            }
            set 
			{
				Guid newValue = value;
				if (_cuid == newValue)
					return;

				_cuid = newValue;
			}
        }
        #endregion
        #region SharedElement
        //Backing field.
        private IElement _sharedElement;
        
        /// <summary>
        /// Lazy reference to an IElement. The getter returns the real implementation rather than an
        /// NHibernate proxy, so callers can type-test the result.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IElement SharedElement
        {
            get
            {
                // If the stored reference is a lazy-loading proxy, it is initialized on demand and
                // the unwrapped target is returned. Reading this property can therefore hit the
                // database.
                var proxy = _sharedElement as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
			        var initializer = proxy.HibernateLazyInitializer;
			        if (initializer.IsUninitialized)
			            initializer.Initialize();
			        return (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)initializer.GetImplementation();
                }
                else
                {
                    return _sharedElement;
                }
            }
            set
            {
                // IElement is an interface type, so this is a reference comparison. No updated
                // handler is fired for this property, unlike the raw SharedElement* string
                // properties.
                if (_sharedElement != value)
                {
                    _sharedElement = value;

                }
            }
        }
        #endregion
        #region ReceivingUserMessageNotificationStatus
        //Backing field.
        private IList<Ixtevo.Objectif.Components.EntityComponent.Entities.ReceivingUserMessageNotificationStatus> _receivingUserMessageNotificationStatus = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.ReceivingUserMessageNotificationStatus>();
        
        /// <summary>
        /// Each read builds a new snapshot list in which every proxied child is initialized and
        /// unwrapped. Changes to the returned collection are not possible, and later changes to the
        /// entity do not appear in an already obtained snapshot.
        /// </summary>
        public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.ReceivingUserMessageNotificationStatus> ReceivingUserMessageNotificationStatus
        {
            get
            {
		        // Iterating by index over the backing list initializes each uninitialized proxy
		        // one by one. With N lazy children, a single read can trigger N loads.
		        var forSubscriber = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.ReceivingUserMessageNotificationStatus>();
		        for (int i = 0; i < _receivingUserMessageNotificationStatus.Count; i++)
		        {
			        var value = _receivingUserMessageNotificationStatus[i];
			        var valueAsProxy = value as NHibernate.Proxy.INHibernateProxy;
			        if (valueAsProxy != null)
			        {
				        var initializer = valueAsProxy.HibernateLazyInitializer;
				        if (initializer.IsUninitialized)
					        initializer.Initialize();
				        value = (Ixtevo.Objectif.Components.EntityComponent.Entities.ReceivingUserMessageNotificationStatus)initializer.GetImplementation();
			        }
					forSubscriber.Add(value);
				}
		        return new ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.ReceivingUserMessageNotificationStatus>(forSubscriber);
            }
        }
        #endregion
		#endregion

        #region Object overrides

        /// <summary>
        /// Identity rule: two transient entities (both Version 0) are equal only if they are the
        /// same object. Otherwise they are compared by Id. Because the cast is to Message, a
        /// Message and a NotificationMessage with the same Id compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as Message;
            if ((object)item == null)
                return false;

            // If only one side is transient, the comparison falls through to Id. A new object with
            // Id 0 is therefore compared by Id against the persistent one.
            if (this.IsEntityTransient && item.IsEntityTransient)
                return object.ReferenceEquals(this, item);
            else
                return this.Id == item.Id;
        }

        public static bool operator ==(Message item1, Message item2)
        {
            // Null-safe: two nulls are equal, and a null left side is equal only to a null right
            // side. Otherwise the call goes to the virtual Equals.
            return ((object)item1 != null) ? item1.Equals(item2) : ((object)item2 == null);
        }

        public static bool operator !=(Message item1, Message item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Hashes a string such as
            // "Ixtevo.Objectif.Components.EntityComponent.Entities.Message|42". The hash therefore
            // changes if Id changes after the object was put into a hashed collection. It uses the
            // Message name even for subclasses, which keeps it consistent with Equals.
            return System.String.Concat("Ixtevo.Objectif.Components.EntityComponent.Entities.Message", "|", Id.ToString()).GetHashCode();
        }
        #endregion

        #region Validation

        #region IsEntityTransient
        /// <summary>
        /// Version 0 means the entity has not been saved yet. Equals and OnSave/OnUpdate use this
        /// state.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get 
			{
                return (this.Version == 0);
            }
        }
        #endregion

        #region IsEntityPersistent
        public virtual bool IsEntityPersistent
        {
            get 
			{
                return (this.Version > 0);
            }
        }
        #endregion

        #region IsEntityDeleted
        /// <summary>
        /// True only while Version is negative, which OnDelete sets before running the delete
        /// hooks. The child removal methods check it to skip collection changes.
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            get 
			{
                return (this.Version < 0);
            }
        }
        #endregion
        #endregion

        #region NH Lifecycle implementation

        /// <summary>
        /// Session last handed in by NHibernate through a lifecycle callback. It is null until the
        /// first OnLoad, OnSave, OnUpdate or OnDelete. Remove, GetSharedElementAs and all handlers
        /// depend on it.
        /// </summary>
        protected NHibernate.ISession _session;
        
        /// <summary>
        /// Every lifecycle entry point first records the calling session, so the hooks and handlers
        /// below always see the current one.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            if (!object.ReferenceEquals(_session, s))
                _session = s;
            OnLoad();
        }

        /// <summary>
        /// Always returns NoVeto. A save is stopped only by an exception thrown from OnSave or a
        /// SavedMethod handler.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (!object.ReferenceEquals(_session, s))
                _session = s;
            OnSave();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if (!object.ReferenceEquals(_session, s))
                _session = s;
            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if (!object.ReferenceEquals(_session, s))
                _session = s;
            // The version is set to -1 before OnDelete, so that IsEntityDeleted is true inside the
            // hook. This makes RemoveItemFrom... and the internal remove leave the child list
            // alone during the delete.
            long previousVersion = _version;
            _version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                // If any delete hook throws, the old version is put back so the entity is not left
                // marked as deleted, and the exception is rethrown unchanged.
                _version = previousVersion;
                throw;
            }
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        #region Validation handling

        /// <summary>
        /// Static, so one multicast chain is shared by all Message instances. Each handler returns
        /// a message, and Validate treats a non-empty joined result as failure.
        /// </summary>
        private static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.Message, NHibernate.ISession, string> _validationMethod;
        public static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.Message, NHibernate.ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The swap itself is atomic. Add and Remove still read the old chain first and
                // then write the combined one.
                Interlocked.Exchange<Func<Ixtevo.Objectif.Components.EntityComponent.Entities.Message, NHibernate.ISession, string>>(ref _validationMethod, value);
            }
        }

        public static void AddValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.Message, NHibernate.ISession, string> validationMethod)
        {
            // Combining delegates appends the handler. Adding the same handler twice makes it run
            // twice.
            ValidationMethod = ValidationMethod + validationMethod;
        }

        public static void RemoveValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.Message, NHibernate.ISession, string> validationMethod)
        {
            // Removes the last matching occurrence. A handler that is not in the chain leaves it
            // unchanged, and removing the only one leaves null.
            ValidationMethod = ValidationMethod - validationMethod;
        }
        #endregion

        /// <summary>
        /// Called from OnDelete after validation succeeds, with the session and the entity about to
        /// be deleted.
        /// </summary>
        private static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message> _deletedMethod;
        public static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                Interlocked.Exchange<Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message>>(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message> deletedMethod)
        {
            DeletedMethod = DeletedMethod + deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message> deletedMethod)
        {
            DeletedMethod = DeletedMethod - deletedMethod;
        }

        /// <summary>
        /// Receives the session, the entity and the property name, and is called by
        /// InvokeUpdatedMethods from the notifying setters.
        /// </summary>
        private static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message, string> _updatedMethod;
        public static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange<Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message, string>>(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod + updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod - updatedMethod;
        }

        /// <summary>
        /// Called at the end of OnSave, after the identifiers have been filled in.
        /// </summary>
        private static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message> _savedMethod;
        public static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange<Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message>>(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message> savedMethod)
        {
            SavedMethod = SavedMethod + savedMethod;
        }

        public static void RemoveSavedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.Message> savedMethod)
        {
            SavedMethod = SavedMethod - savedMethod;
        }
        #endregion

        #region NH IValidatable implementation

        /// <summary>
        /// NHibernate's validation callback is routed to the public virtual Validate, so
        /// NotificationMessage's override also runs here.
        /// </summary>
        void NHibernate.Classic.IValidatable.Validate()
        {
            Validate();
        }

        #endregion

        #region Raw property access

        /// <summary>
        /// Denormalized copy of a SharedElement detail kept as a plain column. Every assignment
        /// notifies the updated handlers, even if the value is unchanged.
        /// </summary>
        private string _sharedElementName;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string SharedElementName
        {
            get { return _sharedElementName; }
            set
            {
                var newValue = value;
                _sharedElementName = newValue;
                InvokeUpdatedMethods("SharedElementName");
            }
        }
        #endregion
        #region Raw property access

        /// <summary>
        /// Nullable, so null can stand for no shared element. Each assignment fires
        /// "SharedElementUuid".
        /// </summary>
        private Guid? _sharedElementUuid;
        public virtual Guid? SharedElementUuid
        {
            get { return _sharedElementUuid; }
            set
            {
                var newValue = value;
                _sharedElementUuid = newValue;
                InvokeUpdatedMethods("SharedElementUuid");
            }
        }
        #endregion
        #region Raw property access

        private string _sharedElementStereoTypeName;
        public virtual string SharedElementStereoTypeName
        {
            get { return _sharedElementStereoTypeName; }
            set
            {
                var newValue = value;
                _sharedElementStereoTypeName = newValue;
                InvokeUpdatedMethods("SharedElementStereoTypeName");
            }
        }
        #endregion
        #region Raw property access

        private string _sharedElementCurrentStateName;
        public virtual string SharedElementCurrentStateName
        {
            get { return _sharedElementCurrentStateName; }
            set
            {
                var newValue = value;
                _sharedElementCurrentStateName = newValue;
                InvokeUpdatedMethods("SharedElementCurrentStateName");
            }
        }
        #endregion
        #region Raw property access

        private string _sharedElementTargetStateName;
        public virtual string SharedElementTargetStateName
        {
            get { return _sharedElementTargetStateName; }
            set
            {
                var newValue = value;
                _sharedElementTargetStateName = newValue;
                InvokeUpdatedMethods("SharedElementTargetStateName");
            }
        }
        #endregion
        #region Raw property access

        private string _sharedElementOwnerName;
        public virtual string SharedElementOwnerName
        {
            get { return _sharedElementOwnerName; }
            set
            {
                var newValue = value;
                _sharedElementOwnerName = newValue;
                InvokeUpdatedMethods("SharedElementOwnerName");
            }
        }
        #endregion
        #region Raw property access

        /// <summary>
        /// Enum-valued property that follows the same store-then-notify pattern as the other raw
        /// properties.
        /// </summary>
        private ReasonForSendingSystemNotification _reasonForSendingNotification;
        public virtual ReasonForSendingSystemNotification ReasonForSendingNotification
        {
            get { return _reasonForSendingNotification; }
            set
            {
                var newValue = value;
                _reasonForSendingNotification = newValue;
                InvokeUpdatedMethods("ReasonForSendingNotification");
            }
        }
        #endregion


        #region Lifecycle Methods
		#region Overridable
		protected virtual void OnLoad()
		{
		}

		/// <summary>
		/// Default save behavior: name the type, ensure identifiers, then notify. Subclasses that
		/// override this must call base to keep the identifiers assigned.
		/// </summary>
		protected virtual void OnSave()
		{
			if (!this.IsEntityPersistent)
			{
				// Only set before the first persistence. A persistent entity keeps the type name
				// it was first saved with.
				_entityTypeName = this.GetType().Name;
			}
			if (_uuid == Guid.Empty)
			{
				// A caller-supplied Uuid wins. Only Guid.Empty is replaced with a new one.
				_uuid = Guid.NewGuid();
			}
			if (_cuid == Guid.Empty)
			{
				// Runs after the Uuid step, so _uuid is never empty here and Cuid inherits the
				// final Uuid.
				_cuid = _uuid;
			}
			// The handler chain sees the entity with Uuid, Cuid and EntityTypeName already set. An
			// exception here aborts the save.
			if (SavedMethod != null)
				SavedMethod(_session, this);
		}

		/// <summary>
		/// Does not assign identifiers or fire any handler. It only fills the type name if the
		/// entity is still not persistent.
		/// </summary>
		protected virtual void OnUpdate()
		{
			if (!this.IsEntityPersistent)
			{
				_entityTypeName = this.GetType().Name;
			}
		}

		/// <summary>
		/// Validation runs first, so a failing validator cancels the delete before any deleted
		/// handler runs. OnDelete's catch then restores the version.
		/// </summary>
		protected virtual void OnDelete()
		{
		    Validate();
		    if (DeletedMethod != null)
		        DeletedMethod(_session, this);
			// Clears the shared element reference last, after the handlers have had a chance to
			// read it.
			SharedElement = null;
		}

		/// <summary>
		/// Runs every validator in the chain even after one has returned a message, so all failures
		/// are reported together.
		/// </summary>
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
			    string validationMessage = string.Empty;
			    // Results are joined with Environment.NewLine. For example, validators returning
			    // "A" and "B" give "A\r\nB" on Windows. A null or empty result adds nothing while
			    // the message is still empty, but after a non-empty result it still appends a
			    // separator.
			    foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<Ixtevo.Objectif.Components.EntityComponent.Entities.Message, NHibernate.ISession, string>>())
			        validationMessage += (string.IsNullOrEmpty(validationMessage) ? "" : Environment.NewLine) + method(this, _session);
				// An all-empty result means valid. Any text throws ValidationFailure, which
				// NHibernate uses to reject the operation.
				if (!string.IsNullOrEmpty(validationMessage))
					throw new NHibernate.Classic.ValidationFailure(validationMessage);
			}
		}
		
		#endregion
		#endregion

        #region Remove
        /// <summary>
        /// Does nothing for transient or already deleted entities. A persistent entity is handed to
        /// its session for deletion, which drives the OnDelete path above.
        /// </summary>
        public virtual void Remove()
        {
            if (this.IsEntityPersistent)
            {
                // A persistent entity that has not been through any lifecycle callback has no
                // session, so it cannot delete itself.
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }
        #endregion


        #region Conversion functions
        
        /// <summary>
        /// Returns SharedElement typed as T, or default(T) when it is absent or of another type.
        /// Unlike the SharedElement getter, this reloads proxies through the session.
        /// </summary>
        public virtual T GetSharedElementAs<T>()
        {
            IElement item = _sharedElement;

            object forSubscriber = item;
            // A proxy is resolved by loading the id as T from the session and unproxying the
            // result. Without a session, the proxy itself is type-tested.
            if (item is NHibernate.Proxy.INHibernateProxy && _session != null)
            {
                // If no row of type T exists for that id, Get returns null, and the method returns
                // default(T).
                forSubscriber = _session.Get<T>(item.Id);
                if (forSubscriber != null)
                        forSubscriber = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(forSubscriber);
            }

            // The safe type test turns any mismatch into default(T) instead of an
            // InvalidCastException.
            return (forSubscriber is T) ? (T)forSubscriber : default(T);
        }
        
        #endregion
        
        #region Extra item handling
        #region AddItemToReceivingUserMessageNotificationStatus
        /// <summary>
        /// Does not touch the backing list. It only sets item.Message, and the list itself is
        /// changed only through InternalAddItemToReceivingUserMessageNotificationStatus.
        /// </summary>
        public virtual void AddItemToReceivingUserMessageNotificationStatus(Ixtevo.Objectif.Components.EntityComponent.Entities.ReceivingUserMessageNotificationStatus item)
        {
			// Skips the assignment if the item already points here, so repeated calls make no
			// further change.
			if (item.Message != this)
			{
				item.Message = this;
			}
		}

        /// <summary>
        /// Adds without a duplicate check, so each call appends the item again.
        /// </summary>
        protected internal virtual void InternalAddItemToReceivingUserMessageNotificationStatus(Ixtevo.Objectif.Components.EntityComponent.Entities.ReceivingUserMessageNotificationStatus item)
        {
            _receivingUserMessageNotificationStatus.Add(item);
        }
        #endregion
        #region RemoveItemFromReceivingUserMessageNotificationStatus
        /// <summary>
        /// Mirror of the add method. It detaches a live child by clearing its Message, and only
        /// edits the list directly when the child is already deleted.
        /// </summary>
        public virtual void RemoveItemFromReceivingUserMessageNotificationStatus(Ixtevo.Objectif.Components.EntityComponent.Entities.ReceivingUserMessageNotificationStatus item)
        {
			// While this message is being deleted, the whole collection goes with it, so no change
			// is made.
			if ( this.IsEntityDeleted )
			{
				// We can not handle any semantics on removal as the parent is to be removed.
				return;
			}
			if ( item.IsEntityDeleted )
			{
				// The child is removed, just update our collection.
				InternalRemoveItemFromReceivingUserMessageNotificationStatus(item);
				return;
			}
			// A child that belongs to another message is left unchanged.
			if (item.Message == this)
			{
				item.Message = null;
			}
		}

        /// <summary>
        /// Skipped while the parent is deleted, the same guard as in the public remove.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromReceivingUserMessageNotificationStatus(Ixtevo.Objectif.Components.EntityComponent.Entities.ReceivingUserMessageNotificationStatus item)
        {
            if (!(this.IsEntityDeleted))
                _receivingUserMessageNotificationStatus.Remove(item);
        }
        #endregion
		#endregion
        /// <summary>
        /// Virtual so that NotificationMessage can add its own handler chain. The null-conditional
        /// call makes an empty chain a no-op.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }
    }
    #endregion

    #region NotificationMessage class
    /// <summary>
    /// Subtype of Message with its own static handler chains that hide the base ones with new.
    /// Lifecycle events on an instance reach both sets.
    /// </summary>
    [SemanticEntityName("NotificationMessage")]
    public class NotificationMessage : Ixtevo.Objectif.Components.EntityComponent.Entities.Message
    {
        #region Lifecycle implementation

        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// base.OnSave has already run the Message SavedMethod chain. This line then runs the
        /// NotificationMessage chain, so a save fires both.
        /// </summary>
        protected override void OnSave()
        {
            base.OnSave();
            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// The subtype's deleted handlers run before base.OnDelete, and therefore before
        /// validation, the Message deleted handlers and the clearing of SharedElement.
        /// </summary>
        protected override void OnDelete()
        {
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
            base.OnDelete();
        }

        /// <summary>
        /// Base validators run first and throw on their own, so the subtype's validators run only
        /// when the Message validators all pass.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            
            
            if (ValidationMethod != null)
            {
                string validationMessage = string.Empty;
                // Here ValidationMethod resolves to the hiding static of NotificationMessage, so
                // this loop sees only validators registered on the subtype.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage, NHibernate.ISession, string>>())
                    validationMessage += (string.IsNullOrEmpty(validationMessage) ? "" : Environment.NewLine) + method(this, _session);
                if (!string.IsNullOrEmpty(validationMessage))
                    throw new NHibernate.Classic.ValidationFailure(validationMessage);
            }
        }

        #region Validation handling

        private static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage, NHibernate.ISession, string> _validationMethod;
        /// <summary>
        /// Hides Message.ValidationMethod. Handlers added through
        /// NotificationMessage.AddValidationMethod are kept separately and do not run for plain
        /// Message instances.
        /// </summary>
        public new static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage, NHibernate.ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                Interlocked.Exchange<Func<Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage, NHibernate.ISession, string>>(ref _validationMethod, value);
            }
        }

        public static void AddValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = ValidationMethod + validationMethod;
        }

        public static void RemoveValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = ValidationMethod - validationMethod;
        }
        #endregion

        private static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage> _deletedMethod;
        public new static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                Interlocked.Exchange<Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage>>(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage> deletedMethod)
        {
            DeletedMethod = DeletedMethod + deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage> deletedMethod)
        {
            DeletedMethod = DeletedMethod - deletedMethod;
        }

        private static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage, string> _updatedMethod;
        public new static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange<Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage, string>>(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod + updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod - updatedMethod;
        }

        private static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage> _savedMethod;
        public new static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange<Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage>>(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage> savedMethod)
        {
            SavedMethod = SavedMethod + savedMethod;
        }

        public static void RemoveSavedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.NotificationMessage> savedMethod)
        {
            SavedMethod = SavedMethod - savedMethod;
        }
        #endregion

        /// <summary>
        /// Fires the subtype's handlers first, then the Message handlers. Both receive the same
        /// property name and this instance.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);

            base.InvokeUpdatedMethods(propertyName);
        }
    }
    #endregion
}
