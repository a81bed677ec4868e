namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using System;
    using System.Runtime.CompilerServices;
    using System.ComponentModel.DataAnnotations;
    using NHibernate;
    using NHibernate.Classic;
    
    /// <summary>
    /// A variation owned by a VariationPoint. Its assigned and consumed assets are the
    /// VariationAsset and VariationConfiguration entries in Clients. Its callbacks are static, so
    /// they are shared by every Variation in the process.
    /// </summary>
    [SemanticEntityName("Variation")]
    [GuaranteedAcceessKind(AccessKind.Read)]
    public class Variation : IElement
    {
        
        /// <summary>
        /// Current entity validation method.
        /// </summary>
        private static Func<Variation, ISession, string> _validationMethod;
        
        /// <summary>
        /// Current entity validation method.
        /// </summary>
        public static Func<Variation, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Replaces the whole delegate in a single reference write. Delegates are
                // immutable, so a reader sees either the old invocation list or the new one.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        /// <summary>
        /// Add validation method.
        /// </summary>
        public static void AddValidationMethod(Func<Variation, ISession, string> validationMethod)
        {
            // Combine appends, so validators run in the order they were added. A null argument
            // changes nothing, and a delegate added twice runs twice.
            Variation.ValidationMethod = ((Func<Variation, ISession, string>)(System.Delegate.Combine(Variation.ValidationMethod, validationMethod)));
        }
        
        /// <summary>
        /// Remove validation method.
        /// </summary>
        public static void RemoveValidationMethod(Func<Variation, ISession, string> validationMethod)
        {
            // Only the last matching occurrence is removed. An unknown delegate leaves the list
            // unchanged, and removing the last entry leaves null.
            Variation.ValidationMethod = ((Func<Variation, ISession, string>)(System.Delegate.Remove(Variation.ValidationMethod, validationMethod)));
        }

        private static Action<ISession, Variation> _deletedMethod;

        private static Action<ISession, Variation, string> _updatedMethod;

        private static Action<ISession, Variation> _savedMethod;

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
            // Runs after base.OnSave. An exception in one callback skips the callbacks registered
            // after it.
            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        /// <summary>
        /// Occurs when element has updated successfully
        /// </summary>
        protected override void OnUpdate()
        {
            // Updated callbacks are raised from InvokeUpdatedMethods, not here.
            base.OnUpdate();
        }

        /// <summary>
        /// Occurs when element has been deleted successfully
        /// </summary>
        protected override void OnDelete()
        {
            // Deleted callbacks run before base.OnDelete. A throwing callback prevents
            // base.OnDelete from running.
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
            base.OnDelete();
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
            // If base validation throws, the registered validators are not called.
            base.Validate();
            if(ValidationMethod != null)
            {
                string validationResult = string.Empty;
                // Each validator is called separately, because invoking the multicast delegate
                // would keep only the last return value. Non-empty messages are joined with
                // Environment.NewLine, for example "X", "" and "Y" give "X" + NewLine + "Y".
                foreach (Func<Variation, ISession, string> validation in ValidationMethod.GetInvocationList().Cast<Func<Variation, ISession, string>>())
                {
                    string message = validation(this, _session);
                    if (!string.IsNullOrEmpty(message))
                        validationResult = validationResult + (string.IsNullOrEmpty(validationResult) ? "" : System.Environment.NewLine) + message;
                }
                
                // One ValidationFailure carries every collected message. It is thrown only when at
                // least one message is non-empty.
                if (!string.IsNullOrEmpty(validationResult))
                    throw new ValidationFailure(validationResult);
            }
        }

        /// <summary>
        /// Property to access the owning variation point of the element.
        /// </summary>
        /// Needs to cast the Owner to VariationPoint because the getter is accessed too early in the
        /// NHibernate life cycle. (Bug #16251)
        [SubsetsAttribute(typeof(IElement), @"Owner")]
        public virtual VariationPoint VariationPoint
        {
            get
            {
                IElement element = this.InternalGetOwner();
                // A lazily loaded owner may be a proxy of the base type that the as-cast below
                // would reject. Loading it by Id through the session and unproxying returns the
                // concrete VariationPoint. With no session the proxy is kept.
                if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    element = _session.Get<VariationPoint> (element.Id);
                    // Get returns null when no row has that Id, and the property then returns
                    // null.
                    if (element != null)
                    {
                        element = (VariationPoint)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                // Returns null when the owner is not a VariationPoint.
                return element as VariationPoint;
            }
            set
            {
                // Writes Owner only when it changes. A null value clears an existing owner.
                if ((this.Owner == null) || (this.Owner.Equals(value) == false))
                    this.Owner = value;
            }
        }
        
        /// <summary>
        /// Property to access assigned assets.
        /// </summary>
        /// Needs to cast the Clients to IDependsRelationship because the getter is accessed too early in the
        /// NHibernate life cycle. (Bug #16251)
        [SubsetsAttribute(typeof(IElement), @"Clients")]
        public virtual ReadOnlyCollection<VariationAsset> AssignedAssets
        {
            get
            {
                // A new list is built per read. A null Clients gives an empty collection, not
                // null.
                IList<VariationAsset> result = new List<VariationAsset>();
                
                if (Clients != null)
                {
                    // The foreach casts every client to IDependsRelationship, so a client of
                    // another type throws InvalidCastException. Clients that are not
                    // VariationAsset are skipped.
                    foreach (IDependsRelationship item in Clients)
                    {
                        VariationAsset currentItem = item as VariationAsset;
                        bool continueAddingItem = true;
                        if ((currentItem != null) && continueAddingItem)
                        {
                            result.Add(currentItem);
                        }
                    }
                }
                
                return new ReadOnlyCollection<VariationAsset>(result);
            }
        }
        
        /// <summary>
        /// Property to access the consumed assets.
        /// </summary>
        /// Needs to cast the Clients to IDependsRelationship because the getter is accessed too early in the
        /// NHibernate life cycle. (Bug #16251)
        [SubsetsAttribute(typeof(IElement), @"Clients")]
        public virtual ReadOnlyCollection<VariationConfiguration> ConsumedAssets
        {
            get
            {
                IList<VariationConfiguration> result = new List<VariationConfiguration>();
                
                if (Clients != null)
                {
                    // Reads the same Clients as AssignedAssets. Only the VariationConfiguration
                    // entries are kept, so each entry appears in at most one of the two views.
                    foreach (IDependsRelationship item in Clients)
                    {
                        VariationConfiguration currentItem = item as VariationConfiguration;
                        bool continueAddingItem = true;
                        if ((currentItem != null) && continueAddingItem)
                        {
                            result.Add(currentItem);
                        }
                    }
                }
                
                return new ReadOnlyCollection<VariationConfiguration>(result);
            }
        }

        /// <summary>
        /// Current entity deleted method.
        /// </summary>
        public static Action<ISession, Variation> DeletedMethod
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
        public static void AddDeletedMethod(Action<ISession, Variation> deletedMethod)
        {
            Variation.DeletedMethod = ((Action<ISession, Variation>)(System.Delegate.Combine(Variation.DeletedMethod, deletedMethod)));
        }
        
        /// <summary>
        /// Remove deleted method.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, Variation> deletedMethod)
        {
            Variation.DeletedMethod = ((Action<ISession, Variation>)(System.Delegate.Remove(Variation.DeletedMethod, deletedMethod)));
        }


        /// <summary>
        /// Current entity updated method.
        /// </summary>
        public static Action<ISession, Variation, string> UpdatedMethod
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
        public static void AddUpdatedMethod(Action<ISession, Variation, string> updatedMethod)
        {
            Variation.UpdatedMethod = ((Action<ISession, Variation, string>)(System.Delegate.Combine(Variation.UpdatedMethod, updatedMethod)));
        }
        
        /// <summary>
        /// Remove updated method.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, Variation, string> updatedMethod)
        {
            Variation.UpdatedMethod = ((Action<ISession, Variation, string>)(System.Delegate.Remove(Variation.UpdatedMethod, updatedMethod)));
        }


        /// <summary>
        /// Current entity saved method.
        /// </summary>
        public static Action<ISession, Variation> SavedMethod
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
        public static void AddSavedMethod(Action<ISession, Variation> savedMethod)
        {
            Variation.SavedMethod = ((Action<ISession, Variation>)(System.Delegate.Combine(Variation.SavedMethod, savedMethod)));
        }
        
        /// <summary>
        /// Remove saved method.
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, Variation> savedMethod)
        {
            Variation.SavedMethod = ((Action<ISession, Variation>)(System.Delegate.Remove(Variation.SavedMethod, savedMethod)));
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
