#region Using...
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

#endregion

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
  /// <summary>
  /// This wrapper adds no columns of its own. Every typed setting is stored as a named
  /// IDomainElementProperty row on one generic IDomainElement, and the SubtypeName written in the
  /// constructor is what marks that element as a ProjectSettings.
  /// </summary>
  [DomainEntityWrapper(typeof(IDomainElement))]
  [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
  [RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.None)]
  public class ProjectSettings : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// The handler lists are static, so a handler registered once applies to every ProjectSettings
    /// instance and every session for the life of the process. The session is passed in on each
    /// call instead of being captured.
    /// </summary>
    private static Func<RiaSession, ProjectSettings, string> _validationMethod;

    protected RiaSession RiaSession { get; private set; }

    public IDomainElement Instance { get; private set; }

    /// <summary>
    /// Returns the domain element wrapped by this wrapper
    /// </summary>
    /// <returns>
    /// The wrapped domain element
    /// </returns>
    public override object GetInstance()
    {
      return Instance;
    }

    /// <summary>
    /// Indicates, if the wrapped entity is a transient instance
    /// </summary>
    /// <value>
    ///   <c>True</c>, if the wrapped entity is a transient instance; otherwise <c>False</c>.
    /// </value>
    public override bool IsEntityTransient
    {
      // The persistence state comes entirely from the wrapped element, and the wrapper keeps no
      // state of its own.
      get { return Instance.IsEntityTransient; }
    }

    /// <summary>
    /// Indicates, if the wrapped entity is a persistent instance
    /// </summary>
    /// <value>
    ///   <c>True</c> if the wrapped entity is a persistent instance; otherwise <c>False</c>.
    /// </value>
    public override bool IsEntityPersistent
    {
      get { return Instance.IsEntityPersistent; }
    }

    /// <summary>
    /// Indicates, if the wrapped entity is deleted
    /// </summary>
    /// <value>
    ///   <c>True</c> if the wrapped entity is deleted; otherwise <c>False</c>.
    /// </value>
    public override bool IsEntityDeleted
    {
      get { return Instance.IsEntityDeleted; }
    }

    /// <summary>
    /// Gets the unique id of the underlying instance (domain element)
    /// </summary>
    /// <value>
    /// The id.
    /// </value>
    [DomainElementInstanceProperty]
    public long Id
    {
      get
      {
        // Id and Version fall back to 0 when no instance is present. Most other members
        // dereference Instance without any check, but both constructors always set it.
        if (Instance != null)
        {
          return Instance.Id;
        } 
          
        return 0;
      }
    }

    /// <summary>
    /// Gets the version of the underlying instance (domain element)
    /// </summary>
    /// <value>
    /// The version.
    /// </value>
    [DomainElementInstanceProperty]
    public long Version
    {
      get
      {
        if (Instance != null)
        {
          return Instance.Version;
        } 
          
        return 0;
      }
    }

    /// <summary>
    /// Executes the validation methodes registered for this wrapper class
    /// (to be invoked by host application).
    /// </summary>
    /// <returns></returns>
    public override string Validate()
    {
      // With no handlers registered, Validate returns an empty string, which callers treat as
      // having no errors.
      if (ValidationMethod != null)
      {
        string errors = string.Empty;

        // execute all registered validation methods
        foreach (Func<RiaSession, ProjectSettings, string> dynamicInvokable in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ProjectSettings, string>>())
        {
          // The messages are joined with a line break between them.
          errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + dynamicInvokable(this.RiaSession, this);
        }

        return errors;
      }
      return string.Empty;
    }

    /// <summary>
    ///   Gets the validation method (CAN BE NULL)
    /// </summary>
    public static Func<RiaSession, ProjectSettings, string> ValidationMethod
    {
      get
      {
        return _validationMethod;
      }

      private set
      {
        // Interlocked.Exchange makes the swap of the field atomic, but the Add and Remove methods
        // still read and write in separate steps.
        Interlocked.Exchange(ref _validationMethod, value);
      }
    }
    
    /// <summary>
    /// Adds the validation method.
    /// </summary>
    /// <param name="validationMethod">The validation method.</param>
    public static void AddValidationMethod(Func<RiaSession, ProjectSettings, string> validationMethod)
    {
      // Delegate.Combine returns a new multicast delegate and leaves the old one untouched.
      // Because the read, the combine and the exchange are separate steps, two threads adding at
      // once can each combine onto the same old value, and the later exchange then drops the other
      // thread's handler.
      ValidationMethod = (Func<RiaSession, ProjectSettings, string>)
        Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Removes the validation method.
    /// </summary>
    /// <param name="validationMethod">The validation method.</param>
    public static void RemoveValidationMethod(Func<RiaSession, ProjectSettings, string> validationMethod)
    {	    
      // Delegate.Remove takes out only the last occurrence of the given delegate, so a handler
      // added twice must be removed twice. Removing a handler that was never added leaves the list
      // as it is, and removing the only handler sets the property to null.
      ValidationMethod = (Func<RiaSession, ProjectSettings, string>)
        Delegate.Remove(ValidationMethod, validationMethod);
    }

    private static Action<RiaSession, ProjectSettings, string> _updatedMethod;

    /// <summary>
    /// This method body provides an 'event handler'-like method which is 
    /// executed whenever a member of this class is set (as in 'Updated Event').
    /// </summary>
    /// <param name="propertyName">Name of the property that has been updated</param>
    public override void EntityUpdated(string propertyName)
    {
      if (UpdatedMethod != null)
      {
        // The delegate is read from the property twice, once for the null check and once for the
        // call. If another thread removes the last handler in between, the call can throw a
        // NullReferenceException.
        UpdatedMethod(this.RiaSession, this, propertyName);
      }
    }

    /// <summary>
    ///   Gets the Updated method (CAN BE NULL)
    /// </summary>
    public static Action<RiaSession, ProjectSettings, string> UpdatedMethod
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
    /// Adds the Updated method.
    /// </summary>
    /// <param name="updatedMethod">The Updated method.</param>
    public static void AddUpdatedMethod(Action<RiaSession, ProjectSettings, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, ProjectSettings, string>)
        Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Removes the Updated method.
    /// </summary>
    /// <param name="updatedMethod">The Updated method.</param>
    public static void RemoveUpdatedMethod(Action<RiaSession, ProjectSettings, string> updatedMethod)
    {	    
      UpdatedMethod = (Action<RiaSession, ProjectSettings, string>)
        Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    private static Action<RiaSession, ProjectSettings> _savedMethod;

    /// <summary>
    /// This method body provides an 'event handler'-like method which is 
    /// executed whenever this wrapper has been saved (as in 'Saved Event').
    /// </summary>
    public override void EntitySaved()
    {
      if (SavedMethod != null)
      {
        SavedMethod(this.RiaSession, this);
      }
    }

    /// <summary>
    ///   Gets the Saved method (CAN BE NULL)
    /// </summary>
    public static Action<RiaSession, ProjectSettings> SavedMethod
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
    /// Adds the Saved method.
    /// </summary>
    /// <param name="savedMethod">The Saved method.</param>
    public static void AddSavedMethod(Action<RiaSession, ProjectSettings> savedMethod)
    {
      SavedMethod = (Action<RiaSession, ProjectSettings>)
        Delegate.Combine(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Removes the Saved method.
    /// </summary>
    /// <param name="savedMethod">The Saved method.</param>
    public static void RemoveSavedMethod(Action<RiaSession, ProjectSettings> savedMethod)
    {	    
      SavedMethod = (Action<RiaSession, ProjectSettings>)
        Delegate.Remove(SavedMethod, savedMethod);
    }

    private static Action<RiaSession, ProjectSettings> _deletedMethod;

    /// <summary>
    /// This method body provides an 'event handler'-like method which is 
    /// executed whenever this wrapper has been deleted (as in 'Deleted Event').
    /// </summary>
    public override void EntityDeleted()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(this.RiaSession, this);
      }
    }

    /// <summary>
    ///   Gets the Deleted method (CAN BE NULL)
    /// </summary>
    public static Action<RiaSession, ProjectSettings> DeletedMethod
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
    /// Adds the Deleted method.
    /// </summary>
    /// <param name="deletedMethod">The Deleted method.</param>
    public static void AddDeletedMethod(Action<RiaSession, ProjectSettings> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, ProjectSettings>)
        Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Removes the Deleted method.
    /// </summary>
    /// <param name="deletedMethod">The Deleted method.</param>
    public static void RemoveDeletedMethod(Action<RiaSession, ProjectSettings> deletedMethod)
    {	    
      DeletedMethod = (Action<RiaSession, ProjectSettings>)
        Delegate.Remove(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Gets or sets the name of the underlying instance (domain element)
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    [DomainElementInstanceProperty]
    public string Name
    {
      get
      {
        return Instance.Name;
      }
      set
      {
        Instance.Name = value;
      }
    }

    /// <summary>
    /// Gets or sets the stereo type of the underlying instance (domain element)
    /// </summary>
    /// <value>
    /// The stereo type.
    /// </value>
    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType
    {
      get
      {
        return Instance.StereoType;
      }
      set
      {
        Instance.StereoType = value;
      }
    }

    /// <summary>
    /// Gets all properties of the underlying instance (domain element)
    /// </summary>
    /// <value>
    /// All properties.
    /// </value>
    [Subsets(typeof(IElement), "AllProperties")]
    public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
    {
      get
      {
        return Instance.AllProperties;
      }
    }

    /// <summary>
    /// Adds the specified element to the collection of 'AllProperties'
    /// (of the underlying instance, means of the domain element)
    /// </summary>
    /// <param name="item">The item to be added.</param>
    public void AddItemToAllProperties(IProperty item)
    {
      Instance.AddItemToAllProperties(item);
    }

    /// <summary>
    /// Removes the specified element from the collection of 'AllProperties'
    /// (of the underlying instance, means of the domain element)
    /// </summary>
    /// <param name="item">The item to be removed.</param>
    public void RemoveItemFromAllProperties(IProperty item)
    {
      Instance.RemoveItemFromAllProperties(item);
    }

    /// <summary>
    /// Class constructor.
    /// </summary>
    /// <param name="session">The session.</param>
    public ProjectSettings(RiaSession session)
    {
      // The session is checked before any state is set, so a wrapper always holds a session that
      // it later passes to every handler.
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }

      RiaSession = session;
      // A new wrapper always starts with a new, transient element. Only the second constructor
      // wraps an element that already exists.
      Instance = new IDomainElement();
      // This string must match the SubtypeName filter that collection getters use, such as the one
      // in ProfileSettings, for elements of this kind. If it were renamed, elements already stored
      // would no longer be found by those filters.
      Instance.SubtypeName = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProjectSettings";
    }

    /// <summary>
    /// Class constructor.
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="instance">The instance.</param>
    public ProjectSettings(RiaSession session, IDomainElement instance)
    {
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }

      if (instance == null)
      {
        throw new ArgumentNullException("instance");
      }

      RiaSession = session;
      // The element is unproxied so that the wrapper holds the real entity rather than an
      // NHibernate lazy proxy. Later reads of Instance members then run against the loaded object.
      Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }

    /// <summary>
    /// Gets or sets the Identifier of the lastly used 'Profile'
    /// </summary>
    /// <value>
    /// The Identiefier, as string.
    /// </value>
    [DomainElementProperty]
    [RemovableEntityIdentifierReference(typeof (Profile), false, false)]
    public string LastProfileUuid
    {
      get 
      {
        string lastProfileUuid = "";
        // Properties are looked up by name with FirstOrDefault. If two rows somehow share a name,
        // only the first one is read or written, and the others are ignored.
        var lastProfileUuidProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LastProfileUuid");
        // A missing property and a stored null both read back as an empty string, so a caller
        // cannot tell "never set" apart from "cleared".
        if(lastProfileUuidProperty != null && lastProfileUuidProperty.ValueAsString != null)
        {
          lastProfileUuid = lastProfileUuidProperty.ValueAsString;
        }
        return lastProfileUuid;
      }
      set 
      {
        var lastProfileUuidProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LastProfileUuid");
        if (lastProfileUuidProperty == null)
        {
          lastProfileUuidProperty = new IDomainElementProperty();
          lastProfileUuidProperty.PropertyName = "LastProfileUuid";
          // Setting DomainElement is the only link made between the new property and Instance.
          // Nothing here adds it to DomainElementProperties directly, so whether it shows up in
          // later lookups before a save depends on how that association is handled.
          lastProfileUuidProperty.DomainElement = Instance;
          lastProfileUuidProperty.ValueAsString = value;

          // EntityUpdated runs before Touch, so Updated handlers see the new value while the
          // element has not yet been marked as changed.
          EntityUpdated("LastProfileUuid");
          Instance.Touch();

          // The early return avoids comparing and assigning the value a second time. When a
          // property is created for the first time, the Updated event fires even if the value is
          // null or empty.
          return;
        }
        // Strings are compared by value. Writing the same text again fires no event and does not
        // touch the element, and changing from null to an empty string counts as a change.
        if (lastProfileUuidProperty.ValueAsString != value)
        {
          lastProfileUuidProperty.ValueAsString = value;

          EntityUpdated("LastProfileUuid");
          Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Gets or sets the Identifier of the lastly used 'Project'
    /// within 'ProjectUserSettings'
    /// </summary>
    /// <value>
    /// The Identiefier, as string.
    /// </value>
    [DomainElementProperty]
    [RemovableEntityIdentifierReference(typeof (Project), false, true)]
    public string ProjectUuid
    {
      get 
      {
        string projectUuid = "";
        var projectUuidProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProjectUuid");
        if(projectUuidProperty != null && projectUuidProperty.ValueAsString != null)
        {
          projectUuid = projectUuidProperty.ValueAsString;
        }
        return projectUuid;
      }
      set 
      {
        var projectUuidProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProjectUuid");
        if (projectUuidProperty == null)
        {
          projectUuidProperty = new IDomainElementProperty();
          projectUuidProperty.PropertyName = "ProjectUuid";
          projectUuidProperty.DomainElement = Instance;
          projectUuidProperty.ValueAsString = value;

          EntityUpdated("ProjectUuid");
          Instance.Touch();

          return;
        }
        if (projectUuidProperty.ValueAsString != value)
        {
          projectUuidProperty.ValueAsString = value;

          EntityUpdated("ProjectUuid");
          Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Gets or sets the default layout of the lastly used 'Profile'
    /// within 'ProjectUserSettings'
    /// </summary>
    /// <value>
    /// The layout identiefier, as string.
    /// </value>
    [DomainElementProperty]
    public string DefaultLayout
    {
      get 
      {
        string defaultLayoutUuid = "";
        var defaultLayoutUuidProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DefaultLayout");
        if(defaultLayoutUuidProperty != null && defaultLayoutUuidProperty.ValueAsString != null)
        {
          defaultLayoutUuid = defaultLayoutUuidProperty.ValueAsString;
        }
        return defaultLayoutUuid;
      }
      set 
      {
        var defaultLayoutUuidProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DefaultLayout");
        if (defaultLayoutUuidProperty == null)
        {
          defaultLayoutUuidProperty = new IDomainElementProperty();
          defaultLayoutUuidProperty.PropertyName = "DefaultLayout";
          defaultLayoutUuidProperty.DomainElement = Instance;
          defaultLayoutUuidProperty.ValueAsString = value;

          EntityUpdated("DefaultLayout");
          Instance.Touch();

          return;
        }
        if (defaultLayoutUuidProperty.ValueAsString != value)
        {
          defaultLayoutUuidProperty.ValueAsString = value;

          EntityUpdated("DefaultLayout");
          Instance.Touch();
        }
      }
    }

    [Subsets(typeof (IElement), "DomainElements", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProfileSettings")]
    public virtual IList<ProfileSettings> ProfileSettings
    {
      get 
      {
        IList<ProfileSettings> objectsColl = new List<ProfileSettings>();
        // A new list of fresh wrappers is built on every read. Adding to or removing from the
        // returned list changes nothing in storage, and comparing wrapper objects by reference
        // across reads will not match.
        if (Instance == null) { return objectsColl; }
        foreach (IDomainElement objType in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProfileSettings"))
        {
          objectsColl.Add(new ProfileSettings(RiaSession, objType));
        }
        return objectsColl;
      }
    }

    [Subsets(typeof (IElement), "Owner")]
    public virtual DatabaseUser DatabaseUser
    {
      get
      {
        if (Instance == null) { return null; }
        // The user is the element's parent. GetParentAs returns the parent typed as DatabaseUser.
        return Instance.GetParentAs<DatabaseUser>();
      }
      set
      {
        if (Instance == null) { return; }
        if (value == null)
        {
          // Assigning null detaches the settings from their owner rather than being ignored.
          Instance.Parent = null;
          return;
        }

         // The parent is reassigned only when it actually differs, which avoids marking the
         // element dirty when the same user is assigned again.
         if (Instance.Parent == null || !Instance.Parent.Equals(value))
         {
           Instance.Parent = value;
         }
      }
    }

    /// <summary>
    /// Gets or sets the default web layout of the lastly used 'Profile'
    /// within 'ProjectUserSettings'
    /// </summary>
    /// <value>
    /// The layout identiefier, as string.
    /// </value>
    [DomainElementProperty]
    public string DefaultWebLayout
    {
      get 
      {
        string defaultLayoutUuid = "";
        var defaultLayoutUuidProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DefaultWebLayout");
        if(defaultLayoutUuidProperty != null && defaultLayoutUuidProperty.ValueAsString != null)
        {
          defaultLayoutUuid = defaultLayoutUuidProperty.ValueAsString;
        }
        return defaultLayoutUuid;
      }
      set 
      {
        var defaultLayoutUuidProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DefaultWebLayout");
        if (defaultLayoutUuidProperty == null)
        {
          defaultLayoutUuidProperty = new IDomainElementProperty();
          defaultLayoutUuidProperty.PropertyName = "DefaultWebLayout";
          defaultLayoutUuidProperty.DomainElement = Instance;
          defaultLayoutUuidProperty.ValueAsString = value;

          EntityUpdated("DefaultWebLayout");
          Instance.Touch();

          return;
        }
        if (defaultLayoutUuidProperty.ValueAsString != value)
        {
          defaultLayoutUuidProperty.ValueAsString = value;

          EntityUpdated("DefaultWebLayout");
          Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Gets or sets the flag indicating whether the navigation area of the avoloa client
    /// shall be pinned when the project is loaded initially.
    /// </summary>
    /// <value>
    /// Whether the navigation area of the avoloa client shall be pinned whenever the
    /// project is loaded.
    /// </value>
    [DomainElementProperty]
    public bool IsNavigationPinned
    {
      get
      {
        // A missing row and a stored null both read back as false, so false is also the default
        // for settings that were never saved.
        var isNavigationPinned = false;
        var isNavigationPinnedProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsNavigationPinned");
        
        if (isNavigationPinnedProperty != null)
        {
          if (isNavigationPinnedProperty.ValueAsBool.HasValue)
          {
            isNavigationPinned = isNavigationPinnedProperty.ValueAsBool.Value;
          }
        }

        return isNavigationPinned;
      }
      set
      {
        var isNavigationPinnedProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsNavigationPinned");

        if (isNavigationPinnedProperty == null)
        {
          isNavigationPinnedProperty = new IDomainElementProperty();
          isNavigationPinnedProperty.PropertyName = "IsNavigationPinned";
          isNavigationPinnedProperty.DomainElement = Instance;
          // Booleans are stored in the ValueAsBool column, not as text. A row written through
          // ValueAsString would therefore read back as false here.
          isNavigationPinnedProperty.ValueAsBool = value;

          EntityUpdated("IsNavigationPinned");
          Instance.Touch();

          return;
        }

        // The comparison lifts the bool to bool?, so a row whose stored value is null still counts
        // as different from false, and the first write of false onto such a row fires the Updated
        // event.
        if (isNavigationPinnedProperty.ValueAsBool != value)
        {
          isNavigationPinnedProperty.ValueAsBool = value;

          EntityUpdated("IsNavigationPinned");
          Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Gets or sets the default tablet layout of the lastly used 'Profile'
    /// within 'ProjectUserSettings'
    /// </summary>
    /// <value>
    /// The layout identiefier, as string.
    /// </value>
    [DomainElementProperty]
    public string DefaultTabletLayout
    {
      get 
      {
        string defaultLayoutUuid = "";
        var defaultLayoutUuidProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DefaultTabletLayout");
        if(defaultLayoutUuidProperty != null && defaultLayoutUuidProperty.ValueAsString != null)
        {
          defaultLayoutUuid = defaultLayoutUuidProperty.ValueAsString;
        }
        return defaultLayoutUuid;
      }
      set 
      {
        var defaultLayoutUuidProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DefaultTabletLayout");
        if (defaultLayoutUuidProperty == null)
        {
          defaultLayoutUuidProperty = new IDomainElementProperty();
          defaultLayoutUuidProperty.PropertyName = "DefaultTabletLayout";
          defaultLayoutUuidProperty.DomainElement = Instance;
          defaultLayoutUuidProperty.ValueAsString = value;

          EntityUpdated("DefaultTabletLayout");
          Instance.Touch();

          return;
        }
        if (defaultLayoutUuidProperty.ValueAsString != value)
        {
          defaultLayoutUuidProperty.ValueAsString = value;

          EntityUpdated("DefaultTabletLayout");
          Instance.Touch();
        }
      }
    }

    private static Action<RiaSession, ProjectSettings> _entityLifecycleUpdatedMethod;

    /// <summary>
    ///   Gets the EntityLifecycleUpdated method (CAN BE NULL)
    /// </summary>
    public static Action<RiaSession, ProjectSettings> EntityLifecycleUpdatedMethod
    {
      get
      {
        return _entityLifecycleUpdatedMethod;
      }

      private set
      {
        Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
      }
    }
    
    /// <summary>
    /// Adds the EntityLifecycleUpdated method.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">The EntityLifecycleUpdated method.</param>
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ProjectSettings> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, ProjectSettings>)
        Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// Removes the EntityLifecycleUpdated method.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">The EntityLifecycleUpdated method.</param>
    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ProjectSettings> entityLifecycleUpdatedMethod)
    {	    
      EntityLifecycleUpdatedMethod = (Action<RiaSession, ProjectSettings>)
        Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// This method body provides an 'event handler'-like method which is
    /// executed whenever the entity lifecylce is updated
    /// (as in 'EntityLifecycleUpdated Event').
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      if (EntityLifecycleUpdatedMethod != null) {
        EntityLifecycleUpdatedMethod(RiaSession, this);
      }
    }


    /// <summary>
    /// Gets or sets the full text search settings
    /// </summary>
    /// <value>
    /// The full text search settings.
    /// </value>
    [DomainElementProperty]
    public string FullTextSearchSettings
    {
      get 
      {
        string fullTextSearchSettings = "";
        var fullTextSearchSettingsProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FullTextSearchSettings");
        if(fullTextSearchSettingsProperty != null && fullTextSearchSettingsProperty.ValueAsString != null)
        {
          fullTextSearchSettings = fullTextSearchSettingsProperty.ValueAsString;
        }
        return fullTextSearchSettings;
      }
      set 
      {
        var fullTextSearchSettingsProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FullTextSearchSettings");
        if (fullTextSearchSettingsProperty == null)
        {
          fullTextSearchSettingsProperty = new IDomainElementProperty();
          fullTextSearchSettingsProperty.PropertyName = "FullTextSearchSettings";
          fullTextSearchSettingsProperty.DomainElement = Instance;
          fullTextSearchSettingsProperty.ValueAsString = value;

          EntityUpdated("FullTextSearchSettings");
          Instance.Touch();

          return;
        }
        if (fullTextSearchSettingsProperty.ValueAsString != value)
        {
          fullTextSearchSettingsProperty.ValueAsString = value;

          EntityUpdated("FullTextSearchSettings");
          Instance.Touch();
        }
      }
    }

    /// <summary>
    /// This method body provides an 'event handler'-like method which is
    /// executed whenever this wrapper has been updated (as in 'EntityUpdated Property Event').
    /// </summary>
    /// <param name="propertyName">Name of the property that has been updated.</param>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      // This runs only the static Updated handlers, with the same arguments as EntityUpdated. The
      // null-conditional call reads the delegate field once, so a concurrent removal cannot cause
      // a null call.
      UpdatedMethod?.Invoke(RiaSession, this, propertyName);
    }

    #region Generated legacy properties

    /// <summary>
    /// Sets or gets CustomColor.
    /// </summary>
    [DomainElementProperty]
    public long CustomColor
    {
      get
      {
        // A missing row and a stored null both read as 0, so a colour of 0 cannot be told apart
        // from no colour being set.
        var customColor = 0L;
        var customColorProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CustomColor");

        if (customColorProperty != null)
        {
          if (customColorProperty.ValueAsLong.HasValue)
          {
            customColor = customColorProperty.ValueAsLong.Value;
          }                    
        }

        return customColor;
      }
      set
      {
        var customColorProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CustomColor");

        if (customColorProperty == null)
        {
          customColorProperty = new IDomainElementProperty();
          customColorProperty.PropertyName = "CustomColor";
          customColorProperty.DomainElement = Instance;
          customColorProperty.ValueAsLong = value;

          EntityUpdated("CustomColor");
          Instance.Touch();

          return;
        }

        // The comparison is lifted to long?, so a row holding null counts as different from any
        // value, 0 included.
        if (customColorProperty.ValueAsLong != value)
        {
          customColorProperty.ValueAsLong = value;

          EntityUpdated("CustomColor");
          Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Sets or gets LastAccessDate.
    /// </summary>
    [DomainElementProperty]
    public DateTime? LastAccessDate
    {
      get
      {
        // Unlike the other settings, this one keeps null as a value, so "never accessed" reads
        // back as null rather than as a default date.
        DateTime? lastAccessDate = null;
        var lastAccessDateProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LastAccessDate");
        
        if (lastAccessDateProperty != null)
        {
          if (lastAccessDateProperty.ValueAsDateTime.HasValue)
          {
            lastAccessDate = lastAccessDateProperty.ValueAsDateTime;
          }
        }
        
        return lastAccessDate;
      }
      set
      {
        var lastAccessDateProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LastAccessDate");
        
        if (lastAccessDateProperty == null)
        {
          lastAccessDateProperty = new IDomainElementProperty();
          lastAccessDateProperty.PropertyName = "LastAccessDate";
          lastAccessDateProperty.DomainElement = Instance;
          lastAccessDateProperty.ValueAsDateTime = value;
          
          EntityUpdated("LastAccessDate");
          Instance.Touch();
          
          return;
        }
        
        // When both sides are null, the nullable comparison treats them as equal, so assigning
        // null onto a null row fires nothing. DateTime equality compares only ticks, not Kind.
        if (lastAccessDateProperty.ValueAsDateTime != value)
        {
          lastAccessDateProperty.ValueAsDateTime = value;
          
          EntityUpdated("LastAccessDate");
          Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the navigation pane should be shown
    /// when opening a project.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the navigation pane should be shown; otherwise, <c>false</c>.
    ///   The default value is <c>false</c>.
    /// </value>
    [DomainElementProperty]
    public bool ShowNavigationBarWhenOpeningProject
    {
      get
      {
        var showNavigationBarWhenOpeningProject = false;
        var showNavigationBarWhenOpeningProjectProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShowNavigationBarWhenOpeningProject");
        
        if (showNavigationBarWhenOpeningProjectProperty != null)
        {
          if (showNavigationBarWhenOpeningProjectProperty.ValueAsBool.HasValue)
          {
            showNavigationBarWhenOpeningProject = showNavigationBarWhenOpeningProjectProperty.ValueAsBool.Value;
          }
        }

        return showNavigationBarWhenOpeningProject;
      }
      set
      {
        var showNavigationBarWhenOpeningProjectProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShowNavigationBarWhenOpeningProject");
        if (showNavigationBarWhenOpeningProjectProperty == null)
        {
          showNavigationBarWhenOpeningProjectProperty = new IDomainElementProperty();
          showNavigationBarWhenOpeningProjectProperty.PropertyName = "ShowNavigationBarWhenOpeningProject";
          showNavigationBarWhenOpeningProjectProperty.DomainElement = Instance;
          showNavigationBarWhenOpeningProjectProperty.ValueAsBool = value;

          EntityUpdated("ShowNavigationBarWhenOpeningProject");
          Instance.Touch();
        
          return;
        }
        
        if (showNavigationBarWhenOpeningProjectProperty.ValueAsBool != value)
        {
          showNavigationBarWhenOpeningProjectProperty.ValueAsBool = value;

          EntityUpdated("ShowNavigationBarWhenOpeningProject");
          Instance.Touch();
        }
      }
    }
    
    /// <summary>
    /// Gets or sets a value indicating whether the pinned layout state (double clicked) of the
    /// navigation pane shall be pinned when loading a project / layout.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the navigation pane's (design time) pinned state should retain; 
    ///   otherwise, <c>false</c>.
    ///   The default value, as well as the value coming from DB is <c>false</c>.
    /// </value>
    [DomainElementProperty]
    public bool DontLoadLayoutSettingsWhenOpeningProject
    {
      get
      {
        // This reads false when the row is missing or null, which matches the default described in
        // the summary.
        var dontLoadLayoutSettingsWhenOpeningProject = false;
        var dontLoadLayoutSettingsWhenOpeningProjectProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DontLoadLayoutSettingsWhenOpeningProject");
        
        if (dontLoadLayoutSettingsWhenOpeningProjectProperty != null)
        {
          if (dontLoadLayoutSettingsWhenOpeningProjectProperty.ValueAsBool.HasValue)
          {
            dontLoadLayoutSettingsWhenOpeningProject = dontLoadLayoutSettingsWhenOpeningProjectProperty.ValueAsBool.Value;
          }
        }

        return dontLoadLayoutSettingsWhenOpeningProject;
      }
      set
      {
        var dontLoadLayoutSettingsWhenOpeningProjectProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DontLoadLayoutSettingsWhenOpeningProject");
        if (dontLoadLayoutSettingsWhenOpeningProjectProperty == null)
        {
          dontLoadLayoutSettingsWhenOpeningProjectProperty = new IDomainElementProperty();
          dontLoadLayoutSettingsWhenOpeningProjectProperty.PropertyName = "DontLoadLayoutSettingsWhenOpeningProject";
          dontLoadLayoutSettingsWhenOpeningProjectProperty.DomainElement = Instance;
          dontLoadLayoutSettingsWhenOpeningProjectProperty.ValueAsBool = value;

          EntityUpdated("DontLoadLayoutSettingsWhenOpeningProject");
          Instance.Touch();
        
          return;
        }
        
        if (dontLoadLayoutSettingsWhenOpeningProjectProperty.ValueAsBool != value)
        {
          dontLoadLayoutSettingsWhenOpeningProjectProperty.ValueAsBool = value;

          EntityUpdated("DontLoadLayoutSettingsWhenOpeningProject");
          Instance.Touch();
        }
      }
    }

    #endregion
  }
}
