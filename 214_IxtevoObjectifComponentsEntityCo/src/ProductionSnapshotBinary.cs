/*
 * An NHibernate-mapped entity that carries four large binary payloads (ProductImage,
 * WixClientOutput, WixServerOutput, WixWebClientOutput) and a one-to-one link back to a
 * ProductionSnapshot. Each payload has a string identifier and a cached file path field. Its
 * per-payload Get/Exist/Delete methods funnel into ExistFileStream, DeleteFileStream and
 * GetFileStream, which switch on the identifier and pass the matching path field by ref to
 * SqlServerFileStreamService. NHibernate lifecycle callbacks store the session that those service
 * calls and Remove depend on, fill in Uuid and Cuid on save, and mark the version negative during
 * delete. Validation, save, delete and update hooks are static multicast delegates shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.RiaLargeDataTransfer;
using System.IO;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  [SemanticEntityName("ProductionSnapshotBinary")]
  public class ProductionSnapshotBinary :
    ILargeDataTransfer,
    IValidatable, ILifecycle
  {

    /// <summary>
    /// _id has no setter in this class, so Equals, GetHashCode and the persistence checks see
    /// whatever value the mapping has put there, or the default 0.
    /// </summary>
    private long _id;
    /// <summary>
    /// The sign of _version is the entity's state: 0 means transient, above 0 means persistent,
    /// below 0 means deleted. OnDelete writes -1 here so that the deleted state applies while the
    /// delete hooks run.
    /// </summary>
    private long _version;

    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public virtual long Version
    {
      get { return _version; }
    }
    #region Generated Code

    /// <summary>
    /// Touch increments this counter each time a file stream is deleted and each time a stream is
    /// requested with other than read access.
    /// </summary>
    private int _semanticVersion;

    public virtual void Touch() { _semanticVersion++; }

    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    internal protected virtual int SemanticVersion { get { return _semanticVersion; } }

    #endregion

    #region Constructor

    public ProductionSnapshotBinary()
    {}

    #endregion

    #region Additional Properties

    private bool _stub;
    /// <summary>
    /// Returns the same constant that the switch statements below use as a case label.
    /// </summary>
    public virtual String ProductImageIdentifier { get { return ProductImageId; } }
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool Stub
    {
      get { return _stub; }
			set { _stub = value; }
    }

    #endregion

    #region Id Field, Property and Mapping
    public virtual long Id
    {
      get { return _id; }
    }

    #endregion

    #region Uuid Field, Property and Mapping
    private Guid _uuid;
    

    public virtual Guid Uuid
    {
      get { return _uuid; }
      set {_uuid = value;}
    }


    #endregion

    #region Cuid Field, Property and Mapping
    private Guid _cuid;
    /// <summary>
    /// When this is still Guid.Empty at save time, OnSave copies Uuid into it.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual Guid Cuid
    {
      get { return _cuid; }
      set
                {
          if(_cuid == value)
          {
            return;
          }

                    _cuid = value;
          }
    }

    #endregion

    #region ProductImage FileStream property and mapping

    private string _productImageFilePath;

    /// <summary>
    /// These identifier constants serve both as switch case labels and as the column name handed to
    /// SqlServerFileStreamService. A new payload needs a case in ExistFileStream, DeleteFileStream
    /// and the public GetFileStream.
    /// </summary>
    private const string ProductImageId = "ProductImage";


    public virtual System.IO.Stream GetProductImageFileStream(System.IO.FileAccess fileAccess)
    {
      return GetFileStream(ProductImageId, fileAccess);
    }



    #endregion

    #region WixClientOutput FileStream property and mapping

    private string _wixClientOutputFilePath;

    private const string WixClientOutputId = "WixClientOutput";

    public virtual string WixClientOutputIdentifier { get { return WixClientOutputId; } }


    public virtual System.IO.Stream GetWixClientOutputFileStream(System.IO.FileAccess fileAccess)
    {
      return GetFileStream(WixClientOutputId, fileAccess);
    }



    #endregion

    #region WixServerOutput FileStream property and mapping

    private string _wixServerOutputFilePath;

    private const string WixServerOutputId = "WixServerOutput";

    public virtual string WixServerOutputIdentifier { get { return WixServerOutputId; } }

    /// <summary>
    /// Plain accessor for _ouid, which is declared further down next to the ProductionSnapshot
    /// link.
    /// </summary>
    public virtual System.Guid Ouid
    {
      get { return _ouid; }
      set { _ouid = value; }
    }


    public virtual System.IO.Stream GetWixServerOutputFileStream(System.IO.FileAccess fileAccess)
    {
      return GetFileStream(WixServerOutputId, fileAccess);
    }
    #endregion

    #region Many-To-One ProductionSnapshot

    private Guid _ouid;
    private ProductionSnapshot _productionSnapshot;
    /// <summary>
    /// The getter unwraps an NHibernate proxy, initializing it if it is still lazy, so callers
    /// receive the real ProductionSnapshot object. The setter does nothing once this entity is
    /// deleted or when the value is unchanged. Otherwise it detaches the old snapshot by calling
    /// SetProductionSnapshotBinary(null), then points the new snapshot back at this instance.
    /// </summary>
    public virtual ProductionSnapshot ProductionSnapshot
    {
      get
      {
        NHibernate.Proxy.INHibernateProxy proxy = _productionSnapshot as NHibernate.Proxy.INHibernateProxy;
        if(proxy != null)
        {
          NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
          if(initializer.IsUninitialized)
          {
            initializer.Initialize();
          }
          return (ProductionSnapshot)initializer.GetImplementation();
        }
        return _productionSnapshot;
      }
      set
      {
        if(!this.IsEntityDeleted && _productionSnapshot != value)
        {
          if(_productionSnapshot != null)
          {
            _productionSnapshot.SetProductionSnapshotBinary(null);
          }
          _productionSnapshot = value;
          if(value != null)
          {
            value.SetProductionSnapshotBinary(this);
          }
        }
      }
    }
    #endregion


    #region Overrides of Object

    /// <summary>
    /// Two transient instances are equal only when they are the same reference. In every other case
    /// Id decides, so a transient instance (Id 0 by default) never equals a persisted one with Id
    /// 5.
    /// </summary>
    public override bool Equals(object obj)
    {
      ProductionSnapshotBinary other = obj as ProductionSnapshotBinary;

      if(ReferenceEquals(other, null))
      {
        return false;
      }

      if(this.IsEntityTransient && other.IsEntityTransient)
      {
        return ReferenceEquals(this, other);
      }

      return this.Id == other.Id;
    }

    /// <summary>
    /// Handles a null left operand: null == null is true, and null == x is false for any non-null
    /// x.
    /// </summary>
    public static bool operator ==(ProductionSnapshotBinary item1, ProductionSnapshotBinary item2)
    {
      return !ReferenceEquals(item1, null) ? item1.Equals(item2) : ReferenceEquals(item2, null);
    }

    public static bool operator !=(ProductionSnapshotBinary item1, ProductionSnapshotBinary item2)
    {
      return !(item1 == item2);
    }

    /// <summary>
    /// The hash is built only from the type name and Id, which matches Equals for persisted
    /// instances. If Id changes, the hash changes with it.
    /// </summary>
    public override int GetHashCode()
    {
      return String.Concat("Ixtevo.Objectif.Components.EntityComponent.Entities.ProductionSnapshotBinary|", this.Id.ToString()).GetHashCode();
    }
    #endregion

    /// <summary>
    /// All three flags read the sign of Version; see _version.
    /// </summary>
    public virtual bool IsEntityTransient { get { return this.Version == 0; } }
    public virtual bool IsEntityPersistent { get { return this.Version > 0; } }
    public virtual bool IsEntityDeleted { get { return this.Version < 0; } }
    
    /// <summary>
    /// Null until NHibernate calls one of the ILifecycle methods. The file stream service calls,
    /// Remove and the static hooks all receive this session.
    /// </summary>
    protected NHibernate.ISession _session;

    void ILifecycle.OnLoad(NHibernate.ISession s, object id)
    {
      if(_session != s) { _session = s; };
      OnLoad();
    }

    LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
    {
      if(_session != s) { _session = s; };
      OnSave();
      return LifecycleVeto.NoVeto;
    }
    
    LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s)
    {
      if(_session != s) { _session = s; };
      OnUpdate();
      return LifecycleVeto.NoVeto;
    }
    
    /// <summary>
    /// The version is set to -1 before OnDelete runs, so IsEntityDeleted is true inside it; for
    /// example, the ProductionSnapshot setter then ignores assignments. If OnDelete throws,
    /// including a validation failure, the old version is restored and the exception is rethrown.
    /// </summary>
    LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s)
    {
      if(_session != s) { _session = s; };
      long previousVersion = this._version;
      this._version = -1;
      try
      {
        OnDelete();
      }
      catch
      {
        this._version = previousVersion;
        throw;
      }
      return LifecycleVeto.NoVeto;
    }

    #region Validation Method

    /// <summary>
    /// A static multicast delegate, so one registration applies to every instance. Each target
    /// returns an error string, with empty meaning no error.
    /// </summary>
    private static Func<ProductionSnapshotBinary, NHibernate.ISession, string> _validationMethod;
    public static Func<ProductionSnapshotBinary, NHibernate.ISession, string> ValidationMethod
    {
      get { return _validationMethod; }
      private set
                {
          // Interlocked.Exchange performs the store atomically; the Add and Remove methods go
          // through this setter.
          System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }
    }

    void IValidatable.Validate()
    {
      this.Validate();
    }

    #endregion

    #region Lifecycle Hooks 

    protected virtual void OnLoad()
    {}

    /// <summary>
    /// Assigns a fresh Uuid only when none is set, and defaults Cuid to Uuid. It then passes the
    /// current session to the saved hooks, so the hooks see the final identifiers.
    /// </summary>
    protected virtual void OnSave()
    {
      if(_uuid == Guid.Empty)
      {
        _uuid = Guid.NewGuid();
      }
      if(_cuid == Guid.Empty)
      {
        _cuid = _uuid;
      }
      if(SavedMethod != null)
      {
        SavedMethod(_session, this);
      }
    }

    protected virtual void OnUpdate()
    {}

    /// <summary>
    /// Validation runs first, so a failing validator stops the delete before any hook or unlinking
    /// happens. Afterwards the snapshot is told to drop its back-reference unless it is already
    /// deleted, and the link is cleared here in every case.
    /// </summary>
    protected virtual void OnDelete()
    {
      this.Validate();
      if(DeletedMethod != null)
      {
        DeletedMethod(_session, this);
      }
      if(_productionSnapshot != null && !_productionSnapshot.IsEntityDeleted) 
      {
        this._productionSnapshot.SetProductionSnapshotBinary(null);
      }
      this._productionSnapshot = null;
    }
    
    /// <summary>
    /// Calls each validator in the invocation list and joins their results with newlines; any
    /// non-empty total throws ValidationFailure. Example: results "A" then "B" give "A\nB". Results
    /// "" then "B" give just "B", because no separator is added while errors is still empty.
    /// Results "A" then "" give "A\n", which still throws.
    /// </summary>
    public virtual void Validate()
    {
      if(ValidationMethod != null)
      {
        string errors = string.Empty;
        foreach(Func<ProductionSnapshotBinary, NHibernate.ISession, string> method in ValidationMethod.GetInvocationList())
        {
          errors += ((string.IsNullOrEmpty(errors) ? "" : System.Environment.NewLine)) + method(this, _session);
        }
        if(!string.IsNullOrEmpty(errors))
        {
          throw new NHibernate.Classic.ValidationFailure(errors);
        }
      }
    }

    /// <summary>
    /// Only persistent entities are deleted; on a transient or already deleted instance this is a
    /// no-op. It throws when no lifecycle callback has supplied a session yet.
    /// </summary>
    public virtual void Remove()
    {
      if(this.IsEntityPersistent)
      {
        if(_session == null) { throw new Exception("_session is null."); };
        _session.Delete(this);
      }
    }

    #endregion

    /// <summary>
    /// Called from the ProductionSnapshot side. A null item only clears the field and notifies no
    /// one. For a different item, the old snapshot is released only if it is not deleted and still
    /// points back at this instance, which keeps the two sides from calling each other in a loop.
    /// </summary>
    protected internal virtual void SetProductionSnapshot(ProductionSnapshot item)
    {
      if(item == null) 
      {  
        this._productionSnapshot = item; 
        return; 
      }
      if(item != _productionSnapshot)
      {
        ProductionSnapshot oldCol = _productionSnapshot;
        _productionSnapshot = item;
        if(oldCol != null && !oldCol.IsEntityDeleted && this.Equals(oldCol.ProductionSnapshotBinary))
        {
          oldCol.SetProductionSnapshotBinary(null);
        }
      }
    }

    #region Large File Support
    public virtual bool ExistProductImageFileStream()
    {
      return ExistFileStream(ProductImageId);
    }

    public virtual void DeleteProductImageFileStream()
    {
      DeleteFileStream(ProductImageId);
    }

    public virtual bool ExistWixClientOutputFileStream()
    {
      return ExistFileStream(WixClientOutputId);
    }

    public virtual void DeleteWixClientOutputFileStream()
    {
      DeleteFileStream(WixClientOutputId);
    }

    public virtual bool ExistWixServerOutputFileStream()
    {
      return ExistFileStream(WixServerOutputId);
    }

    public virtual void DeleteWixServerOutputFileStream()
    {
      DeleteFileStream(WixServerOutputId);
    }
    #endregion


    #region Implementation of ILargeDataTransfer

    /// <summary>
    /// An unknown identifier throws; placing the default label first does not change how the switch
    /// matches.
    /// </summary>
    public virtual bool ExistFileStream(string fileStreamIdentifier)
    {
			switch(fileStreamIdentifier)
			{
      	default:
      		throw new System.Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
        case ProductImageId:
        {
          return SqlServerFileStreamService.ExistDocumentFileStream(_session, this, ProductImageId);
        }
        case WixClientOutputId:
        {
          return SqlServerFileStreamService.ExistDocumentFileStream(_session, this, WixClientOutputId);
        }
        case WixServerOutputId:
        {
          return SqlServerFileStreamService.ExistDocumentFileStream(_session, this, WixServerOutputId);
        }
        case WixWebClientOutputId:
        {
          return SqlServerFileStreamService.ExistDocumentFileStream(_session, this, WixWebClientOutputId);
        }
      }
    }
    
    /// <summary>
    /// Each case calls Touch before deleting and passes the payload's path field by ref, so the
    /// service can update the cached path.
    /// </summary>
    public virtual void DeleteFileStream(string fileStreamIdentifier)
    {
			switch(fileStreamIdentifier)
      {
      	default:
      	  throw new Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
        case ProductImageId:
        {
          Touch();
          SqlServerFileStreamService.DeleteDocumentFileStream(_session, this, ProductImageId, ref _productImageFilePath);
          break;
        }
        case WixClientOutputId:
        {
          Touch();
          SqlServerFileStreamService.DeleteDocumentFileStream(_session, this, WixClientOutputId, ref _wixClientOutputFilePath);
          break;
        }
        case WixServerOutputId:
        {
          Touch();
          SqlServerFileStreamService.DeleteDocumentFileStream(_session, this, WixServerOutputId, ref _wixServerOutputFilePath);
          break;
        }
        case WixWebClientOutputId:
        {
          Touch();
          SqlServerFileStreamService.DeleteDocumentFileStream(_session, this, WixWebClientOutputId, ref _wixWebClientOutputFilePath);
          break;
        }
      }
    }

    /// <summary>
    /// Delegate.Combine with a null current value simply returns the added delegate, so the first
    /// registration needs no special case.
    /// </summary>
    public static void AddValidationMethod(Func<ProductionSnapshotBinary, NHibernate.ISession, string> validationMethod)
    {
      ValidationMethod = (Func<ProductionSnapshotBinary, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }



    /// <summary>
    /// Any access other than Read (Write or ReadWrite) sets ensureEntityIsFlushed, which reaches
    /// CreateDocumentFileStream if a new stream must be created.
    /// </summary>
    public virtual Stream GetFileStream(string fileStreamIdentifier, FileAccess fileAccess)
    {
      return GetFileStream(fileStreamIdentifier, (fileAccess != FileAccess.Read), fileAccess);
    }


    /// <summary>
    /// Delegate.Remove drops the last matching registration; removing the only one leaves
    /// ValidationMethod null, which Validate treats as no validation.
    /// </summary>
    public static void RemoveValidationMethod(Func<ProductionSnapshotBinary, NHibernate.ISession, string> validationMethod)
    {
      ValidationMethod = (Func<ProductionSnapshotBinary, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }



    public virtual Stream GetFileStream(string fileStreamIdentifier, bool ensureEntityIsFlushed, FileAccess fileAccess)
    {
      switch(fileStreamIdentifier)
      {
      	default:
      	  throw new Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
        case ProductImageId:
        {
          return GetFileStream(ProductImageId, ensureEntityIsFlushed, ref _productImageFilePath, fileAccess);
        }
        case WixClientOutputId:
        {
          return GetFileStream(WixClientOutputId, ensureEntityIsFlushed, ref _wixClientOutputFilePath, fileAccess);
        }
        case WixServerOutputId:
        {
          return GetFileStream(WixServerOutputId, ensureEntityIsFlushed, ref _wixServerOutputFilePath, fileAccess);
        }
        case WixWebClientOutputId:
        {
          return GetFileStream(WixWebClientOutputId, ensureEntityIsFlushed, ref _wixWebClientOutputFilePath, fileAccess);
        }
      }
    }

    /// <summary>
    /// Requests an existing stream first. With Read access the result comes back as is, even if it
    /// is null. For write access, a new stream is created and requested again only when filePath is
    /// still empty. When the first request returned null but filePath is already set, null is
    /// returned.
    /// </summary>
    private System.IO.Stream GetFileStream(string fileStreamColumnName, bool ensureEntityIsFlushed, ref string filePath, System.IO.FileAccess fileAccess)
    {
      System.IO.Stream returnValue = SqlServerFileStreamService.RequestDocumentFileStream(_session, this, fileStreamColumnName, ref filePath, fileAccess);
      
      if(fileAccess != System.IO.FileAccess.Read)
      {
        Touch();
      }
      
			if(returnValue != null || fileAccess == System.IO.FileAccess.Read)
			{
				return returnValue;
			}
			
      if(string.IsNullOrEmpty(filePath))
      {
        SqlServerFileStreamService.CreateDocumentFileStream(_session, this, fileStreamColumnName, ensureEntityIsFlushed, ref filePath);
        returnValue = SqlServerFileStreamService.RequestDocumentFileStream(_session, this, fileStreamColumnName, ref filePath, fileAccess);
      }
			
      return returnValue;
    }

    #endregion

    #region WixWebClientOutput FileStream property and mapping

    /// <summary>
    /// The fourth payload follows the same pattern. Its constant is declared after the switch
    /// statements that use it, which is allowed because constants are in scope across the whole
    /// class.
    /// </summary>
    private string _wixWebClientOutputFilePath;

    private const string WixWebClientOutputId = "WixWebClientOutput";

    public virtual string WixWebClientOutputIdentifier { get { return WixWebClientOutputId; } }

    public virtual bool ExistWixWebClientOutputFileStream()
    {
      return ExistFileStream(WixWebClientOutputId);
    }

    public virtual System.IO.Stream GetWixWebClientOutputFileStream(System.IO.FileAccess fileAccess)
    {
      return GetFileStream(WixWebClientOutputId, fileAccess);
    }

    public virtual void DeleteWixWebClientOutputFileStream()
    {
      DeleteFileStream(WixWebClientOutputId);
    }
    #endregion

    #region Deleted Method

    /// <summary>
    /// Invoked from OnDelete after validation passes and before the ProductionSnapshot link is
    /// cleared.
    /// </summary>
    private static Action<NHibernate.ISession, ProductionSnapshotBinary> _deletedMethod;
    public static Action<NHibernate.ISession, ProductionSnapshotBinary> DeletedMethod
    {
      get { return _deletedMethod; }
      private set
                {
          System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }
    }

    public static void AddDeletedMethod(Action<NHibernate.ISession, ProductionSnapshotBinary> deletedMethod)
    {
      DeletedMethod = (Action<NHibernate.ISession, ProductionSnapshotBinary>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    public static void RemoveDeletedMethod(Action<NHibernate.ISession, ProductionSnapshotBinary> deletedMethod)
    {
      DeletedMethod = (Action<NHibernate.ISession, ProductionSnapshotBinary>)Delegate.Remove(DeletedMethod, deletedMethod);
    }
    #endregion
    
    #region Updated Method

    /// <summary>
    /// No lifecycle method in this class fires these hooks; they run only when InvokeUpdatedMethods
    /// is called.
    /// </summary>
    private static Action<NHibernate.ISession, ProductionSnapshotBinary, String> _updatedMethod;
    public static Action<NHibernate.ISession, ProductionSnapshotBinary, String> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set
                {
          System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }
    }

    public static void AddUpdatedMethod(Action<NHibernate.ISession, ProductionSnapshotBinary, String> updatedMethod)
    {
      UpdatedMethod = (Action<NHibernate.ISession, ProductionSnapshotBinary, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ProductionSnapshotBinary, String> updatedMethod)
    {
      UpdatedMethod = (Action<NHibernate.ISession, ProductionSnapshotBinary, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    public virtual void InvokeUpdatedMethods(string propertyName)
    {
      // The null-conditional call skips the invocation when no hooks are registered, and passes
      // the stored session, which may be null.
      UpdatedMethod?.Invoke(_session, this, propertyName);
    }
    #endregion

    #region Saved Method

    /// <summary>
    /// Invoked from OnSave after Uuid and Cuid have been filled in.
    /// </summary>
    private static Action<NHibernate.ISession, ProductionSnapshotBinary> _savedMethod;
    public static Action<NHibernate.ISession, ProductionSnapshotBinary> SavedMethod
    {
      get { return _savedMethod; }
      private set
                {
          System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }
    }

    public static void AddSavedMethod(Action<NHibernate.ISession, ProductionSnapshotBinary> savedMethod)
    {
      SavedMethod = (Action<NHibernate.ISession, ProductionSnapshotBinary>)Delegate.Combine(SavedMethod, savedMethod);
    }

    public static void RemoveSavedMethod(Action<NHibernate.ISession, ProductionSnapshotBinary> savedMethod)
    {
      SavedMethod = (Action<NHibernate.ISession, ProductionSnapshotBinary>)Delegate.Remove(SavedMethod, savedMethod);
    }
    #endregion

  }
}
