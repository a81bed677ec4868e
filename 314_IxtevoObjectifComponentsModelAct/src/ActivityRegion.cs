/*
 * Wraps an IAbstractDiagramRegion entity so it can be handled as an activity region. A wrapper
 * either creates a new underlying entity tagged with this type's subtype name, or takes an
 * existing one after resolving it through EntityService. Identity, lifecycle flags and element
 * properties are forwarded to that entity, and the navigation members build new wrappers on each
 * read, filtered by SubtypeName strings. Validation, update, delete, save and lifecycle hooks live
 * in static delegate fields shared by every instance, so handlers registered once apply to all
 * regions in every session. The overridden entity callbacks pass these handlers the wrapper's own
 * session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
	/// <summary>
	/// Entity Wrapper for IAbstractDiagramRegion
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramRegion))]
	public class ActivityRegion : AbstractDomainEntityWrapper
	{
		#region Fields and Properties

		/// <summary>
		/// Kept so that ActivityDiagram and ActivityLanes can build related wrappers over the same
		/// session, and so it can be handed to every registered handler.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		
		#endregion

		#region AbstractDomainEntityWrapper members

		/// <summary>
		/// Assigned only by the constructors; every forwarding member below reads through it.
		/// </summary>
		public IAbstractDiagramRegion Instance { get; private set; }

		public override object GetInstance()
		{
			return this.Instance;
		}

		public override bool IsEntityTransient
		{
			// Unlike Id and Version, these flags read Instance with no null check.
			get { return this.Instance.IsEntityTransient; }
		}

		public override bool IsEntityPersistent
		{
			get { return this.Instance.IsEntityPersistent; }
		}

		public override bool IsEntityDeleted
		{
			get { return this.Instance.IsEntityDeleted; }
		}

		#endregion

		#region Generated Domain Element Instance Properties

		/// <summary>
		/// Gets a value representing the generic instance property 'Id' on the underlying element instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public Int64 Id
		{
			// Falls back to 0 when there is no instance; Version below does the same.
			get { return this.Instance != null ? this.Instance.Id : default(Int64); }
		}

		/// <summary>
		/// Gets a value representing the generic instance property 'Version' on the underlying element instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public Int64 Version
		{
			get { return this.Instance != null ? this.Instance.Version : default(Int64); }
		}

		/// <summary>
		/// Gets a value representing the generic instance property 'Name' on the underlying element instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public String Name
		{
			get { return this.Instance.Name; }
			set { this.Instance.Name = value; }
		}

		/// <summary>
		/// Property representing the extended attributed 'StereoType' on the underlying element instance.
		/// </summary>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return this.Instance.StereoType; }
			set { this.Instance.StereoType = value; }
		}

		/// <summary>
		/// Property representing the extended attributed 'AllProperties' on the underlying element instance.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
		{
			// Returns the instance's read-only collection; changes go through
			// AddItemToAllProperties and RemoveItemFromAllProperties.
			get { return this.Instance.AllProperties; }
		}

		/// <summary>
		/// Adds a item to the generic instance property 'AllProperties' on the underlying element instance.
		/// </summary>
		public void AddItemToAllProperties(IProperty item)
		{
			this.Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// Removes a item from the generic instance property 'AllProperties' on the underlying element instance.
		/// </summary>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			this.Instance.RemoveItemFromAllProperties(item);
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor for creating a new instance of the IAbstractDiagramRegion wrapper.
		/// </summary>
		/// <param name="session">
		/// <see cref="RiaSession">RiaSession</see> to use when creating the new IAbstractDiagramRegion.
		/// </param>
		/// <exception cref="ArgumentNullException">Thrown if session is null.</exception>
		public ActivityRegion(RiaSession session)
			: base()
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			this.RiaSession = session;
			// The full wrapper type name goes into SubtypeName; the filters in ActivityDiagram and
			// ActivityLanes compare SubtypeName against strings like this one, and an entity with
			// any other value is skipped by such a filter.
			this.Instance = new IAbstractDiagramRegion();
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityRegion";
			
		}

		#endregion

		#region Relationship/Subset Constructors


		/// <summary>
		/// Gets or sets the subsetted relationship 'ActivityDiagram'.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
		public virtual ActivityDiagram ActivityDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				// A null parent gives a null result, as does a parent whose subtype does not
				// match.
				var parent = this.Instance.GetParentAs<IAbstractDiagram>();

				// Example: a region whose parent diagram has some other SubtypeName returns null
				// here even though it does have a parent.
				if (parent != null && parent.SubtypeName ==
					"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
				{
					// A new wrapper is built on every read, so two reads do not return the same
					// object.
					return new ActivityDiagram(this.RiaSession, parent);
				}
				else
				{
					return null;
				}
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				// Setting null detaches the region from its parent. For any other value, the
				// assignment is skipped when the current parent already Equals value.Instance.
				if (value == null)
				{
					this.Instance.Parent = null;
				}
				else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
				{
					this.Instance.Parent = value.Instance;
				}
			}
		}

		/// <summary>
		/// Gets or sets the subsetted element 'ActivityLanes'.
		/// </summary>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane")]
		public virtual IList<ActivityLane> ActivityLanes
		{
			get
			{
				// A new list is built on every read and the property has no setter, so adding to
				// or removing from the returned list leaves the entity unchanged.
				IList<ActivityLane> generatedList = new List<ActivityLane>();

				if (this.Instance == null)
				{
					return generatedList;
				}

				// Only lane children whose SubtypeName matches are wrapped. Example: with three
				// children, two of them lanes and one of those two with the matching subtype, the
				// list holds one ActivityLane.
				foreach (IAbstractDiagramLane element in this.Instance.ChildDiagramElements.OfType<IAbstractDiagramLane>().Where(p => p.SubtypeName ==
					"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane"))
				{
					generatedList.Add(new ActivityLane(this.RiaSession, element));
				}

				return generatedList;
			}
		}

		/// <summary>
		/// Constructor for creating a new instance of the IAbstractDiagramRegion wrapper.
		/// </summary>
		/// <param name="session">
		/// <see cref="RiaSession">RiaSession</see> to use when creating the new IAbstractDiagramRegion.
		/// </param>
		/// <param name="instance">
		/// The corresponding wrapped <see cref="IAbstractDiagramRegion">IAbstractDiagramRegion</see> instance.
		/// </param>
		/// <exception cref="ArgumentNullException">Thrown if session or instance are null.</exception>
		public ActivityRegion(RiaSession session, IAbstractDiagramRegion instance)
			: base()
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			this.RiaSession = session;
			// The stored Instance is whatever UnproxyEntity returns for this session, not
			// necessarily the object that was passed in.
			this.Instance = EntityService.UnproxyEntity<IAbstractDiagramRegion>(session, instance);
		}

		#endregion 

		#region Validation/Execution Methods

		public override string Validate()
		{
			string methodResult = string.Empty;

			if (ValidationMethod != null)
			{
				// Every registered handler runs in the order it was added, and the results are
				// joined with Environment.NewLine. Handlers returning "A" then "B" give "A", a
				// newline and "B". Handlers returning "" then "B" give just "B", because no
				// separator is added while the result so far is empty.
				foreach(Func<RiaSession, ActivityRegion, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityRegion, string>>())
				{
					methodResult += (string.IsNullOrEmpty(methodResult) ? "" : Environment.NewLine) + method(this.RiaSession, this);
				}
			}

			return methodResult;
		}


		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// Calling the multicast delegate runs every update handler in order; if one
				// throws, the handlers after it do not run.
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
		
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public override void EntityDeleted()
		{
			if(DeletedMethod != null)
			{
				DeletedMethod(this.RiaSession, this);
			}
		}

		/// <summary>
		/// Static, so it is shared by all ActivityRegion instances; the private setter means it can
		/// change only through AddValidationMethod and RemoveValidationMethod.
		/// </summary>
		public static Func<RiaSession, ActivityRegion, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The new delegate is stored with Interlocked.Exchange; the other delegate properties
			// below store theirs the same way.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		private static Func<RiaSession, ActivityRegion, string> _validationMethod;

		public static Action<RiaSession, ActivityRegion, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		private static Action<RiaSession, ActivityRegion, string> _updatedMethod;

		public static Action<RiaSession, ActivityRegion> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		private static Action<RiaSession, ActivityRegion> _deletedMethod;

		public static Action<RiaSession, ActivityRegion> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		private static Action<RiaSession, ActivityRegion> _savedMethod;

		
		public static void AddValidationMethod(Func<RiaSession, ActivityRegion, string> validationMethod)
		{
			// Delegate.Combine with a null current value returns the added handler alone. Adding
			// the same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, ActivityRegion, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, ActivityRegion, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching occurrence. Removing the only handler
			// leaves null, which Validate checks for.
			ValidationMethod = (Func<RiaSession, ActivityRegion, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, ActivityRegion, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActivityRegion, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ActivityRegion, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActivityRegion, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public override void EntitySaved()
		{
			// Save handlers are called only when one has been registered through AddSavedMethod.
			if (SavedMethod != null)
			{
				SavedMethod(this.RiaSession, this);
			}
		}

		public static void AddSavedMethod(Action<RiaSession, ActivityRegion> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ActivityRegion>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, ActivityRegion> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ActivityRegion>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, ActivityRegion> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ActivityRegion>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ActivityRegion> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ActivityRegion>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Holds the handlers for EntityLifecycleUpdated and follows the same static,
		/// Add/Remove-only pattern as the other hooks.
		/// </summary>
		public static Action<RiaSession, ActivityRegion> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		private static Action<RiaSession, ActivityRegion> _entityLifecycleUpdatedMethod;

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityRegion> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityRegion>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityRegion> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityRegion>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}


		/// <summary>
		/// Runs the same UpdatedMethod handlers with the same arguments as EntityUpdated.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if(UpdatedMethod != null)
			{
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
		#endregion
	}
}
