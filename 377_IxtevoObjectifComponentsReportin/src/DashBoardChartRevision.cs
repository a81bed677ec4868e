/*
 * Wraps one revision of a domain element as a read-only dashboard chart, reading everything
 * through the instance given to the constructor. Named settings are looked up in the instance's
 * property list by property name. They fall back to empty text, false or zero when the property or
 * its value is missing. The DashBoard and ContextElement relations follow the instance's parent
 * and referenced element. When the object in hand is not already of the needed revision interface,
 * they ask EntityService to load it through the stored session and the element's
 * ContextRevisionPointId. Every getter computes its result on each call, and nothing is cached.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ReportingEntityWrapper.DashBoardChart))]
    public class DashBoardChartRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept only to pass on to EntityService lookups and to the DashBoardRevision built for the
        /// owner, so related wrappers use the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// Id and Version report 0 when there is no instance. The constructor rejects a null
        /// instance and the setter is private, so after construction they mirror the instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                if (Instance != null) return Instance.Id;
                return 0;
            }
        }

        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                if (Instance != null) return Instance.Version;
                return 0;
            }
        }

        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public String Name
        {
            get { return Instance.Name; }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }
        
        /// <summary>
        /// Both arguments are required; a null for either throws ArgumentNullException naming that
        /// argument before any state is set.
        /// </summary>
        public DashBoardChartRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }

        [DomainElementProperty]
        public String DashBoardItemTypeName
        {
            get { 
                String pDashBoardItemTypeName = "";
                // Takes the first property whose name matches exactly, so any later duplicates are
                // ignored; a missing property or a null string value leaves the empty string.
                IDomainElementPropertyRevision lDashBoardItemTypeName = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardItemTypeName");
                if (lDashBoardItemTypeName != null)
                {
                    if (lDashBoardItemTypeName.ValueAsString != null) pDashBoardItemTypeName = lDashBoardItemTypeName.ValueAsString;
                }

                return pDashBoardItemTypeName;
            }
        }
        /// <summary>
        /// Returns null unless the parent resolves to an element whose SubtypeName is exactly the
        /// full DashBoard wrapper type name, so a chart under any other owner reports no dashboard.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.DashBoardRevision")]
        public virtual DashBoardRevision DashBoard
        {
            get { 
                var lOwner = Instance?.Parent;
                if (lOwner == null) return null;
                var lOwnerAsUp = lOwner as IDomainElementRevision;
                if (lOwnerAsUp == null) {
                     // The parent is only a plain element here, so it is fetched again as an
                     // IDomainElementRevision by its Id at the same revision point; a null result
                     // from this lookup ends in the null return below.
                     lOwnerAsUp = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, lOwner.Id, lOwner.ContextRevisionPointId);
                }
                // A new DashBoardRevision is built on every read, so two reads give distinct
                // wrapper objects over the same owner.
                if (lOwnerAsUp != null && lOwnerAsUp.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard") return new DashBoardRevision(RiaSession, lOwnerAsUp);
                return null;
            }
        }

        /// <summary>
        /// Unlike DashBoard, no subtype check is made: any referenced element is returned as is or,
        /// if the cast fails, loaded through EntityService at its revision point.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ReferencedElement")]
        public virtual IElementRevision ContextElement
        {
            get { 
                var lOwner = Instance?.ReferencedElement;
                if (lOwner == null) return null;
                var lOwnerAsElement = lOwner as IElementRevision;
                if (lOwnerAsElement != null) {
                    return lOwnerAsElement;
                } 
                return EntityService.QueryEntity<IElementRevision>(RiaSession, lOwner.Id, lOwner.ContextRevisionPointId);
            }
        }

        [DomainElementProperty]
        public Boolean ShowChartLabels
        {
            get
            {
                // Example: a ShowChartLabels property that is present but has a null ValueAsBool
                // still yields false, the same as when the property is absent.
                bool pShowChartLabels = false;
                IDomainElementPropertyRevision lShowChartLabels = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShowChartLabels");
                if (lShowChartLabels != null)
                {
                    if (lShowChartLabels.ValueAsBool != null) pShowChartLabels = lShowChartLabels.ValueAsBool.Value;
                }

                return pShowChartLabels;
            }
            
        }

        [DomainElementProperty]
        public long Position
        {
            get {
                // Position falls back to 0 both when unset and when the property is missing, so a
                // stored 0 cannot be told apart from no value.
                long pPosition = 0;
                IDomainElementPropertyRevision lPosition = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
                if (lPosition != null)
                {
                    if (lPosition.ValueAsLong != null) pPosition = lPosition.ValueAsLong.Value;
                }

                return pPosition;
            }
        }

        [DomainElementProperty]
        public String ProjectName
        {
            get {
                String pProjectName = "";
                IDomainElementPropertyRevision lProjectName = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProjectName");
                if (lProjectName != null)
                {
                    if (lProjectName.ValueAsString != null) pProjectName = lProjectName.ValueAsString;
                }

                return pProjectName;
            }
        }

        [DomainElementProperty]
        public String ChartConfiguration
        {
            get {
                String pChartConfiguration = "";
                IDomainElementPropertyRevision lChartConfiguration = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ChartConfiguration");
                if (lChartConfiguration != null)
                {
                    if (lChartConfiguration.ValueAsString != null) pChartConfiguration = lChartConfiguration.ValueAsString;
                }

                return pChartConfiguration;
            }
        }

        /// <summary>
        /// GroupId is read as text, not as a number; an unset group gives the empty string.
        /// </summary>
        [DomainElementProperty]
        public String GroupId
        {
            get {
                String pGroupId = "";
                IDomainElementPropertyRevision lGroupId = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GroupId");
                if (lGroupId != null)
                {
                    if (lGroupId.ValueAsString != null) pGroupId = lGroupId.ValueAsString;
                }

                return pGroupId;
            }
        }
    }
}
