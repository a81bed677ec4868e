/*
 * Presents a dependency entity through a typed wrapper. The wrapper keeps a session and the
 * unproxied entity in Instance, and forwards every plain read and write to that entity.
 * Relationship properties turn related raw entities into other wrappers only when the entity's
 * SubtypeName equals the expected wrapper type name. Validation, update, save, delete and
 * lifecycle handlers are static multicast delegates, so a handler registered once through an Add
 * method runs for every RepresentsRship in every session. The framework calls the override methods
 * on one wrapper, and each passes that wrapper and its session to the shared chain.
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

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
	/// <summary>
	/// Wraps a domain entity of type 'RepresentsRship' (the live counterpart of RepresentsRshipRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class RepresentsRship : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Handed to every registered callback and to each wrapper that the relationship getters
		/// build, so related wrappers work in the same session as this one.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IDomainDependency Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Reports 0 instead of throwing while no entity is attached; Version below follows the
			// same rule.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public RepresentsRship(RiaSession session, IDomainDependency instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Instance holds whatever EntityService.UnproxyEntity returns for the argument, so it
			// may be a different object from the one passed in.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public RepresentsRship(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainDependency();
			// The full wrapper type name is the tag that relationship getters compare against
			// SubtypeName to decide which wrapper to build, so it has to match that string
			// exactly.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsRship";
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
		/// These are static, so every RepresentsRship wrapper shares them; each stays null until
		/// its first Add call.
		/// </summary>
		private static Func<RiaSession, RepresentsRship, string> _validationMethod;
		private static Action<RiaSession, RepresentsRship, string> _updatedMethod;
		private static Action<RiaSession, RepresentsRship> _savedMethod;
		private static Action<RiaSession, RepresentsRship> _deletedMethod;
		private static Action<RiaSession, RepresentsRship> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, RepresentsRship, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Delegates are immutable, so Add and Remove build a new chain and this setter
			// publishes it with an atomic swap.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, RepresentsRship, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, RepresentsRship> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, RepresentsRship> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, RepresentsRship> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, RepresentsRship, string> validationMethod)
		{
			// Delegate.Combine treats a null chain as empty, so the first handler becomes the
			// whole chain; adding the same method twice makes it run twice.
			ValidationMethod = (Func<RiaSession, RepresentsRship, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, RepresentsRship, string> validationMethod)
		{
			// Delegate.Remove drops the last matching entry and returns null once nothing is left,
			// which is why every caller checks for null before invoking.
			ValidationMethod = (Func<RiaSession, RepresentsRship, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, RepresentsRship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RepresentsRship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, RepresentsRship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RepresentsRship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, RepresentsRship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RepresentsRship>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, RepresentsRship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RepresentsRship>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, RepresentsRship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RepresentsRship>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, RepresentsRship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RepresentsRship>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RepresentsRship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RepresentsRship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RepresentsRship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RepresentsRship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Calling the multicast Func directly would return only the last validator's message,
			// so each entry is invoked separately through GetInvocationList.
			foreach (Func<RiaSession, RepresentsRship, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// A separator is added only once result is non-empty: validators returning "",
				// "A", "B" give "A" followed by a line break and "B". An empty message that
				// follows a non-empty one still adds its line break.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Update handlers get the changed property name and run in registration order;
			// InvokeUpdatedMethods below reaches the same chain.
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

		[DomainElementInstanceProperty]
		public string Note
		{
			get { return Instance.Note; }
			set { Instance.Note = value; }
		}

		[Subsets(typeof (IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof (IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof (IElement), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink")]
		public virtual IList<RepresentsLink> RepresentsLinks
		{
			get
			{
				IList<RepresentsLink> result = new List<RepresentsLink>();
				if (Instance == null) return result;
				// Only diagram edges tagged with the RepresentsLink type name are wrapped, and
				// other diagram elements are skipped. The list is built fresh on each read, so
				// adding to it leaves the entity unchanged.
				foreach (IAbstractDiagramEdge item in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink"))
				{
					result.Add(new RepresentsLink(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets(typeof (IElement), "Owner")]
		public virtual IActor ParentActor
		{
			get { return Instance == null ? null : Instance.GetParentAs<IActor>(); }
			set
			{
				if (Instance == null) return;
				// Null detaches the dependency from its owner. Otherwise Parent is written only
				// when it differs, so assigning the current actor leaves the entity untouched.
				if (value == null) { Instance.Parent = null; return; }
				if (Instance.Parent == null || !Instance.Parent.Equals(value)) Instance.Parent = value;
			}
		}

		[Subsets(typeof (IDependsRelationship), "ClientElement")]
		public virtual IActor Actor
		{
			get { return Instance == null ? null : Instance.GetClientElementAs<IActor>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ClientElement = null; return; }
				// Follows the same clear-or-write-if-different rule as ParentActor, applied to the
				// client end of the dependency.
				if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value)) Instance.ClientElement = value;
			}
		}

		[Subsets(typeof (IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")]
		public virtual Persona Persona
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetServerElementAs<IDomainElement>();
				// A server element of any other subtype yields null. Each read constructs a new
				// Persona wrapper around the entity.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona" ? new Persona(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ServerElement = null; return; }
				// Compares against the entity inside the wrapper and stores that entity, not the
				// Persona wrapper itself.
				if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.GetInstance())) Instance.ServerElement = value.Instance;
			}
		}
	}
}
