/*
 * Adapts an IAbstractDiagramRegion entity so requirement code can read and change it through typed
 * members, and every read and write goes straight to the wrapped Instance. Callers register
 * handlers through the static Add and Remove methods. These handler chains are shared by all
 * wrappers of this type, and the overridden lifecycle hooks and Validate run them with the
 * wrapper's own session and the wrapper itself. Child lanes and the owning diagram are found by
 * matching the SubtypeName of related entities against a full class name, and each match is
 * wrapped anew. A region created here is therefore recognised later only through the subtype name
 * its constructor sets.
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
	/// Wraps a domain entity of type 'RequirementsDiagramRegion' (the live counterpart of RequirementsDiagramRegionRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramRegion))]
	public class RequirementsDiagramRegion : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// The session given at construction. It goes to every handler and to each child or parent
		/// wrapper this object creates, so they all work in the same session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The wrapped entity. All domain members below read and write it, and none of them keep
		/// their own copy of its data.
		/// </summary>
		public IAbstractDiagramRegion Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Returns 0 instead of throwing when Instance is null, like Version below.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public RequirementsDiagramRegion(RiaSession session, IAbstractDiagramRegion instance)
		{
			// Both arguments are required, so a null session or entity fails here before any
			// property is set.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// The entity is passed through EntityService.UnproxyEntity with the session, and only
			// the result of that call is stored.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramRegion>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public RequirementsDiagramRegion(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramRegion();
			// This exact string marks the entity as this wrapper's kind. Getters such as
			// RequirementsDiagramLanes and RequirementsDiagram select related entities by
			// comparing SubtypeName with a full class name, so changing the string hides the
			// entity from those lookups.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion";
		}

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			// The lifecycle flags are forwarded to the entity with no null guard, unlike Id and
			// Version.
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
		/// The handler chains are static, so one registration applies to every instance of this
		/// wrapper in every session. Each handler receives the session as its first argument
		/// instead.
		/// </summary>
		private static Func<RiaSession, RequirementsDiagramRegion, string> _validationMethod;
		private static Action<RiaSession, RequirementsDiagramRegion, string> _updatedMethod;
		private static Action<RiaSession, RequirementsDiagramRegion> _savedMethod;
		private static Action<RiaSession, RequirementsDiagramRegion> _deletedMethod;
		private static Action<RiaSession, RequirementsDiagramRegion> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, RequirementsDiagramRegion, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The setter is private, so the chain changes only through the Add and Remove methods
			// below. Interlocked.Exchange swaps the reference in one atomic step.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, RequirementsDiagramRegion, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, RequirementsDiagramRegion> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, RequirementsDiagramRegion> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, RequirementsDiagramRegion> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, RequirementsDiagramRegion, string> validationMethod)
		{
			// Delegate.Combine returns a new chain and treats a null current chain as empty, so
			// the first registration simply becomes ValidationMethod. Adding the same handler
			// twice makes it run twice.
			ValidationMethod = (Func<RiaSession, RequirementsDiagramRegion, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, RequirementsDiagramRegion, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence and returns the chain unchanged
			// if the handler is not in it. Removing the only handler leaves null, which the
			// invoking methods below check for.
			ValidationMethod = (Func<RiaSession, RequirementsDiagramRegion, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, RequirementsDiagramRegion, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementsDiagramRegion, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, RequirementsDiagramRegion, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementsDiagramRegion, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, RequirementsDiagramRegion> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementsDiagramRegion>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, RequirementsDiagramRegion> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementsDiagramRegion>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, RequirementsDiagramRegion> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementsDiagramRegion>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, RequirementsDiagramRegion> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementsDiagramRegion>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementsDiagramRegion> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementsDiagramRegion>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementsDiagramRegion> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementsDiagramRegion>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			// With no validators registered, the result is an empty string rather than null.
			if (ValidationMethod == null) return result;
			// Each validator is invoked separately because calling a multicast Func directly would
			// return only the last handler's message.
			foreach (Func<RiaSession, RequirementsDiagramRegion, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// A separator is added only once result already holds text. Messages "a" then "b"
				// give "a", a line break, then "b", and a first validator that returns empty text
				// adds nothing.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// The whole chain runs in registration order, with the name of the changed property.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Dispatches exactly like EntityUpdated, so both entry points reach the same chain.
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
			// Name, StereoType and AllProperties pass straight through to the entity with no null
			// check.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane")]
		public virtual IList<RequirementsDiagramLane> RequirementsDiagramLanes
		{
			get
			{
				// A fresh list with fresh wrappers is built on every read, so adding to or
				// removing from it does not change the region's children.
				IList<RequirementsDiagramLane> result = new List<RequirementsDiagramLane>();
				if (Instance == null) return result;
				// Only IAbstractDiagramLane children whose SubtypeName is exactly the lane
				// wrapper's class name are kept. All other children are skipped, including lanes
				// of other kinds.
				foreach (IAbstractDiagramLane lane in Instance.ChildDiagramElements.OfType<IAbstractDiagramLane>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane"))
				{
					result.Add(new RequirementsDiagramLane(RiaSession, lane));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual RequirementsDiagram RequirementsDiagram
		{
			get
			{
				// The parent is read as an IAbstractDiagram. The getter returns null when no
				// parent comes back or when the parent's subtype name differs.
				IAbstractDiagram e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" ? new RequirementsDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Assigning null detaches the region from its parent.
				if (value == null) { Instance.Parent = null; return; }
				// The write is skipped when Parent already equals the diagram's entity, so setting
				// the same diagram again leaves Parent untouched.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}
	}
}
