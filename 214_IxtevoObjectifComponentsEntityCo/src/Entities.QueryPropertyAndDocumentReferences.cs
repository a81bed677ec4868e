/*
 * Defines three NHibernate-mapped entities. QueryProperty is an element owned by a QueryInstance;
 * it carries display, sort and date-format settings and may point to a QueryJoin and a QueryType.
 * DocumentTemplateReference and DocumentReference are dependency relations: a template or a
 * document is the client and owner, and the referenced server element may be a template, a
 * QueryInstance, a HierarchicalQuery or any IElement. Each class keeps its own static delegate
 * chains for validation, save, update and delete. The static Add/Remove methods fill these chains,
 * and the class's overrides of Validate, OnSave, OnDelete and InvokeUpdatedMethods call them, so
 * every handler applies to every instance of that class. The relationship getters turn NHibernate
 * proxies into loaded objects through the instance's session before checking their type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NHibernate;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
/// Ett <see cref="QueryProperty"/> är ett element som refererar till ett element i
/// en <see cref="QueryInstance"/>-stuktur. Informationen flera egenskaper definieras
/// i klassen <see cref="QueryProperty"/> och dess relationer, bland annat information
/// om hur kolumnens värde ska formatteras.
/// Vanligt förekommande namn i andra system är kolumndefinitioner, fört o.dyl.
/// </summary>

    [SemanticEntityName("QueryProperty")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public class QueryProperty : IElement
    {
        #region /* Fields */

        /// <summary>
        /// Plain backing field: the DisplayName setter does not call InvokeUpdatedMethods, so
        /// update handlers are not told about name changes.
        /// </summary>
        private string _displayName;
        /// <summary>
        /// Like DisplayName, PropertyKind is stored without any update notification.
        /// </summary>
        private QueryPropertyKind _propertyKind;
        /// <summary>
        /// May hold an NHibernate lazy proxy rather than a loaded QueryJoin. The QueryJoin getter
        /// unwraps it, so code should read the property, not this field.
        /// </summary>
        private QueryJoin _queryJoin;
        /// <summary>
        /// May hold a lazy proxy, like _queryJoin. The QueryType getter loads it and returns the
        /// real object.
        /// </summary>
        private QueryType _queryType;
        /// <summary>
        /// Static multicast chain shared by every QueryProperty instance. It is null until a
        /// validator is added and becomes null again when the last one is removed, which is why
        /// each caller checks for null first.
        /// </summary>
        private static Func<QueryProperty, ISession, string> _validationMethod;
        /// <summary>
        /// Static chain run from OnDelete before the object's references are cleared. It holds
        /// handlers for all instances of the class.
        /// </summary>
        private static Action<ISession, QueryProperty> _deletedMethod;
        /// <summary>
        /// Static chain run from InvokeUpdatedMethods; each handler also receives the name of the
        /// property that changed.
        /// </summary>
        private static Action<ISession, QueryProperty, string> _updatedMethod;
        /// <summary>
        /// Static chain run from OnSave after the base save logic has finished.
        /// </summary>
        private static Action<ISession, QueryProperty> _savedMethod;

        #endregion /* Fields */

        #region /* Properties */

        /// <summary>
        /// Ersättningsnamn för objektet. Denna text ska visas för användaren i alla gränssnitt.
        /// </summary>
        public virtual string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Refererar typen av fältet som objektet refererar till.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual QueryPropertyKind PropertyKind
        {
            get { return _propertyKind; }
            set { _propertyKind = value; }
        }

        /// <summary>
        /// Anger exakt vilket dataellement i en datastruktur (<see cref="QueryInstance"/>)
        /// som ska refereras till.
        /// </summary>
        public virtual QueryJoin QueryJoin
        {
            get
            {
                // Only a proxy needs unwrapping; a loaded instance or null falls through to the
                // plain return below.
                INHibernateProxy proxy = _queryJoin as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        // Loads the proxied row if it has not been fetched yet, so
                        // GetImplementation has a real object to return.
                        initializer.Initialize();
                    }
                    // Returns the underlying QueryJoin, not the proxy, so callers get the concrete
                    // type and its actual field values.
                    return (QueryJoin)initializer.GetImplementation();
                }
                return _queryJoin;
            }
            set
            {
                // Writes the field only when the new value differs under the != operator;
                // assigning the same value again leaves the field untouched.
                if (_queryJoin != value)
                {
                    _queryJoin = value;
                }
            }
        }
        /// <summary>
        /// Anger den typ som dataelementet (som kolumnen representerar) ska visas som.
        /// </summary>
        public virtual QueryType QueryType
        {
            get
            {
                // Same unwrapping as QueryJoin: a proxy is initialized on first read and its
                // implementation is returned in its place.
                INHibernateProxy proxy = _queryType as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (QueryType)initializer.GetImplementation();
                }
                return _queryType;
            }
            set
            {
                // Skips the write when the value is unchanged. Setting null here is also how
                // OnDelete drops the reference.
                if (_queryType != value)
                {
                    _queryType = value;
                }
            }
        }
        /// <summary>
        /// Returnerar eller anger den metod som <see cref="QueryProperty"/>-klassen använder för validering.
        /// </summary>

        public static Func<QueryProperty, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange swaps the whole delegate reference in a single step.
                // Delegates are immutable, so a thread reading the chain sees either the old list
                // or the new one.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        /// <summary>
        /// Adds nothing to the base load behaviour.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();

        }

        /// <summary>
        /// The base save logic runs first, so saved handlers see the object after base processing.
        /// </summary>
        protected override void OnSave()
        {
            base.OnSave();

            // The chain is null when no handler is registered; calling it without this check would
            // throw.
            if (SavedMethod != null)
            {
                // A multicast call runs the handlers in the order they were added. If one handler
                // throws, the handlers after it do not run and the exception reaches the caller of
                // OnSave.
                SavedMethod(_session, this);
            }

        }

        /// <summary>
        /// Adds nothing to the base update. Property-level notifications go through
        /// InvokeUpdatedMethods, not through this hook.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();

        }

        /// <summary>
        /// Runs the deleted handlers first, then clears QueryType and QueryJoin, then runs the base
        /// delete.
        /// </summary>
        protected override void OnDelete()
        {
            // Handlers run while QueryType and QueryJoin are still set, so they can still inspect
            // what the property pointed to.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }




            // Goes through the setter, which sees a non-null old value and stores null.
            QueryType = null;


            // Clears the join reference last among the local steps, just before the base delete
            // runs.
            QueryJoin = null;


            base.OnDelete();
        }

        /// <summary>
        /// Runs the base validation first, then every registered validator, and throws one combined
        /// failure if any validator returned text.
        /// </summary>
        public override void Validate()
        {
            // If the base validation throws, the class-level validators never run.
            base.Validate();

            if (ValidationMethod != null)
            {
                string exceptionMessage = string.Empty;
                // GetInvocationList lets each validator run separately so every returned string is
                // kept; calling a multicast Func directly would give only the last handler's
                // result.
                foreach (Func<QueryProperty, ISession, string> validationMethod
                    in ValidationMethod.GetInvocationList().Cast<Func<QueryProperty, ISession, string>>())
                {
                    // Worked trace for validators returning "A", null and "B": after the first the
                    // text is "A", after the second "A" plus a newline (a null result adds nothing
                    // but the separator), after the third "A", two newlines, "B". If every
                    // validator returns null or empty, the text stays empty and nothing is thrown.
                    exceptionMessage += (string.IsNullOrEmpty(exceptionMessage) ? string.Empty : System.Environment.NewLine) +
                        validationMethod.Invoke(this, _session);
                     
                }
                // Any accumulated text, even one made only of separators, is thrown as a single
                // NHibernate ValidationFailure.
                if (!string.IsNullOrEmpty(exceptionMessage)) { throw new NHibernate.Classic.ValidationFailure(exceptionMessage); }
            }
        }

        #region /* Relationships */

        /// <summary>
        /// Det hierarkiska element som denna förfrågans kolumner (propertys) tillhör.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual QueryInstance QueryInstance
        {
            // Typed view of the Owner slot. It gives the owning QueryInstance, or null when the
            // owner is missing or of another type.
            get
            {
                // InternalGetOwner returns the owner in its general IElement form, possibly as a
                // proxy.
                IElement instance = InternalGetOwner();

                // A proxy is reloaded only when this entity has a session. Without one, the proxy
                // is kept and passes the type check below only if it is itself a QueryInstance.
                if (instance is INHibernateProxy && _session != null)
                {
                    // Fetches the owner again by its Id as a QueryInstance from the same session.
                    // If the session finds nothing, null flows through to the final check and null
                    // is returned.
                    instance = _session.Get<QueryInstance>(instance.Id);
                    if(instance != null)
                    {
                        // Unproxy returns the real object behind any proxy the session handed
                        // back, so the type check below sees the concrete class.
                        instance = (QueryInstance)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                // An owner of any other IElement subtype gives null here, not an exception.
                return instance is QueryInstance ? (QueryInstance)instance : null;
            }
            set
            {
                // Assigns Owner only when it is currently null or not equal to the new value, so
                // setting the same owner again leaves it untouched.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }

        #endregion /* Relationships */

        /// <summary>
        /// Delegate.Combine appends the new validator to the chain, and combining with a null chain
        /// gives the validator itself. Adding the same delegate twice registers it twice, so it
        /// runs twice and its message appears twice.
        /// </summary>
        public static void AddValidationMethod(Func<QueryProperty, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<QueryProperty, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching entry. Removing a delegate that is not in the
        /// chain leaves the chain unchanged, and removing the only entry sets the chain back to
        /// null.
        /// </summary>
        public static void RemoveValidationMethod(Func<QueryProperty, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<QueryProperty, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion /* Properties */

        #region /* Methods */

        /// <summary>
        /// Returnerar eller anger den metod som <see cref="QueryProperty"/>-klassen använder.
        /// Denna metod anropas när ett objekt av klassen borttaget från databasen.
        /// </summary>

        public static Action<ISession, QueryProperty> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                // Atomic reference swap, as with ValidationMethod. Only the Add/Remove methods
                // below reach this private setter.
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }


        /// <summary>
        /// Appends to the deleted chain; handlers run in the order they were added.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, QueryProperty> deletedMethod)
        {
            DeletedMethod = (Action<ISession, QueryProperty>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the last registration of the given handler, if present.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, QueryProperty> deletedMethod)
        {
            DeletedMethod = (Action<ISession, QueryProperty>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Returnerar eller anger den metod som <see cref="QueryProperty"/>-klassen använder.
        /// Denna metod anropas när ett objekt av klassen uppdateras i databasen.
        /// </summary>

        public static Action<ISession, QueryProperty, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                // The private setter keeps Add/Remove as the only way to change the chain from
                // outside.
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }


        /// <summary>
        /// Handlers added here run on every InvokeUpdatedMethods call, including the ones made by
        /// SortIndex, SortOrder, DateTimeFormat and IsHidden.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, QueryProperty, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, QueryProperty, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, QueryProperty, string> updatedMethod)
        {
            // Once the last handler is removed, the chain is null again and InvokeUpdatedMethods
            // skips the class-level call.
            UpdatedMethod = (Action<ISession, QueryProperty, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Returnerar eller anger den metod som <see cref="QueryProperty"/>-klassen använder.
        /// Denna metod anropas när ett nytt objekt av klassen spardas i databasen.
        /// </summary>

        public static Action<ISession, QueryProperty> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                // Same atomic swap as the other chains.
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }


        public static void AddSavedMethod(Action<ISession, QueryProperty> savedMethod)
        {
            // Appends a handler that OnSave calls for every QueryProperty of any session.
            SavedMethod = (Action<ISession, QueryProperty>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, QueryProperty> savedMethod)
        {
            SavedMethod = (Action<ISession, QueryProperty>)Delegate.Remove(SavedMethod, savedMethod);
        }


        #endregion /* Methods */

        #region /* Role Properties */

        /// <summary>
        /// Null means the column is not sorted; a value places it among the other sorted elements.
        /// </summary>
        private long? _sortIndex;

        /// <summary>
        /// Anger placering i ordning i förhållande till övriga element i en sortering.<br/>
        /// <br/>
        /// Ska vara Null om ingen sortering på kolumnen ska göras.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual long? SortIndex
        {
            get { return _sortIndex; }
            set
            {
                // The value is stored before the notification, so update handlers read the new
                // value.
                _sortIndex = value;
                // Called on every set, even when the value is unchanged, so handlers can receive
                // repeated notifications for the same value.
                InvokeUpdatedMethods(@"SortIndex");
            }
        }

        private SortOrderKind _sortOrder;

        /// <summary>
        /// Anger sorteringsordning.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual SortOrderKind SortOrder
        {
            get { return _sortOrder; }
            set
            {
                // Stored first and then announced under the name "SortOrder", with no check for an
                // unchanged value.
                _sortOrder = value;
                InvokeUpdatedMethods(@"SortOrder");
            }
        }

        private DateTimeFormat _dateTimeFormat;

        /// <summary>
        /// Om egenskapens värde är ett datum och det ska visas för användaren anges här hur det ska visas.
        /// </summary>
        public virtual DateTimeFormat DateTimeFormat
        {
            get { return _dateTimeFormat; }
            set
            {
                // Assigning a null format also triggers a notification.
                _dateTimeFormat = value;
                InvokeUpdatedMethods(@"DateTimeFormat");
            }
        }

        /// <summary>
        /// Anropa objektets metoder för uppdatering
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Class-level handlers run before the base notification. If a handler throws,
            // base.InvokeUpdatedMethods is not reached.
            if (UpdatedMethod != null)
            {
				// Passes this entity's session and the changed property's name to every handler in
				// the chain.
				UpdatedMethod(_session, this, propertyName);
            }
            // Passes the same property name on to the base implementation's own update handling.
            base.InvokeUpdatedMethods(propertyName);
        }

        private bool _isHidden;

        /// <summary>
        /// Anger om kolumnen ska visas i uträkningsgraden. Kan exempelvis används om det finns behov av endast mellanberäkning.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual bool IsHidden
        {
            get { return _isHidden; }
            set
            {
                // Like the other role properties, the new value is announced under its property
                // name right after storing.
                _isHidden = value;
                InvokeUpdatedMethods(@"IsHidden");
            }
        }

        #endregion /* Role Properties */

    }

    /// <summary>
/// <see cref="DocumentTemplateReference"/> anger vilket element som en textmall har
/// en bindning till. <see cref="DocumentTemplateReference"/> används till exempel när ett
/// bestyckningsprojekt ska skapas.
/// </summary>

    [SemanticEntityName("DocumentTemplateReference")]
    public class DocumentTemplateReference : IDependsRelationship
    {
        #region /* Fields */

        /// <summary>
        /// Separate static chain from QueryProperty's: validators added here run only for
        /// DocumentTemplateReference instances.
        /// </summary>
        private static Func<DocumentTemplateReference, ISession, string> _validationMethod;
        /// <summary>
        /// Backing field for BookmarkName; its setter does not notify update handlers.
        /// </summary>
        private string _bookmarkName;
        private static Action<ISession, DocumentTemplateReference> _deletedMethod;
        private static Action<ISession, DocumentTemplateReference, string> _updatedMethod;
        private static Action<ISession, DocumentTemplateReference> _savedMethod;

        #endregion /* Fields */

        #region /* Properties */

        /// <summary>
        /// Returnerar eller anger den metod som <see cref="DocumentTemplateReference"/>-klassen använder för validering.
        /// </summary>

        public static Func<DocumentTemplateReference, ISession, string> ValidationMethod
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
        /// <summary>
        /// Adds nothing to the base load behaviour.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();

        }

        /// <summary>
        /// Base save first, then the class's saved handlers with this entity's session.
        /// </summary>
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

        /// <summary>
        /// Unlike QueryProperty.OnDelete, no relationship is cleared here; the handlers run and the
        /// base delete follows.
        /// </summary>
        protected override void OnDelete()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }




            base.OnDelete();
        }

        /// <summary>
        /// Same collection scheme as QueryProperty.Validate: each validator runs on its own,
        /// results are joined with newlines, and any non-empty text is thrown as one
        /// ValidationFailure.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                string exceptionMessage = string.Empty;
                foreach (Func<DocumentTemplateReference, ISession, string> validationMethod
                    in ValidationMethod.GetInvocationList().Cast<Func<DocumentTemplateReference, ISession, string>>())
                {
                    // The separator is added only once some text has gathered, so leading empty
                    // results leave no newline behind.
                    exceptionMessage += (string.IsNullOrEmpty(exceptionMessage) ? string.Empty : System.Environment.NewLine) +
                        validationMethod.Invoke(this, _session);
                     
                }
                if (!string.IsNullOrEmpty(exceptionMessage)) { throw new NHibernate.Classic.ValidationFailure(exceptionMessage); }
            }
        }

        #region /* Relationships */

        /// <summary>
        /// Den <see cref="DocumentTemplate"/>-malls bindningar som är aktuella i detta sammanhang.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual DocumentTemplate ChildTemplate
        {
            // One of four typed views of the ServerElement slot, along with QueryInstance,
            // ReferencedContentElement and HierarchicalQuery. Setting any of them replaces what
            // the others read, and a typed getter returns null when the stored element is a
            // different type.
            get
            {
                IElement instance = InternalGetServerElement();

                if (instance is INHibernateProxy && _session != null)
                {
                    // Reloads the server element by Id as a DocumentTemplate, then unwraps any
                    // proxy so the type test sees the real class.
                    instance = _session.Get<DocumentTemplate>(instance.Id);
                    if(instance != null)
                    {
                        instance = (DocumentTemplate)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                return instance is DocumentTemplate ? (DocumentTemplate)instance : null;
            }
            set
            {
                // Writes ServerElement only when it is null or not equal to the new value.
                if (ServerElement == null || !ServerElement.Equals(value))
                {
                    ServerElement = value;
                }
            }
        }

        /// <summary>
        /// Den underliggande <see cref="DocumentTemplate"/>-mall som denna <see cref="DocumentTemplateReference"/> tillhör.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual DocumentTemplate ParentTemplate
        {
            // Reads the ClientElement slot, which is separate from the Owner slot behind
            // ParentAsDocumentTemplate. The two properties can therefore refer to different
            // templates.
            get
            {
                IElement instance = InternalGetClientElement();

                if (instance is INHibernateProxy && _session != null)
                {
                    instance = _session.Get<DocumentTemplate>(instance.Id);
                    if(instance != null)
                    {
                        instance = (DocumentTemplate)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                // Gives null when the client element is absent, could not be loaded, or is not a
                // DocumentTemplate.
                return instance is DocumentTemplate ? (DocumentTemplate)instance : null;
            }
            set
            {
                if (ClientElement == null || !ClientElement.Equals(value))
                {
                    ClientElement = value;
                }
            }
        }

        #endregion /* Relationships */

        #region /* Role Properties */

        /// <summary>
        /// Ersättningsnamn för objektet. Detta bokmärke.
        /// </summary>
        public virtual string BookmarkName
        {
            // Stored as is; no update handlers are invoked.
            get { return _bookmarkName; }
            set { _bookmarkName = value; }
        }

        #endregion /* Role Properties */

        #region /* Relationships */

        /// <summary>
        /// Den <see cref="DocumentTemplate"/> som äger denna <see cref="DocumentTemplateReference"/>.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual DocumentTemplate ParentAsDocumentTemplate
        {
            // Typed view of the Owner slot, resolved the same way as the other relationship
            // getters.
            get
            {
                IElement instance = InternalGetOwner();

                if (instance is INHibernateProxy && _session != null)
                {
                    instance = _session.Get<DocumentTemplate>(instance.Id);
                    if(instance != null)
                    {
                        instance = (DocumentTemplate)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                return instance is DocumentTemplate ? (DocumentTemplate)instance : null;
            }
            set
            {
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }

        /// <summary>
        /// Den <see cref="QueryInstance"/> som denna <see cref="DocumentTemplateReference"/> pekar på.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual QueryInstance QueryInstance
        {
            // Shares the ServerElement slot with ChildTemplate: assigning a QueryInstance here
            // makes ChildTemplate return null, and the reverse holds too.
            get
            {
                IElement instance = InternalGetServerElement();

                if (instance is INHibernateProxy && _session != null)
                {
                    instance = _session.Get<QueryInstance>(instance.Id);
                    if(instance != null)
                    {
                        instance = (QueryInstance)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                return instance is QueryInstance ? (QueryInstance)instance : null;
            }
            set
            {
                if (ServerElement == null || !ServerElement.Equals(value))
                {
                    ServerElement = value;
                }
            }
        }

        #endregion /* Relationships */

        public static void AddValidationMethod(Func<DocumentTemplateReference, ISession, string> validationMethod)
        {
            // Adds the validator only to this class's chain; QueryProperty and DocumentReference
            // keep their own chains.
            ValidationMethod = (Func<DocumentTemplateReference, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<DocumentTemplateReference, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<DocumentTemplateReference, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion /* Properties */

        #region /* Methods */

        /// <summary>
        /// Returnerar eller anger den metod som <see cref="DocumentTemplateReference"/>-klassen använder.
        /// Denna metod anropas när ett objekt av klassen borttaget från databasen.
        /// </summary>

        public static Action<ISession, DocumentTemplateReference> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                // Atomic swap of the deleted-handler chain, as in the other classes.
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }


        public static void AddDeletedMethod(Action<ISession, DocumentTemplateReference> deletedMethod)
        {
            // Registration is process-wide for this class. A handler added here runs from OnDelete
            // before the base delete.
            DeletedMethod = (Action<ISession, DocumentTemplateReference>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, DocumentTemplateReference> deletedMethod)
        {
            DeletedMethod = (Action<ISession, DocumentTemplateReference>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Returnerar eller anger den metod som <see cref="DocumentTemplateReference"/>-klassen använder.
        /// Denna metod anropas när ett objekt av klassen uppdateras i databasen.
        /// </summary>

        public static Action<ISession, DocumentTemplateReference, string> UpdatedMethod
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


        public static void AddUpdatedMethod(Action<ISession, DocumentTemplateReference, string> updatedMethod)
        {
            // Handlers added here receive the property name passed to InvokeUpdatedMethods.
            UpdatedMethod = (Action<ISession, DocumentTemplateReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, DocumentTemplateReference, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, DocumentTemplateReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Returnerar eller anger den metod som <see cref="DocumentTemplateReference"/>-klassen använder.
        /// Denna metod anropas när ett nytt objekt av klassen spardas i databasen.
        /// </summary>

        public static Action<ISession, DocumentTemplateReference> SavedMethod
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


        public static void AddSavedMethod(Action<ISession, DocumentTemplateReference> savedMethod)
        {
            // Appends to the chain that OnSave runs after the base save.
            SavedMethod = (Action<ISession, DocumentTemplateReference>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, DocumentTemplateReference> savedMethod)
        {
            SavedMethod = (Action<ISession, DocumentTemplateReference>)Delegate.Remove(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Anropa objektets metoder för uppdatering
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Class-level update handlers first, then the base implementation with the same
            // property name.
            if (UpdatedMethod != null)
            {
				UpdatedMethod(_session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }
        #region /* Relationships */

        /// <summary>
        /// Objektets relation (<see cref="IDependsRelationship.ServerElement"/>) i generell form.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual IElement ReferencedContentElement
        {
            // Untyped view of ServerElement. It gives whatever element is stored, with no type
            // filtering.
            get
            {
                IElement instance = InternalGetServerElement();
                                                
                if (instance is INHibernateProxy && _session != null)
                {
                    // Reloads through the session as IElement, so any mapped subtype can come
                    // back.
                    instance = _session.Get<IElement>(instance.Id);
                    if (instance != null)
                    {
                        instance = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                // Can be null if the session found no row, or still a proxy when this entity has
                // no session.
                return instance;
            }
            set
            {
                if (ServerElement == null || !ServerElement.Equals(value))
                {
                    ServerElement = value;
                }
            }
        }

        /// <summary>
        /// Den subklass som objektets relation (<see cref="IDependsRelationship.ServerElement"/>) är av.
        /// Denna egenskap är liksom <see cref="IDependsRelationship.ServerElement"/> 
        /// associationsändens egenskap för syskonrollen i relationen.
        /// Denna egenskap är typsäker jämfört med andra syskonroller i associationer.
        /// </summary>
        public virtual T GetReferencedContentElementAs<T>() 
        {
            // Generic typed read of ServerElement. It gives the element when it is a T, and
            // otherwise default(T), which is null for reference types.
            IElement instance = InternalGetServerElement();
            object returnInstance = instance;
            if (instance is INHibernateProxy && _session != null)
            {
                // T has no constraint, so the session is asked to load T by the element's Id, and
                // whatever it returns is then unwrapped.
                returnInstance = _session.Get<T>(instance.Id);
                if (returnInstance != null)
                {
                    returnInstance = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(returnInstance);
                }
            }

            // Without a session, a proxy is returned only if the proxy itself is a T.
            return returnInstance is T ? (T)returnInstance : default(T);
        }

        /// <summary>
        /// Den <see cref="HierarchicalQuery"/> som denna fördjupning av en textmall pekar på.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual HierarchicalQuery HierarchicalQuery
        {
            // Another typed view of ServerElement; it gives null when the stored element is not a
            // HierarchicalQuery.
            get
            {
                IElement instance = InternalGetServerElement();

                if (instance is INHibernateProxy && _session != null)
                {
                    instance = _session.Get<HierarchicalQuery>(instance.Id);
                    if(instance != null)
                    {
                        instance = (HierarchicalQuery)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                return instance is HierarchicalQuery ? (HierarchicalQuery)instance : null;
            }
            set
            {
                // Assigning here replaces whatever template or query the other ServerElement views
                // returned.
                if (ServerElement == null || !ServerElement.Equals(value))
                {
                    ServerElement = value;
                }
            }
        }

        #endregion /* Relationships */

        #endregion /* Methods */

    }

    /// <summary>
/// <see cref="DocumentReference"/> anger vilket element som ett dokument har en bindning till.
/// <see cref="DocumentReference"/> används till exempel när ett bestyckningsprojekt ska skapas.
/// </summary>

    [SemanticEntityName("DocumentReference")]
    public class DocumentReference : IDependsRelationship
    {
        #region /* Fields */

        /// <summary>
        /// Static validator chain for DocumentReference only, separate from the chains of the two
        /// classes above.
        /// </summary>
        private static Func<DocumentReference, ISession, string> _validationMethod;
        /// <summary>
        /// Backing field for BookmarkName; changes are not announced to update handlers.
        /// </summary>
        private string _bookmarkName;
        private static Action<ISession, DocumentReference> _deletedMethod;
        private static Action<ISession, DocumentReference, string> _updatedMethod;
        private static Action<ISession, DocumentReference> _savedMethod;

        #endregion /* Fields */

        #region /* Properties */

        /// <summary>
        /// Returnerar eller anger den metod som <see cref="DocumentReference"/>-klassen använder för validering.
        /// </summary>

        public static Func<DocumentReference, ISession, string> ValidationMethod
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
        protected override void OnLoad()
        {
            base.OnLoad();

        }

        /// <summary>
        /// Base save first, then the class's saved handlers with this entity's session.
        /// </summary>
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

        /// <summary>
        /// Runs the deleted handlers and then the base delete; no relationship is cleared here.
        /// </summary>
        protected override void OnDelete()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }




            base.OnDelete();
        }

        /// <summary>
        /// The same scheme again: every validator runs, messages are joined with newlines, and one
        /// ValidationFailure is thrown if any text remains.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                string exceptionMessage = string.Empty;
                foreach (Func<DocumentReference, ISession, string> validationMethod
                    in ValidationMethod.GetInvocationList().Cast<Func<DocumentReference, ISession, string>>())
                {
                    // A validator returning null adds nothing except a newline, and only once
                    // earlier text exists.
                    exceptionMessage += (string.IsNullOrEmpty(exceptionMessage) ? string.Empty : System.Environment.NewLine) +
                        validationMethod.Invoke(this, _session);
                     
                }
                if (!string.IsNullOrEmpty(exceptionMessage)) { throw new NHibernate.Classic.ValidationFailure(exceptionMessage); }
            }
        }

        #region /* Relationships */

        /// <summary>
        /// Denna <see cref="DocumentReference"/>:s underliggande <see cref="Document"/>.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual Document ParentDocument
        {
            // Reads the ClientElement slot, separate from the Owner slot behind ParentAsDocument.
            get
            {
                IElement instance = InternalGetClientElement();

                if (instance is INHibernateProxy && _session != null)
                {
                    instance = _session.Get<Document>(instance.Id);
                    if(instance != null)
                    {
                        instance = (Document)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                // Gives null for a missing client element, a failed reload, or any type other than
                // Document.
                return instance is Document ? (Document)instance : null;
            }
            set
            {
                if (ClientElement == null || !ClientElement.Equals(value))
                {
                    ClientElement = value;
                }
            }
        }

        /// <summary>
        /// Denna <see cref="DocumentReference"/>:s <see cref="DocumentTemplate"/>.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual DocumentTemplate DocumentTemplate
        {
            // Typed view of ServerElement, shared with QueryInstance, ReferencedContentElement and
            // HierarchicalQuery; the last value assigned through any of them decides which typed
            // getter returns non-null.
            get
            {
                IElement instance = InternalGetServerElement();

                if (instance is INHibernateProxy && _session != null)
                {
                    instance = _session.Get<DocumentTemplate>(instance.Id);
                    if(instance != null)
                    {
                        instance = (DocumentTemplate)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                return instance is DocumentTemplate ? (DocumentTemplate)instance : null;
            }
            set
            {
                if (ServerElement == null || !ServerElement.Equals(value))
                {
                    ServerElement = value;
                }
            }
        }

        #endregion /* Relationships */

        #region /* Role Properties */

        /// <summary>
        /// Ersättningsnamn för objektet. Detta bokmärke.
        /// </summary>
        public virtual string BookmarkName
        {
            // Plain field access; no update notification.
            get { return _bookmarkName; }
            set { _bookmarkName = value; }
        }

        #endregion /* Role Properties */

        #region /* Relationships */

        /// <summary>
        /// Det <see cref="Document"/> som äger denna <see cref="DocumentReference"/>.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual Document ParentAsDocument
        {
            // Typed view of the Owner slot, resolved through the session when the owner is a
            // proxy.
            get
            {
                IElement instance = InternalGetOwner();

                if (instance is INHibernateProxy && _session != null)
                {
                    instance = _session.Get<Document>(instance.Id);
                    if(instance != null)
                    {
                        instance = (Document)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                return instance is Document ? (Document)instance : null;
            }
            set
            {
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }

        /// <summary>
        /// Den <see cref="QueryInstance"/> som denna <see cref="DocumentReference"/> pekar på.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual QueryInstance QueryInstance
        {
            // Shares the ServerElement slot with DocumentTemplate, so assigning a QueryInstance
            // makes that getter return null.
            get
            {
                IElement instance = InternalGetServerElement();

                if (instance is INHibernateProxy && _session != null)
                {
                    instance = _session.Get<QueryInstance>(instance.Id);
                    if(instance != null)
                    {
                        instance = (QueryInstance)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                return instance is QueryInstance ? (QueryInstance)instance : null;
            }
            set
            {
                if (ServerElement == null || !ServerElement.Equals(value))
                {
                    ServerElement = value;
                }
            }
        }

        #endregion /* Relationships */

        public static void AddValidationMethod(Func<DocumentReference, ISession, string> validationMethod)
        {
            // Combine appends the validator, and a duplicate registration runs twice.
            ValidationMethod = (Func<DocumentReference, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<DocumentReference, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<DocumentReference, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion /* Properties */

        #region /* Methods */

        /// <summary>
        /// Returnerar eller anger den metod som <see cref="DocumentReference"/>-klassen använder.
        /// Denna metod anropas när ett objekt av klassen borttaget från databasen.
        /// </summary>

        public static Action<ISession, DocumentReference> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                // Atomic swap of the deleted chain for DocumentReference.
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }


        public static void AddDeletedMethod(Action<ISession, DocumentReference> deletedMethod)
        {
            // Appends a handler that OnDelete calls before the base delete, for every
            // DocumentReference.
            DeletedMethod = (Action<ISession, DocumentReference>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, DocumentReference> deletedMethod)
        {
            DeletedMethod = (Action<ISession, DocumentReference>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Returnerar eller anger den metod som <see cref="DocumentReference"/>-klassen använder.
        /// Denna metod anropas när ett objekt av klassen uppdateras i databasen.
        /// </summary>

        public static Action<ISession, DocumentReference, string> UpdatedMethod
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


        public static void AddUpdatedMethod(Action<ISession, DocumentReference, string> updatedMethod)
        {
            // Update handlers receive the session, the entity and the changed property's name.
            UpdatedMethod = (Action<ISession, DocumentReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, DocumentReference, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, DocumentReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Returnerar eller anger den metod som <see cref="DocumentReference"/>-klassen använder.
        /// Denna metod anropas när ett nytt objekt av klassen spardas i databasen.
        /// </summary>

        public static Action<ISession, DocumentReference> SavedMethod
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


        public static void AddSavedMethod(Action<ISession, DocumentReference> savedMethod)
        {
            // Saved handlers run after the base save, in the order they were added.
            SavedMethod = (Action<ISession, DocumentReference>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, DocumentReference> savedMethod)
        {
            SavedMethod = (Action<ISession, DocumentReference>)Delegate.Remove(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Anropa objektets metoder för uppdatering
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Class-level handlers first; an exception from one of them skips the base
            // notification.
            if (UpdatedMethod != null)
            {
				UpdatedMethod(_session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }
        #region /* Relationships */

        /// <summary>
        /// Objektets relation (<see cref="IDependsRelationship.ServerElement"/>) i generell form.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual IElement ReferencedContentElement
        {
            // Untyped ServerElement view: no type filter, and null is possible after a failed
            // reload.
            get
            {
                IElement instance = InternalGetServerElement();
                                                
                if (instance is INHibernateProxy && _session != null)
                {
                    // Reloads the element by Id through the session as IElement, then unwraps any
                    // proxy.
                    instance = _session.Get<IElement>(instance.Id);
                    if (instance != null)
                    {
                        instance = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                return instance;
            }
            set
            {
                if (ServerElement == null || !ServerElement.Equals(value))
                {
                    ServerElement = value;
                }
            }
        }

        /// <summary>
        /// Den subklass som objektets relation (<see cref="IDependsRelationship.ServerElement"/>) är av.
        /// Denna egenskap är liksom <see cref="IDependsRelationship.ServerElement"/> 
        /// associationsändens egenskap för syskonrollen i relationen.
        /// Denna egenskap är typsäker jämfört med andra syskonroller i associationer.
        /// </summary>
        public virtual T GetReferencedContentElementAs<T>() 
        {
            // Gives the server element as T when it is one, otherwise default(T).
            IElement instance = InternalGetServerElement();
            object returnInstance = instance;
            if (instance is INHibernateProxy && _session != null)
            {
                // Loads T by the element's Id through this entity's session before unwrapping any
                // proxy.
                returnInstance = _session.Get<T>(instance.Id);
                if (returnInstance != null)
                {
                    returnInstance = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(returnInstance);
                }
            }

            return returnInstance is T ? (T)returnInstance : default(T);
        }

        /// <summary>
        /// Den <see cref="HierarchicalQuery"/> som denna fördjupning pekar på.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual HierarchicalQuery HierarchicalQuery
        {
            // Typed view of ServerElement; it gives null when the stored element is not a
            // HierarchicalQuery.
            get
            {
                IElement instance = InternalGetServerElement();

                if (instance is INHibernateProxy && _session != null)
                {
                    instance = _session.Get<HierarchicalQuery>(instance.Id);
                    if(instance != null)
                    {
                        instance = (HierarchicalQuery)_session.GetSessionImplementation().PersistenceContext.Unproxy(instance);
                    }
                }

                return instance is HierarchicalQuery ? (HierarchicalQuery)instance : null;
            }
            set
            {
                // Assigning here replaces the DocumentTemplate or QueryInstance the other
                // ServerElement views returned.
                if (ServerElement == null || !ServerElement.Equals(value))
                {
                    ServerElement = value;
                }
            }
        }

        #endregion /* Relationships */

        #endregion /* Methods */

    }

}
