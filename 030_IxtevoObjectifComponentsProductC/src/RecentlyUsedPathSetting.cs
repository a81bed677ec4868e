/*
 * A typed wrapper over a generic IDomainElement that stores a recently used path: identity, state
 * and the standard element members are read straight from the wrapped element, while FilePath
 * lives in a DomainElementProperty row named "FilePath". The one-argument constructor creates a
 * new element and stamps its SubtypeName, which is how the ProjectUser extension finds these
 * settings again; the two-argument constructor wraps an existing element. Other code hooks
 * validation, update, save, delete and lifecycle events by adding handlers to static multicast
 * delegates, which the overridden framework methods invoke with the instance's session. The
 * handlers are static, so one registration applies to every instance and every session.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Threading;
using Ixtevo.RiaFramework.RiaServices;
using EntityService = Ixtevo.RiaFramework.RiaServices.EntityService;
using System.ServiceModel;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using RiaEntityAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers
{
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	[RiaEntityAttributes.QueryAccessRestriction(RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
	[RiaEntityAttributes.RemovableEntity(RiaEntityAttributes.RemovableEntityKind.RemovableEntity)]
	public class RecentlyUsedPathSetting : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Set only by the constructors, which reject null, and passed as the first argument to
		/// every hook.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }



		/// <summary>
		/// Most members dereference this without a null check; only Id, Version and ProjectUser
		/// guard against null.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

		public override object GetInstance()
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
		
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
		public long Id
		{
			get
			{
				// Returns 0 when there is no wrapped element.
				return Instance != null ? Instance.Id : 0;
			}

		}
		
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
		public long Version
		{
			get
			{
				return Instance != null ? Instance.Version : 0;
			}

		}
		
		/// <summary>
		/// Runs every registered validator in registration order and joins their messages with
		/// newlines; an empty result means no validator complained.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				var result = string.Empty;
				foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, RecentlyUsedPathSetting, string>>())
				{
					// The separator is added only once the running result is non-empty. Example:
					// validators returning "A" then "B" give "A" + newline + "B"; returning ""
					// then "B" gives just "B"; returning "A" then "" gives "A" followed by a
					// trailing newline.
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
				}
				return result;
			}
			else
			{
				return string.Empty;
			}
		}
		public static Func<RiaSession, RecentlyUsedPathSetting, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The write goes through Interlocked.Exchange, which stores the new delegate
				// atomically with a full memory fence.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		private static Func<RiaSession, RecentlyUsedPathSetting, string> _validationMethod;

		public static void AddValidationMethod(Func<RiaSession, RecentlyUsedPathSetting, string> validationMethod)
		{
			// Delegate.Combine treats a null side as absent, so the first handler becomes the
			// whole list; adding the same handler twice registers it twice, and each Remove call
			// takes out one occurrence.
			ValidationMethod = (Func<RiaSession, RecentlyUsedPathSetting, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, RecentlyUsedPathSetting, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, RecentlyUsedPathSetting, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Called by the FilePath setter with the property name, before the element is touched.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
				UpdatedMethod(RiaSession, this, propertyName);
		}
		public static Action<RiaSession, RecentlyUsedPathSetting, string> UpdatedMethod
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

		private static Action<RiaSession, RecentlyUsedPathSetting, string> _updatedMethod;

		public static void AddUpdatedMethod(Action<RiaSession, RecentlyUsedPathSetting, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RecentlyUsedPathSetting, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, RecentlyUsedPathSetting, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RecentlyUsedPathSetting, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public override void EntitySaved()
		{
			if (SavedMethod != null)
				SavedMethod(RiaSession, this);
		}
		public static Action<RiaSession, RecentlyUsedPathSetting> SavedMethod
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

		private static Action<RiaSession, RecentlyUsedPathSetting> _savedMethod;

		public static void AddSavedMethod(Action<RiaSession, RecentlyUsedPathSetting> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RecentlyUsedPathSetting>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, RecentlyUsedPathSetting> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RecentlyUsedPathSetting>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
				DeletedMethod(RiaSession, this);
		}
		public static Action<RiaSession, RecentlyUsedPathSetting> DeletedMethod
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

		private static Action<RiaSession, RecentlyUsedPathSetting> _deletedMethod;

		public static void AddDeletedMethod(Action<RiaSession, RecentlyUsedPathSetting> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RecentlyUsedPathSetting>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, RecentlyUsedPathSetting> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RecentlyUsedPathSetting>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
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
		
		[RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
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
		
		[RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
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
		
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
		public string FilePath
		{
			get
			{
				string value = "";
				// A missing row and a row with a null value both read as the empty string.
				var tValue = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FilePath");
				if (tValue != null && tValue.ValueAsString != null)
					value = tValue.ValueAsString;
				return value;
			}
			set
			{
				// Looks up the row by name; the first match wins if several share the name.
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FilePath");
				if (domainElementProperty == null)
				{
					// No row yet: a new one is created, bound to this element through its
					// DomainElement property and given the value. The update handlers and Touch
					// run even when the value is null or empty.
					domainElementProperty = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					domainElementProperty.PropertyName = "FilePath";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsString = value;
					EntityUpdated("FilePath");
					Instance.Touch();
				}
				else if (domainElementProperty.ValueAsString != value)
				{
					domainElementProperty.ValueAsString = value;
					EntityUpdated("FilePath");
					Instance.Touch();
				}
			}
		}
		[RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
		
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser ProjectUser
		{
			get
			{
				// With no wrapped element the owner is null; otherwise the parent is obtained as a
				// ProjectUser through GetParentAs.
				if (Instance == null) return null;

				return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser>();
			}

			set
			{
				if (Instance == null) return;


				// Null clears the parent; a non-null value is assigned only when it differs from
				// the current parent, so setting the same owner again leaves the element
				// untouched.
				if (value == null)
				{
					Instance.Parent = null;
				}
				else
				{
					if (Instance.Parent == null || (!Instance.Parent.Equals(value)))
						Instance.Parent = value;
				}
			}
		}

		/// <summary>
		/// Creates a domain object wrapper for the given domain object that provides method to manipulate the domain object through a typed object oriented interface.
		/// </summary>
		/// <param name = "session">The RiaFramework RIA session.</param>
		public RecentlyUsedPathSetting(RiaSession session)
		{
			// Creates a new element whose SubtypeName matches the filter in
			// GetRecentlyUsedPathSettings; the two strings must stay identical.
			if (session == null)
				throw new ArgumentNullException("session");

			RiaSession = session;

			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.RecentlyUsedPathSetting";

		}
		public RecentlyUsedPathSetting(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			if (instance == null)
				throw new ArgumentNullException("instance");

			RiaSession = session;
			// The given element is unproxied through EntityService with this session before it is
			// stored, so the wrapper holds what UnproxyEntity returns.
			Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}
		/// <summary>
		/// Handlers invoked by EntityLifecycleUpdated; they use the same static, shared
		/// registration scheme as the other hooks.
		/// </summary>
		public static Action<RiaSession, RecentlyUsedPathSetting> EntityLifecycleUpdatedMethod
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

		private static Action<RiaSession, RecentlyUsedPathSetting> _entityLifecycleUpdatedMethod;

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RecentlyUsedPathSetting> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RecentlyUsedPathSetting>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RecentlyUsedPathSetting> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RecentlyUsedPathSetting>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			// Reads the backing field directly; it holds the same delegate that the property
			// returns.
			if (_entityLifecycleUpdatedMethod != null)
				_entityLifecycleUpdatedMethod(RiaSession, this);
		}

		/// <summary>
		/// Runs the same update handlers as EntityUpdated, passing the given property name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (_updatedMethod != null)
				_updatedMethod(RiaSession, this, propertyName);
		}

	}
}
