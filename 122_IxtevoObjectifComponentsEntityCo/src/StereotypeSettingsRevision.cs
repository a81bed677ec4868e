using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Class StereotypeSettingsRevision defines a revisioned version of the StereotypeSettings revisioned entity type.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(StereotypeSettings))]
    public class StereotypeSettingsRevision : NHibernate.Classic.ILifecycle, IRevision
    {
        /// <summary>
        /// The fields below are assigned by the NHibernate mapping and exposed read-only, apart
        /// from DeletedRevisionStub, which also has a setter.
        /// </summary>
        private long _id;

        private long _stereotypeSettingsId;

        private long _version;

        private long _entityVersion;

        private EntityRevisionKind _revisionKind;

        private System.Guid _cuid;           

        private bool _deletedRevisionStub;
        
        private System.Guid _uuid;
        
        private bool _stub;
        
        private long _stereotypeSettingsRevisionPointId;
        
        private System.Guid _ouid;
        
        /// <summary>
        /// Gets the entity identifier. The value will be unique only within the 
        /// context of the original entity instance.
        /// </summary>
        public virtual long Id { get { return _id; } }
        
        /// <summary>
        /// Gets the entity identifier. 
        /// </summary>
        public virtual long StereotypeSettingsId { get { return _stereotypeSettingsId; } }


        /// <summary>
        /// Gets the revision number of the entity.
        /// </summary>
        public virtual long Version { get { return _version; } }
        


        /// <summary>
        /// Gets the entity version.
        /// </summary>
        public virtual long EntityVersion { get { return _entityVersion; ; } }

        
        /// <summary>
        /// Gets the revision kind, determines whether an entity revision was inserted, updated or deleted.
        /// </summary>
        public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } }

        /// <summary>
        /// Gets or sets the processing revision point for revision navigation preservation.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; } 
        
        /// <summary>
        /// Gets the original entity identifier.
        /// </summary>
        public virtual long OriginalId
        {
            get { return this.StereotypeSettingsId; }
        }
        
        /// <summary>
        /// Gets the common object universal identifier, a unique identifier of
        /// an adopted object.
        /// </summary>
        public virtual System.Guid Cuid { get { return _cuid; } }
 
        
        /// <summary>
        /// Gets or sets an indication the revision is represented by the 
        /// DeletedRevisionStub class instance, which contains the revision history for the 
        /// deleted revisioned entity instance.
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get
            {
                return _deletedRevisionStub;
            }
            set
            {
                _deletedRevisionStub = value;
            } 
        }


        /// <summary>
        /// Gets the universal identifier.
        /// </summary>
        public virtual System.Guid Uuid { get { return _uuid; } }
        
        /// <summary>
        /// Gets the revision point identifier of the revisioned entity.
        /// </summary>
        public virtual long StereotypeSettingsRevisionPointId { get { return _stereotypeSettingsRevisionPointId; } }
        
        /// <summary>
        /// Gets an indication if it is a stub.
        /// </summary>
        public virtual bool Stub { get { return _stub; } }
        
        /// <summary>
        /// Gets the object universal identifier.
        /// </summary>
        public virtual System.Guid Ouid { get { return _ouid; } }
        
        /// <summary>
        /// Gets the revision identifier of the revision.
        /// </summary>
        public virtual long RevisionPointId
        {
            get { return this.StereotypeSettingsRevisionPointId; }
        }

       
        /// <summary>
        /// Nullable because a revision may carry no Color value.
        /// </summary>
        private System.Nullable<long> _color;

        /// <summary>
        /// Gets the Color value of the entity revision.
        /// </summary>
        public virtual System.Nullable<long> Color { get { return _color; } }


        /// <summary>
        /// Represents the StereoType entity revision of current entity revision instance.
        /// </summary>
        public virtual IStereoTypeRevision  StereoType 
        {
            get
            {
                // The StereoType revision is resolved from the stored _stereoType id at
                // ContextRevisionPointId, not at this row's own revision point. Changing
                // ContextRevisionPointId therefore changes which related revision is returned.
                return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision >(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, this.ContextRevisionPointId);
            }
        }
         
        /// <summary>
        /// Gets a revision specific StereoType entity revision of the current entity revision.
        /// </summary>
        /// <param name="entityRevisionCache">The cache to store and provide revisions in the context of a conversion action.</param>
        public virtual IStereoTypeRevision GetStereoType(IEntityRevisionCache entityRevisionCache)
        {
            // Same lookup as the StereoType property, but revisions are stored in and provided by
            // the given cache during a conversion action.
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, this.ContextRevisionPointId, entityRevisionCache);
        }

        
        /// <summary>
        /// Represents the StereoType entity revision of current entity revision instance.
        /// </summary>
        public virtual IStereoTypeRevision GetStereoType(long contextRevisionPointId)
        {
            // Lets the caller choose the revision point explicitly, bypassing
            // ContextRevisionPointId.
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, contextRevisionPointId);
        }    
       
        
        /// <summary>
        /// Represents the DescriptionTemplates entity revisions of current entity revision instance.
        /// </summary>
        public virtual ReadOnlyCollection<StereotypeDescriptionTemplateRevision> DescriptionTemplates
        {
            get
            {
                // Child template revisions are found by this settings' original Id
                // (_stereotypeSettingsId), not by the revision row Id, and are taken at
                // ContextRevisionPointId. Each call queries again.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeDescriptionTemplateRevision>(_session, "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateId", "StereotypeSettings", "StereotypeDescriptionTemplateRevisionPointId", _stereotypeSettingsId, this.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Gets a collection of revision specific StereotypeDescriptionTemplate entity revisions of the current entity revision.
        /// </summary>
        /// <param name="entityRevisionCache">The cache to store and provide revisions in the context of a conversion action.</param>
        public virtual ReadOnlyCollection<StereotypeDescriptionTemplateRevision> GetDescriptionTemplates(IEntityRevisionCache entityRevisionCache)
        {
            // Cache-backed variant of DescriptionTemplates, for conversion actions.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeDescriptionTemplateRevision>(_session, "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateId", "StereotypeSettings", "StereotypeDescriptionTemplateRevisionPointId", _stereotypeSettingsId, this.ContextRevisionPointId, entityRevisionCache);
        }

        
        /// <summary>
        /// Represents a collection of revision specific StereotypeDescriptionTemplate entity revisions of the current entity revision.
        /// </summary>
        /// <param name="contextRevisionPointId">The context revision point identifier.</param>
        public virtual ReadOnlyCollection<StereotypeDescriptionTemplateRevision> GetDescriptionTemplates(long contextRevisionPointId)
        {
            // Same lookup at an explicit revision point instead of ContextRevisionPointId.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereotypeDescriptionTemplateRevision>(_session, "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateId", "StereotypeSettings", "StereotypeDescriptionTemplateRevisionPointId", _stereotypeSettingsId, contextRevisionPointId);
        }    
       
        
        /// <summary>
        /// Represents the Organization entity revision of current entity revision instance.
        /// </summary>
        public virtual OrganizationRevision  Organization 
        {
            get
            {
                // _organization is nullable, so the lookup is given an id that may be absent.
                return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision >(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _organization, this.ContextRevisionPointId);
            }
        }
         
        /// <summary>
        /// Gets a revision specific Organization entity revision of the current entity revision.
        /// </summary>
        /// <param name="entityRevisionCache">The cache to store and provide revisions in the context of a conversion action.</param>
        public virtual OrganizationRevision GetOrganization(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _organization, this.ContextRevisionPointId, entityRevisionCache);
        }

        
        /// <summary>
        /// Represents the Organization entity revision of current entity revision instance.
        /// </summary>
        public virtual OrganizationRevision GetOrganization(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _organization, contextRevisionPointId);
        }    
       
        
        /// <summary>
        /// Represents the Project entity revision of current entity revision instance.
        /// </summary>
        public virtual ProjectRevision  Project 
        {
            get
            {
                // _project is nullable as well and is resolved at ContextRevisionPointId like
                // Organization.
                return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision >(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, this.ContextRevisionPointId);
            }
        }
         
        /// <summary>
        /// Gets a revision specific Project entity revision of the current entity revision.
        /// </summary>
        /// <param name="entityRevisionCache">The cache to store and provide revisions in the context of a conversion action.</param>
        public virtual ProjectRevision GetProject(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, this.ContextRevisionPointId, entityRevisionCache);
        }

        
        /// <summary>
        /// Represents the Project entity revision of current entity revision instance.
        /// </summary>
        public virtual ProjectRevision GetProject(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, contextRevisionPointId);
        }    
       
        /// <summary>
        /// These foreign key ids and the session are filled by NHibernate. The relationship getters
        /// above depend on _session, which is set in OnLoad.
        /// </summary>
        protected long _stereoType;
        protected long? _organization;
        protected long? _project;
        protected NHibernate.ISession _session;

        /// <summary>
        /// Provides entity revision equality by comparing the type and the identifiers.
        /// </summary>
        /// <param name="obj">The other entity revision instance.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            StereotypeSettingsRevision other = obj as StereotypeSettingsRevision;
            if (other == null)
            {
                return false;
            }
            // Equality uses only the revision row Id. Two revisions of the same entity at
            // different points have different Ids and so are not equal.
            return this.Id == other.Id;
        }
        
        /// <summary>
        /// Defines equality logic overridden by Equals.
        /// </summary>
        public static bool operator==(StereotypeSettingsRevision item1, StereotypeSettingsRevision item2)
        {
             // The cast to object avoids recursing into this operator. Two null references compare
             // equal.
             if ((object)item1 == null)
             {
                 return (object)item2 == null;
             }
             return item1.Equals(item2);
        }
        
        /// <summary>
        /// Defines inequality logic overridden by Equals.
        /// </summary>
        public static bool operator !=(StereotypeSettingsRevision item1, StereotypeSettingsRevision item2)
        {
            return !(item1 == item2);
        }
        
        /// <summary>
        /// Returns a hash code for the entity revision.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // The type name is part of the hashed string so that revisions of different types
            // sharing an Id tend to hash apart. Example: "…StereotypeSettingsRevision|42". The
            // result is consistent with Equals, which also uses only Id.
            string hash = typeof(StereotypeSettingsRevision).ToString() + "|" + this.Id.ToString();
            return hash.GetHashCode();
        }
        
        /// <summary>
        /// Stores NHibernate session.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            // NHibernate hands the loading session to the entity here. Keeping it lets the lazy
            // relationship getters run queries later.
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // A freshly loaded revision navigates its relationships at its own revision point
            // until a caller sets ContextRevisionPointId.
            this.ContextRevisionPointId = _stereotypeSettingsRevisionPointId;
        }
        
        /// <summary>
        /// Allows an entity to veto (prevent) saving in entity revision use case.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Without a RiaSession there is no operation mode to check, so saving is always
            // vetoed.
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }

            // The mask test allows the save whenever the EntityRevision_Insert flag is set, even
            // if other mode flags are set too.
            if ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == RiaSessionMode.AllowRevisionAdd)
            {
                return NHibernate.Classic.LifecycleVeto.NoVeto;
            }
                
            return NHibernate.Classic.LifecycleVeto.Veto;   
        }
        
        /// <summary>
        /// Allows an entity to veto (prevent) updating in entity revision use case.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Updates are vetoed when no RiaSession is attached.
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }

            // An update is allowed only when the mode contains the EntityRevision_Update flag.
            if ((riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == RiaSessionMode.AllowRevisionUpdate)
            {
                return NHibernate.Classic.LifecycleVeto.NoVeto;
            }

            return NHibernate.Classic.LifecycleVeto.Veto;   
        }
        
        /// <summary>
        /// Allows an entity to veto (prevent) deleting in entity revision use case.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Deletes are vetoed when no RiaSession is attached.
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }

            // A delete is allowed only when the mode contains the EntityRevision_Delete flag.
            if ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == RiaSessionMode.AllowRevisionDelete)
            {
                return NHibernate.Classic.LifecycleVeto.NoVeto;
            }
                
            return NHibernate.Classic.LifecycleVeto.Veto;   
        }
        
        /// <summary>
        /// Gets the identifier of StereoType
        /// </summary>
        public virtual long? GetStereoTypeId()
        {
            // _stereoType is a non-nullable long, so the returned value is never null even though
            // the return type allows it.
            return _stereoType;
        }

        /// <summary>
        /// Gets the identifier of Organization
        /// </summary>
        public virtual long? GetOrganizationId()
        {
            return _organization;
        }

        /// <summary>
        /// Gets the identifier of Project
        /// </summary>
        public virtual long? GetProjectId()
        {
            return _project;
        }

    }
}
