namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions
{
	using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using System;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Revision implementation for the diagram link entity ExplainsLink.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ExplainsLink))]
	public class ExplainsLinkRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Gets the RiaSession.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Gets the revision instance of the entity ExplainsLink.
		/// </summary>
		public new IAbstractDiagramEdgeRevision Instance { get; private set; }

		#region Properties

		/// <summary>
		/// Gets the Id of the entity ExplainsLink.
		/// </summary>
		[DomainElementInstanceProperty]
		public new long Id { get { return (Instance != null) ? Instance.Id : 0; } }

		/// <summary>
		/// Gets the Version of the entity ExplainsLink.
		/// </summary>
		[DomainElementInstanceProperty]
		public new long Version { get { return (Instance != null) ? Instance.Version : 0; } }

		/// <summary>
		/// Gets the value of the property 'Instance'.
		/// </summary>
		public override object GetInstance() { return Instance; }

		/// <summary>
		/// Gets the value of the property 'Name'.
		/// </summary>
		[DomainElementInstanceProperty]
		public new string Name
		{
			get
			{
				// Instance is set once in the constructor and cannot be null afterwards, so this
				// reads the name straight from the revision.
				return Instance.Name;
			}
		}

		/// <summary>
		/// Gets the value of the property 'StereoType', which subsets the property 'StereoType' of ElementRevision.
		/// </summary>
		[Subsets(typeof(IElementRevision), nameof(IElementRevision.StereoType))]
		public new IStereoTypeRevision StereoType
		{
			get
			{
				// Returns the stereotype as recorded in this revision, not the current one. This
				// may be null when no stereotype was set.
				return Instance.StereoType;
			}
		}

		/// <summary>
		/// Gets the value of the property 'AllProperties', which subsets the property 'AllProperties' of ElementRevision.
		/// </summary>
		[Subsets(typeof(IElementRevision), nameof(IElementRevision.AllProperties))]
		public new ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				// Returns the revision's own read-only collection, so callers cannot add or remove
				// properties through this wrapper.
				return Instance.AllProperties;
			}
		}

		#endregion Properties

		/// <summary>
		/// Create a revision.
		/// </summary>
		/// <param name="session">The RiaSession.</param>
		/// <param name="instance">The revision instance of the entity ExplainsLink.</param>
		/// <exception cref="System.ArgumentNullException">If <paramref name="session"/> is <code>null</code>.</exception>
		/// <exception cref="System.ArgumentNullException">If <paramref name="instance"/> is <code>null</code>.</exception>
		public ExplainsLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
		{
			// Both checks run before any assignment, so a failed construction never leaves a
			// half-set wrapper. Every later getter may rely on a session and an instance being
			// present.
			if (session == null) { throw new ArgumentNullException("session"); }
			if (instance == null) { throw new ArgumentNullException("instance"); }

			// The session is kept for the lazy lookups in the association getters. Each of those
			// calls may query the entity service again, since nothing is cached.
			this.RiaSession = session;
			this.Instance = instance;
		}

		#region Supported Associations

		/// <summary>Gets the value of the property 'UseCaseDiagram' of the association 'UseCaseDiagram_ExplainsLink'.</summary>
		/// <returns>The value of the association property <code>UseCaseDiagram</code>.</returns>
		[Subsets(typeof(IElementRevision), nameof(IDiagramElementRevision.Owner),
			   "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
		public virtual IDomainEntityWrapper UseCaseDiagram
		{
			get
			{
				// The constructor rejects a null instance, so the null-conditional only guards
				// against Parent itself being null. A link without a parent yields null here.
				var parent = Instance?.Parent;
				if (parent == null) { return null; }
				// The parent may already be a diagram element revision. Otherwise it is looked up
				// by its id and its own revision point, so the owner is read as it stood at that
				// point in history, not as it is now.
				IDiagramElementRevision result = (parent as IDiagramElementRevision)
					?? EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
				// The subtype check compares against the live wrapper type name, while the wrapper
				// built is the revision type. Both strings must change together if either type is
				// renamed. If the parent is not a use case diagram this returns null, so at most
				// one of the ten owner properties is non-null for a given link.
				return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
					? EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision", result)
					: null;
			}
		}

		/// <summary>Gets the value of the property 'PackageDiagram' of the association 'PackageDiagram_ExplainsLink'.</summary>
		/// <returns>The value of the association property <code>PackageDiagram</code>.</returns>
		[Subsets(typeof(IElementRevision), nameof(IDiagramElementRevision.Owner),
			   "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
		public virtual IDomainEntityWrapper PackageDiagram
		{
			get
			{
				var parent = Instance?.Parent;
				if (parent == null) { return null; }
				IDiagramElementRevision result = (parent as IDiagramElementRevision)
					?? EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
				// Same owner lookup as for the use case diagram. The result is non-null only when
				// the parent's subtype is the package diagram.
				return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
					? EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision", result)
					: null;
			}
		}

		/// <summary>Gets the value of the property 'BlockDiagram' of the association 'BlockDiagram_ExplainsLink'.</summary>
		/// <returns>The value of the association property <code>BlockDiagram</code>.</returns>
		[Subsets(typeof(IElementRevision), nameof(IDiagramElementRevision.Owner),
			   "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
		public virtual IDomainEntityWrapper BlockDiagram
		{
			get
			{
				var parent = Instance?.Parent;
				if (parent == null) { return null; }
				IDiagramElementRevision result = (parent as IDiagramElementRevision)
					?? EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
				// Non-null only when the parent's subtype is the block diagram. An internal block
				// diagram parent is returned by InternalBlockDiagram instead.
				return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
					? EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision", result)
					: null;
			}
		}

		/// <summary>Gets the value of the property 'InternalBlockDiagram' of the association 'InternalBlockDiagram_ExplainsLink'.</summary>
		/// <returns>The value of the association property <code>InternalBlockDiagram</code>.</returns>
		[Subsets(typeof(IElementRevision), nameof(IDiagramElementRevision.Owner),
			   "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
		public virtual IDomainEntityWrapper InternalBlockDiagram
		{
			get
			{
				var parent = Instance?.Parent;
				if (parent == null) { return null; }
				IDiagramElementRevision result = (parent as IDiagramElementRevision)
					?? EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
				// Non-null only when the parent's subtype is the internal block diagram. The two
				// block kinds are told apart by the full subtype name alone.
				return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
					? EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision", result)
					: null;
			}
		}

		/// <summary>Gets the value of the property 'TargetNode' of the association 'NoteNode_ExplainsLink'.</summary>
		/// <returns>The value of the association property <code>TargetNode</code>.</returns>
		public virtual NoteNodeRevision TargetNode
		{
			get
			{
				var target = Instance?.Target;
				if (target == null) { return null; }
				// The target is reused when it already is a node revision. Otherwise it is queried
				// by id at the target's own revision point, so the note is seen at the same
				// historical state as the reference.
				IAbstractDiagramNodeRevision result = (target as IAbstractDiagramNodeRevision)
					?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, target.Id, target.ContextRevisionPointId);
				// Only a note node is accepted as the target. A link pointing at any other node
				// subtype yields null rather than a wrapper of the wrong kind. The target is
				// wrapped directly in a NoteNodeRevision rather than resolved through the entity
				// service by type name.
				return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode")
					? new NoteNodeRevision(this.RiaSession, result)
					: null;
			}
		}

		/// <summary>Gets the value of the property 'ClassDiagram' of the association 'ClassDiagram_ExplainsLink'.</summary>
		/// <returns>The value of the association property <code>ClassDiagram</code>.</returns>
		[Subsets(typeof(IElementRevision), nameof(IDiagramElementRevision.Owner),
			   "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
		public virtual IDomainEntityWrapper ClassDiagram
		{
			get
			{
				var parent = Instance?.Parent;
				if (parent == null) { return null; }
				IDiagramElementRevision result = (parent as IDiagramElementRevision)
					?? EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
				// Non-null only when the parent's subtype is the class diagram.
				return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
					? EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision", result)
					: null;
			}
		}

		/// <summary>Gets the value of the property 'GoalDiagram' of the association 'GoalDiagram_ExplainsLink'.</summary>
		/// <returns>The value of the association property <code>GoalDiagram</code>.</returns>
		[Subsets(typeof(IElementRevision), nameof(IDiagramElementRevision.Owner),
			   "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
		public virtual IDomainEntityWrapper GoalDiagram
		{
			get
			{
				var parent = Instance?.Parent;
				if (parent == null) { return null; }
				IDiagramElementRevision result = (parent as IDiagramElementRevision)
					?? EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
				// The subtype name is in a namespace ending in GoalEntityWrapper, while the
				// revision type sits in GoalEntityWrapperRevisions. The two strings are not
				// derived from each other, so each is kept as written.
				return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
					? EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision", result)
					: null;
			}
		}

		/// <summary>Gets the value of the property 'SystemContextDiagram' of the association 'SystemContextDiagram_ExplainsLink'.</summary>
		/// <returns>The value of the association property <code>SystemContextDiagram</code>.</returns>
		[Subsets(typeof(IElementRevision), nameof(IDiagramElementRevision.Owner),
			   "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
		public virtual IDomainEntityWrapper SystemContextDiagram
		{
			get
			{
				var parent = Instance?.Parent;
				if (parent == null) { return null; }
				IDiagramElementRevision result = (parent as IDiagramElementRevision)
					?? EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
				// Shares the goal component namespaces with GoalDiagram. Only the final type name
				// separates the two owners.
				return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
					? EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision", result)
					: null;
			}
		}

		/// <summary>Gets the value of the property 'ActivityDiagram' of the association 'ActivityDiagram_ExplainsLink'.</summary>
		/// <returns>The value of the association property <code>ActivityDiagram</code>.</returns>
		[Subsets(typeof(IElementRevision), nameof(IDiagramElementRevision.Owner),
			   "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		public virtual IDomainEntityWrapper ActivityDiagram
		{
			get
			{
				var parent = Instance?.Parent;
				if (parent == null) { return null; }
				IDiagramElementRevision result = (parent as IDiagramElementRevision)
					?? EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
				// Non-null only when the parent's subtype is the activity diagram.
				return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
					? EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision", result)
					: null;
			}
		}

		/// <summary>Gets the value of the property 'ProcessStateMachineDiagram' of the association 'ProcessStateMachine_ExplainsLink'.</summary>
		/// <returns>The value of the association property <code>ProcessStateMachineDiagram</code>.</returns>
		[Subsets(typeof(IElementRevision), nameof(IDiagramElementRevision.Owner),
			   "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramRevision")]
		public virtual IDomainEntityWrapper ProcessStateMachineDiagram
		{
			get
			{
				var parent = Instance?.Parent;
				if (parent == null) { return null; }
				IDiagramElementRevision result = (parent as IDiagramElementRevision)
					?? EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
				// Non-null only when the parent's subtype is the process state machine diagram.
				return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
					? EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramRevision", result)
					: null;
			}
		}

		/// <summary>Gets the value of the property 'RequirementsDiagram' of the association 'RequirementsDiagram_ExplainsLink'.</summary>
		/// <returns>The value of the association property <code>RequirementsDiagram</code>.</returns>
		[Subsets(typeof(IElementRevision), nameof(IDiagramElementRevision.Owner),
			   "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
		public virtual IDomainEntityWrapper RequirementsDiagram
		{
			get
			{
				var parent = Instance?.Parent;
				if (parent == null) { return null; }
				IDiagramElementRevision result = (parent as IDiagramElementRevision)
					?? EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
				// Non-null only when the parent's subtype is the requirements diagram.
				return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
					? EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", result)
					: null;
			}
		}

		#endregion Supported Associations
	}
}
