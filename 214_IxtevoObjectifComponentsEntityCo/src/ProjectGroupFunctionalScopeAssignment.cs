/*
 * Stores a persisted assignment that links a project group to a functional scope. The object keeps
 * both owners' collections in step whenever either reference changes. NHibernate drives it through
 * the classic ILifecycle and IValidatable callbacks, and each callback records its session for
 * later use. Static delegate chains, which every instance shares, hold validation, save, delete
 * and update handlers. OnSave fills in missing identifiers before running the save handlers.
 * OnDelete marks the object deleted, validates, runs the delete handlers and detaches from both
 * owners, restoring the version if anything fails. Equality and hashing follow Id.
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
  [SemanticEntityName( "ProjectGroupFunctionalScopeAssignment" )]
  public class ProjectGroupFunctionalScopeAssignment : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable
  {
    #region private attributes
    /// <summary>
    /// Read-only through Id and never assigned in this class. Equals and GetHashCode both rely on
    /// it.
    /// </summary>
    private Int64 _id; //Primary Key
    /// <summary>
    /// A value of 0 means transient, a positive value persistent and a negative value deleted. The
    /// NHibernate OnDelete sets it to -1 while deletion runs.
    /// </summary>
    private Int64 _version;
    private Int32 _semanticVersion;

    /// <summary>
    /// OnSave gives this a new Guid when it is empty.
    /// </summary>
    private System.Guid _uuid;
    private bool _stub;

    /// <summary>
    /// OnSave copies _uuid here when this is still empty.
    /// </summary>
    private System.Guid _cuid;
    private System.Guid _ouid;

    private FunctionalScope _functionalScope;

    private ProjectGroup _parentProjectGroup;

    #region NHibernate-Session
    /// <summary>
    /// Assigned by every lifecycle callback and used by Validate, the handlers and Remove. It is
    /// null until the first callback.
    /// </summary>
    protected NHibernate.ISession _session;
    #endregion
    #endregion

    #region Update, Delete, Save and Validate Methods

    /// <summary>
    /// A static chain shared by all instances; Validate calls each entry separately.
    /// </summary>
    private static System.Func<ProjectGroupFunctionalScopeAssignment, NHibernate.ISession, String> _validationMethod;
    /// <summary>
    /// Handlers attached here are called by Validate(); each returns an error message or an empty string.
    /// </summary>                   
    public static System.Func<ProjectGroupFunctionalScopeAssignment, NHibernate.ISession, String> ValidationMethod
    {
      get { return _validationMethod; }
      private set
      {
        System.Threading.Interlocked.Exchange( ref _validationMethod, value );
      }
    }

    /// <summary>
    /// Appends to the invocation list, so handlers run in the order they were added. The same
    /// handler added twice runs twice.
    /// </summary>
    public static void AddValidationMethod( System.Func<ProjectGroupFunctionalScopeAssignment, NHibernate.ISession, String> validationMethod )
    {
      ValidationMethod = (System.Func<ProjectGroupFunctionalScopeAssignment, NHibernate.ISession, String>)System.Delegate.Combine( ValidationMethod, validationMethod );
    }

    /// <summary>
    /// Removes the last matching entry. The chain becomes null once it is empty.
    /// </summary>
    public static void RemoveValidationMethod( System.Func<ProjectGroupFunctionalScopeAssignment, NHibernate.ISession, String> validationMethod )
    {
      ValidationMethod = (System.Func<ProjectGroupFunctionalScopeAssignment, NHibernate.ISession, String>)System.Delegate.Remove( ValidationMethod, validationMethod );
    }

    /// <summary>
    /// Runs during OnDelete after validation and before ParentProjectGroup and FunctionalScope are
    /// cleared.
    /// </summary>
    private static System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment> _deletedMethod;
    /// <summary>
    /// Handlers attached here are called when the entity is deleted.
    /// </summary>                    
    public static System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { System.Threading.Interlocked.Exchange( ref _deletedMethod, value ); }
    }

    public static void AddDeletedMethod( System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment> deletedMethod )
    {
      DeletedMethod = (System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment>)System.Delegate.Combine( DeletedMethod, deletedMethod );
    }

    public static void RemoveDeletedMethod( System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment> deletedMethod )
    {
      DeletedMethod = (System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment>)System.Delegate.Remove( DeletedMethod, deletedMethod );
    }

    /// <summary>
    /// No setter in this class raises this chain. It runs only when InvokeUpdatedMethods is called
    /// explicitly.
    /// </summary>
    private static System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment, System.String> _updatedMethod;
    public static System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment, System.String> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { 
        System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
      }
    }

    public static void AddUpdatedMethod( System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment, string> updatedMethod )
    {
      UpdatedMethod = (System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment, string>)System.Delegate.Combine( UpdatedMethod, updatedMethod );
    }

    public static void RemoveUpdatedMethod( System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment, string> updatedMethod )
    {
      UpdatedMethod = (System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment, string>)System.Delegate.Remove( UpdatedMethod, updatedMethod );
    }


    /// <summary>
    /// Runs at the end of OnSave, once Uuid and Cuid are no longer empty.
    /// </summary>
    private static System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment> _savedMethod;
    /// <summary>
    /// Handlers attached here are called when the entity is saved.
    /// </summary>                    
    public static System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment> SavedMethod
    {
      get { return _savedMethod; }
      private set { System.Threading.Interlocked.Exchange( ref _savedMethod, value ); }
    }

    public static void AddSavedMethod( System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment> savedMethod )
    {
      SavedMethod = (System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment>)System.Delegate.Combine( SavedMethod, savedMethod );
    }

    public static void RemoveSavedMethod( System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment> savedMethod )
    {
      SavedMethod = (System.Action<NHibernate.ISession, ProjectGroupFunctionalScopeAssignment>)System.Delegate.Remove( SavedMethod, savedMethod );
    }

    /// <summary>
    /// Forwards to the virtual Validate so that subclass overrides apply.
    /// </summary>
    void NHibernate.Classic.IValidatable.Validate()
    {
      Validate();
    }     

    #endregion


    /// <summary>
    /// Default Constructor, initializes all Fields to default values
    /// </summary>    
    public ProjectGroupFunctionalScopeAssignment()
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
    /// Increases only the semantic counter. Version and the handlers are unaffected.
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

    [QueryAccessRestriction( QueryAccessRestrictionKind.ReadWrite )]
    public virtual System.Guid Uuid
    {
      get { return _uuid; }
      set { _uuid = value; }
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
        // Returning early has the same effect as storing, because the setter does nothing else.
        if ( _cuid == value ) return;
        _cuid = value;
      }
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

    public virtual FunctionalScope FunctionalScope
    {
      get
      {
        // A proxy that has not been loaded is loaded now, through the session that produced it.
        // The concrete FunctionalScope is returned instead of the proxy.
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
        // Identity comparison through object. The old scope drops this assignment before the field
        // changes, and the new scope then adds it. Null on either side skips that step.
        if (_functionalScope != (object)value )
        {
          if ( _functionalScope != null ) _functionalScope.InternalRemoveItemFromProjectGroupAssignments( this );
          _functionalScope = value;
          if ( _functionalScope != null ) _functionalScope.InternalAddItemToProjectGroupAssignments( this );
        }
      }
    }

    public virtual ProjectGroup ParentProjectGroup
    {
      get
      {
        // Unwraps a lazy proxy in the same way as the FunctionalScope getter.
        NHibernate.Proxy.INHibernateProxy proxy = _parentProjectGroup as NHibernate.Proxy.INHibernateProxy;
        if ( proxy != null )
        {
          NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
          if ( initializer.IsUninitialized )
            initializer.Initialize();
          return (ProjectGroup)initializer.GetImplementation();
        }
        else
          return _parentProjectGroup;
      }
      set
      {
        // Keeps the project group's assignment collection in step. It leaves the old group first
        // and joins the new group afterwards. Assigning null only leaves.
        if (_parentProjectGroup != (object)value )
        {
          if ( _parentProjectGroup != null ) _parentProjectGroup.InternalRemoveItemFromFunctionalScopeAssignments( this );
          _parentProjectGroup = value;
          if ( _parentProjectGroup != null ) _parentProjectGroup.InternalAddItemToFunctionalScopeAssignments( this );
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
      // Null and unrelated types are never equal. Subclasses pass this check.
      if ( !( obj is ProjectGroupFunctionalScopeAssignment ) )
        return false;

      ProjectGroupFunctionalScopeAssignment other = (ProjectGroupFunctionalScopeAssignment)obj;

      // Two transient objects both report Id 0, so they compare by instance. Every other pair
      // compares by Id, which makes a saved object with Id 7 equal to another loaded copy with Id
      // 7.
      if ( this.IsEntityTransient && other.IsEntityTransient )
        return (this == (object)other );
      else
        return this.Id == other.Id;
    }

    public static bool operator ==( ProjectGroupFunctionalScopeAssignment item1, ProjectGroupFunctionalScopeAssignment item2 )
    {
      // The casts to object avoid recursing into this operator.
      if ( (object)item1 != null )
        return item1.Equals( item2 );
      else
        return ( (object)item2 == null );
    }

    public static bool operator !=( ProjectGroupFunctionalScopeAssignment item1, ProjectGroupFunctionalScopeAssignment item2 )
    {
      return !( item1 == item2 );
    }

    /// <summary>
    /// Implement to use semantic hash code
    /// </summary>
    /// <returns>The Hash code fore the Object</returns>
    public override int GetHashCode()
    {
      // The hash combines the type name with Id, so objects that Equals matches by Id hash alike.
      return ( "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupFunctionalScopeAssignment|" + this.Id.ToString() ).GetHashCode();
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
      // Records the session for later validation, handlers and Remove.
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
      // The version is set to -1 before OnDelete, so IsEntityDeleted is true during validation and
      // the delete handlers. Any exception restores the old version and is rethrown to whoever
      // started the delete.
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
      // Uuid must be filled in before Cuid copies it, so a new object with neither set ends up
      // with the two equal.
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
      // Reached only after Validate returns without throwing.
      if ( DeletedMethod != null ) DeletedMethod( _session, this );

      // Both references are cleared through their setters, so this assignment leaves the project
      // group's collection first and then the scope's collection.
      this.ParentProjectGroup = null;
      this.FunctionalScope = null;
    }
    #endregion

    #region Validatable members
    /// <summary>   
    /// Validates the Current Object in accordance with business rules and throws an exception if the object can not be persisted to the database.
    /// </summary>
    public virtual void Validate()
    {
      // Each handler's message is collected separately. Non-empty messages are joined with
      // newlines, and a single ValidationFailure is thrown. For example, handlers returning "",
      // "X" and "Y" throw "X", a newline and "Y". A null chain validates nothing.
      if ( ValidationMethod != null )
      {
        System.String errorMessage = String.Empty;
        foreach ( System.Func<ProjectGroupFunctionalScopeAssignment, NHibernate.ISession, String> validationDelegate in ValidationMethod.GetInvocationList().Cast<System.Func<ProjectGroupFunctionalScopeAssignment, NHibernate.ISession, String>>() )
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
      // Objects that are transient or already deleted are ignored. A persistent object whose
      // session was never recorded causes an exception.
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
      // Passes the stored session, which is null if no lifecycle callback has run yet.
      if ( UpdatedMethod != null ) UpdatedMethod( _session, this, propertyName );
    }


  }
}
