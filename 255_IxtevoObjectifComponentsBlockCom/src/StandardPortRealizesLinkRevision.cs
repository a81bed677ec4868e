/*
 * Wraps one diagram-edge revision together with a RiaSession, exposing the edge's identity and
 * element data directly and its related elements as typed revision wrappers. Each navigation
 * getter follows one reference of the edge (SemanticElement, Parent, Source or Target) and casts
 * it to the expected revision interface. When the cast fails, it queries EntityService by the
 * reference's Id and ContextRevisionPointId. It returns a new wrapper only when SubtypeName equals
 * a fixed full type name, and null otherwise. Nothing is cached, so every get repeats the lookup
 * and builds a fresh wrapper around the same session.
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
	[RevisionOfDomainEntityWrapper(typeof(StandardPortRealizesLink))]
	public class StandardPortRealizesLinkRevision:AbstractDomainEntityWrapperRevision  {

		/// <summary>
		/// Set only in the constructor and never null; passed to every EntityService query and to
		/// each wrapper built here, so related wrappers read through the same session.
		/// </summary>
		protected RiaSession RiaSession {
			get;
			private set;
		}

		/// <summary>
		/// The wrapped edge revision; the private setter is assigned only by the constructor, which
		/// rejects null.
		/// </summary>
		public IAbstractDiagramEdgeRevision Instance {
			get;
			private set;	
		}

		[DomainElementInstanceProperty]
		public long Id {
			// Falls back to 0 when there is no instance; Version below follows the same rule.
			get { return (Instance != null ? Instance.Id : 0); }
		}

		[DomainElementInstanceProperty]
		public long Version {
			get { return (Instance != null ? Instance.Version : 0); }
		}

		/// <summary>
		/// Hands the raw edge revision to callers of the base wrapper type, without the typed
		/// navigation added here.
		/// </summary>
		public override object GetInstance()
		{
			return this.Instance;
		}


		[DomainElementInstanceProperty]
		public string Name {
			// Name, StereoType and AllProperties read the instance with no null guard and rely on
			// the constructor's check.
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
		/// Both arguments are required; each ArgumentNullException carries the name of the missing
		/// parameter.
		/// </summary>
		public StandardPortRealizesLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance) {
			if (session == null) {
				throw new System.ArgumentNullException("session");
			}
			if (instance == null) {
				throw new System.ArgumentNullException("instance");
			}
			
			this.RiaSession = session;
			this.Instance = instance;
		}

		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesRelationshipRevision")]
		public virtual StandardPortRealizesRelationshipRevision StandardPortRealizesRelationship {
			get {
				// An edge with no semantic element yields null rather than an exception.
				IElementRevision aParentInstance = Instance?.SemanticElement;
				if (aParentInstance == null) {
					return null;
				}
				// Reuses the referenced object when it already implements
				// IDomainDependencyRevision; otherwise reloads it by Id at the same
				// ContextRevisionPointId, so the result stays in that revision context.
				IDomainDependencyRevision aInstance = aParentInstance as IDomainDependencyRevision;
				if (aInstance == null) {
					aInstance = EntityService.QueryEntity<IDomainDependencyRevision>(this.RiaSession, aParentInstance.Id, aParentInstance.ContextRevisionPointId);
				}
				// A dependency of any other subtype, or a failed query, gives null instead of a
				// mismatched wrapper.
				if ((aInstance != null) && aInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship") {
					return new StandardPortRealizesRelationshipRevision(this.RiaSession, aInstance);
				}
				return null;
			}
		}

		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
		public virtual BlockDiagramRevision BlockDiagram {
			get {
				// BlockDiagram and InternalBlockDiagram both read Parent but compare SubtypeName
				// with different names, so at most one of them is non-null for a given edge.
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
		/// SourceStandardPortNode and SourceStandardPortPartNode test the same Source against
		/// different subtype names, so at most one of the two returns a wrapper.
		/// </summary>
		public virtual StandardPortNodeRevision SourceStandardPortNode {
			get {
				IDiagramElementRevision aSource = Instance?.Source;
				if (aSource == null) {
					return null;
				}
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
		/// Only a target whose SubtypeName names BlockInterfaceNode is wrapped; any other target
		/// node gives null.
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
	} // class StandardPortRealizesLinkRevision
} // namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
