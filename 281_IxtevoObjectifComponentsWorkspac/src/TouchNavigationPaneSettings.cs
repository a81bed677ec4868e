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
	public class TouchNavigationPaneSettings : AbstractDomainEntityWrapper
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
				foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, TouchNavigationPaneSettings, string>>())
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
		
		private static Func<RiaSession, TouchNavigationPaneSettings, string> _validationMethod;
		
		public static Func<RiaSession, TouchNavigationPaneSettings, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}

			private set
			{
				// The private setters swap the static hook with Interlocked.Exchange, and hooks
				// are shared by every TouchNavigationPaneSettings instance in the process.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public static void AddValidationMethod(Func<RiaSession, TouchNavigationPaneSettings, string> validationMethod)
		{
			// Delegate.Combine allows the same method to be added twice, in which case it runs
			// twice; Delegate.Remove takes off only the last occurrence.
			ValidationMethod = (Func<RiaSession, TouchNavigationPaneSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, TouchNavigationPaneSettings, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, TouchNavigationPaneSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public override void EntityUpdated (string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
		
		private static Action<RiaSession, TouchNavigationPaneSettings, string> _updatedMethod;
		
		public static Action<RiaSession, TouchNavigationPaneSettings, string> UpdatedMethod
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

		public static void AddUpdatedMethod(Action<RiaSession, TouchNavigationPaneSettings, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, TouchNavigationPaneSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, TouchNavigationPaneSettings, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, TouchNavigationPaneSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		public override void EntitySaved ()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}
		
		private static Action<RiaSession, TouchNavigationPaneSettings> _savedMethod;
		
		public static Action<RiaSession, TouchNavigationPaneSettings> SavedMethod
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

		public static void AddSavedMethod(Action<RiaSession, TouchNavigationPaneSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, TouchNavigationPaneSettings>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, TouchNavigationPaneSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, TouchNavigationPaneSettings>)Delegate.Remove(SavedMethod, savedMethod);
		}		
		
		public override void EntityDeleted ()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}
		
		private static Action<RiaSession, TouchNavigationPaneSettings> _deletedMethod;
		
		public static Action<RiaSession, TouchNavigationPaneSettings> DeletedMethod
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

		public static void AddDeletedMethod(Action<RiaSession, TouchNavigationPaneSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, TouchNavigationPaneSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, TouchNavigationPaneSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, TouchNavigationPaneSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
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

		
		public TouchNavigationPaneSettings(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			// This exact string is what the DatabaseUser extension compares against to tell record
			// kinds apart; renaming the class without changing it hides existing records from
			// that query.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.TouchNavigationPaneSettings";
		}
		

		public TouchNavigationPaneSettings(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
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
		/// Whether the touch navigation pane stays pinned open. It is kept in the property named IsPinned;
		/// a missing property or a null value read as false.
		/// </summary>
		[DomainElementProperty]
		public bool IsPinned
		{
			get
			{
				var result = false;
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsPinned");
				if (domainElementProperty != null && domainElementProperty.ValueAsBool != null)
				{
					result = domainElementProperty.ValueAsBool.Value;
				}
				return result;
			}
			set
			{
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsPinned");
				if (domainElementProperty == null)
				{
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "IsPinned";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsBool = value;
					EntityUpdated("IsPinned");
					Instance.Touch();
				}
				else if (domainElementProperty.ValueAsBool != value)
				{
					domainElementProperty.ValueAsBool = value;
					EntityUpdated("IsPinned");
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// The database user whose settings these are: the parent of the record.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual DatabaseUser DatabaseUser
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.GetParentAs<DatabaseUser>();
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

		private static Action<RiaSession, TouchNavigationPaneSettings> _entityLifecycleUpdatedMethod;
		
		public static Action<RiaSession, TouchNavigationPaneSettings> EntityLifecycleUpdatedMethod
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

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, TouchNavigationPaneSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, TouchNavigationPaneSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, TouchNavigationPaneSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, TouchNavigationPaneSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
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
