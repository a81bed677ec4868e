using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;


namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers
{
  /// <summary>
  /// Helper for access creation and use of IDomainElement.
  /// </summary>
  public partial class RestApiConfiguration
  {
    /// <summary>
    /// Instantiates a new IDomainElement object.
    /// </summary>
    /// <param name="session">The RiaSession associated with the new IDomainElement object.</param>
    public RestApiConfiguration(RiaSession session)
    {
      // The session is required because every callback receives it, and it is never replaced after
      // construction.
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }
      this.RiaSession = session;

      // Create a new instance of the wrapped entity
      this.Instance = new IDomainElement();

      // Set the strong type name
      this.Instance.SubtypeName = "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration";
    }

    /// <summary>
    /// Wraps incoming IDomainElement object.
    /// </summary>
    /// <param name="session">The RiaSession associated with the incoming IDomainElement object.</param>
    /// <param name="instance">The wrapped IDomainElement object.</param>
    public RestApiConfiguration(RiaSession session, IDomainElement instance)
    {
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }
      if (instance == null)
      {
        throw new ArgumentNullException("instance");
      }
      this.RiaSession = session;

      // Unproxy the incoming object
      this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }

    /// <summary>
    /// Gets or sets the Application property on the wrapped IDomainElement.
    /// </summary>    
    [DomainElementProperty]
    public string Application
    {
      get
      {
        String res = "";
        // The first property with this name wins, so if the element holds a duplicate name the
        // later entries are ignored. A missing property or a null value both read as an empty
        // string.
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "Application");
        if (p != null && p.ValueAsString != null) res = p.ValueAsString;
        return res;
      }
      set
      {
        // A new property object is linked to the element only by setting DomainElement, so this
        // setter assumes the entity layer adds it to DomainElementProperties.
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "Application");
        if (p == null)
        {
          p = new IDomainElementProperty();
          p.PropertyName = "Application";
          p.DomainElement = Instance;
          // Creating the property always raises the update, even when the value written is null or
          // matches the default empty string that the getter already returned.
          p.ValueAsString = value;
          EntityUpdated("Application");
          Instance.Touch();
          // If the property does not exist, create a new one
        }
        else if (p.ValueAsString != value)
        {
					// If an update has actually taken place, update the property
          p.ValueAsString = value;
          // EntityUpdated is raised before Touch, so handlers run before the element is marked as
          // modified.
          EntityUpdated("Application");
          Instance.Touch();
        }
      }
    }
    /// <summary>
    /// Gets or sets the Login property on the wrapped IDomainElement.
    /// </summary>    
    [DomainElementProperty]
    public string Login
    {
      get
      {
        String res = "";
        // This getter reads the stored value only when it is non-null; a missing property gives an
        // empty string, never null.
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "Login");
        if (p != null && p.ValueAsString != null) res = p.ValueAsString;
        return res;
      }
      set
      {
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "Login");
        if (p == null)
        {
          p = new IDomainElementProperty();
          p.PropertyName = "Login";
          p.DomainElement = Instance;
          p.ValueAsString = value;
          EntityUpdated("Login");
          Instance.Touch();
          // If the property does not exist, create a new one
        }
        else if (p.ValueAsString != value)
        {
					// If an update has actually taken place, update the property
          p.ValueAsString = value;
          EntityUpdated("Login");
          Instance.Touch();
        }
      }
    }
    /// <summary>
    /// Gets or sets the Password property on the wrapped IDomainElement.
    /// </summary>    
    [DomainElementProperty]
    public string Password
    {
      get
      {
        String res = "";
        // The password is kept as plain property text like the other strings, and this getter
        // returns it unchanged.
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "Password");
        if (p != null && p.ValueAsString != null) res = p.ValueAsString;
        return res;
      }
      set
      {
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "Password");
        if (p == null)
        {
          p = new IDomainElementProperty();
          p.PropertyName = "Password";
          p.DomainElement = Instance;
          p.ValueAsString = value;
          EntityUpdated("Password");
          Instance.Touch();
          // If the property does not exist, create a new one
        }
        else if (p.ValueAsString != value)
        {
					// If an update has actually taken place, update the property
          p.ValueAsString = value;
          EntityUpdated("Password");
          Instance.Touch();
        }
      }
    }
    /// <summary>
    /// Gets or sets the Url property on the wrapped IDomainElement.
    /// </summary>    
    [DomainElementProperty]
    public string Url
    {
      get
      {
        String res = "";
        // The URL is returned exactly as stored; this wrapper applies no format check, and
        // checking is left to any registered validators.
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "Url");
        if (p != null && p.ValueAsString != null) res = p.ValueAsString;
        return res;
      }
      set
      {
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "Url");
        if (p == null)
        {
          p = new IDomainElementProperty();
          p.PropertyName = "Url";
          p.DomainElement = Instance;
          p.ValueAsString = value;
          EntityUpdated("Url");
          Instance.Touch();
          // If the property does not exist, create a new one
        }
        else if (p.ValueAsString != value)
        {
					// If an update has actually taken place, update the property
          p.ValueAsString = value;
          EntityUpdated("Url");
          Instance.Touch();
        }
      }
    }
    /// <summary>
    /// Gets or sets the AdditionalConfiguration property on the wrapped IDomainElement.
    /// </summary>    
    [DomainElementProperty]
    public string AdditionalConfiguration
    {
      get
      {
        String res = "";
        // The value is opaque text to this wrapper and is stored and compared as a whole string.
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "AdditionalConfiguration");
        if (p != null && p.ValueAsString != null) res = p.ValueAsString;
        return res;
      }
      set
      {
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "AdditionalConfiguration");
        if (p == null)
        {
          p = new IDomainElementProperty();
          p.PropertyName = "AdditionalConfiguration";
          p.DomainElement = Instance;
          p.ValueAsString = value;
          EntityUpdated("AdditionalConfiguration");
          Instance.Touch();
          // If the property does not exist, create a new one
        }
        else if (p.ValueAsString != value)
        {
					// If an update has actually taken place, update the property
          p.ValueAsString = value;
          EntityUpdated("AdditionalConfiguration");
          Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Gets or sets the Project property on the wrapped IDomainElement.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual Project Project
    {
      // The project is the owning parent. A parent of another type gives null here, depending on
      // how GetParentAs behaves.
      get { if (Instance == null) return null; else return Instance.GetParentAs<Project>(); }
      set
      {
        // A wrapper without an element ignores assignments silently instead of throwing.
        if (Instance == null) return;
        if (value == null)
        {
          // Clearing or re-parenting does not call EntityUpdated or Touch, unlike the stored-value
          // properties.
          Instance.Parent = null;
        }
        else if (Instance.Parent == null || Instance.Parent.Equals(value) == false)
        {
          Instance.Parent = value;
        }
      }
    }
    /// <summary>
    /// Gets or sets the TargetPackage property on the wrapped IDomainElement.
    /// </summary>
    [Subsets(typeof(IElement), "ReferencedElement")]
    public virtual IPackage TargetPackage
    {
      // The target package lives in ReferencedElement, so it shares that slot with any other use
      // of the element's reference.
      get { if (Instance == null) return null; else return Instance.GetReferencedElementAs<IPackage>(); }
      set
      {
        if (Instance == null) return;
        if (value == null)
        {
          Instance.ReferencedElement = null;
        }
        else if (Instance.ReferencedElement == null || Instance.ReferencedElement.Equals(value) == false)
        {
          Instance.ReferencedElement = value;
        }
      }
    }

    /// <summary>
    /// Calls the updated methods registered for the wrapped IDomainElement.
    /// </summary>
    /// <param name="propertyName">Property which has been altered.</param>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      // This does the same as EntityUpdated and lets infrastructure fire the callbacks without
      // going through a property setter.
      if (UpdatedMethod != null)
      {
        UpdatedMethod(RiaSession, this, propertyName);
      }
    }

    /// <summary>
    /// Gets or sets the QueryInstance property on the wrapped IDomainElement.
    /// </summary>
    [DomainElementProperty(typeof(IDomainElementProperty))]
    public virtual QueryInstance QueryInstance
    {
      get
      {
        if (Instance == null) return null;
        // The as-cast returns null when the stored reference is some other element type, rather
        // than throwing.
        return Instance.GetDomainProperty("QueryInstance")?.ValueAsReference as QueryInstance;
      }
      set
      {
        if (Instance == null) return;
        IDomainElementProperty p = Instance.GetDomainProperty("QueryInstance");

        IElement v = value;
        if (v == null)
        {
          // Assigning null removes the property completely and raises an update only if one was
          // there, so clearing an unset reference does nothing.
          if (p != null)
          {
            p.Remove();
            EntityUpdated("QueryInstance");
            Instance.Touch();
          }
        }
        else
        {
          if (p == null)
          {
            // The property is created before the equality check, so assigning the same value when
            // none existed still stores it and raises the update.
            p = new IDomainElementProperty() { PropertyName = "QueryInstance", DomainElement = Instance };
          }
          // The same reference is left alone, with no event raised and no Touch.
          if (p.ValueAsReference != null && p.ValueAsReference.Equals(v)) return;

          p.ValueAsReference = v;
          EntityUpdated("QueryInstance");
          Instance.Touch();
        }
      }
    }
              /// <summary>
    /// Gets or sets the HierarchicalQuery property on the wrapped IDomainElement.
    /// </summary>
    [DomainElementProperty(typeof(IDomainElementProperty))]
    public virtual HierarchicalQuery HierarchicalQuery
    {
      get
      {
        if (Instance == null) return null;
        return Instance.GetDomainProperty("HierarchicalQuery")?.ValueAsReference as HierarchicalQuery;
      }
      set
      {
        if (Instance == null) return;
        IDomainElementProperty p = Instance.GetDomainProperty("HierarchicalQuery");

        IElement v = value;
        if (v == null)
        {
          if (p != null)
          {
            p.Remove();
            EntityUpdated("HierarchicalQuery");
            Instance.Touch();
          }
        }
        else
        {
          if (p == null)
          {
            p = new IDomainElementProperty() { PropertyName = "HierarchicalQuery", DomainElement = Instance };
          }
          if (p.ValueAsReference != null && p.ValueAsReference.Equals(v)) return;

          p.ValueAsReference = v;
          EntityUpdated("HierarchicalQuery");
          Instance.Touch();
        }
      }
    }
          /// <summary>
    /// Gets or sets the DirectoryProduct property on the wrapped IDomainElement.
    /// </summary>
    [DomainElementProperty(typeof(IDomainElementProperty))]
    public virtual DirectoryProduct DirectoryProduct
    {
      get
      {
        if (Instance == null) return null;
        // DirectoryProduct follows the same rules: null removes the entry and a different element
        // replaces it.
        return Instance.GetDomainProperty("DirectoryProduct")?.ValueAsReference as DirectoryProduct;
      }
      set
      {
        if (Instance == null) return;
        IDomainElementProperty p = Instance.GetDomainProperty("DirectoryProduct");

        IElement v = value;
        if (v == null)
        {
          if (p != null)
          {
            p.Remove();
            EntityUpdated("DirectoryProduct");
            Instance.Touch();
          }
        }
        else
        {
          if (p == null)
          {
            p = new IDomainElementProperty() { PropertyName = "DirectoryProduct", DomainElement = Instance };
          }
          if (p.ValueAsReference != null && p.ValueAsReference.Equals(v)) return;

          p.ValueAsReference = v;
          EntityUpdated("DirectoryProduct");
          Instance.Touch();
        }
      }
    }
    /// <summary>
    /// Gets or sets the IsAttachmentSynchronizationEnabled property on the wrapped IDomainElement.
    /// </summary>
    [DomainElementProperty]
    public bool IsAttachmentSynchronizationEnabled
    {
      get
      {
        bool res = false;
        // Both a missing property and a stored null read as false, so false cannot tell an unset
        // flag from a disabled one.
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "IsAttachmentSynchronizationEnabled");
        if (p != null)
        {
          if (p.ValueAsBool != null) res = (bool)p.ValueAsBool;
        }
        return res;
      }
      set
      {
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "IsAttachmentSynchronizationEnabled");
        if (p == null)
        {
          p = new IDomainElementProperty();
          p.PropertyName = "IsAttachmentSynchronizationEnabled";
          p.DomainElement = Instance;
          // Setting false on a new property still creates the entry and raises the update,
          // although the getter already returned false.
          p.ValueAsBool = value;
          EntityUpdated("IsAttachmentSynchronizationEnabled");
          Instance.Touch();
          // If the property does not exist, create a new one
        }
        else if (p.ValueAsBool != value)
        {
					// If an update has actually taken place, update the property
          p.ValueAsBool = value;
          EntityUpdated("IsAttachmentSynchronizationEnabled");
          Instance.Touch();
        }
      }
    }
    /// <summary>
    /// Gets or sets the AuthorizationKind property on the wrapped IDomainElement.
    /// </summary>
    [DomainElementProperty]
    public long AuthorizationKind
    {
      get
      {
        // A missing or null value reads as 0, so 0 cannot be told apart from an unset kind. The
        // setter does not limit the range of values.
        long res = 0;
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "AuthorizationKind");
        if (p != null)
        {
          if (p.ValueAsLong != null) res = (long)p.ValueAsLong;
        }
        return res;
      }
      set
      {
        IDomainElementProperty p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "AuthorizationKind");
        if (p == null)
        {
          p = new IDomainElementProperty();
          p.PropertyName = "AuthorizationKind";
          p.DomainElement = Instance;
          p.ValueAsLong = value;
          EntityUpdated("AuthorizationKind");
          Instance.Touch();
          // If the property does not exist, create a new one
        }
        else if (p.ValueAsLong != value)
        {
					// If an update has actually taken place, update the property
          p.ValueAsLong = value;
          EntityUpdated("AuthorizationKind");
          Instance.Touch();
        }
      }
    }
  }
}
