/*
 * Models a directed flow between two model activity elements inside a model activity, with a flow
 * kind and a guard string. The endpoints and the owner are not stored here:
 * SourceModelActivityElement maps onto the inherited ClientElement, TargetModelActivityElement
 * onto ServerElement and ModelActivity onto Owner. Each of these getters resolves a proxied value
 * through the session before returning it. Static hook chains for validation, save, delete and
 * property updates are shared by all flows and run from Validate, OnSave, OnDelete and
 * InvokeUpdatedMethods.
 */
using System;
using System.Linq;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	#region Entity Commons

	[SemanticEntityName("ModelActivityFlow")]
	public class ModelActivityFlow : IDependsRelationship
  {
    #region Properties

    private ActivityFlowKind _kind;

    /// <summary>
    /// Gets or sets kind
    /// </summary>
    public virtual ActivityFlowKind Kind
    {
      get { return _kind; }
      set { _kind = value; }
    }

    /// <summary>
    /// Free text stored as given; this class does not parse or check it.
    /// </summary>
    private string _guard;

    /// <summary>
    /// Gets or sets guard
    /// </summary>
    public virtual string Guard
    {
      get { return _guard; }
      set { _guard = value; }
    }

    #endregion

    #region Validation

    /// <summary>
    /// Validator chain shared by all flows; each validator returns error text, or an empty string
    /// when the flow passes.
    /// </summary>
    private static Func<ModelActivityFlow, NHibernate.ISession, string> _validationMethod;

    /// <summary>
    /// Gets the validation methods
    /// </summary>
    public static Func<ModelActivityFlow, NHibernate.ISession, string> ValidationMethod
    {
      get { return _validationMethod; }
      // Field writes go through Interlocked.Exchange, and only the static Add and Remove methods
      // call this setter.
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
      // Save hooks run after base.OnSave has finished.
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
      // Delete hooks run before base.OnDelete, so they see the flow as it was before the base
      // deletion logic.
      if (DeletedMethod != null)
      {
        DeletedMethod(_session, this);
      }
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
        // Runs every validator on its own so that all messages are gathered, not just the last
        // one.
        foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<ModelActivityFlow, NHibernate.ISession, string>>())
        {
          // Joins messages with newlines: results "", "E1" and "E2" build "E1" and then "E1" +
          // NewLine + "E2".
          errorMessage += (string.IsNullOrEmpty(errorMessage) ? "" : Environment.NewLine) + item(this, _session);
        }

        if (!string.IsNullOrEmpty(errorMessage))
        {
          // Any collected text aborts with ValidationFailure.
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
        // Owner is read through InternalGetOwner; a proxy is fetched again by Id from the session
        // and unproxied, and without a session the stored value is used as is.
        IElement elem = InternalGetOwner();
        if (elem is INHibernateProxy && _session != null)
        {
          elem = _session.Get<ModelActivity>(elem.Id);
          if (elem != null)
          {
            elem = (ModelActivity) _session.GetSessionImplementation().PersistenceContext.Unproxy(elem);
          }
        }
        // Yields null when there is no owner or the owner is not a ModelActivity.
        return elem as ModelActivity;
      }
      set
      {
        // Owner is assigned only when the value differs from it by Equals.
        if (Owner == null || !Owner.Equals(value))
        {
          Owner = value;
        }
      }
    }

    #endregion

    #region ModelActivityElement

    /// <summary>
    /// Gets or sets sourceModelActivityElement
    /// </summary>
    [RiaFramework.RiaEntityAttributes.Subsets(typeof(IDependsRelationship), "ClientElement")]
    public new virtual ModelActivityElement SourceModelActivityElement
    {
      get
      {
        // The source is the inherited ClientElement, resolved like the owner: when a session is
        // available, a proxy is loaded by Id and unproxied.
        IElement elem = InternalGetClientElement();
        if (elem is INHibernateProxy && _session != null)
        {
          elem = _session.Get<ModelActivityElement>(elem.Id);
          if (elem != null)
          {
            elem = (ModelActivityElement) _session.GetSessionImplementation().PersistenceContext.Unproxy(elem);
          }
        }
        // Null when the client element is missing or is not a ModelActivityElement.
        return elem as ModelActivityElement;
      }
      set
      {
        // Writes through to ClientElement only when the new value differs by Equals.
        if (ClientElement == null || !ClientElement.Equals(value))
        {
          ClientElement = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets targetModelActivityElement
    /// </summary>
    [RiaFramework.RiaEntityAttributes.Subsets(typeof(IDependsRelationship), "ServerElement")]
    public new virtual ModelActivityElement TargetModelActivityElement
    {
      get
      {
        // The target is the inherited ServerElement, resolved the same way as the source.
        IElement elem = InternalGetServerElement();
        if (elem is INHibernateProxy && _session != null)
        {
          elem = _session.Get<ModelActivityElement>(elem.Id);
          if (elem != null)
          {
            elem = (ModelActivityElement) _session.GetSessionImplementation().PersistenceContext.Unproxy(elem);
          }
        }
        return elem as ModelActivityElement;
      }
      set
      {
        // Writes through to ServerElement only when the value actually changes.
        if (ServerElement == null || !ServerElement.Equals(value))
        {
          ServerElement = value;
        }
      }
    }

    #endregion

    #endregion

    #region Additional Code

    #region HandWritten

    /// <summary>
    /// Adds the validation methods
    /// </summary>
    public static void AddValidationMethod(Func<ModelActivityFlow, NHibernate.ISession, string> validationMethod)
    {
      // Appends to the shared chain; Combine treats a null chain as empty and allows duplicates.
      ValidationMethod = (Func<ModelActivityFlow, NHibernate.ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Removes the validation methods
    /// </summary>
    public static void RemoveValidationMethod(Func<ModelActivityFlow, NHibernate.ISession, string> validationMethod)
    {
      // Removes the last matching registration; an emptied chain becomes null, and Validate then
      // skips validation.
      ValidationMethod = (Func<ModelActivityFlow, NHibernate.ISession, string>) Delegate.Remove(ValidationMethod, validationMethod);
    }

    #region DeletedMethod

    /// <summary>
    /// Delete hooks shared by all flows.
    /// </summary>
    private static Action<NHibernate.ISession, ModelActivityFlow> _deletedMethod;

    /// <summary>
    /// Gets the delete methods
    /// </summary>
    public static Action<NHibernate.ISession, ModelActivityFlow> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }

    /// <summary>
    /// Adds a delete method
    /// </summary>
    public static void AddDeletedMethod(Action<NHibernate.ISession, ModelActivityFlow> deletedMethod)
    {
      DeletedMethod = (Action<NHibernate.ISession, ModelActivityFlow>) Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Removes a delete method
    /// </summary>
    public static void RemoveDeletedMethod(Action<NHibernate.ISession, ModelActivityFlow> deletedMethod)
    {
      DeletedMethod = (Action<NHibernate.ISession, ModelActivityFlow>) Delegate.Remove(DeletedMethod, deletedMethod);
    }

    #endregion

    #region UpdatedMethod

    /// <summary>
    /// Update hooks receive the session, the flow and the changed property name.
    /// </summary>
    private static Action<NHibernate.ISession, ModelActivityFlow, string> _updatedMethod;

    /// <summary>
    /// Gets the update methods
    /// </summary>
    public static Action<NHibernate.ISession, ModelActivityFlow, string> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }

    /// <summary>
    /// Adds an update method
    /// </summary>
    public static void AddUpdatedMethod(Action<NHibernate.ISession, ModelActivityFlow, string> updatedMethod)
    {
      UpdatedMethod = (Action<NHibernate.ISession, ModelActivityFlow, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Removes an update method
    /// </summary>
    public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ModelActivityFlow, string> updatedMethod)
    {
      UpdatedMethod = (Action<NHibernate.ISession, ModelActivityFlow, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    #endregion

    #region SavedMethod

    /// <summary>
    /// Save hooks shared by all flows.
    /// </summary>
    private static Action<NHibernate.ISession, ModelActivityFlow> _savedMethod;

    /// <summary>
    /// Gets the save methods
    /// </summary>
    public static Action<NHibernate.ISession, ModelActivityFlow> SavedMethod
    {
      get { return _savedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
    }

    /// <summary>
    /// Adds a save method
    /// </summary>
    public static void AddSavedMethod(Action<NHibernate.ISession, ModelActivityFlow> savedMethod)
    {
      SavedMethod = (Action<NHibernate.ISession, ModelActivityFlow>) Delegate.Combine(SavedMethod, savedMethod);
    }

    #endregion

    public override void InvokeUpdatedMethods(string propertyName)
    {
      // Flow-level update hooks run before the base class's; the null-conditional call skips an
      // empty chain.
      UpdatedMethod?.Invoke(_session, this, propertyName);
      base.InvokeUpdatedMethods(propertyName);
    }

    /// <summary>
    /// Removes a save method
    /// </summary>
    public static void RemoveSavedMethod(Action<NHibernate.ISession, ModelActivityFlow> savedMethod)
    {
      // Delegate.Remove drops the last match; removing a method that was never registered leaves
      // the chain unchanged.
      SavedMethod = (Action<NHibernate.ISession, ModelActivityFlow>) Delegate.Remove(SavedMethod, savedMethod);
    }

    #endregion

    #endregion
  }
	#endregion

}
