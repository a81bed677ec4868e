/*
 * Presents a generic domain element as a ReqIF export settings entity. Id, Version, Name,
 * StereoType and AllProperties pass straight through to the wrapped element. LastDirectory and the
 * UUID fields are kept as named string records in the element's DomainElementProperties, and
 * DatabaseUser maps to the element's Parent. Lifecycle calls from the framework (Validate,
 * EntityUpdated, EntitySaved, EntityDeleted, EntityLifecycleUpdated) are forwarded to static
 * delegates, which any code can register through the paired Add/Remove methods. Those delegates
 * are shared by every instance and receive the session captured at construction.
 */
#pragma warning disable 1591 // missing xml comments
#pragma warning disable 1587 // XML comment is not placed on a valid code element

using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Threading;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers
{
	[DomainEntityWrapper(typeof(IDomainElement))]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
	[RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]
	public class ReqIfExportSettings : AbstractDomainEntityWrapper
	{
		// Session passed to all subscribers
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Assigned only in the two constructors, both of which store a non-null element, so the
		/// members below can read it directly.
		/// </summary>
		public IDomainElement Instance { get; private set; }
		public override object GetInstance( )
		{
			return Instance;
		}

		// Entity Instance's Reflected Properties

		public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }


		public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }


		public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }


		/// <summary>
		/// Falls back to 0 when no element is wrapped, rather than throwing.
		/// </summary>
		[DomainElementInstanceProperty]
		public Int64 Id { get { return Instance == null ? 0 : Instance.Id; } }

		[DomainElementInstanceProperty]
		public Int64 Version { get { return Instance == null ? 0 : Instance.Version; } }
		/// <summary>
		/// Returns the empty string when no validator is registered. Otherwise it joins the
		/// validators' messages with newlines, in registration order.
		/// </summary>
		public override string Validate()
		{
			// Allow custom code to perform additional validation logic.
			if(ValidationMethod != null)
			{
				string result = string.Empty;
				// Each subscriber is called on its own because invoking a multicast Func directly
				// returns only the last subscriber's result. GetInvocationList also gives a
				// snapshot, so handlers added or removed during the loop do not affect this pass.
				foreach(Func<RiaSession, ReqIfExportSettings,
					string> subscriber
						in ValidationMethod.GetInvocationList().Cast<
						Func<RiaSession, ReqIfExportSettings,
						string>>())
				{
					// A newline is added only once something has been collected. For validators
					// returning "A", "" and "B", the result becomes "A", then "A" plus a newline,
					// then "A", newline, newline, "B". For "" then "B", the result is just "B".
					result += (string.IsNullOrEmpty(result) ?
						"" : Environment.NewLine) +
						subscriber(RiaSession, this);
				}
				return result;
			}
			return string.Empty;
		}

		// OnValidation Subscription Handler
		public static Func<RiaSession, ReqIfExportSettings, string>
			ValidationMethod
		{
			get { return _validationMethod; }
			private set
			{
				// Stores the combined delegate atomically. The Add/Remove methods compute the new
				// value from the current one with += or -=.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		private static Func<RiaSession, ReqIfExportSettings, string>
			_validationMethod;

		// Enables subscribers to add validation logic

		public static void
			AddValidationMethod(Func<RiaSession,
			ReqIfExportSettings, string> validationMethod)
		{
			// Delegate combination appends to the invocation list, so registering the same handler
			// twice makes it run twice per validation.
			ValidationMethod += validationMethod;
		}

		// Enables subscribers to remove validation logic
		public static void
			RemoveValidationMethod(Func<RiaSession,
			ReqIfExportSettings, string> validationMethod)
		{
			// Removes the last matching registration. If the handler is not registered, the list
			// is unchanged. Removing the only handler leaves the property null, which Validate
			// treats as "no validators".
			ValidationMethod -= validationMethod;
		}

		/// <summary>
		/// Called by the property setters below after a stored value changes, with the property
		/// name as the third argument. Does nothing when no handler is registered.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			// Use .Net2.0 style for compatibility with FxCop
			if(UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		// Property Updated Subscription Handler
		public static Action<RiaSession, ReqIfExportSettings, string>
			UpdatedMethod
		{
			// Same shared, atomically replaced delegate storage as the validation handler, and it
			// is read by both EntityUpdated and InvokeUpdatedMethods.
			get { return _updatedMethod; }
			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		private static Action<RiaSession, ReqIfExportSettings, string>
			_updatedMethod;

		// Enables subscribers to add custom property update logic
		public static void
			AddUpdatedMethod(Action<RiaSession,
			ReqIfExportSettings, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		// Enables subscribers to remove custom property update logic
		public static void
			RemoveUpdatedMethod(Action<RiaSession,
			ReqIfExportSettings, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		/// <summary>
		/// Forwards the save notification to every registered save handler, along with this
		/// wrapper's session.
		/// </summary>
		public override void EntitySaved()
		{
			// Use .Net2.0 style for compatibility with FxCop
			if(SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		// Saved Subscription Handler
		public static Action<RiaSession, ReqIfExportSettings>
			SavedMethod
		{
			get { return _savedMethod; }
			private set
			{
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		private static Action<RiaSession, ReqIfExportSettings>
			_savedMethod;

		// Enables subscribers to add custom save logic
		public static void
			AddSavedMethod(Action<RiaSession, 
			ReqIfExportSettings> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		// Enables subscribers to remove custom save logic
		public static void
			RemoveSavedMethod(Action<RiaSession, 
			ReqIfExportSettings> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		/// <summary>
		/// Forwards the delete notification. Handlers get the wrapper itself and can still read its
		/// element.
		/// </summary>
		public override void EntityDeleted()
		{
			// Use .Net2.0 style for compatibility with FxCop
			if(DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		// Deleted Subscription Handler
		public static Action<RiaSession, ReqIfExportSettings>
			DeletedMethod
		{
			get { return _deletedMethod; }
			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		private static Action<RiaSession, ReqIfExportSettings>
			_deletedMethod;

		// Enables subscribers to add custom delete logic
		public static void
			AddDeletedMethod(Action<RiaSession,
			ReqIfExportSettings> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		// Enables subscribers to remove custom delete logic
		public static void
			RemoveDeletedMethod(Action<RiaSession,
			ReqIfExportSettings> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}
		
		/// <summary>
		/// Direct pass-through to the element. Unlike the stored string properties, this setter
		/// does not call EntityUpdated or Touch.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return Instance.Name;
			}
			set
			{
				Instance.Name = value;
			}
		}
		
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get
			{
				return Instance.StereoType;
			}
			set
			{
				Instance.StereoType = value;
			}
		}
		
		/// <summary>
		/// The collection is read-only, so changes must go through the Add/Remove methods that
		/// follow, which delegate to the element.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}
		
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
		
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}


		// Custom implementation to support entity injection use cases
		public ReqIfExportSettings(RiaSession session)
		{
			if(session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			
			RiaSession = session;
			// A fresh element is created for the new settings object and tagged with this
			// wrapper's full type name as its SubtypeName.
			Instance = new IDomainElement();
			Instance.SubtypeName =
				"Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExportSettings";
		}

		// Constructor that ensures both parameters are not null
		public ReqIfExportSettings(RiaSession session, 
			IDomainElement instance)
		{
			if(session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			if(instance == null)
			{
				throw new System.ArgumentNullException("instance");
			}

			RiaSession = session;
			// Keeps whatever EntityService.UnproxyEntity returns for the given element, not
			// necessarily the reference passed in.
			Instance = EntityService.UnproxyEntity<IDomainElement>(
				session, instance);
		}
		
		/// <summary>
		/// The value lives in the first property record whose PropertyName is exactly
		/// "LastDirectory". The getter returns "" both when no record exists and when its value is
		/// null, so callers never get null.
		/// </summary>
		[DomainElementProperty]
		public string LastDirectory
		{
			get
			{
				string result = "";
				var LastDirectoryDomainElementProperty =
					Instance.DomainElementProperties.
					FirstOrDefault(p => p.PropertyName == "LastDirectory");
				if(LastDirectoryDomainElementProperty != null &&
					LastDirectoryDomainElementProperty.ValueAsString != null)
				{
					result =
						LastDirectoryDomainElementProperty.ValueAsString;
				}
				return result;
			}
			set
			{
				var LastDirectoryDomainElementProperty =
					Instance.DomainElementProperties.
					FirstOrDefault(p => p.PropertyName == "LastDirectory");
				// With no record yet, a new one is created, pointed back at the element and
				// filled, and the update is always signalled, even when the value is null or
				// empty. Setting null this way creates a record, yet the getter still reports "".
				if(LastDirectoryDomainElementProperty == null)
				{
					// Create the new property value and
					// assign the value
					LastDirectoryDomainElementProperty =
						new Ixtevo.Objectif.Components.EntityComponent.
						Entities.IDomainElementProperty();
					LastDirectoryDomainElementProperty.PropertyName =
						"LastDirectory";
					LastDirectoryDomainElementProperty.DomainElement =
						Instance;
					LastDirectoryDomainElementProperty.ValueAsString =
						value;
					EntityUpdated("LastDirectory");
					Instance.Touch();
				}
				else
				{
					// An existing record is rewritten only when the string differs. Setting "x"
					// over "x" raises nothing, while "y" over "x" stores "y", calls
					// EntityUpdated("LastDirectory"), then Touch.
					if(LastDirectoryDomainElementProperty.
						ValueAsString != value)
					{
						LastDirectoryDomainElementProperty.ValueAsString =
							value;
						EntityUpdated("LastDirectory");
						Instance.Touch();
					}
				}
			}
		}
		#region Remove Entity Identifier Ripple Logic

		/// <summary>
		/// Handlers run by EntityLifecycleUpdated. They use the same shared, atomically replaced
		/// storage pattern as the other subscription properties.
		/// </summary>
		public static Action<RiaSession, ReqIfExportSettings>
			EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set
			{
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}
		
		private static Action<RiaSession, ReqIfExportSettings>
			_entityLifecycleUpdatedMethod;

		// Enables subscribers to add custom entity lifecycle update logic
		public static void
			AddEntityLifecycleUpdatedMethod(Action<RiaSession,
			ReqIfExportSettings>
			entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}

		// Enables subscribers to remove custom entity lifecycle update logic
		public static void 
			RemoveEntityLifecycleUpdatedMethod(Action<RiaSession,
			ReqIfExportSettings>
			entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}		
		
		/// <summary>
		/// Does nothing when no lifecycle handler is registered. Otherwise it passes this wrapper
		/// and its session.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			// Use .Net2.0 style for compatibility with FxCop
			if(EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}
		#endregion

		/// <summary>
		/// Performs the same dispatch as EntityUpdated, so framework code can raise the updated
		/// handlers for a given property name without going through a setter.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if(UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		
		/// <summary>
		/// Follows the same name-keyed storage as LastDirectory, under the key
		/// "ReqIfExchangePackageUuid". The attribute marks the stored string as an identifier
		/// reference to an IPackage.
		/// </summary>
		[DomainElementProperty]
		[RemovableEntityIdentifierReference(
			typeof(IPackage), false, false)]
		public string ReqIfExchangePackageUuid
		{
			get
			{
				string result = "";
				var ReqIfExchangePackageUuidDomainElementProperty =
					Instance.DomainElementProperties.
					FirstOrDefault(p => p.PropertyName ==
					"ReqIfExchangePackageUuid");
				if(ReqIfExchangePackageUuidDomainElementProperty != null
					&&
					ReqIfExchangePackageUuidDomainElementProperty.
					ValueAsString != null)
				{
					result =
						ReqIfExchangePackageUuidDomainElementProperty.
						ValueAsString;
				}
				return result;
			}
			set
			{
				var ReqIfExchangePackageUuidDomainElementProperty =
					Instance.DomainElementProperties.
					FirstOrDefault(p => p.PropertyName ==
					"ReqIfExchangePackageUuid");
				// A first assignment always creates the record and signals the update. Later
				// assignments signal only when the stored string actually changes.
				if(ReqIfExchangePackageUuidDomainElementProperty == null)
				{
					// Create the new property value and
					// assign the value
					ReqIfExchangePackageUuidDomainElementProperty =
						new Ixtevo.Objectif.Components.EntityComponent.
						Entities.IDomainElementProperty();
					ReqIfExchangePackageUuidDomainElementProperty.
						PropertyName = "ReqIfExchangePackageUuid";
					ReqIfExchangePackageUuidDomainElementProperty.
						DomainElement = Instance;
					ReqIfExchangePackageUuidDomainElementProperty.
						ValueAsString = value;
					EntityUpdated("ReqIfExchangePackageUuid");
					Instance.Touch();
				}
				else
				{
					if(ReqIfExchangePackageUuidDomainElementProperty.
						ValueAsString != value)
					{
						ReqIfExchangePackageUuidDomainElementProperty.
							ValueAsString = value;
						EntityUpdated("ReqIfExchangePackageUuid");
						Instance.Touch();
					}
				}
			}
		}
		
		/// <summary>
		/// Stored under "SelectedReqIfExchangeUuid", and its attribute links the string to
		/// ReqIfExchange domain elements. If several records share the name, only the first is ever
		/// read or written.
		/// </summary>
		[DomainElementProperty]
		[RemovableEntityIdentifierReference(
			typeof(IDomainElement), typeof(ReqIfExchange), false, false)]
		public string SelectedReqIfExchangeUuid
		{
			get
			{
				string result = "";
				var SelectedReqIfExchangeUuidDomainElementProperty =
					Instance.DomainElementProperties.
					FirstOrDefault(p => p.PropertyName ==
					"SelectedReqIfExchangeUuid");
				if(SelectedReqIfExchangeUuidDomainElementProperty != null
					&&
					SelectedReqIfExchangeUuidDomainElementProperty.
					ValueAsString != null)
				{
					result =
						SelectedReqIfExchangeUuidDomainElementProperty.
						ValueAsString;
				}
				return result;
			}
			set
			{
				var SelectedReqIfExchangeUuidDomainElementProperty =
					Instance.DomainElementProperties.
					FirstOrDefault(p => p.PropertyName ==
					"SelectedReqIfExchangeUuid");
				// Creation path: the new record gets the name, the element as its owner and the
				// value before EntityUpdated and Touch run, so handlers already see the new value.
				if(SelectedReqIfExchangeUuidDomainElementProperty == null)
				{
					// Create the new property value and
					// assign the value
					SelectedReqIfExchangeUuidDomainElementProperty =
						new Ixtevo.Objectif.Components.EntityComponent.
						Entities.IDomainElementProperty();
					SelectedReqIfExchangeUuidDomainElementProperty.
						PropertyName = "SelectedReqIfExchangeUuid";
					SelectedReqIfExchangeUuidDomainElementProperty.
						DomainElement = Instance;
					SelectedReqIfExchangeUuidDomainElementProperty.
						ValueAsString = value;
					EntityUpdated("SelectedReqIfExchangeUuid");
					Instance.Touch();
				}
				else
				{
					if(SelectedReqIfExchangeUuidDomainElementProperty.
						ValueAsString != value)
					{
						SelectedReqIfExchangeUuidDomainElementProperty.
							ValueAsString = value;
						EntityUpdated("SelectedReqIfExchangeUuid");
						Instance.Touch();
					}
				}
			}
		}
		
		/// <summary>
		/// Stored under "SelectedMappingUuid" with the same read fallback to "" and change-only
		/// signalling. The attribute ties it to ReqIfMapping domain elements.
		/// </summary>
		[DomainElementProperty]
		[RemovableEntityIdentifierReference(
			typeof(IDomainElement), typeof(ReqIfMapping), false, false)]
		public string SelectedMappingUuid
		{
			get
			{
				string result = "";
				var SelectedMappingUuidDomainElementProperty =
					Instance.DomainElementProperties.
					FirstOrDefault(p => p.PropertyName ==
					"SelectedMappingUuid");
				if(SelectedMappingUuidDomainElementProperty != null
					&&
					SelectedMappingUuidDomainElementProperty.
					ValueAsString != null)
				{
					result =
						SelectedMappingUuidDomainElementProperty.
						ValueAsString;
				}
				return result;
			}
			set
			{
				var SelectedMappingUuidDomainElementProperty =
					Instance.DomainElementProperties.
					FirstOrDefault(p => p.PropertyName ==
					"SelectedMappingUuid");
				// The key string is written out here and in both lookups, and it must match
				// exactly, because the lookups compare names case-sensitively.
				if(SelectedMappingUuidDomainElementProperty == null)
				{
					// Create the new property value and
					// assign the value
					SelectedMappingUuidDomainElementProperty =
						new Ixtevo.Objectif.Components.EntityComponent.
						Entities.IDomainElementProperty();
					SelectedMappingUuidDomainElementProperty.
						PropertyName = "SelectedMappingUuid";
					SelectedMappingUuidDomainElementProperty.
						DomainElement = Instance;
					SelectedMappingUuidDomainElementProperty.
						ValueAsString = value;
					EntityUpdated("SelectedMappingUuid");
					Instance.Touch();
				}
				else
				{
					if(SelectedMappingUuidDomainElementProperty.
						ValueAsString != value)
					{
						SelectedMappingUuidDomainElementProperty.
							ValueAsString = value;
						EntityUpdated("SelectedMappingUuid");
						Instance.Touch();
					}
				}
			}
		}
		
		/// <summary>
		/// Backed by the element's Parent rather than a property record. The getter returns the
		/// parent as a DatabaseUser through GetParentAs.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.
			Entities.DatabaseUser DatabaseUser
		{
			get
			{
				if(null == Instance)
				{ // Don't update if this wrapper instance is null
					return null;
				}

				// getter implementation
				return Instance.GetParentAs<
					Ixtevo.Objectif.Components.EntityComponent.
					Entities.DatabaseUser>();
			}
			set
			{
				// Without a wrapped element, both the getter and the setter quietly do nothing.
				if(null == Instance)
				{ // Don't update if this wrapper instance is null
					return;
				}
			
				// setter implementation
				if(null == value)
				{
					// Assigning null always clears the parent. A non-null value is written only
					// when there is no parent or the current one is not equal to it.
					Instance.Parent = null;
				}
				else if(null == Instance.Parent ||
					!Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}
		
		
		/// <summary>
		/// Stored under "ProjectUuid" with the same lookup, "" fallback and change-only update as
		/// the other string fields. Its reference attribute points at Project and sets its last
		/// flag to true.
		/// </summary>
		[DomainElementProperty]
		[RemovableEntityIdentifierReference(
			typeof(Project), false, true)]
		public string ProjectUuid
		{
			get
			{
				string result = "";
				var ProjectUuidDomainElementProperty =
					Instance.DomainElementProperties.
					FirstOrDefault(p => p.PropertyName ==
					"ProjectUuid");
				if(ProjectUuidDomainElementProperty != null
					&&
					ProjectUuidDomainElementProperty.
					ValueAsString != null)
				{
					result =
						ProjectUuidDomainElementProperty.
						ValueAsString;
				}
				return result;
			}
			set
			{
				var ProjectUuidDomainElementProperty =
					Instance.DomainElementProperties.
					FirstOrDefault(p => p.PropertyName ==
					"ProjectUuid");
				if(ProjectUuidDomainElementProperty == null)
				{
					// Create the new property value and
					// assign the value
					ProjectUuidDomainElementProperty =
						new Ixtevo.Objectif.Components.EntityComponent.
						Entities.IDomainElementProperty();
					ProjectUuidDomainElementProperty.
						PropertyName = "ProjectUuid";
					ProjectUuidDomainElementProperty.
						DomainElement = Instance;
					ProjectUuidDomainElementProperty.
						ValueAsString = value;
					EntityUpdated("ProjectUuid");
					Instance.Touch();
				}
				else
				{
					// Because the comparison is string inequality, changing only the letter case
					// of the UUID still counts as a change and raises
					// EntityUpdated("ProjectUuid").
					if(ProjectUuidDomainElementProperty.
						ValueAsString != value)
					{
						ProjectUuidDomainElementProperty.
							ValueAsString = value;
						EntityUpdated("ProjectUuid");
						Instance.Touch();
					}
				}
			}
		}
		
	}
}
