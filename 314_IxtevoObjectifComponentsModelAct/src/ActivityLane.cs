using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{

    [DomainEntityWrapper(typeof(IAbstractDiagramLane))]
    public class ActivityLane : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// The callback fields are static, so a registration applies to every ActivityLane in the
        /// process, whatever its session.
        /// </summary>
        private static Func<RiaSession, ActivityLane, string> _validationMethod;

        private static Action<RiaSession, ActivityLane, string> _updatedMethod;

        private static Action<RiaSession, ActivityLane> _deletedMethod;

        private static Action<RiaSession, ActivityLane> _savedMethod;

        private static Action<RiaSession, ActivityLane> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// The session is passed to every callback and to every wrapper created for related lanes,
        /// regions and node references.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The IAbstractDiagramLane instance representing a entity/structure in the DomainRoot
        /// </summary>
        public IAbstractDiagramLane Instance { get; private set; }

        /// <summary>
        /// Provides access to the domain entity instance
        /// </summary>
        public override Object GetInstance() { return Instance; }

        /// <summary>
        /// Checks whether the entity wrapped is transient or not
        /// </summary>
        public override Boolean IsEntityTransient { get { return Instance.IsEntityTransient; } }

        /// <summary>
        /// Checks whether the entity wrapped is persistent or not
        /// </summary>
        public override Boolean IsEntityPersistent { get { return Instance.IsEntityPersistent; } }

        /// <summary>
        /// Checks whether the entity wrapped is deleted or not
        /// </summary>
        public override Boolean IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

        /// <summary>
        /// Returns 0 rather than throwing when there is no instance. Name, StereoType and
        /// AllProperties read Instance without such a check.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id { get { return Instance != null ? Instance.Id : default(Int64); } }

        [DomainElementInstanceProperty]
        public Int64 Version { get { return Instance != null ? Instance.Version : default(Int64); } }

        [DomainElementInstanceProperty]
        public String Name
        {
            get { return Instance.Name; }
            set{ Instance.Name = value; }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get{ return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }



        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties { get { return Instance.AllProperties; } }
        public void AddItemToAllProperties(IProperty item) { Instance.AddItemToAllProperties(item); }
        public void RemoveItemFromAllProperties(IProperty item) { Instance.RemoveItemFromAllProperties(item); }

        /// <summary>
        /// Initializes a new instance of the ActivityLane class.
        /// </summary>
        /// <param name="session">The current RiaSession</param>
        public ActivityLane(RiaSession session)
        {
            // Only the session is required here. This constructor always creates a fresh domain
            // entity rather than wrapping an existing one.
            if (session == null) 
            {
                throw new ArgumentNullException("session");
            }

            this.RiaSession = session;
            this.Instance = new IAbstractDiagramLane();
            // Stamps the subtype so the filters in ChildActivityLanes and ParentActivityLane can
            // recognise this lane. The string must match those literals exactly.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane";
        }

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane")]
        public virtual IList<ActivityLane> ChildActivityLanes
        { 
            get 
            {
                // Returns a new list of new wrappers on each read. Adding to or removing from it
                // does not change the model, and two reads never give the same wrapper objects.
                var list = new List<ActivityLane>();
                if (this.Instance == null) { return list; }
                // The SubtypeName filter keeps only lanes created by this wrapper, because its
                // constructor stamps this exact string. Lanes of other subtypes under the same
                // parent are skipped. Renaming the class or namespace without updating these
                // literals hides every lane already stored.
                foreach (var item in Instance.ChildDiagramElements.OfType<IAbstractDiagramLane>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane"))
                {
                    list.Add(new ActivityLane(RiaSession, item));
                }

                return list;
            }
        }

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane")]
        public virtual ActivityLane ParentActivityLane 
        { 
            get 
            { 
                if (this.Instance == null) { return null; } 
                // Yields null when the parent is not an IAbstractDiagramLane, for example when the
                // lane sits directly in a region.
                var ret = Instance.GetParentAs<IAbstractDiagramLane>();
                if (ret != null && ret.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane")
                {
                    return new ActivityLane(RiaSession, ret);
                }

                return null;
            }

           set
           {
                // Setting Parent here also replaces any region parent, because ParentActivityLane
                // and ActivityRegion share the single Instance.Parent slot.
                if (this.Instance == null) { return; }

                if (value == null) 
                {
                    // Null clears the parent whatever kind it was, so it also detaches the lane
                    // from a region.
                    Instance.Parent = null;
                    return;
                }

                // Assigns only when the parent actually differs, so reassigning the current parent
                // leaves the entity untouched.
                if (this.Instance.Parent == null || !this.Instance.Parent.Equals((value.Instance)))
                {
                    Instance.Parent = value.Instance;
                }
              }
            }

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityRegion")]
        public virtual ActivityRegion ActivityRegion 
        { 
            get 
            { 
                if (this.Instance == null) { return null; } 
                // Yields null when the parent is a lane rather than a region.
                var ret = Instance.GetParentAs<IAbstractDiagramRegion>();
                if (ret != null && ret.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityRegion")
                {
                    return new ActivityRegion(RiaSession, ret);
                }

                return null;
            }

           set
           {
                // Writes the same Instance.Parent as ParentActivityLane, so assigning a region
                // removes the lane from a parent lane, and the reverse.
                if (this.Instance == null) { return; }

                if (value == null) 
                {
                    Instance.Parent = null;
                    return;
                }

                // Compares against the wrapped region entity, not the wrapper, since new wrappers
                // are created on every read.
                if (this.Instance.Parent == null || !this.Instance.Parent.Equals((value.Instance)))
                {
                    Instance.Parent = value.Instance;
                }
              }
            }

        /// <summary>
        /// Initializes a new instance of the ActivityLane class with the domain instance.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="instance">The IAbstractDiagramLane instance</param>
        public ActivityLane(RiaSession session, IAbstractDiagramLane instance)
        {
            if (session == null) 
            {
                throw new ArgumentNullException("session");
            }

            // An existing entity is required. Use the single-argument constructor to create a new
            // lane.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;
            // The wrapper always holds the unproxied entity, so Parent and SemanticElement
            // comparisons work against the real entity rather than a proxy.
            this.Instance = EntityService.UnproxyEntity<IAbstractDiagramLane>(session, instance);
        }



        public virtual IList<ActivityLaneNodeReference> ActivityNodeReferences
        { 
            get 
            {
                var list = new List<ActivityLaneNodeReference>();
                if (this.Instance == null) { return list; }
                // Only node references with this exact subtype string are wrapped. Others in
                // NodeReferences are left out.
                foreach (var item in Instance.NodeReferences.OfType<IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference"))
                {
                    list.Add(new ActivityLaneNodeReference(RiaSession, item));
                }

                return list;
            }
        }

        [Subsets(typeof(IDiagramElement), "SemanticElement")]
        public virtual ModelActivityPartition ActivityPartition 
        { 
            get 
            { 
                if (this.Instance == null) { return null; } 
                // Returns null when the semantic element is not a ModelActivityPartition.
                return Instance.GetSemanticElementAs<ModelActivityPartition>();
            }

           set
           {
                if (this.Instance == null) { return; }

                if (value == null) 
                {
                    Instance.SemanticElement = null;
                    return;
                }

                // Unlike the parent setters, the partition itself is the domain element, so it is
                // compared and stored directly. The assignment is skipped when the same partition
                // is already set.
                if (this.Instance.SemanticElement == null || !this.Instance.SemanticElement.Equals((value)))
                {
                    Instance.SemanticElement = value;
                }
              }
            }



        public override string Validate()
        {
            // With no validators registered, the property is null and the result is an empty
            // string.
            if (ValidationMethod != null) 
            {
                var validateError = string.Empty;
                // Each registered validator is called on its own, in registration order, so every
                // validator runs and its message goes into the combined result. Invoking the
                // multicast delegate directly would return only the last validator's string.
                foreach (Func<RiaSession, ActivityLane, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityLane, string>>())
                {
                    validateError += (string.IsNullOrEmpty(validateError) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
                }

                return validateError;
            }

            return string.Empty;
        }

        /// <summary>
        /// ValidationMethod Method to be executed when Validate is invoked
        /// </summary>
        public static Func<RiaSession, ActivityLane, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Registrations combine the delegate with += and store the result through this setter.
            // Removing the last callback leaves null, which is why every invoker checks for null
            // first.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Notifies that an entity has been updated.
        /// </summary>
        /// <param name="propertyName">The property updated.</param>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null) 
            {
                // All update callbacks run in registration order. An exception in one stops the
                // callbacks after it and reaches the caller.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// UpdatedMethod Method to be executed when an entity has been updated.
        /// </summary>
        public static Action<RiaSession, ActivityLane, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Notifies that an entity has been removed.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null) 
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// DeletedMethod Method to be executed when an entity has been deleted.
        /// </summary>
        public static Action<RiaSession, ActivityLane> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Adds a validation method to be executed by the Validate method.
        /// </summary>
        /// <param name="validationMethod">The method executed when the Validate method is invoked</param>
        public static void AddValidationMethod(Func<RiaSession, ActivityLane, string> validationMethod)
        {
            // Adding the same method twice registers it twice, so it then runs twice.
            ValidationMethod += validationMethod;

        }

        /// <summary>
        /// Removes a validation method registered with the Validate method.
        /// </summary>
        /// <param name="validationMethod">The method executed when the Validate method is invoked</param>
        public static void RemoveValidationMethod(Func<RiaSession, ActivityLane, string> validationMethod)
        {
            // Removing a method that was never added leaves the list unchanged.
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Adds a method to be executed when an entity has been updated.
        /// </summary>
        /// <param name="updatedMethod">The method executed when an entity has been updated</param>
        public static void AddUpdatedMethod(Action<RiaSession, ActivityLane, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;

        }

        /// <summary>
        /// Removes a method to be executed when an entity has been updated.
        /// </summary>
        /// <param name="updatedMethod">The method executed when an entity has been updated</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, ActivityLane, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Notifies that an entity has been saved.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null) 
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// SavedMethod Method to be executed when an entity has been saved.
        /// </summary>
        public static Action<RiaSession, ActivityLane> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds a method to be executed when an entity has been saved.
        /// </summary>
        /// <param name="savedMethod">The method executed when an entity has been saved</param>
        public static void AddSavedMethod(Action<RiaSession, ActivityLane> savedMethod)
        {
            SavedMethod += savedMethod;

        }

        /// <summary>
        /// Removes a method to be executed when an entity has been saved.
        /// </summary>
        /// <param name="savedMethod">The method executed when an entity has been saved</param>
        public static void RemoveSavedMethod(Action<RiaSession, ActivityLane> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Adds a method to be executed when an entity has been deleted.
        /// </summary>
        /// <param name="deletedMethod">The method executed when an entity has been deleted</param>
        public static void AddDeletedMethod(Action<RiaSession, ActivityLane> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes a method to be executed when an entity has been deleted.
        /// </summary>
        /// <param name="deletedMethod">The method executed when an entity has been deleted</param>
        public static void RemoveDeletedMethod(Action<RiaSession, ActivityLane> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// EntityLifecycleUpdatedMethod Method to be executed when an element has been : added, deleted, saved or the cancel is executed.
        /// </summary>
        public static Action<RiaSession, ActivityLane> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds a method to be executed when an entity has changed.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method executed when an entity has changed</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityLane> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Removes a method to be executed when an entity changes.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method executed when an entity has changed</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityLane> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Notifies that an element has been added, deleted or the cancel is executed.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // Copying to a local is not done here, so the property is read twice. The null check
            // and the call each go through the static field.
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Runs the same update callbacks as EntityUpdated with the same arguments.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null) 
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

    }
}
