using System;
using System.Collections.Generic;
using NHibernate;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  /// <summary>
  /// Links a region, through AbstractDiagramRegion, to a diagram node held as Owner. Insert and
  /// delete require admin access.
  /// </summary>
  [SemanticEntityName("IAbstractDiagramRegionNodeReference")]
  [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
  [DeviatingRequiredAccessKindForInsert(AccessKind.All)]
  [DeviatingRequiredAccessKindForDelete(AccessKind.All)]
  public class IAbstractDiagramRegionNodeReference
      : Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement
  {
    #region Constructors

    public IAbstractDiagramRegionNodeReference()
    {
    }
    #endregion
  
    #region Methods
  
    #region IHookManager Members
  
    #region Validation
  
    /// <summary>
    /// Hook fields are static and shared by all instances of this class. They change only through
    /// the Add and Remove methods below.
    /// </summary>
    static Func<IAbstractDiagramRegionNodeReference, ISession, string> _validationMethod;
    /// <summary>
    /// This property is used by Riaservices for available intents 
    /// and should not be used for any other purpose.
    /// </summary>
    public static Func<IAbstractDiagramRegionNodeReference, ISession, string> ValidationMethod
    {
        get { return _validationMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
    }
  
    #endregion
  
    #region Deleted
    static Action<ISession, IAbstractDiagramRegionNodeReference> _deletedMethod;
    /// <summary>
    /// This property is used by Riaservices for available intents 
    /// and should not be used for any other purpose.
    /// </summary>
    public static Action<ISession, IAbstractDiagramRegionNodeReference> DeletedMethod
    {
        get { return _deletedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }
  
    #endregion
  
    #region Updated
    static Action<ISession, IAbstractDiagramRegionNodeReference, string> _updatedMethod;
    /// <summary>
    /// This property is used by Riaservices for available intents 
    /// and should not be used for any other purpose.
    /// </summary>
    public static Action<ISession, IAbstractDiagramRegionNodeReference, string> UpdatedMethod
    {
        get { return _updatedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }
  
    #endregion
  
    #region Saved
    static Action<ISession, IAbstractDiagramRegionNodeReference> _savedMethod;
    /// <summary>
    /// This property is used by Riaservices for available intents 
    /// and should not be used for any other purpose.
    /// </summary>
    public static Action<ISession, IAbstractDiagramRegionNodeReference> SavedMethod
    {
        get { return _savedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
    }
  
    #endregion
    #endregion
  
    private Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegion _abstractDiagramRegion;
  
    /// <summary>
    /// Returns the real region rather than a proxy, initializing it first if needed, which can hit
    /// the database.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegion AbstractDiagramRegion
    {
      get
      {
        NHibernate.Proxy.INHibernateProxy proxied = _abstractDiagramRegion as NHibernate.Proxy.INHibernateProxy;
        if (proxied != null)
        {
          NHibernate.Proxy.ILazyInitializer initializer = proxied.HibernateLazyInitializer;
          if (initializer.IsUninitialized)
          {
            initializer.Initialize();
          }
          return (Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegion)initializer.GetImplementation();
        }
        return
            _abstractDiagramRegion;
      }
      set
      {
        // Compared by reference; assigning the current region does nothing, so it is never added
        // twice.
        if (_abstractDiagramRegion != value)
        {
          if (_abstractDiagramRegion != null)
          {
            // The entry is removed from the old region before the field is overwritten. A deleted
            // old region keeps its list unchanged.
            _abstractDiagramRegion.InternalRemoveItemFromNodeReferences(this);
          }
          _abstractDiagramRegion = value;
          if (_abstractDiagramRegion != null)
          {
            _abstractDiagramRegion.InternalAddItemToNodeReferences(this);
          }
        }
      }
    }
  
    /// <summary>
    /// A typed view of Owner. It returns null when the owner is not an IAbstractDiagramNode.
    /// </summary>
    [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
    public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode AbstractDiagramNode
    {
      get
      {
        Ixtevo.Objectif.Components.EntityComponent.Entities.IElement owner = InternalGetOwner();
        // A proxied owner is fetched again by Id and unproxied. Without a session the owner is
        // cast as it is, so a proxy that is not an IAbstractDiagramNode gives null.
        if (owner is NHibernate.Proxy.INHibernateProxy && _session != null)
        {
          owner = _session.Get<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(owner.Id);
          if (owner != null)
          {
            owner = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
          }
        }
        return
            owner as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
      }
      set
      {
        // Owner is assigned when it is null or differs by Equals, so an equal value causes no
        // write.
        if (Owner == null || !Owner.Equals(value))
        {
          Owner = value;
        }
      }
    }
  
    #region IElement Members
  
    protected override void OnLoad()
    {
      base
          .OnLoad();
    }
  
    /// <summary>
    /// Saved hooks run after base save handling.
    /// </summary>
    protected override void OnSave()
    {
  
      base
          .OnSave();
  
      if (SavedMethod != null)
      {
        SavedMethod(_session, this);
      }
  
  
    }
  
    protected override void OnUpdate()
    {
  
      base
          .OnUpdate();
    }
  
    /// <summary>
    /// Deleted hooks run first, while the region link is still set.
    /// </summary>
    protected override void OnDelete()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(_session, this);
      }
  
  
      // The region drops this reference from its list, unless the region itself is deleted.
      AbstractDiagramRegion= null;
  
      base
          .OnDelete();
    }
    #endregion
  
    /// <summary>
    /// Base validation runs first. Each hook is called on its own, so every message is kept and
    /// joined with new lines. A non-empty result throws one ValidationFailure.
    /// </summary>
    public override void Validate()
    {
      base
          .Validate();
  
      if (ValidationMethod != null)
      {
        string resultText = string.Empty;
        foreach (Func<IAbstractDiagramRegionNodeReference, ISession, string> validationDelegate in ValidationMethod.GetInvocationList())
        {
          resultText +=
              (string.IsNullOrEmpty(resultText) ? "" : Environment.NewLine) +
              validationDelegate(this, _session);
        }
        if (!string.IsNullOrEmpty(resultText))
        {
          throw new NHibernate.Classic.ValidationFailure(resultText);
        }
      }
    }
    #endregion
  
    /// <summary>
    /// This method is used by Riaservices for validation 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void AddValidationMethod(Func<IAbstractDiagramRegionNodeReference, ISession, string> validationMethod)
    {
      // Adding the same delegate twice makes it run twice.
      ValidationMethod = (Func<IAbstractDiagramRegionNodeReference, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for validation 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void RemoveValidationMethod(Func<IAbstractDiagramRegionNodeReference, ISession, string> validationMethod)
    {
      // Removing the last delegate leaves null; an unknown delegate changes nothing.
      ValidationMethod = (Func<IAbstractDiagramRegionNodeReference, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Deleted event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void AddDeletedMethod(Action<ISession, IAbstractDiagramRegionNodeReference> deletedMethod)
    {
      DeletedMethod = (Action<ISession, IAbstractDiagramRegionNodeReference>)Delegate.Combine(DeletedMethod, deletedMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Deleted event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void RemoveDeletedMethod(Action<ISession, IAbstractDiagramRegionNodeReference> deletedMethod)
    {
      DeletedMethod = (Action<ISession, IAbstractDiagramRegionNodeReference>)Delegate.Remove(DeletedMethod, deletedMethod);
    }
  
    #region Updated

    /// <summary>
    /// This method is used by Riaservices for managing handling of the Updated event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void AddUpdatedMethod(Action<ISession, IAbstractDiagramRegionNodeReference, string> updatedMethod)
    {
      UpdatedMethod = (Action<ISession, IAbstractDiagramRegionNodeReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Updated event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void RemoveUpdatedMethod(Action<ISession, IAbstractDiagramRegionNodeReference, string> updatedMethod)
    {
      UpdatedMethod = (Action<ISession, IAbstractDiagramRegionNodeReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    #endregion

    #region Saved
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Saved event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void AddSavedMethod(Action<ISession, IAbstractDiagramRegionNodeReference> savedMethod)
    {
      SavedMethod = (Action<ISession, IAbstractDiagramRegionNodeReference>)Delegate.Combine(SavedMethod, savedMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Saved event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void RemoveSavedMethod(Action<ISession, IAbstractDiagramRegionNodeReference> savedMethod)
    {
      SavedMethod = (Action<ISession, IAbstractDiagramRegionNodeReference>)Delegate.Remove(SavedMethod, savedMethod);
    }
    #endregion
  
  
    /// <summary>
    /// This class's updated hooks run before those of the base class.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      UpdatedMethod?.Invoke(_session, this, propertyName);
      base.InvokeUpdatedMethods(propertyName);
    }
  
  }
}
