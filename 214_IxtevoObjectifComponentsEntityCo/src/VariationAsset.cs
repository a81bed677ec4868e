namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using System;
    using System.Runtime.CompilerServices;
    using System.ComponentModel.DataAnnotations;
    using NHibernate;
    using NHibernate.Classic;
    
    /// <summary>
    /// A dependency that links an asset, held as ClientElement, to a Variation, held as
    /// ServerElement. Its callbacks are static, so they are shared by every VariationAsset in the
    /// process.
    /// </summary>
    [SemanticEntityName("VariationAsset")]
    [GuaranteedAcceessKind(AccessKind.Read)]
    public class VariationAsset : IDependsRelationship
    {
        
        /// <summary>
        /// Current entity validation method.
        /// </summary>
        private static Func<VariationAsset, ISession, string> _validationMethod;
        
        /// <summary>
        /// Current entity validation method.
        /// </summary>
        public static Func<VariationAsset, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Replaces the whole delegate in a single reference write. Delegates are
                // immutable, so readers see either the old invocation list or the new one.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        /// <summary>
        /// Add validation method.
        /// </summary>
        public static void AddValidationMethod(Func<VariationAsset, ISession, string> validationMethod)
        {
            // Combine appends, so validators run in registration order. A null argument changes
            // nothing, and a duplicate registration runs twice.
            VariationAsset.ValidationMethod = ((Func<VariationAsset, ISession, string>)(System.Delegate.Combine(VariationAsset.ValidationMethod, validationMethod)));
        }
        
        /// <summary>
        /// Remove validation method.
        /// </summary>
        public static void RemoveValidationMethod(Func<VariationAsset, ISession, string> validationMethod)
        {
            // Removes only the last matching occurrence. An unknown delegate leaves the list as it
            // is, and removing the sole entry leaves null.
            VariationAsset.ValidationMethod = ((Func<VariationAsset, ISession, string>)(System.Delegate.Remove(VariationAsset.ValidationMethod, validationMethod)));
        }

        private static Action<ISession, VariationAsset> _deletedMethod;

        private static Action<ISession, VariationAsset, string> _updatedMethod;

        private static Action<ISession, VariationAsset> _savedMethod;

        /// <summary>
        /// Occurs when element has been loaded
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// Occurs when element has been saved successfully
        /// </summary>
        protected override void OnSave()
        {
            base.OnSave();
            // Runs after base.OnSave. If a callback throws, the callbacks registered after it do
            // not run.
            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        /// <summary>
        /// Occurs when element has updated successfully
        /// </summary>
        protected override void OnUpdate()
        {
            // Updated callbacks are raised from InvokeUpdatedMethods with the property name, not
            // here.
            base.OnUpdate();
        }

        /// <summary>
        /// Occurs when element has been deleted successfully
        /// </summary>
        protected override void OnDelete()
        {
            // Deleted callbacks see the entity before base.OnDelete runs. If one throws,
            // base.OnDelete is skipped.
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
            base.OnDelete();
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
            // If base validation throws, the registered validators never run.
            base.Validate();
            if(ValidationMethod != null)
            {
                string validationResult = string.Empty;
                // Validators are invoked one by one, because the multicast call would return only
                // the last message. Empty and null results are dropped and the rest are joined
                // with Environment.NewLine.
                foreach (Func<VariationAsset, ISession, string> validation in ValidationMethod.GetInvocationList().Cast<Func<VariationAsset, ISession, string>>())
                {
                    string message = validation(this, _session);
                    if (!string.IsNullOrEmpty(message))
                        validationResult = validationResult + (string.IsNullOrEmpty(validationResult) ? "" : System.Environment.NewLine) + message;
                }
                
                // All messages are reported in one ValidationFailure, thrown only if at least one
                // message is non-empty.
                if (!string.IsNullOrEmpty(validationResult))
                    throw new ValidationFailure(validationResult);
            }
        }

        /// <summary>
        /// Property to access the linked asset of this dependency with subsets defined in Enterprise Architect
        /// </summary>
        /// Needs to cast the ClientElement to IElement because the getter is accessed too early in the
        /// NHibernate life cycle. (Bug #16251)
        [SubsetsAttribute(typeof(IDependsRelationship), @"ClientElement")]
        public virtual IElement Asset
        {
            get
            {
                IElement element = this.InternalGetClientElement();
                // A lazily loaded client may be a proxy. With a session it is reloaded by Id and
                // unproxied to the real instance. Without one the proxy itself is returned.
                if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    element = _session.Get<IElement> (element.Id);
                    // Get returns null when no row has that Id, so Asset is then null.
                    if (element != null)
                    {
                        element = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                // No type filter is applied here; any element type is returned as it is.
                return element;
            }
            set
            {
                // Writes ClientElement only when it changes. A null value clears an existing link.
                if ((this.ClientElement == null) || (this.ClientElement.Equals(value) == false))
                    this.ClientElement = value;
            }
        }
        
        /// <summary>
        /// Property to access the linked variation of this dependency with subsets defined in Enterprise Architect
        /// </summary>
        /// Needs to cast the ServerElement to Variation because the getter is accessed too early in the
        /// NHibernate life cycle. (Bug #16251)
        [SubsetsAttribute(typeof(IDependsRelationship), @"ServerElement")]
        public virtual Variation Variation
        {
            get
            {
                IElement element = this.InternalGetServerElement();
                // Reloads a proxied server element by Id so the as-cast below sees the concrete
                // Variation rather than a base-type proxy.
                if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    element = _session.Get<Variation> (element.Id);
                    if (element != null)
                    {
                        element = (Variation)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                // Returns null when the server element is not a Variation, or when no row with its
                // Id exists.
                return element as Variation;
            }
            set
            {
                // Writes ServerElement only when it changes. A null value clears an existing link.
                if ((this.ServerElement == null) || (this.ServerElement.Equals(value) == false))
                    this.ServerElement = value;
            }
        }

        /// <summary>
        /// Gets the linked asset of this dependency as the given type.
        /// </summary>
        public virtual T GetAssetAs<T>()
        {
            IElement element = this.InternalGetClientElement();
            object pak = element;
            // Loads by Id as T, so a base-type proxy does not fail the is-check below. Without a
            // session the proxy itself is checked against T.
            if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
            {
                pak = _session.Get<T> (element.Id);
                if (pak != null)
                {
                    pak = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(pak);
                }
            }
            // Returns default(T), which is null for reference types, when the client element is
            // not a T or no row exists. For example, GetAssetAs<Variation>() on a client of
            // another element type returns null.
            if (pak is T)
            {
                return (T)pak;
            }
            
            return default(T);
        }
        
        /// <summary>
        /// Property to access the owner of the element.
        /// </summary>
        /// Needs to cast the Owner to IElement because the getter is accessed too early in the
        /// NHibernate life cycle. (Bug #16251)
        [SubsetsAttribute(typeof(IElement), @"Owner")]
        public virtual IElement Parent
        {
            get
            {
                IElement element = this.InternalGetOwner();
                // A proxied owner is reloaded by Id and unproxied when a session exists, otherwise
                // it is returned as the proxy.
                if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    element = _session.Get<IElement> (element.Id);
                    if (element != null)
                    {
                        element = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                return element;
            }
            set
            {
                // Owner is written only when it changes. Null clears an existing owner.
                if ((this.Owner == null) || (this.Owner.Equals(value) == false))
                    this.Owner = value;
            }
        }
        
        /// <summary>
        /// Gets the owner of the element as the given type.
        /// </summary>
        public virtual T GetParentAs<T>()
        {
            IElement element = this.InternalGetOwner();
            object pak = element;
            // Same resolution as GetAssetAs, but for the owner.
            if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
            {
                pak = _session.Get<T> (element.Id);
                if (pak != null)
                {
                    pak = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(pak);
                }
            }
            // Returns default(T) when the owner is not a T, including when it is null.
            if (pak is T)
            {
                return (T)pak;
            }
            
            return default(T);
        }

        /// <summary>
        /// Current entity deleted method.
        /// </summary>
        public static Action<ISession, VariationAsset> DeletedMethod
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
        
        /// <summary>
        /// Add deleted method.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, VariationAsset> deletedMethod)
        {
            VariationAsset.DeletedMethod = ((Action<ISession, VariationAsset>)(System.Delegate.Combine(VariationAsset.DeletedMethod, deletedMethod)));
        }
        
        /// <summary>
        /// Remove deleted method.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, VariationAsset> deletedMethod)
        {
            VariationAsset.DeletedMethod = ((Action<ISession, VariationAsset>)(System.Delegate.Remove(VariationAsset.DeletedMethod, deletedMethod)));
        }


        /// <summary>
        /// Current entity updated method.
        /// </summary>
        public static Action<ISession, VariationAsset, string> UpdatedMethod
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
        
        /// <summary>
        /// Add updated method.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, VariationAsset, string> updatedMethod)
        {
            VariationAsset.UpdatedMethod = ((Action<ISession, VariationAsset, string>)(System.Delegate.Combine(VariationAsset.UpdatedMethod, updatedMethod)));
        }
        
        /// <summary>
        /// Remove updated method.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, VariationAsset, string> updatedMethod)
        {
            VariationAsset.UpdatedMethod = ((Action<ISession, VariationAsset, string>)(System.Delegate.Remove(VariationAsset.UpdatedMethod, updatedMethod)));
        }


        /// <summary>
        /// Current entity saved method.
        /// </summary>
        public static Action<ISession, VariationAsset> SavedMethod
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
        
        /// <summary>
        /// Add saved method.
        /// </summary>
        public static void AddSavedMethod(Action<ISession, VariationAsset> savedMethod)
        {
            VariationAsset.SavedMethod = ((Action<ISession, VariationAsset>)(System.Delegate.Combine(VariationAsset.SavedMethod, savedMethod)));
        }
        
        /// <summary>
        /// Remove saved method.
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, VariationAsset> savedMethod)
        {
            VariationAsset.SavedMethod = ((Action<ISession, VariationAsset>)(System.Delegate.Remove(VariationAsset.SavedMethod, savedMethod)));
        }


        /// <summary>
        /// Invokes registered methods after an element has been updated.
        /// </summary>
        /// <param name="propertyName">Name of the property that has been updated to fire the event.</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // The type-specific updated callbacks run before the base ones.
            if (UpdatedMethod != null)
                UpdatedMethod(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }

    }
}
