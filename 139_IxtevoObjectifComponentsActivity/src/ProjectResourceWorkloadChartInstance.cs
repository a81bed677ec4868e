/*
 * Wraps one IDomainElement as a chart entity. Name, stereotype and the property list pass straight
 * through to the wrapped element. Each chart setting is stored as a name-keyed
 * IDomainElementProperty record on that element, and the record is created on the first write. A
 * setter that changes a value calls EntityUpdated and then Instance.Touch. Static delegate fields
 * hold callbacks that are shared by every instance across sessions; Validate and the Entity* hooks
 * call them with this wrapper's session. Package, ContextActivity and ProjectGroup map onto the
 * element's Parent and ReferencedElement links.
 */
using Ms = Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using System.Collections;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
	[DomainEntityWrapper(typeof(IDomainElement))]
	[Ms.AllowedCopyMoveAction(Ixtevo.RiaFramework.RiaEntityAttributes.CopyMoveAction.None, false)]
	public class ProjectResourceWorkloadChartInstance : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Multicast and static, so a validator added once runs for every instance in every
		/// session; the session reaches it only as the first argument at call time.
		/// </summary>
		private static Func<RiaSession, ProjectResourceWorkloadChartInstance, string> _validationMethod;
		private static Action<RiaSession, ProjectResourceWorkloadChartInstance, string> _updatedMethod;
		private static Action<RiaSession, ProjectResourceWorkloadChartInstance> _deletedMethod;
		private static Action<RiaSession, ProjectResourceWorkloadChartInstance> _savedMethod;
		/// <summary>
		/// Called from EntityLifecycleUpdated; like the other static hooks it stays null until a
		/// subscriber is added.
		/// </summary>
		private static Action<RiaSession, ProjectResourceWorkloadChartInstance> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Set once by a constructor and passed to every callback and to each EntityService call
		/// this wrapper makes.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The element that every property reads and writes; both constructors leave it non-null or
		/// throw.
		/// </summary>
		public IDomainElement Instance { get; private set; }

		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// These flags forward to Instance without a null guard, unlike Id and Version.
		/// </summary>
		public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
				public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
				public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
				
		[DomainElementInstanceProperty]
		public long Id
		{
			// Yields 0 rather than throwing when no element is held.
			get { return (Instance != null) ? Instance.Id : 0; }
		}
		
		[DomainElementInstanceProperty]
		public long Version
		{
			get { return (Instance != null) ? Instance.Version : 0; }
		}

		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				var errors = string.Empty;
				// Each subscriber is called on its own because invoking a multicast Func directly
				// returns only the last result. With validators returning "A" then "B" the result
				// is "A", a newline, then "B"; with "" then "B" it is just "B", since a newline is
				// added only after the text collected so far is non-empty.
				foreach (var invocation in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ProjectResourceWorkloadChartInstance, string>>())
				{
					errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + invocation(RiaSession, this);
				}

				return errors;
			}

			return string.Empty;
		}
		
		public static Func<RiaSession, ProjectResourceWorkloadChartInstance, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Delegates are immutable, so Add/Remove build a new combined delegate and this swap
			// publishes it as one atomic reference write.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Ms.Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}
		
		/// <summary>
		/// Read-only view; changes go through AddItemToAllProperties and
		/// RemoveItemFromAllProperties, which forward to the element.
		/// </summary>
		[Ms.Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}
		
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
		
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		
		/// <summary>
		/// Reads 0 both when no "DataPointInterval" record exists and when its value is null, so
		/// the getter cannot tell unset from zero.
		/// </summary>
		[DomainElementProperty]
		public long DataPointInterval
		{
			get { 
				var value = (long)0;
				// Only the first record with this name is read; the setter below looks it up the
				// same way and writes to that same record.
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "DataPointInterval");
				if (prop != null)
				{
					if (prop.ValueAsLong != null)  					{ 
						value = prop.ValueAsLong.Value;
					}
				}
				return value; 
			}
			set {
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "DataPointInterval");
				if (prop == null)
				{
					// On first write a record is created and notification fires even if the value
					// is 0, the same value the getter already reported.
					prop = new IDomainElementProperty();
					prop.PropertyName = "DataPointInterval";
					prop.DomainElement = Instance;
					prop.ValueAsLong = value;
					// Listeners are notified before Touch runs on the element.
					EntityUpdated("DataPointInterval");
					Instance.Touch();
					
				}
				else if(prop.ValueAsLong != value) 
				{
					// Reached only when the stored value differs; a stored null compares unequal
					// to any long, so writing 0 over a null record still notifies.
					prop.ValueAsLong = value;
					EntityUpdated("DataPointInterval");
					Instance.Touch();
				}
			}
		}
		

		/// <summary>
		/// Null means either no "ReportMinDate" record or a record holding null.
		/// </summary>
		[DomainElementProperty]
		public DateTime? ReportMinDate
		{
			get { 
				DateTime? value = null; 
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "ReportMinDate");
				if (prop != null)
				{
					if (prop.ValueAsDateTime != null)  					{ 
						value = prop.ValueAsDateTime;
					}
				}
				return value; 
			}
			set {
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "ReportMinDate");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "ReportMinDate";
					prop.DomainElement = Instance;
					// Writing null first still creates a record, which holds null.
					prop.ValueAsDateTime = value;
					EntityUpdated("ReportMinDate");
					Instance.Touch();
					
				}
				else if(prop.ValueAsDateTime != value) 
				{
					// Lifted comparison: null against null counts as equal and is skipped, while
					// null against a date notifies.
					prop.ValueAsDateTime = value;
					EntityUpdated("ReportMinDate");
					Instance.Touch();
				}
			}
		}
		

		/// <summary>
		/// Same storage and change rules as ReportMinDate, under the key "ReportMaxDate".
		/// </summary>
		[DomainElementProperty]
		public DateTime? ReportMaxDate
		{
			get { 
				DateTime? value = null; 
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "ReportMaxDate");
				if (prop != null)
				{
					if (prop.ValueAsDateTime != null)  					{ 
						value = prop.ValueAsDateTime;
					}
				}
				return value; 
			}
			set {
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "ReportMaxDate");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "ReportMaxDate";
					prop.DomainElement = Instance;
					prop.ValueAsDateTime = value;
					EntityUpdated("ReportMaxDate");
					Instance.Touch();
					
				}
				else if(prop.ValueAsDateTime != value) 
				{
					prop.ValueAsDateTime = value;
					EntityUpdated("ReportMaxDate");
					Instance.Touch();
				}
			}
		}
		

		
		[Ms.Subsets(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{
			set{
				// With no element the assignment is silently dropped.
				if(Instance == null) return;
				if(value == null)
				{
					Instance.Parent = null;
					return;
				}
				
				// Assignment is skipped when the current parent Equals the value, so setting the
				// same package again does not reassign Parent.
				if(Instance.Parent == null || !Instance.Parent.Equals(value))
					Instance.Parent = value;			
			}

			get
			{
				if(Instance == null) return default(IPackage);
				// The result comes from the element's typed parent lookup, not from a stored field
				// on this wrapper.
				return Instance.GetParentAs<IPackage>();
			}
		}

		public ProjectResourceWorkloadChartInstance(RiaSession session, IDomainElement instance)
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
			// Instance is whatever UnproxyEntity returns for the argument, not necessarily the
			// argument object itself.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		public ProjectResourceWorkloadChartInstance(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			RiaSession = session;
			// A brand-new element with no property records, so every Report* getter returns its
			// default until set.
			Instance = new IDomainElement();
			// Tags the element's subtype with this class's full name as a string, the same form
			// ViewGroupReferenceItems uses to pick out its dependencies.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance";
		}

		/// <summary>
		/// Stored as a long record under its own name; reads 0 when unset, the same pattern as
		/// DataPointInterval.
		/// </summary>
		[DomainElementProperty]
		public long ReportMaxDateRelativeIntervalTimeUnit
		{
			get { 
				var value = (long)0;
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");
				if (prop != null)
				{
					if (prop.ValueAsLong != null)  					{ 
						value = prop.ValueAsLong.Value;
					}
				}
				return value; 
			}
			set {
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "ReportMaxDateRelativeIntervalTimeUnit";
					prop.DomainElement = Instance;
					prop.ValueAsLong = value;
					EntityUpdated("ReportMaxDateRelativeIntervalTimeUnit");
					Instance.Touch();
					
				}
				else if(prop.ValueAsLong != value) 
				{
					prop.ValueAsLong = value;
					EntityUpdated("ReportMaxDateRelativeIntervalTimeUnit");
					Instance.Touch();
				}
			}
		}
		

		/// <summary>
		/// Same long-record pattern; 0 is returned both for a missing record and for a null value.
		/// </summary>
		[DomainElementProperty]
		public long ReportMaxDateRelativeIntervalCount
		{
			get { 
				var value = (long)0;
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");
				if (prop != null)
				{
					if (prop.ValueAsLong != null)  					{ 
						value = prop.ValueAsLong.Value;
					}
				}
				return value; 
			}
			set {
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "ReportMaxDateRelativeIntervalCount";
					prop.DomainElement = Instance;
					prop.ValueAsLong = value;
					EntityUpdated("ReportMaxDateRelativeIntervalCount");
					Instance.Touch();
					
				}
				else if(prop.ValueAsLong != value) 
				{
					prop.ValueAsLong = value;
					EntityUpdated("ReportMaxDateRelativeIntervalCount");
					Instance.Touch();
				}
			}
		}
		

		/// <summary>
		/// Same long-record pattern, keyed "ReportMinDateKind".
		/// </summary>
		[DomainElementProperty]
		public long ReportMinDateKind
		{
			get { 
				var value = (long)0;
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "ReportMinDateKind");
				if (prop != null)
				{
					if (prop.ValueAsLong != null)  					{ 
						value = prop.ValueAsLong.Value;
					}
				}
				return value; 
			}
			set {
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "ReportMinDateKind");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "ReportMinDateKind";
					prop.DomainElement = Instance;
					prop.ValueAsLong = value;
					EntityUpdated("ReportMinDateKind");
					Instance.Touch();
					
				}
				else if(prop.ValueAsLong != value) 
				{
					prop.ValueAsLong = value;
					EntityUpdated("ReportMinDateKind");
					Instance.Touch();
				}
			}
		}
		

		/// <summary>
		/// Same long-record pattern, keyed "ReportMaxDateKind".
		/// </summary>
		[DomainElementProperty]
		public long ReportMaxDateKind
		{
			get { 
				var value = (long)0;
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "ReportMaxDateKind");
				if (prop != null)
				{
					if (prop.ValueAsLong != null)  					{ 
						value = prop.ValueAsLong.Value;
					}
				}
				return value; 
			}
			set {
				var prop = Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "ReportMaxDateKind");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "ReportMaxDateKind";
					prop.DomainElement = Instance;
					prop.ValueAsLong = value;
					EntityUpdated("ReportMaxDateKind");
					Instance.Touch();
					
				}
				else if(prop.ValueAsLong != value) 
				{
					prop.ValueAsLong = value;
					EntityUpdated("ReportMaxDateKind");
					Instance.Touch();
				}
			}
		}
		

		/// <summary>
		/// Every setter above calls this with its own property name. All subscribers run in order,
		/// and an exception from one stops the rest.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, ProjectResourceWorkloadChartInstance, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, ProjectResourceWorkloadChartInstance> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}


		/// <summary>
		/// A new list is built on every read, so adding to or removing from the returned list
		/// leaves the element unchanged.
		/// </summary>
		[Ms.Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
		public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
		{
			get {
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				// With no element or no Clients collection the empty list is returned.
				var relationships = Instance?.Clients;
				if (relationships == null) { return result; }
				
				// Keeps only IDomainDependency clients whose subtype string matches exactly; other
				// clients are ignored.
				var relationshipsList = relationships
					.OfType<IDomainDependency>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem");
				foreach (var item in relationshipsList)
				{
					// Each match is wrapped through EntityService using this wrapper's session and
					// the target type's full name.
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", item));
				}

				return result;
			}
		}		
		public static void AddValidationMethod(Func<RiaSession, ProjectResourceWorkloadChartInstance, string> validationMethod)
		{
			// Adding the same delegate twice makes it run twice; removing it takes out one
			// occurrence, the last one added.
			ValidationMethod += validationMethod;
		}
		
		public static void RemoveValidationMethod(Func<RiaSession, ProjectResourceWorkloadChartInstance, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}
		
		public static void AddUpdatedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstance, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}
		
		public static void RemoveUpdatedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstance, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		/// <summary>
		/// Runs every saved subscriber with this wrapper; nothing runs when none are registered.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, ProjectResourceWorkloadChartInstance> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstance> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstance> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		public static void AddDeletedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstance> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstance> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		/// <summary>
		/// Same static, shared hook pattern as SavedMethod and DeletedMethod.
		/// </summary>
		public static Action<RiaSession, ProjectResourceWorkloadChartInstance> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstance> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstance> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}
		
		///<summary>
		/// The activity within which the chart is placed.

		///</summary>
		[Ms.Subsets(typeof(IElement), "ReferencedElement")]
		public virtual Activity ContextActivity
		{
			// Writes the same ReferencedElement link that ProjectGroup writes, so setting one
			// replaces the other, and null clears it for both.
			set{
				if(Instance == null) return;
				if(value == null)
				{
					Instance.ReferencedElement = null;
					return;
				}
				
				// Same-value writes are skipped, as in Package.
				if(Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value))
					Instance.ReferencedElement = value;			
			}

			get
			{
				if(Instance == null) return default(Activity);
				// Read through the element's typed lookup on ReferencedElement.
				return Instance.GetReferencedElementAs<Activity>();
			}
		}
		
		///<summary>
		/// The project group under which the entities chosen for the report reside.

		///</summary>
		[Ms.Subsets(typeof(IElement), "ReferencedElement")]
		public virtual ProjectGroup ProjectGroup
		{
			// Shares ReferencedElement with ContextActivity.
			set{
				if(Instance == null) return;
				if(value == null)
				{
					Instance.ReferencedElement = null;
					return;
				}
				
				if(Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value))
					Instance.ReferencedElement = value;			
			}

			get
			{
				if(Instance == null) return default(ProjectGroup);
				// Read through the element's typed lookup on the same ReferencedElement link that
				// ContextActivity uses.
				return Instance.GetReferencedElementAs<ProjectGroup>();
			}
		}
		

		/// <summary>
		/// Same call as EntityUpdated; it notifies UpdatedMethod subscribers without any property
		/// change or Touch.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
				UpdatedMethod(RiaSession, this, propertyName);
		}
	}
}
