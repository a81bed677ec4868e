using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions {
	/// <summary>
	/// <para>Object wrapper for BlockDiagramReference.</para>
	/// </summary>
	[RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramReference)), DomainEntityWrapperRevision(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision))]
	public class BlockDiagramReferenceRevision : AbstractDomainEntityWrapperRevision {
		/// <summary>
		/// <para>RiaSession object.</para>
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// <para>Wrapped dependency revision.</para>
		/// </summary>
		public IDomainDependencyRevision Instance { get; private set; }

		/// <summary>
		/// Identifies the wrapped instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id {
			// Zero stands in for a missing instance, although the constructor never lets Instance
			// be null.
			get { return (this.Instance != null ? this.Instance.Id : 0); }
		}

		/// <summary>
		/// Identifies the version of the wrapped instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version {
			// Returns zero when no instance is wrapped, matching the Id getter.
			get { return (this.Instance != null ? this.Instance.Version : 0); }
		}

		/// <summary>
		/// Gets the wrapped instance.
		/// </summary>
		/// <returns>The wrapped instance.</returns>
		public override object GetInstance() {
			return Instance;
		}



		/// <summary>
		/// Name of the wrapped instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name { get { return Instance.Name; } }

		/// <summary>
		/// StereoType of the wrapped instance.
		/// </summary>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

		/// <summary>
		/// AllProperties of the wrapped instance.
		/// </summary>
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="instance">Instance to wrap.</param>
		public BlockDiagramReferenceRevision(RiaSession session, IDomainDependencyRevision instance) {
			// Both arguments are required; the getters below use RiaSession and Instance without
			// checking them again.
			if (session == null) {
				throw new System.ArgumentNullException("session");
			}
			if (instance == null) {
				throw new System.ArgumentNullException("instance");
			}
			RiaSession = session;
			Instance = instance;
		}
		/// <summary>
		/// <para>Package where the model element is.</para>
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision ParentPackage {
			get {
				// A dependency that is not an IDependsRelationshipRevision has no parent here, so
				// the property yields null.
				var entity= (this.Instance as IDependsRelationshipRevision)?.Parent;
				if (entity == null)
					return null;

				// When the parent is already a package revision it is returned as is, with no
				// query to the service.
				if (entity is IPackageRevision)
					return (IPackageRevision)entity;

				// Otherwise the package is looked up by the parent's id at the parent's own
				// revision point, so the result belongs to the same point in history.
				return EntityService.QueryEntity<IPackageRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// <para>Package where the client is.</para>
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
		public virtual IPackageRevision ClientPackage {
			get {
				// The client element is resolved the same way as the parent: cast first, then
				// query at the client's revision point.
				var entity= (this.Instance as IDependsRelationshipRevision)?.ClientElement;
				if (entity == null)
					return null;

				if (entity is IPackageRevision)
					return (IPackageRevision)entity;

				return EntityService.QueryEntity<IPackageRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// <para>bind to target blockdiagram.</para>
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
		public virtual Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision BlockDiagram {
			get {
				// The server element is the target of the reference and must end up as a block
				// diagram revision.
				var entity= (this.Instance as IDependsRelationshipRevision)?.ServerElement;
				if (entity == null)
					return null;

				// A direct cast avoids a service query when the server element is already a
				// diagram revision.
				var result = entity as IAbstractDiagramRevision;

				// The query runs at the element's own revision point so the diagram matches the
				// same revision.
				if (result == null)
					result = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);

				// Only diagrams whose subtype name is exactly this string are wrapped; any other
				// diagram kind gives null instead of a wrong wrapper type.
				if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")

					return new Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision(RiaSession, result);

				return null;
			}
		}
	}
	/// <summary>
	/// <para>Object wrapper for InternalBlockDiagramReference.</para>
	/// </summary>
	[RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagramReference)), DomainEntityWrapperRevision(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision))]
	public class InternalBlockDiagramReferenceRevision : AbstractDomainEntityWrapperRevision {
		/// <summary>
		/// <para>RiaSession object.</para>
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// <para>Wrapped dependency revision.</para>
		/// </summary>
		public IDomainDependencyRevision Instance { get; private set; }

		/// <summary>
		/// Identifies the wrapped instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id {
			// Zero stands in for a missing instance, although the constructor never lets Instance
			// be null.
			get { return (this.Instance != null ? this.Instance.Id : 0); }
		}

		/// <summary>
		/// Identifies the version of the wrapped instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version {
			get { return (this.Instance != null ? this.Instance.Version : 0); }
		}

		/// <summary>
		/// Gets the wrapped instance.
		/// </summary>
		/// <returns>The wrapped instance.</returns>
		public override object GetInstance() {
			return Instance;
		}



		/// <summary>
		/// Name of the wrapped instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name { get { return Instance.Name; } }

		/// <summary>
		/// StereoType of the wrapped instance.
		/// </summary>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

		/// <summary>
		/// AllProperties of the wrapped instance.
		/// </summary>
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="instance">Instance to wrap.</param>
		public InternalBlockDiagramReferenceRevision(RiaSession session, IDomainDependencyRevision instance) {
			// Both arguments are required; the getters below use RiaSession and Instance without
			// checking them again.
			if (session == null) {
				throw new System.ArgumentNullException("session");
			}
			if (instance == null) {
				throw new System.ArgumentNullException("instance");
			}
			RiaSession = session;
			Instance = instance;
		}
		/// <summary>
		/// <para>Package where the model element is.</para>
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision ParentPackage {
			get {
				// A dependency that is not an IDependsRelationshipRevision has no parent here, so
				// the property yields null.
				var entity= (this.Instance as IDependsRelationshipRevision)?.Parent;
				if (entity == null)
					return null;

				if (entity is IPackageRevision)
					return (IPackageRevision)entity;

				// The package is looked up at the parent's own revision point, so it belongs to
				// the same point in history.
				return EntityService.QueryEntity<IPackageRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// <para>Package where the client is.</para>
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
		public virtual IPackageRevision ClientPackage {
			get {
				// The client element is resolved like the parent: cast first, then query at the
				// client's revision point.
				var entity= (this.Instance as IDependsRelationshipRevision)?.ClientElement;
				if (entity == null)
					return null;

				if (entity is IPackageRevision)
					return (IPackageRevision)entity;

				return EntityService.QueryEntity<IPackageRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// <para>bind to target blockdiagram.</para>
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
		public virtual Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision InternalBlockDiagram {
			get {
				var entity= (this.Instance as IDependsRelationshipRevision)?.ServerElement;
				if (entity == null)
					return null;

				// A direct cast avoids a service query when the server element is already a
				// diagram revision.
				var result = entity as IAbstractDiagramRevision;

				if (result == null)
					result = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);

				// Only the internal block diagram subtype is accepted; a plain block diagram
				// target gives null here.
				if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")

					return new Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision(RiaSession, result);

				return null;
			}
		}
	}
}
