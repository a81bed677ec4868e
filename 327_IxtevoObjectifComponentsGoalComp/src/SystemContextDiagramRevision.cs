/*
 * Wraps one read-only diagram revision (an IAbstractDiagramRevision) together with the RiaSession
 * it belongs to, and exposes its scalar fields and typed views of the elements related to it. Each
 * collection property reads one raw association of the instance (ChildDiagramElements,
 * DiagramElements or Clients). It keeps only members of the expected node, edge or dependency
 * interface whose SubtypeName equals a fixed type name, and wraps each match in a revision wrapper
 * bound to the same session. Wrappers from this namespace are constructed directly, while those
 * from other components are obtained by type name through EntityService.GetWrapperInstance. Owner
 * and semantic-element properties return the related object as it is when it already has the
 * wanted type, and otherwise query it by Id and ContextRevisionPointId. The session and instance
 * are set once, by the constructor, and nothing in the class reassigns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
	
	/// <summary>
	/// The two attributes tie this wrapper to the revision interface it wraps
	/// (IAbstractDiagramRevision) and to the SystemContextDiagram wrapper type it is a revision of.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramRevision))]
	[RevisionOfDomainEntityWrapper(typeof(SystemContextDiagram))]
    public class SystemContextDiagramRevision : AbstractDomainEntityWrapperRevision
    {
  		/// <summary>
  		/// Session handed to every child wrapper and to each EntityService call, so related objects
  		/// are resolved in the same session as this diagram.
  		/// </summary>
  		protected RiaSession RiaSession { get; private set; }
  		
		/// <summary>
		/// Underlying revision object that every property reads from; the private setter is only
		/// used by the constructor, which rejects null.
		/// </summary>
		public IAbstractDiagramRevision Instance { get; private set; }

        #region Properties
	
		/// <summary>
		/// Falls back to 0 when Instance is null, instead of throwing like Name does.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id { get { return ((Instance != null) ? Instance.Id : 0); } }
	
		/// <summary>
		/// Uses the same null fallback as Id, so a missing instance reports version 0.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version { get { return ((Instance != null) ? Instance.Version : 0); } }

		/// <summary>
		/// Hands out the wrapped revision as an untyped object, for base-class code that works on
		/// any wrapper without knowing IAbstractDiagramRevision.
		/// </summary>
		public override Object GetInstance()
		{
			return this.Instance;
		}

	
			[DomainElementInstanceProperty]
			public string Name
			{
				get
				{
					// Forwards directly with no null guard, unlike Id and Version.
					return Instance.Name;
				}
			}
	
			/// <summary>
			/// The Subsets attribute names IElementRevision and its StereoType member as the source
			/// this property mirrors; the value is passed through unchanged.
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
			/// Returns the instance's own read-only collection rather than a filtered copy, so
			/// callers see exactly what the revision holds.
			/// </summary>
			[Subsets(typeof(IElementRevision), "AllProperties")]
			public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
			{
				get
				{
					return Instance.AllProperties;
				}
			}
	        #endregion
	        
		
        #region Constructors and Destructors

        /// <summary>
        /// Both arguments are required; after this runs, Instance and RiaSession are non-null for
        /// the life of the object.
        /// </summary>
        public SystemContextDiagramRevision(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision instance)
        {
	        // Failing here, at construction, keeps every later property from having to deal with a
	        // missing session when it builds child wrappers.
	        if (session == null) throw new ArgumentNullException("session");
	        if (instance == null) throw new ArgumentNullException("instance");
            // Assigned only after both checks pass, so a rejected call leaves no half-initialised
            // object behind.
            RiaSession = session;
            Instance = instance;
        }
        #endregion

       #region Reflected Accessor Attributes



			/// <summary>
			/// The attribute records the association being filtered (ChildDiagramElements) and the
			/// wrapper type produced, matching what the getter below does.
			/// </summary>
			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.PlannedSystemNodeRevision")]
			public virtual IList<PlannedSystemNodeRevision> PlannedSystemNodes
			{
				get
				{
					// A new list is built on every read, so callers may change the result without
					// affecting the instance, and repeated reads give distinct wrapper objects.
					IList<PlannedSystemNodeRevision> dependantNodes = new List<PlannedSystemNodeRevision>();
					// Defensive early exit that yields an empty list rather than a null reference.
					if (Instance == null) return dependantNodes;
										
					// Matching takes two filters: OfType first drops any child that is not a
					// diagram node (edges are excluded here), then SubtypeName must equal the
					// entity type name exactly, using ordinal, case-sensitive string comparison.
					// For example, children with subtypes PlannedSystemNode, GoalDiagramNode and a
					// ContextElementLink edge give one item here, one in ChildGoalDiagramNodes and
					// one in SystemContextLinks.
					foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision p in 
					         Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>().Where(p => ((p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode"))))
						dependantNodes.Add(new PlannedSystemNodeRevision(RiaSession, p));
					// Elements are kept in the order ChildDiagramElements enumerates them.
					return dependantNodes;					
				}
			}

			/// <summary>
			/// Same filter-and-wrap pattern as PlannedSystemNodes, with the
			/// SystemContextElementNode subtype.
			/// </summary>
			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextElementNodeRevision")]
			public virtual IList<SystemContextElementNodeRevision> SystemContextElementNodes
			{
				get
				{
					IList<SystemContextElementNodeRevision> dependantNodes = new List<SystemContextElementNodeRevision>();
					if (Instance == null) return dependantNodes;
										
					foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision p in 
					         Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>().Where(p => ((p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElementNode"))))
						dependantNodes.Add(new SystemContextElementNodeRevision(RiaSession, p));
					return dependantNodes;					
				}
			}

			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextRuleNodeRevision")]
			public virtual IList<SystemContextRuleNodeRevision> SystemContextRuleNodes
			{
				get
				{
					IList<SystemContextRuleNodeRevision> dependantNodes = new List<SystemContextRuleNodeRevision>();
					if (Instance == null) return dependantNodes;
										
					foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision p in 
					         Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>().Where(p => ((p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRuleNode"))))
						dependantNodes.Add(new SystemContextRuleNodeRevision(RiaSession, p));
					return dependantNodes;					
				}
			}

			/// <summary>
			/// The result type is a link wrapper, but the list is still named dependantNodes, in
			/// the same pattern as the node getters.
			/// </summary>
			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextElementLinkRevision")]
			public virtual IList<ContextElementLinkRevision> SystemContextLinks
			{
				get
				{
					IList<ContextElementLinkRevision> dependantNodes = new List<ContextElementLinkRevision>();
					if (Instance == null) return dependantNodes;
										
					// Filters on IAbstractDiagramEdgeRevision instead of the node interface, so a
					// node carrying this subtype name would not be picked up.
					foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision p in 
					         Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision>().Where(p => ((p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink"))))
						dependantNodes.Add(new ContextElementLinkRevision(RiaSession, p));
					return dependantNodes;					
				}
			}

			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextRuleApplicationLinkRevision")]
			public virtual IList<ContextRuleApplicationLinkRevision> ContextRuleApplicationLinks
			{
				get
				{
					IList<ContextRuleApplicationLinkRevision> dependantNodes = new List<ContextRuleApplicationLinkRevision>();
					if (Instance == null) return dependantNodes;
										
					foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision p in 
					         Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision>().Where(p => ((p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink"))))
						dependantNodes.Add(new ContextRuleApplicationLinkRevision(RiaSession, p));
					return dependantNodes;					
				}
			}

			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextElementRuleApplicationLinkRevision")]
			public virtual IList<ContextElementRuleApplicationLinkRevision> ContextElementRuleApplicationLinks
			{
				get
				{
					IList<ContextElementRuleApplicationLinkRevision> dependantNodes = new List<ContextElementRuleApplicationLinkRevision>();
					if (Instance == null) return dependantNodes;
										
					foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision p in 
					         Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision>().Where(p => ((p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink"))))
						dependantNodes.Add(new ContextElementRuleApplicationLinkRevision(RiaSession, p));
					return dependantNodes;					
				}
			}


			/// <summary>
			/// Owner lookup seen as a package. It shares Instance.Parent with ParentAsPattern;
			/// which one yields a value depends on what the parent is.
			/// </summary>
			[Subsets(typeof(IElementRevision), "Owner")]
			public virtual IPackageRevision Package
			{
				get
				{
					// The null-conditional keeps a missing Instance or a missing Parent from
					// throwing; either case returns null.
					var element = Instance?.Parent;
					if (element == null) return null;
					// When the parent object already implements IPackageRevision it is returned as
					// it is, with no call to EntityService.
					var package = element as IPackageRevision;
					if (package!=null) return package;
					// Otherwise the package is loaded by the parent's Id at the parent's
					// ContextRevisionPointId, so the owner is read at the same revision point as
					// the parent reference.
					return EntityService.QueryEntity<IPackageRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				}
			}

			/// <summary>
			/// Reads Clients instead of child diagram elements; the list is named descendantNodes,
			/// though the items are dependency wrappers.
			/// </summary>
			[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramReferenceRevision")]
			public virtual IList<SystemContextDiagramReferenceRevision> SystemContextDiagramReferences
			{
				get
				{
					IList<SystemContextDiagramReferenceRevision> descendantNodes = new List<SystemContextDiagramReferenceRevision>();
					if (Instance == null) return descendantNodes;
					
					// Only clients that implement IDomainDependencyRevision and carry the
					// SystemContextDiagramReference subtype are wrapped.
					foreach (var p in 
						Instance.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference"))
						descendantNodes.Add(new SystemContextDiagramReferenceRevision(RiaSession, p));

					return descendantNodes;
				}
			}

			/// <summary>
			/// The wrapper type belongs to another component, so the property exposes it only as
			/// IDomainEntityWrapper and leaves creation to EntityService by type name.
			/// </summary>
			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ActorNodeRevision")]
			public virtual IList<IDomainEntityWrapper> ActorNodes
			{
				get
				{
					var result = new List<IDomainEntityWrapper>();
					// Reading Instance?.ChildDiagramElements covers a null instance and a null
					// collection with one check.
					var x = Instance?.ChildDiagramElements;
					if (x == null) return result;

					// The SubtypeName filter uses the entity type name (UseCaseEntityWrappers),
					// while the wrapper requested below lives in the matching ...Revisions
					// namespace.
					foreach (var el in x.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode"))
						result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ActorNodeRevision", el));

					return result;
				}
			}

			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ContextActorLinkRevision")]
			public virtual IList<IDomainEntityWrapper> ContextActorLinks
			{
				get
				{
					var result = new List<IDomainEntityWrapper>();
					var x = Instance?.ChildDiagramElements;
					if (x == null) return result;

					foreach (var el in x.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink"))
						result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ContextActorLinkRevision", el));

					return result;
				}
			}

			/// <summary>
			/// Same Clients-based filtering as SystemContextDiagramReferences, but wrappers are
			/// resolved by name because the type is in the workspace component.
			/// </summary>
			[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
			public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
			{
				get
				{
					var result = new List<IDomainEntityWrapper>();
					var x = Instance?.Clients;
					if (x == null) return result;

					// Each matching dependency is wrapped through EntityService under the
					// ViewGroupReferenceItemRevision type name.
					foreach (var el in x.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
						result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", el));

					return result;
				}
			}

			/// <summary>
			/// Edge lookup for the diagram component's ExplainsLink, resolved by type name like the
			/// other cross-component lists.
			/// </summary>
			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision")]
			public virtual IList<IDomainEntityWrapper> ExplainsLinks
			{
				get
				{
					var result = new List<IDomainEntityWrapper>();
					var x = Instance?.ChildDiagramElements;
					if (x == null) return result;

					foreach (var el in x.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
						result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.ExplainsLinkRevision", el));

					return result;
				}
			}

			/// <summary>
			/// Node lookup for the diagram component's NoteNode; a child without this exact subtype
			/// name is not returned.
			/// </summary>
			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision")]
			public virtual IList<IDomainEntityWrapper> NoteNodes
			{
				get
				{
					var result = new List<IDomainEntityWrapper>();
					var x = Instance?.ChildDiagramElements;
					if (x == null) return result;

					foreach (var el in x.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
						result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions.NoteNodeRevision", el));

					return result;
				}
			}

			/// <summary>
			/// Second view of the same Parent used by Package, typed as PatternRevision.
			/// </summary>
			[Subsets(typeof(IElementRevision), "Owner")]
			public virtual PatternRevision ParentAsPattern
			{
				get
				{
					var element = Instance?.Parent;
					if (element == null) return null;
					// A parent that is already a PatternRevision wrapper is returned directly.
					var pattern = element as PatternRevision;
					if (pattern!=null) return pattern;
					// Otherwise the pattern is queried by the parent's Id and
					// ContextRevisionPointId, in the same way Package resolves its value.
					return EntityService.QueryEntity<PatternRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				}
			}

			/// <summary>
			/// The attribute here names IDiagramElementRevision and its SemanticElement member, not
			/// IElementRevision like most properties in this class.
			/// </summary>
			[Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
			public virtual IElementRevision DiagramContext
			{
				get
				{
					var element = Instance?.SemanticElement;
					if (element == null) return null;
					// The type pattern both tests and casts, so an element that already implements
					// IElementRevision skips the query.
					if (element is IElementRevision e) return e;
					// Any other semantic element is reloaded as IElementRevision at its own
					// revision point.
					return EntityService.QueryEntity<IElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
				}
			}

			/// <summary>
			/// Each ChildReq... property below filters one requirement-style node subtype and wraps
			/// it through EntityService with the matching Revisions type name.
			/// </summary>
			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision")]
			public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
			{
				get
				{
					var result = new List<IDomainEntityWrapper>();
					var x = Instance?.ChildDiagramElements;
					if (x == null) return result;

					foreach (var el in x.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
						result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDiagramNodeRevision", el));

					return result;
				}
			}

			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision")]
			public virtual IList<IDomainEntityWrapper> ChildReqBlockDiagramNodes
			{
				get
				{
					var result = new List<IDomainEntityWrapper>();
					var x = Instance?.ChildDiagramElements;
					if (x == null) return result;

					foreach (var el in x.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
						result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementBlockDiagramNodeRevision", el));

					return result;
				}
			}

			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision")]
			public virtual IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes
			{
				get
				{
					var result = new List<IDomainEntityWrapper>();
					var x = Instance?.ChildDiagramElements;
					if (x == null) return result;

					foreach (var el in x.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
						result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.RequirementPackageDiagramNodeRevision", el));

					return result;
				}
			}

			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision")]
			public virtual IList<IDomainEntityWrapper> ChildReqClassDiagramNodes
			{
				get
				{
					var result = new List<IDomainEntityWrapper>();
					var x = Instance?.ChildDiagramElements;
					if (x == null) return result;

					foreach (var el in x.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
						result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision", el));

					return result;
				}
			}

			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision")]
			public virtual IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
			{
				get
				{
					var result = new List<IDomainEntityWrapper>();
					var x = Instance?.ChildDiagramElements;
					if (x == null) return result;

					foreach (var el in x.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
						result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RequirementUseCaseDiagramNodeRevision", el));

					return result;
				}
			}

			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision")]
			public virtual IList<IDomainEntityWrapper> ChildReqInternalBlockDiagramNodes
			{
				get
				{
					var result = new List<IDomainEntityWrapper>();
					var x = Instance?.ChildDiagramElements;
					if (x == null) return result;

					foreach (var el in x.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
						result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.RequirementInternalBlockDiagramNodeRevision", el));

					return result;
				}
			}

			/// <summary>
			/// Goal diagram nodes live in this component, so the wrapper is constructed directly
			/// and the list is strongly typed.
			/// </summary>
			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramNodeRevision")]
			public virtual IList<GoalDiagramNodeRevision> ChildGoalDiagramNodes
			{
				get
				{
					IList<GoalDiagramNodeRevision> dependantNodes = new List<GoalDiagramNodeRevision>();
					if (Instance == null) return dependantNodes;
										
					foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision p in 
					         Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>().Where(p => ((p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))))
						dependantNodes.Add(new GoalDiagramNodeRevision(RiaSession, p));
					return dependantNodes;					
				}
			}

			/// <summary>
			/// Activity diagram nodes come from another component and are resolved through
			/// EntityService by type name.
			/// </summary>
			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision")]
			public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
			{
				get
				{
					var result = new List<IDomainEntityWrapper>();
					var x = Instance?.ChildDiagramElements;
					if (x == null) return result;

					foreach (var el in x.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
						result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramNodeRevision", el));

					return result;
				}
			}

			/// <summary>
			/// Reads DiagramElements, not ChildDiagramElements, with the same subtype filter as
			/// ChildSystemContextDiagramNodes below.
			/// </summary>
			[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision")]
			public virtual IList<SystemContextDiagramNodeRevision> SystemContextDiagramNodes
			{
				get
				{
					IList<SystemContextDiagramNodeRevision> dependantNodes = new List<SystemContextDiagramNodeRevision>();
					if (Instance == null) return dependantNodes;
										
					// Only IAbstractDiagramNodeRevision members of DiagramElements with the
					// SystemContextDiagramNode subtype are wrapped.
					foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision p in 
					         Instance.DiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>().Where(p => ((p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))))
						dependantNodes.Add(new SystemContextDiagramNodeRevision(RiaSession, p));
					return dependantNodes;					
				}
			}

			/// <summary>
			/// Same subtype and wrapper type as SystemContextDiagramNodes, but the source is
			/// ChildDiagramElements, so the two lists can differ.
			/// </summary>
			[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramNodeRevision")]
			public virtual IList<SystemContextDiagramNodeRevision> ChildSystemContextDiagramNodes
			{
				get
				{
					IList<SystemContextDiagramNodeRevision> dependantNodes = new List<SystemContextDiagramNodeRevision>();
					if (Instance == null) return dependantNodes;
										
					// Each call creates new SystemContextDiagramNodeRevision objects bound to the
					// same RiaSession.
					foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision p in 
					         Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>().Where(p => ((p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))))
						dependantNodes.Add(new SystemContextDiagramNodeRevision(RiaSession, p));
					return dependantNodes;					
				}
			}
   		 #endregion
    }
}
