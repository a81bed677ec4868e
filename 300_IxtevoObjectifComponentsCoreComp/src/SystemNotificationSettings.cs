/*
 * Gives a typed view of a generic IDomainElement as a set of notification summary settings. Each
 * setting lives in the element's DomainElementProperties as a named row holding a long, bool,
 * DateTime or string. The wrapper's properties find that row by name, return a default when it is
 * absent, and create or change it on write. A setting write that creates a row or changes a value
 * reports the property name through EntityUpdated and then calls Instance.Touch. Validation,
 * update, save, delete and lifecycle hooks are static delegates, so a handler added once runs for
 * every wrapper of this type, and two owner properties share the element's single Parent.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

// DONOTTOUCH: Generated code file, namespace = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers"
namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
	/// <summary>
	/// The first attribute names IDomainElement, the type held in Instance; all state below is read
	/// from or written to that one element.
	/// </summary>
	[DomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
    public class SystemNotificationSettings : AbstractDomainEntityWrapper
	{
		#region DomainEntityWrapper

		/// <summary>
		/// Set only by the constructors, which reject null; it is passed as the first argument to
		/// every static hook.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The wrapped element; both constructors set it and nothing else in the class replaces it.
		/// </summary>
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

		/// <summary>
		/// Returns the raw element rather than the wrapper.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// These three flags read straight from Instance, unlike Id and Version, which check for a
		/// missing Instance first.
		/// </summary>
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
		/// Gets the domain element instance ID.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			// Yields 0 rather than throwing when there is no Instance; Version below follows the
			// same rule.
			get { return (Instance != null) ? Instance.Id : 0; }
		}

		/// <summary>
		/// Gets the domain element instance version.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version
		{
			get { return (Instance != null) ? Instance.Version : 0; }
		}

		/// <summary>
		/// Runs each registered validation handler in registration order with this wrapper's
		/// session and concatenates their messages into one string; with no handler registered the
		/// result is empty.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string result = string.Empty;

				// GetInvocationList splits the multicast delegate so that each handler's return
				// value is kept; invoking the delegate directly would keep only the last handler's
				// string.
				foreach (var invocation in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SystemNotificationSettings, string>>())
				{
					result += invocation(RiaSession, this) + ((string.IsNullOrEmpty(result)) ? "" : System.Environment.NewLine);
				}

				return result;
			}

			return string.Empty;
		}

		/// <summary>
		/// Static, so one chain of validation handlers is shared by all SystemNotificationSettings
		/// wrappers rather than held per instance.
		/// </summary>
		private static Func<RiaSession, SystemNotificationSettings, string> _validationMethod;

        public static Func<RiaSession, SystemNotificationSettings, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The private setter is reached only through the Add and Remove methods below, and it
			// stores the new chain with Interlocked.Exchange.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Appends a handler to the shared chain; adding the same handler twice makes it run twice,
		/// because delegate combination keeps duplicates.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, SystemNotificationSettings, string> validationMethod)
		{
			ValidationMethod += validationMethod;
		}

		/// <summary>
		/// Removes the last occurrence of the handler; removing one that is not registered leaves
		/// the chain unchanged, and removing the only handler sets the chain to null.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, SystemNotificationSettings, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}

		/// <summary>
		/// Every setting setter below calls this with the changed property's name before
		/// Instance.Touch, so handlers run after the new value is already stored on the row.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// Shared update handlers; EntityUpdated and InvokeUpdatedMethods both call this chain with
		/// the same arguments.
		/// </summary>
		private static Action<RiaSession, SystemNotificationSettings, string> _updatedMethod;

        public static Action<RiaSession, SystemNotificationSettings, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// Same effect as EntityUpdated, written with a null-conditional call.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}

		public static void AddUpdatedMethod(Action<RiaSession, SystemNotificationSettings, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, SystemNotificationSettings, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		/// <summary>
		/// Forwards a save to the shared SavedMethod chain, and does nothing when no handler is
		/// registered.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		private static Action<RiaSession, SystemNotificationSettings> _savedMethod;

        public static Action<RiaSession, SystemNotificationSettings> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<RiaSession, SystemNotificationSettings> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<RiaSession, SystemNotificationSettings> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		/// <summary>
		/// Forwards a delete to the shared DeletedMethod chain, and does nothing when no handler is
		/// registered.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		private static Action<RiaSession, SystemNotificationSettings> _deletedMethod;

        public static Action<RiaSession, SystemNotificationSettings> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<RiaSession, SystemNotificationSettings> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<RiaSession, SystemNotificationSettings> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		/// <summary>
		/// Shared handlers for lifecycle changes, invoked by EntityLifecycleUpdated below; they
		/// follow the same add, remove and exchange pattern as the other hooks.
		/// </summary>
		private static Action<RiaSession, SystemNotificationSettings> _entityLifecycleUpdatedMethod;

        public static Action<RiaSession, SystemNotificationSettings> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SystemNotificationSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SystemNotificationSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}

		/// <summary>
		/// Passes this wrapper and its session to every lifecycle handler, or does nothing if none
		/// is registered.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Gets or sets the Name on the underlying IDomainElement.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			// Name is stored directly on the element, not as a property row, so setting it calls
			// neither EntityUpdated nor Touch.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		/// <summary>
		/// Gets or sets the StereoType on the underlying IDomainElement.
		/// </summary>
		[Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public IStereoType StereoType
		{
			// Passed straight to the element; like Name, this setter raises no update hook.
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		/// <summary>
		/// Gets a list of AllProperties on the underlying IDomainElement.
		/// </summary>
		[Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			// A read-only view. Membership changes go through AddItemToAllProperties and
			// RemoveItemFromAllProperties, which forward to the element.
			get { return Instance.AllProperties; }
		}

		public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Creates a new element for a new settings object; a null session is rejected before any
		/// element is made.
		/// </summary>
		public SystemNotificationSettings(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			RiaSession = session;
			// The new element starts with no property rows, so every setting reads its default
			// until it is written.
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			// The string equals this class's namespace and name, stored on the element as its
			// SubtypeName.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SystemNotificationSettings";
		}

		/// <summary>
		/// Wraps an element that already exists. Both arguments are required, and a null raises
		/// ArgumentNullException naming that parameter.
		/// </summary>
		public SystemNotificationSettings(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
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
			// The element passes through EntityService.UnproxyEntity with the session before being
			// stored, so Instance need not be the same reference the caller passed in.
			Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}
		#endregion DomainEntityWrapper

		/// <summary>
		/// Gets or sets the GenerateSummaryInterval on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public long GenerateSummaryInterval
		{
			get
			{
				long result = 0;
				// Finds the row by exact, case-sensitive name; if several rows share the name,
				// FirstOrDefault takes the first.
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateSummaryInterval");
				// A missing row and a row without a long value both read as 0, so a stored 0
				// cannot be told apart from an unset value.
				if (prop != null)
				{
					if (prop.ValueAsLong.HasValue)
					{
						result = prop.ValueAsLong.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateSummaryInterval");

				// No row yet: a new IDomainElementProperty is built with this name.
				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "GenerateSummaryInterval";
					// The new row's DomainElement is set to Instance; this back reference is the
					// only link the setter itself makes between row and element.
					prop.DomainElement = Instance;
					prop.ValueAsLong = value;

					// In this branch the hook and Touch run even when the value equals the
					// getter's default; for example, writing 0 with no row still creates a row and
					// reports GenerateSummaryInterval.
					EntityUpdated("GenerateSummaryInterval");
					Instance.Touch();
					return;
				}

				// Lifted nullable comparison: a stored null against a new 0 counts as different,
				// so 0 is written and the hook fires. Equal values skip both the write and the
				// hook.
				if (prop.ValueAsLong != value)
				{
					prop.ValueAsLong = value;
					EntityUpdated("GenerateSummaryInterval");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Represents a value for <see cref="GenerateSummaryInterval"/>.
		/// </summary>
		public enum GenerateSummaryIntervals
		{
			/// <summary>
			/// These numbers are what GenerateSummaryInterval stores; Never is 0, which is also
			/// what the getter returns when no row exists.
			/// </summary>
			Never = 0,
			OncePerWeek = 1,
			OncePerDay = 2,
			TwicePerDay = 3,
			ThricePerDay = 4,
		}

		/// <summary>
		/// Gets <see cref="GenerateSummaryInterval"/> on the underlying <see cref="IDomainElement"/> as an enum.
		/// </summary>
		/// <returns>
		/// The current value, or <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SystemNotificationSettings.GenerateSummaryIntervals.Never"/> when the value is invalid.
		/// </returns>
		public GenerateSummaryIntervals GetGenerateSummaryInterval()
		{
			try
			{
				// Casting a long to this enum does not check the range in an unchecked context, so
				// a stored 7 comes back as (GenerateSummaryIntervals)7. The catch returns Never
				// only when reading GenerateSummaryInterval throws.
				return (Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SystemNotificationSettings.GenerateSummaryIntervals)GenerateSummaryInterval;
			}
			catch (Exception)
			{
				return Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SystemNotificationSettings.GenerateSummaryIntervals.Never;
			}
		}

		/// <summary>
		/// Sets <see cref="GenerateSummaryInterval"/> on the underlying <see cref="IDomainElement"/> using an enum value.
		/// </summary>
		/// <param name="intervalToSet">The value to set.</param>
		public void SetGenerateSummaryInterval(GenerateSummaryIntervals intervalToSet)
		{
			try
			{
				// Any exception from the setter is swallowed, including one thrown by a registered
				// update handler, so the caller cannot tell whether the write happened.
				GenerateSummaryInterval = (long)intervalToSet;
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Gets or sets the LastGeneratedSummary on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public DateTime? LastGeneratedSummary
		{
			get
			{
				// Unlike the numeric and flag settings, this one keeps null as its default: a
				// missing row or a row without a date reads as null.
				DateTime? result = null;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LastGeneratedSummary");
				if (prop != null)
				{
					if (prop.ValueAsDateTime.HasValue)
					{
						result = prop.ValueAsDateTime;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LastGeneratedSummary");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "LastGeneratedSummary";
					prop.DomainElement = Instance;
					prop.ValueAsDateTime = value;

					EntityUpdated("LastGeneratedSummary");
					Instance.Touch();
					return;
				}

				// Two nulls compare equal, so clearing a timestamp that is already empty changes
				// nothing and fires no hook.
				if (prop.ValueAsDateTime != value)
				{
					prop.ValueAsDateTime = value;
					EntityUpdated("LastGeneratedSummary");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the GenerateLinkAttachmentsForSharedElements on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool GenerateLinkAttachmentsForSharedElements
		{
			get
			{
				// The bool settings share this pattern: false for a missing row or null value, and
				// a lifted comparison on write, so writing false over a stored null still stores
				// false and fires the hook.
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateLinkAttachmentsForSharedElements");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateLinkAttachmentsForSharedElements");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "GenerateLinkAttachmentsForSharedElements";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("GenerateLinkAttachmentsForSharedElements");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("GenerateLinkAttachmentsForSharedElements");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the GenerateHyperlinksForSharedElements on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool GenerateHyperlinksForSharedElements
		{
			get
			{
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateHyperlinksForSharedElements");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateHyperlinksForSharedElements");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "GenerateHyperlinksForSharedElements";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("GenerateHyperlinksForSharedElements");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("GenerateHyperlinksForSharedElements");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the GenerateReplyLinksToEditors on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool GenerateReplyLinksToEditors
		{
			get
			{
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateReplyLinksToEditors");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				// The name literal appears in the getter lookup, the setter lookup, the new row's
				// name and the hook argument; all four must match or reads and writes will use
				// different rows.
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateReplyLinksToEditors");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "GenerateReplyLinksToEditors";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("GenerateReplyLinksToEditors");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("GenerateReplyLinksToEditors");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the SendNotificationsImmediatelyByMail on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool SendNotificationsImmediatelyByMail
		{
			get
			{
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendNotificationsImmediatelyByMail");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendNotificationsImmediatelyByMail");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "SendNotificationsImmediatelyByMail";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("SendNotificationsImmediatelyByMail");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("SendNotificationsImmediatelyByMail");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the GenerateOnlyUnreadNotificationsIntoSummary on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool GenerateOnlyUnreadNotificationsIntoSummary
		{
			get
			{
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateOnlyUnreadNotificationsIntoSummary");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GenerateOnlyUnreadNotificationsIntoSummary");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "GenerateOnlyUnreadNotificationsIntoSummary";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("GenerateOnlyUnreadNotificationsIntoSummary");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("GenerateOnlyUnreadNotificationsIntoSummary");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the Owner on the underlying IDomainElement.
		/// </summary>
		/// <remarks>
		/// The value must be of type: <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser"/>.
		/// </remarks>
		[Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser DatabaseUser
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				// Owner is the element's Parent, which GetParentAs reads as a DatabaseUser;
				// ProjectGroup below reads and writes the same Parent.
				return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser>();
			}
			set
			{
				if (Instance == null)
				{
					return;
				}

				// A null value clears Parent whatever it held, including a ProjectGroup set
				// through the other owner property.
				if (value == null)
				{
					Instance.Parent = null;
					return;
				}

				// Parent is reassigned only when it is empty or not Equals to the new user; unlike
				// the settings, this raises no EntityUpdated and calls no Touch.
				if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the DashBoardItemUuids on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public string DashBoardItemUuids
		{
			get
			{
				// A missing row or a null string reads as an empty string, never as null.
				string result = "";
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardItemUuids");
				if (prop != null)
				{
					if (prop.ValueAsString != null)
					{
						result = prop.ValueAsString;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardItemUuids");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "DashBoardItemUuids";
					prop.DomainElement = Instance;
					prop.ValueAsString = value;

					EntityUpdated("DashBoardItemUuids");
					Instance.Touch();
					return;
				}

				// String inequality here is ordinal, and a stored null differs from a new empty
				// string, so writing an empty string over null stores it and fires the hook.
				if (prop.ValueAsString != value)
				{
					prop.ValueAsString = value;
					EntityUpdated("DashBoardItemUuids");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the SendSummaryOnlyWithExistingSystemNotification on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool SendSummaryOnlyWithExistingSystemNotification
		{
			get
			{
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendSummaryOnlyWithExistingSystemNotification");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendSummaryOnlyWithExistingSystemNotification");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "SendSummaryOnlyWithExistingSystemNotification";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("SendSummaryOnlyWithExistingSystemNotification");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("SendSummaryOnlyWithExistingSystemNotification");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the SendOnMondays on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool SendOnMondays
		{
			// Each of the seven day flags below is its own row; nothing here checks them against
			// GenerateSummaryInterval or against each other.
			get
			{
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnMondays");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnMondays");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "SendOnMondays";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("SendOnMondays");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("SendOnMondays");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the SendOnTuesdays on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool SendOnTuesdays
		{
			get
			{
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnTuesdays");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnTuesdays");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "SendOnTuesdays";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("SendOnTuesdays");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("SendOnTuesdays");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the SendOnWednesdays on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool SendOnWednesdays
		{
			get
			{
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnWednesdays");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnWednesdays");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "SendOnWednesdays";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("SendOnWednesdays");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("SendOnWednesdays");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the SendOnThursdays on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool SendOnThursdays
		{
			get
			{
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnThursdays");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnThursdays");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "SendOnThursdays";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("SendOnThursdays");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("SendOnThursdays");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the SendOnFridays on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool SendOnFridays
		{
			get
			{
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnFridays");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnFridays");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "SendOnFridays";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("SendOnFridays");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("SendOnFridays");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the SendOnSaturdays on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool SendOnSaturdays
		{
			get
			{
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnSaturdays");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnSaturdays");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "SendOnSaturdays";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("SendOnSaturdays");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("SendOnSaturdays");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the SendOnSundays on the underlying IDomainElement.
		/// </summary>
		[DomainElementProperty]
		public bool SendOnSundays
		{
			get
			{
				bool result = false;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnSundays");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue)
					{
						result = prop.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SendOnSundays");

				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "SendOnSundays";
					prop.DomainElement = Instance;
					prop.ValueAsBool = value;

					EntityUpdated("SendOnSundays");
					Instance.Touch();
					return;
				}

				if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					EntityUpdated("SendOnSundays");
					Instance.Touch();
				}

			}
		}

		/// <summary>
		/// Gets or sets the Owner on the underlying IDomainElement.
		/// </summary>
		/// <remarks>
		/// The value must be of type: <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup"/>.
		/// </remarks>
		[Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup ProjectGroup
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				// Reads the same Parent as DatabaseUser, but asks GetParentAs for a ProjectGroup.
				return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup>();
			}
			set
			{
				if (Instance == null)
				{
					return;
				}

				// As with DatabaseUser, null clears the shared Parent.
				if (value == null)
				{
					Instance.Parent = null;
					return;
				}

				// Assigning a ProjectGroup replaces any DatabaseUser owner because both use
				// Parent; Equals decides whether the assignment is skipped.
				if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}
	}
}
