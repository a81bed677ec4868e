using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

using NHibernate;
using NHibernate.Classic;
using NHibernate.Criterion;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    #region Entity

    /// <summary>
    /// Class Name: Element
    /// </summary>
    [SemanticEntityName("Element")]
    public class IElement : ILifecycle, IValidatable, IEntityLifecycle, IElementEntity
    {
        #region Fields

        long _id;
        long _version;
        int _semanticVersion;
        string _entityTypeName;
        bool _stub;
        Guid _cuid;
        Guid _uuid;
        Guid _ouid;
        IStereoType _stereoType;
        string _name;

        protected ISession _session;

        private static Func<IElement, ISession, string> _validationMethod;

        IElement _owner;
        DateTime _timeStamp;
        IElement _referencedElement;
        string _hierarchicalOwnerId;
        IState _currentState;

        private static Action<ISession, IElement> _deletedMethod;
        private static Action<ISession, IElement, string> _updatedMethod;
        private static Action<ISession, IElement> _savedMethod;

        Document _describingDocument;
        bool _calculatedPropertiesEnabled;
        string _generatedAiAssistantId;

        IList<IDependsRelationship> _servers = new List<IDependsRelationship>();
        IList<IDependsRelationship> _clients = new List<IDependsRelationship>();
        IList<IDiagramElement> _diagramElements = new List<IDiagramElement>();
        IList<IProperty> _allProperties = new List<IProperty>();
        IList<IElement> _ownedElements = new List<IElement>();
        IList<ICode> _code = new List<ICode>();
        IList<FileItem> _fileItems = new List<FileItem>();
        IList<ElementPosition> _elementPosition = new List<ElementPosition>();
        IList<ElementPropertyReference> _elementPropertyReferences = new List<ElementPropertyReference>();
        IList<IProperty> _referencingProperties = new List<IProperty>();
        IList<ElementGroupItem> _elementGroupItems = new List<ElementGroupItem>();
        IList<RecentlySetting> _settingContexts = new List<RecentlySetting>();
        IList<RecentlySetting> _recentlySettings = new List<RecentlySetting>();
        IList<SettingGroup> _elementSettingGroups = new List<SettingGroup>();
        IList<ElementRank> _elementRank = new List<ElementRank>();
        IList<ElementHierarchyAccess> _elementHierarchyAccess = new List<ElementHierarchyAccess>();
        IList<Review> _elementReviews = new List<Review>();
        IList<PatternElementConfiguration> _patternElementsWhereElementIsDefaultTarget = new List<PatternElementConfiguration>();
        #endregion

        #region Constructors

        public IElement() { }

        #endregion

        #region Properties

        /// <summary>
        /// RIA: PropertyItem (Integer)
        /// </summary>
        public virtual long Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Instances version. May be used for concurrency checking of the instance.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Assigns a new semantic version and entity touched to the element.
        /// </summary>
        /// <remarks>
        /// <see cref="IElement.OnEntityTouched()"/>
        /// </remarks>
        public virtual void Touch()
        {
            SetTimeStamp();
            OnEntityTouched();
            _semanticVersion++;
        }

        /// <summary>
        /// Instances version. May be used for determing if the current instance have changenged
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        /// <summary>
        /// RIA: PropertyItem (String)
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string EntityTypeName
        {
            get { return _entityTypeName; }
        }

        ///<summary>
        /// RIA: ReferenceItem (Composite; Targeted)
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string StereoTypeId
        {
            get
            {
                return Ixtevo.RiaFramework.RiaServicesNHibernate.NHibernateEntityService.GetIdFromEntity(typeof(IStereoType), _stereoType);
            }
        }

        /// <summary>
        /// RIA: PropertyItem (Boolean)
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return _stub; }
            set
            {
                _stub = value;
            }
        }

        ///<summary>
        /// RIA: Id of the current state
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string CurrentStateId
        {
            get
            {
                return Ixtevo.RiaFramework.RiaServicesNHibernate.NHibernateEntityService.GetIdFromEntity(typeof(IState), _currentState);
            }
        }

        /// <summary>
        /// PropertyItem (Guid)
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set
            {
                _uuid = value;
            }
        }

        /// <summary>
        /// PropertyItem (Guid)
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if (_cuid == value)
                {
                    return;
                }

                _cuid = value;
            }
        }

        /// <summary>
        /// RIA/RIANV: IElement's Id
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string ElementId
        {
            get { return Id.ToString(); }
        }

        /// <summary>
        /// RIANV: IElement's Version
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long ElementVersion
        {
            get { return Version; }
        }

        public virtual void OnEntityTouched()
        {
        }
        #endregion

        #region Dependency Model Region

        public virtual ReadOnlyCollection<IDependsRelationship> Servers
        {
            get
            {
                IList<IDependsRelationship> result = new List<IDependsRelationship>();
                // Each proxy item is initialised and unwrapped, so callers get real instances and
                // type tests such as "as ActivityPort" work. Each call returns a new snapshot
                // list.
                for (int i = 0; i < _servers.Count; i++)
                {
                    IDependsRelationship item = _servers[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (IDependsRelationship)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<IDependsRelationship>(result);
            }
        }

        public virtual ReadOnlyCollection<IDependsRelationship> Clients
        {
            get
            {
                IList<IDependsRelationship> result = new List<IDependsRelationship>();
                for (int i = 0; i < _clients.Count; i++)
                {
                    IDependsRelationship item = _clients[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (IDependsRelationship)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<IDependsRelationship>(result);
            }
        }

        #endregion

        #region Objectif File

        /// <summary>
        /// RIA: PropertyItem (Guid)
        /// </summary>
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }

        #endregion

        #region Pool Model Region

        /// <summary>
        /// RIA: CollectionItem (Composite; Targeted; InverseProperty=SemanticElement)
        /// </summary>
        public virtual ReadOnlyCollection<IDiagramElement> DiagramElements
        {
            get
            {
                IList<IDiagramElement> result = new List<IDiagramElement>();
                for (int i = 0; i < _diagramElements.Count; i++)
                {
                    IDiagramElement item = _diagramElements[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (IDiagramElement)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<IDiagramElement>(result);
            }
        }
        #endregion

        #region Type Model Region

        /// <summary>
        /// RIA: ReferenceItem (Composite; Targeted)
        /// </summary>
        public virtual IStereoType StereoType
        {
            get
            {
                if (_stereoType is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.INHibernateProxy proxyItem = _stereoType as NHibernate.Proxy.INHibernateProxy;
                    NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                    if (lazyInitializer.IsUninitialized)
                    {
                        lazyInitializer.Initialize();
                    }

                    return (IStereoType)lazyInitializer.GetImplementation();
                }
                else
                {
                    return _stereoType;
                }
            }
            set
            {
                if (_stereoType != value)
                {
                    _stereoType = value;
                }
            }
        }

        /// <summary>
        /// Get the IDependsRelationship from the OwnedElements property. This differs from the Dependencies property because Dependencies will return all IDependsRelationships
        /// in the entire project, and this method returns the ones for this specific element. Notice that both concrete subclasses of IDependsRelationship are returned, such as IServicePortDependency
        /// and IPackage. To explicitly target one type of IDependsRelationship, please use the methode ownedElements.OfType<IPropertyItem>.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IDependsRelationship> Dependencies
        {
            get
            {
                IList<IDependsRelationship> result = new List<IDependsRelationship>();
                if (null != OwnedElements)
                {
                    foreach (IElement item in OwnedElements)
                    {
                        IDependsRelationship itemAsDependsRelationship = item as IDependsRelationship;
                        bool cohesionCondition = true;
                        if ((null != itemAsDependsRelationship) && cohesionCondition)
                        {
                            result.Add(itemAsDependsRelationship);
                        }
                    }
                }
                return new ReadOnlyCollection<IDependsRelationship>(result);
            }
        }

        /// <summary>
        /// Get the IDomainElements from the OwnedElements property. This differs from the ChildDomainElements property because ChildDomainElements will return all IDomainElements
        /// in the entire project, and this method returns the ones for this specific element. Notice that most concrete subclasses of IDomainElement are returned, such as IClass
        /// and IProject. To explicitly target one type of IDomainElement, please use the methode ownedElements.OfType<IPropertyItem>.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IDomainElement> DomainElements
        {
            get
            {
                IList<IDomainElement> result = new List<IDomainElement>();
                if (null != OwnedElements)
                {
                    foreach (IElement item in OwnedElements)
                    {
                        IDomainElement itemAsDomainElement = item as IDomainElement;
                        bool cohesionCondition = true;
                        if ((null != itemAsDomainElement) && cohesionCondition)
                        {
                            result.Add(itemAsDomainElement);
                        }
                    }
                }
                return new ReadOnlyCollection<IDomainElement>(result);
            }
        }

        /// <summary>
        /// CollectionItem (Composite; Targeted; InverseProperty=ParentElement)
        /// </summary>
        public virtual ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                IList<IProperty> result = new List<IProperty>();
                for (int i = 0; i < _allProperties.Count; i++)
                {
                    IProperty item = _allProperties[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (IProperty)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<IProperty>(result);
            }
        }

        /// <summary>
        /// Get the IDiagramElements from the OwnedElements property. This differs from the DiagramElements property because DiagramElements will return all IDiagramElements
        /// in the entire project, and this method returns the ones for this specific element. Notice that most concrete subclasses of IDiagramElement are returned, such as IClassDiagram,
        /// IAssetDiagram and IPackageSymbol. To explicitly target one type of IDiagramElement, please use the methode ownedElements.OfType<IPropertyItem>.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IDiagramElement> ChildDiagramElements
        {
            get
            {
                IList<IDiagramElement> result = new List<IDiagramElement>();
                if (null != OwnedElements)
                {
                    foreach (IElement item in OwnedElements)
                    {
                        IDiagramElement itemAsDiagramElement = item as IDiagramElement;
                        bool cohesionCondition = true;
                        if ((null != itemAsDiagramElement) && cohesionCondition)
                        {
                            result.Add(itemAsDiagramElement);
                        }
                    }
                }
                return new ReadOnlyCollection<IDiagramElement>(result);
            }
        }

        #endregion

        #region Generic Model Region

        /// <summary>
        /// RIA: PropertyItem ([Mandatory] String)
        /// </summary>
        public virtual string Name
        {
            get { return _name; }
            // The name is stored trimmed. If the trimmed value equals the current one, nothing
            // happens and no updated notification is sent. Example: " A " when the name is already
            // "A".
            set
            {
                string safeValue = value == null ? null : value.Trim();
                if (_name == safeValue)
                {
                    return;
                }
                _name = safeValue;

                OnNameUpdated();
                InvokeUpdatedMethods("Name");
            }
        }
        #endregion

        #region IEntityLifecycle Region

        /// <summary>
        /// Returns whether the current instance is a transient instance, i.e. it has not been saved
        /// </summary>
        public virtual bool IsEntityTransient
        {
            // Version tells the persistence state: 0 means unsaved, above 0 means saved, and below
            // 0 means deleted, which OnDelete sets to -1.
            get { return (Version == 0); }
        }

        /// <summary>
        /// Returns whether the current instance is a persistent instance, i.e. it has been saved
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get { return (Version > 0); }
        }

        /// <summary>        
        /// Returns whether the current instance have been deleted
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            get { return (Version < 0); }
        }
        #endregion

        #region NHibernate ILifecycle Region

        void ILifecycle.OnLoad(ISession session, object id)
        {
            if (!ReferenceEquals(_session, session))
            {
                _session = session;
            }
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession session)
        {
            if (!ReferenceEquals(_session, session))
            {
                _session = session;
            }
            OnSave();
            // NHibernate is never vetoed. Any refusal has to surface as an exception, for example
            // from Validate in OnDelete.
            return LifecycleVeto.NoVeto; //Do not change - we don't use cascading to insert data in the database
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession session)
        {
            if (!ReferenceEquals(_session, session))
            {
                _session = session;
            }
            OnUpdate();
            return LifecycleVeto.NoVeto; //Do not change - we don't use cascading to update data in the database
        }

        /// <summary>
        /// Get or set the method used for validation of the element. The method is invoked from OnDelete and OnUpdate. A ValidationFailure is thrown if the method returns false.
        /// Used for e.g. License validation.
        /// </summary>
        public static Func<IElement, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                // thread safe version
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        LifecycleVeto ILifecycle.OnDelete(ISession session)
        {
            if (!ReferenceEquals(_session, session))
            {
                _session = session;
            }
            // Version -1 makes IsEntityDeleted true before OnDelete runs. From then on
            // SetTimeStamp, UpdateHierarchicalOwnerId, the Remove* helpers and the single-valued
            // setters do nothing.
            long previousVersion = _version;
            _version = -1; //Marked for deletion
            try
            {
                OnDelete();
            }
            catch
            {
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto; //Do not change - we don't use cascading to delete data in the database
        }

        #endregion

        #region IValidatable Region

        void IValidatable.Validate()
        {
            Validate();
        }

        #endregion

        #region Custom Code

        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// Order matters here. The type name, Uuid and Cuid are filled first, then the hierarchy
        /// path and time stamp, and the saved callbacks run last so they see a complete element.
        /// The type name is set only while Version is not above 0.
        /// </summary>
        protected virtual void OnSave()
        {
            if (!IsEntityPersistent)
            {
                _entityTypeName = GetType().Name;
            }
            if (_uuid == Guid.Empty)
            {
                _uuid = Guid.NewGuid();
            }
            // When no Cuid was given, it takes the Uuid, so a new element starts with both equal.
            // A Cuid that was set before the save is kept.
            if (_cuid == Guid.Empty)
            {
                _cuid = _uuid;
            }

            UpdateHierarchicalOwnerId();
            SetTimeStamp();
            if (null != SavedMethod)
            {
                SavedMethod(_session, this);
            }
        }

        protected virtual void OnUpdate()
        {
            if (!IsEntityPersistent)
            {
                _entityTypeName = GetType().Name;
            }

            UpdateHierarchicalOwnerId();
            SetTimeStamp();
        }

        /// <summary>
        /// Validate runs first, so a failing validator throws a ValidationFailure before any
        /// callback runs or any dependent record is deleted. Next come the deleted callbacks, then
        /// diagram contexts are reset, then rows that point at this element are deleted by query.
        /// The references on this element are cleared last.
        /// </summary>
        protected virtual void OnDelete()
        {
            Validate();

            if (null != DeletedMethod)
            {
                DeletedMethod(_session, this);
            }

            // Cleanup the diagrams that uses this element as their base element.
            ResetDiagramContextsOfElement();

            IQuery fccRelationships = _session.CreateQuery("from FromCodeReference r where r.Element.Id = :id");
            fccRelationships.SetParameter<long>("id", this.Id);
            var relationships = fccRelationships.List<FromCodeReference>();
            foreach (FromCodeReference reference in relationships)
            {
                _session.Delete(reference);
            }

            IQuery cvtRelationships = _session.CreateQuery("from CustomizedViewType cvt where cvt.ContextElement.Id = :id");
            cvtRelationships.SetParameter<long>("id", this.Id);
            var relationships2 = cvtRelationships.List<CustomizedViewType>();
            foreach (CustomizedViewType cvtReference in relationships2)
            {
                _session.Delete(cvtReference);
            }

            IQuery cvtcRelationships = _session.CreateQuery("from CustomizedViewTypeContext cvtc where cvtc.ServerElement.Id = :id");
            cvtcRelationships.SetParameter<long>("id", this.Id);
            var relationships3 = cvtcRelationships.List<CustomizedViewTypeContext>();
            foreach (CustomizedViewTypeContext cvtReference in relationships3)
            {
                _session.Delete(cvtReference);
            }

            // Object tasks
            IQuery objectifTaskConfigurationsQuerly = _session.CreateQuery("from ObjectifTaskConfiguration task where task.ContextElement.Id = :id");
            objectifTaskConfigurationsQuerly.SetParameter<long>("id", this.Id);
            var objectifTaskConfigurations = objectifTaskConfigurationsQuerly.List<ObjectifTaskConfiguration>();
            foreach (ObjectifTaskConfiguration config in objectifTaskConfigurations)
            {
                _session.Delete(config);
            }

            // Owner is cleared while the element is already marked deleted.
            // InternalRemoveItemFromOwnedElements then changes only the owner's list, and only if
            // the owner is not deleted itself. No path update follows.
            Owner = null;
            StereoType = null;
            ReferencedElement = null;
            CurrentState = null;
            _describingDocument = null;
        }

        // This is a method for now, because we don't know if it should be a property of an operation, but atleast keep this behavior here
        // so no other code need to be written when this is decided.
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // GetInvocationList is used so that each validator's result is kept. Invoking the
                // combined delegate directly would return only the last one.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<IElement, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    result = result + (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(this, _session);
                }
                if (!string.IsNullOrEmpty(result))
                {
                    throw new ValidationFailure(result);
                }
            }
        }

        #endregion

        #region Entity Utils

        public virtual void AddItemToAllProperties(IProperty item)
        {
            //Handles LifeCycle
            if (item.Parent != this)
            {
                item.Parent = this;
            }
        }

        /// <summary>
        /// Once this element is deleted, these removals are skipped. A deleted item is only dropped
        /// from the list. A live item has its back-reference cleared, and its setter is left to
        /// update this list.
        /// </summary>
        public virtual void RemoveItemFromAllProperties(IProperty item)
        {
            //Handles LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromAllProperties(item);
            }
            else if (item.Parent == this)
            {
                item.Parent = null;
            }
        }

        public virtual void AddItemToServers(IDependsRelationship item)
        {
            //Handle LifeCycle
            if (item.ClientElement != this)
            {
                item.ClientElement = this;
            }
        }

        public virtual void RemoveItemFromServers(IDependsRelationship item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromServers(item);
            }
            else if (item.ClientElement == this)
            {
                item.ClientElement = null;
            }
        }

        public virtual void AddItemToClients(IDependsRelationship item)
        {
            //Handle LifeCycle
            if (item.ServerElement != this)
            {
                item.ServerElement = this;
            }
        }

        public virtual void RemoveItemFromClients(IDependsRelationship item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromClients(item);
            }
            else if (item.ServerElement == this)
            {
                item.ServerElement = null;
            }
        }

        public virtual void AddItemToDiagramElements(IDiagramElement item)
        {
            //Handle LifeCycle
            if (item.SemanticElement != this)
            {
                item.SemanticElement = this;
            }
        }

        public virtual void RemoveItemFromDiagramElements(IDiagramElement item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromDiagramElements(item);
            }
            else if (item.SemanticElement == this)
            {
                item.SemanticElement = null;
            }
        }

        public virtual ReadOnlyCollection<IElement> OwnedElements
        {
            get
            {
                IList<IElement> result = new List<IElement>();
                for (int i = 0; i < _ownedElements.Count; i++)
                {
                    IElement item = _ownedElements[i];
                    // Proxy children are fetched again by Id and unproxied, but only while a
                    // session is attached. A new read-only list is built on every call.
                    if (item is NHibernate.Proxy.INHibernateProxy && _session != null)
                    {
                        item = _session.Get<IElement>(item.Id);
                        item = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(item);
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<IElement>(result);
            }
        }

        public virtual IElement Owner
        {
            get
            {
                // A proxy owner is swapped for the real entity through the session, and the field
                // is overwritten with it. Without a session, the proxy is returned as it is.
                if (_owner is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    _owner = _session.Get<IElement>(_owner.Id);
                    _owner = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(_owner);
                }
                return _owner;
            }
            // Set order: the old owner drops this element from its list, the new owner adds it,
            // and then the hierarchy path is rebuilt along with all descendant paths. The updated
            // notification is sent even when the owner did not change.
            set
            {
                if (_owner != value)
                {
                    if (null != _owner)
                    {
                        _owner.InternalRemoveItemFromOwnedElements(this);

                        //Handle LifeCycle
                    }

                    _owner = value;

                    if (null != _owner)
                    {
                        _owner.InternalAddItemToOwnedElements(this);

                        //Handle LifeCycle
                    }
                    UpdateHierarchicalOwnerId();
                }
                InvokeUpdatedMethods("Owner");
            }
        }

        public virtual void AddItemToOwnedElements(IElement item)
        {
            //Handle LifeCycle
            if (item.Owner != this)
            {
                item.Owner = this;
            }
        }

        public virtual void RemoveItemFromOwnedElements(IElement item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromOwnedElements(item);
            }
            else if (item.Owner == this)
            {
                item.Owner = null;
            }
        }

        /// <summary>
        /// Two unsaved elements are equal only if they are the same instance. In every other case
        /// equality goes by Id, so a saved element and an unsaved one with Id 0 compare by Id.
        /// </summary>
        public override bool Equals(object obj)
        {
            IElement item = obj as IElement;
            if (null == item)
            {
                return false;
            }

            if (IsEntityTransient && item.IsEntityTransient)
            {
                return (object.ReferenceEquals(this, item));
            }

            return (Id == item.Id);
        }

        /// <summary>
        /// The cast to object avoids calling this operator again. A null on the left is equal only
        /// to null.
        /// </summary>
        public static bool operator ==(IElement item1, IElement item2)
        {
            if (null != ((object)item1))
            {
                return item1.Equals(item2);
            }

            return (null == ((object)item2));
        }

        public static bool operator !=(IElement item1, IElement item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // The hash depends only on Id. It therefore changes when an element is first saved and
            // given an Id, so an unsaved element placed in a hash set is lost from it after the
            // save.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.IElement|" + (Id.ToString())).GetHashCode();
        }

        public virtual void OnEntityLoad()
        {
        }

        public virtual void OnEntitySave()
        {
            SetTimeStamp();
        }

        public virtual void OnEntityUpdate()
        {
            SetTimeStamp();
        }

        public virtual void OnEntityDelete()
        {
        }

        //To access the single valued opposite role
        public virtual ICode Code
        {
            get
            {
                ICode result = null;
                if (_code.Count > 0)
                {
                    result = _code[0];

                    NHibernate.Proxy.INHibernateProxy proxyItem = result as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        result = (ICode)lazyInitializer.GetImplementation();
                    }
                }
                return result;
            }
            set
            {
                if (!IsEntityDeleted)
                {
                    // Null detaches every current Code. A value not already in the list is added
                    // and pointed at this element. Any other Code is then detached, which keeps
                    // the list at one item at most. Nothing happens once the element is deleted.
                    if (null == value)
                    {
                        foreach (ICode child in new List<ICode>(_code))
                        {
                            _code.Remove(child);
                            child.SetElement(null);
                        }
                    }
                    else
                    {
                        if (!_code.Contains(value))
                        {
                            _code.Add(value);

                            value.SetElement(this);
                            //Handle LifeCycle
                        }
                        if (_code.Count > 1)
                        {
                            foreach (ICode child in new List<ICode>(_code))
                            {
                                if (child != value)
                                {
                                    _code.Remove(child);
                                    child.SetElement(null);
                                    //Handle LifeCycle
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the inverse side of Code and is called from the Code end. It changes only this
        /// list. Old Code items that are deleted, or that no longer point to this element, are left
        /// in place.
        /// </summary>
        protected internal virtual void SetCode(ICode item)
        {
            if (null == item)
            {
                foreach (ICode child in new List<ICode>(_code))
                {
                    _code.Remove(child);
                    //Handle LifeCycle
                }
            }
            else
            {
                if (!_code.Contains(item))
                {
                    _code.Add(item);
                }
                if (_code.Count > 1)
                {
                    foreach (ICode child in new List<ICode>(_code))
                    {
                        if (child != item && !child.IsEntityDeleted && this.Equals(child.Element))
                        {
                            _code.Remove(child);
                            //Handle LifeCycle
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An element that was never saved, or is already deleted, is skipped without any error. A
        /// saved element needs an attached session.
        /// </summary>
        public virtual void Remove()
        {
            if (IsEntityPersistent)
            {
                if (null == _session)
                {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }

        /// <summary>
        /// CollectionItem (Composite; Targeted; InverseProperty=Element)
        /// </summary>
        public virtual ReadOnlyCollection<FileItem> FileItems
        {
            get
            {
                IList<FileItem> result = new List<FileItem>();
                for (int i = 0; i < _fileItems.Count; i++)
                {
                    FileItem item = _fileItems[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (FileItem)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<FileItem>(result);
            }
        }

        //To access the single valued opposite role
        public virtual ElementPosition ElementPosition
        {
            get
            {
                ElementPosition result = null;
                if (_elementPosition.Count > 0)
                {
                    result = _elementPosition[0];

                    NHibernate.Proxy.INHibernateProxy proxyItem = result as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        result = (ElementPosition)lazyInitializer.GetImplementation();
                    }
                }
                return result;
            }
            set
            {
                if (!IsEntityDeleted)
                {
                    if (null == value)
                    {
                        foreach (ElementPosition child in new List<ElementPosition>(_elementPosition))
                        {
                            _elementPosition.Remove(child);
                            child.SetElement(null);
                        }
                    }
                    else
                    {
                        if (!_elementPosition.Contains(value))
                        {
                            _elementPosition.Add(value);

                            value.SetElement(this);
                            //Handle LifeCycle
                        }
                        if (_elementPosition.Count > 1)
                        {
                            foreach (ElementPosition child in new List<ElementPosition>(_elementPosition))
                            {
                                if (child != value)
                                {
                                    _elementPosition.Remove(child);
                                    child.SetElement(null);
                                    //Handle LifeCycle
                                }
                            }
                        }
                    }
                }
            }
        }

        protected internal virtual void SetElementPosition(ElementPosition item)
        {
            if (null == item)
            {
                foreach (ElementPosition child in new List<ElementPosition>(_elementPosition))
                {
                    _elementPosition.Remove(child);
                    //Handle LifeCycle
                }
            }
            else
            {
                if (!_elementPosition.Contains(item))
                {
                    _elementPosition.Add(item);
                }
                if (_elementPosition.Count > 1)
                {
                    foreach (ElementPosition child in new List<ElementPosition>(_elementPosition))
                    {
                        if (child != item && !child.IsEntityDeleted && this.Equals(child.Element))
                        {
                            _elementPosition.Remove(child);
                            //Handle LifeCycle
                        }
                    }
                }
            }
        }

        public virtual void AddItemToFileItems(FileItem item)
        {
            //Handle LifeCycle
            if (item.Element != this)
            {
                item.Element = this;
            }
        }

        public virtual void RemoveItemFromFileItems(FileItem item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromFileItems(item);
            }
            else if (item.Element == this)
            {
                item.Element = null;
            }
        }

        /// <summary>
        /// Get the IModelActivityPartitionElement from the Servers property. This differs from the ModelActivityPartitionElement property because ModelActivityPartitionElement will return all IModelActivityPartitionElements
        /// in the entire project, and this method returns the ones for this specific element.
        /// </summary>
        [Subsets(typeof(IElement), "Servers")]
        public virtual ReadOnlyCollection<ModelActivityPartitionElement> ModelActivityPartitionElement
        {
            get
            {
                IList<ModelActivityPartitionElement> result = new List<ModelActivityPartitionElement>();
                if (null != Servers)
                {
                    foreach (IDependsRelationship item in Servers)
                    {
                        ModelActivityPartitionElement itemAsModelActivityPartitionElement = item as ModelActivityPartitionElement;
                        bool cohesionCondition = true;
                        if ((null != itemAsModelActivityPartitionElement) && cohesionCondition)
                        {
                            result.Add(itemAsModelActivityPartitionElement);
                        }
                    }
                }
                return new ReadOnlyCollection<ModelActivityPartitionElement>(result);
            }
        }

        /// <summary>
        /// CollectionItem (Composite; Targeted; InverseProperty=ReferencedElement)
        /// </summary>
        public virtual ReadOnlyCollection<ElementPropertyReference> ElementPropertyReferences
        {
            get
            {
                IList<ElementPropertyReference> result = new List<ElementPropertyReference>();
                for (int i = 0; i < _elementPropertyReferences.Count; i++)
                {
                    ElementPropertyReference item = _elementPropertyReferences[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (ElementPropertyReference)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<ElementPropertyReference>(result);
            }
        }

        public virtual void AddItemToElementPropertyReferences(ElementPropertyReference item)
        {
            //Handle LifeCycle
            if (item.ReferencedElement != this)
            {
                item.ReferencedElement = this;
            }
        }

        public virtual void RemoveItemFromElementPropertyReferences(ElementPropertyReference item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromElementPropertyReferences(item);
            }
            else if (item.ReferencedElement == this)
            {
                item.ReferencedElement = null;
            }
        }

        protected internal virtual ReadOnlyCollection<IProperty> ReferencingProperties
        {
            get
            {
                IList<IProperty> result = new List<IProperty>();
                for (int i = 0; i < _referencingProperties.Count; i++)
                {
                    IProperty item = _referencingProperties[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (IProperty)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<IProperty>(result);
            }
        }

        protected internal virtual void AddItemToReferencingProperties(IProperty item)
        {
            //Handle LifeCycle
            if (item.ValueAsReference != this)
            {
                item.ValueAsReference = this;
            }
        }

        protected internal virtual void RemoveItemFromReferencingProperties(IProperty item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromReferencingProperties(item);
            }
            else if (item.ValueAsReference == this)
            {
                item.ValueAsReference = null;
            }
        }

        /// <summary>
        /// RIA: PropertyItem (DateTime)
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
#pragma warning disable CS0618 // Type or member is obsolete
        [TimeFormat(TimeFormatKind.UTC)]
#pragma warning restore CS0618 // Type or member is obsolete
        public virtual DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        /// <summary>
        /// Update Stamp
        /// </summary>
        public virtual void SetTimeStamp()
        {
            // Deleted elements keep their last time stamp. New stamps are in UTC.
            if (!IsEntityDeleted)
            {
                _timeStamp = DateTime.UtcNow;
            }
        }

        public virtual IElement ReferencedElement
        {
            get
            {
                if (_referencedElement is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.INHibernateProxy proxyItem = _referencedElement as NHibernate.Proxy.INHibernateProxy;
                    NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                    if (lazyInitializer.IsUninitialized)
                    {
                        lazyInitializer.Initialize();
                    }

                    return (IElement)lazyInitializer.GetImplementation();
                }
                else
                {
                    return _referencedElement;
                }
            }
            set
            {
                if (_referencedElement != value)
                {
                    _referencedElement = value;
                }
            }
        }


        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string HierarchicalOwnerId
        {
            get
            {
                // The path is built lazily on first read, when it is null or empty. While Id is 0
                // it stays empty, so each later read tries to build it again.
                if (string.IsNullOrEmpty(_hierarchicalOwnerId))
                {
                    UpdateHierarchicalOwnerId();
                }

                return _hierarchicalOwnerId;
            }
            // no set, should be private if its used as a save field or just left protected.
        }

        private void UpdateHierarchicalOwnerId()
        {
            // Transient entities doesnt need updating
            if (Id == 0 || IsEntityDeleted)
            {
                return;
            }

            // An owner with Id 0 has no path to extend. Throwing here stops a child path from
            // being built without its owner's part.
            if (_owner != null && _owner.Id == 0)
            {
                throw new Exception("Unable to Create HierarchicalOwnerId without Owner.HierarchicalOwnerIdId.");
            }


            // Get the untouched version right away
            string oldHierarchicalOwnerId = _hierarchicalOwnerId;

            // Create the new calculated version
            string newHierarchicalOwnerId = _owner != null ?
                string.Format("{0}{1},", _owner.HierarchicalOwnerId, Id) :
                string.Format("{0},", Id);

            // Set the instance field
            _hierarchicalOwnerId = newHierarchicalOwnerId;

            // Done if transient
            if (IsEntityTransient || _session == null)
            {
                return;
            }

            // Create and execute a SQL update query to refreh the HierarchicalOwnerId for all children
            string updateChildrenQuery =
                "UPDATE IElement SET HierarchicalOwnerId = REPLACE(HierarchicalOwnerId, :oldId, :newId) WHERE HierarchicalOwnerId like :oldIdPattern;";
            ISQLQuery updateChildren = _session.CreateSQLQuery(updateChildrenQuery);
            // A null old path is passed as an empty string. The LIKE pattern then becomes "%" and
            // matches every row.
            updateChildren.SetString("oldId", oldHierarchicalOwnerId ?? string.Empty);
            updateChildren.SetString("newId", newHierarchicalOwnerId);
            updateChildren.SetString("oldIdPattern", (oldHierarchicalOwnerId ?? string.Empty) + "%");
            updateChildren.ExecuteUpdate();
        }

        public virtual void ForceUpdateHierarchicalOwnerId()
        {
            this.UpdateHierarchicalOwnerId();
        }

        /// <summary>
        /// Add a method used for validation of the element. The method is invoked from OnDelete and OnUpdate. A ValidationFailure is thrown if the method returns false.
        /// Used for e.g. License validation.
        /// </summary>
        public static void AddValidationMethod(Func<IElement, ISession, string> validationMethod)
        {
            // Delegate.Combine with a null on either side returns the other delegate. So the first
            // add simply stores the delegate, and adding the same delegate twice makes it run
            // twice.
            ValidationMethod = (Func<IElement, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Remove a method used for validation of the element. 
        /// </summary>
        public static void RemoveValidationMethod(Func<IElement, ISession, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching entry. When the last one goes, the
            // result is null and Validate stops validating.
            ValidationMethod = (Func<IElement, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        protected internal virtual IElement InternalGetOwner()
        {
            return _owner;
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToOwnedElements(IElement item)
        {
            _ownedElements.Add(item);
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromOwnedElements(IElement item)
        {
            if (!IsEntityDeleted)
            {
                _ownedElements.Remove(item);
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToAllProperties(IProperty item)
        {
            _allProperties.Add(item);
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromAllProperties(IProperty item)
        {
            if (!IsEntityDeleted)
            {
                _allProperties.Remove(item);
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToServers(IDependsRelationship item)
        {
            _servers.Add(item);
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromServers(IDependsRelationship item)
        {
            if (!IsEntityDeleted)
            {
                _servers.Remove(item);
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToClients(IDependsRelationship item)
        {
            _clients.Add(item);
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromClients(IDependsRelationship item)
        {
            if (!IsEntityDeleted)
            {
                _clients.Remove(item);
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToReferencingProperties(IProperty item)
        {
            _referencingProperties.Add(item);
        }

        /// <summary>
        /// RIA: ReferenceItem (Composite; Targeted)
        /// </summary>
        public virtual IState CurrentState
        {
            get
            {
                if (_currentState is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.INHibernateProxy proxyItem = _currentState as NHibernate.Proxy.INHibernateProxy;
                    NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                    if (lazyInitializer.IsUninitialized)
                    {
                        lazyInitializer.Initialize();
                    }

                    return (IState)lazyInitializer.GetImplementation();
                }
                else
                {
                    return _currentState;
                }
            }
            set
            {
                IState oldValue = _currentState;
                if (_currentState != value)
                {
                    _currentState = value;
                }

                // The updated notification is sent only when the stored state actually changed.
                if (_currentState != oldValue)
                {
                    InvokeUpdatedMethods("CurrentState");
                }
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromReferencingProperties(IProperty item)
        {
            if (!IsEntityDeleted)
            {
                _referencingProperties.Remove(item);
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToDiagramElements(IDiagramElement item)
        {
            _diagramElements.Add(item);
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromDiagramElements(IDiagramElement item)
        {
            if (!IsEntityDeleted)
            {
                _diagramElements.Remove(item);
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToFileItems(FileItem item)
        {
            _fileItems.Add(item);
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromFileItems(FileItem item)
        {
            if (!IsEntityDeleted)
            {
                _fileItems.Remove(item);
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToElementPropertyReferences(ElementPropertyReference item)
        {
            _elementPropertyReferences.Add(item);
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromElementPropertyReferences(ElementPropertyReference item)
        {
            if (!IsEntityDeleted)
            {
                _elementPropertyReferences.Remove(item);
            }
        }

        public virtual T GetOwnerAs<T>()
        {
            IElement item = _owner;
            object result = item;
            if (item is NHibernate.Proxy.INHibernateProxy && _session != null)
            {
                result = _session.Get<T>(item.Id);
                if (null != result)
                {
                    result = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
            }
            if (result is T)
            {
                return (T)result;
            }
            return default(T);
        }

        public virtual T GetReferencedElementAs<T>()
        {
            IElement item = _referencedElement;
            object result = item;
            if (item is NHibernate.Proxy.INHibernateProxy && _session != null)
            {
                result = _session.Get<T>(item.Id);
                if (null != result)
                {
                    result = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
            }
            if (result is T)
            {
                return (T)result;
            }
            return default(T);
        }

        /// <summary>
        /// Get the IVariationAsset from the Servers property. This differs from the AssignedVariations property because AssignedVariations will return all IVariationAssets
        /// in the entire project, and this method returns the ones for this specific element.
        /// </summary>
        [Subsets(typeof(IElement), "Servers")]
        public virtual ReadOnlyCollection<VariationAsset> AssignedVariations
        {
            get
            {
                IList<VariationAsset> result = new List<VariationAsset>();
                if (null != Servers)
                {
                    foreach (IDependsRelationship item in Servers)
                    {
                        VariationAsset itemAsVariationAsset = item as VariationAsset;
                        bool cohesionCondition = true;
                        if ((null != itemAsVariationAsset) && cohesionCondition)
                        {
                            result.Add(itemAsVariationAsset);
                        }
                    }
                }
                return new ReadOnlyCollection<VariationAsset>(result);
            }
        }




        /// <summary>
        /// Get the IVariationConfiguration from the Servers property. This differs from the ConsumedVariations property because ConsumedVariations will return all IVariationConfigurations
        /// in the entire project, and this method returns the ones for this specific element.
        /// </summary>
        [Subsets(typeof(IElement), "Servers")]
        public virtual ReadOnlyCollection<VariationConfiguration> ConsumedVariations
        {
            get
            {
                IList<VariationConfiguration> result = new List<VariationConfiguration>();
                if (null != Servers)
                {
                    foreach (IDependsRelationship item in Servers)
                    {
                        VariationConfiguration itemAsVariationConfiguration = item as VariationConfiguration;
                        bool cohesionCondition = true;
                        if ((null != itemAsVariationConfiguration) && cohesionCondition)
                        {
                            result.Add(itemAsVariationConfiguration);
                        }
                    }
                }
                return new ReadOnlyCollection<VariationConfiguration>(result);
            }
        }

        /// <summary>
        /// Get the IVariationAsset from the OwnedElements property. This differs from the VariationAssets property because VariationAssets will return all IVariationAssets
        /// in the entire project, and this method returns the ones for this specific element. To explicitly target one type of IVariationAsset, please use the methode ownedElements.OfType<IPropertyItem>.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<VariationAsset> VariationAssets
        {
            get
            {
                IList<VariationAsset> result = new List<VariationAsset>();
                if (null != OwnedElements)
                {
                    foreach (IElement item in OwnedElements)
                    {
                        VariationAsset itemAsVariationAsset = item as VariationAsset;
                        bool cohesionCondition = true;
                        if ((null != itemAsVariationAsset) && cohesionCondition)
                        {
                            result.Add(itemAsVariationAsset);
                        }
                    }
                }
                return new ReadOnlyCollection<VariationAsset>(result);
            }
        }


        /// <summary>
        /// Get the IVariationConfiguration from the OwnedElements property. This differs from the VariationConfigurations property because VariationConfigurations will return all IVariationConfigurations
        /// in the entire project, and this method returns the ones for this specific element. To explicitly target one type of IVariationConfiguration, please use the methode ownedElements.OfType<IPropertyItem>.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<VariationConfiguration> VariationConfigurations
        {
            get
            {
                IList<VariationConfiguration> result = new List<VariationConfiguration>();
                if (null != OwnedElements)
                {
                    foreach (IElement item in OwnedElements)
                    {
                        VariationConfiguration itemAsVariationConfiguration = item as VariationConfiguration;
                        bool cohesionCondition = true;
                        if ((null != itemAsVariationConfiguration) && cohesionCondition)
                        {
                            result.Add(itemAsVariationConfiguration);
                        }
                    }
                }
                return new ReadOnlyCollection<VariationConfiguration>(result);
            }
        }

        public virtual ReadOnlyCollection<ElementGroupItem> ElementGroupItems
        {
            get
            {
                IList<ElementGroupItem> result = new List<ElementGroupItem>();
                for (int i = 0; i < _elementGroupItems.Count; i++)
                {
                    ElementGroupItem item = _elementGroupItems[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (ElementGroupItem)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<ElementGroupItem>(result);
            }
        }

        protected internal virtual ReadOnlyCollection<RecentlySetting> SettingContexts
        {
            get
            {
                IList<RecentlySetting> result = new List<RecentlySetting>();
                for (int i = 0; i < _settingContexts.Count; i++)
                {
                    RecentlySetting item = _settingContexts[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (RecentlySetting)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<RecentlySetting>(result);
            }
        }

        protected internal virtual ReadOnlyCollection<RecentlySetting> RecentlySettings
        {
            get
            {
                IList<RecentlySetting> result = new List<RecentlySetting>();
                for (int i = 0; i < _recentlySettings.Count; i++)
                {
                    RecentlySetting item = _recentlySettings[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (RecentlySetting)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<RecentlySetting>(result);
            }
        }

        public virtual void AddItemToElementGroupItems(ElementGroupItem item)
        {
            //Handle LifeCycle
            if (item.GroupItemTarget != this)
            {
                item.GroupItemTarget = this;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToElementGroupItems(ElementGroupItem item)
        {
            _elementGroupItems.Add(item);
        }

        public virtual void RemoveItemFromElementGroupItems(ElementGroupItem item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromElementGroupItems(item);
            }
            else if (item.GroupItemTarget == this)
            {
                item.GroupItemTarget = null;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromElementGroupItems(ElementGroupItem item)
        {
            if (!IsEntityDeleted)
            {
                _elementGroupItems.Remove(item);
            }
        }

        /// <summary>
        /// This property is not meant for external use - Please see kind documentation
        /// </summary>
        protected internal virtual void AddItemToSettingContexts(RecentlySetting item)
        {
            //Handle LifeCycle
            if (item.SettingContextElement != this)
            {
                item.SettingContextElement = this;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToSettingContexts(RecentlySetting item)
        {
            _settingContexts.Add(item);
        }

        /// <summary>
        /// This property is not meant for external use - Please see kind documentation
        /// </summary>
        protected internal virtual void RemoveItemFromSettingContexts(RecentlySetting item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromSettingContexts(item);
            }
            else if (item.SettingContextElement == this)
            {
                item.SettingContextElement = null;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromSettingContexts(RecentlySetting item)
        {
            if (!IsEntityDeleted)
            {
                _settingContexts.Remove(item);
            }
        }

        /// <summary>
        /// This property is not meant for external use - Please see kind documentation
        /// </summary>
        protected internal virtual void AddItemToRecentlySettings(RecentlySetting item)
        {
            //Handle LifeCycle
            if (item.RecentlySettingElement != this)
            {
                item.RecentlySettingElement = this;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToRecentlySettings(RecentlySetting item)
        {
            _recentlySettings.Add(item);
        }

        /// <summary>
        /// This property is not meant for external use - Please see kind documentation
        /// </summary>
        protected internal virtual void RemoveItemFromRecentlySettings(RecentlySetting item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromRecentlySettings(item);
            }
            else if (item.RecentlySettingElement == this)
            {
                item.RecentlySettingElement = null;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromRecentlySettings(RecentlySetting item)
        {
            if (!IsEntityDeleted)
            {
                _recentlySettings.Remove(item);
            }
        }

        protected internal virtual ReadOnlyCollection<SettingGroup> ElementSettingGroups
        {
            get
            {
                IList<SettingGroup> result = new List<SettingGroup>();
                for (int i = 0; i < _elementSettingGroups.Count; i++)
                {
                    SettingGroup item = _elementSettingGroups[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (SettingGroup)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<SettingGroup>(result);
            }
        }

        protected internal virtual void AddItemToElementSettingGroups(SettingGroup item)
        {
            //Handle LifeCycle
            if (item.Element != this)
            {
                item.Element = this;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToElementSettingGroups(SettingGroup item)
        {
            _elementSettingGroups.Add(item);
        }

        protected internal virtual void RemoveItemFromElementSettingGroups(SettingGroup item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromElementSettingGroups(item);
            }
            else if (item.Element == this)
            {
                item.Element = null;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromElementSettingGroups(SettingGroup item)
        {
            if (!IsEntityDeleted)
            {
                _elementSettingGroups.Remove(item);
            }
        }

        /// <summary>
        /// Get the IActivityPort from the Clients property. This differs from the ActivityPorts property because ActivityPorts will return all IActivityPorts
        /// in the entire project, and this method returns the ones for this specific element.
        /// </summary>
        [Subsets(typeof(IElement), "Clients")]
        public virtual ReadOnlyCollection<ActivityPort> ActivityPorts
        {
            get
            {
                IList<ActivityPort> result = new List<ActivityPort>();
                if (null != Clients)
                {
                    foreach (IDependsRelationship item in Clients)
                    {
                        ActivityPort itemAsActivityPort = item as ActivityPort;
                        bool cohesionCondition = true;
                        if ((null != itemAsActivityPort) && cohesionCondition)
                        {
                            result.Add(itemAsActivityPort);
                        }
                    }
                }
                return new ReadOnlyCollection<ActivityPort>(result);
            }
        }



        #endregion

        #region Events
        // DELETED
        public static Action<ISession, IElement> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                // thread safe version
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<ISession, IElement> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IElement>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<ISession, IElement> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IElement>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        // UPDATED
        public static Action<ISession, IElement, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                // thread safe version
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<ISession, IElement, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IElement, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, IElement, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IElement, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        // SAVED
        public static Action<ISession, IElement> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                // thread safe version
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<ISession, IElement> savedMethod)
        {
            SavedMethod = (Action<ISession, IElement>)Delegate.Combine(SavedMethod, savedMethod);
        }
        public static void RemoveSavedMethod(Action<ISession, IElement> savedMethod)
        {
            SavedMethod = (Action<ISession, IElement>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion

        #region Notifications

        protected virtual void OnNameUpdated()
        {

        }


        #endregion
        /// <summary>
        /// Get the ICustomizedViewTypeContext from the Clients property. This differs from the AssociatedCustomizedViewTypes property because AssociatedCustomizedViewTypes will return all ICustomizedViewTypeContexts
        /// in the entire project, and this method returns the ones for this specific element.
        /// </summary>
        [Subsets(typeof(IElement), "Clients")]
        public virtual ReadOnlyCollection<CustomizedViewTypeContext> AssociatedCustomizedViewTypes
        {
            get
            {
                IList<CustomizedViewTypeContext> result = new List<CustomizedViewTypeContext>();
                if (null != Clients)
                {
                    foreach (IDependsRelationship item in Clients)
                    {
                        CustomizedViewTypeContext itemAsCustomizedViewTypeContext = item as CustomizedViewTypeContext;
                        bool cohesionCondition = true;
                        if ((null != itemAsCustomizedViewTypeContext) && cohesionCondition)
                        {
                            result.Add(itemAsCustomizedViewTypeContext);
                        }
                    }
                }
                return new ReadOnlyCollection<CustomizedViewTypeContext>(result);
            }
        }





        //To access the single valued opposite role
        public virtual ElementRank ElementRank
        {
            get
            {
                ElementRank result = null;
                if (_elementRank.Count > 0)
                {
                    result = _elementRank[0];

                    NHibernate.Proxy.INHibernateProxy proxyItem = result as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        result = (ElementRank)lazyInitializer.GetImplementation();
                    }
                }
                return result;
            }
            set
            {
                if (!IsEntityDeleted)
                {
                    if (null == value)
                    {
                        foreach (ElementRank child in new List<ElementRank>(_elementRank))
                        {
                            _elementRank.Remove(child);
                            child.SetElement(null);
                        }
                    }
                    else
                    {
                        if (!_elementRank.Contains(value))
                        {
                            _elementRank.Add(value);

                            value.SetElement(this);
                            //Handle LifeCycle
                        }
                        if (_elementRank.Count > 1)
                        {
                            foreach (ElementRank child in new List<ElementRank>(_elementRank))
                            {
                                if (child != value)
                                {
                                    _elementRank.Remove(child);
                                    child.SetElement(null);
                                    //Handle LifeCycle
                                }
                            }
                        }
                    }
                }
            }
        }

        protected internal virtual void SetElementRank(ElementRank item)
        {
            if (null == item)
            {
                foreach (ElementRank child in new List<ElementRank>(_elementRank))
                {
                    _elementRank.Remove(child);
                    //Handle LifeCycle
                }
            }
            else
            {
                if (!_elementRank.Contains(item))
                {
                    _elementRank.Add(item);
                }
                if (_elementRank.Count > 1)
                {
                    foreach (ElementRank child in new List<ElementRank>(_elementRank))
                    {
                        if (child != item && !child.IsEntityDeleted && this.Equals(child.Element))
                        {
                            _elementRank.Remove(child);
                            //Handle LifeCycle
                        }
                    }
                }
            }
        }
        #region Artifacts

        /// <summary>
        /// Get the IArtifact from the OwnedElements property. This differs from the Artifacts property because Artifacts will return all IArtifacts
        /// in the entire project, and this method returns the ones for this specific element. To explicitly target one type of IArtifact, please use the methode ownedElements.OfType<IPropertyItem>.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<Artifact> Artifacts
        {
            get
            {
                IList<Artifact> result = new List<Artifact>();
                if (null != OwnedElements)
                {
                    foreach (IElement item in OwnedElements)
                    {
                        Artifact itemAsArtifact = item as Artifact;
                        bool cohesionCondition = true;
                        if ((null != itemAsArtifact) && cohesionCondition)
                        {
                            result.Add(itemAsArtifact);
                        }
                    }
                }
                return new ReadOnlyCollection<Artifact>(result);
            }
        }



        /// <summary>
        /// Get the IArtifactRelationship from the OwnedElements property. This differs from the ArtifactRelationships property because ArtifactRelationships will return all IArtifactRelationships
        /// in the entire project, and this method returns the ones for this specific element. To explicitly target one type of IArtifactRelationship, please use the methode ownedElements.OfType<IPropertyItem>.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ArtifactRelationship> ArtifactRelationships
        {
            get
            {
                IList<ArtifactRelationship> result = new List<ArtifactRelationship>();
                if (null != OwnedElements)
                {
                    foreach (IElement item in OwnedElements)
                    {
                        ArtifactRelationship itemAsArtifactRelationship = item as ArtifactRelationship;
                        bool cohesionCondition = true;
                        if ((null != itemAsArtifactRelationship) && cohesionCondition)
                        {
                            result.Add(itemAsArtifactRelationship);
                        }
                    }
                }
                return new ReadOnlyCollection<ArtifactRelationship>(result);
            }
        }

        /// <summary>
        /// Get the IArtifactRelationship from the Servers property. This differs from the ServerArtifactRelationships property because ServerArtifactRelationships will return all IArtifactRelationships
        /// in the entire project, and this method returns the ones for this specific element.
        /// </summary>
        [Subsets(typeof(IElement), "Servers")]
        public virtual ReadOnlyCollection<ArtifactRelationship> ServerArtifactRelationships
        {
            get
            {
                IList<ArtifactRelationship> result = new List<ArtifactRelationship>();
                if (null != Servers)
                {
                    foreach (IDependsRelationship item in Servers)
                    {
                        ArtifactRelationship itemAsArtifactRelationship = item as ArtifactRelationship;
                        bool cohesionCondition = true;
                        if ((null != itemAsArtifactRelationship) && cohesionCondition)
                        {
                            result.Add(itemAsArtifactRelationship);
                        }
                    }
                }
                return new ReadOnlyCollection<ArtifactRelationship>(result);
            }
        }


        /// <summary>
        /// Get the IArtifactRelationship from the Clients property. This differs from the ClientArtifactRelationships property because ClientArtifactRelationships will return all IArtifactRelationships
        /// in the entire project, and this method returns the ones for this specific element.
        /// </summary>
        [Subsets(typeof(IElement), "Clients")]
        public virtual ReadOnlyCollection<ArtifactRelationship> ClientArtifactRelationships
        {
            get
            {
                IList<ArtifactRelationship> result = new List<ArtifactRelationship>();
                if (null != Clients)
                {
                    foreach (IDependsRelationship item in Clients)
                    {
                        ArtifactRelationship itemAsArtifactRelationship = item as ArtifactRelationship;
                        bool cohesionCondition = true;
                        if ((null != itemAsArtifactRelationship) && cohesionCondition)
                        {
                            result.Add(itemAsArtifactRelationship);
                        }
                    }
                }
                return new ReadOnlyCollection<ArtifactRelationship>(result);
            }
        }

        /// <summary>
        /// Get the IReview from the OwnedElements property. This differs from the Reviews property because Reviews will return all IReviews
        /// in the entire project, and this method returns the ones for this specific element. To explicitly target one type of IReview, please use the methode ownedElements.OfType<IPropertyItem>.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<Review> Reviews
        {
            get
            {
                IList<Review> result = new List<Review>();
                if (null != OwnedElements)
                {
                    foreach (IElement item in OwnedElements)
                    {
                        Review itemAsReview = item as Review;
                        bool cohesionCondition = true;
                        if ((null != itemAsReview) && cohesionCondition)
                        {
                            result.Add(itemAsReview);
                        }
                    }
                }
                return new ReadOnlyCollection<Review>(result);
            }
        }
        public virtual Document DescribingDocument
        {
            get
            {
                if (_describingDocument is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.INHibernateProxy proxyItem = _describingDocument as NHibernate.Proxy.INHibernateProxy;
                    NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                    if (lazyInitializer.IsUninitialized)
                    {
                        lazyInitializer.Initialize();
                    }

                    return (Document)lazyInitializer.GetImplementation();
                }
                else
                {
                    return _describingDocument;
                }
            }
            set
            {
                // Once the element is deleted, this setter does nothing.
                if (!IsEntityDeleted && _describingDocument != value)
                {
                    _describingDocument = value;

                    //Handle LifeCycle
                }
            }
        }

        public virtual ReadOnlyCollection<ElementHierarchyAccess> ElementHierarchyAccess
        {
            get
            {
                IList<ElementHierarchyAccess> result = new List<ElementHierarchyAccess>();
                for (int i = 0; i < _elementHierarchyAccess.Count; i++)
                {
                    ElementHierarchyAccess item = _elementHierarchyAccess[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (ElementHierarchyAccess)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<ElementHierarchyAccess>(result);
            }
        }

        public virtual void AddItemToElementHierarchyAccess(ElementHierarchyAccess item)
        {
            //Handle LifeCycle
            if (item.Element != this)
            {
                item.Element = this;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToElementHierarchyAccess(ElementHierarchyAccess item)
        {
            _elementHierarchyAccess.Add(item);
        }

        public virtual void RemoveItemFromElementHierarchyAccess(ElementHierarchyAccess item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromElementHierarchyAccess(item);
            }
            else if (item.Element == this)
            {
                item.Element = null;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromElementHierarchyAccess(ElementHierarchyAccess item)
        {
            if (!IsEntityDeleted)
            {
                _elementHierarchyAccess.Remove(item);
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string ElementHierarchyId
        {
            get
            {
                return HierarchicalOwnerId;
            }
        }

        #endregion


        /// <summary>
        /// RIA: PropertyItem (Boolean)
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool CalculatedPropertiesEnabled
        {
            get
            {
                return _calculatedPropertiesEnabled;
            }
            set
            {
                _calculatedPropertiesEnabled = value;
                InvokeUpdatedMethods("CalculatedPropertiesEnabled");
            }
        }

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Notifications are sent with the current session, which may be null on an element
            // that was never loaded or saved.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }

        /// <summary>
        /// Get the IDocumentTemplateReference from the Clients property. This differs from the DocumentTemplateReferences property because DocumentTemplateReferences will return all IDocumentTemplateReferences
        /// in the entire project, and this method returns the ones for this specific element.
        /// </summary>
        [Subsets(typeof(IElement), "Clients")]
        public virtual ReadOnlyCollection<DocumentTemplateReference> DocumentTemplateReferences
        {
            get
            {
                IList<DocumentTemplateReference> result = new List<DocumentTemplateReference>();
                if (null != Clients)
                {
                    foreach (IDependsRelationship item in Clients)
                    {
                        DocumentTemplateReference itemAsDocumentTemplateReference = item as DocumentTemplateReference;
                        bool cohesionCondition = true;
                        if ((null != itemAsDocumentTemplateReference) && cohesionCondition)
                        {
                            result.Add(itemAsDocumentTemplateReference);
                        }
                    }
                }
                return new ReadOnlyCollection<DocumentTemplateReference>(result);
            }
        }



        /// <summary>
        /// Get the IDocumentReference from the Clients property. This differs from the DocumentReferences property because DocumentReferences will return all IDocumentReferences
        /// in the entire project, and this method returns the ones for this specific element.
        /// </summary>
        [Subsets(typeof(IElement), "Clients")]
        public virtual ReadOnlyCollection<DocumentReference> DocumentReferences
        {
            get
            {
                IList<DocumentReference> result = new List<DocumentReference>();
                if (null != Clients)
                {
                    foreach (IDependsRelationship item in Clients)
                    {
                        DocumentReference itemAsDocumentReference = item as DocumentReference;
                        bool cohesionCondition = true;
                        if ((null != itemAsDocumentReference) && cohesionCondition)
                        {
                            result.Add(itemAsDocumentReference);
                        }
                    }
                }
                return new ReadOnlyCollection<DocumentReference>(result);
            }
        }

        public virtual void ResetDiagramContextsOfElement()
        {
            // Diagram nodes are skipped. Otherwise each live diagram that uses this element as its
            // base has its SemanticElement cleared and is removed from this element's list.
            if (this is IAbstractDiagramNode)
            {
                return;
            }
            foreach (IAbstractDiagram item in _diagramElements.OfType<IAbstractDiagram>().ToList())
            {
                if (!item.IsEntityDeleted)
                {
                    item.SemanticElement = null;
                    _diagramElements.Remove(item);
                }
            }
        }

        public virtual ReadOnlyCollection<Review> ElementReviews
        {
            get
            {
                IList<Review> result = new List<Review>();
                for (int i = 0; i < _elementReviews.Count; i++)
                {
                    Review item = _elementReviews[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (Review)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<Review>(result);
            }
        }

        public virtual void AddItemToElementReviews(Review item)
        {
            //Handle LifeCycle
            if (item.ElementToReview != this)
            {
                item.ElementToReview = this;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToElementReviews(Review item)
        {
            _elementReviews.Add(item);
        }

        public virtual void RemoveItemFromElementReviews(Review item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromElementReviews(item);
            }
            else if (item.ElementToReview == this)
            {
                item.ElementToReview = null;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromElementReviews(Review item)
        {
            if (!IsEntityDeleted)
            {
                _elementReviews.Remove(item);
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string GeneratedAiAssistantId
        {
            get
            {
                return _generatedAiAssistantId;
            }
            set
            {
                _generatedAiAssistantId = value;
                InvokeUpdatedMethods("GeneratedAiAssistantId");
            }
        }

        protected internal virtual ReadOnlyCollection<PatternElementConfiguration> PatternElementsWhereElementIsDefaultTarget
        {
            get
            {
                IList<PatternElementConfiguration> result = new List<PatternElementConfiguration>();
                for (int i = 0; i < _patternElementsWhereElementIsDefaultTarget.Count; i++)
                {
                    PatternElementConfiguration item = _patternElementsWhereElementIsDefaultTarget[i];
                    NHibernate.Proxy.INHibernateProxy proxyItem = item as NHibernate.Proxy.INHibernateProxy;
                    if (null != proxyItem)
                    {
                        NHibernate.Proxy.ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }

                        item = (PatternElementConfiguration)lazyInitializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<PatternElementConfiguration>(result);
            }
        }

        protected internal virtual void AddItemToPatternElementsWhereElementIsDefaultTarget(PatternElementConfiguration item)
        {
            //Handle LifeCycle
            if (item.DefaultTargetElement != this)
            {
                item.DefaultTargetElement = this;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalAddItemToPatternElementsWhereElementIsDefaultTarget(PatternElementConfiguration item)
        {
            _patternElementsWhereElementIsDefaultTarget.Add(item);
        }

        protected internal virtual void RemoveItemFromPatternElementsWhereElementIsDefaultTarget(PatternElementConfiguration item)
        {
            //Handle LifeCycle
            if (IsEntityDeleted)
            {
                return; //On deletion no handling of LifeCycle is needed
            }

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromPatternElementsWhereElementIsDefaultTarget(item);
            }
            else if (item.DefaultTargetElement == this)
            {
                item.DefaultTargetElement = null;
            }
        }

        /// <summary>
        /// Only Handles the external part of the InversePropertyKindC - Pleace see documentation of kind
        /// </summary>
        protected internal virtual void InternalRemoveItemFromPatternElementsWhereElementIsDefaultTarget(PatternElementConfiguration item)
        {
            if (!IsEntityDeleted)
            {
                _patternElementsWhereElementIsDefaultTarget.Remove(item);
            }
        }

    }
    #endregion
}
