namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;

    using Ixtevo.RiaFramework.RiaAccessScopes;

    #endregion

    /// <summary>
    /// [en]Use Case generalization[/en][ja]Use Case generalization[/ja]
    /// </summary>
    [SemanticEntityNameAttribute("UseCaseGeneralization")]
    [DeviatingRequiredAccessKindForInsert(AccessKind.Write)]
    [DeviatingRequiredAccessKindForDelete(AccessKind.Write)]
    public class IUseCaseGeneralization : IElement
    {
        private IUseCase _generalizedUseCase;

        /// <summary>
        /// The use case that this generalization generalizes
        /// </summary>
        public virtual IUseCase GeneralizedUseCase
        {
            get
            {
                // A lazy proxy is resolved to the real use case here. The validation below
                // compares Ids and walks collections on the object this returns.
                if (_generalizedUseCase is INHibernateProxy realProxy)
                {
                    var initializer = realProxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();

                    return ((IUseCase)initializer.GetImplementation());
                }
                return (_generalizedUseCase);
            }
            set
            {
                // A reference check keeps re-assigning the same use case from adding a duplicate
                // entry to its specializations list.
                if (_generalizedUseCase != value)
                {
                    if (_generalizedUseCase != null)
                    {
                        // The old use case has to drop this link before the field is overwritten,
                        // or the link would be listed under two use cases.
                        _generalizedUseCase.InternalRemoveItemFromSpecializations(this);
                    }
                    _generalizedUseCase = value;
                    if (_generalizedUseCase != null)
                    {
                        _generalizedUseCase.InternalAddItemToSpecializations(this);
                    }
                }
            }
        }

        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IUseCase SpecializedUseCase
        {
            get
            {
                // The specialized use case is stored as the element's owner. An owner that is not
                // a use case reads as null here.
                var owner = InternalGetOwner();

                // A proxied owner is reloaded and unproxied so that the type cast holds. Without a
                // session the proxy is cast as it is.
                if (owner is INHibernateProxy && _session != null) 
                {
                    owner = _session.Get<IUseCase>(owner.Id);
                    if (owner != null)
                        owner = (IUseCase) _session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                }
                return (owner as IUseCase);
            }
            set
            {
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
            // Delete hooks run while GeneralizedUseCase is still set.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            // Clearing the field detaches this link from the generalized use case's
            // specializations list.
            GeneralizedUseCase = null;

            base.OnDelete();
        }

        #endregion

        #region Validation

        public override void Validate()
        {
            base.Validate();
            
            if (ValidationMethod != null)
            {
                // All hooks run, and their messages are joined with newlines into one
                // ValidationFailure.
                var errors = string.Empty;

                foreach (Func<IUseCaseGeneralization, ISession, string> del in ValidationMethod.GetInvocationList().Cast<Func<IUseCaseGeneralization, ISession, string>>())
                {
                    errors = errors + (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + del(this, _session);
                }

                if (!string.IsNullOrEmpty(errors))
                {
                    throw new ValidationFailure(errors);
                }
            }
         

            // The structural checks run only after the hooks have passed, because a failing hook
            // throws first. They are skipped for a deleted entity, whose links may already be
            // cleared. Both use cases must be set at this point, or the Id comparisons throw.
            if (!IsEntityDeleted)
            {
                CheckContraints();
            }
        }

        // Checks all constraints that should be valid for this relationship
        // and if they are not, a ValidationFailure will be thrown.
        private void CheckContraints()
        {
            // The order goes from cheapest to most expensive: first a self link, then a duplicate,
            // then a full cycle search starting at the specialized side.
            CheckRelationshipToItself();
            CheckRelationshipAlreadyExists();
            CheckRelationshipCycle(SpecializedUseCase, new List<IUseCase>());
        }

        // Checks whether this generalization would create a self-referencing generalization relationship
        private void CheckRelationshipToItself()
        {
            // Ids are compared rather than references, so a proxy and the loaded object of the
            // same use case still count as equal.
            if (GeneralizedUseCase.Id == SpecializedUseCase.Id)
            {
                throw new ValidationFailure("_MESSAGE_|Entity_UseCaseGeneralisation_Validation_RelationshipToItselfNotAllowed");
            }
        }

        // Checks whether an identical relationship already exists in the database
        private void CheckRelationshipAlreadyExists()
        {
            // The first check looks for a link that points the other way, where the generalized
            // use case specializes this specialized one. The exclusion "generalization != this"
            // stops this link from matching itself.
            if (SpecializedUseCase.Specializations.FirstOrDefault(generalization => generalization.SpecializedUseCase.Id == GeneralizedUseCase.Id && generalization != this) != null)
            {
                throw new ValidationFailure($"_MESSAGE_|Entity_UseCaseGeneralisation_Validation_RelationshipAlreadyExists|{SpecializedUseCase.Name}|{GeneralizedUseCase.Name}");
            }

            // The second check looks for another link with the same generalized target owned by
            // the same specialized use case, which would be an exact duplicate.
            if (SpecializedUseCase.Generalizations.FirstOrDefault(generalization => generalization.GeneralizedUseCase.Id == GeneralizedUseCase.Id && generalization != this) != null)
            {
                throw new ValidationFailure($"_MESSAGE_|Entity_UseCaseGeneralisation_Validation_RelationshipAlreadyExists|{GeneralizedUseCase.Name}|{SpecializedUseCase.Name}");
            }
        }

        // Checks whether this generalization creates a cycle of generalizations (e.g. A --gen--> B --gen--> C --gen--> A)
        private void CheckRelationshipCycle(IUseCase specializedUseCase, ICollection<IUseCase> handledUseCases)
        {
            // Is the use case already evaluated?
            if (handledUseCases.Contains(specializedUseCase)) return;

            // Does the current specialized use case match the generalized use case contained in this relationship?
            if (specializedUseCase.Id == GeneralizedUseCase.Id)
            {
                throw new ValidationFailure("_MESSAGE_|Entity_UseCaseGeneralisation_Validation_CyclicRelationshipNotAllowed");
            }

            // The use case is marked only after its own Id has been tested, so every node is
            // checked once before any of its children.
            handledUseCases.Add(specializedUseCase);

            // Get the generalizations of the current specialized use case
            // and check their relationship cycle until a relationship gets invalid or no generalizations can be followed to the generalized use case.
            foreach (IUseCaseGeneralization generalization in specializedUseCase.Specializations)
            {
                CheckRelationshipCycle(generalization.SpecializedUseCase, handledUseCases);
            }
        }

        private static Func<IUseCaseGeneralization, ISession, string> _validationMethod;

        /// <summary>
        /// Get the activated validation method that will be called after all other validation have been performed.
        /// </summary>
        public static Func<IUseCaseGeneralization, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Add a validation method that will be called after all other validation have been performed.
        /// </summary>
        /// <param name="validationMethod">The validation method that will be called.</param>
        public static void AddValidationMethod(Func<IUseCaseGeneralization, ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Remove a validation method that will be called after all other validation have been performed.
        /// </summary>
        /// <param name="validationMethod">The validation method to remove.</param>
        public static void RemoveValidationMethod(Func<IUseCaseGeneralization, ISession, string> validationMethod)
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
                NoteAsPlainText = RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        private static Action<ISession, IUseCaseGeneralization> _deletedMethod;

        /// <summary>
        /// Get the activated delete method that will be called after all other validation and deleted have been performed.
        /// </summary>
        public static Action<ISession, IUseCaseGeneralization> DeletedMethod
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
        public static void AddDeletedMethod(Action<ISession, IUseCaseGeneralization> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Remove a delete method that will be called after all other validation and deleted have been performed.
        /// </summary>
        /// <param name="deletedMethod">The delete method to remove</param>
        public static void RemoveDeletedMethod(Action<ISession, IUseCaseGeneralization> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        private static Action<ISession, IUseCaseGeneralization, string> _updatedMethod;

        /// <summary>
        /// Get the activated update method that will be called after all other validation and update have been performed.
        /// </summary>
        public static Action<ISession, IUseCaseGeneralization, string> UpdatedMethod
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
        public static void AddUpdatedMethod(Action<ISession, IUseCaseGeneralization, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Remove an update method that will be called after all other validation and update have been performed.
        /// </summary>
        /// <param name="updatedMethod">The update method to remove.</param>
        public static void RemoveUpdatedMethod(Action<ISession, IUseCaseGeneralization, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        private static Action<ISession, IUseCaseGeneralization> _savedMethod;

        /// <summary>
        /// Get the activated save method that will be called after all other validation updated.
        /// </summary>
        public static Action<ISession, IUseCaseGeneralization> SavedMethod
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
        public static void AddSavedMethod(Action<ISession, IUseCaseGeneralization> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Remove a save method that will be called after all other validation and save have been performed.
        /// </summary>
        /// <param name="savedMethod">The save method to remove.</param>
        public static void RemoveSavedMethod(Action<ISession, IUseCaseGeneralization> savedMethod)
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
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
