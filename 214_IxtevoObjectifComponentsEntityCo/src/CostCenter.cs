/*
 * Holds a cost center's two flags, its short name and two child collections, and lets other code
 * attach static hooks to its persistence lifecycle. Each property setter stores the value and then
 * calls InvokeUpdatedMethods with the property name, which runs the registered UpdatedMethod
 * handlers before the base class's own handling. OnSave, OnDelete and Validate likewise call the
 * static SavedMethod, DeletedMethod and ValidationMethod chains, which all CostCenter instances
 * share. The child lists change only through the Internal add and remove methods, while the public
 * add and remove methods set or clear the child's CostCenter reference instead.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("CostCenter")]
    [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
    [GuaranteedAcceessKindAttribute((AccessKind)126)]
    #region Interface members


    public class CostCenter : IElement
    {

        private bool _assignUsersAutomatically;
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual bool AssignUsersAutomatically
        {
            get 
            {
                return _assignUsersAutomatically;
            }
            set
            {
                // The field is written before the hooks run, so UpdatedMethod handlers already
                // read the new value; no old-versus-new comparison is made, so assigning the same
                // value still fires the hooks.
                _assignUsersAutomatically = value;
                InvokeUpdatedMethods("AssignUsersAutomatically");
            }
        }

        private bool _isDisabled;
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual bool IsDisabled
        {
            get 
            {
                return _isDisabled;
            }
            set
            {
                // As with AssignUsersAutomatically, the value is stored first and the hooks fire
                // on every assignment, changed or not.
                _isDisabled = value;
                InvokeUpdatedMethods("IsDisabled");
            }
        }

        /// <summary>
        /// Starts as an empty list, so CostCenterResources yields an empty collection rather than
        /// null before any item is added.
        /// </summary>
        private IList<CostCenterResource> _costCenterResources = new List<CostCenterResource>();
        public virtual ReadOnlyCollection<CostCenterResource> CostCenterResources
        {
            get
            {
                // Builds a fresh snapshot on every read: callers cannot add to it, and later
                // changes to _costCenterResources do not show up in a collection already returned.
                IList<CostCenterResource> targets = new List<CostCenterResource>();
                for (int i = 0; i < _costCenterResources.Count; i++)
                {
                    CostCenterResource item = _costCenterResources[i];
                    // Items that are NHibernate lazy proxies are replaced by their underlying
                    // object, so callers receive real CostCenterResource instances rather than
                    // proxies.
                    NHibernate.Proxy.INHibernateProxy proxy = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        // Only an uninitialized proxy is loaded here; an already loaded proxy goes
                        // straight to GetImplementation.
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (CostCenterResource)initializer.GetImplementation();
                    }
                    targets.Add(item);
                }
                return new ReadOnlyCollection<CostCenterResource>(targets);
            }
        }
        private IList<CostCenterWorkingTime> _costCenterWorkingTimes = new List<CostCenterWorkingTime>();
        public virtual ReadOnlyCollection<CostCenterWorkingTime> CostCenterWorkingTimes
        {
            get
            {
                // Same snapshot-and-unproxy logic as CostCenterResources, applied to the
                // working-time list; an empty list gives an empty collection.
                IList<CostCenterWorkingTime> targets = new List<CostCenterWorkingTime>();
                for (int i = 0; i < _costCenterWorkingTimes.Count; i++)
                {
                    CostCenterWorkingTime item = _costCenterWorkingTimes[i];
                    NHibernate.Proxy.INHibernateProxy proxy = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (CostCenterWorkingTime)initializer.GetImplementation();
                    }
                    targets.Add(item);
                }
                return new ReadOnlyCollection<CostCenterWorkingTime>(targets);
            }
        }

        /// <summary>
        /// Static, so one multicast chain of validators is shared by every CostCenter; Validate
        /// treats a null or empty return as a pass and any other string as an error message.
        /// </summary>
        private static Func<CostCenter, NHibernate.ISession, string> _validationMethod;
        public static Func<CostCenter, NHibernate.ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            // The setter is private, so the chain changes only through AddValidationMethod and
            // RemoveValidationMethod.
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        #pragma warning disable
        public static void AddValidationMethod(Func<CostCenter,NHibernate.ISession,string> validationMethod)
        {
            // Delegate.Combine with a null chain returns the new handler alone; registering the
            // same handler twice makes it run twice in Validate.
            ValidationMethod = (Func<CostCenter,NHibernate.ISession,string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        #pragma warning restore
        #pragma warning disable
        public static void RemoveValidationMethod(Func<CostCenter,NHibernate.ISession,string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence and leaves the chain unchanged if
            // the handler is not registered; removing the only handler leaves null, which Validate
            // treats as having no validators.
            ValidationMethod = (Func<CostCenter,NHibernate.ISession,string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #pragma warning restore
        /// <summary>
        /// Handlers receive the session and the entity; OnDelete calls them before base.OnDelete.
        /// </summary>
        private static Action<NHibernate.ISession, CostCenter> _deletedMethod;
        public static Action<NHibernate.ISession, CostCenter> DeletedMethod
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
        #pragma warning disable
        public static void AddDeletedMethod(Action<NHibernate.ISession, CostCenter> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, CostCenter>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        #pragma warning restore

        #pragma warning disable
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, CostCenter> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, CostCenter>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #pragma warning restore
        /// <summary>
        /// Handlers are called from OnSave, after base.OnSave has run.
        /// </summary>
        private static Action<NHibernate.ISession, CostCenter> _savedMethod;
        public static Action<NHibernate.ISession, CostCenter> SavedMethod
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
        #pragma warning disable
        public static void AddSavedMethod(Action<NHibernate.ISession, CostCenter> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, CostCenter>)Delegate.Combine(SavedMethod, savedMethod);
        }
        #pragma warning restore

        #pragma warning disable
        public static void RemoveSavedMethod(Action<NHibernate.ISession, CostCenter> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, CostCenter>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #pragma warning restore
        /// <summary>
        /// Handlers receive the session, the entity and the changed property's name, for example
        /// "ShortName" when ShortName is assigned.
        /// </summary>
        private static Action<NHibernate.ISession, CostCenter, string> _updatedMethod;
        public static Action<NHibernate.ISession, CostCenter, string> UpdatedMethod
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
        #pragma warning disable
        public static void AddUpdatedMethod(Action<NHibernate.ISession, CostCenter, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, CostCenter, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        #pragma warning restore

        #pragma warning disable
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, CostCenter, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, CostCenter, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #pragma warning restore
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Static handlers run first and the base handling second; the null check keeps an
            // empty chain from throwing.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this._session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }
        /// <summary>
        /// Only forwards to the base class, since this class defines no load hook.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }
        protected override void OnSave()
        {
            base.OnSave();
            // base.OnSave runs before SavedMethod, so handlers see the entity after the base
            // class's save step.
            if (SavedMethod != null)
            {
                SavedMethod(this._session,this);
            }
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnDelete()
        {
            // DeletedMethod runs before base.OnDelete, so handlers see the entity before the base
            // class's deletion step.
            if (DeletedMethod != null)
            {
                DeletedMethod(this._session,this);
            }
            base.OnDelete();
        }

        public override void Validate()
        {
            // Base checks run first; if they throw, the custom validators are never called.
            base.Validate();
            if (ValidationMethod != null)
            {
                string violations = string.Empty;
                // Each delegate is called on its own because invoking a multicast Func directly
                // returns only the last handler's result; this way every handler's message is
                // collected.
                foreach (Func<CostCenter, NHibernate.ISession, string> invocationItem in ValidationMethod.GetInvocationList().Cast<Func<CostCenter, NHibernate.ISession, string>>())
                {
                    string violation = invocationItem(this, this._session);
                    if (!string.IsNullOrEmpty(violation))
                    {
                        // Non-empty messages are joined by Environment.NewLine; for results "Name
                        // missing", null and "Too long" the text becomes "Name missing", a
                        // newline, then "Too long".
                        violations = violations + (string.IsNullOrEmpty(violations) ? "" : Environment.NewLine) + violation;
                    }
                }
                if (!string.IsNullOrEmpty(violations))
                {
                    // Throws only when at least one validator reported something, and the
                    // exception carries all the messages together.
                    throw new NHibernate.Classic.ValidationFailure(violations);
                }
            }
        }

        /// <summary>
        /// Links the item by setting its CostCenter to this; this method never touches
        /// _costCenterResources, which changes only through InternalAddItemToCostCenterResources. A
        /// null item throws NullReferenceException.
        /// </summary>
        public virtual void AddItemToCostCenterResources(CostCenterResource item)
        {
                    if (item.CostCenter != this)
                    {
                        item.CostCenter = this;
                    }
            }
        /// <summary>
        /// Appends without a duplicate check, so adding the same item twice lists it twice.
        /// </summary>
        protected internal virtual void InternalAddItemToCostCenterResources(CostCenterResource item)
        {
            _costCenterResources.Add(item);
        }
        public virtual void RemoveItemFromCostCenterResources(CostCenterResource item)
        {
            // Does nothing once this cost center is deleted.
            if (base.IsEntityDeleted)
            {
                return;
            }
            // A deleted item is dropped from the list directly instead of having its CostCenter
            // cleared.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromCostCenterResources(item);
                return;
            }
                    // A live item is unlinked only if it points to this cost center; an item
                    // linked elsewhere is left alone.
                    if (item.CostCenter == this)
                    {
                        item.CostCenter = null;
                    }
            }
        protected internal virtual void InternalRemoveItemFromCostCenterResources(CostCenterResource item)
        {
            // List.Remove removes the first matching entry and does nothing if the item is absent;
            // nothing is removed while this cost center is deleted.
            if (!base.IsEntityDeleted)
            {
                _costCenterResources.Remove(item);
            }
        }

        public virtual void AddItemToCostCenterWorkingTimes(CostCenterWorkingTime item)
        {
                    // Same linking rule as AddItemToCostCenterResources, applied to working times;
                    // the list itself is left to InternalAddItemToCostCenterWorkingTimes.
                    if (item.CostCenter != this)
                    {
                        item.CostCenter = this;
                    }
            }
        protected internal virtual void InternalAddItemToCostCenterWorkingTimes(CostCenterWorkingTime item)
        {
            _costCenterWorkingTimes.Add(item);
        }
        public virtual void RemoveItemFromCostCenterWorkingTimes(CostCenterWorkingTime item)
        {
            // Mirrors RemoveItemFromCostCenterResources: it does nothing when this entity is
            // deleted, removes a deleted item from the list directly, and otherwise clears the
            // item's CostCenter only if it points here.
            if (base.IsEntityDeleted)
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromCostCenterWorkingTimes(item);
                return;
            }
                    if (item.CostCenter == this)
                    {
                        item.CostCenter = null;
                    }
            }
        protected internal virtual void InternalRemoveItemFromCostCenterWorkingTimes(CostCenterWorkingTime item)
        {
            if (!base.IsEntityDeleted)
            {
                // First matching entry only; an absent item leaves the list unchanged.
                _costCenterWorkingTimes.Remove(item);
            }
        }
        private string _shortName;
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual string ShortName
        {
            get 
            {
                return _shortName;
            }
            set
            {
                // Fires the update hooks with "ShortName" after storing the value, null included.
                _shortName = value;
                InvokeUpdatedMethods("ShortName");
            }
        }
        #endregion
    }
}
