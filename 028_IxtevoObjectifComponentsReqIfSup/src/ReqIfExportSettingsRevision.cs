/*
 * Read-only revision view of one IDomainElementRevision treated as ReqIfExportSettings. The
 * constructor requires a session and an instance and stores both. The instance-level members Id,
 * Version, Name, StereoType and AllProperties read straight from Instance. Each string setting is
 * found by name in Instance.DomainElementProperties and falls back to an empty string.
 * DatabaseUser resolves the parent element, either from Instance itself or through an
 * EntityService query that uses the stored session.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
    /// <summary>
    /// Revision wrapper around entities of type <see cref="IDomainElementRevision"/>. Instances of
    /// .<see cref="ReqIfExportSettings"/> domain entitiy type are expected.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision)), RevisionOfDomainEntityWrapper(typeof(ReqIfExportSettings))]
    public class ReqIfExportSettingsRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept only so DatabaseUser can query the parent revision later through EntityService.
        /// </summary>
        protected RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Domain Entity Instance associated with the Revision
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// ReqIfExportSettings Id
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Gives 0 when there is no instance; the same rule holds for Version.
                return Instance != null ? Instance.Id : default(long);
            }
        }

        /// <summary>
        /// ReqIfExportSettings Version
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return Instance != null ? Instance.Version : default(long);
            }
        }

        /// <summary>
        /// Implementation of the abstract function in <see cref="AbstractDomainEntityWrapperRevision.GetInstance"/>.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Name, StereoType and AllProperties have no null guard and depend on the constructor
        /// having rejected a null instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                return Instance.Name;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return Instance.StereoType;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// The session is checked first, so when both arguments are null the exception names
        /// "session".
        /// </summary>
        public ReqIfExportSettingsRevision(RiaFramework.RiaServices.RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            else if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // Both setters are private, so session and instance stay fixed for the wrapper's
            // lifetime.
            this.RiaSession = session;
            this.Instance = instance;
        }

        [DomainElementProperty]
        public string LastDirectory
        {
            get
            {
                // An empty string is the default, so callers cannot tell a missing property from
                // one whose value is null.
                string val = "";
                // The lookup matches by exact property name; if several properties share the name,
                // FirstOrDefault returns the first one.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LastDirectory");
                if (prop != null && prop.ValueAsString != null)
                {
                    val = prop.ValueAsString;
                }

                return val;
            }
        }

        [DomainElementProperty]
        public string ReqIfExchangePackageUuid
        {
            get
            {
                string val = "";
                // Same pattern as LastDirectory: an absent or null-valued
                // "ReqIfExchangePackageUuid" gives "".
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfExchangePackageUuid");
                if (prop != null && prop.ValueAsString != null)
                {
                    val = prop.ValueAsString;
                }

                return val;
            }
        }

        [DomainElementProperty]
        public string SelectedReqIfExchangeUuid
        {
            get
            {
                string val = "";
                // Same lookup by name, with "" when the property is missing.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedReqIfExchangeUuid");
                if (prop != null && prop.ValueAsString != null)
                {
                    val = prop.ValueAsString;
                }

                return val;
            }
        }

        [DomainElementProperty]
        public string SelectedMappingUuid
        {
            get
            {
                string val = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedMappingUuid");
                if (prop != null && prop.ValueAsString != null)
                {
                    val = prop.ValueAsString;
                }

                return val;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual DatabaseUserRevision DatabaseUser
        {
            get
            {
                // The null-conditional returns null when there is no parent instead of throwing.
                var parent = Instance?.Parent;
                if (parent == null)
                {
                    return null;
                }
                // A parent that is already a DatabaseUserRevision is returned as is, which avoids
                // a second query.
                if (parent is DatabaseUserRevision instanceAlreadyFetched)
                {
                    return instanceAlreadyFetched;
                }

                // Otherwise the user is loaded by the parent's Id at its ContextRevisionPointId,
                // so it is read in the same revision context as the parent.
                return RiaFramework.RiaServices.EntityService.QueryEntity<DatabaseUserRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }

        [DomainElementProperty]
        public string ProjectUuid
        {
            get
            {
                string val = "";
                // Same name lookup; a missing "ProjectUuid" gives "".
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProjectUuid");
                if (prop != null && prop.ValueAsString != null)
                {
                    val = prop.ValueAsString;
                }

                return val;
            }
        }
    }
}
