/*
 * Presents a dependency revision as a query command item, exposing its identity, named string
 * properties and related elements as read-only properties. Every property reads from the wrapped
 * Instance when it is called, and nothing is cached, so each get repeats its lookup. String
 * properties search the dependency's named properties and fall back to an empty string. Reference
 * properties return the related element as is when it already has the expected wrapper type.
 * Otherwise they load it through EntityService, using its Id and ContextRevisionPointId and the
 * RiaSession given at construction.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappersRevisions
{
    /// <summary>
    /// The attributes tie this wrapper to IDomainDependencyRevision as its underlying instance and
    /// to QueryCommandItem as the entity it is a revision of.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(QueryCommandItem))]
    public class QueryCommandItemRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept only to pass to EntityService.QueryEntity when a related element must be loaded
        /// rather than cast.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IDomainDependencyRevision Instance { get; private set; }
        [DomainElementInstanceProperty]
        public long Id

		{
            // Returns 0 instead of throwing when Instance is null. The constructor rejects a null
            // instance, so on a constructed object this gives Instance.Id.
            get
            {
                if (null != Instance)
					return Instance.Id;
                return 0;
            }
        }
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (null != Instance)
					return Instance.Version;
                return 0;
            }
        }
        /// <summary>
        /// Hands out the wrapped dependency revision itself as an object, not a copy made here.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
        /// <summary>
        /// Name, StereoType and AllProperties dereference Instance without the null check that Id
        /// and Version use.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Both arguments are required, and each failure names the offending parameter in the
        /// ArgumentNullException.
        /// </summary>
        public QueryCommandItemRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }

        [DomainElementProperty]
        public string CommandTypeFullName
        {
            get
            {
                string retVal = "";
				// Matches by exact, case-sensitive name, and the first match wins if several share
				// it. If there is no such property or its ValueAsString is null, the result stays
				// "". For example, a property holding "A.B.Cmd" returns "A.B.Cmd".
				var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "CommandTypeFullName");
				if (prop != null && prop.ValueAsString != null)
					retVal = prop.ValueAsString;
                return retVal;
            }
        }
        /// <summary>
        /// The dependency element that is referencedElement value of this dependency.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ReferencedElement")]
        public virtual FormRevision ReferencedForm
        {
            get
            {
                // Returns null when there is no referenced element. An element that is already a
                // FormRevision is returned directly, and any other element is reloaded as a
                // FormRevision at the same Id and revision point.
                IElementRevision referencedElementRevision = Instance?.ReferencedElement;
                if (referencedElementRevision == null)
                    return null;
                FormRevision referencedObject = referencedElementRevision as FormRevision;
                if (referencedObject != null)
                    return referencedObject;
                return EntityService.QueryEntity<FormRevision>(RiaSession, referencedElementRevision.Id, referencedElementRevision.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// The model element that holds the context of this element. The default implementation returns the owner of the parent or the parent itself.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual QueryInstanceRevision ParentQueryInstance
        {
            get
            {
                // The explicit cast throws InvalidCastException if Instance does not implement
                // IDependsRelationshipRevision, because the ?. operator only guards against null.
                // ParentHierarchicalQuery reads the same Parent but targets a different wrapper
                // type.
                IElementRevision referencedElementRevision = ((IDependsRelationshipRevision)Instance)?.Parent;
                if (referencedElementRevision == null)
                    return null;
                QueryInstanceRevision referencedObject = referencedElementRevision as QueryInstanceRevision;
                if (referencedObject != null)
                    return referencedObject;
                return EntityService.QueryEntity<QueryInstanceRevision>(RiaSession, referencedElementRevision.Id, referencedElementRevision.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// The target of the dependency relationship.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual QueryInstanceRevision QueryInstance
        {
            get
            {
                // This reads the same ClientElement as HierarchicalQuery. The two differ only in
                // the wrapper type that the element is cast to or loaded as.
                IElementRevision referencedElementRevision = ((IDependsRelationshipRevision)Instance)?.ClientElement;
                if (referencedElementRevision == null)
                    return null;
                QueryInstanceRevision referencedObject = referencedElementRevision as QueryInstanceRevision;
                if (referencedObject != null)
                    return referencedObject;
                return EntityService.QueryEntity<QueryInstanceRevision>(RiaSession, referencedElementRevision.Id, referencedElementRevision.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// The server element of the dependency relationship.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual IElementRevision CommandContextElement
        {
            get
            {
                // ServerElement is exposed as a plain IElementRevision with no narrowing to a
                // wrapper type, and it is null when the dependency has no server element.
                IElementRevision referencedElementRevision = ((IDependsRelationshipRevision)Instance)?.ServerElement;
                if (referencedElementRevision == null)
                    return null;
                if (referencedElementRevision is IElementRevision referencedObject)
                    return referencedObject;

                return EntityService.QueryEntity<IElementRevision>(RiaSession, referencedElementRevision.Id, referencedElementRevision.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// The model element that holds the context of this element. The default implementation returns the owner of the parent or the parent itself.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual HierarchicalQueryRevision ParentHierarchicalQuery
        {
            get
            {
                // This reads the same Parent as ParentQueryInstance. When the parent is already
                // wrapped, its concrete type decides which of the two returns it and which falls
                // through to QueryEntity.
                IElementRevision referencedElementRevision = ((IDependsRelationshipRevision)Instance)?.Parent;
                if (referencedElementRevision == null)
                    return null;
                HierarchicalQueryRevision referencedObject = referencedElementRevision as HierarchicalQueryRevision;
                if (referencedObject != null)
                    return referencedObject;
                return EntityService.QueryEntity<HierarchicalQueryRevision>(RiaSession, referencedElementRevision.Id, referencedElementRevision.ContextRevisionPointId);
            }
        }
        /// <summary>
        /// The target of the dependency relationship.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual HierarchicalQueryRevision HierarchicalQuery
        {
            get
            {
                IElementRevision referencedElementRevision = ((IDependsRelationshipRevision)Instance)?.ClientElement;
                if (referencedElementRevision == null)
                    return null;
                HierarchicalQueryRevision referencedObject = referencedElementRevision as HierarchicalQueryRevision;
                if (referencedObject != null)
                    return referencedObject;
                return EntityService.QueryEntity<HierarchicalQueryRevision>(RiaSession, referencedElementRevision.Id, referencedElementRevision.ContextRevisionPointId);
            }
        }
        [DomainElementProperty]
        public string StereotypeOfDynamicHierarchicalQuery
        {
            get
            {
                string retVal = "";
				// Uses the same lookup rule as CommandTypeFullName: an exact name match, the first
				// match wins, and a missing property or null value gives "".
				var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "StereotypeOfDynamicHierarchicalQuery");
				if (prop != null && prop.ValueAsString != null)
					retVal = prop.ValueAsString;
                return retVal;
            }
        }
        /// <summary>
        /// QueryCommandItem's DomainElement property DynamicHierarchicalQuery
        /// </summary>
        [DomainElementProperty(typeof(IDomainDependencyPropertyRevision))]
        public virtual HierarchicalQueryRevision DynamicHierarchicalQuery
        {
            get
            {
                // Unlike the string properties, this returns null rather than throwing when
                // Instance is null. It reads through GetDomainProperty instead of scanning
                // DomainDependencyProperties.
                if(Instance==null)
                    return null;
                // The value is a reference property; a missing property or a null reference gives
                // null, and a reference not already wrapped is loaded through EntityService.
                IElementRevision referencedElementRevision=Instance.GetDomainProperty("DynamicHierarchicalQuery")?.ValueAsReference;
                if(referencedElementRevision==null)
                    return null;
                // A reference that is already a HierarchicalQueryRevision is returned without a
                // query. Any other reference is reloaded at its own Id and ContextRevisionPointId.
                HierarchicalQueryRevision val=referencedElementRevision as HierarchicalQueryRevision;
                if(val==null)
                    return EntityService.QueryEntity<HierarchicalQueryRevision>(RiaSession, referencedElementRevision.Id, referencedElementRevision.ContextRevisionPointId);
                return val;
            }
        }
	}
}
