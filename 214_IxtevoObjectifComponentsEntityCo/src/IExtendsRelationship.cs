/*
 * Persisted NHibernate entity that links two use cases by an extends relationship: its owner is
 * the extending use case, and ExtendedUseCase is the use case being extended. Setting
 * ExtendedUseCase also updates the ExtendingRelationships collection of the old and new target,
 * and deleting the entity runs the registered delete handlers and then clears that link. Validate
 * first runs externally registered validation delegates and joins their messages into one
 * ValidationFailure. Unless the entity is being deleted, it then rejects a self-link, a duplicate
 * or reverse link, and any cycle. Hook delegates for validation, save, delete and update are
 * static, so every instance shares them; they change only through the Add/Remove methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// These attributes declare Read as the access kind needed to insert or delete this entity.
    /// </summary>
    [SemanticEntityName("ExtendsRelationship")]
    [DeviatingRequiredAccessKindForInsert(AccessKind.Read)]
    [DeviatingRequiredAccessKindForDelete(AccessKind.Read)]
    public class IExtendsRelationship : IElement
    {
        private IUseCase _extendedUseCase;
        /// <summary>
        /// The static delegate fields hold combined invocation chains that all instances share. A
        /// field is null when no handler is registered, which is why every caller checks for null
        /// before invoking.
        /// </summary>
        private static Func<IExtendsRelationship, ISession, string> _validationMethod;
        private string _note;
        private static Action<ISession, IExtendsRelationship> _deletedMethod;
        private static Action<ISession, IExtendsRelationship, string> _updatedMethod;
        private static Action<ISession, IExtendsRelationship> _savedMethod;
        private string _noteAsPlainText;

        /// <summary>
        /// Die erweiterten <see cref="IUseCase"/>-Beziehung.
        /// </summary>
        public virtual IUseCase ExtendedUseCase
        {
            get 
            {
                // A lazily loaded target may be an NHibernate proxy. It is initialized here, which
                // can load it from the database, so callers always get the real IUseCase
                // implementation and never the proxy.
                if (_extendedUseCase is INHibernateProxy)
                {
                    ILazyInitializer lazyInitializer = ((INHibernateProxy)_extendedUseCase).HibernateLazyInitializer;
                    if (lazyInitializer.IsUninitialized)
                    {
                        lazyInitializer.Initialize();
                    }
                    return (IUseCase)lazyInitializer.GetImplementation();
                }
                return _extendedUseCase;
            }
            set 
            {
                // The setter does nothing when the value is unchanged, so the inverse collections
                // are not touched twice. Example: moving from use case A to B first removes this
                // from A's ExtendingRelationships and then adds it to B's; setting null only
                // removes it.
                if (_extendedUseCase != value)
                {
                    if (_extendedUseCase != null)
                    {
                        _extendedUseCase.InternalRemoveItemFromExtendingRelationships(this);
                    }

                    _extendedUseCase = value;

                    if (_extendedUseCase != null)
                    {
                        _extendedUseCase.InternalAddItemToExtendingRelationships(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gibt das erweiternde <see cref="IUseCase"/> an.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IUseCase ExtendingUseCase
        {
            get
            {
                // When the owner is a proxy and a session exists, the use case is fetched again by
                // Id and unproxied. The "as" cast gives null when the owner is not an IUseCase.
                IElement owner = this.InternalGetOwner();
                if (owner is INHibernateProxy && _session != null) 
                {
                    owner = _session.Get<IUseCase>(owner.Id);
                    if (owner != null)
                    {
                        owner = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                return owner as IUseCase;
            }
            set
            {
                // Owner is assigned only when it differs from the new value, so an identical
                // assignment causes no change.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }
        
        protected override void OnLoad()
        {
            base.OnLoad();		
        }
        
        protected override void OnSave()
        {
            // The base save logic runs before the registered save handlers.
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
            // Delete handlers run while ExtendedUseCase is still set, so they can still inspect
            // the link. Setting it to null afterwards removes this relationship from the target's
            // ExtendingRelationships before the base delete runs.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            ExtendedUseCase = null;
            base.OnDelete();		
        }

        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                // The results of each delegate are joined with a newline before each later part
                // once the text is non-empty. Example: results "a", "", "b" give "a\n\nb"; results
                // that are all empty give an empty string, and then nothing is thrown.
                string totalError = String.Empty;
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<IExtendsRelationship, ISession, string>>())
                {
                    totalError += (String.IsNullOrEmpty(totalError)
                                       ? ""
                                       : Environment.NewLine) + method(this, _session);
                }

                if (!String.IsNullOrEmpty(totalError))
                {
                    throw new ValidationFailure(totalError);
                }
            }

            // Falls dieses Element gelöscht werden soll, muss keine Validierung erfolgen.
            if (!IsEntityDeleted)
            {
                CheckContraints();
            }
        }

        /// <summary>
        /// Prüft die Constraints für diese Objekt-Klasse.
        /// </summary>
        private void CheckContraints()
        {
            // The order matters: the self-link test runs first, so the cycle walk starts from a
            // target that differs from the extending use case.
            CheckRelationshipToItself();
            CheckRelationshipAlreadyExists();

            CheckRelationshipCycle(ExtendedUseCase, new List<IUseCase>());
        }

        /// <summary>
        /// Prüft die Constraints auf Beziehung zu sich selbst.
        /// </summary>
        private void CheckRelationshipToItself()
        {
            // The two use cases are compared by Id, not by reference, so a proxy and a loaded
            // instance of the same use case count as equal.
            if (ExtendingUseCase.Id == ExtendedUseCase.Id)
            {
                throw new ValidationFailure("Extends-Beziehungen können nur zwischen unterschiedlichen Anwendungsfällen angelegt werden.");
            }
        }

        /// <summary>
        /// Prüft die Constraints auf bereits vorhandene Beziehung.
        /// </summary>
        private void CheckRelationshipAlreadyExists()
        {
            // The first test looks for another relationship in the target's ExtendedRelationships
            // that points back to this extending use case, which is the reverse link. The second
            // looks in the target's ExtendingRelationships for another relationship from the same
            // extending use case, which is a duplicate. Excluding "this" keeps the entity from
            // matching itself.
            if (ExtendedUseCase.ExtendedRelationships.FirstOrDefault(extendsRel => extendsRel.ExtendedUseCase.Id == ExtendingUseCase.Id && extendsRel != this) != null)
            {
                throw new ValidationFailure(string.Format("Es existiert bereits eine Extends-Beziehung zwischen '{0}' und '{1}'.", ExtendedUseCase.Name, ExtendingUseCase.Name));
            }
            if (ExtendedUseCase.ExtendingRelationships.FirstOrDefault(extendsRel => extendsRel.ExtendingUseCase.Id == ExtendingUseCase.Id && extendsRel != this) != null)
            {
                throw new ValidationFailure(string.Format("Es existiert bereits eine Extends-Beziehung zwischen '{0}' und '{1}'.", ExtendingUseCase.Name, ExtendedUseCase.Name));
            }
        }

        /// <summary>
        /// Prüft die Constraints zu Extends-Zyklen.
        /// </summary>
        private void CheckRelationshipCycle(IUseCase extendedUseCase, ICollection<IUseCase> handledUseCases)
        {
            // Depth-first walk from the extended use case along each ExtendedRelationships entry
            // to its ExtendedUseCase. handledUseCases stops the walk from visiting a node twice,
            // so it ends even on cycles already stored. Example: this is A→B, and B→C and C→A
            // exist; the walk visits B, then C, then A, which matches the extending use case, so
            // it throws.
            if (handledUseCases.Contains(extendedUseCase))
            {
                return;
            }

            if (extendedUseCase.Id == ExtendingUseCase.Id)
            {
                throw new ValidationFailure("Das Anlegen zirkulärer Extends-Beziehungen ist nicht möglich.");
            }

            handledUseCases.Add(extendedUseCase);

            foreach (IExtendsRelationship useCaseExtendsRelationship in extendedUseCase.ExtendedRelationships)
            {
                CheckRelationshipCycle(useCaseExtendsRelationship.ExtendedUseCase, handledUseCases);
            }
        }

        /// <summary>
        /// Repräsentiert Validierungsmethoden.
        /// </summary>
        public static Func<IExtendsRelationship, ISession, string> ValidationMethod
        {
            get 
            {
                return _validationMethod; 
            }

            private set
            {
                // The swap of the stored chain reference is atomic. AddValidationMethod and
                // RemoveValidationMethod build the new chain from the current one.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Fügt eine Validierungsmethode hinzu.
        /// </summary>
        /// <param name="validationMethod">Die Validierungsmethode</param>

        public static void AddValidationMethod(Func<IExtendsRelationship, ISession, string> validationMethod)
        {
            // Delegate.Combine with a null chain returns the new delegate alone. Adding the same
            // delegate twice makes it run twice.
            ValidationMethod = (Func<IExtendsRelationship, ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Entfernt eine Validierungsmethode.
        /// </summary>
        /// <param name="validationMethod">Die Validierungsmethode</param>
        public static void RemoveValidationMethod(Func<IExtendsRelationship, ISession, string> validationMethod)
        {
            // Delegate.Remove removes the last occurrence of the delegate. When it removes the
            // only handler, it returns null and so clears the chain.
            ValidationMethod = (Func<IExtendsRelationship, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Die Notiz.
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
                // Each assignment also refreshes NoteAsPlainText from the RTF text, so the two
                // properties stay consistent. NoteAsPlainText has no public setter.
                NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }


        /// <summary>
        /// Repräsentiert Löschmethoden.
        /// </summary>
        public static Action<ISession, IExtendsRelationship> DeletedMethod
        {
            get 
            {
                return _deletedMethod; 
            }

            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Fügt eine Löschmethode hinzu.
        /// </summary>
        /// <param name="deletedMethod">Die Löschmethode</param>
        public static void AddDeletedMethod(Action<ISession, IExtendsRelationship> deletedMethod)
        {
            // Combine and Remove here follow the same rules as the validation chain: adding a
            // handler twice makes it run twice, and removing the last one leaves null.
            DeletedMethod = (Action<ISession, IExtendsRelationship>) Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Entfernt eine Löschmethode.
        /// </summary>
        /// <param name="deletedMethod">Die Löschmethode</param>
        public static void RemoveDeletedMethod(Action<ISession, IExtendsRelationship> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IExtendsRelationship>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Repräsentiert Update-Methoden.
        /// </summary>
        public static Action<ISession, IExtendsRelationship, string> UpdatedMethod
        {
            get 
            {
                return _updatedMethod; 
            }

            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Fügt eine Updatemethode hinzu.
        /// </summary>
        /// <param name="updatedMethod">Die Updatemethode</param>
        public static void AddUpdatedMethod(Action<ISession, IExtendsRelationship, string> updatedMethod)
        {
            // Update handlers receive the name of the changed property. InvokeUpdatedMethods
            // passes it on.
            UpdatedMethod = (Action<ISession, IExtendsRelationship, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Entfernt eine Setzmethode.
        /// </summary>
        /// <param name="updatedMethod">Die Updatemethode</param>
        public static void RemoveUpdatedMethod(Action<ISession, IExtendsRelationship, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IExtendsRelationship, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Repräsentiert Save-Methoden.
        /// </summary>
        public static Action<ISession, IExtendsRelationship> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Fügt eine Savemethode hinzu.
        /// </summary>
        /// <param name="savedMethod">Die Savemethode</param>
        public static void AddSavedMethod(Action<ISession, IExtendsRelationship> savedMethod)
        {
            // Save handlers are invoked from OnSave after the base save logic.
            SavedMethod = (Action<ISession, IExtendsRelationship>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Entfernt eine Savemethode.
        /// </summary>
        /// <param name="savedMethod">Die Savemethode</param>
        public static void RemoveSavedMethod(Action<ISession, IExtendsRelationship> savedMethod)
        {
            SavedMethod = (Action<ISession, IExtendsRelationship>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Die bereits konvertierte Note mit formatierten Text.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string NoteAsPlainText
        {
            get 
            {
                return _noteAsPlainText; 
            }
            // The setter is protected; only the Note setter in this class assigns it, apart from
            // subclasses.
            protected set
            {
                _noteAsPlainText = value;
            }
        }

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// The handlers registered for this class run before the base class's update handlers.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}
    }
}
