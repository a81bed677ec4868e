/*
 * Glossary entity, stored as an IElement whose owner is either a Project or an Organization and
 * whose owned elements include its GlossaryEntry items. It keeps its own static hook chains for
 * validation, save, delete and property updates. These hide the base class hooks of the same names
 * and are shared by every Glossary instance. The lifecycle overrides call the base behaviour and
 * then run these chains against the current session. Both typed owner properties read and write
 * the same underlying Owner, so setting one replaces the other.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Linq;
    using NHibernate.Proxy;
    using DeletedMethodDelegate = System.Action<NHibernate.ISession, Glossary>;
    using RemoveMethodDelegate = System.Action<string, NHibernate.ISession>;
    using SavedMethodDelegate = System.Action<NHibernate.ISession, Glossary>;
    using UpdatedMethodDelegate = System.Action<NHibernate.ISession, Glossary, string>;
    using ValidationMethodDelegate = System.Func<Glossary, NHibernate.ISession, string>;

    [SemanticEntityName("Glossary")]
    [GuaranteedAcceessKind(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]

    ///<summary>
    /// This class is mapped to the GLOSSARY table. You can customize the behavior of this class by editing this class.
    ///</summary>
    public class Glossary : IElement
    {
        /// <summary>
        /// Static, so a handler added here runs for every Glossary in every session until it is
        /// removed.
        /// </summary>
        private static ValidationMethodDelegate _validationMethod;
        public new static ValidationMethodDelegate ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        public new static void AddValidationMethod(ValidationMethodDelegate validationMethod)
        {
            // Delegate.Combine appends the handler to the end of the chain, so handlers run in the
            // order they were added. Adding the same handler twice makes it run twice, and Remove
            // drops only its last occurrence.
            ValidationMethod = (ValidationMethodDelegate)Delegate.Combine(ValidationMethod, validationMethod);
        }
        public new static void RemoveValidationMethod(ValidationMethodDelegate validationMethod)
        {
            ValidationMethod = (ValidationMethodDelegate)Delegate.Remove(ValidationMethod, validationMethod);
        }
        private static DeletedMethodDelegate _deletedMethod;
        public new static DeletedMethodDelegate DeletedMethod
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
        public new static void AddDeletedMethod(DeletedMethodDelegate deletedMethod)
        {
            DeletedMethod = (DeletedMethodDelegate)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        public new static void RemoveDeletedMethod(DeletedMethodDelegate deletedMethod)
        {
            DeletedMethod = (DeletedMethodDelegate)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        private static UpdatedMethodDelegate _updatedMethod;
        public new static UpdatedMethodDelegate UpdatedMethod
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
        public new static void AddUpdatedMethod(UpdatedMethodDelegate updatedMethod)
        {
            UpdatedMethod = (UpdatedMethodDelegate)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        public new static void RemoveUpdatedMethod(UpdatedMethodDelegate updatedMethod)
        {
            UpdatedMethod = (UpdatedMethodDelegate)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        private static SavedMethodDelegate _savedMethod;
        public new static SavedMethodDelegate SavedMethod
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
        public new static void AddSavedMethod(SavedMethodDelegate savedMethod)
        {
            SavedMethod = (SavedMethodDelegate)Delegate.Combine(SavedMethod, savedMethod);
        }
        public new static void RemoveSavedMethod(SavedMethodDelegate savedMethod)
        {
            SavedMethod = (SavedMethodDelegate)Delegate.Remove(SavedMethod, savedMethod);
        }

        protected override void OnLoad()
        {
            base.OnLoad();
        }

        protected override void OnSave()
        {
            base.OnSave();
            // Runs after base.OnSave, so save handlers see whatever the base save step has already
            // set.
            if (SavedMethod != null) SavedMethod(_session, this);
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }
        protected override void OnDelete()
        {
            // Delete handlers run before base.OnDelete, while the entity is still in its
            // pre-delete state.
            if (DeletedMethod != null) DeletedMethod(_session, this);
            base.OnDelete();
        }

        public override void Validate()
        {
            base.Validate();
            if (ValidationMethod != null)
            {
                string msg = string.Empty;
                // Each validator in the chain is called separately so that every message is
                // collected, not just the return value of the last delegate.
                foreach (ValidationMethodDelegate method in ValidationMethod.GetInvocationList().Cast<ValidationMethodDelegate>())
                {
                    // The messages are joined with a line break between them.
                    msg += (string.IsNullOrEmpty(msg) ? "" : Environment.NewLine) + method(this, _session);
                }
                // Example: validators returning "", "A" and "B" give "A", a line break, then "B".
                // An empty result before any message adds nothing, but an empty result after one
                // still adds a line break.
                if (!string.IsNullOrEmpty(msg)) throw new NHibernate.Classic.ValidationFailure(msg);
            }
        }

        [Subsets(typeof(IElement), "OwnedElements")]
        ///<summary>
        ///Get a list of items in this collection.
        ///</summary>
        public virtual ReadOnlyCollection<GlossaryEntry> GlossaryEntries
        {
            get
            {
                // A new list is built on every read, so the returned collection is a snapshot that
                // does not follow later changes to OwnedElements.
                IList<GlossaryEntry> result = new List<GlossaryEntry>();
                if (OwnedElements != null)
                {
                    foreach (object item in OwnedElements)
                    {
                        // The "as" cast skips owned elements of other types, and an empty
                        // collection is returned when OwnedElements is null.
                        GlossaryEntry cast = item as GlossaryEntry;
                        bool add = true;
                        if (cast != null && add)
                        {
                            result.Add(cast);
                        }
                    }
                }
                return new ReadOnlyCollection<GlossaryEntry>(result);
            }
        }
        [Subsets(typeof(IElement), "Owner")]
        ///<summary>
        ///Gets or sets the item.
        ///</summary>
        public virtual Project Project
        {
            get
            {
                // Owner is shared with the Organization property. This getter returns null when
                // the owner is not a Project.
                var result = InternalGetOwner();
                if (result is INHibernateProxy) // BugFix for object with a ValueType-Lambdas, there are NHibernate could generate a HibernateProxy
                    if (_session != null)
                    {
                        // An NHibernate proxy may not be castable to Project, so the owner is
                        // reloaded by Id and unproxied to get the real instance. Without a session
                        // the proxy itself is cast, which yields null unless its class derives
                        // from Project.
                        result = _session.Get<Project>(result.Id);
                        if (result != null) result = (Project)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                    }
                return result as Project;
            }
            set
            {
                // Assigns only when the owner actually changes, so setting the current owner again
                // does not touch Owner. Assigning a Project replaces an Organization owner.
                if (this.Owner == null || !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }
        [Subsets(typeof(IElement), "Owner")]
        ///<summary>
        ///Gets or sets the item.
        ///</summary>
        public virtual Organization Organization
        {
            get
            {
                var result = InternalGetOwner();
                if (result is INHibernateProxy) // BugFix for object with a ValueType-Lambdas, there are NHibernate could generate a HibernateProxy
                    if (_session != null)
                    {
                        // Same reload and unproxy step as in Project, here for an Organization
                        // owner.
                        result = _session.Get<Organization>(result.Id);
                        if (result != null) result = (Organization)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                    }
                return result as Organization;
            }
            set
            {
                if (this.Owner == null || !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This type's update handlers run before the base class ones, and each gets the name
            // of the property that changed.
            if (UpdatedMethod != null) UpdatedMethod(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }

    }
}
