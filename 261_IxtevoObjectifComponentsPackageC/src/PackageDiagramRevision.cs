/*
 * Exposes one revision of a package diagram through typed, read-only properties by wrapping an
 * IAbstractDiagramRevision together with the RiaSession it was loaded in. The constructor stores
 * both, and every later getter reads from the wrapped revision and passes the session on.
 * Collection getters take one of the revision's lists (DiagramElements, ChildDiagramElements,
 * Clients or Servers). They keep elements of a given interface whose SubtypeName equals a fixed
 * string, and wrap each match either by a direct constructor call or through
 * EntityService.GetWrapperInstance with a wrapper type name. Owner-style getters return the parent
 * or semantic element when it already has the wanted type, and otherwise query EntityService by Id
 * and ContextRevisionPointId.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramRevision))]
    [RevisionOfDomainEntityWrapper(typeof(PackageDiagram))]
    public class PackageDiagramRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Session handed to every child wrapper and to every EntityService call, so all wrappers
        /// built here share it; it is set only by the constructor.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Wrapped diagram revision that every property reads from; the private setter and the
        /// constructor's null check mean it is non-null for the life of the object.
        /// </summary>
        public IAbstractDiagramRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            // Falls back to 0 instead of throwing when Instance is null; Version below does the
            // same.
            get { return Instance != null ? Instance.Id : 0; }
        }
        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }
        /// <summary>
        /// Hands back the wrapped revision object rather than this wrapper, so callers of the base
        /// type can reach the underlying data.
        /// </summary>
        public override object GetInstance()
        {
            return (Instance);
        }
        [DomainElementInstanceProperty]
        public string Name
        {
            // Reads Instance without a null guard, relying on the constructor having rejected a
            // null instance; StereoType and AllProperties do the same.
            get { return Instance.Name; }
        }
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Both arguments are mandatory. A null session or instance throws ArgumentNullException
        /// naming that parameter before either property is assigned, so no half-built wrapper
        /// escapes.
        /// </summary>
        public PackageDiagramRevision(RiaSession session, IAbstractDiagramRevision instance)
        {
            if (session == null) throw new System.ArgumentNullException("session");
            if (instance == null) throw new System.ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// The attribute names the source list and the wrapper type, and the getter below must read
        /// the same list and build the same type. This one reads DiagramElements, whereas
        /// ChildReqPackageDiagramNodes further down applies the same filter to
        /// ChildDiagramElements.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision")]
        public virtual IList<RequirementPackageDiagramNodeRevision> ReqPackageDiagramNodes
        {
            get
            {
                // A new list is built on every read, so callers get a snapshot. Adding to it does
                // not change the diagram, and each access filters and wraps again.
                IList<RequirementPackageDiagramNodeRevision> l = new List<RequirementPackageDiagramNodeRevision>();
                if (Instance == null)
                    return l;
                // OfType first drops every element that is not a node revision. The Where then
                // keeps only exact, case-sensitive matches of the full subtype name, and the
                // matches are wrapped in the source list's order. For example, a list holding two
                // matching nodes and one edge gives a result of length 2.
                foreach (var e in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
                    l.Add(new RequirementPackageDiagramNodeRevision(RiaSession, e));
                return l;
            }
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageImportLinkRevision")]
        public virtual IList<PackageImportLinkRevision> PackageImportLinks
        {
            get
            {
                // Same snapshot pattern as above, but for edges: each call allocates a fresh list
                // and returns it empty when Instance is null.
                IList<PackageImportLinkRevision> l = new List<PackageImportLinkRevision>();
                if (Instance == null)
                    return l;
                // Filters edges rather than nodes, so a node whose SubtypeName happened to equal
                // the link name would still be excluded by OfType.
                foreach (var e in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink"))
                    l.Add(new PackageImportLinkRevision(RiaSession, e));
                return l;
            }
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageNodeRevision")]
        public virtual IList<PackageNodeRevision> PackageNodes
        {
            get
            {
                IList<PackageNodeRevision> l = new List<PackageNodeRevision>();
                if (Instance == null)
                    return l;
                // The comparison is whole-string equality, not a suffix test. A node whose subtype
                // ends in RequirementPackageDiagramNode does not count as a PackageNode here, even
                // though both names end in PackageNode.
                foreach (var e in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode"))
                    l.Add(new PackageNodeRevision(RiaSession, e));
                return l;
            }
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageMergeLinkRevision")]
        public virtual IList<PackageMergeLinkRevision> PackageMergeLinks
        {
            get
            {
                IList<PackageMergeLinkRevision> l = new List<PackageMergeLinkRevision>();
                if (Instance == null)
                    return l;
                // Reads the same ChildDiagramElements list as PackageImportLinks, and only the
                // subtype string differs. An edge therefore lands in at most one of the link
                // collections, because a SubtypeName can equal only one of the strings.
                foreach (var e in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink"))
                    l.Add(new PackageMergeLinkRevision(RiaSession, e));
                return l;
            }
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageContainmentLinkRevision")]
        public virtual IList<PackageContainmentLinkRevision> PackageContainmentLinks
        {
            get
            {
                IList<PackageContainmentLinkRevision> l = new List<PackageContainmentLinkRevision>();
                if (Instance == null)
                    return l;
                // Third edge filter over ChildDiagramElements, again partitioned purely by the
                // exact subtype string.
                foreach (var e in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageContainmentLink"))
                    l.Add(new PackageContainmentLinkRevision(RiaSession, e));
                return l;
            }
        }
        /// <summary>
        /// Resolves the owning package in two steps. A null Instance or a null Parent gives null. A
        /// parent that already implements IPackageRevision is returned directly. Any other parent
        /// is looked up again as IPackageRevision in the same session, by its Id and
        /// ContextRevisionPointId.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get 
            {
                // The null-conditional keeps a missing Instance from throwing and routes it into
                // the null return below.
                IElementRevision parent = Instance?.Parent;
                if (parent == null)
                    return null;
                // The as-cast yields null when the parent is some other element type, so that case
                // falls through to the EntityService query instead of being returned wrongly
                // typed.
                if (parent as IPackageRevision != null)
                    return parent as IPackageRevision;
                else
                    return EntityService.QueryEntity<IPackageRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Draws from Clients rather than diagram elements; OfType keeps only dependency revisions
        /// before the subtype test.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramReferenceRevision")]
        public virtual IList<PackageDiagramReferenceRevision> PackageDiagramReferences
        {
            get
            {
                IList<PackageDiagramReferenceRevision> l = new List<PackageDiagramReferenceRevision>();
                if (Instance == null)
                    return l;
                // Each matching dependency is wrapped directly with the concrete revision type, so
                // the list is strongly typed, unlike the getters below that go through
                // EntityService.
                foreach (var e in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagramReference"))
                    l.Add(new PackageDiagramReferenceRevision(RiaSession, e));
                return l;
            }
        }
        /// <summary>
        /// Items are produced by EntityService from a type name string, so the list is typed only
        /// as IDomainEntityWrapper. Callers must cast to the concrete wrapper if they need its
        /// members.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision")]
        public virtual IList<IDomainEntityWrapper> RefinesReqRship
        {
            get
            {
                IList<IDomainEntityWrapper> l = new List<IDomainEntityWrapper>();
                // The local col is null when Instance is null or when Servers itself is null; both
                // cases return an empty list, which also keeps OfType from receiving a null
                // source, which would throw.
                ReadOnlyCollection<IDependsRelationshipRevision> col = Instance?.Servers;
                if (col == null)
                    return l;
                // The filter string uses the RequirementEntityWrappers namespace while the wrapper
                // name passed below uses RequirementEntityWrapperRevisions. The first must match
                // the stored SubtypeName and the second names the revision wrapper to build, so
                // the two are not interchangeable.
                foreach (IDomainDependencyRevision el in col.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
                l.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision", el));
                return l;}
        }
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                IList<IDomainEntityWrapper> l = new List<IDomainEntityWrapper>();
                // Same two-way null guard as RefinesReqRship, but over Clients, the side that
                // PackageDiagramReferences also reads.
                ReadOnlyCollection<IDependsRelationshipRevision> col = Instance?.Clients;
                if (col == null)
                    return l;
                // A client dependency is kept only when its SubtypeName equals the view-group name
                // exactly, then wrapped by EntityService under the revision type name given in the
                // call.
                foreach (IDomainDependencyRevision el in col.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                l.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", el));
                return l;}
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision")]
        public virtual IList<IDomainEntityWrapper> NoteNodes
        {
            get
            {
                IList<IDomainEntityWrapper> l = new List<IDomainEntityWrapper>();
                // Guards both a null Instance and a null ChildDiagramElements list before
                // filtering.
                ReadOnlyCollection<IDiagramElementRevision> col = Instance?.ChildDiagramElements;
                if (col == null)
                    return l;
                // The loop variable is declared as the node interface, which the preceding OfType
                // guarantees, so the implicit cast in foreach cannot fail.
                foreach (IAbstractDiagramNodeRevision el in col.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
                l.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision", el));
                return l;}
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision")]
        public virtual IList<IDomainEntityWrapper> ExplainsLinks
        {
            get
            {
                IList<IDomainEntityWrapper> l = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDiagramElementRevision> col = Instance?.ChildDiagramElements;
                if (col == null)
                    return l;
                // Edge counterpart of NoteNodes: the same source list, with OfType narrowed to
                // edges and a different subtype string.
                foreach (IAbstractDiagramEdgeRevision el in col.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
                l.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision", el));
                return l;}
        }
        /// <summary>
        /// Reads the same Parent as Package but asks for a PatternRevision. When the parent is not
        /// already a PatternRevision, EntityService is queried for that type by the parent's Id and
        /// ContextRevisionPointId.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get 
            {
                IElementRevision parent = Instance?.Parent;
                if (parent == null)
                    return null;
                // The as-cast again separates a parent that is already a PatternRevision from one
                // that must be fetched through EntityService.
                if (parent as PatternRevision != null)
                    return parent as PatternRevision;
                else
                    return EntityService.QueryEntity<PatternRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Follows SemanticElement instead of Parent. It gives null when Instance or its semantic
        /// element is null, and otherwise returns that non-null semantic element itself.
        /// </summary>
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
        public virtual IElementRevision DiagramContext
        {
            get 
            {
                IElementRevision parent = Instance?.SemanticElement;
                if (parent == null)
                    return null;
                if (parent is IElementRevision)
                    return parent;
                else
                    return EntityService.QueryEntity<IElementRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Like the other Child getters, each call allocates a new list, so repeated reads repeat
        /// the filtering and wrapping work.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> l = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDiagramElementRevision> col = Instance?.ChildDiagramElements;
                if (col == null)
                    return l;
                // Only nodes whose subtype equals the requirement diagram node name are kept, and
                // each is wrapped by name through EntityService within this session.
                foreach (IAbstractDiagramNodeRevision el in col.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
                l.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision", el));
                return l;}
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqBlockDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> l = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDiagramElementRevision> col = Instance?.ChildDiagramElements;
                if (col == null)
                    return l;
                // Block-component variant of the requirement node filter. Because the subtype name
                // must match exactly, a requirement node stored under another component's name is
                // excluded.
                foreach (IAbstractDiagramNodeRevision el in col.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
                l.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision", el));
                return l;}
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision")]
        public virtual IList<RequirementPackageDiagramNodeRevision> ChildReqPackageDiagramNodes
        {
            get
            {
                // Unlike the getters that read through a local col, this one guards only Instance.
                // A null ChildDiagramElements list would reach OfType and throw rather than yield
                // an empty list.
                IList<RequirementPackageDiagramNodeRevision> l = new List<RequirementPackageDiagramNodeRevision>();
                if (Instance == null)
                    return l;
                // Same filter and wrapper as ReqPackageDiagramNodes, applied to
                // ChildDiagramElements instead of DiagramElements; one node can show up in both
                // when it is present in both lists.
                foreach (var e in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
                    l.Add(new RequirementPackageDiagramNodeRevision(RiaSession, e));
                return l;
            }
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqClassDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> l = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDiagramElementRevision> col = Instance?.ChildDiagramElements;
                if (col == null)
                    return l;
                // Class-component variant; the matching node is wrapped by EntityService rather
                // than constructed here, so the result is typed only as IDomainEntityWrapper.
                foreach (IAbstractDiagramNodeRevision el in col.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
                l.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision", el));
                return l;}
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> l = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDiagramElementRevision> col = Instance?.ChildDiagramElements;
                if (col == null)
                    return l;
                // Use-case variant of the requirement node filter; both the subtype string and the
                // wrapper type name must stay in step with the attribute above.
                foreach (IAbstractDiagramNodeRevision el in col.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
                l.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision", el));
                return l;}
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqInternalBlockDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> l = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDiagramElementRevision> col = Instance?.ChildDiagramElements;
                if (col == null)
                    return l;
                // Internal-block variant. It differs from ChildReqBlockDiagramNodes only in the
                // two strings, so both getters can share the same source list without overlapping.
                foreach (IAbstractDiagramNodeRevision el in col.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
                l.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision", el));
                return l;}
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildGoalDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> l = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDiagramElementRevision> col = Instance?.ChildDiagramElements;
                if (col == null)
                    return l;
                // The filter string is written with the GoalEntityWrapper namespace, while the
                // wrapper type name uses GoalEntityWrapperRevisions. Only nodes whose stored
                // SubtypeName equals the first string are returned.
                foreach (IAbstractDiagramNodeRevision el in col.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
                l.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision", el));
                return l;}
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> l = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDiagramElementRevision> col = Instance?.ChildDiagramElements;
                if (col == null)
                    return l;
                // Activity-diagram node filter; matches are wrapped by EntityService using the
                // activity revision type name given here.
                foreach (IAbstractDiagramNodeRevision el in col.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
                l.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision", el));
                return l;}
        }
        [Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> l = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDiagramElementRevision> col = Instance?.ChildDiagramElements;
                if (col == null)
                    return l;
                // Uses the same GoalEntityWrapper namespace form as ChildGoalDiagramNodes. A node
                // is kept only if its SubtypeName equals this system-context string exactly, and
                // it is then wrapped under the given revision type name.
                foreach (IAbstractDiagramNodeRevision el in col.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
                l.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision", el));
                return l;}
        }

    }
}
