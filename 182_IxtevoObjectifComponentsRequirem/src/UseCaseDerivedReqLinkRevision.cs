/*
 * Wraps a diagram edge revision that draws a use-case-derived requirement link, and gives typed
 * navigation to everything around it. Those are its semantic relationship, the requirement node at
 * its source, the use case node at its target and the use case diagram that owns it. Each
 * navigation getter takes one end or reference of the stored edge. It resolves that element by
 * cast or by an EntityService query in the stored session, and returns a wrapper only when the
 * element's SubtypeName equals the expected type name. Requirement-side results are constructed
 * directly. Use-case-side results are created through EntityService.GetWrapperInstance from a type
 * name string and are typed only as IDomainEntityWrapper.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
#region Wrapper class

[DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramEdgeRevision))]
[RevisionOfDomainEntityWrapperAttribute(typeof(UseCaseDerivedReqLink))]
public class UseCaseDerivedReqLinkRevision : AbstractDomainEntityWrapperRevision
{
    /// <summary>
    /// Needed by the lookups and the wrapper factory calls below. Set once in the constructor.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    /// <summary>
    /// Non-null after construction because the constructor throws on a null instance, and the
    /// setter is private.
    /// </summary>
    public IAbstractDiagramEdgeRevision Instance { get; private set; }

    [DomainElementInstancePropertyAttribute()]
    public long Id
    {
        get
        {
            // Yields 0 instead of throwing when no instance is present. Version below follows the
            // same rule.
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
            // Reads Instance directly. This relies on the constructor guarantee above.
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

    public UseCaseDerivedReqLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
    {
        // The session is checked first, so when both arguments are null the exception names
        // "session".
        if(session == null) throw new ArgumentNullException("session");
        if (instance == null) throw new ArgumentNullException("instance");
        RiaSession = session;
        this.Instance = instance;
    }

    [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseDerivedReqRshpRevision")]
    public virtual UseCaseDerivedReqRshpRevision UseCaseDerivedReqRshp
    {
        get
        {
            // The edge's semantic element is the dependency this link visualizes. It is wrapped as
            // UseCaseDerivedReqRshpRevision only when its subtype matches.
            var resultElement = Instance?.SemanticElement;
            if (resultElement == null)
            {
                return null;
            }
            // An element that is already an IDomainDependencyRevision is used directly. Otherwise
            // it is fetched by Id and ContextRevisionPointId.
            var element = resultElement as IDomainDependencyRevision ?? EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, resultElement.Id, resultElement.ContextRevisionPointId);
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp")
            {
                return new UseCaseDerivedReqRshpRevision(RiaSession, element);
            }
            return null;
        }
    }

    // no metadata available for: RequirementNode(RequirementNode) 
    public virtual RequirementNodeRevision RequirementNode
    {
        get
        {
            // The requirement node is read from the edge's Source end, while UseCaseNode reads the
            // Target end.
            var resultElement = Instance?.Source;
            if (resultElement == null)
            {
                return null;
            }
            var element = resultElement as IAbstractDiagramNodeRevision ?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, resultElement.Id, resultElement.ContextRevisionPointId);
            // A source node of another subtype, for example a use case node, returns null here.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
            {
                return new RequirementNodeRevision(RiaSession, element);
            }
            return null;
        }
    }

    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
    public virtual IDomainEntityWrapper UseCaseDiagram
    {
        get
        {
            // The owner is resolved like the other references, but the wrapper is created by name
            // through EntityService.GetWrapperInstance. Callers must cast the IDomainEntityWrapper
            // result to use diagram-specific members.
            var resultElement = Instance?.Parent;
            if (resultElement == null)
            {
                return null;
            }
            var element = resultElement as IDiagramElementRevision ?? EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, resultElement.Id, resultElement.ContextRevisionPointId);
            // The conditional produces null when no element was found. Null never equals the type
            // name, so that case falls through to return null.
            if ((element != null ? element.SubtypeName : null) == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision", element);
            }
            return null;
        }
    }

    // no metadata available for: UseCaseNode(UseCaseNode) 
    public virtual IDomainEntityWrapper UseCaseNode
    {
        get
        {
            var resultElement = Instance?.Target;
            if (resultElement == null)
            {
                return null;
            }
            var element = resultElement ?? EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, resultElement.Id, resultElement.ContextRevisionPointId);
            // Only a target whose SubtypeName is the use case node type is wrapped. Any other
            // target gives null.
            if ((element != null ? element.SubtypeName : null) == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode")
            {
                return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseNodeRevision", element);
            }
            return null;
        }
    }

    
}
#endregion

} // EOF namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
