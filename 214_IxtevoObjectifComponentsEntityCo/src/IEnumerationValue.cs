/*
 * Models one value of an enumeration as a persisted NHibernate entity whose owner is its
 * enumeration. Changing Value or TechnicalName stamps the entity, while setting Note also
 * refreshes a plain-text copy of the RTF. Static delegate chains are filled through the Add/Remove
 * methods and shared by every instance. The lifecycle overrides call them: validators in Validate,
 * saved handlers in OnSave after an MddId is assigned, deleted handlers in OnDelete before the
 * owner is stamped, and updated handlers in InvokeUpdatedMethods before the base call.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    #region Class IEnumerationValue

    [SemanticEntityName("EnumerationValue")]
    public class IEnumerationValue : IElement
    {
        #region Properties
        /// <summary>
        /// Backing fields; the Value and TechnicalName setters compare against these before calling
        /// SetTimeStamp.
        /// </summary>
        private string _value;
        private string _note;
        private string _technicalName;
        /// <summary>
        /// EnumerationValue description in free text
        /// </summary>		
        public virtual string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                // String inequality compares contents, so reassigning an equal string, or null
                // over null, skips SetTimeStamp.
                if (this._value != value)
                {
                    this._value = value;
                    SetTimeStamp();
                }
            }
        }
        /// <summary>
        /// Keeps the RTF
        /// </summary>		
        [LargeTextFormat("RTF")]
        public virtual string Note
        {
            get
            {
                return this._note;
            }
            set
            {
                // There is no change check and no SetTimeStamp here: every assignment, even of the
                // same RTF, stores it and recomputes NoteAsPlainText, so the two stay in step as
                // long as the plain text is only set through this setter.
                this._note = value;
                NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
        /// <summary>
        /// Keeps the technical name of the EnumerationValue.
        /// </summary>		
        public virtual string TechnicalName
        {
            get
            {
                return this._technicalName;
            }
            set
            {
                if (this._technicalName != value)
                {
                    this._technicalName = value;
                    SetTimeStamp();
                }
            }
        }
        /// <summary>
        /// The Enumeration where this EnumerationValue is placed in...
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumeration Parent
        {
            get
            {
                // The owner may be an NHibernate proxy. When a session is attached, it is re-read
                // as an IEnumeration by its Id and unwrapped to the real object. Without a
                // session, or when the owner is not a proxy, it is used as is. The final as-cast
                // gives null for any owner that is not an IEnumeration.
                var element = InternalGetOwner();
                
                // if this is a proxy we need to load the implementation since 
                // session.Get will not load a proxies implementation
                if(element is INHibernateProxy && _session != null) {
                    element = _session.Get<IEnumeration>(element.Id);
                    
                    // Get returns null when no row has that Id; Unproxy is then skipped and the
                    // getter returns null.
                    if (element != null) {
                        element = (IEnumeration)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                
                return element as Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumeration;
            }
            set
            {
                // Owner is written only when it differs, so assigning the current parent again
                // does not go through the Owner setter.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }
        #endregion
        
        #region interceptors
        /// <summary>
        /// Static, so one chain of validators serves every IEnumerationValue; the private setter
        /// writes the field with Interlocked.Exchange.
        /// </summary>
        private static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue, ISession, string> _validationMethod;
        public static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        protected override void OnLoad()
        {
            base.OnLoad();

        }

        protected override void OnSave()
        {
            base.OnSave();
        
            // MddId is assigned after base.OnSave and before the saved handlers run, so handlers
            // always see a non-empty Guid; an id set earlier is kept.
            if (_mddId == Guid.Empty)
            {
                _mddId = Guid.NewGuid();
            }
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
            // Deleted handlers run first, while the entity and its parent are still reachable.
            // Then the parent is stamped as changed, then base.OnDelete runs. A null or
            // non-IElement parent skips the stamp.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            if (Parent is IElement owner)
            {
                owner.SetTimeStamp();
            }
            base.OnDelete();
        }

        public override void Validate()
        {
            // base.Validate runs first; if it throws, no registered validator is called.
            base.Validate();

            if (ValidationMethod != null)
            {
                var arg = string.Empty;
                // Each delegate in the chain is called on its own, because invoking a multicast
                // Func directly would return only the last result. Null or empty results are
                // dropped and the rest are joined by newlines. For example, results "A", null and
                // "B" give "A", a newline, then "B", thrown as one ValidationFailure.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue, ISession, string>>())
                {
                    var message = method(this, _session);
                    if (!string.IsNullOrEmpty(message))
                    {
                        arg += (string.IsNullOrEmpty(arg) ? "" : Environment.NewLine) + message;
                    }
                }
                if (!string.IsNullOrEmpty(arg))
                {
                    throw new ValidationFailure(arg);
                }
            }

        }

        /// <summary>
        /// MddId of this entity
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
        /// Plain field with no timestamp on change; OnSave fills it when it is still Guid.Empty.
        /// </summary>
        private Guid _mddId;

        public static void AddValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue, ISession, string> validationMethod)
        {
            // Combines onto the shared static chain; handlers run in the order added, and adding
            // the same delegate twice makes it run twice.
            Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue.ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue, ISession, string> validationMethod)
        {
            // Removes the last matching registration; removing one that was never added leaves the
            // chain unchanged.
            Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue.ValidationMethod -= validationMethod;
        }

        private static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue> _deletedMethod;

        public static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue> deletedMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue.DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue> deletedMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue.DeletedMethod -= deletedMethod;
        }

        private static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue, string> _updatedMethod;

        public static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue, string> updatedMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue.UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue, string> updatedMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue.UpdatedMethod -= updatedMethod;
        }

        private static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue> _savedMethod;

        public static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue> savedMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue.SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue> savedMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue.SavedMethod -= savedMethod;
        }

        #endregion
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string NoteAsPlainText
        {
            // In this class it is only written by the Note setter, which derives it from the RTF.
            get { return _noteAsPlainText; }
            protected set { _noteAsPlainText = value; }
        }

        private string _noteAsPlainText;
        
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Type-specific handlers receive the property name and run before the base handlers.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }
    }
    #endregion
}
