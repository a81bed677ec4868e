/*
 * Wraps one revision of a domain element as a read-only SystemBrowserSettings revision. It exposes
 * the element's identity, name, stereotype and properties, and the stored last expanded package
 * UUID. The constructor requires both a session and an element revision. The session is used only
 * to look up the owning project user when the parent is not already a ProjectUserRevision.
 */
using System.Collections.ObjectModel;
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappersRevisions
{
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(
        Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers.
            SystemBrowserSettings))]
    public class
        SystemBrowserSettingsRevision : AbstractDomainEntityWrapperRevision
    {
        #region Private fields

        protected RiaSession RiaSession { get; private set; }

        #endregion

        public IDomainElementRevision Instance { get; private set; }

        #region DomainElementInstance properties

        [DomainElementInstanceProperty]
        public long Id
        {
            // Returns 0 rather than throwing if Instance is null; Version below follows the same
            // rule.
            get { return Instance != null ? Instance.Id : 0; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }

        #endregion

        /// <summary>
        /// Returns the wrapped element revision itself, the same reference held in Instance.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        #region Element properties

        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        #endregion

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        public SystemBrowserSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are checked before they are stored, so Instance is non-null for the
            // wrapper's lifetime. Name, StereoType, AllProperties and LastExpandedPackageUuid read
            // Instance without a null check and rely on this.
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }

        [DomainElementProperty]
        public string LastExpandedPackageUuid
        {
            get
            {
                // Defaults to an empty string: a missing property named LastExpandedPackageUuid,
                // or one whose string value is null, yields "" rather than null. If several
                // properties share that name, the first one found wins.
                string result = "";
                var valueFromRevision = Instance.DomainElementProperties.FirstOrDefault(p=>p.PropertyName == "LastExpandedPackageUuid");
                if(valueFromRevision != null && valueFromRevision.ValueAsString != null)
                {
                    result = valueFromRevision.ValueAsString;  
                }
                return result;
            }
        }

        #region ModelElement properties
        
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ProjectUserRevision ProjectUser
        {
            get
            {
                // Returns null when there is no parent. A parent that is already a
                // ProjectUserRevision is returned as is. Otherwise the entity service is queried
                // with the parent's Id and ContextRevisionPointId.
                var namespaceParent = Instance?.Parent;
                if (namespaceParent == null) return null;
                var namespaceParentRevision = namespaceParent as ProjectUserRevision;
                if (namespaceParentRevision != null) return namespaceParentRevision;
                return EntityService.QueryEntity<ProjectUserRevision>(RiaSession, namespaceParent.Id,
                    namespaceParent.ContextRevisionPointId);
            }
        }

        #endregion

    }
}
