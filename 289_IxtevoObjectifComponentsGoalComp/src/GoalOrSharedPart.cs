/*
 * Wraps an IAbstractSharedEdgePart entity as a typed goal-model edge segment. Identity, state,
 * name, stereotype and properties pass straight through to the entity. Its neighbours are exposed
 * as new wrappers: the following shared segments and unique parts as freshly built lists, and the
 * owning multi-edge and previous shared segment as single values, each only when the neighbour's
 * SubtypeName equals the matching wrapper's full type name. Static delegate chains, filled through
 * the Add and Remove methods, hold the callbacks that Validate and the Entity methods run for
 * every instance of this class.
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
	/// Wraps a domain entity of type 'GoalOrSharedPart' (the live counterpart of GoalOrSharedPartRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractSharedEdgePart))]
	public class GoalOrSharedPart : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Carried into every callback and into each neighbour wrapper built by the getters below.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Never null after construction: one constructor throws on a null entity, the other
		/// creates one.
		/// </summary>
		public IAbstractSharedEdgePart Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Yields 0 instead of throwing when no entity is wrapped, as does Version.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public GoalOrSharedPart(RiaSession session, IAbstractSharedEdgePart instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// The stored entity is what EntityService.UnproxyEntity returns for the argument, not
			// necessarily the argument itself.
			Instance = EntityService.UnproxyEntity<IAbstractSharedEdgePart>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public GoalOrSharedPart(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractSharedEdgePart();
			// Stamping the full wrapper name lets the subtype checks in FollowingGoalOrSharedParts
			// and PreviousGoalOrSharedPart recognise this new segment.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrSharedPart";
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
		/// One static chain per callback kind, shared by all instances and sessions of
		/// GoalOrSharedPart.
		/// </summary>
		private static Func<RiaSession, GoalOrSharedPart, string> _validationMethod;
		private static Action<RiaSession, GoalOrSharedPart, string> _updatedMethod;
		private static Action<RiaSession, GoalOrSharedPart> _savedMethod;
		private static Action<RiaSession, GoalOrSharedPart> _deletedMethod;
		private static Action<RiaSession, GoalOrSharedPart> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, GoalOrSharedPart, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Assigned only by the Add and Remove methods, which replace the whole chain each
			// time.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, GoalOrSharedPart, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, GoalOrSharedPart> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, GoalOrSharedPart> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, GoalOrSharedPart> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, GoalOrSharedPart, string> validationMethod)
		{
			// Combine appends to the end, so handlers run in the order added; Combine on a null
			// chain returns the new delegate alone.
			ValidationMethod = (Func<RiaSession, GoalOrSharedPart, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, GoalOrSharedPart, string> validationMethod)
		{
			// Remove drops the last matching occurrence; removing the only handler sets the chain
			// back to null.
			ValidationMethod = (Func<RiaSession, GoalOrSharedPart, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, GoalOrSharedPart, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GoalOrSharedPart, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, GoalOrSharedPart, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GoalOrSharedPart, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, GoalOrSharedPart> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GoalOrSharedPart>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, GoalOrSharedPart> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GoalOrSharedPart>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, GoalOrSharedPart> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GoalOrSharedPart>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, GoalOrSharedPart> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GoalOrSharedPart>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GoalOrSharedPart> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalOrSharedPart>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GoalOrSharedPart> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalOrSharedPart>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			// No registered validator means the empty string is returned.
			if (ValidationMethod == null) return result;
			// Validators are invoked one by one, since invoking the multicast Func directly would
			// keep only the last return value.
			foreach (Func<RiaSession, GoalOrSharedPart, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// Messages are joined with Environment.NewLine; a separator is added only after
				// result first becomes non-empty, so leading empty messages add nothing.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// InvokeUpdatedMethods below runs this same chain with the same arguments.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			if (SavedMethod != null) SavedMethod(RiaSession, this);
		}

		public override void EntityDeleted()
		{
			// Skipped when no delete handler is registered.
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
			// Name, StereoType and AllProperties read and write the entity directly, with no
			// notification to UpdatedMethod.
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
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof(IAbstractSharedEdgePart), "FollowingSharedParts", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrSharedPart")]
		public virtual IList<GoalOrSharedPart> FollowingGoalOrSharedParts
		{
			get
			{
				IList<GoalOrSharedPart> result = new List<GoalOrSharedPart>();
				if (Instance == null) return result;
				// Only following segments stamped as GoalOrSharedPart are wrapped; the returned
				// list is built anew on each read and is detached from the entity.
				foreach (IAbstractSharedEdgePart item in Instance.FollowingSharedParts.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrSharedPart"))
				{
					result.Add(new GoalOrSharedPart(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets(typeof(IAbstractSharedEdgePart), "UniqueParts", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrUniquePart")]
		public virtual IList<GoalOrUniquePart> UniqueGoalOrParts
		{
			get
			{
				IList<GoalOrUniquePart> result = new List<GoalOrUniquePart>();
				if (Instance == null) return result;
				// Unique parts of other subtypes are left out; each read creates new
				// GoalOrUniquePart wrappers.
				foreach (IAbstractUniqueEdgePart item in Instance.UniqueParts.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrUniquePart"))
				{
					result.Add(new GoalOrUniquePart(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets(typeof(IAbstractSharedEdgePart), "MultiEdge", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrLink")]
		public virtual GoalOrLink GoalOrLink
		{
			get
			{
				IAbstractDiagramEdge e = Instance == null ? null : Instance.MultiEdge;
				// The owning multi-edge is wrapped only when stamped as GoalOrLink; otherwise the
				// property reads null.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrLink" ? new GoalOrLink(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Null detaches the segment from its multi-edge.
				if (value == null) { Instance.MultiEdge = null; return; }
				// The entity is written only when the edge differs from the current one, so
				// reassigning the same link changes nothing.
				if (Instance.MultiEdge == null || !Instance.MultiEdge.Equals(value.Instance)) Instance.MultiEdge = value.Instance;
			}
		}

		[Subsets(typeof(IAbstractSharedEdgePart), "PreviousSharedPart", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrSharedPart")]
		public virtual GoalOrSharedPart PreviousGoalOrSharedPart
		{
			get
			{
				IAbstractSharedEdgePart e = Instance == null ? null : Instance.PreviousSharedPart;
				// A previous segment of another subtype reads as null, the same as having none.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrSharedPart" ? new GoalOrSharedPart(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.PreviousSharedPart = null; return; }
				// Null clears the back link; an equal segment is not reassigned.
				if (Instance.PreviousSharedPart == null || !Instance.PreviousSharedPart.Equals(value.Instance)) Instance.PreviousSharedPart = value.Instance;
			}
		}
	}
}
