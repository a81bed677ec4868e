/*
 * Represents one stored revision of a cost category as a read-only snapshot of its name and
 * description. It links to one owning project and to many activity cost revisions. OnLoad keeps
 * the loading session and sets ContextRevisionPointId to the row's own revision point. The single
 * project link and the activity cost collection are then fetched through RevisionQueryService as
 * of that point, or as of a point or cache the caller supplies. Equality and hashing use only Id,
 * and the lifecycle hooks block saves, updates and deletes the current RiaSession mode does not
 * permit.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using NHibernate;
    using NHibernate.Classic;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using System.Xml.Serialization;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    
    
    /// <summary>
    /// Only DeletedRevisionStub and ContextRevisionPointId have public setters, so callers cannot
    /// alter the other values of a loaded revision through this class.
    /// </summary>
    [RevisionedEntityType(typeof(CostCategory))]
    [Serializable()]
    public class CostCategoryRevision : ILifecycle, IRevision
    {
        
        #region Constructor

        /// <summary>
        /// The session stays null until OnLoad runs, so the relationship getters have nothing to
        /// query through before then.
        /// </summary>
        public CostCategoryRevision()
        {
        }

        #endregion //Constructor
        
        #region Property
        
        #region Revision Meta
        
        private long _id;
        public virtual long Id { get { return _id; } }

        private long _version;
        public virtual long Version { get { return _version; } }

        private long _entityVersion;
        public virtual long EntityVersion { get { return _entityVersion; } }

        private EntityRevisionKind _revisionKind;
        public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } }

        /// <summary>
        /// The RevisionPoint id that was used to load this object.
        /// </summary>
        public virtual long ContextRevisionPointId
        {
            // OnLoad sets this to the row's own revision point; callers can change it to read
            // ActivityCosts and Project as of another point.
            get;
            set;
        }

        /// <summary>
        /// The corresponding CostCategoryId of our "direct ancestor" Element.
        /// Can be used to identify the revision belonging to the same history, but not the same change level.
        /// </summary>
        public virtual long OriginalId { get { return CostCategoryId; } }

        private System.Guid _cuid;
        public virtual System.Guid Cuid { get { return _cuid; } }

        private bool _deletedRevisionStub;
        /// <summary>
        /// The only revision meta field with a public setter.
        /// </summary>
        public virtual bool DeletedRevisionStub { get { return _deletedRevisionStub; } set { _deletedRevisionStub = value; } }
        
        private System.Guid _uuid;
        public virtual System.Guid Uuid { get { return _uuid; } }
        
        private long _costCategoryId;
        
        public virtual long CostCategoryId { get { return _costCategoryId; } }
        
        private System.Guid _ouid;
        public virtual System.Guid Ouid { get { return _ouid; } }

        private bool _stub;
        public virtual bool Stub { get { return _stub; } }

        private long _costCategoryRevisionPointId;
        public virtual long CostCategoryRevisionPointId { get { return _costCategoryRevisionPointId; } }

        /// <summary>
        /// Same value that OnLoad copies into ContextRevisionPointId when the object is loaded.
        /// </summary>
        public virtual long RevisionPointId { get { return CostCategoryRevisionPointId; } }

        #endregion // Revision Meta
        
        private string _name;
        
        public virtual string Name { get { return _name; } }
        
        private string _description;
        
        /// <summary>
        /// Description of the category.
        /// </summary>
        /// <remarks>
        /// Uses Large Text Format and may contain multiple lines or whitespaces.
        /// </remarks>
        [LargeTextFormatAttribute("Undefined")]
        public virtual string Description { get { return _description; } }

        /// <summary>
        /// Returns the Costs.
        /// </summary>
        public virtual ReadOnlyCollection<ActivityCostRevision> ActivityCosts
        {
            get
            {
                // Collection lookup: passes this category's own id as the owner key, plus the name
                // of the CostCategory reference on the cost revisions, so the result holds the
                // cost revisions pointing back at this category as of the context point. The
                // read-only collection prevents callers from adding or removing entries through
                // it.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityCostRevision>(_session, "ActivityCostRevision", "ActivityCostRevision", "ActivityCostId", "CostCategory", "ActivityCostRevisionPointId", this._costCategoryId, this.ContextRevisionPointId);
            }
        }

        public virtual ReadOnlyCollection<ActivityCostRevision> GetActivityCosts(long contextRevisionPointId)
        {
            // Explicit-point overload of ActivityCosts that leaves ContextRevisionPointId
            // unchanged.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityCostRevision>(_session, "ActivityCostRevision", "ActivityCostRevision", "ActivityCostId", "CostCategory", "ActivityCostRevisionPointId", this._costCategoryId, contextRevisionPointId);
        }
        
        /// <summary>
        /// Stored id of the owning project as a plain long, so GetProjectId always returns a value.
        /// </summary>
        protected long _project;

        /// <summary>
        /// Returns the project revision.
        /// </summary>
        public virtual ProjectRevision Project
        {
            get
            {
                // Fetches the project revision as of ContextRevisionPointId, which is read on
                // every access.
                return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._project, this.ContextRevisionPointId);
            }
        }

        public virtual ProjectRevision GetProject(long contextRevisionPointId)
        {
            // Same lookup as Project, at the revision point the caller supplies.
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._project, contextRevisionPointId);
        }
        
        #endregion //Property
        
        #region Methods

		public override bool Equals(object obj)
		{
			// The as cast maps null and objects of other types to null, so both cases end up
			// false.
			CostCategoryRevision item = obj as CostCategoryRevision;
			
			// This goes through the overloaded == below. With a null left operand, that operator
			// returns without calling Equals, so there is no recursion.
			if (item == null) 
			{
				return false;
			}
			
			// Identity is the Id alone, so copies of the same row loaded at different context
			// points compare equal.
			return (this.Id == item.Id);
		}

        /// <summary>
        /// Equals
        /// </summary>
        public static bool operator ==(CostCategoryRevision item1, CostCategoryRevision item2)
        {
            // Two nulls are equal, and a null left operand is unequal to any instance. Otherwise
            // the check falls back to Equals, which returns false for a null right operand.
            if (object.ReferenceEquals(item1, null))
            {
                return object.ReferenceEquals(item2, null);
            }
            return item1.Equals(item2);
        }

        /// <summary>
        /// Not equals
        /// </summary>
        public static bool operator != (CostCategoryRevision item1, CostCategoryRevision item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
		{
			// A fixed prefix plus the Id text, for example the prefix followed by "|7" for Id 7.
			// Since only Id varies, this stays consistent with Equals.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CostCategoryRevision|" + this.Id.ToString()).GetHashCode();
		}

        #region NHibernate ILifeCycle

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Keeps the session so the relationship getters can query through it; the reference
            // check avoids reassigning the same session.
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }

            // Assign the revision point that was used to load this object
            this.ContextRevisionPointId = _costCategoryRevisionPointId;
        }
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession riaSession;
            // Inserts need a RiaSession whose Mode includes AllowRevisionAdd. If TryGetRiaSession
            // fails, the || short-circuits and the insert is vetoed without reading Mode.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0)
            {
                return LifecycleVeto.Veto;
            }
			return LifecycleVeto.NoVeto;
		}
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
            RiaSession riaSession;
            // Updates need the AllowRevisionUpdate flag; a mode granting only adds masks to 0 here
            // and is vetoed.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
            {
                return LifecycleVeto.Veto;
            }
			return LifecycleVeto.NoVeto;
		}
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
            RiaSession riaSession;
            // Deletes need the AllowRevisionDelete flag in the RiaSession mode.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
		}
        #endregion

        #endregion //Methods

        /// <summary>
        /// Written by OnLoad and used by every relationship lookup in this class.
        /// </summary>
        protected NHibernate.ISession _session;

        public virtual System.Nullable<Int64> GetProjectId()
        {
            return this._project;
        }

        public virtual ReadOnlyCollection<ActivityCostRevision> GetActivityCosts(IEntityRevisionCache entityRevisionCache)
        {
            // Cache-backed ActivityCosts at the current context point; the cache is handed to
            // RevisionQueryService with the usual arguments.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityCostRevision>(_session, "ActivityCostRevision", "ActivityCostRevision", "ActivityCostId", "CostCategory", "ActivityCostRevisionPointId", this._costCategoryId, this.ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ProjectRevision GetProject(IEntityRevisionCache entityRevisionCache)
        {
            // Cache-backed Project lookup at the current ContextRevisionPointId.
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._project, this.ContextRevisionPointId, entityRevisionCache);
        }
    }
}
