/*
 * ProfileSettings exposes one generic IDomainElement entity as a typed settings object, and every
 * piece of its state lives on that wrapped instance. Name, StereoType and AllProperties pass
 * straight through to the instance. ProfileUuid, Layout, WebLayout and TabletLayout are stored as
 * named IDomainElementProperty rows looked up by PropertyName. ProjectSettings and
 * OrganizationSettings both read and write the instance's single Parent, filtered by the parent's
 * SubtypeName. The lifecycle overrides call static delegate chains that are shared by every
 * ProfileSettings object and registered through the Add/Remove methods, and a setter that changes
 * a stored value calls EntityUpdated before Instance.Touch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
	[DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
	[RemovableEntity(RemovableEntityKind.UserSetting, SemanticElementReferenceKind.ForeignKey)]
	public class ProfileSettings : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Set once by a constructor and handed to every handler and to each parent wrapper the
		/// getters build.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		
		/// <summary>
		/// The wrapped entity. Both constructors set it to a non-null value, and every property
		/// below reads or writes through it.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }
		
		public override object GetInstance () 
		{
			return Instance;
		}
		
		/// <summary>
		/// The state flags come straight from Instance. Unlike Id and Version, they have no null
		/// check.
		/// </summary>
		public override bool IsEntityTransient
		{
			get
			{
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
		
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// Returns 0 rather than throwing when there is no instance.
				return (Instance == null ? 0 : Instance.Id);
			}
		}
		
		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				return (Instance == null ? 0 : Instance.Version);
			}
		}

		/// <summary>
		/// Joins the text from each registered validator in registration order. A newline goes in
		/// only once the result so far is non-empty. Example: handlers returning "", "A", "B" give
		/// "" then "A" then "A\nB", while "A" then "" gives "A\n". With no handlers the result is
		/// string.Empty.
		/// </summary>
		public override string Validate ()
		{
			if (ValidationMethod != null)
			{
				var result = string.Empty;
				// GetInvocationList is needed to collect every handler's return value, because
				// invoking a multicast Func directly yields only the last handler's result.
				foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ProfileSettings, string>>())
				{
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
				}
				return result;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// A static field, so handlers registered here apply to every ProfileSettings object in the
		/// process, not to one entity.
		/// </summary>
		private static Func<RiaSession, ProfileSettings, string> _validationMethod;
		
		public static Func<RiaSession, ProfileSettings, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}

			// The private setter keeps changes going through Add/Remove, and Interlocked.Exchange
			// publishes the new chain reference atomically.
			private set
			{
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Delegate.Combine appends to the end of the chain, so handlers run in registration order.
		/// Combining onto null yields the handler itself, and adding the same handler twice makes
		/// it run twice.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, ProfileSettings, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, ProfileSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Delegate.Remove drops the last matching occurrence and leaves the chain unchanged if the
		/// handler is absent. Removing the only handler leaves null, which the callers treat as "no
		/// handlers".
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, ProfileSettings, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, ProfileSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Forwards the changed property name to every registered update handler. It does nothing
		/// when none are registered.
		/// </summary>
		public override void EntityUpdated (string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
		
		/// <summary>
		/// The updated, saved, deleted and lifecycle chains below all follow the same static field,
		/// atomic private setter and Add/Remove pattern as the validation chain.
		/// </summary>
		private static Action<RiaSession, ProfileSettings, string> _updatedMethod;
		
		public static Action<RiaSession, ProfileSettings, string> UpdatedMethod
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

		public static void AddUpdatedMethod(Action<RiaSession, ProfileSettings, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ProfileSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ProfileSettings, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ProfileSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Runs the saved handlers with this wrapper and its session. It is a no-op when the chain
		/// is null.
		/// </summary>
		public override void EntitySaved ()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}
		
		private static Action<RiaSession, ProfileSettings> _savedMethod;
		
		public static Action<RiaSession, ProfileSettings> SavedMethod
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

		public static void AddSavedMethod(Action<RiaSession, ProfileSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ProfileSettings>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, ProfileSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ProfileSettings>)Delegate.Remove(SavedMethod, savedMethod);
		}		
		
		/// <summary>
		/// Runs the deleted handlers the same way.
		/// </summary>
		public override void EntityDeleted ()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}
		
		private static Action<RiaSession, ProfileSettings> _deletedMethod;
		
		public static Action<RiaSession, ProfileSettings> DeletedMethod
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

		public static void AddDeletedMethod(Action<RiaSession, ProfileSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ProfileSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ProfileSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ProfileSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
		}			

		/// <summary>
		/// Writes straight to Instance without calling EntityUpdated or Touch, unlike the stored
		/// string properties further down.
		/// </summary>
		[DomainElementInstanceProperty]
		public System.String Name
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
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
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
		/// A read-only view, so callers change the set through AddItemToAllProperties and
		/// RemoveItemFromAllProperties, which forward to Instance.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}
		
		public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) 
		{ 
			Instance.AddItemToAllProperties(item);
		}
		
		public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) 
		{ 
			Instance.RemoveItemFromAllProperties(item);
		}

		
		/// <summary>
		/// Creates a fresh entity and stamps it with this class's full name as SubtypeName. Other
		/// code uses that exact string to recognise ProfileSettings entities, so the literal must
		/// match the type name.
		/// </summary>
		public ProfileSettings(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProfileSettings";
		}
		

		/// <summary>
		/// Wraps an existing entity and leaves its SubtypeName as it is. It rejects a null session
		/// or instance before storing the result of EntityService.UnproxyEntity.
		/// </summary>
		public ProfileSettings(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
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
			Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}

		[DomainElementProperty]
		[RemovableEntityIdentifierReference(typeof(Profile), false, true)]
		public string ProfileUuid
		{
			// Returns the first "ProfileUuid" row's value. A missing row and a null value both
			// come back as "".
			get
			{
				var result = "";
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProfileUuid");
				if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
				{
					result = domainElementProperty.ValueAsString;
				}
				return result;
			}
			// When no row exists, it creates one linked to Instance through DomainElement and
			// always reports the change, even for a null or empty value. An existing row is
			// changed and reported only when the value differs. Example: setting "x" twice fires
			// one update.
			set
			{
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProfileUuid");
				if (domainElementProperty == null)
				{
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "ProfileUuid";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsString = value;
					// Handlers are told about the change before the instance is touched.
					EntityUpdated("ProfileUuid");
					Instance.Touch();
				}
				else if (domainElementProperty.ValueAsString != value)
				{
					domainElementProperty.ValueAsString = value;
					EntityUpdated("ProfileUuid");
					Instance.Touch();
				}
			}
		}
		/// <summary>
		/// Stored and reported exactly like ProfileUuid, under the row name "Layout".
		/// </summary>
		[DomainElementProperty]
		public string Layout
		{
			get
			{
				var result = "";
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Layout");
				if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
				{
					result = domainElementProperty.ValueAsString;
				}
				return result;
			}
			set
			{
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Layout");
				if (domainElementProperty == null)
				{
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "Layout";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsString = value;
					EntityUpdated("Layout");
					Instance.Touch();
				}
				else if (domainElementProperty.ValueAsString != value)
				{
					domainElementProperty.ValueAsString = value;
					EntityUpdated("Layout");
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Each read builds a new wrapper over the parent, and only when the parent's SubtypeName
		/// names ProjectSettings. Any other parent, including an OrganizationSettings one, yields
		/// null.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProjectSettings")]
		public virtual ProjectSettings ProjectSettings
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				var parentInstance = Instance.GetParentAs<IDomainElement>();
				if (parentInstance != null && parentInstance.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProjectSettings")
				{
					return new Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProjectSettings(RiaSession, parentInstance);
				}
				return null;
			}

			// Parent is shared with OrganizationSettings, so assigning here replaces any
			// organization owner, and assigning null clears whichever owner was set.
			set
			{
				if (Instance == null)
				{
					return;
				}
				if (value == null)
				{
					Instance.Parent = null;
					return;
				}
				// Skips the assignment when the parent is already this entity.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}
		/// <summary>
		/// Same stored-row pattern as ProfileUuid, under "WebLayout".
		/// </summary>
		[DomainElementProperty]
		public string WebLayout
		{
			get
			{
				var result = "";
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebLayout");
				if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
				{
					result = domainElementProperty.ValueAsString;
				}
				return result;
			}
			set
			{
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebLayout");
				if (domainElementProperty == null)
				{
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "WebLayout";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsString = value;
					EntityUpdated("WebLayout");
					Instance.Touch();
				}
				else if (domainElementProperty.ValueAsString != value)
				{
					domainElementProperty.ValueAsString = value;
					EntityUpdated("WebLayout");
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Mirrors ProjectSettings but matches parents whose SubtypeName names
		/// OrganizationSettings. It writes the same Parent field.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings")]
		public virtual OrganizationSettings OrganizationSettings
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				var parentInstance = Instance.GetParentAs<IDomainElement>();
				if (parentInstance != null && parentInstance.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings")
				{
					return new Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings(RiaSession, parentInstance);
				}
				return null;
			}

			set
			{
				if (Instance == null)
				{
					return;
				}
				if (value == null)
				{
					Instance.Parent = null;
					return;
				}
				if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}
		/// <summary>
		/// Same stored-row pattern as ProfileUuid, under "TabletLayout".
		/// </summary>
		[DomainElementProperty]
		public string TabletLayout
		{
			get
			{
				var result = "";
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TabletLayout");
				if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
				{
					result = domainElementProperty.ValueAsString;
				}
				return result;
			}
			set
			{
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TabletLayout");
				if (domainElementProperty == null)
				{
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "TabletLayout";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsString = value;
					EntityUpdated("TabletLayout");
					Instance.Touch();
				}
				else if (domainElementProperty.ValueAsString != value)
				{
					domainElementProperty.ValueAsString = value;
					EntityUpdated("TabletLayout");
					Instance.Touch();
				}
			}
		}

		private static Action<RiaSession, ProfileSettings> _entityLifecycleUpdatedMethod;
		
		public static Action<RiaSession, ProfileSettings> EntityLifecycleUpdatedMethod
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

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ProfileSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ProfileSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ProfileSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ProfileSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs the lifecycle handlers. Nothing happens when none are registered.
		/// </summary>
		public override void EntityLifecycleUpdated ()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Calls the same update chain as EntityUpdated, using a null-conditional call instead of
		/// an explicit null check.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
