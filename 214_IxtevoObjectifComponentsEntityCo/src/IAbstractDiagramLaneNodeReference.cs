using System;
using System.Collections.Generic;
using NHibernate;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  /// <summary>
  /// Links a lane, through AbstractDiagramLane, to a diagram node held as Owner. Insert and delete
  /// require admin access.
  /// </summary>
  [SemanticEntityName("IAbstractDiagramLaneNodeReference")]
  [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
  [DeviatingRequiredAccessKindForInsert(AccessKind.All)]
  [DeviatingRequiredAccessKindForDelete(AccessKind.All)]
  public class IAbstractDiagramLaneNodeReference
      : Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement
  {
    #region Constructors

    public IAbstractDiagramLaneNodeReference()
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
    static Func<IAbstractDiagramLaneNodeReference, ISession, string> _validationMethod;
    /// <summary>
    /// This property is used by Riaservices for available intents 
    /// and should not be used for any other purpose.
    /// </summary>
    public static Func<IAbstractDiagramLaneNodeReference, ISession, string> ValidationMethod
    {
        get { return _validationMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
    }
  
    #endregion
  
    #region Deleted
    static Action<ISession, IAbstractDiagramLaneNodeReference> _deletedMethod;
    /// <summary>
    /// This property is used by Riaservices for available intents 
    /// and should not be used for any other purpose.
    /// </summary>
    public static Action<ISession, IAbstractDiagramLaneNodeReference> DeletedMethod
    {
        get { return _deletedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }
  
    #endregion
  
    #region Updated
    static Action<ISession, IAbstractDiagramLaneNodeReference, string> _updatedMethod;
    /// <summary>
    /// This property is used by Riaservices for available intents 
    /// and should not be used for any other purpose.
    /// </summary>
    public static Action<ISession, IAbstractDiagramLaneNodeReference, string> UpdatedMethod
    {
        get { return _updatedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }
  
    #endregion
  
    #region Saved
    static Action<ISession, IAbstractDiagramLaneNodeReference> _savedMethod;
    /// <summary>
    /// This property is used by Riaservices for available intents 
    /// and should not be used for any other purpose.
    /// </summary>
    public static Action<ISession, IAbstractDiagramLaneNodeReference> SavedMethod
    {
        get { return _savedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
    }
  
    #endregion
    #endregion
  
    private Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramLane _abstractDiagramLane;
  
    /// <summary>
    /// Returns the real lane rather than a proxy, initializing it first if needed, which can hit
    /// the database.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramLane AbstractDiagramLane
    {
      get
      {
        NHibernate.Proxy.INHibernateProxy proxied = _abstractDiagramLane as NHibernate.Proxy.INHibernateProxy;
        if (proxied != null)
        {
          NHibernate.Proxy.ILazyInitializer initializer = proxied.HibernateLazyInitializer;
          if (initializer.IsUninitialized)
          {
            initializer.Initialize();
          }
          return (Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramLane)initializer.GetImplementation();
        }
        return
            _abstractDiagramLane;
      }
      set
      {
        // Compared by reference; assigning the current lane does nothing, so it is never added
        // twice.
        if (_abstractDiagramLane != value)
        {
          if (_abstractDiagramLane != null)
          {
            // The entry is removed from the old lane before the field is overwritten, because
            // afterwards the old lane can no longer be reached.
            _abstractDiagramLane.InternalRemoveItemFromNodeReferences(this);
          }
          _abstractDiagramLane = value;
          if (_abstractDiagramLane != null)
          {
            _abstractDiagramLane.InternalAddItemToNodeReferences(this);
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
        // cast as it is, so a proxy that is not an IAbstractDiagramNode gives null. If Get finds
        // nothing, the result is null.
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
    /// Deleted hooks run first, while the lane and semantic element links are still set.
    /// </summary>
    protected override void OnDelete()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(_session, this);
      }
  
  
  
      Ixtevo.Objectif.Components.EntityComponent.Entities.IElement EntityComponentIElementSemanticElement = SemanticElement;
      // The field is cleared before Remove is called, so this entity no longer points to the
      // element while it is being removed.
      SemanticElement = null;
      if (EntityComponentIElementSemanticElement != null)
      {
        EntityComponentIElementSemanticElement.Remove();
      }
      // The lane drops this reference from its node references.
      AbstractDiagramLane= null;
  
      base
          .OnDelete();
    }
    #endregion
  
    /// <summary>
    /// Base validation runs first. Each hook is called on its own, so every message is kept. For
    /// example, "A" and "B" become "A" + NewLine + "B", and a non-empty result throws one
    /// ValidationFailure.
    /// </summary>
    public override void Validate()
    {
      base
          .Validate();
  
      if (ValidationMethod != null)
      {
        string resultText = string.Empty;
        foreach (Func<IAbstractDiagramLaneNodeReference, ISession, string> validationDelegate in ValidationMethod.GetInvocationList())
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
    public static void AddValidationMethod(Func<IAbstractDiagramLaneNodeReference, ISession, string> validationMethod)
    {
      // Adding the same delegate twice makes it run twice.
      ValidationMethod = (Func<IAbstractDiagramLaneNodeReference, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for validation 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void RemoveValidationMethod(Func<IAbstractDiagramLaneNodeReference, ISession, string> validationMethod)
    {
      // Removing the last delegate leaves null; an unknown delegate changes nothing.
      ValidationMethod = (Func<IAbstractDiagramLaneNodeReference, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Deleted event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void AddDeletedMethod(Action<ISession, IAbstractDiagramLaneNodeReference> deletedMethod)
    {
      DeletedMethod = (Action<ISession, IAbstractDiagramLaneNodeReference>)Delegate.Combine(DeletedMethod, deletedMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Deleted event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void RemoveDeletedMethod(Action<ISession, IAbstractDiagramLaneNodeReference> deletedMethod)
    {
      DeletedMethod = (Action<ISession, IAbstractDiagramLaneNodeReference>)Delegate.Remove(DeletedMethod, deletedMethod);
    }
  
    #region Updated

    /// <summary>
    /// This method is used by Riaservices for managing handling of the Updated event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void AddUpdatedMethod(Action<ISession, IAbstractDiagramLaneNodeReference, string> updatedMethod)
    {
      UpdatedMethod = (Action<ISession, IAbstractDiagramLaneNodeReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Updated event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void RemoveUpdatedMethod(Action<ISession, IAbstractDiagramLaneNodeReference, string> updatedMethod)
    {
      UpdatedMethod = (Action<ISession, IAbstractDiagramLaneNodeReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    #endregion

    #region Saved
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Saved event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void AddSavedMethod(Action<ISession, IAbstractDiagramLaneNodeReference> savedMethod)
    {
      SavedMethod = (Action<ISession, IAbstractDiagramLaneNodeReference>)Delegate.Combine(SavedMethod, savedMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Saved event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void RemoveSavedMethod(Action<ISession, IAbstractDiagramLaneNodeReference> savedMethod)
    {
      SavedMethod = (Action<ISession, IAbstractDiagramLaneNodeReference>)Delegate.Remove(SavedMethod, savedMethod);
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
