/*
 * Defines a persisted group entity that holds rich-text content, an owner reachable as either a
 * package or a pattern, a constraint string, and two lazily loaded child collections of group
 * items and criteria. Child membership is driven from the child side: the public Add/Remove
 * methods set the child's back-reference, and that setter calls the Internal methods here to edit
 * the private lists. Static delegate chains let outside code attach validation, save, update and
 * delete handlers that every instance shares, and the lifecycle overrides run them with the
 * entity's session. The collection getters return read-only snapshots in which lazy proxies are
 * replaced by their loaded objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  [SemanticEntityName("ElementGroup")]
  public class ElementGroup : IElement
  {
    #region Content

    /// <summary>
    /// Raw RTF as stored; written through Content so the plain-text copy stays in step with it.
    /// </summary>
    private string _content;

    [LargeTextFormat("RTF")]
    public virtual string Content
    {
      get { return this._content; }
      set
      {
        // Every assignment recomputes ContentAsPlainText from the new RTF, so the two properties
        // cannot drift apart through this setter.
        this._content = value;
        this.ContentAsPlainText = RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
      }
    }

    #endregion

    #region GroupItems

    /// <summary>
    /// Backing list, edited by ElementGroupItem.Group's setter through InternalAdd/InternalRemove;
    /// callers only ever see a read-only copy of it.
    /// </summary>
    private IList<ElementGroupItem> _groupItems = new List<ElementGroupItem>();

    public virtual System.Collections.ObjectModel.ReadOnlyCollection<ElementGroupItem> GroupItems
    {
      get
      {
        // A fresh list is built on each call, so the result is a snapshot: later adds or removes
        // are not reflected in a collection obtained earlier.
        IList<ElementGroupItem> result = new List<ElementGroupItem>();
        for (int index = 0; index < this._groupItems.Count; index++)
        {
          var item = this._groupItems[index];
          NHibernate.Proxy.INHibernateProxy proxy = item as NHibernate.Proxy.INHibernateProxy;
          if (proxy != null)
          {
            var lazyInitializer = proxy.HibernateLazyInitializer;
            // An uninitialized proxy is loaded here, so reading GroupItems can issue a database
            // load for each item not yet fetched.
            if (lazyInitializer.IsUninitialized)
            {
              lazyInitializer.Initialize();
            }
            // Swaps the proxy for the real object so callers can type-test it and compare it
            // directly.
            item = (ElementGroupItem) lazyInitializer.GetImplementation();
          }
          result.Add(item);
        }
        return new System.Collections.ObjectModel.ReadOnlyCollection<ElementGroupItem>(result);
      }
    }

    /// <summary>
    /// One chain shared by all ElementGroup instances; it is null while no validator is attached.
    /// </summary>
    private static Func<ElementGroup, NHibernate.ISession, string> _validationMethod;

    public static Func<ElementGroup, NHibernate.ISession, string> ValidationMethod
    {
      get { return _validationMethod; }
      // Exchange stores the new reference atomically; the combined chain itself is built
      // beforehand by the Add/Remove methods.
      private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
    }
    public static void AddValidationMethod(Func<ElementGroup, NHibernate.ISession, string> validationMethod)
    {
      // Combining with a null chain yields just the new delegate; adding the same delegate twice
      // makes it run twice.
      ValidationMethod = (Func<ElementGroup, NHibernate.ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
    }
    public static void RemoveValidationMethod(Func<ElementGroup, NHibernate.ISession, string> validationMethod)
    {
      // Delegate.Remove drops the last matching occurrence; removing the only handler leaves the
      // chain null, which Validate treats as having nothing to check.
      ValidationMethod = (Func<ElementGroup, NHibernate.ISession, string>) Delegate.Remove(ValidationMethod, validationMethod);
    }

    /// <summary> 
    /// Process any stuff marked 'OnLoad' in the model. This
    /// is called after the Nhibernate load
    /// </summary>
    protected override void OnLoad()
    {
      base.OnLoad();
    }

    /// <summary> 
    /// Process any stuff marked 'OnSave' in the model. This
    /// is called after the Nhibernate save
    /// </summary> 
    protected override void OnSave()
    {
      // The base processing runs first, then every attached saved handler with this entity's
      // session.
      base.OnSave();
      if (SavedMethod != null)
      {
        SavedMethod(this._session, this);
      }
    }

    /// <summary> 
    /// Process any stuff marked 'OnUpdate' in the model. This
    /// is called after the Nhibernate update
    /// </summary> 
    protected override void OnUpdate()
    {
      base.OnUpdate();
    }

    /// <summary> 
    /// Process any stuff marked 'OnDelete' in the model. This
    /// is called after the Nhibernate delete
    /// </summary>
    protected override void OnDelete()
    {
      // Delete handlers run before base.OnDelete, the reverse of the order OnSave uses.
      if (DeletedMethod != null)
      {
        DeletedMethod(this._session, this);
      }
      base.OnDelete();
    }

    /// <summary>
    /// NHibernate Validate
    /// </summary>
    public override void Validate()
    {
      base.Validate();
      if (ValidationMethod != null)
      {
        var message = string.Empty;
        // Each validator is invoked separately, because invoking the chain as one delegate would
        // return only the last validator's result.
        foreach (Func<ElementGroup, NHibernate.ISession, string> validate in ValidationMethod.GetInvocationList().Cast<Func<ElementGroup, NHibernate.ISession, string>>())
        {
          // Results are joined with newlines, and an empty first result adds nothing. Example:
          // validators returning "A" then "B" give "A" + NewLine + "B"; returning "A" then ""
          // gives "A" + NewLine, which is still non-empty.
          message += (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + validate(this, this._session);
        }

        if (!string.IsNullOrEmpty(message))
        {
          // Any non-empty joined message aborts the operation with NHibernate's ValidationFailure
          // carrying every message.
          throw new NHibernate.Classic.ValidationFailure(message);
        }
      }
    }

    #endregion

    /// <summary>
    /// Package and ParentAsPattern both read and write the same Owner, so setting one replaces the
    /// other, and each getter returns null when the owner is of the other type.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual IPackage Package
    {
      get
      {
        var o = InternalGetOwner();
        // A lazy proxy could fail the type test below, so when a session exists the owner is
        // re-fetched by Id as IPackage and unproxied; without a session the proxy itself goes
        // through the as-cast.
        if (o is NHibernate.Proxy.INHibernateProxy && _session != null)
        {
          o = _session.Get<IPackage>(o.Id);
          if (o != null)
          {
            o = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(o);
          }
        }
        return o as IPackage;
      }
      set
      {
        // The assignment is skipped when the owner already equals the value.
        if (this.Owner == null || !this.Owner.Equals(value))
        {
          this.Owner = value;
        }
      }
    }

    #region GroupItems

    public virtual void AddItemToGroupItems(ElementGroupItem item)
    {
      // Setting item.Group removes the item from its old group and calls
      // InternalAddItemToGroupItems here; the check skips that when the item is already in this
      // group.
      if (item.Group != this)
      {
        item.Group = this;
      }
    }

    /// <summary>
    /// Called by ElementGroupItem.Group's setter. Adding to the list without going through it would
    /// leave the item's Group pointing elsewhere.
    /// </summary>
    protected internal virtual void InternalAddItemToGroupItems(ElementGroupItem item)
    {
      this._groupItems.Add(item);
    }

    public virtual void RemoveItemFromGroupItems(ElementGroupItem item)
    {
      // A deleted group leaves its list untouched.
      if (IsEntityDeleted)
      {
        return;
      }
      // A deleted item bypasses its Group setter and is dropped from the list directly.
      if (item.IsEntityDeleted)
      {
        this.InternalRemoveItemFromGroupItems(item);
        return;
      }
      // Clearing item.Group makes its setter call InternalRemoveItemFromGroupItems; an item that
      // belongs to another group is left alone.
      if (item.Group == this)
      {
        item.Group = null;
      }
    }

    protected internal virtual void InternalRemoveItemFromGroupItems(ElementGroupItem item)
    {
      // This does nothing once this group is deleted, matching the guard in
      // RemoveItemFromGroupItems.
      if (!IsEntityDeleted)
      {
        this._groupItems.Remove(item);
      }
    }

    /// <summary>
    /// Delete handlers shared by all groups and run by OnDelete with the session and the group.
    /// </summary>
    private static Action<NHibernate.ISession, ElementGroup> _deletedMethod;

    public static Action<NHibernate.ISession, ElementGroup> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }
    public static void AddDeletedMethod(Action<NHibernate.ISession, ElementGroup> deletedMethod)
    {
      DeletedMethod = (Action<NHibernate.ISession, ElementGroup>) Delegate.Combine(DeletedMethod, deletedMethod);
    }
    public static void RemoveDeletedMethod(Action<NHibernate.ISession, ElementGroup> deletedMethod)
    {
      DeletedMethod = (Action<NHibernate.ISession, ElementGroup>) Delegate.Remove(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Update handlers receive the changed property's name, for example "Constraint".
    /// </summary>
    private static Action<NHibernate.ISession, ElementGroup, string> _updatedMethod;

    public static Action<NHibernate.ISession, ElementGroup, string> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }
    public static void AddUpdatedMethod(Action<NHibernate.ISession, ElementGroup, string> updatedMethod)
    {
      UpdatedMethod = (Action<NHibernate.ISession, ElementGroup, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
    }
    public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ElementGroup, string> updatedMethod)
    {
      UpdatedMethod = (Action<NHibernate.ISession, ElementGroup, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    private static Action<NHibernate.ISession, ElementGroup> _savedMethod;

    public static Action<NHibernate.ISession, ElementGroup> SavedMethod
    {
      get { return _savedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
    }
    public static void AddSavedMethod(Action<NHibernate.ISession, ElementGroup> savedMethod)
    {
      SavedMethod = (Action<NHibernate.ISession, ElementGroup>) Delegate.Combine(SavedMethod, savedMethod);
    }
    public static void RemoveSavedMethod(Action<NHibernate.ISession, ElementGroup> savedMethod)
    {
      SavedMethod = (Action<NHibernate.ISession, ElementGroup>) Delegate.Remove(SavedMethod, savedMethod);
    }

    #endregion
    [Subsets(typeof(IElement), "Owner")]
    public virtual Pattern ParentAsPattern
    {
      get
      {
        var o = InternalGetOwner();
        if (o is NHibernate.Proxy.INHibernateProxy && _session != null)
        {
          // Same re-fetch as Package, but typed as Pattern.
          o = _session.Get<Pattern>(o.Id);
          if (o != null)
          {
            o = (Pattern)_session.GetSessionImplementation().PersistenceContext.Unproxy(o);
          }
        }
        return o as Pattern;
      }
      set
      {
        if (this.Owner == null || !this.Owner.Equals(value))
        {
          this.Owner = value;
        }
      }
    }
    private string _constraint;

    public virtual string Constraint
    {
      get { return this._constraint; }
      set
      {
        this._constraint = value;
        // Each assignment notifies the update handlers, even when the value is unchanged.
        InvokeUpdatedMethods("Constraint");
      }
    }
    #region ElementGroupCriteria

    /// <summary>
    /// Kept in step by ElementGroupCriterion.ElementGroup's setter, in the same way as _groupItems.
    /// </summary>
    private IList<ElementGroupCriterion> _elementGroupCriteria = new List<ElementGroupCriterion>();

    public virtual System.Collections.ObjectModel.ReadOnlyCollection<ElementGroupCriterion> ElementGroupCriteria
    {
      get
      {
        IList<ElementGroupCriterion> result = new List<ElementGroupCriterion>();
        for (int index = 0; index < this._elementGroupCriteria.Count; index++)
        {
          var item = this._elementGroupCriteria[index];
          NHibernate.Proxy.INHibernateProxy proxy = item as NHibernate.Proxy.INHibernateProxy;
          if (proxy != null)
          {
            var lazyInitializer = proxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized)
            {
              lazyInitializer.Initialize();
            }
            item = (ElementGroupCriterion) lazyInitializer.GetImplementation();
          }
          result.Add(item);
        }
        return new System.Collections.ObjectModel.ReadOnlyCollection<ElementGroupCriterion>(result);
      }
    }

    public virtual void AddItemToElementGroupCriteria(ElementGroupCriterion item)
    {
      // Setting the criterion's back-reference lets its setter call
      // InternalAddItemToElementGroupCriteria.
      if (item.ElementGroup != this)
      {
        item.ElementGroup = this;
      }
    }

    protected internal virtual void InternalAddItemToElementGroupCriteria(ElementGroupCriterion item)
    {
      this._elementGroupCriteria.Add(item);
    }

    public virtual void RemoveItemFromElementGroupCriteria(ElementGroupCriterion item)
    {
      if (IsEntityDeleted)
      {
        return;
      }
      if (item.IsEntityDeleted)
      {
        this.InternalRemoveItemFromElementGroupCriteria(item);
        return;
      }
      // Clearing the back-reference makes the criterion's setter remove it from this list.
      if (item.ElementGroup == this)
      {
        item.ElementGroup = null;
      }
    }

    protected internal virtual void InternalRemoveItemFromElementGroupCriteria(ElementGroupCriterion item)
    {
      if (!IsEntityDeleted)
      {
        this._elementGroupCriteria.Remove(item);
      }
    }

    #endregion
    #region ContentAsPlainText

    private string _contentAsPlainText;

    /// <summary>
    /// Queries may read this derived text but not write it; it changes only when Content is set.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual string ContentAsPlainText
    {
      get { return this._contentAsPlainText; }
      protected set { this._contentAsPlainText = value; }
    }

    #endregion
    #region members overridden from the PersistentEntity class

    public override void InvokeUpdatedMethods(string propertyName)
    {
      // The static handlers for this type run first, then the base class's notification.
      UpdatedMethod?.Invoke(this._session, this, propertyName);
      base.InvokeUpdatedMethods(propertyName);
    }
    #endregion
  }
} // namespace
