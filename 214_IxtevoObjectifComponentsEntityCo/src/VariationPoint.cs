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
    /// A variation point entity. Its validation, saved, deleted and updated callbacks are static.
    /// One registration therefore applies to every VariationPoint in the process and stays until it
    /// is removed.
    /// </summary>
    [SemanticEntityName("VariationPoint")]
    [GuaranteedAcceessKind(AccessKind.Read)]
    [AllowedCopyMoveAction(CopyMoveAction.Copy, false)]
    public class VariationPoint : IElement
    {
        
        /// <summary>
        /// Current entity validation method.
        /// </summary>
        private static Func<VariationPoint, ISession, string> _validationMethod;
        
        /// <summary>
        /// Current entity validation method.
        /// </summary>
        public static Func<VariationPoint, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Replaces the whole delegate in a single reference write. Delegates are
                // immutable, so a reader holds either the old invocation list or the new one.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        /// <summary>
        /// Add validation method.
        /// </summary>
        public static void AddValidationMethod(Func<VariationPoint, ISession, string> validationMethod)
        {
            // Combine appends to the end of the invocation list, so validators run in registration
            // order. Adding null leaves the list unchanged. Adding the same delegate twice makes
            // it run twice.
            VariationPoint.ValidationMethod = ((Func<VariationPoint, ISession, string>)(System.Delegate.Combine(VariationPoint.ValidationMethod, validationMethod)));
        }
        
        /// <summary>
        /// Remove validation method.
        /// </summary>
        public static void RemoveValidationMethod(Func<VariationPoint, ISession, string> validationMethod)
        {
            // Remove drops only the last matching occurrence. A delegate that was never added
            // leaves the list as it was. Removing the only entry sets the property back to null.
            VariationPoint.ValidationMethod = ((Func<VariationPoint, ISession, string>)(System.Delegate.Remove(VariationPoint.ValidationMethod, validationMethod)));
        }

        private static Action<ISession, VariationPoint> _deletedMethod;

        private static Action<ISession, VariationPoint, string> _updatedMethod;

        private static Action<ISession, VariationPoint> _savedMethod;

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
            // Saved callbacks run only after base.OnSave has returned. If one callback throws, the
            // callbacks registered after it do not run.
            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        /// <summary>
        /// Occurs when element has updated successfully
        /// </summary>
        protected override void OnUpdate()
        {
            // Updated callbacks are not raised here. InvokeUpdatedMethods raises them and passes
            // the changed property name.
            base.OnUpdate();
        }

        /// <summary>
        /// Occurs when element has been deleted successfully
        /// </summary>
        protected override void OnDelete()
        {
            // Deleted callbacks run before base.OnDelete, so they see the entity before the base
            // deletion handling. If a callback throws, base.OnDelete is not reached.
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
            base.OnDelete();
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
            // Base validation runs first. If it throws, the registered validators are never
            // called.
            base.Validate();
            if(ValidationMethod != null)
            {
                string validationResult = string.Empty;
                // Each validator is invoked on its own, because calling the multicast delegate
                // directly would return only the last validator's message. Null or empty results
                // are skipped and the rest are joined with Environment.NewLine. For example, "A",
                // null and "B" give "A" + NewLine + "B".
                foreach (Func<VariationPoint, ISession, string> validation in ValidationMethod.GetInvocationList().Cast<Func<VariationPoint, ISession, string>>())
                {
                    string message = validation(this, _session);
                    if (!string.IsNullOrEmpty(message))
                        validationResult = validationResult + (string.IsNullOrEmpty(validationResult) ? "" : System.Environment.NewLine) + message;
                }
                
                // This throws only when at least one validator returned text, so all failures
                // arrive in one ValidationFailure. A validator that throws ends the loop, and the
                // messages gathered so far are lost.
                if (!string.IsNullOrEmpty(validationResult))
                    throw new ValidationFailure(validationResult);
            }
        }

        /// <summary>
        /// Property to access the variations of this variation point with subsets defined in Enterprise Architect
        /// </summary>
        [SubsetsAttribute(typeof(IElement), @"OwnedElements")]
        public virtual ReadOnlyCollection<Variation> Variations
        {
            get
            {
                // A new list is built on every read. The returned collection does not follow later
                // changes to OwnedElements.
                IList<Variation> result = new List<Variation>();
                
                if (OwnedElements != null)
                {
                    // Owned elements that are not a Variation are skipped. A null OwnedElements
                    // gives an empty collection, not null.
                    foreach (IElement item in OwnedElements)
                    {
                        Variation currentItem = item as Variation;
                        bool continueAddingItem = true;
                        if ((currentItem != null) && continueAddingItem)
                        {
                            result.Add(currentItem);
                        }
                    }
                }
                
                return new ReadOnlyCollection<Variation>(result);
            }
        }
        
        /// <summary>
        /// Property to access the owned package of the element.
        /// </summary>
        /// Needs to cast the Owner to IPackage because the getter is accessed too early in the
        /// NHibernate life cycle. (Bug #16251)
        [SubsetsAttribute(typeof(IElement), @"Owner")]
        public virtual IPackage Package
        {
            get
            {
                IElement element = this.InternalGetOwner();
                // A lazily loaded owner may be a proxy of the base type, which the as-cast below
                // would not recognise as IPackage. Loading it by Id and unproxying yields the real
                // instance. Without a session the proxy is used unchanged.
                if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    element = _session.Get<IPackage> (element.Id);
                    // Get returns null when no row has that Id, and the property then returns
                    // null.
                    if (element != null)
                    {
                        element = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                // Returns null when the owner is not an IPackage.
                return element as IPackage;
            }
            set
            {
                // Owner is written only when the value differs. Assigning null clears an existing
                // owner.
                if ((this.Owner == null) || (this.Owner.Equals(value) == false))
                    this.Owner = value;
            }
        }

        /// <summary>
        /// Current entity deleted method.
        /// </summary>
        public static Action<ISession, VariationPoint> DeletedMethod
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
        public static void AddDeletedMethod(Action<ISession, VariationPoint> deletedMethod)
        {
            VariationPoint.DeletedMethod = ((Action<ISession, VariationPoint>)(System.Delegate.Combine(VariationPoint.DeletedMethod, deletedMethod)));
        }
        
        /// <summary>
        /// Remove deleted method.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, VariationPoint> deletedMethod)
        {
            VariationPoint.DeletedMethod = ((Action<ISession, VariationPoint>)(System.Delegate.Remove(VariationPoint.DeletedMethod, deletedMethod)));
        }


        /// <summary>
        /// Current entity updated method.
        /// </summary>
        public static Action<ISession, VariationPoint, string> UpdatedMethod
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
        public static void AddUpdatedMethod(Action<ISession, VariationPoint, string> updatedMethod)
        {
            VariationPoint.UpdatedMethod = ((Action<ISession, VariationPoint, string>)(System.Delegate.Combine(VariationPoint.UpdatedMethod, updatedMethod)));
        }
        
        /// <summary>
        /// Remove updated method.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, VariationPoint, string> updatedMethod)
        {
            VariationPoint.UpdatedMethod = ((Action<ISession, VariationPoint, string>)(System.Delegate.Remove(VariationPoint.UpdatedMethod, updatedMethod)));
        }


        /// <summary>
        /// Current entity saved method.
        /// </summary>
        public static Action<ISession, VariationPoint> SavedMethod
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
        public static void AddSavedMethod(Action<ISession, VariationPoint> savedMethod)
        {
            VariationPoint.SavedMethod = ((Action<ISession, VariationPoint>)(System.Delegate.Combine(VariationPoint.SavedMethod, savedMethod)));
        }
        
        /// <summary>
        /// Remove saved method.
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, VariationPoint> savedMethod)
        {
            VariationPoint.SavedMethod = ((Action<ISession, VariationPoint>)(System.Delegate.Remove(VariationPoint.SavedMethod, savedMethod)));
        }


        /// <summary>
        /// Invokes registered methods after an element has been updated.
        /// </summary>
        /// <param name="propertyName">Name of the property that has been updated to fire the event.</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // The type-specific updated callbacks run before the base ones, and both receive the
            // same property name.
            if (UpdatedMethod != null)
                UpdatedMethod(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }

    }
}
