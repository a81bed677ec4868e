/*
 * Wraps one revision of an activity diagram, an IAbstractDiagramRevision, together with the
 * RiaSession used to resolve related entities, and exposes read-only, typed views over it. Scalar
 * properties read straight from the wrapped instance. Reference properties return the related
 * revision directly when it already has the wanted type, and otherwise look it up through
 * EntityService. Each collection property filters one of the instance's element collections by an
 * exact SubtypeName string and wraps every match. It does so either by constructing a revision
 * wrapper with the shared session or, for wrappers from other components, by asking EntityService
 * for a wrapper by full type name. Nothing is cached: every getter call rebuilds its result from
 * the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    /// <summary>
    /// The two attributes pair this wrapper with the IAbstractDiagramRevision interface it wraps
    /// and with the ActivityDiagram wrapper it is a revision of. The constructor requires both a
    /// session and an instance, so a constructed object always holds both.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramRevision)), RevisionOfDomainEntityWrapper(typeof(ActivityDiagram))]
    public class ActivityDiagramRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Passed on to every child wrapper built below and to each EntityService call, so all
        /// related objects are created or looked up in the same session as this diagram. Only the
        /// constructor sets it.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        
        /// <summary>
        /// The wrapped diagram revision that every property reads from. Only the constructor sets
        /// it, and the constructor rejects null.
        /// </summary>
        public IAbstractDiagramRevision Instance { get; private set; }
        
        /// <summary>
        /// Id and Version fall back to 0 when Instance is null, so these two getters yield a number
        /// rather than throwing in that case.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            get { return Instance != null ? Instance.Id : 0; }
        }
        
        [DomainElementInstancePropertyAttribute]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }
        
        /// <summary>
        /// Hands the underlying revision to the base class contract typed as object. Callers must
        /// cast it back to IAbstractDiagramRevision to use its members.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

		[DomainElementInstancePropertyAttribute]
		public string Name
        {
		    get { return Instance.Name; }
        }
        

        /// <summary>
        /// StereoType and AllProperties return the instance's own objects without wrapping them,
        /// unlike the collection getters below, which always build new wrapper objects.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
		    get { return Instance.StereoType; }
        }
        
        

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
		    get { return Instance.AllProperties; }
        }
        

        /// <summary>
        /// A null session or a null instance throws ArgumentNullException naming that parameter,
        /// and neither property is assigned in that case. Session is checked first, so when both
        /// are null the exception names session.
        /// </summary>
        public ActivityDiagramRevision(RiaSession session, IAbstractDiagramRevision instance)
        {
            if(session == null) throw new System.ArgumentNullException("session");
            if(instance == null) throw new System.ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }

		[Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
        public virtual ModelActivityElementRevision RefinedModelActivityElement
        {
            // Resolves the diagram's semantic element in up to two steps, so callers always get a
            // ModelActivityElementRevision or null.
            get 
            {
                // Null-propagation means a missing Instance and a missing SemanticElement both end
                // in null without any lookup.
                var instance = Instance?.SemanticElement;
                if (instance == null) return null;
                var result = instance as ModelActivityElementRevision;
                // If the semantic element already is a ModelActivityElementRevision, it is
                // returned as is and EntityService is not called.
                if (result != null) return result;
				// Otherwise the element is looked up again as a ModelActivityElementRevision by
				// its Id and ContextRevisionPointId. This keeps the lookup inside the element's
				// revision context rather than fetching some other revision of the same Id.
				return EntityService.QueryEntity<ModelActivityElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
            }
        }
        

		/// <summary>
		/// The attribute names the same source collection, ChildDiagramElements, and the same
		/// wrapper type that the getter below uses. Keep the attribute and the getter in step when
		/// either changes.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityActionNodeRevision")]
        public virtual IList<ActivityActionNodeRevision> ActivityActionNodes
        {
            get
            {
                // A fresh list on every call: changing the returned list never alters the diagram,
                // and two calls return different wrapper objects for the same nodes.
                IList<ActivityActionNodeRevision> result = new List<ActivityActionNodeRevision>();
                // With no instance the result is an empty list, not null, so callers can iterate
                // without a null check.
                if (Instance == null) return result;
                // Two filters apply. The element must be a node revision, and its SubtypeName must
                // equal the full name of the non-revision ActivityActionNode wrapper exactly,
                // because string == is ordinal and case-sensitive. For example, a node whose
                // SubtypeName ends in ActivityForkJoinNode is skipped here and picked up by
                // ActivityForkJoinNodes instead. Matches keep the order ChildDiagramElements
                // yields them.
                foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode"))
                {
                    // Each wrapper shares this diagram's session, so its own lookups run in the
                    // same session.
                    result.Add(new ActivityActionNodeRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityRegionRevision")]
        public virtual IList<ActivityRegionRevision> ActivityRegions
        {
            get
            {
                IList<ActivityRegionRevision> result = new List<ActivityRegionRevision>();
                if (Instance == null) return result;
                // Regions come from the same ChildDiagramElements collection but through the
                // region interface. An element that is not an IAbstractDiagramRegionRevision is
                // dropped even if its SubtypeName matches.
                foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramRegionRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityRegion"))
                {
                    result.Add(new ActivityRegionRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		/// <summary>
		/// The node getters from here to ActivityObjectNodes share one shape and differ only in the
		/// SubtypeName string and the wrapper type. Adding a node kind means copying a block and
		/// changing both together.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityForkJoinNodeRevision")]
        public virtual IList<ActivityForkJoinNodeRevision> ActivityForkJoinNodes
        {
            get
            {
                IList<ActivityForkJoinNodeRevision> result = new List<ActivityForkJoinNodeRevision>();
                if (Instance == null) return result;
                foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode"))
                {
                    result.Add(new ActivityForkJoinNodeRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDecisionNodeRevision")]
        public virtual IList<ActivityDecisionNodeRevision> ActivityDecisionNodes
        {
            get
            {
                IList<ActivityDecisionNodeRevision> result = new List<ActivityDecisionNodeRevision>();
                if (Instance == null) return result;
                foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode"))
                {
                    result.Add(new ActivityDecisionNodeRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		/// <summary>
		/// Every matching element is returned; nothing here checks how many initial nodes a diagram
		/// has, so zero, one or several are all passed through.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityInitialNodeRevision")]
        public virtual IList<ActivityInitialNodeRevision> ActivityInitialNodes
        {
            get
            {
                IList<ActivityInitialNodeRevision> result = new List<ActivityInitialNodeRevision>();
                if (Instance == null) return result;
                foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityInitialNode"))
                {
                    result.Add(new ActivityInitialNodeRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityFinalNodeRevision")]
        public virtual IList<ActivityFinalNodeRevision> ActivityFinalNodes
        {
            get
            {
                IList<ActivityFinalNodeRevision> result = new List<ActivityFinalNodeRevision>();
                if (Instance == null) return result;
                foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFinalNode"))
                {
                    result.Add(new ActivityFinalNodeRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		/// <summary>
		/// Flow final nodes use their own subtype name, so they never appear in ActivityFinalNodes
		/// and final nodes never appear here.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityFlowFinalNodeRevision")]
        public virtual IList<ActivityFlowFinalNodeRevision> ActivityFlowFinalNodes
        {
            get
            {
                IList<ActivityFlowFinalNodeRevision> result = new List<ActivityFlowFinalNodeRevision>();
                if (Instance == null) return result;
                foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFlowFinalNode"))
                {
                    result.Add(new ActivityFlowFinalNodeRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityObjectNodeRevision")]
        public virtual IList<ActivityObjectNodeRevision> ActivityObjectNodes
        {
            get
            {
                IList<ActivityObjectNodeRevision> result = new List<ActivityObjectNodeRevision>();
                if (Instance == null) return result;
                foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode"))
                {
                    result.Add(new ActivityObjectNodeRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityControlLinkRevision")]
        public virtual IList<ActivityControlLinkRevision> ActivityControlLinks
        {
            get
            {
                IList<ActivityControlLinkRevision> result = new List<ActivityControlLinkRevision>();
                if (Instance == null) return result;
                // Links are diagram edges, so the type filter is IAbstractDiagramEdgeRevision. A
                // node whose SubtypeName matches the link name would still be excluded.
                foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink"))
                {
                    result.Add(new ActivityControlLinkRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityObjectLinkRevision")]
        public virtual IList<ActivityObjectLinkRevision> ActivityObjectLinks
        {
            get
            {
                IList<ActivityObjectLinkRevision> result = new List<ActivityObjectLinkRevision>();
                if (Instance == null) return result;
                // Object links and control links come from the same edge set but are split by
                // SubtypeName, so one edge lands in at most one of the two lists.
                foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink"))
                {
                    result.Add(new ActivityObjectLinkRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActDiagramRefinesUseCaseRshpRevision")]
        public virtual IList<ActDiagramRefinesUseCaseRshpRevision> ChildActDiagramRefinesUseCaseRshps
        {
            get
            {
                IList<ActDiagramRefinesUseCaseRshpRevision> result = new List<ActDiagramRefinesUseCaseRshpRevision>();
                if (Instance == null) return result;
                // Reads the Dependencies collection. ActDiagramRefinesUseCaseRshp below builds the
                // same wrapper type with the same SubtypeName test but reads Servers, so the two
                // lists can hold different relationships.
                foreach (var element in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesUseCaseRshp"))
                {
                    result.Add(new ActDiagramRefinesUseCaseRshpRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActDiagramRefinesTestCaseRshpRevision")]
        public virtual IList<ActDiagramRefinesTestCaseRshpRevision> ChildActDiagramRefinesTestCaseRshps
        {
            get
            {
                IList<ActDiagramRefinesTestCaseRshpRevision> result = new List<ActDiagramRefinesTestCaseRshpRevision>();
                if (Instance == null) return result;
                // Same split as for the use case relationship: this getter reads Dependencies,
                // while ActDiagramRefinesTestCaseRshps reads Servers.
                foreach (var element in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp"))
                {
                    result.Add(new ActDiagramRefinesTestCaseRshpRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "Owner")]
        public virtual ModelActivityRevision Activity
        {
            get 
            {
                // Same two-step resolution as RefinedModelActivityElement, but it starts from
                // Parent and asks for a ModelActivityRevision. A diagram without a parent yields
                // null without a lookup.
                var instance = Instance?.Parent;
                if (instance == null) return null;
                var result = instance as ModelActivityRevision;
                if (result != null) return result;
				return EntityService.QueryEntity<ModelActivityRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
            }
        }
        

		[Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActDiagramRefinesUseCaseRshpRevision")]
        public virtual IList<ActDiagramRefinesUseCaseRshpRevision> ActDiagramRefinesUseCaseRshp
        {
            get
            {
                IList<ActDiagramRefinesUseCaseRshpRevision> result = new List<ActDiagramRefinesUseCaseRshpRevision>();
                if (Instance == null) return result;
                // Unlike the Dependencies-based getter above, the relationships here come from
                // Servers and are filtered as IDomainDependencyRevision before the name test.
                foreach (var element in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesUseCaseRshp"))
                {
                    result.Add(new ActDiagramRefinesUseCaseRshpRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActDiagramRefinesTestCaseRshpRevision")]
        public virtual IList<ActDiagramRefinesTestCaseRshpRevision> ActDiagramRefinesTestCaseRshps
        {
            get
            {
                IList<ActDiagramRefinesTestCaseRshpRevision> result = new List<ActDiagramRefinesTestCaseRshpRevision>();
                if (Instance == null) return result;
                foreach (var element in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp"))
                {
                    result.Add(new ActDiagramRefinesTestCaseRshpRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramReferenceRevision")]
        public virtual IList<ActivityDiagramReferenceRevision> ActivityDiagramReferences
        {
            get
            {
                IList<ActivityDiagramReferenceRevision> result = new List<ActivityDiagramReferenceRevision>();
                if (Instance == null) return result;
                // Reads Clients, the collection also used for workspace reference items below. The
                // SubtypeName decides which of the two getters receives each dependency.
                foreach (var element in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramReference"))
                {
                    result.Add(new ActivityDiagramReferenceRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		/// <summary>
		/// Wrappers from other components are created by full type name through
		/// EntityService.GetWrapperInstance rather than by a constructor. The result is therefore
		/// typed only as IDomainEntityWrapper, and the type name string must match the target
		/// wrapper exactly.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                // Null-propagation here turns a null Clients collection into an empty result as
                // well, not only a null Instance.
                var instance = Instance?.Clients;
                if (instance == null) return result;
                // The filter tests the non-revision ViewGroupReferenceItem name, while the request
                // below names the ...Revision type. Both strings must be kept in step if either
                // type is renamed.
                foreach (var element in instance.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision")]
        public virtual IList<IDomainEntityWrapper> ExplainsLinks
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var instance = Instance?.ChildDiagramElements;
                if (instance == null) return result;
                // Explains links are edges, so only IAbstractDiagramEdgeRevision elements with
                // this exact SubtypeName are wrapped.
                foreach (var element in instance.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision", element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision")]
        public virtual IList<IDomainEntityWrapper> NoteNodes
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var instance = Instance?.ChildDiagramElements;
                if (instance == null) return result;
                // Note nodes are matched as node revisions and then wrapped by name through
                // EntityService, in the same way as the workspace items above.
                foreach (var element in instance.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision", element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
        public virtual IElementRevision DiagramContext
        {
            get 
            {
                // Reads the same SemanticElement as RefinedModelActivityElement but wants only
                // IElementRevision, which the semantic element already is. A present element is
                // therefore returned as is, and a missing one gives null.
                var instance = Instance?.SemanticElement;
                if (instance == null) return null;
                if (instance != null)
                {
                    return instance;
                }
				return EntityService.QueryEntity<IElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
            }
        }
        

		/// <summary>
		/// The requirement node getters from here to ChildReqInternalBlockDiagramNodes share one
		/// shape. Each differs only in the SubtypeName tested and the revision wrapper type name
		/// passed to GetWrapperInstance.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var instance = Instance?.ChildDiagramElements;
                if (instance == null) return result;
                // A child is included only if it is a node revision and its SubtypeName equals the
                // requirement diagram node name exactly. Any other child, including other
                // requirement node kinds, is skipped.
                foreach (var element in instance.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision", element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqBlockDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var instance = Instance?.ChildDiagramElements;
                if (instance == null) return result;
                // Block requirement nodes and internal block requirement nodes have distinct
                // subtype names, so each node lands in exactly one of ChildReqBlockDiagramNodes
                // and ChildReqInternalBlockDiagramNodes.
                foreach (var element in instance.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision", element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var instance = Instance?.ChildDiagramElements;
                if (instance == null) return result;
                foreach (var element in instance.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision", element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqClassDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var instance = Instance?.ChildDiagramElements;
                if (instance == null) return result;
                foreach (var element in instance.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision", element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var instance = Instance?.ChildDiagramElements;
                if (instance == null) return result;
                foreach (var element in instance.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision", element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildReqInternalBlockDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var instance = Instance?.ChildDiagramElements;
                if (instance == null) return result;
                foreach (var element in instance.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision", element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildGoalDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var instance = Instance?.ChildDiagramElements;
                if (instance == null) return result;
                // The filter string uses the GoalEntityWrapper namespace, while the requested
                // wrapper lives in GoalEntityWrapperRevisions. Matching depends on the exact
                // SubtypeName stored for goal nodes, so both strings must change together.
                foreach (var element in instance.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision", element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision")]
        public virtual IList<ActivityDiagramNodeRevision> ActivityDiagramNodes
        {
            get
            {
                IList<ActivityDiagramNodeRevision> result = new List<ActivityDiagramNodeRevision>();
                if (Instance == null) return result;
                // Reads DiagramElements rather than ChildDiagramElements, the source used by
                // ChildActivityDiagramNodes below. The filter and the wrapper type are the same,
                // so any difference between the two results comes only from the source collection.
                foreach (var element in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
                {
                    result.Add(new ActivityDiagramNodeRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision")]
        public virtual IList<ActivityDiagramNodeRevision> ChildActivityDiagramNodes
        {
            get
            {
                IList<ActivityDiagramNodeRevision> result = new List<ActivityDiagramNodeRevision>();
                if (Instance == null) return result;
                // Same filter and wrapper as ActivityDiagramNodes, applied to
                // ChildDiagramElements. A node present in both collections yields a separate
                // wrapper object in each list.
                foreach (var element in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
                {
                    result.Add(new ActivityDiagramNodeRevision(this.RiaSession, element));
                }
                return result;
            }
        }
        

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision")]
        public virtual IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var instance = Instance?.ChildDiagramElements;
                if (instance == null) return result;
                // Like the goal node getter, this tests a name in the GoalEntityWrapper namespace
                // and requests the wrapper from GoalEntityWrapperRevisions. Both strings must be
                // kept in step.
                foreach (var element in instance.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision", element));
                }
                return result;
            }
        }
    }
}
