/*
 * Models the link between an actor and a use case as a persisted NHibernate entity. Its actor side
 * is the inherited Owner, and its use case side is a private reference mirrored in that use case's
 * CommunicatesRelationships collection. Static multicast delegates, shared by every instance and
 * changed only through the Add and Remove methods, hook into validation, save, delete and property
 * updates. Validate runs the base checks, then every registered validator, then, unless the entity
 * is deleted, rejects a second link between the same actor and use case. OnDelete runs the delete
 * hooks before detaching the use case.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("CommunicatesRelationship")]
    [DeviatingRequiredAccessKindForInsert(AccessKind.Write)]
    [DeviatingRequiredAccessKindForDelete(AccessKind.Write)]
    public class ICommunicatesRelationship : IElement
    {
        #region Fields 

        /// <summary>
        /// Backing reference that may hold an uninitialized NHibernate proxy; read it through
        /// UseCase to get the concrete object.
        /// </summary>
        private IUseCase _useCase;
      
        public virtual IUseCase UseCase
        {
            get
            {
                // A proxy is loaded on first access if still uninitialized, and its implementation
                // is returned instead of the proxy; a plain reference or null passes through
                // unchanged.
                INHibernateProxy theProxy = _useCase as INHibernateProxy;
                if (theProxy != null)
                {
                    ILazyInitializer initializer = theProxy.HibernateLazyInitializer;

                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return initializer.GetImplementation() as IUseCase;
                }
                return _useCase;
            }

            set
            {
                // Keeps the use case's CommunicatesRelationships collection in step with this
                // reference: the old use case drops this relationship, the new one gains it. The
                // guard stops a repeated assignment of the same use case from removing and
                // re-adding the entry; assigning null only detaches.
                if (_useCase != value)
                {
                    if (_useCase != null)
                    {
                        _useCase.InternalRemoveItemFromCommunicatesRelationships(this);
                    }
                    _useCase = value;
                    if (_useCase != null)
                    {
                        _useCase.InternalAddItemToCommunicatesRelationships(this);
                    }
                }
            }
        }

        /// <summary>
        /// Typed view of the inherited Owner: the getter reads it and the setter writes it.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IActor Actor
        {
            get
            {
                IElement owner = InternalGetOwner();
                // A proxied owner is reloaded as an IActor through the session and then unproxied,
                // so the cast below sees the real object; without a session the proxy is cast as
                // is. An owner that is not an actor yields null.
                if (owner is INHibernateProxy && _session is not null)
                {
                    owner = _session.Get<IActor>(owner.Id);
                    if (owner is not null)
                        owner = _session.GetSessionImplementation().PersistenceContext.Unproxy(owner) as IElement;
                }
                return owner as IActor;
            }

            set
            {
                // Assigns only when the value differs, so setting the current actor again causes
                // no change to Owner.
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
            // Save hooks run after the base save logic, receiving the session and this instance.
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
            // Delete hooks run while UseCase is still set, so they can still read the linked use
            // case.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            // Clearing through the setter removes this relationship from the use case's
            // CommunicatesRelationships before the base delete runs.
            UseCase = null;

            base.OnDelete();
        }


        public override void Validate()
        {
            base.Validate();
            
            if (ValidationMethod != null)
            {
                string message = string.Empty;
                // Every validator runs even after one fails; non-empty results are joined with
                // newlines and thrown as one failure. Example: results "A", "" and "B" give "A", a
                // newline, then "B"; if all are null or empty nothing is thrown.
                foreach (var validationFunc in ValidationMethod.GetInvocationList().Cast<Func<ICommunicatesRelationship, ISession, string>>())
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
            
            // Constraint checks are skipped once the entity is marked deleted.
            if (!IsEntityDeleted)
            {
              CheckContraints();
            }
        }

        private void CheckContraints()
        {
            CheckRelationshipAlreadyExists();
        }


        private void CheckRelationshipAlreadyExists()
        {
            // Looks in the actor's relationships for another instance, compared by reference,
            // whose use case has the same Id; excluding this instance lets an existing link pass
            // its own re-validation. Actor and UseCase must both be set. The thrown text is a
            // message key followed by the actor and use case names, separated by '|'.
            if (Actor.CommunicatesRelationships.FirstOrDefault(communicatesRelationship => communicatesRelationship.UseCase.Id == this.UseCase.Id && communicatesRelationship != this) != null)
            {
                throw new ValidationFailure($"_MESSAGE_|ICommunicatesRelationshipValidation_Exceptions_RelationshipAlreadyExists|{Actor.Name}|{UseCase.Name}");
            }
        }
        #endregion

        #region ValidationMethod
      
        /// <summary>
        /// Validator list shared by all instances; each entry returns an error text, or null or
        /// empty for success.
        /// </summary>
        public static Func<ICommunicatesRelationship, ISession, string> ValidationMethod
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

        private static Func<ICommunicatesRelationship, ISession, string> _validationMethod;
        #endregion
      
        #region Properties
        public virtual string ActorCardinality
        {
            get
            {
                return _actorCardinality;
            }
            set
            {
                _actorCardinality = value;
            }
        }

        private string _actorCardinality;


        public virtual string ActorConstraints
        {
            get
            {
                return _actorConstraints;
            }
            set
            {
                _actorConstraints = value;
            }
        }

        private string _actorConstraints;

      

      
        public virtual string UseCaseCardinality
        {
            get
            {
                return _useCaseCardinality;
            }
            set
            {
                _useCaseCardinality = value;
            }
        }

        private string _useCaseCardinality;


        public virtual string UseCaseConstraints
        {
            get
            {
                return _useCaseConstraints;
            }
            set
            {
                _useCaseConstraints = value;
            }
        }

        private string _useCaseConstraints;    
        #endregion

        #region ValidationMethodModification  
        public static void AddValidationMethod(Func<ICommunicatesRelationship, ISession, string> validationMethod)
        {
            // Delegate.Combine appends, so validators run in registration order; combining onto
            // null yields just the new one, and adding the same delegate twice makes it run twice.
            ValidationMethod = (Func<ICommunicatesRelationship, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<ICommunicatesRelationship, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence; an unregistered delegate leaves
            // the list unchanged, and removing the only entry resets ValidationMethod to null.
            ValidationMethod = (Func<ICommunicatesRelationship, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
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
        public static Action<ISession, ICommunicatesRelationship> DeletedMethod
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

        private static Action<ISession, ICommunicatesRelationship> _deletedMethod;

        #endregion

        #region DeletedMethodModification   
        public static void AddDeletedMethod(Action<ISession, ICommunicatesRelationship> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ICommunicatesRelationship>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, ICommunicatesRelationship> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ICommunicatesRelationship>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion

        #region UpdatedMethod
        /// <summary>
        /// Update hooks receiving the session, the instance and the changed property name; invoked
        /// from InvokeUpdatedMethods.
        /// </summary>
        public static Action<ISession, ICommunicatesRelationship, string> UpdatedMethod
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

        private static Action<ISession, ICommunicatesRelationship, string> _updatedMethod;

        #endregion

        #region UpdatedMethodModification   
        public static void AddUpdatedMethod(Action<ISession, ICommunicatesRelationship, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ICommunicatesRelationship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, ICommunicatesRelationship, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ICommunicatesRelationship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion

        #region SavedMethod
        public static Action<ISession, ICommunicatesRelationship> SavedMethod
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

        private static Action<ISession, ICommunicatesRelationship> _savedMethod;

        #endregion

        #region SavedMethodModification   
        public static void AddSavedMethod(Action<ISession, ICommunicatesRelationship> savedMethod)
        {
            SavedMethod = (Action<ISession, ICommunicatesRelationship>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, ICommunicatesRelationship> savedMethod)
        {
            SavedMethod = (Action<ISession, ICommunicatesRelationship>)Delegate.Remove(SavedMethod, savedMethod);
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
