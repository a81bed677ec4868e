using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
/// <summary>
/// Read-only view of one saved version of the road-map chart settings; every value is read from the
/// wrapped element revision, so it reflects that version only.
/// </summary>
[RevisionOfDomainEntityWrapper(typeof(ProjectRoadMapChartInstanceSettings))]
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    public class ProjectRoadMapChartInstanceSettingsRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// RiaSession that has been used to get this revision.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The IDomainElement (as DomainElementRevision) of the element 
        /// this element has been created from.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }


        /// <summary>
        /// Id of this instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            // Id and Version fall back to 0 when no instance is set, unlike Name, StereoType and
            // AllProperties, which read the instance directly.
            get { return Instance != null ? Instance.Id : 0; }
        }
        
        
        /// <summary>
        /// Version of the instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }

        /// <summary>
        /// Returns the IDomainElementRevision of the object this instance has been built from,
        /// which is the revision containing all the properties of this instance.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
        
        
        /// <summary>
        /// The name for this instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
        }

        /// <summary>
        /// The StereoType of this instance.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        /// <summary>
        /// Returns the collection of all This element's Properties
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Initial constructor.
        /// </summary>
        /// <param name="session">RiaSession that has been used to get this entity.</param>
        /// <param name="instance">The IDomainElementRevision of the element
        /// this entity has been created from.</param>
        public ProjectRoadMapChartInstanceSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are required here, so after construction Instance and RiaSession are
            // never null for the members that dereference them.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// Scroll position of the saved version; 0.0 when the property is absent or has no double
        /// value, so a missing value and a stored zero read the same.
        /// </summary>
        [DomainElementProperty]
        public double ScrollPosition
        {
            get
            {
                double value = 0.0;
                // The first property whose name matches wins; any later duplicate with the same
                // name is ignored.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ScrollPosition");
                if (prop != null)
                {
                    if (prop.ValueAsDouble != null)
                    {
                        value = (double)prop.ValueAsDouble;
                    }
                }
                return value;
            }
        }
        /// <summary>
        /// View id as a string; an absent property or a null value both yield an empty string,
        /// never null.
        /// </summary>
        [DomainElementProperty]
        public string ViewUuid
        {
            get
            {
                string value = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
                if (prop != null && prop.ValueAsString != null)
                {
                    value = prop.ValueAsString;
                }
                return value;
            }
        }
        /// <summary>
        /// Scroll scale with the same 0.0 fallback, so callers that divide by it must guard against
        /// zero themselves.
        /// </summary>
        [DomainElementProperty]
        public double ScrollScale
        {
            get
            {
                double value = 0.0;
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ScrollScale");
                if (prop != null)
                {
                    if (prop.ValueAsDouble != null)
                    {
                        value = (double)prop.ValueAsDouble;
                    }
                }
                return value;
            }
        }
        /// <summary>
        /// Owner
        /// </summary>
    
        
        [Subsets(typeof(IElementRevision), "Owner")]
        
        public virtual UserRevision User
        {
        // Owner is the parent element; it is returned as is when it already is a UserRevision,
        // otherwise it is queried at the parent's own revision point.
        get
        {
            var element = Instance?.Parent;
            if (element == null)
            {
            return null;
            }
        
            var instance = element as UserRevision;
            if (instance != null)
            {
            return instance;
            }
            // The query uses the parent's ContextRevisionPointId so the owner matches the same
            // point in history as this version.
            return EntityService.QueryEntity<UserRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
        }
        }
      
    }
}
