/*
 * Presents one stored revision of an organization-settings domain element as a read-only typed
 * object. The constructor takes a session and the element revision, and each getter reads from
 * that revision. Named values are looked up in its property list and replaced with defaults when
 * missing. The owning database user is resolved from its parent, and child profile-settings
 * revisions are wrapped with the same session. Nothing is cached, so each getter call searches the
 * property list or queries again.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(OrganizationSettings))]
    public class OrganizationSettingsRevision : AbstractDomainEntityWrapperRevision
    {


        /// <summary>
        /// Kept so that DatabaseUser can query the owner and ProfileSettings can hand the same
        /// session to the child wrappers.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The underlying element revision that every getter reads; it is set only in the
        /// constructor, which rejects null.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstancePropertyAttribute]
        public long Id { get { return (Instance == null) ? 0 : Instance.Id; } }

        [DomainElementInstancePropertyAttribute]
        public long Version { get { return (Instance == null) ? 0 : Instance.Version; } }


        /// <summary>
        /// Returns the raw element revision, the same object exposed through Instance.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstancePropertyAttribute]
        public string Name { get { return Instance.Name; } }

        [SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

        [SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

        /// <summary>
        /// Both arguments are required: a null session or instance throws ArgumentNullException
        /// naming that parameter before any state is assigned.
        /// </summary>
        public OrganizationSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            RiaSession = session;
            this.Instance = instance;
        }
        #region Domain Element Properties


        // DefaultLayout
        [DomainElementPropertyAttribute]
        public string DefaultLayout
        {
            get
            {
                string tempReturnValue = "";
                // Only the first property whose name matches exactly is used; if it is missing or
                // has no string value, the result is "" rather than null, so a revision without a
                // DefaultLayout entry yields "".
                IDomainElementPropertyRevision p = Instance.DomainElementProperties.FirstOrDefault(property => property.PropertyName == "DefaultLayout");
                if (p != null && p.ValueAsString != null)
                    tempReturnValue = p.ValueAsString;
                return tempReturnValue;
            }
        }

        // OrganizationUuid
        [DomainElementPropertyAttribute]
        public string OrganizationUuid
        {
            get
            {
                string tempReturnValue = "";
                // Same lookup rule keyed on "OrganizationUuid": a missing entry or missing string
                // value reads as "".
                IDomainElementPropertyRevision p = Instance.DomainElementProperties.FirstOrDefault(property => property.PropertyName == "OrganizationUuid");
                if (p != null && p.ValueAsString != null)
                    tempReturnValue = p.ValueAsString;
                return tempReturnValue;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision DatabaseUser
        {
            get
            {
                // The owner is the element's parent; a revision without a parent has no database
                // user, so null is returned.
                IElementRevision owner = Instance?.Parent;
                if (owner == null)
                    return null;
                // When the parent already is a DatabaseUserRevision, it is returned as is and no
                // query is made.
                if (owner is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision databaseUserRevision)
                    return databaseUserRevision;
                // Otherwise the user is queried by the parent's id together with the parent's
                // context revision point, so the lookup is tied to the same revision point as the
                // parent.
                return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
            }
        }

        // DefaultWebLayout
        [DomainElementPropertyAttribute]
        public string DefaultWebLayout
        {
            get
            {
                string tempReturnValue = "";
                // Keyed on "DefaultWebLayout"; a missing entry or missing string value reads as
                // "".
                IDomainElementPropertyRevision p = Instance.DomainElementProperties.FirstOrDefault(property => property.PropertyName == "DefaultWebLayout");
                if (p != null && p.ValueAsString != null)
                    tempReturnValue = p.ValueAsString;
                return tempReturnValue;
            }
        }

        // LastProfileUuid
        [DomainElementPropertyAttribute]
        public string LastProfileUuid
        {
            get
            {
                string tempReturnValue = "";
                // Keyed on "LastProfileUuid"; a missing entry or missing string value reads as "".
                IDomainElementPropertyRevision p = Instance.DomainElementProperties.FirstOrDefault(property => property.PropertyName == "LastProfileUuid");
                if (p != null && p.ValueAsString != null)
                    tempReturnValue = p.ValueAsString;
                return tempReturnValue;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ProfileSettingsRevision")]
        public virtual IList<ProfileSettingsRevision> ProfileSettings
        {
            get
            {
                // A new list is built on each access, so adding to or removing from the returned
                // list changes only that copy.
                IList<ProfileSettingsRevision> tempReturnValue = new List<ProfileSettingsRevision>();
                if (Instance == null)
                    return tempReturnValue;
                // Children are matched by their exact full subtype name and other kinds of child
                // elements are skipped; each match gets a new wrapper that shares this session.
                foreach (IDomainElementRevision el in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProfileSettings"))
                    tempReturnValue.Add(new ProfileSettingsRevision(RiaSession, el));
                return tempReturnValue;
            }
        }

        // IsNavigationPinned
        [DomainElementPropertyAttribute]
        public bool IsNavigationPinned
        {
            get
            {
                bool tempReturnValue = false;
                // A missing property, or one whose boolean value is unset, reads as false.
                IDomainElementPropertyRevision p = Instance.DomainElementProperties.FirstOrDefault(property => property.PropertyName == "IsNavigationPinned");
                if (p != null && p.ValueAsBool.HasValue)
                    tempReturnValue = p.ValueAsBool.Value;
                return tempReturnValue;
            }
        }

        // DefaultTabletLayout
        [DomainElementPropertyAttribute]
        public string DefaultTabletLayout
        {
            get
            {
                string tempReturnValue = "";
                // Keyed on "DefaultTabletLayout"; a missing entry or missing string value reads as
                // "".
                IDomainElementPropertyRevision p = Instance.DomainElementProperties.FirstOrDefault(property => property.PropertyName == "DefaultTabletLayout");
                if (p != null && p.ValueAsString != null)
                    tempReturnValue = p.ValueAsString;
                return tempReturnValue;
            }
        }

        // LastAccessDate
        [DomainElementPropertyAttribute]
        public Nullable<DateTime> LastAccessDate
        {
            get
            {
                Nullable<DateTime> tempReturnValue = default(Nullable<DateTime>);
                // Unlike the string getters, a found property passes its date through unchanged.
                // The result is therefore null both when the property is missing and when it holds
                // no date.
                IDomainElementPropertyRevision p = Instance.DomainElementProperties.FirstOrDefault(property => property.PropertyName == "LastAccessDate");
                if (p != null)
                    tempReturnValue = p.ValueAsDateTime;
                return tempReturnValue;
            }
        }

        #endregion // Domain Element Properties
    }
}
