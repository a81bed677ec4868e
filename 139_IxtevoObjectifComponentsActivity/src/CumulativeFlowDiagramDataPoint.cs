/*
 * Wraps one IDomainElement so it can be handled as a typed cumulative flow diagram data point.
 * Identity, state flags and name read straight through to the wrapped instance, while Date and
 * StateNamesWithWorkload are stored as named property rows on it. Changing either value fires
 * EntityUpdated and touches the instance, which runs any handlers registered in the static
 * delegate slots. Those slots (validation, updated, saved, deleted, lifecycle) are shared by every
 * instance of the class and are extended or reduced through the Add and Remove methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
		[DomainEntityWrapper(typeof(IDomainElement))]
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public class CumulativeFlowDiagramDataPoint : AbstractDomainEntityWrapper
		{
			/// <summary>
			/// Session given to the constructor; it is passed to every registered handler when that
			/// handler runs.
			/// </summary>
			protected RiaSession RiaSession { get; private set; }
			public IDomainElement Instance { get; private set; }
			 public override object GetInstance()
			 {
				 return Instance;
			 }

			/// <summary>
			/// The three state flags are not cached; each read forwards to the wrapped instance.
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

			[DomainElementInstanceProperty]
			public Int64 Id
			{
				get
				{
					// Falls back to 0 when no instance is set; Version below does the same.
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

			#region EntityWrapper Validate method

			public override string Validate()
			{
				// With no validation handler registered, the result is an empty string.
				if (ValidationMethod != null)
				{
					string res = string.Empty;
					// GetInvocationList is needed because calling a multicast Func directly
					// returns only the last handler's result, whereas here every message is
					// gathered. A newline is added only after some text exists, so handlers
					// returning "", "A", "B" give "A", newline, "B", while "A", "", "B" give "A",
					// two newlines, "B".
					foreach (var del in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, CumulativeFlowDiagramDataPoint, string>>())
						res += (string.IsNullOrEmpty(res) ? "" : Environment.NewLine) + del(RiaSession, this);
						
					return res;
				}
				
				return string.Empty;
			}
			#endregion

			#region ValidateMethod
            /// <summary>
            /// Static, so one handler chain serves every data point; the private setter publishes
            /// each new chain with Interlocked.Exchange.
            /// </summary>
            public static Func<RiaSession, CumulativeFlowDiagramDataPoint, string> ValidationMethod { get { return _validationMethod; } private set { Interlocked.Exchange(ref _validationMethod, value); } }
			private static Func<RiaSession, CumulativeFlowDiagramDataPoint, string> _validationMethod;            
			public static void AddValidationMethod(Func<RiaSession, CumulativeFlowDiagramDataPoint, string> validationMethod)
			{
				// Delegate.Combine returns a new chain with the handler appended; adding the same
				// handler twice makes it run twice.
				ValidationMethod = (Func<RiaSession,CumulativeFlowDiagramDataPoint,string>)Delegate.Combine(ValidationMethod, validationMethod);
			}

			public static void RemoveValidationMethod(Func<RiaSession, CumulativeFlowDiagramDataPoint, string> validationMethod)
			{
				// Delegate.Remove drops the last matching occurrence and leaves the chain
				// unchanged if nothing matches. Removing the only handler sets the slot back to
				// null, which Validate treats as no validation.
				ValidationMethod = (Func<RiaSession,CumulativeFlowDiagramDataPoint,string>)Delegate.Remove(ValidationMethod, validationMethod);
			}
			#endregion
			#region EntityWrapper EntityUpdated method

			public override void EntityUpdated(string propertyName)
			{
				// Handlers receive the name of the changed property; the Date and
				// StateNamesWithWorkload setters are the callers shown here.
				if (UpdatedMethod != null)
					UpdatedMethod(RiaSession, this, propertyName);
			}
			#endregion

			#region UpdatedMethod
			/// <summary>
			/// Same shared static chain pattern as ValidationMethod; InvokeUpdatedMethods also
			/// fires it.
			/// </summary>
			public static Action<RiaSession, CumulativeFlowDiagramDataPoint, string> UpdatedMethod { get { return _updatedMethod; } private set { Interlocked.Exchange(ref _updatedMethod, value); } }
			private static Action<RiaSession, CumulativeFlowDiagramDataPoint, string> _updatedMethod;        
			public static void AddUpdatedMethod(Action<RiaSession, CumulativeFlowDiagramDataPoint, string> updatedMethod)
			{
				UpdatedMethod = (Action<RiaSession,CumulativeFlowDiagramDataPoint,string>)Delegate.Combine(UpdatedMethod, updatedMethod);
			}
        
			public static void RemoveUpdatedMethod(Action<RiaSession, CumulativeFlowDiagramDataPoint, string> updatedMethod)
			{
				UpdatedMethod = (Action<RiaSession,CumulativeFlowDiagramDataPoint,string>)Delegate.Remove(UpdatedMethod, updatedMethod);
			}
			#endregion
			#region EntityWrapper EntitySaved method
			public override void EntitySaved()
			{
				// Does nothing when no saved handler is registered; otherwise the handlers run in
				// the order they were added.
				if (SavedMethod != null)
					SavedMethod(RiaSession, this);
			}
			#endregion

			#region SavedMethod
			public static Action<RiaSession, CumulativeFlowDiagramDataPoint> SavedMethod { get { return _savedMethod; } private set { Interlocked.Exchange(ref _savedMethod, value); } }
			private static Action<RiaSession, CumulativeFlowDiagramDataPoint> _savedMethod;        
			public static void AddSavedMethod(Action<RiaSession, CumulativeFlowDiagramDataPoint> savedMethod)
			{
				SavedMethod = (Action<RiaSession,CumulativeFlowDiagramDataPoint>)Delegate.Combine(SavedMethod, savedMethod);
			}
        
			public static void RemoveSavedMethod(Action<RiaSession, CumulativeFlowDiagramDataPoint> savedMethod)
			{
				SavedMethod = (Action<RiaSession,CumulativeFlowDiagramDataPoint>)Delegate.Remove(SavedMethod, savedMethod);
			}
			#endregion
			#region EntityWrapper EntityDeleted method
			public override void EntityDeleted()
			{
				// Same pattern as EntitySaved, using the deleted chain.
				if (DeletedMethod != null)
					DeletedMethod(RiaSession, this);
			}
			#endregion

			#region DeletedMethod
			public static Action<RiaSession, CumulativeFlowDiagramDataPoint> DeletedMethod { get { return _deletedMethod; } private set { Interlocked.Exchange(ref _deletedMethod, value); } }
			private static Action<RiaSession, CumulativeFlowDiagramDataPoint> _deletedMethod;        
			public static void AddDeletedMethod(Action<RiaSession, CumulativeFlowDiagramDataPoint> deletedMethod)
			{
				DeletedMethod = (Action<RiaSession,CumulativeFlowDiagramDataPoint>)Delegate.Combine(DeletedMethod, deletedMethod);
			}
        
			public static void RemoveDeletedMethod(Action<RiaSession, CumulativeFlowDiagramDataPoint> deletedMethod)
			{
				DeletedMethod = (Action<RiaSession,CumulativeFlowDiagramDataPoint>)Delegate.Remove(DeletedMethod, deletedMethod);
			}
			#endregion
			#region EntityWrapper EntityLifecycleUpdated method
			public override void EntityLifecycleUpdated()
			{
				// Same pattern again, using the lifecycle chain.
				if (EntityLifecycleUpdatedMethod != null)
					EntityLifecycleUpdatedMethod(RiaSession, this);
			}
			#endregion

			#region EntityLifecycleUpdatedMethod
			public static Action<RiaSession, CumulativeFlowDiagramDataPoint> EntityLifecycleUpdatedMethod { get { return _entityLifecycleUpdatedMethod; } private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); } }
			private static Action<RiaSession, CumulativeFlowDiagramDataPoint> _entityLifecycleUpdatedMethod;        
			public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, CumulativeFlowDiagramDataPoint> entityLifecycleUpdatedMethod)
			{
				EntityLifecycleUpdatedMethod = (Action<RiaSession,CumulativeFlowDiagramDataPoint>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
			}
        
			public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, CumulativeFlowDiagramDataPoint> entityLifecycleUpdatedMethod)
			{
				EntityLifecycleUpdatedMethod = (Action<RiaSession,CumulativeFlowDiagramDataPoint>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
			}
			#endregion

			/// <summary>
			/// Name, StereoType and the AllProperties members forward straight to the wrapped
			/// instance with no null check, unlike Id and Version.
			/// </summary>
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

			///<summary>
			/// Delegated implementation of getter/setter.
			/// Owner : Ixtevo.Objectif.Components.EntityComponent.Entities.IElement
			///</summary>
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

			///<summary>
			/// Delegates property implementation to Instance (IElement)
			/// Owner : Ixtevo.Objectif.Components.EntityComponent.Entities.IElement
			///</summary>
			[Subsets(typeof(IElement), "AllProperties")]
			public ReadOnlyCollection<IProperty> AllProperties
			{
				 get
				 {
					 return Instance.AllProperties;
				 }
			}

			///<summary>
			/// See IElement.AllProperties
			///</summary>
			public void AddItemToAllProperties(IProperty item)
			{
				Instance.AddItemToAllProperties(item);
			}

			///<summary>
			/// See IElement.AllProperties
			///</summary>
			public void RemoveItemFromAllProperties(IProperty item)
			{
				Instance.RemoveItemFromAllProperties(item);
			}

			/// <summary>
			/// Creates a fresh IDomainElement and tags it with the SubtypeName string that
			/// ActivityEntityWrappersElementExt filters on. That tag is how the element is later
			/// found again as a data point. A null session throws ArgumentNullException.
			/// </summary>
			public CumulativeFlowDiagramDataPoint(RiaSession session)
			{
				#region EntityWrapper ctor

				if (session == null)
					throw new ArgumentNullException("session");

				RiaSession = session;
				Instance = new IDomainElement();
				Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagramDataPoint";

				#endregion
			}

			/// <summary>
			/// Wraps an existing element, and both arguments are required. The stored instance is
			/// whatever EntityService.UnproxyEntity returns for it under this session; its
			/// SubtypeName is neither checked nor changed.
			/// </summary>
			public CumulativeFlowDiagramDataPoint(RiaSession session, IDomainElement instance)
			{
				#region EntityWrapper ctor

				if (session == null)
					throw new ArgumentNullException("session");

				if (instance == null)
					throw new ArgumentNullException("instance");

				RiaSession = session;
				Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);

				#endregion
			}
			[DomainElementProperty]
			public DateTime? Date
			{
				get
				{
					DateTime? ret = default(DateTime?);
					// Looks up the row named "Date"; if several exist, only the first is read.
					var prop = Instance.DomainElementProperties.FirstOrDefault(p => { return p.PropertyName == "Date"; });
					// A missing row and a row holding null both give null.
					if (prop != null)
					{
						if (prop.ValueAsDateTime != null)
							ret = prop.ValueAsDateTime;
					}
					return ret;
				}
				set
				{
					var prop = Instance.DomainElementProperties.FirstOrDefault(p => { return p.PropertyName == "Date"; });
					// When no row exists yet, a new property row pointing at this instance is
					// created. The update is reported and the instance touched even if the
					// assigned value is null.
					if (prop == null)
					{
						prop = new IDomainElementProperty();
						prop.PropertyName = "Date";
						prop.DomainElement = Instance;
						prop.ValueAsDateTime = value;
						EntityUpdated("Date");
						Instance.Touch();
						return;
					}
					     
					// Lifted DateTime? comparison treats null against null as equal, so clearing
					// an already empty date raises no update and no Touch.
					if (prop.ValueAsDateTime != value)
					{
						prop.ValueAsDateTime = value;
						EntityUpdated("Date");
						Instance.Touch();
					}
				}
			}	
			[DomainElementProperty]
			public String StateNamesWithWorkload
			{
				get
				{
					// Defaults to an empty string, not null, when the row or its value is missing.
					String ret = "" ;
					var prop = Instance.DomainElementProperties.FirstOrDefault(p => { return p.PropertyName == "StateNamesWithWorkload"; });
					if (prop != null)
					{
						if (prop.ValueAsString != null)
							ret = prop.ValueAsString;
					}
					return ret;
				}
				set
				{
					var prop = Instance.DomainElementProperties.FirstOrDefault(p => { return p.PropertyName == "StateNamesWithWorkload"; });
					if (prop == null)
					{
						prop = new IDomainElementProperty();
						prop.PropertyName = "StateNamesWithWorkload";
						prop.DomainElement = Instance;
						prop.ValueAsString = value;
						EntityUpdated("StateNamesWithWorkload");
						Instance.Touch();
						return;
					}
					     
					// String != compares content, so reassigning the same text raises nothing.
					// Assigning "" where the stored value is null still counts as a change, even
					// though the getter returned "" both times.
					if (prop.ValueAsString != value)
					{
						prop.ValueAsString = value;
						EntityUpdated("StateNamesWithWorkload");
						Instance.Touch();
					}
				}
			}	
			///<summary>
			/// Delegated implementation of getter/setter.
			/// Owner : Ixtevo.Objectif.Components.EntityComponent.Entities.IElement
			///</summary>
			[Subsets(typeof(IElement), "Owner")]
			public virtual IElement ParentElement
			{
				 get
				 {
					 // Returns null when no instance is set; otherwise GetParentAs<IElement>
					 // supplies the parent.
					 if (Instance == null)
						 return null;
				     return Instance.GetParentAs<IElement>();
				 }
				 set 
				 {
					if (Instance == null)
						return;
					// Null clears the parent. Any other value is written only when it differs by
					// Equals from the current parent, so assigning the same parent again leaves it
					// untouched.
					if (value == null)
					{
						Instance.Parent = null;
					}
					else
					{
						if (Instance.Parent == null || !Instance.Parent.Equals(value))
						{
							Instance.Parent = value;
						}
					 }
				}
			}
		/// <summary>
		/// Runs the same updated handlers as EntityUpdated, with the given property name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
				UpdatedMethod(RiaSession, this, propertyName);
		}
	}
}
