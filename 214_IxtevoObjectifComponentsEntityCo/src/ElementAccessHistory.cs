using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// One access history per project user. It owns the list of ElementAccess records, and it keeps
    /// its link to ProjectUser in step from both sides through SetElementAccessHistory and
    /// SetProjectUser.
    /// </summary>
    [SemanticEntityName("ElementAccessHistory")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public class ElementAccessHistory : ILifecycle, IValidatable
    {
        /// <summary>
        /// Nothing in this class assigns the Id. It stays 0 until it is filled from outside these
        /// members, and Equals and GetHashCode both depend on it.
        /// </summary>
        private long _id;

        /// <summary>
        /// The sign of Version is the lifecycle state: 0 means new, above 0 means saved, below 0
        /// means deleted. This class itself only writes -1, in ILifecycle.OnDelete, and puts the
        /// previous value back if OnDelete throws.
        /// </summary>
        private long _version;

        /// <summary>
        /// Only Touch changes this counter, by adding one each call. It is separate from Version.
        /// </summary>
        private int _semanticVersion;

        /// <summary>
        /// Empty until OnSave, which fills it with a new Guid if nothing set it before.
        /// </summary>
        private Guid _uuid = Guid.Empty;

        private bool _stub = default(bool);

        private Guid _ouid = Guid.Empty;

        /// <summary>
        /// Empty until OnSave, which copies Uuid into it if nothing set it before.
        /// </summary>
        private Guid _cuid = Guid.Empty;

        /// <summary>
        /// The backing list is changed only by InternalAddItemToElementAccesses and
        /// InternalRemoveItemFromElementAccesses. ElementAccess.ElementAccessHistory calls those
        /// methods so that both sides stay in step.
        /// </summary>
        private IList<ElementAccess> _elementAccesses = new List<ElementAccess>();

        private ProjectUser _projectUser;

        public ElementAccessHistory()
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
        /// Содержит коллекцию связанных с текущим экземпляром сущности элементов доступа.
        /// </summary>
        public virtual ReadOnlyCollection<ElementAccess> ElementAccesses
        {
            get
            {
                // Callers get a fresh snapshot, so changing the result cannot touch the backing
                // list. Every proxy in the list is loaded and unwrapped here, so reading this
                // property can hit the data source once per item.
                IList<ElementAccess> collection = new List<ElementAccess>();
                for(Int32 i = 0; i < _elementAccesses.Count; i++)
                {
                    ElementAccess item = _elementAccesses[i];
                    INHibernateProxy proxy = item as INHibernateProxy;
                    if(proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if(initializer.IsUninitialized)
                            initializer.Initialize();
                        item = (ElementAccess)initializer.GetImplementation();
                    }

                    collection.Add(item);
                }
                return new ReadOnlyCollection<ElementAccess>(collection);
            }
        }

        /// <summary>
        /// Содержит зависимый экземпляр сущности проекта.
        /// </summary>
        public virtual ProjectUser ProjectUser
        {
            get
            {
                // Unwraps a lazy proxy so that callers always see the real ProjectUser instance.
                // An uninitialized proxy is loaded first.
                INHibernateProxy proxy = _projectUser as INHibernateProxy;
                if(proxy != null)
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if(initializer.IsUninitialized)
                        initializer.Initialize();
                    return (ProjectUser)initializer.GetImplementation();
                }
                else
                    return _projectUser;
            }
            set
            {
                // Once the entity is deleted, assignments are ignored. The old user is detached
                // before the field changes and the new user is attached after it, so each side
                // ends up pointing only at its current partner.
                if (!IsEntityDeleted && _projectUser != value)
                {
                    if(_projectUser != null)
                        _projectUser.SetElementAccessHistory(null);

                    _projectUser = value;

                    if(value != null)
                        value.SetElementAccessHistory(this);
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
            // Two unsaved instances are equal only if they are the same object. Otherwise the Ids
            // are compared. For example, a saved instance with Id 5 equals any other instance with
            // Id 5, including one loaded separately.
            ElementAccessHistory item = obj as ElementAccessHistory;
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
        public static Boolean operator ==(ElementAccessHistory item1, ElementAccessHistory item2)
        {
            // The null check comes first so that two nulls compare equal and the == operator is
            // never re-entered through Equals.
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
        public static Boolean operator !=(ElementAccessHistory item1, ElementAccessHistory item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Получить хеш-код для текущего экземпляра сущности.
        /// </summary>
        /// <returns>Хеш-код.</returns>
        public override Int32 GetHashCode()
        {
            // The hash is built only from the type name and the Id. All unsaved instances have Id
            // 0, so they share one hash until they get an Id.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementAccessHistory|" + Id).GetHashCode();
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
            // Keeps the session NHibernate last handed over. Remove, the delete and save handlers,
            // and Validate all use this stored session.
            if(!ReferenceEquals(_session, s))
                _session = s;

            OnLoad();
        }

        /// <summary>
        /// Always returns NoVeto, so NHibernate never has the save cancelled from here. Any
        /// objection has to come from an exception.
        /// </summary>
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

            // Version is already -1 here, so IsEntityDeleted is true inside OnDelete and inside
            // the delete handlers. From this point the ProjectUser setter and the list methods
            // ignore changes.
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
            // Uuid is filled before Cuid because Cuid is copied from it. For example, if both are
            // empty, Uuid gets a new Guid X and Cuid also becomes X.
            if(_uuid == Guid.Empty)
                _uuid = Guid.NewGuid();

            if(_cuid == Guid.Empty)
                _cuid = _uuid;

            // The save handlers run after both identifiers are filled, so they see the final
            // values.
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
            // A ValidationFailure thrown here stops the method before the delete handlers run and
            // before the user link is cleared. ILifecycle.OnDelete then restores the previous Version.
            Validate();

            if(DeletedMethod != null)
                DeletedMethod(_session, this);

            // A user that is already deleted is not called back. The field is then cleared
            // directly, because the ProjectUser setter ignores a deleted entity.
            if(_projectUser != null && !_projectUser.IsEntityDeleted)
                _projectUser.SetElementAccessHistory(null);

            _projectUser = null;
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
        /// Добавить элемент доступа к текущему экземпляру сущности.
        /// </summary>
        /// <param name="item">Элемент доступа.</param>
        public virtual void AddItemToElementAccesses(ElementAccess item)
        {
            // Adding goes through the ElementAccess setter, which calls
            // InternalAddItemToElementAccesses. The guard stops an item that already points here
            // from being handled again.
            if(item.ElementAccessHistory != this)
                item.ElementAccessHistory = this;
        }

        /// <summary>
        /// Содержит метод, предназначенный для внутреннего использования.
        /// Добавить элемент доступа к текущему экземпляру сущности.
        /// </summary>
        /// <param name="item">Элемент доступа.</param>
        protected internal virtual void InternalAddItemToElementAccesses(ElementAccess item)
        {
            // There is no duplicate check here. Adding the same item twice is prevented only by
            // the change check in the ElementAccess setter.
            _elementAccesses.Add(item);
        }

        /// <summary>
        /// Удалить из текущего экземпляра сущности указанный элемент доступа.
        /// </summary>
        /// <param name="item">Элемент доступа, который нужно удалить.</param>
        public virtual void RemoveItemFromElementAccesses(ElementAccess item)
        {
            // A deleted history keeps its list as it is.
            if(IsEntityDeleted)
                return;

            // A deleted item is taken out of the list directly. A live item is detached through
            // its own setter, which then calls back into InternalRemoveItemFromElementAccesses.
            if(item.IsEntityDeleted)
                InternalRemoveItemFromElementAccesses(item);
            else
            {
                // Items that belong to another history are left alone.
                if(item.ElementAccessHistory == this)
                    item.ElementAccessHistory = null;
            }
        }

        /// <summary>
        /// Содержит метод, предназначенный для внутреннего использования.
        /// Удалить из текущего экземпляра сущности указанный элемент доступа.
        /// </summary>
        /// <param name="item">Элемент доступа, который нужно удалить.</param>
        protected internal virtual void InternalRemoveItemFromElementAccesses(ElementAccess item)
        {
            if(!IsEntityDeleted)
                _elementAccesses.Remove(item);
        }

        /// <summary>
        /// Содержит метод, предназначенный для внутреннего использования.
        /// Метод "внутренней" установки элемента доступа элементов проекта.
        /// </summary>
        /// <param name="item">Экземпляр сущности проекта.</param>
        protected internal virtual void SetProjectUser(ProjectUser item)
        {
            // Null clears only this side and makes no callback to the previous user.
            if(item == null)
            {
                _projectUser = null;
                return;
            }

            if(item != _projectUser)
            {
                ProjectUser oldValue = _projectUser;
                _projectUser = item;

                // The old user is detached only if it is still live and still points at this
                // history. That stops the two sides from calling each other endlessly.
                if(oldValue != null && !oldValue.IsEntityDeleted && this.Equals(oldValue.ElementAccessHistory))
                    oldValue.SetElementAccessHistory(null);
            }
        }

        #endregion

        #region [ Generated code for validation: Do not make changes to this region ]

        private static Func<ElementAccessHistory, ISession, String> _validationMethod;

        /// <summary>
        /// Содержит делегат, используемый для валидации значений свойств.
        /// </summary>
        public static Func<ElementAccessHistory, ISession, String> ValidationMethod
        {
            get { return _validationMethod; }
            // Each swap of the delegate reference is atomic. All instances of the type share these
            // handlers.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Подписка на событие проверки значений свойств.
        /// </summary>
        /// <param name="validationMethod">Метод, который должен быть подписан на событие.</param>
        public static void AddValidationMethod(Func<ElementAccessHistory, ISession, String> validationMethod)
        {
            // Delegate.Combine accepts a null current value, so the first subscription needs no
            // special case.
            ValidationMethod = (Func<ElementAccessHistory, ISession, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Отписка от события проверки значений свойств.
        /// </summary>
        /// <param name="validationMethod">Метод, который должен быть отписан от события.</param>
        public static void RemoveValidationMethod(Func<ElementAccessHistory, ISession, String> validationMethod)
        {
            // Removing a method that was never added leaves the list unchanged. Removing the last
            // method makes it null.
            ValidationMethod = (Func<ElementAccessHistory, ISession, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        private static Action<ISession, ElementAccessHistory> _deletedMethod;

        /// <summary>
        /// Содержит делегат, который вызывается после удаления экземпляра сущности.
        /// </summary>
        public static Action<ISession, ElementAccessHistory> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Подписка на событие, возникающее после удаления экземпляра сущности.
        /// </summary>
        /// <param name="deletedMethod">Метод, который должен быть подписан на событие.</param>
        public static void AddDeletedMethod(Action<ISession, ElementAccessHistory> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ElementAccessHistory>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Отписка от события, возникающего после удаления экземпляра сущности.
        /// </summary>
        /// <param name="deletedMethod">Метод, который должен быть отписан от события.</param>
        public static void RemoveDeletedMethod(Action<ISession, ElementAccessHistory> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ElementAccessHistory>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        private static Action<ISession, ElementAccessHistory> _savedMethod;

        /// <summary>
        /// Content delegate called after saving the instance of entity.
        /// </summary>
        public static Action<ISession, ElementAccessHistory> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Подписка на событие, возникающее после сохранения экземпляра сущности.
        /// </summary>
        /// <param name="savedMethod">Метод, который должен быть подписан на событие.</param>
        public static void AddSavedMethod(Action<ISession, ElementAccessHistory> savedMethod)
        {
            SavedMethod = (Action<ISession, ElementAccessHistory>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Отписка от события, возникающего после сохранения экземпляра сущности.
        /// </summary>
        /// <param name="savedMethod">Метод, который должен быть отписан от события.</param>
        public static void RemoveSavedMethod(Action<ISession, ElementAccessHistory> savedMethod)
        {
            SavedMethod = (Action<ISession, ElementAccessHistory>)Delegate.Remove(SavedMethod, savedMethod);
        }

        private static Action<ISession, ElementAccessHistory, String> _updatedMethod;

        /// <summary>
        /// Содержит делегат, который вызывается после изменения значения (состояния) одного из свойств сущности.
        /// </summary>
        public static Action<ISession, ElementAccessHistory, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Подписка на событие, возникающее после изменения значения (состояния) одного из свойств сущности.
        /// </summary>
        /// <param name="updatedMethod">Метод, который должен быть подписан на событие.</param>
        public static void AddUpdatedMethod(Action<ISession, ElementAccessHistory, String> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ElementAccessHistory, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Отписка от события, возникающего после изменения значения (состояния) одного из свойств сущности.
        /// </summary>
        /// <param name="updatedMethod">Метод, который должен быть отписан от события.</param>
        public static void RemoveUpdatedMethod(Action<ISession, ElementAccessHistory, String> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ElementAccessHistory, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Вызвать методы, вызываемы при изменения значения (состояния) одного из свойств сущности с указанием имени свойства.
        /// </summary>
        /// <param name="propertyName">Имя свойства сущности, которое вызывает событие.</param>
        public virtual void InvokeUpdatedMethods(String propertyName)
        {
            // Handlers receive the property name and the stored session, which can be null on an
            // instance no callback has reached yet.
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
            // Every validation method runs in subscription order, and their texts are joined into
            // one message. The whole set passes only when the joined text is empty or null. Any
            // other text throws one ValidationFailure.
            if(ValidationMethod != null)
            {
                String message = String.Empty;

                //Приведение типа до IEnumerable<Func<ElementAccessHistory, ISession, String>> было добавлено для устранения проблемы с сигнатурой
                //Func<ElementAccessHistory, ISession, String>.Invoke(ElementAccessHistory this, ISession session), которая была создана при генерации кода.
                //Поэтому был вызван метод Cast<...>(), который возвращает коллекцию значений типа Func<ElementAccessHistory, ISession, String>, обосновано
                //его использование.
                foreach(var method in ValidationMethod.GetInvocationList().Cast<Func<ElementAccessHistory, ISession, String>>())
                    message = message + (String.IsNullOrEmpty(message) ? "" : Environment.NewLine) + method(this, _session);

                if (!string.IsNullOrEmpty(message))
                    throw new ValidationFailure(message);
            }
        }

        #endregion
    }
}
