using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

using Ixtevo.RiaFramework.RiaEntityAttributes;

using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// NHibernate mapped entity class
    /// </summary>
    [SemanticEntityName("ChatUser")]
    public class ChatUser : ILifecycle, IValidatable
    {
        /// <summary>
        /// Unsaved instance definition used by NHibernate (ILifecycle)
        /// </summary>
        private static readonly long _UnsavedValue = 0;

        #region Fields
        private long _id = 0;
        /// <summary>
        /// Same lifecycle encoding as Chat: 0 means transient, above 0 means persistent, and -1
        /// means deleted.
        /// </summary>
        private long _version = _UnsavedValue;
        private int _semanticVersion = 0;

        private System.Guid _uuid = System.Guid.Empty;
        private bool _stub = false;
        private System.Guid _ouid = System.Guid.Empty;
        /// <summary>
        /// Filled from Uuid on the first save when still empty.
        /// </summary>
        private System.Guid _cuid = System.Guid.Empty;
        private DatabaseUser _databaseUser;
        /// <summary>
        /// Changed only through the Chat property, which keeps the owning chat's ChatUsers list in
        /// step.
        /// </summary>
        private Chat _chat;

        protected NHibernate.ISession _session;
        #endregion

        #region constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public ChatUser()
        {
        }

        #endregion

        /// <summary>
        /// Primary key
        /// </summary>
        public virtual long Id   
        {
            get
            {
                return _id;
            }
        }



        /// <summary>
        /// Version used for optimistic locking and serialization test for concurrency control
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get
            {
                return _version;
            }
        }

        /// <summary>
        /// Raises SemanticVersion by one. The lifecycle state stays as it is.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;  
        }

        /// <summary>
        /// Version used for optimistic locking and semantic serialization test for concurrency control
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get
            {
                return _semanticVersion;
            }
        }

        /// <summary>
        /// Marks if item has been loaded incompletely from database (as part of relationship prefetching)
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Uuid
        {
            get { return _uuid; }
            set
            {
                if (_uuid == value)
                {
                    return;
                }

                _uuid = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Ouid
        {
            get { return _ouid; }
            set
            {
                if (_ouid == value)
                {
                    return;
                }

                _ouid = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if (_cuid == value)
                {
                    return;
                }

                _cuid = value;
            }
        }



        /// <summary>
        /// Access property for DatabaseUser item.
        /// </summary>
        public virtual DatabaseUser DatabaseUser
        {
            get
            {
                // Unwraps a lazy proxy, forcing a load when needed, so callers always get the real
                // DatabaseUser.
                if (_databaseUser is INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer li = ((INHibernateProxy)_databaseUser).HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (DatabaseUser)li.GetImplementation();
                }
                return _databaseUser;
            }
            set
            {
                // Only the reference changes. No updated hook fires for this link.
                if (!ReferenceEquals(_databaseUser, value))
                    _databaseUser = value;
            }
        }




        /// <summary>
        /// Access property for Chat item.
        /// </summary>
        public virtual Chat Chat
        {
            get 
            {
                // Unwraps a lazy proxy, forcing a load when needed, so callers get the real Chat.
                if (_chat is INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer li = ((INHibernateProxy)_chat).HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (Chat)li.GetImplementation();
                }
                return _chat;
            }
            set
            {
                // Uses Chat's == operator, so a different instance with the same saved Id counts
                // as unchanged and the lists are left alone.
                if (_chat != value) {

                    // The order matters: the old chat drops this item before the field moves, and
                    // the new chat adds it afterwards, so the item is never listed under both.
                    if (_chat != null)
                        _chat.InternalRemoveItemFromChatUsers(this);
                    _chat = value;
                    // Setting null only detaches the item. Nothing is added anywhere.
                    if (_chat != null)
                        _chat.InternalAddItemToChatUsers(this);
                }
            }
        }


        #region Overridden functions
        /// <summary>
        /// Overridden equals. Two transient instances are equal when their references are equal.
        /// For all other cases the Id comparison is used.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            ChatUser comp = obj as ChatUser;
            if ((object)comp == null)
            { //null or different type
                return false;
            }

            // Two unsaved instances compare by reference. Otherwise the Ids decide.
            if (IsEntityTransient && comp.IsEntityTransient)
            {
                return ReferenceEquals(this, comp);
            }


            return this.Id == comp.Id;
        }

        /// <summary>
        /// Unique instance identifier
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        public static bool operator ==(ChatUser item1, ChatUser item2)
        {
            // Handles null on either side without calling Equals on null.
            return null != (object)item1 ? item1.Equals(item2) : null == (object)item2;
        }

        /// <summary>
        /// Unique instance identifier
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        public static bool operator !=(ChatUser item1, ChatUser item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Optimized since identifier don't cumulitve modification
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash comes from the Id alone, for example "…Entities.ChatUser|7". All unsaved
            // members share the hash for Id 0.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ChatUser|" + Id).GetHashCode();
        }
        #endregion

        #region ILifecycle Members
        /// <summary>
        /// Tells given item is transient (Not saved) when the version is the same as the used value.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsEntityTransient
        {
            get
            {
                // Relies on _UnsavedValue being 0.
                return Version == 0;
            }
        }

        /// <summary>
        /// Tells given item is persitent when the version is higher than the empty one.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsEntityPersistent
        {
            get
            {
                return Version > 0;
            }
        }

        /// <summary>
        /// Tells given item is deleted.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsEntityDeleted
        {
            get
            {
                return Version < 0;
            }
        }

        /// <summary>
        /// Each callback adopts the current session before the overridable handler runs.
        /// </summary>
        void ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnSave();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // Set before OnDelete, so the unlinking there already sees this member as deleted.
            long previousVersion = _version;
            _version = -1; // cause we're deleted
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
        #endregion

        #region Static event methods, triggered by applications
        /// <summary>
        /// Static, so the hooks apply to every ChatUser and are separate from the Chat hooks.
        /// </summary>
        private static Func<ChatUser, ISession, string> _validationMethod = null;
        /// <summary>
        /// Returns the list of subscribed methods.
        /// </summary>
        /// <value></value>
        public static Func<ChatUser, ISession, string> ValidationMethod
        {
            get { return ChatUser._validationMethod; }
            // Replaces the whole delegate list in one swap.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// New validation method subscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void AddValidationMethod(Func<ChatUser, ISession, string> validationMethod)
        {
            // A null current list counts as empty.
            ValidationMethod = (Func<ChatUser, ISession, string>)Delegate.Combine(ChatUser.ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Already subscribed validation method unsubscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void RemoveValidationMethod(Func<ChatUser, ISession, string> validationMethod)
        {
            // Removing a delegate that was never added leaves the list unchanged.
            ValidationMethod = (Func<ChatUser, ISession, string>)Delegate.Remove(ChatUser.ValidationMethod, validationMethod);
        }

        private static Action<ISession, ChatUser> _deletedMethod = null;
        /// <summary>
        /// Returns the list of subscribed methods.
        /// </summary>
        /// <value></value>
        public static Action<ISession, ChatUser> DeletedMethod
        {
            get { return ChatUser._deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// New deleted method subscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void AddDeletedMethod(Action<ISession, ChatUser> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ChatUser>)Delegate.Combine(ChatUser.DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Already subscribed deleted method unsubscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void RemoveDeletedMethod(Action<ISession, ChatUser> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ChatUser>)Delegate.Remove(ChatUser.DeletedMethod, deletedMethod);
        }

        private static Action<ISession, ChatUser, string> _updatedMethod = null;
        /// <summary>
        /// Returns the list of subscribed methods.
        /// </summary>
        /// <value></value>
        public static Action<ISession, ChatUser, string> UpdatedMethod
        {
            get { return ChatUser._updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// New updated method subscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void AddUpdatedMethod(Action<ISession, ChatUser, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ChatUser, string>)Delegate.Combine(ChatUser.UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Already subscribed updated method unsubscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void RemoveUpdatedMethod(Action<ISession, ChatUser, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ChatUser, string>)Delegate.Remove(ChatUser.UpdatedMethod, updatedMethod);
        }

        private static Action<ISession, ChatUser> _savedMethod = null;
        /// <summary>
        /// Returns the list of subscribed methods.
        /// </summary>
        /// <value></value>
        public static Action<ISession, ChatUser> SavedMethod
        {
            get { return ChatUser._savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// New saved method subscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void AddSavedMethod(Action<ISession, ChatUser> savedMethod)
        {
            SavedMethod = (Action<ISession, ChatUser>)Delegate.Combine(ChatUser.SavedMethod, savedMethod);
        }
        /// <summary>
        /// Already subscribed saved method unsubscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void RemoveSavedMethod(Action<ISession, ChatUser> savedMethod)
        {
            SavedMethod = (Action<ISession, ChatUser>)Delegate.Remove(ChatUser.SavedMethod, savedMethod);
        }
        #endregion

        #region IValidatable Members
        void IValidatable.Validate()
        {
            Validate();
        }

        #endregion

        #region Event methods called by internal methods
        /// <summary>
        /// This method is called by ILivecycle.OnLoad, after entity has been loaded.
        /// </summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// This method is called by ILivecycle.OnSave, when a transient entity has been made persistent after saved/replicate.
        /// </summary>
        protected virtual void OnSave()
        {

            // A preset Uuid is kept. Only an empty one is generated.
            if (_uuid == System.Guid.Empty)
            {
                _uuid = System.Guid.NewGuid();

            }


            // Runs after the Uuid step, so it never copies an empty Guid.
            if (_cuid == System.Guid.Empty)
            {
                _cuid = _uuid;
            }
            // Saved hooks see the final Uuid and Cuid.
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }


        }

        /// <summary>
        /// This method is called by ILivecycle.OnUpdate, after entity has been updated, but not persisted in the database.
        /// </summary>
        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// This method is called by ILivecycle.OnDelete, after entity has been deleted.
        /// </summary>
        protected virtual void OnDelete()
        {
            // A ValidationFailure here leaves the deleted hooks uncalled and the links below
            // uncleared.
            Validate();
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }




            // Unlinking runs after the hooks, so they still see the chat and the user. Through the
            // Chat setter, this also drops the member from a chat that is not deleted.
            this.Chat = null;
            // Only clears the reference. No hook fires.
            this.DatabaseUser = null;
        }

        /// <summary>
        /// This method is called by ILifecycle.Validate, to validate the entity logically.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string message = string.Empty;
                // Each subscriber is called on its own so that every message is kept. A null or
                // empty return counts as a pass.
                foreach (Func<ChatUser, ISession, string> del in ValidationMethod.GetInvocationList().Cast<Func<ChatUser, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    message += (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + del(this, _session);
                }
                // Any non-empty text fails the validation.
                if (!string.IsNullOrEmpty(message))
                {
                    // Validation failed, throw validation exception to terminate current activity.
                    throw new ValidationFailure(message);
                }
            }

        }
        #endregion

        #region Logical Delete From Elements-list.

        /// <summary>
        /// Marks the instance as deleted. This method is virtual so one may override ways to soft (logically) deleted so it won't appear in PersistentEntities. 
        /// </summary>
        public virtual void Remove()
        {
            // Avoid double deletion.
            if (IsEntityPersistent)
            {
                // Only persistent members reach this check. Transient and deleted ones return
                // without doing anything.
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }

                _session.Delete(this);
            }
        }
        #endregion
        #region Additional Properties

        /// <summary>
        /// Null means the member has never cleared this chat.
        /// </summary>
        private DateTime? _chatClearedDate = null;
		
        [TimeFormat(TimeFormatKind.Local)]

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]

        public virtual DateTime? ChatClearedDate
        {
            get { return _chatClearedDate; }
            set
            {
        	    // Stored as given, with no check against earlier values. The hooks fire on every
        	    // set.
        	    _chatClearedDate = value;
                InvokeUpdatedMethods("ChatClearedDate");

            }
        }
		
		        /// <summary>
		        /// Stored on the member separately from DatabaseUser and never refreshed from it in
		        /// this class.
		        /// </summary>
		        private string _databaseUserFullName = null;
		
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]

        public virtual string DatabaseUserFullName
        {
            get { return _databaseUserFullName; }
            set
            {
        	    _databaseUserFullName = value;
                InvokeUpdatedMethods("DatabaseUserFullName");

            }
        }
		
		        /// <summary>
		        /// Kept separately from DatabaseUser, like DatabaseUserFullName.
		        /// </summary>
		        private string _databaseUserInitials = null;
		
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]

        public virtual string DatabaseUserInitials
        {
            get { return _databaseUserInitials; }
            set
            {
        	    _databaseUserInitials = value;
                InvokeUpdatedMethods("DatabaseUserInitials");

            }
        }
		
		        private byte[] _photo = null;
		
        [ByteArrayFormat("Image")]

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]

        public virtual byte[] Photo
        {
            get { return _photo; }
            set
            {
        	    // The array is stored as given.
        	    _photo = value;
                InvokeUpdatedMethods("Photo");

            }
        }
		
		        /// <summary>
		        /// A per-member flag. Setting it does not delete the ChatUser or the Chat.
		        /// </summary>
		        private bool _hasChatDeleted = false;
		
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]

        public virtual bool HasChatDeleted
        {
            get { return _hasChatDeleted; }
            set
            {
        	    _hasChatDeleted = value;
                InvokeUpdatedMethods("HasChatDeleted");

            }
        }		
        #endregion
        
        #region Invoke Events


        /// <summary>
        /// Invokes list of "updated" event methods subscribed.
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // The session passed to the hooks is null until the first lifecycle callback.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
        }


        #endregion
    }
}
