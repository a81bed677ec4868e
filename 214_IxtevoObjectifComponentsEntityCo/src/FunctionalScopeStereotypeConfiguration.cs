/*
 * Holds one persisted setting that ties a stereotype to a functional scope, with an access kind,
 * an override flag, a creation-availability flag and hidden commands. NHibernate drives it through
 * the classic ILifecycle and IValidatable callbacks, and each callback records the session it was
 * given. Static delegate chains hold validation, save, delete and update handlers, and every
 * instance of the type shares them. OnSave fills in missing identifiers and then runs the save
 * handlers. OnDelete marks the version as deleted, validates, runs the delete handlers and
 * detaches both references. Equality and hashing are based on Id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  [SemanticEntityName( "FunctionalScopeStereotypeConfiguration" )]
  public class FunctionalScopeStereotypeConfiguration : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable
  {
    #region private attributes
    /// <summary>
    /// Id exposes this value read-only and nothing in this class assigns it. Equals compares it and
    /// GetHashCode hashes it.
    /// </summary>
    private Int64 _id; //Primary Key
    /// <summary>
    /// The IsEntity properties read this value: 0 means transient, a positive value means
    /// persistent and a negative value means deleted. The NHibernate OnDelete sets it to -1 while
    /// deletion runs.
    /// </summary>
    private Int64 _version;
    /// <summary>
    /// Only Touch changes this counter, and SemanticVersion reads it.
    /// </summary>
    private Int32 _semanticVersion;
    private bool _stub;

    /// <summary>
    /// If this is still empty when OnSave runs, it is set to the same value as _uuid.
    /// </summary>
    private System.Guid _cuid;
    private string _hiddenCommands;

    /// <summary>
    /// OnSave replaces an empty value with a new Guid.
    /// </summary>
    private System.Guid _uuid;
    private System.Guid _ouid;

    private Ixtevo.RiaFramework.RiaAccessScopes.AccessKind _functionalScopeAccessKind;

    private bool _isParentAccessKindOverridden;

    /// <summary>
    /// May hold an NHibernate proxy; the StereoType getter unwraps it.
    /// </summary>
    private IStereoType _stereoType;
    private FunctionalScope _functionalScope;

    private bool _stereotypeIsAvailableForCreatingElements;

    #region NHibernate-Session
    /// <summary>
    /// Set by each ILifecycle callback. It stays null until NHibernate first loads, saves, updates
    /// or deletes this instance. Validate, the handler chains and Remove all use it.
    /// </summary>
    protected NHibernate.ISession _session;
    #endregion
    #endregion

    #region Update, Delete, Save and Validate Methods

    /// <summary>
    /// This field is static, so one chain serves all instances on all threads. A handler added here
    /// validates every instance of this type.
    /// </summary>
    private static System.Func<FunctionalScopeStereotypeConfiguration, NHibernate.ISession, String> _validationMethod;
    /// <summary>
    /// Handlers attached here are called by Validate(); each returns an error message or an empty string.
    /// </summary>                   
    public static System.Func<FunctionalScopeStereotypeConfiguration, NHibernate.ISession, String> ValidationMethod
    {
      get { return _validationMethod; }
      private set
      {
        // The new chain is stored with an atomic exchange and the old chain is dropped.
        System.Threading.Interlocked.Exchange( ref _validationMethod, value );
      }
    }

    /// <summary>
    /// Delegate.Combine appends to the end of the invocation list, and Validate calls the handlers
    /// in that order. If the chain is null, the result is just the new handler. Adding the same
    /// handler twice makes it run twice.
    /// </summary>
    public static void AddValidationMethod( System.Func<FunctionalScopeStereotypeConfiguration, NHibernate.ISession, String> validationMethod )
    {
      ValidationMethod = (System.Func<FunctionalScopeStereotypeConfiguration, NHibernate.ISession, String>)System.Delegate.Combine( ValidationMethod, validationMethod );
    }

    /// <summary>
    /// Delegate.Remove removes the last matching entry. A handler that is not attached leaves the
    /// chain unchanged. Removing the only entry sets the chain to null.
    /// </summary>
    public static void RemoveValidationMethod( System.Func<FunctionalScopeStereotypeConfiguration, NHibernate.ISession, String> validationMethod )
    {
      ValidationMethod = (System.Func<FunctionalScopeStereotypeConfiguration, NHibernate.ISession, String>)System.Delegate.Remove( ValidationMethod, validationMethod );
    }

    /// <summary>
    /// OnDelete calls these handlers after validation passes and before the references are cleared.
    /// The handlers can therefore still read FunctionalScope and StereoType.
    /// </summary>
    private static System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration> _deletedMethod;
    /// <summary>
    /// Handlers attached here are called when the entity is deleted.
    /// </summary>                    
    public static System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { System.Threading.Interlocked.Exchange( ref _deletedMethod, value ); }
    }

    public static void AddDeletedMethod( System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration> deletedMethod )
    {
      DeletedMethod = (System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration>)System.Delegate.Combine( DeletedMethod, deletedMethod );
    }

    public static void RemoveDeletedMethod( System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration> deletedMethod )
    {
      DeletedMethod = (System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration>)System.Delegate.Remove( DeletedMethod, deletedMethod );
    }

    /// <summary>
    /// InvokeUpdatedMethods calls this chain with a property name. In this class only the
    /// HiddenCommands, FunctionalScopeAccessKind, IsParentAccessKindOverridden and
    /// StereotypeIsAvailableForCreatingElements setters raise it. The Cuid, Uuid, Ouid, Stub and
    /// reference setters do not.
    /// </summary>
    private static System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration, System.String> _updatedMethod;
    public static System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration, System.String> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { 
        System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
      }
    }

    public static void AddUpdatedMethod( System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration, string> updatedMethod )
    {
      UpdatedMethod = (System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration, string>)System.Delegate.Combine( UpdatedMethod, updatedMethod );
    }

    public static void RemoveUpdatedMethod( System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration, string> updatedMethod )
    {
      UpdatedMethod = (System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration, string>)System.Delegate.Remove( UpdatedMethod, updatedMethod );
    }


    /// <summary>
    /// OnSave calls these handlers after it has filled in Uuid and Cuid, so the handlers see
    /// non-empty identifiers.
    /// </summary>
    private static System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration> _savedMethod;
    /// <summary>
    /// Handlers attached here are called when the entity is saved.
    /// </summary>                    
    public static System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration> SavedMethod
    {
      get { return _savedMethod; }
      private set { System.Threading.Interlocked.Exchange( ref _savedMethod, value ); }
    }

    public static void AddSavedMethod( System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration> savedMethod )
    {
      SavedMethod = (System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration>)System.Delegate.Combine( SavedMethod, savedMethod );
    }

    public static void RemoveSavedMethod( System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration> savedMethod )
    {
      SavedMethod = (System.Action<NHibernate.ISession, FunctionalScopeStereotypeConfiguration>)System.Delegate.Remove( SavedMethod, savedMethod );
    }

    /// <summary>
    /// Forwards to the virtual public Validate, so an override in a subclass also runs when
    /// NHibernate validates.
    /// </summary>
    void NHibernate.Classic.IValidatable.Validate()
    {
      Validate();
    }     

    #endregion


    /// <summary>
    /// Default Constructor, initializes all Fields to default values
    /// </summary>    
    public FunctionalScopeStereotypeConfiguration()
    {
    }
    #region public properties

    public virtual Int64 Id
    {
      get { return _id; }
    }

    [QueryAccessRestriction( QueryAccessRestrictionKind.ReadOnly )]
    public virtual Int64 Version
    {
      get { return _version; }
    }

    /// <summary>
    /// Increments only the semantic counter. It neither raises update handlers nor changes Version.
    /// </summary>
    public virtual void Touch()
    {
      this._semanticVersion++;
    }

    [QueryAccessRestriction( QueryAccessRestrictionKind.ReadOnly )]
    protected internal virtual Int32 SemanticVersion
    {
      get { return _semanticVersion; }
    }

    [QueryAccessRestriction( QueryAccessRestrictionKind.ReadOnly )]
    public virtual bool Stub
    {
      get { return _stub; }
      set { _stub = value; }
    }

    [QueryAccessRestriction( QueryAccessRestrictionKind.ReadWrite )]
    public virtual System.Guid Cuid
    {
      get { return _cuid; }
      set
      {
        // The early return has no observable effect, because nothing else happens in this setter.
        if ( _cuid == value ) return;
        _cuid = value;
      }
    }

    [LargeTextFormat("XML")]
    public virtual string HiddenCommands
    {
      get { return _hiddenCommands; }
      set {
        // Handlers are raised on every assignment, even when the value is unchanged. They run
        // after the field is stored, so they see the new value.
        _hiddenCommands = value;
        InvokeUpdatedMethods("HiddenCommands");
      }
    }

    [QueryAccessRestriction( QueryAccessRestrictionKind.ReadWrite )]
    public virtual System.Guid Uuid
    {
      get { return _uuid; }
      set { _uuid = value; }
    }

    [QueryAccessRestriction( QueryAccessRestrictionKind.ReadOnly )]
    public virtual System.Guid Ouid
    {
      get { return _ouid; }
      set
      {
        _ouid = value;
      }
    }

    public virtual Ixtevo.RiaFramework.RiaAccessScopes.AccessKind FunctionalScopeAccessKind
    {
      get { return _functionalScopeAccessKind; }
      set
      {
        _functionalScopeAccessKind = value;
        InvokeUpdatedMethods("FunctionalScopeAccessKind");
      }
    }

    public virtual bool IsParentAccessKindOverridden
    {
      get { return _isParentAccessKindOverridden; }
      set {
        _isParentAccessKindOverridden = value;
        InvokeUpdatedMethods("IsParentAccessKindOverridden");
      }
    }

    public virtual IStereoType StereoType
    {
      get
      {
        // When the field holds a proxy that has not been loaded yet, the getter loads it, which
        // needs the session that supplied the proxy. It then returns the real implementation
        // instead of the proxy. A plain object or null is returned as is.
        NHibernate.Proxy.INHibernateProxy proxy = _stereoType as NHibernate.Proxy.INHibernateProxy;
        if ( proxy != null )
        {
          NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
          if ( initializer.IsUninitialized )
            initializer.Initialize();
          return (IStereoType)initializer.GetImplementation();
        }
        else
          return _stereoType;
      }
      set
      {
        // The comparison is between interface references, so it tests identity. Unlike
        // FunctionalScope, no back-collection on the stereotype is updated.
        if ( _stereoType != value )
        {
          _stereoType = value;
        }
      }
    }

    public virtual FunctionalScope FunctionalScope
    {
      get
      {
        NHibernate.Proxy.INHibernateProxy proxy = _functionalScope as NHibernate.Proxy.INHibernateProxy;
        if ( proxy != null )
        {
          NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
          if ( initializer.IsUninitialized )
            initializer.Initialize();
          return (FunctionalScope)initializer.GetImplementation();
        }
        else
          return _functionalScope;
      }
      set
      {
        // The cast to object forces a reference comparison. The object is removed from the old
        // scope's collection before the field is overwritten, and then added to the new scope's
        // collection, which keeps both sides in step. A null old value skips the removal.
        // Assigning null only detaches.
        if (_functionalScope != (object)value )
        {
          if ( _functionalScope != null ) _functionalScope.InternalRemoveItemFromFunctionalScopeStereotypeConfigurations( this );
          _functionalScope = value;
          if ( _functionalScope != null ) _functionalScope.InternalAddItemToFunctionalScopeStereotypeConfigurations( this );
        }
      }
    }
    #endregion

    #region NHibernate methods
    /// <summary>
    /// Implement to use semantic equality
    /// </summary>
    /// <param name="obj">the object you are comparing to this object</param>
    /// <returns>true if the objects are equals, false if they are not</returns>
    public override bool Equals( object obj )
    {
      // Returns false for null and for other types. Instances of subclasses pass this check.
      if ( !( obj is FunctionalScopeStereotypeConfiguration ) )
        return false;

      FunctionalScopeStereotypeConfiguration other = (FunctionalScopeStereotypeConfiguration)obj;

      // Two unsaved objects (Version 0) are equal only if they are the same instance. Otherwise
      // the Ids are compared. Two new objects are therefore not equal to each other, but after
      // saving, an instance with Id 5 equals a separately loaded copy with Id 5.
      if ( this.IsEntityTransient && other.IsEntityTransient )
        return (this == (object)other );
      else
        return this.Id == other.Id;
    }

    public static bool operator ==( FunctionalScopeStereotypeConfiguration item1, FunctionalScopeStereotypeConfiguration item2 )
    {
      // The casts to object keep the null checks from calling this operator again.
      if ( (object)item1 != null )
        return item1.Equals( item2 );
      else
        return ( (object)item2 == null );
    }

    public static bool operator !=( FunctionalScopeStereotypeConfiguration item1, FunctionalScopeStereotypeConfiguration item2 )
    {
      return !( item1 == item2 );
    }

    /// <summary>
    /// Implement to use semantic hash code
    /// </summary>
    /// <returns>The Hash code fore the Object</returns>
    public override int GetHashCode()
    {
      // The hash combines the type name with Id, so objects that are equal by Id hash the same.
      // For example, Id 42 hashes the text ending in "|42".
      return ( "Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScopeStereotypeConfiguration|" + this.Id.ToString() ).GetHashCode();
    }

    /// <summary>
    /// Check if an entity is transient.
    /// Prior to saving can have an assigned Id
    /// Example: if(myObject.IsEntityTransient == true) myNHibernateSession.Save(myObject); else myNHibernateSession.Update( myObject );
    /// </summary>
    public virtual bool IsEntityTransient
    {
      get { return this.Version == 0; }
    }

    public virtual bool IsEntityPersistent
    {
      get { return this.Version > 0; }
    }

    public virtual bool IsEntityDeleted
    {
      get { return this.Version < 0; }
    }

    #region Refresh
    void NHibernate.Classic.ILifecycle.OnLoad( NHibernate.ISession s, object id )
    {
      // Records the session NHibernate passed in, so that later handlers and Remove can use it.
      if ( _session != s ) this._session = s;
      OnLoad();
    }

    NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave( NHibernate.ISession s )
    {
      if ( _session != s ) this._session = s;
      OnSave();
      // This method never vetoes the save.
      return NHibernate.Classic.LifecycleVeto.NoVeto;
    }

    NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate( NHibernate.ISession s )
    {
      if ( _session != s ) this._session = s;
      OnUpdate();
      return NHibernate.Classic.LifecycleVeto.NoVeto;
    }

    NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete( NHibernate.ISession s )
    {
      if ( _session != s ) this._session = s;
      // Version is set to -1 first, so IsEntityDeleted is already true inside validation and the
      // delete handlers. If anything throws, the previous version is restored and the exception is
      // passed on to whoever started the delete.
      Int64 previousVersion = _version;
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
    #endregion

    /// <summary>
    /// Called whenever the Object has been instanciated from the database.
    /// </summary>
    protected virtual void OnLoad()
    {
    }

    ///<summary>
    ///Called by NHibernate before the save.
    ///Assigns missing identifiers and calls the attached save methods.
    ///</summary>	
    protected virtual void OnSave()
    {
      // The order matters: Uuid is filled in first, so that a new object with no Cuid gets Cuid
      // equal to its new Uuid. A Cuid that was set beforehand is kept.
      if ( this._uuid == System.Guid.Empty ) this._uuid = System.Guid.NewGuid();
      if ( _cuid == System.Guid.Empty ) _cuid = _uuid;
      if ( SavedMethod != null ) SavedMethod( _session, this );
    }

    ///<summary>
    ///Called by NHibernate before the update.
    ///</summary>
    protected virtual void OnUpdate()
    {
    }

    ///<summary>
    ///Called by NHibernate when an Object is to be deleted.
    ///Validates the object, calls the attached delete methods and detaches its references.
    ///</summary>
    protected virtual void OnDelete()
    {
      //Falls Constraints verletzt würden -> Exception auslösen
      Validate();
      // Delete handlers run only if Validate did not throw.
      if ( DeletedMethod != null ) DeletedMethod( _session, this );

      // The property setters are used rather than the fields, so this object also leaves
      // FunctionalScope's collection.
      this.FunctionalScope = null;
      this.StereoType = null;
    }
    #endregion

    #region Validatable members
    /// <summary>   
    /// Validates the Current Object in accordance with business rules and throws an exception if the object can not be persisted to the database.
    /// </summary>
    public virtual void Validate()
    {
      // Each handler is called separately, because calling a multicast Func directly would return
      // only the last result. Non-empty messages are joined with newlines and thrown together. For
      // example, handlers returning "A", "" and "B" produce "A", a newline and "B". With no
      // handlers attached, nothing is checked.
      if ( ValidationMethod != null )
      {
        System.String errorMessage = String.Empty;
        foreach ( System.Func<FunctionalScopeStereotypeConfiguration, NHibernate.ISession, String> validationDelegate in ValidationMethod.GetInvocationList().Cast<System.Func<FunctionalScopeStereotypeConfiguration, NHibernate.ISession, String>>() )
        {
          System.String message = validationDelegate( this, _session );
          if ( !string.IsNullOrEmpty( message ) )
            errorMessage = errorMessage + ( string.IsNullOrEmpty( errorMessage ) ? "" : System.Environment.NewLine ) + message;
        }
        if ( !string.IsNullOrEmpty( errorMessage ) )
          throw new NHibernate.Classic.ValidationFailure( errorMessage );
        
      }
    }

    #endregion

    /// <summary>
    /// Remove an entity from the database.
    /// 
    /// Example: myDatabaseObject.Remove();     
    /// 
    /// </summary>
    public virtual void Remove()
    {
      // Only objects with Version > 0 are deleted. Transient or deleted objects are skipped
      // silently. The session comes from an earlier lifecycle callback.
      if ( this.IsEntityPersistent )
      {
        if ( _session == null )
          throw new System.Exception( "_session is null." );
        _session.Delete( this );
      }
    }

    /// <summary>
    /// Calls all Methods attached to the _updatedMethod event handler
    /// </summary>
    public virtual void InvokeUpdatedMethods( String propertyName )
    {
      // The session passed on is null if no lifecycle callback has run yet.
      if ( UpdatedMethod != null ) UpdatedMethod( _session, this, propertyName );
    }

    #region Also constructable methods    
    public virtual bool StereotypeIsAvailableForCreatingElements
    {
      get { return _stereotypeIsAvailableForCreatingElements; }
      // Like the other flag setters, this one raises update handlers on every assignment.
      set { 
        _stereotypeIsAvailableForCreatingElements = value;
        InvokeUpdatedMethods("StereotypeIsAvailableForCreatingElements");
      }
    }
    #endregion


  }
}
