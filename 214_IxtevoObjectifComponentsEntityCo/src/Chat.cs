using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    [SemanticEntityName("Chat")]
    public class Chat : ILifecycle, IValidatable
    {
        /// <summary>
        /// Unsaved instance definition used by NHibernate (ILifecycle)
        /// </summary>
        private static readonly long _UnsavedValue = 0;

        #region Fields
        /// <summary>
        /// Zero means never saved; the id is read-only here and is only ever filled in from outside
        /// this class.
        /// </summary>
        private long _id = 0;
        /// <summary>
        /// Encodes the lifecycle state: 0 means transient, above 0 means persistent, and -1 means
        /// deleted (set in ILifecycle.OnDelete). IsEntityTransient, IsEntityPersistent and
        /// IsEntityDeleted all read this value.
        /// </summary>
        private long _version = _UnsavedValue;
        /// <summary>
        /// Counts Touch calls. It is kept apart from Version, so bumping it never changes the
        /// transient, persistent or deleted state.
        /// </summary>
        private int _semanticVersion = 0;

        /// <summary>
        /// Empty until the first save, when OnSave assigns a new Guid.
        /// </summary>
        private System.Guid _uuid = System.Guid.Empty;
        private bool _stub = false;
        private System.Guid _ouid = System.Guid.Empty;
        private string _name = null;
        /// <summary>
        /// When still empty at save time, OnSave copies Uuid into it, so a fresh chat has Cuid
        /// equal to Uuid.
        /// </summary>
        private System.Guid _cuid = System.Guid.Empty;

        /// <summary>
        /// Holds the session from the most recent lifecycle callback. Remove needs it, and the
        /// hooks receive it, so it is null on an instance that has never been loaded or saved.
        /// </summary>
        protected NHibernate.ISession _session;

        /// <summary>
        /// These lists are changed only through the Internal* methods, which the item's Chat setter
        /// calls, so the link from the item's side and the list stay in step.
        /// </summary>
        private IList<ChatProjectGroup> _chatProjectGroups = new List<ChatProjectGroup>();
        private IList<ChatUser> _chatUsers = new List<ChatUser>();
        private IList<ChatMessage> _chatMessages = new List<ChatMessage>();
        #endregion

        #region constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public Chat()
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
        /// Raises SemanticVersion by one. Version and the lifecycle state stay as they are.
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

        /// <summary>
        /// The Guid setters skip assignment when the value is unchanged, and unlike Name they never
        /// fire the updated hooks.
        /// </summary>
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

        /// <summary>
        /// Setter invokes the "updated" event method list.
        /// </summary>
        /// <value></value>
        public virtual string Name
        {
            get { return _name; }
            set
            {
                // Assigns and notifies even when the value is the same, so every set reaches the
                // UpdatedMethod subscribers.
                _name = value;

                InvokeUpdatedMethods("Name");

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



        #region Access properties

        /// <summary>
        /// Returns a read only access to ChatProjectGroup items collection.
        /// </summary>
        public virtual ReadOnlyCollection<ChatProjectGroup> ChatProjectGroups
        {
            get
            {
                // Each read builds a new snapshot list. Adding to or removing from the chat later
                // does not change a collection already returned.
                IList<ChatProjectGroup> target = new List<ChatProjectGroup>();
                for (int i = 0; i < _chatProjectGroups.Count; i++)
                {

                    ChatProjectGroup item = _chatProjectGroups[i];
                    // Lazy proxies are unwrapped, which forces a load when needed, so callers get
                    // the real instances. A read outside an open session can therefore fail for
                    // items not yet loaded.
                    if (item is INHibernateProxy)
                    {
                        NHibernate.Proxy.ILazyInitializer li = ((INHibernateProxy)item).HibernateLazyInitializer;
                        if (li.IsUninitialized)
                        {
                            li.Initialize();
                        }
                        item = (ChatProjectGroup)li.GetImplementation();
                    }

                    target.Add(item);
                }

                return new ReadOnlyCollection<ChatProjectGroup>(target);
            }
        }
        /// <summary>
        /// Returns a read only access to ChatUser items collection.
        /// </summary>
        public virtual ReadOnlyCollection<ChatUser> ChatUsers
        {
            get
            {
                // Same snapshot and proxy unwrapping as ChatProjectGroups.
                IList<ChatUser> target = new List<ChatUser>();
                for (int i = 0; i < _chatUsers.Count; i++)
                {

                    ChatUser item = _chatUsers[i];
                    if (item is INHibernateProxy)
                    {
                        NHibernate.Proxy.ILazyInitializer li = ((INHibernateProxy)item).HibernateLazyInitializer;
                        if (li.IsUninitialized)
                        {
                            li.Initialize();
                        }
                        item = (ChatUser)li.GetImplementation();
                    }

                    target.Add(item);
                }

                return new ReadOnlyCollection<ChatUser>(target);
            }
        }
        /// <summary>
        /// Returns a read only access to ChatMessage items collection.
        /// </summary>
        public virtual ReadOnlyCollection<ChatMessage> ChatMessages
        {
            get
            {
                // Same snapshot and proxy unwrapping as ChatProjectGroups. All messages are loaded
                // on each read.
                IList<ChatMessage> target = new List<ChatMessage>();
                for (int i = 0; i < _chatMessages.Count; i++)
                {

                    ChatMessage item = _chatMessages[i];
                    if (item is INHibernateProxy)
                    {
                        NHibernate.Proxy.ILazyInitializer li = ((INHibernateProxy)item).HibernateLazyInitializer;
                        if (li.IsUninitialized)
                        {
                            li.Initialize();
                        }
                        item = (ChatMessage)li.GetImplementation();
                    }

                    target.Add(item);
                }

                return new ReadOnlyCollection<ChatMessage>(target);
            }
        }
        #endregion

        #region Overridden functions
        /// <summary>
        /// Overridden equals. Two transient instances are equal when their references are equal.
        /// For all other cases the Id comparison is used.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            Chat comp = obj as Chat;
            if ((object)comp == null)
            { //null or different type
                return false;
            }

            // Only two unsaved instances fall back to reference identity. Once either one is
            // saved, the Ids decide. A saved chat and an unsaved one compare their Ids, which is 0
            // for the unsaved one.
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
        public static bool operator ==(Chat item1, Chat item2)
        {
            // Handles null on either side without calling Equals on null. Two nulls are equal, and
            // null never equals an instance.
            return null != (object)item1 ? item1.Equals(item2) : null == (object)item2;
        }

        /// <summary>
        /// Unique instance identifier
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        public static bool operator !=(Chat item1, Chat item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Optimized since identifier don't cumulitve modification
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash comes from the Id alone, for example "…Entities.Chat|42". Every unsaved
            // chat has Id 0 and so shares one hash, and the hash changes once an Id is assigned.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.Chat|" + Id).GetHashCode();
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
                // True only after ILifecycle.OnDelete has set the version to -1.
                return Version < 0;
            }
        }

        /// <summary>
        /// Every lifecycle callback first adopts the session passed in, so hooks and Remove use the
        /// session that is handling this entity right now.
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
            // Set before OnDelete runs, so Validate, the deleted hooks and any collection change
            // made during deletion already see IsEntityDeleted as true.
            long previousVersion = _version;
            _version = -1; // cause we're deleted
            // A ValidationFailure thrown from here leaves this method as an exception, because the
            // veto return below is never reached.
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
        /// Hooks are static, so every Chat instance shares them.
        /// </summary>
        private static Func<Chat, ISession, string> _validationMethod = null;
        /// <summary>
        /// Returns the list of subscribed methods.
        /// </summary>
        /// <value></value>
        public static Func<Chat, ISession, string> ValidationMethod
        {
            get { return Chat._validationMethod; }
            // The swap replaces the whole delegate. Add and Remove read the current list and then
            // write the combined one back.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// New validation method subscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void AddValidationMethod(Func<Chat, ISession, string> validationMethod)
        {
            // Delegate.Combine treats a null current value as empty, so the first subscriber
            // becomes the whole list.
            ValidationMethod = (Func<Chat, ISession, string>)Delegate.Combine(Chat.ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Already subscribed validation method unsubscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void RemoveValidationMethod(Func<Chat, ISession, string> validationMethod)
        {
            // Removing a delegate that was never added leaves the list unchanged. Removing the
            // last one leaves null.
            ValidationMethod = (Func<Chat, ISession, string>)Delegate.Remove(Chat.ValidationMethod, validationMethod);
        }

        private static Action<ISession, Chat> _deletedMethod = null;
        /// <summary>
        /// Returns the list of subscribed methods.
        /// </summary>
        /// <value></value>
        public static Action<ISession, Chat> DeletedMethod
        {
            get { return Chat._deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// New deleted method subscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void AddDeletedMethod(Action<ISession, Chat> deletedMethod)
        {
            DeletedMethod = (Action<ISession, Chat>)Delegate.Combine(Chat.DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Already subscribed deleted method unsubscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void RemoveDeletedMethod(Action<ISession, Chat> deletedMethod)
        {
            DeletedMethod = (Action<ISession, Chat>)Delegate.Remove(Chat.DeletedMethod, deletedMethod);
        }

        private static Action<ISession, Chat, string> _updatedMethod = null;
        /// <summary>
        /// Returns the list of subscribed methods.
        /// </summary>
        /// <value></value>
        public static Action<ISession, Chat, string> UpdatedMethod
        {
            get { return Chat._updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// New updated method subscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void AddUpdatedMethod(Action<ISession, Chat, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, Chat, string>)Delegate.Combine(Chat.UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Already subscribed updated method unsubscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void RemoveUpdatedMethod(Action<ISession, Chat, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, Chat, string>)Delegate.Remove(Chat.UpdatedMethod, updatedMethod);
        }

        private static Action<ISession, Chat> _savedMethod = null;
        /// <summary>
        /// Returns the list of subscribed methods.
        /// </summary>
        /// <value></value>
        public static Action<ISession, Chat> SavedMethod
        {
            get { return Chat._savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// New saved method subscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void AddSavedMethod(Action<ISession, Chat> savedMethod)
        {
            SavedMethod = (Action<ISession, Chat>)Delegate.Combine(Chat.SavedMethod, savedMethod);
        }
        /// <summary>
        /// Already subscribed saved method unsubscribes to be called via thread-safe call.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void RemoveSavedMethod(Action<ISession, Chat> savedMethod)
        {
            SavedMethod = (Action<ISession, Chat>)Delegate.Remove(Chat.SavedMethod, savedMethod);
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

            // A Uuid set before saving is kept. Only an empty one is generated.
            if (_uuid == System.Guid.Empty)
            {
                _uuid = System.Guid.NewGuid();

            }


            // This runs after the Uuid step, so it never copies an empty Guid.
            if (_cuid == System.Guid.Empty)
            {
                _cuid = _uuid;
            }
            // Runs after both ids are filled, so saved hooks see the final Uuid and Cuid.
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
            // Validation runs before the deleted hooks. A failing validator stops the deleted
            // hooks from being called.
            Validate();
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }




        }

        /// <summary>
        /// This method is called by ILifecycle.Validate, to validate the entity logically.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string message = string.Empty;
                // Calls every subscriber in turn instead of invoking the multicast delegate, which
                // would keep only the last return value. A null or empty return counts as a pass.
                foreach (Func<Chat, ISession, string> del in ValidationMethod.GetInvocationList().Cast<Func<Chat, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    message += (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + del(this, _session);
                }
                // Any non-empty text fails the whole validation, even if only one subscriber
                // complained.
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
                // Only persistent entities reach this check. Transient and already-deleted ones
                // return without doing anything, so a second call has no effect.
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }

                _session.Delete(this);
            }
        }
        #endregion

        #region Add/remove


        /// <summary>
        /// Adds a new item to ChatProjectGroup items collection.
        /// </summary>
        /// <param name="item"></param>
        public virtual void AddItemToChatProjectGroups(ChatProjectGroup item)
        {
            // Goes through the item's Chat setter, which calls InternalAddItemToChatProjectGroups.
            // Skipping items already linked here keeps them from being added twice.
            if(item.Chat != this)
            {
            item.Chat = this;

            }

        }

        /// <summary>
        /// Internal function used to add a new item to ChatProjectGroup items collection.
        /// </summary>
        /// <param name="item"></param>
        protected internal virtual void InternalAddItemToChatProjectGroups(ChatProjectGroup item)
        {
            // Adds without a duplicate check, so it must be called only by the item's Chat setter
            // when the link changes.
            this._chatProjectGroups.Add(item);

        }
        /// <summary>
        /// Removes the item from ChatProjectGroups.
        /// </summary>
        /// <param name="item"></param>
        public virtual void RemoveItemFromChatProjectGroups(ChatProjectGroup item)
        {

            // Once this chat is deleted, its children are no longer detached through it.
            if (IsEntityDeleted)
            {
                return;
            }

            // A deleted item is only taken off the list. Its Chat reference is left as it is.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromChatProjectGroups(item);
            }
            else if(item.Chat == this)
            {

                // Clearing the item's link removes it from this list through the setter.
                item.Chat = null;

            }
        }

        /// <summary>
        /// Internal function to remove the item from ChatProjectGroups.
        /// </summary>
        /// <param name="item"></param>
        protected internal virtual void InternalRemoveItemFromChatProjectGroups(ChatProjectGroup item)
        {

            // The list of a deleted chat is left untouched, including while its children are being
            // deleted.
            if (!IsEntityDeleted)
            {
                this._chatProjectGroups.Remove(item);
            }
        }

        /// <summary>
        /// Adds a new item to ChatUser items collection.
        /// </summary>
        /// <param name="item"></param>
        public virtual void AddItemToChatUsers(ChatUser item)
        {
            // Same linking rule as AddItemToChatProjectGroups. The ChatUser.Chat setter does the
            // list update.
            if(item.Chat != this)
            {
            item.Chat = this;

            }

        }

        /// <summary>
        /// Internal function used to add a new item to ChatUser items collection.
        /// </summary>
        /// <param name="item"></param>
        protected internal virtual void InternalAddItemToChatUsers(ChatUser item)
        {
            // Called from ChatUser.Chat after the old chat, if any, has dropped the item.
            this._chatUsers.Add(item);

        }
        /// <summary>
        /// Removes the item from ChatUsers.
        /// </summary>
        /// <param name="item"></param>
        public virtual void RemoveItemFromChatUsers(ChatUser item)
        {

            // Same rules as RemoveItemFromChatProjectGroups.
            if (IsEntityDeleted)
            {
                return;
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromChatUsers(item);
            }
            else if(item.Chat == this)
            {

                // The ChatUser.Chat setter then calls InternalRemoveItemFromChatUsers on this
                // chat.
                item.Chat = null;

            }
        }

        /// <summary>
        /// Internal function to remove the item from ChatUsers.
        /// </summary>
        /// <param name="item"></param>
        protected internal virtual void InternalRemoveItemFromChatUsers(ChatUser item)
        {

            // ChatUser.OnDelete clears its Chat link, which reaches this method. If the chat is
            // already deleted, the list stays as it is.
            if (!IsEntityDeleted)
            {
                this._chatUsers.Remove(item);
            }
        }

        /// <summary>
        /// Adds a new item to ChatMessage items collection.
        /// </summary>
        /// <param name="item"></param>
        public virtual void AddItemToChatMessages(ChatMessage item)
        {
            // Same linking rule as AddItemToChatProjectGroups.
            if(item.Chat != this)
            {
            item.Chat = this;

            }

        }

        /// <summary>
        /// Internal function used to add a new item to ChatMessage items collection.
        /// </summary>
        /// <param name="item"></param>
        protected internal virtual void InternalAddItemToChatMessages(ChatMessage item)
        {
            this._chatMessages.Add(item);

        }
        /// <summary>
        /// Removes the item from ChatMessages.
        /// </summary>
        /// <param name="item"></param>
        public virtual void RemoveItemFromChatMessages(ChatMessage item)
        {

            // Same rules as RemoveItemFromChatProjectGroups.
            if (IsEntityDeleted)
            {
                return;
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromChatMessages(item);
            }
            else if(item.Chat == this)
            {

                item.Chat = null;

            }
        }

        /// <summary>
        /// Internal function to remove the item from ChatMessages.
        /// </summary>
        /// <param name="item"></param>
        protected internal virtual void InternalRemoveItemFromChatMessages(ChatMessage item)
        {

            // A deleted chat keeps its message list as it is.
            if (!IsEntityDeleted)
            {
                this._chatMessages.Remove(item);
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
            // The property name lets subscribers tell which field changed. The session is null
            // until the first lifecycle callback.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
        }


        #endregion
        
        #region Additional Properties

        private byte[] _chatIcon = null;
		
        [ByteArrayFormat("Image")]

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]

        public virtual byte[] ChatIcon
        {
            get { return _chatIcon; }
            set
            {
        	    // The icon array is stored as given, and the updated hooks fire on every set.
        	    _chatIcon = value;
                InvokeUpdatedMethods("ChatIcon");

            }
        }
		
		        private bool _isGroupChat = false;
		
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]

        public virtual bool IsGroupChat
        {
            get { return _isGroupChat; }
            set
            {
        	    // Fires the updated hooks even when the value is unchanged.
        	    _isGroupChat = value;
                InvokeUpdatedMethods("IsGroupChat");

            }
        }
		
		        private bool _isSystemChat = false;
		
        public virtual bool IsSystemChat
        {
            get { return _isSystemChat; }
            set
            {
        	    // Fires the updated hooks even when the value is unchanged.
        	    _isSystemChat = value;
                InvokeUpdatedMethods("IsSystemChat");

            }
        }		
        #endregion
    }
}
