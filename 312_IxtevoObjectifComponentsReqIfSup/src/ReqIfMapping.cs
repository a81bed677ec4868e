/*
 * Wraps a generic domain element as a ReqIF mapping and exposes its identity, name, stereotype,
 * property list, a Content string kept as a named element property, its owning Project, and the
 * exchanges that reference it. Behaviour is plugged in through static delegate chains, one per
 * hook, shared by every ReqIfMapping instance. The overridden hooks Validate, EntityUpdated,
 * EntitySaved, EntityDeleted and EntityLifecycleUpdated each pass the session and this wrapper to
 * whichever chain is registered when they run. The Content setter and InvokeUpdatedMethods also
 * feed the update chain. A handler registered once for the type therefore receives calls from all
 * existing and future instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers
{
	/// <summary>
	/// Each wrapper holds the session it was created with and exactly one IDomainElement, and the
	/// subtype string set by the first constructor is what marks that element as a mapping.
	/// </summary>
	[DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	public class ReqIfMapping : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
	{
		#region Fields

		///<summary>
		/// The reference to the RiaSession that contains this wrapper instance.
		///</summary>
		protected RiaSession RiaSession { get; private set; }

		#endregion

		#region Properties

		/// <summary>
		/// read only property to access the wrapped instance
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

		public override Object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// The three state flags are read from the element on every call, so they follow its state
		/// without any caching in the wrapper.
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

		#endregion

		#region Property Id

		/// <summary>
		/// Id and Version read 0 when no element is wrapped, while Name, StereoType and the
		/// property list go to the element directly.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				return Instance != null ? Instance.Id : 0;
			}
		}

		#endregion

		#region Property Version

		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				return Instance != null ? Instance.Version : 0;
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// Results are joined in invocation order, with a line break added only once the text so
		/// far is non-empty. For example, handlers returning "", "A" and "B" give "A", then "A"
		/// plus a line break plus "B". A null result adds nothing, because string concatenation
		/// treats null as empty.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string messages = string.Empty;
				foreach (Func<RiaSession, ReqIfMapping, string> validationDelegate in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ReqIfMapping, string>>())
				{
					messages += (string.IsNullOrEmpty(messages) ? "" : Environment.NewLine) + validationDelegate(RiaSession, this);
				}
				return messages;
			}
			return string.Empty;
		}

		/// <summary>
		/// One chain is shared by every ReqIfMapping. The private setter swaps the stored reference
		/// with Interlocked.Exchange, and the only writers are the Add and Remove methods.
		/// </summary>
		public static Func<RiaSession, ReqIfMapping, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		private static Func<RiaSession, ReqIfMapping, string> _validationMethod = null;

		/// <summary>
		/// Delegate.Combine treats a null chain as empty, so the first registration becomes the
		/// chain itself. Adding the same handler twice makes it run twice.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, ReqIfMapping, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, ReqIfMapping, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Delegate.Remove drops the last matching entry and yields null once nothing is left,
		/// which is why each hook tests for null before calling. Removing a handler that was never
		/// added leaves the chain unchanged.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, ReqIfMapping, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, ReqIfMapping, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		#endregion

		#region Updated

		/// <summary>
		/// Reached from the Content setter after a changed value is stored. It does nothing when no
		/// handler is registered.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, ReqIfMapping, string> UpdatedMethod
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
		private static Action<RiaSession, ReqIfMapping, string> _updatedMethod = null;

		/// <summary>
		/// The same Combine and Remove rules apply here as for the validation chain, and likewise
		/// for the save, delete and lifecycle chains.
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, ReqIfMapping, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ReqIfMapping, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ReqIfMapping, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ReqIfMapping, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		#endregion

		#region Saved

		/// <summary>
		/// Handlers receive the wrapper rather than the bare element, so they can use typed members
		/// such as Content and Project.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, ReqIfMapping> SavedMethod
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
		private static Action<RiaSession, ReqIfMapping> _savedMethod = null;

		public static void AddSavedMethod(Action<RiaSession, ReqIfMapping> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ReqIfMapping>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, ReqIfMapping> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ReqIfMapping>)Delegate.Remove(SavedMethod, savedMethod);
		}

		#endregion

		#region Deleted

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, ReqIfMapping> DeletedMethod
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
		private static Action<RiaSession, ReqIfMapping> _deletedMethod = null;

		public static void AddDeletedMethod(Action<RiaSession, ReqIfMapping> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ReqIfMapping>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ReqIfMapping> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ReqIfMapping>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#endregion

		#region Attribute Name (Name)

		/// <summary>
		/// Name, StereoType and the property list pass straight through to the element with no
		/// change check and no update notification, unlike Content.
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

		#endregion

		#region Attribute StereoType

		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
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

		#endregion

		#region Relation AllProperties

		/// <summary>
		/// This is the element's own read-only view; changes go through the Add and Remove methods,
		/// which forward to the element.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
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

		#endregion

		#region Constructor

		///<summary>
		/// Create a new Instance
		///</summary>
		///<param name="session">the RiaSession to be used for creating the Instance</param>
		public ReqIfMapping(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			// The subtype name is the discriminator other wrappers test before wrapping an element
			// as a ReqIfMapping.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfMapping";
		}

		///<summary>
		/// Create a wrapper around an instance.
		///</summary>
		///<param name="session">the RiaSession to be used with the instance</param>
		///<param name="instance">the IDomainElement instance to wrap</param>
		public ReqIfMapping(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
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
			// Instance holds what UnproxyEntity returns for this session, not necessarily the
			// object passed in. Its SubtypeName is left as it is, so the caller decides which
			// elements are wrapped as mappings.
			Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}

		#endregion

		#region Attribute Uuid

		[DomainElementInstanceProperty]
		public Guid Uuid
		{
			get
			{
				return Instance.Uuid;
			}
		}

		#endregion

		#region Attribute Content

		/// <summary>
		/// The mapping document, kept in the element property named Content; a missing property or a
		/// null value read as an empty string.
		/// </summary>
		[DomainElementProperty]
		public string Content
		{
			get
			{
				var result = "";
				// FirstOrDefault means that if several properties share the name Content, the
				// first one in the collection is used.
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
				if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
				{
					result = domainElementProperty.ValueAsString;
				}
				return result;
			}
			set
			{
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
				// When no Content property exists yet, one is created and linked to this element
				// through its DomainElement. The update notification and Touch then follow even if
				// the assigned value is null or empty.
				if (domainElementProperty == null)
				{
					domainElementProperty = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					domainElementProperty.PropertyName = "Content";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsString = value;
					EntityUpdated("Content");
					Instance.Touch();
				}
				else if (domainElementProperty.ValueAsString != value)
				{
					// An existing property is rewritten only when the strings differ by ordinal
					// comparison. Setting "a" over "a" does nothing at all; setting "b" over "a"
					// stores "b", notifies with the name Content, then touches the element.
					domainElementProperty.ValueAsString = value;
					// The value is stored before handlers run, so a handler reading Content sees
					// the new text.
					EntityUpdated("Content");
					Instance.Touch();
				}
			}
		}

		#endregion

		#region Relation Project

		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Project Project
		{
			get
			{
				// Without an element, the relation reads as null and writes are ignored.
				if (Instance == null) return null;
				return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Project>();
			}
			set
			{
				if (Instance == null) return;
				// Null clears the parent. A Project value is the entity itself, so it is assigned
				// to Parent directly and only when it differs by Equals from the current parent.
				if (value == null)
				{
					Instance.Parent = null;
				}
				else if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}

		#endregion

		#region Relation ReqIfExchanges

		/// <summary>
		/// The exchanges whose ReqIfMapping is this mapping (the elements that reference it with
		/// the ReqIfExchange subtype). A new list with new wrappers is built on each read.
		/// </summary>
		public virtual IList<ReqIfExchange> ReqIfExchanges
		{
			get
			{
				IList<ReqIfExchange> result = new List<ReqIfExchange>();
				// With no element the result is an empty list, never null.
				if (Instance == null) return result;

				// Only referencing elements carrying exactly the ReqIfExchange subtype string are
				// wrapped, each in a new ReqIfExchange on the same session. Adding to or removing
				// from the returned list does not change the model.
				foreach (var item in Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange", RiaSession))
				{
					result.Add(new ReqIfExchange(RiaSession, item));
				}
				return result;
			}
		}

		#endregion

		#region Lifecycle

		public static Action<RiaSession, ReqIfMapping> EntityLifecycleUpdatedMethod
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
		private static Action<RiaSession, ReqIfMapping> _entityLifecycleUpdatedMethod = null;

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ReqIfMapping> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ReqIfMapping>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ReqIfMapping> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ReqIfMapping>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Same null-guarded forwarding as the other hooks, for lifecycle changes.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		#endregion
		/// <summary>
		/// Runs the same update chain as EntityUpdated with the given property name, so the two
		/// entry points reach identical handlers.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
    }
}
