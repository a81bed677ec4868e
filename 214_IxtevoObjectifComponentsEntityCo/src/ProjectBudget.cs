namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  using System;
  using System.Linq;

  /// <summary>
  /// This is a budget amount with an optional validity window, owned by a Project and/or a
  /// ValueStream. It has the same identity, lifecycle and static hook rules as the availability
  /// entity, and its value setters raise the update hook.
  /// </summary>
  [global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityName("ProjectBudget")]
  [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
  public class ProjectBudget : global::NHibernate.Classic.ILifecycle, global::NHibernate.Classic.IValidatable
  {
    public ProjectBudget() : base()
    {
    }
      
    /// <summary>
    /// Id, Version and SemanticVersion are read-only here, so NHibernate or the members shown are
    /// their only writers.
    /// </summary>
    private long _id;
    /// <summary>
    /// Version 0 means transient, above 0 means persistent, and -1 means a delete has begun. Equals
    /// and the IsEntity* properties depend on this convention.
    /// </summary>
    private long _version;
    private int _semanticVersion;
    private bool _stub;
    private System.Guid _uuid;
    private double _budget;
    private System.Guid _ouid;
    private System.Nullable<System.DateTime> _validFrom;
    private System.Nullable<System.DateTime> _validTo;
    private System.Guid _cuid;
    private Ixtevo.Objectif.Components.EntityComponent.Entities.Project _project;
    private Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream _valueStream;
    /// <summary>
    /// The session is captured from lifecycle callbacks and stays null until one has run for this
    /// instance. Remove and the hooks rely on it.
    /// </summary>
    protected global::NHibernate.ISession _session;

    /// <summary>
    /// This method returns an error string if the validation did not succeed, otherwise it returns String.Empty or null.
    /// </summary>
    private static System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, global::NHibernate.ISession, string> _validationMethod;
    /// <summary>
    /// These static hooks are shared by every ProjectBudget. A registration applies process-wide
    /// until it is removed.
    /// </summary>
    private static System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget> _deletedMethod;
    private static System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, string> _updatedMethod;
    private static System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget> _savedMethod;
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
      // This bumps only the semantic counter. The persistence state read from Version is
      // unaffected.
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
        // This is stored without an equality check and without raising the update hook.
        this._stub = value;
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
        if(this._uuid == value)
        {
          return;
        }
        // A changed Uuid raises no update hook, unlike Budget and the validity dates.
        this._uuid = value;
      }
    }

    /// <summary>
    /// Gets or sets the Budget property.
    /// </summary>
    public virtual double Budget
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this._budget;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      set
      {
        // The hook fires on every assignment, even when the value does not change. It runs after
        // the field is written, so handlers read the new amount.
        this._budget = value;
        this.InvokeUpdatedMethods("Budget");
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
    /// Gets or sets the ValidFrom property.
    /// </summary>
    public virtual System.Nullable<System.DateTime> ValidFrom
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this._validFrom;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      set
      {
        // Null means the validity window has no start. The setter enforces no ordering against
        // ValidTo, so any such rule must come from a registered validator.
        this._validFrom = value;
        this.InvokeUpdatedMethods("ValidFrom");
      }
    }

    /// <summary>
    /// Gets or sets the ValidTo property.
    /// </summary>
    public virtual System.Nullable<System.DateTime> ValidTo
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return this._validTo;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      set
      {
        // Null means the window is open-ended. This is set independently of ValidFrom, and a value
        // earlier than ValidFrom is accepted here.
        this._validTo = value;
        this.InvokeUpdatedMethods("ValidTo");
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
    /// Gets or sets the Project property.
    /// </summary>
    public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project Project
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        // A proxied Project is initialized on first access and returned unwrapped, so callers
        // never receive the proxy type.
        global::NHibernate.Proxy.INHibernateProxy proxy = this._project as global::NHibernate.Proxy.INHibernateProxy;
        if (proxy != null)
        {
            global::NHibernate.Proxy.ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized)
            {
                lazyInitializer.Initialize();
            }
            return (global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project)lazyInitializer.GetImplementation();
        }
        return this._project;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      set
      {
        // This uses a reference check. Assigning the same instance does nothing, which avoids a
        // redundant remove and add on the parent's Budgets collection.
        if(_project != (object)value)
        {
          // The old project must drop this budget from its Budgets before the field changes.
          if((object)this._project != null)
          {
            // If _project and value don't refer to the same object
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
            this._project.InternalRemoveItemFromBudgets(this);
          }
          // Now we may assign the value
          this._project = value;
          // Assigning null leaves the budget unlinked from any project. Project and ValueStream
          // are independent, and both, one or neither may be set.
          if((object)this._project != null)
          {
            // if the new value is null, nothing more is to be done
            // if the new value is set, we have to update the
            // collection at the other end
            this._project.InternalAddItemToBudgets(this);
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the ValueStream property.
    /// </summary>
    public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream ValueStream
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        // A proxied ValueStream is loaded on demand and returned unwrapped, in the same way as
        // Project.
        global::NHibernate.Proxy.INHibernateProxy proxy = this._valueStream as global::NHibernate.Proxy.INHibernateProxy;
        if (proxy != null)
        {
            global::NHibernate.Proxy.ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized)
            {
                lazyInitializer.Initialize();
            }
            return (global::Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream)lazyInitializer.GetImplementation();
        }
        return this._valueStream;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      set
      {
        // This keeps ValueStream.Budgets in step with this field. The old stream is detached
        // before the new one is attached.
        if(_valueStream != (object)value)
        {
          if((object)this._valueStream != null)
          {
            // If _valueStream and value don't refer to the same object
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
            this._valueStream.InternalRemoveItemFromBudgets(this);
          }
          // Now we may assign the value
          this._valueStream = value;
          if((object)this._valueStream != null)
          {
            // if the new value is null, nothing more is to be done
            // if the new value is set, we have to update the
            // collection at the other end
            this._valueStream.InternalAddItemToBudgets(this);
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
      // Objects of any other type, and null, are never equal.
      global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget item = obj as global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget;
      if((object)item == null)
      {
        return false;
      }
      // Two unsaved budgets both default to Id 0, so they are compared by reference to avoid
      // treating them as one row.
      if(this.IsEntityTransient && item.IsEntityTransient)
      {
        // This branch rarely happens,
        // as it indicates, that you are comparing two transient items
        return this == (object)item;
      }
      // Identity is the Id only. A deleted instance still matches a freshly loaded one with the
      // same Id.
      return Id == item.Id;
    }

    /// <summary>
    /// Compares two <see cref="ProjectBudget"/> instances.
    /// </summary>
    /// <returns>
    /// True if the two instances represent the same persistent object.
    /// </returns>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static bool operator ==(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget item1, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget item2)
    {
      // Routing through Equals keeps both equality forms consistent. The object casts avoid
      // recursing into this operator.
      if((object)item1 != null)
      {
        // Die rechte Seite wird aufgerufen, ansosonsten kommt es zu einer "Essenstiefe"
        return item1.Equals(item2);
      }
      // This is reached only when item1 is null, so the result is true only if both are null.
      return (object)item2 == null;
    }

    /// <summary>
    /// Compares this instance with another instance.
    /// </summary>
    /// <returns>
    /// True if the two instances do not represent the same persistent object.
    /// </returns>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static bool operator !=(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget item1, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget item2)
    {
      // This is defined as the negation of ==, so the two cannot diverge.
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
      // The hash combines the type name with the Id, for example the type name followed by "|7"
      // for Id 7. All transient budgets share the hash for Id 0.
      string str = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget|" + Id.ToString();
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
        // A new ProjectBudget starts with Version 0 and is therefore transient until NHibernate
        // assigns a version.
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
        // This is true only after ILifecycle.OnDelete has written -1.
        return this.Version < 0L;
      }
    }

    /// <summary>
    /// Called when loaded.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    void global::NHibernate.Classic.ILifecycle.OnLoad(global::NHibernate.ISession s, object id)
    {
      // The most recent callback's session replaces any earlier one. Later calls to Remove and the
      // hooks use it.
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
      // This class never vetoes. Blocking a save requires an exception from a hook.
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
      // This is set before OnDelete, so validators and delete handlers observe IsEntityDeleted as
      // true.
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
    /// Gets or sets the validation method for the <see cref="ProjectBudget"/> instance.
    /// </summary>
    public static global::System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, global::NHibernate.ISession, string> ValidationMethod
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget._validationMethod;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      private set
      {
        // Only the write is atomic. Add and Remove read the current value and then write it, so
        // concurrent registrations can still lose one another.
        System.Threading.Interlocked.Exchange<System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget,global::NHibernate.ISession,string>>(ref global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget._validationMethod, value);
      }
    }

    /// <summary>
    /// Adds a validation method.
    /// </summary>
    public static void AddValidationMethod(System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, global::NHibernate.ISession, string> validationMethod)
    {
      // Combine with a null current value yields the added delegate alone. Registering the same
      // method twice runs it twice.
      ValidationMethod = (global::System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, global::NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Removes a validation method.
    /// </summary>
    public static void RemoveValidationMethod(System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, global::NHibernate.ISession, string> validationMethod)
    {
      // This removes the last matching registration. When none remain, the hook becomes null and
      // is skipped.
      ValidationMethod = (global::System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, global::NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Gets or sets the deleted method for the <see cref="ProjectBudget"/> instance.
    /// </summary>
    public static global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget> DeletedMethod
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget._deletedMethod;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      private set
      {
        System.Threading.Interlocked.Exchange<System.Action<global::NHibernate.ISession,global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget>>(ref global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget._deletedMethod, value);
      }
    }

    /// <summary>
    /// Adds a deleted method.
    /// </summary>
    public static void AddDeletedMethod(System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget> deletedMethod)
    {
      DeletedMethod = (global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget>)System.Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Removes a deleted method.
    /// </summary>
    public static void RemoveDeletedMethod(System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget> deletedMethod)
    {
      DeletedMethod = (global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget>)System.Delegate.Remove(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Gets or sets the updated method for the <see cref="ProjectBudget"/> instance.
    /// </summary>
    public static global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, string> UpdatedMethod
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget._updatedMethod;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      private set
      {
        System.Threading.Interlocked.Exchange<System.Action<global::NHibernate.ISession,global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget,string>>(ref global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget._updatedMethod, value);
      }
    }

    /// <summary>
    /// Adds an updated method.
    /// </summary>
    public static void AddUpdatedMethod(System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, string> updatedMethod)
    {
      UpdatedMethod = (global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Removes an updated method.
    /// </summary>
    public static void RemoveUpdatedMethod(System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, string> updatedMethod)
    {
      UpdatedMethod = (global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Gets or sets the saved method for the <see cref="ProjectBudget"/> instance.
    /// </summary>
    public static global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget> SavedMethod
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget._savedMethod;
      }
      [global::System.Diagnostics.DebuggerNonUserCode]
      private set
      {
        System.Threading.Interlocked.Exchange<System.Action<global::NHibernate.ISession,global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget>>(ref global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget._savedMethod, value);
      }
    }

    /// <summary>
    /// Adds a saved method.
    /// </summary>
    public static void AddSavedMethod(System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget> savedMethod)
    {
      SavedMethod = (global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget>)System.Delegate.Combine(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Removes a saved method.
    /// </summary>
    public static void RemoveSavedMethod(System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget> savedMethod)
    {
      SavedMethod = (global::System.Action<global::NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget>)System.Delegate.Remove(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Validates the persistent instance.
    /// </summary>
    void global::NHibernate.Classic.IValidatable.Validate()
    {
      // This forwards NHibernate's IValidatable call to the overridable Validate.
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
      // A Uuid is generated only when none was assigned, so a preset Uuid survives saving.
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
        // This depends on the Uuid step above. A budget saved without a Cuid gets its own Uuid as
        // the Cuid.
        this._cuid = this._uuid;
      }
      // The saved hook runs after the Uuid and Cuid are filled in, so handlers see final
      // identifiers.
      if (ProjectBudget.SavedMethod != null)
        ProjectBudget.SavedMethod(this._session, this);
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
      // A ValidationFailure here aborts the delete before Project and ValueStream are cleared.
      this.Validate();
      // Delete handlers run while both owners are still linked, so they can read Project and
      // ValueStream.
      if (ProjectBudget.DeletedMethod != null)
        ProjectBudget.DeletedMethod(this._session, this);
      // Using the setters removes the budget from each owner's Budgets collection.
      this.Project = null;
      this.ValueStream = null;
    }

    /// <summary>
    /// Validates the state of the instance.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    public virtual void Validate()
    {
      // With no validator registered, every state passes, including a negative Budget or reversed
      // dates.
      if (ProjectBudget.ValidationMethod != null)
      {
        string message = string.Empty;
        // All validators run on every call. A null or empty return from a validator adds nothing
        // to the message.
        foreach (System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, global::NHibernate.ISession, string> invocation in ProjectBudget.ValidationMethod.GetInvocationList().Cast<System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, global::NHibernate.ISession, string>>())
        {
          message += (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + invocation(this, _session);
        }
        // Any non-empty text fails validation, and the exception aborts the NHibernate operation
        // that called Validate.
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
      // Transient and deleted budgets are skipped without error, so calling Remove twice does
      // nothing the second time.
      if (this.IsEntityPersistent)
      {
        // Deletion needs the session captured by a lifecycle callback. This throws instead of
        // guessing a session.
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
      // Budget, ValidFrom and ValidTo call this on every set, passing their property name. With no
      // registered handler, nothing happens.
      if (ProjectBudget.UpdatedMethod != null)
        ProjectBudget.UpdatedMethod(this._session, this, propertyName);
    }
  }
}
