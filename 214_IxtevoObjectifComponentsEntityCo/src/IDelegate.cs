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
    ///     Representation of a package delegate.
    /// </summary>
    [SemanticEntityName("Delegate")]
    public class IDelegate : IType
    {
        private string _note;
        private IType _returnType;
        private static Func<IDelegate, ISession, String> _validationMethod;
        /// <summary>
        /// new Guid() is Guid.Empty here; OnSave fills it in on the first save.
        /// </summary>
        private Guid _mddId = new Guid();
        private AccessRight _accessType;
        private Int64 _specifiers;

        /// <summary>
        /// Gets or sets the note defined for this delegate.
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
                // Kept in step with the note so queries can match plain text. This setter never
                // refreshes the timestamp.
                NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        /// <summary>
        /// Gets or sets the return type of this delegate
        /// </summary>
        public virtual IType ReturnType
        {
            get
            {
                // Check if the target is a proxy.
                INHibernateProxy proxy = _returnType as INHibernateProxy;
                // A plain entity, or null, is returned as it stands.
                if (proxy == null)
                {
                    return _returnType;
                }

                // If the proxy is uninitialized, first initialize it.
                ILazyInitializer init = proxy.HibernateLazyInitializer;
                if (init.IsUninitialized)
                {
                    // Needs an open owning session to load the return type.
                    init.Initialize();
                }

                // Returns the loaded object rather than the proxy, so callers can cast to the
                // concrete type.
                return init.GetImplementation() as IType;
            }
            set
            {
                // Changing the return type refreshes the timestamp.
                if (_returnType != value)
                {
                    _returnType = value;
                    SetTimeStamp();
                }
            }
        }

        /// <summary>
        /// Gets the validation method for the delegate.
        /// </summary>
        public static Func<IDelegate, ISession, String> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }

            private set
            {
                // Only the swap is atomic; Add/Remove can still lose a registration when two run
                // at once.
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
            base.OnSave();
            // MDDId must always have a value.
            if (_mddId == Guid.Empty)
            {
                // Generated once only; a non-empty id is kept on later saves.
                _mddId = Guid.NewGuid();
            }

            // Read once into a local so a handler removed at the same time cannot cause a null
            // call.
            var savedMethod = IDelegate.SavedMethod;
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
            // Handlers run before ReturnType is cleared and before the base delete, so they still
            // see the full state.
            var deletedMethod = IDelegate.DeletedMethod;
            if (deletedMethod != null)
            {
                deletedMethod(_session, this);
            }

            if (ParentAsClass != null)
            {
                // Only a class owner is marked as changed; a package owner is not touched here.
                ParentAsClass.SetTimeStamp();
            }

            // The return type reference is dropped before the base delete runs.
            this.ReturnType = null;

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
            if (IDelegate.ValidationMethod != null)
            {
                String validationMessage = String.Empty;

                // Each handler is called separately so that every message is gathered; a multicast
                // call would keep only the last result.
                foreach (Func<IDelegate, ISession, String> func in IDelegate.ValidationMethod.GetInvocationList().Cast<Func<IDelegate, ISession, String>>())
                {
                    String funcValidationString = func.Invoke(this, _session);
                    // Messages are joined with a newline only between two non-empty parts. For
                    // example, "A", "" and "B" give "A\nB".
                    validationMessage += (String.IsNullOrEmpty(validationMessage) || String.IsNullOrEmpty(funcValidationString) ? "" : Environment.NewLine) + funcValidationString;
                }
                if (!String.IsNullOrEmpty(validationMessage))
                {
                    throw new ValidationFailure(validationMessage);
                }
            }
        }

        /// <summary>
        /// Gets the a list of the Parameters for this delegate
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IParameter> Parameters
        {
            get
            {
                // A new snapshot is built on each call; later changes to the owned elements do not
                // show up in a list already returned.
                IList<IParameter> parameters = new List<IParameter>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in this.OwnedElements)
                    {
                        IParameter ownedElement = element as IParameter;
                        // Only owned elements of type parameter are kept, in their owned-element
                        // order.
                        if (
                        ownedElement != null &&
                        true)
                        {
                            parameters.Add(ownedElement);
                        }
                    }
                }

                return new ReadOnlyCollection<IParameter>(parameters);
            }
        }

        /// <summary>
        /// Gets or sets the parent of this delegate.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage ParentAsPackage
        {
            set
            {
                // Setting the same owner again is a no-op; null clears the owner.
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
                    // A proxy is loaded and unwrapped so the package type check matches the real
                    // type. Without a session, a proxy is cast as it stands.
                    owner = _session.Get<IPackage>(owner.Id);
                    if (owner != null)
                    {
                        owner = _session.GetSessionImplementation().PersistenceContext.Unproxy(owner) as IElement;
                    }
                }
                // Null when the owner is a class and not a package. Both parent properties share
                // the same Owner, so at most one of them is non-null.
                return owner as IPackage;
            }
        }

        /// <summary>
        /// Gets or sets the parent of this delegate.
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
                    // Same unwrapping as ParentAsPackage, but the owner is loaded as a class.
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
        /// Gets or sets the design time id of this delegate.
        /// </summary>
        public virtual Guid MddId
        {
            get
            {                
                return _mddId;
            }
            set
            {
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
        public static void AddValidationMethod(Func<IDelegate, ISession, String> validationMethod)
        {
            // Adding the same handler twice makes it run twice.
            IDelegate.ValidationMethod = (Func<IDelegate, ISession, String>)Delegate.Combine(IDelegate.ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes Validation method.
        /// </summary>
        public static void RemoveValidationMethod(Func<IDelegate, ISession, String> validationMethod)
        {
            // Removes the last occurrence only; an empty chain becomes null.
            IDelegate.ValidationMethod = (Func<IDelegate, ISession, String>)Delegate.Remove(IDelegate.ValidationMethod, validationMethod);
        }

        private static Action<ISession, IDelegate> _deletedMethod;

        public static Action<ISession, IDelegate> DeletedMethod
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

        public static void AddDeletedMethod(Action<ISession, IDelegate> deletedMethod)
        {
            IDelegate.DeletedMethod = (Action<ISession, IDelegate>)Delegate.Combine(IDelegate.DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, IDelegate> deletedMethod)
        {
            IDelegate.DeletedMethod = (Action<ISession, IDelegate>)Delegate.Remove(IDelegate.DeletedMethod, deletedMethod);
        }

        private static Action<ISession, IDelegate, string> _updatedMethod;

        public static Action<ISession, IDelegate, string> UpdatedMethod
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

        public static void AddUpdatedMethod(Action<ISession, IDelegate, string> updatedMethod)
        {
            IDelegate.UpdatedMethod = (Action<ISession, IDelegate, string>)Delegate.Combine(IDelegate.UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, IDelegate, string> updatedMethod)
        {
            IDelegate.UpdatedMethod = (Action<ISession, IDelegate, string>)Delegate.Remove(IDelegate.UpdatedMethod, updatedMethod);
        }

        private static Action<ISession, IDelegate> _savedMethod;

        public static Action<ISession, IDelegate> SavedMethod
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

        public static void AddSavedMethod(Action<ISession, IDelegate> savedMethod)
        {
            IDelegate.SavedMethod = (Action<ISession, IDelegate>)Delegate.Combine(IDelegate.SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, IDelegate> savedMethod)
        {
            IDelegate.SavedMethod = (Action<ISession, IDelegate>)Delegate.Remove(IDelegate.SavedMethod, savedMethod);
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
                _noteAsPlainText = value;
            }
        }


        /// <summary>
        /// Forces update method invocations
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {

            var updatedMethod = IDelegate.UpdatedMethod;
            if (updatedMethod != null)
            {
                // This type's handlers run before the base class handlers.
                updatedMethod(_session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);


        }

    }
}
