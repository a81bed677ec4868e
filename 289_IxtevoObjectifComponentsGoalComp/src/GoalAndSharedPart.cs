/*
 * Presents a shared-edge-part entity as a typed goal-and-shared-part object. Each instance holds a
 * session and one underlying IAbstractSharedEdgePart and forwards simple properties to it. It also
 * turns the entity's neighbouring parts and owning edge into wrapper objects, keeping only those
 * whose SubtypeName string names the expected wrapper. Lifecycle callbacks are static multicast
 * delegates shared by every instance: callers register them through the Add/Remove methods, and
 * the overridden hooks such as Validate, EntityUpdated and EntitySaved run the whole chain with
 * the session and this wrapper. Navigation getters build new lists and wrappers on each call.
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
	/// Wraps a domain entity of type 'GoalAndSharedPart' (the live counterpart of GoalAndSharedPartRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractSharedEdgePart))]
	public class GoalAndSharedPart : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Passed to every registered callback and to each wrapper created by the navigation
		/// properties, so related wrappers share this instance's session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The wrapped entity; every property reads and writes through it, and only the
		/// constructors assign it.
		/// </summary>
		public IAbstractSharedEdgePart Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Reports 0 instead of throwing when no entity is wrapped; Version below follows the
			// same rule.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public GoalAndSharedPart(RiaSession session, IAbstractSharedEdgePart instance)
		{
			// Both arguments are required, so a null fails here rather than at a later property
			// access.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// What is stored is the return value of EntityService.UnproxyEntity for this session,
			// so code should go through Instance rather than keep the argument it passed in.
			Instance = EntityService.UnproxyEntity<IAbstractSharedEdgePart>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public GoalAndSharedPart(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			// A fresh entity is created locally; nothing is loaded from the server.
			Instance = new IAbstractSharedEdgePart();
			// Stamps the subtype name that the navigation getters compare against, so this entity
			// is later recognised as a GoalAndSharedPart and not as another kind of shared edge
			// part.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndSharedPart";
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
		/// These fields are static, so handlers registered here apply to every GoalAndSharedPart
		/// instance. A null field means no handler of that kind is registered.
		/// </summary>
		private static Func<RiaSession, GoalAndSharedPart, string> _validationMethod;
		private static Action<RiaSession, GoalAndSharedPart, string> _updatedMethod;
		private static Action<RiaSession, GoalAndSharedPart> _savedMethod;
		private static Action<RiaSession, GoalAndSharedPart> _deletedMethod;
		private static Action<RiaSession, GoalAndSharedPart> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, GoalAndSharedPart, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange publishes the new delegate atomically. Delegates are immutable,
			// so an invocation already in progress keeps the chain it read.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, GoalAndSharedPart, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, GoalAndSharedPart> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, GoalAndSharedPart> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, GoalAndSharedPart> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, GoalAndSharedPart, string> validationMethod)
		{
			// Delegate.Combine appends to the chain, or returns the new handler alone when none is
			// registered yet. Adding the same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, GoalAndSharedPart, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, GoalAndSharedPart, string> validationMethod)
		{
			// Delegate.Remove drops the last matching registration. Removing a handler that was
			// never added leaves the chain unchanged, and removing the only one sets it back to
			// null.
			ValidationMethod = (Func<RiaSession, GoalAndSharedPart, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, GoalAndSharedPart, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GoalAndSharedPart, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, GoalAndSharedPart, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GoalAndSharedPart, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, GoalAndSharedPart> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GoalAndSharedPart>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, GoalAndSharedPart> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GoalAndSharedPart>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, GoalAndSharedPart> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GoalAndSharedPart>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, GoalAndSharedPart> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GoalAndSharedPart>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GoalAndSharedPart> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalAndSharedPart>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GoalAndSharedPart> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalAndSharedPart>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			// With no validators registered the result is an empty string.
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called on its own through GetInvocationList. Invoking a multicast
			// Func directly would return only the last validator's message.
			foreach (Func<RiaSession, GoalAndSharedPart, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// A line break goes in only once the collected text is non-empty. Example:
				// messages "A" and "B" give "A", NewLine, "B"; if the first returns "", the second
				// is added with no break in front.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Runs every registered update handler in registration order with the changed
			// property's name, and does nothing when none are registered.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Runs the same handler chain as EntityUpdated, with the same arguments.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// The hooks from here on follow one pattern: skip when no handler is registered,
			// otherwise call the chain with the session and this wrapper.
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
			// Reads and writes go straight to the entity; this setter does not call EntityUpdated.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[SubsetsAttribute(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[SubsetsAttribute(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			// Returns the entity's own read-only collection; there is no setter.
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof(IAbstractSharedEdgePart), "FollowingSharedParts", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndSharedPart")]
		public virtual IList<GoalAndSharedPart> FollowingGoalAndSharedParts
		{
			get
			{
				// Changing the returned list does not change the entity's FollowingSharedParts.
				IList<GoalAndSharedPart> result = new List<GoalAndSharedPart>();
				if (Instance == null) return result;
				// Only parts stamped with this wrapper's subtype name are kept. Example: three
				// following parts, two stamped GoalAndSharedPart and one of another subtype, give
				// a list of two.
				foreach (IAbstractSharedEdgePart item in Instance.FollowingSharedParts.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndSharedPart"))
				{
					// Each wrapper is built with the entity constructor, so it shares this
					// session.
					result.Add(new GoalAndSharedPart(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets(typeof(IAbstractSharedEdgePart), "UniqueParts", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndUniquePart")]
		public virtual IList<GoalAndUniquePart> UniqueGoalAndParts
		{
			get
			{
				IList<GoalAndUniquePart> result = new List<GoalAndUniquePart>();
				if (Instance == null) return result;
				// Same filtering as above, keeping only unique parts stamped as GoalAndUniquePart.
				foreach (IAbstractUniqueEdgePart item in Instance.UniqueParts.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndUniquePart"))
				{
					result.Add(new GoalAndUniquePart(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets(typeof(IAbstractSharedEdgePart), "MultiEdge", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndLink")]
		public virtual GoalAndLink GoalAndLink
		{
			get
			{
				IAbstractDiagramEdge e = Instance == null ? null : Instance.MultiEdge;
				// Yields null when nothing is wrapped, when no edge is set, or when the edge
				// carries another subtype name.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndLink" ? new GoalAndLink(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Assigning null clears the edge on the entity.
				if (value == null) { Instance.MultiEdge = null; return; }
				// The entity is reassigned only when it points elsewhere, so setting the current
				// edge again changes nothing. Equality is decided by the entity's own Equals.
				if (Instance.MultiEdge == null || !Instance.MultiEdge.Equals(value.Instance)) Instance.MultiEdge = value.Instance;
			}
		}

		[Subsets(typeof(IAbstractSharedEdgePart), "PreviousSharedPart", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndSharedPart")]
		public virtual GoalAndSharedPart PreviousGoalAndSharedPart
		{
			get
			{
				IAbstractSharedEdgePart e = Instance == null ? null : Instance.PreviousSharedPart;
				// Returns null both when there is no previous part and when it belongs to another
				// subtype, so callers cannot tell those cases apart here.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndSharedPart" ? new GoalAndSharedPart(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.PreviousSharedPart = null; return; }
				// Stores the other wrapper's underlying entity, not the wrapper itself, and only
				// when it differs from the current one.
				if (Instance.PreviousSharedPart == null || !Instance.PreviousSharedPart.Equals(value.Instance)) Instance.PreviousSharedPart = value.Instance;
			}
		}
	}
}
