/*
 * Presents a generic domain element as an initial-value property: identity, lifecycle flags, name,
 * stereotype, the property list and a plain-text Value are all read from and written to the
 * wrapped Instance. Its owner is the element's Parent, exposed as a ValueProperty wrapper only
 * when that parent carries the ValueProperty subtype name. Validation runs a static delegate
 * shared by every instance and joins the messages its handlers return.
 */
using System;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers {
  [DomainEntityWrapper(typeof(IDomainElement))]
  [AllowedCopyMoveAction(CopyMoveAction.Move)]
  public class InitialValueProperty : AbstractDomainEntityWrapper {
    /// <summary>
    /// Wraps an existing element and keeps whatever EntityService.UnproxyEntity returns for this
    /// session, not the argument itself.
    /// </summary>
    public InitialValueProperty(RiaSession session, IDomainElement instance) {
      if (session == null) {
        throw new ArgumentNullException("session");
      }

      if (instance == null) {
        throw new ArgumentNullException("instance");
      }

      RiaSession = session;
      Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }

    /// <summary>
    /// Builds a new, unsaved element. The SubtypeName stamp is the string
    /// ValueProperty.InitialValueProperties searches on, so an element without it would not be
    /// listed there.
    /// </summary>
    public InitialValueProperty(RiaSession session) {
      if (session == null) {
        throw new ArgumentNullException("session");
      }

      RiaSession = session;
      Instance = new IDomainElement();
      Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty";
    }

    protected RiaSession RiaSession {
      get;
      private set;
    }

    public IDomainElement Instance {
      get;
      private set;
    }

    public override object GetInstance()
    {
      return this.Instance;
    }

    public override bool IsEntityTransient {
      get {
        return Instance.IsEntityTransient;
      }
    }

    public override bool IsEntityPersistent {
      get {
        return Instance.IsEntityPersistent;
      }
    }

    public override bool IsEntityDeleted {
      get {
        return Instance.IsEntityDeleted;
      }
    }

    [DomainElementInstanceProperty]
    public long Id {
      get {
        return Instance != null
          ? Instance.Id
          : 0;
        
      }
    }

    [DomainElementInstanceProperty]
    public long Version {
      get {
        return Instance != null
          ? Instance.Version
          : 0;
        
      }
    }

    /// <summary>
    /// Calls each handler in invocation-list order and joins the results with newlines. A separator
    /// is added only once text has built up. Handlers returning "A", "" and "B" give "A\n\nB",
    /// while a leading "" adds nothing. With no handler the result is an empty string.
    /// </summary>
    public override string Validate() {
      if (ValidationMethod != null) {
        var validationMessages = string.Empty;
        foreach (Func<RiaSession, InitialValueProperty, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, InitialValueProperty, string>>()) {
          validationMessages += (string.IsNullOrEmpty(validationMessages) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
        }
        return validationMessages;
      }
      return string.Empty;
    }

    #region Get/Set events

    /// <summary>
    /// Static, so one handler chain serves all instances. The private setter swaps the reference
    /// through Interlocked.Exchange.
    /// </summary>
    public static Func<RiaSession, InitialValueProperty, string> ValidationMethod {
      get {
        return _validationMethod;
      }
      private set {
        Interlocked.Exchange(ref _validationMethod, value);
      }
    }

    private static Func<RiaSession, InitialValueProperty, string> _validationMethod;

    #endregion

    [DomainElementInstanceProperty]
    public string Name {
      get {
        return Instance.Name;
      }
      set {
        Instance.Name = value;
      }
    }

    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType {
      get {
        return Instance.StereoType;
      }
      set {
        Instance.StereoType = value;
      }
    }

    [Subsets(typeof(IElement), "AllProperties")]
    public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties {
      get {
        return Instance.AllProperties;
      }
    }

    public void AddItemToAllProperties(IProperty item) {
      Instance.AddItemToAllProperties(item);
    }

    public void RemoveItemFromAllProperties(IProperty item) {
      Instance.RemoveItemFromAllProperties(item);
    }

    /// <summary>
    /// Not a field: the text lives in the element's named domain property "Value" and is converted
    /// to and from plain text on each access.
    /// </summary>
    [DomainElementInstanceProperty]
    public string Value {
      get {
        return Instance.GetDomainPropertyValueAsPlainText("Value");
      }
      set {
        Instance.SetDomainPropertyValueFromPlainText("Value", value);
      }
    }

    [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty")]
    public virtual ValueProperty ValueProperty {
      get {
        if (Instance == null)
        {
          return null;
        }
        // The owning ValueProperty is the element's Parent. A parent of any other subtype, or no
        // parent, reads as null.
        IDomainElement subtype = Instance.GetParentAs<IDomainElement>();

        return subtype != null && subtype.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty"
            ? new ValueProperty(RiaSession, subtype)
            : null;

      }
      set {
        if (Instance == null)
        {
          return;
        }
        // Null detaches the element from its parent. Otherwise Parent is assigned only when it
        // differs, so setting the current owner again leaves the element untouched.
        if (value == null)
        {
          Instance.Parent = null;
        }
        else
        {
          if (Instance.Parent == null || Instance.Parent.Equals(value.Instance) == false)
          {
            Instance.Parent = value.Instance;
          }
        }
      }
    }

  }
}
