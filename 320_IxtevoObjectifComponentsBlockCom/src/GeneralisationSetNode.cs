/*
 * Presents an IAbstractDiagramNode as a node that shows a GeneralisationSet inside a BlockNode,
 * and exposes its name, stereotype and properties directly from the entity. Construction either
 * adopts a loaded entity, unproxied through EntityService, or creates a new one tagged with this
 * class's full name as SubtypeName. Validation and lifecycle notifications go to static delegate
 * chains filled through the Add and Remove methods, so a registration affects every instance.
 * GeneralisationSet reads the node's semantic element and BlockNode reads its parent, and each is
 * wrapped only when the linked entity carries the exact expected subtype name.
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

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	/// <summary>
	/// Wraps a domain entity of type 'GeneralisationSetNode' (the live counterpart of GeneralisationSetNodeRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public class GeneralisationSetNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Never null once the object is constructed, because both constructors reject a null
		/// session. It is handed to every handler and to the wrappers that the navigation
		/// properties build.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramNode Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Falls back to 0 only if Instance is null; Name, StereoType and the lifecycle flags
			// read Instance without this check.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public GeneralisationSetNode(RiaSession session, IAbstractDiagramNode instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Keeps the unproxied entity returned by EntityService, which need not be the object
			// passed in; GetInstance returns that unproxied form.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public GeneralisationSetNode(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramNode();
			// This string must match the one that other wrappers' getters compare against, or the
			// new node would not be recognised as a GeneralisationSetNode.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSetNode";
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
		/// There is one chain per hook, static and therefore common to all instances of this class.
		/// A null chain means no handler is registered, and the matching dispatch method then does
		/// nothing.
		/// </summary>
		private static Func<RiaSession, GeneralisationSetNode, string> _validationMethod;
		private static Action<RiaSession, GeneralisationSetNode, string> _updatedMethod;
		private static Action<RiaSession, GeneralisationSetNode> _savedMethod;
		private static Action<RiaSession, GeneralisationSetNode> _deletedMethod;
		private static Action<RiaSession, GeneralisationSetNode> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, GeneralisationSetNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Publishes a newly built chain with an atomic swap. Because Combine and Remove return
			// new delegates, an invocation already in progress is unaffected.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, GeneralisationSetNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, GeneralisationSetNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, GeneralisationSetNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, GeneralisationSetNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, GeneralisationSetNode, string> validationMethod)
		{
			// Combine appends to the end of the invocation list, so validators run, and their
			// messages appear, in the order they were added.
			ValidationMethod = (Func<RiaSession, GeneralisationSetNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, GeneralisationSetNode, string> validationMethod)
		{
			// Removing a handler that was never added leaves the chain as it is; removing the only
			// handler sets the chain back to null.
			ValidationMethod = (Func<RiaSession, GeneralisationSetNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, GeneralisationSetNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GeneralisationSetNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, GeneralisationSetNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GeneralisationSetNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, GeneralisationSetNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GeneralisationSetNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, GeneralisationSetNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GeneralisationSetNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, GeneralisationSetNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GeneralisationSetNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, GeneralisationSetNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GeneralisationSetNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GeneralisationSetNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GeneralisationSetNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GeneralisationSetNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GeneralisationSetNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Iterating the invocation list collects every validator's message, whereas calling
			// the Func chain directly would keep only the last return value. Example: results "X",
			// "Y" and "Z" produce X, Y and Z on three lines; if the first validator returns an
			// empty string, the next message starts the result without a leading line break.
			foreach (Func<RiaSession, GeneralisationSetNode, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Handlers receive the session, this wrapper and the property name; if one handler
			// throws, the handlers after it in the chain do not run.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Reaches the same UpdatedMethod chain as EntityUpdated, with identical arguments.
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

		[DomainElementInstanceProperty()]
		public string Name
		{
			get { return Instance.Name; }
			// Written straight to the entity, with no notification from this wrapper; the
			// UpdatedMethod handlers run only when EntityUpdated or InvokeUpdatedMethods is
			// called.
			set { Instance.Name = value; }
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
		{
			// Returns the entity's read-only collection as it is, so callers cannot add or remove
			// properties through it.
			get { return Instance.AllProperties; }
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet")]
		public virtual GeneralisationSet GeneralisationSet
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetSemanticElementAs<IDomainElement>();
				// Builds a fresh GeneralisationSet wrapper on each read; a semantic element of a
				// different subtype, or none at all, gives null.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet" ? new GeneralisationSet(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.SemanticElement = null; return; }
				// A null value clears the semantic element. Otherwise the link is written only
				// when it does not already equal the value's instance, so reassigning the same set
				// has no effect.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.GetInstance())) Instance.SemanticElement = value.Instance;
			}
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")]
		public virtual BlockNode BlockNode
		{
			get
			{
				IAbstractDiagramNode e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagramNode>();
				// Unlike the diagram-owned nodes, this owner is read as an IAbstractDiagramNode,
				// so the node sits inside another node; only a parent tagged exactly as BlockNode
				// is wrapped.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode" ? new BlockNode(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Setting BlockNode rewrites Parent and replaces any previous owner; with no
				// instance the setter returns without a change.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}
	}
}
