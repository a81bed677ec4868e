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
    /// A dependency that links an element, held as ClientElement, to a Variation, held as
    /// ServerElement. Its callbacks are static, so they are shared by every VariationConfiguration
    /// in the process.
    /// </summary>
    [SemanticEntityName("VariationConfiguration")]
    [GuaranteedAcceessKind(AccessKind.Read)]
    public class VariationConfiguration : IDependsRelationship
    {
        
        /// <summary>
        /// Current entity validation method.
        /// </summary>
        private static Func<VariationConfiguration, ISession, string> _validationMethod;
        
        /// <summary>
        /// Current entity validation method.
        /// </summary>
        public static Func<VariationConfiguration, ISession, string> ValidationMethod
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
        public static void AddValidationMethod(Func<VariationConfiguration, ISession, string> validationMethod)
        {
            // Combine appends, so validators run in the order they were added. Adding null changes
            // nothing, and adding the same delegate twice makes it run twice.
            VariationConfiguration.ValidationMethod = ((Func<VariationConfiguration, ISession, string>)(System.Delegate.Combine(VariationConfiguration.ValidationMethod, validationMethod)));
        }
        
        /// <summary>
        /// Remove validation method.
        /// </summary>
        public static void RemoveValidationMethod(Func<VariationConfiguration, ISession, string> validationMethod)
        {
            // Removes only the last matching occurrence. Removing an unknown delegate changes
            // nothing, and removing the only entry sets the property to null.
            VariationConfiguration.ValidationMethod = ((Func<VariationConfiguration, ISession, string>)(System.Delegate.Remove(VariationConfiguration.ValidationMethod, validationMethod)));
        }

        private static Action<ISession, VariationConfiguration> _deletedMethod;

        private static Action<ISession, VariationConfiguration, string> _updatedMethod;

        private static Action<ISession, VariationConfiguration> _savedMethod;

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
            // Runs after base.OnSave has returned. A throwing callback stops the callbacks
            // registered after it.
            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        /// <summary>
        /// Occurs when element has updated successfully
        /// </summary>
        protected override void OnUpdate()
        {
            // Updated callbacks are raised by InvokeUpdatedMethods, not in this hook.
            base.OnUpdate();
        }

        /// <summary>
        /// Occurs when element has been deleted successfully
        /// </summary>
        protected override void OnDelete()
        {
            // Deleted callbacks run before base.OnDelete. If one throws, base.OnDelete is not
            // reached.
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
            base.OnDelete();
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
            // Base validation runs first, and if it throws, no registered validator is called.
            base.Validate();
            if(ValidationMethod != null)
            {
                string validationResult = string.Empty;
                // Each validator is called on its own, because invoking the multicast delegate
                // would keep only the last message. Non-empty results are joined with
                // Environment.NewLine, for example "P", null and "Q" give "P" + NewLine + "Q".
                foreach (Func<VariationConfiguration, ISession, string> validation in ValidationMethod.GetInvocationList().Cast<Func<VariationConfiguration, ISession, string>>())
                {
                    string message = validation(this, _session);
                    if (!string.IsNullOrEmpty(message))
                        validationResult = validationResult + (string.IsNullOrEmpty(validationResult) ? "" : System.Environment.NewLine) + message;
                }
                
                // One ValidationFailure reports every message. It is thrown only when some
                // validator returned text.
                if (!string.IsNullOrEmpty(validationResult))
                    throw new ValidationFailure(validationResult);
            }
        }

        /// <summary>
        /// Property to access the linked element of this dependency with subsets defined in Enterprise Architect
        /// </summary>
        /// Needs to cast the ClientElement to IElement because the getter is accessed too early in the
        /// NHibernate life cycle. (Bug #16251)
        [SubsetsAttribute(typeof(IDependsRelationship), @"ClientElement")]
        public virtual IElement Element
        {
            get
            {
                IElement element = this.InternalGetClientElement();
                // A lazily loaded client may be a proxy. With a session it is reloaded by Id and
                // unproxied to the concrete instance. Without a session the proxy is returned.
                if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    element = _session.Get<IElement> (element.Id);
                    // Get returns null when no row has that Id, so Element is then null.
                    if (element != null)
                    {
                        element = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                // No type filter is applied; any element type is returned as it is.
                return element;
            }
            set
            {
                // Writes ClientElement only when it changes. A null value clears the link.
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
                // Reloads a proxied server element so that the as-cast below sees the concrete
                // Variation and not a base-type proxy.
                if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    element = _session.Get<Variation> (element.Id);
                    if (element != null)
                    {
                        element = (Variation)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                // Returns null when the server element is not a Variation or no row with its Id
                // exists.
                return element as Variation;
            }
            set
            {
                // Writes ServerElement only when it changes. A null value clears the link.
                if ((this.ServerElement == null) || (this.ServerElement.Equals(value) == false))
                    this.ServerElement = value;
            }
        }

        /// <summary>
        /// Gets the linked element of this dependency as the given type.
        /// </summary>
        public virtual T GetElementAs<T>()
        {
            IElement element = this.InternalGetClientElement();
            object pak = element;
            // Loads by Id as T, so a base-type proxy does not fail the is-check below. Without a
            // session the proxy itself is tested against T.
            if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
            {
                pak = _session.Get<T> (element.Id);
                if (pak != null)
                {
                    pak = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(pak);
                }
            }
            // Returns default(T), null for reference types, when the client element is not a T.
            // For example, GetElementAs<Variation>() on a client of another type returns null.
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
                // A proxied owner is reloaded and unproxied only when a session exists, otherwise
                // the proxy is returned.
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
            // Same resolution as GetElementAs, but applied to the owner.
            if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
            {
                pak = _session.Get<T> (element.Id);
                if (pak != null)
                {
                    pak = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(pak);
                }
            }
            // Returns default(T) when the owner is null or not a T.
            if (pak is T)
            {
                return (T)pak;
            }
            
            return default(T);
        }

        /// <summary>
        /// Current entity deleted method.
        /// </summary>
        public static Action<ISession, VariationConfiguration> DeletedMethod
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
        public static void AddDeletedMethod(Action<ISession, VariationConfiguration> deletedMethod)
        {
            VariationConfiguration.DeletedMethod = ((Action<ISession, VariationConfiguration>)(System.Delegate.Combine(VariationConfiguration.DeletedMethod, deletedMethod)));
        }
        
        /// <summary>
        /// Remove deleted method.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, VariationConfiguration> deletedMethod)
        {
            VariationConfiguration.DeletedMethod = ((Action<ISession, VariationConfiguration>)(System.Delegate.Remove(VariationConfiguration.DeletedMethod, deletedMethod)));
        }


        /// <summary>
        /// Current entity updated method.
        /// </summary>
        public static Action<ISession, VariationConfiguration, string> UpdatedMethod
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
        public static void AddUpdatedMethod(Action<ISession, VariationConfiguration, string> updatedMethod)
        {
            VariationConfiguration.UpdatedMethod = ((Action<ISession, VariationConfiguration, string>)(System.Delegate.Combine(VariationConfiguration.UpdatedMethod, updatedMethod)));
        }
        
        /// <summary>
        /// Remove updated method.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, VariationConfiguration, string> updatedMethod)
        {
            VariationConfiguration.UpdatedMethod = ((Action<ISession, VariationConfiguration, string>)(System.Delegate.Remove(VariationConfiguration.UpdatedMethod, updatedMethod)));
        }


        /// <summary>
        /// Current entity saved method.
        /// </summary>
        public static Action<ISession, VariationConfiguration> SavedMethod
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
        public static void AddSavedMethod(Action<ISession, VariationConfiguration> savedMethod)
        {
            VariationConfiguration.SavedMethod = ((Action<ISession, VariationConfiguration>)(System.Delegate.Combine(VariationConfiguration.SavedMethod, savedMethod)));
        }
        
        /// <summary>
        /// Remove saved method.
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, VariationConfiguration> savedMethod)
        {
            VariationConfiguration.SavedMethod = ((Action<ISession, VariationConfiguration>)(System.Delegate.Remove(VariationConfiguration.SavedMethod, savedMethod)));
        }


        /// <summary>
        /// Invokes registered methods after an element has been updated.
        /// </summary>
        /// <param name="propertyName">Name of the property that has been updated to fire the event.</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // The type-specific updated callbacks run before the base ones, and both get the same
            // property name.
            if (UpdatedMethod != null)
                UpdatedMethod(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }

    }
}
