using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities 
{
  /// <summary>
  /// Persistent entity for a modelled class. Every member is virtual so NHibernate can build lazy
  /// proxies of it. Related entities reached through proxies are unwrapped before they are handed
  /// to callers.
  /// </summary>
  [SemanticEntityName("Class")]
  [AllowedCopyMoveAction(CopyMoveAction.Move | CopyMoveAction.Copy)]
  public class IClass : IType
  {
    public const string FullName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass";
    public IClass ()
    {
    }
    private IList<IAssociation> _secondClasses = new List<IAssociation>();
    /// <summary>
    /// Accesses all of the 'SecondClasses' association relationships between 'Class' and 'Association' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.SecondClasses -- IAssociation.SecondClass.
    /// </summary>
    public virtual ReadOnlyCollection<IAssociation> SecondClasses
    {
      get
      {
        // This builds a new list of the real objects on every call. Proxies are initialised, which
        // may query the database, and then unwrapped. Callers never receive NHibernate proxies,
        // and changing the result never touches the mapped collection.
        IList<IAssociation> list = new List<IAssociation>();
        for (int i = 0; i < _secondClasses.Count; ++i)
        {
          IAssociation result = _secondClasses[i];
          INHibernateProxy proxy = result as INHibernateProxy;
          if (proxy != null)
          {
            ILazyInitializer instantiator = proxy.HibernateLazyInitializer;
            if (instantiator.IsUninitialized)
            {
              instantiator.Initialize();
            }
            result = ((IAssociation) instantiator.GetImplementation());
          }
          list.Add(result);
        }
        return new ReadOnlyCollection<IAssociation>(list);
      }
    }
    /// <summary>
    /// Adds an IAssociation to the SecondClasses of this IClass. 
    /// Intended for internal, and nHibernate use only.
    /// To add an instance of IAssociation to the SecondClasses of an instance of IClass use the public AddToSecondClasses method on the IAssociation. Add the instance of IAssociation to the SecondClass property of IAssociation, to be able to add it to the SecondClasses collection of this IClass.
    /// </summary>
    /// <param name="item">The item to be added.</param>
    public virtual void AddItemToSecondClasses(IAssociation item)
    { 
      // The relationship is kept from the association side. Setting the association's end is
      // expected to call back into the Internal add, and the check stops that setter being
      // re-entered when the end already points here.
      if (item.FirstClass != this)
      {
        item.FirstClass = (this);
      }
    }
    /// <summary>
    /// Removes the specified IAssociation from the SecondClasses collection of this IClass. 
    /// Intended for internal, and nHibernate use only.
    /// To remove an instance of the IAssociation from the SecondClasses collection of an instance of IClass use the public RemoveFromSecondClasses method on the IAssociation. Remove the instance from a relevant relationship property, that is, the SecondClass property of IAssociation, to remove it from the SecondClasses collection of this IClass.
    /// </summary>
    /// <param name="item">The item to be removed.</param>
    public virtual void RemoveItemFromSecondClasses(IAssociation item)
    {
      // This rule is shared by every RemoveItemFrom method. When this class is deleted, NHibernate
      // handles its collections, so nothing is unlinked here.
      if (IsEntityDeleted)
      {
        // When an entity is deleted we should not remove the contained entities as well, since they are all being deleted as well!
        return;
      }

      // For a deleted item, only the in-memory list is changed. Clearing the foreign key would
      // make NHibernate issue an extra update for a row that is about to be deleted.
      if (item.IsEntityDeleted)
      {
        // If item is deleted, we don't have to do the Foreign key check below since it will cause nhibernate to fire separate updates
        // for each FK that needs to be nulled. We internally remove the item, and exit the method.
        InternalRemoveItemFromSecondClasses(item);
        return;
      }

      // This nulls the association's end only if it still points at this class. An item that has
      // already moved to another class is left unchanged.
      if (item.FirstClass == this)
      {
        item.FirstClass = (null);
      }
    }
    private IList<IAssociation> _firstClasses = new List<IAssociation>();
    /// <summary>
    /// Accesses all of the 'FirstClasses' association relationships between 'Class' and 'Association' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.FirstClasses -- IAssociation.FirstClass.
    /// </summary>
    public virtual ReadOnlyCollection<IAssociation> FirstClasses
    {
      get
      {
        IList<IAssociation> list = new List<IAssociation>();
        for (int i = 0; i < _firstClasses.Count; ++i)
        {
          IAssociation result = _firstClasses[i];
          INHibernateProxy proxy = result as INHibernateProxy;
          if (proxy != null)
          {
            ILazyInitializer instantiator = proxy.HibernateLazyInitializer;
            if (instantiator.IsUninitialized)
            {
              instantiator.Initialize();
            }
            result = ((IAssociation) instantiator.GetImplementation());
          }
          list.Add(result);
        }
        return new ReadOnlyCollection<IAssociation>(list);
      }
    }
    /// <summary>
    /// Adds an IAssociation to the FirstClasses of this IClass. 
    /// Intended for internal, and nHibernate use only.
    /// To add an instance of IAssociation to the FirstClasses of an instance of IClass use the public AddToFirstClasses method on the IAssociation. Add the instance of IAssociation to the SecondClass property of IAssociation, to be able to add it to the FirstClasses collection of this IClass.
    /// </summary>
    /// <param name="item">The item to be added.</param>
    public virtual void AddItemToFirstClasses(IAssociation item)
    { 
      // Note that FirstClasses is linked through the association's SecondClass, and SecondClasses
      // through FirstClass. The names cross over.
      if (item.SecondClass != this)
      {
        item.SecondClass = (this);
      }
    }
    /// <summary>
    /// Removes the specified IAssociation from the FirstClasses collection of this IClass. 
    /// Intended for internal, and nHibernate use only.
    /// To remove an instance of the IAssociation from the FirstClasses collection of an instance of IClass use the public RemoveFromFirstClasses method on the IAssociation. Remove the instance from a relevant relationship property, that is, the SecondClass property of IAssociation, to remove it from the FirstClasses collection of this IClass.
    /// </summary>
    /// <param name="item">The item to be removed.</param>
    public virtual void RemoveItemFromFirstClasses(IAssociation item)
    {
      if (IsEntityDeleted)
      {
        // When an entity is deleted we should not remove the contained entities as well, since they are all being deleted as well!
        return;
      }

      if (item.IsEntityDeleted)
      {
        // If item is deleted, we don't have to do the Foreign key check below since it will cause nhibernate to fire separate updates
        // for each FK that needs to be nulled. We internally remove the item, and exit the method.
        InternalRemoveItemFromFirstClasses(item);
        return;
      }

      if (item.SecondClass == this)
      {
        item.SecondClass = (null);
      }
    }
    /// <summary>
    /// Accesses all of the 'Attributes' subset relationship between 'Element' and 'Attribute' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.Attributes -- IElement.OwnedElements.
    /// </summary>
    [Subsets(typeof(IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<IAttribute> Attributes
    {
      get
      {
        IList<IAttribute> list = new List<IAttribute>();
        // This is one of several filtered views over OwnedElements. Each view keeps only the
        // elements of its own type. A null OwnedElements gives an empty collection, not an
        // exception.
        if (OwnedElements != null)
          foreach (IElement elem in OwnedElements)
          {
            IAttribute x = elem as IAttribute;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<IAttribute>(list);
      }
    }
    /// <summary>
    /// Accesses all of the 'ClassProperties' subset relationship between 'Element' and 'ClassProperty' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.ClassProperties -- IElement.OwnedElements.
    /// </summary>
    [Subsets(typeof(IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<IClassProperty> ClassProperties
    {
      get
      {
        IList<IClassProperty> list = new List<IClassProperty>();
        if (OwnedElements != null)
          foreach (IElement elem in OwnedElements)
          {
            IClassProperty x = elem as IClassProperty;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<IClassProperty>(list);
      }
    }
    /// <summary>
    /// Accesses all of the 'Methods' subset relationship between 'Element' and 'Method' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.Methods -- IElement.OwnedElements.
    /// </summary>
    [Subsets(typeof(IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<IMethod> Methods
    {
      get
      {
        IList<IMethod> list = new List<IMethod>();
        if (OwnedElements != null)
          foreach (IElement elem in OwnedElements)
          {
            IMethod x = elem as IMethod;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<IMethod>(list);
      }
    }
    private IList<IAggregation> _parts = new List<IAggregation>();
    /// <summary>
    /// Accesses all of the 'Parts' association relationships between 'Class' and 'Aggregation' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.Parts -- IAggregation.Part.
    /// </summary>
    public virtual ReadOnlyCollection<IAggregation> Parts
    {
      get
      {
        IList<IAggregation> list = new List<IAggregation>();
        for (int i = 0; i < _parts.Count; ++i)
        {
          IAggregation result = _parts[i];
          INHibernateProxy proxy = result as INHibernateProxy;
          if (proxy != null)
          {
            ILazyInitializer instantiator = proxy.HibernateLazyInitializer;
            if (instantiator.IsUninitialized)
            {
              instantiator.Initialize();
            }
            result = ((IAggregation) instantiator.GetImplementation());
          }
          list.Add(result);
        }
        return new ReadOnlyCollection<IAggregation>(list);
      }
    }
    private IList<IAggregation> _containers = new List<IAggregation>();
    /// <summary>
    /// Accesses all of the 'Containers' association relationships between 'Class' and 'Aggregation' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.Containers -- IAggregation.Container.
    /// </summary>
    public virtual ReadOnlyCollection<IAggregation> Containers
    {
      get
      {
        IList<IAggregation> list = new List<IAggregation>();
        for (int i = 0; i < _containers.Count; ++i)
        {
          IAggregation result = _containers[i];
          INHibernateProxy proxy = result as INHibernateProxy;
          if (proxy != null)
          {
            ILazyInitializer instantiator = proxy.HibernateLazyInitializer;
            if (instantiator.IsUninitialized)
            {
              instantiator.Initialize();
            }
            result = ((IAggregation) instantiator.GetImplementation());
          }
          list.Add(result);
        }
        return new ReadOnlyCollection<IAggregation>(list);
      }
    }
    /// <summary>
    /// Accesses all of the 'AssociationRelationships' subset relationship between 'Element' and 'Association' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.AssociationRelationships -- IElement.OwnedElements.
    /// </summary>
    [Subsets(typeof(IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<IAssociation> AssociationRelationships
    {
      get
      {
        IList<IAssociation> list = new List<IAssociation>();
        if (OwnedElements != null)
          foreach (IElement elem in OwnedElements)
          {
            IAssociation x = elem as IAssociation;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<IAssociation>(list);
      }
    }
    /// <summary>
    /// Accesses all of the 'EmbeddedClasses' subset relationship between 'Element' and 'Class' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.EmbeddedClasses -- IElement.OwnedElements.
    /// </summary>
    [Subsets(typeof(IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<IClass> EmbeddedClasses
    {
      get
      {
        IList<IClass> list = new List<IClass>();
        if (OwnedElements != null)
          foreach (IElement elem in OwnedElements)
          {
            IClass x = elem as IClass;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<IClass>(list);
      }
    }
    /// <summary>
    /// Accesses all of the 'ParentAsClass' subset relationship between 'Element' and 'Class' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.ParentAsClass -- IElement.Owner.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual IClass ParentAsClass
    {
      get
      {
        // If the owner is a proxy and a session exists, it is re-fetched as IClass and unproxied.
        // When the owner is not a class, the Get returns null or the cast fails, so the getter
        // yields null.
        IElement element = InternalGetOwner();
        if (element is INHibernateProxy && _session != null)
        {
          element = _session.Get<IClass>(element.Id);
          if (element != null)
            element = (IClass)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
        }
        return element as IClass;
      }
      set
      {
        // The owner is reassigned only when it actually changes, which avoids dirtying the entity
        // or triggering owner-change handling for a no-op. Assigning null when Owner is already
        // null still goes through the setter.
        if (Owner == null || !Owner.Equals(value))
          Owner = value;
      }
    }
    /// <summary>
    /// Accesses all of the 'ParentAsPackage' subset relationship between 'Element' and 'Package' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.ParentAsPackage -- IElement.Owner.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual IPackage ParentAsPackage
    {
      get
      {
        IElement element = InternalGetOwner();
        if (element is INHibernateProxy && _session != null)
        {
          element = _session.Get<IPackage>(element.Id);
          if (element != null)
            element = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
        }
        return element as IPackage;
      }
      set
      {
        if (Owner == null || !Owner.Equals(value))
          Owner = value;
      }
    }
    private bool _elementary;
    /// <summary>
    /// Property for accessing the Elementary property of the persistent Class instance.
    /// </summary>
    public virtual bool Elementary
    {
      get
      {
        return _elementary;
      }
      set
      {
        _elementary = value;
      }
    }
    private string _script;
    /// <summary>
    /// Property for accessing the Script property of the persistent Class instance.
    /// </summary>
    public virtual string Script
    {
      get
      {
        return _script;
      }
      set
      {
        _script = value;
      }
    }
    private long _color;
    /// <summary>
    /// Property for accessing the Color property of the persistent Class instance.
    /// </summary>
    public virtual long Color
    {
      get
      {
        return _color;
      }
      set
      {
        _color = value;
      }
    }
    private string _note;
    /// <summary>
    /// Property for accessing the Note property of the persistent Class instance.
    /// </summary>
    [LargeTextFormat("RTF")]
    public virtual string Note
    {
      get
      {
        return _note;
      }
      set
      {
        _note = value;
          // The searchable plain-text copy is rebuilt on every write, so Note and NoteAsPlainText
          // never drift apart. Note itself does not call SetTimeStamp.
          NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
      }
    }

    protected override void OnLoad()
    {
      base.OnLoad();
    }

    protected override void OnSave()
    {
      base.OnSave();
      // A class that has never had an MddId gets a fresh Guid the first time it is saved. An
      // existing id is never replaced here.
      if (_mddId == Guid.Empty)
        _mddId = Guid.NewGuid();
      // A null or empty ClassKey falls back to "class" on save. This assigns the field directly,
      // so SetTimeStamp is not called.
      if (string.IsNullOrEmpty(_classKey))
        _classKey = "class";
      // The saved hooks run after base.OnSave and after the defaults above, so they see the MddId
      // and ClassKey that will be persisted.
      if (SavedMethod != null)
      {
        SavedMethod(_session, this);
      }
    }

    protected override void OnUpdate()
    {
      base.OnUpdate();
    }

    /// <summary>
    /// Deleted hooks run first, while the class and its relationships are still intact for them to
    /// inspect.
    /// </summary>
    protected override void OnDelete()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(_session, this);
      }
      // This calls Remove on each generalisation in which this class is the superclass. Subclasses
      // are not left pointing at a deleted supertype.
      foreach (IGeneralisation item in _subTypes)
      {
        item.Remove();
      }
      // The owning class's timestamp is bumped, because losing a nested class changes its parent.
      if (ParentAsClass != null)
        ParentAsClass.SetTimeStamp();
      // nullify ModelActivityObject
      if (_modelActivityObjectElement != null && !_modelActivityObjectElement.IsEntityDeleted)
        _modelActivityObjectElement.SetObjectClass(null);
      _modelActivityObjectElement = null;

      // The base delete runs last, after this class's own links have been cleaned up.
      base.OnDelete();
    }
    /// <summary>
    /// Called by nHibernate to validate the entity. Not to be called by user code.  
    /// Validation may be sub-classed but not overridden.  Clients may register 
    /// validation methods through AddValidationMethod to provide additional 
    /// validation code.
    /// </summary>
    public override void Validate()
    {
      base.Validate();
      if (ValidationMethod != null)
      {
        string message = string.Empty;
        // Each registered validator is called on its own through the invocation list, because
        // invoking the multicast delegate directly would return only the last validator's string.
        foreach (Func<IClass, ISession, string> item in ValidationMethod.GetInvocationList().Cast<Func<IClass, ISession, string>>())
        {
          // The messages are joined with a line break between them.
          message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + item(this, _session);
        }
        // Any non-empty text from any validator fails the entity. When no validator is registered,
        // only the base validation applies.
        if (!string.IsNullOrEmpty(message))
          throw new ValidationFailure(message);
      }
    }
    /// <summary>
    /// Get the current validation method. Only provided if you how to chain validation methods.
    /// Application code havent access to this method. 
    /// </summary>
    public static Func<IClass, ISession, string> ValidationMethod
    {
      get
      {
        return _validationMethod;
      }
      private set
      {
        // The exchange makes the write of the new chain atomic. The += and -= in the Add and
        // Remove methods still read and write as two separate steps, so two registrations running
        // at once can lose one of them.
        Interlocked.Exchange(ref _validationMethod, value);
      }
    }
    /// <summary>
    /// Add a method to the validation chain of methods.
    /// </summary>
    /// <param name="validationMethod">Delegate of the method to used for the validation.</param>
    public static void AddValidationMethod(Func<IClass, ISession, string> validationMethod)
    {
      ValidationMethod += validationMethod;
    }

    /// <summary>
    /// Remove a method to the validation chain of method.
    /// </summary>
    /// <param name="validationMethod">Delegate of the method to remove from the validation chain.</param>
    public static void RemoveValidationMethod(Func<IClass, ISession, string> validationMethod)
    {
      ValidationMethod -= validationMethod;
    }
    private static Func<IClass, ISession, string> _validationMethod;
    /// <summary>
    /// Adds an IAggregation to the internal Parts collection. Intended for internal, and nHibernate use only.
    /// </summary>
    /// <param name="item">The item to be added.</param>
    protected internal virtual void InternalAddItemToParts(IAggregation item)
    {
      _parts.Add(item);
    }
    /// <summary>
    /// Removes an IAggregation from the internal Parts collection. Intended for internal, and nHibernate use only.
    /// </summary>
    /// <param name="item">The item to be removed.</param>
    protected internal virtual void InternalRemoveItemFromParts(IAggregation item)
    {
      // While the class is deleted, the internal lists are frozen so that NHibernate's cascade
      // sees the collection as it was loaded.
      if (!IsEntityDeleted)
        _parts.Remove(item);
    }
    /// <summary>
    /// Adds an IAggregation to the internal Containers collection. Intended for internal, and nHibernate use only.
    /// </summary>
    /// <param name="item">The item to be added.</param>
    protected internal virtual void InternalAddItemToContainers(IAggregation item)
    {
      _containers.Add(item);
    }
    /// <summary>
    /// Removes an IAggregation from the internal Containers collection. Intended for internal, and nHibernate use only.
    /// </summary>
    /// <param name="item">The item to be removed.</param>
    protected internal virtual void InternalRemoveItemFromContainers(IAggregation item)
    {
      if (!IsEntityDeleted)
        _containers.Remove(item);
    }
    /// <summary>
    /// Adds an IAssociation to the internal SecondClasses collection. Intended for internal, and nHibernate use only.
    /// </summary>
    /// <param name="item">The item to be added.</param>
    protected internal virtual void InternalAddItemToSecondClasses(IAssociation item)
    {
      _secondClasses.Add(item);
    }
    /// <summary>
    /// Removes an IAssociation from the internal SecondClasses collection. Intended for internal, and nHibernate use only.
    /// </summary>
    /// <param name="item">The item to be removed.</param>
    protected internal virtual void InternalRemoveItemFromSecondClasses(IAssociation item)
    {
      if (!IsEntityDeleted)
        _secondClasses.Remove(item);
    }
    /// <summary>
    /// Adds an IAssociation to the internal FirstClasses collection. Intended for internal, and nHibernate use only.
    /// </summary>
    /// <param name="item">The item to be added.</param>
    protected internal virtual void InternalAddItemToFirstClasses(IAssociation item)
    {
      _firstClasses.Add(item);
    }
    /// <summary>
    /// Removes an IAssociation from the internal FirstClasses collection. Intended for internal, and nHibernate use only.
    /// </summary>
    /// <param name="item">The item to be removed.</param>
    protected internal virtual void InternalRemoveItemFromFirstClasses(IAssociation item)
    {
      if (!IsEntityDeleted)
        _firstClasses.Remove(item);
    }
    /// <summary>
    /// Adds an IGeneralisation to the internal SubTypes collection. Intended for internal, and nHibernate use only.
    /// </summary>
    /// <param name="item">The item to be added.</param>
    protected internal virtual void InternalAddItemToSubTypes(IGeneralisation item)
    {
      _subTypes.Add(item);
    }
    /// <summary>
    /// Removes an IGeneralisation from the internal SubTypes collection. Intended for internal, and nHibernate use only.
    /// </summary>
    /// <param name="item">The item to be removed.</param>
    protected internal virtual void InternalRemoveItemFromSubTypes(IGeneralisation item)
    {
      if (!IsEntityDeleted)
        _subTypes.Remove(item);
    }
    /// <summary>
    /// SuperTypes is filtered from OwnedElements, so this backing list is not read by the getter.
    /// </summary>
    private IList<IGeneralisation> _superTypes = new List<IGeneralisation>();
    /// <summary>
    /// Accesses all of the 'SuperTypes' subset relationship between 'Element' and 'Generalisation' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.SuperTypes -- IElement.OwnedElements.
    /// </summary>
    [Subsets(typeof(IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<IGeneralisation> SuperTypes
    {
      get
      {
        IList<IGeneralisation> list = new List<IGeneralisation>();
        if (OwnedElements != null)
          foreach (IElement elem in OwnedElements)
          {
            IGeneralisation x = elem as IGeneralisation;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<IGeneralisation>(list);
      }
    }
    private IList<IGeneralisation> _subTypes = new List<IGeneralisation>();
    /// <summary>
    /// Accesses all of the 'SubTypes' association relationships between 'Class' and 'Generalisation' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.SubTypes -- IGeneralisation.SuperClass.
    /// </summary>
    public virtual ReadOnlyCollection<IGeneralisation> SubTypes
    {
      get
      {
        IList<IGeneralisation> list = new List<IGeneralisation>();
        for (int i = 0; i < _subTypes.Count; ++i)
        {
          IGeneralisation result = _subTypes[i];
          INHibernateProxy proxy = result as INHibernateProxy;
          if (proxy != null)
          {
            ILazyInitializer instantiator = proxy.HibernateLazyInitializer;
            if (instantiator.IsUninitialized)
            {
              instantiator.Initialize();
            }
            result = ((IGeneralisation) instantiator.GetImplementation());
          }
          list.Add(result);
        }
        return new ReadOnlyCollection<IGeneralisation>(list);
      }
    }
    /// <summary>
    /// Removes the specified IGeneralisation from the SubTypes collection of this IClass. 
    /// Intended for internal, and nHibernate use only.
    /// To remove an instance of the IGeneralisation from the SubTypes collection of an instance of IClass use the public RemoveFromSubTypes method on the IGeneralisation. Remove the instance from a relevant relationship property, that is, the SuperClass property of IGeneralisation, to remove it from the SubTypes collection of this IClass.
    /// </summary>
    /// <param name="item">The item to be removed.</param>
    public virtual void RemoveItemFromSubTypes(IGeneralisation item)
    {
      if (IsEntityDeleted)
      {
        // When an entity is deleted we should not remove the contained entities as well, since they are all being deleted as well!
        return;
      }

      if (item.IsEntityDeleted)
      {
        // If item is deleted, we don't have to do the Foreign key check below since it will cause nhibernate to fire separate updates
        // for each FK that needs to be nulled. We internally remove the item, and exit the method.
        InternalRemoveItemFromSubTypes(item);
        return;
      }

      if (item.SuperClass == this)
      {
        item.SuperClass = (null);
      }
    }
    /// <summary>
    /// Adds an IGeneralisation to the SubTypes of this IClass. 
    /// Intended for internal, and nHibernate use only.
    /// To add an instance of IGeneralisation to the SubTypes of an instance of IClass use the public AddToSubTypes method on the IGeneralisation. Add the instance of IGeneralisation to the SuperClass property of IGeneralisation, to be able to add it to the SubTypes collection of this IClass.
    /// </summary>
    /// <param name="item">The item to be added.</param>
    public virtual void AddItemToSubTypes(IGeneralisation item)
    { 
      if (item.SuperClass != this)
      {
        item.SuperClass = (this);
      }
    }
    /// <summary>
    /// Adds an IAggregation to the Parts of this IClass. 
    /// Intended for internal, and nHibernate use only.
    /// To add an instance of IAggregation to the Parts of an instance of IClass use the public AddToParts method on the IAggregation. Add the instance of IAggregation to the Container property of IAggregation, to be able to add it to the Parts collection of this IClass.
    /// </summary>
    /// <param name="item">The item to be added.</param>
    public virtual void AddItemToParts(IAggregation item)
    { 
      if (item.Container != this)
      {
        item.Container = (this);
      }
    }
    /// <summary>
    /// Removes the specified IAggregation from the Parts collection of this IClass. 
    /// Intended for internal, and nHibernate use only.
    /// To remove an instance of the IAggregation from the Parts collection of an instance of IClass use the public RemoveFromParts method on the IAggregation. Remove the instance from a relevant relationship property, that is, the Container property of IAggregation, to remove it from the Parts collection of this IClass.
    /// </summary>
    /// <param name="item">The item to be removed.</param>
    public virtual void RemoveItemFromParts(IAggregation item)
    {
      if (IsEntityDeleted)
      {
        // When an entity is deleted we should not remove the contained entities as well, since they are all being deleted as well!
        return;
      }

      if (item.IsEntityDeleted)
      {
        // If item is deleted, we don't have to do the Foreign key check below since it will cause nhibernate to fire separate updates
        // for each FK that needs to be nulled. We internally remove the item, and exit the method.
        InternalRemoveItemFromParts(item);
        return;
      }

      if (item.Container == this)
      {
        item.Container = (null);
      }
    }
    /// <summary>
    /// Adds an IAggregation to the Containers of this IClass. 
    /// Intended for internal, and nHibernate use only.
    /// To add an instance of IAggregation to the Containers of an instance of IClass use the public AddToContainers method on the IAggregation. Add the instance of IAggregation to the Part property of IAggregation, to be able to add it to the Containers collection of this IClass.
    /// </summary>
    /// <param name="item">The item to be added.</param>
    public virtual void AddItemToContainers(IAggregation item)
    { 
      if (item.Part != this)
      {
        item.Part = (this);
      }
    }
    /// <summary>
    /// Removes the specified IAggregation from the Containers collection of this IClass. 
    /// Intended for internal, and nHibernate use only.
    /// To remove an instance of the IAggregation from the Containers collection of an instance of IClass use the public RemoveFromContainers method on the IAggregation. Remove the instance from a relevant relationship property, that is, the Part property of IAggregation, to remove it from the Containers collection of this IClass.
    /// </summary>
    /// <param name="item">The item to be removed.</param>
    public virtual void RemoveItemFromContainers(IAggregation item)
    {
      if (IsEntityDeleted)
      {
        // When an entity is deleted we should not remove the contained entities as well, since they are all being deleted as well!
        return;
      }

      if (item.IsEntityDeleted)
      {
        // If item is deleted, we don't have to do the Foreign key check below since it will cause nhibernate to fire separate updates
        // for each FK that needs to be nulled. We internally remove the item, and exit the method.
        InternalRemoveItemFromContainers(item);
        return;
      }

      if (item.Part == this)
      {
        item.Part = (null);
      }
    }
    /// <summary>
    /// Accesses all of the 'Aggregations' subset relationship between 'Element' and 'Aggregation' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.Aggregations -- IElement.OwnedElements.
    /// </summary>
    [Subsets(typeof(IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<IAggregation> Aggregations
    {
      get
      {
        IList<IAggregation> list = new List<IAggregation>();
        if (OwnedElements != null)
          foreach (IElement elem in OwnedElements)
          {
            IAggregation x = elem as IAggregation;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<IAggregation>(list);
      }
    }
    private string _classKey;
    /// <summary>
    /// Accesses all of the 'ClassEvents' subset relationship between 'Element' and 'ClassEvent' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.ClassEvents -- IElement.OwnedElements.
    /// </summary>
    [Subsets(typeof(IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<IClassEvent> ClassEvents
    {
      get
      {
        IList<IClassEvent> list = new List<IClassEvent>();
        if (OwnedElements != null)
          foreach (IElement elem in OwnedElements)
          {
            IClassEvent x = elem as IClassEvent;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<IClassEvent>(list);
      }
    }
    /// <summary>
    /// Accesses all of the 'Delegates' subset relationship between 'Element' and 'Delegate' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.Delegates -- IElement.OwnedElements.
    /// </summary>
    [Subsets(typeof(IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<IDelegate> Delegates
    {
      get
      {
        IList<IDelegate> list = new List<IDelegate>();
        if (OwnedElements != null)
          foreach (IElement elem in OwnedElements)
          {
            IDelegate x = elem as IDelegate;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<IDelegate>(list);
      }
    }
    /// <summary>
    /// Accesses all of the 'EmbeddedEnumerations' subset relationship between 'Element' and 'Enumeration' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.EmbeddedEnumerations -- IElement.OwnedElements.
    /// </summary>
    [Subsets(typeof(IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<IEnumeration> EmbeddedEnumerations
    {
      get
      {
        IList<IEnumeration> list = new List<IEnumeration>();
        if (OwnedElements != null)
          foreach (IElement elem in OwnedElements)
          {
            IEnumeration x = elem as IEnumeration;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<IEnumeration>(list);
      }
    }
    /// <summary>
    /// Accesses all of the 'UninterpretedTextFields' subset relationship between 'Element' and 'UninterpretedTextField' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.UninterpretedTextFields -- IElement.OwnedElements.
    /// </summary>
    [Subsets(typeof(IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<IUninterpretedTextField> UninterpretedTextFields
    {
      get
      {
        IList<IUninterpretedTextField> list = new List<IUninterpretedTextField>();
        if (OwnedElements != null)
          foreach (IElement elem in OwnedElements)
          {
            IUninterpretedTextField x = elem as IUninterpretedTextField;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<IUninterpretedTextField>(list);
      }
    }
    private ModelActivityElement _modelActivityObjectElement;
    /// <summary>
    /// Accesses all of the 'ModelActivityObjectElement' association relationships between 'Class' and 'ModelActivityElement' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.ModelActivityObjectElement -- ModelActivityElement.ObjectElement.
    /// </summary>
    public virtual ModelActivityElement ModelActivityObjectElement
    {
      get
      {
        // If the element is a proxy it is initialised and unwrapped, but the field keeps the
        // proxy.
        if (_modelActivityObjectElement is INHibernateProxy proxy)
        {
          ILazyInitializer instantiator = proxy.HibernateLazyInitializer;
          if (instantiator.IsUninitialized)
          {
            instantiator.Initialize();
          }
          return (ModelActivityElement) instantiator.GetImplementation();
        }
        return _modelActivityObjectElement;
      }
      set 
      {
        // A deleted class ignores assignments. Otherwise the old element's back-link is cleared
        // before the new one is linked, keeping the one-to-one relation consistent on both sides.
        if (!IsEntityDeleted && _modelActivityObjectElement != value)
        {
          if (_modelActivityObjectElement != null)
          {
            _modelActivityObjectElement.SetObjectClass(null);
          }
          _modelActivityObjectElement = value;
          if (value != null)
          {
            value.SetObjectClass(this);
          }
        }
      }
    }
    /// <summary>
    /// This is the callback used by the element side. It sets the field without calling back into
    /// the element for the new item, which prevents infinite recursion.
    /// </summary>
    protected internal virtual void SetModelActivityObjectElement(ModelActivityElement item)
    {
        if (item == null)
        {
          _modelActivityObjectElement = null;
        }
        else
        {
          if (item != _modelActivityObjectElement)
          {
              var oldItem = _modelActivityObjectElement;
              
              _modelActivityObjectElement = item;
              // The old element is detached only if it is still alive and still points at this
              // class, so that an element already re-pointed elsewhere is not broken.
              if (oldItem != null && !oldItem.IsEntityDeleted && Equals(oldItem.ObjectClass))
              {
                  oldItem.SetObjectClass(null);
              }
          }
        }
    }
    private Guid _mddId;
    /// <summary>
    /// Property for accessing the MddId property of the persistent Class instance.
    /// </summary>
    public virtual Guid MddId
    {
      get
      {
        return _mddId;
      }
      set
      {
        _mddId = value;
      }
    }
    
    private bool _isPartial;
    /// <summary>
    /// Property for accessing the IsPartial property of the persistent Class instance.
    /// </summary>
    public virtual bool IsPartial
    {
      get
      {
        return _isPartial;
      }
      set
      {
        // The timestamp moves only on a real change. Setting the same value leaves it alone.
        if (_isPartial != value) { _isPartial = value; SetTimeStamp(); }
      }
    }
    /// <summary>
    /// Accesses all of the 'ClassExtensionPoints' subset relationship between 'Element' and 'ClassExtensionPoint' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.ClassExtensionPoints -- IElement.OwnedElements.
    /// </summary>
    [Subsets(typeof(IElement), "OwnedElements")]
    public virtual ReadOnlyCollection<ClassExtensionPoint> ClassExtensionPoints
    {
      get
      {
        IList<ClassExtensionPoint> list = new List<ClassExtensionPoint>();
        if (OwnedElements != null)
          foreach (IElement elem in OwnedElements)
          {
            ClassExtensionPoint x = elem as ClassExtensionPoint;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<ClassExtensionPoint>(list);
      }
    }
    /// <summary>
    /// Accesses all of the 'ExtendedClasses' subset relationship between 'Element' and 'ClassExtendsRelationship' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.ExtendedClasses -- IElement.Servers.
    /// </summary>
    [Subsets(typeof(IElement), "Servers")]
    public virtual ReadOnlyCollection<ClassExtendsRelationship> ExtendedClasses
    {
      get
      {
        IList<ClassExtendsRelationship> list = new List<ClassExtendsRelationship>();
        if (Servers != null)
          foreach (IDependsRelationship elem in Servers)
          {
            ClassExtendsRelationship x = elem as ClassExtendsRelationship;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<ClassExtendsRelationship>(list);
      }
    }
    /// <summary>
    /// Accesses all of the 'ExtendingClasses' subset relationship between 'Element' and 'ClassExtendsRelationship' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.ExtendingClasses -- IElement.Clients.
    /// </summary>
    [Subsets(typeof(IElement), "Clients")]
    public virtual ReadOnlyCollection<ClassExtendsRelationship> ExtendingClasses
    {
      get
      {
        IList<ClassExtendsRelationship> list = new List<ClassExtendsRelationship>();
        if (Clients != null)
          foreach (IDependsRelationship elem in Clients)
          {
            ClassExtendsRelationship x = elem as ClassExtendsRelationship;
            if ((null != x))
              list.Add(x);
          }
        return new ReadOnlyCollection<ClassExtendsRelationship>(list);
      }
    }
    private AccessRight _accessType;
    /// <summary>
    /// Property for accessing the AccessType property of the persistent Class instance.
    /// </summary>
    public virtual AccessRight AccessType
    {
      get
      {
        return _accessType;
      }
      set
      {
        if (_accessType != value) { _accessType = value; SetTimeStamp(); }
      }
    }
    private long _specifiers;
    /// <summary>
    /// Property for accessing the Specifiers property of the persistent Class instance.
    /// </summary>
    public virtual long Specifiers
    {
      get
      {
        return _specifiers;
      }
      set
      {
        if (_specifiers != value) { _specifiers = value; SetTimeStamp(); }
      }
    }
    /// <summary>
    /// Property for accessing the ClassKey property of the persistent Class instance.
    /// </summary>
    public virtual string ClassKey
    {
      get
      {
        return _classKey;
      }
      set
      {
        if (_classKey != value) { _classKey = value; SetTimeStamp(); }
      }
    }
    /// <summary>
    /// Property for accessing the StereoType Association supertype that this instance of IClass is part of.
    /// </summary>
    public override IStereoType StereoType
    { 
      get
      {
        return base.StereoType;
      }
      set
      {
        // The timestamp is compared and updated before the base setter runs, because the
        // comparison needs the old value.
        if (base.StereoType != value) { SetTimeStamp(); }
        base.StereoType = (value);
      }
    }
    /// <summary>
    /// Accesses all of the 'Owner' subset relationship between 'Element' and 'Pattern' that this instance of IClass
    /// is part of. The relationship navigation is: IClass.ParentAsPattern -- IElement.Owner.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual Pattern ParentAsPattern
    {
      get
      {
        IElement element = InternalGetOwner();
        if (element is INHibernateProxy && _session != null)
        {                    
          element = _session.Get<Pattern>(element.Id); 
          if (element != null)
            element = (Pattern) _session.GetSessionImplementation().PersistenceContext.Unproxy(element);              
        }
        return element as Pattern;
      }
      set
      {
        if (Owner == null || !Owner.Equals(value))
          Owner = value;
      }
    }

    /// <summary>
    /// Get the current deleted method. Only provided if you how to chain deleted methods.
    /// Application code havent access to this method. 
    /// </summary>
    public static Action<ISession, IClass> DeletedMethod
    {
      get
      {
        return _deletedMethod;
      }
      private set
      {
        Interlocked.Exchange(ref _deletedMethod, value);
      }
    }
    /// <summary>
    /// Add a method to the deleted chain of methods.
    /// </summary>
    /// <param name="deletedMethod">Delegate of the method to be executed when a Class instance is deleted.</param>
    public static void AddDeletedMethod(Action<ISession, IClass> deletedMethod)
    {
      DeletedMethod += deletedMethod;
    }

    /// <summary>
    /// Remove a method to the deleted chain of method.
    /// </summary>
    /// <param name="deletedMethod">Delegate of the method to remove from the deleted chain.</param>
    public static void RemoveDeletedMethod(Action<ISession, IClass> deletedMethod)
    {
      DeletedMethod -= deletedMethod;
    }
    private static Action<ISession, IClass> _deletedMethod;

    /// <summary>
    /// Get the current updated method. Only provided if you how to chain updated methods.
    /// Application code havent access to this method. 
    /// </summary>
    public static Action<ISession, IClass, string> UpdatedMethod
    {
      get
      {
        return _updatedMethod;
      }
      private set
      {
        Interlocked.Exchange(ref _updatedMethod, value);
      }
    }
    /// <summary>
    /// Add a method to the updated chain of methods.
    /// </summary>
    /// <param name="updatedMethod">Delegate of the method to be executed when a Class instance is updated.</param>
    public static void AddUpdatedMethod(Action<ISession, IClass, string> updatedMethod)
    {
      UpdatedMethod += updatedMethod;
    }

    /// <summary>
    /// Remove a method to the updated chain of method.
    /// </summary>
    /// <param name="updatedMethod">Delegate of the method to remove from the updated chain.</param>
    public static void RemoveUpdatedMethod(Action<ISession, IClass, string> updatedMethod)
    {
      UpdatedMethod -= updatedMethod;
    }
    private static Action<ISession, IClass, string> _updatedMethod;

    /// <summary>
    /// Get the current saved method. Only provided if you how to chain saved methods.
    /// Application code havent access to this method. 
    /// </summary>
    public static Action<ISession, IClass> SavedMethod
    {
      get
      {
        return _savedMethod;
      }
      private set
      {
        Interlocked.Exchange(ref _savedMethod, value);
      }
    }
    /// <summary>
    /// Add a method to the saved chain of methods.
    /// </summary>
    /// <param name="savedMethod">Delegate of the method to be executed when a Class instance is saved.</param>
    public static void AddSavedMethod(Action<ISession, IClass> savedMethod)
    {
      SavedMethod += savedMethod;
    }
    private static Action<ISession, IClass> _savedMethod;

    /// <summary>
    /// Property for accessing the NoteAsPlainText property of the persistent Class instance.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual string NoteAsPlainText
    {
      get
      {
        return _noteAsPlainText;
      }
      // This is protected so the plain-text copy changes only through the Note setter or through
      // persistence.
      protected set
      {
        _noteAsPlainText = value;
      }
    }
    private string _noteAsPlainText;
    /// <summary>
    /// Remove a method to the saved chain of method.
    /// </summary>
    /// <param name="savedMethod">Delegate of the method to remove from the saved chain.</param>
    public static void RemoveSavedMethod(Action<ISession, IClass> savedMethod)
    {
      SavedMethod -= savedMethod;
    }
    /// <summary>
    /// The class-level updated hooks run before the base type's hooks. A null propertyName is
    /// passed through unchanged.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      if (UpdatedMethod != null)
      {
        UpdatedMethod(_session, this, propertyName);
      }
      base.InvokeUpdatedMethods(propertyName);
    }
  }
}
