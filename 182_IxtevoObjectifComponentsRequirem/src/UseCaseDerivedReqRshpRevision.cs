/*
 * Wraps a dependency revision that records a use-case-derived requirement relationship, running
 * from a requirement as client to a use case as server. Its getters navigate to the owning
 * requirement, the client requirement, the server use case and the diagram edges that draw this
 * relationship. Each getter works from the stored instance and session. Single references are
 * resolved by cast or by an EntityService query at the element's ContextRevisionPointId.
 * Requirement results are wrapped only when SubtypeName matches. The links collection is rebuilt
 * from DiagramElements on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{

#region Wrapper class

[DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
[RevisionOfDomainEntityWrapperAttribute(typeof(UseCaseDerivedReqRshp))]
public class UseCaseDerivedReqRshpRevision : AbstractDomainEntityWrapperRevision
{
    /// <summary>
    /// Passed to EntityService queries and to every wrapper this class creates.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    /// <summary>
    /// Assigned only by the constructor, which rejects null.
    /// </summary>
    public IDomainDependencyRevision Instance { get; private set; }

    [DomainElementInstancePropertyAttribute()]
    public long Id
    {
        get
        {
            return Instance == null ? 0 : Instance.Id;
        }
    }

    [DomainElementInstancePropertyAttribute()]
    public long Version
    {
        get
        {
            return Instance == null ? 0 : Instance.Version;
        }
    }

    public override object GetInstance()
    {
        return Instance;
    }

    [DomainElementInstancePropertyAttribute()]
    public string Name
    {
        get
        {
            // Forwards directly to the instance with no null check, relying on the constructor
            // guarantee.
            return Instance.Name;
        }
    }

    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType
    {
        get
        {
            return Instance.StereoType;
        }
    }

    [Subsets(typeof(IElementRevision), "AllProperties")]
    public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
    {
        get
        {
            return Instance.AllProperties;
        }
    }

    public UseCaseDerivedReqRshpRevision(RiaSession session, IDomainDependencyRevision instance)
    {
        // Validation happens before assignment, so no wrapper exists without both a session and an
        // instance.
        if(session == null) throw new ArgumentNullException("session");
        if (instance == null) throw new ArgumentNullException("instance");
        RiaSession = session;
        this.Instance = instance;
    }

    [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseDerivedReqLinkRevision")]
    public virtual IList<UseCaseDerivedReqLinkRevision> UseCaseDerivedReqLinks
    {
        get
        {
            // A fresh list is built on each access, so adding to or removing from it has no effect
            // on the underlying revision.
            IList<UseCaseDerivedReqLinkRevision> resultList = new List<UseCaseDerivedReqLinkRevision>();
            if (Instance == null)
            {
                return resultList;
            }
            // Diagram elements are first narrowed to edges, then to edges of the link subtype.
            // They are wrapped in the order DiagramElements yields them. If no edge matches, the
            // result is an empty list, not null.
            foreach (var abstractDiagramEdge in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink"))
            {
               resultList.Add(new UseCaseDerivedReqLinkRevision(RiaSession, abstractDiagramEdge));
            }
            return resultList;
        }
    }

    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
    public virtual RequirementRevision ParentRequirement
    {
        get
        {
            // The owner and the client end are checked against the same Requirement subtype, but
            // they come from different references: Parent here, ClientElement below.
            var resultElement = Instance?.Parent;
            if (resultElement == null)
            {
                return null;
            }
            // The query runs only when the owner does not already implement
            // IDomainElementRevision. An owner of any other subtype yields null.
            var element = resultElement as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, resultElement.Id, resultElement.ContextRevisionPointId);
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
            {
                return new RequirementRevision(RiaSession, element);
            }
            return null;
        }
    }

    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
    public virtual RequirementRevision Requirement
    {
        get
        {
            // The client end of the dependency is expected to be a requirement. A client of
            // another subtype gives null.
            var resultElement = Instance?.ClientElement;
            if (resultElement == null)
            {
                return null;
            }
            var element = resultElement as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, resultElement.Id, resultElement.ContextRevisionPointId);
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
            {
                return new RequirementRevision(RiaSession, element);
            }
            return null;
        }
    }

    [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
    public virtual IUseCaseRevision UseCase
    {
        get
        {
            var resultElement = Instance?.ServerElement;
            if (resultElement == null)
            {
                return null;
            }
            // Unlike the requirement getters, this one applies no subtype filter. Whatever the
            // cast or the query returns is handed back as IUseCaseRevision.
            var element = resultElement as IUseCaseRevision;
            if (element != null)
            {
                return element;
            }
            return EntityService.QueryEntity<IUseCaseRevision>(RiaSession, resultElement.Id, resultElement.ContextRevisionPointId);
        }
    }

    [DomainElementInstancePropertyAttribute()]
    [LargeTextFormatAttribute("RTF")]
    public string Note
    {
        get
        {
            // Returns null rather than throwing when there is no instance. Otherwise the note text
            // is returned unchanged.
            if (Instance == null)
            {
                return null;
            }
            else
            {
                return Instance.Note;
            }
        }
    }

    
}
#endregion

} // EOF namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
