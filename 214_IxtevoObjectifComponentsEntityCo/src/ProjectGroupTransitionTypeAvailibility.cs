namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  using System;
  using System.Linq;

  /// <summary>
  /// The intent of this class is to define which transition types are available for each project group
  /// when requesting the availabe transition types for a given project group,
  /// the query will return transitiontypes that aren't connected to the project group
  /// but the availabilty table
  /// </summary>
  [global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityName("ProjectGroupTransitionTypeAvailability")]
  [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
  public class ProjectGroupTransitionTypeAvailibility : global::NHibernate.Classic.ILifecycle, global::NHibernate.Classic.IValidatable
  {
    /// <summary>
    /// Id, Version and SemanticVersion have no setters here, so their fields change only through
    /// the members shown or through NHibernate populating the fields.
    /// </summary>
    private long _id;
    /// <summary>
    /// The sign of this value encodes the entity state: 0 means transient, above 0 means
    /// persistent, and -1 is set once a delete starts. IsEntity* and Equals read it.
    /// </summary>
    private long _version;
    private int _semanticVersion;
    private System.Guid _uuid;
    private bool _stub;
    private System.Guid _ouid;
    private System.Guid _cuid;
    private global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup _projectGroup;
    private global::Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType _transitionType;
    /// <summary>
    /// The session is captured from each lifecycle callback. Validate, Remove and the static hooks
    /// use it, so it stays null until NHibernate has loaded, saved, updated or deleted this
    /// instance.
    /// </summary>
    protected global::NHibernate.ISession _session;
    /// <summary>
    /// The hooks are static, so one registration applies to every instance of this type in the
    /// process. Each holds a multicast delegate that is built up by the Add and Remove methods.
    /// </summary>
    private static System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, global::NHibernate.ISession, string> _validationMethod;
    private static System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility> _deletedMethod;
    private static System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, string> _updatedMethod;
    private static System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility> _savedMethod;

    /// <summary>
    /// Default constructor for ProjectGroupTransitionTypeAvailibility.
    /// </summary>
    public ProjectGroupTransitionTypeAvailibility() : base()
    {
    }

    /// <summary>
    /// Gets the Id property.
    /// </summary>
    public virtual long Id
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this._id;
      }
    }

    /// <summary>
    /// Gets the Version property.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
    public virtual long Version
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this._version;
      }
    }

    /// <summary>
    /// Updates the semantic version.
    /// </summary>
    public virtual void Touch()
    {
      // This is the only write to the semantic version in this class. It is separate from Version
      // and so does not affect the transient, persistent or deleted checks.
      this._semanticVersion = (this._semanticVersion + 1);
    }

    /// <summary>
    /// Gets the SemanticVersion property.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
    protected internal virtual int SemanticVersion
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this._semanticVersion;
      }
    }

    /// <summary>
    /// Gets or sets the Uuid property.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
    public virtual System.Guid Uuid
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this._uuid;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      set
      {
        // Assigning the same Guid is a no-op. A changed Guid is written straight to the field and
        // raises no update hook.
        if(this._uuid == value)
        {
          return;
        }
        this._uuid = value;
      }
    }

    /// <summary>
    /// Gets or sets the Stub property.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
    public virtual bool Stub
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this._stub;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      set
      {
        // Stub is stored as given, with no equality check and no update hook.
        this._stub = value;
      }
    }

    /// <summary>
    /// Gets or sets the Ouid property.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
    public virtual System.Guid Ouid
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this._ouid;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      set
      {
        if(this._ouid == value)
        {
          return;
        }
        this._ouid = value;
      }
    }

    /// <summary>
    /// Gets or sets the Cuid property.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
    public virtual System.Guid Cuid
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this._cuid;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      set
      {
        if(this._cuid == value)
        {
          return;
        }
        this._cuid = value;
      }
    }

    /// <summary>
    /// Gets or sets the ProjectGroup property.
    /// </summary>
    public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup ProjectGroup
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        // A lazy reference may still be an NHibernate proxy. Unwrapping it here means callers
        // always get the real ProjectGroup instance. If it is uninitialized, this getter loads it
        // through the proxy's session.
        global::NHibernate.Proxy.INHibernateProxy proxy = this._projectGroup as global::NHibernate.Proxy.INHibernateProxy;
        if (proxy != null)
        {
            global::NHibernate.Proxy.ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized)
            {
                lazyInitializer.Initialize();
            }
            return (global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup)lazyInitializer.GetImplementation();
        }
        return this._projectGroup;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      set
      {
        // This compares references, not Equals. Reassigning the same instance therefore leaves
        // both collections untouched, while a different instance with the same Id still triggers
        // the remove and add.
        if(_projectGroup != (object)value)
        {
          // The old parent must drop this item before the field changes; otherwise the item would
          // still be listed in the old group's TransitionTypeAvailabilities.
          if((object)this._projectGroup != null)
          {
            // If _projectGroup and value don't refer to the same object
            // we have to delete us from the old collection
            // We do not have to re-add us to the new value,
            // as changing parent from x to y means that NHibernate really does the
            // the following:
            //   update ...
            //   set parentXid = null
            //   where parentXid = x
            //   
            //   update ...
            //   set parentX = y
            //   where id = childid
            this._projectGroup.InternalRemoveItemFromTransitionTypeAvailabilities(this);
          }
          // Now we may assign the value
          this._projectGroup = value;
          // Setting null only detaches, so after the assignment an item can belong to no group.
          if((object)this._projectGroup != null)
          {
            // if the new value is null, nothing more is to be done
            // if the new value is set, we have to update the
            // collection at the other end
            this._projectGroup.InternalAddItemToTransitionTypeAvailabilities(this);
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the TransitionType property.
    /// </summary>
    public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType TransitionType
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        // This mirrors ProjectGroup: a proxied transition type is initialized on demand and
        // returned unwrapped, typed as ITransitionType.
        global::NHibernate.Proxy.INHibernateProxy proxy = this._transitionType as global::NHibernate.Proxy.INHibernateProxy;
        if (proxy != null)
        {
            global::NHibernate.Proxy.ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized)
            {
                lazyInitializer.Initialize();
            }
            return (global::Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType)lazyInitializer.GetImplementation();
        }
        return this._transitionType;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      set
      {
        // This uses a reference check for the same reason as ProjectGroup, keeping the
        // ProjectGroupAvailabilities collection on the transition type in step with this field.
        if(_transitionType != (object)value)
        {
          if((object)this._transitionType != null)
          {
            // If _transitionType and value don't refer to the same object
            // we have to delete us from the old collection
            // We do not have to re-add us to the new value,
            // as changing parent from x to y means that NHibernate really does the
            // the following:
            //   update ...
            //   set parentXid = null
            //   where parentXid = x
            //   
            //   update ...
            //   set parentX = y
            //   where id = childid
            this._transitionType.InternalRemoveItemFromProjectGroupAvailabilities(this);
          }
          // Now we may assign the value
          this._transitionType = value;
          if((object)this._transitionType != null)
          {
            // if the new value is null, nothing more is to be done
            // if the new value is set, we have to update the
            // collection at the other end
            this._transitionType.InternalAddItemToProjectGroupAvailabilities(this);
          }
        }
      }
    }

    /// <summary>
    /// Determines whether the specified object represents the same persistent object as this instance.
    /// </summary>
    /// <returns>
    /// True if both instances represent the same persistent object.
    /// </returns>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public override bool Equals(object obj)
    {
      // Any object that is not this type, including null, compares unequal.
      global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility item = obj as global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility;
      if((object)item == null)
      {
        return false;
      }
      // Two transient items both have Id 0 by default, so they are compared by reference. A
      // transient item against a persistent one falls through to the Id comparison.
      if(this.IsEntityTransient && item.IsEntityTransient)
      {
        // This branch rarely happens,
        // as it indicates, that you are comparing two transient items
        return this == (object)item;
      }
      // Persistent identity is the database Id alone. A deleted item (Version -1) still equals a
      // loaded copy with the same Id.
      return Id == item.Id;
    }

    /// <summary>
    /// Compares two <see cref="ProjectGroupTransitionTypeAvailibility"/> instances.
    /// </summary>
    /// <returns>
    /// True if the two instances represent the same persistent object.
    /// </returns>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static bool operator ==(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility item1, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility item2)
    {
      // Delegating to Equals keeps == and Equals consistent. The object casts stop this operator
      // from calling itself on the null checks.
      if((object)item1 != null)
      {
        // Die rechte Seite wird aufgerufen, ansosonsten kommt es zu einer "Essenstiefe"
        return item1.Equals(item2);
      }
      // This line is reached only when item1 is null, so two nulls are equal and null never equals
      // an instance.
      return (object)item2 == null;
    }

    /// <summary>
    /// Compares this instance with another instance.
    /// </summary>
    /// <returns>
    /// True if the two instances do not represent the same persistent object.
    /// </returns>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static bool operator !=(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility item1, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility item2)
    {
      // This is defined through == so the two operators can never disagree.
      return !(item1 == item2);
    }

    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    /// <returns>
    /// A hash code for the current <see cref="T:System.Object"/>.
    /// </returns>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public override int GetHashCode()
    {
      // The hash is built from the full type name and the Id. For example, Id 42 hashes the text
      // of the type name followed by "|42". Every transient instance has Id 0 and so shares one
      // hash code.
      string str = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility|" + Id.ToString();
      return str.GetHashCode();
    }

    /// <summary>
    /// Gets a flag value indicating whether this entity instance is a transient instance.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public virtual bool IsEntityTransient
    {
      get
      {
        // Version 0 is the default value of a long, so a newly constructed instance counts as
        // transient.
        return this.Version == 0L;
      }
    }

    /// <summary>
    /// Gets a flag value indicating whether this entity instance is persistent.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public virtual bool IsEntityPersistent
    {
      get
      {
        return this.Version > 0L;
      }
    }

    /// <summary>
    /// Gets a flag value indicating whether this entity instance is deleted.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public virtual bool IsEntityDeleted
    {
      get
      {
        // This becomes true once ILifecycle.OnDelete has set the version to -1.
        return this.Version < 0L;
      }
    }

    /// <summary>
    /// Called when loaded.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    void global::NHibernate.Classic.ILifecycle.OnLoad(global::NHibernate.ISession s, object id)
    {
      // This keeps the session of the latest callback. Later Remove and hook calls use whichever
      // session last touched the entity.
      if(_session != s)
      {
        this._session = s;
      }
      this.OnLoad();
    }

    /// <summary>
    /// Called when saved.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnSave(global::NHibernate.ISession s)
    {
      if(_session != s)
      {
        this._session = s;
      }
      this.OnSave();
      // Save is never vetoed here. A hook that wants to stop the save must throw instead.
      return global::NHibernate.Classic.LifecycleVeto.NoVeto;
    }

    /// <summary>
    /// Called when updated.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnUpdate(global::NHibernate.ISession s)
    {
      if(_session != s)
      {
        this._session = s;
      }
      this.OnUpdate();
      return global::NHibernate.Classic.LifecycleVeto.NoVeto;
    }

    /// <summary>
    /// Called when deleted.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnDelete(global::NHibernate.ISession s)
    {
      if(_session != s)
      {
        this._session = s;
      }
      // The version is marked -1 before OnDelete runs, so validation and DeletedMethod handlers
      // already see IsEntityDeleted as true.
      long previousVersion = this._version;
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
      return global::NHibernate.Classic.LifecycleVeto.NoVeto;
    }

    /// <summary>
    /// Gets or sets the validation method for the <see cref="ProjectGroupTransitionTypeAvailibility"/> instance.
    /// </summary>
    public static global::System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, global::NHibernate.ISession, string> ValidationMethod
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility._validationMethod;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      private set
      {
        // Interlocked.Exchange makes the field write atomic. However, Add and Remove read the
        // current value first and then write it, so two concurrent registrations can overwrite
        // each other.
        System.Threading.Interlocked.Exchange<System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility,global::NHibernate.ISession,string>>(ref global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility._validationMethod, value);
      }
    }

    /// <summary>
    /// Adds a validation method.
    /// </summary>
    public static void AddValidationMethod(System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, global::NHibernate.ISession, string> validationMethod)
    {
      // Delegate.Combine with a null current value returns the new delegate alone. Adding the same
      // method twice makes it run twice.
      ValidationMethod = (global::System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, global::NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Removes a validation method.
    /// </summary>
    public static void RemoveValidationMethod(System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, global::NHibernate.ISession, string> validationMethod)
    {
      // Delegate.Remove drops the last matching occurrence. When nothing is left, it yields null
      // and the hook is skipped.
      ValidationMethod = (global::System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, global::NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Gets or sets the deleted method for the <see cref="ProjectGroupTransitionTypeAvailibility"/> instance.
    /// </summary>
    public static global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility> DeletedMethod
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility._deletedMethod;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      private set
      {
        System.Threading.Interlocked.Exchange<System.Action<global::NHibernate.ISession,global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility>>(ref global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility._deletedMethod, value);
      }
    }

    /// <summary>
    /// Adds a deleted method.
    /// </summary>
    public static void AddDeletedMethod(System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility> deletedMethod)
    {
      DeletedMethod = (global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility>)System.Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Removes a deleted method.
    /// </summary>
    public static void RemoveDeletedMethod(System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility> deletedMethod)
    {
      DeletedMethod = (global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility>)System.Delegate.Remove(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Gets or sets the updated method for the <see cref="ProjectGroupTransitionTypeAvailibility"/> instance.
    /// </summary>
    public static global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, string> UpdatedMethod
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility._updatedMethod;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      private set
      {
        System.Threading.Interlocked.Exchange<System.Action<global::NHibernate.ISession,global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility,string>>(ref global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility._updatedMethod, value);
      }
    }

    /// <summary>
    /// Adds an updated method.
    /// </summary>
    public static void AddUpdatedMethod(System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, string> updatedMethod)
    {
      UpdatedMethod = (global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Removes an updated method.
    /// </summary>
    public static void RemoveUpdatedMethod(System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, string> updatedMethod)
    {
      UpdatedMethod = (global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Gets or sets the saved method for the <see cref="ProjectGroupTransitionTypeAvailibility"/> instance.
    /// </summary>
    public static global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility> SavedMethod
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility._savedMethod;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      private set
      {
        System.Threading.Interlocked.Exchange<System.Action<global::NHibernate.ISession,global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility>>(ref global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility._savedMethod, value);
      }
    }

    /// <summary>
    /// Adds a saved method.
    /// </summary>
    public static void AddSavedMethod(System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility> savedMethod)
    {
      SavedMethod = (global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility>)System.Delegate.Combine(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Removes a saved method.
    /// </summary>
    public static void RemoveSavedMethod(System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility> savedMethod)
    {
      SavedMethod = (global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility>)System.Delegate.Remove(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Validates the persistent instance.
    /// </summary>
    void global::NHibernate.Classic.IValidatable.Validate()
    {
      // NHibernate calls this through IValidatable. It routes to the public virtual Validate so
      // that overrides apply here too.
      this.Validate();
    }

    /// <summary>
    /// Called when loaded.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    protected virtual void OnLoad()
    {
    }

    /// <summary>
    /// Called when saving.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    protected virtual void OnSave()
    {
      // A Uuid is assigned only if none was set before saving. A caller-supplied Uuid is kept.
      if (this._uuid == global::System.Guid.Empty)
      {
        // We do not use the setter as it won't update the object's persistence state
        // when an property of an persistent object is updated outside a transaction (not that it should happen)
        this._uuid = global::System.Guid.NewGuid();
      }
      // Due to the visibility of the attribute this is the default behavior
      // when a general creation is called from extension code.
      if (this._cuid == System.Guid.Empty)
      {
        // This must run after the Uuid step, so an entity saved without a Cuid ends up with Cuid
        // equal to its Uuid.
        this._cuid = this._uuid;
      }
      // The saved hook runs after the identifiers are filled in, so handlers can read both the
      // Uuid and the Cuid.
      if (ProjectGroupTransitionTypeAvailibility.SavedMethod != null)
        ProjectGroupTransitionTypeAvailibility.SavedMethod(this._session, this);
    }

    /// <summary>
    /// Called when updating.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    protected virtual void OnUpdate()
    {
    }

    /// <summary>
    /// Called when deleting.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    protected virtual void OnDelete()
    {
      // Validation runs before any detaching. A ValidationFailure thrown here stops the delete
      // while both references are still set, although the version is already -1.
      this.Validate();
      // Handlers run while TransitionType and ProjectGroup are still assigned, so they can inspect
      // both ends of the link.
      if (ProjectGroupTransitionTypeAvailibility.DeletedMethod != null)
        ProjectGroupTransitionTypeAvailibility.DeletedMethod(this._session, this);
      // Going through the setters removes this item from both parent collections, so neither
      // parent still lists the deleted row.
      this.TransitionType = null;
      this.ProjectGroup = null;
    }

    /// <summary>
    /// Validates the state of the instance.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public virtual void Validate()
    {
      // With no validators registered, validation always passes.
      if (ProjectGroupTransitionTypeAvailibility.ValidationMethod != null)
      {
        string message = string.Empty;
        // Every registered validator is called, even after one has reported an error. A validator
        // returning null or an empty string contributes nothing to the message.
        foreach (System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, global::NHibernate.ISession, string> invocation in ProjectGroupTransitionTypeAvailibility.ValidationMethod.GetInvocationList().Cast<System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility, global::NHibernate.ISession, string>>())
        {
          message += (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + invocation(this, _session);
        }
        // Any non-empty combined text counts as a failure. NHibernate's ValidationFailure then
        // aborts the flush or delete that triggered it.
        if (!string.IsNullOrEmpty(message))
        {
          throw new global::NHibernate.Classic.ValidationFailure(message);
        }
      }
    }

    /// <summary>
    /// Removes the persistent instance from the data store.
    /// </summary>
    public virtual void Remove()
    {
      // This removes only entities that are already persistent. A transient or already deleted
      // instance is silently ignored.
      if (this.IsEntityPersistent)
      {
        // A persistent instance that has never passed through a lifecycle callback has no session.
        // In that case this throws rather than deleting through another session.
        if (this._session == null)
        {
          throw new global::System.Exception("_session is null.");
        }
        this._session.Delete(this);
      }
    }

    /// <summary>
    /// Calls the UpdatedMethod.
    /// </summary>
    public virtual void InvokeUpdatedMethods(string propertyName)
    {
      // Setters in this class do not call this method, so update hooks here fire only when other
      // code invokes it with a property name.
      if (ProjectGroupTransitionTypeAvailibility.UpdatedMethod != null)
        ProjectGroupTransitionTypeAvailibility.UpdatedMethod(this._session, this, propertyName);
    }
  }
}
