/*
 * Wraps an IAbstractDiagramNode as a typed node whose semantic element is a FlowSpecification and
 * whose owner is a BlockDiagram. A wrapper is built either around a loaded entity, which is
 * unproxied through EntityService, or around a new entity stamped with this class's full name as
 * SubtypeName. Validate, EntityUpdated, EntitySaved and the other lifecycle hooks forward to
 * static delegate chains, so a handler registered once through the Add methods runs for every
 * instance in every session. The typed properties turn the untyped SemanticElement and Parent
 * links into wrappers only when the linked entity's SubtypeName matches exactly.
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
	/// Wraps a diagram node of type 'FlowSpecificationNode' (the live counterpart of FlowSpecificationNodeRevision).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public partial class FlowSpecificationNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Passed to every handler and to each wrapper the navigation properties create; it is
		/// never null after construction, because both constructors throw on a null session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The wrapped entity that every property reads or writes through; GetInstance returns this
		/// same object.
		/// </summary>
		public IAbstractDiagramNode Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Reads 0 when Instance is null instead of throwing; the lifecycle flags below read
			// Instance with no such check.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public FlowSpecificationNode(RiaSession session, IAbstractDiagramNode instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// A loaded entity may arrive as a proxy, so the wrapper keeps what UnproxyEntity
			// returns rather than the argument itself.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public FlowSpecificationNode(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramNode();
			// Typed getters elsewhere recognise a FlowSpecificationNode by comparing SubtypeName
			// against this exact string; without the stamp they would return null for the new
			// node.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode";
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
		/// The handler chains are static, so all FlowSpecificationNode instances and sessions share
		/// them; each is null until its first handler is added.
		/// </summary>
		private static Func<RiaSession, FlowSpecificationNode, string> _validationMethod;
		private static Action<RiaSession, FlowSpecificationNode, string> _updatedMethod;
		private static Action<RiaSession, FlowSpecificationNode> _savedMethod;
		private static Action<RiaSession, FlowSpecificationNode> _deletedMethod;
		private static Action<RiaSession, FlowSpecificationNode> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, FlowSpecificationNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Delegates are immutable, so each Add or Remove builds a whole new chain and
			// Interlocked.Exchange publishes it in one atomic write; a caller already invoking the
			// old chain keeps running that chain.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, FlowSpecificationNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, FlowSpecificationNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, FlowSpecificationNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, FlowSpecificationNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, FlowSpecificationNode, string> validationMethod)
		{
			// Delegate.Combine treats a null chain as empty, so the first add just stores the
			// handler; adding the same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, FlowSpecificationNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, FlowSpecificationNode, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence and leaves the chain unchanged if
			// the handler is absent; it yields null once the last handler goes, which the null
			// checks below rely on.
			ValidationMethod = (Func<RiaSession, FlowSpecificationNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, FlowSpecificationNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, FlowSpecificationNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, FlowSpecificationNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, FlowSpecificationNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, FlowSpecificationNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, FlowSpecificationNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, FlowSpecificationNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, FlowSpecificationNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, FlowSpecificationNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, FlowSpecificationNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, FlowSpecificationNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, FlowSpecificationNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, FlowSpecificationNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, FlowSpecificationNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, FlowSpecificationNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, FlowSpecificationNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called on its own, because invoking the Func chain as a whole
			// would return only the last result. Example: validators returning "" then "B" give
			// "B", since no line break is added while the result is still empty; "A" then "B" give
			// "A", a line break, then "B".
			foreach (Func<RiaSession, FlowSpecificationNode, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Invokes the whole chain in registration order with the changed property's name; an
			// exception in one handler stops the handlers after it.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Runs the same UpdatedMethod chain as EntityUpdated, with the same arguments.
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

		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")]
		public virtual FlowSpecification FlowSpecification
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetSemanticElementAs<IDomainElement>();
				// A new FlowSpecification wrapper is built on every read, so two reads give
				// distinct objects over the same entity; a semantic element of any other subtype
				// reads as null.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification" ? new FlowSpecification(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.SemanticElement = null; return; }
				// Assigns only when the current semantic element differs from the value's
				// instance, so setting the same FlowSpecification again changes nothing. A null
				// value clears the link, and with no instance the setter does nothing.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.GetInstance())) Instance.SemanticElement = value.Instance;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual BlockDiagram BlockDiagram
		{
			get
			{
				IAbstractDiagram e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				// Only a parent whose SubtypeName is exactly the BlockDiagram name is wrapped; a
				// node owned by another kind of diagram reads null here even though Parent is set.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram" ? new BlockDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Writing Parent replaces the current owner whatever its kind; the reference is
				// left alone when it already equals the value's instance.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}
	}
}
