/*
 * Presents a diagram edge revision as a package merge link, read at one revision point. The
 * constructor needs a session and the edge, and keeps the session for later lookups. Most
 * navigation getters follow one reference of the edge (semantic element, parent, common element,
 * source, target). They reuse the referenced element if it already has the needed revision
 * interface, and otherwise query it through EntityService by id and revision point. They wrap it
 * only when its SubtypeName equals the expected package type name, and return null otherwise.
 * Every read builds a new wrapper, so two reads never return the same object.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    using System;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
    
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(PackageMergeLink))]
    public class PackageMergeLinkRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Held only so the navigation getters can query referenced entities in the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IAbstractDiagramEdgeRevision Instance { get; private set; }
        [DomainElementInstanceProperty]
        public long Id => (Instance != null) ? Instance.Id : 0;
        [DomainElementInstanceProperty]
        public long Version => (Instance != null) ? Instance.Version : 0;
        /// <summary>
        /// Hands the wrapped edge revision to callers that work through the
        /// AbstractDomainEntityWrapperRevision base.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
        [DomainElementInstanceProperty]
        public string Name => Instance.Name;
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.StereoType))]
        public IStereoTypeRevision StereoType => Instance.StereoType;
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.AllProperties))]
        public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;
        public PackageMergeLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            // Both checks run before any assignment, so a failed construction leaves nothing half
            // set.
            if (session == null) throw new ArgumentNullException(nameof(session));
            if (instance == null) throw new ArgumentNullException(nameof(instance));
            RiaSession = session;
            Instance = instance;
        }
        [Subsets(typeof(IDiagramElementRevision), nameof(IDiagramElementRevision.SemanticElement), "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageMergeRevision")]
        public virtual PackageMergeRevision PackageMerge
        {
            get
            {
                // With no semantic element, the getter returns null and no query is made.
                var elem = Instance?.SemanticElement;
                if (elem == null) return null;
                // Querying with the element's own ContextRevisionPointId keeps the result at the
                // same revision as the element.
                var depr = elem as IDomainDependencyRevision ??
                    EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId);
                // The SubtypeName match is an exact string comparison on the full name. A
                // dependency of any other subtype gives null rather than a mismatched wrapper.
                return (depr != null && depr.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge") ? new PackageMergeRevision(RiaSession, depr) : null;
            }
        }
        
        [Subsets(typeof(IAbstractDiagramEdgeRevision), nameof(IAbstractDiagramEdgeRevision.TopmostSharedPart), "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageMergeSharedPartRevision")]
        public virtual PackageMergeSharedPartRevision TopmostMergeSharedPart
        {
            get
            {
                var edg = Instance?.TopmostSharedPart;
                if (edg == null) return null;
                // Past the null check edg is not null, so depr is edg itself and only its
                // SubtypeName decides the result.
                var depr = edg ??
                    EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(RiaSession, edg.Id, edg.ContextRevisionPointId);
                return (depr != null && depr.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart") ? new PackageMergeSharedPartRevision(RiaSession, depr) : null;
            }
        }
        
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.Owner), "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
        public virtual PackageDiagramRevision PackageDiagram
        {
            get
            {
                // Reads Parent, the element that contains the edge, although the attribute above
                // names Owner.
                var elem = Instance?.Parent;
                if (elem == null) return null;
                var depr = elem as IAbstractDiagramRevision ??
                    EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId);
                // An edge whose parent is a diagram of any other subtype yields null here.
                return (depr != null && depr.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram") ? new PackageDiagramRevision(RiaSession, depr) : null;
            }
        }
        
        public virtual PackageNodeRevision CommonPackageNode
        {
            get
            {
                // CommonElement goes through the same resolve-and-match steps as SourceNode and
                // TargetNode, and all three accept only the PackageNode subtype.
                var edg = Instance?.CommonElement;
                if (edg == null) return null;
                var depr = edg as IAbstractDiagramNodeRevision ??
                    EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, edg.Id, edg.ContextRevisionPointId);
                return (depr != null && depr.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode") ? new PackageNodeRevision(RiaSession, depr) : null;
            }
        }
        
        public virtual PackageNodeRevision SourceNode
        {
            get
            {
                var edg = Instance?.Source;
                if (edg == null) return null;
                var depr = edg as IAbstractDiagramNodeRevision ??
                    EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, edg.Id, edg.ContextRevisionPointId);
                // For example, an edge whose Source is a node with another SubtypeName has a
                // source, yet SourceNode is null. Callers must handle null even on a connected
                // edge.
                return (depr != null && depr.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode") ? new PackageNodeRevision(RiaSession, depr) : null;
            }
        }
        
        public virtual PackageNodeRevision TargetNode
        {
            get
            {
                // Mirrors SourceNode on the Target end of the edge.
                var edg = Instance?.Target;
                if (edg == null) return null;
                var depr = edg as IAbstractDiagramNodeRevision ??
                    EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, edg.Id, edg.ContextRevisionPointId);
                return (depr != null && depr.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode") ? new PackageNodeRevision(RiaSession, depr) : null;
            }
        }
    }
}
