namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Threading;
	using System.Xml.Linq;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

/// <summary>
/// Represents the user board organization resource planning tile content entity.
/// </summary>
[DomainEntityWrapper(typeof(IDomainElement))]
[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
[RemovableEntity(RemovableEntityKind.RemovableEntity)]
public class UserBoardOrganizationResourcePlanningTileContent : AbstractDomainEntityWrapper
{
	#region Public accessors

	/// <summary>
	/// Gets the current <see cref="RiaServices.RiaSession"/> session.
	/// </summary>
	protected RiaSession RiaSession { get; private set; }

	/// <summary>
	/// Gets the <see cref="IDomainElement"/> instance represented by this wrapper.
	/// </summary>
	public IDomainElement Instance { get; private set; }

	/// <summary>
	/// Gets the <see cref="IDomainElement"/> instance represented by this wrapper.
	/// </summary>
	public override object GetInstance()
	{
		return Instance;
	}

	/// <summary>
	/// Gets the indication if the entity is in a transient state.
	/// </summary>
	public override bool IsEntityTransient
	{
		// The state flags read straight through to the wrapped element, so the wrapper holds no
		// state of its own.
		get { return Instance.IsEntityTransient; }
	}

	/// <summary>
	/// Gets the indication if the entity is in a persistent state.
	/// </summary>
	public override bool IsEntityPersistent
	{
		get { return Instance.IsEntityPersistent; }
	}

	/// <summary>
	/// Gets the indication if the entity is in a deleted state.
	/// </summary>
	public override bool IsEntityDeleted
	{
		get { return Instance.IsEntityDeleted; }
	}

	/// <summary>
	/// Gets the unique identifier.
	/// </summary>
	[DomainElementInstanceProperty]
	public long Id
	{
		// Id and Version read 0 when no element is wrapped. Both constructors always set Instance,
		// so this guards only against later misuse.
		get { return this.Instance == null ? 0 : this.Instance.Id; }
	}

	/// <summary>
	/// Gets the entity version.
	/// </summary>
	[DomainElementInstanceProperty]
	public long Version
	{
		get { return this.Instance == null ? 0 : this.Instance.Version; }
	}

	/// <summary>
	/// Runs the entity instance registered validation API methods.
	/// </summary>
	/// <returns>The validation errors or an empty string if there is no validation method.</returns>
	public override string Validate()
	{
		// A null delegate means no validator was ever added, or all were removed. The result is
		// then an empty string, the same as all validators passing with empty results.
		if (ValidationMethod != null)
		{
			var message = string.Empty;
			// Handlers run in invocation-list order, i.e. the order they were added. Each result
			// is joined into one string. A newline is added only once the message already holds
			// text, so the first handler's result never gets one.
			foreach (var error in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string>>())
			{
				message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + error(this.RiaSession, this);
			}
			return message;
		}
		return string.Empty;
	}

		/// <summary>
		/// The entity instance validation API method.
		/// </summary>
		public static Func<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The exchange makes the swap of the stored list atomic. The read of the list and
				// the Combine or Remove that build the new value are separate steps.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		private static Func<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string> _validationMethod;

		/// <summary>
		/// Adds the specified function to the invocation list of the custom validation methods.
		/// </summary>
		/// <param name="validationMethod">The reference to the custom validation method.</param>
		public static void AddValidationMethod(Func<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string> validationMethod)
		{
			// The handler lists are static, so every wrapper instance of this type shares them.
			// Delegate.Combine with a null list returns just the added method. Adding the same
			// method twice makes it run twice.
			ValidationMethod = (Func<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes the specified function from the invocation list of the custom validation methods.
		/// </summary>
		/// <param name="validationMethod">The reference to the custom validation method.</param>
		public static void RemoveValidationMethod(Func<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence only. Removing the final handler
			// leaves null, which the invoking methods check for.
			ValidationMethod = (Func<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
	/// <summary>
	/// Invoked whenever the entity instance is updated.
	/// </summary>
	/// <param name="propertyName">The name of the property that is updated.</param>
	public override void EntityUpdated(string propertyName)
	{
		if (UpdatedMethod != null)
		{
			// This raises only the per-type static handlers. It runs for every tracked property
			// change, with the stored property name.
			UpdatedMethod(this.RiaSession, this, propertyName);
		}
	}

		/// <summary>
		/// Event Handler for the "Updated" event.
		/// </summary>
		public static Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
		private static Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string> _updatedMethod;

		/// <summary>
		/// Adds the specified method as a custom handler for the entity instance updated event.
		/// </summary>
		/// <param name="updatedMethod">The method to add.</param>
		public static void AddUpdatedMethod(Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes the specified method from the custom handler collection for the entity instance updated event.
		/// </summary>
		/// <param name="updatedMethod">The method to remove.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
	/// <summary>
	/// Invoked whenever the entity instance is saved.
	/// </summary>
	public override void EntitySaved()
	{
		if (SavedMethod != null)
		{
			SavedMethod(this.RiaSession, this);
		}
	}

		/// <summary>
		/// Event Handler for the "Saved" event.
		/// </summary>
		public static Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}
		private static Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent> _savedMethod;

		/// <summary>
		/// Adds the specified method as a custom handler for the entity instance saved event.
		/// </summary>
		/// <param name="savedMethod">The method to add.</param>
		public static void AddSavedMethod(Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent> savedMethod)
		{
			SavedMethod = (Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes the specified method from the custom handler collection for the entity instance saved event.
		/// </summary>
		/// <param name="savedMethod">The method to remove.</param>
		public static void RemoveSavedMethod(Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent> savedMethod)
		{
			SavedMethod = (Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent>)Delegate.Remove(SavedMethod, savedMethod);
		}
	/// <summary>
	/// Invoked whenever the entity instance is deleted.
	/// </summary>
	public override void EntityDeleted()
	{
		if (DeletedMethod != null)
		{
			DeletedMethod(this.RiaSession, this);
		}
	}

		/// <summary>
		/// Event Handler for the "Deleted" event.
		/// </summary>
		public static Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
		private static Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent> _deletedMethod;

		/// <summary>
		/// Adds the specified method as a custom handler for the entity instance deleted event.
		/// </summary>
		/// <param name="deletedMethod">The method to add.</param>
		public static void AddDeletedMethod(Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes the specified method from the custom handler collection for the entity instance deleted event.
		/// </summary>
		/// <param name="deletedMethod">The method to remove.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
	/// <summary>
    /// Gets or sets the instance's Name.
    /// </summary>
	[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
			// Name writes straight to the element and, unlike the tracked properties, raises no
			// update handlers.
			set { Instance.Name = value; }
		}

    /// <summary>
    /// Gets or sets the instance's StereoType.
    /// </summary>
	[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

    /// <summary>
    /// Gets the instance's AllProperties.
    /// </summary>
	[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

    /// <summary>
    /// Appends the specified item to the instance's AllProperties.
    /// </summary>
    /// <param name="item">The new item to add.</param>
	public void AddItemToAllProperties(IProperty item)
		{
			// This edits the element's own property collection directly. Read-only access to that
			// collection is available only through AllProperties.
			this.Instance.AddItemToAllProperties(item);
		}

    /// <summary>
    /// Removes the specified item from the instance's AllProperties.
    /// </summary>
    /// <param name="item">The item to remove.</param>
	public void RemoveItemFromAllProperties(IProperty item)
		{
			this.Instance.RemoveItemFromAllProperties(item);
		}

    /// <summary>
    /// Initializes a new instance of <see cref="UserBoardOrganizationResourcePlanningTileContent"/>.
    /// </summary>
    /// <param name="session">The current RiaServices session.</param>
	public UserBoardOrganizationResourcePlanningTileContent(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			// A new wrapper always creates a fresh, unsaved element rather than looking one up.
			Instance = new IDomainElement();
			// The subtype name is this class's full type name. It marks the element as this kind
			// of content, as the UserBoardTile getter does for its parent. Renaming or moving the
			// class without updating this string breaks that match.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardOrganizationResourcePlanningTileContent";
		}

    /// <summary>
    /// Initializes a new instance of <see cref="UserBoardOrganizationResourcePlanningTileContent"/>.
    /// </summary>
    /// <param name="session">The current RiaServices session.</param>
    /// <param name="instance">The instance to wrap.</param>
	public UserBoardOrganizationResourcePlanningTileContent(RiaSession session, IDomainElement instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			RiaSession = session;
			// The wrapped element is unproxied first, so Instance holds the concrete NHibernate
			// entity rather than a lazy-loading proxy.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}


    /// <summary>
    /// Gets or sets the instance's DataPointInterval.
    /// </summary>
	[DomainElementProperty]
		public long DataPointInterval
		{
			get 
			{
				var returnValue = default(long);
				// Each value lives in a name-keyed property row on the element. FirstOrDefault
				// takes the first row with that name, so any later duplicates are ignored.
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DataPointInterval");
				if (property != null)
				{
					if (property.ValueAsLong.HasValue)
					{
						returnValue = property.ValueAsLong.Value;
					}
				}
				// A missing row and a null value both read as 0. Callers cannot tell an unset
				// interval from an explicit 0.
				return returnValue;
			}
			set
			{
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DataPointInterval");
				// The first write creates the row and always raises the update, even when the
				// value equals the default 0.
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "DataPointInterval";
					property.DomainElement = Instance;
					property.ValueAsLong = value;
					// Handlers run before Touch. During the callback the element has not yet been
					// marked as changed for this write.
					EntityUpdated("DataPointInterval");
					Instance.Touch();
				}
				else if ((property.ValueAsLong != value))
				{
					property.ValueAsLong = value;
					EntityUpdated("DataPointInterval");
					Instance.Touch();
				}
			}
		}

    /// <summary>
    /// Gets or sets the instance's ReportMinDate.
    /// </summary>
	[DomainElementProperty]
		public DateTime? ReportMinDate
		{
			get 
			{
				var returnValue = default(System.DateTime?);
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
				if (property != null)
				{
					if (property.ValueAsDateTime.HasValue)
					{
						returnValue = property.ValueAsDateTime;
					}
				}
				// Unlike the long properties, a missing row or a null value reads back as null
				// here, not as a default date.
				return returnValue;
			}
			set
			{
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "ReportMinDate";
					property.DomainElement = Instance;
					// Creating the row with a null value still raises the update, so an explicit
					// null differs from "never set" in the stored rows.
					property.ValueAsDateTime = value;
					EntityUpdated("ReportMinDate");
					Instance.Touch();
				}
				else if ((property.ValueAsDateTime != value))
				{
					property.ValueAsDateTime = value;
					EntityUpdated("ReportMinDate");
					Instance.Touch();
				}
			}
		}

    /// <summary>
    /// Gets or sets the instance's ReportMaxDate.
    /// </summary>
	[DomainElementProperty]
		public DateTime? ReportMaxDate
		{
			get 
			{
				var returnValue = default(System.DateTime?);
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
				if (property != null)
				{
					if (property.ValueAsDateTime.HasValue)
					{
						returnValue = property.ValueAsDateTime;
					}
				}
				return returnValue;
			}
			set
			{
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "ReportMaxDate";
					property.DomainElement = Instance;
					property.ValueAsDateTime = value;
					EntityUpdated("ReportMaxDate");
					Instance.Touch();
				}
				else if ((property.ValueAsDateTime != value))
				{
					property.ValueAsDateTime = value;
					EntityUpdated("ReportMaxDate");
					Instance.Touch();
				}
			}
		}

    /// <summary>
    /// Gets or sets the instance's ReportMaxDateRelativeIntervalTimeUnit.
    /// </summary>
	[DomainElementProperty]
		public long ReportMaxDateRelativeIntervalTimeUnit
		{
			get 
			{
				var returnValue = default(long);
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");
				if (property != null)
				{
					if (property.ValueAsLong.HasValue)
					{
						returnValue = property.ValueAsLong.Value;
					}
				}
				// This reads 0 when no row exists, as DataPointInterval does. Code that interprets
				// the unit must treat 0 as unset.
				return returnValue;
			}
			set
			{
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "ReportMaxDateRelativeIntervalTimeUnit";
					property.DomainElement = Instance;
					property.ValueAsLong = value;
					EntityUpdated("ReportMaxDateRelativeIntervalTimeUnit");
					Instance.Touch();
				}
				else if ((property.ValueAsLong != value))
				{
					property.ValueAsLong = value;
					EntityUpdated("ReportMaxDateRelativeIntervalTimeUnit");
					Instance.Touch();
				}
			}
		}

    /// <summary>
    /// Gets or sets the instance's ReportMaxDateRelativeIntervalCount.
    /// </summary>
	[DomainElementProperty]
		public long ReportMaxDateRelativeIntervalCount
		{
			get 
			{
				var returnValue = default(long);
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");
				if (property != null)
				{
					if (property.ValueAsLong.HasValue)
					{
						returnValue = property.ValueAsLong.Value;
					}
				}
				// The count pairs with ReportMaxDateRelativeIntervalTimeUnit. Both read 0 when no
				// row exists.
				return returnValue;
			}
			set
			{
				var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "ReportMaxDateRelativeIntervalCount";
					property.DomainElement = Instance;
					property.ValueAsLong = value;
					EntityUpdated("ReportMaxDateRelativeIntervalCount");
					Instance.Touch();
				}
				else if ((property.ValueAsLong != value))
				{
					property.ValueAsLong = value;
					EntityUpdated("ReportMaxDateRelativeIntervalCount");
					Instance.Touch();
				}
			}
		}


    /// <summary>
    /// Gets or sets the instance's wrapped user board tile.
    /// </summary>
	[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")]
	public virtual IDomainEntityWrapper UserBoardTile
	{
		get
		{
			if (Instance == null)
			{
				return null;
			}
			else
			{
				var parentElement = Instance.GetParentAs<IDomainElement>();
				// A parent of any other subtype yields null, just like having no parent. The
				// null-conditional also covers an element with no parent.
				if (parentElement?.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")
				{
					// A new wrapper is resolved through the entity service on each read, so two
					// reads may not return the same wrapper object.
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile", parentElement);
				}
			}
			return null;
		}
		set
		{
			if (Instance == null)
			{
				return;
			}
			else if (value == null)
			{
				// Assigning null detaches the element from its owner tile.
				Instance.Parent = null;
				return;
			}
			else if (Instance.Parent == null || !(Instance.Parent.Equals(value.GetInstance() as IDomainElement)))
			{
				// Any wrapper is accepted here. If its instance is not an IDomainElement, the cast
				// yields null and the parent is cleared. A parent of another subtype is later read
				// back as null by the getter.
				Instance.Parent = value.GetInstance() as IDomainElement;
				return;
			}
		}
	}

		/// <summary>
		/// Event Handler for the "Entity Lifecycle Updated" event.
		/// </summary>
		public static Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}
		private static Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Adds the specified method as a custom handler for the entity instance Entity Lifecycle Updated event.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The method to add.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes the specified method from the custom handler collection for the entity instance Entity Lifecycle Updated event.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The method to remove.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, UserBoardOrganizationResourcePlanningTileContent>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Invoked whenever the entity instance life cycle state is updated.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				// This fires for lifecycle state changes such as save or delete transitions. It is
				// separate from the per-property update handlers.
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Invoked whenever the EntityUpdated event is called.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This has the same effect as EntityUpdated. The base type calls it when it raises the
			// updated handlers itself.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

	#endregion
	}
}
