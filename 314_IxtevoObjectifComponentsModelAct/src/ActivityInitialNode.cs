/*
 * Wraps one IAbstractDiagramNode entity and forwards its identity, name, stereotype and property
 * members to that entity. Relation properties read the entity's parent, semantic element, outgoing
 * edges and lane references, keep only those whose SubtypeName equals a given wrapper's full type
 * name, and wrap each match with the same session. Static delegate chains are shared by every
 * instance and filled through the Add and Remove methods. The overridden lifecycle methods
 * (Validate, EntityUpdated, EntityDeleted, EntitySaved, EntityLifecycleUpdated) call those chains
 * with this wrapper and its session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
    #region Entity Wrapper Code
    
    /// <summary>
    /// Each instance holds the entity in Instance and the session it was built with, and it hands
    /// that session to every related wrapper it creates.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public class ActivityInitialNode : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// The session is passed unchanged to each related wrapper and to every hook delegate
        /// invoked below.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        
        public IAbstractDiagramNode Instance { get; private set; }
        
        /// <summary>
        /// Returns the wrapped entity itself, typed as object, rather than the wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
        
        /// <summary>
        /// The three lifecycle flags are read directly from the wrapped entity and are not cached
        /// in the wrapper.
        /// </summary>
        public override Boolean IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }
        
        public override Boolean IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }
        
        public override Boolean IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }
        
        /// <summary>
        /// Returns 0 when there is no entity; Version below works the same way.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                if (Instance != null)
                    return Instance.Id;
                return default(Int64);
            }
        }
        
        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                if (Instance != null)
                    return Instance.Version;
                return default(Int64);
            }
        }
        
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
        
        /// <summary>
        /// The collection is read-only, so callers change the entity's properties through the Add
        /// and Remove methods that follow, which forward to the entity.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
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

        /// <summary>
        /// Wraps an existing entity; a null session or a null entity throws before any field is
        /// set.
        /// </summary>
        public ActivityInitialNode(RiaSession session, IAbstractDiagramNode instance)
        {
            if (session == null)
                throw new System.ArgumentNullException("session");
            if (instance == null)
                throw new System.ArgumentNullException("instance");
            this.RiaSession = session;
            // Stores what EntityService.UnproxyEntity returns for the given entity, not the
            // argument itself.
            this.Instance = EntityService.UnproxyEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance);
        }
        
        /// <summary>
        /// Creates a wrapper around a newly constructed entity rather than an existing one.
        /// </summary>
        public ActivityInitialNode(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            this.RiaSession = session;
            this.Instance = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();
            // Tags the new entity with this wrapper's full type name, which is the kind of string
            // the relation getters in this file compare SubtypeName against.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityInitialNode";
        }
        
        #region Relations
        
        /// <summary>
        /// Reads the semantic element typed as ModelActivityElement; the getter yields null when
        /// there is no entity.
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement")]
        public virtual ModelActivityElement ActivityElement
        {
            get
            {
                if (this.Instance == null)
                    return null;
                return Instance.GetSemanticElementAs<ModelActivityElement>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                // Assigning null clears the link without comparing against the current value.
                if (value == null)
                {
                    Instance.SemanticElement = null;
                    return;
                }
                // The value is written only when no element is set yet or the current one is not
                // Equal to it, so assigning the same element again leaves the entity untouched.
                if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
                    Instance.SemanticElement = value;
            }
        }
        
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
        public virtual ActivityDiagram ActivityDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // The parent is read as IAbstractDiagram, and only a matching subtype string turns
                // it into a wrapper.
                var parent = Instance.GetParentAs<IAbstractDiagram>();
                // A parent whose SubtypeName names any other wrapper type, or no parent at all,
                // makes the getter return null.
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
                    return new ActivityDiagram(RiaSession, parent);
                return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
                // The setter compares and stores the diagram's wrapped entity, not the wrapper,
                // and writes only when it differs from the current parent.
                if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    Instance.Parent = value.Instance;
            }
        }
        
        public virtual IList<ActivityControlLink> OutgoingControlLinks
        {
            get
            {
                // A new list is built on every read, so adding to or removing from it does not
                // change the entity's edges.
                var result = new List<ActivityControlLink>();
                if (this.Instance == null)
                    return result;
                // Only edges tagged as ActivityControlLink are wrapped; outgoing edges with any
                // other subtype are skipped.
                foreach (var a in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink"))
                    result.Add(new ActivityControlLink(RiaSession, a));
                return result;
            }
        }
        
        public virtual IList<ActivityLaneNodeReference> ActivityLaneReferences
        {
            get
            {
                var result = new List<ActivityLaneNodeReference>();
                if (this.Instance == null)
                    return result;
                // Lane references are first narrowed by type with OfType and then by subtype
                // string, and each match gets its own new wrapper.
                foreach (var a in Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference"))
                    result.Add(new ActivityLaneNodeReference(RiaSession, a));
                return result;
            }
        }
        
        #endregion
        
        #region ExtensionMethod
        
        /// <summary>
        /// Runs every validator in the chain and joins their messages; with no validators it
        /// returns an empty string.
        /// </summary>
        public override String Validate()
        {
            if (ValidationMethod != null)
            {
                var result = string.Empty;
                foreach(var a in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityInitialNode, String>>())
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + a(RiaSession, this);
                return result;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// This chain is static, so it is shared by all wrappers of this type. Its setter is
        /// private, which means only AddValidationMethod and RemoveValidationMethod replace it.
        /// </summary>
        public static Func<RiaSession, ActivityInitialNode, String> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Writes the new chain with Interlocked.Exchange; the remaining hook setters write
                // their own chains the same way.
                System.Threading.Interlocked.Exchange<Func<RiaSession, ActivityInitialNode, String>>(ref _validationMethod, value);
            }
        }
        private static Func<RiaSession, ActivityInitialNode, String> _validationMethod;
        
        /// <summary>
        /// Calls the updated chain with the name of the changed property; nothing happens when no
        /// handler is registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }

        public static Action<RiaSession, ActivityInitialNode, String> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<RiaSession, ActivityInitialNode, String>>(ref _updatedMethod, value);
            }
        }
        private static Action<RiaSession, ActivityInitialNode, String> _updatedMethod;
        
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod(RiaSession, this);
        }

        public static Action<RiaSession, ActivityInitialNode> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<RiaSession, ActivityInitialNode>>(ref _deletedMethod, value);
            }
        }
        private static Action<RiaSession, ActivityInitialNode> _deletedMethod;
        
        public static void AddValidationMethod(Func<RiaSession, ActivityInitialNode, String> validationMethod)
        {
            // Delegate.Combine appends the new handler to the end of the chain, so validators run
            // in the order they were added. Adding the same delegate twice makes it run twice.
            ValidationMethod = (Func<RiaSession, ActivityInitialNode, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }
    
        public static void RemoveValidationMethod(Func<RiaSession, ActivityInitialNode, String> validationMethod)
        {
            // Delegate.Remove takes out the last occurrence of the handler. Removing the only
            // handler leaves the chain null, and that null is what the checks in the lifecycle
            // methods test for.
            ValidationMethod = (Func<RiaSession, ActivityInitialNode, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }
    
        public static void AddUpdatedMethod(Action<RiaSession, ActivityInitialNode, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ActivityInitialNode, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
    
        public static void RemoveUpdatedMethod(Action<RiaSession, ActivityInitialNode, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ActivityInitialNode, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Calls the saved chain, if one is registered, with the session and this wrapper.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
                SavedMethod(RiaSession, this);
        }

        public static Action<RiaSession, ActivityInitialNode> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<RiaSession, ActivityInitialNode>>(ref _savedMethod, value);
            }
        }
        private static Action<RiaSession, ActivityInitialNode> _savedMethod;
        
        public static void AddSavedMethod(Action<RiaSession, ActivityInitialNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ActivityInitialNode>)Delegate.Combine(SavedMethod, savedMethod);
        }
    
        public static void RemoveSavedMethod(Action<RiaSession, ActivityInitialNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ActivityInitialNode>)Delegate.Remove(SavedMethod, savedMethod);
        }
    
        public static void AddDeletedMethod(Action<RiaSession, ActivityInitialNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ActivityInitialNode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
    
        public static void RemoveDeletedMethod(Action<RiaSession, ActivityInitialNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ActivityInitialNode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// This is the backing field for the lifecycle-updated chain, written only through its
        /// private setter.
        /// </summary>
        private static Action<RiaSession, ActivityInitialNode> _entityLifecycleUpdatedMethod;
        
        public static Action<RiaSession, ActivityInitialNode> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<RiaSession, ActivityInitialNode>>(ref _entityLifecycleUpdatedMethod, value);
            }
        }
        
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityInitialNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityInitialNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
    
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityInitialNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityInitialNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Calls the lifecycle-updated chain, if any, with the session and this wrapper; no
        /// property name is passed here.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(RiaSession, this);
        }
        
        /// <summary>
        /// Invokes the same UpdatedMethod chain as EntityUpdated, using a null-conditional call in
        /// place of an explicit check.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        
        #endregion
        
    }
    #endregion
}
