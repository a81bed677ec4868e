/*
 * Adapts an IAbstractDiagramNode entity into a typed wrapper and exposes the node's semantic
 * element and its parent as typed diagram wrappers. A node created here is tagged with this
 * wrapper's subtype name. Every typed getter reads the underlying entity and checks its
 * SubtypeName string before wrapping it, so a node of another kind yields null rather than a
 * wrapper of the wrong type. Static delegate chains are shared by all instances: callers register
 * validators and update, save, delete and lifecycle hooks once, and the overridden Validate and
 * Entity* methods run them with this wrapper's session and the wrapper itself. Diagram kinds from
 * other components are wrapped by type name through EntityService.GetWrapperInstance instead of
 * being constructed directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	/// <summary>
	/// Wraps a diagram node of type 'RequirementInternalBlockDiagramNode': a InternalBlockDiagram shown in another diagram (as RequirementPackageDiagramNode shows a package diagram). The Parent* owners all read and write the one Parent; each returns its diagram only when the parent is of its kind.
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public partial class RequirementInternalBlockDiagramNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// This session is passed to every wrapper this one creates and to every hook it invokes,
		/// so related wrappers share one session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Every property reads and writes through this entity. GetInstance returns it, and other
		/// wrappers' setters compare against it with Equals.
		/// </summary>
		public IAbstractDiagramNode Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Reports 0 while no entity is held, so callers never get a null reference from this
			// property.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public RequirementInternalBlockDiagramNode(RiaSession session, IAbstractDiagramNode instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// The wrapper keeps whatever UnproxyEntity returns for the given entity, which need
			// not be the same reference the caller passed in.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public RequirementInternalBlockDiagramNode(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramNode();
			// Typed getters in other wrappers compare against this exact string. A node created
			// here is recognised as this kind only while the two strings match character for
			// character.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode";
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
		/// These chains are static, so a hook registered once fires for every node of this kind in
		/// every session until it is removed.
		/// </summary>
		private static Func<RiaSession, RequirementInternalBlockDiagramNode, string> _validationMethod;
		private static Action<RiaSession, RequirementInternalBlockDiagramNode, string> _updatedMethod;
		private static Action<RiaSession, RequirementInternalBlockDiagramNode> _savedMethod;
		private static Action<RiaSession, RequirementInternalBlockDiagramNode> _deletedMethod;
		private static Action<RiaSession, RequirementInternalBlockDiagramNode> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, RequirementInternalBlockDiagramNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange makes the field write atomic, so a reader sees either the old
			// chain or the new one.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, RequirementInternalBlockDiagramNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, RequirementInternalBlockDiagramNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, RequirementInternalBlockDiagramNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, RequirementInternalBlockDiagramNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, RequirementInternalBlockDiagramNode, string> validationMethod)
		{
			// Delegate.Combine with a null chain returns just the new delegate, so the first
			// registration needs no special case. Registering the same delegate twice makes it run
			// twice.
			ValidationMethod = (Func<RiaSession, RequirementInternalBlockDiagramNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, RequirementInternalBlockDiagramNode, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching occurrence. Removing the only one leaves
			// the chain null, which is what the null checks in the invokers test for.
			ValidationMethod = (Func<RiaSession, RequirementInternalBlockDiagramNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, RequirementInternalBlockDiagramNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementInternalBlockDiagramNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, RequirementInternalBlockDiagramNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementInternalBlockDiagramNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, RequirementInternalBlockDiagramNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementInternalBlockDiagramNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, RequirementInternalBlockDiagramNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementInternalBlockDiagramNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, RequirementInternalBlockDiagramNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementInternalBlockDiagramNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, RequirementInternalBlockDiagramNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementInternalBlockDiagramNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementInternalBlockDiagramNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementInternalBlockDiagramNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementInternalBlockDiagramNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementInternalBlockDiagramNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called separately because invoking a multicast Func directly
			// returns only the last validator's message.
			foreach (Func<RiaSession, RequirementInternalBlockDiagramNode, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// A separator is added only after result already holds text. Example: messages "A"
				// then "B" give "A", a newline, then "B". Messages "" then "B" give just "B".
				// Messages "A" then "" give "A" followed by a trailing newline.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Runs every update hook in registration order with the changed property name. A hook
			// that throws stops the hooks after it.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Makes the same call as EntityUpdated, so either entry point reaches the same hooks.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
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

		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
		public virtual InternalBlockDiagram InternalBlockDiagram
		{
			get
			{
				// Reads the semantic element as an IAbstractDiagram and wraps it only when its
				// subtype is InternalBlockDiagram; any other kind, or none, gives null. Each read
				// builds a new wrapper, so compare results by GetInstance or Id, not by reference.
				IAbstractDiagram e = Instance == null ? null : Instance.GetSemanticElementAs<IAbstractDiagram>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram" ? new InternalBlockDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Null clears the semantic element outright.
				if (value == null) { Instance.SemanticElement = null; return; }
				// The write happens only when no element is set or a different entity is set, so
				// assigning the diagram that is already there leaves the entity unchanged.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.GetInstance())) Instance.SemanticElement = value.Instance;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual BlockDiagram ParentBlockDiagram
		{
			get
			{
				// Every parent accessor reads the same Parent. This one returns a wrapper only
				// when the parent's subtype is BlockDiagram.
				IAbstractDiagram e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram" ? new BlockDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// This replaces any parent already set, even one of another kind. After that, the
				// other parent getters return null.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
		public virtual InternalBlockDiagram ParentInternalBlockDiagram
		{
			get
			{
				// Reads the same parent as ParentBlockDiagram but tests a different subtype
				// string, so at most one of the two getters returns a wrapper.
				IAbstractDiagram e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram" ? new InternalBlockDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual IDomainEntityWrapper RequirementsDiagram
		{
			get
			{
				// Parents from other components are read as the more general IDiagramElement. They
				// are wrapped by type name, so the result is typed only as IDomainEntityWrapper
				// and callers must cast it.
				IDiagramElement e = Instance == null ? null : Instance.GetParentAs<IDiagramElement>();
				// The type name appears twice on this line, once in the test and once in the
				// lookup, and both must match. The property has no setter, so to attach the node
				// to such a diagram, assign Parent.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", e) : null;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
		public virtual IDomainEntityWrapper ParentActivityDiagram
		{
			get
			{
				// Follows the same pattern as RequirementsDiagram with the ActivityDiagram subtype
				// name, and it is read-only as well.
				IDiagramElement e = Instance == null ? null : Instance.GetParentAs<IDiagramElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram", e) : null;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
		public virtual IDomainEntityWrapper ParentClassDiagram
		{
			get
			{
				// Follows the same pattern for ClassDiagram; the subtype test and the lookup name
				// must stay identical.
				IDiagramElement e = Instance == null ? null : Instance.GetParentAs<IDiagramElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram", e) : null;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
		public virtual IDomainEntityWrapper ParentGoalDiagram
		{
			get
			{
				// Follows the same pattern for GoalDiagram.
				IDiagramElement e = Instance == null ? null : Instance.GetParentAs<IDiagramElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram", e) : null;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
		public virtual IDomainEntityWrapper ParentPackageDiagram
		{
			get
			{
				// Follows the same pattern for PackageDiagram.
				IDiagramElement e = Instance == null ? null : Instance.GetParentAs<IDiagramElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram", e) : null;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
		public virtual IDomainEntityWrapper ParentSystemContextDiagram
		{
			get
			{
				// Follows the same pattern for SystemContextDiagram.
				IDiagramElement e = Instance == null ? null : Instance.GetParentAs<IDiagramElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram", e) : null;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
		public virtual IDomainEntityWrapper ParentUseCaseDiagram
		{
			get
			{
				// Follows the same pattern for UseCaseDiagram.
				IDiagramElement e = Instance == null ? null : Instance.GetParentAs<IDiagramElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", e) : null;
			}
		}

		public IElement Parent
		{
			// Gives raw access to the shared parent with no subtype check. Any IElement can be
			// assigned here, and each typed getter above reports it only if its subtype matches
			// that getter's string.
			get { return Instance.Parent; }
			set { Instance.Parent = value; }
		}
	}
}
