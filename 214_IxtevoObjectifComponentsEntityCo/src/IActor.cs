namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;
    using NHibernate.Type;

    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;

    using Ixtevo.RiaFramework.RiaAccessScopes;

    #endregion
    

    /// <summary>
    /// Describes an Actor of the Model.
    /// </summary>
    [SemanticEntityNameAttribute("Actor")]
    [AllowedCopyMoveActionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.CopyMoveAction.Move|Ixtevo.RiaFramework.RiaEntityAttributes.CopyMoveAction.Copy|Ixtevo.RiaFramework.RiaEntityAttributes.CopyMoveAction.CopySameOwner, false)]
    public class IActor : IElement
    {
        #region Class Members

        private bool _abstract;

        /// <summary>
        /// Abstract flag for <see cref="IActor"/>. The actor is not allowed to be instantiated directly but only to get generalized.
        /// </summary>
        public virtual bool Abstract
        {
            get
            {
                return _abstract;
            }
            set
            {
                _abstract = value;
            }
        }

        private string _actorDescription;

        /// <summary>
        /// Descriptive text notes for <see cref="IActor"/>.
        /// </summary>
        [LargeTextFormatAttribute("RTF")]
        public virtual string ActorDescription
        {
            get
            {
                return _actorDescription;
            }
            set
            {
                _actorDescription = value;
                // The plain-text copy is rebuilt on every write to ActorDescription. An empty or
                // null value is handed to the converter unchanged.
                ActorDescriptionAsPlainText = RtfConversion.RtfConverter.GetRtfAsPlainText(_actorDescription, false);
            }
        }


        /// <summary>
        /// This is the inverse side of IActorGeneralization.GeneralizedActor. It is changed only
        /// through the Internal methods, which the generalization's setter calls.
        /// </summary>
        private IList<IActorGeneralization> _specializations = new List<IActorGeneralization>();

        /// <summary>
        /// Gets the collection of <see cref="IActorGeneralization"/>.
        /// </summary>
        public virtual ReadOnlyCollection<IActorGeneralization> Specializations
        {
            get
            {
                // A fresh list is built on every read, with each lazy proxy forced into its real
                // object. Callers get a snapshot, so later changes to the link do not show up in
                // it.
                IList<IActorGeneralization> specializationList = new List<IActorGeneralization>();

                for (int intIndex = 0; intIndex < _specializations.Count; intIndex++)
                {
                    var collectionItem = _specializations[intIndex];
                    if (collectionItem is INHibernateProxy envelope)
                    {
                        var initializer = envelope.HibernateLazyInitializer;
                        if (initializer.IsUninitialized) initializer.Initialize();

                        collectionItem = ((IActorGeneralization)initializer.GetImplementation());
                    }

                    specializationList.Add(collectionItem);
                }

                return new ReadOnlyCollection<IActorGeneralization>(specializationList);
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="ICommunicatesRelationship"/>.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ICommunicatesRelationship> CommunicatesRelationships
        {
            get
            {
                IList<ICommunicatesRelationship> specificCollection = new List<ICommunicatesRelationship>();
                // CommunicatesRelationships is a filtered view of OwnedElements and is recomputed
                // on every read. Elements of any other type are skipped, and a null OwnedElements
                // gives an empty collection.
                if (OwnedElements != null)
                {
                    foreach (var collectionItem in OwnedElements)
                    {
                        var specificItem = collectionItem as ICommunicatesRelationship;
                        if ( specificItem != null)
                        {
                            specificCollection.Add(specificItem) ;
                        }
                    }
                }

                return new ReadOnlyCollection<ICommunicatesRelationship>(specificCollection);
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="IActorGeneralization"/>.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IActorGeneralization> Generalizations
        {
            get
            {
                IList<IActorGeneralization> specificCollection = new List<IActorGeneralization>();
                // These are the generalizations this actor owns as the specialized side.
                // Specializations, by contrast, lists the links where this actor is the
                // generalized side.
                if (OwnedElements != null)
                {
                    foreach (var collectionItem in OwnedElements)
                    {
                        var specificItem = collectionItem as IActorGeneralization;
                        if (specificItem != null)
                        {
                            specificCollection.Add(specificItem);
                        }
                    }
                }

                return new ReadOnlyCollection<IActorGeneralization>(specificCollection);
            }
        }

        /// <summary>
        /// Gets or sets the package containing this actor.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IPackage Parent
        {
            get
            {
                var owner = InternalGetOwner();

                // A proxied owner is reloaded and unproxied so that the IPackage cast tests the
                // real type. Parent and ParentAsPattern share the single Owner, so at most one of
                // them is non-null at a time.
                if (owner is INHibernateProxy && _session != null) 
                {
                    owner = _session.Get<IPackage>(owner.Id);
                    if (owner != null)
                        owner = (IPackage) _session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                }
                return (owner as IPackage);
            }
            set
            {
                if ((Owner == null) || (Owner.Equals(value) == false))
                {
                    Owner = value;
                }
            }
        }

        #endregion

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
            // Delete hooks run before base.OnDelete. Unlike the generalization, the actor clears
            // no links here.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            base.OnDelete();
        }

        #endregion  

        #region Validation

        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                var errors = string.Empty;

                // Every hook runs, and the non-empty outcomes are joined with newlines into one
                // ValidationFailure.
                foreach (Func<IActor, ISession, string> del in ValidationMethod.GetInvocationList().Cast<Func<IActor, ISession, string>>())
                {
                    errors = errors + (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + del(this, _session);
                }

                if (!string.IsNullOrEmpty(errors))
                {
                    throw new ValidationFailure(errors);
                }
            }
        
        }

        #endregion

        #region Collections
        public virtual void AddItemToSpecializations(IActorGeneralization item)
        {
            // Going through the link's setter keeps both sides in step. The setter then calls
            // InternalAddItemToSpecializations itself, so this method must not add to the list as
            // well.
            if (item.GeneralizedActor != this)
            {
                item.GeneralizedActor = this; // This will call InternalAddItemTo collection
            }
        }

        public virtual void RemoveItemFromSpecializations(IActorGeneralization item)
        {
            // A deleted actor leaves its list untouched. This matches
            // InternalRemoveItemFromSpecializations, which also does nothing once the actor is
            // deleted.
            if (IsEntityDeleted) return;

            // A deleted link is removed only from this side, because its own GeneralizedActor is
            // left as it is. A live link is detached through its setter, which does both sides.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromSpecializations(item);
            }
            else
            {
                // The detach only goes ahead when the link really points at this actor, so another
                // actor's link is never cleared.
                if (item.GeneralizedActor == this)
                {
                    item.GeneralizedActor = null; // This will call InternalRemoveItemFrom
                }
            }
        }
        #endregion

        private static Func<IActor, ISession, string> _validationMethod;

        /// <summary>
        /// Get the activated validation method that will be called after all other validation have been performed.
        /// </summary>
        public static Func<IActor, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The swap is atomic, but += and -= read the current value before they write, so
                // registrations made at the same moment can be lost.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Add a validation method that will be called after all other validation have been performed.
        /// </summary>
        /// <param name="validationMethod">The validation method that will be called.</param>
        public static void AddValidationMethod(Func<IActor, ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Remove a validation method that will be called after all other validation have been performed.
        /// </summary>
        /// <param name="validationMethod">The validation method to remove.</param>
        public static void RemoveValidationMethod(Func<IActor, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }


        /// <summary>
        /// Used only by framework code! adds an inverse relationship, without control of other side of the relationship.
        /// </summary>
        /// <param name="item"></param>
        protected internal virtual void InternalAddItemToSpecializations(IActorGeneralization item)
        {
            // The list is not checked for duplicates. The generalization setter's change check is
            // what stops the same link from being added twice.
            _specializations.Add(item);
        }

        /// <summary>
        /// Used only by framework code! removes any inverse relationships, without control of other side of the relationship.
        /// This is used when the inverse relationship is going to be deleted, so no need to manipulate its collections
        /// </summary>
        /// <param name="item"></param>
        protected internal virtual void InternalRemoveItemFromSpecializations(IActorGeneralization item)
        {
            // While the actor is being deleted, its list is left alone, since the whole collection
            // goes away with it.
            if (!IsEntityDeleted)
            {
                _specializations.Remove(item);
            }
        }

        private static Action<ISession, IActor> _deletedMethod;

        /// <summary>
        /// Get the activated delete method that will be called after all other validation and deleted have been performed.
        /// </summary>
        public static Action<ISession, IActor> DeletedMethod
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
        public static void AddDeletedMethod(Action<ISession, IActor> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Remove a delete method that will be called after all other validation and deleted have been performed.
        /// </summary>
        /// <param name="deletedMethod">The delete method to remove</param>
        public static void RemoveDeletedMethod(Action<ISession, IActor> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        private static Action<ISession, IActor, string> _updatedMethod;

        /// <summary>
        /// Get the activated update method that will be called after all other validation and update have been performed.
        /// </summary>
        public static Action<ISession, IActor, string> UpdatedMethod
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
        public static void AddUpdatedMethod(Action<ISession, IActor, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Remove an update method that will be called after all other validation and update have been performed.
        /// </summary>
        /// <param name="updatedMethod">The update method to remove.</param>
        public static void RemoveUpdatedMethod(Action<ISession, IActor, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        private static Action<ISession, IActor> _savedMethod;

        /// <summary>
        /// Get the activated save method that will be called after all other validation updated.
        /// </summary>
        public static Action<ISession, IActor> SavedMethod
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
        public static void AddSavedMethod(Action<ISession, IActor> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Remove a save method that will be called after all other validation and save have been performed.
        /// </summary>
        /// <param name="savedMethod">The save method to remove.</param>
        public static void RemoveSavedMethod(Action<ISession, IActor> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        private string _identifier;

        /// <summary>
        /// Identifier of this actor
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string Identifier
        {
            get
            {
                return _identifier;
            }
            set
            {
                _identifier = value;
                // A change to Identifier fires the update hooks straight from the setter, and that
                // happens on every assignment, even when the value is the same.
                InvokeUpdatedMethods("Identifier");
            }
        }

        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual Pattern ParentAsPattern
        {
            get
            {
                var owner = InternalGetOwner();

                if (owner is INHibernateProxy && _session != null) 
                {
                    owner = _session.Get<Pattern>(owner.Id);
                    if (owner != null)
                        owner = (Pattern) _session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                }
                return (owner as Pattern);
            }
            set
            {
                if ((Owner == null) || (Owner.Equals(value) == false))
                {
                    Owner = value;
                }
            }
        }

        private string _actorDescriptionAsPlainText;

        /// <summary>
        /// ActorDescription as plain text
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual string ActorDescriptionAsPlainText
        {
            get
            {
                return _actorDescriptionAsPlainText;
            }
            protected set
            {
                _actorDescriptionAsPlainText = value;
            }
        }

        /// <summary>
        /// Invokes the registered update methods for the given property.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Hooks for this type run first, followed by the base hooks.
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
