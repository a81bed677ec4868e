using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers
{
  #region Entity Proxy
  /// <summary>
  ///   Provides the ProcessStateMachineStateNode entity wrapper.
  /// </summary>
  [DomainEntityWrapper( typeof( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode ) )]
  public class ProcessStateMachineStateNode : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// The session is passed to every hook and to each related wrapper this node creates.
    /// </summary>
    protected RiaSession RiaSession
    {
      get;
      private set;
    }

    /// <summary>
    ///   Gets the instance of ProcessStateMachineStateNode which represents the business logic within the wrapper.
    /// </summary>
    public Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode Instance
    {
      get;
      private set;
    }

    /// <summary>
    ///   Gets the instance of ProcessStateMachineStateNode which represents the business logic within the wrapper.
    /// </summary>
    public override object GetInstance()
    {
      return Instance;
    }
    
    /// <summary>
    ///   Gets a value indicating whether the entity instance has been created locally rather than retrieved from the datastore.
    /// </summary>
    public override Boolean IsEntityTransient
    {
      get
      {
        return Instance.IsEntityTransient;
      }
    }
    
    /// <summary>
    ///   Gets a value indicating whether the entity instance has been retrieved from the datastore rather than created locally.
    /// </summary>
    public override Boolean IsEntityPersistent
    {
      get
      {
        return Instance.IsEntityPersistent;
      }
    }

    /// <summary>
    ///   Gets a value indicating whether the entity instance has been deleted and is tracked by the lifecycle systm.
    /// </summary>
    public override Boolean IsEntityDeleted
    {
      get
      {
        return Instance.IsEntityDeleted;
      }
    }
  /// <summary>
  ///   Gets the element ID of the element in the workspace.
  /// </summary>
  [DomainElementInstancePropertyAttribute]
  public long Id
  {
    get
    {
      // The property returns 0 when there is no instance. Name and the Is* properties below do not
      // check for null.
      return (Instance != null ? Instance.Id : 0);
    }
  }
  /// <summary>
  ///   Gets the element version of the element in the workspace.
  /// </summary>
  [DomainElementInstancePropertyAttribute]
  public long Version
  {
    get
    {
      return (Instance != null ? Instance.Version : 0);
    }
  }

      /// <summary>
      ///   Gets or sets the Name.
      /// </summary>
      [DomainElementInstancePropertyAttribute]
      public String Name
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
      ///   Gets or sets the StereoType.
      /// </summary>
      [Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
      public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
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
      ///   Gets or sets the AllProperties.
      /// </summary>
      [Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
      public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
      {
        get
        {
          return Instance.AllProperties;
        }
      }

      /// <summary>
      ///   Adds an item to the relationship 'AllProperties.'
      /// </summary>
      public void AddItemToAllProperties( Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item )
      {
        Instance.AddItemToAllProperties( item );
      }

      /// <summary>
      ///   Removes an item from the relationship 'AllProperties.'
      /// </summary>
      public void RemoveItemFromAllProperties( Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item )
      {
        Instance.RemoveItemFromAllProperties( item );
      }

      /// <summary>
      ///   Gets or sets the State.
      /// </summary>
      [Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement")]
      public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IState State
      {
        get
        {
          if (Instance == null)
            return null;

          // The getter returns the semantic element only when it is an IState, judging by the
          // generic call. Otherwise it may return null.
          return Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IState>();
        }
        set
        {
          if (Instance == null)
            return;

          if (value == null)
          {
            Instance.SemanticElement = null;
            return;
          }
          
          // The setter only assigns when the linked element actually changes, which avoids a
          // redundant write to SemanticElement when the same state is set again.
          if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
          {
            Instance.SemanticElement = value;
          }
        }
      }
      /// <summary>
      ///   Gets or sets the StateMachineDiagram.
      /// </summary>
      [Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")]
      public virtual ProcessStateMachineDiagram StateMachineDiagram
      {
        get
        {
          if (Instance == null)
            return null;

          var instance = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
          // Only a parent whose SubtypeName equals the diagram wrapper's full type name counts as
          // the owning diagram. Any other parent, or no parent, gives null. The string must stay
          // in step with the SubtypeName that ProcessStateMachineDiagram stamps on new instances.
          if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
            return new ProcessStateMachineDiagram( this.RiaSession, instance );

          return null;
        }
        set
        {
          if (Instance == null)
            return;

          if (value == null)
          {
            Instance.Parent = null;
            return;
          }

          // The parent is reassigned only when it differs from the wrapped diagram's instance.
          if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
          {
            Instance.Parent = value.Instance;
          }
        }
      }

      /// <summary>
      ///   Gets the list of OutgoingStateMachineTransitionLink.
      /// </summary>
      public virtual IList<ProcessStateMachineTransitionLink> OutgoingStateMachineTransitionLinks
      {
        get
        {
          // When there is no instance, this returns an empty list rather than null.
          var wrappedList = new List<ProcessStateMachineTransitionLink>();
          if (Instance == null)
            return wrappedList;
          
          // Edges whose SubtypeName names another wrapper type are skipped. The result is a fresh
          // list on every call, so adding to it or removing from it does not change the model.
          foreach (var instance in Instance.OutgoingSimpleEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink"))
          {
            wrappedList.Add( new ProcessStateMachineTransitionLink( RiaSession, instance ) );
          }

          return wrappedList;
        }
      }

      
      /// <summary>
      ///   Gets the list of IncomingStateMachineTransitionLink.
      /// </summary>
      public virtual IList<ProcessStateMachineTransitionLink> IncomingStateMachineTransitionLinks
      {
        get
        {
          var wrappedList = new List<ProcessStateMachineTransitionLink>();
          if (Instance == null)
            return wrappedList;
          
          foreach (var instance in Instance.IncomingSimpleEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink"))
          {
            wrappedList.Add( new ProcessStateMachineTransitionLink( RiaSession, instance ) );
          }

          return wrappedList;
        }
      }


    /// <summary>
    ///   Initializes a wrapper around an existing instance of the ProcessStateMachineStateNode entity instance.
    /// </summary>
    public ProcessStateMachineStateNode( RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode instance )
    {
      // Both arguments are required, so a wrapper always has a session. The null checks on
      // Instance in other members guard a state these constructors never produce.
      if (session == null)
      {
        throw new ArgumentNullException( "session" );
      }

      if (instance == null)
      {
        throw new ArgumentNullException( "instance" );
      }
      RiaSession = session;
      // The instance is unproxied through the session, so Instance holds the unwrapped entity
      // rather than the argument as passed.
      Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance );
    }

    /// <summary>
    ///   Initializes a new wrapper around a transient instance of the ProcessStateMachineStateNode entity instance.
    /// </summary>
    public ProcessStateMachineStateNode( RiaSession session )
    {
      if (session == null)
      {
        throw new ArgumentNullException( "session" );
      }

      RiaSession = session;
      // This constructor creates a fresh transient entity that belongs to no parent and has no
      // semantic element.
      Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();
      // Stamping the SubtypeName with this wrapper's full type name is what lets sibling wrappers
      // recognise this node when they filter by SubtypeName. Changing the string breaks that
      // matching.
      Instance.SubtypeName = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode";
    }

    /// <summary>
    ///   Validates the business logic exposed on the ProcessStateMachineStateNode.
    /// </summary>
    public override string Validate()
    {
      // The method returns String.Empty when no validator is registered. With validators present
      // it can also return String.Empty, so callers should test for empty text rather than null.
      if ( ValidationMethod != null )
      {
        var returnValue = String.Empty;

        // Each registered validator runs in registration order, and its text is joined onto the
        // result. A newline goes in only once the result so far is non-empty. So validators that
        // return "" before the first real message add nothing. One that returns "" after a message
        // still adds a trailing newline. For example, results "A", "", "B" give "A\n\nB", while
        // "", "A" gives "A".
        foreach ( Func<RiaSession, ProcessStateMachineStateNode, string> method in ValidationMethod.GetInvocationList() )
        {
          returnValue += ( String.IsNullOrEmpty( returnValue ) ? "" : Environment.NewLine ) + method( RiaSession, this );
        }
        return returnValue;
      }

      return String.Empty;
    }

    /// <summary>
    ///   Gets or sets the method which is called when the ProcessStateMachineStateNode is validated.
    /// </summary>
    public static Func<RiaSession, ProcessStateMachineStateNode, string> ValidationMethod
    {
      // The hook chains are static. They are shared by every instance of this wrapper across all
      // sessions, so registrations apply globally until they are removed.
      get { return _validationMethod; }
      // The setter is private and swaps the reference atomically. Add and Remove read the current
      // chain and then write a new one, so two threads registering at the same moment can still
      // lose one registration. The exchange only stops a reader from seeing a torn reference.
      private set { System.Threading.Interlocked.Exchange( ref _validationMethod, value ); }
    }
    private static Func<RiaSession, ProcessStateMachineStateNode, string> _validationMethod;

    /// <summary>
    ///   The method when the EntityUpdated method is called on the wrapper.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
      // This runs the same hook chain as InvokeUpdatedMethods, with the same session, wrapper and
      // property name.
      if (UpdatedMethod != null)
      {
        UpdatedMethod(RiaSession, this, propertyName);
      }
    }

    /// <summary>
    ///   Gets or sets the method which is called when the ProcessStateMachineStateNode has been updated.
    /// </summary>
    public static Action<RiaSession, ProcessStateMachineStateNode, string> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { System.Threading.Interlocked.Exchange( ref _updatedMethod, value ); }
    }
    private static Action<RiaSession, ProcessStateMachineStateNode, string> _updatedMethod;

    /// <summary>
    ///   EntityDeleted method is called on the wrapper.
    /// </summary>
    public override void EntityDeleted()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(RiaSession, this);
      }
    }

    /// <summary>
    ///   Gets or sets the method which is called when the ProcessStateMachineStateNode has been deleted.
    /// </summary>
    public static Action<RiaSession, ProcessStateMachineStateNode> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { System.Threading.Interlocked.Exchange( ref _deletedMethod, value ); }
    }
    private static Action<RiaSession, ProcessStateMachineStateNode> _deletedMethod;

    /// <summary>
    ///   Registers an Validation method to be called when the ProcessStateMachineStateNode is validated.
    /// </summary>
    /// <param name="validationMethod">The method which is called when the ProcessStateMachineStateNode is validated.</param>
    public static void AddValidationMethod( Func<RiaSession, ProcessStateMachineStateNode, string> validationMethod )
    {
      // Delegate.Combine treats a null current chain as empty and appends the new method. Adding
      // the same method twice makes it run twice.
      ValidationMethod = (Func<RiaSession, ProcessStateMachineStateNode, string>)Delegate.Combine( ValidationMethod, validationMethod );
    }

    /// <summary>
    ///   Registers an Validation method for removal.
    /// </summary>
    /// <param name="validationMethod">The method which is called when the ProcessStateMachineStateNode is validated.</param>
    public static void RemoveValidationMethod( Func<RiaSession, ProcessStateMachineStateNode, string> validationMethod )
    {
      // Delegate.Remove takes off the last occurrence of the method. The property becomes null
      // once the chain is empty. Removing a method that was never added leaves the chain
      // unchanged.
      ValidationMethod = (Func<RiaSession, ProcessStateMachineStateNode, string>)Delegate.Remove( ValidationMethod, validationMethod );
    }

    /// <summary>
    ///   Registers an Updated method to be called when the ProcessStateMachineStateNode has been updated.
    /// </summary>
    /// <param name="updatedMethod">The method which is called when the ProcessStateMachineStateNode has been updated.</param>
    public static void AddUpdatedMethod( Action<RiaSession, ProcessStateMachineStateNode, string> updatedMethod )
    {
      UpdatedMethod = (Action<RiaSession, ProcessStateMachineStateNode, string>)Delegate.Combine( UpdatedMethod, updatedMethod );
    }

    /// <summary>
    ///   Registers an Updated method for removal.
    /// </summary>
    /// <param name="updatedMethod">The method which is called when the ProcessStateMachineStateNode has been updated.</param>
    public static void RemoveUpdatedMethod( Action<RiaSession, ProcessStateMachineStateNode, string> updatedMethod )
    {
      UpdatedMethod = (Action<RiaSession, ProcessStateMachineStateNode, string>)Delegate.Remove( UpdatedMethod, updatedMethod );
    }
    /// <summary>
    ///   EntitySaved method is called after the entity is saved.
    /// </summary>
    public override void EntitySaved()
    {
      if (SavedMethod != null)
      {
        SavedMethod(RiaSession, this);
      }
    }

    /// <summary>
    ///   Gets or sets the method which is called when the ProcessStateMachineStateNode has been saved.
    /// </summary>
    public static Action<RiaSession, ProcessStateMachineStateNode> SavedMethod
    {
      get { return _savedMethod; }
      private set { System.Threading.Interlocked.Exchange( ref _savedMethod, value ); }
    }
    private static Action<RiaSession, ProcessStateMachineStateNode> _savedMethod;

    /// <summary>
    ///   Registers a method to be called when the ProcessStateMachineStateNode has been saved.
    /// </summary>
    /// <param name="savedMethod">The method which is called when the ProcessStateMachineStateNode has been saved.</param>
    public static void AddSavedMethod( Action<RiaSession, ProcessStateMachineStateNode> savedMethod )
    {
      SavedMethod = (Action<RiaSession, ProcessStateMachineStateNode>)Delegate.Combine( SavedMethod, savedMethod );
    }

    /// <summary>
    ///   Registers a savedMethod method for removal.
    /// </summary>
    /// <param name="savedMethod">The method which is called when the ProcessStateMachineStateNode has been saved.</param>
    public static void RemoveSavedMethod( Action<RiaSession, ProcessStateMachineStateNode> savedMethod )
    {
      SavedMethod = (Action<RiaSession, ProcessStateMachineStateNode>)Delegate.Remove( SavedMethod, savedMethod );
    }

    
    /// <summary>
    ///   Registers a method to be called when the ProcessStateMachineStateNode has been deleted.
    /// </summary>
    /// <param name="deletedMethod">The method which is called when the ProcessStateMachineStateNode has been deleted.</param>
    public static void AddDeletedMethod( Action<RiaSession, ProcessStateMachineStateNode> deletedMethod )
    {
      DeletedMethod = (Action<RiaSession, ProcessStateMachineStateNode>)Delegate.Combine( DeletedMethod, deletedMethod );
    }
    /// <summary>
    ///   Registers a deletedMethod method for removal.
    /// </summary>
    /// <param name="deletedMethod">The method which is called when the ProcessStateMachineStateNode has been deleted.</param>
    public static void RemoveDeletedMethod( Action<RiaSession, ProcessStateMachineStateNode> deletedMethod )
    {
      DeletedMethod = (Action<RiaSession, ProcessStateMachineStateNode>)Delegate.Remove( DeletedMethod, deletedMethod );
    }
    /// <summary>
    ///   Gets or sets the method which is called after the entity has been updated.
    /// </summary>
    public static Action<RiaSession, ProcessStateMachineStateNode> EntityLifecycleUpdatedMethod
    {
      get { return _entityLifecycleUpdatedMethod; }
      private set { System.Threading.Interlocked.Exchange( ref _entityLifecycleUpdatedMethod, value ); }
    }
    private static Action<RiaSession, ProcessStateMachineStateNode> _entityLifecycleUpdatedMethod;

    /// <summary>
    ///   Registers a method to be called when the ProcessStateMachineStateNode has been updated.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">The method which is called when the ProcessStateMachineStateNode has been updated.</param>
    public static void AddEntityLifecycleUpdatedMethod( Action<RiaSession, ProcessStateMachineStateNode> entityLifecycleUpdatedMethod )
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, ProcessStateMachineStateNode>)Delegate.Combine( EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod );
    }

    /// <summary>
    ///   Registers a entityLifecycleUpdatedMethod method for removal.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">The method which is called when the ProcessStateMachineStateNode has been updated.</param>
    public static void RemoveEntityLifecycleUpdatedMethod( Action<RiaSession, ProcessStateMachineStateNode> entityLifecycleUpdatedMethod )
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, ProcessStateMachineStateNode>)Delegate.Remove( EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod );
    }
    /// <summary>
    ///   EntityLifecycleUpdated method is called on the wrapper.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      // This hook chain is separate from UpdatedMethod. It takes no property name and is
      // registered through AddEntityLifecycleUpdatedMethod.
      if (EntityLifecycleUpdatedMethod != null)
      {
        EntityLifecycleUpdatedMethod(RiaSession, this);
      }
    }
    /// <summary>
    ///   Invokes the updated methods.
    /// </summary>
    /// <param name="propertyName">The name of the property that was updated.</param>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      // The hook is copied to a local first. A concurrent Remove that nulls the static between the
      // check and the call then cannot cause a NullReferenceException. EntityUpdated below reads
      // the property twice and does not have this guard.
      var updatedMethod = UpdatedMethod;
      if (updatedMethod != null)
      {
        updatedMethod(RiaSession, this,  propertyName);
      }
    }
  }
  #endregion

}
