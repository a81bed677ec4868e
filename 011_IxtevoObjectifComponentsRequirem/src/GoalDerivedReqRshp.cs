/*
 * Presents a dependency entity as a typed relationship whose client element is a requirement and
 * whose server element is a goal, owned by a requirement and carrying an RTF note. Each instance
 * holds one session and one dependency entity, and the properties read or write that entity
 * directly. Related entities are wrapped only when their SubtypeName equals the expected full type
 * name; the diagram edges that draw this relationship are collected into a fresh list on each
 * read. Validation, update, save, delete and lifecycle callbacks are static multicast delegates
 * shared by all instances and run by the override methods with the instance's session.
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
	/// Wraps a domain entity of type 'GoalDerivedReqRshp' (written as its sibling UseCaseDerivedReqRshp, with the members its callers use).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class GoalDerivedReqRshp : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Session given to each callback and to each wrapper this class creates; set only by the
		/// constructors.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The dependency entity behind all properties. Both constructors assign it, yet several
		/// getters still allow for null.
		/// </summary>
		public IDomainDependency Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// 0 when no entity is wrapped.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			// Same fallback as Id.
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public GoalDerivedReqRshp(RiaSession session, IDomainDependency instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Instance keeps the result of EntityService.UnproxyEntity; setters in other wrappers
			// compare against this object.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public GoalDerivedReqRshp(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainDependency();
			// Records this wrapper's full type name; other wrappers decide whether to wrap this
			// entity by comparing SubtypeName with that exact string.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp";
		}

		public override object GetInstance()
		{
			// Raw entity for comparison and assignment by other wrappers.
			return Instance;
		}

		public override bool IsEntityTransient
		{
			// State flags read the entity without a null check.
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
		/// Shared by every instance in every session; each field is a multicast delegate, or null
		/// when nothing is registered.
		/// </summary>
		private static Func<RiaSession, GoalDerivedReqRshp, string> _validationMethod;
		private static Action<RiaSession, GoalDerivedReqRshp, string> _updatedMethod;
		private static Action<RiaSession, GoalDerivedReqRshp> _savedMethod;
		private static Action<RiaSession, GoalDerivedReqRshp> _deletedMethod;
		private static Action<RiaSession, GoalDerivedReqRshp> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, GoalDerivedReqRshp, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange publishes the new chain as a single write.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, GoalDerivedReqRshp, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, GoalDerivedReqRshp> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, GoalDerivedReqRshp> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, GoalDerivedReqRshp> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, GoalDerivedReqRshp, string> validationMethod)
		{
			// Combining with a null chain just returns the new method; a method added twice runs
			// twice.
			ValidationMethod = (Func<RiaSession, GoalDerivedReqRshp, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, GoalDerivedReqRshp, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching entry and returns null once the chain is
			// empty, as the invoking methods' null checks expect.
			ValidationMethod = (Func<RiaSession, GoalDerivedReqRshp, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, GoalDerivedReqRshp, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GoalDerivedReqRshp, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, GoalDerivedReqRshp, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GoalDerivedReqRshp, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, GoalDerivedReqRshp> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GoalDerivedReqRshp>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, GoalDerivedReqRshp> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GoalDerivedReqRshp>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, GoalDerivedReqRshp> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GoalDerivedReqRshp>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, GoalDerivedReqRshp> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GoalDerivedReqRshp>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GoalDerivedReqRshp> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalDerivedReqRshp>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GoalDerivedReqRshp> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalDerivedReqRshp>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			// With nothing registered the result is empty.
			if (ValidationMethod == null) return result;
			// Validators are called singly in registration order so each message is kept.
			foreach (Func<RiaSession, GoalDerivedReqRshp, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// The separator is added only after a non-empty result. Example: "P", "Q" give "P"
				// + NewLine + "Q"; "", "Q" give "Q".
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Runs every updated handler in order with the property name; an exception stops the
			// rest.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Same call as EntityUpdated.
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
			// Name and StereoType read the entity with no null check.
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

		[Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink")]
		public virtual IList<GoalDerivedReqLink> GoalDerivedReqLinks
		{
			get
			{
				// A new list is built on every read, so adding to or removing from it does not
				// change the entity's diagram elements.
				IList<GoalDerivedReqLink> result = new List<GoalDerivedReqLink>();
				// An empty list, never null, when no entity is wrapped.
				if (Instance == null) return result;
				// Keeps only edge entities whose SubtypeName is the link's full type name; all
				// other diagram elements are skipped.
				foreach (IAbstractDiagramEdge edge in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink"))
				{
					result.Add(new GoalDerivedReqLink(RiaSession, edge));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
		public virtual Requirement ParentRequirement
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetParentAs<IDomainElement>();
				// The owner is wrapped as a requirement only when its SubtypeName matches;
				// otherwise null.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ? new Requirement(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Null clears the owner; an owner equal to the value's entity is left as it is.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
		public virtual Requirement Requirement
		{
			get
			{
				// Reads the client element, the requirement side of the dependency, under the same
				// subtype check.
				IDomainElement e = Instance == null ? null : Instance.GetClientElementAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ? new Requirement(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ClientElement = null; return; }
				// The client element is replaced only when it differs from the value's entity.
				if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.GetInstance())) Instance.ClientElement = value.Instance;
			}
		}

		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
		public virtual IDomainEntityWrapper Goal
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetServerElementAs<IDomainElement>();
				// Reads the server element and, when its SubtypeName is the goal name, obtains the
				// goal's wrapper by name through EntityService.GetWrapperInstance.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal", e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ServerElement = null; return; }
				// Because of the as cast, an entity that is not an IElement is stored as null.
				if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.GetInstance())) Instance.ServerElement = value.GetInstance() as IElement;
			}
		}

		/// <summary>
		/// Marked as large text in RTF format. Unlike Name, both accessors allow a missing entity:
		/// the getter returns null and the setter does nothing.
		/// </summary>
		[DomainElementInstanceProperty]
		[LargeTextFormat("RTF")]
		public string Note
		{
			get { return Instance == null ? null : Instance.Note; }
			set { if (Instance != null) Instance.Note = value; }
		}
	}
}
