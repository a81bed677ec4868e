/*
 * Wraps one IDomainElementRevision as a read-only revision view of an organization road map chart
 * and exposes its stored values as typed properties. The constructor requires both a session and
 * an element; the session is used later, when a property reaches back through EntityService for
 * the owning package or for view group reference items. Plain values such as Id, Name and
 * StereoType are read straight from the element. The report settings are looked up by name in
 * DomainElementProperties, and they fall back to null, zero or an empty string when the property
 * or its value is missing. Each member carries an attribute (DomainElementInstanceProperty,
 * DomainElementProperty or Subsets) that matches where its value is read from.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [RevisionOfDomainEntityWrapper(typeof(OrganizationRoadMapChartInstance))]
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    public class OrganizationRoadMapChartInstanceRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// The session given to the constructor. Only Package and ViewGroupReferenceItems use it,
        /// to query further entities.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
    
        /// <summary>
        /// The wrapped element. It is set only by the constructor, which rejects null, and
        /// GetInstance returns it as-is.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }


        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                // Without an instance this returns 0 instead of throwing. Version below follows
                // the same rule.
                if (Instance != null)
                {
                    return this.Instance.Id;
                }
    
                return 0;
            }
        }



        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                if (Instance != null)
                {
                    return this.Instance.Version;
                }
    
                return 0;
            }
        }



        public override object GetInstance()
        {
            return this.Instance;
        }



        [DomainElementInstanceProperty]
        public new String Name
        {
            get
            {
                return this.Instance.Name;
            }
        }



        /// <summary>
        /// Passes the element's own StereoType through without any lookup of its own.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }



        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }



        /// <summary>
        /// Both checks run before any field is set, so a wrapper never exists with a null session
        /// or a null instance.
        /// </summary>
        public OrganizationRoadMapChartInstanceRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
    
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
    
            this.RiaSession = session;
            this.Instance = instance;
        }


        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get
            {
                // The Subsets attribute names Owner, but the value is taken from the element's
                // Parent. With no instance or no parent, Package is null.
                IElementRevision owner = this.Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }
    
                // If the parent already implements IPackageRevision, it is returned directly and
                // no query is made.
                IPackageRevision package = owner as IPackageRevision;
                if (package != null)
                {
                    return package;
                }
    
                // Otherwise the owner is queried again as a package, using its Id and
                // ContextRevisionPointId. The result depends on what EntityService finds for that
                // pair.
                return EntityService.QueryEntity<IPackageRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
            }
        }


        [DomainElementProperty]
        public new String ActivityStereoTypeName
        {
            get
            {
                string result = "";
                // Property names are matched exactly. If two properties share the name,
                // FirstOrDefault takes the first.
                IDomainElementPropertyRevision el = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ActivityStereoTypeName");
                // A missing property and a null value both yield "", so callers cannot tell the
                // two apart.
                if (el != null && el.ValueAsString != null)
                {
                    result = el.ValueAsString;
                }
    
                return result;
            }
        }


        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                // With no instance, or an instance whose Clients is null, the result is an empty
                // list rather than null.
                if (this.Instance?.Clients == null)
                {
                    return result;
                }
    
                // Only clients that are IDomainDependencyRevision and whose SubtypeName is exactly
                // the ViewGroupReferenceItem type name are kept.
                foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision el in this.Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                    // The wrapper is built from a type name string through EntityService, so this
                    // class does not refer to ViewGroupReferenceItemRevision as a type. That is
                    // why the list is typed as IDomainEntityWrapper.
                    result.Add(EntityService.GetWrapperInstance(RiaSession, 
                        "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", el));
                }
    
                return result;
            }
        }


        [DomainElementProperty]
        public DateTime? ReportMinDate
        {
            get
            {
                DateTime? result;
                result = default(DateTime?);
                // Null when the property is missing or has no date value. A stored date is
                // returned unchanged.
                IDomainElementPropertyRevision el = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMinDate");
                if (el != null)
                {
                    if (el.ValueAsDateTime.HasValue)
                    {
                        result = el.ValueAsDateTime;
                    }
                }
    
                return result;
            }
        }


        [DomainElementProperty]
        public DateTime? ReportMaxDate
        {
            get
            {
                DateTime? result;
                result = default(DateTime?);
                // Read independently of ReportMinDate. Nothing here checks that the minimum falls
                // on or before the maximum.
                IDomainElementPropertyRevision el = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDate");
                if (el != null)
                {
                    if (el.ValueAsDateTime.HasValue)
                    {
                        result = el.ValueAsDateTime;
                    }
                }
    
                return result;
            }
        }


        [DomainElementProperty]
        public Int64 ReportMaxDateRelativeIntervalTimeUnit
        {
            get
            {
                Int64 result = 0;
                // For example, a property whose ValueAsLong is 2 yields 2. A missing property, or
                // one with no long value, yields 0, the same as a stored 0.
                IDomainElementPropertyRevision el = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalTimeUnit");
                if (el != null)
                {
                    if (el.ValueAsLong.HasValue)
                    {
                        result = el.ValueAsLong.Value;
                    }
                }
    
                return result;
            }
        }


        [DomainElementProperty]
        public Int64 ReportMaxDateRelativeIntervalCount
        {
            get
            {
                Int64 result = 0;
                // Same rule as the time unit above: a missing property or empty value reads as 0,
                // and the first property with this name wins.
                IDomainElementPropertyRevision el = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReportMaxDateRelativeIntervalCount");
                if (el != null)
                {
                    if (el.ValueAsLong.HasValue)
                    {
                        result = el.ValueAsLong.Value;
                    }
                }
    
                return result;
            }
        }


    }
}
