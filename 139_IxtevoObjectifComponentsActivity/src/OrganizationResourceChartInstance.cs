using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    /// <summary>
    /// A type to simplify handling of the Organization Resources Chart Instance entity.
    /// </summary>
	[DomainEntityWrapper(typeof(IDomainElement))]
	[AllowedCopyMoveAction(CopyMoveAction.None, false)]
	public class OrganizationResourceChartInstance : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// These handler lists are static, so one registration applies to every chart instance in
		/// every session. The session is passed to each handler because the handler cannot rely on
		/// any per-instance state.
		/// </summary>
		private static Func<RiaSession, OrganizationResourceChartInstance, string> _validationMethod;
		private static Action<RiaSession, OrganizationResourceChartInstance, string> _updatedMethod;
		private static Action<RiaSession, OrganizationResourceChartInstance> _deletedMethod;
		private static Action<RiaSession, OrganizationResourceChartInstance> _savedMethod;
		private static Action<RiaSession, OrganizationResourceChartInstance> _entityLifecycleUpdatedMethod;

		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Gets an instance of the domain element property.
		/// </summary>
		public IDomainElement Instance { get; private set; }
		/// <summary>
		/// Gets the underlying entity wrapped by this instance.
		/// </summary>
		/// <returns>The underlying entity wrapped by this instance.</returns>
		public override Object GetInstance()
		{
			// This returns the wrapped IDomainElement, not the wrapper itself.
			return Instance;
		}
		/// <summary>
		/// Returns true if the underlying instance is currently transient, i.e. not modelled in the database yet.
		/// </summary>
		public override bool IsEntityTransient
		{
			// This and the following state flags read straight from the wrapped element and would
			// throw if Instance were null.
			get { return Instance.IsEntityTransient; }
		}
		/// <summary>
		/// Returns true if the underlying instance is currently persistent, i.e. modelled in the database.
		/// </summary>
		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}
		/// <summary>
		/// Returns true if the underlying instance is currently deleted.
		/// </summary>
		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}
        /// <summary>
        /// Gets the id of the underlying element.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                // 0 stands in for "no element", so a caller sees Id 0 rather than an exception.
                // The constructors shown never leave Instance null.
                if (Instance != null)
                {
                    return Instance.Id;
                }
                return 0;
            }
        }
        /// <summary>
        /// Gets the version of the underlying element.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                // As with Id, 0 is returned when no element is wrapped.
                if (Instance != null)
                {
                    return Instance.Version;
                }
                return 0;
            }
        }
		/// <summary>
		/// Returns the validation errors of the underlying entity.
		/// </summary>
		/// <remarks>
		/// You should normally not have to call this method.
		/// </remarks>
		/// <returns>The collected validation errors, or an empty string if there are none.</returns>
		public override String Validate()
		{
			if (ValidationMethod != null)
			{
				String errors = String.Empty;
				// Each registered validator is called in registration order and its text is
				// appended to one combined string. When no validator is registered, the result is
				// the empty string, which callers read as "no errors".
				foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, OrganizationResourceChartInstance, string>>())
				{
					errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + method(RiaSession, this);
				}
				return errors;
			}
			else
			{
				return String.Empty;
			}
		}
		public static Func<RiaSession, OrganizationResourceChartInstance, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Delegates are immutable, so adding or removing a handler builds a new invocation
			// list. The exchange publishes that new list as one reference write, and a call
			// already in progress keeps running the list it read.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}
		/// <summary>
		/// Name of underlying entity
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			// Name is read from and written to the element directly, with no change check and no
			// update notification here.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}
		/// <summary>
		/// StereoType of underlying entity
		///  One of the following types are allowed: IActivityResourceChartInstance
		/// </summary>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}
		/// <summary>
		/// A list of all properties using any mapping to this element, either directly, in a compartment or on another element.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}
		/// <summary>
		/// Method to add an object to the AllProperties collection.
		/// </summary>
		/// <param name="item">The object to be added to the AllProperties collection.</param>
		/// <remarks>
		/// The following types are allowed as items in this collection:
		/// IProperty
		/// </remarks>
		public void AddItemToAllProperties(IProperty item)
		{
			// Additions and removals go straight to the element; this wrapper raises no update for
			// them.
			Instance.AddItemToAllProperties(item);
		}
		/// <summary>
		/// Method to remove an object from the AllProperties collection.
		/// </summary>
		/// <param name="item">The object to remove.</param>
		/// <remarks>
		/// The following types are allowed as items in this collection:
		/// IProperty
		/// </remarks>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Creates a new instance of the type, wrapping the provided domain element.
		/// </summary>
		/// <param name="session">The session the wrapper belongs to.</param>
		/// <param name="instance">The underlying domain element.</param>
		public OrganizationResourceChartInstance(RiaSession session, IDomainElement instance)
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
			// The element is unproxied so that Instance holds the concrete NHibernate entity
			// rather than a lazy proxy. Type checks and property access on Instance then act on
			// the real object.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Creates a new instance of the type, with underlying new instance of IDomainElement.
		/// </summary>
		/// <param name="session">The session the wrapper belongs to.</param>
		public OrganizationResourceChartInstance(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			Instance = new IDomainElement();
			// SubtypeName is the only thing that marks this generic domain element as an
			// organisation resource chart. The string must stay equal to this class's full name,
			// because lookups match elements by that exact text.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance";
		}
											/// <summary>
        /// The domain element property 'ChartType' for the underlying domain element instance.
        /// <para>
        /// Type: System.Int32
        /// </para>
        /// Storage: Optional.
        /// </summary>
        [DomainElementProperty]
        public Int64 ChartType
        {
            get
            {
                Int64 result = 0;
                // Settings are stored as separate name/value rows on the element rather than as
                // columns. A missing row or a row with no value both read as 0, so 0 cannot be
                // told apart from "never set".
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ChartType");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsLong.HasValue)
					{
						result = domainElementProperty.ValueAsLong.Value;
					}
                }
                return result;
            }
            set
            {
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ChartType");
				// The first write always creates the row and raises the update, even when the
				// value is 0. Later writes raise the update and touch the element only when the
				// stored value actually changes. Setting the same value twice therefore notifies
				// once.
				if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "ChartType";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsLong = value;
                    // The new value is stored before the handlers run, so an update handler
                    // reading ChartType already sees the new value. Touch follows the handlers.
                    EntityUpdated("ChartType");
                    Instance.Touch();
                }
                else if(domainElementProperty.ValueAsLong != value)
                {
                    domainElementProperty.ValueAsLong = value;
                    EntityUpdated("ChartType");
                    Instance.Touch();
                }
            }
        }
													/// <summary>
        /// The domain element property 'DataPointInterval' for the underlying domain element instance.
        /// <para>
        /// Type: System.Int32
        /// </para>
        /// Storage: Optional.
        /// </summary>
        [DomainElementProperty]
        public Int64 DataPointInterval
        {
            get
            {
                Int64 result = 0;
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DataPointInterval");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsLong.HasValue)
					{
						result = domainElementProperty.ValueAsLong.Value;
					}
                }
                return result;
            }
            set
            {
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DataPointInterval");
				if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "DataPointInterval";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsLong = value;
                    EntityUpdated("DataPointInterval");
                    Instance.Touch();
                }
                else if(domainElementProperty.ValueAsLong != value)
                {
                    domainElementProperty.ValueAsLong = value;
                    EntityUpdated("DataPointInterval");
                    Instance.Touch();
                }
            }
        }
													/// <summary>
        /// The domain element property 'ReportMinDate' for the underlying domain element instance.
        /// <para>
        /// Type: System.DateTime
        /// </para>
        /// Storage: Optional.
        /// </summary>
        [DomainElementProperty]
        public DateTime? ReportMinDate
        {
            get
            {
                // Here null means the date was never set or was cleared; unlike the numeric
                // settings, there is no 0 fallback.
                DateTime? result = null;
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsDateTime.HasValue)
					{
						result = domainElementProperty.ValueAsDateTime.Value;
					}
                }
                return result;
            }
            set
            {
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
				if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "ReportMinDate";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsDateTime = value;
                    EntityUpdated("ReportMinDate");
                    Instance.Touch();
                }
                else if(domainElementProperty.ValueAsDateTime != value)
                {
                    domainElementProperty.ValueAsDateTime = value;
                    EntityUpdated("ReportMinDate");
                    Instance.Touch();
                }
            }
        }
													/// <summary>
        /// The domain element property 'ReportMaxDate' for the underlying domain element instance.
        /// <para>
        /// Type: System.DateTime
        /// </para>
        /// Storage: Optional.
        /// </summary>
        [DomainElementProperty]
        public DateTime? ReportMaxDate
        {
            get
            {
                DateTime? result = null;
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsDateTime.HasValue)
					{
						result = domainElementProperty.ValueAsDateTime.Value;
					}
                }
                return result;
            }
            set
            {
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
				if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "ReportMaxDate";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsDateTime = value;
                    EntityUpdated("ReportMaxDate");
                    Instance.Touch();
                }
                else if(domainElementProperty.ValueAsDateTime != value)
                {
                    domainElementProperty.ValueAsDateTime = value;
                    EntityUpdated("ReportMaxDate");
                    Instance.Touch();
                }
            }
        }
													/// <summary>
        /// The domain element property 'ReportMaxDateRelativeIntervalTimeUnit' for the underlying domain element instance.
        /// <para>
        /// Type: System.Int32
        /// </para>
        /// Storage: Optional.
        /// </summary>
        [DomainElementProperty]
        public Int64 ReportMaxDateRelativeIntervalTimeUnit
        {
            get
            {
                Int64 result = 0;
                // Like the other numeric settings, a missing row reads as 0. A relative interval
                // of count 0 in unit 0 is therefore what an unconfigured chart reports.
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsLong.HasValue)
					{
						result = domainElementProperty.ValueAsLong.Value;
					}
                }
                return result;
            }
            set
            {
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");
				if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "ReportMaxDateRelativeIntervalTimeUnit";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsLong = value;
                    EntityUpdated("ReportMaxDateRelativeIntervalTimeUnit");
                    Instance.Touch();
                }
                else if(domainElementProperty.ValueAsLong != value)
                {
                    domainElementProperty.ValueAsLong = value;
                    EntityUpdated("ReportMaxDateRelativeIntervalTimeUnit");
                    Instance.Touch();
                }
            }
        }
													/// <summary>
        /// The domain element property 'ReportMaxDateRelativeIntervalCount' for the underlying domain element instance.
        /// <para>
        /// Type: System.Int32
        /// </para>
        /// Storage: Optional.
        /// </summary>
        [DomainElementProperty]
        public Int64 ReportMaxDateRelativeIntervalCount
        {
            get
            {
                Int64 result = 0;
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsLong.HasValue)
					{
						result = domainElementProperty.ValueAsLong.Value;
					}
                }
                return result;
            }
            set
            {
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");
				if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "ReportMaxDateRelativeIntervalCount";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsLong = value;
                    EntityUpdated("ReportMaxDateRelativeIntervalCount");
                    Instance.Touch();
                }
                else if(domainElementProperty.ValueAsLong != value)
                {
                    domainElementProperty.ValueAsLong = value;
                    EntityUpdated("ReportMaxDateRelativeIntervalCount");
                    Instance.Touch();
                }
            }
        }
		/// <summary>
		/// The owner of the underlying element, of the type 'IPackage'.
		/// <para>
		/// This property is primary closely related to its containment hierarchy.
		/// The property has some restrictions related to what entity types it can be set to.
		/// The read and set access of this property is dependent on the domain element model,
		/// and might therefore cause exceptions if not used properly.
		/// See the domain model documentation of the containment hierarchy of IElement for more information.
		/// </para>
		/// </summary>
		/// <value>The parent element, or null if no parent.</value>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{
			get
			{
				// With no element, the owner reads as null instead of throwing. GetParentAs yields
				// the parent only when it is an IPackage.
				if (Instance == null)
				{
					return null;
				}
				return Instance.GetParentAs<IPackage>();
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				// Assigning null detaches the element from its owner.
				if (value == null)
				{
					Instance.Parent = null;
					return;
				}
				// Parent is reassigned only when it actually differs, so setting the same package
				// again does not mark the element as changed.
				if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}
		/// <summary>
		/// The clients of the current entity that are of the type 'ViewGroupReferenceItem'.
		/// <para>
		/// This property is used to access the clients of the underlying element,
		/// e.g. wrapper instances wrapping elements that depends on the current element.
		/// </para>
		/// </summary>
		[Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
		public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                // A new list is built on every read. Adding to or removing from the returned list
                // has no effect on the element's clients.
                var dependencies = Instance?.Clients;
				if (dependencies == null) return result;
                // Only dependencies whose SubtypeName matches the view group reference item type
                // are included. Any other kind of client is skipped.
                foreach (var dependency in dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                    // Each matching dependency is wrapped by subtype name through the entity
                    // service, so the items come back as wrappers rather than raw dependencies.
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", dependency));
                }
				return result;
			}
		}
		/// <summary>
		/// The property name is passed to every update handler so that a handler can react to one
		/// setting only.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// A single call runs every registered update handler in order. If one handler
				// throws, the handlers after it are skipped.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
		public static Action<RiaSession, OrganizationResourceChartInstance, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				// Deleted handlers receive this wrapper, whose element may already report
				// IsEntityDeleted.
				DeletedMethod(RiaSession, this);
			}
		}
		public static Action<RiaSession, OrganizationResourceChartInstance> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}
		/// <summary>
		/// Adds the specified function to the invocation list for when the underlying instance is validated.
		/// </summary>
		/// <param name="validationMethod">The method to add to the invocation list.</param>
		public static void AddValidationMethod(Func<RiaSession, OrganizationResourceChartInstance, string> validationMethod)
		{
			// Delegate.Combine treats a null list as empty, so the first registration simply
			// becomes the list. Registering the same method twice makes it run twice per
			// validation.
			ValidationMethod = (Func<RiaSession, OrganizationResourceChartInstance, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Removes the specified function from the invocation list for when the underlying instance is validated.
		/// </summary>
		/// <param name="validationMethod">The method to remove from the invocation list.</param>
		public static void RemoveValidationMethod(Func<RiaSession, OrganizationResourceChartInstance, string> validationMethod)
		{
			// Delegate.Remove drops the last matching registration only. Removing a method that
			// was never added leaves the list unchanged. Removing the final handler sets the list
			// back to null, which is why every invoker checks for null first.
			ValidationMethod = (Func<RiaSession, OrganizationResourceChartInstance, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Adds the specified action to the invocation list for when the underlying instance is updated.
		/// </summary>
		/// <param name="updatedMethod">Action to add to the invocation list.</param>
		public static void AddUpdatedMethod(Action<RiaSession, OrganizationResourceChartInstance, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, OrganizationResourceChartInstance, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		/// <summary>
		/// Removes the specified function from the invocation list for when the underlying instance is updated.
		/// </summary>
		/// <param name="updatedMethod">Action to remove from the invocation list.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, OrganizationResourceChartInstance, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, OrganizationResourceChartInstance, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				// Saved handlers run with the same session that created the wrapper.
				SavedMethod(RiaSession, this);
			}
		}
		public static Action<RiaSession, OrganizationResourceChartInstance> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}
		/// <summary>
		/// Adds the specified action to the invocation list for when the underlying instance is saved.
		/// </summary>
		/// <param name="savedMethod">Action to add to the invocation list.</param>
		public static void AddSavedMethod(Action<RiaSession, OrganizationResourceChartInstance> savedMethod)
		{
			SavedMethod = (Action<RiaSession, OrganizationResourceChartInstance>)Delegate.Combine(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Removes the specified function from the invocation list for when the underlying instance is saved.
		/// </summary>
		/// <param name="savedMethod">Action to remove from the invocation list.</param>
		public static void RemoveSavedMethod(Action<RiaSession, OrganizationResourceChartInstance> savedMethod)
		{
			SavedMethod = (Action<RiaSession, OrganizationResourceChartInstance>)Delegate.Remove(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Adds the specified action to the invocation list for when the underlying instance is deleted.
		/// </summary>
		/// <param name="deletedMethod">Action to add to the invocation list.</param>
		public static void AddDeletedMethod(Action<RiaSession, OrganizationResourceChartInstance> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, OrganizationResourceChartInstance>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Removes the specified function from the invocation list for when the underlying instance is deleted.
		/// </summary>
		/// <param name="deletedMethod">Action to remove from the invocation list.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, OrganizationResourceChartInstance> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, OrganizationResourceChartInstance>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		public static Action<RiaSession, OrganizationResourceChartInstance> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}
		/// <summary>
		/// Adds the specified action to the invocation list when execution of LifefycleUpdatedMethod involving this entity.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">Action to add to the invocation list.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, OrganizationResourceChartInstance> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, OrganizationResourceChartInstance>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		/// <summary>
		/// Removes the specified function from the invocation list for when EntityLifecycleUpdatedMethod is triggered/executed involving this entity.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">Action to remove from the invocation list.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, OrganizationResourceChartInstance> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, OrganizationResourceChartInstance>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				// Lifecycle handlers receive only the session and the wrapper and carry no
				// property name.
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}
		/// <summary>
		/// This runs the same update handlers as EntityUpdated and does nothing when none are
		/// registered.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
