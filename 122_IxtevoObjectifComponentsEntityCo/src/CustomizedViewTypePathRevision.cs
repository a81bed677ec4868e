/*
 * Represents one stored revision of a CustomizedViewTypePath as a read-only object whose getters
 * expose revision bookkeeping and the path's identifiers. Paths form a tree through the
 * ParentCustomizedViewTypePath foreign id: one member walks up to the parent revision, another
 * queries child path revisions whose parent column points at this path, and a third reaches the
 * related view type. OnLoad stores the session and sets ContextRevisionPointId to this row's
 * revision point, which those lookups then use by default. Saving, updating and deleting are
 * vetoed unless the session's RiaSession mode grants the matching flag.
 */
using System;
using System.Collections.ObjectModel;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// RevisionedEntityType ties this class to the CustomizedViewTypePath entity.
    /// </summary>
    [RevisionedEntityType(typeof(CustomizedViewTypePath))]
    public class CustomizedViewTypePathRevision : ILifecycle, IRevision
    {
        #region Private variables

        /// <summary>
        /// _id is the revision row key and the only field that Equals and GetHashCode use.
        /// </summary>
        private long _id = default(long);
        private long _version = default(long);
        private long _entityVersion = default(long);
        private EntityRevisionKind _revisionKind = default(EntityRevisionKind);
        private Guid _cuid = default(Guid);
        /// <summary>
        /// _customizedViewTypePathId is the entity id; OriginalId returns it, and the child-path
        /// query matches on it.
        /// </summary>
        private long _customizedViewTypePathId = default(long);
        private bool _deletedRevisionStub = default(bool);
        private Guid _uuid = default(Guid);
        private bool _stub = default(bool);
        private Guid _ouid = default(Guid);
        /// <summary>
        /// OnLoad copies this value into ContextRevisionPointId.
        /// </summary>
        private long _customizedViewTypePathRevisionPointId = default(long);
        private Guid _pathUuid = default(Guid);
        private Guid _customizedPathUuid = default(Guid);
        /// <summary>
        /// Both foreign ids are nullable. _parentCustomizedViewTypePath feeds the parent lookup and
        /// _customizedViewType the view type lookup, and the Get...Id methods return them as
        /// stored.
        /// </summary>
        protected long? _parentCustomizedViewTypePath = default(long?);
        protected long? _customizedViewType = default(long?);
        /// <summary>
        /// Assigned only in OnLoad and passed to every RevisionQueryService call, so navigation
        /// relies on a prior load.
        /// </summary>
        protected ISession _session;
        #endregion

        #region  Public properties

        /// <summary>
        /// Holds the value of the 'Id' provided by the data store.
        /// </summary>
        public virtual long Id
        {
            get { return _id; }
        }

        public CustomizedViewTypePathRevision() { }

        #region Methods and properties from IRevision

        public virtual long Version
        {
            get { return _version; }
        }

        public virtual long EntityVersion
        {
            get { return _entityVersion; }
        }

        public virtual EntityRevisionKind RevisionKind
        {
            get { return _revisionKind; }
        }

        /// <summary>
        /// Holds the value of the context revision point.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        /// <summary>
        /// Holds the value of the 'CustomizedViewTypePathId' from the corresponding entity.
        /// </summary>
        public virtual long OriginalId
        {
            // OriginalId names the entity, while Id names this revision row.
            get { return CustomizedViewTypePathId; }
        }

        /// <summary>
        /// Getter and setter for the DeletedRevisionStub.
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            // Besides ContextRevisionPointId, this is the only publicly settable value here.
            set { _deletedRevisionStub = value; }
        }

        #endregion

        #region Methods and properties from IOriginalRevision

        public virtual Guid Cuid
        {
            get { return _cuid; }
        }

        public virtual Guid Uuid
        {
            get { return _uuid; }
        }

        public virtual long CustomizedViewTypePathId
        {
            get { return _customizedViewTypePathId; }
        }

        public virtual bool Stub
        {
            get { return _stub; }
        }

        #endregion

        #region Methods and properties from IPersistentRevisionRevision

        /// <summary>
        /// Holds the value of the 'RevisionPointId' from the corresponding entity.
        /// In most cases it also corresponds to the database ID of the CustomizedViewTypePath (if not versioned), or all its properties. 
        /// </summary>
        public virtual long CustomizedViewTypePathRevisionPointId
        {
            get { return _customizedViewTypePathRevisionPointId; }
        }

        public virtual Guid Ouid
        {
            get { return _ouid; }
        }


        /// <summary>
        /// Holds the value of the 'RevisionPointId' from the corresponding entity.
        /// In most cases it also corresponds to the database ID of the CustomizedViewTypePath (if not versioned), or all its properties. 
        /// </summary>
        public virtual long RevisionPointId
        {
            // Forwards to the entity-specific revision point so that IRevision callers see the
            // same number.
            get { return CustomizedViewTypePathRevisionPointId; }
        }

        #endregion

        public virtual Guid PathUuid
        {
            get { return _pathUuid; }
        }

        public virtual Guid CustomizedPathUuid
        {
            get { return _customizedPathUuid; }
        }

        public virtual ReadOnlyCollection<CustomizedViewTypePathRevision> CustomizedViewTypePaths
        {
            // Children are path revisions whose ParentCustomizedViewTypePath column equals this
            // path's entity id, resolved at ContextRevisionPointId and returned as a read-only
            // collection.
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CustomizedViewTypePathRevision>(_session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "ParentCustomizedViewTypePath", "CustomizedViewTypePathRevisionPointId", _customizedViewTypePathId, ContextRevisionPointId); }
        }

        public virtual CustomizedViewTypePathRevision ParentCustomizedViewTypePath
        {
            // Looks up the parent through _parentCustomizedViewTypePath, following the same link
            // as the children query but in the other direction.
            get { return RevisionQueryService.GetInverseRelationshipRevision<CustomizedViewTypePathRevision>(_session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "CustomizedViewTypePathRevisionPointId", _parentCustomizedViewTypePath, ContextRevisionPointId); }
        }

        public virtual CustomizedViewTypeRevision CustomizedViewType
        {
            // As elsewhere for view types, the first type-name argument is IElementRevision.
            get { return RevisionQueryService.GetInverseRelationshipRevision<CustomizedViewTypeRevision>(_session, "IElementRevision", "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", _customizedViewType, ContextRevisionPointId); }
        }

        public override bool Equals(object obj)
        {
            var that = obj as CustomizedViewTypePathRevision;
            if (that == null) return false;

            // Equality is by Id only, so two revision objects with Id 12 are equal whatever else
            // they hold.
            return this.Id == that.Id;
        }

        public static bool operator ==(CustomizedViewTypePathRevision item1, CustomizedViewTypePathRevision item2)
        {
            // The object casts keep this operator from calling itself; two nulls are equal, while
            // one null and one instance are not.
            if ((object)item1 != null)
                return item1.Equals(item2);
            else
                return (object)item2 == null;
        }

        public static bool operator !=(CustomizedViewTypePathRevision item1, CustomizedViewTypePathRevision item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Id 12 hashes the type name followed by '|12', so equal Ids give equal hashes, as
            // Equals requires.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CustomizedViewTypePathRevision|" + Id).GetHashCode();
        }

        #region Implementation of ILifecycle

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Keeps the loading session for the lookups that follow.
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // Every load resets the context point to this row's own point, overwriting any earlier
            // value.
            this.ContextRevisionPointId = _customizedViewTypePathRevisionPointId;
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            // Saving is allowed only when a RiaSession is found and its Mode has the
            // AllowRevisionAdd bit; otherwise the veto stops it.
            RiaSession riaSession;
            // Only allow saving of revisions if the session has given permission by setting it to AllowRevisionSaveUpdateDelete
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0)
                return LifecycleVeto.Veto;
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            // Same gate for updates, testing AllowRevisionUpdate.
            RiaSession riaSession;
            // Only allow updating of revisions if the session has given permission by setting it to AllowRevisionSaveUpdateDelete
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
                return LifecycleVeto.Veto;
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            // Same gate for deletes, testing AllowRevisionDelete.
            RiaSession riaSession;
            // Only allow deleting of revisions if the session has given permission by setting it to AllowRevisionSaveUpdateDelete
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
                return LifecycleVeto.Veto;
            return LifecycleVeto.NoVeto;
        }
        #endregion

        /// <summary>
        /// These overloads take the revision point as an argument and leave ContextRevisionPointId
        /// unchanged.
        /// </summary>
        public virtual ReadOnlyCollection<CustomizedViewTypePathRevision> GetCustomizedViewTypePaths(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CustomizedViewTypePathRevision>(_session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "ParentCustomizedViewTypePath", "CustomizedViewTypePathRevisionPointId", _customizedViewTypePathId, contextRevisionPointId);
        }

        public virtual CustomizedViewTypePathRevision GetParentCustomizedViewTypePath(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<CustomizedViewTypePathRevision>(_session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "CustomizedViewTypePathRevisionPointId", _parentCustomizedViewTypePath, contextRevisionPointId);
        }

        public virtual CustomizedViewTypeRevision GetCustomizedViewType(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<CustomizedViewTypeRevision>(_session, "IElementRevision", "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", _customizedViewType, contextRevisionPointId);
        }

        #endregion

        /// <summary>
        /// These return the raw foreign ids without any query, so a null here means no id is stored
        /// for that link.
        /// </summary>
        public virtual long? GetParentCustomizedViewTypePathId()
        {
            return _parentCustomizedViewTypePath;
        }

        public virtual long? GetCustomizedViewTypeId()
        {
            return _customizedViewType;
        }

        /// <summary>
        /// These overloads keep ContextRevisionPointId but pass the caller's IEntityRevisionCache
        /// through to RevisionQueryService.
        /// </summary>
        public virtual ReadOnlyCollection<CustomizedViewTypePathRevision> GetCustomizedViewTypePaths(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CustomizedViewTypePathRevision>(_session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "ParentCustomizedViewTypePath", "CustomizedViewTypePathRevisionPointId", _customizedViewTypePathId, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual CustomizedViewTypePathRevision GetParentCustomizedViewTypePath(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<CustomizedViewTypePathRevision>(_session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "CustomizedViewTypePathRevisionPointId", _parentCustomizedViewTypePath, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual CustomizedViewTypeRevision GetCustomizedViewType(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<CustomizedViewTypeRevision>(_session, "IElementRevision", "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", _customizedViewType, ContextRevisionPointId, entityRevisionCache);
        }
    }
}
