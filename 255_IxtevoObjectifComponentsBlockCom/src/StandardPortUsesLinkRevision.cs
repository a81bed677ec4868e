/*
 * Exposes one diagram-edge revision through typed, read-only properties bound to a RiaSession. Id,
 * Version, Name, StereoType and AllProperties come straight from the wrapped edge. The other
 * getters resolve a linked element: the semantic dependency, the owning diagram, the source node
 * or the target node. Each takes the edge's reference, keeps it if it already has the needed
 * revision interface, or else fetches it from EntityService by Id and ContextRevisionPointId. It
 * then wraps it only when its SubtypeName matches one expected full type name. Results are rebuilt
 * on every access, and each new wrapper receives this wrapper's session.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions {
	using System;
	using System.Collections.ObjectModel;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using BlockEntityWrappers;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


	[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(StandardPortUsesLink))]
	public class StandardPortUsesLinkRevision:AbstractDomainEntityWrapperRevision  {

		/// <summary>
		/// Assigned once by the constructor and non-null afterwards; used for each query below and
		/// shared with every wrapper returned.
		/// </summary>
		protected RiaSession RiaSession {
			get;
			private set;
		}

		/// <summary>
		/// The underlying edge revision; only the constructor assigns it, and it refuses null.
		/// </summary>
		public IAbstractDiagramEdgeRevision Instance {
			get;
			private set;	
		}

		[DomainElementInstanceProperty]
		public long Id {
			// Returns 0 if no instance is held; Version uses the same fallback.
			get { return (Instance != null ? Instance.Id : 0); }
		}

		[DomainElementInstanceProperty]
		public long Version {
			get { return (Instance != null ? Instance.Version : 0); }
		}

		/// <summary>
		/// Gives the base wrapper type access to the wrapped edge revision itself.
		/// </summary>
		public override object GetInstance()
		{
			return this.Instance;
		}


		[DomainElementInstanceProperty]
		public string Name {
			// These pass-through properties dereference the instance directly, trusting the
			// constructor's null check.
			get {return Instance.Name;}			
		}

		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType {
			get {return Instance.StereoType;}			
		}

		[Subsets(typeof(IElementRevision), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties {
			get {return Instance.AllProperties;}			
		}
	
		/// <summary>
		/// Throws ArgumentNullException naming the parameter when the session or the instance is
		/// null.
		/// </summary>
		public StandardPortUsesLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance) {
			if (session == null) {
				throw new System.ArgumentNullException("session");
			}
			if (instance == null) {
				throw new System.ArgumentNullException("instance");
			}
			
			this.RiaSession = session;
			this.Instance = instance;
		}

		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesRelationshipRevision")]
		public virtual StandardPortUsesRelationshipRevision StandardPortUsesRelationship {
			get {
				// A missing semantic element ends the lookup with null.
				IElementRevision aParentInstance = Instance?.SemanticElement;
				if (aParentInstance == null) {
					return null;
				}
				// When the referenced object lacks the IDomainDependencyRevision interface, it is
				// queried again by its Id in its own ContextRevisionPointId rather than in another
				// revision.
				IDomainDependencyRevision aInstance = aParentInstance as IDomainDependencyRevision;
				if (aInstance == null) {
					aInstance = EntityService.QueryEntity<IDomainDependencyRevision>(this.RiaSession, aParentInstance.Id, aParentInstance.ContextRevisionPointId);
				}
				// Only a dependency whose SubtypeName names StandardPortUsesRelationship is
				// wrapped; other dependency kinds, or a query that returns null, give null.
				if ((aInstance != null) && aInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship") {
					return new StandardPortUsesRelationshipRevision(this.RiaSession, aInstance);
				}
				return null;
			}
		}

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
		public virtual BlockDiagramRevision BlockDiagram {
			get {
				// Both diagram getters inspect the same Parent; because the required subtype names
				// differ, a single edge yields at most one owning diagram wrapper.
				IElementRevision aParentInstance = Instance?.Parent;
				if (aParentInstance == null) {
					return null;
				}
				IAbstractDiagramRevision aInstance = aParentInstance as IAbstractDiagramRevision;
				if (aInstance == null) {
					aInstance = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, aParentInstance.Id, aParentInstance.ContextRevisionPointId);
				}
				if ((aInstance != null) && aInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram") {
					return new BlockDiagramRevision(this.RiaSession, aInstance);
				}
				return null;
			}
		}

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
		public virtual InternalBlockDiagramRevision InternalBlockDiagram {
			get {
				IElementRevision aParentInstance = Instance?.Parent;
				if (aParentInstance == null) {
					return null;
				}
				IAbstractDiagramRevision aInstance = aParentInstance as IAbstractDiagramRevision;
				if (aInstance == null) {
					aInstance = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, aParentInstance.Id, aParentInstance.ContextRevisionPointId);
				}
				if ((aInstance != null) && aInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram") {
					return new InternalBlockDiagramRevision(this.RiaSession, aInstance);
				}
				return null;
			}
		}

		/// <summary>
		/// Both source getters read the same Source, and each accepts only its own node subtype, so
		/// at most one returns non-null.
		/// </summary>
		public virtual StandardPortNodeRevision SourceStandardPortNode {
			get {
				IDiagramElementRevision aSource = Instance?.Source;
				if (aSource == null) {
					return null;
				}
				// The node interface is tried first by cast, and EntityService is queried only
				// when that cast fails.
				IAbstractDiagramNodeRevision aInstance = aSource as IAbstractDiagramNodeRevision;
				if (aInstance == null) {
					aInstance = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, aSource.Id, aSource.ContextRevisionPointId);
				}
				if ((aInstance != null) && aInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode") {
					return new StandardPortNodeRevision(this.RiaSession, aInstance);
				}
				return null;
			}
		}

		public virtual StandardPortPartNodeRevision SourceStandardPortPartNode {
			get {
				IDiagramElementRevision aSource = Instance?.Source;
				if (aSource == null) {
					return null;
				}
				IAbstractDiagramNodeRevision aInstance = aSource as IAbstractDiagramNodeRevision;
				if (aInstance == null) {
					aInstance = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, aSource.Id, aSource.ContextRevisionPointId);
				}
				if ((aInstance != null) && aInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode") {
					return new StandardPortPartNodeRevision(this.RiaSession, aInstance);
				}
				return null;
			}
		}

		/// <summary>
		/// Wraps the target only when it is a BlockInterfaceNode; any other target gives null.
		/// </summary>
		public virtual BlockInterfaceNodeRevision TargetNode {
			get {
				IDiagramElementRevision aTarget = Instance?.Target;
				if (aTarget == null) {
					return null;
				}
				IAbstractDiagramNodeRevision aInstance = aTarget as IAbstractDiagramNodeRevision;
				if (aInstance == null) {
					aInstance = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, aTarget.Id, aTarget.ContextRevisionPointId);
				}
				if ((aInstance != null) && aInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode") {
					return new BlockInterfaceNodeRevision(this.RiaSession, aInstance);
				}
				return null;
			}
		}
	} // class StandardPortUsesLinkRevision
} // namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
