/*
 * Exposes stored project and profile settings as read-only typed views over a generic domain
 * element revision. Each wrapper keeps the session and revision it was built with. Scalar values
 * are found by name in the revision's property list, with a fixed default when a value is missing.
 * Relations are followed through the revision's child elements or its parent. A project settings
 * view wraps each child whose subtype name matches the profile settings name, and a profile
 * settings view wraps its parent only when the parent's subtype name matches. Both constructors
 * reject a null session or revision before storing anything.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
	
	/// <summary>
	/// Read-only view of one project settings revision; every getter reads through Instance on each
	/// access and nothing is cached in this class.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ProjectSettings))]
	public class ProjectSettingsRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Used here to build profile settings wrappers for children and to query the owning user;
		/// the scalar getters never touch it.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// The wrapped revision; only the constructor assigns it, and the constructor throws on
		/// null, so it holds a non-null value for the wrapper's lifetime.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }
		
		/// <summary>
		/// Taken from the wrapped revision, with 0 returned when there is no instance.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public long Id
		{
			get
			{
				return Instance != null ? Instance.Id : 0;
			}
		}
		
		/// <summary>
		/// Same pattern as Id: the wrapped revision's Version, or 0 without an instance.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public long Version
		{
			get
			{
				return Instance != null ? Instance.Version : 0;
			}
		}
		
		/// <summary>
		/// Returns the wrapped revision reference itself, so callers see the same object this
		/// wrapper reads from.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}
        
        /// <summary>
        /// Reads Instance without a null check and relies on the constructor's guarantee that it is
        /// set.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public string Name
        {
            get
            {
                return Instance.Name;
            }
        }
        
        /// <summary>
        /// Passed straight through from the wrapped revision.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return Instance.StereoType;
            }
        }
        
        /// <summary>
        /// Passed through unchanged; the named getters below search DomainElementProperties instead
        /// of this collection.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }
        
        /// <summary>
        /// Creates a ProjectSettings wrapper of the revision of the specified instance.
        /// </summary>
        /// <param name="session">Current Ria session to use when getting related instances.</param>
        /// <param name="instance">The revision to take the implementation object from.</param>
        public ProjectSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Checked in this order, so when both arguments are null the exception names session.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            
            // This same session is later handed to every child wrapper and entity query this
            // wrapper creates.
            this.RiaSession = session;
            this.Instance = instance;
        }
        
        /// <summary>
        /// Gets the property LastProfileUuid.
        /// </summary>
        [DomainElementPropertyAttribute]
        public string LastProfileUuid
        {
            get
            {
                String retVal = "";
                
                // FirstOrDefault takes the first property whose name equals LastProfileUuid by
                // ordinal, case-sensitive comparison; if several share that name, the later ones
                // are ignored.
                var lastUsedProfilePropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LastProfileUuid");
                
                // A missing property and a property with a null string value both leave the empty
                // default, so callers cannot tell either apart from a stored empty string.
                if (lastUsedProfilePropertyRevision != null && lastUsedProfilePropertyRevision.ValueAsString != null)
                {
                    retVal = lastUsedProfilePropertyRevision.ValueAsString;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property ProjectUuid.
        /// </summary>
        [DomainElementPropertyAttribute]
        public string ProjectUuid
        {
            get
            {
                String retVal = "";
                
                // Same lookup as LastProfileUuid; for example, a revision with no ProjectUuid
                // property yields an empty string, never null.
                var projectUuidPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProjectUuid");
                
                if (projectUuidPropertyRevision != null && projectUuidPropertyRevision.ValueAsString != null)
                {
                    retVal = projectUuidPropertyRevision.ValueAsString;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property DefaultLayout.
        /// </summary>
        [DomainElementPropertyAttribute]
        public string DefaultLayout
        {
            get
            {
                String retVal = "";
                
                // Same name lookup and empty-string default as the other string settings.
                var defaultLayoutPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DefaultLayout");
                
                if (defaultLayoutPropertyRevision != null && defaultLayoutPropertyRevision.ValueAsString != null)
                {
                    retVal = defaultLayoutPropertyRevision.ValueAsString;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property ProfileSettings.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ProfileSettingsRevision")]
        public virtual IList<ProfileSettingsRevision> ProfileSettings
        {
            get
            {
                // A new list is built on every call, so changing it does not affect the revision,
                // and each call creates new wrappers.
                IList<ProfileSettingsRevision> revisions = new List<ProfileSettingsRevision>();
                
                // With no instance, the empty list is returned rather than null.
                if (this.Instance == null)
                {
                    return revisions;
                }
                
                // Children are matched by exact subtype name. For example, with three children of
                // which two carry the ProfileSettings subtype, the result holds two wrappers in
                // the order DomainElements yields them. Where is evaluated lazily by the loop
                // below.
                var allRevisions = this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProfileSettings");
                
                foreach (var rev in allRevisions)
                {
                    // Each child wrapper shares this wrapper's session, so its own parent lookups
                    // go through the same session.
                    revisions.Add(new ProfileSettingsRevision(this.RiaSession, rev));
                }
                
                return revisions;
            }
        }
        
        /// <summary>
        /// Gets the property DatabaseUser.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual DatabaseUserRevision DatabaseUser
        {
            get
            {
                // A revision with no parent has no owning user, so null is returned without any
                // query.
                var parent = this.Instance?.Parent;
                if (parent == null) return null;
                
                // If the parent object is already a DatabaseUserRevision, it is returned as is and
                // no query is made.
                var parentAsDB = parent as DatabaseUserRevision;
                if (parentAsDB != null) return parentAsDB;
                
                // Otherwise the user is fetched by the parent's Id together with its
                // ContextRevisionPointId. What comes back when no such user exists is decided by
                // EntityService.
                return EntityService.QueryEntity<DatabaseUserRevision>(
                    RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Gets the property DefaultWebLayout.
        /// </summary>
        [DomainElementPropertyAttribute]
        public string DefaultWebLayout
        {
            get
            {
                String retVal = "";
                
                // Same pattern as DefaultLayout, applied to the DefaultWebLayout property.
                var defaultWebLayoutPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DefaultWebLayout");
                
                if (defaultWebLayoutPropertyRevision != null && defaultWebLayoutPropertyRevision.ValueAsString != null)
                {
                    retVal = defaultWebLayoutPropertyRevision.ValueAsString;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property IsNavigationPinned.
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool IsNavigationPinned
        {
            get
            {
                // Defaults to false, so a missing property, a null value and a stored false all
                // read as false.
                Boolean retVal = false;
                
                var isPinnedPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsNavigationPinned");
                
                // Only ValueAsBool is consulted; a value held under another typed accessor, such
                // as ValueAsString, is not converted here.
                if (isPinnedPropertyRevision != null && isPinnedPropertyRevision.ValueAsBool.HasValue)
                {
                    retVal = isPinnedPropertyRevision.ValueAsBool.Value;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property DefaultTabletLayout.
        /// </summary>
        [DomainElementPropertyAttribute]
        public string DefaultTabletLayout
        {
            get
            {
                String retVal = "";
                
                // Same name lookup and empty-string default as the other layout settings.
                var defaultTabletLayoutPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DefaultTabletLayout");
                
                if (defaultTabletLayoutPropertyRevision != null && defaultTabletLayoutPropertyRevision.ValueAsString != null)
                {
                    retVal = defaultTabletLayoutPropertyRevision.ValueAsString;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property FullTextSearchSettings.
        /// </summary>
        [DomainElementPropertyAttribute]
        public string FullTextSearchSettings
        {
            get
            {
                String retVal = "";
                
                // Returned as the raw stored string; any structure inside it is left to the caller
                // to interpret.
                var fullTextSearchSettingsPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FullTextSearchSettings");
                
                if (fullTextSearchSettingsPropertyRevision != null && fullTextSearchSettingsPropertyRevision.ValueAsString != null)
                {
                    retVal = fullTextSearchSettingsPropertyRevision.ValueAsString;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property CustomColor.
        /// </summary>
        [DomainElementPropertyAttribute]
        public long CustomColor
        {
            get
            {
                // 0 is the default, so an absent CustomColor reads the same as a stored 0.
                Int64 retVal = 0;
                
                var customColorPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CustomColor");
                
                // Only ValueAsLong is read; HasValue is checked first so that a null value keeps
                // the default instead of throwing.
                if (customColorPropertyRevision != null && customColorPropertyRevision.ValueAsLong.HasValue)
                {
                    retVal = customColorPropertyRevision.ValueAsLong.Value;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property LastAccessDate.
        /// </summary>
        [DomainElementPropertyAttribute]
        public DateTime? LastAccessDate
        {
            get
            {
                // Unlike the other scalars, this keeps null as the default, so a missing date
                // stays distinguishable from any stored date.
                DateTime? retVal = null;
                
                var lastAccessDatePropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LastAccessDate");
                
                if (lastAccessDatePropertyRevision != null && lastAccessDatePropertyRevision.ValueAsDateTime.HasValue)
                {
                    // The nullable is assigned whole; HasValue was already checked, so a non-null
                    // date is returned as stored.
                    retVal = lastAccessDatePropertyRevision.ValueAsDateTime;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property ShowNavigationBarWhenOpeningProject.
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool ShowNavigationBarWhenOpeningProject
        {
            get
            {
                // Same false default as IsNavigationPinned: absent, null and stored false all read
                // as false.
                Boolean retVal = false;
                
                var showNavigationBarWhenOpeningProjectPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShowNavigationBarWhenOpeningProject");
                
                if (showNavigationBarWhenOpeningProjectPropertyRevision != null && showNavigationBarWhenOpeningProjectPropertyRevision.ValueAsBool.HasValue)
                {
                    retVal = showNavigationBarWhenOpeningProjectPropertyRevision.ValueAsBool.Value;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property DontLoadLayoutSettingsWhenOpeningProject.
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool DontLoadLayoutSettingsWhenOpeningProject
        {
            get
            {
                Boolean retVal = false;
                
                // Looked up by its full property name with the same first-match rule as the other
                // getters.
                var dontLoadLayoutSettingsWhenOpeningProjectPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DontLoadLayoutSettingsWhenOpeningProject");
                
                if (dontLoadLayoutSettingsWhenOpeningProjectPropertyRevision != null && dontLoadLayoutSettingsWhenOpeningProjectPropertyRevision.ValueAsBool.HasValue)
                {
                    retVal = dontLoadLayoutSettingsWhenOpeningProjectPropertyRevision.ValueAsBool.Value;
                }
                
                return retVal;
            }
        }
    }
}
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
	
	/// <summary>
	/// Read-only view of one profile settings revision; it can navigate up to a project settings or
	/// an organization settings parent, depending on the parent's subtype.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ProfileSettings))]
	public class ProfileSettingsRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Used to query the parent revision and to build the parent wrapper; the scalar getters do
		/// not use it.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Assigned only by the constructor after its null check, so it is non-null once the
		/// wrapper exists.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }
		
		/// <summary>
		/// The wrapped revision's Id, or 0 without an instance.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public long Id
		{
			get
			{
				return Instance != null ? Instance.Id : 0;
			}
		}
		
		/// <summary>
		/// The wrapped revision's Version, or 0 without an instance.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public long Version
		{
			get
			{
				return Instance != null ? Instance.Version : 0;
			}
		}
		
		/// <summary>
		/// Returns the wrapped revision reference itself, not a new object.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}
        
        /// <summary>
        /// Reads Instance directly and relies on the constructor having rejected null.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public string Name
        {
            get
            {
                return Instance.Name;
            }
        }
        
        /// <summary>
        /// Passed straight through from the wrapped revision.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return Instance.StereoType;
            }
        }
        
        /// <summary>
        /// Every property revision of the element; the named getters search DomainElementProperties
        /// instead.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }
        
        /// <summary>
        /// Creates a ProfileSettings wrapper of the revision of the specified instance.
        /// </summary>
        /// <param name="session">Current Ria session to use when getting related instances.</param>
        /// <param name="instance">The revision to take the implementation object from.</param>
        public ProfileSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Checked before instance, so when both are null the exception names session.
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
        
        /// <summary>
        /// Gets the property ProfileUuid.
        /// </summary>
        [DomainElementPropertyAttribute]
        public string ProfileUuid
        {
            get
            {
                String retVal = "";
                
                // First property named ProfileUuid wins; if it is absent or has a null string
                // value, an empty string is returned.
                var projectProfileUuidPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProfileUuid");
                
                if (projectProfileUuidPropertyRevision != null && projectProfileUuidPropertyRevision.ValueAsString != null)
                {
                    retVal = projectProfileUuidPropertyRevision.ValueAsString;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property Layout.
        /// </summary>
        [DomainElementPropertyAttribute]
        public string Layout
        {
            get
            {
                String retVal = "";
                
                // Same lookup for Layout; for example, a stored null value yields an empty string,
                // not null.
                var projectLayoutPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Layout");
                
                if (projectLayoutPropertyRevision != null && projectLayoutPropertyRevision.ValueAsString != null)
                {
                    retVal = projectLayoutPropertyRevision.ValueAsString;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property ProjectSettings.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ProjectSettingsRevision")]
        public virtual ProjectSettingsRevision ProjectSettings
        {
            get
            {
                // Without a parent there is nothing to wrap, so null is returned before any query.
                var parent = this.Instance?.Parent;
                if (parent == null) return null;
                
                // A parent that already implements IDomainElementRevision is used directly;
                // otherwise it is fetched by its Id and ContextRevisionPointId.
                var domParent = parent as IDomainElementRevision;
                if (domParent == null)
                {
                    domParent = EntityService.QueryEntity<IDomainElementRevision>(
                        RiaSession, parent.Id, parent.ContextRevisionPointId);
                }
                
                // The subtype check decides the result. For example, a parent whose SubtypeName is
                // the OrganizationSettings name gives null here but a wrapper from
                // OrganizationSettings, so for any one parent at most one of the two relations is
                // non-null.
                if (domParent != null && domParent.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProjectSettings")
                {
                    // A new wrapper is built on every call, so two reads return distinct objects
                    // over the same parent revision.
                    return new ProjectSettingsRevision(this.RiaSession, domParent);
                }
                
                return null;
            }
        }
        
        /// <summary>
        /// Gets the property WebLayout.
        /// </summary>
        [DomainElementPropertyAttribute]
        public string WebLayout
        {
            get
            {
                String retVal = "";
                
                // Same name lookup and empty-string default as Layout.
                var webLayoutPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebLayout");
                
                if (webLayoutPropertyRevision != null && webLayoutPropertyRevision.ValueAsString != null)
                {
                    retVal = webLayoutPropertyRevision.ValueAsString;
                }
                
                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the property OrganizationSettings.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.OrganizationSettingsRevision")]
        public virtual OrganizationSettingsRevision OrganizationSettings
        {
            get
            {
                // Parent resolution repeats the steps in ProjectSettings; only the subtype name
                // compared below differs.
                var parent = this.Instance?.Parent;
                if (parent == null) return null;
                
                var domParent = parent as IDomainElementRevision;
                if (domParent == null)
                {
                    domParent = EntityService.QueryEntity<IDomainElementRevision>(
                        RiaSession, parent.Id, parent.ContextRevisionPointId);
                }
                
                // A null query result or any other subtype name falls through to null.
                if (domParent != null && domParent.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings")
                {
                    // The parent wrapper receives this wrapper's session for its own lookups.
                    return new OrganizationSettingsRevision(this.RiaSession, domParent);
                }
                
                return null;
            }
        }
        
        /// <summary>
        /// Gets the property TabletLayout.
        /// </summary>
        [DomainElementPropertyAttribute]
        public string TabletLayout
        {
            get
            {
                String retVal = "";
                
                // Same name lookup and empty-string default as Layout and WebLayout.
                var tabletLayoutPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TabletLayout");
                
                if (tabletLayoutPropertyRevision != null && tabletLayoutPropertyRevision.ValueAsString != null)
                {
                    retVal = tabletLayoutPropertyRevision.ValueAsString;
                }
                
                return retVal;
            }
        }
    }
}
