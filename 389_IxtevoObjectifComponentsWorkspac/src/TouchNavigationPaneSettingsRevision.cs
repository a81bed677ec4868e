/*
 * Read-only view of one stored revision of a TouchNavigationPaneSettings element. It wraps an
 * IDomainElementRevision together with the RiaSession it came from. Id, Version, Name, StereoType
 * and AllProperties read straight from that revision, and IsPinned is looked up by name in its
 * DomainElementProperties. DatabaseUser resolves the revision's parent, querying EntityService
 * through the stored session when the parent is not already a DatabaseUserRevision. The
 * constructor requires both the session and the revision, and their private setters mean no other
 * code can replace them.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevision(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.TouchNavigationPaneSettings))]
    public class TouchNavigationPaneSettingsRevision : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Used only by the DatabaseUser query and set once by the constructor.
        /// </summary>
        protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The wrapped raw revision; GetInstance returns this same object.
        /// </summary>
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// Reports 0 instead of throwing when no instance is present, and Version below does the
        /// same.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public global::System.Int64 Id
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.Id;
                }
                return 0;
            }
        }

        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public global::System.Int64 Version
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.Version;
                }
                return 0;
            }
        }

        public override object GetInstance()
        {
            return this.Instance;
        }


        /// <summary>
        /// Name, StereoType and AllProperties read Instance directly with no null guard, unlike Id
        /// and Version.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public global::System.String Name
        {
            get
            {
                return this.Instance.Name;
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), nameof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.StereoType))]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), nameof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.AllProperties))]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

        /// <summary>
        /// The value comes from the element's property list rather than from a member of the
        /// revision object.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
        public global::System.Boolean IsPinned
        {
            get
            {
                bool ret = false;
                // Only the first property named exactly IsPinned is used; any later duplicates are
                // ignored.
                var prop = global::System.Linq.Enumerable.FirstOrDefault(this.Instance.DomainElementProperties, p => p.PropertyName == "IsPinned");
                if (prop != null)
                {
                    // A missing property and a property without a boolean value both give false.
                    // For example, ValueAsBool = true gives true, and ValueAsBool = null gives
                    // false.
                    if (prop.ValueAsBool != null) ret = prop.ValueAsBool.Value;
                }
                return ret;
            }
        }

        /// <summary>
        /// The Subsets attribute ties this property to IElementRevision.Owner, and the owner is
        /// read from Instance.Parent. The property is virtual, so a subclass can change how the
        /// user is resolved.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), nameof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.Owner))]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision DatabaseUser
        {
            get
            {
                // A null Instance or a revision without a parent yields null.
                var owner = Instance?.Parent;
                if (owner is null) return null;
                // If the parent object is already a DatabaseUserRevision it is returned directly,
                // and no query is made.
                if (owner is global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision result) return result;

                // Otherwise the user is fetched by the parent's Id at the parent's
                // ContextRevisionPointId, so the query targets the same revision point as the
                // parent rather than the current state.
                return global::Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Both arguments are required. A null raises ArgumentNullException, unlike the
        /// ArgumentException used by the extension methods.
        /// </summary>
        public TouchNavigationPaneSettingsRevision(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance)
        {
            if (session is null)
            {
                throw new global::System.ArgumentNullException(nameof(session));
            }
            if (instance is null)
            {
                throw new global::System.ArgumentNullException(nameof(instance));
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
    }
}
