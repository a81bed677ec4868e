/*
 * Presents a lane-to-node reference entity as a requirements diagram lane node reference; it holds
 * the unproxied IAbstractDiagramLaneNodeReference and forwards state and Name to it. Its two links
 * join a requirements diagram lane and a requirement node. Each is read from the entity's own
 * typed member and wrapped only when the SubtypeName matches, and writes go straight to those
 * members. Static handler chains, filled through the Add and Remove methods, are run by the
 * validation and lifecycle hooks with this wrapper's session.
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
	/// Wraps a domain entity of type 'RequirementsDiagramLaneNodeReference' (the live counterpart of RequirementsDiagramLaneNodeReferenceRevision, with the same members and the Name its callers set).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramLaneNodeReference))]
	public class RequirementsDiagramLaneNodeReference : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Passed to the handlers and to the lane and node wrappers the getters create.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramLaneNodeReference Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Returns 0 instead of throwing when no entity is held.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public RequirementsDiagramLaneNodeReference(RiaSession session, IAbstractDiagramLaneNodeReference instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Stores the object UnproxyEntity hands back for the given entity.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramLaneNodeReference>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public RequirementsDiagramLaneNodeReference(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramLaneNodeReference();
			// Getters in these wrappers decide what to wrap by an exact SubtypeName comparison, so
			// this string must match the one such a getter tests.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference";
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
		/// Handler chains live on the class, so a registration affects every instance in every
		/// session.
		/// </summary>
		private static Func<RiaSession, RequirementsDiagramLaneNodeReference, string> _validationMethod;
		private static Action<RiaSession, RequirementsDiagramLaneNodeReference, string> _updatedMethod;
		private static Action<RiaSession, RequirementsDiagramLaneNodeReference> _savedMethod;
		private static Action<RiaSession, RequirementsDiagramLaneNodeReference> _deletedMethod;
		private static Action<RiaSession, RequirementsDiagramLaneNodeReference> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, RequirementsDiagramLaneNodeReference, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The whole chain is swapped as a single reference via Interlocked.Exchange.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, RequirementsDiagramLaneNodeReference, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, RequirementsDiagramLaneNodeReference> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, RequirementsDiagramLaneNodeReference> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, RequirementsDiagramLaneNodeReference> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, RequirementsDiagramLaneNodeReference, string> validationMethod)
		{
			// Combine treats a null chain as empty; duplicates are kept, and each copy runs.
			ValidationMethod = (Func<RiaSession, RequirementsDiagramLaneNodeReference, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, RequirementsDiagramLaneNodeReference, string> validationMethod)
		{
			// Remove deletes the last occurrence of the handler; removing the only one sets the
			// chain to null.
			ValidationMethod = (Func<RiaSession, RequirementsDiagramLaneNodeReference, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, RequirementsDiagramLaneNodeReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementsDiagramLaneNodeReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, RequirementsDiagramLaneNodeReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementsDiagramLaneNodeReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, RequirementsDiagramLaneNodeReference> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementsDiagramLaneNodeReference>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, RequirementsDiagramLaneNodeReference> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementsDiagramLaneNodeReference>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, RequirementsDiagramLaneNodeReference> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementsDiagramLaneNodeReference>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, RequirementsDiagramLaneNodeReference> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementsDiagramLaneNodeReference>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementsDiagramLaneNodeReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementsDiagramLaneNodeReference>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementsDiagramLaneNodeReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementsDiagramLaneNodeReference>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			// With no validators registered, the result is the empty string.
			if (ValidationMethod == null) return result;
			// Looping over GetInvocationList keeps every validator's message, whereas calling the
			// chain once would keep only the last.
			foreach (Func<RiaSession, RequirementsDiagramLaneNodeReference, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// Example: "a" then "b" yields "a", line break, "b"; while result is still empty,
				// no break is added.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Runs all updated handlers in order, passing the changed property's name; if one
			// throws, those after it are skipped.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Behaves identically to EntityUpdated.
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
			// Reads and writes the entity's name directly.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		public virtual RequirementsDiagramLane RequirementsDiagramLane
		{
			get
			{
				// The lane is the entity's AbstractDiagramLane. It is wrapped only when its
				// SubtypeName is the requirements diagram lane name; otherwise the getter returns
				// null.
				IAbstractDiagramLane e = Instance == null ? null : Instance.AbstractDiagramLane;
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane" ? new RequirementsDiagramLane(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Assigns unconditionally, even when the lane is unchanged; null clears the link.
				Instance.AbstractDiagramLane = value == null ? null : value.Instance;
			}
		}

		public virtual RequirementNode RequirementNode
		{
			get
			{
				IAbstractDiagramNode e = Instance == null ? null : Instance.AbstractDiagramNode;
				// Wraps the node as a RequirementNode only for a matching SubtypeName; another
				// node kind reads as null even though the entity still holds it.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode" ? new RequirementNode(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Stores the node wrapper's entity, or null, without comparing it to the current
				// node.
				Instance.AbstractDiagramNode = value == null ? null : value.Instance;
			}
		}
	}
}
