/*
 * Exposes a read-only, typed view of one dependency revision whose client end is a package and
 * whose server end is a requirements diagram. The constructor stores the session and the wrapped
 * revision. Every property reads from that stored revision. The navigation getters first try a
 * direct cast on the related element. If the cast fails, they look it up through EntityService
 * using the element's Id and ContextRevisionPointId in the same session. RequirementsDiagram wraps
 * its target only when the subtype name matches, and otherwise returns null.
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

[DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
[RevisionOfDomainEntityWrapperAttribute(typeof(RequirementsDiagramReference))]
public class RequirementsDiagramReferenceRevision : AbstractDomainEntityWrapperRevision
{
    /// <summary>
    /// Used for every EntityService lookup and handed on to nested wrappers, so related elements
    /// are resolved in the same session as this wrapper.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    /// <summary>
    /// Only the constructor assigns this, and it rejects null, so the pass-through getters below
    /// read it without a null check.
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

    /// <summary>
    /// Returns the same reference as Instance, typed as object.
    /// </summary>
    public override object GetInstance()
    {
        return Instance;
    }

    [DomainElementInstancePropertyAttribute()]
    public string Name
    {
        get
        {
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

    public RequirementsDiagramReferenceRevision(RiaSession session, IDomainDependencyRevision instance)
    {
        // Both arguments are validated before anything is stored, so a failed construction leaves
        // no partly filled wrapper.
        if(session == null) throw new ArgumentNullException("session");
        if (instance == null) throw new ArgumentNullException("instance");
        RiaSession = session;
        this.Instance = instance;
    }

    [Subsets(typeof(IElementRevision), "Owner")]
    public virtual IPackageRevision ParentPackage
    {
        get
        {
            // When the parent already implements IPackageRevision, it is returned as is. Otherwise
            // it is queried by its Id at the revision point recorded on the parent reference, so
            // the lookup stays tied to that revision point.
            var resultElement = Instance?.Parent;
            if (resultElement == null)
            {
                return null;
            }
            var element = resultElement as IPackageRevision;
            if (element != null)
            {
                return element;
            }
            return EntityService.QueryEntity<IPackageRevision>(RiaSession, resultElement.Id, resultElement.ContextRevisionPointId);
        }
    }

    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
    public virtual IPackageRevision ClientPackage
    {
        get
        {
            // Follows the same cast-then-query pattern as ParentPackage, but starts from the
            // dependency's client end.
            var resultElement = Instance?.ClientElement;
            if (resultElement == null)
            {
                return null;
            }
            var element = resultElement as IPackageRevision;
            if (element != null)
            {
                return element;
            }
            return EntityService.QueryEntity<IPackageRevision>(RiaSession, resultElement.Id, resultElement.ContextRevisionPointId);
        }
    }

    [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
    public virtual RequirementsDiagramRevision RequirementsDiagram
    {
        get
        {
            var resultElement = Instance?.ServerElement;
            if (resultElement == null)
            {
                return null;
            }
            // The query runs only when the server element does not already implement
            // IAbstractDiagramRevision.
            var element = resultElement as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, resultElement.Id, resultElement.ContextRevisionPointId);
            // A diagram of any other subtype gives null rather than a wrongly typed wrapper. A new
            // RequirementsDiagramRevision is built on every call, so two reads return different
            // wrapper objects over the same revision.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                return new RequirementsDiagramRevision(RiaSession, element);
            }
            return null;
        }
    }
}
#endregion

} // EOF namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
