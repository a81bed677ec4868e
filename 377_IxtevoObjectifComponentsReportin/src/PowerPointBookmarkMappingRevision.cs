/*
 * Presents one stored revision of a PowerPoint bookmark mapping element as typed, read-only
 * properties. The constructor takes a session and a domain element revision and rejects null for
 * either. Every getter then reads from that revision on demand rather than caching. Scalar values
 * come from the revision's named domain element properties, and blanks become empty strings or
 * zero. The navigation getters wrap child elements, the owner or the referenced element into
 * revision wrappers built with the same session.
 */
#pragma warning disable CS1591
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Web;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof (Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping))]
    public class PowerPointBookmarkMappingRevision : AbstractDomainEntityWrapperRevision 
    {
        /// <summary>
        /// Kept so that the wrappers built by the navigation getters, and the owner lookup through
        /// the entity service, run against the same session as this wrapper.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set only by the constructor, which throws on a null instance, so the getters that
        /// dereference it without a check can rely on it being present.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            get { return Instance != null ? Instance.Id : 0; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }

        /// <summary>
        /// Hands out the wrapped revision itself, the same object that Instance returns.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        } 
        
        [DomainElementInstanceProperty]
        public string Name
        {
            // Reads straight through to the wrapped revision with no fallback, unlike the domain
            // property getters further down.
            get { return Instance.Name; }
        }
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

        public PowerPointBookmarkMappingRevision(
            RiaSession session,
            IDomainElementRevision instance)
        {
            if (session == null) 
                throw new System.ArgumentNullException("session");
            if (instance == null) 
                throw new System.ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }

        

        [DomainElementProperty]
        public string BookmarkName
        {
            get
            {
                string retval = "";
                // Takes the first property whose name matches exactly, so a duplicate name further
                // on is ignored. A missing property or a null string value leaves the empty
                // string, so this getter never returns null.
                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "BookmarkName");
                if (p != null && p.ValueAsString != null)
                {
                    retval = p.ValueAsString;
                }
                return retval;
            }
        }
        [DomainElementProperty]
        public long BookmarkKind
        {
            get
            {
                long retval = 0;
                // A missing BookmarkKind property and one with no numeric value both yield 0, so 0
                // cannot be told apart from an unset kind.
                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "BookmarkKind");
                if (p != null)
                {
                    if (p.ValueAsLong.HasValue)
                    {
                        retval = p.ValueAsLong.Value;
                    }
                }
                return retval;
            }
        }
        [DomainElementProperty]
        public string PropertyName
        {
            get
            {
                string retval = "";
                // Same lookup as BookmarkName but keyed on "PropertyName"; an absent or null value
                // gives "".
                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "PropertyName");
                if (p != null && p.ValueAsString != null)
                {
                    retval = p.ValueAsString;
                }
                return retval;
            }
        }
        [DomainElementProperty]
        public long PropertyKind
        {
            get
            {
                long retval = 0;
                // As with BookmarkKind, no property or no long value gives 0.
                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "PropertyKind");
                if (p != null)
                {
                    if (p.ValueAsLong.HasValue)
                    {
                        retval = p.ValueAsLong.Value;
                    }
                }
                return retval;
            }
        }
        [DomainElementProperty]
        public long PropertyTypeKind
        {
            get
            {
                long retval = 0;
                // A stored value that has only a string form and no long value also falls back to
                // 0 here.
                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "PropertyTypeKind");
                if (p != null)
                {
                    if (p.ValueAsLong.HasValue)
                    {
                        retval = p.ValueAsLong.Value;
                    }
                }
                return retval;
            }
        }
        [DomainElementProperty]
        public string CalculatedPropertyFullTypeName
        {
            get
            {
                string retval = "";
                // Returns the stored string as it is; an absent entry comes back as "" rather than
                // null.
                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "CalculatedPropertyFullTypeName");
                if (p != null && p.ValueAsString != null)
                {
                    retval = p.ValueAsString;
                }
                return retval;
            }
        }
        [DomainElementProperty]
        public string Parameter
        {
            get
            {
                string retval = "";
                // Same first-match lookup keyed on "Parameter", with "" when nothing is stored.
                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "Parameter");
                if (p != null && p.ValueAsString != null)
                {
                    retval = p.ValueAsString;
                }
                return retval;
            }
        }
        [Subsets(typeof(IElementRevision), "ReferencedElement")]
        public virtual IElementRevision ContextElement
        {
            get
            {
                // Yields null when the wrapped revision is not an IElementRevision or has no
                // referenced element; otherwise the referenced element is returned as it is.
                var referencedElement = (Instance as IElementRevision)?.ReferencedElement;
                if (referencedElement == null)
                    return null;

                return referencedElement ?? 
                    EntityService.QueryEntity<IElementRevision>(RiaSession, referencedElement.Id, referencedElement.ContextRevisionPointId);
            }
        }
        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.PowerPointBookmarkMappingContextNavigationPathRevision")]
        public virtual IList<PowerPointBookmarkMappingContextNavigationPathRevision> ContextNavigationPath
        {
            get
            {
                // A new list is built on each read, so adding to or removing from the returned
                // list does not change the wrapped revision.
                IList<PowerPointBookmarkMappingContextNavigationPathRevision> retval = new List<PowerPointBookmarkMappingContextNavigationPathRevision>();
                if (Instance == null)
                    return retval;
                // Only child domain elements whose SubtypeName equals the full navigation path
                // type name are wrapped, in their source order; children of any other subtype are
                // skipped.
                foreach (var l in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath"))
                {
                    retval.Add(new PowerPointBookmarkMappingContextNavigationPathRevision(RiaSession, l));
                }
                return retval;
            }
        }
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.PowerPointConfigurationRevision")]
        public virtual PowerPointConfigurationRevision PowerPointConfiguration
        {
            get
            {
                // A revision with no parent has no configuration, so null is returned.
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                // When the parent is not already a domain element revision, it is loaded from the
                // entity service by its Id and context revision point, so that its subtype can be
                // checked.
                var domainElementRevision = owner as IDomainElementRevision;
                if (domainElementRevision == null)
                {
                    domainElementRevision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
                }
                // A parent of any other subtype, or one the query does not return, also yields
                // null instead of a wrapper.
                if (domainElementRevision != null && domainElementRevision.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration")
                {
                    return new PowerPointConfigurationRevision(RiaSession, domainElementRevision);
                }
                return null;
            }
        }
    }
}
