using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;


using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;


namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappersRevisions
{
    /// <summary>
    /// RevisionOfDomainEntityWrapper for domain model element 'HierarchicalQuerySettings'.
    /// </summary>
    /// <example>
    /// // Query the first revision of 'HierarchicalQuerySettings' with object id '5068'
    /// IElement revision = Session.QueryEntity(ObjectId, RevisionPointId);
    /// </example>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(HierarchicalQuerySettings))]
    public class HierarchicalQuerySettingsRevision: AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// ProtectedRiaSession
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// IDomainElementRevision Instance
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        #region IElement interface
        /// <summary>
        /// Gets the object ID. Note, this property is not validated.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Id { get { return (this.Instance != null ? this.Instance.Id : 0); } }

        /// <summary>
        /// Gets the version of the object. Note, this property is not validated.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Version { get { return (this.Instance != null ? this.Instance.Version : 0); } }

        /// <summary>
        /// Access to underlying instance.
        /// </summary>
        /// <returns></returns>
        public override object GetInstance()
        {
            return Instance;
        }

  
        #region IElementRevision - BaseInterface

     
        /// <summary>
        /// Gets the name of this element.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public string Name { get { return Instance.Name; } }
   
        /// <summary>
        /// Gets stereotype representing this domain revision element instance.
        /// Stereotypes define behavior as metadata for domain revision element instance.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

   
        /// <summary>
        /// Gets all the properties for this element, including abstraction inheritance and dependency inheritance.
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }
  

        #endregion IElementRevision - BaseInterface


        #endregion IElement interface
        #region Domain model constructor
        /// <summary>
        /// Constructs HierarchicalQuerySettingsRevision.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="instance">IDomainElementRevision</param>
        public HierarchicalQuerySettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are required, because later property reads and the User lookup go
            // through them without further null checks.
            if(session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {       
               throw new ArgumentNullException("instance");
            }
            
            // Session and instance are set only here; their setters are private, so the wrapper
            // keeps the same revision for its whole life.
            this.RiaSession = session;
            this.Instance = instance;
       }

        #endregion Domain model constructor

        /// <summary>
        /// Gets the property HierarchicalQueryUuid from domain element revision 'HierarchicalQuerySettings'
        /// </summary>
        [DomainElementPropertyAttribute]
        public string HierarchicalQueryUuid 
        { 
            get 
            { 
                // Starts as an empty string so the getter never returns null.
                string _HierarchicalQueryUuid = "";
                // Only the first property named HierarchicalQueryUuid is read; any later
                // duplicates are ignored.
                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "HierarchicalQueryUuid");
                // A missing property and a null value both give an empty string, so callers cannot
                // tell them apart from a stored empty value.
                if(property != null && property.ValueAsString != null)
                {
                    _HierarchicalQueryUuid = property.ValueAsString;
                }
                return _HierarchicalQueryUuid;
            }
        }

        /// <summary>
        /// Gets the property GridSettings from domain element revision 'HierarchicalQuerySettings'
        /// </summary>
        [DomainElementPropertyAttribute]
        public string GridSettings 
        { 
            get 
            { 
                string _GridSettings = "";
                // Same lookup rule as HierarchicalQueryUuid: first match by exact name, empty
                // string when absent or null.
                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettings");
                if(property != null && property.ValueAsString != null)
                {
                    _GridSettings = property.ValueAsString;
                }
                return _GridSettings;
            }
        }

        /// <summary>
        /// Gets the property GridSettingsMobile from domain element revision 'HierarchicalQuerySettings'
        /// </summary>
        [DomainElementPropertyAttribute]
        public string GridSettingsMobile 
        { 
            get 
            { 
                string _GridSettingsMobile = "";
                // Same lookup rule as GridSettings, applied to the mobile grid settings.
                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettingsMobile");
                if(property != null && property.ValueAsString != null)
                {
                    _GridSettingsMobile = property.ValueAsString;
                }
                return _GridSettingsMobile;
            }
        }


        #region Automatic Parent/Child Revision Navigation

        /// <summary>
        ///  
        /// The Parent is automatically bound to this one to many containment relation by using the inverse role name.
        /// 
        /// Requires subset of revision (<see cref="Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.Parent"/>) to be loaded.
        /// 
        /// Gets the user HierarchicalQuerySettingsRevision is inverse/reverse contained by user 'UserRevision'. User can query user if hierarchicalQuerySettingsRevision is subset. 
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual UserRevision User
        {
            get
            {
                UserRevision _User = null;
                // Instance is checked with a null-conditional operator, although the constructor
                // never leaves it null.
                var parent = this.Instance?.Parent;
                if(parent == null)
                {
                    // A revision with no parent has no owning user, so null is returned rather
                    // than an exception.
                    return _User;
                }
                // If the parent is already a typed UserRevision, it is reused as is and no session
                // query runs.
                if(parent is UserRevision userRevision)
                {
                    _User = userRevision;
                }
                else
                {
                    // Otherwise the user is loaded from the parent's id at the parent's context
                    // revision point, so it matches the same point in history rather than the
                    // latest state.
                    _User = this.RiaSession.QueryEntity<UserRevision>(parent.Id, parent.ContextRevisionPointId);
                }
                return _User;                
            }
        }
        #endregion Automatic Parent/Child Revision Navigation


 
    }

    #region HierarchicalQuerySettingsRevision Extension
    public static class HierarchicalQuerySettingsRevisionExtension
    {
        /// <summary>
        /// Gets the HierarchicalQuerySettingsRevision by revision point id. 
        /// 
        /// If HierarchicalQuerySettingsRevision is not yet revision at revisionPointId point, returns the nearest earlier revision of HierarchicalQuerySettings at revisionPointId. Returns null if element is not instance type HierarchicalQuerySettingsRevision.
        /// </summary>
        /// <param name="wrapper">HierarchicalQuerySettingsRevision</param>
        /// <param name="session">RiaSession</param>
        /// <param name="revisionPointId">RevisionPointId</param>
        /// <returns>HierarchicalQuerySettingsRevision revision</returns>
        public static HierarchicalQuerySettingsRevision GetRevisionByRevisionPointId(this HierarchicalQuerySettings wrapper, RiaSession session, long revisionPointId)
        {
            if(wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if(session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero is rejected as a revision point id that was never set. Negative ids are not
            // checked here.
            if(revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            HierarchicalQuerySettingsRevision domainElement = null;
            // wrapper.Instance is not null-checked here, unlike in GetRevisionsByRevisionTime.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The revision must carry the exact HierarchicalQuerySettings subtype name. A revision
            // of another type gives null, not an exception.
            if (revision != null  && revision.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.HierarchicalQuerySettings")
            {
                domainElement = new HierarchicalQuerySettingsRevision(session, revision);
            }
            return domainElement;
        }


        /// <summary>
        /// Query all HierarchicalQuerySettingsRevision wrappers in revision time period. 
        /// 
        /// Returns start- and end revision time revisions and revisions in between. 
        /// </summary>
        /// <param name="wrapper">HierarchicalQuerySettingsRevision</param>
        /// <param name="session">RiaSession</param>
        /// <param name="startRevisionTime">Start date</param>
        /// <param name="endRevisionTime">End date</param>
        /// <returns>HierarchicalQuerySettingsRevision wrappers</returns>
        public static IList<HierarchicalQuerySettingsRevision> GetRevisionsByRevisionTime(this HierarchicalQuerySettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if(wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are allowed. Only a reversed range throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            IList<HierarchicalQuerySettingsRevision> domainElements = new List<HierarchicalQuerySettingsRevision>();
            // A wrapper with no instance has no history, so an empty list is returned instead of
            // throwing.
            if (wrapper.Instance == null)
            {
                return domainElements;
            }
            var revisionElements = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
            // Revisions of other subtypes in the range are dropped, so the result can be shorter
            // than the raw revision list.
            foreach (var revision in revisionElements.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.HierarchicalQuerySettings"))
            {
                domainElements.Add(new HierarchicalQuerySettingsRevision(session, revision));
            }
            return domainElements;
        }


    }
    #endregion HierarchicalQuerySettingsRevision Extension
}
