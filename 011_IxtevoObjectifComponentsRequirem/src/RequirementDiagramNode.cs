/*
 * Presents a diagram node entity as a requirement diagram node, forwarding state and properties to
 * the unproxied IAbstractDiagramNode it holds. It exposes two links, each stored on the entity and
 * turned into a RequirementsDiagram wrapper only when the linked diagram's SubtypeName is the
 * requirements diagram name. The first is the semantic element, the diagram this node depicts; the
 * second is the parent owner that contains the node. Class-wide delegate chains gather validation
 * and lifecycle handlers, and the instance hooks run them with this node's session and the node
 * itself.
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

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
	/// <summary>
	/// Wraps a domain entity of type 'RequirementDiagramNode' (written as its sibling RequirementNode, with the members its callers use).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public class RequirementDiagramNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Passed to the handlers and to every RequirementsDiagram wrapper the getters build.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramNode Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Falls back to 0 when no entity is held.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public RequirementDiagramNode(RiaSession session, IAbstractDiagramNode instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Keeps the object UnproxyEntity returns; the setters later compare against it with
			// Equals.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public RequirementDiagramNode(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramNode();
			// Marks the new entity so that getters testing SubtypeName against this full name
			// treat it as this wrapper type; any change here must also be made in those
			// comparisons.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode";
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
		/// Static chains shared by every instance in the process, regardless of session.
		/// </summary>
		private static Func<RiaSession, RequirementDiagramNode, string> _validationMethod;
		private static Action<RiaSession, RequirementDiagramNode, string> _updatedMethod;
		private static Action<RiaSession, RequirementDiagramNode> _savedMethod;
		private static Action<RiaSession, RequirementDiagramNode> _deletedMethod;
		private static Action<RiaSession, RequirementDiagramNode> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, RequirementDiagramNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The new chain replaces the old one in a single atomic reference write.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, RequirementDiagramNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, RequirementDiagramNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, RequirementDiagramNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, RequirementDiagramNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, RequirementDiagramNode, string> validationMethod)
		{
			// Combine accepts a null current chain and returns just the new handler; a handler
			// added twice runs twice.
			ValidationMethod = (Func<RiaSession, RequirementDiagramNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, RequirementDiagramNode, string> validationMethod)
		{
			// Remove takes out the last matching entry. When none remain, the property becomes
			// null and the hooks skip invocation.
			ValidationMethod = (Func<RiaSession, RequirementDiagramNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, RequirementDiagramNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementDiagramNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, RequirementDiagramNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementDiagramNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, RequirementDiagramNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementDiagramNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, RequirementDiagramNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementDiagramNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, RequirementDiagramNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementDiagramNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, RequirementDiagramNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementDiagramNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementDiagramNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementDiagramNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementDiagramNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementDiagramNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called separately through GetInvocationList, because calling a
			// multi-entry Func directly returns only the final result.
			foreach (Func<RiaSession, RequirementDiagramNode, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// Two messages "X" and "Y" are joined as "X", newline, "Y"; a null message
				// concatenates as empty text.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Handlers run in registration order; an exception in one stops the rest.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Uses the same handlers and arguments as EntityUpdated.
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

		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual RequirementsDiagram SemanticRequirementsDiagram
		{
			get
			{
				// Reads the diagram this node depicts. A missing element, or one whose SubtypeName
				// is not the requirements diagram name, gives null.
				IAbstractDiagram e = Instance == null ? null : Instance.GetSemanticElementAs<IAbstractDiagram>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" ? new RequirementsDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.SemanticElement = null; return; }
				// Skips the write when the current element already equals the value's entity;
				// passing null clears it.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.GetInstance())) Instance.SemanticElement = value.Instance;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual RequirementsDiagram RequirementsDiagram
		{
			get
			{
				// The owning diagram comes from Parent, a separate link from the semantic element
				// above, so a node can sit in one requirements diagram and depict another.
				IAbstractDiagram e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" ? new RequirementsDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Applies the same unchanged-value check as the semantic setter, this time to
				// Parent.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}
	}
}
