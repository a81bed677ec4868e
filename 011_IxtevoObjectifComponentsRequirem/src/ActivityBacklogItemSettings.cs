/*
 * Wraps a generic domain element so it can be used as a typed settings object. Id, Version, Name,
 * StereoType, AllProperties, the lifecycle flags and the User parent link all read from or write
 * to the wrapped Instance. ViewUuid, ColumnSettings, GridExpanded and GroupByColumnSettings are
 * kept as named property records that point back to that element. Lifecycle notifications
 * (validate, update, save, delete, lifecycle change) go to static delegate chains shared by every
 * instance, so a handler registered once fires for all wrappers of this class. Each wrapper needs
 * a non-null session, and either creates a fresh element tagged with its subtype name or adopts an
 * existing one after passing it through UnproxyEntity.
 */
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(0)]
	public class ActivityBacklogItemSettings : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Static handler chains shared by all instances; null means no handler is registered, and
		/// each chain is changed only through its Add and Remove methods.
		/// </summary>
		private static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string> _validationMethod = null;
		private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string> _updatedMethod = null;
		private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings> _savedMethod = null;
		private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings> _deletedMethod = null;
		private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings> _entityLifecycleUpdatedMethod = null;
		
		/// <summary>
		/// Assigned only in the constructors and passed as the first argument to every registered
		/// handler.
		/// </summary>
		protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
		
		/// <summary>
		/// Set only by the constructors, and neither constructor leaves it null; most members below
		/// use it without a null check, while Id, Version and User still guard against null.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }
		
		public override object GetInstance()
		{
			return Instance;
		}
		
		#region IPersistentInstance Members
		
		public override bool IsEntityTransient
		{
			get
			{
				// Forwards to the wrapped element with no null guard, unlike Id and Version.
				return Instance.IsEntityTransient;
			}
		}
		
		public override bool IsEntityPersistent
		{
			get
			{
				return Instance.IsEntityPersistent;
			}
		}
		
		public override bool IsEntityDeleted
		{
			get
			{
				return Instance.IsEntityDeleted;
			}
		}
		
		#endregion IPersistentInstance Members

		// Id

		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		public long Id
		{
			get
			{
				// Yields 0 instead of throwing when no element is wrapped.
				return Instance != null ? Instance.Id : 0;
			}
		}
		
		// Version

		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		public long Version
		{
			get
			{
				return Instance != null ? Instance.Version : 0;
			}
		}
		
		#region IDomainEntityWrapper Members
		
		public override string Validate()
		{
			// With no validators registered the result is the empty string, the same as when every
			// validator returns an empty string.
			if (ValidationMethod != null)
			{
				string validation = string.Empty;
				// Each validator is called on its own, in registration order, because calling a
				// multicast Func directly returns only the last result. Handlers "A" then "B" give
				// "A", a newline, then "B". Handlers "" then "B" give just "B", because the
				// separator is added only after a non-empty result.
				foreach (var validator in ValidationMethod.GetInvocationList().Cast<Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string>>())
				{
					// The messages are joined with a line break between them.
					validation += (string.IsNullOrEmpty(validation) ? "" : Environment.NewLine) + validator(RiaSession, this);
				}
				return validation;
			}
			return string.Empty;
		}
		
		public static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The setter is private, so the chain is replaced only through AddValidationMethod
				// and RemoveValidationMethod; Interlocked.Exchange stores the new chain
				// atomically.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		
		public static void AddValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string> validationMethod)
		{
				// Delegate.Combine with a null current chain returns the added delegate alone.
				// Adding the same handler twice makes it run twice.
				ValidationMethod = (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		public static void RemoveValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string> validationMethod)
		{
				// Delegate.Remove drops the last matching occurrence; removing the only handler
				// leaves null, so Validate then returns the empty string.
				ValidationMethod = (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// The multicast call runs every handler in registration order; an exception in one
				// handler stops the ones after it.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
		
		public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
		
		public static void AddUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string> updatedMethod)
		{
				UpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		public static void RemoveUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string> updatedMethod)
		{
				UpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				// Runs every save handler with this wrapper and its session; nothing happens when
				// none is registered.
				SavedMethod(RiaSession, this);
			}
		}
		
		public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}
		
		public static void AddSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings> savedMethod)
		{
				SavedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings>)Delegate.Combine(SavedMethod, savedMethod);
		}
		
		public static void RemoveSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings> savedMethod)
		{
				SavedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings>)Delegate.Remove(SavedMethod, savedMethod);
		}
		
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				// Runs every delete handler the same way as the save handlers.
				DeletedMethod(RiaSession, this);
			}
		}
		
		public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
		
		public static void AddDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings> deletedMethod)
		{
				DeletedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		public static void RemoveDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings> deletedMethod)
		{
				DeletedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		#endregion IDomainEntityWrapper Members

		// Name

		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		public string Name
		{
			get
			{
				// No null guard; reading or writing Name without an element would throw.
				return Instance.Name;
			}
			set
			{
				Instance.Name = value;
			}
		}
		
		// StereoType

		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			get
			{
				// Reads and writes the element's StereoType directly, with no change notification
				// from this wrapper.
				return Instance.StereoType;
			}
			set
			{
				Instance.StereoType = value;
			}
		}
		
		// AllProperties

		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}
		
		public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
		   		// Adding to and removing from AllProperties goes through the element's own
		   		// methods, because the collection it exposes is read-only.
		   		Instance.AddItemToAllProperties(item);
		   	}
		
		public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
		   		Instance.RemoveItemFromAllProperties(item);
		   	}

		#region Constructors
		
		/// <summary>
		/// Builds a new, unsaved element and tags it with this wrapper's full type name as its
		/// subtype name.
		/// </summary>
		public ActivityBacklogItemSettings(Ixtevo.RiaFramework.RiaServices.RiaSession session)
		{
			if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			this.RiaSession = session;
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityBacklogItemSettings";
		}
		
		/// <summary>
		/// The session is checked and stored before the instance is checked, so a null instance
		/// throws after RiaSession has been set. The instance is not used directly; the object
		/// returned by UnproxyEntity for this session is kept.
		/// </summary>
		public ActivityBacklogItemSettings(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
		{
			if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			this.RiaSession = session;
			if (instance == null)
			{
				throw new System.ArgumentNullException("instance");
			}
			Instance =  Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}
		
		#endregion Constructors

		// ViewUuid

		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
		public string ViewUuid
			{
				get
				{
					// Finds the first property record named "ViewUuid". A missing record or a null
					// stored value both give "", so callers never see null.
					var returnValue = "";
					Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.
						FirstOrDefault(p => p.PropertyName == "ViewUuid");
					if (property != null &&
						property.ValueAsString != null)
					{
							returnValue = property.ValueAsString;
					}
					return returnValue;
				}
				set
				{
					// When no record exists, a new one is created, named, linked to Instance
					// through DomainElement and given the value. EntityUpdated and Touch then run
					// even when the value is "" or null.
					Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.
						FirstOrDefault(p => p.PropertyName == "ViewUuid");

					if (property == null)
					{
						property = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
						property.PropertyName = "ViewUuid";
						property.DomainElement = Instance;
						property.ValueAsString = value;
						EntityUpdated("ViewUuid");
						Instance.Touch();
					}
					else
					{
						// String != compares contents, so writing the same text again raises no
						// update and does not touch the element.
						if (property.ValueAsString != value)
						{
							property.ValueAsString = value;
							// EntityUpdated runs before Touch; this order is the same in every
							// named property setter below.
							EntityUpdated("ViewUuid");
							Instance.Touch();
						}
					}
				}
			}

		// ColumnSettings

		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
		public string ColumnSettings
			{
				get
				{
					// Same lookup as ViewUuid under the name "ColumnSettings", with "" when the
					// record or its value is missing.
					var returnValue = "";
					Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.
						FirstOrDefault(p => p.PropertyName == "ColumnSettings");
					if (property != null &&
						property.ValueAsString != null)
					{
							returnValue = property.ValueAsString;
					}
					return returnValue;
				}
				set
				{
					// Creates the record on first write and afterwards notifies only on a real
					// change, following the same pattern as ViewUuid.
					Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.
						FirstOrDefault(p => p.PropertyName == "ColumnSettings");

					if (property == null)
					{
						property = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
						property.PropertyName = "ColumnSettings";
						property.DomainElement = Instance;
						property.ValueAsString = value;
						EntityUpdated("ColumnSettings");
						Instance.Touch();
					}
					else
					{
						if (property.ValueAsString != value)
						{
							property.ValueAsString = value;
							EntityUpdated("ColumnSettings");
							Instance.Touch();
						}
					}
				}
			}

		// GridExpanded

		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
		public bool GridExpanded
			{
				get
				{
					// A missing record or a record whose ValueAsBool is null both read as false.
					var returnValue = false;
					Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.
						FirstOrDefault(p => p.PropertyName == "GridExpanded");
					if (property != null)
					{
						if (property.ValueAsBool.HasValue)
						{
							returnValue = property.ValueAsBool.Value;
						}
					}
					return returnValue;
				}
				set
				{
					Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.
						FirstOrDefault(p => p.PropertyName == "GridExpanded");

					if (property == null)
					{
						property = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
						property.PropertyName = "GridExpanded";
						property.DomainElement = Instance;
						property.ValueAsBool = value;
						EntityUpdated("GridExpanded");
						Instance.Touch();
					}
					else
					{
						// ValueAsBool is compared as a nullable. A stored null differs from both
						// true and false, so writing false over null still updates, notifies and
						// touches, even though the getter already returned false.
						if (property.ValueAsBool != value)
						{
							property.ValueAsBool = value;
							EntityUpdated("GridExpanded");
							Instance.Touch();
						}
					}
				}
			}

		// GroupByColumnSettings

		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
		public string GroupByColumnSettings
			{
				get
				{
					// Same string pattern under the name "GroupByColumnSettings", with "" as the
					// default.
					var returnValue = "";
					Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.
						FirstOrDefault(p => p.PropertyName == "GroupByColumnSettings");
					if (property != null &&
						property.ValueAsString != null)
					{
							returnValue = property.ValueAsString;
					}
					return returnValue;
				}
				set
				{
					// Same create-or-compare logic as the other string settings, keyed by
					// "GroupByColumnSettings".
					Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.
						FirstOrDefault(p => p.PropertyName == "GroupByColumnSettings");

					if (property == null)
					{
						property = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
						property.PropertyName = "GroupByColumnSettings";
						property.DomainElement = Instance;
						property.ValueAsString = value;
						EntityUpdated("GroupByColumnSettings");
						Instance.Touch();
					}
					else
					{
						if (property.ValueAsString != value)
						{
							property.ValueAsString = value;
							EntityUpdated("GroupByColumnSettings");
							Instance.Touch();
						}
					}
				}
			}

		// User

		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.User User
		{
			get
			{
				// The owner is the element's parent, read back as a User; it is null when there is
				// no element.
				return Instance == null ? null : Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.User>();
			}
			set
			{
				// With no wrapped element the assignment is silently ignored.
				if (Instance == null)
				{
					return;
				}
				if (value == null)
				{
					// A null value clears the parent. Unlike the named property setters, changing
					// User never calls EntityUpdated or Touch.
					Instance.Parent = null;
					return;
				}
				// The parent is reassigned only when it is absent or not Equal to the new value,
				// so setting the same user again leaves Instance.Parent as it is.
				if (Instance.Parent == null ||
					!Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}

		#region IDomainEntityWrapper Members
		
		public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}
		
		public static void AddEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings> entityLifecycleUpdatedMethod)
		{
				// Combine and Remove behave as for the other chains: duplicates run more than
				// once, and removing the last handler leaves null.
				EntityLifecycleUpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		
		public static void RemoveEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings> entityLifecycleUpdatedMethod)
		{
				EntityLifecycleUpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ActivityBacklogItemSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				// Runs every lifecycle handler with the session and this wrapper; does nothing
				// when none is registered.
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}
		
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Runs the same UpdatedMethod chain as EntityUpdated with the given property name, so
			// for this class the two calls have the same effect.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}
		
		#endregion IDomainEntityWrapper Members
	} // end ActivityBacklogItemSettings
} // end Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
