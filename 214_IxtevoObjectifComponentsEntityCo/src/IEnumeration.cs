/*
 * Models an enumeration type in a persisted model whose related objects may arrive as NHibernate
 * proxies. Static multicast delegates for validation, save, delete and update are shared by every
 * instance; they are registered through the Add/Remove methods and fired from the lifecycle
 * overrides and InvokeUpdatedMethods. The AccessType and Specifiers setters refresh the timestamp
 * only when the value actually changes. The Note setter stores RTF and keeps a plain-text copy.
 * The two parent properties both read and write the single inherited Owner; each getter returns
 * null when the owner is of the other kind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Linq;
using NHibernate.Proxy;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    ///     Representation of a package enumeration.
    /// </summary>
    [SemanticEntityName("Enumeration")]
    [AllowedCopyMoveAction(RiaFramework.RiaEntityAttributes.CopyMoveAction.Move, false)]
    public class IEnumeration : IType
    {
        private string _note;
        private IList<IEnumerationValue> _enumerationValues = new List<IEnumerationValue>();
        private static Func<IEnumeration, ISession, String> _validationMethod;
        /// <summary>
        /// new Guid() equals Guid.Empty, so a fresh instance has no design-time id until OnSave
        /// assigns one or MddId is set explicitly.
        /// </summary>
        private Guid _mddId = new Guid();
        private AccessRight _accessType;
        private Int64 _specifiers;

        /// <summary>
        /// Gets or sets the note defined for this enumeration.
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual string Note
        {
            get
            {
                return _note;
            }

            set
            {
                _note = value;
                // Every assignment recomputes the plain-text copy, even when the value is
                // unchanged, and this setter does not call SetTimeStamp.
                NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        /// <summary>
        /// Gets the a list of the Enumeration Values for this enumeration
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IEnumerationValue> EnumerationValues
        {
            get
            {
                // A new list is built on each read, so the returned collection is a snapshot:
                // later changes to OwnedElements do not show in it. If OwnedElements is null, the
                // result is empty.
                IList<IEnumerationValue> enumerationValues = new List<IEnumerationValue>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in this.OwnedElements)
                    {
                        // Only owned elements that are IEnumerationValue are kept, in their
                        // OwnedElements order; other owned kinds are skipped.
                        IEnumerationValue ownedElement = element as IEnumerationValue;
                        if (
                        ownedElement != null &&
                        true)
                        {
                            enumerationValues.Add(ownedElement);
                        }
                    }
                }

                return new ReadOnlyCollection<IEnumerationValue>(enumerationValues);
            }
        }

        /// <summary>
        /// Gets the validation method for the enumeration.
        /// </summary>
        public static Func<IEnumeration, ISession, String> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }

            private set
            {
                // The setter is private, so only the Add/Remove methods change the hook. Each call
                // swaps in a whole new delegate reference rather than mutating the existing one.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        ///     This method is called when the object is loaded.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        ///     This method is called after the object is saved.
        /// </summary>
        protected override void OnSave()
        {
            // The base save runs first, then the id is filled in, then the hooks run, so saved
            // hooks always see a non-empty MddId.
            base.OnSave();
            // MDDId must always have a value.
            if (_mddId == Guid.Empty)
            {
                _mddId = Guid.NewGuid();
            }

            // Copying to a local means the hook cannot become null between the check and the call
            // if another thread removes the last registration.
            var savedMethod = IEnumeration.SavedMethod;
            if (savedMethod != null)
            {
                savedMethod(_session, this);
            }
        }

        /// <summary>
        ///     This method is called after the object is updated.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        ///     This method is called after the object is deleted.
        /// </summary>
        protected override void OnDelete()
        {
            // Deleted hooks run first, while the parent link and base state are still intact,
            // before base.OnDelete tears anything down.
            var deletedMethod = IEnumeration.DeletedMethod;
            if (deletedMethod != null)
            {
                deletedMethod(_session, this);
            }

            // ParentAsClass yields null when the owner is a package, so only a class owner gets
            // its timestamp refreshed. Each getter call may query the session again.
            if (ParentAsClass != null)
            {
                ParentAsClass.SetTimeStamp();
            }

            base.OnDelete();
        }

        /// <summary>
        ///     Validates that the specified entity is in a legal state related to the meta model definition.
        ///     E.g. that a string property has proper string length and textpattern constraints.
        ///     Throws <see cref="ValidationFailure"/> if invalid.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            // Call the validation method that is defined.
            if (IEnumeration.ValidationMethod != null)
            {
                String validationMessage = String.Empty;

                // Walking the invocation list calls each validator separately; invoking a
                // multicast Func directly would return only the last validator's string.
                foreach (Func<IEnumeration, ISession, String> func in IEnumeration.ValidationMethod.GetInvocationList().Cast<Func<IEnumeration, ISession, String>>())
                {
                    String funcValidationString = func.Invoke(this, _session);
                    // A newline is added only when both the accumulated text and the new result
                    // are non-empty. Example: results "A", "", "B" give "A", then "A", then "A" +
                    // newline + "B". Results "", "B" give just "B".
                    validationMessage += (String.IsNullOrEmpty(validationMessage) || String.IsNullOrEmpty(funcValidationString) ? "" : Environment.NewLine) + funcValidationString;
                }
                if (!String.IsNullOrEmpty(validationMessage))
                {
                    // All validators run before anything is thrown, so one exception carries every
                    // non-empty message.
                    throw new ValidationFailure(validationMessage);
                }
            }
        }

        /// <summary>
        /// Gets or sets the parent of this enumeration.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage ParentAsPackage
        {
            set
            {
                // If the owner is already this value, the setter returns without reassigning
                // Owner.
                if (this.Owner != null && this.Owner.Equals(value))
                {
                    return;
                }

                // Set the owner.
                this.Owner = value;
            }
            get
            {
                IElement owner = this.InternalGetOwner();
                // When the stored owner is a proxy and a session exists, the owner is reloaded by
                // Id as an IPackage and then unproxied, so the caller gets the real
                // implementation. Without a session, the proxy itself is cast.
                if (owner is INHibernateProxy && _session != null)
                {
                    owner = _session.Get<IPackage>(owner.Id);
                    if (owner != null)
                    {
                        owner = _session.GetSessionImplementation().PersistenceContext.Unproxy(owner) as IElement;
                    }
                }
                // The result is null when the owner is not a package, for example when it is a
                // class, or when the session lookup finds nothing.
                return owner as IPackage;
            }
        }


        /// <summary>
        /// Gets or sets the parent of this enumeration.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IClass ParentAsClass
        {
            set
            {
                if (this.Owner != null && this.Owner.Equals(value))
                {
                    return;
                }

                // Set the owner.
                this.Owner = value;
            }
            get
            {
                IElement owner = this.InternalGetOwner();
                if (owner is INHibernateProxy && _session != null)
                {
                    // This mirrors ParentAsPackage but loads and casts to IClass, so at most one
                    // of the two parent getters returns non-null.
                    owner = _session.Get<IClass>(owner.Id);
                    if (owner != null)
                    {
                        owner = _session.GetSessionImplementation().PersistenceContext.Unproxy(owner) as IElement;
                    }
                }
                return owner as IClass;
            }
        }

        /// <summary>
        /// Gets or sets the design time id of this enumeration.
        /// </summary>
        public virtual Guid MddId
        {
            get
            {                
                return _mddId;
            }
            set
            {
                // Unlike the other setters, assigning MddId never refreshes the timestamp.
                _mddId = value;
            }
        }



        /// <summary>
        /// The member access type. 
        /// </summary>
        public virtual AccessRight AccessType
        {
            get
            {
                return _accessType;
            }
            set
            {
                if (_accessType != value)
                {
                    _accessType = value;
                    SetTimeStamp();
                }
            }
        }

        /// <summary>
        /// Gets or sets the specifiers of this element. The specifiers are designed
        /// time.
        /// </summary>
        public virtual Int64 Specifiers
        {
            get
            {
                return _specifiers;
            }
            set
            {
                // The timestamp is refreshed only on a real change, so reassigning the same flags
                // leaves it untouched.
                if (_specifiers != value)
                {
                    _specifiers = value;
                    SetTimeStamp();
                }
            }
        }

        /// <summary>
        /// Adds a Validation method.
        /// </summary>
        public static void AddValidationMethod(Func<IEnumeration, ISession, String> validationMethod)
        {
            // Delegate.Combine with a null current value returns the new delegate alone. Adding
            // the same method twice makes it run twice during Validate.
            IEnumeration.ValidationMethod = (Func<IEnumeration, ISession, String>)Delegate.Combine(IEnumeration.ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes Validation method.
        /// </summary>
        public static void RemoveValidationMethod(Func<IEnumeration, ISession, String> validationMethod)
        {
            // Delegate.Remove drops the last matching registration. Removing the only one leaves
            // null, and Validate then skips custom validation.
            IEnumeration.ValidationMethod = (Func<IEnumeration, ISession, String>)Delegate.Remove(IEnumeration.ValidationMethod, validationMethod);
        }

        private static Action<ISession, IEnumeration> _deletedMethod;

        public static Action<ISession, IEnumeration> DeletedMethod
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

        public static void AddDeletedMethod(Action<ISession, IEnumeration> deletedMethod)
        {
            // The multicast is rebuilt and stored through the private setter; OnDelete invokes
            // every registered handler in registration order.
            IEnumeration.DeletedMethod = (Action<ISession, IEnumeration>)Delegate.Combine(IEnumeration.DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, IEnumeration> deletedMethod)
        {
            IEnumeration.DeletedMethod = (Action<ISession, IEnumeration>)Delegate.Remove(IEnumeration.DeletedMethod, deletedMethod);
        }

        private static Action<ISession, IEnumeration, string> _updatedMethod;

        public static Action<ISession, IEnumeration, string> UpdatedMethod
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

        public static void AddUpdatedMethod(Action<ISession, IEnumeration, string> updatedMethod)
        {
            // Updated hooks receive the property name passed to InvokeUpdatedMethods.
            IEnumeration.UpdatedMethod = (Action<ISession, IEnumeration, string>)Delegate.Combine(IEnumeration.UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, IEnumeration, string> updatedMethod)
        {
            IEnumeration.UpdatedMethod = (Action<ISession, IEnumeration, string>)Delegate.Remove(IEnumeration.UpdatedMethod, updatedMethod);
        }

        private static Action<ISession, IEnumeration> _savedMethod;

        public static Action<ISession, IEnumeration> SavedMethod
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

        public static void AddSavedMethod(Action<ISession, IEnumeration> savedMethod)
        {
            // Saved hooks are invoked from OnSave after MddId has been ensured.
            IEnumeration.SavedMethod = (Action<ISession, IEnumeration>)Delegate.Combine(IEnumeration.SavedMethod, savedMethod);
        }

        /// <summary>
        /// Plain text of the note, used for queries.
        /// </summary>
        private string _noteAsPlainText;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string NoteAsPlainText
        {
            get
            {
                return _noteAsPlainText;
            }
            protected set
            {
                // The setter is protected, so outside code cannot write this field; within the
                // shown code it is set only through Note.
                _noteAsPlainText = value;
            }
        }

        public static void RemoveSavedMethod(Action<ISession, IEnumeration> savedMethod)
        {
            // This removes the last matching saved hook; when none remain, OnSave skips the call.
            IEnumeration.SavedMethod = (Action<ISession, IEnumeration>)Delegate.Remove(IEnumeration.SavedMethod, savedMethod);
        }


        /// <summary>
        /// Forces update method invocations
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {

            var updatedMethod = IEnumeration.UpdatedMethod;
            if (updatedMethod != null)
            {
                // Type-specific update hooks run before the base class's update handling.
                updatedMethod(_session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);


        }

    }
}
