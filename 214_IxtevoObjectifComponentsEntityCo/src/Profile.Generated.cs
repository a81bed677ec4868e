/*
 * Represents an application profile element that can belong to an organization and a project,
 * holds lists of stereotypes, property types and components, and exposes typed views over its base
 * Clients collection. The Organization and Project setters keep the links two-sided by updating
 * the parent's Profiles list through its Internal methods. Child items are attached by setting
 * their own Profile property, while the child lists themselves change through the Internal
 * add/remove methods. Static multicast delegates shared by all instances carry the validation,
 * saved, deleted and updated callbacks fired from Validate, OnSave, OnDelete and
 * InvokeUpdatedMethods. Reading a collection resolves NHibernate proxies and returns a read-only
 * snapshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using NHibernate;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  [SemanticEntityName("ApplicationProfile")]
  [Ixtevo.RiaFramework.RiaServices.AccessScope.GuaranteedAcceessKind(AccessKind.Write)]
  [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
  public class Profile : global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement
  {
    public Profile()
    : base()
    {
    }

    /// <summary>
    /// Persisted flags with no logic in their accessors; all three start false on a new profile.
    /// </summary>
    private bool _isBuildIn = false;
    private bool _isPrivate = false;
    private bool _isGlobal = false;

    /// <summary>
    /// Validator chain shared by all Profile instances; each validator returns an error message, or
    /// an empty string when it has nothing to report.
    /// </summary>
    private static Func<Profile, ISession, string> _validationMethod;
    public static Func<Profile, ISession, string> ValidationMethod
    {
      get
      {
        return _validationMethod;
      }

      private set
      {
        System.Threading.Interlocked.Exchange(ref _validationMethod, value);
      }
    }

    private static Action<ISession, Profile> _deletedMethod;
    private static Action<ISession, Profile, string> _updatedMethod;
    private static Action<ISession, Profile> _savedMethod;
    /// <summary>
    /// Backing fields for the two parent links; they may hold NHibernate proxies, which the
    /// Organization and Project getters unwrap.
    /// </summary>
    private Organization _organization;
    private Project _project;
    /// <summary>
    /// The child lists start empty so that the Internal add/remove methods work on a new instance;
    /// the public properties expose only copies of them.
    /// </summary>
    private global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType> _profileStereoTypes = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType>();
    private global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType> _profilePropertyTypes = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType>();
    private global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent> _profileComponents = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent>();
    protected override void OnLoad()
    {
      base.OnLoad();
    }

    /// <summary>
    /// Base save logic runs first, then the saved callbacks.
    /// </summary>
    protected override void OnSave()
    {
      base.OnSave();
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
    /// Deleted callbacks run first, while the links are intact. Setting Project and Organization to
    /// null then runs their setters, which take this profile out of both parents' Profiles lists
    /// before the base deletion.
    /// </summary>
    protected override void OnDelete()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(_session, this);
      }
      
      this.Project = null;
      this.Organization = null;
      
      base.OnDelete();
    }

    /// <summary>
    /// Base validation runs first, then each registered validator in order. Its text is appended
    /// with a newline once something has been collected, so "Name missing" and "Scope invalid"
    /// become two lines of one ValidationFailure. An empty total passes.
    /// </summary>
    public override void Validate()
    {
      base.Validate();

      if (ValidationMethod != null)
      {
        var result = string.Empty;
        foreach (Func<Profile, ISession, string> validator in ValidationMethod.GetInvocationList().Cast<Func<Profile, ISession, string>>())
          result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validator(this, _session);
        if (!string.IsNullOrEmpty(result))
          throw new NHibernate.Classic.ValidationFailure(result);
      }
    }

    public static void AddValidationMethod(Func<Profile, ISession, string> validationMethod)
    {
      ValidationMethod = ValidationMethod + validationMethod;
    }

    public static void RemoveValidationMethod(Func<Profile, ISession, string> validationMethod)
    {
      ValidationMethod = ValidationMethod - validationMethod;
    }

    /// <summary>
    /// Builds a new list on each call. A proxy entry is initialized if it is still lazy, which can
    /// load it through NHibernate, and is then replaced by its real implementation, so callers get
    /// concrete ProfileStereoType objects. The ReadOnlyCollection wraps that copy, so later adds or
    /// removes on the profile do not show in it.
    /// </summary>
    public virtual ReadOnlyCollection<ProfileStereoType> ProfileStereoTypes
    {
      get
      {
        System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType> realList = new System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType>();
        for (int i = 0; i < _profileStereoTypes.Count; i++)
        {
          var item = _profileStereoTypes[i];
          var nhProxy = item as NHibernate.Proxy.INHibernateProxy;
          if (nhProxy != null)
          {
            var lazyInitializer = nhProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized)
            {
              lazyInitializer.Initialize();
            }
            item = (global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType)lazyInitializer.GetImplementation();
          }
          realList.Add(item);
        }

        return new ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType>(realList);
      }
    }

    /// <summary>
    /// Leaves the list alone and only points the item at this profile; the assignment is skipped
    /// when the item already points here.
    /// </summary>
    public virtual void AddItemToProfileStereoTypes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType item)
    {
      if (item.Profile != this)
      {
        item.Profile = this;
      }
    }
    
    public virtual void AddItemToProfilePropertyTypes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType item)
    {
      if (item.Profile != this)
      {
        item.Profile = this;
      }
    }
    
    /// <summary>
    /// Does nothing once this profile is marked deleted. A deleted item is removed straight from
    /// the list without touching its Profile. A live item is detached only if it currently points
    /// at this profile, so an item owned by another profile is left alone.
    /// </summary>
    public virtual void RemoveItemFromProfilePropertyTypes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType item)
    {
      if (IsEntityDeleted)
      {
        return;
      }
      
      if (item.IsEntityDeleted)
      {
       InternalRemoveItemFromProfilePropertyTypes(item);
       return;
      }
      
      if (item.Profile == this)
      {
        item.Profile = null;
      }
    }
    
    /// <summary>
    /// Follows the same three rules as RemoveItemFromProfilePropertyTypes, applied to the
    /// stereotype list.
    /// </summary>
    public virtual void RemoveItemFromProfileStereoTypes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType item)
    {
      if (IsEntityDeleted)
      {
        return;
      }
      
      if (item.IsEntityDeleted)
      {
       InternalRemoveItemFromProfileStereoTypes(item);
       return;
      }
      
      if (item.Profile == this)
      {
        item.Profile = null;
      }
    }

    public virtual void AddItemToProfileComponents(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent item)
    {
      if (item.Profile != this)
      {
        item.Profile = this;
      }
    }

    /// <summary>
    /// Follows the same three rules as RemoveItemFromProfilePropertyTypes, applied to the component
    /// list.
    /// </summary>
    public virtual void RemoveItemFromProfileComponents(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent item)
    {
      if (IsEntityDeleted)
      {
        return;
      }
      
      if (item.IsEntityDeleted)
      {
       InternalRemoveItemFromProfileComponents(item);
       return;
      }
      
      if (item.Profile == this)
      {
        item.Profile = null;
      }
    }

    /// <summary>
    /// Uses the same copy-and-unproxy approach as ProfileStereoTypes, so the result is a snapshot
    /// of concrete objects.
    /// </summary>
    public virtual ReadOnlyCollection<ProfilePropertyType> ProfilePropertyTypes
    {
      get
      {
        System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType> realList = new System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType>();
        for (int i = 0; i < _profilePropertyTypes.Count; i++)
        {
          var item = _profilePropertyTypes[i];
          var nhProxy = item as NHibernate.Proxy.INHibernateProxy;
          if (nhProxy != null)
          {
            var lazyInitializer = nhProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized)
            {
              lazyInitializer.Initialize();
            }
            item = (global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType)lazyInitializer.GetImplementation();
          }
          realList.Add(item);
        }

        return new ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType>(realList);
      }
    }

    public virtual ReadOnlyCollection<ProfileComponent> ProfileComponents
    {
      get
      {
        System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent> realList = new System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent>();
        for (int i = 0; i < _profileComponents.Count; i++)
        {
          var item = _profileComponents[i];
          var nhProxy = item as NHibernate.Proxy.INHibernateProxy;
          if (nhProxy != null)
          {
            var lazyInitializer = nhProxy.HibernateLazyInitializer;
            if (lazyInitializer.IsUninitialized)
            {
              lazyInitializer.Initialize();
            }
            item = (global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent)lazyInitializer.GetImplementation();
          }
          realList.Add(item);
        }

        return new ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent>(realList);
      }
    }
    
    /// <summary>
    /// Adds directly to the list with no duplicate check, so adding the same item twice stores it
    /// twice.
    /// </summary>
    protected internal virtual void InternalAddItemToProfileStereoTypes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType item)
    {
      _profileStereoTypes.Add(item);
    }

    /// <summary>
    /// Ignored while this profile is marked deleted, so its list stays as it was during deletion;
    /// List.Remove drops only the first occurrence.
    /// </summary>
    protected internal virtual void InternalRemoveItemFromProfileStereoTypes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType item)
    {
      if (!IsEntityDeleted)
      {
          _profileStereoTypes.Remove(item);
      }
    }

    protected internal virtual void InternalAddItemToProfilePropertyTypes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType item)
    {
      _profilePropertyTypes.Add(item);
    }

    protected internal virtual void InternalRemoveItemFromProfilePropertyTypes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType item)
    {
      if (!IsEntityDeleted)
      {
          _profilePropertyTypes.Remove(item);
      }
    }
    
    protected internal virtual void InternalAddItemToProfileComponents(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent item)
    {
      _profileComponents.Add(item);
    }

    protected internal virtual void InternalRemoveItemFromProfileComponents(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent item)
    {
      if (!IsEntityDeleted)
      {
          _profileComponents.Remove(item);
      }
    }


    public virtual bool IsBuildIn
    {
      get
      {
        return _isBuildIn;
      }
      set
      {
        _isBuildIn = value;
      }
    }

    /// <summary>
    /// A typed view of the base Owner slot. A proxied owner is reloaded by Id and unproxied when a
    /// session is attached, so the IPackage test sees the real type; null is returned when the
    /// owner is not a package. The setter writes only when the value differs.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual IPackage Package
    {
      get
      {
        var result = InternalGetOwner();
        if (result is NHibernate.Proxy.INHibernateProxy && _session != null)
        {
          result = _session.Get<IPackage>(result.Id);
          if (result != null)
            result = _session.GetSessionImplementation().PersistenceContext.Unproxy(result) as IPackage;
        }

        return result as IPackage;
      }
      set
      {
        if (Owner == null || !Owner.Equals(value))
          Owner = value;
      }
    }

    public virtual bool IsPrivate
    {
      get
      {
        return _isPrivate;
      }
      set
      {
        _isPrivate = value;
      }
    }

    /// <summary>
    /// Keeps only the ProjectUserProfileRshp entries of Clients, in their original order; if
    /// Clients is null, the result is empty. The result is a snapshot.
    /// </summary>
    [Subsets(typeof(IElement), "Clients")]
    public virtual ReadOnlyCollection<ProjectUserProfileRshp> ProjectUserProfileRshps
    {
      get
      {
        IList<ProjectUserProfileRshp> realList = new List<ProjectUserProfileRshp>();
        if (Clients != null)
        {
          foreach (var item in Clients)
          {
            ProjectUserProfileRshp typedItem;
            if ((typedItem = item as ProjectUserProfileRshp) != null)
              realList.Add(typedItem);
          }
        }

        return new ReadOnlyCollection<ProjectUserProfileRshp>(realList);
      }
    }

    /// <summary>
    /// Filters Clients in the same way as ProjectUserProfileRshps, keeping only the
    /// ProjectGroupProfileRshp entries.
    /// </summary>
    [Subsets(typeof(IElement), "Clients")]
    public virtual ReadOnlyCollection<ProjectGroupProfileRshp> ProjectGroupProfileRshps
    {
      get
      {
        IList<ProjectGroupProfileRshp> realList = new List<ProjectGroupProfileRshp>();
        if (Clients != null)
        {
          foreach (var item in Clients)
          {
            ProjectGroupProfileRshp typedItem;
            if ((typedItem = item as ProjectGroupProfileRshp) != null)
              realList.Add(typedItem);
          }
        }

        return new ReadOnlyCollection<ProjectGroupProfileRshp>(realList);
      }
    }

    public virtual bool IsGlobal
    {
      get
      {
        return _isGlobal;
      }
      set
      {
        _isGlobal = value;
      }
    }


    public static Action<ISession, Profile> DeletedMethod { get
      {
        return _deletedMethod;
      }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
      }
    }

    /// <summary>
    /// + appends, so callbacks run in registration order. - removes the last matching registration,
    /// and an emptied chain becomes null, which OnDelete then skips.
    /// </summary>
    public static void AddDeletedMethod(Action<ISession, Profile> deletedMethod)
    {
      DeletedMethod = DeletedMethod + deletedMethod;
    }

    public static void RemoveDeletedMethod(Action<ISession, Profile> deletedMethod)
    {
      DeletedMethod = DeletedMethod - deletedMethod;
    }


    public static Action<ISession, Profile, string> UpdatedMethod { get
      {
        return _updatedMethod;
      }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
      }
    }

    public static void AddUpdatedMethod(Action<ISession, Profile, string> updatedMethod)
    {
      UpdatedMethod = UpdatedMethod + updatedMethod;
    }

    public static void RemoveUpdatedMethod(Action<ISession, Profile, string> updatedMethod)
    {
      UpdatedMethod = UpdatedMethod - updatedMethod;
    }


    public static Action<ISession, Profile> SavedMethod { get
      {
        return _savedMethod;
      }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _savedMethod, value);
      }
    }

    public static void AddSavedMethod(Action<ISession, Profile> savedMethod)
    {
      SavedMethod = SavedMethod + savedMethod;
    }

    public static void RemoveSavedMethod(Action<ISession, Profile> savedMethod)
    {
      SavedMethod = SavedMethod - savedMethod;
    }



      /// <summary>
      /// The getter returns the real Organization behind a proxy, initializing it first if needed.
      /// The setter keeps both ends in step: moving from organization A to B calls
      /// A.InternalRemoveItemFromProfiles(this), stores B, then calls
      /// B.InternalAddItemToProfiles(this). Assigning the current value does nothing, and assigning
      /// null only removes this profile from the old organization.
      /// </summary>
      public virtual Organization Organization
      {
          get
          {
              var nhProxy = _organization as NHibernate.Proxy.INHibernateProxy;
              if (nhProxy != null)
              {
              var lazyInitializer = nhProxy.HibernateLazyInitializer;
              if (lazyInitializer.IsUninitialized)
              {
                  lazyInitializer.Initialize();
              }
              return (global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization)lazyInitializer.GetImplementation();
      }
              return _organization;
          }
      set
      {
      if (_organization != value)
      {
          if (_organization != null)
          {
              _organization.InternalRemoveItemFromProfiles(this);
          }
      _organization = value;
      if (_organization != null)
      {
              _organization.InternalAddItemToProfiles(this);
          }  
      }
      }
      }

      /// <summary>
      /// Uses the same two-sided pattern as Organization, against the project's Profiles list;
      /// OnDelete relies on setting this to null to detach the profile from the project.
      /// </summary>
      public virtual Project Project
      {
          get
          {
              var nhProxy = _project as NHibernate.Proxy.INHibernateProxy;
              if (nhProxy != null)
              {
              var lazyInitializer = nhProxy.HibernateLazyInitializer;
              if (lazyInitializer.IsUninitialized)
              {
                  lazyInitializer.Initialize();
              }
              return (global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project)lazyInitializer.GetImplementation();
      }
              return _project;
          }
      set
      {
      if (_project != value)
      {
          if (_project != null)
          {
              _project.InternalRemoveItemFromProfiles(this);
          }
      _project = value;
      if (_project != null)
      {
              _project.InternalAddItemToProfiles(this);
          }  
      }
      }
      }

    /// <summary>
    /// Keeps only the UserProfileRshp entries of Clients, returning an empty collection when
    /// Clients is null.
    /// </summary>
    [Subsets(typeof(IElement), "Clients")]
    public virtual ReadOnlyCollection<UserProfileRshp> UserProfileRshps
    {
      get
      {
        IList<UserProfileRshp> realList = new List<UserProfileRshp>();
        if (Clients != null)
        {
          foreach (var item in Clients)
          {
            UserProfileRshp typedItem;
            if ((typedItem = item as UserProfileRshp) != null)
              realList.Add(typedItem);
          }
        }

        return new ReadOnlyCollection<UserProfileRshp>(realList);
      }
    }

    /// <summary>
    /// Updated callbacks receive the changed property name and run before the base update handling.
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
