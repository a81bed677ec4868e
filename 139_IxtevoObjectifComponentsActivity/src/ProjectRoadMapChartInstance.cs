/*
 * Wraps a generic IDomainElement record as a typed roadmap chart entity. Identity, lifecycle
 * flags, name, stereotype and property list pass straight through to the wrapped Instance. The
 * chart settings (report dates, relative interval, selected stereotype names, value stream flag)
 * are kept as IDomainElementProperty rows looked up by PropertyName; their setters create the row
 * when it is absent, otherwise write only on a change, and then call EntityUpdated and
 * Instance.Touch. Validation, update, save, delete and lifecycle hooks are static multicast
 * delegates shared by every instance, registered through the Add/Remove methods and invoked with
 * the instance's own session.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    [DomainEntityWrapper(typeof(IDomainElement))]
    [AllowedCopyMoveAction(CopyMoveAction.Move, false)]
    public class ProjectRoadMapChartInstance : AbstractDomainEntityWrapper
    {
       #region Members

       /// <summary>
       /// Static hook fields shared by all wrappers of this class; each holds a combined invocation
       /// list, or null when no handler is registered.
       /// </summary>
       private static Func<RiaSession, ProjectRoadMapChartInstance, string> _validationMethod; 
       private static Action<RiaSession, ProjectRoadMapChartInstance, string> _updatedMethod; 
       private static Action<RiaSession, ProjectRoadMapChartInstance> _savedMethod; 
       private static Action<RiaSession, ProjectRoadMapChartInstance> _deletedMethod;
       private static Action<RiaSession, ProjectRoadMapChartInstance> _entityLifecycleUpdatedMethod;


       /// <summary>
       /// Set only by the constructors and never null afterwards; it is the session handed to every
       /// hook.
       /// </summary>
       protected RiaSession RiaSession { get; private set; }       
       /// <summary>
       /// The wrapped element that every property reads and writes; set only by the constructors,
       /// so it cannot be replaced later.
       /// </summary>
       public IDomainElement Instance { get; private set; }

       #endregion

       /// <summary>
       /// Returns the underlying element rather than the wrapper itself.
       /// </summary>
       public override object GetInstance()
       {
         return Instance;
       }   

      /// <summary>
      /// These lifecycle flags are forwarded from Instance without the null check that Id and
      /// Version use.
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

   
      [DomainElementInstanceProperty()]
      public long Id
      {
          get
          {
              // Yields 0 instead of throwing when there is no wrapped element.
              return (Instance != null) ? Instance.Id : 0;
          }
      }

      

      [DomainElementInstanceProperty()]
      public long Version
      {
          get
          {
              return (Instance != null) ? Instance.Version : 0;
          }
      }

    
		/// <summary>
		/// Gets a value indicating whether this wrapped entity is valid and returns
		///  explanations if it is invalid
		/// </summary>
		public override string Validate()
		{
			// Each handler is called one by one, because invoking a multicast Func directly
			// returns only the last handler's result. Example: handlers returning "A" and "B" give
			// "A" + NewLine + "B". A handler returning "" first adds nothing, but an empty result
			// after "A" still appends a trailing NewLine.
			if (ValidationMethod != null)
			{
				string result = string.Empty;
				foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ProjectRoadMapChartInstance, string>>())
				{
					// The messages are joined with a line break between them.
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
				}

				return result;
			}
			// No registered validators means the entity counts as having no validation messages.
			return string.Empty;
		} 

		public static Func<RiaSession, ProjectRoadMapChartInstance, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}

			private set
			{
				// The field is swapped with Interlocked.Exchange, so readers see either the old
				// list or the new one, never a partial value.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public static void AddValidationMethod(Func<RiaSession, ProjectRoadMapChartInstance, string> validationMethod)
		{
			// Delegate.Combine returns the new handler as-is when the list is null; adding the
			// same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, ProjectRoadMapChartInstance, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, ProjectRoadMapChartInstance, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence, and removing the only handler
			// leaves null, which Validate treats as "no validators".
			ValidationMethod = (Func<RiaSession, ProjectRoadMapChartInstance, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Calls the event delegate EntityUpdated.
		/// </summary>
		/// <param name="propertyName"></param>
		public override void EntityUpdated(string propertyName)
		{
			// Forwards the changed property name to every UpdatedMethod handler; the chart setting
			// setters call this after each write.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, ProjectRoadMapChartInstance, string> UpdatedMethod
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

		public static void AddUpdatedMethod(Action<RiaSession, ProjectRoadMapChartInstance, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ProjectRoadMapChartInstance, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ProjectRoadMapChartInstance, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ProjectRoadMapChartInstance, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Calls the event delegate EntitySaved.
		/// </summary>
		public override void EntitySaved()
		{
			// Raises the shared SavedMethod hooks for this wrapper, if any are registered.
			if (SavedMethod != null)
			{
				SavedMethod(this.RiaSession, this);
			}
		}

		public static Action<RiaSession, ProjectRoadMapChartInstance> SavedMethod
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

		public static void AddSavedMethod(Action<RiaSession, ProjectRoadMapChartInstance> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ProjectRoadMapChartInstance>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, ProjectRoadMapChartInstance> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ProjectRoadMapChartInstance>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Calls the event delegate EntityDeleted.
		/// </summary>
		public override void EntityDeleted()
		{
			// Raises the shared DeletedMethod hooks for this wrapper, if any are registered.
			if (DeletedMethod != null)
			{
				DeletedMethod(this.RiaSession, this);
			}
		}

		public static Action<RiaSession, ProjectRoadMapChartInstance> DeletedMethod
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

		public static void AddDeletedMethod(Action<RiaSession, ProjectRoadMapChartInstance> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ProjectRoadMapChartInstance>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ProjectRoadMapChartInstance> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ProjectRoadMapChartInstance>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

        /// <summary>
        /// Shared hook list for lifecycle changes; it is read only by EntityLifecycleUpdated.
        /// </summary>
        public static Action<RiaSession, ProjectRoadMapChartInstance> EntityLifecycleUpdatedMethod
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

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ProjectRoadMapChartInstance> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ProjectRoadMapChartInstance>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ProjectRoadMapChartInstance> entityLifecycleUpdatedMethod)
        {
           EntityLifecycleUpdatedMethod = (Action<RiaSession, ProjectRoadMapChartInstance>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs every lifecycle handler with this wrapper's session; it does nothing when none are
        /// registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }
    

      
      /// <summary>
      /// Plain pass-through: unlike the stored chart settings, this setter neither raises
      /// EntityUpdated nor calls Touch.
      /// </summary>
      [DomainElementInstanceProperty()]
      public  string Name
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
      /// Passes straight through to Instance with no change notification.
      /// </summary>
      [Subsets(typeof(IElement), "StereoType")]
      public  IStereoType StereoType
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
      /// Read-only view; changes must go through AddItemToAllProperties or
      /// RemoveItemFromAllProperties, which forward to Instance.
      /// </summary>
      [Subsets(typeof(IElement), "AllProperties")]
      public  ReadOnlyCollection<IProperty> AllProperties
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

     

      #region Constructors

      /// <summary>
      /// Creates a fresh, unsaved element whose SubtypeName is set to this class's full name, which
      /// is how the element is tagged as a roadmap chart.
      /// </summary>
      public ProjectRoadMapChartInstance(RiaSession session)
      {
          if (session == null)
          {
              throw new ArgumentNullException("session");
          }

          this.RiaSession = session;
          this.Instance = new IDomainElement { SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance" };
      }

      public ProjectRoadMapChartInstance(RiaSession session, IDomainElement instance)
      {
          if (session == null)
          {
              throw new ArgumentNullException("session");
          }
          if (instance == null)
          {
              throw new ArgumentNullException("instance");
          }

          this.RiaSession = session;
          // Stores the unproxied entity returned by EntityService instead of the argument itself.
          this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IDomainElement>(session, instance);
      }

      #endregion Constructors
   

   
    /// <summary>
    /// Null when there is no ReportMinDate row or the row holds no date.
    /// </summary>
    [DomainElementProperty()]
    public DateTime? ReportMinDate
    {
        get
		{
			DateTime? result = null;
			// The match on PropertyName is exact and case-sensitive; if rows are duplicated,
			// FirstOrDefault uses the first one.
			var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
			if (prop != null) 
			{
				if (prop.ValueAsDateTime.HasValue)
				{ 
					result = prop.ValueAsDateTime; 
				}
			}
			return result; 
        }
            
        set
        {
			var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
            if (property == null)
            {
                // The new row is tied to this element through its DomainElement reference.
                property = new IDomainElementProperty();
                property.PropertyName = "ReportMinDate";
                property.DomainElement = this.Instance;

                property.ValueAsDateTime = value;
                // When the row is first created, the update and Touch always happen, even if the
                // value written is null.
                EntityUpdated("ReportMinDate");
				Instance.Touch();
            }
            else if(!Equals(property.ValueAsDateTime, value)) 
            {
                     property.ValueAsDateTime = value;
					 EntityUpdated("ReportMinDate");
					 Instance.Touch();
            }
        }
    }
    /// <summary>
    /// Same storage and change rules as ReportMinDate, but under the "ReportMaxDate" row name.
    /// </summary>
    [DomainElementProperty()]
    public DateTime? ReportMaxDate
    {
        get
		{
			DateTime? result = null;
			var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
			if (prop != null) 
			{
				if (prop.ValueAsDateTime.HasValue)
				{ 
					result = prop.ValueAsDateTime; 
				}
			}
			return result; 
        }
            
        set
        {
			var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
            if (property == null)
            {
                property = new IDomainElementProperty();
                property.PropertyName = "ReportMaxDate";
                property.DomainElement = this.Instance;

                property.ValueAsDateTime = value;
                EntityUpdated("ReportMaxDate");
				Instance.Touch();
            }
            else if(!Equals(property.ValueAsDateTime, value)) 
            {
                     property.ValueAsDateTime = value;
					 EntityUpdated("ReportMaxDate");
					 Instance.Touch();
            }
        }
    }


    /// <summary>
    /// Reads 0 when the row is missing or empty, so a stored 0 and an unset value look the same to
    /// callers.
    /// </summary>
    [DomainElementProperty()]
    public long ReportMaxDateRelativeIntervalTimeUnit
    {
        get
		{
			long result = 0;
			var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");
			if (prop != null) 
			{
				if (prop.ValueAsLong.HasValue)
				{ 
					result = prop.ValueAsLong.Value; 
				}
			}
			return result; 
        }
            
        set
        {
			var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");
            if (property == null)
            {
                property = new IDomainElementProperty();
                property.PropertyName = "ReportMaxDateRelativeIntervalTimeUnit";
                property.DomainElement = this.Instance;

                property.ValueAsLong = value;
                EntityUpdated("ReportMaxDateRelativeIntervalTimeUnit");
				Instance.Touch();
            }
            else if(!object.Equals(property.ValueAsLong, value)) 
            {
                     property.ValueAsLong = value;
					 EntityUpdated("ReportMaxDateRelativeIntervalTimeUnit");
					 Instance.Touch();
            }
        }
    }
    /// <summary>
    /// Same pattern as the time unit: defaults to 0, stored as ValueAsLong under its own row name.
    /// </summary>
    [DomainElementProperty()]
    public long ReportMaxDateRelativeIntervalCount
    {
        get
		{
			long result = 0;
			var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");
			if (prop != null) 
			{
				if (prop.ValueAsLong.HasValue)
				{ 
					result = prop.ValueAsLong.Value; 
				}
			}
			return result; 
        }
            
        set
        {
			var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");
            if (property == null)
            {
                property = new IDomainElementProperty();
                property.PropertyName = "ReportMaxDateRelativeIntervalCount";
                property.DomainElement = this.Instance;

                property.ValueAsLong = value;
                EntityUpdated("ReportMaxDateRelativeIntervalCount");
				Instance.Touch();
            }
            else if(!object.Equals(property.ValueAsLong, value)) 
            {
                     property.ValueAsLong = value;
					 EntityUpdated("ReportMaxDateRelativeIntervalCount");
					 Instance.Touch();
            }
        }
    }


    /// <summary>
    /// Reads "" rather than null when the row is missing or empty.
    /// </summary>
    [DomainElementProperty()]
    public string SelectedStereotypeNames
    {
        get
		{
			string result = "";
			var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedStereotypeNames");
			if (prop != null) 
			{
				if (prop.ValueAsString != null)
				{ 
					result = prop.ValueAsString; 
				}
			}
			return result; 
        }
            
        set
        {
			var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedStereotypeNames");
            if (property == null)
            {
                property = new IDomainElementProperty();
                property.PropertyName = "SelectedStereotypeNames";
                property.DomainElement = this.Instance;

                property.ValueAsString = value;
                EntityUpdated("SelectedStereotypeNames");
				Instance.Touch();
            }
            else if(!Equals(property.ValueAsString, value)) 
            {
                     property.ValueAsString = value;
					 EntityUpdated("SelectedStereotypeNames");
					 Instance.Touch();
            }
        }
    }

    
    

      /// <summary>
      /// Owner is resolved through the element's parent, typed as IPackage; yields null when
      /// Instance is null.
      /// </summary>
      [Subsets(typeof(IElement), "Owner")]
  
	  public virtual IPackage Package
	  {
		  get 
		  { 
			  return this.Instance == null ? null : this.Instance.GetParentAs<IPackage>(); 
		  }
		  set
		  {
			  if (this.Instance == null)
				  return;

			  // Assigning null detaches the element from its parent.
			  if (value == null)
			  {
				  this.Instance.Parent = null;
				  return;
			  }

			  // The parent is reassigned only when it actually differs, which avoids redundant
			  // writes.
			  if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
				  this.Instance.Parent = value;
		  }
	  }


      /// <summary>
      /// Builds a new list on each read; adding to or removing from the result does not change the
      /// element.
      /// </summary>
      [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
      public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
      {
          get
          {
              IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
          
              // With no element or no Clients collection, the result is an empty list, never null.
              if (this.Instance?.Clients == null) return result;

		 	  // Only dependencies whose SubtypeName exactly matches the view group reference item
		 	  // type are kept; each one is wrapped through EntityService with this wrapper's
		 	  // session.
		 	  foreach (IDomainDependency dependentElement in this.Instance.Clients.OfType<IDomainDependency>().Where(p => string.Equals(p.SubtypeName, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")))
			  {
				result.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", dependentElement));
			  }
              return result;
          }
      }
    
      
    /// <summary>
    /// Defaults to false when the row is missing or holds no value.
    /// </summary>
    [DomainElementProperty()]
    public bool IsConsiderValueStreamsSelected
    {
        get
		{
			bool result = false;
			var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsConsiderValueStreamsSelected");
			if (prop != null) 
			{
				if (prop.ValueAsBool.HasValue)
				{ 
					result = prop.ValueAsBool.Value; 
				}
			}
			return result; 
        }
            
        set
        {
			var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsConsiderValueStreamsSelected");
            if (property == null)
            {
                property = new IDomainElementProperty();
                property.PropertyName = "IsConsiderValueStreamsSelected";
                property.DomainElement = this.Instance;

                property.ValueAsBool = value;
                EntityUpdated("IsConsiderValueStreamsSelected");
				Instance.Touch();
            }
            else if(!object.Equals(property.ValueAsBool, value)) 
            {
                     property.ValueAsBool = value;
					 EntityUpdated("IsConsiderValueStreamsSelected");
					 Instance.Touch();
            }
        }
    }

    
        


#region WrapperMembers
      
#region OtherMethods

        /// <summary>
        /// Has the same effect as EntityUpdated: runs every UpdatedMethod handler with the given
        /// property name.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

#endregion OtherMethods
#endregion WrapperMembers

    }
}
