using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using MsIO = System.IO;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
	/// <summary>
	/// Wrapper implementation for element Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI.
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainElement))]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
	[RemovableEntity(RemovableEntityKind.ConfigurationSetting)]
	public class DashBoardKPI : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Gets the internal session object.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		
		/// <summary>
		/// Gets the instance.
		/// </summary>
		public IDomainElement Instance { get; private set; }
		
		/// <summary>
		/// Gets the instance of the entity as object.
		/// </summary>
		/// <returns>The entity instance.</returns>
		public override object GetInstance()
		{
			return Instance;
		}
		
		/// <summary>
		/// Gets the value indicating whether the entity is transient.
		/// </summary>
		/// <returns><value>true</value> if the entity is transient, <value>false</value> if the entity is persistent.</returns>
		public override bool IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}
		
		/// <summary>
		/// Gets the value indicating whether the entity is persistent.
		/// </summary>
		/// <returns><value>true</value> if the entity is persistent, <value>false</value> if the entity is not persistent.</returns>
		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}
		
		/// <summary>
		/// Gets the value indicating whether the entity is deleted.
		/// </summary>
		/// <returns><value>true</value> if the entity is deleted, <value>false</value> if the entity is not deleted.</returns>
		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		/// <summary>
		/// Gets the persistence identifier of an entity.
		/// </summary>
		/// <returns>The persistence identifier of an entity.</returns>
		[DomainElementInstanceProperty]
		public long Id
		{
			get {
				// Id and Version return 0 when there is no instance, while the other members use
				// Instance without a null check.
				if (Instance != null)
				{
				     return Instance.Id;
				}
				else
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// Gets the persistence version of an entity.
		/// </summary>
		/// <returns>The persistence version of an entity.</returns>
		[DomainElementInstanceProperty]
		public long Version
		{
			get { 
				if (Instance != null)
				{
				     return Instance.Version;
				}
				else
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// Validates the entity using the reference to the save validation method.
		/// </summary>
		/// <returns>String which describes validation errors.</returns>
		public override string Validate()
		{
			// With no validation methods registered the entity is treated as valid and an empty
			// string is returned.
			if (ValidationMethod != null)
			{
				string result = string.Empty;
				
				// Each registered check is called separately so every message is collected instead
				// of only the last delegate's return value.
				foreach (Func<RiaSession, DashBoardKPI, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, DashBoardKPI, string>>())
				{
					string message = validationMethod(RiaSession, this);
					// A newline is added only when both the text so far and the new message are
					// non-empty, so checks returning empty or null add nothing; e.g. "A", "", "B"
					// gives "A" + newline + "B".
					result += (string.IsNullOrEmpty(result) || string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + message;
				}

				return result;
			}
			
			return string.Empty;
		}

		private static Func<RiaSession, DashBoardKPI, string> _validationMethod;
		/// <summary>
		/// Gets the validation method.
		/// </summary>
		/// <value>
		/// The validation method.
		/// </value>
		public static Func<RiaSession, DashBoardKPI, string> ValidationMethod 
		{ 
			get
			{ 
				return _validationMethod;
			} 
			
			private set
			{
				// The static delegate is shared by every DashBoardKPI in the process, so a
				// registration affects all instances and sessions.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		
		/// <summary>
		/// Adds a method for the validation of the business rules which is called from the Validate() method.
		/// </summary>
		/// <param name="validationMethod">Validation method.</param>
		public static void AddValidationMethod(Func<RiaSession, DashBoardKPI, string> validationMethod)
		{
			// Combine appends to the invocation list; adding the same method twice makes it run
			// twice, and adding null leaves the list unchanged.
			ValidationMethod = (Func<RiaSession, DashBoardKPI, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// Removes a validation method.
		/// </summary>
		/// <param name="validationMethod">Validation method.</param>
		public static void RemoveValidationMethod(Func<RiaSession, DashBoardKPI, string> validationMethod)
		{
			// Remove takes out only the last matching occurrence; when the final method is removed
			// the property becomes null, which the callers check for.
			ValidationMethod = (Func<RiaSession, DashBoardKPI, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Updates the entity using the reference to the entity updated method.
		/// </summary>
		/// <param name="propertyName">The property name.</param>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// The shared delegate is read twice, once for the check and once for the call, so
				// a removal in between on another thread can make this call fail; line 796 reads
				// it only once.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		private static Action<RiaSession, DashBoardKPI, string> _updatedMethod;
		/// <summary>
		/// Gets the updated method.
		/// </summary>
		/// <value>
		/// The  updated method.
		/// </value>
		public static Action<RiaSession, DashBoardKPI, string> UpdatedMethod 
		{ 
			get
			{ 
				return _updatedMethod;
			} 
			
			private set
			{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
		
		/// <summary>
		/// Adds a method which is called if the entity was updated.
		/// </summary>
		/// <param name="updatedMethod">Updated method.</param>
		public static void AddUpdatedMethod(Action<RiaSession, DashBoardKPI, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, DashBoardKPI, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Removes an updated method.
		/// </summary>
		/// <param name="updatedMethod">Updated method.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, DashBoardKPI, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, DashBoardKPI, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Called if the entity was saved.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		private static Action<RiaSession, DashBoardKPI> _savedMethod;
		/// <summary>
		/// Gets the saved method.
		/// </summary>
		/// <value>
		/// The saved method.
		/// </value>
		public static Action<RiaSession, DashBoardKPI> SavedMethod 
		{ 
			get
			{ 
				return _savedMethod;
			} 
			
			private set
			{
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}
		
		/// <summary>
		/// Adds a method which is called if the entity was saved.
		/// </summary>
		/// <param name="savedMethod">Saved method.</param>
		public static void AddSavedMethod(Action<RiaSession, DashBoardKPI> savedMethod)
		{
			SavedMethod = (Action<RiaSession, DashBoardKPI>)Delegate.Combine(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// Removes a saved method.
		/// </summary>
		/// <param name="savedMethod">Saved method.</param>
		public static void RemoveSavedMethod(Action<RiaSession, DashBoardKPI> savedMethod)
		{
			SavedMethod = (Action<RiaSession, DashBoardKPI>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Called if the entity was deleted.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		private static Action<RiaSession, DashBoardKPI> _deletedMethod;

        /// <summary>
        /// Gets the deleted method.
        /// </summary>
        /// <value>
        /// The deleted method.
        /// </value>
        public static Action<RiaSession, DashBoardKPI> DeletedMethod 
		{ 
			get
			{ 
				return _deletedMethod;
			} 
			
			private set
			{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
		
		/// <summary>
		/// Adds a method which is called if the entity was deleted.
		/// </summary>
		/// <param name="deletedMethod">Deleted method.</param>
		public static void AddDeletedMethod(Action<RiaSession, DashBoardKPI> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, DashBoardKPI>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Removes a deleted method.
		/// </summary>
		/// <param name="deletedMethod">Deleted method.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, DashBoardKPI> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, DashBoardKPI>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

        /// <summary>
        /// Gets or sets the value for the attribute Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI:Name.
	    /// </summary>
	    /// <returns>The value as System.String.</returns>
	    [DomainElementInstanceProperty]
	    public System.String Name
	    {
	    	get { 
	    			    		return Instance.Name;   
	    	}
	    	set { 
	    		Instance.Name = value; 
    		}
        }


        /// <summary>
        /// Gets or sets the value for the attribute Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI:StereoType.
	    /// </summary>
	    /// <returns>The value as Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType.</returns>
	    [Subsets(typeof(IElement), "StereoType")]
	    public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
	    {
	    	get { 
	    						return Instance.StereoType;  
	    	}
	    	set { 
				Instance.StereoType = value; 
			}
        }


        /// <summary>
        /// Gets the value for the attribute Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI:AllProperties.
	    /// </summary>
	    /// <returns>The value as System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty>.</returns>
	    [Subsets(typeof(IElement), "AllProperties")]
	    public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
	    {
	    	get { 
	    						return Instance.AllProperties;  
	    	}
        }

	    /// <summary>
	    /// Adds an item to the attribute Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI:AllProperties.
		/// </summary>
		public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
	    {
			Instance.AddItemToAllProperties(item);
	    }

	    /// <summary>
	    /// Removes an item from the attribute Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI:AllProperties.
		/// </summary>
		public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
	    {
			Instance.RemoveItemFromAllProperties(item);
	    }

	    /// <summary>
	    /// Initializes a new instance of the Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI class.
	    /// </summary>
	    /// <param name="session">The RIA session that manages the new instance.</param>
	    public DashBoardKPI(RiaSession session)
	    {
	    	// Check if session is not null and throw an exception if null.
	    	if (session == null)
	    	{
	    		throw new System.ArgumentNullException("session");;
	    	}
	    	
			// Set the internal session variable.
			RiaSession = session;
			
			// Set the internal instance variable.
			Instance = new IDomainElement();
			
			// Set subtype name.
	    	Instance.SubtypeName = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI";
		}

	    /// <summary>
	    /// Initializes a new instance of the Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI class.
	    /// </summary>
	    /// <param name="session">The RIA session that manages the new instance.</param>
	    /// <param name="instance">The element instance.</param>
	    public DashBoardKPI(RiaSession session, IDomainElement instance)
	    {
	    	// Check if session or instance is null and throw an exception if null.
	    	if (session == null)
	    	{
	    		throw new System.ArgumentNullException("session");;
	    	}
	    	else if (instance == null)
	    	{
	    		throw new System.ArgumentNullException("instance");;
	    	}
	    	
			// Set the internal session variable.
			RiaSession = session;
			
			// Set the internal instance variable with the object from database.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}
		

		/// <summary>
		/// Gets or sets the value for the UML property Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI:DashBoardItemTypeName.
		/// </summary>
		/// <returns>The value as System.String.</returns>
		[DomainElementProperty]
		public System.String DashBoardItemTypeName
		{
			get {
				System.String result = "";
				// Custom values are stored as name-keyed property rows; if none exists the getter
				// returns an empty string, not null.
				IDomainElementProperty dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardItemTypeName");
				
				if (dep != null)
				{
					if (dep.ValueAsString != null)
					{
						result = dep.ValueAsString;
					}
				}
				
				return result;
			}
			
			set {
				IDomainElementProperty dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardItemTypeName");
				// The row is created lazily on first write, and creating it always counts as a
				// change even when the value is null or empty.
				if (dep == null)
				{
					dep = new IDomainElementProperty();
					dep.PropertyName = "DashBoardItemTypeName";
					dep.DomainElement = Instance;
					dep.ValueAsString = value;

                    // Update callbacks run before Touch, so at that point the handlers already see
                    // the new value.
                    EntityUpdated("DashBoardItemTypeName");
                    Instance.Touch();
                }
				else
				{
					// Writing the value it already has does nothing, so no callback runs and the
					// element is not touched.
					if (dep.ValueAsString != value)
					{
						dep.ValueAsString = value;
						EntityUpdated("DashBoardItemTypeName");
                        Instance.Touch();
                    }
				}
			}
		}

		/// <summary>
		///  Gets or sets the value for the UML composition end Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI:DashBoard.
		/// </summary>
		/// <returns>
		/// The value as Ixtevo.Objectif.Components.ReportingComponent.DashBoard.
		/// </returns>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")]
		public virtual Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard DashBoard
		{
			get
			{
                if (Instance == null)
                {
                    return null;
                }

	    		IDomainElement iParent = Instance.GetParentAs<IDomainElement>();
				// The parent is only returned as a DashBoard when its subtype name matches; a
				// parent of any other kind gives null.
				if (iParent != null && iParent.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")
				{
			 	    // Each read builds a new DashBoard wrapper, so two reads return different
			 	    // objects for the same parent.
			 	    return new Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard(RiaSession, iParent);
				}
				
				return null;
			}
			
			set
			{
                if (Instance == null)
                {
                    return;
                }

		    	if (value == null)
		    	{
                    Instance.Parent = null;
                }
			    else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
			    {
				    Instance.Parent = value.Instance;
			    }
			}
		}

		/// <summary>
		///  Gets or sets the value for the UML composition end Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI:ContextElement.
		/// </summary>
		/// <returns>
		/// The value as Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.
		/// </returns>
		[Subsets(typeof(IElement), "ReferencedElement")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ContextElement
		{
			get
			{
                if (Instance == null)
                {
                    return null;
                }

				return Instance.GetReferencedElementAs<IElement>();
			}
			
			set
			{
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
		    	{
                    Instance.ReferencedElement = null;
                }
			    else if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value))
			    {
				    Instance.ReferencedElement = value;
			    }
			}
		}

        private static Action<RiaSession, DashBoardKPI> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// Gets the updated method.
        /// </summary>
        /// <value>
        /// The  updated method.
        /// </value>
        public static Action<RiaSession, DashBoardKPI> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }

            private set
            {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        /// <summary>
        /// Adds a method which is called if the entity was updated.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">Updated method.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, DashBoardKPI> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, DashBoardKPI>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes an updated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">Updated method.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, DashBoardKPI> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, DashBoardKPI>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Updates the entity using the reference to the entity updated method.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

		
		/// <summary>
		/// Gets or sets the value for the UML property Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI:Position.
		/// </summary>
		/// <returns>The value as System.Int64.</returns>
		[DomainElementProperty]
		public System.Int64 Position
		{
			get {
				// A missing row or a null stored value both read as 0, so an unset position cannot
				// be told apart from position 0.
				System.Int64 result = default(System.Int64);
				IDomainElementProperty dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
				
				if (dep != null)
				{
					if (dep.ValueAsLong != null)
					{
						result = dep.ValueAsLong.Value;
					}
				}
				
				return result;
			}
			
			set {
				IDomainElementProperty dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
				if (dep == null)
				{
					dep = new IDomainElementProperty();
					dep.PropertyName = "Position";
					dep.DomainElement = Instance;
					dep.ValueAsLong = value;

                    EntityUpdated("Position");
                    Instance.Touch();
                }
				else
				{
					// This is a nullable comparison, so a stored null compares as different from
					// any value, including 0, and is overwritten.
					if (dep.ValueAsLong != value)
					{
						dep.ValueAsLong = value;
						EntityUpdated("Position");
                        Instance.Touch();
                    }
				}
			}
		}

		
		/// <summary>
		/// Gets or sets the value for the UML property Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI:ProjectName.
		/// </summary>
		/// <returns>The value as System.String.</returns>
		[DomainElementProperty]
		public System.String ProjectName
		{
			get {
				System.String result = "";
				IDomainElementProperty dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProjectName");
				
				if (dep != null)
				{
					if (dep.ValueAsString != null)
					{
						result = dep.ValueAsString;
					}
				}
				
				return result;
			}
			
			set {
				IDomainElementProperty dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProjectName");
				if (dep == null)
				{
					dep = new IDomainElementProperty();
					dep.PropertyName = "ProjectName";
					dep.DomainElement = Instance;
					dep.ValueAsString = value;

                    EntityUpdated("ProjectName");
                    Instance.Touch();
                }
				else
				{
					if (dep.ValueAsString != value)
					{
						dep.ValueAsString = value;
						EntityUpdated("ProjectName");
                        Instance.Touch();
                    }
				}
			}
		}

		
		/// <summary>
		/// Gets or sets the value for the UML property Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI:KPIConfiguration.
		/// </summary>
		/// <returns>The value as System.String.</returns>
		[DomainElementProperty]
		public System.String KPIConfiguration
		{
			get {
				System.String result = "";
				IDomainElementProperty dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "KPIConfiguration");
				
				if (dep != null)
				{
					if (dep.ValueAsString != null)
					{
						result = dep.ValueAsString;
					}
				}
				
				return result;
			}
			
			set {
				IDomainElementProperty dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "KPIConfiguration");
				if (dep == null)
				{
					dep = new IDomainElementProperty();
					dep.PropertyName = "KPIConfiguration";
					dep.DomainElement = Instance;
					dep.ValueAsString = value;

                    EntityUpdated("KPIConfiguration");
                    Instance.Touch();
                }
				else
				{
					if (dep.ValueAsString != value)
					{
						dep.ValueAsString = value;
						EntityUpdated("KPIConfiguration");
                        Instance.Touch();
                    }
				}
			}
		}

		
		/// <summary>
		/// Gets or sets the value for the UML property Ixtevo.Objectif.Components.ReportingComponent.DashBoardKPI:GroupId.
		/// </summary>
		/// <returns>The value as System.String.</returns>
		[DomainElementProperty]
		public System.String GroupId
		{
			get {
				System.String result = "";
				IDomainElementProperty dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GroupId");
				
				if (dep != null)
				{
					if (dep.ValueAsString != null)
					{
						result = dep.ValueAsString;
					}
				}
				
				return result;
			}
			
			set {
				IDomainElementProperty dep = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GroupId");
				if (dep == null)
				{
					dep = new IDomainElementProperty();
					dep.PropertyName = "GroupId";
					dep.DomainElement = Instance;
					dep.ValueAsString = value;

                    EntityUpdated("GroupId");
                    Instance.Touch();
                }
				else
				{
					if (dep.ValueAsString != value)
					{
						dep.ValueAsString = value;
						EntityUpdated("GroupId");
                        Instance.Touch();
                    }
				}
			}
		}

		/// <summary>
		/// Calls the updated methods.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
            // Only the shared update delegate runs here; unlike setting a property, the element is
            // not touched.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
