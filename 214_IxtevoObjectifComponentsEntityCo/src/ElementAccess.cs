using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// One record of an element being accessed at a given time, belonging to at most one
    /// ElementAccessHistory.
    /// </summary>
    [SemanticEntityName("ElementAccess")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public class ElementAccess : ILifecycle, IValidatable
    {
        /// <summary>
        /// Nothing in this class assigns the Id. Equals and GetHashCode depend on it, and it is 0
        /// until filled from outside these members.
        /// </summary>
        private long _id;

        /// <summary>
        /// Version is 0 when new, above 0 when saved, and below 0 when deleted. Only OnDelete
        /// writes a value here, which is -1.
        /// </summary>
        private long _version;

        private int _semanticVersion;

        private Guid _uuid = Guid.Empty;

        private bool _stub = default(bool);

        private Guid _ouid = Guid.Empty;

        /// <summary>
        /// Assigned only through the AccessDateTime setter, which always notifies the update
        /// handlers.
        /// </summary>
        private DateTime _accessDateTime;

        private Guid _cuid = Guid.Empty;

        /// <summary>
        /// The link to the element is one-sided. The element is never told about this record.
        /// </summary>
        private IElement _element;

        /// <summary>
        /// Kept in step with the history's list only through the ElementAccessHistory setter.
        /// </summary>
        private ElementAccessHistory _elementAccessHistory;

        public ElementAccess()
        {
        }

        public virtual Int64 Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Содержит версию текущего состояния сущности.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Int64 Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Увеличить семантическую версию текущего состояния экземпляра сущности.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }

        /// <summary>
        /// Содержит семантическую версию текущего состояния сущности.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        /// <summary>
        /// Содержит уникальный идентификатор макета.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set
            {
                if(_uuid == value)
                    return;

                _uuid = value;
            }
        }

        /// <summary>
        /// Содержит значение, указывающее заглушку или полную версию.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Boolean Stub
        {
            get { return _stub; }
            set
            {
                _stub = value;
            }
        }

        /// <summary>
        /// Содержит дату и время доступа к данным.
        /// </summary>
        public virtual DateTime AccessDateTime
        {
            get { return _accessDateTime; }
            set
            {
                _accessDateTime = value;
                // The update handlers are called on every assignment, even when the value is the
                // same as before.
                InvokeUpdatedMethods("AccessDateTime");
            }
        }

        /// <summary>
        /// Содержит уникальный идентификатор оригинала макета.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set
            {
                if(_ouid == value)
                    return;

                _ouid = value;
            }
        }

        /// <summary>
        /// Содержит уникальный идентификатор исходного макета.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if(_cuid == value)
                    return;

                _cuid = value;
            }
        }

        /// <summary>
        /// Содержит связанный с текущим экземпляром сущности элемент проекта.
        /// </summary>
        public virtual IElement Element
        {
            get
            {
                // Unwraps a lazy proxy so that callers get the real element. Loading it may need
                // an open session.
                NHibernate.Proxy.INHibernateProxy proxy = _element as NHibernate.Proxy.INHibernateProxy;
                if(proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if(initializer.IsUninitialized)
                        initializer.Initialize();
                    return (IElement)initializer.GetImplementation();
                }
                else
                    return _element;
            }
            set
            {
                // Assigning an element only replaces the reference. Nothing is notified.
                if(_element != value)
                    _element = value;
            }
        }

        /// <summary>
        /// Содержит связанный с текущим экземпляром сущности экземпляр сущности.
        /// </summary>
        public virtual ElementAccessHistory ElementAccessHistory
        {
            get
            {
                // Unwraps a lazy proxy so that callers get the real history instance.
                NHibernate.Proxy.INHibernateProxy proxy = _elementAccessHistory as NHibernate.Proxy.INHibernateProxy;
                if(proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if(initializer.IsUninitialized)
                        initializer.Initialize();
                    return (ElementAccessHistory)initializer.GetImplementation();
                }
                else
                    return _elementAccessHistory;
            }
            set
            {
                // The item is removed from the old history's list before it is added to the new
                // one, so it is never in two lists at once. Assigning the current value does
                // nothing.
                if(_elementAccessHistory != value)
                {
                    if(_elementAccessHistory != null)
                        _elementAccessHistory.InternalRemoveItemFromElementAccesses(this);
                    _elementAccessHistory = value;
                    if(_elementAccessHistory != null)
                        _elementAccessHistory.InternalAddItemToElementAccesses(this);
                }
            }
        }

        #region [ Equality and support for switching between stub and full versions: Id must be the only constant property set for the entity ]

        /// <summary>
        /// Проверка равенства для экземпляра сущности.
        /// Для сущности с Id < 1 проверка осуществляется с использованием ссылочного равенства.
        /// Для сущности с Id > 0 проверка осуществляется на основе значений Id.
        /// </summary>
        /// <param name="obj">Проверяемый на равенство экземпляр сущности.</param>
        /// <returns>True - если равно, иначе - False.</returns>
        public override Boolean Equals(Object obj)
        {
            // Two unsaved instances are equal only if they are the same object. Otherwise equality
            // goes by Id, so two loads of Id 7 are equal.
            ElementAccess item = obj as ElementAccess;
            if(item == null)
                return false;

            // We need property level access here, that's why we use "as" instead of typecast
            if(IsEntityTransient && item.IsEntityTransient)
                return this == (Object)item;
            else
                return this.Id == item.Id;
        }

        /// <summary>
        /// Содержит вспомогательный метод для сравнения экземпляров сущности.
        /// </summary>
        /// <param name="item1">Первый экземпляр сущности для сравнения.</param>
        /// <param name="item2">Второй экземпляр сущности для сравнения.</param>
        /// <returns>True - если равно, иначе - False.</returns>
        public static Boolean operator ==(ElementAccess item1, ElementAccess item2)
        {
            if((Object)item1 == null)
                return (Object)item2 == null;
            else
                return item1.Equals(item2);
        }

        /// <summary>
        /// Содержит вспомогательный метод для сравнения экземпляров сущности.
        /// </summary>
        /// <param name="item1">Первый экземпляр сущности для сравнения.</param>
        /// <param name="item2">Второй экземпляр сущности для сравнения.</param>
        /// <returns>True - если не равно, иначе - False.</returns>
        public static Boolean operator !=(ElementAccess item1, ElementAccess item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Получить хеш-код для текущего экземпляра сущности.
        /// </summary>
        /// <returns>Хеш-код.</returns>
        public override Int32 GetHashCode()
        {
            // Built only from the type name and the Id, so every unsaved instance, all with Id 0,
            // shares one hash.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementAccess|" + Id).GetHashCode();
        }

        #endregion

        #region [ ILifecycle ]

        /// <summary>
        /// Содержит значение, указывающее, что экземпляр сущности является новым.
        /// </summary>
        public virtual Boolean IsEntityTransient { get { return Version == 0; } }

        /// <summary>
        /// Содержит значение, указывающее, что экземпляр сущности сохранен.
        /// </summary>
        public virtual Boolean IsEntityPersistent { get { return Version > 0; } }

        /// <summary>
        /// Содержит значение, указывающее, что экземпляр сущности был удален.
        /// </summary>
        public virtual Boolean IsEntityDeleted { get { return Version < 0; } }

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Keeps the session NHibernate last passed in. Remove, GetElementAs, the handlers and
            // Validate all use it.
            if(!ReferenceEquals(_session, s))
                _session = s;

            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            if(!ReferenceEquals(_session, s))
                _session = s;

            OnSave();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if(!ReferenceEquals(_session, s))
                _session = s;

            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if(!ReferenceEquals(_session, s))
                _session = s;

            // The call of the OnDelete method should not set the value of the Version property to a value less than zero,
            // in connection with which we do it ourselves
            long previousVersion = _version;
            _version = -1;

            // With Version already -1, the history will not remove this item from its list if that
            // history is itself deleted.
            try
            {
                OnDelete();
            }
            catch
            {
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Содержит метод, вызываемый после загрузки экземпляра сущности из источника данных.
        /// </summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// Содержит метод, вызываемый при сохранении экземпляра сущности.
        /// </summary>
        protected virtual void OnSave()
        {
            // Uuid is filled before Cuid because Cuid copies it. For example, new Guid Y gives
            // both Uuid and Cuid the value Y.
            if(_uuid == Guid.Empty)
                _uuid = Guid.NewGuid();

            if(_cuid == Guid.Empty)
                _cuid = _uuid;

            // The save handlers run after both identifiers are set.
            if(SavedMethod != null)
                SavedMethod(_session, this);
        }

        /// <summary>
        /// Содержит метод, вызываемый при обновлении экземпляра сущности.
        /// </summary>
        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// Содержит метод, вызываемый при удалении экземпляра сущности.
        /// </summary>
        protected virtual void OnDelete()
        {
            // A ValidationFailure stops the delete handlers from running and leaves both links in
            // place, while Version is already -1.
            Validate();

            if(DeletedMethod != null)
                DeletedMethod(_session, this);

            // Going through the setter removes this item from its history's list. The element side
            // has no back-link, so there it only clears the reference.
            this.ElementAccessHistory = null;
            this.Element = null;
        }
        #endregion

        #region [ Logic ]

        /// <summary>
        /// Удалить текущий экземпляр сущности.
        /// </summary>
        public virtual void Remove()
        {
            // New or deleted instances do nothing. A saved instance needs the session stored by a
            // lifecycle callback, otherwise this throws.
            if(IsEntityPersistent)
            {
                if(_session == null)
                    throw new Exception("_session is null.");

                _session.Delete(this);
            }
        }

        /// <summary>
        /// Содержит метод, используемый для обращения к связанному объекту с преобразованием типа к типу T.
        /// </summary>
        /// <typeparam name="T">Тип связанного объекта.</typeparam>
        /// <returns>Тип связанного объекта.</returns>
        public virtual T GetElementAs<T>()
        {
            object obj = _element;
            // Only a proxy with a known session is reloaded as type T by its Id and then
            // unproxied. A plain element is used as it is.
            if((obj is NHibernate.Proxy.INHibernateProxy) && (_session != null))
            {
                obj = _session.Get<T>(_element.Id);
                if(obj != null)
                    obj = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(obj);
            }
            // Returns default(T) when the element is null, when the reload finds nothing, or when
            // the object is not a T.
            return (obj is T) ? (T)obj : default(T);
        }

        #endregion

        #region [ Generated code for validation: Do not make changes to this region ]

        private static Func<ElementAccess, ISession, String> _validationMethod;

        /// <summary>
        /// Содержит делегат, используемый для валидации значений свойств.
        /// </summary>
        public static Func<ElementAccess, ISession, String> ValidationMethod
        {
            get { return _validationMethod; }
            // The reference swap is atomic, and the handlers are shared by every instance.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Подписка на событие проверки значений свойств.
        /// </summary>
        /// <param name="validationMethod">Метод, который должен быть подписан на событие.</param>
        public static void AddValidationMethod(Func<ElementAccess, ISession, String> validationMethod)
        {
            // Delegate.Combine accepts a null current value, so the first subscription needs no
            // special case.
            ValidationMethod = (Func<ElementAccess, ISession, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Отписка от события проверки значений свойств.
        /// </summary>
        /// <param name="validationMethod">Метод, который должен быть отписан от события.</param>
        public static void RemoveValidationMethod(Func<ElementAccess, ISession, String> validationMethod)
        {
            // Removing the last subscribed method leaves the property null.
            ValidationMethod = (Func<ElementAccess, ISession, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        private static Action<ISession, ElementAccess> _deletedMethod;

        /// <summary>
        /// Содержит делегат, который вызывается после удаления экземпляра сущности.
        /// </summary>
        public static Action<ISession, ElementAccess> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Подписка на событие, возникающее после удаления экземпляра сущности.
        /// </summary>
        /// <param name="deletedMethod">Метод, который должен быть подписан на событие.</param>
        public static void AddDeletedMethod(Action<ISession, ElementAccess> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ElementAccess>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Отписка от события, возникающего после удаления экземпляра сущности.
        /// </summary>
        /// <param name="deletedMethod">Метод, который должен быть отписан от события.</param>
        public static void RemoveDeletedMethod(Action<ISession, ElementAccess> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ElementAccess>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        private static Action<ISession, ElementAccess> _savedMethod;

        /// <summary>
        /// Content delegate called after saving the instance of entity.
        /// </summary>
        public static Action<ISession, ElementAccess> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Подписка на событие, возникающее после сохранения экземпляра сущности.
        /// </summary>
        /// <param name="savedMethod">Метод, который должен быть подписан на событие.</param>
        public static void AddSavedMethod(Action<ISession, ElementAccess> savedMethod)
        {
            SavedMethod = (Action<ISession, ElementAccess>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Отписка от события, возникающего после сохранения экземпляра сущности.
        /// </summary>
        /// <param name="savedMethod">Метод, который должен быть отписан от события.</param>
        public static void RemoveSavedMethod(Action<ISession, ElementAccess> savedMethod)
        {
            SavedMethod = (Action<ISession, ElementAccess>)Delegate.Remove(SavedMethod, savedMethod);
        }

        private static Action<ISession, ElementAccess, String> _updatedMethod;

        /// <summary>
        /// Содержит делегат, который вызывается после изменения значения (состояния) одного из свойств сущности.
        /// </summary>
        public static Action<ISession, ElementAccess, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Подписка на событие, возникающее после изменения значения (состояния) одного из свойств сущности.
        /// </summary>
        /// <param name="updatedMethod">Метод, который должен быть подписан на событие.</param>
        public static void AddUpdatedMethod(Action<ISession, ElementAccess, String> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ElementAccess, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Отписка от события, возникающего после изменения значения (состояния) одного из свойств сущности.
        /// </summary>
        /// <param name="updatedMethod">Метод, который должен быть отписан от события.</param>
        public static void RemoveUpdatedMethod(Action<ISession, ElementAccess, String> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ElementAccess, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Вызвать методы, вызываемы при изменения значения (состояния) одного из свойств сущности с указанием имени свойства.
        /// </summary>
        /// <param name="propertyName">Имя свойства сущности, которое вызывает событие.</param>
        public virtual void InvokeUpdatedMethods(String propertyName)
        {
            // Handlers receive the property name and the stored session, which may still be null.
            if(UpdatedMethod != null)
                UpdatedMethod(_session, this, propertyName);
        }


        protected NHibernate.ISession _session;

        void IValidatable.Validate()
        {
            Validate();
        }

        /// <summary>
        /// Выполняется при валидации вновь создаваемого экземпляра сущности.
        /// </summary>
        public virtual void Validate()
        {
            // Validation methods run in subscription order and their texts are joined. Only a
            // non-empty result throws ValidationFailure.
            if(ValidationMethod != null)
            {
                String message = String.Empty;

                //Приведение типа до IEnumerable<Func<ElementAccess, ISession, String>> было добавлено для устранения проблемы с сигнатурой
                //Func<ElementAccess, ISession, String>.Invoke(ElementAccess this, ISession session), которая была создана при генерации кода.
                //Поэтому был вызван метод Cast<...>(), который возвращает коллекцию значений типа Func<ElementAccess, ISession, String>, обосновано
                //его использование.
                foreach(var method in ValidationMethod.GetInvocationList().Cast<Func<ElementAccess, ISession, String>>())
                    message = message + (String.IsNullOrEmpty(message) ? "" : Environment.NewLine) + method(this, _session);

                if (!string.IsNullOrEmpty(message))
                    throw new ValidationFailure(message);
            }
        }

        #endregion
    }
}
