using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
/// <summary>
/// Persistent news-feed item. Identity is the database Id once saved and the object reference while
/// transient, and Version encodes the lifecycle: 0 transient, positive persistent, negative
/// deleted. Static hooks are shared by every instance of the type.
/// </summary>
[SemanticEntityName("NewsfeedEntry")]
[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
[GuaranteedAcceessKind(AccessKind.Read | AccessKind.Create | AccessKind.Write | AccessKind.Delete | AccessKind.ChangeState | AccessKind.List)]
public class NewsfeedEntry : ILifecycle, IValidatable
{
    /// <summary>
    /// Hibernate / NHibernate hook, used as primary key.
    /// </summary>
    private Int64 _id;

    /// <summary>
    /// Hibernate / NHibernate hook, used for optimistic locking.
    /// </summary>
    private Int64 _version;

    /// <summary>
    /// Hibernate / NHibernate hook, used for optimistic locking.
    /// </summary>
    private Int32 _semanticVersion;

    private Guid _uuid;

    private bool _stub;

    private Guid _ouid;

    private String _title;

    private Guid _cuid;

    private System.DateTime _publicationDate;

    private String _uRL;

    private bool _seen;

    private String _categories;

    private String _excerpt;

    private Newsfeed _newsfeed;

    /// <summary>
    /// Instance variable which holds a reference to the instance of the ISession associated with this entity instance
    /// </summary>
    protected ISession _session;
    
    /// <summary>
    /// Static multicast delegates: one registration applies to every NewsfeedEntry in the process.
    /// Each one is replaced as a whole through Interlocked.Exchange and never mutated in place.
    /// </summary>
    private static Func<NewsfeedEntry, ISession, String> _validationMethod;
    
    private static Action<ISession, NewsfeedEntry> _deletedMethod;
    
    private static Action<ISession, NewsfeedEntry> _savedMethod;
    
    private static Action<ISession, NewsfeedEntry, String> _updatedMethod;
    

    /// <summary>
    /// Default constructor.
    /// </summary>
    public NewsfeedEntry()
    {
    }

    
    /// <summary>
    /// Property used as primary key. Do not modify.
    /// </summary>
    public virtual Int64 Id
    {
        get
        {
            return this._id;
        }
    }

    
    /// <summary>
    /// Hibernate / NHibernate property used for optimistic locking. Do not modify.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public virtual Int64 Version
    {
        get
        {
            return this._version;
        }
    }

    /// <summary>
    /// Property used to establish if a write operation was made to this entity.
    /// </summary>
    public virtual void Touch()
    {
        // Only the local counter changes here; nothing in this class moves Version, and Id is not
        // touched either.
        this._semanticVersion++;
    }

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    protected internal virtual int SemanticVersion
    {
        get
        {
            return this._semanticVersion;
        }
    }


    
    /// <summary>
    /// Gets or sets the Stub 
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public virtual bool Stub
    {
        get
        {
            return this._stub;
        }
        set
        {
            this._stub = value;
        }
    }
    
    
    /// <summary>
    /// Gets or sets the Uuid 
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual Guid Uuid
    {
        get
        {
            return this._uuid;
        }
        set
        {
            // Assigning the same Guid is a no-op. Unlike the data properties, the Guid properties
            // never raise the updated hooks.
            if (this._uuid == value)
            {
                return;
            }
            this._uuid = value;
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the Title 
    /// </summary>
    public virtual String Title
    {
        get
        {
            return this._title;
        }
        set
        {
            // The updated hooks fire on every assignment, even when the value does not change.
            // During OnLoad or before a session is attached they receive a null session.
            this._title = value;
            this.InvokeUpdatedMethods("Title");
        }
    }
    
    
    /// <summary>
    /// Gets or sets the Ouid 
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual Guid Ouid
    {
        get
        {
            return this._ouid;
        }
        set
        {
            if (this._ouid == value)
            {
                return;
            }
            this._ouid = value;
        }
    }
    

    /// <summary>
    /// Gets or sets the PublicationDate 
    /// </summary>
    public virtual System.DateTime PublicationDate
    {
        get
        {
            return this._publicationDate;
        }
        set
        {
            this._publicationDate = value;
            this.InvokeUpdatedMethods("PublicationDate");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the URL 
    /// </summary>
    public virtual String URL
    {
        get
        {
            return this._uRL;
        }
        set
        {
            this._uRL = value;
            this.InvokeUpdatedMethods("URL");
        }
    }
    
    
    /// <summary>
    /// Gets or sets the Cuid 
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual Guid Cuid
    {
        get
        {
            return this._cuid;
        }
        set
        {
            if (this._cuid == value)
            {
                return;
            }
            this._cuid = value;
        }
    }
    

    /// <summary>
    /// Gets or sets the Seen 
    /// </summary>
    public virtual bool Seen
    {
        get
        {
            return this._seen;
        }
        set
        {
            this._seen = value;
            this.InvokeUpdatedMethods("Seen");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the Categories 
    /// </summary>
    public virtual String Categories
    {
        get
        {
            return this._categories;
        }
        set
        {
            this._categories = value;
            this.InvokeUpdatedMethods("Categories");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the Excerpt 
    /// </summary>
    public virtual String Excerpt
    {
        get
        {
            return this._excerpt;
        }
        set
        {
            this._excerpt = value;
            this.InvokeUpdatedMethods("Excerpt");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the Newsfeed 
    /// </summary>
    public virtual Newsfeed Newsfeed
    {
        get
        {
            // A lazy proxy is unwrapped so callers get the real Newsfeed instance. Initialize
            // needs the proxy's session to be open, or NHibernate throws.
            if (_newsfeed is NHibernate.Proxy.INHibernateProxy)
            {
                var ___nHibernateInitializer = ((NHibernate.Proxy.INHibernateProxy)_newsfeed).HibernateLazyInitializer;

                if (___nHibernateInitializer.IsUninitialized)
                {
                    ___nHibernateInitializer.Initialize();
                }

                return (Newsfeed)(___nHibernateInitializer.GetImplementation());
            }
            return this._newsfeed;
        }
        set
        {
            // This uses Newsfeed's operator or reference comparison, so reassigning an equal
            // instance leaves both collections alone.
            if (this._newsfeed != value)
            {
                if (this._newsfeed != null)
                {
                // Detach from the old feed's collection before switching, so that feed no longer
                // lists this entry. Doing it after the assignment would leave a stale member
                // behind.
                this._newsfeed.InternalRemoveItemFromNewsfeedEntries(this);
                }

                this._newsfeed = value;

                if (this._newsfeed != null)
                {
                // Register with the new feed so both sides of the link stay in sync without a
                // second call from the caller.
                this._newsfeed.InternalAddItemToNewsfeedEntries(this);
                }
            }
        }
    }
    

    /// <summary>
    /// Override of <see cref="object.Equals(object)"/>.
    /// </summary>
    public override bool Equals(object obj)
    {
        var item = obj as NewsfeedEntry;
        if (item == null)
        {
            return false;
        }
        // Two unsaved entries both have Id 0, so they would otherwise compare equal. Reference
        // identity keeps them distinct until they are saved.
        if (this.IsEntityTransient && item.IsEntityTransient)
        {
            return ReferenceEquals(this, item);
        }
        // A transient entry and a persistent one are compared by Id, so an unsaved entry (Id 0) is
        // never equal to a saved one with a real Id.
        return this.Id.Equals(item.Id);
    }

    /// <summary>
    /// Override of <see cref="object.op_Equality(object)"/>.
    /// </summary>
    public static bool operator== (NewsfeedEntry item1, NewsfeedEntry item2)
    {
        if ((object)item1 != null)
        {
            return item1.Equals(item2);
        }
        return (object)item2 == null;
    }

    /// <summary>
    /// Override of <see cref="object.op_Inequality(object)"/>.
    /// </summary>
    public static bool operator!= (NewsfeedEntry item1, NewsfeedEntry item2)
    {
        return !(item1 == item2);
    }

    /// <summary>
    /// Override of <see cref="object.GetHashCode()"/>.
    /// </summary>
    public override int GetHashCode()
    {
        // The hash depends only on Id, so it changes when a transient entry is saved and gets its
        // Id. Do not keep unsaved entries in hash-based sets across a save. Transient entries with
        // Id 0 all share one hash code, which is legal but collides.
        return (typeof(NewsfeedEntry).FullName + "|" + this.Id.ToString()).GetHashCode();
    }
    

    /// <summary>
    /// Property which indicates whether the entity is transient.
    /// </summary>
    public virtual bool IsEntityTransient 
    { 
        get {
            // Version is set by NHibernate's versioning. 0 means never flushed, which is why the
            // equality and remove logic rely on these three properties.
            return this.Version == 0;
        }
    }

    /// <summary>
    /// Property which indicates whether the entity is persistent.
    /// </summary>
    public virtual bool IsEntityPersistent 
    { 
        get {
            return this.Version > 0;
        }
    }

    /// <summary>
    /// Property which indicates whether the entity is deleted.
    /// </summary>
    public virtual bool IsEntityDeleted 
    { 
        get {
            return this.Version < 0;
        }
    }

    void ILifecycle.OnLoad(ISession s, object id)
    {
        // The session is cached so the hooks, Validate and Remove can use it later. It is
        // overwritten only when NHibernate hands over a different one.
        if (!ReferenceEquals(this._session, s))
        {
            this._session = s;
        }
        this.OnLoad();
    }

    LifecycleVeto ILifecycle.OnSave(ISession s)
    {
        if (!ReferenceEquals(this._session, s))
        {
            this._session = s;
        }
        this.OnSave();
        return LifecycleVeto.NoVeto;
    }
    
    LifecycleVeto ILifecycle.OnUpdate(ISession s)
    {
        if (!ReferenceEquals(this._session, s))
        {
            this._session = s;
        }
        this.OnUpdate();
        return LifecycleVeto.NoVeto;
    }
    
    LifecycleVeto ILifecycle.OnDelete(ISession s)
    {
        if (!ReferenceEquals(this._session, s))
        {
            this._session = s;
        }
        // Version goes negative before OnDelete runs, so IsEntityDeleted is already true inside
        // the delete hooks and inside any link setters that check it.
        Int64 previousVersion = this._version;
        this._version = -1L;
        try
        {
            this.OnDelete();
        }
        catch
        {
            this._version = previousVersion;
            throw;
        }
        return LifecycleVeto.NoVeto;
    }


    public static Func<NewsfeedEntry, ISession, String> ValidationMethod
    {
        get
        {
            return _validationMethod;
        }
        private set
        {
            // Combine/Remove produce a new delegate that replaces the old one. The read and the
            // write are separate steps, so two concurrent Add calls can still lose one
            // registration.
            System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }
    }

    /// <summary>
    /// Adds a method to be invoked when validating an instance of the specified entity type.
    /// </summary>
    /// <param name="validationMethod">The method to add.</param>
    public static void AddValidationMethod(Func<NewsfeedEntry, ISession, string> validationMethod)
    {
        // Delegate.Combine with a null current value just returns the added method. Adding the
        // same method twice makes it run twice.
        ValidationMethod = (Func<NewsfeedEntry, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Removes a method to be invoked when validating an instance of the specified entity type.
    /// </summary>
    /// <param name="validationMethod">The method to remove.</param>
    public static void RemoveValidationMethod(Func<NewsfeedEntry, ISession, string> validationMethod)
    {
        // Only the last occurrence is removed. If no registration is left, the delegate becomes
        // null and validation is skipped.
        ValidationMethod = (Func<NewsfeedEntry, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }

    
    public static Action<ISession, NewsfeedEntry> DeletedMethod
    {
        get
        {
            return _deletedMethod;
        }
        private set
        {
            System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }
    }

    /// <summary>
    /// Adds a method to be invoked when deleting an instance of the specified entity type.
    /// </summary>
    /// <param name="deletedMethod">The method to add.</param>
    public static void AddDeletedMethod(Action<ISession, NewsfeedEntry> deletedMethod)
    {
        DeletedMethod = (Action<ISession, NewsfeedEntry>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Removes a method to be invoked when deleting an instance of the specified entity type.
    /// </summary>
    /// <param name="deletedMethod">The method to remove.</param>
    public static void RemoveDeletedMethod(Action<ISession, NewsfeedEntry> deletedMethod)
    {
        DeletedMethod = (Action<ISession, NewsfeedEntry>)Delegate.Remove(DeletedMethod, deletedMethod);
    }

    public static Action<ISession, NewsfeedEntry> SavedMethod
    {
        get
        {
            return _savedMethod;
        }
        private set
        {
            System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }
    }

    /// <summary>
    /// Adds a method to be invoked when saving an instance of the specified entity type.
    /// </summary>
    /// <param name="savedMethod">The method to add.</param>
    public static void AddSavedMethod(Action<ISession, NewsfeedEntry> savedMethod)
    {
        SavedMethod = (Action<ISession, NewsfeedEntry>)Delegate.Combine(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Removes a method to be invoked when saving an instance of the specified entity type.
    /// </summary>
    /// <param name="savedMethod">The method to remove.</param>
    public static void RemoveSavedMethod(Action<ISession, NewsfeedEntry> savedMethod)
    {
        SavedMethod = (Action<ISession, NewsfeedEntry>)Delegate.Remove(SavedMethod, savedMethod);
    }
    
    public static Action<ISession, NewsfeedEntry, String> UpdatedMethod
    {
        get
        {
            return _updatedMethod;
        }
        private set
        {
            System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }
    }

    /// <summary>
    /// Adds a method to be invoked when updating an instance of the specified entity type.
    /// </summary>
    /// <param name="updatedMethod">The method to add.</param>
    public static void AddUpdatedMethod(Action<ISession, NewsfeedEntry, String> updatedMethod)
    {
        UpdatedMethod = (Action<ISession, NewsfeedEntry, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Removes a method to be invoked when updating an instance of the specified entity type.
    /// </summary>
    /// <param name="updatedMethod">The method to remove.</param>
    public static void RemoveUpdatedMethod(Action<ISession, NewsfeedEntry, String> updatedMethod)
    {
        UpdatedMethod = (Action<ISession, NewsfeedEntry, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Method to invoke <see cref="UpdatedMethod"/> methods.
    /// </summary>
    /// <param name="propertyName">The name of the updated  property.</param>
    public virtual void InvokeUpdatedMethods(String propertyName)
    {
        // Hooks receive the cached session, which is null for entries that NHibernate has not yet
        // loaded or saved.
        UpdatedMethod?.Invoke(_session, this, propertyName);
    }

    void IValidatable.Validate()
    {
        this.Validate();
    }

    /// <summary>
    /// Virtual method called when an instance of this entity is loaded.
    /// </summary>
    protected virtual void OnLoad()
    {
    }

    /// <summary>
    /// Virtual method called when an instance of this entity is saved.
    /// </summary>
    protected virtual void OnSave()
    {
        // A Uuid is assigned at first save only when none was set, so caller-supplied values
        // survive.
        if (this._uuid == Guid.Empty)
        {
            this._uuid = Guid.NewGuid();
        }
        
        // Cuid defaults to the Uuid, so it must run after the Uuid step. Swapping the order would
        // copy Guid.Empty.
        if (this._cuid == Guid.Empty)
        {
            this._cuid = this._uuid;
        }
        // Hooks run after both Guids are filled in, so they always see non-empty values.
        if (SavedMethod != null)
        {
            SavedMethod(_session, this);
        }
    }
    
    /// <summary>
    /// Virtual method called when an instance of this entity is updated.
    /// </summary>
    protected virtual void OnUpdate()
    {
    }

    
    /// <summary>
    /// Virtual method called when an instance of this entity is deleted.
    /// </summary>
    protected virtual void OnDelete()
    {
        // Validation also runs on delete. A ValidationFailure thrown here aborts the delete before
        // the deleted hooks run or the feed link is cleared.
        this.Validate();
        if (DeletedMethod != null)
        {
            DeletedMethod(_session, this);
        }
        // Going through the setter removes this entry from its feed's collection, so the feed no
        // longer holds a deleted child.
        this.Newsfeed = null;
    }

    /// <summary>
    /// Used by NHibernate to validate the entity before an Update/Save.
    /// </summary>
    /// <exception cref="ValidationFailure">
    /// One or more constraints belonging to this entity were violated.
    /// </exception>
    public virtual void Validate()
    {
        if (ValidationMethod != null)
        {
            var result = string.Empty;
            foreach (var current in ValidationMethod.GetInvocationList().Cast<Func<NewsfeedEntry, ISession, string>>())
            {
                // The messages are joined with a line break between them.
                result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + current(this, this._session);
            }
            // Any non-empty combined message vetoes the operation by throwing. Hooks signal
            // success with null or an empty string.
            if(!string.IsNullOrEmpty(result))
            {
                throw new ValidationFailure(result);
            }
        }
    }
  
    private String _newsfeedPostId;

    public virtual String NewsfeedPostId
    {
        get
        {
            return this._newsfeedPostId;
        }
        set
        {
            this._newsfeedPostId = value;
            this.InvokeUpdatedMethods("NewsfeedPostId");
        }
    }

    /// <summary>
    /// Virtual method to remove this instance from the database.
    /// </summary>
    /// <exception cref="NHibernate.HibernateException">
    /// On error while removing this instance from the database using the current session.
    /// </exception>
    public virtual void Remove()
    {
        // Transient and already-deleted entries are ignored silently; only a persistent entry
        // reaches the session.
        if (this.IsEntityPersistent)
        {
            if (this._session == null)
            {
                // A persistent entry without a cached session cannot be deleted from here.
                throw new Exception("_session is null.");
            }
            else
            {
                // Call Delete() on the currently associated session.
                this._session.Delete(this);
            }
        }
    }
}


}
