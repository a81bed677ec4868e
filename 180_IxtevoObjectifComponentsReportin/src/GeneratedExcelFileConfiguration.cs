/*
 * Presents a generic domain element as a typed settings record holding a start row, two flags, a
 * worksheet name, an owning file product and two query references. Scalar settings live as named
 * property rows on the wrapped element and are looked up by name on every read and write, while
 * the two query references go through the element's domain-property lookup and the owner is the
 * element's parent. Every setter that changes a property row calls EntityUpdated with the property
 * name and then Touch on the element, so update hooks see the new value before the element is
 * marked. Validation, update, save, delete and lifecycle hooks are static multicast delegates
 * shared by all instances, registered and withdrawn through matching Add/Remove pairs.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
  [DomainEntityWrapper(typeof (IDomainElement))]
  [QueryAccessRestriction]
  public class GeneratedExcelFileConfiguration : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// These hooks are static, so a handler added once runs for every instance of this wrapper,
    /// receiving that instance and its own session as arguments.
    /// </summary>
    private static Func<RiaSession, GeneratedExcelFileConfiguration, string> _validationMethod;
    private static Action<RiaSession, GeneratedExcelFileConfiguration, string> _updatedMethod;
    private static Action<RiaSession, GeneratedExcelFileConfiguration> _savedMethod;
    private static Action<RiaSession, GeneratedExcelFileConfiguration> _deletedMethod;
    private static Action<RiaSession, GeneratedExcelFileConfiguration> _entityLifecycleUpdatedMethod;

    /// <summary>
    /// Set only by the constructors and passed as the first argument to every hook.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// The wrapped element that all settings are read from and written to.
    /// </summary>
    public IDomainElement Instance { get; private set; }

    public override object GetInstance()
    {
      return Instance;
    }

    public override bool IsEntityTransient => this.Instance.IsEntityTransient;

    public override bool IsEntityPersistent => this.Instance.IsEntityPersistent;

    public override bool IsEntityDeleted => this.Instance.IsEntityDeleted;

    /// <summary>
    /// Reads 0 when no element is wrapped, and likewise for Version below.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id => this.Instance != null ? this.Instance.Id : 0L;

    [DomainElementInstanceProperty]
    public long Version => this.Instance != null ? this.Instance.Version : 0L;

    /// <summary>
    /// Runs every registered validator in registration order with this wrapper's session and
    /// returns their combined messages; with none registered the result is an empty string.
    /// </summary>
    public override string Validate()
    {
      if (GeneratedExcelFileConfiguration.ValidationMethod == null)
        return string.Empty;
      string str1 = string.Empty;
      // A separator is added only once the text so far is non-empty: validators returning "", "A"
      // and "B" give "A", a newline, then "B", while "A" followed by "" leaves a trailing newline
      // after "A"; a null result concatenates as empty.
      foreach (Func<RiaSession, GeneratedExcelFileConfiguration, string> func in GeneratedExcelFileConfiguration.ValidationMethod.GetInvocationList().Cast<Func<RiaSession, GeneratedExcelFileConfiguration, string>>())
      {
        // The messages are joined with a line break between them.
        str1 = str1 + (string.IsNullOrEmpty(str1) ? "" : Environment.NewLine) + func(this.RiaSession, this);
      }
      return str1;
    }

    /// <summary>
    /// Holds the combined validator delegate, or null when none is registered; the private setter
    /// swaps the field with Interlocked.Exchange.
    /// </summary>
    public static Func<RiaSession, GeneratedExcelFileConfiguration, string> ValidationMethod
    {
      get => GeneratedExcelFileConfiguration._validationMethod;
      private set
      {
        Interlocked.Exchange<Func<RiaSession, GeneratedExcelFileConfiguration, string>>(ref GeneratedExcelFileConfiguration._validationMethod, value);
      }
    }

    public static void AddValidationMethod(
      Func<RiaSession, GeneratedExcelFileConfiguration, string> validationMethod)
    {
      // Delegate.Combine with a null current value yields just the new delegate, and adding the
      // same handler twice makes it run twice.
      GeneratedExcelFileConfiguration.ValidationMethod = (Func<RiaSession, GeneratedExcelFileConfiguration, string>) Delegate.Combine(ValidationMethod, validationMethod);
    }

    public static void RemoveValidationMethod(
      Func<RiaSession, GeneratedExcelFileConfiguration, string> validationMethod)
    {
      // Delegate.Remove drops the last matching occurrence; removing the final handler leaves
      // null, which makes Validate return an empty string.
      GeneratedExcelFileConfiguration.ValidationMethod = (Func<RiaSession, GeneratedExcelFileConfiguration, string>) Delegate.Remove(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Called by the property setters below with the changed property's name; all registered update
    /// handlers run in order.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
      if (GeneratedExcelFileConfiguration.UpdatedMethod == null)
        return;
      GeneratedExcelFileConfiguration.UpdatedMethod(this.RiaSession, this, propertyName);
    }

    public static Action<RiaSession, GeneratedExcelFileConfiguration, string> UpdatedMethod
    {
      get => GeneratedExcelFileConfiguration._updatedMethod;
      private set
      {
        Interlocked.Exchange<Action<RiaSession, GeneratedExcelFileConfiguration, string>>(ref GeneratedExcelFileConfiguration._updatedMethod, value);
      }
    }

    /// <summary>
    /// Makes the same call as EntityUpdated, using a null-conditional invoke instead of an early
    /// return.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      GeneratedExcelFileConfiguration.UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
    }

    public static void AddUpdatedMethod(
      Action<RiaSession, GeneratedExcelFileConfiguration, string> updatedMethod)
    {
      GeneratedExcelFileConfiguration.UpdatedMethod = (Action<RiaSession, GeneratedExcelFileConfiguration, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    public static void RemoveUpdatedMethod(
      Action<RiaSession, GeneratedExcelFileConfiguration, string> updatedMethod)
    {
      GeneratedExcelFileConfiguration.UpdatedMethod = (Action<RiaSession, GeneratedExcelFileConfiguration, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Runs all save handlers with this instance and its session; does nothing when none are
    /// registered.
    /// </summary>
    public override void EntitySaved()
    {
      if (GeneratedExcelFileConfiguration.SavedMethod == null)
        return;
      GeneratedExcelFileConfiguration.SavedMethod(this.RiaSession, this);
    }

    public static Action<RiaSession, GeneratedExcelFileConfiguration> SavedMethod
    {
      get => GeneratedExcelFileConfiguration._savedMethod;
      private set
      {
        Interlocked.Exchange<Action<RiaSession, GeneratedExcelFileConfiguration>>(ref GeneratedExcelFileConfiguration._savedMethod, value);
      }
    }

    public static void AddSavedMethod(
      Action<RiaSession, GeneratedExcelFileConfiguration> savedMethod)
    {
      GeneratedExcelFileConfiguration.SavedMethod = (Action<RiaSession, GeneratedExcelFileConfiguration>) Delegate.Combine(SavedMethod, savedMethod);
    }

    public static void RemoveSavedMethod(
      Action<RiaSession, GeneratedExcelFileConfiguration> savedMethod)
    {
      GeneratedExcelFileConfiguration.SavedMethod = (Action<RiaSession, GeneratedExcelFileConfiguration>) Delegate.Remove(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Runs all delete handlers with this instance and its session; does nothing when none are
    /// registered.
    /// </summary>
    public override void EntityDeleted()
    {
      if (GeneratedExcelFileConfiguration.DeletedMethod == null)
        return;
      GeneratedExcelFileConfiguration.DeletedMethod(this.RiaSession, this);
    }

    public static Action<RiaSession, GeneratedExcelFileConfiguration> DeletedMethod
    {
      get => GeneratedExcelFileConfiguration._deletedMethod;
      private set
      {
        Interlocked.Exchange<Action<RiaSession, GeneratedExcelFileConfiguration>>(ref GeneratedExcelFileConfiguration._deletedMethod, value);
      }
    }

    public static void AddDeletedMethod(
      Action<RiaSession, GeneratedExcelFileConfiguration> deletedMethod)
    {
      GeneratedExcelFileConfiguration.DeletedMethod = (Action<RiaSession, GeneratedExcelFileConfiguration>) Delegate.Combine(DeletedMethod, deletedMethod);
    }

    public static void RemoveDeletedMethod(
      Action<RiaSession, GeneratedExcelFileConfiguration> deletedMethod)
    {
      GeneratedExcelFileConfiguration.DeletedMethod = (Action<RiaSession, GeneratedExcelFileConfiguration>) Delegate.Remove(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Combined lifecycle handler, invoked by EntityLifecycleUpdated and managed like the other
    /// hooks.
    /// </summary>
    public static Action<RiaSession, GeneratedExcelFileConfiguration> EntityLifecycleUpdatedMethod
    {
      get => GeneratedExcelFileConfiguration._entityLifecycleUpdatedMethod;
      private set
      {
        Interlocked.Exchange<Action<RiaSession, GeneratedExcelFileConfiguration>>(ref GeneratedExcelFileConfiguration._entityLifecycleUpdatedMethod, value);
      }
    }

    public static void AddEntityLifecycleUpdatedMethod(
      Action<RiaSession, GeneratedExcelFileConfiguration> entityLifecycleUpdatedMethod)
    {
      GeneratedExcelFileConfiguration.EntityLifecycleUpdatedMethod = (Action<RiaSession, GeneratedExcelFileConfiguration>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    public static void RemoveEntityLifecycleUpdatedMethod(
      Action<RiaSession, GeneratedExcelFileConfiguration> entityLifecycleUpdatedMethod)
    {
      GeneratedExcelFileConfiguration.EntityLifecycleUpdatedMethod = (Action<RiaSession, GeneratedExcelFileConfiguration>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// Runs all lifecycle handlers with this instance and its session; does nothing when none are
    /// registered.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      if (GeneratedExcelFileConfiguration.EntityLifecycleUpdatedMethod == null)
        return;
      GeneratedExcelFileConfiguration.EntityLifecycleUpdatedMethod(this.RiaSession, this);
    }

    /// <summary>
    /// Passes straight through to the element, with no update hook and no Touch, unlike the
    /// settings further down.
    /// </summary>
    [DomainElementInstanceProperty]
    public string Name
    {
      get => this.Instance.Name;
      set => this.Instance.Name = value;
    }

    /// <summary>
    /// Also a direct pass-through without hooks or Touch.
    /// </summary>
    [Subsets(typeof (IElement), "StereoType")]
    public IStereoType StereoType
    {
      get => this.Instance.StereoType;
      set => this.Instance.StereoType = value;
    }

    /// <summary>
    /// Exposes the element's list read-only; changes go through the two forwarding methods below.
    /// </summary>
    [Subsets(typeof (IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties => this.Instance.AllProperties;

    public void AddItemToAllProperties(IProperty item)
    {
      this.Instance.AddItemToAllProperties(item);
    }

    public void RemoveItemFromAllProperties(IProperty item)
    {
      this.Instance.RemoveItemFromAllProperties(item);
    }

    /// <summary>
    /// Starts with a new, unsaved element, which therefore needs a session but no existing
    /// instance.
    /// </summary>
    public GeneratedExcelFileConfiguration(RiaSession session)
    {
      if (session == null)
        throw new ArgumentNullException(nameof (session));
      this.RiaSession = session;
      this.Instance = new IDomainElement();
      // Records this wrapper's full type name on the new element as its subtype name.
      this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.GeneratedExcelFileConfiguration";
    }

    public GeneratedExcelFileConfiguration(RiaSession session, IDomainElement instance)
    {
      if (session == null)
        throw new ArgumentNullException(nameof (session));
      if (instance == null)
        throw new ArgumentNullException(nameof (instance));
      this.RiaSession = session;
      // Stores what the session's UnproxyEntity returns rather than the argument itself.
      this.Instance = session.UnproxyEntity<IDomainElement>(instance);
    }

    [DomainElementProperty]
    public long StartRow
    {
      get
      {
        // Falls back to 0 when no row named StartRow exists or its long value is null, so a
        // missing setting reads the same as an explicit 0.
        long num = 0;
        IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "StartRow");
        long? nullable;
        if (domainElementProperty != null)
        {
          nullable = domainElementProperty.ValueAsLong;
          if (nullable.HasValue)
          {
            nullable = domainElementProperty.ValueAsLong;
            num = nullable.Value;
          }
        }
        return num;
      }
      set
      {
        // Property rows are matched by exact name; if several share the name, only the first is
        // read or changed.
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "StartRow");
        if (property == null)
        {
          // With no row yet, a new one is built with this element as its DomainElement and the
          // value already filled in.
          property = new IDomainElementProperty()
          {
            PropertyName = "StartRow",
            DomainElement = this.Instance,
            ValueAsLong = new long?(value)
          };
          // On both the create and the change path, hooks run before Touch.
          this.EntityUpdated("StartRow");
          this.Instance.Touch();
        }
        else
        {
          long? valueAsLong = property.ValueAsLong;
          long num = value;
          // Returns early only when a value is stored and equals the new one: stored 5 and new 5
          // returns, stored 5 and new 7 writes 7, and stored null with new 0 writes 0 and fires
          // hooks even though the getter read 0 before and after.
          if ((valueAsLong.GetValueOrDefault() == num ? (!valueAsLong.HasValue ? 1 : 0) : 1) == 0)
            return;
          property.ValueAsLong = new long?(value);
          this.EntityUpdated("StartRow");
          this.Instance.Touch();
        }
      }
    }

    [DomainElementProperty]
    public bool CreateHeadings
    {
      get
      {
        // Reads false when the row is missing or holds no boolean.
        bool flag = false;
        IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "CreateHeadings");
        bool? nullable1;
        if (domainElementProperty != null)
        {
          nullable1 = domainElementProperty.ValueAsBool;
          if (nullable1.HasValue)
          {
            nullable1 = domainElementProperty.ValueAsBool;
            flag = nullable1.Value;
          }
        }
        return flag;
      }
      set
      {
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "CreateHeadings");
        if (property == null)
        {
          property = new IDomainElementProperty()
          {
            PropertyName = "CreateHeadings",
            DomainElement = this.Instance,
            ValueAsBool = new bool?(value)
          };
          this.EntityUpdated("CreateHeadings");
          this.Instance.Touch();
        }
        else
        {
          bool? valueAsBool = property.ValueAsBool;
          bool num = value;
          // Returns early only when a boolean is stored and equals the new value; a stored null
          // set to false still writes false and fires hooks, although the getter reported false
          // both times.
          if ((valueAsBool.GetValueOrDefault() == num ? (valueAsBool.HasValue ? 1 : 0) : 0) != 0)
            return;
          property.ValueAsBool = new bool?(value);
          this.EntityUpdated("CreateHeadings");
          this.Instance.Touch();
        }
      }
    }

    [DomainElementProperty]
    public bool OpenFileAfterGeneration
    {
      get
      {
        // Same storage and defaulting as CreateHeadings, under the row name
        // OpenFileAfterGeneration.
        bool flag = false;
        IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "OpenFileAfterGeneration");
        bool? nullable1;
        if (domainElementProperty != null)
        {
          nullable1 = domainElementProperty.ValueAsBool;
          if (nullable1.HasValue)
          {
            nullable1 = domainElementProperty.ValueAsBool;
            flag = nullable1.Value;
          }
        }
        return flag;
      }
      set
      {
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "OpenFileAfterGeneration");
        if (property == null)
        {
          property = new IDomainElementProperty()
          {
            PropertyName = "OpenFileAfterGeneration",
            DomainElement = this.Instance,
            ValueAsBool = new bool?(value)
          };
          this.EntityUpdated("OpenFileAfterGeneration");
          this.Instance.Touch();
        }
        else
        {
          bool? valueAsBool = property.ValueAsBool;
          bool num = value;
          // Skips the write only when a stored boolean already equals the value; otherwise it
          // writes, runs the hooks and touches the element.
          if ((valueAsBool.GetValueOrDefault() == num ? (valueAsBool.HasValue ? 1 : 0) : 0) != 0)
            return;
          property.ValueAsBool = new bool?(value);
          this.EntityUpdated("OpenFileAfterGeneration");
          this.Instance.Touch();
        }
      }
    }

    [DomainElementProperty]
    public string WorksheetName
    {
      get
      {
        // Reads an empty string when the row is missing or its string value is null.
        string str = "";
        IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "WorksheetName");
        if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
          str = domainElementProperty.ValueAsString;
        return str;
      }
      set
      {
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "WorksheetName");
        if (property == null)
        {
          property = new IDomainElementProperty()
          {
            PropertyName = "WorksheetName",
            DomainElement = this.Instance,
            ValueAsString = value
          };
          this.EntityUpdated("WorksheetName");
          this.Instance.Touch();
        }
        else
        {
          // Uses ordinal string inequality, so a stored null set to "" counts as a change and
          // fires hooks even though the getter reads "" both times, while null set to null does
          // not.
          if (!(property.ValueAsString != value))
            return;
          property.ValueAsString = value;
          this.EntityUpdated("WorksheetName");
          this.Instance.Touch();
        }
      }
    }

    [Subsets(typeof (IElement), "Owner")]
    public virtual FileProduct FileProduct
    {
      // Reads the element's parent through GetParentAs, or null when no element is wrapped.
      get => this.Instance?.GetParentAs<FileProduct>();
      set
      {
        if (this.Instance == null)
          return;
        // Clears the parent on null and otherwise assigns only when the parent is unset or not
        // Equal to the value; this setter calls neither EntityUpdated nor Touch.
        if (value == null)
          this.Instance.Parent = null;
        else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
          this.Instance.Parent = value;
      }
    }

    [DomainElementProperty(typeof (IDomainElementProperty))]
    public virtual QueryInstance QueryInstance
    {
      // Returns null when no element is wrapped, when no QueryInstance row exists, or when the
      // stored reference is not a QueryInstance, because of the as cast.
      get
      {
        if (this.Instance == null)
          return null;
        IDomainElement instance = this.Instance;
        IElement valueAsReference = instance != null ? instance.GetDomainProperty("QueryInstance")?.ValueAsReference : null;
        return valueAsReference == null ? null : (object) valueAsReference as QueryInstance;
      }
      set
      {
        if (this.Instance == null)
          return;
        IDomainElementProperty domainProperty = this.Instance.GetDomainProperty("QueryInstance");
        IElement element = value;
        // Clearing removes the row itself rather than storing a null reference, and fires hooks
        // only when a row was actually there.
        if (element == null)
        {
          if (domainProperty == null)
            return;
          domainProperty.Remove();
          this.EntityUpdated("QueryInstance");
          this.Instance.Touch();
        }
        else
        {
          // A missing row is created empty here and receives its reference below.
          if (domainProperty == null)
            domainProperty = new IDomainElementProperty()
            {
              PropertyName = "QueryInstance",
              DomainElement = this.Instance
            };
          // An Equal reference already stored means no write, no hooks and no Touch.
          if (domainProperty.ValueAsReference != null && domainProperty.ValueAsReference.Equals(element))
            return;
          domainProperty.ValueAsReference = element;
          this.EntityUpdated("QueryInstance");
          this.Instance.Touch();
        }
      }
    }

    [DomainElementProperty(typeof (IDomainElementProperty))]
    public virtual HierarchicalQuery HierarchicalQuery
    {
      // Same lookup as QueryInstance, under the row name HierarchicalQuery and with an as cast to
      // HierarchicalQuery.
      get
      {
        if (this.Instance == null)
          return null;
        IDomainElement instance = this.Instance;
        IElement valueAsReference = instance != null ? instance.GetDomainProperty("HierarchicalQuery")?.ValueAsReference : null;
        return valueAsReference == null ? null : (object) valueAsReference as HierarchicalQuery;
      }
      set
      {
        if (this.Instance == null)
          return;
        IDomainElementProperty domainProperty = this.Instance.GetDomainProperty("HierarchicalQuery");
        IElement element = value;
        // Mirrors QueryInstance: null removes an existing row and fires hooks, and a missing row
        // means nothing changes.
        if (element == null)
        {
          if (domainProperty == null)
            return;
          domainProperty.Remove();
          this.EntityUpdated("HierarchicalQuery");
          this.Instance.Touch();
        }
        else
        {
          if (domainProperty == null)
            domainProperty = new IDomainElementProperty()
            {
              PropertyName = "HierarchicalQuery",
              DomainElement = this.Instance
            };
          // Leaves everything untouched when the stored reference already Equals the new one.
          if (domainProperty.ValueAsReference != null && domainProperty.ValueAsReference.Equals(element))
            return;
          domainProperty.ValueAsReference = element;
          this.EntityUpdated("HierarchicalQuery");
          this.Instance.Touch();
        }
      }
    }
  }
}
