using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Class StereotypeDescriptionTemplateRevision defines a revisioned version of the StereotypeDescriptionTemplate revisioned entity type.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(StereotypeDescriptionTemplate))]
    public class StereotypeDescriptionTemplateRevision : NHibernate.Classic.ILifecycle, IRevision
    {
        private long _id;

        private long _stereotypeDescriptionTemplateId;

        private long _version;

        private long _entityVersion;

        private EntityRevisionKind _revisionKind;

        private bool _deletedRevisionStub;
        
        private System.Guid _uuid;
        
        private System.Guid _cuid;

        private bool _stub;
        
        private long _stereotypeDescriptionTemplateRevisionPointId;

        private System.Guid _ouid;

        /// <summary>
        /// Gets the entity identifier. The value will be unique only within the 
        /// context of the original entity instance.
        /// </summary>
        public virtual long Id { get { return _id; } }
        
        /// <summary>
        /// Gets the entity identifier. 
        /// </summary>
        public virtual long StereotypeDescriptionTemplateId { get { return _stereotypeDescriptionTemplateId; } }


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
            get { return this.StereotypeDescriptionTemplateId; }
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
        /// Gets an indication if it is a stub.
        /// </summary>
        public virtual bool Stub { get { return _stub; } }
        
        /// <summary>
        /// Gets the revision point identifier of the revisioned entity.
        /// </summary>
        public virtual long StereotypeDescriptionTemplateRevisionPointId { get { return _stereotypeDescriptionTemplateRevisionPointId; } }
        
        /// <summary>
        /// Gets the object universal identifier.
        /// </summary>
        public virtual System.Guid Ouid { get { return _ouid; } }
        
        /// <summary>
        /// Gets the revision identifier of the revision.
        /// </summary>
        public virtual long RevisionPointId
        {
            get { return this.StereotypeDescriptionTemplateRevisionPointId; }
        }

       
        /// <summary>
        /// Represents the DescriptionDocumentTemplate entity revision of current entity revision instance.
        /// </summary>
        public virtual DocumentTemplateRevision  DescriptionDocumentTemplate 
        {
            get
            {
                // The document template revision is resolved from _descriptionDocumentTemplate at
                // ContextRevisionPointId. Setting that property changes the result.
                return RevisionQueryService.GetInverseRelationshipRevision<DocumentTemplateRevision >(_session, "IElementRevision", "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", _descriptionDocumentTemplate, this.ContextRevisionPointId);
            }
        }
         
        /// <summary>
        /// Gets a revision specific DescriptionDocumentTemplate entity revision of the current entity revision.
        /// </summary>
        /// <param name="entityRevisionCache">The cache to store and provide revisions in the context of a conversion action.</param>
        public virtual DocumentTemplateRevision GetDescriptionDocumentTemplate(IEntityRevisionCache entityRevisionCache)
        {
            // Cache-backed variant for conversion actions.
            return RevisionQueryService.GetInverseRelationshipRevision<DocumentTemplateRevision>(_session, "IElementRevision", "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", _descriptionDocumentTemplate, this.ContextRevisionPointId, entityRevisionCache);
        }

        
        /// <summary>
        /// Represents the DescriptionDocumentTemplate entity revision of current entity revision instance.
        /// </summary>
        public virtual DocumentTemplateRevision GetDescriptionDocumentTemplate(long contextRevisionPointId)
        {
            // Same lookup at an explicitly given revision point.
            return RevisionQueryService.GetInverseRelationshipRevision<DocumentTemplateRevision>(_session, "IElementRevision", "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", _descriptionDocumentTemplate, contextRevisionPointId);
        }    
       
        
        /// <summary>
        /// Represents the StereotypeSettings entity revision of current entity revision instance.
        /// </summary>
        public virtual StereotypeSettingsRevision  StereotypeSettings 
        {
            get
            {
                // Navigates back to the owning StereotypeSettings revision at the same context
                // point. That lets settings and templates be read consistently at one revision
                // point.
                return RevisionQueryService.GetInverseRelationshipRevision<StereotypeSettingsRevision >(_session, "StereotypeSettingsRevision", "StereotypeSettingsRevision", "StereotypeSettingsId", "StereotypeSettingsRevisionPointId", _stereotypeSettings, this.ContextRevisionPointId);
            }
        }
         
        /// <summary>
        /// Gets a revision specific StereotypeSettings entity revision of the current entity revision.
        /// </summary>
        /// <param name="entityRevisionCache">The cache to store and provide revisions in the context of a conversion action.</param>
        public virtual StereotypeSettingsRevision GetStereotypeSettings(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<StereotypeSettingsRevision>(_session, "StereotypeSettingsRevision", "StereotypeSettingsRevision", "StereotypeSettingsId", "StereotypeSettingsRevisionPointId", _stereotypeSettings, this.ContextRevisionPointId, entityRevisionCache);
        }

        
        /// <summary>
        /// Represents the StereotypeSettings entity revision of current entity revision instance.
        /// </summary>
        public virtual StereotypeSettingsRevision GetStereotypeSettings(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<StereotypeSettingsRevision>(_session, "StereotypeSettingsRevision", "StereotypeSettingsRevision", "StereotypeSettingsId", "StereotypeSettingsRevisionPointId", _stereotypeSettings, contextRevisionPointId);
        }    
       
        /// <summary>
        /// These ids are filled by the mapping, and _session is set in OnLoad. The relationship
        /// getters need all three.
        /// </summary>
        protected long _descriptionDocumentTemplate;
        protected long _stereotypeSettings;
        protected NHibernate.ISession _session;

        /// <summary>
        /// Provides entity revision equality by comparing the type and the identifiers.
        /// </summary>
        /// <param name="obj">The other entity revision instance.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            StereotypeDescriptionTemplateRevision other = obj as StereotypeDescriptionTemplateRevision;
            if (other == null)
            {
                return false;
            }
            // Only the revision row Id is compared, so distinct revisions of one template are
            // unequal.
            return this.Id == other.Id;
        }
        
        /// <summary>
        /// Defines equality logic overridden by Equals.
        /// </summary>
        public static bool operator==(StereotypeDescriptionTemplateRevision item1, StereotypeDescriptionTemplateRevision item2)
        {
             // The object cast prevents recursive operator calls. Two nulls are equal, and one
             // null is unequal to any instance.
             if ((object)item1 == null)
             {
                 return (object)item2 == null;
             }
             return item1.Equals(item2);
        }
        
        /// <summary>
        /// Defines inequality logic overridden by Equals.
        /// </summary>
        public static bool operator !=(StereotypeDescriptionTemplateRevision item1, StereotypeDescriptionTemplateRevision item2)
        {
            return !(item1 == item2);
        }
        
        /// <summary>
        /// Returns a hash code for the entity revision.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // The hash string combines the type name with the Id, matching the Id-only Equals.
            // Example: "…StereotypeDescriptionTemplateRevision|7".
            string hash = typeof(StereotypeDescriptionTemplateRevision).ToString() + "|" + this.Id.ToString();
            return hash.GetHashCode();
        }
        
        /// <summary>
        /// Stores NHibernate session.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            // Stores the loading session for later relationship queries.
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // Navigation defaults to this row's own revision point after load.
            this.ContextRevisionPointId = _stereotypeDescriptionTemplateRevisionPointId;
        }
        
        /// <summary>
        /// Allows an entity to veto (prevent) saving in entity revision use case.
        /// </summary>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // With no RiaSession the operation mode is unknown, so saving is vetoed.
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }

            // Saving is allowed only when the mode includes the EntityRevision_Insert flag.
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
            // Updates are vetoed without a RiaSession.
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }

            // Updating is allowed only when the mode includes the EntityRevision_Update flag.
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
            // Deletes are vetoed without a RiaSession.
            if (!s.TryGetRiaSession(out riaSession))
            {
                return NHibernate.Classic.LifecycleVeto.Veto;
            }

            // Deleting is allowed only when the mode includes the EntityRevision_Delete flag.
            if ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == RiaSessionMode.AllowRevisionDelete)
            {
                return NHibernate.Classic.LifecycleVeto.NoVeto;
            }
                
            return NHibernate.Classic.LifecycleVeto.Veto;   
        }
        
        /// <summary>
        /// Gets the identifier of DescriptionDocumentTemplate
        /// </summary>
        public virtual long? GetDescriptionDocumentTemplateId()
        {
            // The field is non-nullable, so the result always has a value.
            return _descriptionDocumentTemplate;
        }

        /// <summary>
        /// Gets the identifier of StereotypeSettings
        /// </summary>
        public virtual long? GetStereotypeSettingsId()
        {
            // The field is non-nullable, so the result always has a value.
            return _stereotypeSettings;
        }

    }
}
