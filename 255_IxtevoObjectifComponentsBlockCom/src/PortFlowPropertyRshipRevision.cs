/*
 * Wraps a revision of a domain dependency that links a port to a flow property. Its Parent and
 * ClientElement are resolved to port revisions and its ServerElement to a flow property revision.
 * Each association turns the raw element revision into a domain element revision by a type test or
 * by a query through the stored session, then wraps it only when its SubtypeName matches the
 * expected wrapper name, and otherwise returns null. Identity members pass straight through to the
 * wrapped revision, and every read builds fresh wrappers.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions {
  #region Usings

  using System;
  using System.Collections.ObjectModel;

  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

  using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

  using BlockEntityWrappers = Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

  #endregion Usings

  #region PortFlowPropertyRshipRevision
  [DomainEntityWrapperRevision(typeof(EntityRevisions.IDomainDependencyRevision))]
  [RevisionOfDomainEntityWrapper(typeof(BlockEntityWrappers.PortFlowPropertyRship))]
  public class PortFlowPropertyRshipRevision : AbstractDomainEntityWrapperRevision {
    #region PROTECTED PROPERTIES

    /// <summary>
    /// Set once by the constructor, never null afterwards, and passed to every wrapper and query
    /// below.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    #endregion PROTECTED PROPERTIES

    #region PUBLIC PROPERTIES

    /// <summary>
    /// Only the constructor assigns this, and it refuses null, so Name, StereoType and
    /// AllProperties can dereference it directly.
    /// </summary>
    public EntityRevisions.IDomainDependencyRevision Instance { get; private set; }

    #region IElementRevision

    [DomainElementInstanceProperty]
    public Int64 Id => Instance == null ? 0 : Instance.Id;

    [DomainElementInstanceProperty]
    public Int64 Version => Instance == null ? 0 : Instance.Version;

    #endregion IElementRevision

    #endregion PUBLIC PROPERTIES

    #region PUBLIC METHODS

    /// <summary>
    /// Returns the wrapped revision reference itself.
    /// </summary>
    public override object GetInstance() {
      return this.Instance;
    }

    #region IDiagramElementRevision


    [DomainElementInstanceProperty]
    public string Name => Instance.Name;

    [Subsets(typeof(EntityRevisions.IElementRevision), nameof(EntityRevisions.IElementRevision.StereoType))]
    public EntityRevisions.IStereoTypeRevision StereoType => Instance.StereoType;


    [Subsets(typeof(EntityRevisions.IElementRevision), nameof(EntityRevisions.IElementRevision.AllProperties))]
    public ReadOnlyCollection<EntityRevisions.IPropertyRevision> AllProperties => Instance.AllProperties;

    #endregion IDiagramElementRevision

    #endregion PUBLIC METHODS

    #region CONSTRUCTORS

    /// <summary>
    /// Throws ArgumentNullException for a null session before it checks instance, so when both are
    /// null the reported parameter is session.
    /// </summary>
    public PortFlowPropertyRshipRevision(RiaSession session, 
                                          EntityRevisions.IDomainDependencyRevision instance) {
      if (session == null) {
        throw new ArgumentNullException(nameof(session));
      }
      if (instance == null) {
        throw new ArgumentNullException(nameof(instance));
      }

      this.RiaSession = session;
      this.Instance = instance;
    }


    #endregion CONSTRUCTORS

    #region Associations


    /// <summary>
    /// Casts Instance to the depends-relationship interface to read Parent, and the cast throws
    /// InvalidCastException if the wrapped revision does not implement it. A parent whose
    /// SubtypeName is not the Port name, such as a block, gives null.
    /// </summary>
    [Subsets(typeof(EntityRevisions.IElementRevision), "Owner",
           "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision")]
    public virtual BlockEntityWrappersRevisions.PortRevision ParentPort {
      get {
        EntityRevisions.IElementRevision parent = ((EntityRevisions.IDependsRelationshipRevision)Instance)?.Parent;
        if (parent == null)
          return default(BlockEntityWrappersRevisions.PortRevision);
        var element = parent as EntityRevisions.IDomainElementRevision
                   ?? EntityService.QueryEntity<EntityRevisions.IDomainElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
        if (element != null && element.SubtypeName ==
                                            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
          return new BlockEntityWrappersRevisions.PortRevision(RiaSession, element);
        return null;
      }
    }

    /// <summary>
    /// Port is the ClientElement side of the dependency, the other end from FlowProperty; a client
    /// element of any other subtype yields null.
    /// </summary>
    [Subsets(typeof(EntityRevisions.IDependsRelationshipRevision), "ClientElement", 
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision")]
    public virtual PortRevision Port {
      get {
        EntityRevisions.IElementRevision clientElement = ((EntityRevisions.IDependsRelationshipRevision)Instance)?.ClientElement;
        if (clientElement == null)
          return null;
        var element = clientElement as EntityRevisions.IDomainElementRevision
                   ?? EntityService.QueryEntity<EntityRevisions.IDomainElementRevision>(this.RiaSession, clientElement.Id, clientElement.ContextRevisionPointId);
        if (element != null && element.SubtypeName ==
                                          "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
          return new PortRevision(RiaSession, element);
        return null;
      }
    }

    /// <summary>
    /// Reads ServerElement and accepts only the FlowProperty subtype. Default of this class type is
    /// null, so a missing element, a failed query and a wrong subtype all return null.
    /// </summary>
    [Subsets(typeof(EntityRevisions.IDependsRelationshipRevision), "ServerElement",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPropertyRevision")]
    public virtual FlowPropertyRevision FlowProperty {
      get {
        EntityRevisions.IElementRevision serverElement = ((EntityRevisions.IDependsRelationshipRevision)Instance)?.ServerElement;
        if (serverElement == null)
          return default(FlowPropertyRevision);
        var element = serverElement as EntityRevisions.IDomainElementRevision
                   ?? EntityService.QueryEntity<EntityRevisions.IDomainElementRevision>(this.RiaSession, serverElement.Id, serverElement.ContextRevisionPointId);
        if (element != null && element.SubtypeName ==
                           "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty")
          return new FlowPropertyRevision(RiaSession, element);
        return null;
      }
    }
    #endregion Associations
  }
  #endregion PortFlowPropertyRshipRevision
}
