/*
 * Wraps one IAbstractSharedEdgePart entity, tied to a RiaSession, so the entity can be read and
 * navigated as a ClassAggregationSharedPart. State flags, Id, Version, Name, StereoType and
 * properties are read from the wrapped instance. Related parts and the aggregation link are
 * returned as new wrappers. Each of those wrappers is built only from entities whose SubtypeName
 * holds the full type name of the wanted wrapper, and the new-entity constructor writes this
 * wrapper's own name into that field. Static multicast delegates hold validation, update, save,
 * delete and lifecycle hooks; they are shared by every instance, so a hook registered once fires
 * for all wrappers of this type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    /// <summary>
    /// Wrapper class of IAbstractSharedEdgePart
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapper(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractSharedEdgePart))]
    public class ClassAggregationSharedPart : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Session to access data
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Get the proxied IAbstractSharedEdgePart instance
        /// </summary>
        public IAbstractSharedEdgePart Instance { get; private set; }

        /// <summary>
        /// Get the IAbstractSharedEdgePart instance
        /// </summary>
        public override object GetInstance()
        {
            // Returns the stored entity, which is the result of UnproxyEntity when the session
            // constructor was used and not necessarily the object passed in.
            return Instance;
        }

        /// <summary>
        /// Get a flag telling the entity is transient
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                return (Instance.IsEntityTransient);
            }
        }

        /// <summary>
        /// Get a flag telling the entity is persistent
        /// </summary>
        public override bool IsEntityPersistent
        {
            get
            {
                return (Instance.IsEntityPersistent);
            }
        }

        /// <summary>
        /// Get a flag telling this object has been deleted in this session
        /// </summary>
        public override bool IsEntityDeleted
        {
            get
            {
                return (Instance.IsEntityDeleted);
            }
        }




        
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
        public long Id
        {
            get
            {
                // Falls back to 0 when there is no wrapped instance, so callers get a number
                // rather than a NullReferenceException.
                if(Instance != null)
                {
                    return Instance.Id;
                }
                return 0L;

            }
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
        public long Version
        {
            get
            {
                // Same fallback as Id: 0 is returned when there is no wrapped instance.
                if(Instance != null)
                {
                    return Instance.Version;
                }
                return 0L;

            }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="session">the session in which the object will live</param>
        /// <param name="instance">the instance</param>
        public ClassAggregationSharedPart(RiaSession session, IAbstractSharedEdgePart instance)
        {
            // register the session
            if (session == null)
            {
                // Both arguments are required; the navigation getters and every hook pass
                // RiaSession along, and the members read Instance.
                throw new System.ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }
            RiaSession = session;

            // Stores the entity returned by UnproxyEntity for this session instead of the argument
            // itself.
            Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IAbstractSharedEdgePart>(session, instance);
            
        }

        /// <summary>
        /// Constructor of an new IAbstractSharedEdgePart
        /// </summary>
        /// <param name="session">the session in which the object will live</param>
        public ClassAggregationSharedPart(RiaSession session)
        {
            // register the session
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            RiaSession = session;

            // Creates a fresh entity for a part that does not exist yet.
            Instance = new IAbstractSharedEdgePart();
            // Specify concrete adapter type of created Element
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart";
        }


  

        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractSharedEdgePart), 
           "FollowingSharedParts", 
           "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart")]
        public virtual IList<ClassAggregationSharedPart> FollowingAggrSharedParts
        {
            get
            {
                // A new list is built on every read, so adding to or removing from it does not
                // change the entity's FollowingSharedParts.
                IList<ClassAggregationSharedPart> collection = new List<ClassAggregationSharedPart>();
                if (Instance == null)
                {
                    return collection;
                }
                // Keeps only the following parts whose SubtypeName matches this wrapper's type
                // name. For example, with three following parts of which two carry this name, the
                // list holds two new wrappers, in the source order.
                foreach (IAbstractSharedEdgePart part in Instance.FollowingSharedParts.OfType<IAbstractSharedEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart"))
                {
                    collection.Add(new ClassAggregationSharedPart(RiaSession, part));
                }
                return collection;
            }
        
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractSharedEdgePart), 
           "UniqueParts", 
           "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationUniquePart")]
        public virtual IList<ClassAggregationUniquePart> UniqueAggregationParts
        {
            get
            {
                // As with FollowingAggrSharedParts, this is a fresh list of new wrappers, and an
                // empty list is returned when there is no instance.
                IList<ClassAggregationUniquePart> collection = new List<ClassAggregationUniquePart>();
                if (Instance == null)
                {
                    return collection;
                }
                // Keeps only unique parts tagged with the ClassAggregationUniquePart type name and
                // wraps each of them in that class.
                foreach (IAbstractUniqueEdgePart part in Instance.UniqueParts.OfType<IAbstractUniqueEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationUniquePart"))
                {
                    collection.Add(new ClassAggregationUniquePart(RiaSession, part));
                }
                return collection;
            }
        
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractSharedEdgePart), 
           "MultiEdge", 
           "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink")]
        
        public virtual ClassAggregationLink ClassAggregationLink
        {
            get
            {
                // The null-conditional makes a missing instance and a missing MultiEdge both
                // return null.
                var part = Instance?.MultiEdge;
                if (part == null)
                {
                    return null;
                }
                var instancePart = part;
                if (instancePart == null)
                {
                    instancePart = EntityService.QueryEntity<IAbstractDiagramEdge>(RiaSession, part.Id);
                }
                // An edge tagged with any other subtype name yields null rather than a wrapper of
                // the wrong kind.
                if (instancePart != null && instancePart.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink")
                {
                    // Each read creates a new ClassAggregationLink wrapper, so two reads give two
                    // distinct wrapper objects over the same edge.
                    return new ClassAggregationLink(RiaSession, instancePart);
                }
                return null;
                
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                // Assigning null clears the link on the entity.
                if (value == null)
                {
                    Instance.MultiEdge = null;
                }
                else
                {
                    // Writes only when the current edge is missing or not Equal to the new
                    // wrapper's instance, so setting the same link again leaves the entity
                    // untouched.
                    if (Instance.MultiEdge == null || !(Instance.MultiEdge.Equals(value.Instance)))
                    {
                        Instance.MultiEdge = value.Instance;
                    }
                }
            }
        }
              
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractUniqueEdgePart), 
           "PreviousSharedPart", 
           "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart")]
        
        public virtual ClassAggregationSharedPart PreviousAggrSharedPart
        {
            get
            {
                // Returns null when there is no instance or no previous shared part.
                var part = Instance?.PreviousSharedPart;
                if (part == null)
                {
                    return null;
                }
                var instancePart = part;
                if (instancePart == null)
                {
                    instancePart = EntityService.QueryEntity<IAbstractSharedEdgePart>(RiaSession, part.Id);
                }
                // Only a previous part tagged with this wrapper's own type name is wrapped; a
                // previous part of another subtype reads as null.
                if (instancePart != null && instancePart.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart")
                {
                    return new ClassAggregationSharedPart(RiaSession, instancePart);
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
                    Instance.PreviousSharedPart = null;
                }
                else
                {
                    // Same rule as the ClassAggregationLink setter: the entity field is written
                    // only when the value actually changes, and null clears it.
                    if (Instance.PreviousSharedPart == null || !(Instance.PreviousSharedPart.Equals(value.Instance)))
                    {
                        Instance.PreviousSharedPart = value.Instance;
                    }
                }
            }
        }
              
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
        public string Name
        {
            // Name, StereoType and the property members below pass straight through to the wrapped
            // entity.
            get { return (Instance.Name); }
            set { Instance.Name = value; }
        }

        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), 
           "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get { return (Instance.StereoType); }
            set { Instance.StereoType = value; }
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), 
           "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                // Returns the entity's read-only collection; to change it, use
                // AddItemToAllProperties and RemoveItemFromAllProperties.
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Passes the change to the entity, which owns the property list.
        /// </summary>
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
                

  

        /// <summary>
        /// Validate the entity
        /// </summary>
        public override string Validate()
        {
            // With no validator registered, validation returns an empty string.
            if (ClassAggregationSharedPart.ValidationMethod != null)
            {
                string result = string.Empty;
                // GetInvocationList yields each registered validator on its own, in registration
                // order, so every returned message is gathered. Invoking the multicast delegate
                // directly would keep only the last validator's result. For example, validators
                // returning "A" then "B" give "A", a newline, then "B". If the first returns ""
                // and the second "B", the result is just "B".
                foreach (var methodInvoked in ClassAggregationSharedPart.ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ClassAggregationSharedPart, string>>())
                {
                    // The messages are joined with a line break between them.
                    result += (string.IsNullOrEmpty(result)?"":System.Environment.NewLine) + methodInvoked.Invoke(RiaSession, this);
                }
                
                return result;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the validation method
        /// </summary>
        
        public static Func<RiaSession, ClassAggregationSharedPart, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange makes the store of the new delegate atomic.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        // Validation method
        private static Func<RiaSession, ClassAggregationSharedPart, string> _validationMethod;
        /// <summary>
        /// Each hook field holds a multicast delegate, or null when nothing is registered; the Add
        /// and Remove methods replace it as a whole.
        /// </summary>
        private static Action<RiaSession, ClassAggregationSharedPart, string> _updatedMethod;
        private static Action<RiaSession, ClassAggregationSharedPart> _deletedMethod;

        public override void EntityUpdated(string propertyName)
        {
            // The field is read twice, once for the check and once for the call; every delegate in
            // the chain runs in order with the changed property name.
            if (ClassAggregationSharedPart.UpdatedMethod != null)
            {
                ClassAggregationSharedPart.UpdatedMethod.Invoke(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Gets or sets the updated method
        /// </summary>
        public static Action<RiaSession, ClassAggregationSharedPart, string> UpdatedMethod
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

        public override void EntityDeleted()
        {
            if (ClassAggregationSharedPart.DeletedMethod != null)
            {
                // Runs every registered deleted hook, in the order they were added.
                ClassAggregationSharedPart.DeletedMethod.Invoke(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets or sets the deleted method
        /// </summary>
        public static Action<RiaSession, ClassAggregationSharedPart> DeletedMethod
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
        /// Adds the validation method
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void AddValidationMethod(Func<RiaSession, ClassAggregationSharedPart, string> validationMethod)
        {
            // Delegate.Combine returns the new validator when nothing is registered yet. Otherwise
            // it appends the new validator, so validators run in the order they were added, and
            // adding the same one twice makes it run twice.
            ValidationMethod = (Func<RiaSession, ClassAggregationSharedPart, string>) Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes the validation method
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void RemoveValidationMethod(Func<RiaSession, ClassAggregationSharedPart, string> validationMethod)
        {
            // Delegate.Remove drops the last occurrence of the given delegate. Removing the only
            // one leaves null, after which Validate returns an empty string.
            ValidationMethod = (Func<RiaSession, ClassAggregationSharedPart, string>) Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Adds the updated method
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void AddUpdatedMethod(Action<RiaSession, ClassAggregationSharedPart, string> updatedMethod)
        {
            // Appends to the shared update chain; the chain is used by both EntityUpdated and
            // InvokeUpdatedMethods.
            UpdatedMethod = (Action<RiaSession, ClassAggregationSharedPart, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes the updated method
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void RemoveUpdatedMethod(Action<RiaSession, ClassAggregationSharedPart, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ClassAggregationSharedPart, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public override void EntitySaved()
        {
            if (ClassAggregationSharedPart.SavedMethod != null)
            {
                // Runs every saved hook, in the order they were added.
                ClassAggregationSharedPart.SavedMethod.Invoke(RiaSession, this);
            }
        }

        private static Action<RiaSession, ClassAggregationSharedPart> _savedMethod;

        /// <summary>
        /// Gets or sets the saved method
        /// </summary>
        public static Action<RiaSession, ClassAggregationSharedPart> SavedMethod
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

        /// <summary>
        /// Adds the saved method
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void AddSavedMethod(Action<RiaSession, ClassAggregationSharedPart> savedMethod)
        {
            // Combine and Remove follow the same rules here as for validators: the first add
            // replaces null, and the last remove gives null again.
            SavedMethod = (Action<RiaSession, ClassAggregationSharedPart>) Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes the saved method
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void RemoveSavedMethod(Action<RiaSession, ClassAggregationSharedPart> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ClassAggregationSharedPart>) Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Adds the deleted method
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void AddDeletedMethod(Action<RiaSession, ClassAggregationSharedPart> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ClassAggregationSharedPart>) Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the deleted method
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void RemoveDeletedMethod(Action<RiaSession, ClassAggregationSharedPart> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ClassAggregationSharedPart>) Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Entity lifecycle updated
        /// </summary>
        private static Action<RiaSession, ClassAggregationSharedPart> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Gets or sets the entity lifecycle updated method
        /// </summary>
        public static Action<RiaSession, ClassAggregationSharedPart> EntityLifecycleUpdatedMethod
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

        /// <summary>
        /// Adds the entity lifecycle updated method
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod"></param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ClassAggregationSharedPart> entityLifecycleUpdatedMethod)
        {
            // Lifecycle hooks take no property name, unlike the update hooks.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassAggregationSharedPart>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes the entity lifecycle updated method
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod"></param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ClassAggregationSharedPart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassAggregationSharedPart>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
            if (ClassAggregationSharedPart.EntityLifecycleUpdatedMethod != null)
            {
                // Runs every lifecycle hook with the session and this wrapper.
                ClassAggregationSharedPart.EntityLifecycleUpdatedMethod.Invoke(RiaSession, this);
            }
        }
 

        /// <summary>
        /// Runs the same UpdatedMethod chain, with the same arguments, as EntityUpdated.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (ClassAggregationSharedPart.UpdatedMethod != null)
            {
                ClassAggregationSharedPart.UpdatedMethod.Invoke(RiaSession, this, propertyName);
            }
          }
    }
}
