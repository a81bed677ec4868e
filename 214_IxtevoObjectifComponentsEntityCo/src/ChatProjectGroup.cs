/*
 * Represents a persisted link between one Chat and one ProjectGroup, with lifecycle callbacks and
 * static hooks that run when instances are saved, updated, deleted or validated. NHibernate calls
 * the explicit ILifecycle methods. Each of them stores the session it gets in _session and then
 * forwards to a protected virtual On... method. That method runs the static delegates registered
 * through the Add/Remove methods. The hooks are shared by every instance of the class, and the
 * session they receive is whichever one last touched the instance. The sign of the version field
 * drives equality and the transient/persistent/deleted state.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;


    [SemanticEntityName("ChatProjectGroup")]
    public class ChatProjectGroup : ILifecycle, IValidatable
    {
        /// <summary>
        /// Has no setter in this class, so its value is assigned from outside. Equals and
        /// GetHashCode both read it.
        /// </summary>
        private long _id;
        /// <summary>
        /// Its sign encodes the entity state: 0 is transient, above 0 is persistent, below 0 is
        /// deleted. Within this class it is written only by OnDelete, which sets it to -1 or
        /// restores it.
        /// </summary>
        private long _version;
        /// <summary>
        /// A counter kept apart from _version. Touch is the only thing that raises it.
        /// </summary>
        private int _semanticVersion;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
          get { return _version; }
        }
    
        /// <summary>
        /// Raises only the semantic counter. It leaves _version, and so the entity state,
        /// untouched.
        /// </summary>
        public virtual void Touch()
        {
          _semanticVersion++;
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
          get { return _semanticVersion; }
        }
        private System.Guid _uuid;
        private bool _stub;
        private System.Guid _ouid;
        private System.Guid _cuid;
        private ProjectGroup _projectGroup;
        private Chat _chat;
        public ChatProjectGroup()
        {
        }
    
    
        /// <summary>The unique id for this instance.</summary>
        public virtual long Id
        {
            get { return _id; }
        }
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Guid Uuid
        {
            get { return _uuid; }
            set
            {
                // An unchanged value returns early. No hook fires in either case.
                if (_uuid == value)
                    return ;

                _uuid = value;
            }
        }
    

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Guid Ouid
        {
            get { return _ouid; }
            set
            {
                if (_ouid == value)
                    return ;

                _ouid = value;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual System.Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if (_cuid == value)
                    return ;

                _cuid = value;
            }
        }
        /// <summary>
        /// The many-to-one association of ProjectGroup.
        /// </summary>
        public virtual ProjectGroup ProjectGroup
        {
            // If the field holds an NHibernate lazy proxy, the getter loads it (which needs a
            // usable session) and returns the real ProjectGroup instead of the proxy. A plain
            // reference or null is returned as it is.
            get
            {
                var proxy = _projectGroup as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();
                    return (ProjectGroup)initializer.GetImplementation();
                }
                return _projectGroup;
            }
            set
            {
                // Only stores the reference. Unlike the Chat setter, it does not tell the
                // ProjectGroup side about this link.
                if (!ReferenceEquals(_projectGroup, value))
                {
                    _projectGroup = value;
                }
            }
        }
        /// <summary>
        /// The many-to-one association of Chat.
        /// </summary>
        public virtual Chat Chat
        {
            get
            {
                var proxy = _chat as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                        initializer.Initialize();
                    return (Chat)initializer.GetImplementation();
                }
                return _chat;
            }
            set
            {
                // Keeps Chat's collection of links in step. Moving from chat A to chat B calls
                // A.InternalRemoveItemFromChatProjectGroups(this) and then
                // B.InternalAddItemToChatProjectGroups(this). Setting null only removes the link
                // from A.
                if (_chat != value)
                {
                    if (_chat != null)
                        _chat.InternalRemoveItemFromChatProjectGroups(this);

                    _chat = value;

                    if (_chat != null)
                        _chat.InternalAddItemToChatProjectGroups(this);
                }
            }
        }
        /// <summary>
        /// Two transient instances are equal only if they are the same object; every other pair is
        /// compared by Id. Two separately loaded copies with Id 5 are equal, and a transient
        /// instance never equals a persistent one unless their Ids match.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ChatProjectGroup;
    
            if (ReferenceEquals(other, null))
            {
                return false;
            }
    
            if (this.IsEntityTransient && other.IsEntityTransient)
                return ReferenceEquals(this, other);
            else
                return this.Id == other.Id;
        }
    
        /// <summary>
        /// Handles nulls without calling Equals on null: null == null is true, and null == x is
        /// false for any non-null x.
        /// </summary>
        public static bool operator == (ChatProjectGroup item1, ChatProjectGroup item2)
        {
          if (!ReferenceEquals(item1, null))
            return item1.Equals(item2);
    
          return Object.ReferenceEquals(item2, null);
        }
    
    
        public static bool operator != (ChatProjectGroup item1, ChatProjectGroup item2)
        {
            return !(item1 == item2);
        }
    
    
        /// <summary>
        /// When using hashed collections, such as Iesi.Collections.Generic.HashedSet&lt;&gt; or System.Collections.Generic.Dictionary&lt;&gt;
        /// the entities needs GetHashCode and Equals implemented. 
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Built from the type name and Id, so equal instances, which always share an Id, also
            // share a hash.
            return (typeof(ChatProjectGroup).FullName + "|" + Id.ToString()).GetHashCode();
        }
    
        /// <summary>
        /// Returns true if this instance is transient (meaning: not persisted in the DB).
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get { return Version == 0; }
        }
    
        /// <summary>
        /// Returns true if this instance is persistent (meaning: has been persisted in the DB).
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get { return Version > 0; }
        }
    
        /// <summary>
        /// Returns true if this instance is deleted or scheduled to be deleted (meaning: has been persisted in the DB).
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            // OnDelete sets the version to -1 before any delete handler runs, so handlers already
            // see this as true.
            get { return Version < 0; }
        }
    
        /// <summary>
        /// NHibernate passes its session here. The session is kept so Validate, the hooks and
        /// Remove can use it later.
        /// </summary>
        void ILifecycle.OnLoad(global::NHibernate.ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
    
            OnLoad();
        }
    
        NHibernate.Classic.LifecycleVeto ILifecycle.OnSave(global::NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
    
            OnSave();
            // Returning NoVeto lets NHibernate go on with the save.
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
    
        NHibernate.Classic.LifecycleVeto ILifecycle.OnUpdate(global::NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
    
            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
    
        NHibernate.Classic.LifecycleVeto ILifecycle.OnDelete(global::NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
    
            // To make the order of events consistent when creating, updating and deleting entities
            // we set Version = -1 before calling OnDelete and raising the deleted event.
            long previousVersion = _version;
            // The version is set before OnDelete so that validators and delete handlers see the
            // entity as deleted. If any of them throws, for example with a ValidationFailure, the
            // version goes back to its old value (say 3) before the exception is rethrown.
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
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
    
        /// <summary>
        /// Null on a fresh instance until one of the lifecycle callbacks assigns it.
        /// </summary>
        protected NHibernate.ISession _session = null;
        
        #region Validation
        
        /// <summary>
        /// Static, so one multicast delegate serves every instance of the class. Each handler
        /// returns an error message or an empty or null string.
        /// </summary>
        private static Func<ChatProjectGroup, NHibernate.ISession, string> _validationMethod = null;


        public static Func<ChatProjectGroup, NHibernate.ISession, string> ValidationMethod
        {
          get { return _validationMethod; }
          // The setter is private, so only the Add/Remove methods change the delegate.
          // Interlocked.Exchange publishes the combined delegate in one atomic store.
          private set { System.Threading.Interlocked.Exchange<Func<ChatProjectGroup, NHibernate.ISession, string>>(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<ChatProjectGroup, NHibernate.ISession, string> validationMethod)
        {
          // += combines the new handler with the current chain. Removing the last handler through
          // -= leaves the chain null, and the null checks before each invocation rely on that.
          ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<ChatProjectGroup, NHibernate.ISession, string> validationMethod)
        {
          ValidationMethod -= validationMethod;
        }

        #endregion
        
        #region Deleted
        
        private static Action<NHibernate.ISession, ChatProjectGroup> _deletedMethod = null;


        public static Action<NHibernate.ISession, ChatProjectGroup> DeletedMethod
        {
          get { return _deletedMethod; }
          private set { System.Threading.Interlocked.Exchange<Action<NHibernate.ISession, ChatProjectGroup>>(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<NHibernate.ISession, ChatProjectGroup> deletedMethod)
        {
          DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<NHibernate.ISession, ChatProjectGroup> deletedMethod)
        {
          DeletedMethod -= deletedMethod;
        }
        
        #endregion

        #region Updated
        
        /// <summary>
        /// Receives the name of the changed property. It is raised only through
        /// InvokeUpdatedMethods.
        /// </summary>
        private static Action<NHibernate.ISession, ChatProjectGroup, string> _updatedMethod = null;


        public static Action<NHibernate.ISession, ChatProjectGroup, string> UpdatedMethod
        {
          get { return _updatedMethod; }
          private set { System.Threading.Interlocked.Exchange<Action<NHibernate.ISession, ChatProjectGroup, string>>(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<NHibernate.ISession, ChatProjectGroup, string> updatedMethod)
        {
          UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ChatProjectGroup, string> updatedMethod)
        {
          UpdatedMethod -= updatedMethod;
        }
        
        #endregion

        #region Saved
        
        private static Action<NHibernate.ISession, ChatProjectGroup> _savedMethod = null;


        public static Action<NHibernate.ISession, ChatProjectGroup> SavedMethod
        {
          get { return _savedMethod; }
          private set { System.Threading.Interlocked.Exchange<Action<NHibernate.ISession, ChatProjectGroup>>(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<NHibernate.ISession, ChatProjectGroup> savedMethod)
        {
          SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<NHibernate.ISession, ChatProjectGroup> savedMethod)
        {
          SavedMethod -= savedMethod;
        }
        #endregion
        
        void IValidatable.Validate()
        {
          this.Validate();
        }
    
        protected virtual void OnLoad()
        {
        }
    
        /// <summary>
        /// Fills identifiers before the Saved hook runs. If both Uuid and Cuid are empty, Uuid gets
        /// a new Guid g and Cuid is then set to g as well, which is why the Uuid step comes first.
        /// Ouid is never filled here.
        /// </summary>
        protected virtual void OnSave()
        {
            if (_uuid == Guid.Empty)
                _uuid = Guid.NewGuid();
            if (_cuid == Guid.Empty)
                _cuid = _uuid;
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
            // Validation comes first, so a failing validator stops the delete before the Deleted
            // hook runs or any link is cleared.
            Validate();
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            // Going through the Chat setter also removes this link from the chat's collection.
            // ProjectGroup is only nulled.
            this.Chat = null;
            this.ProjectGroup = null;
        }
    
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var message = string.Empty;

                // Each handler is called on its own so that every message is kept, not only the
                // last return value. Returns "A", "" and "B" join into "A", a newline and "B", and
                // that text is thrown as a ValidationFailure.
                foreach (Func<ChatProjectGroup, NHibernate.ISession, string> handler in ValidationMethod.GetInvocationList())
                {
                    var result = handler(this, _session);
                    if (!string.IsNullOrEmpty(result))
                        message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + result;
                }

                if (!string.IsNullOrEmpty(message))
                { 
                    throw new ValidationFailure(message);
                }
            }
        }

        /// <summary>Explicitly marks this instance for deletion.</summary>
        /// <remarks>
        /// May only be called on persistent instances.  On flush, this object
        /// will be deleted from the database and it's state will be changed to
        /// transient.
        /// <para>
        /// Do not modify the instance or reference it after calling this method.
        /// If you wish to persist data from this instance after calling this
        /// method, use <see cref="ISession.Persist"/> or <see cref="ISession.Merge"/>
        /// instead.
        /// </para>
        /// </remarks>
        public virtual void Remove()
        {
            // Does nothing on transient or deleted instances. A persistent instance with no stored
            // session throws. Otherwise the session's Delete leads NHibernate to call
            // ILifecycle.OnDelete.
            if (IsEntityPersistent)
            {
                if (_session == null)
                    throw new Exception("_session is null.");
                _session.Delete(this);
            }
        }
    
        private string _projectGroupName;
    
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual string ProjectGroupName
        {
            get { return _projectGroupName; }
            set
            {
                // Raises the Updated hook with "ProjectGroupName" on every set, even when the
                // value is unchanged.
                _projectGroupName = value;
                this.InvokeUpdatedMethods("ProjectGroupName");        
            }
        }
    
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
          // The hook is copied to a local so that a concurrent removal between the null check and
          // the call cannot make the call fail.
          var handler = UpdatedMethod;

          if (handler != null)
          {
            handler(_session, this, propertyName);
          }
        }



    }
}
