/*
 * Exposes one domain element revision as a read-only REST API configuration whose getters all read
 * from that element. The constructor requires both a session and the element revision, and stores
 * them for every later getter. Plain settings are found by property name in
 * DomainElementProperties and fall back to "", false or 0 when missing. Reference settings come
 * from GetDomainProperty and are type-cast. Project and TargetPackage load the linked element
 * through EntityService with the stored session when it is not already of the wanted type.
 * Attributes bind members to subsets and domain properties of the element interfaces.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrapperRevisions
{
    /// <summary>
    /// The first attribute ties this revision wrapper to the RestApiConfiguration wrapper; the
    /// second names IDomainElementRevision as the element type it wraps.
    /// </summary>
    [RevisionOfDomainEntityWrapper(typeof(RestApiConfiguration))]
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    public class RestApiConfigurationRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Returns the wrapped element revision, not this wrapper, so callers of GetInstance get
        /// the underlying domain object.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Kept so Project and TargetPackage can query linked entities in the same session the
        /// wrapper was built with.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set only by the constructor, which rejects null, so every getter here reads from this
        /// element.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty] public long Id => Instance?.Id ?? 0;
        [DomainElementInstanceProperty] public long Version => Instance?.Version ?? 0;
        /// <summary>
        /// Unlike Id and Version, Name has no null fallback and reads the element's Name directly.
        /// </summary>
        [DomainElementInstanceProperty] public string Name => Instance.Name;

        [Subsets(typeof(IElementRevision), nameof(IElementRevision.StereoType))]
        public IStereoTypeRevision StereoType => Instance.StereoType;

        [Subsets(typeof(IElementRevision), nameof(IElementRevision.AllProperties))]
        public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

        /// <summary>
        /// Both arguments are checked before either is stored, so a failed call leaves no
        /// half-built wrapper.
        /// </summary>
        public RestApiConfigurationRevision(RiaSession session, IDomainElementRevision instance)
        {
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

        [DomainElementProperty]
        public string Application
        {
            get
            {
                var propertyValue = "";
                // FirstOrDefault takes the first property named "Application", so with duplicate
                // names the earlier one wins. If no property matches or its ValueAsString is null,
                // the getter returns "" instead of null.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Application");
                if (prop != null
                    && prop.ValueAsString != null) propertyValue = prop.ValueAsString;
                // For example, a missing "Application" property gives "", and a property holding
                // "crm" gives "crm".
                return propertyValue;
            }
        }


        [DomainElementProperty]
        public string Login
        {
            get
            {
                var propertyValue = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Login");
                if (prop != null
                    && prop.ValueAsString != null) propertyValue = prop.ValueAsString;
                return propertyValue;
            }
        }


        [DomainElementProperty]
        public string Password
        {
            get
            {
                var propertyValue = "";
                // Same lookup as Application: returns the stored text of the first "Password"
                // property, or "" when it is absent or null.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Password");
                if (prop != null
                    && prop.ValueAsString != null) propertyValue = prop.ValueAsString;
                return propertyValue;
            }
        }


        [DomainElementProperty]
        public string Url
        {
            get
            {
                var propertyValue = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Url");
                if (prop != null
                    && prop.ValueAsString != null) propertyValue = prop.ValueAsString;
                return propertyValue;
            }
        }


        [DomainElementProperty]
        public string AdditionalConfiguration
        {
            get
            {
                var propertyValue = "";
                // Returns "" rather than null when no "AdditionalConfiguration" value is stored,
                // so callers need no null check.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AdditionalConfiguration");
                if (prop != null
                    && prop.ValueAsString != null) propertyValue = prop.ValueAsString;
                return propertyValue;
            }
        }


        [Subsets(typeof(IElementRevision), nameof(IElementRevision.Owner))]
        public virtual ProjectRevision Project
        {
            get
            {
                // The owner of the element is read from Parent; with no parent, there is no
                // project.
                var element = Instance?.Parent;
                if (element == null)
                {
                    return null;
                }
                // A parent that is already a ProjectRevision is returned as is. Any other parent
                // is loaded as a ProjectRevision by its Id and ContextRevisionPointId, which keeps
                // the result in the same revision context.
                if (element is ProjectRevision rev) return rev;
                return EntityService.QueryEntity<ProjectRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IElementRevision), nameof(IElementRevision.ReferencedElement))]
        public virtual IPackageRevision TargetPackage
        {
            get
            {
                var element = Instance?.ReferencedElement;
                if (element == null)
                {
                    return null;
                }
                if (element is IPackageRevision rev) return rev;
                // Loads the referenced element as an IPackageRevision at its own context revision
                // point when it is not one already.
                return EntityService.QueryEntity<IPackageRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        [DomainElementProperty(typeof(IDomainElementPropertyRevision))]
        public virtual QueryInstanceRevision QueryInstance
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                var propertyReference = Instance.GetDomainProperty("QueryInstance");
                // The as-cast returns null both when the property is missing and when its
                // reference is some other type.
                return propertyReference?.ValueAsReference as QueryInstanceRevision;
            }
        }

        [DomainElementProperty(typeof(IDomainElementPropertyRevision))]
        public virtual HierarchicalQueryRevision HierarchicalQuery
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                var propertyReference = Instance.GetDomainProperty("HierarchicalQuery");
                return propertyReference?.ValueAsReference as HierarchicalQueryRevision;
            }
        }

        [DomainElementProperty]
        public bool IsAttachmentSynchronizationEnabled
        {
            get
            {
                var propertyValue = false;
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsAttachmentSynchronizationEnabled");
                // ValueAsBool is nullable, so a missing property or an unset value both give
                // false.
                if (prop != null)
                    if (prop.ValueAsBool != null) propertyValue = prop.ValueAsBool.Value;
                return propertyValue;
            }
        }

        [DomainElementProperty(typeof(IDomainElementPropertyRevision))]
        public virtual DirectoryProductRevision DirectoryProduct
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                var propertyReference = Instance.GetDomainProperty("DirectoryProduct");
                return propertyReference?.ValueAsReference as DirectoryProductRevision;
            }
        }
        [DomainElementProperty]
        public long AuthorizationKind
        {
            get
            {
                var propertyValue = 0L;
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AuthorizationKind");
                // A missing property or a null ValueAsLong gives 0; otherwise the stored long is
                // returned unchanged.
                if (prop != null)
                    if (prop.ValueAsLong != null) propertyValue = prop.ValueAsLong.Value;
                return propertyValue;
            }
        }
    }
}
