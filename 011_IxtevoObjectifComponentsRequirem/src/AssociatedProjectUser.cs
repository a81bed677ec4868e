/*
 * Wraps a generic IDomainDependency entity so it acts as a typed link between a Requirement and a
 * ProjectUser, forwarding identity, lifecycle flags and element properties to the wrapped
 * instance. A wrapper built from a session alone creates a new dependency and stamps its
 * SubtypeName, and other code uses that string to pick these dependencies out again. Extra values
 * such as WorkingTime are kept as named IDomainDependencyProperty rows on the instance.
 * Validation, update, save, delete and lifecycle hooks are static multicast delegates shared by
 * every wrapper, and each call passes the session captured at construction.
 */
#pragma warning disable 1591
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers 
{
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading;
	using RiaEntityAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;
	[DomainEntityWrapperAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency))]
	public class AssociatedProjectUser : AbstractDomainEntityWrapper
	{
		#region RiaSession
		/// <summary>
		/// Set only by the constructors; it is handed to every hook and to the Requirement wrappers
		/// built by Parent and Requirement.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		#endregion RiaSession
		
		#region Instance
		public IDomainDependency Instance { get; private set; }
		#endregion Instance

		#region GetInstance
		public override object GetInstance()
		{
			return this.Instance;
		}
		#endregion GetInstance		
		
		#region IsEntityTransient
		/// <summary>
		/// The lifecycle flags are read straight from the wrapped instance on each access.
		/// </summary>
		public override bool IsEntityTransient 
		{ 
			get 
			{ 
				return Instance.IsEntityTransient; 
			} 
		}
		#endregion IsEntityTransient
		
		#region IsEntityPersistent
		public override bool IsEntityPersistent 
		{ 
			get 
			{ 
				return Instance.IsEntityPersistent; 
			} 
		}
		#endregion IsEntityPersistent

		#region IsEntityDeleted
		public override bool IsEntityDeleted 
		{ 
			get 
			{ 
				return Instance.IsEntityDeleted; 
			} 
		}
		#endregion IsEntityDeleted

		#region Id
		[DomainElementInstancePropertyAttribute]
		public long Id 
		{ 
			get 
			{ 
				// Yields 0 instead of throwing when no instance is wrapped; Version follows the
				// same rule.
				if ((Instance == null))
				{
					return 0;
				}
				return Instance.Id; 
			} 
		}
		#endregion Id
		
		#region Version
		[DomainElementInstancePropertyAttribute]
		public long Version 
		{ 
			get 
			{ 
				if ((Instance == null))
				{
					return 0;
				}
				return Instance.Version; 
			} 
		}

		#endregion Version

		#region Validate

		/// <summary>
		/// Calls each registered validator separately through GetInvocationList, because invoking a
		/// multicast Func directly returns only the last result. Messages are joined with newlines:
		/// validators returning "A" and "B" give "A", newline, "B". The separator goes in only once
		/// the text is non-empty, so an empty first result followed by "B" gives just "B", while
		/// "A" followed by an empty result gives "A" plus a trailing newline.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				var errorMessages = string.Empty;
				foreach (
					Func<RiaSession, AssociatedProjectUser, string> validationMethod in
						ValidationMethod.GetInvocationList().Cast<Func<RiaSession, AssociatedProjectUser, string>>())
				{
					errorMessages += (string.IsNullOrEmpty(errorMessages) ? "" : Environment.NewLine)
					                 + validationMethod(this.RiaSession, this);
				}
				return errorMessages;
			}
			return string.Empty;
		}

		/// <summary>
		/// One delegate is shared by all instances; Interlocked.Exchange stores the replacement
		/// atomically, and Add and Remove build new combined delegates because delegates are
		/// immutable.
		/// </summary>
		public static Func<RiaSession, AssociatedProjectUser, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}
		
		private static Func<RiaSession, AssociatedProjectUser, string> _validationMethod = null;

		public static void AddValidationMethod(Func<RiaSession, AssociatedProjectUser, string> validationMethod)
		{
			// Delegate.Combine with a null current value returns the new delegate, so the first
			// registration needs no special case.
			ValidationMethod = (Func<RiaSession, AssociatedProjectUser, string>) Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, AssociatedProjectUser, string> validationMethod)
		{
			// Delegate.Remove drops the last matching registration and yields null once none
			// remain, after which Validate returns an empty string.
			ValidationMethod = (Func<RiaSession, AssociatedProjectUser, string>) Delegate.Remove(ValidationMethod, validationMethod);
		}

		#endregion Validate

		#region EntityUpdated

		/// <summary>
		/// Raised by the WorkingTime setter with the property name; handlers run in registration
		/// order, and an exception from one stops the ones after it.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, AssociatedProjectUser, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}
		
		private static Action<RiaSession, AssociatedProjectUser, string> _updatedMethod = null;

		public static void AddUpdatedMethod(Action<RiaSession, AssociatedProjectUser, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, AssociatedProjectUser, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, AssociatedProjectUser, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, AssociatedProjectUser, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		#endregion EntityUpdated

		#region EntitySaved

		/// <summary>
		/// Save, delete and lifecycle hooks follow the same shared static delegate pattern as
		/// validation, without a property name.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(this.RiaSession, this);
			}
		}

		public static Action<RiaSession, AssociatedProjectUser> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}
		
		private static Action<RiaSession, AssociatedProjectUser> _savedMethod = null;

		public static void AddSavedMethod(Action<RiaSession, AssociatedProjectUser> savedMethod)
		{
			SavedMethod = (Action<RiaSession, AssociatedProjectUser>) Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, AssociatedProjectUser> savedMethod)
		{
			SavedMethod = (Action<RiaSession, AssociatedProjectUser>) Delegate.Remove(SavedMethod, savedMethod);
		}

		#endregion EntitySaved

		#region EntityDeleted

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(this.RiaSession, this);
			}
		}

		public static Action<RiaSession, AssociatedProjectUser> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}
		
		private static Action<RiaSession, AssociatedProjectUser> _deletedMethod = null;

		public static void AddDeletedMethod(Action<RiaSession, AssociatedProjectUser> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, AssociatedProjectUser>) Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, AssociatedProjectUser> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, AssociatedProjectUser>) Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#endregion EntityDeleted

		#region Name
		/// <summary>
		/// Name, StereoType and AllProperties forward reads and writes to the wrapped instance and
		/// raise no hooks here.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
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
		#endregion Name

		#region StereoType
		[RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),@"StereoType")]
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
		#endregion StereoType

		#region AllProperties
		[RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),@"AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties 
		{ 
			get 
			{ 
				return Instance.AllProperties; 
			} 
		}

		public void AddItemToAllProperties(IProperty item) 
		{
			Instance.AddItemToAllProperties(item); 
		}

		public void RemoveItemFromAllProperties(IProperty item) 
		{
			Instance.RemoveItemFromAllProperties(item); 
		}
		#endregion AllProperties
			
		/// <summary>
		/// Creates a fresh dependency. The SubtypeName must match the string compared in
		/// Parent-style lookups and in GetAssociatedToScheduledRequirements, or the new entity will
		/// not be recognised as this wrapper.
		/// </summary>
		public AssociatedProjectUser(RiaSession session)
		{
			if(session == null)
			{
				throw new ArgumentNullException("session");
			}

			this.RiaSession = session;

			this.Instance = new IDomainDependency();
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";

					}

		/// <summary>
		/// Wraps an existing dependency after unproxying it through EntityService, and leaves its
		/// SubtypeName unchanged.
		/// </summary>
		public AssociatedProjectUser(RiaSession session, IDomainDependency instance)
		{
			if(session == null)
			{
				throw new ArgumentNullException("session");
			}
			
			if(instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			this.RiaSession = session;
			this.Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		#region WorkingTime
		[DomainElementPropertyAttribute]
		[RiaEntityAttributes.RelatedUnitAttribute(typeof(TimeUnit))]
		public long WorkingTime 
		{ 
			get 
			{ 
				// Looks up the property row named "WorkingTime"; a missing row or a null
				// ValueAsLong both read as 0.
				var result = default(long);
				var property = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == @"WorkingTime");
				if(property != null)
				{	
					if(property.ValueAsLong.HasValue)
					{
						result = property.ValueAsLong.Value;
					}
				}
				return result;
			} 
			set 
			{
				// Sets the value, notifies handlers and touches the instance only when a row is
				// first created or the stored value differs. With 5 stored, setting 5 does
				// nothing, while setting 8 updates the value, raises EntityUpdated and calls
				// Touch. Setting 0 when no row exists still creates a row holding 0.
				var valueContainer = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == @"WorkingTime");
				if(valueContainer == null)
				{
					valueContainer = new IDomainDependencyProperty();
					valueContainer.PropertyName = @"WorkingTime";
					// The new row is tied to the dependency only through this back-reference;
					// nothing here adds it to DomainDependencyProperties directly.
					valueContainer.DomainDependency = this.Instance;
					valueContainer.ValueAsLong = value;
					EntityUpdated(@"WorkingTime");
					Instance.Touch();

				}
				else if(valueContainer.ValueAsLong != value)
				{
					valueContainer.ValueAsLong = value;
					EntityUpdated(@"WorkingTime");
					Instance.Touch();
				}
			} 

		}
		#endregion WorkingTime

		#region Parent
		[RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"Owner","Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
		public virtual Requirement Parent 
		{ 
			get 
			{ 
				if ((Instance == null))
				{
					return null;
				}
				// Returns a Requirement wrapper only when the owner is an IDomainElement stamped
				// with the Requirement subtype, and null otherwise. Each read builds a new
				// wrapper, so two reads are not the same object.
				var e = Instance.GetParentAs<IDomainElement>();				
				if ((e != null) && (e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"))
				{
					return new Requirement(this.RiaSession, e);
				}				
				return null;
			} 
			set 
			{ 
				if ((Instance == null))
				{
					return;
				}				
				// Null clears the owner. Otherwise the stored entity is compared with the
				// wrapper's Instance, so assigning the same requirement again changes nothing.
				if ((value == null))
				{
					Instance.Parent = null;
				}
				else if ((Instance.Parent == null) || !(Instance.Parent.Equals(value.Instance))) 
				{
					Instance.Parent = value.Instance;
				}
			} 
		}
		#endregion Parent

		#region Requirement
		[RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship),"ClientElement","Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
		public virtual Requirement Requirement 
		{ 
			get 
			{ 
				if ((Instance == null))
				{
					return null;
				}
				// Follows the same pattern as Parent, but works through ClientElement.
				var e = Instance.GetClientElementAs<IDomainElement>();				
				if ((e != null) && (e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"))
				{
					return new Requirement(this.RiaSession, e);
				}				
				return null;
			} 
			set 
			{ 
				if ((Instance == null))
				{
					return;
				}				
				if ((value == null))
				{
					Instance.ClientElement = null;
				}
				else if ((Instance.ClientElement == null) || !(Instance.ClientElement.Equals(value.Instance))) 
				{
					Instance.ClientElement = value.Instance;
				}
			} 
		}
		#endregion Requirement

		#region ProjectUser
		[RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship),"ServerElement")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser ProjectUser 
		{ 
			get 
			{ 
				if ((Instance == null))
				{
					return null;
				}
				// ProjectUser is returned as the entity itself, not as a wrapper, so the setter
				// below compares and stores the value directly.
				return Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser>();				
			} 
			set 
			{ 
				if ((Instance == null))
				{
					return;
				}				
					if ((value == null))
				{
					Instance.ServerElement = null;
				}
				else if ((Instance.ServerElement == null) || !(Instance.ServerElement.Equals(value))) 
				{
					Instance.ServerElement = value;
				}
			} 
		}
		#endregion ProjectUser

		#region EntityLifecycleUpdated

		public static Action<RiaSession, AssociatedProjectUser> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}
		
		private static Action<RiaSession, AssociatedProjectUser> _entityLifecycleUpdatedMethod = null;

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, AssociatedProjectUser> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, AssociatedProjectUser>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, AssociatedProjectUser> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, AssociatedProjectUser>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}

		#endregion EntityLifecycleUpdated

		/// <summary>
		/// Does the same as EntityUpdated, but reads the delegate once and calls it through a
		/// null-conditional.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName) 
		{ 
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
	}
}

#pragma warning restore 1591
