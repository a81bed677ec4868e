/*
 * Wraps a revision of a domain dependency as an item-flow relationship. Identity, name, stereotype
 * and properties pass straight through to the wrapped revision, while Description and IsInvalid
 * are read from its named property records. The association getters take the dependency's Parent,
 * ClientElement or ServerElement and turn it into a domain element revision, either by a type test
 * or by a query through the stored session. Each one wraps that element as a block or port
 * revision only when its SubtypeName matches, and otherwise returns null. Every getter builds new
 * wrapper objects on each call, and nothing is cached.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions {
  #region Usings

  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;

  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

  using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

  using BlockEntityWrappers = Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

  #endregion Usings

  #region ItemFlowRelationshipRevision
  [DomainEntityWrapperRevision(typeof(EntityRevisions.IDomainDependencyRevision))]
  [RevisionOfDomainEntityWrapper(typeof(BlockEntityWrappers.ItemFlowRelationship))]
  public class ItemFlowRelationshipRevision : AbstractDomainEntityWrapperRevision {
    #region PROTECTED PROPERTIES

    /// <summary>
    /// Set once by the constructor and never null afterwards; every nested wrapper and every entity
    /// query below receives this same session.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    #endregion PROTECTED PROPERTIES

    #region PUBLIC PROPERTIES

    /// <summary>
    /// Only the constructor assigns this, and it refuses null, so the members that dereference
    /// Instance without a check rely on that rule.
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
    /// Returns the wrapped dependency revision reference itself, not a wrapper around it.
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
    /// Both arguments are required, and session is checked first, so when both are null the
    /// exception names session.
    /// </summary>
    public ItemFlowRelationshipRevision(RiaSession session, 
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

    #region Attributes
    /// <summary>
    /// Reads the first property record named Description and returns its RTF text. A missing record
    /// or a null RTF value both give an empty string, so callers never see null. If several records
    /// share the name, only the first one found is used.
    /// </summary>
    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public string Description {
      get {
        var result = "";

        var pData = this.Instance.DomainDependencyProperties
                                .FirstOrDefault(p => p.PropertyName == "Description");
        if (pData != null && pData.ValueAsRtf != null)
          result = pData.ValueAsRtf;

        return result;
      }
    }

    /// <summary>
    /// Reads the first property record named IsInvalid. A missing record or a null ValueAsBool both
    /// yield false, so this reports true only when a stored true value exists.
    /// </summary>
    [DomainElementProperty]
    public bool IsInvalid {
      get {
        var result = false;
        var pData =
          this.Instance.DomainDependencyProperties.FirstOrDefault(p =>
            p.PropertyName == "IsInvalid");

        if (pData != null) {
          if (pData.ValueAsBool != null)
            result = (bool)pData.ValueAsBool;
        }

        return result;
      }
    }
    #endregion Attributes
    #region Associations

    /// <summary>
    /// Keeps only the diagram elements that are edge revisions whose SubtypeName is the
    /// ItemFlowRelationshipLink wrapper name, and wraps each one; all other diagram elements are
    /// dropped. The list is built anew on every read, so adding to it or removing from it changes
    /// nothing in the model. When nothing matches, the result is an empty list rather than null.
    /// </summary>
    [Subsets(typeof(EntityRevisions.IElementRevision), "DiagramElements",
      "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipLinkRevision")]
    public virtual IList<BlockEntityWrappersRevisions.ItemFlowRelationshipLinkRevision> ItemFlowRelationshipLinks {
      get {
        var result = new List<BlockEntityWrappersRevisions.ItemFlowRelationshipLinkRevision>();
        if (Instance == null)
          return result;

        foreach (var p in Instance.DiagramElements.OfType<EntityRevisions.IAbstractDiagramEdgeRevision>()
          .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink")) {
          result.Add(new BlockEntityWrappersRevisions.ItemFlowRelationshipLinkRevision(RiaSession, p));
        }
        return result;
      }
    }

    /// <summary>
    /// Reads the owner through an explicit cast of Instance to the depends-relationship interface,
    /// and that cast throws InvalidCastException if the wrapped revision does not implement it. The
    /// parent is wrapped only when its resolved SubtypeName is the Block name; in every other case
    /// the result is null, since default of a class type is null too.
    /// </summary>
    [Subsets(typeof(EntityRevisions.IElementRevision), "Owner", 
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
    public virtual BlockEntityWrappersRevisions.BlockRevision ParentBlock {
      get {
        EntityRevisions.IElementRevision p = ((EntityRevisions.IDependsRelationshipRevision)Instance)?.Parent;
        if (p == null)
          return default(BlockEntityWrappersRevisions.BlockRevision);
        // The as-test avoids a query when the parent already is a domain element revision. Only
        // when that test fails is the entity looked up by Id and ContextRevisionPointId, and that
        // lookup may itself return null.
        var element = p as EntityRevisions.IDomainElementRevision
                   ?? EntityService.QueryEntity<EntityRevisions.IDomainElementRevision>(this.RiaSession, p.Id, p.ContextRevisionPointId);
        if (element != null && element.SubtypeName ==
                                            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
          return new BlockEntityWrappersRevisions.BlockRevision(RiaSession, element);
        return null;
      }
    }

    /// <summary>
    /// Uses the same Parent and the same lookup as ParentBlock but accepts only the Port subtype.
    /// Because the two names differ, at most one of ParentBlock and ParentPort is non-null for a
    /// given relationship.
    /// </summary>
    [Subsets(typeof(EntityRevisions.IElementRevision), "Owner",
           "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision")]
    public virtual BlockEntityWrappersRevisions.PortRevision ParentPort {
      get {
        EntityRevisions.IElementRevision p = ((EntityRevisions.IDependsRelationshipRevision)Instance)?.Parent;
        if (p == null)
          return default(BlockEntityWrappersRevisions.PortRevision);
        var element = p as EntityRevisions.IDomainElementRevision
                   ?? EntityService.QueryEntity<EntityRevisions.IDomainElementRevision>(this.RiaSession, p.Id, p.ContextRevisionPointId);
        if (element != null && element.SubtypeName ==
                                            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
          return new BlockEntityWrappersRevisions.PortRevision(RiaSession, element);
        return null;
      }
    }

    /// <summary>
    /// SourceBlock and SourcePort split ClientElement by subtype. A flow that starts at a port
    /// therefore gives null here and a wrapper from SourcePort.
    /// </summary>
    [Subsets(typeof(EntityRevisions.IDependsRelationshipRevision), "ClientElement", 
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
    public virtual BlockEntityWrappersRevisions.BlockRevision SourceBlock {
      get {
        EntityRevisions.IElementRevision clientElement = ((EntityRevisions.IDependsRelationshipRevision)Instance)?.ClientElement;
        if (clientElement == null)
          return null;
        var element = clientElement as EntityRevisions.IDomainElementRevision
                   ?? EntityService.QueryEntity<EntityRevisions.IDomainElementRevision>(this.RiaSession, clientElement.Id, clientElement.ContextRevisionPointId);
        if (element != null && element.SubtypeName ==
                                          "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
          return new BlockEntityWrappersRevisions.BlockRevision(RiaSession, element);
        return null;
      }
    }

    /// <summary>
    /// Port counterpart of SourceBlock over the same ClientElement. It returns null for a block
    /// source, for any other subtype, or when the query finds nothing.
    /// </summary>
    [Subsets(typeof(EntityRevisions.IDependsRelationshipRevision), "ClientElement", 
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision")]
    public virtual BlockEntityWrappersRevisions.PortRevision SourcePort {
      get {
        EntityRevisions.IElementRevision clientElement = ((EntityRevisions.IDependsRelationshipRevision)Instance)?.ClientElement;
        if (clientElement == null)
          return null;
        var element = clientElement as EntityRevisions.IDomainElementRevision
                   ?? EntityService.QueryEntity<EntityRevisions.IDomainElementRevision>(this.RiaSession, clientElement.Id, clientElement.ContextRevisionPointId);
        if (element != null && element.SubtypeName ==
                                          "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
          return new BlockEntityWrappersRevisions.PortRevision(RiaSession, element);
        return null;
      }
    }

    /// <summary>
    /// The target side reads ServerElement instead of ClientElement; apart from that, the
    /// resolution and the Block subtype test are the same as in SourceBlock.
    /// </summary>
    [Subsets(typeof(EntityRevisions.IDependsRelationshipRevision), "ServerElement",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
    public virtual BlockEntityWrappersRevisions.BlockRevision TargetBlock {
      get {
        EntityRevisions.IElementRevision serverElement = ((EntityRevisions.IDependsRelationshipRevision)Instance)?.ServerElement;
        if (serverElement == null)
          return default(BlockEntityWrappersRevisions.BlockRevision);
        var element = serverElement as EntityRevisions.IDomainElementRevision
                   ?? EntityService.QueryEntity<EntityRevisions.IDomainElementRevision>(this.RiaSession, serverElement.Id, serverElement.ContextRevisionPointId);
        if (element != null && element.SubtypeName ==
                           "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
          return new BlockEntityWrappersRevisions.BlockRevision(RiaSession, element);
        return null;
      }
    }

    /// <summary>
    /// Returns a new PortRevision on each call, so two reads give distinct objects even for the
    /// same server element.
    /// </summary>
    [Subsets(typeof(EntityRevisions.IDependsRelationshipRevision), "ServerElement", 
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision")]
    public virtual BlockEntityWrappersRevisions.PortRevision TargetPort {
      get {
        EntityRevisions.IElementRevision serverElement = ((EntityRevisions.IDependsRelationshipRevision)Instance)?.ServerElement;
        if (serverElement == null)
          return null;
        var element = serverElement as EntityRevisions.IDomainElementRevision
                   ?? EntityService.QueryEntity<EntityRevisions.IDomainElementRevision>(this.RiaSession, serverElement.Id, serverElement.ContextRevisionPointId);
        if (element != null && element.SubtypeName ==
                           "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
          return new BlockEntityWrappersRevisions.PortRevision(RiaSession, element);
        return null;
      }
    }
    #endregion Associations
  }
  #endregion ItemFlowRelationshipRevision
}
