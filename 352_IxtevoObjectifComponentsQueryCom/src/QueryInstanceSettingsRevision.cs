using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappersRevisions
{
    /// <summary>
    /// RevisionAwareEntityWrapper for Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryInstanceSettings
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(QueryInstanceSettings))]
    public class QueryInstanceSettingsRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// The RiaSession on which this Wrapper is living.
        /// </summary>        
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The DomainElement wrapped by this object.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// The unique identifier of this instance. 
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            // Instance is set once in the constructor, which rejects null, so the zero fallback is
            // only reached if a subclass or reflection leaves it unset.
            get
            {
                if (null != Instance)
                    return Instance.Id;
                return 0;
            }
        }

        /// <summary>
        /// The version number of this instance.
        /// The version number denotes a discrete revision of one and the same instance and allows optimistic concurrency.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            // Mirrors Id: the version comes straight from the wrapped revision, and zero stands
            // for an absent instance.
            get
            {
                if (null != Instance)
                    return Instance.Version;
                return 0;
            }
        }

        /// <summary>
        /// Get the access to the underlying instance. This method is required from regulation to be implemented to access the underlying instance 
        /// by UserFunctionCalls like GetInstance
        /// </summary>
        /// <returns></returns>
        public override object GetInstance()
        {
            // Returns the wrapped IDomainElementRevision itself, not this wrapper, so callers of
            // GetInstance see the raw revision.
            return Instance;
        }

        /// <summary>
        /// The name of this instance. Neither the name nor the stereotype effect this instances identity.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }
        /// <summary>
        /// The stereotype determines which sets of properties and relationships are to be expected on this model element instance.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            // Unlike Id and Version, this getter and Name and AllProperties have no null guard and
            // rely on the constructor having rejected a null instance.
            get { return Instance.StereoType; }
        }
        /// <summary>
        /// The set of all properties owned by an model element instance.
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }


        /// <summary>
        ///  Constructs a new revision of type Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryInstanceSettings with the given session and the specified underlying instance. 
        /// </summary>
        /// <param name="session">A valid RiaSession instance to use.</param>
        /// <param name="instance">The IDomainElementRevision instance to encapsulate.</param>
        public QueryInstanceSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are required, because every property getter reads Instance and the
            // reference getters pass RiaSession on to EntityService.
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// QueryInstanceSettings's DomainElement property QueryInstanceUuid
        /// </summary>
        [DomainElementProperty]
        public string QueryInstanceUuid
        {
            get
            {
                string retVal = "";
				// The property is looked up by name on each read; if it is absent or its value is
				// null, the getter returns an empty string rather than null, so callers cannot
				// tell "missing" from "empty".
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "QueryInstanceUuid");
				if (prop != null && prop.ValueAsString != null)
					retVal = prop.ValueAsString;
                return retVal;
            }
        }

        /// <summary>
        /// QueryInstanceSettings's DomainElement property GridSettings
        /// </summary>
        [DomainElementProperty]
        public string GridSettings
        {
            get
            {
                string retVal = "";
				// Same lookup rule as QueryInstanceUuid: the first property named GridSettings
				// wins, and missing or null gives an empty string.
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettings");
				if (prop != null && prop.ValueAsString != null)
					retVal = prop.ValueAsString;
                return retVal;
            }
        }

        /// <summary>
        /// The model element that holds the context of this element. The default implementation returns the owner of the parent or the parent itself.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual UserRevision User
        {
            get
            {
                // The owning user is the parent element of this revision; a revision without a
                // parent gives null.
                IElementRevision referencedElementRevision = Instance?.Parent;
                if (referencedElementRevision == null)
                    return null;
                // If the parent is already a UserRevision it is returned as is; otherwise a
                // UserRevision is loaded by the parent's id at the parent's own context revision
                // point, so the owner matches the same point in history.
                UserRevision referencedObject = referencedElementRevision as UserRevision;
                if (referencedObject != null)
                    return referencedObject;
                return EntityService.QueryEntity<UserRevision>(RiaSession, referencedElementRevision.Id, referencedElementRevision.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// QueryInstanceSettings's DomainElement property GridSettingsMobile
        /// </summary>
        [DomainElementProperty]
        public string GridSettingsMobile
        {
            get
            {
                string retVal = "";
				// Kept separate from GridSettings; it follows the same missing-or-null-to-empty
				// rule.
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettingsMobile");
				if (prop != null && prop.ValueAsString != null)
					retVal = prop.ValueAsString;
                return retVal;
            }
        }
    }
}
