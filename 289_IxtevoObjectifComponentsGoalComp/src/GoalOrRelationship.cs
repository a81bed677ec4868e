/*
 * Presents an IDomainDependency entity as a typed goal-model relationship. It forwards identity,
 * state, name, stereotype and properties to the entity, and turns the entity's parent, client and
 * server links into Goal wrappers only when the linked element's SubtypeName equals the Goal
 * wrapper's full type name. Validation, update, save, delete and lifecycle callbacks sit in static
 * delegate chains shared by every instance; outside code fills them through the Add and Remove
 * methods, and the overridden Validate and Entity methods run them. Every navigation getter builds
 * new wrapper objects on each read, so two reads never return the same wrapper reference.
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
	/// Wraps a domain entity of type 'GoalOrRelationship' (the live counterpart of GoalOrRelationshipRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class GoalOrRelationship : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Handed to every callback and to each wrapper this class creates for related elements, so
		/// they all work in one session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Only the constructors assign it, and both leave it non-null or throw; members that
		/// dereference it without a check rely on this.
		/// </summary>
		public IDomainDependency Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Yields 0 rather than throwing when no entity is wrapped; Version below follows the
			// same rule.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public GoalOrRelationship(RiaSession session, IDomainDependency instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// The argument goes through EntityService.UnproxyEntity before being stored, so
			// Instance holds what that call returns rather than necessarily the object passed in.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public GoalOrRelationship(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainDependency();
			// The same full type name is what other wrappers' getters compare SubtypeName against,
			// so a new entity made here is later recognised as a GoalOrRelationship when reached
			// by navigation.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship";
		}

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			// These lifecycle flags are read straight from the entity and are never cached in the
			// wrapper.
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
		/// Static, so each chain is one per class, not per instance or per session: a handler added
		/// once runs for every GoalOrRelationship.
		/// </summary>
		private static Func<RiaSession, GoalOrRelationship, string> _validationMethod;
		private static Action<RiaSession, GoalOrRelationship, string> _updatedMethod;
		private static Action<RiaSession, GoalOrRelationship> _savedMethod;
		private static Action<RiaSession, GoalOrRelationship> _deletedMethod;
		private static Action<RiaSession, GoalOrRelationship> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, GoalOrRelationship, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Only the Add and Remove methods below assign this, each time replacing the whole
			// chain with a new delegate object.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, GoalOrRelationship, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, GoalOrRelationship> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, GoalOrRelationship> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, GoalOrRelationship> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, GoalOrRelationship, string> validationMethod)
		{
			// Delegate.Combine appends to the end of the invocation list and returns the argument
			// alone when the chain is still null, so validators run in the order they were added;
			// adding the same delegate twice makes it run twice.
			ValidationMethod = (Func<RiaSession, GoalOrRelationship, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, GoalOrRelationship, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching occurrence only; removing the sole entry
			// leaves null, which every invoker checks, and removing a delegate never added leaves
			// the chain unchanged.
			ValidationMethod = (Func<RiaSession, GoalOrRelationship, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, GoalOrRelationship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GoalOrRelationship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, GoalOrRelationship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GoalOrRelationship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, GoalOrRelationship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GoalOrRelationship>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, GoalOrRelationship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GoalOrRelationship>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, GoalOrRelationship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GoalOrRelationship>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, GoalOrRelationship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GoalOrRelationship>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GoalOrRelationship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalOrRelationship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GoalOrRelationship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalOrRelationship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			// With no validator registered the result is the empty string, the same value as "no
			// messages".
			if (ValidationMethod == null) return result;
			// Each validator is called on its own through GetInvocationList, because invoking a
			// multicast Func directly would return only the last validator's string.
			foreach (Func<RiaSession, GoalOrRelationship, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// A line break goes before a message only once result is non-empty; validators
				// returning "", "A" and "B" give "A", a line break, then "B".
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Both this and InvokeUpdatedMethods pass the property name to the full UpdatedMethod
			// chain; the Description setter notifies through this method.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// Each hook is skipped when nothing is registered, so raising it on a class with no
			// listeners is a no-op.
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

		[DomainElementProperty, LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				// Description is not a field of the entity but a named entry in
				// DomainDependencyProperties, matched on PropertyName; the first match wins if
				// several exist.
				IDomainDependencyProperty property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
				// Both a missing entry and a missing RTF value read as the empty string, never
				// null.
				return property != null && property.ValueAsRtf != null ? property.ValueAsRtf : "";
			}
			set
			{
				IDomainDependencyProperty property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
				// When no entry exists, a new one is created and linked back to Instance through
				// DomainDependency; that path skips the equality check, so the first assignment
				// always notifies.
				if (property == null)
				{
					property = new IDomainDependencyProperty();
					property.PropertyName = "Description";
					property.DomainDependency = Instance;
				}
				else if (property.ValueAsRtf == value) return;
				// An unchanged value on an existing entry has already returned above, before any
				// notification or Touch.
				property.ValueAsRtf = value;
				// The value is stored before listeners are told, so handlers reading Description
				// see the new text; Instance.Touch runs after them.
				EntityUpdated("Description");
				Instance.Touch();
			}
		}

		[Subsets (typeof (IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets (typeof (IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[Subsets (typeof (IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrLink")]
		public virtual IList<GoalOrLink> GoalOrLinks
		{
			get
			{
				IList<GoalOrLink> result = new List<GoalOrLink>();
				if (Instance == null) return result;
				// Keeps only diagram edges whose SubtypeName marks them as GoalOrLink, leaving
				// other edge kinds in DiagramElements out; the list is a new copy, so changing it
				// does not change the entity.
				foreach (IAbstractDiagramEdge item in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrLink"))
				{
					result.Add(new GoalOrLink(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets (typeof (IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrUniquePart")]
		public virtual IList<GoalOrUniquePart> GoalOrUniqueParts
		{
			get
			{
				IList<GoalOrUniquePart> result = new List<GoalOrUniquePart>();
				if (Instance == null) return result;
				// Same filtering for unique edge parts: only those stamped as GoalOrUniquePart are
				// wrapped, each into a new wrapper.
				foreach (IAbstractUniqueEdgePart item in Instance.DiagramElements.OfType<IAbstractUniqueEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrUniquePart"))
				{
					result.Add(new GoalOrUniquePart(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets (typeof (IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
		public virtual Goal Goal
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetParentAs<IDomainElement>();
				// An owner of any other subtype, or no owner, reads as null rather than as a
				// wrapper of the wrong kind.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal" ? new Goal(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Assigning null clears the parent link.
				if (value == null) { Instance.Parent = null; return; }
				// The parent is written only when it differs from the new goal's entity, so
				// assigning the current owner again leaves the entity untouched.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		[Subsets (typeof (IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
		public virtual Goal SourceGoal
		{
			get
			{
				// SourceGoal reads the client side of the dependency; TargetGoal below reads the
				// server side with the same subtype test.
				IDomainElement e = Instance == null ? null : Instance.GetClientElementAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal" ? new Goal(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ClientElement = null; return; }
				// As with Goal, null clears the link and an equal client element is not
				// reassigned.
				if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.GetInstance())) Instance.ClientElement = value.Instance;
			}
		}

		[Subsets (typeof (IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
		public virtual Goal TargetGoal
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetServerElementAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal" ? new Goal(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ServerElement = null; return; }
				// Writes the server element only when it changes; null clears it.
				if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.GetInstance())) Instance.ServerElement = value.Instance;
			}
		}
	}
}
