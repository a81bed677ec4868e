/*
 * Wraps a generic domain element record as a typed dashboard-view entity. Identity, lifecycle
 * flags, name, stereotype and the property collection are forwarded to the wrapped element, seen
 * through IElement. Validation, update, save, delete and lifecycle notifications go through static
 * multicast delegates, so handlers registered with the Add methods are shared by every
 * DashBoardView in the process. Each handler receives the instance's RiaSession along with the
 * wrapper. A wrapper is built either around a fresh element tagged with this type's subtype name
 * or around an existing element passed through the entity service. The other part of this class
 * adds stored properties whose setters raise EntityUpdated.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    [RemovableEntity(RemovableEntityKind.RemovableEntity)]
    public partial class DashBoardView : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Holds the combined validation handlers; being static, it is shared by every wrapper
        /// instance rather than held per entity.
        /// </summary>
        private static Func<RiaSession, DashBoardView, string> _validationMethod;
        /// <summary>
        /// Session given to the constructor and passed to every handler call; the private setter
        /// keeps it fixed after construction.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped element that all forwarded members read and write; it is set once, in a
        /// constructor.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        public override object GetInstance()
        {
            return this.Instance;
        }

        #region EntityLifecycleMethods

        /// <summary>
        /// The three lifecycle flags read Instance without a null check, so they rely on a
        /// constructor having set it; only Id and Version fall back when no element is wrapped.
        /// </summary>
        public override Boolean IsEntityTransient
        {
            get { return ((IElement)this.Instance).IsEntityTransient; }
        }

        public override Boolean IsEntityPersistent
        {
            get { return ((IElement)this.Instance).IsEntityPersistent; }
        }

        public override Boolean IsEntityDeleted
        {
            get { return ((IElement)this.Instance).IsEntityDeleted; }
        }

        [DomainElementInstanceProperty()]
        public Int64 Id
        {
            // Gives 0 when no element is wrapped, and otherwise the element's Id cast to Int64;
            // Version below follows the same rule.
            get { return (Int64)(((IElement)this.Instance != null) ? ( (IElement)this.Instance).Id : 0); }
        }

        [DomainElementInstanceProperty()]
        public Int64 Version
        {
            get { return (Int64)(((IElement)this.Instance != null) ? ( (IElement)this.Instance).Version : 0); }
        }

        /// <summary>
        /// Runs each registered validator in registration order and joins their messages with
        /// Environment.NewLine; with none registered it returns an empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var result = String.Empty;

                // GetInvocationList splits the multicast delegate so each validator's string can
                // be collected; invoking the combined delegate directly would return only the last
                // validator's result.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, DashBoardView, string>>())
                {
                    // A separator is added only once the accumulated text is non-empty. Validators
                    // returning "", "B" give "B". Validators returning "A", "", "B" give "A",
                    // newline, newline, "B", because the empty middle message still adds a
                    // separator.
                    result += (String.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(this.RiaSession, this);
                }

                return result;
            }

            return String.Empty;
        }

        /// <summary>
        /// Combined validators for all DashBoardView instances; the getter returns null when none
        /// are registered.
        /// </summary>
        public static Func<RiaSession, DashBoardView, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange writes the new delegate reference as one atomic swap.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, DashBoardView, string> validationMethod)
        {
            // Delegate.Combine returns the new handler alone when none is registered yet, and
            // otherwise appends it after the existing ones, which fixes the order Validate runs
            // them in; adding the same handler twice makes it run twice.
            ValidationMethod = (Func<RiaSession, DashBoardView, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, DashBoardView, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence and yields null once the list is
            // empty, which the null check in Validate handles; removing a handler that was never
            // added leaves the list unchanged.
            ValidationMethod = (Func<RiaSession, DashBoardView, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Update handlers also receive the name of the changed property; the same combine and
        /// remove rules apply to this list and the ones below.
        /// </summary>
        private static Action<RiaSession, DashBoardView, string> _updatedMethod;

        /// <summary>
        /// Called by the property setters in the other part of this class after a stored value
        /// changes, handing that property's name to every registered update handler.
        /// </summary>
        public override void EntityUpdated(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, DashBoardView, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<RiaSession, DashBoardView, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, DashBoardView, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, DashBoardView, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, DashBoardView, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        private static Action<RiaSession, DashBoardView> _savedMethod;

        /// <summary>
        /// Passes a save notification to the registered save handlers with this wrapper's session,
        /// and does nothing when none are registered.
        /// </summary>
        public override void EntitySaved()
        {
            if(SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, DashBoardView> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, DashBoardView> savedMethod)
        {
            SavedMethod = (Action<RiaSession, DashBoardView>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, DashBoardView> savedMethod)
        {
            SavedMethod = (Action<RiaSession, DashBoardView>)Delegate.Remove(SavedMethod, savedMethod);
        }

        private static Action<RiaSession, DashBoardView> _deletedMethod;

        /// <summary>
        /// Same dispatch as EntitySaved, for the delete handlers.
        /// </summary>
        public override void EntityDeleted()
        {
            if(DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, DashBoardView> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<RiaSession, DashBoardView> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, DashBoardView>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, DashBoardView> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, DashBoardView>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// A separate handler list, invoked by EntityLifecycleUpdated with the session and the
        /// wrapper but no property name.
        /// </summary>
        private static Action<RiaSession, DashBoardView> _entityLifecycleUpdatedMethod;

        public static Action<RiaSession, DashBoardView> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, DashBoardView> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, DashBoardView>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, DashBoardView> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, DashBoardView>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        #endregion

        #region EntityProperties

        /// <summary>
        /// Reads and writes the element's own Name directly; unlike the stored properties in the
        /// other part, assigning it raises no update handler here.
        /// </summary>
        [DomainElementInstanceProperty()]
        public string Name
        {
            get { return ((IElement)this.Instance).Name; }
            set { ((IElement)this.Instance).Name = value; }
        }
        
        #endregion

        #region EntitySubsets

        /// <summary>
        /// Stereotype reference held on the wrapped element; the Subsets attribute maps it to the
        /// StereoType member of IElement.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return ((IElement)this.Instance).StereoType; }
            set { ((IElement)this.Instance).StereoType = value; }
        }
        
        #endregion

        #region EntityCollections

        /// <summary>
        /// Read-only view of the element's properties; changes go through the Add and Remove
        /// methods below, which hand them to the element.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return ((IElement)this.Instance).AllProperties; }
        }
        
        public void AddItemToAllProperties(IProperty item)
        {
            ((IElement)this.Instance).AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            ((IElement)this.Instance).RemoveItemFromAllProperties(item);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Builds a wrapper around a newly created element; a null session is rejected before
        /// anything is created.
        /// </summary>
        public DashBoardView(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            RiaSession = session;
            Instance = new IDomainElement();
            // The delete extension's query and GetDashBoardViews match on this subtype name to
            // recognise dashboard-view records, so it must stay identical to those strings.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView";
        }

        /// <summary>
        /// Wraps an existing element and keeps whatever SubtypeName that element already has,
        /// without checking it.
        /// </summary>
        public DashBoardView(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            
            if ((IElement)instance == null)
                throw new ArgumentNullException("instance");
            
            RiaSession = session;
            // The element is passed through EntityService.UnproxyEntity with the session, and the
            // result becomes Instance.
            Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        #endregion  
    }
}
