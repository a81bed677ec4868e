using System.Linq;
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions
{
  using System;
  using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
  using System.Collections.Generic;

  /// <summary>
  /// Defines wrapper revision for ProcessStateMachineAnyStateNode.
  /// This file should not be modified.
  /// </summary>
  [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
  [RevisionOfDomainEntityWrapper(typeof(ProcessStateMachineAnyStateNode))]
  public class ProcessStateMachineAnyStateNodeRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Gets or sets riaSession.
    /// </summary>
    /// <value>The RiaServices session object from which wrapper can get information.</value>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// Gets or sets instance.
    /// </summary>
    /// <value>The entity which to wrap.</value>
    public IAbstractDiagramNodeRevision Instance { get; private set; }

    /// <summary>
    /// Returns instance of this wrapper.
    /// </summary>
    /// <returns>Instance.</returns>
    public override object GetInstance()
    {
      // Returns the wrapped node revision itself rather than this wrapper, so callers reach the
      // underlying revision entity.
      return Instance;
    }

    /// <summary>
    /// <para>Property which specifies value of extended property 'Id'.</para>
    /// <para>Description from model: Globally unique persistent identifier</para>
    /// </summary>
    [DomainElementInstanceProperty]
    //---REGION integration: CUSTOM PROPERTY ASSOCIATION BEFORE INSTANCE PROPERTY METHOD GETTER.Id==9ifJkDMFkUWK/1kvNeL8+A---//
    //---END REGION---//
    public long Id
    {
      get
      {
        // Instance is never null after construction, so the null branch only matters for a derived
        // class; it would then yield 0 instead of throwing.
        var value = Instance == null ? default(long) : Instance.Id;
        //---REGION integration: CUSTOM PROPERTY ASSOCIATION AFTER INSTANCE PROPERTY METHOD GETTER.Id==SymJA_FMAkiSEdQa/w4jBA---//
        //---END REGION---//
        return value;
      }
      //---REGION integration: CUSTOM PROPERTY SETTER.Id==v98DfMlO60q9Cl29SEnR7A---//
      //---END REGION
    }

    /// <summary>
    /// <para>Property which specifies value of extended property 'Version'.</para>
    /// <para>Description from model: The arbitrary schema related version number of the object.</para>
    /// </summary>
    [DomainElementInstanceProperty]
    //---REGION integration: CUSTOM PROPERTY ASSOCIATION BEFORE INSTANCE PROPERTY METHOD GETTER.Version==JmPbKzFTt0aZFhfekwK+Ug---//
    //---END REGION---//
    public long Version
    {
      get
      {
        // Same null guard as Id: a missing instance gives version 0, not an exception.
        var value = Instance == null ? default(long) : Instance.Version;
        //---REGION integration: CUSTOM PROPERTY ASSOCIATION AFTER INSTANCE PROPERTY METHOD GETTER.Version==KtHodL8fK0CFJ+xYNQ1sqw---//
        //---END REGION---//
        return value;
      }
      //---REGION integration: CUSTOM PROPERTY SETTER.Version==XS7Lq4x2MUibBJ0vC3T7WA---//
      //---END REGION
    }

    /// <summary>
    /// <para>Property which specifies value of extended property 'Name'.</para>
    /// </summary>
    [DomainElementInstanceProperty]
    //---REGION integration: CUSTOM PROPERTY ASSOCIATION BEFORE INSTANCE PROPERTY METHOD GETTER.Name==/g8pmEJXgEiCuH9O9RK/ng---//
    //---END REGION---//
    public string Name
    {
      get
      {
        // Unlike Id and Version there is no null guard here; a null Instance would throw
        // NullReferenceException, which the constructor rules out.
        var value = Instance.Name;
        //---REGION integration: CUSTOM PROPERTY ASSOCIATION AFTER INSTANCE PROPERTY METHOD GETTER.Name==MJpshLP6UUqL06fY4gfu5w---//
        //---END REGION---//
        return value;
      }
      //---REGION integration: CUSTOM PROPERTY SETTER.Name==0ynzHF4hWE6BHw50I2/WCw---//
      //---END REGION
    }

    /// <summary>
    /// <para>Property which specifies value of extended property 'StereoType'.</para>
    /// <para>Description from model: Semantical extension of the Element type</para>
    /// </summary>
    [Subsets(typeof(IElementRevision), "StereoType")]
    //---REGION integration: CUSTOM PROPERTY ASSOCIATION BEFORE INSTANCE PROPERTY METHOD GETTER.StereoType==Sh83VT0SokeYeMSL2b55FA---//
    //---END REGION---//
    public IStereoTypeRevision StereoType
    {
      get
      {
        // Passes the node revision's stereotype through unchanged, including null when none is
        // set.
        var value = Instance.StereoType;
        //---REGION integration: CUSTOM PROPERTY ASSOCIATION AFTER INSTANCE PROPERTY METHOD GETTER.StereoType==Uu7QBufyTUqMU6HfnxAWCw---//
        //---END REGION---//
        return value;
      }
      //---REGION integration: CUSTOM PROPERTY SETTER.StereoType==QZLvwWWVvU+La3cSY3HMVA---//
      // Some parts of integration code was removed in this setter because it is readonly.
      //---END REGION
    }

    //---REGION integration: CUSTOM CODE##6p4utpD0q0u+hX+DZUt22w##Begin---//
    //---END REGION---//

    /// <summary>
    /// <para>Property which specifies value of extended property 'AllProperties'.</para>
    /// <para>Description from model: The ordered set of properties with which this element is described.</para>
    /// </summary>
    [Subsets(typeof(IElementRevision), "AllProperties")]
    //---REGION integration: CUSTOM PROPERTY ASSOCIATION BEFORE INSTANCE PROPERTY METHOD GETTER.AllProperties==Yz4NwYbiWU+sUMTn5gsI1w---//
    //---END REGION---//
    public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
    {
      get
      {
        // Returns the instance's own read-only collection, not a copy, so the property order is
        // the order the instance keeps.
        var value = Instance.AllProperties;
        //---REGION integration: CUSTOM PROPERTY ASSOCIATION AFTER INSTANCE PROPERTY METHOD GETTER.AllProperties==UnO5wnU9mk2KaO2nrxfPaA---//
        //---END REGION---//
        return value;
      }
      //---REGION integration: CUSTOM PROPERTY SETTER.AllProperties==Erqh/r1AA0OCvlQldrb/3Q---//
      // Some parts of integration code was removed in this setter because it is readonly.
      //---END REGION
    }

    //---REGION integration: CUSTOM CODE##kHsX4SE6Zkuz45jMH7znZg##Begin---//
    //---END REGION---//

    /// <summary>
    /// Construct a new ProcessStateMachineAnyStateNodeRevision.
    /// </summary>
    /// <param name="session">The RiaServices session object to which wrapper will attach.</param>
    /// <param name="instance">The IAbstractDiagramNodeRevision instance which will be wrapped by this wrapper.</param>
    public ProcessStateMachineAnyStateNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
    {
      // Both arguments are checked before anything is stored, so a wrapper never exists with a
      // null session or instance.
      if (session == null)
      {
        throw new System.ArgumentNullException("session");
      }

      if (instance == null)
      {
        throw new System.ArgumentNullException("instance");
      }

      // The session is kept so that later lookups of related revisions (pseudo-state, owner
      // diagram, links) run against the same session.
      this.RiaSession = session;
      this.Instance = instance;
      //---REGION integration: CUSTOM CODE##krNIskfZHUyW0wltt7EweA##Begin---//
      //---END REGION---//
    }
    //---REGION integration: CUSTOM CODE##QaFCkb7VfUm+d5dEcrABnQ##Begin---//
    //---END REGION---//

    /// <summary>
    /// <para>Property which specifies value of extended property 'PseudoState'.</para>
    /// <para>Description from model: [Redefinition] The diagram element which represents the Any State.</para>
    /// </summary>
    [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
    //---REGION integration: CUSTOM PROPERTY ASSOCIATION BEFORE INSTANCE PROPERTY METHOD GETTER.PseudoState==tI4hsX3UbUKTv0dzxJoT3w---//
    //---END REGION---//
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PseudoStateRevision PseudoState
    {
      get
      {
        // The null-conditional guards both a null Instance and a node with no semantic element;
        // either case yields null.
        var semanticElementRevision = Instance?.SemanticElement;
        if (semanticElementRevision == null)
        {
          return null;
        }

        // When the semantic element is already a pseudo-state revision it is returned directly,
        // avoiding a query.
        var targetRevision = semanticElementRevision as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PseudoStateRevision;
        if (targetRevision != null)
        {
          return targetRevision;
        }

        // Otherwise the pseudo-state is fetched by the element's id at its own context revision
        // point, so the result belongs to the same point in history as the node; the query result,
        // possibly null, is returned as is.
        var value = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PseudoStateRevision>(this.RiaSession, semanticElementRevision.Id, semanticElementRevision.ContextRevisionPointId);
        //---REGION integration: CUSTOM PROPERTY ASSOCIATION AFTER INSTANCE PROPERTY METHOD GETTER.PseudoState==IPHSiWLw/0iGXKfitJwjRQ---//
        //---END REGION---//
        return value;
      }
      //---REGION integration: CUSTOM PROPERTY SETTER.PseudoState==XX5zjTiKJkuloYS8PA4lyA---//
      // Some parts of integration code was removed in this setter because it is readonly.
      //---END REGION
    }

    /// <summary>
    /// <para>Property which specifies value of extended property 'ProcessStateMachineDiagram'.</para>
    /// <para>Description from model: [Redefinition] A backreference to the Any State's container diagram.</para>
    /// </summary>
    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramRevision")]
    //---REGION integration: CUSTOM PROPERTY ASSOCIATION BEFORE INSTANCE PROPERTY METHOD GETTER.ProcessStateMachineDiagram==M9A961hJQ0WjQ+WGok73fg---//
    //---END REGION---//
    public virtual ProcessStateMachineDiagramRevision ProcessStateMachineDiagram
    {
      get
      {
        // A node without a parent, or a null Instance, has no owning diagram and yields null.
        var ownerRevision = Instance?.Parent;
        if (ownerRevision == null)
        {
          return null;
        }

        // The parent is used directly if it is already a diagram revision; only otherwise is it
        // looked up by id at its context revision point.
        Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision actualRevision = ownerRevision as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision;
        if (actualRevision == null)
        {
          actualRevision = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision>(this.RiaSession, ownerRevision.Id, ownerRevision.ContextRevisionPointId);
        }

        // A diagram of any other subtype, or a failed lookup, yields null, so callers get a state
        // machine diagram wrapper or nothing.
        var value = actualRevision != null && actualRevision.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram"
          ? new ProcessStateMachineDiagramRevision(this.RiaSession, actualRevision)
          : null;
        //---REGION integration: CUSTOM PROPERTY ASSOCIATION AFTER INSTANCE PROPERTY METHOD GETTER.ProcessStateMachineDiagram==nAD1rS+OgEqWNQZR5LSyEQ---//
        //---END REGION---//
        return value;
      }
      //---REGION integration: CUSTOM PROPERTY SETTER.ProcessStateMachineDiagram==lhJFqgjJYUCT0T57eo1+NA---//
      // Some parts of integration code was removed in this setter because it is readonly.
      //---END REGION
    }

    //---REGION integration: CUSTOM CODE##T/gET7CcoEq+FwWaZ342pQ##Begin---//
    //---END REGION---//
    
    /// <summary>
    /// <para>Property which specifies value of extended property 'OutgoingStateMachineTransitionLinks'.</para>
    /// <para>Description from model: Returns the ProcessStateMachineTransitionLink instances starting on this element</para>
    /// </summary>
    //---REGION integration: CUSTOM PROPERTY ASSOCIATION BEFORE INSTANCE PROPERTY METHOD GETTER.OutgoingStateMachineTransitionLinks==6HXYn7DLmUWz8euEvWYEoA---//
    //---END REGION---//
    public virtual System.Collections.Generic.IList<ProcessStateMachineTransitionLinkRevision> OutgoingStateMachineTransitionLinks
    {
      get
      {
        // A fresh list per read: the result is empty, not null, when Instance is null or there are
        // no matching edges.
        System.Collections.Generic.IList<ProcessStateMachineTransitionLinkRevision> value = new System.Collections.Generic.List<ProcessStateMachineTransitionLinkRevision>();
        if (Instance != null)
        {
          // Only outgoing simple edges whose subtype name is the transition link are wrapped; all
          // other outgoing edges are ignored.
          foreach (IAbstractDiagramEdgeRevision geOutgoingStateMachineTransitionLink in Instance.OutgoingSimpleEdges
            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink"))
          {
            value.Add(new ProcessStateMachineTransitionLinkRevision(this.RiaSession, geOutgoingStateMachineTransitionLink));
          }
        }

        //---REGION integration: CUSTOM PROPERTY ASSOCIATION AFTER INSTANCE PROPERTY METHOD GETTER.OutgoingStateMachineTransitionLinks==ADR2+nT3kkWCU0BXKgH9PQ---//
        //---END REGION---//
        return value;
      }
      //---REGION integration: CUSTOM PROPERTY SETTER.OutgoingStateMachineTransitionLinks==UeyZHVxrOEG5qYtWS1HhHQ---//
      // Some parts of integration code was removed in this setter because it is readonly.
      //---END REGION
    }
    //---REGION integration: CUSTOM CODE##Xml1hp5orEqAkrB88z6ySQ##Begin---//
    //---END REGION---//
  }
}
