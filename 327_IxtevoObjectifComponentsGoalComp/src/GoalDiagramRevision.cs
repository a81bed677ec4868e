/*
 * Presents one read-only revision of a goal diagram (an IAbstractDiagramRevision) through typed
 * properties. The constructor fixes a session and the underlying revision, and every later
 * property reads from that pair. Scalar properties pass values straight through from the revision.
 * Collection properties take one of three raw collections (ChildDiagramElements, DiagramElements
 * or Clients), keep items of the right node, edge or dependency interface whose SubtypeName
 * matches an exact string, and wrap each match. Goal wrappers are built directly; wrappers from
 * other components are built by type name through EntityService.GetWrapperInstance. Owner-style
 * properties return the parent when it already has the wanted type and otherwise query for it at
 * the parent's revision point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramRevision))]
	[RevisionOfDomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram))]
	public class GoalDiagramRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Passed unchanged to every child wrapper and to each EntityService call, so everything
		/// reached from this object resolves within the same session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Assigned only in the constructor, which rejects null, and the private setter keeps it
		/// from being replaced afterwards. Every property below reads from it.
		/// </summary>
		public IAbstractDiagramRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Returns 0 when there is no underlying revision instead of throwing. Otherwise it
			// passes through the revision's own Id.
			get
			{
				if (Instance != null)
				{
					return Instance.Id;
				}
				return 0L;
			}
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			// Same pattern as Id: 0 without an instance, otherwise the revision's Version.
			get
			{
				if (Instance != null)
				{
					return Instance.Version;
				}
				return 0L;
			}
		}

		/// <summary>
		/// Exposes the wrapped revision as a plain object for code that handles wrappers only
		/// through the base type.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			// Unlike Id and Version, this getter has no null guard and reads Instance directly. It
			// depends on the constructor having stored a non-null revision.
			get
			{
				return this.Instance.Name;
			}
		}

		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			// Returns the revision's stereotype as is; no lookup or wrapping is done.
			get
			{
				return this.Instance.StereoType;
			}
		}

		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			// Returns the revision's own read-only collection rather than a new list. Callers see
			// exactly what the revision holds.
			get
			{
				return this.Instance.AllProperties;
			}
		}

		public GoalDiagramRevision(RiaSession session, IAbstractDiagramRevision instance)
		{
			// Session is checked before instance, so when both are null the exception names
			// "session".
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			RiaSession = session;
			Instance = instance;
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalNodeRevision")]
		public virtual IList<GoalNodeRevision> GoalNodes
		{
			// Each get builds a fresh list, so callers may change it without touching the
			// revision, and two calls give two different lists.
			get
			{
				IList<GoalNodeRevision> list = new List<GoalNodeRevision>();
				if (Instance == null)
				{
					return list;
				}
				// OfType drops every child that is not a node revision, edge revisions included.
				// The == test on SubtypeName is an exact, case-sensitive comparison. For example,
				// five children of which three are node revisions and two carry this subtype give
				// two wrappers, in the order the children appear.
				foreach (IAbstractDiagramNodeRevision item in from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode"
					select p)
				{
					// Each match gets a new wrapper on every call; no wrapper is reused between
					// calls.
					list.Add(new GoalNodeRevision(RiaSession, item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndLinkRevision")]
		public virtual IList<GoalAndLinkRevision> GoalAndLinks
		{
			// Same filter as GoalNodes, but over edge revisions, so a node revision with a
			// matching subtype string would never be picked up here.
			get
			{
				IList<GoalAndLinkRevision> list = new List<GoalAndLinkRevision>();
				if (Instance == null)
				{
					return list;
				}
				foreach (IAbstractDiagramEdgeRevision item in from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndLink"
					select p)
				{
					list.Add(new GoalAndLinkRevision(RiaSession, item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOrLinkRevision")]
		public virtual IList<GoalOrLinkRevision> GoalOrLinks
		{
			// Same edge filter, keyed on the GoalOrLink subtype.
			get
			{
				IList<GoalOrLinkRevision> list = new List<GoalOrLinkRevision>();
				if (Instance == null)
				{
					return list;
				}
				foreach (IAbstractDiagramEdgeRevision item in from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrLink"
					select p)
				{
					list.Add(new GoalOrLinkRevision(RiaSession, item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalConflictLinkRevision")]
		public virtual IList<GoalConflictLinkRevision> GoalConflictLinks
		{
			// Same edge filter, keyed on the GoalConflictLink subtype.
			get
			{
				IList<GoalConflictLinkRevision> list = new List<GoalConflictLinkRevision>();
				if (Instance == null)
				{
					return list;
				}
				foreach (IAbstractDiagramEdgeRevision item in from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictLink"
					select p)
				{
					list.Add(new GoalConflictLinkRevision(RiaSession, item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDemandLinkRevision")]
		public virtual IList<GoalDemandLinkRevision> GoalDemandLinks
		{
			// Same edge filter, keyed on the GoalDemandLink subtype.
			get
			{
				IList<GoalDemandLinkRevision> list = new List<GoalDemandLinkRevision>();
				if (Instance == null)
				{
					return list;
				}
				foreach (IAbstractDiagramEdgeRevision item in from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandLink"
					select p)
				{
					list.Add(new GoalDemandLinkRevision(RiaSession, item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderNodeRevision")]
		public virtual IList<StakeholderNodeRevision> StakeholderNodes
		{
			// Node filter like GoalNodes, keyed on the StakeholderNode subtype.
			get
			{
				IList<StakeholderNodeRevision> list = new List<StakeholderNodeRevision>();
				if (Instance == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode"
					select p)
				{
					list.Add(new StakeholderNodeRevision(RiaSession, item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOwnsLinkRevision")]
		public virtual IList<GoalOwnsLinkRevision> GoalOwnsLinks
		{
			// Edge filter keyed on the GoalOwnsLink subtype.
			get
			{
				IList<GoalOwnsLinkRevision> list = new List<GoalOwnsLinkRevision>();
				if (Instance == null)
				{
					return list;
				}
				foreach (IAbstractDiagramEdgeRevision item in from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink"
					select p)
				{
					list.Add(new GoalOwnsLinkRevision(RiaSession, item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision Package
		{
			// Returns null when there is no instance or no parent.
			get
			{
				IElementRevision parent = Instance?.Parent;
				if (parent == null)
				{
					return null;
				}
				// A parent that already implements IPackageRevision is returned as is, with no
				// round trip.
				if (parent is IPackageRevision result)
				{
					return result;
				}
				// Otherwise the package is fetched by the parent's Id at the parent's
				// ContextRevisionPointId, so it comes from the same revision point and not from a
				// later state. What the query returns when nothing matches is up to EntityService.
				return Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IPackageRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
			}
		}

		[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramReferenceRevision")]
		public virtual IList<GoalDiagramReferenceRevision> GoalDiagramReferences
		{
			get
			{
				// Reads Clients, the dependency relationships on the diagram, rather than its
				// child diagram elements. Only IDomainDependencyRevision items carrying the
				// GoalDiagramReference subtype are kept.
				IList<GoalDiagramReferenceRevision> list = new List<GoalDiagramReferenceRevision>();
				if (Instance == null)
				{
					return list;
				}
				foreach (IDomainDependencyRevision item in from p in Instance.Clients.OfType<IDomainDependencyRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramReference"
					select p)
				{
					list.Add(new GoalDiagramReferenceRevision(RiaSession, item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.GoalDerivedReqLinkRevision")]
		public virtual IList<IDomainEntityWrapper> GoalDeriveReqLinks
		{
			get
			{
				// Types from other components are not built directly. The subtype string to match
				// ("...RequirementEntityWrappers.GoalDerivedReqLink") names the entity kind, while
				// the string passed to GetWrapperInstance names the revision wrapper to create;
				// both must be kept in step when renaming. Items come back typed only as
				// IDomainEntityWrapper.
				IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
				// Uses ?. and then checks the collection itself, so both a missing instance and a
				// null child collection yield an empty list.
				ReadOnlyCollection<IDiagramElementRevision> childDiagramElements = Instance?.ChildDiagramElements;
				if (childDiagramElements == null)
				{
					return list;
				}
				foreach (IAbstractDiagramEdgeRevision item in from p in childDiagramElements.OfType<IAbstractDiagramEdgeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink"
					select p)
				{
					list.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.GoalDerivedReqLinkRevision", item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision")]
		public virtual IList<IDomainEntityWrapper> RequirementNodes
		{
			get
			{
				// Same late-bound pattern over node revisions, matching the RequirementNode
				// subtype and creating RequirementNodeRevision wrappers by name.
				IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
				ReadOnlyCollection<IDiagramElementRevision> childDiagramElements = Instance?.ChildDiagramElements;
				if (childDiagramElements == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in childDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode"
					select p)
				{
					list.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision", item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
		public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
		{
			get
			{
				// Late-bound like GoalDeriveReqLinks, but sourced from Clients, like
				// GoalDiagramReferences. It keeps dependencies of the ViewGroupReferenceItem
				// subtype.
				IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
				ReadOnlyCollection<IDependsRelationshipRevision> clients = Instance?.Clients;
				if (clients == null)
				{
					return list;
				}
				foreach (IDomainDependencyRevision item in from p in clients.OfType<IDomainDependencyRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"
					select p)
				{
					list.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision")]
		public virtual IList<IDomainEntityWrapper> ExplainsLinks
		{
			get
			{
				// Late-bound edge filter for the ExplainsLink subtype. Note that the entity string
				// sits in a "DiagramEntityWrappers" namespace and the wrapper string in
				// "DiagramEntityWrappersRevisions".
				IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
				ReadOnlyCollection<IDiagramElementRevision> childDiagramElements = Instance?.ChildDiagramElements;
				if (childDiagramElements == null)
				{
					return list;
				}
				foreach (IAbstractDiagramEdgeRevision item in from p in childDiagramElements.OfType<IAbstractDiagramEdgeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"
					select p)
				{
					list.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision", item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision")]
		public virtual IList<IDomainEntityWrapper> NoteNodes
		{
			get
			{
				// Late-bound node filter for the NoteNode subtype.
				IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
				ReadOnlyCollection<IDiagramElementRevision> childDiagramElements = Instance?.ChildDiagramElements;
				if (childDiagramElements == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in childDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"
					select p)
				{
					list.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision", item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderCorrelationLinkRevision")]
		public virtual IList<StakeholderCorrelationLinkRevision> StakeholderCorrelationLinks
		{
			get
			{
				// Built directly like the other goal wrappers, over edge revisions with the
				// StakeholderCorrelationLink subtype.
				IList<StakeholderCorrelationLinkRevision> list = new List<StakeholderCorrelationLinkRevision>();
				if (Instance == null)
				{
					return list;
				}
				foreach (IAbstractDiagramEdgeRevision item in from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdgeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationLink"
					select p)
				{
					list.Add(new StakeholderCorrelationLinkRevision(RiaSession, item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual PatternRevision ParentAsPattern
		{
			// Same resolution as Package: null without a parent, a direct cast when the parent
			// already is a PatternRevision, otherwise a query for a PatternRevision at the
			// parent's revision point.
			get
			{
				IElementRevision parent = Instance?.Parent;
				if (parent == null)
				{
					return null;
				}
				if (parent is PatternRevision result)
				{
					return result;
				}
				return Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<PatternRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
			}
		}

		[Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
		public virtual IElementRevision DiagramContext
		{
			// Returns the revision's semantic element, or null when there is none or there is no
			// instance.
			get
			{
				IElementRevision semanticElement = Instance?.SemanticElement;
				if (semanticElement == null)
				{
					return null;
				}
				if (semanticElement is IElementRevision result)
				{
					return result;
				}
				return Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IElementRevision>(RiaSession, semanticElement.Id, semanticElement.ContextRevisionPointId);
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision")]
		public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
		{
			get
			{
				// Late-bound node filter for the RequirementDiagramNode subtype.
				IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
				ReadOnlyCollection<IDiagramElementRevision> childDiagramElements = Instance?.ChildDiagramElements;
				if (childDiagramElements == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in childDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"
					select p)
				{
					list.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision", item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision")]
		public virtual IList<IDomainEntityWrapper> ChildReqBlockDiagramNodes
		{
			get
			{
				// Late-bound node filter for the RequirementBlockDiagramNode subtype; the entity
				// and wrapper names both come from the block component.
				IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
				ReadOnlyCollection<IDiagramElementRevision> childDiagramElements = Instance?.ChildDiagramElements;
				if (childDiagramElements == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in childDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"
					select p)
				{
					list.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision", item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision")]
		public virtual IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes
		{
			get
			{
				// Late-bound node filter for the RequirementPackageDiagramNode subtype from the
				// package component.
				IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
				ReadOnlyCollection<IDiagramElementRevision> childDiagramElements = Instance?.ChildDiagramElements;
				if (childDiagramElements == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in childDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"
					select p)
				{
					list.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision", item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision")]
		public virtual IList<IDomainEntityWrapper> ChildReqClassDiagramNodes
		{
			get
			{
				// Late-bound node filter for the RequirementClassDiagramNode subtype from the
				// class component.
				IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
				ReadOnlyCollection<IDiagramElementRevision> childDiagramElements = Instance?.ChildDiagramElements;
				if (childDiagramElements == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in childDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"
					select p)
				{
					list.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision", item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision")]
		public virtual IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
		{
			get
			{
				// Late-bound node filter for the RequirementUseCaseDiagramNode subtype from the
				// use case component.
				IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
				ReadOnlyCollection<IDiagramElementRevision> childDiagramElements = Instance?.ChildDiagramElements;
				if (childDiagramElements == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in childDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"
					select p)
				{
					list.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision", item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision")]
		public virtual IList<IDomainEntityWrapper> ChildReqInternalBlockDiagramNodes
		{
			get
			{
				// Late-bound node filter for the RequirementInternalBlockDiagramNode subtype from
				// the block component.
				IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
				ReadOnlyCollection<IDiagramElementRevision> childDiagramElements = Instance?.ChildDiagramElements;
				if (childDiagramElements == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in childDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"
					select p)
				{
					list.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision", item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision")]
		public virtual IList<GoalDiagramNodeRevision> GoalDiagramNodes
		{
			get
			{
				// Reads DiagramElements, not ChildDiagramElements. It uses the same
				// GoalDiagramNode subtype as ChildGoalDiagramNodes below, so the two properties
				// differ only in which collection they scan.
				IList<GoalDiagramNodeRevision> list = new List<GoalDiagramNodeRevision>();
				if (Instance == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"
					select p)
				{
					list.Add(new GoalDiagramNodeRevision(RiaSession, item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision")]
		public virtual IList<GoalDiagramNodeRevision> ChildGoalDiagramNodes
		{
			get
			{
				// Same subtype and wrapper as GoalDiagramNodes, but drawn from
				// ChildDiagramElements.
				IList<GoalDiagramNodeRevision> list = new List<GoalDiagramNodeRevision>();
				if (Instance == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"
					select p)
				{
					list.Add(new GoalDiagramNodeRevision(RiaSession, item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision")]
		public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
		{
			get
			{
				// Late-bound node filter for the ActivityDiagramNode subtype from the model
				// activity component.
				IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
				ReadOnlyCollection<IDiagramElementRevision> childDiagramElements = Instance?.ChildDiagramElements;
				if (childDiagramElements == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in childDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"
					select p)
				{
					list.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision", item));
				}
				return list;
			}
		}

		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision")]
		public virtual IList<SystemContextDiagramNodeRevision> ChildSystemContextDiagramNodes
		{
			get
			{
				// Built directly, over node revisions with the SystemContextDiagramNode subtype.
				IList<SystemContextDiagramNodeRevision> list = new List<SystemContextDiagramNodeRevision>();
				if (Instance == null)
				{
					return list;
				}
				foreach (IAbstractDiagramNodeRevision item in from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>()
					where p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"
					select p)
				{
					list.Add(new SystemContextDiagramNodeRevision(RiaSession, item));
				}
				return list;
			}
		}
	}
}
