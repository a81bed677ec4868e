/*
 * GlossaryEntry entity, stored as an IElement owned by a Glossary. It holds an RTF description and
 * a plain-text copy that is derived from the description whenever it is set. Static hook chains
 * for validation, save, delete and property updates hide the base class hooks and are shared by
 * all instances. The lifecycle overrides run them around the base behaviour using the current
 * session. The Glossary property reads and writes the shared Owner, unwrapping NHibernate proxies
 * where it can.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Linq;
    using NHibernate.Proxy;
    using DeletedMethodDelegate = System.Action<NHibernate.ISession, GlossaryEntry>;
    using RemoveMethodDelegate = System.Action<string, NHibernate.ISession>;
    using SavedMethodDelegate = System.Action<NHibernate.ISession, GlossaryEntry>;
    using UpdatedMethodDelegate = System.Action<NHibernate.ISession, GlossaryEntry, string>;
    using ValidationMethodDelegate = System.Func<GlossaryEntry, NHibernate.ISession, string>;

    [SemanticEntityName("GlossaryEntry")]
    [GuaranteedAcceessKind(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]

    ///<summary>
    /// This class is mapped to the GLOSSARY_ENTRY table. You can customize the behavior of this class by editing this class.
    ///</summary>
    public class GlossaryEntry : IElement
    {        private string _glossaryEntryDescription;
        [LargeTextFormat("RTF")]
        public virtual string GlossaryEntryDescription
        {
            get
            {
                return _glossaryEntryDescription;
            }
            set
            {
                // The field is stored first, then update handlers run, then the plain text is
                // recomputed. Handlers therefore see the new description but the old
                // GlossaryEntryDescriptionAsPlainText.
                this._glossaryEntryDescription = value;
                this.InvokeUpdatedMethods("GlossaryEntryDescription");
                // The second argument is passed as false to the converter, and this is the only
                // place shown that sets the plain-text copy.
                this.GlossaryEntryDescriptionAsPlainText = RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
        /// <summary>
        /// Static, so a handler added here applies to every GlossaryEntry in every session until it
        /// is removed.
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
            // Combine appends the handler to the chain, so handlers run in the order they were
            // added, and duplicates run more than once.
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
            // Save handlers run after the base save step.
            if (SavedMethod != null) SavedMethod(_session, this);
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }
        protected override void OnDelete()
        {
            // Delete handlers run before base.OnDelete.
            if (DeletedMethod != null) DeletedMethod(_session, this);
            base.OnDelete();
        }

        public override void Validate()
        {
            base.Validate();
            if (ValidationMethod != null)
            {
                string msg = string.Empty;
                // Every validator is called on its own, and their messages are joined with line
                // breaks. An empty result after a non-empty one still adds a line break.
                foreach (ValidationMethodDelegate method in ValidationMethod.GetInvocationList().Cast<ValidationMethodDelegate>())
                {
                    msg += (string.IsNullOrEmpty(msg) ? "" : Environment.NewLine) + method(this, _session);
                }
                // Nothing is thrown when every validator returns an empty string or null.
                if (!string.IsNullOrEmpty(msg)) throw new NHibernate.Classic.ValidationFailure(msg);
            }
        }

        [Subsets(typeof(IElement), "Owner")]
        ///<summary>
        ///Gets or sets the item.
        ///</summary>
        public virtual Glossary Glossary
        {
            get
            {
                // Returns null when the owner is not a Glossary.
                var result = InternalGetOwner();
                if (result is INHibernateProxy) // BugFix for object with a ValueType-Lambdas, there are NHibernate could generate a HibernateProxy
                    if (_session != null)
                    {
                        // A proxy may not cast to Glossary, so with a session the owner is
                        // reloaded by Id and unproxied. Without a session the proxy is cast as it
                        // is.
                        result = _session.Get<Glossary>(result.Id);
                        if (result != null) result = (Glossary)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                    }
                return result as Glossary;
            }
            set
            {
                // Writes Owner only when it differs, so reassigning the same Glossary leaves Owner
                // untouched.
                if (this.Owner == null || !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }
        private string _glossaryEntryDescriptionAsPlainText;
        [QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual string GlossaryEntryDescriptionAsPlainText
        {
            get
            {
                return _glossaryEntryDescriptionAsPlainText;
            }
            // Protected, so outside code cannot set it directly. It follows
            // GlossaryEntryDescription through that setter, and queries are denied access by its
            // attribute.
            protected set
            {
                this._glossaryEntryDescriptionAsPlainText = value;
            }
        }
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This type's handlers run before the base class ones.
            if (UpdatedMethod != null) UpdatedMethod(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }

    }
}
