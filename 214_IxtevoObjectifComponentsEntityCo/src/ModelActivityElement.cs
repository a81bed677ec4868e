/*
 * Represents one element of a model activity, holding its kind, fork/join kind and object data, an
 * RTF note with a derived plain-text copy, and links to group references, an object class and a
 * called activity. The owning activity and the incoming and outgoing flows are not stored here;
 * they are read from the inherited Owner, Clients and Servers and narrowed to their typed forms.
 * Associations are resolved past NHibernate proxies before they are handed out. Two-sided links
 * are kept in step: setting CalledModelActivity updates the activity's calling list, and setting
 * ObjectClass calls back into each IClass, while SetObjectClass changes only this side. Static
 * hook chains for validation, save, delete and updates run from the lifecycle overrides.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	#region Entity Commons

	[SemanticEntityName("ModelActivityElement")]
	public class ModelActivityElement : IElement
  {
    #region Properties

    private ActivityElementKind _kind;

    /// <summary>
    /// Gets or sets kind
    /// </summary>
    public virtual ActivityElementKind Kind
    {
      get { return _kind; }
      set { _kind = value; }
    }

    /// <summary>
    /// Nullable, so null is a third state distinct from false.
    /// </summary>
    private bool? _objectIsMultiple;

    /// <summary>
    /// Gets or sets objectIsMultiple
    /// </summary>
    public virtual bool? ObjectIsMultiple
    {
      get { return _objectIsMultiple; }
      set { _objectIsMultiple = value; }
    }

    private string _objectState;

    /// <summary>
    /// Gets or sets objectState
    /// </summary>
    public virtual string ObjectState
    {
      get { return _objectState; }
      set { _objectState = value; }
    }

    #region Note

    /// <summary>
    /// Raw RTF text; NoteAsPlainText is derived from it on every set.
    /// </summary>
    private string _note;

    /// <summary>
    /// Gets or sets note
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
        // Recomputes the plain-text copy on each assignment, so both properties stay in step as
        // long as Note changes only through this setter.
        NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
      }
    }

    #endregion

    /// <summary>
    /// Backing list of group references; in this class it is changed only by the two Internal
    /// methods.
    /// </summary>
    private IList<ModelActivityGroupElementReference> _modelActivityGroupReferences = new List<ModelActivityGroupElementReference>();

    /// <summary>
    /// Gets modelActivityGroupReferences
    /// </summary>
    public virtual ReadOnlyCollection<ModelActivityGroupElementReference> ModelActivityGroupReferences
    {
      get
      {
        // Fresh list per read: the returned collection is a snapshot in which any proxies are
        // replaced by their loaded instances.
        IList<ModelActivityGroupElementReference> result = new List<ModelActivityGroupElementReference>();
        for (int i = 0; i < _modelActivityGroupReferences.Count; i++)
        {
          ModelActivityGroupElementReference item = _modelActivityGroupReferences[i];
          INHibernateProxy itemProxy = item as INHibernateProxy;
          if (itemProxy != null)
          {
            var initializer = itemProxy.HibernateLazyInitializer;
            if (initializer.IsUninitialized)
            {
              initializer.Initialize();
            }
            item = (ModelActivityGroupElementReference) initializer.GetImplementation();
          }
          result.Add(item);
        }
        return new ReadOnlyCollection<ModelActivityGroupElementReference>(result);
      }
    }

    /// <summary>
    /// A single link stored as a list; ObjectClass exposes its first entry, and the ObjectClass
    /// setter trims the list back to one.
    /// </summary>
    private IList<IClass> _objectClass = new List<IClass>();

    /// <summary>
    /// Gets or sets objectClass
    /// </summary>
    public virtual IClass ObjectClass
    {
      get
      {
        IClass result = null;
        // An empty list yields null; otherwise the first entry is unproxied before it is returned.
        if (_objectClass.Count > 0)
        {
          result = _objectClass[0];
          INHibernateProxy itemProxy = result as INHibernateProxy;
          if (itemProxy != null)
          {
            var initializer = itemProxy.HibernateLazyInitializer;
            if (initializer.IsUninitialized)
            {
              initializer.Initialize();
            }
            result = (IClass) initializer.GetImplementation();
          }
        }
        return result;
      }
      set
      {
        // Changes are ignored once this element is deleted.
        if (!IsEntityDeleted)
        {
          if (value == null)
          {
            // Iterates over a copy because removing from a list inside a foreach over it would
            // throw; each removed class is also told to drop its link to this element.
            foreach (IClass item in new List<IClass>(_objectClass))
            {
              _objectClass.Remove(item);
              item.SetModelActivityObjectElement(null);
            }
          }
          else
          {
            // Only a new value is added and back-linked, so assigning the current class again does
            // nothing beyond the trimming below.
            if (!_objectClass.Contains(value))
            {
              _objectClass.Add(value);
              value.SetModelActivityObjectElement(this);
            }
            // Trims the list to the new value alone: with [A] and value B the list becomes [A, B],
            // then A is removed and unlinked, leaving [B].
            if (_objectClass.Count > 1)
            {
              foreach (IClass item in new List<IClass>(_objectClass))
              {
                if (item != value)
                {
                  _objectClass.Remove(item);
                  item.SetModelActivityObjectElement(null);
                }
              }
            }
          }
        }
      }
    }

    private ModelActivity _calledModelActivity;

    /// <summary>
    /// Gets or sets calledModelActivity
    /// </summary>
    public virtual ModelActivity CalledModelActivity
    {
      get
      {
        // Unproxies on read so callers get the loaded ModelActivity; a value that is not a proxy,
        // including null, is returned as stored.
        INHibernateProxy hibernateProxy = _calledModelActivity as INHibernateProxy;
        if (hibernateProxy != null)
        {
          var initializer = hibernateProxy.HibernateLazyInitializer;
          if (initializer.IsUninitialized)
          {
            initializer.Initialize();
          }
          return (ModelActivity) initializer.GetImplementation();
        }
        return _calledModelActivity;
      }
      set
      {
        // Assigning the same value is a no-op, so this element is not removed from and re-added to
        // the activity's calling list.
        if (_calledModelActivity != value)
        {
          // The old activity is detached before the field is overwritten, because its reference is
          // lost afterwards.
          if (_calledModelActivity != null)
          {
            _calledModelActivity.InternalRemoveItemFromCallingModelActivityElement(this);
          }
          _calledModelActivity = value;
          if (_calledModelActivity != null)
          {
            _calledModelActivity.InternalAddItemToCallingModelActivityElement(this);
          }
        }
      }
    }

    #endregion

    #region Validation

    /// <summary>
    /// Validator chain shared by all elements; each validator returns error text, or an empty
    /// string when the element passes.
    /// </summary>
    private static Func<ModelActivityElement, NHibernate.ISession, string> _validationMethod;

    /// <summary>
    /// Gets the validation methods
    /// </summary>
    public static Func<ModelActivityElement, NHibernate.ISession, string> ValidationMethod
    {
      get { return _validationMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
    }

    #endregion

    #region OnOperations

    protected override void OnLoad()
    {
      base.OnLoad();
    }

    protected override void OnSave()
    {
      base.OnSave();
      // Save hooks run after base.OnSave.
      if (SavedMethod != null)
      {
        SavedMethod(_session, this);
      }
    }

    protected override void OnUpdate()
    {
      base.OnUpdate();
    }

    protected override void OnDelete()
    {
      // Delete hooks run first, while CalledModelActivity is still set, so they can still read it.
      if (DeletedMethod != null)
      {
        DeletedMethod(_session, this);
      }
      //Unlink reference to calledModelActivity
      CalledModelActivity = null;
      base.OnDelete();
    }

    #endregion

    /// <summary>
    /// Validates the item
    /// </summary>
    public override void Validate()
    {
      base.Validate();

      if (ValidationMethod != null)
      {
        string errorMessage = string.Empty;
        // Each validator is invoked on its own so all messages are collected: results "", "X" and
        // "Y" give X, then Y on the next line.
        foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<ModelActivityElement, NHibernate.ISession, string>>())
        {
          errorMessage += (string.IsNullOrEmpty(errorMessage) ? "" : Environment.NewLine) + item(this, _session);
        }

        if (!string.IsNullOrEmpty(errorMessage))
        {
          // A non-empty combined message aborts with ValidationFailure.
          throw new ValidationFailure(errorMessage);
        }
      }
    }

    #region Associations

    #region ModelActivity

    /// <summary>
    /// Gets or sets modelActivity
    /// </summary>
    [RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "Owner")]
    public new virtual ModelActivity ModelActivity
    {
      get
      {
        // The owning activity is the inherited Owner; when it is a proxy and a session exists, it
        // is fetched again by Id and unproxied so that a real ModelActivity is returned.
        IElement elem = InternalGetOwner();
        if (elem is INHibernateProxy && _session != null)
        {
          elem = _session.Get<ModelActivity>(elem.Id);
          if (elem != null)
          {
            elem = (ModelActivity) _session.GetSessionImplementation().PersistenceContext.Unproxy(elem);
          }
        }
        // Returns null when there is no owner or the owner is not a ModelActivity.
        return elem as ModelActivity;
      }
      set
      {
        // Owner is assigned only when the value differs by Equals, so setting the same activity
        // again leaves Owner untouched.
        if (Owner == null || !Owner.Equals(value))
        {
          Owner = value;
        }
      }
    }

    #endregion

    #region ModelActivityFlow

    /// <summary>
    /// Gets outgoing ModelActivityFlow
    /// </summary>
    [RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "Servers")]
    public new virtual ReadOnlyCollection<ModelActivityFlow> OutgoingModelActivityFlow
    {
      get
      {
        // Builds a snapshot of the inherited Servers that keeps only ModelActivityFlow entries; if
        // Servers is null, the result is an empty collection.
        IList<ModelActivityFlow> returnSet = new List<ModelActivityFlow>();
        if (Servers != null)
        {
          foreach (var elem in Servers)
          {
            var entity = elem as ModelActivityFlow;
            var fulfillsMatchConstraints = true;

            if (entity != null && fulfillsMatchConstraints)
              returnSet.Add(entity);
          }
        }
        return new ReadOnlyCollection<ModelActivityFlow>(returnSet);
      }
    }

    /// <summary>
    /// Gets incoming ModelActivityFlow
    /// </summary>
    [RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "Clients")]
    public new virtual ReadOnlyCollection<ModelActivityFlow> IncomingModelActivityFlow
    {
      get
      {
        // Same filtering as the outgoing list, applied to the inherited Clients.
        IList<ModelActivityFlow> returnSet = new List<ModelActivityFlow>();
        if (Clients != null)
        {
          foreach (var elem in Clients)
          {
            var entity = elem as ModelActivityFlow;
            var fulfillsMatchConstraints = true;

            if (entity != null && fulfillsMatchConstraints)
              returnSet.Add(entity);
          }
        }
        return new ReadOnlyCollection<ModelActivityFlow>(returnSet);
      }
    }

    #endregion

    #region ModelActivityGroup

    #region ModelActivityGroupElementReference

    /// <summary>
    /// Adds item to modelActivityGroupReferences
    /// </summary>
    public virtual void AddItemToModelActivityGroupReferences(ModelActivityGroupElementReference item)
    {
      // Only sets the reference's ModelActivityElement; this element's list is not touched here.
      if (item.ModelActivityElement != this)
      {
        item.ModelActivityElement = this;
      }
    }

    /// <summary>
    /// Removes item from modelActivityGroupReferences
    /// </summary>
    public virtual void RemoveItemFromModelActivityGroupReferences(ModelActivityGroupElementReference item)
    {
      // A deleted element ignores removal requests.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted reference is removed from the list directly.
      if (item.IsEntityDeleted)
      {
        InternalRemoveItemFromModelActivityGroupReferences(item);
        return;
      }
      // Otherwise the reference is unlinked only if it still points to this element.
      if (item.ModelActivityElement == this)
      {
        item.ModelActivityElement = null;
      }
    }

    #endregion

    #region IClass

    /// <summary>
    /// Internal version of set objectClass
    /// </summary>
    protected internal virtual void SetObjectClass(IClass item)
    {
      // Updates only this element's list: it never calls SetModelActivityObjectElement on any
      // class, and it does not check IsEntityDeleted.
      if (item == null)
      {
        // A null item clears the list; iterating over a copy keeps the removals legal.
        foreach (IClass elem in new List<IClass>(_objectClass))
        {
          _objectClass.Remove(elem);
        }
      }
      else
      {
        if (!_objectClass.Contains(item))
        {
          _objectClass.Add(item);
        }
        if (_objectClass.Count > 1)
        {
          foreach (IClass elem in new List<IClass>(_objectClass))
          {
            // Trimming keeps entries that are deleted or whose ModelActivityObjectElement is not
            // this element. With [A, B], SetObjectClass(B) removes A only if A is live and still
            // points here; otherwise [A, B] stays and ObjectClass keeps returning A.
            if (item != elem && !elem.IsEntityDeleted && Equals(elem.ModelActivityObjectElement))
            {
              _objectClass.Remove(elem);
            }
          }
        }
      }
    }

    #endregion

    #endregion

    #endregion

    #region Additional Code

    #region ForkJoinKind

    private ActivityForkJoinKind _forkJoinKind;

    /// <summary>
    /// Gets or sets forkJoinKind
    /// </summary>
    public virtual ActivityForkJoinKind ForkJoinKind
    {
      get { return _forkJoinKind; }
      set { _forkJoinKind = value; }
    }

    #endregion

    #region HandWritten

    /// <summary>
    /// Adds the validation methods
    /// </summary>
    public static void AddValidationMethod(Func<ModelActivityElement, NHibernate.ISession, string> validationMethod)
    {
      // Combine appends to the chain, starting from null; the same delegate added twice runs
      // twice.
      ValidationMethod = (Func<ModelActivityElement, NHibernate.ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Removes the validation methods
    /// </summary>
    public static void RemoveValidationMethod(Func<ModelActivityElement, NHibernate.ISession, string> validationMethod)
    {
      // Remove drops the last matching registration and leaves null once the chain is empty.
      ValidationMethod = (Func<ModelActivityElement, NHibernate.ISession, string>) Delegate.Remove(ValidationMethod, validationMethod);
    }

    #region Internal methods

    /// <summary>
    /// Adds item to modelActivityGroupReferences without updating the item
    /// </summary>
    protected internal virtual void InternalAddItemToModelActivityGroupReferences(ModelActivityGroupElementReference item)
    {
      // Appends without a duplicate check and without touching the reference's
      // ModelActivityElement.
      _modelActivityGroupReferences.Add(item);
    }

    /// <summary>
    /// Removes item from modelActivityGroupReferences without updating the item
    /// </summary>
    protected internal virtual void InternalRemoveItemFromModelActivityGroupReferences(ModelActivityGroupElementReference item)
    {
      // Ignored once this element is deleted.
      if (!IsEntityDeleted)
      {
        _modelActivityGroupReferences.Remove(item);
      }
    }

    #endregion

    #region DeletedMethod

    /// <summary>
    /// Shared delete hooks, invoked from OnDelete before the called activity is unlinked.
    /// </summary>
    private static Action<NHibernate.ISession, ModelActivityElement> _deletedMethod;

    /// <summary>
    /// Gets the delete methods
    /// </summary>
    public static Action<NHibernate.ISession, ModelActivityElement> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }

    /// <summary>
    /// Adds a delete method
    /// </summary>
    public static void AddDeletedMethod(Action<NHibernate.ISession, ModelActivityElement> deletedMethod)
    {
      DeletedMethod = (Action<NHibernate.ISession, ModelActivityElement>) Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Removes a delete method
    /// </summary>
    public static void RemoveDeletedMethod(Action<NHibernate.ISession, ModelActivityElement> deletedMethod)
    {
      DeletedMethod = (Action<NHibernate.ISession, ModelActivityElement>) Delegate.Remove(DeletedMethod, deletedMethod);
    }

    #endregion

    #region UpdatedMethod

    /// <summary>
    /// Shared update hooks, which receive the session, the element and the changed property name.
    /// </summary>
    private static Action<NHibernate.ISession, ModelActivityElement, string> _updatedMethod;

    /// <summary>
    /// Gets the update methods
    /// </summary>
    public static Action<NHibernate.ISession, ModelActivityElement, string> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }

    /// <summary>
    /// Adds an update method
    /// </summary>
    public static void AddUpdatedMethod(Action<NHibernate.ISession, ModelActivityElement, string> updatedMethod)
    {
      UpdatedMethod = (Action<NHibernate.ISession, ModelActivityElement, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Removes an update method
    /// </summary>
    public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ModelActivityElement, string> updatedMethod)
    {
      UpdatedMethod = (Action<NHibernate.ISession, ModelActivityElement, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    #endregion

    #region SavedMethod

    /// <summary>
    /// Shared save hooks invoked from OnSave.
    /// </summary>
    private static Action<NHibernate.ISession, ModelActivityElement> _savedMethod;

    /// <summary>
    /// Gets the save methods
    /// </summary>
    public static Action<NHibernate.ISession, ModelActivityElement> SavedMethod
    {
      get { return _savedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
    }

    /// <summary>
    /// Adds a save method
    /// </summary>
    public static void AddSavedMethod(Action<NHibernate.ISession, ModelActivityElement> savedMethod)
    {
      SavedMethod = (Action<NHibernate.ISession, ModelActivityElement>) Delegate.Combine(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Removes a save method
    /// </summary>
    public static void RemoveSavedMethod(Action<NHibernate.ISession, ModelActivityElement> savedMethod)
    {
      SavedMethod = (Action<NHibernate.ISession, ModelActivityElement>) Delegate.Remove(SavedMethod, savedMethod);
    }

    #endregion
    
    #region NoteAsPlainText

    /// <summary>
    /// Plain-text copy of Note; its protected setter keeps code outside this class hierarchy from
    /// setting it apart from Note.
    /// </summary>
    private string _noteAsPlainText;

    /// <summary>
    /// Gets or sets noteAsPlainText
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public virtual string NoteAsPlainText
    {
      get { return _noteAsPlainText; }
      protected set { _noteAsPlainText = value; }
    }

    #endregion

    #endregion

    public override void InvokeUpdatedMethods(string propertyName)
    {
      // This class's update hooks run before those of the base class.
      UpdatedMethod?.Invoke(_session, this, propertyName);
      base.InvokeUpdatedMethods(propertyName);
    }

    #endregion
  }
	#endregion

}
