/*
 * Presents a diagram edge entity as a typed link whose semantic element is a
 * StandardPortUsesRelationship and whose owner is a BlockDiagram or an InternalBlockDiagram,
 * passing reads and writes straight through to the wrapped IAbstractDiagramEdge. Lifecycle
 * handlers are held in static delegate chains shared by every instance. Callers register handlers
 * through the Add/Remove methods, and the overrides (Validate, EntityUpdated, EntitySaved and the
 * rest) invoke those chains with the instance's session. Each navigation getter builds a fresh
 * related wrapper only when the target entity's SubtypeName equals that wrapper's full type name.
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
	/// Wraps a diagram edge of type 'StandardPortUsesLink' (the live counterpart of StandardPortUsesLinkRevision, shaped as its realizes sibling).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
	public partial class StandardPortUsesLink : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Session handed to every registered handler and to each related wrapper that the
		/// navigation getters create.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The wrapped edge. Both constructors set it, and the named properties below read and
		/// write through it.
		/// </summary>
		public IAbstractDiagramEdge Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Reports 0 instead of throwing when no edge is wrapped; Version below does the same.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public StandardPortUsesLink(RiaSession session, IAbstractDiagramEdge instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Stores the form returned by EntityService.UnproxyEntity, so Instance is not
			// necessarily the reference that was passed in.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public StandardPortUsesLink(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			// A fresh edge is created and tagged with this wrapper's full type name. The
			// navigation getters in this document decide by an exact match on such tags, so this
			// string must stay in step with the name they compare against.
			Instance = new IAbstractDiagramEdge();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink";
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
		/// Each field is static, so one handler chain per kind is shared by all
		/// StandardPortUsesLink instances and sessions; each is null until a handler is added.
		/// </summary>
		private static Func<RiaSession, StandardPortUsesLink, string> _validationMethod;
		private static Action<RiaSession, StandardPortUsesLink, string> _updatedMethod;
		private static Action<RiaSession, StandardPortUsesLink> _savedMethod;
		private static Action<RiaSession, StandardPortUsesLink> _deletedMethod;
		private static Action<RiaSession, StandardPortUsesLink> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, StandardPortUsesLink, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Because the setter is private, a chain changes only through the Add/Remove methods.
			// The exchange swaps the whole delegate reference, and since delegates are immutable,
			// a caller already holding the old chain keeps invoking it unchanged.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, StandardPortUsesLink, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, StandardPortUsesLink> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, StandardPortUsesLink> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, StandardPortUsesLink> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, StandardPortUsesLink, string> validationMethod)
		{
			// Delegate.Combine treats a null chain as empty, so the first handler becomes the
			// chain itself. Adding the same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, StandardPortUsesLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, StandardPortUsesLink, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence and yields null once the chain is
			// empty, which the invoke sites treat as no handlers. Removing a handler that was
			// never added leaves the chain as it was.
			ValidationMethod = (Func<RiaSession, StandardPortUsesLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, StandardPortUsesLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, StandardPortUsesLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, StandardPortUsesLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, StandardPortUsesLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, StandardPortUsesLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, StandardPortUsesLink>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, StandardPortUsesLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, StandardPortUsesLink>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, StandardPortUsesLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, StandardPortUsesLink>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, StandardPortUsesLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, StandardPortUsesLink>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPortUsesLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, StandardPortUsesLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPortUsesLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, StandardPortUsesLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called separately because invoking a Func chain directly returns
			// only the last handler's result.
			foreach (Func<RiaSession, StandardPortUsesLink, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// A separator is added only once result is non-empty. Validators returning "A" and
				// then "B" give "A" + NewLine + "B". A first validator returning an empty string
				// adds nothing, so the next message gets no leading line break.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Runs every updated handler, in registration order, with the name of the changed
			// property. InvokeUpdatedMethods below does exactly the same.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// A handler that throws stops the remaining handlers of the chain; the same holds for
			// the deleted and lifecycle chains.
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
			// Reads and writes the edge's own Name; this wrapper notifies no handlers on the
			// change.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship")]
		public virtual StandardPortUsesRelationship StandardPortUsesRelationship
		{
			get
			{
				// The semantic element is fetched as an IDomainDependency and wrapped only when
				// its SubtypeName names StandardPortUsesRelationship; any other dependency gives
				// null. Each read builds a new wrapper, so compare results by Instance, not by
				// reference.
				IDomainDependency e = Instance == null ? null : Instance.GetSemanticElementAs<IDomainDependency>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship" ? new StandardPortUsesRelationship(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.SemanticElement = null; return; }
				// Null clears the link. Otherwise the edge is reassigned only when its current
				// element differs from the new wrapper's instance, so setting the same
				// relationship again changes nothing.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.GetInstance())) Instance.SemanticElement = value.Instance;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual BlockDiagram BlockDiagram
		{
			get
			{
				// BlockDiagram and InternalBlockDiagram share the edge's Parent, and the
				// SubtypeName decides which getter returns it, so at most one of the two is
				// non-null at a time.
				IAbstractDiagram e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram" ? new BlockDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Writing here replaces whatever parent the edge had, including an
				// InternalBlockDiagram. Assigning null clears the parent for both properties.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
		public virtual InternalBlockDiagram InternalBlockDiagram
		{
			get
			{
				IAbstractDiagram e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram" ? new InternalBlockDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// This setter uses the same Parent slot as BlockDiagram, so it overrides a
				// BlockDiagram owner too.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}
	}
}
