namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading;
  using System.Collections.ObjectModel;

  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Objectif.Components.EntityComponent.Entities;

  using Ixtevo.RiaFramework.RiaServices;

	/// <summary>
  /// Generated DomainServiceWrapper wrapping <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency"/>.
  /// Represents the Ria domain-relationship-type 'ActDiagramRefinesTestCaseRshp'
  /// with systemname 'Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp'.
  /// Not to be modified.
  /// </summary>
 	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class ActDiagramRefinesTestCaseRshp : AbstractDomainEntityWrapper {
 	#region Protected interface

    protected RiaSession RiaSession {
      get;
      private set;
    }

	#endregion Protected interface

	#region Public interface

    public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency Instance {
      get;
      private set;
    }

    public override object GetInstance() {
      return Instance;
    }

    /// <summary>
    /// Indicates whether entity is transient, i.e. not persisted.
    /// </summary>
		public override Boolean IsEntityTransient {
		  get {
        return Instance.IsEntityTransient;
      }
		}

		/// <summary>
  	/// Indicates whether entity is persisted.
  	/// </summary>
		public override Boolean IsEntityPersistent {
		  get {
        return Instance.IsEntityPersistent;
      }
		}

		/// <summary>
		/// Indicates whether entity is deleted.
		/// </summary>
		public override Boolean IsEntityDeleted {
		  get {
        return Instance.IsEntityDeleted;
      }
		}

    /// <summary>
    /// Gets the entity id for the domain instance.
    /// </summary>
    [DomainElementInstanceProperty]
    public Int64 Id {
      get {
        // A missing instance reads as id 0.
        if (Instance == null) {
          return 0;
        }
        return Instance.Id;
      }
    }
    
    /// <summary>
    /// Gets the entity version for the domain instance.
    /// </summary>
    [DomainElementInstanceProperty]
    public Int64 Version {
      get {
        // A missing instance reads as version 0.
        if (Instance == null) {
          return 0;
        }
        return Instance.Version;
      }
    }
    

    public override string Validate() {
      if (ValidationMethod!=null) {
        // Messages are concatenated in registration order. When no validator is registered, the
        // result is the empty string.
        String result = string.Empty;
        foreach(Func<RiaSession,ActDiagramRefinesTestCaseRshp,String> valMeth in ValidationMethod.GetInvocationList().Cast<Func<RiaSession,ActDiagramRefinesTestCaseRshp,String>>()) {
          // Each delegate in the invocation list is called separately so that every validator's
          // message is collected. Invoking the multicast delegate directly would return only the
          // last validator's string.
          result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + valMeth(RiaSession, this);
        }
        return result;
      }
      else {
        return String.Empty;
      }
    }

    /// <summary>
    /// The property is static, so validators are shared by every instance of this wrapper. Its
    /// setter is private, so the chain changes only through AddValidationMethod and
    /// RemoveValidationMethod.
    /// </summary>
    public static Func<RiaSession,ActDiagramRefinesTestCaseRshp,String> ValidationMethod {
      get {
        return _validationMethod;
      } private set {
        // The field is swapped with Interlocked.Exchange, so readers see either the old chain or
        // the new one as a whole reference.
        Interlocked.Exchange(ref _validationMethod, value);
      }
    } private static Func<RiaSession,ActDiagramRefinesTestCaseRshp,String> _validationMethod;

    /// <summary>
    /// Gets/sets the property Name.
    /// </summary>
    [DomainElementInstanceProperty]
    public string Name {
      get {
        return Instance.Name;
      }
      set {
        Instance.Name = value;
      }
    }


    /// <summary>Getter and setter for the property's StereoType.</summary>
    /// <remarks>Cross-lateral subset of the StereoType property of its immediate parent type
    ///          <see cref="IElement"/>. The property name in the subset's context is 'StereoType'.
    ///          Not intended to be used in (other) applications.</remarks>
    /// <value>Property value must conform to domain type <see cref="StereoType"/>.</value>
    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType {
      get {
        return Instance.StereoType;
      }
      set {
        Instance.StereoType = value;
      }
    }

    /// <summary>Getter for the property's AllProperties.</summary>
    /// <remarks>Cross-lateral subset of the AllProperties property of its immediate parent type
    ///          <see cref="IElement"/>. The property name in the subset's context is 'AllProperties'.
    ///          Not intended to be used in (other) applications.</remarks>
    /// <value>Property value must conform to domain type <see cref="IProperty"/>.</value>
    [Subsets(typeof(IElement), "AllProperties")]
    public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties {
      get {
        return Instance.AllProperties;
      }
    }




    /// <summary>
    /// Changes go straight to the wrapped instance. AllProperties returns that instance's read-only
    /// collection, so items are added only through this call.
    /// </summary>
    public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
      Instance.AddItemToAllProperties(item);
    }

    public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
      Instance.RemoveItemFromAllProperties(item);
    }

    /// <summary>
    /// Both arguments are required. The session is kept and passed to every hook this wrapper
    /// raises.
    /// </summary>
    public ActDiagramRefinesTestCaseRshp(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency instance) {
      if (session == null) {
        throw new ArgumentNullException("session");
      }
      
      if (instance == null) {
        throw new ArgumentNullException("instance");
      }
      
      RiaSession = session;

      // The stored instance is whatever EntityService.UnproxyEntity returns for this session, not
      // necessarily the object that was passed in.
      Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(session, instance);
    }

    public ActDiagramRefinesTestCaseRshp(RiaSession session) 
      {
      // A session is required, and a new unsaved dependency is created to wrap.
      if (session == null) {
        throw new ArgumentNullException("session");
      }
        
      RiaSession = session;

      // Every constructor leaves Instance non-null. The null checks in the getters and setters
      // below return null, 0 or do nothing only when it is absent.
      Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency();
      // The subtype name is the wrapper's full type name. The relationship getters compare
      // SubtypeName against typeof(...).ToString(), so this tag is what lets other code recognise
      // the new dependency as this relationship type.
      Instance.SubtypeName = typeof(ActDiagramRefinesTestCaseRshp).ToString();
    }



    /// <summary>Getter and setter for the property's ParentActivityDiagram.</summary>
    /// <remarks>Cross-lateral subset of the Owner property of its immediate parent type
    ///          <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"/>. The property name in the subset's context is 'ParentActivityDiagram'.
    ///          Not intended to be used in (other) applications.</remarks>
    /// <value>Property value must conform to domain type <see cref="ActivityDiagram"/>.</value>
    [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
    public virtual ActivityDiagram ParentActivityDiagram {
      get {
        if (Instance==null) {
          return null;
        }
        var subtypeInstance = Instance.GetParentAs<IAbstractDiagram>();
        // A parent whose subtype name is not ActivityDiagram's full type name yields null, even
        // though Instance has a parent. Each call builds a new ActivityDiagram wrapper.
        if (subtypeInstance != null && subtypeInstance.SubtypeName == typeof(ActivityDiagram).ToString())
          return new ActivityDiagram(RiaSession, subtypeInstance);
        return null;
      }
      set {
        if (Instance==null) {
          return;
        }
        if (value == null) {
          // Assigning null clears the owner.
          Instance.Parent = null;
        } else {
          // The parent is assigned only when it differs from the current one, so setting the same
          // diagram again leaves Instance.Parent untouched.
          if (Instance.Parent==null || !Instance.Parent.Equals(value.Instance)) {
            Instance.Parent = value.Instance;
          }
        }
      }
    }


    /// <summary>Getter and setter for the property's SourceActivityDiagram.</summary>
    /// <remarks>Cross-lateral subset of the ClientElement property of its immediate parent type
    ///          <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship"/>. The property name in the subset's context is 'SourceActivityDiagram'.
    ///          Not intended to be used in (other) applications.</remarks>
    /// <value>Property value must conform to domain type <see cref="ActivityDiagram"/>.</value>
    [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
    public virtual ActivityDiagram SourceActivityDiagram {
      get {
        if (Instance==null) {
          return null;
        }
        var subtypeInstance = Instance.GetClientElementAs<IAbstractDiagram>();
        // The source must be tagged with ActivityDiagram's subtype name. Any other client element
        // reads as null.
        if (subtypeInstance != null && subtypeInstance.SubtypeName == typeof(ActivityDiagram).ToString())
          return new ActivityDiagram(RiaSession, subtypeInstance);
        return null;
      }
      set {
        if (Instance==null) {
          return;
        }
        if (value == null) {
          Instance.ClientElement = null;
        } else {
          // The client element is written only when it changes.
          if (Instance.ClientElement==null || !Instance.ClientElement.Equals(value.Instance)) {
            Instance.ClientElement = value.Instance;
          }
        }
      }
    }


    /// <summary>Getter and setter for the property's TargetTestCase.</summary>
    /// <remarks>Cross-lateral subset of the ServerElement property of its immediate parent type
    ///          <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship"/>. The property name in the subset's context is 'TargetTestCase'.
    ///          Not intended to be used in (other) applications.</remarks>
    /// <value>Property value must conform to domain type <see cref="TestCase"/>.</value>
    [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    public virtual IDomainEntityWrapper TargetTestCase {
      get {
        if (Instance==null) {
          return null;
        }
        var subtypeInstance = Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
        // The target type is matched and resolved by its name string rather than by typeof. The
        // wrapper comes from EntityService.GetWrapperInstance, so the property is typed as
        // IDomainEntityWrapper.
        if (subtypeInstance != null && subtypeInstance.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
          return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase", subtypeInstance);
        return null;
      }
      set {
        if (Instance==null) {
          return;
        }
        if (value == null) {
          Instance.ServerElement = null;
        } else {
          // The wrapped object is read through GetInstance and cast with as. A wrapper whose
          // instance is not an IDomainElement produces null here, so the assignment below clears
          // ServerElement.
          if (Instance.ServerElement==null || !Instance.ServerElement.Equals(value.GetInstance() as IDomainElement)) {
            Instance.ServerElement = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement;
          }
        }
      }
    }





    public override void EntityUpdated(string propertyName) {
      // UpdatedMethod is null until a hook is added and again after the last one is removed, so it
      // must be checked before it is invoked.
      if (UpdatedMethod!=null) {
        UpdatedMethod(RiaSession, this, propertyName);
      }
    }

    /// <summary>
    /// Update hooks receive the session, this wrapper and the name of the changed property.
    /// </summary>
    public static Action<RiaSession,ActDiagramRefinesTestCaseRshp,String> UpdatedMethod {
      get {
        return _updatedMethod;
      } private set {
        Interlocked.Exchange(ref _updatedMethod, value);
      }
    } private static Action<RiaSession,ActDiagramRefinesTestCaseRshp,String> _updatedMethod;

    public override void EntityDeleted() {
      if (DeletedMethod!=null) {
        DeletedMethod(RiaSession, this);
      }
    }

    public static Action<RiaSession,ActDiagramRefinesTestCaseRshp> DeletedMethod {
      get {
        return _deletedMethod;
      } private set {
        Interlocked.Exchange(ref _deletedMethod, value);
      }
    } private static Action<RiaSession,ActDiagramRefinesTestCaseRshp> _deletedMethod;

    public static void AddValidationMethod(Func<RiaSession,ActDiagramRefinesTestCaseRshp,String> validationMethod) {
      // Delegate.Combine with a null chain returns the added delegate alone. This is how the first
      // registration creates the chain.
      ValidationMethod = (Func<RiaSession,ActDiagramRefinesTestCaseRshp,String>) Delegate.Combine(ValidationMethod, validationMethod);
    }

    public static void RemoveValidationMethod(Func<RiaSession,ActDiagramRefinesTestCaseRshp,String> validationMethod) {
      // Delegate.Remove drops the last matching occurrence and leaves the chain unchanged when
      // there is no match. Removing the only delegate yields null, which is why Validate checks
      // for null.
      ValidationMethod = (Func<RiaSession,ActDiagramRefinesTestCaseRshp,String>) Delegate.Remove(ValidationMethod, validationMethod);
    }

    public static void AddUpdatedMethod(Action<RiaSession,ActDiagramRefinesTestCaseRshp,String> updatedMethod) {
      UpdatedMethod = (Action<RiaSession,ActDiagramRefinesTestCaseRshp,String>) Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    public static void RemoveUpdatedMethod(Action<RiaSession,ActDiagramRefinesTestCaseRshp,String> updatedMethod) {
      UpdatedMethod = (Action<RiaSession,ActDiagramRefinesTestCaseRshp,String>) Delegate.Remove(UpdatedMethod, updatedMethod);
    }


    public override void EntitySaved() {
      if (SavedMethod!=null) {
        SavedMethod(RiaSession, this);
      }
    }

    public static Action<RiaSession,ActDiagramRefinesTestCaseRshp> SavedMethod {
      get {
        return _savedMethod;
      } private set {
        Interlocked.Exchange(ref _savedMethod, value);
      }
    } private static Action<RiaSession,ActDiagramRefinesTestCaseRshp> _savedMethod;

    public static void AddSavedMethod(Action<RiaSession,ActDiagramRefinesTestCaseRshp> savedMethod) {
      SavedMethod = (Action<RiaSession,ActDiagramRefinesTestCaseRshp>) Delegate.Combine(SavedMethod, savedMethod);
    }

    public static void RemoveSavedMethod(Action<RiaSession,ActDiagramRefinesTestCaseRshp> savedMethod) {
      SavedMethod = (Action<RiaSession,ActDiagramRefinesTestCaseRshp>) Delegate.Remove(SavedMethod, savedMethod);
    }


    public static void AddDeletedMethod(Action<RiaSession,ActDiagramRefinesTestCaseRshp> deletedMethod) {
      DeletedMethod = (Action<RiaSession,ActDiagramRefinesTestCaseRshp>) Delegate.Combine(DeletedMethod, deletedMethod);
    }

    public static void RemoveDeletedMethod(Action<RiaSession,ActDiagramRefinesTestCaseRshp> deletedMethod) {
      DeletedMethod = (Action<RiaSession,ActDiagramRefinesTestCaseRshp>) Delegate.Remove(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Lifecycle hooks are shared by all instances, like the other hook chains. Their setter is
    /// private, so they change only through the Add and Remove methods below.
    /// </summary>
    public static Action<RiaSession,ActDiagramRefinesTestCaseRshp> EntityLifecycleUpdatedMethod {
      get {
        return _entityLifecycleUpdatedMethod;
      } private set {
        Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
      }
    } private static Action<RiaSession,ActDiagramRefinesTestCaseRshp> _entityLifecycleUpdatedMethod;

    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession,ActDiagramRefinesTestCaseRshp> entityLifecycleUpdatedMethod) {
      EntityLifecycleUpdatedMethod = (Action<RiaSession,ActDiagramRefinesTestCaseRshp>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession,ActDiagramRefinesTestCaseRshp> entityLifecycleUpdatedMethod) {
      EntityLifecycleUpdatedMethod = (Action<RiaSession,ActDiagramRefinesTestCaseRshp>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    public override void EntityLifecycleUpdated() {
      if (EntityLifecycleUpdatedMethod!=null) {
        EntityLifecycleUpdatedMethod(RiaSession, this);
      }
    }

    /// <summary>
    /// This raises the same hooks as EntityUpdated, using the null-conditional form instead of an
    /// explicit check.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName) {
      UpdatedMethod?.Invoke(RiaSession, this, propertyName);
    }
		
	#endregion Public interface
	}

}
