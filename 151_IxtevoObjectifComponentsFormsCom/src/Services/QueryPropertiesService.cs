using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
    /// <summary>
    /// Provides methods for querying properties
    /// </summary>
    public class QueryPropertiesService
    {
        readonly RiaSession _session;
        readonly long _contextRevisionPointId;
        readonly bool _isRevisionQuery;
        readonly IElement _contextProjectOrOrganization;
        readonly IElementRevision _contextProjectOrOrganizationRevision;

        // Entitycache contains all entities requested in the QueryProperty calls
        readonly IDictionary<string, object> _entityObjectCache = new Dictionary<string, object>();

        // _queryInstanceCache contains all query instances created in during property query
        readonly IDictionary<EntityId, QueryInstanceObject> _queryInstanceCache;

        // _queryInstancePropertyCache contains all query instance properties created in during property query
        readonly IDictionary<EntityId, IList<QueryPropertyObject>> _queryInstancePropertyCache;

        private QueryPropertiesService(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            this._session = session;
            // The caches live as long as this instance, so a new instance is needed to see data
            // changed after the first lookup.
            _queryInstanceCache = new Dictionary<EntityId, QueryInstanceObject>();
            _queryInstancePropertyCache = new Dictionary<EntityId, IList<QueryPropertyObject>>();
        }

        /// <summary>
        /// Creates QueryPropertiesService used for queries on the HEAD revision
        /// </summary>
        public QueryPropertiesService(RiaSession session, IElement contextElement)
            : this(session)
        {
            if (contextElement == null)
                throw new ArgumentNullException("contextElement");
            // The resolved project or organization is kept, not the element itself, so every query
            // made through this instance runs in that context.
            _contextProjectOrOrganization = contextElement.GetElementContext(session);
        }

        /// <summary>
        /// Creates QueryPropertiesService used for queries on the HEAD revision when element has no context.
        /// </summary>
        public QueryPropertiesService(RiaSession session, IElement contextElement, IElement fallbackContextProjectOrOrganization)
            : this(session)
        {
            // Unlike the other HEAD constructor, contextElement is not checked for null here; the
            // fallback context is passed on for elements that have no context of their own.
            _contextProjectOrOrganization = contextElement.GetElementContext(session, fallbackContextProjectOrOrganization);
        }

        /// <summary>
        /// Creates QueryPropertiesService used for queries on a specified revision
        /// </summary>
        public QueryPropertiesService(RiaSession session, IElementRevision contextElementRevision)
            : this(session)
        {
            _contextProjectOrOrganizationRevision = contextElementRevision.GetElementContext();
            _contextProjectOrOrganization = _contextProjectOrOrganizationRevision.GetElement(session);
            // Read this only after GetElementContext and GetElement have already run on it, so the
            // null check cannot stop an exception thrown by those calls.
            if (_contextProjectOrOrganizationRevision == null)
                throw new Exception("Project or Organization revision does not exist");
            _contextRevisionPointId = contextElementRevision.ContextRevisionPointId;
            // Copies the revision point of the given revision onto the context revision, so both
            // resolve against the same saved version.
            _contextProjectOrOrganizationRevision.ContextRevisionPointId = _contextRevisionPointId;
            // Only this constructor sets the flag, so the HEAD constructors leave it false and
            // ContextRevisionPointId at zero.
            _isRevisionQuery = true;
        }

        internal RiaSession Session
        {
            get { return _session; }
        }

        internal IElement ContextProjectOrOrganization
        {
            get { return _contextProjectOrOrganization; }
        }

        internal IElementRevision ContextProjectOrOrganizationRevision
        {
            get { return _contextProjectOrOrganizationRevision; }
        }

        internal long ContextRevisionPointId
        {
            get { return _contextRevisionPointId; }
        }

        internal bool IsRevisionQuery
        {
            get { return _isRevisionQuery; }
        }

        /// <summary>
        /// Requests properties to be queried for an existing entity. The entity given as parameter and the requested properties
        /// decide, which properties are queried.
        /// </summary>
        /// <param name="contextEntity">The entity, the query is based on. This entity therefore defines, which properties can be
        /// queried. It can be a element (eg. DELIVERABLE) or a query instance (eg. QUERY_PROPERTY).</param>
        /// <param name="requestedProperties">The properties, that are requested. The requested property names must be defined for the
        /// used baselanguage versions (e.g. english PEP_OBJECT_CLASS_ID, german OBJEKTKLASSE_ID). If a property name is unknown, the query fails.</param>
        /// <param name="checkAccessRights">Whether access rights are checked</param>
        /// <returns>QueryPrropertiesViewData, where the results can be found in the ResultItems can be found.<br/>
        ///  The ResultItems property contains a list of QueryPropertyValueViewData instances,
        ///  this class has properties that refer to the queried values depending off the type of the entity.
        ///  Reference properties are is encapsulated in the class called QueryPropertyReference.
        ///  In addition to the resultitems encountered errors may be found in the Warnings and Errors properties</returns>
        public QueryPropertiesViewData Query(object contextEntity, RequestedPropertiesViewData requestedProperties, bool checkAccessRights = true)
        {
            // A new context is made for every call, so only the caches on this service carry over
            // between queries.
            var queryPropertyContextForEdit = new QueryPropertiesContextForEdit(this, requestedProperties);
            return queryPropertyContextForEdit.Query(contextEntity, checkAccessRights);
        }

        /// <summary>
        /// Requests properties to be queried for none existing entity - i.e. for initialisation of forms
        /// </summary>
        /// <param name="owner">The owning relation, element, same as in InitFirstTabApplicable</param>
        /// <param name="requestedProperties">The properties, that are requested. The requested property names must be defined for the
        /// used baselanguage versions (e.g. english PEP_OBJECT_CLASS_ID, german OBJEKTKLASSE_ID). If a property name is unknown, the query fails.</param>
        /// <param name="templateEntity">If not null this entity is used as the template for the new entity, for createed entity all OPTIONAL properties
        /// are initialised with this templates property.</param>
        /// <param name="checkAccessRights">Whether access rights are checked</param>
        /// <returns>QueryPrropertiesViewData, where the results can be found in the ResultItems can be found.<br/>
        ///  The ResultItems property contains a list of QueryPropertyValueViewData instances,
        ///  this class has properties that refer to the queried values depending off the type of the entity.
        ///  Reference properties are is encapsulated in the class called QueryPropertyReference.
        ///  In addition to the resultitems encountered errors may be found in the Warnings and Errors properties</returns>
        public QueryPropertiesViewData QueryInit(object owner, RequestedPropertiesViewData requestedProperties, object templateEntity = null, bool checkAccessRights = true)
        {
            var queryPropertyContextForInsert = new QueryPropertiesContextForInit(this, requestedProperties);
            // The final false marks an ordinary init; QueryInitForContextForm passes true for the
            // context form.
            return queryPropertyContextForInsert.QueryInit(owner, templateEntity, checkAccessRights, false);
        }

        /// <summary>
        /// Requests properties to be queried for none existing entity - i.e. for initialisation of forms
        /// </summary>
        /// <param name="owner">The owning relation, element, same as in InitFirstTabApplicable</param>
        /// <param name="requestedProperties">The properties, that are requested. The requested property names must be defined for the
        /// used baselanguage versions (e.g. english PEP_OBJECT_CLASS_ID, german OBJEKTKLASSE_ID). If a property name is unknown, the query fails.</param>
        /// <param name="templateEntity">If not null this entity is used as the template for the new entity, for createed entity all OPTIONAL properties
        /// are initialised with this templates property.</param>
        /// <param name="checkAccessRights">Whether access rights are checked</param>
        /// <returns>QueryPrropertiesViewData, where the results can be found in the ResultItems can be found.<br/>
        ///  The ResultItems property contains a list of QueryPropertyValueViewData instances,
        ///  this class has properties that refer to the queried values depending off the type of the entity.
        ///  Reference properties are is encapsulated in the class called QueryPropertyReference.
        ///  In addition to the resultitems encountered errors may be found in the Warnings and Errors properties</returns>
        public QueryPropertiesViewData QueryInitForContextForm(object owner, RequestedPropertiesViewData requestedProperties, object templateEntity = null, bool checkAccessRights = true)
        {
            var queryPropertyContextForInsert = new QueryPropertiesContextForInit(this, requestedProperties);
            // Same as QueryInit except that true is passed as the last argument for the context
            // form.
            return queryPropertyContextForInsert.QueryInit(owner, templateEntity, checkAccessRights, true);
        }

        /// <summary>
        /// Returns an instance of QueryInstanceObject corresponding to the given EntityId.
        /// This method uses cached instances if a QueryInstanceObject with the specified Id has already been queried.
        /// If no instance was found, null is returned.
        /// </summary>
        public QueryInstanceObject GetQueryInstance(EntityId queryInstanceEntityId)
        {
            if (queryInstanceEntityId == null)
                return null;
            QueryInstanceObject queryInstance;
            // A cached instance is returned even if the stored data has since changed.
            if (_queryInstanceCache.TryGetValue(queryInstanceEntityId, out queryInstance))
                return queryInstance;
            queryInstance = QueryInstanceObject.GetQueryInstanceObject(this, queryInstanceEntityId);
            // A lookup that finds nothing is not cached, so the same id is fetched again on the
            // next call.
            if (queryInstance != null)
            {
                _queryInstanceCache.Add(queryInstanceEntityId, queryInstance);
            }
            return queryInstance;
        }

        /// <summary>
        /// Returns all properties that are part of the queryinstance.
        /// </summary>
        public IList<QueryPropertyObject> GetQueryInstanceProperties(EntityId queryInstanceEntityId)
        {
            // A null id gives a new empty list instead of null, so callers can enumerate the
            // result without checking.
            if (queryInstanceEntityId == null)
                return new List<QueryPropertyObject>();
            IList<QueryPropertyObject> queryProperties;
            if (_queryInstancePropertyCache.TryGetValue(queryInstanceEntityId, out queryProperties))
                return queryProperties;
            queryProperties = new List<QueryPropertyObject>();
            var queryInstance = GetQueryInstance(queryInstanceEntityId);
            // When the query instance cannot be found, the empty list is returned and not cached,
            // so a later call tries again.
            if (queryInstance == null)
                return queryProperties;
            // The list is cached as returned, so each later call for this id gets the same list
            // object, and any change a caller makes to it shows up in later results.
            queryProperties = queryInstance.GetQueryProperties(this);
            _queryInstancePropertyCache.Add(queryInstanceEntityId, queryProperties);
            return queryProperties;
        }

        /// <summary>
        /// Add an entity object to the entity object cache. 
        /// Returns true if the entity was added to the cache, otherwise false.
        /// An entity that exists in the cache will not be added a second time.
        /// </summary>
        public bool TryAddEntityObjectToCache<TCacheTypeKey>(long id, object entityObject) where TCacheTypeKey : class
        {
            // The key uses only the short type name, so two types with the same Name in different
            // namespaces share cache entries.
            return TryAddEntityObjectToCache(typeof(TCacheTypeKey).Name, id, entityObject);
        }

        /// <summary>
        /// Add an entity object to the entity object cache. 
        /// Returns true if the entity was added to the cache, otherwise false.
        /// An entity that exists in the cache will not be added a second time.
        /// </summary>
        public bool TryAddEntityObjectToCache(string entityTypeName, long id, object entityObject)
        {
            // An empty type name or a null object is refused, so the cache never holds a null
            // value and a hit in TryGetEntityObjectFromCache always means a real object.
            if (string.IsNullOrEmpty(entityTypeName) || entityObject == null)
            {
                return false;
            }
            string cacheKey = GetCachedEntityKey(entityTypeName, id);

            // The first object stored under a key wins; a later call with the same type name and
            // id does not replace it.
            if (_entityObjectCache.ContainsKey(cacheKey))
            {
                return false; //Already in the cache.
            }

            _entityObjectCache.Add(cacheKey, entityObject);
            return true;
        }

        /// <summary>
        /// Try to get an entity object from the entity object cache. 
        /// entityObject is null if the entity does not exist in the cache.
        /// </summary>
        public bool TryGetEntityObjectFromCache<TCacheTypeKey, TCachedType>(long id, out TCachedType entityObject) where TCachedType : class
        {
            // TCacheTypeKey is used only for its Name to build the key; TCachedType is the type
            // the stored object is cast to.
            return TryGetEntityObjectFromCache(typeof(TCacheTypeKey).Name, id, out entityObject);
        }

        /// <summary>
        /// Try to get an entity object from the entity object cache. 
        /// entityObject is null if the entity does not exist in the cache.
        /// </summary>
        public bool TryGetEntityObjectFromCache<TCachedType>(string entityTypeName, long id, out TCachedType entityObject) where TCachedType : class
        {
            entityObject = null;

            if (string.IsNullOrEmpty(entityTypeName))
            {
                return false;
            }
            string cacheKey = GetCachedEntityKey(entityTypeName, id);
            object cachedElementObject;

            if (_entityObjectCache.TryGetValue(cacheKey, out cachedElementObject))
            {
                // If the cached object is not a TCachedType, the cast gives null and the method
                // returns false, the same as a cache miss.
                entityObject = cachedElementObject as TCachedType;
            }
            return entityObject != null;
        }

        /// <summary>
        /// Same key as the string overload, taken from entityType.Name.
        /// </summary>
        static string GetCachedEntityKey(Type entityType, Int64 id)
        {
            return GetCachedEntityKey(entityType.Name, id);
        }

        static string GetCachedEntityKey(string entityTypeName, Int64 id)
        {
            // The key is the type name and the id joined by an underscore, e.g. a type named Task
            // and id 42 give "Task_42"; a negative id such as -5 gives "Task_-5".
            return string.Format("{0}_{1}", entityTypeName, id);
        }
    }
}
