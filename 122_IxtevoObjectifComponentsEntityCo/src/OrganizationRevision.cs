using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    
    
    /// <summary>
    /// Links this revision type to the Organization entity it records history for.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Organization))]
    public class OrganizationRevision : Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision
    {
        
        /// <summary>
        /// Together with the organization id, this identifies which stored snapshot this object
        /// holds. It is distinct from the context point used for navigation.
        /// </summary>
        private long _organizationRevisionPointId;
        
        private long _organizationId;
        
        private string _note;
        
        /// <summary>
        /// Protected rather than private, unlike the other fields. It holds only the region id; the
        /// region revision itself is resolved on demand.
        /// </summary>
        protected System.Nullable<long> _geographicalRegion;
        
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.OrganizationKind _organizationKind;
        
        private string _shortName;
        
        /// <summary>
        /// Null means no allocation time is stored in this revision.
        /// </summary>
        private System.Nullable<System.DateTime> _allocationDateTime;
        
        private string _orgWizardConfiguration;
        
        private string _currencyUnit;
        
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.UploadFileSizeLimit _uploadFileSizeLimit;
        
        /// <summary>
        /// Nullable; a missing value is kept as null rather than zero.
        /// </summary>
        private System.Nullable<double> _maxFileSize;
        
        private string _defaultFontName;
        
        /// <summary>
        /// Nullable; a missing size is kept as null rather than zero.
        /// </summary>
        private System.Nullable<double> _defaultFontSize;
        
        private bool _deleteProtectionDisabled;
        
        /// <summary>
        /// Nullable, so an unset paging flag is distinct from false.
        /// </summary>
        private System.Nullable<bool> _gridPagingIsEnabled;
        
        /// <summary>
        /// Nullable, so an unset page size is distinct from any stored value.
        /// </summary>
        private System.Nullable<long> _gridPagingDefaultSize;
        
        private bool _isMigratedFromOtherSystem;
        
        private System.Guid _migrationGuid;
        
        public virtual long OrganizationRevisionPointId
        {
            get
            {
                return this._organizationRevisionPointId;
            }
        }
        
        public virtual long OrganizationId
        {
            get
            {
                return this._organizationId;
            }
        }
        
        /// <summary>
        /// The note is stored as RTF text, not plain text.
        /// </summary>
        [LargeTextFormatAttribute("RTF")]
        public virtual string Note
        {
            get
            {
                return this._note;
            }
        }
        
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision> Projects
        {
            get
            {
                // Each read of this property runs a new query and builds a new list. Callers that
                // read it repeatedly pay for a query every time and receive distinct collections.
                System.Collections.Generic.IList<ProjectRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectRevision>(this._session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", "Owner", this._organizationId, ContextRevisionPointId);
                IList<ProjectRevision> returnRevisions = new List<ProjectRevision>();
                // Phantom revisions are dropped here, so a project whose newest revision at the
                // point is a phantom does not appear at all; it is not replaced by an older
                // revision.
                foreach (ProjectRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    // The child inherits this revision's context point, so walking from
                    // organization to project and further stays at one point in time. The results
                    // are the same objects the query service returned, and this assignment changes
                    // them.
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    returnRevisions.Add(revision);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision>(returnRevisions);
            }
        }
        
        /// <summary>
        /// Gets an object containing all the projects that are owned by the Organization using revision point as a filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested projects.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ProjectRevision> GetProjects(long contextRevisionPointId)
        {
            // Same lookup as the Projects property, but at the point passed in rather than at this
            // revision's own context point.
            IList<ProjectRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectRevision>(_session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", "Owner", _organizationId, contextRevisionPointId);
            IList<ProjectRevision> returnRevisions = new List<ProjectRevision>();
            foreach (ProjectRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                // Children get the requested point, not this revision's context point, so further
                // navigation from them follows the point passed in.
                revision.ContextRevisionPointId = contextRevisionPointId;
                returnRevisions.Add(revision);
            }
            return new ReadOnlyCollection<ProjectRevision>(returnRevisions);
        }
        
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<OrganizationRevision> ChildOrganizations
        {
            get
            {
                // Children are organizations whose Owner is this organization id, at the context
                // point. This revision's own row is not matched unless it owns itself.
                System.Collections.Generic.IList<OrganizationRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<OrganizationRevision>(this._session, "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", "Owner", this._organizationId, ContextRevisionPointId);
                IList<OrganizationRevision> returnRevisions = new List<OrganizationRevision>();
                // Phantom child revisions are removed so that a child organization shown here
                // always has a visible state at the point.
                foreach (OrganizationRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    returnRevisions.Add(revision);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<OrganizationRevision>(returnRevisions);
            }
        }
        
        /// <summary>
        /// Gets an object containing all the child organizations that are owned by the Organization filtering by revision point.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested child Organization revisions.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<OrganizationRevision> GetChildOrganizations(long contextRevisionPointId)
        {
            // Same query as ChildOrganizations, evaluated at the given point instead of the
            // context point.
            IList<OrganizationRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<OrganizationRevision>(_session, "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", "Owner", _organizationId, contextRevisionPointId);
            IList<OrganizationRevision> returnRevisions = new List<OrganizationRevision>();
            foreach (OrganizationRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                returnRevisions.Add(revision);
            }
            return new ReadOnlyCollection<OrganizationRevision>(returnRevisions);
        }
        
        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual OrganizationRevision ParentOrganization
        {
            get
            {
                // The lookup is keyed on this revision's Owner value, not on its organization id.
                // A top-level organization yields whatever the service returns for that Owner
                // value. Unlike the collections, no phantom filter or context stamping is applied
                // here.
                var revision = RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(this._session, "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _owner, ContextRevisionPointId);
                return revision;
            }
        }
        
        /// <summary>
        /// Gets an object containing the parent organization revisions filtering by revision point.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested parent organization revisions.</returns>
        public virtual OrganizationRevision GetParentOrganization(long contextRevisionPointId)
        {
            // Same lookup as ParentOrganization, at the given point; the result is returned as the
            // service gives it, with no phantom filtering.
            var revision = RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(_session, "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _owner, contextRevisionPointId);
            return revision;
        }

        public virtual GeographicalRegionRevision GeographicalRegion
        {
            get
            {
                // The stored region id is nullable; an organization without a region passes a null
                // key and the result is whatever the service returns for that key.
                var revision = RevisionQueryService.GetInverseRelationshipRevision<GeographicalRegionRevision>(_session, "GeographicalRegionRevision", "GeographicalRegionRevision", "GeographicalRegionId", "GeographicalRegionRevisionPointId", _geographicalRegion, ContextRevisionPointId);
                return revision;
            }
        }
        
        /// <summary>
        /// Gets an object containing the <see cref="GeographicalRegion"/> that belongs to this Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested geographical regions.</returns>
        public virtual GeographicalRegionRevision GetGeographicalRegion(long contextRevisionPointId)
        {
            // Same region lookup as the property, at the given point.
            var revision = RevisionQueryService.GetInverseRelationshipRevision<GeographicalRegionRevision>(_session, "GeographicalRegionRevision", "GeographicalRegionRevision", "GeographicalRegionId", "GeographicalRegionRevisionPointId", _geographicalRegion, contextRevisionPointId);
            return revision;
        }
        
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<UserRevision> Users
        {
            get
            {
                // Users are matched on their Owner column against this organization id.
                System.Collections.Generic.IList<UserRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UserRevision>(this._session, "UserRevision", "UserId", "UserRevisionPointId", "Owner", this._organizationId, ContextRevisionPointId);
                IList<UserRevision> returnRevisions = new List<UserRevision>();
                // Only non-phantom user revisions are returned, each stamped with this revision's
                // context point.
                foreach (UserRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    returnRevisions.Add(revision);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<UserRevision>(returnRevisions);
            }
        }
        
        /// <summary>
        /// Gets an object containing all the users that are owned by the Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested users.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<UserRevision> GetUsers(long contextRevisionPointId)
        {
            // Same user lookup as the Users property, at the requested point.
            System.Collections.Generic.IList<UserRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UserRevision>(_session, "UserRevision", "UserId", "UserRevisionPointId", "Owner", _organizationId, contextRevisionPointId);
            IList<UserRevision> returnRevisions = new List<UserRevision>();
            foreach (UserRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                returnRevisions.Add(revision);
            }
            return new ReadOnlyCollection<UserRevision>(returnRevisions);
        }
        
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ResourcePoolRevision> ResourcePools
        {
            get
            {
                // Resource pools owned by this organization at the context point; phantom
                // revisions are dropped below.
                System.Collections.Generic.IList<ResourcePoolRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ResourcePoolRevision>(this._session, "ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", "Owner", this._organizationId, ContextRevisionPointId);
                IList<ResourcePoolRevision> returnRevisions = new List<ResourcePoolRevision>();
                foreach (ResourcePoolRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    returnRevisions.Add(revision);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<ResourcePoolRevision>(returnRevisions);
            }
        }
        
        /// <summary>
        /// Gets an object containing all the resource pools that are owned by the Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested resource pools.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ResourcePoolRevision> GetResourcePools(long contextRevisionPointId)
        {
            // Same resource pool lookup as the property, at the requested point.
            System.Collections.Generic.IList<ResourcePoolRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ResourcePoolRevision>(_session, "ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", "Owner", _organizationId, contextRevisionPointId);
            IList<ResourcePoolRevision> returnRevisions = new List<ResourcePoolRevision>();
            foreach (ResourcePoolRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                returnRevisions.Add(revision);
            }
            return new ReadOnlyCollection<ResourcePoolRevision>(returnRevisions);
        }
        
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ViewGroupRevision> ViewGroups
        {
            get
            {
                // View groups matched through Owner. These differ from UserViewGroups, which match
                // through the UserOrganization column.
                System.Collections.Generic.IList<ViewGroupRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ViewGroupRevision>(this._session, "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", "Owner", this._organizationId, ContextRevisionPointId);
                IList<ViewGroupRevision> returnRevisions = new List<ViewGroupRevision>();
                foreach (ViewGroupRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    returnRevisions.Add(revision);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<ViewGroupRevision>(returnRevisions);
            }
        }
        
        /// <summary>
        /// Gets an object containing all the view groups that are owned by the Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested view groups.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ViewGroupRevision> GetViewGroups(long contextRevisionPointId)
        {
            // Same view group lookup as the ViewGroups property, at the requested point.
            IList<ViewGroupRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ViewGroupRevision>(_session, "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", "Owner", _organizationId, contextRevisionPointId);
            IList<ViewGroupRevision> returnRevisions = new List<ViewGroupRevision>();
            foreach (ViewGroupRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                returnRevisions.Add(revision);
            }
            return new ReadOnlyCollection<ViewGroupRevision>(returnRevisions);
        }
        
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<IPackageRevision> Packages
        {
            get
            {
                // Packages are queried through the IPackageRevision mapping, so every package kind
                // owned by this organization is included.
                System.Collections.Generic.IList<IPackageRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IPackageRevision>(this._session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", "Owner", this._organizationId, ContextRevisionPointId);
                IList<IPackageRevision> returnRevisions = new List<IPackageRevision>();
                foreach (IPackageRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    returnRevisions.Add(revision);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<IPackageRevision>(returnRevisions);
            }
        }
        
        public virtual IPackageRevision GetTopmostPackage(long contextRevisionPointId)
        {
            // Picks, for each package, its newest revision at or before the requested point that
            // still names this organization as Owner, and drops it when the same package has any
            // later revision up to that point. A package moved to another owner afterwards is
            // therefore left out. Example: revisions 5 (owner this org) and 9 (owner elsewhere),
            // point 10: revision 5 is the newest owned one, but 9 exists after it, so the package
            // is excluded. At point 8, revision 5 is returned.
            string hql = "from IPackageRevision as rev " + Environment.NewLine +
                               "where rev.IPackageRevisionPointId in" + Environment.NewLine +
                               "    (" + Environment.NewLine +
                               "       select MAX(sub.IElementRevisionPointId)" + Environment.NewLine +
                               "       from IElementRevision as sub" + Environment.NewLine +
                               "       where sub.Owner = :keyAttribute and" + Environment.NewLine +
                               "             sub.IElementRevisionPointId <= :revisionAttribute and" + Environment.NewLine +
                               "             sub.IElementId = rev.IPackageId" + Environment.NewLine +
                               "       group by sub.IElementId" + Environment.NewLine +
                               "    ) and" + Environment.NewLine +
                               "    (" + Environment.NewLine +
                               "       select count(*)" + Environment.NewLine +
                               "       from IPackageRevision as futureRev" + Environment.NewLine +
                               "       where futureRev.IPackageRevisionPointId > rev.IPackageRevisionPointId and" + Environment.NewLine +
                               "             futureRev.IPackageRevisionPointId <= :revisionAttribute and" + Environment.NewLine +
                               "             futureRev.IPackageId = rev.IPackageId" + Environment.NewLine +
                               "    ) = 0";

            // The organization id binds to the Owner comparison and the requested point binds to
            // both upper bounds, so the owner match and the later-revision check use the same
            // cut-off.
            var query = _session.CreateQuery(hql).
                SetParameter("keyAttribute", _organizationId).
                SetParameter("revisionAttribute", contextRevisionPointId);

            IList<IPackageRevision> returnRevisions = new List<IPackageRevision>();

            // Results are filtered after loading, so phantom rows are still fetched and counted by
            // the query; only the returned value skips them.
            var revisions = query.List<IPackageRevision>();

            // Filter out revisions of type Phantom.
            foreach (IPackageRevision revision in
                revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                // The requested point is stamped on each result so that its own navigation
                // properties resolve at that point rather than at a point of their own.
                revision.ContextRevisionPointId = contextRevisionPointId;
                returnRevisions.Add(revision);
            }

            // The query has no order by clause, so when several packages qualify, the one returned
            // is whichever comes first in the list as the query yields it. With no match, or only
            // phantom matches, the result is null.
            return returnRevisions.Count > 0 ? returnRevisions[0] : null;
        }
        
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<SettingGroupRevision> SettingGroups
        {
            get
            {
                // These relationship lookups return the service's collection directly. No phantom
                // filter or context stamping is applied in this class, unlike the Owner mapped
                // collections above.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<SettingGroupRevision>(this._session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "ParentAsOrganization", "SettingGroupRevisionPointId", this._organizationId, ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Gets an object containing all the setting groups that are owned by the Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested setting groups.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<SettingGroupRevision> GetSettingGroups(long contextRevisionPointId)
        {
            // Same setting group lookup as the SettingGroups property, at the requested point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "ParentAsOrganization", "SettingGroupRevisionPointId", this._organizationId, contextRevisionPointId);
        }
        
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<UniqueIdSettingsRevision> UniqueIdSettings
        {
            get
            {
                // Unique id settings are matched through ParentAsOrganization, not Owner.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<UniqueIdSettingsRevision>(this._session, "UniqueIdSettingsRevision", "UniqueIdSettingsRevision", "UniqueIdSettingsId", "ParentAsOrganization", "UniqueIdSettingsRevisionPointId", this._organizationId, ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Gets an object containing all the unique id settings that are owned by the Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested unique id settings.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<UniqueIdSettingsRevision> GetUniqueIdSettings(long contextRevisionPointId)
        {
            // Same unique id settings lookup, at the requested point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<UniqueIdSettingsRevision>(_session, "UniqueIdSettingsRevision", "UniqueIdSettingsRevision", "UniqueIdSettingsId", "ParentAsOrganization", "UniqueIdSettingsRevisionPointId", this._organizationId, contextRevisionPointId);
        }
        
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<IStereoTypeRevision> ContextStereoTypes
        {
            get
            {
                // Stereotypes are matched through ParentAsOrganization at the context point.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "ParentAsOrganization", "IStereoTypeRevisionPointId", this._organizationId, ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Gets an object containing all the context stereo types that are owned by the Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested context stereo types.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<IStereoTypeRevision> GetContextStereoTypes(long contextRevisionPointId)
        {
            // Same stereotype lookup as ContextStereoTypes, at the requested point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "ParentAsOrganization", "IStereoTypeRevisionPointId", this._organizationId, contextRevisionPointId);
        }
        
        /// <summary>
        /// Gets an object containing all the packages that are owned by the Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested packages.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<IPackageRevision> GetPackages(long contextRevisionPointId)
        {
            // Same package lookup as the Packages property, at the requested point. Unlike
            // GetTopmostPackage, this returns every qualifying package.
            IList<IPackageRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", "Owner", _organizationId, contextRevisionPointId);
            IList<IPackageRevision> returnRevisions = new List<IPackageRevision>();
            foreach (IPackageRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                returnRevisions.Add(revision);
            }
            return new ReadOnlyCollection<IPackageRevision>(returnRevisions);
        }
        
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ViewGroupRevision> UserViewGroups
        {
            get
            {
                // This lookup queries IElementRevision and matches the UserOrganization column, so
                // it finds view groups tied to users of this organization rather than those it
                // owns.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupRevision>(this._session, "IElementRevision", "ViewGroupRevision", "ViewGroupId", "UserOrganization", "ViewGroupRevisionPointId", this._organizationId, ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Gets an object containing all the view group revisions that are owned by the Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested view group revisions.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ViewGroupRevision> GetUserViewGroups(long contextRevisionPointId)
        {
            // Same UserOrganization lookup as UserViewGroups, at the requested point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupRevision>(_session, "IElementRevision", "ViewGroupRevision", "ViewGroupId", "UserOrganization", "ViewGroupRevisionPointId", this._organizationId, contextRevisionPointId);
        }
        
        public virtual OrganizationKind OrganizationKind
        {
            get
            {
                return this._organizationKind;
            }
        }
        
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.GlossaryRevision Glossary
        {
            get
            {
                // The glossary is looked up as a list of owned glossaries at the context point.
                System.Collections.Generic.IList<GlossaryRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<GlossaryRevision>(this._session, "GlossaryRevision", "GlossaryId", "GlossaryRevisionPointId", "Owner", this._organizationId, ContextRevisionPointId);
                IList<GlossaryRevision> returnRevisions = new List<GlossaryRevision>();
                foreach (GlossaryRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    returnRevisions.Add(revision);
                }
                // Only the first non-phantom glossary is exposed. With none, the result is null.
                // If several exist, the rest are not reachable through this property.
                return returnRevisions.Count > 0 ? returnRevisions[0] : null;
            }
        }
 
        public virtual string ShortName
        {
            get
            {
                return this._shortName;
            }
        }
        
        /// <summary>
        /// Gets an object containing the <see cref="Glossary"/> revisions that belongs to this Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested <see cref="GlossaryRevision"/> revisions.</returns>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.GlossaryRevision GetGlossary(long contextRevisionPointId)
        {
            // Same glossary lookup as the Glossary property, at the requested point.
            System.Collections.Generic.IList<GlossaryRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<GlossaryRevision>(this._session, "GlossaryRevision", "GlossaryId", "GlossaryRevisionPointId", "Owner", this._organizationId, contextRevisionPointId);
            IList<GlossaryRevision> returnRevisions = new List<GlossaryRevision>();
            foreach (GlossaryRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                returnRevisions.Add(revision);
            }
            // First non-phantom glossary at the given point, or null when there is none.
            return returnRevisions.Count > 0 ? returnRevisions[0] : null;
        }
        
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ProfileRevision> Profiles
        {
            get
            {
                // Profiles are matched on the Organization column through IElementRevision.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileRevision>(this._session, "IElementRevision", "ProfileRevision", "ProfileId", "Organization", "ProfileRevisionPointId", this._organizationId, ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Gets an object containing all the profile revisions that are owned by the Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested profile revisions.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ProfileRevision> GetProfiles(long contextRevisionPointId)
        {
            // Same profile lookup as the Profiles property, at the requested point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileRevision>(_session, "IElementRevision", "ProfileRevision", "ProfileId", "Organization", "ProfileRevisionPointId", this._organizationId, contextRevisionPointId);
        }
        
        public virtual System.Nullable<System.DateTime> AllocationDateTime
        {
            get
            {
                return this._allocationDateTime;
            }
        }
        
        /// <summary>
        /// The wizard configuration is stored as XML text.
        /// </summary>
        [LargeTextFormatAttribute("XML")]
        public virtual string OrgWizardConfiguration
        {
            get
            {
                return this._orgWizardConfiguration;
            }
        }
        
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ObjectifTaskConfigurationRevision> ObjectifTaskConfigurations
        {
            get
            {
                // Task configurations are matched on the Organization column and returned as the
                // service gives them.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ObjectifTaskConfigurationRevision>(this._session, "ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationId", "Organization", "ObjectifTaskConfigurationRevisionPointId", this._organizationId, ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Gets an object containing the objectif task configuration revisions that belongs to this Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested objectif task configuration revisions.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ObjectifTaskConfigurationRevision> GetObjectifTaskConfigurations(long contextRevisionPointId)
        {
            // Same task configuration lookup, at the requested point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ObjectifTaskConfigurationRevision>(_session, "ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationId", "Organization", "ObjectifTaskConfigurationRevisionPointId", this._organizationId, contextRevisionPointId);
        }
        
        /// <summary>
        /// Computes the StereotypeSettings
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<StereotypeSettingsRevision> StereotypeSettings
        {
            get
            {
                // Stereotype settings are matched on the Organization column at the context point.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeSettingsRevision>(this._session, "StereotypeSettingsRevision", "StereotypeSettingsRevision", "StereotypeSettingsId", "Organization", "StereotypeSettingsRevisionPointId", this._organizationId, ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Gets an object containing the stereotype settings revisions that belongs to this Organization using revision point as filter.
        /// </summary>
        /// <param name="contextRevisionPointId">The revision point to filter with.</param>
        /// <returns>An object containing the requested stereotypeSettings revisions.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<StereotypeSettingsRevision> GetStereotypeSettings(long contextRevisionPointId)
        {
            // Same stereotype settings lookup, at the requested point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeSettingsRevision>(_session, "StereotypeSettingsRevision", "StereotypeSettingsRevision", "StereotypeSettingsId", "Organization", "StereotypeSettingsRevisionPointId", this._organizationId, contextRevisionPointId);
        }
        
        public virtual string CurrencyUnit
        {
            get
            {
                return this._currencyUnit;
            }
        }
        
        public virtual UploadFileSizeLimit UploadFileSizeLimit
        {
            get
            {
                return this._uploadFileSizeLimit;
            }
        }
        
        public virtual System.Nullable<double> MaxFileSize
        {
            get
            {
                return this._maxFileSize;
            }
        }

        public virtual string DefaultFontName
        {
            get
            {
                return this._defaultFontName;
            }
        }

        public virtual System.Nullable<double> DefaultFontSize
        {
            get
            {
                return this._defaultFontSize;
            }
        }
          
        /// <summary>
        /// Method for getting the persistent id of geographical region.
        /// </summary>
        public virtual System.Nullable<long> GetGeographicalRegionId()
        { 
            // Returns the raw stored id without a query, so callers that need only the key avoid
            // the lookup GeographicalRegion performs. Null means no region was stored in this
            // revision.
            return this._geographicalRegion;
        }
        
        public virtual bool DeleteProtectionDisabled
        {
            get
            {
                return this._deleteProtectionDisabled;
            }
        }
        
        public virtual System.Nullable<bool> GridPagingIsEnabled
        {
            get
            {
                return this._gridPagingIsEnabled;
            }
        }
        
        public virtual System.Nullable<long> GridPagingDefaultSize
        {
            get
            {
                return this._gridPagingDefaultSize;
            }
        }
        
        /// <summary>
        /// Gets an object containing all the user view groups that are owned by the Organization using entity revision cache as filter.
        /// </summary>
        /// <param name="entityRevisionCache">The entity revision cache to filter with.</param>
        /// <returns>An object containing the requested user view groups.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ViewGroupRevision> GetUserViewGroups(IEntityRevisionCache entityRevisionCache)
        {
            // The cache overloads always use this revision's context point. Only the cache
            // argument differs from the plain property, so a caller cannot pick another point
            // through them.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupRevision>(_session, "IElementRevision", "ViewGroupRevision", "ViewGroupId", "UserOrganization", "ViewGroupRevisionPointId", this._organizationId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets an object containing all the profile revisions that are owned by the Organization using entity revision cache as filter.
        /// </summary>
        /// <param name="entityRevisionCache">The entity revision cache to filter with.</param>
        /// <returns>An object containing the requested profile revisions.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ProfileRevision> GetProfiles(IEntityRevisionCache entityRevisionCache)
        {
            // Profiles through the cache, at this revision's context point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileRevision>(_session, "IElementRevision", "ProfileRevision", "ProfileId", "Organization", "ProfileRevisionPointId", this._organizationId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets an object containing the <see cref="GeographicalRegion"/> that belongs to this Organization using entity revision cache as filter.
        /// </summary>
        /// <param name="entityRevisionCache">The entity revision cache to filter with.</param>
        /// <returns>An object containing the requested geographical regions.</returns>
        public virtual GeographicalRegionRevision GetGeographicalRegion(IEntityRevisionCache entityRevisionCache)
        {
            // Region lookup through the cache; a null region id is passed as is.
            var revision = RevisionQueryService.GetInverseRelationshipRevision<GeographicalRegionRevision>(_session, "GeographicalRegionRevision", "GeographicalRegionRevision", "GeographicalRegionId", "GeographicalRegionRevisionPointId", _geographicalRegion, ContextRevisionPointId, entityRevisionCache);
            return revision;
        }

        /// <summary>
        /// Gets an object containing all the setting groups that are owned by the Organization using entity revision cache as filter.
        /// </summary>
        /// <param name="entityRevisionCache">The entity revision cache to filter with.</param>
        /// <returns>An object containing the requested setting groups.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<SettingGroupRevision> GetSettingGroups(IEntityRevisionCache entityRevisionCache)
        {
            // Setting groups through the cache, at the context point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "ParentAsOrganization", "SettingGroupRevisionPointId", this._organizationId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets an object containing all the unique id settings that are owned by the Organization using entity revision cache as filter.
        /// </summary>
        /// <param name="entityRevisionCache">The entity revision cache to filter with.</param>
        /// <returns>An object containing the requested unique id settings.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<UniqueIdSettingsRevision> GetUniqueIdSettings(IEntityRevisionCache entityRevisionCache)
        {
            // Unique id settings through the cache, at the context point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<UniqueIdSettingsRevision>(_session, "UniqueIdSettingsRevision", "UniqueIdSettingsRevision", "UniqueIdSettingsId", "ParentAsOrganization", "UniqueIdSettingsRevisionPointId", this._organizationId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets an object containing all the context stereo types that are owned by the Organization using entity revision cache as filter.
        /// </summary>
        /// <param name="entityRevisionCache">The entity revision cache to filter with.</param>
        /// <returns>An object containing the requested context stereo types.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<IStereoTypeRevision> GetContextStereoTypes(IEntityRevisionCache entityRevisionCache)
        {
            // Stereotypes through the cache, at the context point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "ParentAsOrganization", "IStereoTypeRevisionPointId", this._organizationId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets an object containing the objectif task configuration revisions that belongs to this Organization using entity revision cache as filter.
        /// </summary>
        /// <param name="entityRevisionCache">The entity revision cache to filter with.</param>
        /// <returns>An object containing the requested objectif task configuration revisions.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ObjectifTaskConfigurationRevision> GetObjectifTaskConfigurations(IEntityRevisionCache entityRevisionCache)
        {
            // Task configurations through the cache, at the context point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ObjectifTaskConfigurationRevision>(_session, "ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationId", "Organization", "ObjectifTaskConfigurationRevisionPointId", this._organizationId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets an object containing the stereotype settings revisions that belongs to this Organization using entity revision cache as filter.
        /// </summary>
        /// <param name="entityRevisionCache">The entity revision cache to filter with.</param>
        /// <returns>An object containing the requested stereotypeSettings revisions.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<StereotypeSettingsRevision> GetStereotypeSettings(IEntityRevisionCache entityRevisionCache)
        {
            // Stereotype settings through the cache, at the context point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeSettingsRevision>(_session, "StereotypeSettingsRevision", "StereotypeSettingsRevision", "StereotypeSettingsId", "Organization", "StereotypeSettingsRevisionPointId", this._organizationId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Retrieves the context element configuration revision
        /// </summary>
        public virtual ContextElementConfigurationRevision OrganizationConfiguration
        {
            get
            {
                // A single configuration is expected per organization, so the single-result form
                // of the lookup is used.
                ContextElementConfigurationRevision revision = RevisionQueryService.GetOwnerPersistenRelationshipRevision<ContextElementConfigurationRevision>(this._session, "ContextElementConfigurationRevision", "ContextElementConfigurationRevision", "ContextElementConfigurationId", "Organization", "ContextElementConfigurationRevisionPointId", this._organizationId, ContextRevisionPointId);
                return revision;
            }
        }
        
        /// <summary>
        /// Retrieves the context element configuration revision for this organization revision and the specified revision point
        /// </summary>
        public virtual ContextElementConfigurationRevision GetOrganizationConfiguration(long contextRevisionPointId)
        {
            // Same configuration lookup as OrganizationConfiguration, at the given point.
            ContextElementConfigurationRevision revision = RevisionQueryService.GetOwnerPersistenRelationshipRevision<ContextElementConfigurationRevision>(_session, "ContextElementConfigurationRevision", "ContextElementConfigurationRevision", "ContextElementConfigurationId", "Organization", "ContextElementConfigurationRevisionPointId", this._organizationId, contextRevisionPointId);
            return revision;
        }
        
        /// <summary>
        /// Retrieves the context element configuration revision for this organization revision using entity revision cache as filter.
        /// </summary>
        public virtual ContextElementConfigurationRevision GetOrganizationConfiguration(IEntityRevisionCache entityRevisionCache)
        {
            // Cache variant; it uses the context point, not a caller-supplied one.
            ContextElementConfigurationRevision revision = RevisionQueryService.GetOwnerPersistenRelationshipRevision<ContextElementConfigurationRevision>(_session, "ContextElementConfigurationRevision", "ContextElementConfigurationRevision", "ContextElementConfigurationId", "Organization", "ContextElementConfigurationRevisionPointId", _organizationId, ContextRevisionPointId, entityRevisionCache);
            return revision;
        }

        public virtual bool IsMigratedFromOtherSystem
        {
            get
            {
                return this._isMigratedFromOtherSystem;
            }
        }
        
        public virtual System.Guid MigrationGuid
        {
            get
            {
                return this._migrationGuid;
            }
        }
    }
}
