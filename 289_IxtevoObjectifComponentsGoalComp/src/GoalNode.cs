/*
 * Adapts a goal node's diagram-node entity to the wrapper base class, exposing its name, its
 * stereotype, the Goal it depicts and the diagram that owns it. The constructors bind a session
 * and an entity. The Goal getter follows the semantic element link and the two diagram getters
 * follow the Parent link, each returning a wrapper only when the target's SubtypeName matches a
 * fixed type name. Static delegate chains shared by all GoalNode instances hold the validation and
 * lifecycle hooks, which Validate and the Entity* overrides call with the session and this
 * wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
	/// <summary>
	/// Wraps a domain entity of type 'GoalNode' (the live counterpart of GoalNodeRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public class GoalNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Passed to every hook and to each wrapper the navigation getters create.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramNode Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Guards on a missing entity and reports 0 in that case, as Version does.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public GoalNode(RiaSession session, IAbstractDiagramNode instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Arguments must be non-null; the entity kept is the one EntityService.UnproxyEntity
			// returns for this session.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public GoalNode(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramNode();
			// GoalOrLink's SourceNode, TargetNode and CommonGoalNode build a GoalNode only for
			// entities whose SubtypeName equals this exact string, so a new node must carry it to
			// be reachable through an edge.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode";
		}

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		/// <summary>
		/// Static, so a hook registered here runs for every GoalNode, not just one instance.
		/// </summary>
		private static Func<RiaSession, GoalNode, string> _validationMethod;
		private static Action<RiaSession, GoalNode, string> _updatedMethod;
		private static Action<RiaSession, GoalNode> _savedMethod;
		private static Action<RiaSession, GoalNode> _deletedMethod;
		private static Action<RiaSession, GoalNode> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, GoalNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The private setter with Interlocked.Exchange means chains are replaced as a whole,
			// and only through the Add and Remove methods.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, GoalNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, GoalNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, GoalNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, GoalNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, GoalNode, string> validationMethod)
		{
			// Combining with a null chain yields the new delegate alone; registering the same
			// delegate twice runs it twice.
			ValidationMethod = (Func<RiaSession, GoalNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, GoalNode, string> validationMethod)
		{
			// Removing the last handler leaves the chain null, which is why every invoker checks
			// for null first.
			ValidationMethod = (Func<RiaSession, GoalNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, GoalNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GoalNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, GoalNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GoalNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, GoalNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GoalNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, GoalNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GoalNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, GoalNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GoalNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, GoalNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GoalNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GoalNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GoalNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Iterates the invocation list so every validator's message is collected; invoking the
			// chain directly would keep only the last return value.
			foreach (Func<RiaSession, GoalNode, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// Three validators returning "x", "y" and "z" give "x" + NewLine + "y" + NewLine +
				// "z"; with none registered, the earlier return yields the empty string.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Raises the same chain as EntityUpdated.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// Saved, deleted and lifecycle notifications each call their chain only when at least
			// one handler is registered.
			if (SavedMethod != null) SavedMethod(RiaSession, this);
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null) DeletedMethod(RiaSession, this);
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null) EntityLifecycleUpdatedMethod(RiaSession, this);
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
		public virtual Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal Goal
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetSemanticElementAs<IDomainElement>();
				// Returns null when the semantic element is absent or is not tagged as a Goal, and
				// builds a fresh Goal wrapper otherwise.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal" ? new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.SemanticElement = null; return; }
				// Writes the link only when it differs from the goal's entity; null clears it.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.GetInstance())) Instance.SemanticElement = value.Instance;
			}
		}

		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
		public virtual GoalDiagram GoalDiagram
		{
			get
			{
				IAbstractDiagram e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				// GoalDiagram and RequirementsDiagram share the Parent link, so at most one of
				// them is non-null and setting either replaces the other.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram" ? new GoalDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual IDomainEntityWrapper RequirementsDiagram
		{
			get
			{
				IDiagramElement e = Instance == null ? null : Instance.GetParentAs<IDiagramElement>();
				// The requirements diagram is resolved by type name through
				// EntityService.GetWrapperInstance and returned as IDomainEntityWrapper.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Any wrapper's instance is cast to IElement; an instance that is not an IElement
				// makes the cast null and clears Parent.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.GetInstance() as IElement;
			}
		}
	}
}
