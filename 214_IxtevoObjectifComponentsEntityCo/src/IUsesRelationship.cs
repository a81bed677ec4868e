/*
 * Models an include link between two use cases as a persisted NHibernate entity. The including use
 * case is the inherited Owner, and the included use case is a private reference mirrored in that
 * use case's IncludingRelationships collection. Static multicast delegates, shared by every
 * instance and changed only via the Add and Remove methods, hook into validation, save, delete and
 * property updates. Validate runs the base checks, then all registered validators, then, unless
 * the entity is deleted, three structural checks in order: no self-inclusion, no duplicate or
 * reverse link, and no include cycle. OnDelete runs the delete hooks, then detaches the included
 * use case.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using NHibernate;
using NHibernate.Classic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("UsesRelationship")]
    [DeviatingRequiredAccessKindForInsert(AccessKind.Write)]
    [DeviatingRequiredAccessKindForDelete(AccessKind.Write)]
    public class IUsesRelationship : IElement
    {
        #region ValidationMethodFields
      
        /// <summary>
        /// Validator list shared by all instances; each entry returns an error text, or null or
        /// empty for success.
        /// </summary>
        public static Func<IUsesRelationship, ISession, string> ValidationMethod
        { 
            get
            {
                return _validationMethod;
            }

            private set
            {
                // Interlocked.Exchange writes the new delegate reference as one atomic store.
                Interlocked.Exchange(ref _validationMethod, value);
            } 
        }

        private static Func<IUsesRelationship, ISession, string> _validationMethod;
        #endregion

        /// <summary>
        /// Typed view of the inherited Owner, naming the use case that does the including.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IUseCase IncludingUseCase
        {
            get
            {
                IElement owner = InternalGetOwner();
                // A proxied owner is reloaded as an IUseCase through the session and unproxied so
                // the cast below sees the real object; an owner of another type yields null.
                if (owner is NHibernate.Proxy.INHibernateProxy && _session is not null)
                {
                    owner = _session.Get<IUseCase>(owner.Id);
                    if (owner is not null)
                        owner = _session.GetSessionImplementation().PersistenceContext.Unproxy(owner) as IElement;
                }
                return owner as IUseCase;
            }

            set
            {
                // Assigns only when the value differs, so setting the current owner again causes
                // no change.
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
            base.OnSave();
            // Save hooks run after the base save logic.
            SavedMethod?.Invoke(_session, this);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnDelete()
        {
            // Delete hooks run while IncludedUseCase is still set, so they can read both ends of
            // the link.
            DeletedMethod?.Invoke(_session, this);
          
            // Clearing through the setter removes this relationship from the included use case's
            // IncludingRelationships before the base delete runs.
            IncludedUseCase = null;

            base.OnDelete(); 
        }

        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                string message = string.Empty;

                // Every validator runs even after one fails; non-empty results are joined with
                // newlines and thrown together. Example: results "A", null and "B" give "A", a
                // newline, then "B".
                foreach (var validationFunc in ValidationMethod.GetInvocationList().Cast<Func<IUsesRelationship, ISession, string>>())
                {
                    string validationMessage = validationFunc(this, _session);
                    if (!string.IsNullOrEmpty(validationMessage))
                    {
                        message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + validationMessage;
                    }
                }


                if (!string.IsNullOrEmpty(message))
                {
                    throw new ValidationFailure(message);
                }
            }

            // Structural checks are skipped once the entity is marked deleted.
            if (!IsEntityDeleted)
            {
                CheckContraints();
            }
        }

        private void CheckContraints()
        {
            // Order matters for the message shown: a self-link would also fail the cycle walk at
            // its first step, and a reverse link would also form a cycle. Running the narrower
            // checks first gives those cases their own messages. Both use cases must be set.
            CheckRelationshipToItself();
            CheckRelationshipAlreadyExists();
            CheckRelationshipCycle(IncludedUseCase, new List<IUseCase>());
        }

        private void CheckRelationshipToItself()
        {
            // Compares Ids, so two distinct object instances of the same stored use case count as
            // the same.
            if (IncludingUseCase.Id == IncludedUseCase.Id)
            {
                throw new ValidationFailure(
                    "Includes-Beziehungen können nur zwischen unterschiedlichen Anwendungsfällen angelegt werden.");
            }
        }

        private void CheckRelationshipAlreadyExists()
        {
            // IncludedRelationships holds the links a use case includes, as the cycle walk uses
            // it. This finds a reverse link: the included use case already includes the including
            // one.
            if (IncludedUseCase.IncludedRelationships.FirstOrDefault(includesRel =>
                    includesRel.IncludedUseCase.Id == IncludingUseCase.Id && includesRel != this) != null)
            {
                throw new ValidationFailure(
                    $"_MESSAGE_|IUsesRelationshipValidation_Exceptions_RelationshipAlreadyExists|{IncludedUseCase.Name}|{IncludingUseCase.Name}");
            }

            // Finds a second link for the same pair: another entry in the included use case's
            // IncludingRelationships with the same including use case. The instance itself is
            // excluded by reference.
            if (IncludedUseCase.IncludingRelationships.FirstOrDefault(includesRel =>
                    includesRel.IncludingUseCase.Id == IncludingUseCase.Id && includesRel != this) != null)
            {
                throw new ValidationFailure(
                    $"_MESSAGE_|IUsesRelationshipValidation_Exceptions_RelationshipAlreadyExists|{IncludingUseCase.Name}|{IncludedUseCase.Name}");
            }
        }

        /// <summary>
        /// Depth-first walk from IncludedUseCase along included links; reaching IncludingUseCase
        /// means this link would close a cycle. Example: this link is A includes B, B includes C
        /// and C includes A. The walk visits B, then C, then reaches A and throws.
        /// </summary>
        private void CheckRelationshipCycle(IUseCase includedUseCase, ICollection<IUseCase> handledUseCases)
        {
            // Use cases already visited are not walked again, which bounds the walk and stops it
            // looping on cycles among other use cases that do not involve IncludingUseCase.
            if (handledUseCases.Contains(includedUseCase))
            {
                return;
            }

            if (includedUseCase.Id == IncludingUseCase.Id)
            {
                throw new ValidationFailure("Das Anlegen zirkulärer Includes-Beziehungen ist nicht möglich.");
            }

            handledUseCases.Add(includedUseCase);

            foreach (var re in includedUseCase.IncludedRelationships)
            {
                CheckRelationshipCycle(re.IncludedUseCase, handledUseCases);
            }
        }

        #region IncludedUseCase
        /// <summary>
        /// Backing reference that may hold an uninitialized NHibernate proxy; read it through
        /// IncludedUseCase.
        /// </summary>
        private IUseCase _includedUseCase;


      
        public virtual IUseCase IncludedUseCase
        {
            get
            {
                // A proxy is loaded on first access if needed, and its implementation is returned
                // instead of the proxy; other values pass through.
                NHibernate.Proxy.INHibernateProxy theProxy = _includedUseCase as NHibernate.Proxy.INHibernateProxy;
                if (theProxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = theProxy.HibernateLazyInitializer;

                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return initializer.GetImplementation() as IUseCase;
                }
                return _includedUseCase;
            }

            set
            {
                // Keeps the included use case's IncludingRelationships in step: the old one drops
                // this link, the new one gains it. The guard avoids a redundant remove and re-add;
                // null only detaches.
                if (_includedUseCase != value)
                {
                    if (_includedUseCase != null)
                    {
                        _includedUseCase.InternalRemoveItemFromIncludingRelationships(this);
                    }
                    _includedUseCase = value;
                    if (_includedUseCase != null)
                    {
                        _includedUseCase.InternalAddItemToIncludingRelationships(this);
                    }
                }
            }
        }
        #endregion

        #region ValidationMethodModification  
        public static void AddValidationMethod(Func<IUsesRelationship, ISession, string> validationMethod)
        {
            // Delegate.Combine appends, so validators run in registration order; adding the same
            // delegate twice makes it run twice.
            ValidationMethod = (Func<IUsesRelationship, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<IUsesRelationship, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence; removing the only entry resets
            // ValidationMethod to null.
            ValidationMethod = (Func<IUsesRelationship, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #endregion

        #region Note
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
                // Every assignment recomputes NoteAsPlainText from the RTF, keeping both values in
                // step.
                NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        private string _note;

        #endregion

        #region DeletedMethod
        /// <summary>
        /// Delete hooks invoked by OnDelete with the session and the deleted relationship.
        /// </summary>
        public static Action<ISession, IUsesRelationship> DeletedMethod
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

        private static Action<ISession, IUsesRelationship> _deletedMethod;

        #endregion

        #region DeletedMethodModification   
        public static void AddDeletedMethod(Action<ISession, IUsesRelationship> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IUsesRelationship>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, IUsesRelationship> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IUsesRelationship>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion

        #region UpdatedMethod
        /// <summary>
        /// Update hooks receiving the session, the instance and the changed property name.
        /// </summary>
        public static Action<ISession, IUsesRelationship, string> UpdatedMethod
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

        private static Action<ISession, IUsesRelationship, string> _updatedMethod;

        #endregion

        #region UpdatedMethodModification   
        public static void AddUpdatedMethod(Action<ISession, IUsesRelationship, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IUsesRelationship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, IUsesRelationship, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IUsesRelationship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion

        #region SavedMethod
        /// <summary>
        /// Save hooks invoked by OnSave after the base save logic.
        /// </summary>
        public static Action<ISession, IUsesRelationship> SavedMethod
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

        private static Action<ISession, IUsesRelationship> _savedMethod;

        #endregion

        #region SavedMethodModification   
        public static void AddSavedMethod(Action<ISession, IUsesRelationship> savedMethod)
        {
            SavedMethod = (Action<ISession, IUsesRelationship>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, IUsesRelationship> savedMethod)
        {
            SavedMethod = (Action<ISession, IUsesRelationship>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion


        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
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

        private string _noteAsPlainText;

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This type's update hooks run before the base class's, with the property name passed
            // through unchanged.
            UpdatedMethod?.Invoke(_session, this, propertyName);

            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
