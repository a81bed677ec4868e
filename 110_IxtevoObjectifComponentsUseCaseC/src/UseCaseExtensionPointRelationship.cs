/*
 * Wraps a generic domain dependency entity so it can be used as a use-case extension-point
 * relationship. Most properties forward straight to the wrapped Instance, while
 * TargetExtensionPoint, ExtendsRelationship and SourceExtendsRelationship map the entity's server
 * element, parent and client element onto typed views. A wrapper is built either around an
 * existing entity, which is first passed through EntityService.UnproxyEntity, or around a new
 * entity tagged with this class's full name as its SubtypeName. Validation, update, save, delete
 * and lifecycle hooks are static multicast delegates shared by every instance. Callers register
 * them with the Add/Remove pairs, and the overridden Entity* methods pass the wrapper's session
 * and the wrapper itself to whatever is registered at that moment.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
	[DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency))]
	public class UseCaseExtensionPointRelationship : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// These static delegate fields back the hook properties below, so a handler registered
		/// once runs for every wrapper of this type in every session. A null value means no handler
		/// is registered.
		/// </summary>
		private static Func<RiaSession,UseCaseExtensionPointRelationship,string> _validationMethod;
		private static Action<RiaSession,UseCaseExtensionPointRelationship,string> _updatedMethod;
		private static Action<RiaSession,UseCaseExtensionPointRelationship> _deletedMethod;
		private static Action<RiaSession,UseCaseExtensionPointRelationship> _savedMethod;
		private static Action<RiaSession,UseCaseExtensionPointRelationship> _entityLifecycleUpdatedMethod;
		
		/// <summary>
		/// This session is passed to every registered hook and to the wrappers created by
		/// TargetExtensionPoint. It is set only in the constructors.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		
		/// <summary>
		/// This is the entity that every forwarding property reads and writes. Both constructors
		/// set it to a non-null value.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency Instance { get; private set; }
		
		public override object GetInstance()
		{
			return this.Instance;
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
		
		/// <summary>
		/// Returns 0 rather than throwing when no entity is wrapped. Version below does the same.
		/// </summary>
		[DomainElementInstancePropertyAttribute()]
		public long Id
		{
			get
			{
				return (Instance != null) ? Instance.Id : 0;
			}
		}
		
		[DomainElementInstancePropertyAttribute()]
		public long Version
		{
			get
			{
				return (Instance != null) ? Instance.Version : 0;
			}
		}
		
		[DomainElementInstancePropertyAttribute()]
		public string Name
		{
			get
			{
				return this.Instance.Name;
			}
			set
			{
				this.Instance.Name = value;
			}
		}
		
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			get
			{
				return this.Instance.StereoType;
			}
			set
			{
				this.Instance.StereoType = value;
			}
		}
		
		/// <summary>
		/// The collection is read-only. Changes go through AddItemToAllProperties and
		/// RemoveItemFromAllProperties, which forward to the entity.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				return this.Instance.AllProperties;
			}
		}
		
		public void AddItemToAllProperties(IProperty item)
		{
			this.Instance.AddItemToAllProperties(item);
		}
		
		public void RemoveItemFromAllProperties(IProperty item)
		{
			this.Instance.RemoveItemFromAllProperties(item);
		}
		
		public UseCaseExtensionPointRelationship(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency instance)
		{
			// Both arguments are required, so a constructed wrapper always holds a session and an
			// entity.
			if ((session == null))
			{
				throw new ArgumentNullException("session");
			}
			if ((instance == null))
			{
				throw new ArgumentNullException("instance");
			}
			this.RiaSession = session;
			// Stores the entity returned by UnproxyEntity, which may be a different object from
			// the instance argument.
			this.Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(session, instance);
		}
		
		public UseCaseExtensionPointRelationship(RiaSession session)
		{
			if ((session == null))
			{
				throw new ArgumentNullException("session");
			}
			this.RiaSession = session;
			// Creates a fresh entity and stamps it with this wrapper's full type name.
			// TargetExtensionPoint applies the same kind of SubtypeName check to its target.
			this.Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency();
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPointRelationship";
		}
		
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPoint")]
		public virtual UseCaseExtensionPoint TargetExtensionPoint
		{
			get
			{
				if ((Instance == null))
				{
					return null;
				}
				// The server element is read as a general domain element and accepted only if its
				// SubtypeName equals the extension point wrapper's full name. Any other element,
				// or no element, yields null.
				IDomainElement p = this.Instance.GetServerElementAs<IDomainElement>();
				if (((p != null) 
							&& (p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPoint")))
				{
					// A new wrapper is built on every read, so two reads return different objects
					// around the same entity.
					return new UseCaseExtensionPoint(this.RiaSession, p);
				}
				return null;
			}
			set
			{
				if ((Instance == null))
				{
					return;
				}
				// Assigning null clears the server element instead of comparing.
				if ((value == null))
				{
					this.Instance.ServerElement = null;
					return;
				}
				// Writes only when the stored server element differs from the wrapped entity of
				// value, so assigning the same target again leaves the entity untouched.
				if (((this.Instance.ServerElement == null) 
							|| (Instance.ServerElement.Equals(value.Instance) == false)))
				{
					this.Instance.ServerElement = value.Instance;
				}
			}
		}
		
		public override string Validate()
		{
			// Returns an empty string when no validator is registered.
			if ((UseCaseExtensionPointRelationship.ValidationMethod != null))
			{
				string p = string.Empty;
				// The invocation list is walked explicitly because calling a multicast Func
				// directly would return only the last validator's result. Here each validator runs
				// in registration order, and every string it returns is concatenated into p.
				foreach (Func<RiaSession,UseCaseExtensionPointRelationship,string> by in UseCaseExtensionPointRelationship.ValidationMethod.GetInvocationList().Cast<Func<RiaSession,UseCaseExtensionPointRelationship,string>>())
				{
					p = (p 
								+ (by(RiaSession, this) 
								+ (System.String.IsNullOrEmpty(p) ? "" : Environment.NewLine)));
				}
				return p;
			}
			return string.Empty;
		}
		
		public static Func<RiaSession,UseCaseExtensionPointRelationship,string> ValidationMethod {
			get { return _validationMethod; }
			// The setter is private: the public Add/Remove methods build a whole new delegate, and
			// Interlocked.Exchange publishes it as the new value.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}
		
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
		public virtual IExtendsRelationship ExtendsRelationship
		{
			get
			{
				if ((Instance == null))
				{
					return null;
				}
				// Owner maps to the entity's parent, read through GetParentAs typed as
				// IExtendsRelationship.
				return this.Instance.GetParentAs<IExtendsRelationship>();
			}
			set
			{
				if ((Instance == null))
				{
					return;
				}
				if ((value == null))
				{
					this.Instance.Parent = null;
					return;
				}
				// Unlike TargetExtensionPoint, value here is an entity rather than a wrapper, so
				// it is compared and stored directly. The parent is rewritten only when it
				// differs.
				if (((this.Instance.Parent == null) 
							|| (Instance.Parent.Equals(value) == false)))
				{
					this.Instance.Parent = value;
				}
			}
		}
		
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ClientElement")]
		public virtual IExtendsRelationship SourceExtendsRelationship
		{
			get
			{
				if ((Instance == null))
				{
					return null;
				}
				// The source side maps to the entity's client element, while the target side uses
				// the server element.
				return this.Instance.GetClientElementAs<IExtendsRelationship>();
			}
			set
			{
				if ((Instance == null))
				{
					return;
				}
				if ((value == null))
				{
					this.Instance.ClientElement = null;
					return;
				}
				if (((this.Instance.ClientElement == null) 
							|| (Instance.ClientElement.Equals(value) == false)))
				{
					this.Instance.ClientElement = value;
				}
			}
		}
		
		/// <summary>
		/// Forwards the changed property's name, together with this wrapper's session, to every
		/// registered update handler.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if ((UseCaseExtensionPointRelationship.UpdatedMethod != null))
			{
				UseCaseExtensionPointRelationship.UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
		
		public static Action<RiaSession,UseCaseExtensionPointRelationship,string> UpdatedMethod {
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}
		
		public override void EntityDeleted()
		{
			if ((UseCaseExtensionPointRelationship.DeletedMethod != null))
			{
				UseCaseExtensionPointRelationship.DeletedMethod(this.RiaSession, this);
			}
		}
		
		public static Action<RiaSession,UseCaseExtensionPointRelationship> DeletedMethod {
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}
		
		public static void AddValidationMethod(Func<RiaSession,UseCaseExtensionPointRelationship,string> validationMethod)
		{
			// Delegate.Combine treats a null current value as empty, so the first registration
			// simply becomes the delegate.
			UseCaseExtensionPointRelationship.ValidationMethod = ((Func<RiaSession,UseCaseExtensionPointRelationship,string>)(System.Delegate.Combine(UseCaseExtensionPointRelationship.ValidationMethod, validationMethod)));
		}

		public static void RemoveValidationMethod(Func<RiaSession,UseCaseExtensionPointRelationship,string> validationMethod)
		{
			// Delegate.Remove drops the last matching registration and yields null once none
			// remain, which the Entity* methods treat as no handler.
			UseCaseExtensionPointRelationship.ValidationMethod = ((Func<RiaSession,UseCaseExtensionPointRelationship,string>)(System.Delegate.Remove(UseCaseExtensionPointRelationship.ValidationMethod, validationMethod)));
		}

		public static void AddUpdatedMethod(Action<RiaSession,UseCaseExtensionPointRelationship,string> updatedMethod)
		{
			UseCaseExtensionPointRelationship.UpdatedMethod = ((Action<RiaSession,UseCaseExtensionPointRelationship,string>)(System.Delegate.Combine(UseCaseExtensionPointRelationship.UpdatedMethod, updatedMethod)));
		}

		public static void RemoveUpdatedMethod(Action<RiaSession,UseCaseExtensionPointRelationship,string> updatedMethod)
		{
			UseCaseExtensionPointRelationship.UpdatedMethod = ((Action<RiaSession,UseCaseExtensionPointRelationship,string>)(System.Delegate.Remove(UseCaseExtensionPointRelationship.UpdatedMethod, updatedMethod)));
		}

		/// <summary>
		/// Nothing runs unless a saved handler was added. A handler receives only the session and
		/// this wrapper.
		/// </summary>
		public override void EntitySaved()
		{
			if ((UseCaseExtensionPointRelationship.SavedMethod != null))
			{
				UseCaseExtensionPointRelationship.SavedMethod(this.RiaSession, this);
			}
		}
		
		public static Action<RiaSession,UseCaseExtensionPointRelationship> SavedMethod {
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}
		
		public static void AddSavedMethod(Action<RiaSession,UseCaseExtensionPointRelationship> savedMethod)
		{
			UseCaseExtensionPointRelationship.SavedMethod = ((Action<RiaSession,UseCaseExtensionPointRelationship>)(System.Delegate.Combine(UseCaseExtensionPointRelationship.SavedMethod, savedMethod)));
		}

		public static void RemoveSavedMethod(Action<RiaSession,UseCaseExtensionPointRelationship> savedMethod)
		{
			UseCaseExtensionPointRelationship.SavedMethod = ((Action<RiaSession,UseCaseExtensionPointRelationship>)(System.Delegate.Remove(UseCaseExtensionPointRelationship.SavedMethod, savedMethod)));
		}

		public static void AddDeletedMethod(Action<RiaSession,UseCaseExtensionPointRelationship> deletedMethod)
		{
			UseCaseExtensionPointRelationship.DeletedMethod = ((Action<RiaSession,UseCaseExtensionPointRelationship>)(System.Delegate.Combine(UseCaseExtensionPointRelationship.DeletedMethod, deletedMethod)));
		}

		public static void RemoveDeletedMethod(Action<RiaSession,UseCaseExtensionPointRelationship> deletedMethod)
		{
			UseCaseExtensionPointRelationship.DeletedMethod = ((Action<RiaSession,UseCaseExtensionPointRelationship>)(System.Delegate.Remove(UseCaseExtensionPointRelationship.DeletedMethod, deletedMethod)));
		}

		public static Action<RiaSession,UseCaseExtensionPointRelationship> EntityLifecycleUpdatedMethod {
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}
		
		/// <summary>
		/// Lifecycle handlers are combined the same way as the other hooks and run from
		/// EntityLifecycleUpdated.
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession,UseCaseExtensionPointRelationship> entityLifecycleUpdatedMethod)
		{
			UseCaseExtensionPointRelationship.EntityLifecycleUpdatedMethod = ((Action<RiaSession,UseCaseExtensionPointRelationship>)(System.Delegate.Combine(UseCaseExtensionPointRelationship.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod)));
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession,UseCaseExtensionPointRelationship> entityLifecycleUpdatedMethod)
		{
			UseCaseExtensionPointRelationship.EntityLifecycleUpdatedMethod = ((Action<RiaSession,UseCaseExtensionPointRelationship>)(System.Delegate.Remove(UseCaseExtensionPointRelationship.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod)));
		}

		public override void EntityLifecycleUpdated()
		{
			if ((UseCaseExtensionPointRelationship.EntityLifecycleUpdatedMethod != null))
			{
				UseCaseExtensionPointRelationship.EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}
		
		/// <summary>
		/// Runs the same update handlers as EntityUpdated, with identical arguments.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if ((UseCaseExtensionPointRelationship.UpdatedMethod != null))
			{
				UseCaseExtensionPointRelationship.UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
	}
}
