using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers
{
	/// <summary>
	/// A user's settings of one customized view type (its grid layouts), kept as a domain element under the user.
	/// </summary>
	[DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
	[RemovableEntity(RemovableEntityKind.UserSetting, SemanticElementReferenceKind.ForeignKey)]
	public class CustomizedViewTypeSettings : AbstractDomainEntityWrapper
	{
		protected RiaSession RiaSession { get; private set; }
		
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }
		
		public override object GetInstance () 
		{
			return Instance;
		}
		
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
				// Zero is returned while there is no instance, so callers get a number instead of
				// an exception.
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

		public override string Validate ()
		{
			if (ValidationMethod != null)
			{
				var result = string.Empty;
				// Each registered validator runs on its own, so one empty result does not hide the
				// messages of the others.
				foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, CustomizedViewTypeSettings, string>>())
				{
					// Messages are joined with a newline, but the separator is added only after
					// the first non-empty result; for results "A", "", "B" the output is "A" +
					// newline + "" + newline + "B".
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
				}
				return result;
			}
			return string.Empty;
		}
		
		private static Func<RiaSession, CustomizedViewTypeSettings, string> _validationMethod;
		
		public static Func<RiaSession, CustomizedViewTypeSettings, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}

			private set
			{
				// The private setters swap the static hook with Interlocked.Exchange, and hooks
				// are shared by every CustomizedViewTypeSettings instance in the process.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public static void AddValidationMethod(Func<RiaSession, CustomizedViewTypeSettings, string> validationMethod)
		{
			// Delegate.Combine allows the same method to be added twice, in which case it runs
			// twice; Delegate.Remove takes off only the last occurrence.
			ValidationMethod = (Func<RiaSession, CustomizedViewTypeSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, CustomizedViewTypeSettings, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, CustomizedViewTypeSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public override void EntityUpdated (string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
		
		private static Action<RiaSession, CustomizedViewTypeSettings, string> _updatedMethod;
		
		public static Action<RiaSession, CustomizedViewTypeSettings, string> UpdatedMethod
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

		public static void AddUpdatedMethod(Action<RiaSession, CustomizedViewTypeSettings, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, CustomizedViewTypeSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, CustomizedViewTypeSettings, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, CustomizedViewTypeSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		public override void EntitySaved ()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}
		
		private static Action<RiaSession, CustomizedViewTypeSettings> _savedMethod;
		
		public static Action<RiaSession, CustomizedViewTypeSettings> SavedMethod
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

		public static void AddSavedMethod(Action<RiaSession, CustomizedViewTypeSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, CustomizedViewTypeSettings>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, CustomizedViewTypeSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, CustomizedViewTypeSettings>)Delegate.Remove(SavedMethod, savedMethod);
		}		
		
		public override void EntityDeleted ()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}
		
		private static Action<RiaSession, CustomizedViewTypeSettings> _deletedMethod;
		
		public static Action<RiaSession, CustomizedViewTypeSettings> DeletedMethod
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

		public static void AddDeletedMethod(Action<RiaSession, CustomizedViewTypeSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, CustomizedViewTypeSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, CustomizedViewTypeSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, CustomizedViewTypeSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
		}			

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

		
		public CustomizedViewTypeSettings(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			// This exact string is what the user's settings lookup compares against to tell record
			// kinds apart.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers.CustomizedViewTypeSettings";
		}
		

		public CustomizedViewTypeSettings(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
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
			// The stored record is unproxied through the session so the wrapper holds the real
			// entity rather than a lazy-loading proxy.
			Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}

		/// <summary>
		/// The Uuid of the customized view type these settings are for. Kept in the element property named CustomizedViewTypeUuid; a missing property or a null value read as an
		/// empty string.
		/// </summary>
		[DomainElementProperty]
		public string CustomizedViewTypeUuid
		{
			get
			{
				var result = "";
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CustomizedViewTypeUuid");
				if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
				{
					result = domainElementProperty.ValueAsString;
				}
				return result;
			}
			set
			{
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CustomizedViewTypeUuid");
				if (domainElementProperty == null)
				{
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "CustomizedViewTypeUuid";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsString = value;
					EntityUpdated("CustomizedViewTypeUuid");
					Instance.Touch();
				}
				else if (domainElementProperty.ValueAsString != value)
				{
					domainElementProperty.ValueAsString = value;
					EntityUpdated("CustomizedViewTypeUuid");
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// The grid layout of the view type. Kept in the element property named GridSettings; a missing property or a null value read as an
		/// empty string.
		/// </summary>
		[DomainElementProperty]
		public string GridSettings
		{
			get
			{
				var result = "";
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettings");
				if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
				{
					result = domainElementProperty.ValueAsString;
				}
				return result;
			}
			set
			{
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettings");
				if (domainElementProperty == null)
				{
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "GridSettings";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsString = value;
					EntityUpdated("GridSettings");
					Instance.Touch();
				}
				else if (domainElementProperty.ValueAsString != value)
				{
					domainElementProperty.ValueAsString = value;
					EntityUpdated("GridSettings");
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// The grid layout of the view type on mobile clients. Kept in the element property named GridSettingsMobile; a missing property or a null value read as an
		/// empty string.
		/// </summary>
		[DomainElementProperty]
		public string GridSettingsMobile
		{
			get
			{
				var result = "";
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettingsMobile");
				if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
				{
					result = domainElementProperty.ValueAsString;
				}
				return result;
			}
			set
			{
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettingsMobile");
				if (domainElementProperty == null)
				{
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "GridSettingsMobile";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsString = value;
					EntityUpdated("GridSettingsMobile");
					Instance.Touch();
				}
				else if (domainElementProperty.ValueAsString != value)
				{
					domainElementProperty.ValueAsString = value;
					EntityUpdated("GridSettingsMobile");
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// The user whose settings these are: the parent of the record.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual User User
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.GetParentAs<User>();
			}

			set
			{
				if (Instance == null)
				{
					return;
				}
				if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}

		private static Action<RiaSession, CustomizedViewTypeSettings> _entityLifecycleUpdatedMethod;
		
		public static Action<RiaSession, CustomizedViewTypeSettings> EntityLifecycleUpdatedMethod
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

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, CustomizedViewTypeSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, CustomizedViewTypeSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, CustomizedViewTypeSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, CustomizedViewTypeSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated ()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// This raises only the per-property update hook; it does not touch the record or run the
		/// save, delete or lifecycle hooks.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
