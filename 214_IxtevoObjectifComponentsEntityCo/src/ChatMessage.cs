/*
 * Holds a chat message entity for NHibernate that extends Message with a sending DatabaseUser, a
 * sender full-name text and a parent Chat. The reference getters unwrap lazy NHibernate proxies so
 * callers get the loaded object. The Chat setter keeps the chat's message collection in step with
 * this reference. Static delegate chains for validation, save, update and delete let other code
 * attach behaviour; being declared `new`, they are kept apart from Message's own chains. The
 * lifecycle overrides combine base logic with these chains in a fixed order, shown in each method.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Criterion;
    using NHibernate.Linq;
    using NHibernate.Proxy;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    [SemanticEntityName("ChatMessage")]
    public class ChatMessage : Message
    {
        /// <summary>
        /// These fields may hold NHibernate proxies, so read them through the properties, which
        /// unwrap them.
        /// </summary>
        private DatabaseUser _sendByUser;
        private string _sendByUserFullName;
        private Chat _chat;
        #pragma warning restore
        #region Properties
        public virtual DatabaseUser SendByUser
        {
            get
            {
                // When the field holds an NHibernate proxy, the proxy is loaded if it is still
                // uninitialized and the real DatabaseUser behind it is returned, so callers never
                // get the proxy type. A plain object or null is returned as is.
                INHibernateProxy proxy = _sendByUser as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (DatabaseUser)initializer.GetImplementation();
                }
                return _sendByUser;
            }
            set
            {
                // The field is written only when the value differs, and no update handler is
                // raised for this property.
                if (_sendByUser != value)
                {
                    _sendByUser = value;
                }
            }
        }
        /// <summary>QueryAccessRestrictionKind.ReadOnly</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string SendByUserFullName
        {
            get
            {
                return _sendByUserFullName;
            }
            set
            {
                // Unlike the reference setters, this raises the update handlers on every
                // assignment, even when the value is unchanged.
                _sendByUserFullName = value;
                InvokeUpdatedMethods("SendByUserFullName");
            }
        }
        public virtual Chat Chat
        {
            get
            {
                INHibernateProxy proxy = _chat as INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (Chat)initializer.GetImplementation();
                }
                return _chat;
            }
            set
            {
                // Moving to another chat first detaches this message from the old chat's
                // collection and then attaches it to the new one, so both sides of the association
                // agree. Assigning null only detaches.
                if (_chat != value)
                {
                    if (_chat != null)
                    {
                        _chat.InternalRemoveItemFromChatMessages(this);
                    }
                    _chat = value;
                    if (_chat != null)
                    {
                        _chat.InternalAddItemToChatMessages(this);
                    }
                }
            }
        }
        #endregion
        #region ENSURE Constructors
        public ChatMessage()
        {
        }
        #endregion
        #region Logic
        /// <summary>
        /// This chain is shared by every ChatMessage and stays null until a validator is added.
        /// </summary>
        private static Func<ChatMessage, NHibernate.ISession, string> _validationMethod;
        public static new Func<ChatMessage, NHibernate.ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The new chain is published with an atomic exchange, so a reader sees either the
                // old delegate or the new one.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        /// <summary>
        /// Appends to the multicast chain. Combining with a null chain just yields the added
        /// delegate, and adding the same delegate twice makes it run twice.
        /// </summary>
        public static new void AddValidationMethod(Func<ChatMessage, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (Func<ChatMessage, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        public static new void RemoveValidationMethod(Func<ChatMessage, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching entry. Removing the only entry leaves null,
            // and removing a delegate that is not in the chain changes nothing.
            ValidationMethod = (Func<ChatMessage, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        private static Action<NHibernate.ISession, ChatMessage> _deletedMethod;
        public static new Action<NHibernate.ISession, ChatMessage> DeletedMethod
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
        public static new void AddDeletedMethod(Action<NHibernate.ISession, ChatMessage> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, ChatMessage>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        public static new void RemoveDeletedMethod(Action<NHibernate.ISession, ChatMessage> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, ChatMessage>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        private static Action<NHibernate.ISession, ChatMessage, string> _updatedMethod;
        public static new Action<NHibernate.ISession, ChatMessage, string> UpdatedMethod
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
        public static new void AddUpdatedMethod(Action<NHibernate.ISession, ChatMessage, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, ChatMessage, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        public static new void RemoveUpdatedMethod(Action<NHibernate.ISession, ChatMessage, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, ChatMessage, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        private static Action<NHibernate.ISession, ChatMessage> _savedMethod;
        public static new Action<NHibernate.ISession, ChatMessage> SavedMethod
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
        public static new void AddSavedMethod(Action<NHibernate.ISession, ChatMessage> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, ChatMessage>)Delegate.Combine(SavedMethod, savedMethod);
        }
        public static new void RemoveSavedMethod(Action<NHibernate.ISession, ChatMessage> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, ChatMessage> )Delegate.Remove(SavedMethod, savedMethod);
        }
        protected override void OnLoad()
        {
            base.OnLoad();
        }
        protected override void OnSave()
        {
            // Base save logic runs before the ChatMessage save handlers, which receive the session
            // stored by the lifecycle callbacks.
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
            // Delete handlers run while Chat and SendByUser are still set. Clearing Chat
            // afterwards removes this message from its chat's collection, and the base delete runs
            // last.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            Chat = null;
            SendByUser = null;
            base.OnDelete();
        }
        public override void Validate()
        {
            // Base validation runs first and can throw before any ChatMessage validator is called.
            base.Validate();
            if (ValidationMethod != null)
            {
                string validationErrorText = string.Empty;
                // Each validator is called on its own and its result is appended, with a newline
                // in front once the text is non-empty. For example, results "", "A" and "B" build
                // "", then "A", then "A\nB", and that text is thrown as a ValidationFailure. If
                // every result is empty or null, nothing is thrown.
                foreach (Func<ChatMessage, NHibernate.ISession, string> validation in ValidationMethod.GetInvocationList().Cast<Func<ChatMessage, NHibernate.ISession, string>>())
                {
                    validationErrorText += (string.IsNullOrEmpty(validationErrorText) ? string.Empty : Environment.NewLine) + validation(this, _session);
                }
                if (!string.IsNullOrEmpty(validationErrorText))
                {
                    throw new NHibernate.Classic.ValidationFailure(validationErrorText);
                }
            }
        }
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Handlers registered on ChatMessage get the property name first, and then the base
            // handlers run.
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
        #endregion
    }
}
