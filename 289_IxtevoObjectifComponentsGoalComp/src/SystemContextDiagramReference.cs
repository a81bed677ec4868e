/*
 * Presents an IDomainDependency entity as a reference from packages to a SystemContextDiagram,
 * forwarding nearly every member to the wrapped Instance. ParentPackage, ClientPackage and
 * SystemContextDiagram map onto the dependency's Parent, ClientElement and ServerElement. Static
 * multicast delegates for validation, update, delete, save and lifecycle events are shared by
 * every wrapper of this type. Their Add/Remove methods build them, and the override hooks call
 * them with the wrapper's own session. A wrapper needs a session and either wraps an existing
 * entity or creates a new one tagged with this type's subtype name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    [DomainEntityWrapper(typeof(IDomainDependency))]
    [IsReferenceOfElement(typeof(SystemContextDiagram))]
    [AllowedCopyMoveAction(CopyMoveAction.None, false)]
    public class SystemContextDiagramReference: AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Same text the session-only constructor writes into SubtypeName on a new entity.
        /// </summary>
        public const string FullName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference";

        #region Denormalized from AbstractDomainEntityWrapperWithOwnership

        /// <summary>
        /// Hands back the wrapped entity itself, typed as object.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        #endregion Denormalized from AbstractDomainEntityWrapperWithOwnership

        #region Denormalized from AbstractDomainEntityWrapper
        
        protected RiaSession RiaSession { get; private set; }
        
        public IDomainDependency Instance { get; private set; }
        
        /// <summary>
        /// The transient, persistent and deleted flags are read straight from the wrapped entity
        /// with no null check.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }
        
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }
        
        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }
        
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Yields 0 when there is no wrapped entity instead of throwing; Version below does
                // the same.
                return Instance != null ? Instance.Id : default(long);
            }
        }
        
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return Instance != null ? Instance.Version : default(long);
            }
        }
        
        /// <summary>
        /// Runs all registered validators and joins their messages; with none registered the result
        /// is an empty string.
        /// </summary>
        public override string Validate()
        {
            {
                if (ValidationMethod != null)
                {
                    var text = string.Empty;
                    
                    // Each delegate in the invocation list is called on its own, because calling a
                    // multicast Func directly returns only the last delegate's result.
                    foreach (Func<RiaSession, SystemContextDiagramReference, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SystemContextDiagramReference, string>>())
                    {
                        // A newline goes in only once text is non-empty, so empty results do not
                        // stack up as blank lines. For example, results "", "B", "C" give "B\nC",
                        // while "A", "", "C" give "A\n\nC", because the empty string is still
                        // appended after a newline.
                        text += (string.IsNullOrEmpty(text) ? string.Empty : Environment.NewLine) + validationMethod(RiaSession, this);
                    }
                    return text;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        
        /// <summary>
        /// Static, so the validators apply to every wrapper of this type. The setter is private and
        /// is changed only through AddValidationMethod and RemoveValidationMethod.
        /// Interlocked.Exchange makes each store of the new delegate atomic.
        /// </summary>
        public static Func<RiaSession, SystemContextDiagramReference, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        static Func<RiaSession, SystemContextDiagramReference, string> _validationMethod;
        
        [DomainElementInstanceProperty]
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
        /// Read-only view of the entity's properties; changes go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties.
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
        /// Both arguments are required. Instance holds whatever EntityService.UnproxyEntity returns
        /// for this session, which need not be the same object that was passed in.
        /// </summary>
        public SystemContextDiagramReference(RiaSession session, IDomainDependency instance)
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
            Instance = RiaFramework.RiaServices.EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }
        
        public SystemContextDiagramReference(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            // Creates a fresh entity instead of wrapping an existing one. SubtypeName is set
            // straight away to the same string as FullName.
            Instance = new IDomainDependency();
            {
                Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference";
            }
        }

        /// <summary>
        /// The getter returns the entity's parent only as an IPackage, via GetParentAs. The setter
        /// does nothing without an entity, clears Parent on null, and writes only when the new
        /// package differs by Equals.
        /// </summary>
        [Subsets(typeof(IElement),"Owner")]
        public virtual IPackage ParentPackage
        {
            get 
            {
                return Instance?.GetParentAs<IPackage>();
                 
            }
            set 
            {
                if (Instance == null)
                    return;
                
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
                
                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                        Instance.Parent = value;
                }
            }
        }
        /// <summary>
        /// Follows the same pattern as ParentPackage, but on the dependency's ClientElement.
        /// </summary>
        [Subsets(typeof(IDependsRelationship),"ClientElement")]
        public virtual IPackage ClientPackage
        {
            get 
            {
                return Instance?.GetClientElementAs<IPackage>();
            }
            set 
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                }
                
                if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value))
                {
                        Instance.ClientElement = value;
                }
            }
        }
        [Subsets(typeof(IDependsRelationship),"ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
        public virtual SystemContextDiagram SystemContextDiagram
        {
            get 
            {
                // Reads the server element as an IAbstractDiagram.
                var serverElementAsAbstractDiagram = Instance?.GetServerElementAs<IAbstractDiagram>();
                 // Returns a wrapper only when the server element's SubtypeName matches the
                 // SystemContextDiagram name; any other diagram, or none, gives null. Each read
                 // builds a new SystemContextDiagram object, so two reads are not the same
                 // reference.
                 return (serverElementAsAbstractDiagram != null && serverElementAsAbstractDiagram.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram") ? new SystemContextDiagram(RiaSession, serverElementAsAbstractDiagram) : null;
                 
            }
            set 
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.ServerElement = null;
                    return;
                }

                // Compares against and stores value.Instance, the diagram's underlying entity, not
                // the wrapper passed in.
                if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
                {
                    Instance.ServerElement = value.Instance;
                }
            }
        }
        #endregion Denormalized from AbstractDomainEntityWrapper

        #region InvokeUpdatedMethod

        /// <summary>
        /// Calls every registered update delegate in order with this wrapper's session and the
        /// changed property name. If one delegate throws, the delegates after it are not run.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// The method is invoked when the property changes
        /// </summary>
        public static Action<RiaSession, SystemContextDiagramReference, string> UpdatedMethod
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
        static private Action<RiaSession, SystemContextDiagramReference, string> _updatedMethod;

        /// <summary>
        /// Calls all delete handlers with this wrapper's session; nothing happens when none are
        /// registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, SystemContextDiagramReference> DeletedMethod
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
        static private Action<RiaSession, SystemContextDiagramReference> _deletedMethod;

        #region Multicasting methods

        /// <summary>
        /// Delegate.Combine with no current validator yields just the new one. Adding the same
        /// delegate twice makes it run twice, producing two messages in Validate.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, SystemContextDiagramReference, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, SystemContextDiagramReference, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching entry. Removing the only validator leaves null,
        /// so Validate then returns an empty string.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, SystemContextDiagramReference, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, SystemContextDiagramReference, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Appends an update handler that all wrappers of this type share; EntityUpdated and
        /// InvokeUpdatedMethods both call it.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, SystemContextDiagramReference, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, SystemContextDiagramReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, SystemContextDiagramReference, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, SystemContextDiagramReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs the save handlers in registration order, passing this wrapper's session.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, SystemContextDiagramReference> SavedMethod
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
        static private Action<RiaSession, SystemContextDiagramReference> _savedMethod;

        /// <summary>
        /// Save handlers are static, so they fire for every SystemContextDiagramReference, not only
        /// one instance.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, SystemContextDiagramReference> savedMethod)
        {
            SavedMethod = (Action<RiaSession, SystemContextDiagramReference>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, SystemContextDiagramReference> savedMethod)
        {
            SavedMethod = (Action<RiaSession, SystemContextDiagramReference>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Delete handlers work the same way as save handlers and are run by EntityDeleted.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, SystemContextDiagramReference> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, SystemContextDiagramReference>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, SystemContextDiagramReference> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, SystemContextDiagramReference>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Holds the shared lifecycle handlers, replaced atomically and changed only through the
        /// Add/Remove methods that follow.
        /// </summary>
        public static Action<RiaSession, SystemContextDiagramReference> EntityLifecycleUpdatedMethod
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
        static private Action<RiaSession, SystemContextDiagramReference> _entityLifecycleUpdatedMethod;

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextDiagramReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, SystemContextDiagramReference>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextDiagramReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, SystemContextDiagramReference>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        #endregion Multicasting methods

        /// <summary>
        /// Notifies lifecycle handlers; with none registered this is a no-op.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Has the same effect as EntityUpdated: the null-conditional call skips the call when no
        /// update handler is registered.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }

        #endregion InvokeUpdatedMethod
    }
}
