using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    [DomainEntityWrapper(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public class ActivityBacklogSettings : AbstractDomainEntityWrapper
    {
#region Proxied fields

		private static Func<RiaSession, ActivityBacklogSettings, string> _validationMethod;
		private static Action<RiaSession, ActivityBacklogSettings, string> _updatedMethod;
		private static Action<RiaSession, ActivityBacklogSettings> _savedMethod;
		private static Action<RiaSession, ActivityBacklogSettings> _deletedMethod;
		private static Action<RiaSession, ActivityBacklogSettings> _entityLifecycleUpdatedMethod;

		protected RiaSession RiaSession { get; private set; }
		public IDomainElement Instance { get; private set; }

		/// <summary>
		/// Returns the proxied instance.
		/// </summary>
		public override object GetInstance() { return Instance; }

		/// <summary>
		/// An entity is considered transient when it hasn't been persisted yet.
		/// </summary>
		public override bool IsEntityTransient{ get { return Instance.IsEntityTransient; } }

		/// <summary>
		/// An entity is considered as persistent when it lives in the database.
		/// </summary>
		public override bool IsEntityPersistent{ get { return Instance.IsEntityPersistent; } }

		/// <summary>
		/// An entity is considered as deleted when it has been removed from the database.
		/// </summary>
		public override bool IsEntityDeleted{ get { return Instance.IsEntityDeleted; } }
		
    	// --- ClassProperties	
		/// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"/>
		[DomainElementInstanceProperty()]
		public long Id
		{
			get
			{
				// A missing instance reads as 0 instead of throwing.
				return (Instance != null) ? Instance.Id : 0;
			}
		}
	
		/// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"/>
		[DomainElementInstanceProperty()]
		public long Version
		{
			get
			{
				return (Instance != null) ? Instance.Version : 0;
			}
		}
	

		/// <summary>
		/// Validate the entity.
		/// 
		/// Add additional validations for this entity by using to method 'AddValidationMethod'
		/// See the documentation for more information
		/// </summary>
		public override string Validate()
		{
			// Callbacks run in registration order and their messages are joined with a newline.
			// Two validators returning "A" and "B" give "A" + NewLine + "B". With no validators,
			// or only empty results, the result is an empty string.
			if (ValidationMethod != null)
			{
				string result = string.Empty;
				// call the delegates one by one as indicated by
				// https://stackoverflow.com/questions/662929/passing-an-event-as-an-parameter-in-c-sharp
				foreach (Func<RiaSession, ActivityBacklogSettings, string> singleValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityBacklogSettings, string>>())
				{
					// The separator is added only once result is non-empty, so empty messages from
					// earlier validators add no leading newline.
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + singleValidationMethod(RiaSession, this);
				}
				return result;
			}
			return string.Empty;
		}

		public static Func<RiaSession, ActivityBacklogSettings, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange swaps the delegate reference as one atomic write.
			// Delegate.Combine and Delegate.Remove always build a new delegate, so an invocation
			// list that is already running is never changed underneath it.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, ActivityBacklogSettings, string> validationMethod)
		{
			// The callback list is static, so it is shared by every instance in every session.
			// Registering the same delegate twice makes it run twice.
			ValidationMethod = (Func<RiaSession, ActivityBacklogSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, ActivityBacklogSettings, string> validationMethod)
		{
			// Removing a delegate that was never added leaves the list as it is. Removing the last
			// one sets it to null, which is why every invoke checks for null first.
			ValidationMethod = (Func<RiaSession, ActivityBacklogSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}


		/// <summary>
		/// The entity has been updated.
		/// </summary>
		/// <param name="propertyName">The name of the updated property.</param>
		public override void EntityUpdated(string propertyName)
		{
			// This runs the same callbacks as InvokeUpdatedMethods.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, ActivityBacklogSettings, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<RiaSession, ActivityBacklogSettings, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActivityBacklogSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ActivityBacklogSettings, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActivityBacklogSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}


		/// <summary>
		/// The entity has been saved for the first time (i.e. its <see cref="IsEntityPersistent"/> property was set from false to true).
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, ActivityBacklogSettings> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<RiaSession, ActivityBacklogSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ActivityBacklogSettings>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, ActivityBacklogSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ActivityBacklogSettings>)Delegate.Remove(SavedMethod, savedMethod);
		}


		/// <summary>
		/// The entity has been deleted (i.e. its <see cref="IsEntityDeleted"/> property was set from false to true).
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, ActivityBacklogSettings> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<RiaSession, ActivityBacklogSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ActivityBacklogSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ActivityBacklogSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ActivityBacklogSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
		}


    	// --- IElement  ---	
		[DomainElementInstanceProperty()]
		public  string Name 
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}
		// <summary>
		///     Designates a stereotype to an element of an UML diagram
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"StereoType")]
		public  IStereoType StereoType 
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}
		// <summary>
		///     Properties of the element. These might be dynamic properties calculated at runtime or properties persisted in the database. But the Property class itself doesnt care where the value comes from.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"AllProperties")]
		public  ReadOnlyCollection<IProperty> AllProperties 
		{
			get { return Instance.AllProperties; }
		}
		// <summary>
		///     Add item to Properties of the element. These might be dynamic properties calculated at runtime or properties persisted in the database. But the Property class itself doesnt care where the value comes from.
		/// </summary>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
		// <summary>
		///     Remove item from Properties of the element. These might be dynamic properties calculated at runtime or properties persisted in the database. But the Property class itself doesnt care where the value comes from.
		/// </summary>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}
		
    	// --- Constructor	
		public ActivityBacklogSettings(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			Instance = new IDomainElement();
			// The subtype name ties the generic element to this wrapper type. Keep it equal to the
			// class's full name.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityBacklogSettings";
		}
		
    	// --- ConstructorFromInstance	
		public ActivityBacklogSettings(RiaSession session, IDomainElement instance)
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
			// The wrapper keeps the unproxied element, so GetInstance returns the entity itself
			// rather than a proxy.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}
		
    	// --- DomainElementProperty:DomainElementProperty/ViewUuid	
		/// <summary>
		///    Property wrapper for DomainElementProperty ViewUuid.
		/// </summary>
		[DomainElementProperty()]
		public string ViewUuid
		{
			get
			{
				string result = "";
    			// Settings are looked up by property name, and the first match wins if a name
    			// occurs more than once. A missing property or a null value reads as an empty
    			// string.
    			IDomainElementProperty dEProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
    			if (dEProperty != null)
    			{
    				if (dEProperty.ValueAsString != null)
					{
    					result = dEProperty.ValueAsString;
					}
    			}
    			return result;
			}
			set
			{
				IDomainElementProperty dEProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
				// The first write creates the property and always raises EntityUpdated and Touch,
				// even when the value written is the default. Later writes only do this when the
				// value actually changes.
				if (dEProperty == null)
				{
    			    dEProperty = new IDomainElementProperty();
    				dEProperty.PropertyName = "ViewUuid";
    				// Setting DomainElement is what attaches the new property to this element.
    				dEProperty.DomainElement = Instance;
    				dEProperty.ValueAsString = value;
    				// The update callbacks run before Touch, so they see the new value while the
    				// element is not yet marked as changed.
    				EntityUpdated("ViewUuid");
					Instance.Touch();
    			} else
    			{
    				// This is an ordinal string comparison, so a value that differs only in case
    				// still counts as a change.
    				if (dEProperty.ValueAsString != value)
    				{
    					dEProperty.ValueAsString = value;
    					EntityUpdated("ViewUuid");
    					Instance.Touch();
    				}
    			}
    		}
		}//------------------------ Property ViewUuid ----------	
		
    	// --- DomainElementProperty:DomainElementProperty/GridHeadersExpanded	
		/// <summary>
		///    Property wrapper for DomainElementProperty GridHeadersExpanded.
		/// </summary>
		[DomainElementProperty()]
		public  bool GridHeadersExpanded
		{
			get
			{
				bool result = false;
    			// A missing property or an unset nullable value reads as false, so a never-saved
    			// setting and an explicit false look the same.
    			IDomainElementProperty dEProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridHeadersExpanded");
    			if (dEProperty != null)
    			{
					if ( dEProperty.ValueAsBool.HasValue )
    				{
						result = dEProperty.ValueAsBool.Value;
					}
    			}
    			return result;
			}
			set
			{
				IDomainElementProperty dEProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridHeadersExpanded");
				if (dEProperty == null)
				{
    			    dEProperty = new IDomainElementProperty();
    				dEProperty.PropertyName = "GridHeadersExpanded";
    				dEProperty.DomainElement = Instance;
    				dEProperty.ValueAsBool = value;
    				EntityUpdated("GridHeadersExpanded");
					Instance.Touch();
    			} else
    			{
    				// This compares the bool? with the bool. A stored null differs from both true
    				// and false, so any write replaces it.
    				if (dEProperty.ValueAsBool != value)
    				{
    					dEProperty.ValueAsBool = value;
    					EntityUpdated("GridHeadersExpanded");
    					Instance.Touch();
    				}
    			}
    		}
		}//------------------------ Property GridHeadersExpanded ----------	
		
    	// --- DomainElementProperty:DomainElementProperty/GridGroupingAreaExpanded	
		/// <summary>
		///    Property wrapper for DomainElementProperty GridGroupingAreaExpanded.
		/// </summary>
		[DomainElementProperty()]
		public  bool GridGroupingAreaExpanded
		{
			get
			{
				bool result = false;
    			// A missing property or an unset nullable value reads as false, so a never-saved
    			// setting and an explicit false look the same.
    			IDomainElementProperty dEProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridGroupingAreaExpanded");
    			if (dEProperty != null)
    			{
					if ( dEProperty.ValueAsBool.HasValue )
    				{
						result = dEProperty.ValueAsBool.Value;
					}
    			}
    			return result;
			}
			set
			{
				IDomainElementProperty dEProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridGroupingAreaExpanded");
				if (dEProperty == null)
				{
    			    dEProperty = new IDomainElementProperty();
    				dEProperty.PropertyName = "GridGroupingAreaExpanded";
    				dEProperty.DomainElement = Instance;
    				dEProperty.ValueAsBool = value;
    				EntityUpdated("GridGroupingAreaExpanded");
					Instance.Touch();
    			} else
    			{
    				// This compares the bool? with the bool. A stored null differs from both true
    				// and false, so any write replaces it.
    				if (dEProperty.ValueAsBool != value)
    				{
    					dEProperty.ValueAsBool = value;
    					EntityUpdated("GridGroupingAreaExpanded");
    					Instance.Touch();
    				}
    			}
    		}
		}//------------------------ Property GridGroupingAreaExpanded ----------	
		// <summary>
		///     User
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"Owner")]
		public virtual User User
		{
			get
			{
				// The owning user is the element's parent, read as a User.
				if (Instance == null)
      			{
					return null;
				}
			    return Instance.GetParentAs<User>();
			}
			set
			{
				// Without an instance the assignment is silently ignored.
				if (Instance == null)
				{
					return;
				}
				// Assigning null detaches the settings from their owner.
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

		public static Action<RiaSession, ActivityBacklogSettings> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityBacklogSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityBacklogSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityBacklogSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityBacklogSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}


		/// <summary>
		/// The entity's lifecycle property (IsEntityTransient, IsEntityPersistent or IsEntityDeleted) has been updated.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			// Raised when IsEntityTransient, IsEntityPersistent or IsEntityDeleted changes. It is
			// separate from the first-save and delete callbacks.
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}
		
    	// --- InvokeUpdatedMethods	
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This runs the same callbacks as EntityUpdated, letting the framework trigger them
			// for a property name without going through a setter.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
#endregion
	}
}
