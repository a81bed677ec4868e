/*
 * Holds one revision of a profile as a read-only snapshot. Its ids and flags sit in private fields
 * behind getters, and its related rows are fetched on demand from RevisionQueryService using the
 * session, the _owner key and the ContextRevisionPointId inherited from IElementRevision. Three
 * kinds of lookup are used. Owner-mapping queries serve the user, group and project relationship
 * collections; they drop Delete revisions and stamp the context point onto each result.
 * Owner-persistent queries serve stereotypes, property types and components, and their results are
 * returned as the service gives them. Inverse lookups serve the package, project and organization.
 * Each relationship has a property bound to ContextRevisionPointId and a Get method taking the
 * point explicitly. The project, the organization and the three owner-persistent collections also
 * have IEntityRevisionCache overloads.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;



namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The attribute links this revision class to the Profile entity type.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Profile))]
    public class ProfileRevision : IElementRevision
    {
        /// <summary>
        /// Revision point id of this row, returned by ProfileRevisionPointId; it is a separate
        /// member from the inherited ContextRevisionPointId that the relationship queries use.
        /// </summary>
        private long _profileRevisionPointId;
    
        /// <summary>
        /// Key of the profile. Every collection query in this class passes it as the owner value;
        /// the Package lookup uses the inherited _owner instead.
        /// </summary>
        private long _profileId;
    
        /// <summary>
        /// IsPrivate, IsGlobal and IsBuildIn are stored flags that the getters return as they are;
        /// nothing in this class derives or checks them.
        /// </summary>
        private bool _isPrivate;
    
        private bool _isGlobal;
        protected long _package;
        /// <summary>
        /// Nullable project key, passed unchanged to every project lookup. GetProjectId returns it
        /// without a service call, so a caller can test for a missing project without a query.
        /// </summary>
        protected System.Nullable<long> _project;
        private bool _isBuildIn;
        /// <summary>
        /// Nullable organization key, used the same way as _project: it is passed to the
        /// organization lookups and returned directly by GetOrganizationId.
        /// </summary>
        protected System.Nullable<long> _organization;
        /// <summary>
        /// Leaves every field declared here at its default: 0 for the ids, false for the flags and
        /// null for the nullable keys.
        /// </summary>
        public ProfileRevision()
        {
        }
    
        /// <summary>
        /// Gets the profileRevisionPointId property.
        /// </summary>
    
        public virtual long ProfileRevisionPointId
        {
            get
            {
				return _profileRevisionPointId;
            }
        }

        /// <summary>
        /// Gets the profileId property.
        /// </summary>
    
        public virtual long ProfileId
        {
            get
            {
				return _profileId;
            }
        }

        /// <summary>
        /// Gets the collection of all the revisions of relationships with type ProjectUserProfileRshp and this element belonging to this relationship was on the client sise.
        /// </summary>        
		[SubsetsAttribute(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<ProjectUserProfileRshpRevision> ProjectUserProfileRshps
        {
            get
            {
                // Queries ProjectUserProfileRshpRevision rows, naming its id and revision-point
                // columns, with the relationship name "ServerElement", this profile's id as the
                // owner value, and this object's ContextRevisionPointId.
                IList<ProjectUserProfileRshpRevision> revisions =
                    RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectUserProfileRshpRevision>(_session, "ProjectUserProfileRshpRevision",
                        "ProjectUserProfileRshpId", "ProjectUserProfileRshpRevisionPointId", "ServerElement", this._profileId, this.ContextRevisionPointId);
    
                // A new list collects the kept revisions, so the service's own list is only read,
                // and the caller receives a read-only wrapper.
                IList<ProjectUserProfileRshpRevision> filteredRevisions = new List<ProjectUserProfileRshpRevision>();

                // Revisions of kind Delete are skipped. For example, four returned revisions with
                // two Deletes yield a collection of two.
                foreach (ProjectUserProfileRshpRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
					// Stamping this object's context point onto each kept revision makes that
					// revision's own relationship properties resolve at the same point.
					revision.ContextRevisionPointId=this.ContextRevisionPointId;

                    filteredRevisions.Add(revision);
                }
    
                return new ReadOnlyCollection<ProjectUserProfileRshpRevision>(filteredRevisions);
            }    
        }
		
        /// <summary>
        /// Gets the collection of all the revisions of relationships with type ProjectGroupProfileRshp and this element belonging to this relationship was on the client sise.
        /// </summary>        
		[SubsetsAttribute(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<ProjectGroupProfileRshpRevision> ProjectGroupProfileRshps
        {
            get
            {
                // Same filtering and stamping as ProjectUserProfileRshps, applied to
                // ProjectGroupProfileRshpRevision rows under the "ServerElement" relationship
                // name.
                IList<ProjectGroupProfileRshpRevision> revisions =
                    RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectGroupProfileRshpRevision>(_session, "ProjectGroupProfileRshpRevision",
                        "ProjectGroupProfileRshpId", "ProjectGroupProfileRshpRevisionPointId", "ServerElement", this._profileId, this.ContextRevisionPointId);
    
                IList<ProjectGroupProfileRshpRevision> filteredRevisions = new List<ProjectGroupProfileRshpRevision>();

                foreach (ProjectGroupProfileRshpRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
					revision.ContextRevisionPointId=this.ContextRevisionPointId;

                    filteredRevisions.Add(revision);
                }
    
                return new ReadOnlyCollection<ProjectGroupProfileRshpRevision>(filteredRevisions);
            }    
        }
		
        /// <summary>
        /// Gets the collection of all the revisions of relationships with type ProfileStereoType and this element belonging to this relationship was on the server sise.
        /// </summary>        
		
        public virtual ReadOnlyCollection<ProfileStereoTypeRevision> ProfileStereoTypes
        {
            get
            {
				
				
				// Unlike the mapping collections, this uses
				// GetOwnerPersistenRelationshipRevisions, which already returns a
				// ReadOnlyCollection, with the relationship name "Profile". No Delete filtering or
				// context stamping happens in this class, so the caller gets whatever the service
				// returns.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileStereoTypeRevision>(_session, "ProfileStereoTypeRevision",
                    "ProfileStereoTypeRevision","ProfileStereoTypeId","Profile",
                        "ProfileStereoTypeRevisionPointId", this._profileId, this.ContextRevisionPointId);
			}    
        }

        /// <summary>
        /// Gets the isPrivate property.
        /// </summary>
    
        public virtual bool IsPrivate
        {
            get
            {
				return _isPrivate;
            }
        }

        /// <summary>
        /// Gets the isGlobal property.
        /// </summary>
    
        public virtual bool IsGlobal
        {
            get
            {
				return _isGlobal;
            }
        }

        /// <summary>
        /// Gets the collection of all the revisions of relationships with type ProfilePropertyType and this element belonging to this relationship was on the server sise.
        /// </summary>        
		
        public virtual ReadOnlyCollection<ProfilePropertyTypeRevision> ProfilePropertyTypes
        {
            get
            {
				
				
				// Same owner-persistent query as ProfileStereoTypes, with the
				// ProfilePropertyTypeRevision type and column names.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfilePropertyTypeRevision>(_session, "ProfilePropertyTypeRevision",
                    "ProfilePropertyTypeRevision","ProfilePropertyTypeId","Profile",
                        "ProfilePropertyTypeRevisionPointId", this._profileId, this.ContextRevisionPointId);
			}    
        }

        /// <summary>
        /// Explicit-point form of ProfileStereoTypes; only the revision point passed to the service
        /// differs.
        /// </summary>
        public virtual ReadOnlyCollection<ProfileStereoTypeRevision> GetProfileStereoTypes(long contextRevisionPointId)
        {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileStereoTypeRevision>(_session, "ProfileStereoTypeRevision",
                    "ProfileStereoTypeRevision","ProfileStereoTypeId","Profile",
                        "ProfileStereoTypeRevisionPointId", this._profileId, contextRevisionPointId);
        }
    
        /// <summary>
        /// Explicit-point form of ProfilePropertyTypes, passing contextRevisionPointId straight to
        /// the service.
        /// </summary>
        public virtual ReadOnlyCollection<ProfilePropertyTypeRevision> GetProfilePropertyTypes(long contextRevisionPointId)
        {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfilePropertyTypeRevision>(_session, "ProfilePropertyTypeRevision",
                    "ProfilePropertyTypeRevision","ProfilePropertyTypeId","Profile",
                        "ProfilePropertyTypeRevisionPointId", this._profileId, contextRevisionPointId);
        }
    
        /// <summary>
        /// Gets the collection of all the revisions of relationships with type ProfileComponent and this element belonging to this relationship was on the server sise.
        /// </summary>        
		
        public virtual ReadOnlyCollection<ProfileComponentRevision> ProfileComponents
        {
            get
            {
				
				
				// Same owner-persistent query under the "Profile" relationship name, with the
				// ProfileComponentRevision type and column names.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileComponentRevision>(_session, "ProfileComponentRevision",
                    "ProfileComponentRevision","ProfileComponentId","Profile",
                        "ProfileComponentRevisionPointId", this._profileId, this.ContextRevisionPointId);
			}    
        }

        /// <summary>
        /// Explicit-point form of ProfileComponents.
        /// </summary>
        public virtual ReadOnlyCollection<ProfileComponentRevision> GetProfileComponents(long contextRevisionPointId)
        {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileComponentRevision>(_session, "ProfileComponentRevision",
                    "ProfileComponentRevision","ProfileComponentId","Profile",
                        "ProfileComponentRevisionPointId", this._profileId, contextRevisionPointId);
        }
		
        /// <summary>
        /// Gets the Package on the server sise.
        /// </summary>        
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get
            {
				// Resolves the package from the inherited _owner key, not from the _package field,
				// using the IPackageRevision type and its id and revision-point columns.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision",
                    "IPackageId","IPackageRevisionPointId",_owner,
                        this.ContextRevisionPointId);
			}
        }

        /// <summary>
        /// Same package lookup at an explicit revision point.
        /// </summary>
        public virtual IPackageRevision GetPackage(long contextRevisionPointId)
        {
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision",
                    "IPackageId","IPackageRevisionPointId",_owner,
                        contextRevisionPointId);
        }
		
        /// <summary>
        /// Gets the Project on the client sise.        /// </summary>        
		public virtual ProjectRevision Project
        {
            get
            {
				// Resolves the project from _project under the "IElementRevision" type name and
				// the ProjectRevision id and revision-point columns. This class does not check
				// _project for null before the call.
				return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision",
                    "ProjectRevision","ProjectId","ProjectRevisionPointId",_project,
                        this.ContextRevisionPointId);
			}
        }

        /// <summary>
        /// Explicit-point form of Project. Passing a long selects this overload rather than the
        /// cache overload.
        /// </summary>
        public virtual ProjectRevision GetProject(long contextRevisionPointId)
        {
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision",
                    "ProjectRevision","ProjectId","ProjectRevisionPointId",_project,
                        contextRevisionPointId);
        }

        /// <summary>
        /// Gets the isBuildIn property.
        /// </summary>
    
        public virtual bool IsBuildIn
        {
            get
            {
				return _isBuildIn;
            }
        }
		
        /// <summary>
        /// Gets the Organization on the client sise.        /// </summary>        
		public virtual OrganizationRevision Organization
        {
            get
            {
				// Resolves the organization from _organization the same way Project resolves
				// _project, with no null check on the key here.
				return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision",
                    "OrganizationRevision","OrganizationId","OrganizationRevisionPointId",_organization,
                        this.ContextRevisionPointId);
			}
        }

        /// <summary>
        /// Explicit-point form of Organization.
        /// </summary>
        public virtual OrganizationRevision GetOrganization(long contextRevisionPointId)
        {
			return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision",
                    "OrganizationRevision","OrganizationId","OrganizationRevisionPointId",_organization,
                        contextRevisionPointId);
        }

        /// <summary>
        /// Gets the collection of all the revisions of relationships with type ProjectUserProfileRshp and this element belonging to this relationship was on the client sise.
        /// </summary>        
		public virtual ReadOnlyCollection<ProjectUserProfileRshpRevision> GetProjectUserProfileRshps(long contextRevisionPointId)
        {
            // Explicit-point form of ProjectUserProfileRshps: queries at contextRevisionPointId
            // and stamps that value, not ContextRevisionPointId, onto each kept revision.
            IList<ProjectUserProfileRshpRevision> revisions =
                RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectUserProfileRshpRevision>(_session, "ProjectUserProfileRshpRevision",
                    "ProjectUserProfileRshpId", "ProjectUserProfileRshpRevisionPointId", "ServerElement", this._profileId, contextRevisionPointId);
    
            IList<ProjectUserProfileRshpRevision> filteredRevisions = new List<ProjectUserProfileRshpRevision>();

            // The Delete filter is the same as in the property, so both forms differ only in which
            // revision point is queried and stamped.
            foreach (ProjectUserProfileRshpRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
				revision.ContextRevisionPointId=contextRevisionPointId;

                filteredRevisions.Add(revision);
            }
    
            return new ReadOnlyCollection<ProjectUserProfileRshpRevision>(filteredRevisions);
            
        }
		
        /// <summary>
        /// Gets the collection of all the revisions of relationships with type ProjectGroupProfileRshp and this element belonging to this relationship was on the client sise.
        /// </summary>        
		public virtual ReadOnlyCollection<ProjectGroupProfileRshpRevision> GetProjectGroupProfileRshps(long contextRevisionPointId)
        {
            // Explicit-point form of ProjectGroupProfileRshps, filtering out Delete revisions and
            // stamping the passed point onto each result.
            IList<ProjectGroupProfileRshpRevision> revisions =
                RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectGroupProfileRshpRevision>(_session, "ProjectGroupProfileRshpRevision",
                    "ProjectGroupProfileRshpId", "ProjectGroupProfileRshpRevisionPointId", "ServerElement", this._profileId, contextRevisionPointId);
    
            IList<ProjectGroupProfileRshpRevision> filteredRevisions = new List<ProjectGroupProfileRshpRevision>();

            foreach (ProjectGroupProfileRshpRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
				revision.ContextRevisionPointId=contextRevisionPointId;

                filteredRevisions.Add(revision);
            }
    
            return new ReadOnlyCollection<ProjectGroupProfileRshpRevision>(filteredRevisions);
            
        }
		
        /// <summary>
        /// Gets the collection of all the revisions of relationships with type UserProfileRshp and this element belonging to this relationship was on the client sise.
        /// </summary>        
		[SubsetsAttribute(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<UserProfileRshpRevision> UserProfileRshps
        {
            get
            {
                // Queries UserProfileRshpRevision rows under the "ServerElement" relationship
                // name, with this profile's id as the owner value, at ContextRevisionPointId.
                IList<UserProfileRshpRevision> revisions =
                    RevisionQueryService.GetOwnerMappingRelationshipRevisions<UserProfileRshpRevision>(_session, "UserProfileRshpRevision",
                        "UserProfileRshpId", "UserProfileRshpRevisionPointId", "ServerElement", this._profileId, this.ContextRevisionPointId);
    
                IList<UserProfileRshpRevision> filteredRevisions = new List<UserProfileRshpRevision>();

                // Delete revisions are dropped and each kept revision gets this object's context
                // point, as in the other mapping collections.
                foreach (UserProfileRshpRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
					revision.ContextRevisionPointId=this.ContextRevisionPointId;

                    filteredRevisions.Add(revision);
                }
    
                return new ReadOnlyCollection<UserProfileRshpRevision>(filteredRevisions);
            }    
        }
		
        /// <summary>
        /// Explicit-point form of UserProfileRshps. This object's own ContextRevisionPointId is
        /// neither read nor changed here.
        /// </summary>
        public virtual ReadOnlyCollection<UserProfileRshpRevision> GetUserProfileRshps(long contextRevisionPointId)
        {
            IList<UserProfileRshpRevision> revisions =
                RevisionQueryService.GetOwnerMappingRelationshipRevisions<UserProfileRshpRevision>(_session, "UserProfileRshpRevision",
                    "UserProfileRshpId", "UserProfileRshpRevisionPointId", "ServerElement", this._profileId, contextRevisionPointId);
    
            IList<UserProfileRshpRevision> filteredRevisions = new List<UserProfileRshpRevision>();

            foreach (UserProfileRshpRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
				revision.ContextRevisionPointId=contextRevisionPointId;

                filteredRevisions.Add(revision);
            }
    
            return new ReadOnlyCollection<UserProfileRshpRevision>(filteredRevisions);
            
        }
		
        /// <summary>
        /// Returns the raw project key, which may be null, without querying the service.
        /// </summary>
        public virtual System.Nullable<long> GetProjectId()
        {
            return _project;
        }
        /// <summary>
        /// Returns the raw organization key, which may be null, without querying the service.
        /// </summary>
        public virtual System.Nullable<long> GetOrganizationId()
        {
            return _organization;
        }
        /// <summary>
        /// Cache overload of GetProject: the same query, still at this object's
        /// ContextRevisionPointId, with the cache handed to the service. Since null converts to
        /// IEntityRevisionCache but not to long, GetProject(null) binds here.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision GetProject(IEntityRevisionCache entityRevisionCache)
        {
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision",
                    "ProjectRevision","ProjectId","ProjectRevisionPointId",_project,
                        this.ContextRevisionPointId, entityRevisionCache);
        }
        /// <summary>
        /// Cache overload of GetOrganization. It queries at ContextRevisionPointId, not at an
        /// explicit point, and passes the cache through.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.OrganizationRevision GetOrganization(IEntityRevisionCache entityRevisionCache)
        {
			return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision",
                    "OrganizationRevision","OrganizationId","OrganizationRevisionPointId",_organization,
                        this.ContextRevisionPointId, entityRevisionCache);
        }
        /// <summary>
        /// Cache overload of GetProfileStereoTypes: the same owner-persistent query at
        /// ContextRevisionPointId, with the cache as an extra argument.
        /// </summary>
        public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProfileStereoTypeRevision> GetProfileStereoTypes(IEntityRevisionCache entityRevisionCache)
        {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileStereoTypeRevision>(_session, "ProfileStereoTypeRevision",
                    "ProfileStereoTypeRevision","ProfileStereoTypeId","Profile",
                        "ProfileStereoTypeRevisionPointId", this._profileId, this.ContextRevisionPointId, entityRevisionCache);
        }
        /// <summary>
        /// Cache overload of GetProfilePropertyTypes, querying at ContextRevisionPointId with the
        /// cache passed through.
        /// </summary>
        public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProfilePropertyTypeRevision> GetProfilePropertyTypes(IEntityRevisionCache entityRevisionCache)
        {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfilePropertyTypeRevision>(_session, "ProfilePropertyTypeRevision",
                    "ProfilePropertyTypeRevision","ProfilePropertyTypeId","Profile",
                        "ProfilePropertyTypeRevisionPointId", this._profileId, this.ContextRevisionPointId, entityRevisionCache);
        }
        /// <summary>
        /// Cache overload of GetProfileComponents, querying at ContextRevisionPointId with the
        /// cache passed through.
        /// </summary>
        public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProfileComponentRevision> GetProfileComponents(IEntityRevisionCache entityRevisionCache)
        {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileComponentRevision>(_session, "ProfileComponentRevision",
                    "ProfileComponentRevision","ProfileComponentId","Profile",
                        "ProfileComponentRevisionPointId", this._profileId, this.ContextRevisionPointId, entityRevisionCache);
        }
		
    }
}
