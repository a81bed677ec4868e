/*
 * Presents a stored IDomainElement as a PowerPoint configuration entity that holds file references
 * and bookmark mappings and sits under a FileProduct parent. Each constructor either creates a new
 * element tagged with this wrapper's subtype name or wraps an existing one, and most properties
 * read and write straight through to that Instance. The child collection getters filter the
 * element's DomainElements by an exact SubtypeName string and wrap each match in a new wrapper
 * object. Validation, update, save, delete and lifecycle hooks are static delegates shared by
 * every PowerPointConfiguration; when the overridden methods are called, they pass the hooks this
 * wrapper's session and itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
	[DomainEntityWrapper(typeof(IDomainElement))]
	[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	public class PowerPointConfiguration : AbstractDomainEntityWrapper
	{
		#region Entity Private Member Variables
		/// <summary>
		/// Because these delegate fields are static, a handler registered once runs for every
		/// PowerPointConfiguration instance, not just one.
		/// </summary>
		private static Func<RiaSession, PowerPointConfiguration, string> _validationMethod; //private member to contain property
		private static Action<RiaSession, PowerPointConfiguration, string> _updatedMethod; //private member to contain property
		private static Action<RiaSession, PowerPointConfiguration> _savedMethod; //private member to contain property
		private static Action<RiaSession, PowerPointConfiguration> _deletedMethod; //private member to contain property
		
		/// <summary>
		/// Only EntityLifecycleUpdated reads this handler chain.
		/// </summary>
		private static Action<RiaSession, PowerPointConfiguration> _entityLifecycleUpdatedMethod; //private member to contain property
		#endregion

		#region Constructors
		public PowerPointConfiguration(RiaSession session)
		{
			// The session is required because every hook call and every child wrapper created by
			// the collection getters receives it.
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			this.RiaSession = session;

			// A new, unsaved element is created and tagged with this wrapper's subtype name, the
			// same kind of exact string the collection getters below compare against to pick out
			// children of a given wrapper type.
			this.Instance = new IDomainElement();
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration";
		}

		public PowerPointConfiguration(RiaSession session, IDomainElement instance)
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
			// The stored Instance is whatever EntityService.UnproxyEntity returns for the given
			// element, not necessarily the argument object itself.
			this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}
		#endregion

		#region Instance
		/// <summary>
		/// Set only by the constructors, so every hook and child wrapper sees the session this
		/// wrapper was built with.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		
		/// <summary>
		/// The wrapped entity
		/// </summary>
		public IDomainElement Instance { get; private set; }
		#endregion

		#region GetInstance
		/// <summary>
		/// Returns the wrapped object (of type 'IDomainElement')
		/// </summary>
		public override object GetInstance()
		{
			return this.Instance;
		}
		#endregion

		#region IsEntityDeleted
		/// <summary>
		/// Returns true if the wrapped entity is transient.
		/// </summary>
		/// <returns>
		/// True if the wrapped entity is transient.
		/// </returns>
		public override bool IsEntityTransient
		{
			get
			{
				return this.Instance.IsEntityTransient;
			}
		}

		/// <summary>
		/// Returns true if the wrapped entity is persistent.
		/// </summary>
		/// <returns>
		/// True if the wrapped entity is persistent.
		/// </returns>
		public override bool IsEntityPersistent
		{
			get
			{
				return this.Instance.IsEntityPersistent;
			}
		}

		/// <summary>
		/// Returns true if the wrapped entity is deleted.
		/// </summary>
		/// <returns>
		/// True if the wrapped entity is deleted.
		/// </returns>
		public override bool IsEntityDeleted
		{
			get
			{
				return this.Instance.IsEntityDeleted;
			}
		}
		#endregion

		#region Id
		[DomainElementInstanceProperty]
		public Int64 Id
		{
			// Returns 0 instead of throwing when there is no wrapped instance.
			get 
			{
				//expose the id of the wrapped entity
				if (this.Instance != null)
				{
					return this.Instance.Id;
				}
				return 0;
			}
		}
		#endregion

		#region Version
		[DomainElementInstanceProperty]
		public Int64 Version
		{
			// Like Id, falls back to 0 when Instance is null.
			get 
			{
				//expose the version of the wrapped entity
				if (this.Instance != null)
				{
					return this.Instance.Version;
				}
				return 0;
			}
		}
		#endregion

		#region Validate
		public override string Validate()
		{
			// Each handler in the invocation list is called separately, because invoking a
			// multicast Func directly would return only the last handler's message.
			if (ValidationMethod != null)
			{
				string result = string.Empty;
				foreach (Func<RiaSession, PowerPointConfiguration, string> item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PowerPointConfiguration, string>>())
				{
					string message = item(this.RiaSession, this);
					// A newline is added only when both the text so far and the new message are
					// non-empty, so empty or null messages leave no blank lines; for example,
					// handlers returning "A", "" and "B" give "A", then "A", then "A" + newline +
					// "B".
					result += (string.IsNullOrEmpty(result) || string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + message;
				}
				return result;
			}
			return string.Empty;
		}

		/// <summary>
		/// Add and Remove below build a new combined delegate from the current one, and this
		/// private setter stores it with Interlocked.Exchange.
		/// </summary>
		public static Func<RiaSession, PowerPointConfiguration, string> ValidationMethod { get { return _validationMethod; } private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); } }
		public static void AddValidationMethod(Func<RiaSession, PowerPointConfiguration, string> validationMethod)
		{
			// If no handler is registered yet, Combine returns just the new one; adding the same
			// handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, PowerPointConfiguration, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		public static void RemoveValidationMethod(Func<RiaSession, PowerPointConfiguration, string> validationMethod)
		{
			// Remove drops the last matching registration; removing the only handler leaves null,
			// which Validate treats as no errors and returns an empty string.
			ValidationMethod = (Func<RiaSession, PowerPointConfiguration, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		#endregion

		#region EntityUpdated
		/// <summary>
		/// Runs the whole update handler chain in registration order with the changed property's
		/// name; an exception in one handler stops the ones after it.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, PowerPointConfiguration, string> UpdatedMethod { get { return _updatedMethod; } private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); } }
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Does the same work as EntityUpdated; the null-conditional call reads the shared
			// delegate only once.
			UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
		}
		public static void AddUpdatedMethod(Action<RiaSession, PowerPointConfiguration, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PowerPointConfiguration, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		public static void RemoveUpdatedMethod(Action<RiaSession, PowerPointConfiguration, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PowerPointConfiguration, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		#endregion

		#region EntitySaved
		/// <summary>
		/// Handlers run in the order they were added, each receiving this wrapper's session and the
		/// wrapper itself.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(this.RiaSession, this);
			}
		}

		public static Action<RiaSession, PowerPointConfiguration> SavedMethod { get { return _savedMethod; } private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); } }
		public static void AddSavedMethod(Action<RiaSession, PowerPointConfiguration> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PowerPointConfiguration>)Delegate.Combine(SavedMethod, savedMethod);
		}
		public static void RemoveSavedMethod(Action<RiaSession, PowerPointConfiguration> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PowerPointConfiguration>)Delegate.Remove(SavedMethod, savedMethod);
		}
		#endregion

		#region EntityDeleted
		/// <summary>
		/// Same pattern as EntitySaved, but drawing on the separate deleted-handler chain.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(this.RiaSession, this);
			}
		}

		public static Action<RiaSession, PowerPointConfiguration> DeletedMethod { get { return _deletedMethod; } private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); } }
		public static void AddDeletedMethod(Action<RiaSession, PowerPointConfiguration> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PowerPointConfiguration>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		public static void RemoveDeletedMethod(Action<RiaSession, PowerPointConfiguration> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PowerPointConfiguration>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		#endregion

		#region EntityLifecycleUpdated
		public static Action<RiaSession, PowerPointConfiguration> EntityLifecycleUpdatedMethod { get { return _entityLifecycleUpdatedMethod; } private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); } }
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PowerPointConfiguration> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PowerPointConfiguration>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PowerPointConfiguration> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PowerPointConfiguration>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		/// <summary>
		/// Invokes the lifecycle chain with the session and this wrapper; nothing happens when no
		/// handler is registered.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}
		#endregion

		#region Instance properties of type IElement

		#region Name
		/// <summary>
		/// Gets the name. 
		/// </summary> 
		/// <value> 
		/// The name. 
		/// </value> 
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				// Unlike Id and Version, this accessor does not check Instance for null.
				return this.Instance.Name;
			}
			set
			{
				this.Instance.Name = value;
			}
		}
		#endregion

		#region StereoType
		/// <summary>
		/// Gets or sets the stereotype of the wrapped element.
		/// </summary> 
		/// <value> 
		/// The IStereoType that this element has been given.
		/// </value>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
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
		#endregion

		#region AllProperties
		/// <summary>
		/// Gets the collection of all IProperties in this element, which are the owned and the inherited ones.
		/// </summary> 
		/// <value> 
		/// The collection of all IProperties, which are the owned and the inherited ones. 
		/// </value> 
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				// Returns the element's own read-only collection, so changes have to go through
				// AddItemToAllProperties and RemoveItemFromAllProperties.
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
		#endregion

		#endregion

		#region Instance properties with multiplicity *

		#region PowerPointFileReferences
		[Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointFileReference")]
		public virtual IList<PowerPointFileReference> PowerPointFileReferences
		{
			get
			{
				// A new list of new wrapper objects is built on every read, so adding to or
				// removing from the returned list does not change the underlying element.
				IList<PowerPointFileReference> instances = new List<PowerPointFileReference>();
				if (this.Instance == null)
				{
					return instances;
				}
				// Only children whose SubtypeName exactly matches this string are included; a
				// child tagged with any other string, even one differing only in case, is skipped.
				foreach (IDomainElement instance in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointFileReference"))
					instances.Add(new PowerPointFileReference(RiaSession, instance));
				return instances;
			}
		}

		#endregion

		#region PowerPointBookmarkMappings
		[Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping")]
		public virtual IList<PowerPointBookmarkMapping> PowerPointBookmarkMappings
		{
			get
			{
				// Built the same way as PowerPointFileReferences: a fresh list on each read, empty
				// when Instance is null.
				IList<PowerPointBookmarkMapping> instances = new List<PowerPointBookmarkMapping>();
				if (this.Instance == null)
				{
					return instances;
				}
				// Uses the same exact, case-sensitive SubtypeName match, here for bookmark mapping
				// children.
				foreach (IDomainElement instance in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping"))
					instances.Add(new PowerPointBookmarkMapping(RiaSession, instance));
				return instances;
			}
		}

		#endregion

		#endregion

		#region Parent property
		#region FileProduct
		[Subsets(typeof(IElement), "Owner")]
		public virtual FileProduct FileProduct
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}
				// The parent is resolved through GetParentAs<FileProduct>; with no wrapped
				// instance the getter returns null instead.
				return this.Instance.GetParentAs<FileProduct>();
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}
				// Assigning null clears the element's parent.
				if (value == null)
				{
					this.Instance.Parent = null;
				}
				else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
				{
					this.Instance.Parent = value;
				}
			}
		}
		#endregion
		#endregion
	}
}
