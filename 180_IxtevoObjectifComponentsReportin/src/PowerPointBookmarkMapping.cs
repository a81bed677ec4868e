/*
 * Wraps a generic domain element so it reads as a PowerPoint bookmark mapping. Its scalar values
 * are stored as name/value rows in the element's DomainElementProperties. The constructor either
 * creates a new element stamped with this wrapper's subtype name, or adopts an existing one after
 * passing it through EntityService.UnproxyEntity. Each property setter finds or creates its row,
 * writes the value, then runs the shared static updated hook and calls Instance.Touch. Hook chains
 * are static, so every instance shares them; the Add/Remove methods change them, and each
 * lifecycle override invokes one with the instance's session.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
	#region Usings and Aliases

	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Security.Permissions;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


	#endregion USings and Aliases

	#region Attributes

	[DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
	public class PowerPointBookmarkMapping : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Set once in a constructor and passed as the first argument to every registered hook, so
		/// hooks see the session that created or adopted this wrapper.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Every wrapper property reads or writes through this element; the first constructor
		/// assigns a fresh element, the second assigns what UnproxyEntity returns for the given
		/// one.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }
		public override object GetInstance()
		{
			return Instance;
		}
		/// <summary>
		/// These lifecycle flags forward straight to Instance with no null check, unlike Id and
		/// Version below.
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
		#region Instance Access Wrapper
		/// <summary>
		/// Id and Version fall back to 0 when Instance is null instead of forwarding.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id { get { return (Instance == null ? 0 : Instance.Id); } }
		[DomainElementInstanceProperty]
		public long Version { get { return (Instance == null ? 0 : Instance.Version); } }
		#endregion Instance Access Wrapper
		#region Methods stub
		/// <summary>
		/// Runs each registered validator in registration order and concatenates the results,
		/// putting a newline before a result only once the text so far is non-empty. Example:
		/// validators returning "A", "" and "B" give "A", then "A"+NewLine+"", then that plus
		/// NewLine+"B". With no validators registered the result is the empty string.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string retVal = string.Empty;
				// GetInvocationList splits the multicast chain so each validator's return value is
				// collected; invoking the chain directly would yield only the last validator's
				// string.
				foreach (Func<RiaSession, PowerPointBookmarkMapping, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PowerPointBookmarkMapping, string>>())
					retVal += ((string.IsNullOrEmpty(retVal)) ? "" : Environment.NewLine) + method(RiaSession, this);
				return retVal;
			}
			else
				return string.Empty;
		}
		/// <summary>
		/// Static, so one chain serves all instances of this wrapper; the setter swaps the whole
		/// delegate reference with Interlocked.Exchange.
		/// </summary>
		private static Func<RiaSession, PowerPointBookmarkMapping, string> _validationMethod;
		public static Func<RiaSession, PowerPointBookmarkMapping, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Delegate.Combine appends to the end of the chain, so validators run in the order added;
		/// combining with a null chain yields just the new delegate, and adding the same delegate
		/// twice makes it run twice.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, PowerPointBookmarkMapping, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, PowerPointBookmarkMapping, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Delegate.Remove drops the last matching occurrence; removing the only entry leaves the
		/// chain null, and removing an unregistered delegate leaves it unchanged.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, PowerPointBookmarkMapping, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, PowerPointBookmarkMapping, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Invokes every updated handler in order with the changed property's name; a handler that
		/// throws stops the ones after it.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
				UpdatedMethod(RiaSession, this, propertyName);
		}
		/// <summary>
		/// Shared chain fired by EntityUpdated and InvokeUpdatedMethods, and by each property
		/// setter below when a stored value is written.
		/// </summary>
		private static Action<RiaSession, PowerPointBookmarkMapping, string> _updatedMethod;
		public static Action<RiaSession, PowerPointBookmarkMapping, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}
		/// <summary>
		/// Same call as EntityUpdated with the same arguments, so both entry points reach the
		/// identical handler chain.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
				UpdatedMethod(RiaSession, this, propertyName);
		}

		/// <summary>
		/// Combine appends, so handlers run in the order they were added.
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, PowerPointBookmarkMapping, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PowerPointBookmarkMapping, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, PowerPointBookmarkMapping, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PowerPointBookmarkMapping, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Runs the saved handlers, if any, with this wrapper and its session.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
				SavedMethod(RiaSession, this);
		}
		/// <summary>
		/// Shared chain of saved handlers; like the others, it is null until something is added.
		/// </summary>
		private static Action<RiaSession, PowerPointBookmarkMapping> _savedMethod;
		public static Action<RiaSession, PowerPointBookmarkMapping> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<RiaSession, PowerPointBookmarkMapping> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PowerPointBookmarkMapping>)System.Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, PowerPointBookmarkMapping> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PowerPointBookmarkMapping>)System.Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Runs the deleted handlers, if any, with this wrapper and its session.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
				DeletedMethod(RiaSession, this);
		}
		private static Action<RiaSession, PowerPointBookmarkMapping> _deletedMethod;
		public static Action<RiaSession, PowerPointBookmarkMapping> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<RiaSession, PowerPointBookmarkMapping> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PowerPointBookmarkMapping>)System.Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, PowerPointBookmarkMapping> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PowerPointBookmarkMapping>)System.Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Shared chain for lifecycle changes; it is fired only from EntityLifecycleUpdated below.
		/// </summary>
		private static Action<RiaSession, PowerPointBookmarkMapping> _entityLifecycleUpdatedMethod;
		public static Action<RiaSession, PowerPointBookmarkMapping> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PowerPointBookmarkMapping> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PowerPointBookmarkMapping>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PowerPointBookmarkMapping> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PowerPointBookmarkMapping>)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Does nothing when no lifecycle handler has been added.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
				EntityLifecycleUpdatedMethod(RiaSession, this);
		}

		#endregion Methods stub
		#region Element Title Template
		// This wrapper does not contain a Title Template definition.
		// To access wrapper Name property please refer to IElement interface Name property accesed via Instance.
		[DomainElementInstanceProperty]
		public string Name
		{
			// Reads and writes the element's own Name directly, not a stored name/value row, and
			// does not fire the updated hook.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}
		#endregion

		#region Element StereoType association
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			// Forwards to the element's stereotype with no hook or Touch call.
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		#endregion
		#region Element AllProperties association
		//		Associated with Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.AllProperties
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties { get { return Instance.AllProperties; } }
		/// <summary>
		/// Adding and removing go straight to the element; the AllProperties getter returns the
		/// element's read-only view, so these methods are the way to change it through this
		/// wrapper.
		/// </summary>
		public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}
		#endregion

		#region Construction and Translation Support

		/// <summary>
		/// Builds a new element and stamps its SubtypeName; other wrappers and queries tell element
		/// kinds apart by this string, as ContextNavigationPath and PowerPointConfiguration do
		/// below.
		/// </summary>
		public PowerPointBookmarkMapping(RiaSession session)
		{
			if (session == null)
				throw new System.ArgumentNullException("session");
			RiaSession = session;
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping";
		}
		/// <summary>
		/// Both arguments are required; the given element's SubtypeName is left as it is, so it
		/// should already name this wrapper's type.
		/// </summary>
		public PowerPointBookmarkMapping(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
		{
			if (session == null)
				throw new System.ArgumentNullException("session");
			if (instance == null)
				throw new System.ArgumentNullException("instance");
			RiaSession = session;
			Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}
		#endregion

		#region Entity Proeprties
		/// <summary>
		/// Getter returns the first row named "BookmarkName", or "" when the row or its value is
		/// missing. The setter creates the row, linked to the element through DomainElement, when
		/// none exists, and then always fires the updated hook and Touch, even for an empty value.
		/// When a row exists, it writes, fires and touches only if the value changed.
		/// </summary>
		[DomainElementProperty]
		public string BookmarkName
		{
			get
			{
				string retVal = "";
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BookmarkName");
				if (prop != null && prop.ValueAsString != null)
					retVal = prop.ValueAsString;
				return retVal;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BookmarkName");
				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "BookmarkName";
					prop.DomainElement = Instance;
					prop.ValueAsString = value;
					EntityUpdated("BookmarkName");
					Instance.Touch();
				}
				else
				{
					// String != compares by value, so assigning an equal string does not fire the
					// hook or Touch the element.
					if (prop.ValueAsString != value)
					{
						prop.ValueAsString = value;
						EntityUpdated("BookmarkName");
						Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// Stored as a long row; a missing row and a null value both read as 0, so the getter
		/// cannot tell unset from 0.
		/// </summary>
		[DomainElementProperty]
		public long BookmarkKind
		{
			get
			{
				long retVal = 0;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BookmarkKind");
				if (prop != null)
				{
					if (prop.ValueAsLong != null)
						retVal = (long)prop.ValueAsLong;
				}
				return retVal;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BookmarkKind");
				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "BookmarkKind";
					prop.DomainElement = Instance;
					prop.ValueAsLong = value;
					EntityUpdated("BookmarkKind");
					Instance.Touch();
				}
				else
				{
					// Lifted comparison of a nullable long: a null stored value differs from every
					// long, so setting 0 over null still writes, fires the hook and touches.
					// Example: null stored, set 0, null != 0 is true, so the row becomes 0.
					if (prop.ValueAsLong != value)
					{
						prop.ValueAsLong = value;
						EntityUpdated("BookmarkKind");
						Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// The lambda compares each row's own PropertyName field with the literal "PropertyName",
		/// the key under which this wrapper property's value is stored.
		/// </summary>
		[DomainElementProperty]
		public string PropertyName
		{
			get
			{
				string retVal = "";
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PropertyName");
				if (prop != null && prop.ValueAsString != null)
					retVal = prop.ValueAsString;
				return retVal;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PropertyName");
				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "PropertyName";
					prop.DomainElement = Instance;
					prop.ValueAsString = value;
					EntityUpdated("PropertyName");
					Instance.Touch();
				}
				else
				{
					if (prop.ValueAsString != value)
					{
						prop.ValueAsString = value;
						EntityUpdated("PropertyName");
						Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// Same long-row pattern as BookmarkKind, keyed "PropertyKind"; a missing row reads 0.
		/// </summary>
		[DomainElementProperty]
		public long PropertyKind
		{
			get
			{
				long retVal = 0;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PropertyKind");
				if (prop != null)
				{
					if (prop.ValueAsLong != null)
						retVal = (long)prop.ValueAsLong;
				}
				return retVal;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PropertyKind");
				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "PropertyKind";
					prop.DomainElement = Instance;
					prop.ValueAsLong = value;
					EntityUpdated("PropertyKind");
					Instance.Touch();
				}
				else
				{
					if (prop.ValueAsLong != value)
					{
						prop.ValueAsLong = value;
						EntityUpdated("PropertyKind");
						Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// Same long-row pattern, keyed "PropertyTypeKind"; a missing row or null value reads 0.
		/// </summary>
		[DomainElementProperty]
		public long PropertyTypeKind
		{
			get
			{
				long retVal = 0;
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PropertyTypeKind");
				if (prop != null)
				{
					if (prop.ValueAsLong != null)
						retVal = (long)prop.ValueAsLong;
				}
				return retVal;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PropertyTypeKind");
				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "PropertyTypeKind";
					prop.DomainElement = Instance;
					prop.ValueAsLong = value;
					EntityUpdated("PropertyTypeKind");
					Instance.Touch();
				}
				else
				{
					if (prop.ValueAsLong != value)
					{
						prop.ValueAsLong = value;
						EntityUpdated("PropertyTypeKind");
						Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// String-row pattern keyed "CalculatedPropertyFullTypeName"; reads "" when unset.
		/// </summary>
		[DomainElementProperty]
		public string CalculatedPropertyFullTypeName
		{
			get
			{
				string retVal = "";
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CalculatedPropertyFullTypeName");
				if (prop != null && prop.ValueAsString != null)
					retVal = prop.ValueAsString;
				return retVal;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CalculatedPropertyFullTypeName");
				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "CalculatedPropertyFullTypeName";
					prop.DomainElement = Instance;
					prop.ValueAsString = value;
					EntityUpdated("CalculatedPropertyFullTypeName");
					Instance.Touch();
				}
				else
				{
					if (prop.ValueAsString != value)
					{
						prop.ValueAsString = value;
						EntityUpdated("CalculatedPropertyFullTypeName");
						Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// String-row pattern keyed "Parameter"; creating the row fires the hook even when the
		/// value assigned is null or empty.
		/// </summary>
		[DomainElementProperty]
		public string Parameter
		{
			get
			{
				string retVal = "";
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Parameter");
				if (prop != null && prop.ValueAsString != null)
					retVal = prop.ValueAsString;
				return retVal;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Parameter");
				if (prop == null)
				{
					prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
					prop.PropertyName = "Parameter";
					prop.DomainElement = Instance;
					prop.ValueAsString = value;
					EntityUpdated("Parameter");
					Instance.Touch();
				}
				else
				{
					if (prop.ValueAsString != value)
					{
						prop.ValueAsString = value;
						EntityUpdated("Parameter");
						Instance.Touch();
					}
				}
			}
		}
		#endregion

		#region Associations

		/// <summary>
		/// Maps onto the element's ReferencedElement. The setter clears it for null and reassigns
		/// only when the new value is not Equals to the current one, so assigning the same element
		/// changes nothing. A null Instance makes the getter return null and the setter a no-op.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ReferencedElement")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ContextElement
		{
			get
			{
				if (Instance == null)
					return null;
				return Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>();
			}
			set
			{
				if (Instance == null)
					return;
				if (value == null)
					Instance.ReferencedElement = null;
				else if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals( value ))
					Instance.ReferencedElement = value;
			}
		}

		/// <summary>
		/// Each get builds a new list from the child elements whose SubtypeName marks them as
		/// navigation-path entries, wrapping each in a new wrapper. Adding to or removing from the
		/// returned list does not change Instance.DomainElements.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath")]
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath> ContextNavigationPath
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath> retVal = new System.Collections.Generic.List<Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath>();
				if (Instance == null)
					return retVal;
				foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement e in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath"))
					retVal.Add(new Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath(RiaSession, e));
				return retVal;
			}
		}
		/// <summary>
		/// Returns a new configuration wrapper only when the parent's SubtypeName marks it as a
		/// configuration; any other parent, or none, yields null. The setter compares against
		/// value.Instance and assigns the parent only when it differs, and clears it for null.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration")]
		public virtual Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration PowerPointConfiguration
		{
			get
			{
				if (Instance == null)
					return null;
				Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement parent = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
				if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration")
					return new Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration(RiaSession, parent);
				return null;
			}
			set
			{
				if (Instance == null)
					return;
				if (value == null)
					Instance.Parent = null;
				else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					Instance.Parent = value.Instance;
			}
		}

		#endregion

	}
	#endregion
}
