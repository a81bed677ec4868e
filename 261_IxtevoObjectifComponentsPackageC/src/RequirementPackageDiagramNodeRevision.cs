/*
 * Exposes one revision of a requirement node that stands for a package diagram, with its name,
 * stereotype and properties read straight from the node revision. Navigation goes through two
 * private helpers: AsPackageDiagram turns a reference into a typed PackageDiagramRevision, and
 * ParentWrapper turns the owner into a wrapper chosen by revision type name. Both accept a
 * reference that already has the needed revision interface and otherwise query it at the
 * reference's context revision point. Both return null on a missing reference or on a subtype
 * other than the one asked for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    /// <summary>
    /// Revision of a requirement node on a package diagram: the package diagram it stands for, the
    /// diagram that owns it and its refines links, each as they stood at the node's revision.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(RequirementPackageDiagramNode))]
    public class RequirementPackageDiagramNodeRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Passed to every query and wrapper created here, so navigated revisions share this
        /// session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractDiagramNodeRevision Instance { get; private set; }

        /// <summary>
        /// Id and Version fall back to 0 when there is no instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => Instance != null ? Instance.Id : 0;

        [DomainElementInstanceProperty]
        public long Version => Instance != null ? Instance.Version : 0;

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Name, StereoType and AllProperties read Instance without a null check and rely on the
        /// constructor rejecting a null instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name => Instance.Name;

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType => Instance.StereoType;

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

        /// <summary>
        /// Both arguments are mandatory, so no wrapper is ever built around a null session or node
        /// revision.
        /// </summary>
        public RequirementPackageDiagramNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));
            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// The package diagram this node stands for, through SemanticElement; null when there is
        /// none or it is a diagram of another kind.
        /// </summary>
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
        public virtual PackageDiagramRevision PackageDiagram => AsPackageDiagram(Instance?.SemanticElement);

        /// <summary>
        /// Each owner property asks ParentWrapper for one owner diagram kind. An owner has a single
        /// subtype name, so at most one of them is non-null: an owner of subtype ClassDiagram gives
        /// a ClassDiagramRevision wrapper from ParentClassDiagram and null from all the others.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
        public virtual IDomainEntityWrapper RequirementsDiagram => ParentWrapper("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision");

        /// <summary>
        /// Built from the node's outgoing simple edges, keeping only those whose subtype is
        /// RequirementRefinesLink. A new list is returned on every read, and it is empty, never
        /// null, when there are no edges.
        /// </summary>
        public virtual IList<IDomainEntityWrapper> IncomingPackDiagRefinesLinks
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var links = Instance?.OutgoingSimpleEdges;
                if (links == null)
                    return result;
                // Each link is wrapped by revision type name through the entity service rather
                // than by a typed constructor, which is why the element type is
                // IDomainEntityWrapper.
                foreach (var link in links.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink"))
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRefinesLinkRevision", link));
                return result;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
        public virtual IDomainEntityWrapper ParentActivityDiagram => ParentWrapper("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision");

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
        public virtual IDomainEntityWrapper ParentBlockDiagram => ParentWrapper("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision");

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
        public virtual IDomainEntityWrapper ParentClassDiagram => ParentWrapper("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision");

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
        public virtual IDomainEntityWrapper ParentGoalDiagram => ParentWrapper("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision");

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
        public virtual IDomainEntityWrapper ParentInternalBlockDiagram => ParentWrapper("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision");

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
        public virtual IDomainEntityWrapper ParentSystemContextDiagram => ParentWrapper("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision");

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
        public virtual IDomainEntityWrapper ParentUseCaseDiagram => ParentWrapper("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision");

        /// <summary>
        /// Unlike the other owner properties, this one returns a typed PackageDiagramRevision,
        /// built by AsPackageDiagram from the same Parent reference.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
        public virtual PackageDiagramRevision ParentPackageDiagram => AsPackageDiagram(Instance?.Parent);

        /// <summary>
        /// The owner wrapped by its revision type name when its subtype is the given one; the
        /// owner is queried at its own revision point when the link is not the diagram element.
        /// </summary>
        private IDomainEntityWrapper ParentWrapper(string subtypeName, string revisionTypeName)
        {
            var link = Instance?.Parent;
            if (link == null)
                return null;
            // Parent is taken as it is if it already is a diagram element revision; otherwise it
            // is loaded by Id at its ContextRevisionPointId.
            var parent = link as IDiagramElementRevision ?? EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, link.Id, link.ContextRevisionPointId);
            // The null-conditional makes a failed query compare unequal to the name and return
            // null. A match is wrapped by name: subtype BlockDiagram, for example, is wrapped as
            // BlockDiagramRevision.
            return parent?.SubtypeName == subtypeName ? EntityService.GetWrapperInstance(RiaSession, revisionTypeName, parent) : null;
        }

        /// <summary>
        /// Shared by PackageDiagram, which passes SemanticElement, and ParentPackageDiagram, which
        /// passes Parent, so both apply the same lookup and subtype rule.
        /// </summary>
        private PackageDiagramRevision AsPackageDiagram(IElementRevision link)
        {
            if (link == null)
                return null;
            var diagram = link as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, link.Id, link.ContextRevisionPointId);
            // Only the exact PackageDiagram subtype name yields a wrapper; other diagram kinds
            // give null.
            return diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram"
                ? new PackageDiagramRevision(RiaSession, diagram)
                : null;
        }
    }
}
