/*
 * Wraps one dependency revision as a read-only view and turns its links into typed wrappers. The
 * wrapper gets its id, version, name, note, stereotype and properties from the wrapped revision,
 * and follows its parent, client, server and diagram links. The stored session serves two
 * purposes: looking up a linked element again when it doesn't already have the interface that is
 * needed, and building child wrappers. Each Source getter checks the client element's SubtypeName
 * against its own fixed type name. So for a given client element at most one of them returns a
 * value. Nothing is cached, so every read repeats the lookups and builds new wrapper objects.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;

using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


/// <summary>
/// Revision of the wrapper for revisions of RefinesReqRship (none)
/// </summary>
[DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
[RevisionOfDomainEntityWrapper(typeof(RequirementEntityWrappers.RefinesReqRship))]
public class RefinesReqRshipRevision : AbstractDomainEntityWrapperRevision
{
    /// <summary>
    /// RIA session to the underlying element
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// The underlying element revision
    /// </summary>
    public IDomainDependencyRevision Instance { get; private set; }

    /// <summary>
    /// ID of Instance
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id
    {
        get
        {
            // Gives 0 when no revision is held, so callers see a number instead of an exception.
            // The constructor rejects null, so once construction succeeds a revision is always
            // held.
            return (Instance != null ? Instance.Id : 0);
        }
    }

    /// <summary>
    /// Version of Instance
    /// </summary>
    [DomainElementInstanceProperty]
    public long Version
    {
        get
        {
            // Uses the same 0 fallback as Id, so an Id of 0 with a Version of 0 can only mean no
            // wrapped revision.
            return (Instance != null ? Instance.Version : 0);
        }
    }

    /// <summary>
    /// Get wrapper instance
    /// </summary>
    public override object GetInstance()
    {
        // Returns the wrapped revision itself, not this wrapper. Code that works through the base
        // type reaches the raw element this way.
        return Instance;
    }

    /// <summary>
    /// Name of Instance
    /// </summary>
    [DomainElementInstanceProperty]
    public string Name
    {
        get
        {
            // Unlike Id and Version there is no null fallback here; this relies on the constructor
            // having already rejected a null instance.
            return Instance.Name;
        }
    }

    /// <summary>
    /// StereoType of Instance
    /// </summary>
    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType
    {
        get
        {
            // Passes the wrapped revision's stereotype through unchanged, with no wrapping or
            // lookup.
            return Instance.StereoType;
        }
    }

    /// <summary>
    /// AllProperties of Instance
    /// </summary>
    [Subsets(typeof(IElementRevision), "AllProperties")]
    public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
    {
        get
        {
            // Hands back the wrapped revision's read-only collection as it is, so callers can't
            // add or remove properties through this wrapper.
            return Instance.AllProperties;
        }
    }

    /// <summary>
    /// Constructor of this class
    /// </summary>
    public RefinesReqRshipRevision(RiaSession session, IDomainDependencyRevision instance)
    {
        // Both arguments are checked before either field is set, so a failed construction never
        // leaves a half-filled wrapper.
        if (session == null)
        {
            throw new ArgumentNullException("session");
        }
        if (instance == null)
        {
            throw new ArgumentNullException("instance");
        }
        // Every navigation getter below uses this session for QueryEntity, GetWrapperInstance and
        // the child wrapper constructors.
        this.RiaSession = session;
        this.Instance = instance;
    }

    /// <summary>
    /// RequirementRefinesLinks of Instance
    /// </summary>
    [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRefinesLinkRevision")]
    public virtual IList<RequirementRefinesLinkRevision> RequirementRefinesLinks
    {
        get
        {
            // A fresh list is built on each read, so changing the returned list has no effect on
            // the wrapped revision or on later reads.
            IList<RequirementRefinesLinkRevision> requirementRefinesLinks = new List<RequirementRefinesLinkRevision>();
            if (Instance == null)
            {
                return requirementRefinesLinks;
            }
            // Keeps only diagram elements that are edges, then keeps only those whose SubtypeName
            // exactly equals the full type name string. The comparison is case-sensitive. For
            // example, an edge with any other subtype, or a node with this subtype, is skipped.
            foreach (var element in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink"))
            {
                // Each match is wrapped with the same session, in the order in which
                // DiagramElements yields it.
                requirementRefinesLinks.Add(new RequirementRefinesLinkRevision(RiaSession, element));
            }
            return requirementRefinesLinks;
        }
    }

    /// <summary>
    /// ParentElement of Instance
    /// </summary>
    [Subsets(typeof(IElementRevision), "Owner")]
    public virtual IElementRevision ParentElement
    {
        get
        {
            // The null-conditional gives a null owner when there is no wrapped revision, and the
            // next check turns that into a null result.
            var owner = Instance?.Parent;
            if (owner == null)
            {
                return null;
            }
            // A parent that already implements IElementRevision is returned as it is, with no
            // lookup.
            var ownerRevision = owner as IElementRevision;
            if (ownerRevision != null)
            {
                return ownerRevision;
            }
            // Otherwise the parent is fetched again by its Id and ContextRevisionPointId, so the
            // result is taken at the same revision point as the parent reference.
            return RiaFramework.RiaServices.EntityService.QueryEntity<IElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
        }
    }

    /// <summary>
    /// SourceElement of Instance
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
    public virtual IElementRevision SourceElement
    {
        get
        {
            // Follows the same steps as ParentElement, but starts from the client end of the
            // dependency.
            var source = Instance?.ClientElement;
            if (source == null)
            {
                return null;
            }
            var sourceRevision = source as IElementRevision;
            if (sourceRevision != null)
            {
                return sourceRevision;
            }
            // Looks up the client element by Id and ContextRevisionPointId whenever it isn't
            // already an IElementRevision.
            return RiaFramework.RiaServices.EntityService.QueryEntity<IElementRevision>(RiaSession, source.Id, source.ContextRevisionPointId);
        }
    }

    /// <summary>
    /// TargetRequirement of Instance
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
    public virtual RequirementRevision TargetRequirement
    {
        get
        {
            // Starts from the server end of the dependency; the result is typed, unlike
            // SourceElement.
            var element = Instance?.ServerElement;
            if (element == null)
            {
                return null;
            }
            var domainElement = element as IDomainElementRevision;
            if (domainElement == null)
            {
                // A server element without the domain-element interface is fetched again at its
                // own revision point, so that SubtypeName can be read.
                domainElement = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
            // A null result can mean three things: there is no server element, the lookup returned
            // nothing, or the subtype isn't the Requirement type name.
            if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
            {
                // A new RequirementRevision is built on each read, sharing this wrapper's session.
                return new RequirementRevision(RiaSession, domainElement);
            }
            return null;
        }
    }

    /// <summary>
    /// SourcePackageDiagram of Instance
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
    public virtual IDomainEntityWrapper SourcePackageDiagram
    {
        get
        {
            var element = Instance?.ClientElement;
            if (element == null)
            {
                return null;
            }
            // Resolves the client element to a diagram-element revision, either directly by cast
            // or through QueryEntity at the element's revision point.
            IDiagramElementRevision diagram = null;
            var diagramElement = element as IDiagramElementRevision;
            if (diagramElement != null)
            {
                diagram = diagramElement;
            }
            else
            {
                diagram = RiaFramework.RiaServices.EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
            // The null-conditional lets a null lookup result fall through to the null return. Only
            // an exact match of the PackageDiagram subtype name is wrapped.
            if (diagram?.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
                // The wrapper is created from its type name by GetWrapperInstance rather than by a
                // constructor, which matches the untyped IDomainEntityWrapper return type.
                return RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision", diagram);
            }
            return null;
        }
    }

    /// <summary>
    /// SourceClassDiagram of Instance
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
    public virtual IDomainEntityWrapper SourceClassDiagram
    {
        get
        {
            var element = Instance?.ClientElement;
            if (element == null)
            {
                return null;
            }
            // Repeats the SourcePackageDiagram steps; only the subtype name being checked and the
            // name of the wrapper type produced are different.
            IDiagramElementRevision diagram = null;
            var diagramElement = element as IDiagramElementRevision;
            if (diagramElement != null)
            {
                diagram = diagramElement;
            }
            else
            {
                diagram = RiaFramework.RiaServices.EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
            if (diagram?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
            {
                // Yields a ClassDiagram wrapper only for an exact ClassDiagram subtype match; any
                // other client element gives null.
                return RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision", diagram);
            }
            return null;
        }
    }

    /// <summary>
    /// SourceUseCaseDiagram of Instance
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
    public virtual IDomainEntityWrapper SourceUseCaseDiagram
    {
        get
        {
            var element = Instance?.ClientElement;
            if (element == null)
            {
                return null;
            }
            // Resolves the client element to a diagram-element revision in the same way as the
            // other Source diagram getters.
            IDiagramElementRevision diagram = null;
            var diagramElement = element as IDiagramElementRevision;
            if (diagramElement != null)
            {
                diagram = diagramElement;
            }
            else
            {
                diagram = RiaFramework.RiaServices.EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
            if (diagram?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                // Wraps the diagram by type name only when its subtype is the UseCaseDiagram name.
                return RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision", diagram);
            }
            return null;
        }
    }

    /// <summary>
    /// SourceBlockDiagram of Instance
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
    public virtual IDomainEntityWrapper SourceBlockDiagram
    {
        get
        {
            var element = Instance?.ClientElement;
            if (element == null)
            {
                return null;
            }
            IDiagramElementRevision diagram = null;
            var diagramElement = element as IDiagramElementRevision;
            if (diagramElement != null)
            {
                diagram = diagramElement;
            }
            else
            {
                diagram = RiaFramework.RiaServices.EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
            // Only the BlockDiagram subtype name is accepted. A client element of the internal
            // block diagram subtype doesn't match here and is handled by
            // SourceInternalBlockDiagram.
            if (diagram?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                return RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision", diagram);
            }
            return null;
        }
    }

    /// <summary>
    /// SourceInternalBlockDiagram of Instance
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
    public virtual IDomainEntityWrapper SourceInternalBlockDiagram
    {
        get
        {
            var element = Instance?.ClientElement;
            if (element == null)
            {
                return null;
            }
            IDiagramElementRevision diagram = null;
            var diagramElement = element as IDiagramElementRevision;
            if (diagramElement != null)
            {
                diagram = diagramElement;
            }
            else
            {
                diagram = RiaFramework.RiaServices.EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
            // Matches only the InternalBlockDiagram subtype name, so this getter and
            // SourceBlockDiagram never both return a value.
            if (diagram?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                return RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision", diagram);
            }
            return null;
        }
    }

    /// <summary>
    /// Note of Instance, Note has type RTF
    /// </summary>
    [DomainElementInstanceProperty]
    [LargeTextFormat("RTF")]
    public string Note
    {
        get
        {
            // The note text is passed through unchanged, and the attribute marks it as RTF. Null
            // is returned when no revision is held.
            return (Instance != null ? Instance.Note : null);
        }
    }

    /// <summary>
    /// SourceRequirementsDiagram of Instance
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
    public virtual RequirementsDiagramRevision SourceRequirementsDiagram
    {
        get
        {
            var element = Instance?.ClientElement;
            if (element == null)
            {
                return null;
            }
            // Unlike the other Source diagram getters, this one resolves to
            // IAbstractDiagramRevision, and it uses QueryEntity only when the cast fails.
            var diagram = element as IAbstractDiagramRevision;
            if (diagram == null)
            {
                diagram = RiaFramework.RiaServices.EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
            if (diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                // Builds the typed RequirementsDiagramRevision directly, using this session,
                // rather than through GetWrapperInstance.
                return new RequirementsDiagramRevision(RiaSession, diagram);
            }
            return null;
        }
    }

}
