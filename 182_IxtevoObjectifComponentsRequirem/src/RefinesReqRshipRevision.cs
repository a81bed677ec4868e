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
            // Falls back to 0 instead of throwing, unlike Name, StereoType and AllProperties,
            // which dereference Instance directly.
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
            return (Instance != null ? Instance.Version : 0);
        }
    }

    /// <summary>
    /// Get wrapper instance
    /// </summary>
    public override object GetInstance()
    {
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
            // No null guard here. The constructor rejects a null instance, so Instance is always
            // set for objects built through it.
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
            return Instance.AllProperties;
        }
    }

    /// <summary>
    /// Constructor of this class
    /// </summary>
    public RefinesReqRshipRevision(RiaSession session, IDomainDependencyRevision instance)
    {
        // Both arguments are required, because every navigation property passes RiaSession to
        // QueryEntity or to the wrappers it builds, and reads its data from Instance.
        if (session == null)
        {
            throw new ArgumentNullException("session");
        }
        if (instance == null)
        {
            throw new ArgumentNullException("instance");
        }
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
            IList<RequirementRefinesLinkRevision> requirementRefinesLinks = new List<RequirementRefinesLinkRevision>();
            // Unreachable after the constructor's null check on the instance, but it keeps the
            // getter returning an empty list rather than null.
            if (Instance == null)
            {
                return requirementRefinesLinks;
            }
            // Only diagram edges whose subtype name is the RequirementRefinesLink wrapper are
            // wrapped, and other diagram elements are skipped. The list is rebuilt on every read,
            // so each call returns new wrapper objects and changes to it are not written back.
            foreach (var element in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink"))
            {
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
            var tempRiaAttribVAlue_aytTx0L = Instance?.Parent;
            if (tempRiaAttribVAlue_aytTx0L == null)
            {
                return null;
            }
            // The owner may already be an element revision. If it is not, it is fetched again by
            // Id at its own ContextRevisionPointId, so the result stays in the same revision
            // context rather than the latest state.
            var tempRiaAttribVAlue_aytTx0L_v = tempRiaAttribVAlue_aytTx0L as IElementRevision;
            if (tempRiaAttribVAlue_aytTx0L_v != null)
            {
                return tempRiaAttribVAlue_aytTx0L_v;
            }
            // This may return null when the query finds nothing, and callers must allow for that.
            return RiaFramework.RiaServices.EntityService.QueryEntity<IElementRevision>(RiaSession, tempRiaAttribVAlue_aytTx0L.Id, tempRiaAttribVAlue_aytTx0L.ContextRevisionPointId);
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
            var tempRiaAttribVAlue_j19lP3AC = Instance?.ClientElement;
            if (tempRiaAttribVAlue_j19lP3AC == null)
            {
                return null;
            }
            // Unlike the Source*Diagram properties, there is no subtype filter here, so any
            // element on the client end is returned.
            var tempRiaAttribVAlue_j19lP3AC_v = tempRiaAttribVAlue_j19lP3AC as IElementRevision;
            if (tempRiaAttribVAlue_j19lP3AC_v != null)
            {
                return tempRiaAttribVAlue_j19lP3AC_v;
            }
            return RiaFramework.RiaServices.EntityService.QueryEntity<IElementRevision>(RiaSession, tempRiaAttribVAlue_j19lP3AC.Id, tempRiaAttribVAlue_j19lP3AC.ContextRevisionPointId);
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
            var tempRiaAttribVAlue_GlgxaHn3 = Instance?.ServerElement;
            if (tempRiaAttribVAlue_GlgxaHn3 == null)
            {
                return null;
            }
            // The server end is resolved to a domain element first, and the query is only a
            // fallback for when the cast fails.
            var tempRiaAttribVAlue_GlgxaHn3_v = tempRiaAttribVAlue_GlgxaHn3 as IDomainElementRevision;
            if (tempRiaAttribVAlue_GlgxaHn3_v == null)
            {
                tempRiaAttribVAlue_GlgxaHn3_v = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, tempRiaAttribVAlue_GlgxaHn3.Id, tempRiaAttribVAlue_GlgxaHn3.ContextRevisionPointId);
            }
            // Only a server end whose subtype name is the Requirement wrapper gives a
            // RequirementRevision. Any other target gives null, not an exception.
            if (tempRiaAttribVAlue_GlgxaHn3_v != null && tempRiaAttribVAlue_GlgxaHn3_v.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
            {
                return new RequirementRevision(RiaSession, tempRiaAttribVAlue_GlgxaHn3_v);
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
            var tempRiaAttribVAlue_502narPr = Instance?.ClientElement;
            if (tempRiaAttribVAlue_502narPr == null)
            {
                return null;
            }
            // Each Source*Diagram property follows the same pattern. It resolves the client end to
            // a diagram element revision and then checks one specific diagram subtype, so for a
            // given client end at most one of these properties returns non-null.
            IDiagramElementRevision tempRiaAttribVAlue_502narPr_v = null;
            var tempRiaAttribVAlue_502narPr_v1 = tempRiaAttribVAlue_502narPr as IDiagramElementRevision;
            if (tempRiaAttribVAlue_502narPr_v1 != null)
            {
                tempRiaAttribVAlue_502narPr_v = tempRiaAttribVAlue_502narPr_v1;
            }
            else
            {
                tempRiaAttribVAlue_502narPr_v = RiaFramework.RiaServices.EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, tempRiaAttribVAlue_502narPr.Id, tempRiaAttribVAlue_502narPr.ContextRevisionPointId);
            }
            // The null-conditional makes a failed query fall through to return null.
            if (tempRiaAttribVAlue_502narPr_v?.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
                // The wrapper is built by type name through the entity service, not constructed
                // directly, so this class needs no compile-time reference to the package
                // component. A typo in the name only shows up at run time.
                return RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision", tempRiaAttribVAlue_502narPr_v);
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
            var tempRiaAttribVAlue_5Nb5reTB = Instance?.ClientElement;
            if (tempRiaAttribVAlue_5Nb5reTB == null)
            {
                return null;
            }
            IDiagramElementRevision tempRiaAttribVAlue_5Nb5reTB_v = null;
            var tempRiaAttribVAlue_5Nb5reTB_v1 = tempRiaAttribVAlue_5Nb5reTB as IDiagramElementRevision;
            if (tempRiaAttribVAlue_5Nb5reTB_v1 != null)
            {
                tempRiaAttribVAlue_5Nb5reTB_v = tempRiaAttribVAlue_5Nb5reTB_v1;
            }
            else
            {
                tempRiaAttribVAlue_5Nb5reTB_v = RiaFramework.RiaServices.EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, tempRiaAttribVAlue_5Nb5reTB.Id, tempRiaAttribVAlue_5Nb5reTB.ContextRevisionPointId);
            }
            if (tempRiaAttribVAlue_5Nb5reTB_v?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
            {
                // The wrapper type is looked up by name, as in SourcePackageDiagram. The subtype
                // string and the wrapper name must stay paired.
                return RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision", tempRiaAttribVAlue_5Nb5reTB_v);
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
            var tempRiaAttribVAlue_2EaSsmEa = Instance?.ClientElement;
            if (tempRiaAttribVAlue_2EaSsmEa == null)
            {
                return null;
            }
            IDiagramElementRevision tempRiaAttribVAlue_2EaSsmEa_v = null;
            var tempRiaAttribVAlue_2EaSsmEa_v1 = tempRiaAttribVAlue_2EaSsmEa as IDiagramElementRevision;
            if (tempRiaAttribVAlue_2EaSsmEa_v1 != null)
            {
                tempRiaAttribVAlue_2EaSsmEa_v = tempRiaAttribVAlue_2EaSsmEa_v1;
            }
            else
            {
                tempRiaAttribVAlue_2EaSsmEa_v = RiaFramework.RiaServices.EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, tempRiaAttribVAlue_2EaSsmEa.Id, tempRiaAttribVAlue_2EaSsmEa.ContextRevisionPointId);
            }
            if (tempRiaAttribVAlue_2EaSsmEa_v?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                // The wrapper type is looked up by name, as in SourcePackageDiagram. The subtype
                // string and the wrapper name must stay paired.
                return RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision", tempRiaAttribVAlue_2EaSsmEa_v);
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
            var tempRiaAttribVAlue_CnkHSeoe = Instance?.ClientElement;
            if (tempRiaAttribVAlue_CnkHSeoe == null)
            {
                return null;
            }
            IDiagramElementRevision tempRiaAttribVAlue_CnkHSeoe_v = null;
            var tempRiaAttribVAlue_CnkHSeoe_v1 = tempRiaAttribVAlue_CnkHSeoe as IDiagramElementRevision;
            if (tempRiaAttribVAlue_CnkHSeoe_v1 != null)
            {
                tempRiaAttribVAlue_CnkHSeoe_v = tempRiaAttribVAlue_CnkHSeoe_v1;
            }
            else
            {
                tempRiaAttribVAlue_CnkHSeoe_v = RiaFramework.RiaServices.EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, tempRiaAttribVAlue_CnkHSeoe.Id, tempRiaAttribVAlue_CnkHSeoe.ContextRevisionPointId);
            }
            if (tempRiaAttribVAlue_CnkHSeoe_v?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                // Block and internal block diagrams are told apart only by the subtype name, and
                // each is checked by exact string equality.
                return RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision", tempRiaAttribVAlue_CnkHSeoe_v);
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
            var tempRiaAttribVAlue_lYZVlB4z = Instance?.ClientElement;
            if (tempRiaAttribVAlue_lYZVlB4z == null)
            {
                return null;
            }
            IDiagramElementRevision tempRiaAttribVAlue_lYZVlB4z_v = null;
            var tempRiaAttribVAlue_lYZVlB4z_v1 = tempRiaAttribVAlue_lYZVlB4z as IDiagramElementRevision;
            if (tempRiaAttribVAlue_lYZVlB4z_v1 != null)
            {
                tempRiaAttribVAlue_lYZVlB4z_v = tempRiaAttribVAlue_lYZVlB4z_v1;
            }
            else
            {
                tempRiaAttribVAlue_lYZVlB4z_v = RiaFramework.RiaServices.EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, tempRiaAttribVAlue_lYZVlB4z.Id, tempRiaAttribVAlue_lYZVlB4z.ContextRevisionPointId);
            }
            if (tempRiaAttribVAlue_lYZVlB4z_v?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                // The wrapper type is looked up by name, as in SourcePackageDiagram. The subtype
                // string and the wrapper name must stay paired.
                return RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision", tempRiaAttribVAlue_lYZVlB4z_v);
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
            // The value is returned as stored RTF markup and is not converted to plain text.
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
            var tempRiaAttribVAlue_XSlMNZW0 = Instance?.ClientElement;
            if (tempRiaAttribVAlue_XSlMNZW0 == null)
            {
                return null;
            }
            // This differs from the other diagram sources because it resolves to an abstract
            // diagram revision and constructs the wrapper directly, since
            // RequirementsDiagramRevision is in the same namespace.
            var tempRiaAttribVAlue_XSlMNZW0_v = tempRiaAttribVAlue_XSlMNZW0 as IAbstractDiagramRevision;
            if (tempRiaAttribVAlue_XSlMNZW0_v == null)
            {
                tempRiaAttribVAlue_XSlMNZW0_v = RiaFramework.RiaServices.EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, tempRiaAttribVAlue_XSlMNZW0.Id, tempRiaAttribVAlue_XSlMNZW0.ContextRevisionPointId);
            }
            // The subtype name must match the RequirementsDiagram wrapper exactly. Anything else,
            // including a failed query, gives null.
            if (tempRiaAttribVAlue_XSlMNZW0_v != null && tempRiaAttribVAlue_XSlMNZW0_v.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                return new RequirementsDiagramRevision(RiaSession, tempRiaAttribVAlue_XSlMNZW0_v);
            }
            return null;
        }
    }

}
