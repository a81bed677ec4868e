/*
 * Presents one stored revision of an abstract diagram as a class-diagram revision, answering
 * read-only queries over it. Scalar properties read straight through to the wrapped Instance. Each
 * collection property filters one of the revision's element lists by element interface and an
 * exact SubtypeName string, then wraps each match. Class-component wrappers are built directly
 * with the shared RiaSession, while the other wrappers are created by
 * EntityService.GetWrapperInstance from a type-name string. Owner-style properties use the related
 * revision if it already has the wanted type, and otherwise query EntityService with its Id and
 * ContextRevisionPointId. Every collection getter builds a fresh list on each call, so results are
 * snapshots and nothing is cached.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
    /// <summary>
    /// The first attribute names the revision interface this wrapper accepts, which matches the
    /// constructor's instance parameter; the second names the ClassDiagram wrapper type this class
    /// is a revision of.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ClassComponent.ClassEntityWrappers.ClassDiagram))]
    public class ClassDiagramRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Session handed to every wrapper and EntityService query made by the properties below, so
        /// all derived wrappers share the context this object was created with.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped diagram revision that every property reads from; set only in the
        /// constructor, which rejects null.
        /// </summary>
        public IAbstractDiagramRevision Instance { get; private set; }

        /// <summary>
        /// Falls back to 0 rather than throwing when Instance is null, unlike Name and the directly
        /// built collections below.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get { return Instance != null ? Instance.Id : 0; }
        }
        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }

        /// <summary>
        /// Hands back the wrapped revision itself, the same reference held in Instance, so callers
        /// can reach members this wrapper does not expose.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Name, StereoType and AllProperties dereference Instance with no null check and return
        /// whatever the revision holds.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }
        /// <summary>
        /// Both arguments are required. Session is checked first, so when both are null the
        /// exception names "session".
        /// </summary>
        public ClassDiagramRevision(RiaSession session, Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// In each Subsets attribute on a collection property, the second argument names the source
        /// collection read by the getter and the third names the wrapper type it yields.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision")]
        public virtual IList<RequirementClassDiagramNodeRevision> ReqClassDiagramNodes
        {
            // Unlike ChildReqClassDiagramNodes further down, which filters ChildDiagramElements by
            // the same subtype, this reads DiagramElements. It dereferences Instance and the
            // collection directly, so a null list throws here instead of giving an empty result.
            get { return Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode").Select(p => new RequirementClassDiagramNodeRevision(RiaSession, p)).ToList(); }
        }
        /// <summary>
        /// Worked case: a child element that is an IAbstractDiagramNodeRevision with SubtypeName
        /// "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode" becomes one
        /// ClassNodeRevision. An edge revision with that name is dropped by OfType, and a name
        /// differing in case or namespace fails the ordinal == test.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassNodeRevision")]
        public virtual IList<ClassNodeRevision> ClassNodes
        {
            get { return Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode").Select(p => new ClassNodeRevision(RiaSession, p)).ToList(); }
        }
        /// <summary>
        /// The link properties in this block all filter ChildDiagramElements to edge revisions,
        /// never nodes, and differ only in the subtype string and the wrapper they construct. Each
        /// element therefore lands in at most one of them.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassAssociationLinkRevision")]
        public virtual IList<ClassAssociationLinkRevision> ClassAssociationLinks
        {
            get { return Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAssociationLink").Select(p => new ClassAssociationLinkRevision(RiaSession, p)).ToList(); }
        }
        /// <summary>
        /// The filter string uses the ClassEntityWrappers namespace while the wrapper built is the
        /// ClassEntityWrappersRevisions type. Renaming either class alone leaves this list silently
        /// empty.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassAggregationLinkRevision")]
        public virtual IList<ClassAggregationLinkRevision> ClassAggregationLinks
        {
            get { return Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink").Select(p => new ClassAggregationLinkRevision(RiaSession, p)).ToList(); }
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassGeneralisationLinkRevision")]
        public virtual IList<ClassGeneralisationLinkRevision> ClassGeneralisationLinks
        {
            get { return Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink").Select(p => new ClassGeneralisationLinkRevision(RiaSession, p)).ToList(); }
        }
        /// <summary>
        /// The property name DependsLinks differs from its subtype and wrapper names, so searching
        /// by the property name will not find the subtype string.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDependsRelationshipLinkRevision")]
        public virtual IList<ClassDependsRelationshipLinkRevision> DependsLinks
        {
            get { return Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDependsRelationshipLink").Select(p => new ClassDependsRelationshipLinkRevision(RiaSession, p)).ToList(); }
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassExtendsRelationshipLinkRevision")]
        public virtual IList<ClassExtendsRelationshipLinkRevision> ClassExtendsRelationshipLinks
        {
            get { return Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassExtendsRelationshipLink").Select(p => new ClassExtendsRelationshipLinkRevision(RiaSession, p)).ToList(); }
        }
        /// <summary>
        /// The Owner relationship is read through Instance.Parent. If the parent already implements
        /// IPackageRevision it is returned as is.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                    return null;
                var packageRevision = owner as IPackageRevision;
                // Otherwise the package is fetched by the parent's Id at the parent's own
                // ContextRevisionPointId, so it comes from the same revision point as the parent,
                // not the latest one. For example, a parent with Id 42 at revision point 7 leads
                // to a query for entity 42 at point 7.
                return packageRevision ?? EntityService.QueryEntity<IPackageRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Reads Clients, the dependencies pointing at this diagram, rather than its diagram
        /// elements, keeping only IDomainDependencyRevision items of the ClassDiagramReference
        /// subtype.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramReferenceRevision")]
        public virtual IList<ClassDiagramReferenceRevision> ClassDiagramReferences
        {
            get { return Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference").Select(p => new ClassDiagramReferenceRevision(RiaSession, p)).ToList(); }
        }
        /// <summary>
        /// From here on, wrappers from other components come back as IDomainEntityWrapper, because
        /// EntityService creates them from a type-name string. The concrete wrapper type is
        /// therefore fixed only by the string passed to GetWrapperInstance.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ClassDiagramSatisfiesReqLinkRevision")]
        public virtual IList<IDomainEntityWrapper> SatisfiesReqLinks
        {
            get
            {
                // The result list exists before the null checks, so a missing Instance or a null
                // collection gives an empty list, never null.
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.ChildDiagramElements;
                if (list == null)
                    return result;
                // Matching elements are wrapped one by one in source order, and the given name
                // must match the wrapper named in the Subsets attribute above.
                foreach (var element in list.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ClassDiagramSatisfiesReqLinkRevision", element));
                return result;
            }
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision")]
        public virtual IList<IDomainEntityWrapper> RequirementNodes
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.ChildDiagramElements;
                if (list == null)
                    return result;
                foreach (var element in list.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision", element));
                return result;
            }
        }
        /// <summary>
        /// Reads Servers, the dependencies this diagram points to, unlike the Clients-based
        /// properties. The attribute's second argument is "Servers" to match.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision")]
        public virtual IList<IDomainEntityWrapper> RefinesReqRship
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.Servers;
                if (list == null)
                    return result;
                // Only IDomainDependencyRevision entries with the RefinesReqRship subtype pass.
                // Edges or nodes in Servers with that name are dropped by OfType.
                foreach (var element in list.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision", element));
                return result;
            }
        }
        /// <summary>
        /// Same Clients source as ClassDiagramReferences, but for the workspace
        /// ViewGroupReferenceItem subtype. A given dependency appears in at most one of the two
        /// lists because the subtype strings differ.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.Clients;
                if (list == null)
                    return result;
                foreach (var element in list.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", element));
                return result;
            }
        }
        /// <summary>
        /// Explains links are edges, so only IAbstractDiagramEdgeRevision children are considered.
        /// Note nodes in the next property are node revisions.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision")]
        public virtual IList<IDomainEntityWrapper> ExplainsLinks
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.ChildDiagramElements;
                if (list == null)
                    return result;
                foreach (var element in list.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision", element));
                return result;
            }
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision")]
        public virtual IList<IDomainEntityWrapper> NoteNodes
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.ChildDiagramElements;
                if (list == null)
                    return result;
                foreach (var element in list.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision", element));
                return result;
            }
        }
        /// <summary>
        /// Resolves the same Parent as Package, but to the PatternRevision type. When the parent is
        /// not already a PatternRevision, it is queried by Id and ContextRevisionPointId like
        /// Package.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get
            {
                var owner = Instance?.Parent;
                if (owner == null)
                    return null;
                var patternRevision = owner as PatternRevision;
                return patternRevision ?? EntityService.QueryEntity<PatternRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Unlike the other properties, the attribute refers to IDiagramElementRevision. The getter
        /// follows SemanticElement, the model element this diagram is drawn for, and returns null
        /// when there is none.
        /// </summary>
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
        public virtual IElementRevision DiagramContext
        {
            get
            {
                var element = Instance?.SemanticElement;
                if (element == null)
                    return null;
                var elementRevision = element as IElementRevision;
                // A semantic element already typed as IElementRevision is returned directly.
                // Otherwise it is looked up at its own revision point.
                return elementRevision ?? EntityService.QueryEntity<IElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// The child-node properties from here on all share one shape: filter node revisions in
        /// ChildDiagramElements by exact subtype, then ask EntityService for the matching revision
        /// wrapper.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.ChildDiagramElements;
                if (list == null)
                    return result;
                foreach (var element in list.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision", element));
                return result;
            }
        }
        /// <summary>
        /// Block-diagram requirement nodes from the block component are collected here. The
        /// internal-block variant below uses a different subtype string, so neither list contains
        /// the other's nodes.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqBlockDiagramNodes
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.ChildDiagramElements;
                if (list == null)
                    return result;
                foreach (var element in list.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision", element));
                return result;
            }
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.ChildDiagramElements;
                if (list == null)
                    return result;
                foreach (var element in list.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision", element));
                return result;
            }
        }
        /// <summary>
        /// Unlike the string-resolved properties around it, this builds
        /// RequirementClassDiagramNodeRevision directly and dereferences Instance and
        /// ChildDiagramElements without null checks.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision")]
        public virtual IList<RequirementClassDiagramNodeRevision> ChildReqClassDiagramNodes
        {
            get { return Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode").Select(p => new RequirementClassDiagramNodeRevision(RiaSession, p)).ToList(); }
        }
        /// <summary>
        /// Use-case requirement nodes are matched by the UseCaseEntityWrappers subtype and wrapped
        /// by name as RequirementUseCaseDiagramNodeRevision.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.ChildDiagramElements;
                if (list == null)
                    return result;
                foreach (var element in list.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision", element));
                return result;
            }
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqInternalBlockDiagramNodes
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.ChildDiagramElements;
                if (list == null)
                    return result;
                foreach (var element in list.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision", element));
                return result;
            }
        }
        /// <summary>
        /// The subtype string uses the GoalEntityWrapper namespace while the wrapper name uses
        /// GoalEntityWrapperRevisions. Both must stay exactly as the goal component defines them,
        /// or the list comes back empty.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildGoalDiagramNodes
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.ChildDiagramElements;
                if (list == null)
                    return result;
                foreach (var element in list.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision", element));
                return result;
            }
        }
        /// <summary>
        /// Activity-diagram nodes from the model activity component follow the same filter-and-wrap
        /// steps, keyed on the ModelActivityEntityWrappers subtype.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.ChildDiagramElements;
                if (list == null)
                    return result;
                foreach (var element in list.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision", element));
                return result;
            }
        }
        /// <summary>
        /// System-context nodes share the goal component's namespaces with ChildGoalDiagramNodes
        /// but have their own subtype string, so each child node is returned by at most one of the
        /// two.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                var list = Instance?.ChildDiagramElements;
                if (list == null)
                    return result;
                foreach (var element in list.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision", element));
                return result;
            }
        }
    }
}
