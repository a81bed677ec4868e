/*
 * Presents a stored revision of a port element as a read-only object by wrapping an
 * IDomainElementRevision together with the RiaSession it came from. Flag and text values are read
 * from the instance's named domain element properties, and a missing entry or empty value falls
 * back to false or an empty string. Each collection getter builds a new list on every call by
 * taking one of the instance's collections (diagram elements, dependencies, servers, clients or
 * referencing elements), keeping only items with an exact subtype name and wrapping each item in a
 * typed revision. The same session is passed to every wrapper so that it can resolve its own
 * links. Type and Block use the linked revision directly when it already is a domain element
 * revision, and otherwise query it through EntityService by id and context revision point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
  [RevisionOfDomainEntityWrapper(typeof(Port))]
  public class PortRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Kept only so it can be handed to every wrapper this class creates and to the lookups in
    /// Type, Block and PortParts.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// Set once in the constructor, which rejects null, so later reads of Instance always see a
    /// non-null revision.
    /// </summary>
    public IDomainElementRevision Instance { get; private set; }

    /// <summary>
    /// Reads the id through the IElementRevision view of the instance, and 0 is returned only when
    /// Instance is null.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id => ((IElementRevision) this.Instance)?.Id ?? 0L;

    [DomainElementInstanceProperty]
    public long Version => ((IElementRevision) this.Instance)?.Version ?? 0L;

    /// <summary>
    /// Returns the wrapped revision object itself, not a new wrapper or a copy.
    /// </summary>
    public override object GetInstance() => Instance;

    /// <summary>
    /// Dereferences Instance without a check, relying on the constructor guarantee.
    /// </summary>
    [DomainElementInstanceProperty]
    public string Name => Instance.Name;

    [Subsets(typeof (IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType => Instance.StereoType;

    [Subsets(typeof (IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

    /// <summary>
    /// Both arguments are required, and a null one throws ArgumentNullException naming that
    /// parameter before any state is stored.
    /// </summary>
    public PortRevision(RiaSession session, IDomainElementRevision instance)
    {
      if (session == null)
        throw new ArgumentNullException(nameof (session));
      if (instance == null)
        throw new ArgumentNullException(nameof (instance));
      this.RiaSession = session;
      this.Instance = instance;
    }

    [DomainElementProperty]
    public bool IsAtomic
    {
      get
      {
        bool isAtomic = false;
        // The key comes from nameof, so renaming this property also changes the property name that
        // is looked up. If several entries share the name, the first one wins.
        IDomainElementPropertyRevision elementPropertyRevision = Instance.DomainElementProperties.FirstOrDefault<IDomainElementPropertyRevision>(p => p.PropertyName == nameof(IsAtomic));
        // A missing entry and an entry whose ValueAsBool is null both leave the default. For
        // example, no "IsAtomic" entry gives false, and an entry holding true gives true.
        if (elementPropertyRevision != null && elementPropertyRevision.ValueAsBool.HasValue)
          isAtomic = elementPropertyRevision.ValueAsBool.Value;
        return isAtomic;
      }
    }

    [SubsetsAttribute(typeof (IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortNodeRevision")]
    public virtual IList<PortNodeRevision> PortNodes
    {
      get
      {
        IList<PortNodeRevision> portNodes = new List<PortNodeRevision>();
        if (this.Instance == null)
          return portNodes;
        // OfType drops diagram elements that are not nodes, and the subtype check is an exact,
        // case-sensitive string match. The name is the non-revision wrapper type, so a node with
        // any other subtype is silently left out.
        foreach (IAbstractDiagramNodeRevision diagramNodeRevision in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where<IAbstractDiagramNodeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode"))
          portNodes.Add(new PortNodeRevision(this.RiaSession, diagramNodeRevision));
        return portNodes;
      }
    }

    [LargeTextFormat("RTF")]
    [DomainElementProperty]
    public string Description
    {
      get
      {
        string description = "";
        // The lookup key is a literal here rather than nameof. The result is never null: a missing
        // entry or null RTF text yields an empty string.
        IDomainElementPropertyRevision elementPropertyRevision = Instance.DomainElementProperties.FirstOrDefault<IDomainElementPropertyRevision>(p => p.PropertyName == "Description");
        if (elementPropertyRevision != null && elementPropertyRevision.ValueAsRtf != null)
          description = elementPropertyRevision.ValueAsRtf;
        return description;
      }
    }

    public virtual IList<PortPartRevision> PortParts
    {
      get
      {
        IList<PortPartRevision> portParts = new List<PortPartRevision>();
        if (this.Instance == null)
          return portParts;
        // Unlike the other collections, this one starts from the elements that refer to this port,
        // obtained with the session, rather than from the port's own collections.
        foreach (IDomainElementRevision domainElementRevision in this.Instance.GetReferencingElements(this.RiaSession).OfType<IDomainElementRevision>().Where<IDomainElementRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart"))
          portParts.Add(new PortPartRevision(this.RiaSession, domainElementRevision));
        return portParts;
      }
    }

    [DomainElementProperty]
    public bool In
    {
      get
      {
        bool @in = false;
        // "In" and "Out" are read independently, so both flags can be true or both false at the
        // same time. Each defaults to false when its entry or value is absent.
        IDomainElementPropertyRevision elementPropertyRevision = Instance.DomainElementProperties.FirstOrDefault<IDomainElementPropertyRevision>(p => p.PropertyName == "In");
        if (elementPropertyRevision != null && elementPropertyRevision.ValueAsBool.HasValue)
          @in = elementPropertyRevision.ValueAsBool.Value;
        return @in;
      }
    }

    [DomainElementProperty]
    public bool Out
    {
      get
      {
        bool out1 = false;
        // Same lookup as In but keyed on the literal "Out".
        IDomainElementPropertyRevision elementPropertyRevision = Instance.DomainElementProperties.FirstOrDefault<IDomainElementPropertyRevision>(p => p.PropertyName == "Out");
        if (elementPropertyRevision != null && elementPropertyRevision.ValueAsBool.HasValue)
          out1 = elementPropertyRevision.ValueAsBool.Value;
        return out1;
      }
    }

    [DomainElementProperty]
    public bool IsConjugated
    {
      get
      {
        bool isConjugated = false;
        // Keyed through nameof, like IsAtomic, so the stored property name follows the C# property
        // name.
        IDomainElementPropertyRevision elementPropertyRevision = Instance.DomainElementProperties.FirstOrDefault<IDomainElementPropertyRevision>(p => p.PropertyName == nameof(IsConjugated));
        if (elementPropertyRevision != null && elementPropertyRevision.ValueAsBool.HasValue)
          isConjugated = elementPropertyRevision.ValueAsBool.Value;
        return isConjugated;
      }
    }

    [Subsets(typeof (IElementRevision), "ReferencedElement")]
    public virtual IDomainElementRevision Type
    {
      get
      {
        // Returns null when there is no referenced element. Otherwise the reference is returned as
        // is if it is already a domain element revision, or it is fetched by its id and context
        // revision point.
        IElementRevision referencedElement = this.Instance?.ReferencedElement;
        if (referencedElement == null)
          return null;
        return referencedElement is IDomainElementRevision revision ? revision : EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, referencedElement.Id, referencedElement.ContextRevisionPointId);
      }
    }

    [SubsetsAttribute(typeof (IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortFlowPropertyRshipRevision")]
    public virtual IList<PortFlowPropertyRshipRevision> ChildPortFlowPropertyRships
    {
      get
      {
        IList<PortFlowPropertyRshipRevision> propertyRshipRevisionList = new List<PortFlowPropertyRshipRevision>();
        if (this.Instance == null)
          return propertyRshipRevisionList;
        // Draws from Dependencies with the same subtype filter that PortFlowPropertyRships applies
        // to Servers. Only the source collection tells the two lists apart.
        foreach (IDomainDependencyRevision dependencyRevision in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where<IDomainDependencyRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship"))
          propertyRshipRevisionList.Add(new PortFlowPropertyRshipRevision(this.RiaSession, dependencyRevision));
        return propertyRshipRevisionList;
      }
    }

    [SubsetsAttribute(typeof (IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipRevision")]
    public virtual IList<ItemFlowRelationshipRevision> ChildItemFlowRelationships
    {
      get
      {
        IList<ItemFlowRelationshipRevision> relationshipRevisionList = new List<ItemFlowRelationshipRevision>();
        if (this.Instance == null)
          return relationshipRevisionList;
        // The same filter as OutgoingItemFlowRelationships and IncomingItemFlowRelationships, but
        // applied to Dependencies.
        foreach (IDomainDependencyRevision dependencyRevision in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where<IDomainDependencyRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
          relationshipRevisionList.Add(new ItemFlowRelationshipRevision(this.RiaSession, dependencyRevision));
        return relationshipRevisionList;
      }
    }

    [SubsetsAttribute(typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
    public virtual BlockRevision Block
    {
      get
      {
        // The parent is resolved in the same way as Type. The result is null when there is no
        // parent, when the fetch gives nothing, or when the parent's subtype is not exactly the
        // Block wrapper name. For example, a parent with subtype PortPart yields null rather than
        // a wrapper.
        IElementRevision elementRevision = this.Instance?.Parent;
        if (elementRevision == null)
          return null;
        IDomainElementRevision parent = elementRevision as IDomainElementRevision;
        if (parent == null)
          parent = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, elementRevision.Id, elementRevision.ContextRevisionPointId);
        return parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block" ? new BlockRevision(this.RiaSession, parent) : null;
      }
    }

    [Subsets(typeof (IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortFlowPropertyRshipRevision")]
    public virtual IList<PortFlowPropertyRshipRevision> PortFlowPropertyRships
    {
      get
      {
        IList<PortFlowPropertyRshipRevision> propertyRshipRevisionList = new List<PortFlowPropertyRshipRevision>();
        if (this.Instance == null)
          return propertyRshipRevisionList;
        // Servers is the source here, whereas ChildPortFlowPropertyRships reads Dependencies with
        // the same subtype name.
        foreach (IDomainDependencyRevision dependencyRevision in Instance.Servers.OfType<IDomainDependencyRevision>().Where<IDomainDependencyRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship"))
          propertyRshipRevisionList.Add(new PortFlowPropertyRshipRevision(this.RiaSession, dependencyRevision));
        return propertyRshipRevisionList;
      }
    }

    [SubsetsAttribute(typeof (IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipRevision")]
    public virtual IList<ItemFlowRelationshipRevision> OutgoingItemFlowRelationships
    {
      get
      {
        IList<ItemFlowRelationshipRevision> relationshipRevisionList = new List<ItemFlowRelationshipRevision>();
        if (this.Instance == null)
          return relationshipRevisionList;
        // Outgoing relationships come from Servers, and the incoming list below uses Clients with
        // the identical subtype filter.
        foreach (IDomainDependencyRevision dependencyRevision in Instance.Servers.OfType<IDomainDependencyRevision>().Where<IDomainDependencyRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
          relationshipRevisionList.Add(new ItemFlowRelationshipRevision(this.RiaSession, dependencyRevision));
        return relationshipRevisionList;
      }
    }

    [SubsetsAttribute(typeof (IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipRevision")]
    public virtual IList<ItemFlowRelationshipRevision> IncomingItemFlowRelationships
    {
      get
      {
        IList<ItemFlowRelationshipRevision> relationshipRevisionList = new List<ItemFlowRelationshipRevision>();
        if (this.Instance == null)
          return relationshipRevisionList;
        // Clients is the only source that differs from OutgoingItemFlowRelationships. A
        // relationship listed in both collections would therefore appear in both lists.
        foreach (IDomainDependencyRevision dependencyRevision in Instance.Clients.OfType<IDomainDependencyRevision>().Where<IDomainDependencyRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
          relationshipRevisionList.Add(new ItemFlowRelationshipRevision(this.RiaSession, dependencyRevision));
        return relationshipRevisionList;
      }
    }

    [SubsetsAttribute(typeof (IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortBlockOperationRshipRevision")]
    public virtual IList<PortBlockOperationRshipRevision> ChildPortBlockOperationRships
    {
      get
      {
        IList<PortBlockOperationRshipRevision> operationRshipRevisionList = new List<PortBlockOperationRshipRevision>();
        if (this.Instance == null)
          return operationRshipRevisionList;
        // Follows the same Dependencies-versus-Servers split as the flow property lists, here for
        // the PortBlockOperationRship subtype.
        foreach (IDomainDependencyRevision dependencyRevision in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where<IDomainDependencyRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship"))
          operationRshipRevisionList.Add(new PortBlockOperationRshipRevision(this.RiaSession, dependencyRevision));
        return operationRshipRevisionList;
      }
    }

    [Subsets(typeof (IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortBlockOperationRshipRevision")]
    public virtual IList<PortBlockOperationRshipRevision> PortBlockOperationRships
    {
      get
      {
        IList<PortBlockOperationRshipRevision> operationRshipRevisionList = new List<PortBlockOperationRshipRevision>();
        if (this.Instance == null)
          return operationRshipRevisionList;
        // Reads Servers with the same subtype name as ChildPortBlockOperationRships. Like the
        // other getters, it returns an empty list rather than null when nothing matches.
        foreach (IDomainDependencyRevision dependencyRevision in Instance.Servers.OfType<IDomainDependencyRevision>().Where<IDomainDependencyRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship"))
          operationRshipRevisionList.Add(new PortBlockOperationRshipRevision(this.RiaSession, dependencyRevision));
        return operationRshipRevisionList;
      }
    }
  }
}
