using System;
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
    /// Representation of a class event.
    /// </summary>
    [SemanticEntityName("ClassEvent")]
    public class IClassEvent : IElement
    {
        /// <summary>
        /// Set through TechnicalName so that a real change also refreshes the timestamp; assigning
        /// the same value leaves it untouched.
        /// </summary>
        private string _technicalName;
        private string _note;
        private Boolean _hasAddRemoveCode;
        private IType _type;
        /// <summary>
        /// Shared by every class event in the process; it holds a multicast chain of checks added
        /// with AddValidationMethod.
        /// </summary>
        private static Func<IClassEvent, ISession, String> _validationMethod;
        /// <summary>
        /// new Guid() is Guid.Empty here; OnSave replaces it with a fresh id the first time the
        /// entity is saved.
        /// </summary>
        private Guid _mddId = new Guid();
        private AccessRight _accessType;
        private Int64 _specifiers;

        /// <summary>
        /// Gets or sets the technical name of this class event.
        /// </summary>
        public virtual string TechnicalName
        {
            get
            {
                return _technicalName;
            }
            set
            {
                if (_technicalName != value)
                {
                    _technicalName = value;
                    SetTimeStamp();
                }
            }
        }


        /// <summary>
        /// Gets or sets the note defined for this class event.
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
                // Kept in step with the note on every assignment so that queries can search plain
                // text without parsing RTF. Unlike the other setters, this one never refreshes the
                // timestamp.
                NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        /// <summary>
        /// Gets or sets if this class event has an accessor that have
        /// add/remove code.
        /// </summary>
        public virtual bool HasAddRemoveCode
        {
            get
            {
                return _hasAddRemoveCode;
            }
            set
            {
                if (_hasAddRemoveCode != value)
                {
                    _hasAddRemoveCode = value;
                    SetTimeStamp();
                }
            }

        }


        /// <summary>
        /// Gets or sets the type of the this class event
        /// </summary>
        public virtual IType Type
        {
            get
            {
                // Check if the target is a proxy.
                INHibernateProxy proxy = _type as INHibernateProxy;
                // A plain entity, or null, is returned unchanged.
                if (proxy == null)
                {
                    return _type;
                }

                // If the proxy is uninitialized, first initialize it.
                ILazyInitializer init = proxy.HibernateLazyInitializer;
                if (init.IsUninitialized)
                {
                    // Loading here needs the owning session to be open; on a detached or closed
                    // session this call is expected to throw.
                    init.Initialize();
                }

                // Returns the loaded object rather than the proxy, so type checks and casts by
                // callers see the concrete type.
                return init.GetImplementation() as IType;
            }
            set
            {
                // Changing the type does not refresh the timestamp, unlike the other setters.
                if (_type != value)
                {
                    _type = value;
                }
            }
        }

        /// <summary>
        /// Gets the validation method for the class event.
        /// </summary>
        public static Func<IClassEvent, ISession, String> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }

            private set
            {
                // The swap is atomic, but a read-modify-write in Add/Remove is not, so two
                // registrations that run at the same moment can lose one handler.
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
                // The id is kept across later saves because it is only generated while it is still
                // empty.
                _mddId = Guid.NewGuid();
            }

            // Copied to a local so that a handler removed by another thread between the null check
            // and the call cannot cause a null call.
            var savedMethod = IClassEvent.SavedMethod;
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
            // Handlers run first, while the parent link and Type are still set, so they can still
            // read them.
            var deletedMethod = IClassEvent.DeletedMethod;
            if (deletedMethod != null)
            {
                deletedMethod(_session, this);
            }

            if (Parent != null)
            {
                // A delete counts as a change to the owning class.
                Parent.SetTimeStamp();
            }

            // The Type reference is dropped before the base delete runs.
            this.Type = null;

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
            if (IClassEvent.ValidationMethod != null)
            {
                String validationMessage = String.Empty;

                // Each handler is called on its own, because invoking the multicast delegate
                // directly would return only the last result. Every handler runs even after one
                // reports a problem.
                foreach (Func<IClassEvent, ISession, String> func in IClassEvent.ValidationMethod.GetInvocationList().Cast<Func<IClassEvent, ISession, String>>())
                {
                    String funcValidationString = func.Invoke(this, _session);
                    // A newline goes in only when both the text so far and the new message are
                    // non-empty. For example, "A", null and "B" give "A\nB", with no blank line
                    // for the null.
                    validationMessage += (String.IsNullOrEmpty(validationMessage) || String.IsNullOrEmpty(funcValidationString) ? "" : Environment.NewLine) + funcValidationString;
                }
                if (!String.IsNullOrEmpty(validationMessage))
                {
                    // Nothing is thrown when every handler returns null or empty.
                    throw new ValidationFailure(validationMessage);
                }
            }
        }

        /// <summary>
        /// Gets or sets the parent of this class event.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IClass Parent
        {
            set
            {
                // Setting the current owner again is a no-op. Null always falls through, which
                // clears the owner.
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
                    // A proxy is replaced with the loaded instance, so that the "as IClass" test
                    // below matches the real type and not the proxy type. Without a session, a
                    // proxy is cast as it stands and may give null.
                    owner = _session.Get<IClass>(owner.Id);
                    if (owner != null)
                    {
                        owner = _session.GetSessionImplementation().PersistenceContext.Unproxy(owner) as IElement;
                    }
                }
                // Null when the owner is not a class.
                return owner as IClass;
            }
        }

        /// <summary>
        /// Gets or sets the design time id of this class event.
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
        public static void AddValidationMethod(Func<IClassEvent, ISession, String> validationMethod)
        {
            // Combine with a null current value gives just the new handler. Adding the same
            // handler twice makes it run twice.
            IClassEvent.ValidationMethod = (Func<IClassEvent, ISession, String>)Delegate.Combine(IClassEvent.ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes Validation method.
        /// </summary>
        public static void RemoveValidationMethod(Func<IClassEvent, ISession, String> validationMethod)
        {
            // Delegate.Remove drops only the last occurrence of the handler; removing the final
            // one leaves null, which disables validation.
            IClassEvent.ValidationMethod = (Func<IClassEvent, ISession, String>)Delegate.Remove(IClassEvent.ValidationMethod, validationMethod);
        }

        private static Action<ISession, IClassEvent> _deletedMethod;

        public static Action<ISession, IClassEvent> DeletedMethod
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

        public static void AddDeletedMethod(Action<ISession, IClassEvent> deletedMethod)
        {
            IClassEvent.DeletedMethod = (Action<ISession, IClassEvent>)Delegate.Combine(IClassEvent.DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, IClassEvent> deletedMethod)
        {
            IClassEvent.DeletedMethod = (Action<ISession, IClassEvent>)Delegate.Remove(IClassEvent.DeletedMethod, deletedMethod);
        }

        private static Action<ISession, IClassEvent, string> _updatedMethod;

        public static Action<ISession, IClassEvent, string> UpdatedMethod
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

        public static void AddUpdatedMethod(Action<ISession, IClassEvent, string> updatedMethod)
        {
            IClassEvent.UpdatedMethod = (Action<ISession, IClassEvent, string>)Delegate.Combine(IClassEvent.UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, IClassEvent, string> updatedMethod)
        {
            IClassEvent.UpdatedMethod = (Action<ISession, IClassEvent, string>)Delegate.Remove(IClassEvent.UpdatedMethod, updatedMethod);
        }

        private static Action<ISession, IClassEvent> _savedMethod;

        public static Action<ISession, IClassEvent> SavedMethod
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

        public static void AddSavedMethod(Action<ISession, IClassEvent> savedMethod)
        {
            IClassEvent.SavedMethod = (Action<ISession, IClassEvent>)Delegate.Combine(IClassEvent.SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, IClassEvent> savedMethod)
        {
            IClassEvent.SavedMethod = (Action<ISession, IClassEvent>)Delegate.Remove(IClassEvent.SavedMethod, savedMethod);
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

            var updatedMethod = IClassEvent.UpdatedMethod;
            if (updatedMethod != null)
            {
                // This type's handlers run before the base class handlers.
                updatedMethod(_session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);


        }

    }
}
