/*
 * Wraps a generic dependency entity as a typed link from an Activity to a Requirement. The client
 * element is exposed as an Activity, the owner as the parent Activity, and the server element as a
 * Requirement only when its subtype name matches. The remaining properties pass straight through
 * to the wrapped entity. Static delegate slots are shared by every instance and are filled through
 * the Add/Remove methods. The overridden hooks (Validate, EntityUpdated, EntityDeleted,
 * EntitySaved, EntityLifecycleUpdated) call those delegates with this wrapper's session.
 * RelativeWorkload is kept as a named property row on the dependency, and that row is created on
 * the first write.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    [DomainEntityWrapper(typeof(IDomainDependency))]
    [AllowedCopyMoveAction(CopyMoveAction.Move, false)]
    public class ActivityRealizeReqRship : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static callback slots, one per kind, shared across all instances and sessions; each
        /// holds a multicast delegate built up by the matching Add method and shrunk by the Remove
        /// method.
        /// </summary>
        private static Func<RiaSession, ActivityRealizeReqRship, string> _validationMethod;
        private static Action<RiaSession, ActivityRealizeReqRship, string> _updatedMethod;
        private static Action<RiaSession, ActivityRealizeReqRship> _deletedMethod;
        private static Action<RiaSession, ActivityRealizeReqRship> _savedMethod;
        private static Action<RiaSession, ActivityRealizeReqRship> _entityLifecycleUpdatedMethod;

        protected RiaSession RiaSession { get; private set; }
        
        public IDomainDependency Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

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
            // Returns 0 instead of throwing when Instance is null, unlike the three state flags
            // above, which read Instance directly.
            get { return (Instance != null) ? Instance.Id : 0; }
        }

        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get { return (Instance != null) ? Instance.Version : 0; }
        }
        
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string totalReturnValue = string.Empty;
                // Runs every registered validator in registration order and joins their messages,
                // inserting a newline only once the running text is non-empty. For example,
                // validators returning "A" then "B" give "A" + newline + "B". Returning "" then
                // "B" gives just "B". Returning "A" then "" gives "A" followed by a trailing
                // newline.
                foreach (Func<RiaSession, ActivityRealizeReqRship, string> validationFunction in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityRealizeReqRship, string>>())
                {
                    string returnValue = validationFunction(RiaSession,this);
                    totalReturnValue = totalReturnValue + (string.IsNullOrEmpty(totalReturnValue) ? "" : Environment.NewLine) + returnValue;
                }
                return totalReturnValue;
            }
            else
            {
                return string.Empty;
            }
        }
        
        public static Func<RiaSession, ActivityRealizeReqRship, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so only AddValidationMethod and RemoveValidationMethod change
            // the slot; Interlocked.Exchange performs the store itself atomically.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        [DomainElementInstanceProperty]
        public String Name
        {
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        [Subsets(typeof(IElement), "AllProperties")]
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
        /// Wraps an existing entity after passing it through EntityService.UnproxyEntity. Both
        /// arguments are required, so Instance is non-null once construction finishes.
        /// </summary>
        public ActivityRealizeReqRship(RiaSession session, IDomainDependency instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if(instance == null)
                throw new ArgumentNullException("instance");
            
            RiaSession = session;
            Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }
		
        /// <summary>
        /// Creates a fresh dependency entity and stamps it with this wrapper's full type name. The
        /// extension methods filter on that subtype name when they pick these relationships out of
        /// an Activity's collections.
        /// </summary>
        public ActivityRealizeReqRship(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            
            RiaSession = session;
            Instance = new IDomainDependency();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";
        }

		[Subsets(typeof(IDependsRelationship), "ClientElement")]
		public virtual Activity Activity
		{
			get
			{
				if(Instance == null)
				    return null;
				// The conversion of the client element to an Activity is left to
				// GetClientElementAs.
				return Instance.GetClientElementAs<Activity>();
			}
			set
			{
				if(Instance == null)
				    return;
				// A null value clears the link; otherwise the element is assigned only when it
				// differs, so setting the same Activity again writes nothing.
				if(value == null)
				{
					Instance.ClientElement = null;
					return;
				}
				if(Instance.ClientElement == null || !(Instance.ClientElement.Equals(value)))
				{
					Instance.ClientElement = value;
				}
			}
		}

		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
		public virtual Requirement Requirement
		{
			get
			{
				if(Instance == null)
				    return null;
				// The server element is read as a plain domain element and wrapped in a new
				// Requirement only when its subtype name matches. Any other element, or none,
				// yields null, and each read builds a new wrapper object.
				var requirement = Instance.GetServerElementAs<IDomainElement>();
	            if (requirement != null && requirement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
	                return new Requirement(RiaSession, requirement);
	            
	            return null;
			}
			set
			{
				if(Instance == null)
				    return;
				if(value == null)
				{
					Instance.ServerElement = null;
					return;
				}
				// Compares against and stores value.Instance, the wrapped entity, rather than the
				// Requirement wrapper itself.
				if(Instance.ServerElement == null || !(Instance.ServerElement.Equals(value.Instance)))
				{
					Instance.ServerElement = value.Instance;
				}
			}
		}

		[Subsets(typeof(IElement), "Owner")]
		public virtual Activity Parent
		{
			get
			{
				if(Instance == null)
				    return null;
				// Parent maps to the entity's Owner slot; its setter follows the same
				// clear-or-assign-if-different rule as Activity.
				return Instance.GetParentAs<Activity>();
			}
			set
			{
				if(Instance == null)
				    return;
				if(value == null)
				{
					Instance.Parent = null;
					return;
				}
				if(Instance.Parent == null || !(Instance.Parent.Equals(value)))
				{
					Instance.Parent = value;
				}
			}
		}
		
        /// <summary>
        /// Forwards the changed property name to every registered update callback; does nothing
        /// when none is registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if(UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, ActivityRealizeReqRship, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }
		
        /// <summary>
        /// Calls every registered delete callback with this wrapper's session; does nothing when
        /// none is registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if(DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ActivityRealizeReqRship> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Registration uses delegate combination, so adding the same function twice makes it run
        /// twice, and removing it takes out one occurrence.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ActivityRealizeReqRship, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }
        public static void RemoveValidationMethod(Func<RiaSession, ActivityRealizeReqRship, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        public static void AddUpdatedMethod(Action<RiaSession, ActivityRealizeReqRship, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }
        public static void RemoveUpdatedMethod(Action<RiaSession, ActivityRealizeReqRship, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Calls every registered save callback; like the other hooks, it is a no-op when the slot
        /// is null.
        /// </summary>
        public override void EntitySaved()
        {
            if(SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ActivityRealizeReqRship> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, ActivityRealizeReqRship> savedMethod)
        {
            SavedMethod += savedMethod;
        }
        public static void RemoveSavedMethod(Action<RiaSession, ActivityRealizeReqRship> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        public static void AddDeletedMethod(Action<RiaSession, ActivityRealizeReqRship> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }
        public static void RemoveDeletedMethod(Action<RiaSession, ActivityRealizeReqRship> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }
        
        [DomainElementProperty]
        public double RelativeWorkload
        {
            get
            {
                double returnValue = 0;
                // The value lives in the DomainDependencyProperties row whose PropertyName is
                // "RelativeWorkload"; a missing row or a null ValueAsDouble reads as 0.
                var objProp = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "RelativeWorkload");
                if(objProp != null)
                {
                    if (objProp.ValueAsDouble.HasValue == true)
                    {
                        returnValue = (double)objProp.ValueAsDouble.Value;
                    }
                }
                return returnValue;
            }
            set
            {
                var objProp = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "RelativeWorkload");
                // The first write creates the row, links it to Instance through DomainDependency,
                // stores the value, raises the update callbacks with "RelativeWorkload", and
                // touches the entity.
                if (objProp == null)
                {
                    objProp = new IDomainDependencyProperty();
                    objProp.PropertyName = "RelativeWorkload";
                    objProp.DomainDependency = Instance;
                    objProp.ValueAsDouble = value;
                    EntityUpdated("RelativeWorkload");
                    Instance.Touch();
                }
                else
                {
                    // An unchanged value returns early, so no callback fires and Touch is skipped.
                    // For example, a stored 0.5 set to 0.5 does nothing. A stored null compares
                    // unequal to any double, so it is overwritten.
                    if (objProp.ValueAsDouble == (double)value)
                        return;
                    else
                    {
                        objProp.ValueAsDouble = value;
                        EntityUpdated("RelativeWorkload");
                        Instance.Touch();
                    }
                }
            }
        }

		public static Action<RiaSession, ActivityRealizeReqRship> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}
		
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityRealizeReqRship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityRealizeReqRship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Calls every registered lifecycle callback with this wrapper's session; the slot is
        /// filled only through AddEntityLifecycleUpdatedMethod.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        
        /// <summary>
        /// Has the same effect as EntityUpdated; the null-conditional call skips invocation when no
        /// update callback is registered.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
    }
}
