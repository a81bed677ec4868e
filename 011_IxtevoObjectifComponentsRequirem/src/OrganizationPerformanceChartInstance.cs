/*
 * Wraps one IDomainElement and exposes chart settings that live as rows keyed by property name in
 * the element's DomainElementProperties collection, plus the element's name, stereotype,
 * properties, parent package and certain outgoing dependencies. Each value setter stores the new
 * value, fires EntityUpdated with the property name and then calls Touch on the element.
 * EntityUpdated and the other lifecycle hooks forward to static multicast delegates, so callbacks
 * registered through the Add and Remove methods are shared by every instance in the process. Each
 * callback receives the session given to the constructor and the wrapper itself.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
	[DomainEntityWrapper(typeof(IDomainElement))]
	[AllowedCopyMoveAction(CopyMoveAction.Copy, false)]
	public class OrganizationPerformanceChartInstance : AbstractDomainEntityWrapper
	{
		#region Instance

		/// <summary>
		/// Set once by either constructor and never null afterwards; passed to every registered
		/// callback and to EntityService lookups.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Both constructors leave this non-null. Name, StereoType, AllProperties and the value
		/// properties use it without a null check.
		/// </summary>
		public IDomainElement Instance { get; private set; }

		public override Object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// The three lifecycle flags are read straight from the wrapped element and are not cached.
		/// </summary>
		public override Boolean IsEntityTransient
		{
			get
			{
				return Instance.IsEntityTransient;
			}
		}
		public override Boolean IsEntityPersistent
		{
			get
			{
				return Instance.IsEntityPersistent;
			}
		}
		public override Boolean IsEntityDeleted
		{
			get
			{
				return Instance.IsEntityDeleted;
			}
		}

		/// <summary>
		/// Falls back to 0 when there is no wrapped element.
		/// </summary>
		[DomainElementInstanceProperty]
		public Int64 Id
		{
			get
			{
				return Instance != null ? Instance.Id : 0;
			}
		}
		[DomainElementInstanceProperty]
		public Int64 Version
		{
			get
			{
				return Instance != null ? Instance.Version : 0;
			}
		}

		/// <summary>
		/// Each validator receives this wrapper's own session and the wrapper itself. With no
		/// validator registered the result is empty, which reads as valid.
		/// </summary>
		public override String Validate()
		{
			// Each registered validator runs in registration order and their messages are joined
			// into one string with a line break between them; an empty result means every
			// validator passed. A validator returning null contributes nothing.
			return ValidationMethod != null 
				? ValidationMethod.GetInvocationList().Cast<Func<RiaSession, OrganizationPerformanceChartInstance, String>>().Aggregate(String.Empty, (current, method) => current + ((String.IsNullOrEmpty(current) ? "" : Environment.NewLine) + method(RiaSession, this))) 
				: String.Empty;
		}
		#endregion

		#region Overrides

		[DomainElementInstanceProperty]
		public String Name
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

		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}
		/// <summary>
		/// Adding and removing go straight to the wrapped element, so AllProperties reflects the
		/// change on its next read.
		/// </summary>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		#endregion
		#region Class members
		/// <summary>
		/// Static, so all instances share one chain. It holds every validator added through
		/// AddValidationMethod, or null when none is registered.
		/// </summary>
		private static Func<RiaSession, OrganizationPerformanceChartInstance, String> _validationMethod;
		public static Func<RiaSession, OrganizationPerformanceChartInstance, String> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The new delegate reference is published in a single atomic swap.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		private static Action<RiaSession, OrganizationPerformanceChartInstance, String> _updatedMethod;
		/// <summary>
		/// Every value setter below calls this after storing a changed value, so update callbacks
		/// can read the new value through the getter.
		/// </summary>
		public override void EntityUpdated(String propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
		public static Action<RiaSession, OrganizationPerformanceChartInstance, String> UpdatedMethod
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

		private static Action<RiaSession, OrganizationPerformanceChartInstance> _deletedMethod;
		/// <summary>
		/// Forwards a delete notification to every registered delete callback, in registration
		/// order.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}
		public static Action<RiaSession, OrganizationPerformanceChartInstance> DeletedMethod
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
		/// Delegate.Combine with a null chain returns the added delegate, so the first registration
		/// needs no special case. Adding the same method twice makes it run twice.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, OrganizationPerformanceChartInstance, String> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, OrganizationPerformanceChartInstance, String>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Delegate.Remove drops the last matching registration. Removing a method that was never
		/// added leaves the chain unchanged. Removing the only one sets the chain to null.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, OrganizationPerformanceChartInstance, String> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, OrganizationPerformanceChartInstance, String>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, OrganizationPerformanceChartInstance, String> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, OrganizationPerformanceChartInstance, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		public static void RemoveUpdatedMethod(Action<RiaSession, OrganizationPerformanceChartInstance, String> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, OrganizationPerformanceChartInstance, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		private static Action<RiaSession, OrganizationPerformanceChartInstance> _savedMethod;
		/// <summary>
		/// Forwards a save notification to every registered save callback, in registration order.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}
		public static Action<RiaSession, OrganizationPerformanceChartInstance> SavedMethod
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
		public static void AddSavedMethod(Action<RiaSession, OrganizationPerformanceChartInstance> savedMethod)
		{
			SavedMethod = (Action<RiaSession, OrganizationPerformanceChartInstance>)Delegate.Combine(SavedMethod, savedMethod);
		}
		public static void RemoveSavedMethod(Action<RiaSession, OrganizationPerformanceChartInstance> savedMethod)
		{
			SavedMethod = (Action<RiaSession, OrganizationPerformanceChartInstance>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, OrganizationPerformanceChartInstance> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, OrganizationPerformanceChartInstance>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		public static void RemoveDeletedMethod(Action<RiaSession, OrganizationPerformanceChartInstance> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, OrganizationPerformanceChartInstance>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Shared by all instances, like the other chains. It is run only by
		/// EntityLifecycleUpdated.
		/// </summary>
		private static Action<RiaSession, OrganizationPerformanceChartInstance> _entityLifecycleUpdatedMethod;
		public static Action<RiaSession, OrganizationPerformanceChartInstance> EntityLifecycleUpdatedMethod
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
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, OrganizationPerformanceChartInstance> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, OrganizationPerformanceChartInstance>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, OrganizationPerformanceChartInstance> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, OrganizationPerformanceChartInstance>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}
		/// <summary>
		/// Has the same effect as EntityUpdated: both run the shared update chain with the given
		/// property name.
		/// </summary>
		public override void InvokeUpdatedMethods(String propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod.Invoke(RiaSession, this, propertyName);
			}
		}
		#endregion

		/// <summary>
		/// Null arguments are rejected before any state is set. The stored element is whatever
		/// EntityService.UnproxyEntity returns for the given instance, not necessarily the argument
		/// itself.
		/// </summary>
		public OrganizationPerformanceChartInstance(RiaSession session, IDomainElement instance)
		{
			if (session == null)
			{
				throw  new ArgumentNullException("session");
			}

			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			RiaSession = session;
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Creates a new element and stamps its SubtypeName with this wrapper's full type name,
		/// which is the same kind of string that ViewGroupReferenceItems filters on.
		/// </summary>
		public OrganizationPerformanceChartInstance(RiaSession session)
		{
			if (session == null)
			{
				throw  new ArgumentNullException("session");
			}

			RiaSession = session;
			Instance =  new IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance";
		}

		/// <summary>
		/// Reads the first row named "DataPointInterval". A missing row and a row holding null both
		/// read as 0, so 0 cannot be told apart from "never set".
		/// </summary>
		[DomainElementProperty]
		public Int64 DataPointInterval
		{
			get
			{
				var returnValue = 0L;

				var properties = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DataPointInterval");
				if (properties != null)
				{
					if (properties.ValueAsLong.HasValue)
					{
						returnValue = properties.ValueAsLong.Value;
					}
				}

				return returnValue;
			}
			set
			{
				// The first assignment always creates a row and notifies, even when the value is
				// 0. Later assignments act only on a real change. If 5 is stored, setting 5 does
				// nothing, while setting 7 stores 7, fires EntityUpdated("DataPointInterval") and
				// touches the element.
				var propertyObject = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DataPointInterval");
				if (propertyObject == null)
				{
					propertyObject = new IDomainElementProperty();
					propertyObject.PropertyName = "DataPointInterval";
					propertyObject.DomainElement = Instance;

					propertyObject.ValueAsLong = value;
					// The value is stored before notifying, so callbacks see the new value.
					EntityUpdated("DataPointInterval");
        
					Instance.Touch();
				}
				else if (propertyObject.ValueAsLong != value)
				{
					propertyObject.ValueAsLong = value;
					EntityUpdated("DataPointInterval");
        
					Instance.Touch();
				}
			}
		}
		/// <summary>
		/// Returns null both when no row exists and when the row holds no date.
		/// </summary>
		[DomainElementProperty]
		public DateTime? ReportMinDate
		{
			get
			{
				DateTime? returnValue = null;

				var properties = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
				if (properties != null)
				{
					if (properties.ValueAsDateTime.HasValue)
					{
						returnValue = properties.ValueAsDateTime;
					}
				}

				return returnValue;
			}
			set
			{
				// Assigning null when no row exists still creates a row holding null and sends a
				// notification. Nullable comparison treats two nulls as equal, so assigning null
				// over null does nothing later.
				var propertyObject = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
				if (propertyObject == null)
				{
					propertyObject = new IDomainElementProperty();
					propertyObject.PropertyName = "ReportMinDate";
					propertyObject.DomainElement = Instance;

					propertyObject.ValueAsDateTime = value;
					EntityUpdated("ReportMinDate");
        
					Instance.Touch();
				}
				else if (propertyObject.ValueAsDateTime != value)
				{
					propertyObject.ValueAsDateTime = value;
					EntityUpdated("ReportMinDate");
        
					Instance.Touch();
				}
			}
		}
		[DomainElementProperty]
		public DateTime? ReportMaxDate
		{
			get
			{
				DateTime? returnValue = null;

				var properties = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
				if (properties != null)
				{
					if (properties.ValueAsDateTime.HasValue)
					{
						returnValue = properties.ValueAsDateTime;
					}
				}

				return returnValue;
			}
			set
			{
				var propertyObject = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
				if (propertyObject == null)
				{
					propertyObject = new IDomainElementProperty();
					propertyObject.PropertyName = "ReportMaxDate";
					propertyObject.DomainElement = Instance;

					propertyObject.ValueAsDateTime = value;
					EntityUpdated("ReportMaxDate");
        
					Instance.Touch();
				}
				else if (propertyObject.ValueAsDateTime != value)
				{
					propertyObject.ValueAsDateTime = value;
					EntityUpdated("ReportMaxDate");
        
					Instance.Touch();
				}
			}
		}
		/// <summary>
		/// A missing row and a null stored string both read as an empty string.
		/// </summary>
		[DomainElementProperty]
		public String StatesForCreatedRequirements
		{
			get
			{
				string returnValue = "";

				var properties = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StatesForCreatedRequirements");
				if (properties != null && properties.ValueAsString != null)
				{
					returnValue = properties.ValueAsString;
				}

				return returnValue;
			}
			set
			{
				// Comparison uses the stored string, not the getter's result. A row holding null
				// therefore counts as changed when "" is assigned: the null becomes "" and a
				// notification is sent, although the getter returned "" before and after.
				var propertyObject = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StatesForCreatedRequirements");
				if (propertyObject == null)
				{
					propertyObject = new IDomainElementProperty();
					propertyObject.PropertyName = "StatesForCreatedRequirements";
					propertyObject.DomainElement = Instance;

					propertyObject.ValueAsString = value;
					EntityUpdated("StatesForCreatedRequirements");
        
					Instance.Touch();
				}
				else if (propertyObject.ValueAsString != value)
				{
					propertyObject.ValueAsString = value;
					EntityUpdated("StatesForCreatedRequirements");
        
					Instance.Touch();
				}
			}
		}
		/// <summary>
		/// Same storage, defaulting and change rules as StatesForCreatedRequirements, under the row
		/// name "StatesForCompletedRequirements".
		/// </summary>
		[DomainElementProperty]
		public String StatesForCompletedRequirements
		{
			get
			{
				string returnValue = "";

				var properties = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StatesForCompletedRequirements");
				if (properties != null && properties.ValueAsString != null)
				{
					returnValue = properties.ValueAsString;
				}

				return returnValue;
			}
			set
			{
				var propertyObject = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StatesForCompletedRequirements");
				if (propertyObject == null)
				{
					propertyObject = new IDomainElementProperty();
					propertyObject.PropertyName = "StatesForCompletedRequirements";
					propertyObject.DomainElement = Instance;

					propertyObject.ValueAsString = value;
					EntityUpdated("StatesForCompletedRequirements");
        
					Instance.Touch();
				}
				else if (propertyObject.ValueAsString != value)
				{
					propertyObject.ValueAsString = value;
					EntityUpdated("StatesForCompletedRequirements");
        
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Maps to the element's parent, read through GetParentAs&lt;IPackage&gt;. Unlike the value
		/// properties, the setter neither fires EntityUpdated nor calls Touch.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{
			get
			{
				return Instance == null
					? null
					: Instance.GetParentAs<IPackage>();
			}

			set
			{
				if (Instance == null)
				{
					return;
				}

				// Assigning null detaches the element from its parent.
				if (value == null)
				{
					Instance.Parent = null;
					return;
				}

				// Parent is reassigned only when it differs from the given package, so
				// re-assigning the current package leaves the element untouched.
				if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}

		/// <summary>
		/// Stored as a long row named "ReportMinDateRelativeIntervalCount". It follows the same
		/// default-to-0, create-on-first-set and notify-on-change rules as DataPointInterval.
		/// </summary>
		[DomainElementProperty]
		public Int64 ReportMinDateRelativeIntervalCount
		{
			get
			{
				var returnValue = 0L;

				var properties = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDateRelativeIntervalCount");
				if (properties != null)
				{
					if (properties.ValueAsLong.HasValue)
					{
						returnValue = properties.ValueAsLong.Value;
					}
				}

				return returnValue;
			}
			set
			{
				var propertyObject = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDateRelativeIntervalCount");
				if (propertyObject == null)
				{
					propertyObject = new IDomainElementProperty();
					propertyObject.PropertyName = "ReportMinDateRelativeIntervalCount";
					propertyObject.DomainElement = Instance;

					propertyObject.ValueAsLong = value;
					EntityUpdated("ReportMinDateRelativeIntervalCount");
        
					Instance.Touch();
				}
				else if (propertyObject.ValueAsLong != value)
				{
					propertyObject.ValueAsLong = value;
					EntityUpdated("ReportMinDateRelativeIntervalCount");
        
					Instance.Touch();
				}
			}
		}
		/// <summary>
		/// Same long-row pattern under the name "ReportMinDateRelativeIntervalTimeUnit". The stored
		/// number is handed back as is, without interpretation.
		/// </summary>
		[DomainElementProperty]
		public Int64 ReportMinDateRelativeIntervalTimeUnit
		{
			get
			{
				var returnValue = 0L;

				var properties = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDateRelativeIntervalTimeUnit");
				if (properties != null)
				{
					if (properties.ValueAsLong.HasValue)
					{
						returnValue = properties.ValueAsLong.Value;
					}
				}

				return returnValue;
			}
			set
			{
				var propertyObject = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDateRelativeIntervalTimeUnit");
				if (propertyObject == null)
				{
					propertyObject = new IDomainElementProperty();
					propertyObject.PropertyName = "ReportMinDateRelativeIntervalTimeUnit";
					propertyObject.DomainElement = Instance;

					propertyObject.ValueAsLong = value;
					EntityUpdated("ReportMinDateRelativeIntervalTimeUnit");
        
					Instance.Touch();
				}
				else if (propertyObject.ValueAsLong != value)
				{
					propertyObject.ValueAsLong = value;
					EntityUpdated("ReportMinDateRelativeIntervalTimeUnit");
        
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Builds a new list on every read, so adding to or removing from the returned list does
		/// not change the element's dependencies.
		/// </summary>
		[Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
		public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
		{
			get
			{
				var returnValue = new List<IDomainEntityWrapper>();

				// With no element or no Clients collection, the result is an empty list rather
				// than null.
				var outgoingDependencies = Instance?.Clients;
				if (outgoingDependencies == null)
				{
					return returnValue;
				}

				// Only client dependencies whose SubtypeName equals this exact type string are
				// kept. Each is wrapped through EntityService with the same session, in the order
				// of the Clients collection.
				foreach (var dependency in outgoingDependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
				{
					returnValue.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", dependency));
				}

				return returnValue;
			}
		}
	}
}
