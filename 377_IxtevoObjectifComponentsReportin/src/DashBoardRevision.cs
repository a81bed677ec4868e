/*
 * Wraps one revision of a domain element as a read-only dashboard, with the same shape as the
 * chart wrapper: settings come from the instance's named properties with empty, false or zero
 * defaults, and relations are resolved on each read. Child charts, KPIs and views are found among
 * the instance's DomainElements by their exact SubtypeName, and each is wrapped with this
 * wrapper's session. The owning package comes from the instance's Parent and the referencing view
 * group items from its Clients. EntityService is used either to load the owner at its revision
 * point or to build wrappers by type name. Each list getter returns a freshly built list, so
 * changing it does not touch the model.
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
    [RevisionOfDomainEntityWrapper(typeof(ReportingEntityWrapper.DashBoard))]
    public class DashBoardRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Passed unchanged to every child wrapper and EntityService call, so all wrappers reached
        /// from this dashboard share one session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IDomainElementRevision Instance { get; private set; }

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
        /// Rejects a null session or instance with ArgumentNullException. Instance is only set
        /// here, so Name, StereoType and AllProperties read it without a check.
        /// </summary>
        public DashBoardRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }

        [DomainElementProperty]
        public Boolean ShowIndicators
        {
            get
            {
                bool pShowIndicators = false;
                // Reads the first ShowIndicators property by exact name; no property, or a null
                // ValueAsBool, gives false.
                IDomainElementPropertyRevision lShowIndicators = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShowIndicators");
                if (lShowIndicators != null)
                {
                    if (lShowIndicators.ValueAsBool != null) pShowIndicators = lShowIndicators.ValueAsBool.Value;
                }

                return pShowIndicators;
            }
            
        }

        [DomainElementProperty]
        public long LayoutType
        {
            get {
                // LayoutType is a raw number taken from ValueAsLong, defaulting to 0 when unset or
                // missing; no range is checked here.
                long pLayoutType = 0;
                IDomainElementPropertyRevision lLayoutType = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LayoutType");
                if (lLayoutType != null)
                {
                    if (lLayoutType.ValueAsLong != null) pLayoutType = lLayoutType.ValueAsLong.Value;
                }

                return pLayoutType;
            }
        }
        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.DashBoardChartRevision")]
        public virtual System.Collections.Generic.IList<DashBoardChartRevision> DashBoardCharts
        {
             get
             {
                 // Children are matched by SubtypeName against the full DashBoardChart wrapper
                 // name, so a KPI or view under this dashboard is skipped here and picked up by
                 // its own list instead. Order follows DomainElements.
                 System.Collections.Generic.IList<DashBoardChartRevision> lWrappers = new System.Collections.Generic.List<DashBoardChartRevision>();
                 if (Instance == null) return lWrappers;
                 foreach (IDomainElementRevision lGe in Instance.DomainElements.Where(p => p.SubtypeName== ("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart")))
                 {
                     // Each read builds new wrappers: an instance with three matching children
                     // gives a three-item list each time, made of distinct objects.
                     lWrappers.Add(new DashBoardChartRevision(RiaSession, lGe));
                 }

                 return lWrappers;
             }
        }
        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.DashBoardKPIRevision")]
        public virtual System.Collections.Generic.IList<DashBoardKPIRevision> DashBoardKPIs
        {
             get
             {
                 System.Collections.Generic.IList<DashBoardKPIRevision> lWrappers = new System.Collections.Generic.List<DashBoardKPIRevision>();
                 if (Instance == null) return lWrappers;
                 foreach (IDomainElementRevision lGe in Instance.DomainElements.Where(p => p.SubtypeName== ("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI")))
                 {
                     lWrappers.Add(new DashBoardKPIRevision(RiaSession, lGe));
                 }

                 return lWrappers;
             }
        }
        /// <summary>
        /// Returns the parent directly when it already is an IPackageRevision; otherwise asks
        /// EntityService for it as a package by Id at the parent's ContextRevisionPointId. No
        /// subtype is checked.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Parent
        {
            get { 
                var lOwner = Instance?.Parent;
                if (lOwner == null) return null;
                var lOwnerAsPackage = lOwner as IPackageRevision;
                if (lOwnerAsPackage != null) {
                    return lOwnerAsPackage;
                }
                return EntityService.QueryEntity<IPackageRevision>(RiaSession, lOwner.Id, lOwner.ContextRevisionPointId);
            }
        }

        [DomainElementProperty]
        public String Description
        {
            get {
                String pDescription = "";
                IDomainElementPropertyRevision lDescription = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (lDescription != null)
                {
                    if (lDescription.ValueAsString != null) pDescription = lDescription.ValueAsString;
                }

                return pDescription;
            }
        }

        [Subsets(typeof(IElementRevision), "Clients",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")
        ]
        public virtual System.Collections.Generic.IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                System.Collections.Generic.IList<IDomainEntityWrapper> lWrappers = new System.Collections.Generic.List<IDomainEntityWrapper>();
                // A null instance or a null Clients collection gives an empty list instead of an
                // exception.
                if (Instance?.Clients == null) return lWrappers;
                // Only clients that are dependency revisions with the ViewGroupReferenceItem
                // subtype are kept; all other clients of this dashboard are dropped.
                foreach (IDomainDependencyRevision pElement in Instance?.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName== ("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))) {
                    // The wrapper is created by EntityService from the revision type's full name
                    // rather than by a constructor. It is typed only as IDomainEntityWrapper, so
                    // using its own members needs a cast.
                    lWrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", pElement));
                }
                return lWrappers;
            }
        }

        [DomainElementProperty]
        public String DashBoardConfiguration
        {
            get {
                String pDashBoardConfiguration = "";
                // DashBoardConfiguration is returned as stored text without parsing; unset means
                // the empty string.
                IDomainElementPropertyRevision lDashBoardConfiguration = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DashBoardConfiguration");
                if (lDashBoardConfiguration != null)
                {
                    if (lDashBoardConfiguration.ValueAsString != null) pDashBoardConfiguration = lDashBoardConfiguration.ValueAsString;
                }

                return pDashBoardConfiguration;
            }
        }
        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.DashBoardViewRevision")]
        public virtual System.Collections.Generic.IList<DashBoardViewRevision> DashBoardViews
        {
             get
             {
                 System.Collections.Generic.IList<DashBoardViewRevision> lWrappers = new System.Collections.Generic.List<DashBoardViewRevision>();
                 if (Instance == null) return lWrappers;
                 // Same pattern as DashBoardCharts, filtering on the DashBoardView subtype name
                 // and wrapping each match in a new DashBoardViewRevision.
                 foreach (IDomainElementRevision lGe in Instance.DomainElements.Where(p => p.SubtypeName== ("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView")))
                 {
                     lWrappers.Add(new DashBoardViewRevision(RiaSession, lGe));
                 }

                 return lWrappers;
             }
        }
    }
}
