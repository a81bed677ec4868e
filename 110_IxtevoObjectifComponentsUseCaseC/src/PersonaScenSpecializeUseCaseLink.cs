namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
  #region Using Directives

  using System;
  using System.Linq;
  using System.Collections.ObjectModel;
  using System.Threading;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

  #endregion

  /// <summary>
  /// Wraps the specified <see cref="IAbstractDiagramEdge"/>.
  /// </summary>
  [DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
  public class PersonaScenSpecializeUseCaseLink : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// Gets the <see cref="RiaSession"/> on which the transaction is executed.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// Backing field of <see cref="ValidationMethod"/>.
    /// </summary>
    private static Func<RiaSession, PersonaScenSpecializeUseCaseLink, string> _validationMethod;

    /// <summary>
    /// Backing field of <see cref="UpdatedMethod"/>.
    /// </summary>
    private static Action<RiaSession, PersonaScenSpecializeUseCaseLink, string> _updatedMethod;

    /// <summary>
    /// Backing field of <see cref="DeletedMethod"/>.
    /// </summary>
    private static Action<RiaSession, PersonaScenSpecializeUseCaseLink> _deletedMethod;

    /// <summary>
    /// Backing field of <see cref="SavedMethod"/>.
    /// </summary>
    private static Action<RiaSession, PersonaScenSpecializeUseCaseLink> _savedMethod;

    /// <summary>
    /// Backing field of <see cref="EntityLifecycleUpdatedMethod"/>.
    /// </summary>
    private static Action<RiaSession, PersonaScenSpecializeUseCaseLink> _entityLifecycleUpdatedMethod;

    #region Domain Instance and other framework properties

    /// <summary>
    /// Gets the domain instance.
    /// </summary>
    /// <value>The domain instance.</value>
    public IAbstractDiagramEdge Instance { get; private set; }

    /// <summary>
    /// Gets the domain instance.
    /// </summary>
    public override object GetInstance() { return this.Instance; }
    /// <summary>
    /// Indicates whether the wrapped entity is transient.
    /// </summary>
    /// <value>Yes if the wrapped entity is transient, No if not</value>
    public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
    /// <summary>
    /// Indicates wheter the wrapped entity is persistent.
    /// </summary>
    /// <value>Yes if the wrapped entity is persistent, No if not</value>
    public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
    /// <summary>
    /// Indicates whether the wrapped entity is deleted.
    /// </summary>
    /// <value>Yes if the wrapped entity is deleted, No if not</value>
    public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

    #endregion

      #region Domain Instance Properties
      #region Domain (super-type) Properties
      /// <summary>
      /// The Id
      /// 
      /// </summary>
      [DomainElementInstanceProperty]
      public long Id { get { return (Instance != null ? Instance.Id : 0); } 
        }

      /// <summary>
      /// The Version
      /// 
      /// </summary>
      [DomainElementInstanceProperty]
      public long Version { get { return (Instance != null ? Instance.Version : 0); } 
        }

      /// <summary>
      /// The Name
      /// 
      /// </summary>
      [DomainElementInstanceProperty]
      public String Name 
      { 
        // Unlike Id and Version, Name reads the entity without a null check.
        get { return Instance.Name; }
           set { Instance.Name = value; } 
      }

      /// <summary>
      /// The StereoType
      /// 
      /// </summary>
      [Subsets(typeof(IElement), "StereoType")] 
      public IStereoType StereoType 
      { 
        get { return Instance.StereoType; }
           set { Instance.StereoType = value; } 
      }

      /// <summary>
      /// The AllProperties
      /// 
      /// </summary>
      [Subsets(typeof(IElement), "AllProperties")] 
      public ReadOnlyCollection<IProperty> AllProperties 
      { 
        get { return Instance.AllProperties; }
      }
      
      public void AddItemToAllProperties(IProperty item)
      {
      	 // Changes go straight to the wrapped entity; AllProperties then returns its read-only
      	 // view.
      	 Instance.AddItemToAllProperties(item);
      }
      
      public void RemoveItemFromAllProperties(IProperty item)
      {
       Instance.RemoveItemFromAllProperties(item);
      }
      #endregion
        #endregion


        #region Domain specific constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink"/> class.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>under which the entity instance is created.</param>
        /// <param name="instance">The <see cref="IAbstractDiagramEdge"/> instance being wrapped.</param>
        /// <exception cref="System.ArgumentNullException">session or instance is a null reference.</exception>
        public PersonaScenSpecializeUseCaseLink(RiaSession session, IAbstractDiagramEdge instance)          
        {
          // Both arguments are checked before anything is stored, so a wrapper never exists with a
          // null session or a null entity.
          if (session == null)
          {
            throw new ArgumentNullException("session");
          }
          if (instance == null)
          {
            throw new ArgumentNullException("instance");
          }
          this.RiaSession = session;
          // The unproxied entity is stored so later calls such as SemanticElement and Parent work
          // on the entity itself rather than on a proxy around it.
          Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink"/> class.<br/>
        /// A new transient instance is created.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>under which the entity instance is created.</param>
        /// <exception cref="System.ArgumentNullException">session is a null reference.</exception>
        public PersonaScenSpecializeUseCaseLink(RiaSession session)          
        {
          if (session == null)
          {
            throw new ArgumentNullException("session");
          }
          this.RiaSession = session;
          // The new entity is transient until saved; Id and Version read from it, not from any
          // stored row.
          Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge();
          // This full type name is the tag the relationship getters compare SubtypeName against,
          // so a link built here is recognised as this wrapper type; changing the string breaks
          // that lookup.
          Instance.SubtypeName = @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink";
        }

        #endregion

        #region Domain Relationship (or association) Properties

      /// <summary>
      /// The PersonaScenSpecializeUseCaseRshp
      /// 
      /// </summary>
      [Subsets(typeof(IDiagramElement), "SemanticElement", @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp")]
      public virtual PersonaScenSpecializeUseCaseRshp PersonaScenSpecializeUseCaseRshp
      {
        get 
        {
          if (Instance == null)
          {
             return null;
          }
          // A semantic element of a different subtype yields null, not an exception, so callers
          // cannot tell "no relationship" from "relationship of another kind".
          IDomainDependency domainInstance = Instance.GetSemanticElementAs<IDomainDependency>();
          if(domainInstance != null && domainInstance.SubtypeName == @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp")
          {
             // A new wrapper is built on every read, so two reads return different objects around
             // the same entity; compare the wrapped instances, not the wrappers.
             return new PersonaScenSpecializeUseCaseRshp(RiaSession, domainInstance) ;
          }
          return null;
        }
        set
        {
          if (Instance == null)
          {
            return;
          }
          if (value == null)
          {
            Instance.SemanticElement = null;            
          }
          else 
          {
            // The semantic element is only reassigned when it differs, so setting the same
            // relationship again leaves the entity untouched.
            if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
            {
              Instance.SemanticElement = value.Instance;  
            }
          }
        }
      }  

      /// <summary>
      /// The UseCaseDiagram
      /// 
      /// </summary>
      [Subsets(typeof(IElement), "Owner", @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
      public virtual UseCaseDiagram UseCaseDiagram
      {
        get 
        {
          if (Instance == null)
          {
             return null;
          }
          // The owner is read through the parent; a parent whose subtype is not the use case
          // diagram name gives null.
          IAbstractDiagram domainInstance = Instance.GetParentAs<IAbstractDiagram>();
          if(domainInstance != null && domainInstance.SubtypeName == @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
          {
             return new UseCaseDiagram(RiaSession, domainInstance) ;
          }
          return null;
        }
        set
        {
          if (Instance == null)
          {
            return;
          }          
          if (value == null)
          {
            Instance.Parent = null;            
          }
          else 
          {
            // The parent is only reassigned when it differs, so setting the same diagram again
            // leaves the entity untouched.
            if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
            {
              Instance.Parent = value.Instance;  
            }
          }
         }
      }  

      /// <summary>
      /// The PersonaScenarioNode
      /// 
      /// </summary>
      public virtual PersonaScenarioNode PersonaScenarioNode
      {
        get 
        {
          // The null-conditional covers a missing entity and a missing source in one check, unlike
          // the setter, which tests Instance separately.
          IDiagramElement domainInstance = Instance?.Source;
          if (domainInstance == null)
          {
             return null;
          }               
          // Source is typed as a general diagram element; when it is not already a node it is
          // loaded by Id through the session, which costs a query on each read.
          IAbstractDiagramNode node = (domainInstance as IAbstractDiagramNode) ??
                                      EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, domainInstance.Id);       
          // Only a node whose subtype is the persona scenario node name is wrapped; any other
          // source gives null.
          if(node != null && node.SubtypeName == @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode")
          {
             return new PersonaScenarioNode(RiaSession, node) ;
          }
          return null;
        }
        set
        {
          if (Instance == null)
          {
            return;
          }
          if (value == null)
          {
            Instance.Source = null;            
          }
          else 
          {
            // The source is only reassigned when it differs, so setting the same node again leaves
            // the entity untouched.
            if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
            {
              Instance.Source = value.Instance;  
            }
          }
        }
      }  

      /// <summary>
      /// The UseCaseNode
      /// 
      /// </summary>
      public virtual UseCaseNode UseCaseNode
      {
        get 
        {
          // Mirrors the source getter, reading the target end of the edge instead.
          IDiagramElement domainInstance = Instance?.Target;
          if (domainInstance == null)
          {
             return null;
          }               
          // A target that is not already a node is loaded by Id through the session on each read.
          IAbstractDiagramNode node = (domainInstance as IAbstractDiagramNode) ??
                                      EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, domainInstance.Id);       
          // Only a node whose subtype is the use case node name is wrapped; any other target gives
          // null.
          if(node != null && node.SubtypeName == @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode")
          {
             return new UseCaseNode(RiaSession, node) ;
          }
          return null;
        }
        set
        {
          if (Instance == null)
          {
            return;
          }
          if (value == null)
          {
            Instance.Target = null;            
          }
          else 
          {
            // The target is only reassigned when it differs, so setting the same node again leaves
            // the entity untouched.
            if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
            {
              Instance.Target = value.Instance;  
            }
          }
        }
      }  

      #endregion

        #region Domain Class Methods

        #region Validation

        /// <summary>
        /// Validate the domain instance.
		/// The validation method that is invoked is a combined method of the default methods and methods that are being plugged in later.
        /// </summary>
        public override string Validate()
        {
          // With no handler added, validation always passes with an empty string.
          if (ValidationMethod != null)
          {
            string validationResult = string.Empty;
            // Handlers are walked one by one so every result is collected; invoking the combined
            // delegate directly would return only the last handler's string.
            foreach (var customValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PersonaScenSpecializeUseCaseLink, string>>())  
            {
                // Results are concatenated in the order the handlers were added; a handler
                // returning null or an empty string adds nothing to the text.
                validationResult += (string.IsNullOrEmpty(validationResult) ? "" : System.Environment.NewLine) + customValidationMethod(RiaSession, this);
            }
          return validationResult;
          }
          else 
          {
             return string.Empty;
          }
        }
        
        /// <summary>
        /// Gets the delegate used to enable plugging in more methods than the default method.
        /// </summary>
        /// <value>The delegate method.</value>
        public static Func<RiaSession, PersonaScenSpecializeUseCaseLink, string> ValidationMethod
        {
          get
          {
            return _validationMethod;
          }
          private set
          {
          // The handler field is static, so one handler chain is shared by every wrapper of this
          // type in the process; the exchange swaps the whole chain in one step.
          Interlocked.Exchange(ref _validationMethod, value);
          }
        }
        
        #endregion
        
        #region Updates
        /// <summary>
        /// Executes the <see cref="UpdatedMethod"/> method.
        /// </summary>        
        public override void EntityUpdated(string propertyName)
        {
          // Every added handler runs in order with the same property name; an exception from one
          // stops the ones after it.
          if (UpdatedMethod != null)
          {
            UpdatedMethod(RiaSession, this, propertyName); 
          }
        }
        
        /// <summary>
        /// Gets the delegate used to enable plugging in more methods than the default method.
        /// </summary>
        /// <value>The delegate method.</value>
        public static Action<RiaSession, PersonaScenSpecializeUseCaseLink, string> UpdatedMethod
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
        
        #endregion

        #region Delete

        /// <summary>
        /// Executes the <see cref="DeletedMethod"/> method.
        /// </summary>       
        public override void EntityDeleted()
        {
          // Every added delete handler runs in order; an exception from one stops the ones after
          // it.
          if (DeletedMethod != null)
          {
            DeletedMethod(RiaSession, this); 
          }
        }
        
        /// <summary>
        /// Gets the delegate used to enable plugging in more methods than the default method.
        /// </summary>
        /// <value>The delegate method.</value>
        public static Action<RiaSession, PersonaScenSpecializeUseCaseLink> DeletedMethod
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

        #endregion
        #endregion

        #region Domain Class Extensions

        #region Validation

        /// <summary>
        /// Adds this method (delegate) to execute together with the previously added methods (delegates) in the pipe for
        /// per instance validation.
        /// </summary>
        /// <param name='validationMethod'>
        /// The delegate validation method that performs the validation.
        /// </param>
        public static void AddValidationMethod(Func<RiaSession, PersonaScenSpecializeUseCaseLink, string> validationMethod)
        {
          // Combine with a null current chain yields the added handler alone, and adding the same
          // handler twice makes it run twice.
          ValidationMethod = (Func<RiaSession, PersonaScenSpecializeUseCaseLink, string>) System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes this method (delegate) from the pipe for per instance validation.
        /// </summary>
        /// <param name='validationMethod'>
        /// The delegate validation method that performs the validation.
        /// </param>
        public static void RemoveValidationMethod(Func<RiaSession, PersonaScenSpecializeUseCaseLink, string> validationMethod)
        {
          // Remove takes out the last occurrence of the handler; removing one that was never added
          // leaves the chain unchanged, and removing the last one leaves null.
          ValidationMethod = (Func<RiaSession, PersonaScenSpecializeUseCaseLink, string>) System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion

        #region Update

        /// <summary>
        /// Adds this method (delegate) to execute together with the previously added methods (delegates) in the pipe for
        /// per instance execution of an update of the entity.
        /// This method pipeline executes when the entity has been updated
        /// </summary>
        /// <param name='updatedMethod'>
        /// The delegate implementation method that performs the action when an instance of this entity type is updated.
        /// </param>
        public static void AddUpdatedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseLink, string> updatedMethod)
        {
          // Adding the same update handler twice makes it run twice for each change.
          UpdatedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseLink, string>) System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes this method (delegate) from the pipe for the execution of the update method.
        /// This method pipeline executes when the entity has been updated
        /// </summary>
        /// <param name='updatedMethod'>
        /// The delegate implementation method that performs the action when an instance of this entity type is updated.
        /// </param>
        public static void RemoveUpdatedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseLink, string> updatedMethod)
        {
          // Removing the last update handler leaves the chain null, which EntityUpdated treats as
          // nothing to run.
          UpdatedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseLink, string>) System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion

        #region Saved

        /// <summary>
        /// Executes the <see cref="SavedMethod"/> method.
        /// </summary>        
        public override void EntitySaved()
        {
          // Every added save handler runs in order; an exception from one stops the ones after it.
          if (SavedMethod != null)
          {
            SavedMethod(RiaSession, this); 
          }
        }

        /// <summary>
        /// Gets the delegate used to enable plugging in more methods than the default method.
        /// </summary>
        /// <value>The delegate method.</value>
        public static Action<RiaSession, PersonaScenSpecializeUseCaseLink> SavedMethod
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
        #endregion
        #region Saved

        /// <summary>
        /// Adds this method (delegate) to execute together with the previously added methods (delegates) in the pipe for
        /// per instance execution of a save of the entity.
        /// </summary>
        /// <param name='savedMethod'>
        /// The delegate implementation method that performs the action when an instance of this entity type is saved.
        /// </param>
        public static void AddSavedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseLink> savedMethod)
        {
          // Adding the same save handler twice makes it run twice for each save.
          SavedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseLink>) System.Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes this method (delegate) from the pipe for the execution of the save method.
        /// </summary>
        /// <param name='savedMethod'>
        /// The delegate implementation method that performs the action when an instance of this entity type is saved.
        /// </param>
        public static void RemoveSavedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseLink> savedMethod)
        {
          // Removing the last save handler leaves the chain null, which EntitySaved treats as
          // nothing to run.
          SavedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseLink>) System.Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion

        #region Delete

        /// <summary>
        /// Adds this method (delegate) to execute together with the previously added methods (delegates) in the pipe for
        /// per instance execution of a delete of the entity.
        /// This method pipeline executes when the entity is deleted
        /// </summary>
        /// <param name='deletedMethod'>
        /// The delegate implementation method that performs the action when an instance of this entity type is deleted.
        /// </param>
        public static void AddDeletedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseLink> deletedMethod)
        {
            // Adding the same delete handler twice makes it run twice for each delete.
            DeletedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseLink>) System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes this method (delegate) from the pipe for the execution of the delete method.
        /// This method pipeline executes when the entity is deleted
        /// </summary>
        /// <param name='deletedMethod'>
        /// The delegate implementation method that performs the action when an instance of this entity type is deleted.
        /// </param>
        public static void RemoveDeletedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseLink> deletedMethod)
        {
            // Removing the last delete handler leaves the chain null, which EntityDeleted treats
            // as nothing to run.
            DeletedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseLink>) System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Gets the delegate used to enable plugging in more methods than the default method.
        /// </summary>
        /// <value>The delegate method.</value>
        public static Action<RiaSession, PersonaScenSpecializeUseCaseLink> EntityLifecycleUpdatedMethod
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
        /// Adds this method (delegate) to execute together with the previously added methods (delegates) in the pipe for
        /// per instance execution of a lifecycle update of the entity.
        /// </summary>
        /// <param name='entityLifecycleUpdatedMethod'>
        /// The delegate implementation method that performs the action when the lifecycle of an instance of this entity type is updated.
        /// </param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseLink> entityLifecycleUpdatedMethod)
        {
          // Adding the same lifecycle handler twice makes it run twice for each lifecycle change.
          EntityLifecycleUpdatedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseLink>) System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes this method (delegate) from the pipe for the execution of the lifecycle update method.
        /// </summary>
        /// <param name='entityLifecycleUpdatedMethod'>
        /// The delegate implementation method that performs the action when the lifecycle of an instance of this entity type is updated.
        /// </param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseLink> entityLifecycleUpdatedMethod)
        {
          // Removing the last lifecycle handler leaves the chain null, which
          // EntityLifecycleUpdated treats as nothing to run.
          EntityLifecycleUpdatedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseLink>) System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        /// <summary>
        /// Executes the <see cref="EntityLifecycleUpdatedMethod"/> method.
        /// </summary>       
        public override void EntityLifecycleUpdated()
        {
          // Every added lifecycle handler runs in order; an exception from one stops the ones
          // after it.
          if (EntityLifecycleUpdatedMethod != null)
          {
            EntityLifecycleUpdatedMethod(RiaSession, this); 
          }
        }
        
        /// <summary>
        /// Executes the <see cref="UpdatedMethod"/> method.
        /// </summary>
        /// <param name="propertyName">The name of the updated property.</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Runs the same update chain as EntityUpdated, so handlers added through
            // AddUpdatedMethod fire from either entry point.
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }
        
        #endregion
        #endregion
    }
}
