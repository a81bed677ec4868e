namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    #region Using Directives
    using System;
    using System.Linq;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;

    using Ixtevo.RiaFramework.RiaAccessScopes;

    #endregion

    /// <summary>
    /// Actor generalization
    /// </summary>
    [SemanticEntityNameAttribute("ActorGeneralization")]
    [DeviatingRequiredAccessKindForInsert(AccessKind.Write)]
    [DeviatingRequiredAccessKindForDelete(AccessKind.Write)]
    public class IActorGeneralization : IElement
    {
        private IActor _generalizedActor;

        /// <summary>
        /// The actor that this generalization generalizes
        /// </summary>
        public virtual IActor GeneralizedActor
        {
            get
            {
                // A lazy proxy is resolved to the real actor here, so callers never receive a
                // proxy. Comparing a proxy against the actor's own reference or casting it to a
                // subtype would otherwise give wrong results.
                if (_generalizedActor is INHibernateProxy realProxy)
                {
                    var initializer = realProxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();

                    return ((IActor)initializer.GetImplementation());
                }
                return (_generalizedActor);
            }
            set
            {
                // A reference check keeps re-assigning the same actor from removing and re-adding
                // this link. A repeated add would otherwise put a duplicate entry into the actor's
                // specializations list.
                if (_generalizedActor != value)
                {
                    // The old actor has to drop this link before the field changes, while it can
                    // still be reached. Skipping this step would leave the link listed under both
                    // actors.
                    if (_generalizedActor != null)
                    {
                        // The Internal methods change only the actor's list and never call back
                        // into this setter. That is what stops the two sides from recursing into
                        // each other.
                        _generalizedActor.InternalRemoveItemFromSpecializations(this);
                    }
                    _generalizedActor = value;
                    if (_generalizedActor != null)
                    {
                        _generalizedActor.InternalAddItemToSpecializations(this);
                    }
                }
            }
        }

        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IActor SpecializedActor
        {
            get
            {
                // The specialized actor is stored as the element's owner and is not held in a
                // field of its own. An owner that is not an actor therefore reads as null here.
                var owner = InternalGetOwner();

                // A proxied owner is reloaded through the session and unproxied so that the "as
                // IActor" cast tests the real type. Without a session the proxy is cast as it is,
                // and the result may be null.
                if (owner is INHibernateProxy && _session != null) 
                {
                    owner = _session.Get<IActor>(owner.Id);
                    if (owner != null)
                        owner = (IActor) _session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                }
                return (owner as IActor);
            }
            set
            {
                // The owner is only assigned when it actually changes, which avoids side effects
                // from writing the same owner again. The Equals check also copes with a null
                // value.
                if ((Owner == null) || (Owner.Equals(value) == false))
                {
                    Owner = value;
                }
            }
        }


        #region Event Handling
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        protected override void OnSave()
        {
            base.OnSave();
            // Save hooks run after base.OnSave, so they see the entity once the base save handling
            // is done.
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
            // Delete hooks run before the link is detached, while GeneralizedActor is still set
            // and they can read it.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            // Clearing the field removes this link from the actor's specializations. Without it
            // the deleted link would still be listed under that actor.
            GeneralizedActor = null;

            base.OnDelete();
        }

        #endregion

        #region Validation

        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                // The message from each registered hook is joined with a newline, and every hook
                // runs even when an earlier one has already reported errors. One ValidationFailure
                // then carries the combined text. A hook that returns an empty string adds nothing
                // at the start, but once there is text it still adds a separating newline.
                var errors = string.Empty;

                foreach (Func<IActorGeneralization, ISession, string> del in ValidationMethod.GetInvocationList().Cast<Func<IActorGeneralization, ISession, string>>())
                {
                    errors = errors + (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + del(this, _session);
                }

                if (!string.IsNullOrEmpty(errors))
                {
                    throw new ValidationFailure(errors);
                }
            }
        }

        private static Func<IActorGeneralization, ISession, string> _validationMethod;

        /// <summary>
        /// Get the activated validation method that will be called after all other validation have been performed.
        /// </summary>
        public static Func<IActorGeneralization, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The swap is atomic, but += and -= read the current value first and only then
                // write. Two registrations made at the same moment can therefore lose one of them.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Add a validation method that will be called after all other validation have been performed.
        /// </summary>
        /// <param name="validationMethod">The validation method that will be called.</param>
        public static void AddValidationMethod(Func<IActorGeneralization, ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Remove a validation method that will be called after all other validation have been performed.
        /// </summary>
        /// <param name="validationMethod">The validation method to remove.</param>
        public static void RemoveValidationMethod(Func<IActorGeneralization, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }
        #endregion

        private string _note;

        [LargeTextFormatAttribute("RTF")]
        public virtual string Note
        {
            get
            {
                return _note;
            }
            set
            {
                _note = value;
                // The plain-text copy is regenerated on every write, which keeps NoteAsPlainText
                // in step with Note. That copy can only be set through this path or by a subclass.
                NoteAsPlainText = RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        private static Action<ISession, IActorGeneralization> _deletedMethod;

        /// <summary>
        /// Get the activated delete method that will be called after all other validation and deleted have been performed.
        /// </summary>
        public static Action<ISession, IActorGeneralization> DeletedMethod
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
        /// Add a delete method that will be called after all other validation and deleted have been performed.
        /// </summary>
        /// <param name="deletedMethod">The delete method that will be called</param>
        public static void AddDeletedMethod(Action<ISession, IActorGeneralization> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Remove a delete method that will be called after all other validation and deleted have been performed.
        /// </summary>
        /// <param name="deletedMethod">The delete method to remove</param>
        public static void RemoveDeletedMethod(Action<ISession, IActorGeneralization> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        private static Action<ISession, IActorGeneralization, string> _updatedMethod;

        /// <summary>
        /// Get the activated update method that will be called after all other validation and update have been performed.
        /// </summary>
        public static Action<ISession, IActorGeneralization, string> UpdatedMethod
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
        /// Add an update method that will be called after all other validation and update have been performed.
        /// </summary>
        /// <param name="updatedMethod">The update method that will be called.</param>
        public static void AddUpdatedMethod(Action<ISession, IActorGeneralization, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Remove an update method that will be called after all other validation and update have been performed.
        /// </summary>
        /// <param name="updatedMethod">The update method to remove.</param>
        public static void RemoveUpdatedMethod(Action<ISession, IActorGeneralization, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        private static Action<ISession, IActorGeneralization> _savedMethod;

        /// <summary>
        /// Get the activated save method that will be called after all other validation updated.
        /// </summary>
        public static Action<ISession, IActorGeneralization> SavedMethod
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
        /// Add a save method that will be called after all other validation and save have been performed.
        /// </summary>
        /// <param name="savedMethod">The save method that will be called.</param>
        public static void AddSavedMethod(Action<ISession, IActorGeneralization> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Remove a save method that will be called after all other validation and save have been performed.
        /// </summary>
        /// <param name="savedMethod">The save method to remove.</param>
        public static void RemoveSavedMethod(Action<ISession, IActorGeneralization> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        private string _noteAsPlainText;

        /// <summary>
        /// Note as plain text
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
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
        /// Invokes the registered update methods for the given property.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Hooks for this type run before the base hooks do.
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
