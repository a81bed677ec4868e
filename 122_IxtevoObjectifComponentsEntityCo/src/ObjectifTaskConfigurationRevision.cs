#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions {
	using System;
	using System.Linq;
	
	
	using NHibernate;
	using NHibernate.Engine;
    using NHibernate.Classic;
    using Ixtevo.RiaFramework.RiaEntityAttributes;	
	using Ixtevo.RiaFramework.RiaServicesNHibernate;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

    /// <summary>
    /// A base class representing a revision of entity ObjectifTaskConfiguration.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ObjectifTaskConfiguration))]
    public class ObjectifTaskConfigurationRevision : IRevision, ILifecycle {
    	private long _id;		
    	private long _version;		
    	private long _objectifTaskConfigurationId;		
    	private long _entityVersion;		
    	private EntityRevisionKind _revisionKind;		
    	private Guid _cuid;		
    	private bool _deletedRevisionStub;		
    	private Guid _uuid;		
    	private long _objectifTaskConfigurationRevisionPointId;		
    	private bool _stub;		
    	private Guid _ouid;		
    	private String _name;		
    	private DateTime _start;		
    	private DateTime? _end;		
    	private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TaskInterval _interval;		
    	private String _taskTypeFullName;		
    	private String _extendedTaskConfigurationAsXml;		
    	private String _errorLog;		
    	protected long? _contextElement;		
    	protected long? _organization;		
    	protected long? _project;		
    	protected ISession _session;
    	private bool _disabled;		
    	private DateTime? _lastExecution;		
    	protected long? _executedExtension;		
    	protected long? _generatedDocumentTemplate;		
	
    	/// <summary>
    	/// The unique identifier.
    	/// </summary>
        public virtual long Id { get { return _id; } }

    	/// <summary>
    	/// The unique identifier.
    	/// </summary>
        public virtual long ObjectifTaskConfigurationId { get { return _objectifTaskConfigurationId; } }
		
    	/// <summary>
    	/// The entity version for optimistic locking. Incremented each time the entity is persisted.
    	/// </summary>
        public virtual long Version { get { return _version; } }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ObjectifTaskConfigurationRevision() {
        }
        		
    	/// <summary>
    	/// How many changes to ObjectifTaskConfiguration that are included in the revision.
    	/// </summary>
        public virtual long EntityVersion { get { return _entityVersion; } }

    	/// <summary>
    	/// The type of revision for ObjectifTaskConfiguration.
    	/// </summary>
        public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } }

    	/// <summary>
    	/// The revision point identifier this revision is associated with.Included to make it possible to run a query with session.Linq.
    	/// </summary>
        public virtual long ContextRevisionPointId { get; set; }

    	/// <summary>
    	/// Original database id.
    	/// </summary>
        public virtual long OriginalId { get { return ObjectifTaskConfigurationId; } }

    	/// <summary>
    	/// A flag that indicates if the revision is a stub for a deleted entity within this revision point.
    	/// </summary>
        public virtual bool DeletedRevisionStub { get { return _deletedRevisionStub; } set { _deletedRevisionStub = value; } }

        /// <summary>
        /// Cuid is only ever read here; no value is assigned to it within this class.
        /// </summary>
        public virtual Guid Cuid { get { return _cuid; } }

    	/// <summary>
    	/// The unique identifier.
    	/// </summary>
        public virtual Guid Uuid { get { return _uuid; } }

        /// <summary>
        /// Stub has a getter only, so its value comes from the mapped field when the revision is
        /// loaded.
        /// </summary>
        public virtual bool Stub { get { return _stub; } }

        /// <summary>
        /// This is the revision point at which this revision was stored. It also seeds
        /// ContextRevisionPointId in OnLoad.
        /// </summary>
        public virtual long ObjectifTaskConfigurationRevisionPointId { get { return _objectifTaskConfigurationRevisionPointId; } }

        /// <summary>
        /// This exposes the typed revision point id through the IRevision name, so callers can use
        /// either one.
        /// </summary>
        public virtual long RevisionPointId { get { return ObjectifTaskConfigurationRevisionPointId; } }

        public virtual Guid Ouid { get { return _ouid; } }

        /// <summary>
        /// Every data property is read-only, because a revision is a history record. Values arrive
        /// only through the mapped fields when the revision is loaded.
        /// </summary>
        public virtual String Name { get { return _name; } }

        public virtual DateTime Start { get { return _start; } }

        public virtual DateTime? End { get { return _end; } }

        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TaskInterval Interval { get { return _interval; } }

        public virtual String TaskTypeFullName { get { return _taskTypeFullName; } }

    	/// <summary>
    	/// The large-text format marks this string as XML, so it can hold a long task settings
    	/// document.
    	/// </summary>
    	[LargeTextFormat("XML")]
        public virtual String ExtendedTaskConfigurationAsXml { get { return _extendedTaskConfigurationAsXml; } }

    	[LargeTextFormat("Undefined")]
        public virtual String ErrorLog { get { return _errorLog; } }

        /// <summary>
        /// The related element is resolved as it was at ContextRevisionPointId, not as it is now.
        /// If the context point changes, this getter returns a different revision of the same
        /// element.
        /// </summary>
        public virtual IElementRevision ContextElement {
            get {
				// If _contextElement is null, there is no related id to look up. _session is only
				// set in OnLoad, so this getter needs a revision loaded by NHibernate.
				return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _contextElement, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// This overload takes an explicit revision point and ignores ContextRevisionPointId. The
        /// same related id can then be read as it was at any other point.
        /// </summary>
        public virtual IElementRevision GetContextElement(long contextRevisionPointId) {
			return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _contextElement, contextRevisionPointId);
        }

        public virtual OrganizationRevision Organization {
            get {
				// The first name argument is "IElementRevision" for the organization, project and
				// extension lookups, and is passed the same way in every overload of each.
				return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _organization, ContextRevisionPointId);
            }
        }

        public virtual OrganizationRevision GetOrganization(long contextRevisionPointId) {
			return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _organization, contextRevisionPointId);
        }

        public virtual ProjectRevision Project {
            get {
				return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, ContextRevisionPointId);
            }
        }

        public virtual ProjectRevision GetProject(long contextRevisionPointId) {
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, contextRevisionPointId);
        }

        #region Equals and GetHashCode implementation        		    
        /// <summary>
        /// Local implementation of Equals operator to determine if two 
        /// ObjectifTaskConfigurationRevision instances are the same.
        /// </summary>
        /// <param name="obj">The other object to compare to this instance.</param>
        /// <returns>True if the given object represents the same entity information; false otherwise.</returns> 
        public override bool Equals(object obj) {
            // Equality rests only on Id, so two loaded copies of the same stored revision compare
            // equal even if their ContextRevisionPointId differs.
            ObjectifTaskConfigurationRevision item = obj as ObjectifTaskConfigurationRevision;

            if (item == null)
                return false;

            return Id == item.Id;
        }
        
        /// <summary>
        /// Equality operator for ObjectifTaskConfigurationRevision objects.
        /// </summary>
        /// <param name="item1">The first ObjectifTaskConfigurationRevision instance.</param>
        /// <param name="item2">The second ObjectifTaskConfigurationRevision instance.</param>
        /// <returns>True if the given instances represent the same entity information; false otherwise.</returns> 
        public static bool operator ==(ObjectifTaskConfigurationRevision item1, ObjectifTaskConfigurationRevision item2) {
            // The casts to object avoid calling this operator again, which would recurse without
            // end. Two nulls are equal; one null and one instance are not.
            if ((object)item1 != null)
                return item1.Equals(item2);
            return ((object)item2 == null);
        }
        
        /// <summary>
        /// Inequality operator for ObjectifTaskConfigurationRevision objects.
        /// </summary>
        /// <param name="item1">The first ObjectifTaskConfigurationRevision instance.</param>
        /// <param name="item2">The second ObjectifTaskConfigurationRevision instance.</param>
        /// <returns>True if the given instances represent the different entity information; false otherwise.</returns> 
        public static bool operator !=(ObjectifTaskConfigurationRevision item1, ObjectifTaskConfigurationRevision item2) {
            return !(item1 == item2);
        }

        /// <summary>
        /// Returns the hashcode for this instance.
        /// </summary>
        /// <returns>The hashcode.</returns>         
        public override int GetHashCode() {
			// The type name is mixed into the hash with Id, so revisions of different types with
			// the same Id rarely collide. For example, Id 42 hashes the text
			// "Ixtevo...ObjectifTaskConfigurationRevision|42". The hash stays stable only while
			// Id does not change.
			return string.Concat("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ObjectifTaskConfigurationRevision", "|", Id.ToString()).GetHashCode();
        }
        #endregion


    	/// <summary>
    	/// NHibernate callback for entity load.
    	/// </summary>
    	/// <param name="s">The NHibernate session.</param>
    	/// <param name="id">The entity identifier.</param>
        void ILifecycle.OnLoad(ISession s, object id) {
			// The session is captured here so that the lazy relationship getters can query later.
			// It is replaced only when NHibernate loads the revision through a different session.
			if (_session != s) {
				_session = s;
			}
			// The context point starts at the revision's own point, so related items resolve as
			// they were when this revision was stored. Callers may move it afterwards through the
			// public setter.
			ContextRevisionPointId=this._objectifTaskConfigurationRevisionPointId;
        }

    	/// <summary>
    	/// NHibernate callback for on save.
    	/// </summary>
    	/// <param name="s">The NHibernate session.</param>
		/// <returns>The lifecycle veto.</returns> 
        LifecycleVeto ILifecycle.OnSave(ISession s) {		
        	RiaSession rs;
            // Saving is vetoed unless the session is a RiaSession whose mode includes
            // AllowRevisionSave. A plain NHibernate session can never insert a revision.
            if (!s.TryGetRiaSession(out rs) || (rs.Mode & RiaSessionMode.AllowRevisionAdd) == 0) {
				return LifecycleVeto.Veto;
            }
			else {
				return LifecycleVeto.NoVeto;
			}
        }

    	/// <summary>
    	/// NHibernate callback for on update.
    	/// </summary>
    	/// <param name="s">The NHibernate session.</param>
		/// <returns>The lifecycle veto.</returns> 
        LifecycleVeto ILifecycle.OnUpdate(ISession s) {		
        	RiaSession rs;
            // Updates need the AllowRevisionUpdate flag, checked separately from save and delete.
            // This keeps stored history read-only in an ordinary session.
            if (!s.TryGetRiaSession(out rs) || (rs.Mode & RiaSessionMode.AllowRevisionUpdate) == 0) {
				return LifecycleVeto.Veto;
            }
			else {
            	return LifecycleVeto.NoVeto;
			}
        }

    	/// <summary>
    	/// NHibernate callback for on delete.
    	/// </summary>
    	/// <param name="s">The NHibernate session.</param>
		/// <returns>The lifecycle veto.</returns> 
        LifecycleVeto ILifecycle.OnDelete(ISession s) {
        	RiaSession rs;
            // Deletes likewise need AllowRevisionDelete on a RiaSession; otherwise NHibernate is
            // told to veto the delete.
            if (!s.TryGetRiaSession(out rs) || (rs.Mode & RiaSessionMode.AllowRevisionDelete) == 0) {
				return LifecycleVeto.Veto;
            }
			else {
				return LifecycleVeto.NoVeto;
			}
        }

        public virtual bool Disabled { get { return _disabled; } }

        public virtual DateTime? LastExecution { get { return _lastExecution; } }

        /// <summary>
        /// The executed extension is resolved at ContextRevisionPointId, just like the other
        /// relationships.
        /// </summary>
        public virtual ExtensionRevision ExecutedExtension {
            get {
				return RevisionQueryService.GetInverseRelationshipRevision<ExtensionRevision>(_session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", _executedExtension, ContextRevisionPointId);
            }
        }

        public virtual ExtensionRevision GetExecutedExtension(long contextRevisionPointId) {
			return RevisionQueryService.GetInverseRelationshipRevision<ExtensionRevision>(_session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", _executedExtension, contextRevisionPointId);
        }

        /// <summary>
        /// Returns the ContextElement id for this revision.
        /// </summary>
        public virtual long? GetContextElementId() {
            // The raw id is returned without any query, so callers can test for a relation without
            // loading its revision.
            return _contextElement;
        }
        /// <summary>
        /// Returns the ExecutedExtension id for this revision.
        /// </summary>
        public virtual long? GetExecutedExtensionId() {
            return _executedExtension;
        }
        /// <summary>
        /// Returns the Organization id for this revision.
        /// </summary>
        public virtual long? GetOrganizationId() {
            return _organization;
        }
        /// <summary>
        /// Returns the Project id for this revision.
        /// </summary>
        public virtual long? GetProjectId() {
            return _project;
        }

        /// <summary>
        /// The cache overloads still use ContextRevisionPointId. They only pass the cache on to the
        /// lookup, and they are the only overloads that take one.
        /// </summary>
        public virtual IElementRevision GetContextElement(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
			return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _contextElement, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ExtensionRevision GetExecutedExtension(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
			return RevisionQueryService.GetInverseRelationshipRevision<ExtensionRevision>(_session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", _executedExtension, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual OrganizationRevision GetOrganization(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
			return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _organization, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ProjectRevision GetProject(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _project, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Unlike the other relationships, this lookup passes
        /// AvailableDocumentTemplateForStereotypeRevision as its first name argument, not
        /// "IElementRevision".
        /// </summary>
        public virtual AvailableDocumentTemplateForStereotypeRevision GeneratedDocumentTemplate {
            get {
				return RevisionQueryService.GetInverseRelationshipRevision<AvailableDocumentTemplateForStereotypeRevision>(_session, "AvailableDocumentTemplateForStereotypeRevision", "AvailableDocumentTemplateForStereotypeRevision", "AvailableDocumentTemplateForStereotypeId", "AvailableDocumentTemplateForStereotypeRevisionPointId", _generatedDocumentTemplate, ContextRevisionPointId);
            }
        }

        public virtual AvailableDocumentTemplateForStereotypeRevision GetGeneratedDocumentTemplate(long contextRevisionPointId) {
			return RevisionQueryService.GetInverseRelationshipRevision<AvailableDocumentTemplateForStereotypeRevision>(_session, "AvailableDocumentTemplateForStereotypeRevision", "AvailableDocumentTemplateForStereotypeRevision", "AvailableDocumentTemplateForStereotypeId", "AvailableDocumentTemplateForStereotypeRevisionPointId", _generatedDocumentTemplate, contextRevisionPointId);
        }

        public virtual AvailableDocumentTemplateForStereotypeRevision GetGeneratedDocumentTemplate(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
			return RevisionQueryService.GetInverseRelationshipRevision<AvailableDocumentTemplateForStereotypeRevision>(_session, "AvailableDocumentTemplateForStereotypeRevision", "AvailableDocumentTemplateForStereotypeRevision", "AvailableDocumentTemplateForStereotypeId", "AvailableDocumentTemplateForStereotypeRevisionPointId", _generatedDocumentTemplate, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns the GeneratedDocumentTemplate id for this revision.
        /// </summary>
        public virtual long? GetGeneratedDocumentTemplateId() {
            return _generatedDocumentTemplate;
        }
    }
}
#pragma warning restore 1591
