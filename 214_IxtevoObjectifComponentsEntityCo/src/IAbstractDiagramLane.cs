/*
 * Stores a diagram lane's orientation, start and width, plus its list of node references, on top
 * of the IDiagramElement lifecycle. NodeReferences hands out a read-only snapshot with NHibernate
 * proxies resolved. The public Add and Remove methods only rewrite the item's AbstractDiagramLane
 * back-reference, and in this class only the Internal methods edit the list itself. Four static
 * delegate chains (validation, saved, deleted and updated) are shared by every instance. They are
 * fired from Validate, OnSave, OnDelete and InvokeUpdatedMethods, each alongside the matching
 * base-class step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{

    [SemanticEntityName("IAbstractDiagramLane")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    [DeviatingRequiredAccessKindForInsert(AccessKind.None)]
    [DeviatingRequiredAccessKindForDelete(AccessKind.None)]
    public class IAbstractDiagramLane: IDiagramElement
    {
        #region Private fields
        
        private OrientationKind _orientation;
        private double _start;
        private double _width;
        /// <summary>
        /// Backing list for NodeReferences. It can hold NHibernate proxies, so readers go through
        /// the property, which unwraps them, rather than through this field.
        /// </summary>
        private IList<IAbstractDiagramLaneNodeReference> _nodeReferences = new List<IAbstractDiagramLaneNodeReference>();
        /// <summary>
        /// These chains are static, so one registration applies to every IAbstractDiagramLane
        /// instance in the process, not to a single object.
        /// </summary>
        private static Func<IAbstractDiagramLane, ISession, string> _validationMethod;
        private static Action<ISession, IAbstractDiagramLane> _deletedMethod;
        private static Action<ISession, IAbstractDiagramLane, string> _updatedMethod;
        private static Action<ISession, IAbstractDiagramLane> _savedMethod;
        
        #endregion
        
        #region Public properties
        
        /// <summary>
        /// Orientation, Start and Width are plain stored values: their setters do no range check
        /// and raise no notification.
        /// </summary>
        public virtual OrientationKind Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                _orientation = value;
            }
        }
        
        public virtual double Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
            }
        }
        
        public virtual double Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }
        
        public virtual ReadOnlyCollection<IAbstractDiagramLaneNodeReference> NodeReferences
        { 
            // Builds a new list on each call, so the result is a snapshot. Later changes to
            // _nodeReferences do not appear in it, and callers cannot change the lane through it.
            get
            {
                IList<IAbstractDiagramLaneNodeReference> nodeReferences = new List<IAbstractDiagramLaneNodeReference>();	
                for (int i = 0; i < _nodeReferences.Count; i++)
                {
                    IAbstractDiagramLaneNodeReference nodeReference = _nodeReferences[i];
                    // A proxied entry is initialized on demand, which lets NHibernate load it
                    // through its session, and is replaced by its implementation object so no
                    // proxy type reaches the caller.
                    INHibernateProxy proxy = nodeReference as INHibernateProxy;		
                    if (proxy != null)
                    {
                        ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;		
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        nodeReference = (IAbstractDiagramLaneNodeReference)lazyInitializer.GetImplementation();
                    }
                    nodeReferences.Add(nodeReference);
                }
                return new ReadOnlyCollection<IAbstractDiagramLaneNodeReference>(nodeReferences);
            }
        }
        #endregion

        #region Functions

        #region Validate

        public override void Validate()
        {
            // Base validation runs first; if it throws, none of this type's validators run.
            base.Validate();
            if (ValidationMethod != null)
            {
                string validationMessage = String.Empty;
                // Each delegate in the chain is called on its own, so every message is gathered;
                // invoking the combined delegate would return only the last one. Example:
                // validators returning "A" and "B" give "A", a newline, then "B". An empty first
                // result adds no leading newline.
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<IAbstractDiagramLane, ISession, string>>())
                {
                    validationMessage += (string.IsNullOrEmpty(validationMessage) ? "" : Environment.NewLine) + validationMethod(this, _session);
                }
        
                // Any non-empty combined text fails the whole validation with a single
                // ValidationFailure carrying all messages.
                if (!string.IsNullOrEmpty(validationMessage))
                {
                    throw new ValidationFailure(validationMessage);
                }
            }
        }
            
        #endregion

        #region AddItemToNodeReferences, RemoveItemFromNodeReferences
        
        /// <summary>
        /// Only sets the item's back-reference and does not touch _nodeReferences here. An item
        /// already pointing at this lane is left alone.
        /// </summary>
        public virtual void AddItemToNodeReferences(IAbstractDiagramLaneNodeReference item)
        {
            if (item.AbstractDiagramLane != this)
            {
                item.AbstractDiagramLane = this;
            }
        }
        
        /// <summary>
        /// Checks run in order. A deleted lane ignores the call. A deleted item is dropped straight
        /// from the list without touching its back-reference. Otherwise the item's back-reference
        /// is cleared only when it still points at this lane.
        /// </summary>
        public virtual void RemoveItemFromNodeReferences(IAbstractDiagramLaneNodeReference item)
        {
            if (IsEntityDeleted)
            {
                return;
            }
            
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromNodeReferences(item);
                return;
            }

            if (item.AbstractDiagramLane == this)
            {
                item.AbstractDiagramLane = null;
            }
        }
        
        #endregion
        
        #region AddValidationMethod, RemoveValidationMethod
        
        /// <summary>
        /// The setter is private, so the chain changes only through AddValidationMethod and
        /// RemoveValidationMethod. Interlocked.Exchange publishes each new delegate as a single
        /// reference swap.
        /// </summary>
        public static Func<IAbstractDiagramLane, ISession, string> ValidationMethod { get { return _validationMethod; } private set { Interlocked.Exchange(ref _validationMethod, value); } }
        
        public static void AddValidationMethod(Func<IAbstractDiagramLane, ISession, string> validationMethod)
        {
            // Delegate.Combine returns a new chain. Adding the same delegate twice registers it
            // twice, and it then runs twice per Validate.
            ValidationMethod = (Func<IAbstractDiagramLane, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        
        public static void RemoveValidationMethod(Func<IAbstractDiagramLane, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last occurrence of the given delegate and leaves the chain
            // unchanged if it is absent. Removing the only entry makes the chain null.
            ValidationMethod = (Func<IAbstractDiagramLane, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        #endregion

        #region OnXXX


        protected override void OnLoad()
        {
            base.OnLoad();
        }

        protected override void OnSave()
        {
            // Base save logic runs before the saved handlers, so the handlers see whatever state
            // it sets.
            base.OnSave();
            
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
            
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

        }

        protected override void OnDelete()
        {
            // Deleted handlers run before base.OnDelete, so they act on the lane before the base
            // class's deletion steps.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            
            base.OnDelete();
        }
        
        #endregion
        
        #region InternalAddItemToXXX
        
        /// <summary>
        /// Appends without a duplicate check, so the same item added twice appears twice in
        /// NodeReferences.
        /// </summary>
        protected internal virtual void InternalAddItemToNodeReferences(IAbstractDiagramLaneNodeReference item)
        {
            _nodeReferences.Add(item);
        }
        
        protected internal virtual void InternalRemoveItemFromNodeReferences(IAbstractDiagramLaneNodeReference item)
        {
            // Once the lane is deleted its list is frozen, and removals arriving during deletion
            // leave the contents as they were.
            if (!IsEntityDeleted)
            {
                _nodeReferences.Remove(item);
            }
        }
        
        #endregion
        
        #region Deleted Methods

        /// <summary>
        /// Deleted handlers, shared by all lanes, are called from OnDelete with the current session
        /// and the lane being deleted.
        /// </summary>
        public static Action<ISession, IAbstractDiagramLane> DeletedMethod { get { return _deletedMethod; } private set { Interlocked.Exchange(ref _deletedMethod, value); } }

        /// <summary>
        /// Adds the deleted method described by deletedMethod.
        /// Use this method for put things that must be done before delete a IAbstractDiagramLane.
        /// This method can move outgoing relation to other items.
        /// </summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void AddDeletedMethod(Action <ISession, IAbstractDiagramLane> deletedMethod)
        {
            DeletedMethod = (Action <ISession, IAbstractDiagramLane>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action <ISession, IAbstractDiagramLane> deletedMethod)
        {
            DeletedMethod = (Action <ISession, IAbstractDiagramLane>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion

        #region Updated Methods

        /// <summary>
        /// Updated handlers receive the name of the changed property. They run only when
        /// InvokeUpdatedMethods is called.
        /// </summary>
        public static Action<ISession, IAbstractDiagramLane, string> UpdatedMethod { get { return _updatedMethod; } private set { Interlocked.Exchange(ref _updatedMethod, value); } }

        /// <summary>
        /// Adds the updated method described by updatedMethod.
        /// </summary>
        /// <param name="updatedMethod">The updated method.</param>
        public static void AddUpdatedMethod(Action <ISession, IAbstractDiagramLane, string> updatedMethod)
        {
            UpdatedMethod = (Action <ISession, IAbstractDiagramLane, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action <ISession, IAbstractDiagramLane, string> updatedMethod)
        {
            UpdatedMethod = (Action <ISession, IAbstractDiagramLane, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion

        #region Saved Methods

        /// <summary>
        /// Saved handlers are called from OnSave after the base save step.
        /// </summary>
        public static Action<ISession, IAbstractDiagramLane> SavedMethod { get { return _savedMethod; } private set { Interlocked.Exchange(ref _savedMethod, value); } }

        /// <summary>
        /// Adds the saved method described by savedMethod.
        /// Use this method for put things that must be done after save a IAbstractDiagramLane.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>

        public static void AddSavedMethod(Action <ISession, IAbstractDiagramLane> savedMethod)
        {
            SavedMethod = (Action <ISession, IAbstractDiagramLane>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action <ISession, IAbstractDiagramLane> savedMethod)
        {
            SavedMethod = (Action <ISession, IAbstractDiagramLane>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion


        public override void InvokeUpdatedMethods(string propertyName)
        {

            // Handlers for this type run first, then the base class's updated handlers for the
            // same property name. A null chain is skipped by the null-conditional call.
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
        #endregion
    }
}
