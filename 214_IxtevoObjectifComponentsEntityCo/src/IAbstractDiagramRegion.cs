using System;
using System.Collections.Generic;
using NHibernate;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  /// <summary>
  /// A region on a diagram, with position X, Y and extent DX, DY stored as given, with no range
  /// check. It also holds the node references whose AbstractDiagramRegion points to it. Insert and
  /// delete require admin access.
  /// </summary>
  [SemanticEntityName("IAbstractDiagramRegion")]
  [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
  [DeviatingRequiredAccessKindForInsert(AccessKind.All)]
  [DeviatingRequiredAccessKindForDelete(AccessKind.All)]
  public class IAbstractDiagramRegion
      : Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement
  {
    #region Fields
  
    private double _x;
  
    private double _y;
  
    private double _dX;
  
    private double _dY;
  
    #endregion
  
    #region Properties
  
    public virtual System.Double X
    {
      get
      {
        return _x;
      }
      set
      {
        _x = value;
      }
    }
  
    public virtual System.Double Y
    {
      get
      {
        return _y;
      }
      set
      {
        _y = value;
      }
    }
  
    public virtual System.Double DX
    {
      get
      {
        return _dX;
      }
      set
      {
        _dX = value;
      }
    }
  
    public virtual System.Double DY
    {
      get
      {
        return _dY;
      }
      set
      {
        _dY = value;
      }
    }
  
    #endregion
  
    #region Constructors
  
    public IAbstractDiagramRegion()
    {
    }
    #endregion
  
    #region Methods
  
    #region IHookManager Members
  
    #region Validation
  
    /// <summary>
    /// Hook fields are static, so a handler added here runs for every instance of this class in the
    /// process. Each entity class keeps its own set.
    /// </summary>
    static Func<IAbstractDiagramRegion, ISession, string> _validationMethod;
    /// <summary>
    /// This property is used by Riaservices for available intents 
    /// and should not be used for any other purpose.
    /// </summary>
    public static Func<IAbstractDiagramRegion, ISession, string> ValidationMethod
    {
        get { return _validationMethod; }
        // The setter is private, so the hook list changes only through the Add and Remove methods
        // below.
        private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
    }
  
    #endregion
  
    #region Deleted
    static Action<ISession, IAbstractDiagramRegion> _deletedMethod;
    /// <summary>
    /// This property is used by Riaservices for available intents 
    /// and should not be used for any other purpose.
    /// </summary>
    public static Action<ISession, IAbstractDiagramRegion> DeletedMethod
    {
        get { return _deletedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }
  
    #endregion
  
    #region Updated
    static Action<ISession, IAbstractDiagramRegion, string> _updatedMethod;
    /// <summary>
    /// This property is used by Riaservices for available intents 
    /// and should not be used for any other purpose.
    /// </summary>
    public static Action<ISession, IAbstractDiagramRegion, string> UpdatedMethod
    {
        get { return _updatedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }
  
    #endregion
  
    #region Saved
    static Action<ISession, IAbstractDiagramRegion> _savedMethod;
    /// <summary>
    /// This property is used by Riaservices for available intents 
    /// and should not be used for any other purpose.
    /// </summary>
    public static Action<ISession, IAbstractDiagramRegion> SavedMethod
    {
        get { return _savedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
    }
  
    #endregion
    #endregion
  
  
    #region IElement Members
  
    protected override void OnLoad()
    {
      base
          .OnLoad();
    }
  
    /// <summary>
    /// Saved hooks run after base save handling and receive this entity's session.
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
    /// Deleted hooks run before base delete handling, while the entity still has its links.
    /// </summary>
    protected override void OnDelete()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(_session, this);
      }
  
  
  
      base
          .OnDelete();
    }
    #endregion
  
    /// <summary>
    /// Base validation runs first; if it throws, the hooks here are never called. Each delegate in
    /// the invocation list is called on its own, because invoking a multicast Func directly would
    /// return only the last result.
    /// </summary>
    public override void Validate()
    {
      base
          .Validate();
  
      if (ValidationMethod != null)
      {
        string resultText = string.Empty;
        foreach (Func<IAbstractDiagramRegion, ISession, string> validationDelegate in ValidationMethod.GetInvocationList())
        {
          // Messages are joined with new lines. For example, results "A" and "B" give "A" +
          // NewLine + "B". No separator is added while the collected text is still empty.
          resultText +=
              (string.IsNullOrEmpty(resultText) ? "" : Environment.NewLine) +
              validationDelegate(this, _session);
        }
        // Any non-empty combined text fails the entity with a single ValidationFailure. If every
        // hook returns null or empty, the entity passes.
        if (!string.IsNullOrEmpty(resultText))
        {
          throw new NHibernate.Classic.ValidationFailure(resultText);
        }
      }
    }
    #endregion
  
    private IList<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegionNodeReference> _nodeReferences = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegionNodeReference>();
  
    /// <summary>
    /// Builds a new read-only snapshot on each call, so later changes do not show in a copy already
    /// taken. Uninitialized proxies are loaded and replaced by their real objects, which can hit
    /// the database.
    /// </summary>
    public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegionNodeReference> NodeReferences
    {
      get
      {
        IList<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegionNodeReference> result = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegionNodeReference>();
        for (int i = 0; i < _nodeReferences.Count; i++)
        {
          Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegionNodeReference o = _nodeReferences[i];
          NHibernate.Proxy.INHibernateProxy proxied = o as NHibernate.Proxy.INHibernateProxy;
          if (proxied != null)
          {
            NHibernate.Proxy.ILazyInitializer initializer = proxied.HibernateLazyInitializer;
            if (initializer.IsUninitialized)
            {
              initializer.Initialize();
            }
            o = (Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegionNodeReference)initializer.GetImplementation();
          }
          result.Add(o);
        }
        return
            new System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegionNodeReference>(result);
      }
    }
  
    /// <summary>
    /// Does not touch the list directly. Setting the back reference moves the item out of its old
    /// region's list and into this one. An item already here is left alone. A null item throws.
    /// </summary>
    public virtual void AddItemToNodeReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegionNodeReference item)
    {
      if (item.AbstractDiagramRegion != this)
      {
        item.AbstractDiagramRegion = this;
      }
    }
  
    /// <summary>
    /// Does nothing while this region is deleted. A deleted item is dropped from the list without
    /// clearing its back reference. Otherwise, clearing the back reference removes it. An item
    /// owned by another region is left unchanged.
    /// </summary>
    public virtual void RemoveItemFromNodeReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegionNodeReference item)
    {
      if (IsEntityDeleted)
      {
        return;
      }
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromNodeReferences(item);
        return;
      }
      if (item.AbstractDiagramRegion == this)
      {
        item.AbstractDiagramRegion = null;
      }
    }
  
    /// <summary>
    /// This method is used by Riaservices for validation 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void AddValidationMethod(Func<IAbstractDiagramRegion, ISession, string> validationMethod)
    {
      // Combine with a null list returns the new delegate. Adding the same delegate twice makes it
      // run twice.
      ValidationMethod = (Func<IAbstractDiagramRegion, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for validation 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void RemoveValidationMethod(Func<IAbstractDiagramRegion, ISession, string> validationMethod)
    {
      // Remove drops the last matching occurrence. An unknown delegate leaves the list unchanged,
      // and removing the last one leaves null.
      ValidationMethod = (Func<IAbstractDiagramRegion, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }
  
    /// <summary>
    /// Adds with no duplicate check. The reference's setter calls this only when its value changes,
    /// which keeps each item listed once.
    /// </summary>
    protected internal virtual void InternalAddItemToNodeReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegionNodeReference item)
    {
      _nodeReferences.Add(item);
    }
  
    protected internal virtual void InternalRemoveItemFromNodeReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegionNodeReference item)
    {
      // A deleted region keeps its list as it is.
      if (IsEntityDeleted)
      {
        return;
      }
      _nodeReferences.Remove(item);
    }
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Deleted event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void AddDeletedMethod(Action<ISession, IAbstractDiagramRegion> deletedMethod)
    {
      DeletedMethod = (Action<ISession, IAbstractDiagramRegion>)Delegate.Combine(DeletedMethod, deletedMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Deleted event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void RemoveDeletedMethod(Action<ISession, IAbstractDiagramRegion> deletedMethod)
    {
      DeletedMethod = (Action<ISession, IAbstractDiagramRegion>)Delegate.Remove(DeletedMethod, deletedMethod);
    }
  
    #region Updated

    /// <summary>
    /// This method is used by Riaservices for managing handling of the Updated event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void AddUpdatedMethod(Action<ISession, IAbstractDiagramRegion, string> updatedMethod)
    {
      UpdatedMethod = (Action<ISession, IAbstractDiagramRegion, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Updated event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void RemoveUpdatedMethod(Action<ISession, IAbstractDiagramRegion, string> updatedMethod)
    {
      UpdatedMethod = (Action<ISession, IAbstractDiagramRegion, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    #endregion

    #region Saved
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Saved event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void AddSavedMethod(Action<ISession, IAbstractDiagramRegion> savedMethod)
    {
      SavedMethod = (Action<ISession, IAbstractDiagramRegion>)Delegate.Combine(SavedMethod, savedMethod);
    }
  
    /// <summary>
    /// This method is used by Riaservices for managing handling of the Saved event 
    /// and should not be used for any other purpose.
    /// </summary>
    public static void RemoveSavedMethod(Action<ISession, IAbstractDiagramRegion> savedMethod)
    {
      SavedMethod = (Action<ISession, IAbstractDiagramRegion>)Delegate.Remove(SavedMethod, savedMethod);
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
