/*
 * Wraps an IAbstractDiagramNode entity so it can be handled as the initial node of a process state
 * machine diagram. Identity, state flags, name, stereotype and property members are forwarded to
 * the wrapped instance. The semantic element is exposed as a PseudoState, and the parent as a
 * ProcessStateMachineDiagram when the parent's SubtypeName matches that diagram class's full name.
 * One constructor wraps an existing entity after unproxying it through the session. The other
 * creates a new entity tagged with this class's full name. Static delegate chains, shared by every
 * instance, hold validation, update, delete, save and lifecycle callbacks, and the overrides run
 * them with the session and this wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers
{
    /// <summary>
    /// GENERATED EntityWrapper Class
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public class ProcessStateMachineInitialNode : AbstractDomainEntityWrapper
    {
        #region properties
        /// <summary>
        /// RIA session
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Instance proxy
        /// </summary>       
        public IAbstractDiagramNode Instance { get; private set; }

        /// <summary>
        /// get Instance
        /// </summary>
        /// <returns></returns>
        public override object GetInstance() { return this.Instance; }

        /// <summary>
        /// The three state flags read Instance without a null check, so they rely on a constructor
        /// having set it.
        /// </summary>
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

        /// <summary>
        /// Id and Version return 0 instead of throwing when no instance is wrapped.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id { get { return Instance != null ? Instance.Id : 0; } }

        [DomainElementInstanceProperty]
        public Int64 Version { get { return Instance != null ? Instance.Version : 0; } }

        /// <summary>
        /// Name reads and writes straight through to the wrapped entity, with no null guard.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } set { Instance.Name = value; } }
        
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType { get { return Instance.StereoType; } set { Instance.StereoType = value; } }
        /// <summary>
        /// The collection is read-only to callers; the Add and Remove methods below are the way to
        /// change it, and both forward to the entity.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties { get { return Instance.AllProperties; } }
        public void AddItemToAllProperties(IProperty item) { Instance.AddItemToAllProperties(item); }
        public void RemoveItemFromAllProperties(IProperty item) { Instance.RemoveItemFromAllProperties(item); }
        [Subsets(typeof(IDiagramElement), "SemanticElement")]
        public virtual PseudoState PseudoState
        {
            get
            {
                // With no wrapped entity there is no semantic element to read, so the getter
                // returns null.
                if (null == Instance) return null;
                // Asks the entity for its semantic element typed as PseudoState.
                return Instance.GetSemanticElementAs<PseudoState>();
            }
            set
            {
                // With no wrapped entity the assignment is dropped silently.
                if (null == Instance) return;

                // A null value clears the semantic element. A non-null value is written only when
                // the current element is null or not Equals to it, so assigning the same element
                // again leaves the entity untouched.
                if (null == value)
                    Instance.SemanticElement = null;
                else
                    if (null == Instance.SemanticElement || false == Instance.SemanticElement.Equals(value))
                        Instance.SemanticElement = value;
            }
        }
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")]
        public virtual ProcessStateMachineDiagram StateMachineDiagram
        {
            get
            {
                // Same null handling as PseudoState: no wrapped entity gives no diagram.
                if (null == Instance) return null;
                // Fetches the parent typed as IAbstractDiagram. A missing parent, or a parent that
                // is not that type, gives null here.
                IAbstractDiagram value = Instance.GetParentAs<IAbstractDiagram>();
                // The subtype string must match exactly. A parent diagram of any other subtype
                // gives null, as if there were no parent. Each successful read builds a new
                // wrapper around the same parent entity.
                if (null != value && value.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
                    return new ProcessStateMachineDiagram(RiaSession, value);
                return null;
            }
            set
            {
                // With no wrapped entity the assignment is dropped silently.
                if (null == Instance) return;

                // The parent is stored as the diagram wrapper's underlying Instance, not the
                // wrapper. The Equals check compares against that instance, so re-assigning the
                // same diagram does not write Parent again.
                if (null == value)
                    Instance.Parent = null;
                else
                    if (null == Instance.Parent || false == Instance.Parent.Equals(value.Instance))
                        Instance.Parent = value.Instance;
            }
        }

        #endregion        
            /// <summary>
        /// INITIALIZING CONSTRUCTOR
        /// </summary>
        /// <param name="session"></param>
        /// <param name="instance"></param>
        public ProcessStateMachineInitialNode(RiaSession session, IAbstractDiagramNode instance)
        {
            // Both arguments are required; a null session or entity fails immediately.
            if (null == session) throw new ArgumentNullException("session");
            if (null == instance) throw new ArgumentNullException("instance");

            this.RiaSession = session;
            // Instance holds what UnproxyEntity returns for this session, not necessarily the
            // object passed in.
            Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
        }
        /// <summary>
        /// NEW INSTANCE CONSTRUCTOR
        /// </summary>
        /// <param name="session"></param>
        public ProcessStateMachineInitialNode(RiaSession session)
            : base()
        {
            // The session is required even for a new entity, because every callback receives it.
            if (null == session) throw new ArgumentNullException("session");

            this.RiaSession = session;

            // Creates a fresh, unsaved entity. Its SubtypeName is set to this class's full name,
            // the same kind of string the StateMachineDiagram getter compares against for
            // diagrams.
            Instance = new IAbstractDiagramNode();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineInitialNode";
        }
        /// <summary>
        /// VALIDATORS: VALIDATION METHOD
        /// </summary>
        /// <returns></returns>
        public override string Validate()
        {
            // With no validators registered, validation yields an empty string.
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // Runs each validator in the order it was added and joins their messages with
                // newlines. A separator is added only once the result is non-empty. If validators
                // return "", "A" and "B", the result is "A", a newline, then "B". If they return
                // "A" then "", the result is "A" followed by a trailing newline.
                foreach (var validator in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ProcessStateMachineInitialNode, string>>())
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validator(this.RiaSession, this);
                return result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Static, so one chain serves every instance of this wrapper. The private setter means the
        /// chain changes only through the Add and Remove methods.
        /// </summary>
        private static Func<RiaSession, ProcessStateMachineInitialNode, string> _validationMethod;
        /// <summary>
        /// VALIDATORS: ValidationMethod
        /// </summary>
        public static Func<RiaSession, ProcessStateMachineInitialNode, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange replaces the stored delegate reference atomically.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// CALLBACKS: ENTITY UPDATED
        /// </summary>
        /// <param name="propertyName"></param>
        public override void EntityUpdated(string propertyName)
        {
            // Runs every registered update callback with the name of the changed property.
            if (UpdatedMethod != null)
                UpdatedMethod(this.RiaSession, this, propertyName);
        }

        /// <summary>
        /// Shared update callback chain, read by EntityUpdated and InvokeUpdatedMethods.
        /// </summary>
        private static Action<RiaSession, ProcessStateMachineInitialNode, string> _updatedMethod;
        /// <summary>
        /// UpdatedMethod
        /// </summary>
        public static Action<RiaSession, ProcessStateMachineInitialNode, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// CALLBACKS: ENTITY DELETED
        /// </summary>
        public override void EntityDeleted()
        {
            // Runs every registered delete callback. Nothing happens when none are registered.
            if (DeletedMethod != null)
                DeletedMethod(this.RiaSession, this);
        }

        /// <summary>
        /// Shared delete callback chain for all instances.
        /// </summary>
        private static Action<RiaSession, ProcessStateMachineInitialNode> _deletedMethod;
        /// <summary>
        /// DeletedMethod
        /// </summary>
        public static Action<RiaSession, ProcessStateMachineInitialNode> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        /// <summary>
        /// Add to ValidationMethod
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void AddValidationMethod(Func<RiaSession, ProcessStateMachineInitialNode, string> validationMethod)
        {
            // Delegate.Combine with a null chain returns the new delegate alone. Adding the same
            // delegate twice makes it run twice during validation.
            ValidationMethod = (Func<RiaSession, ProcessStateMachineInitialNode, string>)Delegate
                .Combine(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Remove from Validationmethod
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void RemoveValidationMethod(Func<RiaSession, ProcessStateMachineInitialNode, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence and leaves the chain unchanged if
            // the delegate is absent. Removing the only entry leaves null, so Validate returns an
            // empty string again.
            ValidationMethod = (Func<RiaSession, ProcessStateMachineInitialNode, string>)Delegate
                .Remove(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Add to EntityUpdatedMethod
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void AddUpdatedMethod(Action<RiaSession, ProcessStateMachineInitialNode, string> updatedMethod)
        {
            // Appends to the update chain; callbacks run in the order they were added.
            UpdatedMethod = (Action<RiaSession, ProcessStateMachineInitialNode, string>)Delegate
                .Combine(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Remove from EntityUpdatedMethod
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void RemoveUpdatedMethod(Action<RiaSession, ProcessStateMachineInitialNode, string> updatedMethod)
        {
            // Removing the last update callback leaves null, and EntityUpdated then does nothing.
            UpdatedMethod = (Action<RiaSession, ProcessStateMachineInitialNode, string>)Delegate
                .Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// CALLBACKS: ENTITY SAVED
        /// </summary>
        public override void EntitySaved()
        {
            // Runs every registered save callback with the session and this wrapper.
            if (SavedMethod != null)
                SavedMethod(this.RiaSession, this);
        }

        private static Action<RiaSession, ProcessStateMachineInitialNode> _savedMethod;
        /// <summary>
        /// SavedMethod
        /// </summary>
        public static Action<RiaSession, ProcessStateMachineInitialNode> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        /// <summary>
        /// Add a function to the SavedMethod method
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void AddSavedMethod(Action<RiaSession, ProcessStateMachineInitialNode> savedMethod)
        {
            // Appends to the save chain; the same delegate added twice runs twice per save.
            SavedMethod = (Action<RiaSession, ProcessStateMachineInitialNode>)Delegate
                .Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Remove a function from the SavedMethod method
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void RemoveSavedMethod(Action<RiaSession, ProcessStateMachineInitialNode> savedMethod)
        {
            // Removes the last matching occurrence from the save chain, if present.
            SavedMethod = (Action<RiaSession, ProcessStateMachineInitialNode>)Delegate
                .Remove(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Add a function to the Deleted method
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void AddDeletedMethod(Action<RiaSession, ProcessStateMachineInitialNode> deletedMethod)
        {
            // Appends to the delete chain shared by all instances.
            DeletedMethod = (Action<RiaSession, ProcessStateMachineInitialNode>)Delegate
                .Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Remove a function from the deleted method
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void RemoveDeletedMethod(Action<RiaSession, ProcessStateMachineInitialNode> deletedMethod)
        {
            // Removes the last matching occurrence from the delete chain, if present.
            DeletedMethod = (Action<RiaSession, ProcessStateMachineInitialNode>)Delegate
                .Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// CALLBACKS: ENTITY LIFECYCLE UPDATED
        /// </summary>
        private static Action<RiaSession, ProcessStateMachineInitialNode> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// EntityLifecycleUpdatedMethod
        /// </summary>
        public static Action<RiaSession, ProcessStateMachineInitialNode> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }
        /// <summary>
        /// Add a function to the EntityLifecycleUpdatedMethod
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod"></param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ProcessStateMachineInitialNode> entityLifecycleUpdatedMethod)
        {
            // Appends to the lifecycle chain; Combine with a null chain yields the new delegate
            // alone.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ProcessStateMachineInitialNode>)Delegate
                .Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <summary>
        /// Remove a function from the EntityLifecycleUpdatedMethod
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod"></param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ProcessStateMachineInitialNode> entityLifecycleUpdatedMethod)
        {
            // Removes the last matching occurrence; an empty chain becomes null.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ProcessStateMachineInitialNode>)Delegate
                .Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <summary>
        /// EntityLifecycleUpdated
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // Runs every registered lifecycle callback. Nothing happens when none are registered.
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
        }

        /// <summary>
        /// Invoke the installed updated methods, passing the provided property name
        /// </summary>
        /// <param name="propertyName"></param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Same effect as EntityUpdated: the null-conditional call runs the whole update chain
            // only when one is registered.
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }

    }
}
