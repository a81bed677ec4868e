/*
 * Wraps one IDomainElement as a view-settings record, storing each setting (view id, tab
 * positions, sizes, maximized flags) as a named property entry in the element's
 * DomainElementProperties collection. Each typed property looks up its entry by name; reads fall
 * back to a default when the entry or its value is missing. Writes create the entry if needed, or
 * change it only when the value differs, then raise EntityUpdated and Touch the element. Lifecycle
 * overrides (validate, updated, saved, deleted, lifecycle updated) dispatch to static delegate
 * chains that every instance shares and that are filled through the Add/Remove methods.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.RiaFramework.RiaEntityAttributes;

  [DomainEntityWrapper(typeof(IDomainElement))]
  [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
  public class ViewSettings : AbstractDomainEntityWrapper
  {
    #region Attributes

    /// <summary>
    /// Static, so one handler chain serves every ViewSettings in every session; handlers tell
    /// instances apart by the session and wrapper passed to them.
    /// </summary>
    private static Func<RiaSession, ViewSettings, string> _validationMethod;
    private static Action<RiaSession, ViewSettings, string> _updatedMethod;
    private static Action<RiaSession, ViewSettings> _savedMethod;
    private static Action<RiaSession, ViewSettings> _deletedMethod;
    private static Action<RiaSession, ViewSettings> _entityLifecycleUpdatedMethod;

    #endregion

    #region Public members

    /// <summary>
    /// Assigned only in the constructors; all other members read and write through this element.
    /// </summary>
    public IDomainElement Instance { get; private set; }

    #endregion

    #region Protected members


    protected RiaSession RiaSession { get; private set; }

    #endregion


    #region Internal members


    public override object GetInstance()
    {
      return Instance;
    }

    /// <summary>
    /// The state flags are read straight from the wrapped element, with no null guard, unlike Id
    /// and Version below.
    /// </summary>
    public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
    public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
    public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

    [DomainElementInstanceProperty]
    public long Id
    {
      // Falls back to 0 when no element is wrapped instead of throwing.
      get { return Instance != null ? this.Instance.Id : 0L; }
    }

    [DomainElementInstanceProperty]
    public long Version
    {
      get { return Instance != null ? this.Instance.Version : 0L; }
    }

    #endregion
    #region Validation methods

    /// <summary>
    /// Runs every registered validator and joins their messages with line breaks; returns an empty
    /// string when no validator is registered.
    /// </summary>
    public override string Validate()
    {
      if (ValidationMethod != null)
      {
        var result = String.Empty;
        // Each handler is called separately because invoking a multicast Func directly would
        // return only the last handler's result; the cast is needed since GetInvocationList yields
        // plain Delegate objects.
        foreach (var singleMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ViewSettings, string>>())
        {
          // The separator depends on the text gathered so far: results "", "A", "B" give "A" then
          // "A\nB", while "A", "", "B" give "A\n\nB". A null result is concatenated as empty text.
          result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + singleMethod(this.RiaSession, this);
        }
        return result;
      }
      else
      {
        return String.Empty;
      }
    }

    public static Func<RiaSession, ViewSettings, string> ValidationMethod
    {
      get => _validationMethod;
      // The setter is private, so the chain changes only through the Add/Remove methods;
      // Interlocked.Exchange swaps the reference atomically.
      private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
    }

    public static void AddValidationMethod(Func<RiaSession, ViewSettings, string> validationMethod)
    {
      // Delegate.Combine with a null chain returns the new handler alone; adding the same handler
      // twice makes it run twice.
      ValidationMethod = (Func<RiaSession, ViewSettings, string>) Delegate.Combine(ValidationMethod, validationMethod);
    }

    public static void RemoveValidationMethod(Func<RiaSession, ViewSettings, string> validationMethod)
    {
      // Delegate.Remove drops the last matching occurrence, leaves the chain unchanged when the
      // handler is absent, and yields null once the final handler is removed.
      ValidationMethod = (Func<RiaSession, ViewSettings, string>) Delegate.Remove(ValidationMethod, validationMethod);
    }

    #endregion

    #region Event methods

    /// <summary>
    /// Called by every setting's setter below after a write; all handlers in the chain run in
    /// registration order with the changed property's name.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
      if (UpdatedMethod != null)
      {
        UpdatedMethod(this.RiaSession, this, propertyName);
      }
    }

    public static Action<RiaSession, ViewSettings, string> UpdatedMethod
    {
      get => _updatedMethod;
      private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
    }

    public static void AddUpdatedMethod(Action<RiaSession, ViewSettings, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, ViewSettings, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    public static void RemoveUpdatedMethod(Action<RiaSession, ViewSettings, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, ViewSettings, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Forwards the save notification to the shared chain; nothing happens when no handler is
    /// registered.
    /// </summary>
    public override void EntitySaved()
    {
      if (SavedMethod != null)
      {
        SavedMethod(this.RiaSession, this);
      }
    }

    public static Action<RiaSession, ViewSettings> SavedMethod
    {
      get => _savedMethod;
      private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
    }

    public static void AddSavedMethod(Action<RiaSession, ViewSettings> savedMethod)
    {
      SavedMethod = (Action<RiaSession, ViewSettings>) Delegate.Combine(SavedMethod, savedMethod);
    }

    public static void RemoveSavedMethod(Action<RiaSession, ViewSettings> savedMethod)
    {
      SavedMethod = (Action<RiaSession, ViewSettings>) Delegate.Remove(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Same dispatch as EntitySaved, using the deleted-handler chain.
    /// </summary>
    public override void EntityDeleted()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(this.RiaSession, this);
      }
    }

    public static Action<RiaSession, ViewSettings> DeletedMethod
    {
      get => _deletedMethod;
      private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
    }

    public static void AddDeletedMethod(Action<RiaSession, ViewSettings> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, ViewSettings>) Delegate.Combine(DeletedMethod, deletedMethod);
    }

    public static void RemoveDeletedMethod(Action<RiaSession, ViewSettings> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, ViewSettings>) Delegate.Remove(DeletedMethod, deletedMethod);
    }

    #endregion

#region accessor for IElement subtypes

    /// <summary>
    /// Pass-through to the wrapped element; unlike Id, this throws if Instance is null.
    /// </summary>
    [DomainElementInstanceProperty]
    public string Name
    {
      get { return Instance.Name; }
      set { Instance.Name = value; }
    }

    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType
    {
      get { return Instance.StereoType; }
      set { Instance.StereoType = value; }
    }

    /// <summary>
    /// Exposed read-only; changes go through the two methods below, which forward to the wrapped
    /// element.
    /// </summary>
    [Subsets(typeof(IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
      get { return Instance.AllProperties; }
    }
    public void AddItemToAllProperties(IProperty item)
    {
      Instance.AddItemToAllProperties(item);
    }
    public void RemoveItemFromAllProperties(IProperty item)
    {
      Instance.RemoveItemFromAllProperties(item);
    }
    #endregion

    /// <summary>
    /// Creates a fresh element for a new record and stamps it with this class's full name as
    /// SubtypeName.
    /// </summary>
    public ViewSettings(RiaSession session)
    {
      if (session == null) throw new ArgumentNullException("session");

      RiaSession = session;
      Instance = new IDomainElement();
      this.Instance.SubtypeName = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ViewSettings";
    }

    /// <summary>
    /// Wraps an existing element; both arguments are required, and SubtypeName is left as the
    /// element already has it.
    /// </summary>
    public ViewSettings(RiaSession session, IDomainElement instance)
    {
      if (session == null) throw new ArgumentNullException("session");

      if (instance == null) throw new ArgumentNullException("instance");

      RiaSession = session;

      // The stored element is the unproxied result for this session, which may be a different
      // reference from the argument.
      Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }

    [DomainElementProperty]
    public string ViewUuid
    {
      // Never returns null: a missing entry or a null stored value both read as an empty string.
      get
      {
        string value = "";
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
        if (dp != null && dp.ValueAsString != null)
        {
          value = dp.ValueAsString;
        }
        return value;
      }
      set
      {
        // Entries are matched by name; with several entries of the same name, FirstOrDefault takes
        // the first.
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");

        if (dp == null)
        {
          // The new entry is attached only by setting its DomainElement to the wrapped element.
          dp = new IDomainElementProperty();
          dp.PropertyName = "ViewUuid";
          dp.DomainElement = this.Instance;

          dp.ValueAsString = value;
          // For a new entry the update event and Touch always fire, even when the value equals the
          // default: setting "" where no entry exists raises EntityUpdated("ViewUuid") although
          // the getter already returned "".
          this.EntityUpdated("ViewUuid");
          this.Instance.Touch();
        }
        else
        {
          // Strings compare by value, so writing the current text again skips the event and Touch.
          if (dp.ValueAsString != value)
          {
            dp.ValueAsString = value;

            this.EntityUpdated("ViewUuid");
            this.Instance.Touch();
          }
        }
      }
    }

    /// <summary>
    /// The user is the wrapped element's parent rather than a named property entry, and this setter
    /// raises no EntityUpdated, unlike the other settings.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual DatabaseUser DatabaseUser
    {
      get
      {
        if (Instance == null) return null;

        return Instance.GetParentAs<DatabaseUser>();
      }
      set
      {
        if (Instance == null) return;

        // A null value clears the parent whatever it was.
        if (value == null)
        {
          Instance.Parent = null;
        }
        else
        {
          // Parent is assigned only when it is empty or not Equal to the value, so setting the
          // same user again changes nothing.
          if (Instance.Parent == null || !Instance.Parent.Equals(value))
          {
            Instance.Parent = value;
          }
        }
      }
    }

    [DomainElementProperty]
    public string TabPositions
    {
      // Same lookup and empty-string fallback as ViewUuid, under the name "TabPositions".
      get
      {
        string value = "";
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TabPositions");
        if (dp != null && dp.ValueAsString != null)
        {
          value = dp.ValueAsString;
        }
        return value;
      }
      // Same create-or-change pattern as ViewUuid: creation always notifies, and changes notify
      // only when the text differs.
      set
      {
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TabPositions");

        if (dp == null)
        {
          dp = new IDomainElementProperty();
          dp.PropertyName = "TabPositions";
          dp.DomainElement = this.Instance;

          dp.ValueAsString = value;
          this.EntityUpdated("TabPositions");
          this.Instance.Touch();
        }
        else
        {
          if (dp.ValueAsString != value)
          {
            dp.ValueAsString = value;

            this.EntityUpdated("TabPositions");
            this.Instance.Touch();
          }
        }
      }
    }

    /// <summary>
    /// Shared chain for lifecycle notifications, managed the same way as the other handler chains.
    /// </summary>
    public static Action<RiaSession, ViewSettings> EntityLifecycleUpdatedMethod
    {
      get => _entityLifecycleUpdatedMethod;
      private set => System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
    }

    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ViewSettings> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, ViewSettings>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ViewSettings> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, ViewSettings>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// Runs every lifecycle handler with this wrapper's session; does nothing when none is
    /// registered.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      if (EntityLifecycleUpdatedMethod != null)
      {
        EntityLifecycleUpdatedMethod(RiaSession, this);
      }
    }

    /// <summary>
    /// Same effect as EntityUpdated, written with a null-conditional call.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      UpdatedMethod?.Invoke(RiaSession, this, propertyName);
    }

    [DomainElementProperty]
    public long Height
    {
      // Reads 0 when the entry is missing or its stored long is null, so 0 cannot be told apart
      // from an unset height.
      get
      {
        long value = 0;
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Height");
        if (dp != null)
        {
          if (dp.ValueAsLong != null)
          {
            value = (long)dp.ValueAsLong;
          }
        }
        return value;
      }
      set
      {
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Height");

        if (dp == null)
        {
          dp = new IDomainElementProperty();
          dp.PropertyName = "Height";
          dp.DomainElement = this.Instance;

          dp.ValueAsLong = value;
          this.EntityUpdated("Height");
          this.Instance.Touch();
        }
        else
        {
          // Nullable comparison: a stored null differs from every long, so writing 0 to an entry
          // holding null stores 0 and fires EntityUpdated although the getter already read 0.
          if (dp.ValueAsLong != value)
          {
            dp.ValueAsLong = value;

            this.EntityUpdated("Height");
            this.Instance.Touch();
          }
        }
      }
    }

    [DomainElementProperty]
    public long Width
    {
      // Same long pattern as Height, under the name "Width", with 0 as the default.
      get
      {
        long value = 0;
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Width");
        if (dp != null)
        {
          if (dp.ValueAsLong != null)
          {
            value = (long)dp.ValueAsLong;
          }
        }
        return value;
      }
      // Follows Height's rules: creation always notifies, and a stored null counts as different
      // from any value.
      set
      {
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Width");

        if (dp == null)
        {
          dp = new IDomainElementProperty();
          dp.PropertyName = "Width";
          dp.DomainElement = this.Instance;

          dp.ValueAsLong = value;
          this.EntityUpdated("Width");
          this.Instance.Touch();
        }
        else
        {
          if (dp.ValueAsLong != value)
          {
            dp.ValueAsLong = value;

            this.EntityUpdated("Width");
            this.Instance.Touch();
          }
        }
      }
    }

    [DomainElementProperty]
    public long WebClientWidth
    {
      // Same long pattern as Height, under the name "WebClientWidth".
      get
      {
        long value = 0;
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientWidth");
        if (dp != null)
        {
          if (dp.ValueAsLong != null)
          {
            value = (long)dp.ValueAsLong;
          }
        }
        return value;
      }
      // Follows Height's rules: creation always notifies, and a stored null counts as different
      // from any value.
      set
      {
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientWidth");

        if (dp == null)
        {
          dp = new IDomainElementProperty();
          dp.PropertyName = "WebClientWidth";
          dp.DomainElement = this.Instance;

          dp.ValueAsLong = value;
          this.EntityUpdated("WebClientWidth");
          this.Instance.Touch();
        }
        else
        {
          if (dp.ValueAsLong != value)
          {
            dp.ValueAsLong = value;

            this.EntityUpdated("WebClientWidth");
            this.Instance.Touch();
          }
        }
      }
    }

    [DomainElementProperty]
    public long WebClientHeight
    {
      // Same long pattern as Height, under the name "WebClientHeight".
      get
      {
        long value = 0;
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientHeight");
        if (dp != null)
        {
          if (dp.ValueAsLong != null)
          {
            value = (long)dp.ValueAsLong;
          }
        }
        return value;
      }
      // Follows Height's rules: creation always notifies, and a stored null counts as different
      // from any value.
      set
      {
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientHeight");

        if (dp == null)
        {
          dp = new IDomainElementProperty();
          dp.PropertyName = "WebClientHeight";
          dp.DomainElement = this.Instance;

          dp.ValueAsLong = value;
          this.EntityUpdated("WebClientHeight");
          this.Instance.Touch();
        }
        else
        {
          if (dp.ValueAsLong != value)
          {
            dp.ValueAsLong = value;

            this.EntityUpdated("WebClientHeight");
            this.Instance.Touch();
          }
        }
      }
    }

    [DomainElementProperty]
    public bool IsMaximized
    {
      // Reads false when the entry is missing or its stored bool is null.
      get
      {
        bool value = false;
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsMaximized");
        if (dp != null)
        {
          if (dp.ValueAsBool != null)
          {
            value = (bool)dp.ValueAsBool;
          }
        }
        return value;
      }
      set
      {
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsMaximized");

        if (dp == null)
        {
          dp = new IDomainElementProperty();
          dp.PropertyName = "IsMaximized";
          dp.DomainElement = this.Instance;

          dp.ValueAsBool = value;
          this.EntityUpdated("IsMaximized");
          this.Instance.Touch();
        }
        else
        {
          // A stored null differs from both true and false, so writing false to such an entry
          // stores it and fires EntityUpdated("IsMaximized").
          if (dp.ValueAsBool != value)
          {
            dp.ValueAsBool = value;

            this.EntityUpdated("IsMaximized");
            this.Instance.Touch();
          }
        }
      }
    }

    [DomainElementProperty]
    public bool WebClientIsMaximized
    {
      // Same bool pattern as IsMaximized, under the name "WebClientIsMaximized", with false as the
      // default.
      get
      {
        bool value = false;
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientIsMaximized");
        if (dp != null)
        {
          if (dp.ValueAsBool != null)
          {
            value = (bool)dp.ValueAsBool;
          }
        }
        return value;
      }
      // Creation always notifies; an existing entry is rewritten and notifies only when its
      // nullable bool differs from the value.
      set
      {
        var dp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientIsMaximized");

        if (dp == null)
        {
          dp = new IDomainElementProperty();
          dp.PropertyName = "WebClientIsMaximized";
          dp.DomainElement = this.Instance;

          dp.ValueAsBool = value;
          this.EntityUpdated("WebClientIsMaximized");
          this.Instance.Touch();
        }
        else
        {
          if (dp.ValueAsBool != value)
          {
            dp.ValueAsBool = value;

            this.EntityUpdated("WebClientIsMaximized");
            this.Instance.Touch();
          }
        }
      }
    }
  }
}
