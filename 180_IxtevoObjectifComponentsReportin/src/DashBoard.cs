using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
	/// <summary>
	/// Wrapper over a generic IDomainElement whose SubtypeName marks it as a dashboard. Scalar
	/// settings are stored as name/value rows in DomainElementProperties, and child items are
	/// picked out of the element's collections by SubtypeName. The hook delegates are static, so a
	/// hook added once applies to every DashBoard wrapper in the process.
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainElement))]
	[AllowedCopyMoveAction(CopyMoveAction.Copy, false)]
	public class DashBoard : AbstractDomainEntityWrapper
	{
        /// <summary>
        /// This is the session every hook receives and every child wrapper is built with. The
        /// constructors require it to be non-null.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The instance of the entity you are wrapping.
        /// </summary>
		public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Returns the instance of the entity this wrapper wraps.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

		/// <summary>
		/// Determine if the entity is transient or not.
		/// </summary>
		public override bool IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

		/// <summary>
		/// Determine if the entity is persistent or not.
		/// </summary>
		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

        /// <summary>
        /// True if this entity is entity is deleted. It will only have this property true
        /// if the wrapper for this entity has has been used for deleting it.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

		[DomainElementInstanceProperty]
		public long Id
		{
			// This returns 0 instead of throwing when no instance is held. Most other members read
			// Instance without a null check.
			get { return (Instance != null) ? Instance.Id : 0;  }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return (Instance != null) ? Instance.Version : 0; }
		}

		#region Default conditional events
		
/**/////////////////////////////////////////////////////// Validate ///////////////////////////////////////////////////////

		private static Func<RiaSession, DashBoard, string> _validationMethod;
		/// <summary>
		/// Validation method that can be used for additional validation checks on the instance of this wrapper class.
		/// </summary>
		public static Func<RiaSession, DashBoard, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The field holds one combined multicast delegate, and the reference is replaced as a
			// whole. Readers therefore see either the old chain or the new one, never a partial
			// one.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Add validation methods to perform when wrapper instance is validated.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, DashBoard, string> validationMethod)
		{
            // Delegate.Combine with a null chain returns just the new handler. This is what makes
            // the first registration work.
            ValidationMethod = (Func<RiaSession, DashBoard, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Remove a validation method.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, DashBoard, string> validationMethod)
		{
            // Delegate.Remove drops the last matching occurrence only. Removing the final handler
            // leaves the chain null, which the invoke sites check for.
            ValidationMethod = (Func<RiaSession, DashBoard, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Validation method that can be used for additional validation checks on the instance of this wrapper class.
		/// </summary>
        public override string Validate()
		{
			// Without a registered handler there is nothing extra to check, so validation passes.
			if (ValidationMethod != null) 
			{
                string errorMessage = string.Empty;
                // A multicast Func invoked directly returns only the last handler's result. Each
                // handler is therefore called on its own so that every message is collected.
                foreach (Func<RiaSession, DashBoard, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, DashBoard, string>>())
                {
				    string message = method(RiaSession, this);
				    if (!string.IsNullOrEmpty(message))
				    {
				        // A line break goes only between non-empty messages. For example, handler
				        // results "A", "" and "B" give "A" + NewLine + "B", and the empty result
				        // is skipped.
				        errorMessage += ((string.IsNullOrEmpty(errorMessage) == true) ? "" : Environment.NewLine) + message;
				    }
				}
				// An empty string means every handler accepted the dashboard. Any other value is
				// the joined error text.
				return errorMessage;
			}
			return string.Empty;
		}

/**/////////////////////////////////////////////////////// Entity updated ///////////////////////////////////////////////////////

		private static Action<RiaSession, DashBoard, string> _updatedMethod;
		/// <summary>
		/// Called when an entity has been changed but not yet saved to the database.
		/// </summary>
		public static Action<RiaSession, DashBoard, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// Add methods to perform when entity is updated, but not yet saved to database.
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, DashBoard, string> updatedMethod)
		{
            UpdatedMethod = (Action<RiaSession, DashBoard, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Remove a updated method.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<RiaSession, DashBoard, string> updatedMethod)
		{
            UpdatedMethod = (Action<RiaSession, DashBoard, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Called when an entity has been changed but not yet saved to the database.
		/// </summary>
        public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
                // Handlers run in registration order. An exception from one handler stops the ones
                // after it.
                UpdatedMethod.Invoke(RiaSession, this, propertyName);
			}
		}

/**/////////////////////////////////////////////////////// Entity saved ///////////////////////////////////////////////////////

		private static Action<RiaSession, DashBoard> _savedMethod;
		/// <summary>
		/// Called when an entity has been saved to the database.
		/// </summary>
		public static Action<RiaSession, DashBoard> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// Add methods to perform when entity is saved to database.
		/// </summary>
		public static void AddSavedMethod(Action<RiaSession, DashBoard> savedMethod)
		{
            SavedMethod = (Action<RiaSession, DashBoard>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Remove a saved method.
		/// </summary>
		public static void RemoveSavedMethod(Action<RiaSession, DashBoard> savedMethod)
		{
            SavedMethod = (Action<RiaSession, DashBoard>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Called when an entity has been saved to the database.
		/// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod.Invoke(RiaSession, this);
            }
        }

/**/////////////////////////////////////////////////////// Entity deleted ///////////////////////////////////////////////////////

        private static Action<RiaSession, DashBoard> _deletedMethod;
		/// <summary>
		/// Called when an entity has been removed from the database.
		/// </summary>
		public static Action<RiaSession, DashBoard> DeletedMethod
		{
			get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		/// <summary>
		/// Add methods to perform when entity is deleted from database.
		/// </summary>
		public static void AddDeletedMethod(Action<RiaSession, DashBoard> deletedMethod)
		{
            DeletedMethod = (Action<RiaSession, DashBoard>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Remove a deleted method.
		/// </summary>
		public static void RemoveDeletedMethod(Action<RiaSession, DashBoard> deletedMethod)
		{
            DeletedMethod = (Action<RiaSession, DashBoard>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Called when an entity has been removed from the database.
		/// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod.Invoke(RiaSession, this);
            }
        }
		#endregion Default conditional events
        /// <summary>
        /// Name of the element
        /// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
            get { return Instance.Name ; }
            set { Instance.Name = value; }
		}
		
        /// <summary>
        /// StereoType owning this element.
        /// </summary>
		[Subsets(typeof(IElement),"StereoType")]
		public IStereoType StereoType
		{
            get { return Instance.StereoType ; }
            set { Instance.StereoType = value; }
		}
		
        /// <summary>
        /// All elements and/or elements properties owned by the element.
        /// </summary>
		[Subsets(typeof(IElement),"AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty > AllProperties
		{
            get { return Instance.AllProperties ; }
		}
        /// <summary>
        /// Adds an item into a collection.
        /// </summary>
        /// <param name="item">Item to add</param>
        /// <remarks>N.B. Currently the execution rules are not checked, so the caller must ensure the execution rules for the item is satisfied.</remarks>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
        
        /// <summary>
        /// Removes an item from a collection.
        /// </summary>
        /// <param name="item">Item to remove</param>
        /// <remarks>N.B. Currently the execution rules are not checked, so the caller must ensure the execution rules for the item is satisfied.</remarks>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

        /// <summary>
        /// Constructor taking a new instance of the object to wrap.
        /// </summary>
		public DashBoard(RiaSession session) : base()
		{
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
			RiaSession = session;
			Instance = new IDomainElement();
			// SubtypeName is the discriminator that collection getters filter on. A new element
			// has to carry the full DashBoard type name, or a parent listing dashboards will not
			// find it.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard";
		}

        /// <summary>
        /// Constructor taking an existing instance of the object to wrap.
        /// </summary>
		public DashBoard(RiaSession session, IDomainElement instance) : base()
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
            // The stored instance is unproxied through the session so that later code works on the
            // concrete entity rather than a lazy-loading NHibernate proxy.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		[DomainElementProperty]
		public bool ShowIndicators
		{
			get
			{
				bool returnValue = false;
				// Reading does not create a row. A missing row or a null stored value both read as
				// false.
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShowIndicators");
				if (property != null)
				{
					if(property.ValueAsBool.HasValue)
					{
						returnValue = property.ValueAsBool.Value;
					}
				}

				return returnValue;
			}
			set
			{
				// On the first assignment a new property row is created and linked to this element
				// through DomainElement.
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShowIndicators");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "ShowIndicators";
					property.DomainElement = Instance;
					property.ValueAsBool = value;
					// Creating the row always raises the update hook and touches the element, even
					// when the value equals the default that was read before.
					EntityUpdated("ShowIndicators");
					Instance.Touch();
				}	
				else
				{
					// Changes are raised only when the value really differs. Nullable comparison
					// makes a stored null differ from both true and false, so such a row is
					// written and reported.
					if (property.ValueAsBool != value)
					{
						property.ValueAsBool = value;
						EntityUpdated("ShowIndicators");
						Instance.Touch();
					}
				}
			}
		}

		[DomainElementProperty]
		public long LayoutType
		{
			get
			{
				long returnValue = 0;
				// A missing LayoutType row or a null value reads as 0.
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LayoutType");
				if (property != null)
				{
					if(property.ValueAsLong.HasValue)
					{
						returnValue = property.ValueAsLong.Value;
					}
				}

				return returnValue;
			}
			set
			{
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LayoutType");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "LayoutType";
					property.DomainElement = Instance;
					property.ValueAsLong = value;
					EntityUpdated("LayoutType");
					Instance.Touch();
				}	
				else
				{
					// Writing the same layout again raises no update and does not touch the
					// element.
					if (property.ValueAsLong != value)
					{
						property.ValueAsLong = value;
						EntityUpdated("LayoutType");
						Instance.Touch();
					}
				}
			}
		}
        
        //////////////////////////////////////////////////////////////// Infrastructure Support /////////////////////////////////////////////////
		private static Action<RiaSession, DashBoard> _entityLifecycleUpdatedMethod;
		/// <summary>
		/// Called when an entity has changed so that it is possible to update lifecycle from instance to wrapper.
		/// </summary>
		public static Action<RiaSession, DashBoard> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		/// <summary>
		/// Add methods to perform when entity is updated, but not yet saved to database.
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, DashBoard> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, DashBoard>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Remove a updated method.
		/// </summary>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, DashBoard> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, DashBoard>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Called when an entity lifecycle has changed so that it is possible to update lifecycle from instance to wrapper.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			// Invoke all attached methods
			if (EntityLifecycleUpdatedMethod != null)
			{
				// Lifecycle handlers receive the wrapper so they can copy lifecycle state from the
				// instance onto it.
				EntityLifecycleUpdatedMethod.Invoke(RiaSession, this);
			}
		}
		
		/// <summary>
		/// All clients. I.e relations where [Source] is owner.
		/// 
		/// Available combinations in result:
		/// (Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard) =>
		/// (Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem) => Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem;
		/// </summary>
		[Subsets(typeof(IElement),"Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
		public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
		{
			get
			{
				// Generate new list of wrappers from list of instances
				IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();
				// A null instance or a null Clients collection yields an empty list instead of an
				// exception.
				System.Collections.ObjectModel.ReadOnlyCollection<IDependsRelationship> clients = this.Instance?.Clients;
				if(clients == null)
				{
					return wrappers;
				}
                // Only dependency relations whose SubtypeName is exactly the
                // ViewGroupReferenceItem type name are wrapped. Other client relations are
                // skipped.
                foreach (IDomainDependency listItem in clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
					// The wrapper is resolved by type name through EntityService, and each call to
					// the getter builds it again.
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", listItem));
                }
				return wrappers;
			}
        }

		[DomainElementProperty]
		public string DashBoardConfiguration
		{
			get
			{
				// A missing row or a null value reads as an empty string, never as null.
				string returnValue = "";
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardConfiguration");
				if (property != null)
				{
					if (property.ValueAsString != null)
					{
						returnValue = property.ValueAsString;
					}
				}
				return returnValue;
			}
			set
			{
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardConfiguration");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "DashBoardConfiguration";
					property.DomainElement = Instance;
					property.ValueAsString = value;
					EntityUpdated("DashBoardConfiguration");
					Instance.Touch();
				}	
				else
				{
					// This is an ordinal string comparison. A change in letter case alone counts
					// as a change and is reported.
					if (property.ValueAsString != value)
					{
						property.ValueAsString = value;
						EntityUpdated("DashBoardConfiguration");
						Instance.Touch();
					}
				}
			}
		}
		
		/// <summary>
		/// Nested packages and elements owned by this package.
		/// 
		/// Available combinations in result:
		/// (Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard) =>
		/// (Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView) => Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView;
		/// </summary>
		[Subsets(typeof(IElement),"DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView")]
		public virtual IList<DashBoardView> DashBoardViews
		{
			get
			{
				// Generate new list of wrappers from list of instances
				IList<DashBoardView> wrappers = new List<DashBoardView>();
				if(this.Instance == null)
				{
					return wrappers;
				}
                // Each read builds a fresh list of new wrapper objects. Adding to or removing from
                // the returned list does not change the model's child elements.
                foreach (IDomainElement listItem in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView"))
                {
					wrappers.Add(new DashBoardView(RiaSession, listItem));
                }
				return wrappers;
			}
        }
		
		/// <summary>
		/// Nested packages and elements owned by this package.
		/// 
		/// Available combinations in result:
		/// (Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard) =>
		/// (Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart) => Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart;
		/// </summary>
		[Subsets(typeof(IElement),"DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart")]
		public virtual IList<DashBoardChart> DashBoardCharts
		{
			get
			{
				// Generate new list of wrappers from list of instances
				IList<DashBoardChart> wrappers = new List<DashBoardChart>();
				if(this.Instance == null)
				{
					return wrappers;
				}
                // Children are matched on their exact SubtypeName, so one DomainElements
                // collection can hold views, charts and KPIs side by side without mixing them up.
                foreach (IDomainElement listItem in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart"))
                {
					wrappers.Add(new DashBoardChart(RiaSession, listItem));
                }
				return wrappers;
			}
        }
		
		/// <summary>
		/// Nested packages and elements owned by this package.
		/// 
		/// Available combinations in result:
		/// (Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard) =>
		/// (Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI) => Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI;
		/// </summary>
		[Subsets(typeof(IElement),"DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI")]
		public virtual IList<DashBoardKPI> DashBoardKPIs
		{
			get
			{
				// Generate new list of wrappers from list of instances
				IList<DashBoardKPI> wrappers = new List<DashBoardKPI>();
				if(this.Instance == null)
				{
					return wrappers;
				}
                // Like the other child lists, this returns an empty list when no instance is held.
                foreach (IDomainElement listItem in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI"))
                {
					wrappers.Add(new DashBoardKPI(RiaSession, listItem));
                }
				return wrappers;
			}
        }
		
		
        /// <summary>
        /// Owner of element. I.e. the owning package.
        /// </summary>
		[Subsets(typeof(IElement),"Owner")]
		public virtual IPackage Parent
		{
			get 
            {
				if(Instance == null)
				{
					return null;
				}
				// This returns null when the owner is not an IPackage, as well as when there is no
				// owner.
				return Instance.GetParentAs<IPackage>(); 
			}	
			set 
			{
				if(Instance == null)
				{
					return;
				}
				if(value == null)
				{
					// Assigning null detaches the element from its owner.
					Instance.Parent = null;
					return;
				}
				// Parent is assigned only when it differs from the current owner, so setting the
				// same package again leaves the entity unchanged.
				if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;	
				}
			}
		}
        
		[DomainElementProperty]
		public string Description
		{
			get
			{
				string returnValue = "";
				// Description follows the same storage rules as DashBoardConfiguration: a missing
				// row or a null value reads as an empty string.
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (property != null)
				{
					if (property.ValueAsString != null)
					{
						returnValue = property.ValueAsString;
					}
				}
				return returnValue;
			}
			set
			{
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "Description";
					property.DomainElement = Instance;
					property.ValueAsString = value;
					EntityUpdated("Description");
					Instance.Touch();
				}	
				else
				{
					// Equal text is not written again, so no update hook runs and the element is
					// not touched.
					if (property.ValueAsString != value)
					{
						property.ValueAsString = value;
						EntityUpdated("Description");
						Instance.Touch();
					}
				}
			}
		}

		#region InvokeUpdatedMethods
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This runs the same updated handlers as EntityUpdated, so callers can raise the
			// update for any property name.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}

		#endregion  // InvokeUpdatedMethods
	} // Class
} // Namespace
