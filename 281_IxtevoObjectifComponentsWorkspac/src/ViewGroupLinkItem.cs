using System;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
	/// <summary>
	/// Class ViewGroupLinkItem wraps <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement"/> with subtype Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem to a client model class.
	/// </summary>
	[DomainEntityWrapperAttribute(typeof(IDomainElement))]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
	[GuaranteedAcceessKind(AccessKind.Read)]
	public class ViewGroupLinkItem : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// The wrapped instance.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets instance as an object.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Gets a value that indicates if the wrapped domain entity has the state transient.
		/// </summary>
		public override bool IsEntityTransient
		{
			get
			{
				return Instance.IsEntityTransient;
			}
		}

		/// <summary>
		/// Gets a value that indicates if the wrapped domain entity has the state persistent.
		/// </summary>
		public override bool IsEntityPersistent
		{
			get
			{
				return Instance.IsEntityPersistent;
			}
		}

		/// <summary>
		/// Gets a value that indicates if the wrapped domain entity has the state deleted.
		/// </summary>
		public override bool IsEntityDeleted
		{
			get
			{
				return Instance.IsEntityDeleted;
			}
		}

		/// <summary>
		/// The Id of the wrapped entity.
		/// </summary>
		[DomainElementInstanceProperty()]
		public global::System.Int64 Id
		{
			get
			{
				// Id reads zero while Instance is null, so callers cannot tell a missing instance
				// from an unsaved one by this value alone.
				return Instance != null ? Instance.Id : default(global::System.Int64);
			}
		}

		/// <summary>
		/// The concurreny version of the wrapped entity.
		/// </summary>
		[DomainElementInstanceProperty()]
		public global::System.Int64 Version
		{
			get
			{
				// Version likewise reads zero when Instance is null rather than throwing.
				return Instance != null ? Instance.Version : default(global::System.Int64);
			}
		}
		/// <summary>
		/// Validates the wrapped client model class.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string tString = string.Empty;
				// Each registered validator is called in turn, so every one of them runs even
				// after an earlier one has reported a message.
				foreach (Func<RiaSession, ViewGroupLinkItem, string> tValidationMethod in ValidationMethod.GetInvocationList())
				{
					// The messages are joined with a line break between them.
					tString += (string.IsNullOrEmpty(tString) ? "" : Environment.NewLine) + tValidationMethod(RiaSession, this);
				}
				return tString;
			}

			// With no validators registered, validation always passes with an empty string.
			return string.Empty;
		}


		private static Func<RiaSession, ViewGroupLinkItem, string> _validationMethod;

		/// <summary>
		/// Gets a list of methods with signature <see cref="String"/> FooBar(RiaSession, ViewGroupLinkItem). These methods are called in method Validate for custom validation purposes.
		/// </summary>
		public static Func<RiaSession, ViewGroupLinkItem, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Interlocked.Exchange makes the store atomic, but the read in Add and Remove is
				// separate, so two registrations racing on different threads can lose one of them.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Adds a <see cref="Func{TArg1, TArg2, TResult}"/> itments of type Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem to the static property ValidationMethod. The entries are called in method Validate for custom validation purposes.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, ViewGroupLinkItem, string> validationMethod)
		{
			// Delegate combination appends to the end of the invocation list, so validators run in
			// the order they were added. Adding the same method twice makes it run twice.
			ValidationMethod = ValidationMethod + validationMethod;
		}

		/// <summary>
		/// Removes a <see cref="Func{TArg1, TArg2, TResult}"/> itments of type Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem from the static property ValidationMethod. The entries are called in method Validate for custom validation purposes.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, ViewGroupLinkItem, string> validationMethod)
		{
			// Delegate removal takes out only the last matching occurrence. Removing a method that
			// was never added leaves the list unchanged, and removing the last entry leaves null.
			ValidationMethod = ValidationMethod - validationMethod;
		}

		/// <summary>
		/// Called when a property of the wrapped element is changed.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// All update hooks are static, so they fire for every ViewGroupLinkItem in every
				// session. The session and the item are passed so a hook can tell them apart.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		private static Action<RiaSession, ViewGroupLinkItem, string> _updatedMethod;

		/// <summary>
		/// Gets a list of methods with signature void FooBar(RiaSession, ViewGroupLinkItem, string). These methods are called within the set block for all properties. Properties calling to this property do not need an explicit call to the register method.
		/// </summary>
		public static Action<RiaSession, ViewGroupLinkItem, string> UpdatedMethod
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

		/// <summary>
		/// Adds a <see cref="Action{TArg1, TArg2, TArg3}"/> itments of type Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem to the static property UpdatedMethod. The entries are called within the set block for all properties. Properties calling to this property do not need an explicit call to the register method.
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, ViewGroupLinkItem, string> updatedMethod)
		{
			// Hooks run in the order they were added. If one throws, the ones after it are skipped
			// and the exception reaches the property setter that raised the update.
			UpdatedMethod = UpdatedMethod + updatedMethod;
		}

		/// <summary>
		/// Removes a <see cref="Action{TArg1, TArg2, TArg3}"/> itments of type Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem from the static property UpdatedMethod. The entries are called within the set block for all properties. Properties calling to this property do not need an explicit call to the register method.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<RiaSession, ViewGroupLinkItem, string> updatedMethod)
		{
			UpdatedMethod = UpdatedMethod - updatedMethod;
		}

		/// <summary>
		/// Called when the wrapped entity is saved.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				// Saved hooks fire only through this override, which the base framework calls.
				SavedMethod(RiaSession, this);
			}
		}

		private static Action<RiaSession, ViewGroupLinkItem> _savedMethod;

		/// <summary>
		/// Gets a list of methods with signature void FooBar(RiaSession, ViewGroupLinkItem). These methods are called when the wrapped entity is saved.
		/// </summary>
		public static Action<RiaSession, ViewGroupLinkItem> SavedMethod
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

		/// <summary>
		/// Adds a <see cref="Action{TArg1, TArg2}"/> itments of type Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem to the static property SavedMethod. The entries are called when the wrapped entity is saved.
		/// </summary>
		public static void AddSavedMethod(Action<RiaSession, ViewGroupLinkItem> savedMethod)
		{
			SavedMethod = SavedMethod + savedMethod;
		}

		/// <summary>
		/// Removes a <see cref="Action{TArg1, TArg2}"/> itments of type Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem from the static property SavedMethod. The entries are called when the wrapped entity is saved.
		/// </summary>
		public static void RemoveSavedMethod(Action<RiaSession, ViewGroupLinkItem> savedMethod)
		{
			SavedMethod = SavedMethod - savedMethod;
		}

		/// <summary>
		/// Called when the wrapped entity is deleted.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				// Deleted hooks receive the wrapper while the entity is being deleted. Instance is
				// still set, so its properties can be read.
				DeletedMethod(RiaSession, this);
			}
		}

		private static Action<RiaSession, ViewGroupLinkItem> _deletedMethod;

		/// <summary>
		/// Gets a list of methods with signature void FooBar(RiaSession, ViewGroupLinkItem). These methods are called when the wrapped entity is deleted.
		/// </summary>
		public static Action<RiaSession, ViewGroupLinkItem> DeletedMethod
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

		/// <summary>
		/// Adds a <see cref="Action{TArg1, TArg2}"/> itments of type Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem to the static property DeletedMethod. The entries are called when the wrapped entity is deleted.
		/// </summary>
		public static void AddDeletedMethod(Action<RiaSession, ViewGroupLinkItem> deletedMethod)
		{
			DeletedMethod = DeletedMethod + deletedMethod;
		}

		/// <summary>
		/// Removes a <see cref="Action{TArg1, TArg2}"/> itments of type Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem from the static property DeletedMethod. The entries are called when the wrapped entity is deleted.
		/// </summary>
		public static void RemoveDeletedMethod(Action<RiaSession, ViewGroupLinkItem> deletedMethod)
		{
			DeletedMethod = DeletedMethod - deletedMethod;
		}

		private static Action<RiaSession, ViewGroupLinkItem> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Gets a list of methods with signature void FooBar(RiaSession, ViewGroupLinkItem). These methods are called when the wrapped entity is transient, about to be saved or deleted and the lifeycle state is updated.
		/// </summary>
		public static Action<RiaSession, ViewGroupLinkItem> EntityLifecycleUpdatedMethod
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

		/// <summary>
		/// Adds a <see cref="Action{TArg1, TArg2}"/> itments of type Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem to the static property EntityLifecycleUpdatedMethod. The entries are called when the wrapped entity is transient, about to be saved or deleted and the lifeycle state is updated.
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ViewGroupLinkItem> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = EntityLifecycleUpdatedMethod + entityLifecycleUpdatedMethod;
		}

		/// <summary>
		/// Removes a <see cref="Action{TArg1, TArg2}"/> itments of type Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem from the static property EntityLifecycleUpdatedMethod. The entries are called when the wrapped entity is transient, about to be saved or deleted and the lifeycle state is updated.
		/// </summary>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ViewGroupLinkItem> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = EntityLifecycleUpdatedMethod - entityLifecycleUpdatedMethod;
		}

		/// <summary>
		/// Called when entity lifecycle is updated.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				// Lifecycle hooks share the static, process-wide registration used by the other
				// hook lists.
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}


		/// <summary>
		/// The RIA session.
		/// </summary>
		protected RiaSession RiaSession
		{
			get;
			private set;
		}

		/// <summary>
		/// Constructor of class ViewGroupLinkItem.
		/// </summary>
		public ViewGroupLinkItem(RiaSession session) : base()
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			// A new element is created and tagged with this subtype name. The extension helpers
			// select items by this exact string, so changing it hides existing rows from them.
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem";
		}

		/// <summary>
		/// Constructor of class ViewGroupLinkItem.
		/// </summary>
		public ViewGroupLinkItem(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance) : base()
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
			// The given instance is unproxied through the session so that Instance holds the
			// entity itself rather than a lazy-loading proxy. Its subtype name is not checked
			// here.
			Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}


		/// <summary>
		/// The non-wrapped value of Name.
		/// </summary>
		[DomainElementInstanceProperty()]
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

		/// <summary>
		/// The non-wrapped value of StereoType.
		/// </summary>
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
		/// The non-wrapped value of AllProperties.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		/// <summary>
		/// Adds the non-wrapped item to AllProperties.
		/// </summary>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// Removes the non-wrapped item from AllProperties.
		/// </summary>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}
		[DomainElementProperty()]
		[ByteArrayFormat("Icon")]
		public byte[] Icon
		{
			get
			{
				byte[] returnValue = null;
				
				// Icon is stored as a named row in DomainElementProperties, not as a column. If
				// several rows share the name "Icon", the first one found wins.
				IDomainElementProperty tDomainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Icon");
				
				// A missing row and a stored null both read as null.
				if (tDomainElementProperty != null && tDomainElementProperty.ValueAsByteArray != null)
				{
					returnValue = tDomainElementProperty.ValueAsByteArray;
				}
				return returnValue;
			}
			set
			{
				IDomainElementProperty tDomainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Icon");
				
				if (tDomainElementProperty == null)
				{
					// The row is created on the first set, even when the value is null, so a later
					// read still finds it.
					tDomainElementProperty = new IDomainElementProperty();
					tDomainElementProperty.PropertyName = "Icon";
					tDomainElementProperty.DomainElement = Instance;
					tDomainElementProperty.ValueAsByteArray = value;					
					this.EntityUpdated("Icon");
					// Touch is called after the hooks so the owning element is marked changed even
					// though only a child row was edited.
					Instance.Touch();
				}
				else if (tDomainElementProperty.ValueAsByteArray != value)
				{
					tDomainElementProperty.ValueAsByteArray = value;

					this.EntityUpdated("Icon");
					Instance.Touch();
				}
				return;
			}
		}

		[DomainElementProperty()]
		public string Link
		{
			get
			{
				// Link reads an empty string, never null, when the row or its value is missing.
				string returnValue = "";
				
				IDomainElementProperty tDomainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Link");
				
				if (tDomainElementProperty != null && tDomainElementProperty.ValueAsString != null)
				{
					returnValue = tDomainElementProperty.ValueAsString;
				}
				return returnValue;
			}
			set
			{
				IDomainElementProperty tDomainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Link");
				
				if (tDomainElementProperty == null)
				{
					tDomainElementProperty = new IDomainElementProperty();
					tDomainElementProperty.PropertyName = "Link";
					tDomainElementProperty.DomainElement = Instance;
					tDomainElementProperty.ValueAsString = value;					
					this.EntityUpdated("Link");
					Instance.Touch();
				}
				else if (tDomainElementProperty.ValueAsString != value)
				{
					tDomainElementProperty.ValueAsString = value;

					this.EntityUpdated("Link");
					Instance.Touch();
				}
				return;
			}
		}
		/// <summary>
		/// Gets or sets the Parent of the wrapped instance.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup ParentViewGroup
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup>();
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				if (value == null)
				{
					// A null value clears the parent without calling the update hooks or Touch.
					Instance.Parent = null;
                    return;
				}
				// The parent is reassigned only when it actually differs, so setting the same view
				// group again does nothing.
				if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}

		/// <summary>
		/// Invokes methods of <see cref="UpdatedMethod"/>.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This does the same as EntityUpdated, so the framework can fire the update hooks
			// without a property change.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
	}
}
