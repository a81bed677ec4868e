/*
 * Holds one read-only revision of an element group item: most properties expose private fields
 * that have no setter, and the related group and target element revisions are looked up on demand
 * through RevisionQueryService. When NHibernate loads the object, OnLoad stores the session and
 * sets ContextRevisionPointId to the record's own revision point. Group and GroupItemTarget then
 * resolve related revisions as of that point, unless the caller changes the context or passes
 * another point or a cache. Save, update and delete are vetoed unless the session carries a
 * RiaSession whose mode allows that operation.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof(Entities.ElementGroupItem))]
	public class ElementGroupItemRevision : IRevision, ILifecycle
	{
		public virtual long Id
        {
			get { return _id; }
		}

        public ElementGroupItemRevision()
        {
        }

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
        /// Revision point that Group and GroupItemTarget query at. OnLoad overwrites it with
        /// ElementGroupItemRevisionPointId, so a value set before loading does not survive the
        /// load.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        public virtual long OriginalId
        {
			get { return ElementGroupItemId; }
		}

        public virtual bool DeletedRevisionStub
        {
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}

        public virtual Guid Uuid
        {
			get { return _uuid; }
		}

        public virtual Guid Cuid
        {
			get { return _cuid; }
		}

        public virtual long ElementGroupItemRevisionPointId
        {
			get { return _elementGroupItemRevisionPointId; }
		}

        public virtual bool Stub
        {
			get { return _stub; }
		}

        public virtual long RevisionPointId
        {
			get { return ElementGroupItemRevisionPointId; }
		}

        public virtual Guid Ouid
        {
			get { return _ouid; }
		}

        public virtual IElementRevision GroupItemTarget
        {
			get
			{
				// _session is only assigned in OnLoad, so on an instance that was never loaded the
				// service receives a null session.
				return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _groupItemTarget, ContextRevisionPointId);
			}
		}

        public virtual ElementGroupRevision Group
        {
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<ElementGroupRevision>(_session, "IElementRevision", "ElementGroupRevision", "ElementGroupId", "ElementGroupRevisionPointId", _group, ContextRevisionPointId);
			}
		}

        /// <summary>
        /// Identity rests on Id alone, so two records that are both still at Id 0 compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
			ElementGroupItemRevision i = obj as ElementGroupItemRevision;
			if ((object)i == null)
            {
				return false;
			}
			return Id == i.Id;
		}

        public override int GetHashCode()
        {
			// Adds the type name before the Id, so equal Ids give equal strings and hashes, which
			// keeps the hash consistent with Equals. For example, Id 5 hashes the text ending in
			// "|5".
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementGroupItemRevision|" + Id.ToString()).GetHashCode();
		}

        void ILifecycle.OnLoad(ISession s, object id)
        {
			if (_session != s)
            {
				_session = s;
			}
			// Resets the query context on every load, so navigation starts at this record's own
			// revision point.
			ContextRevisionPointId = _elementGroupItemRevisionPointId;
		}

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
			RiaSession i;
			// Mode is a flag set, so the operation passes only when the AllowRevisionAdd bit is
			// present. A session without a RiaSession is always vetoed. OnUpdate and OnDelete
			// follow the same pattern with their own flags.
			if (!s.TryGetRiaSession(out i) || (i.Mode & RiaSessionMode.AllowRevisionAdd) == RiaSessionMode.None)
            {
				return LifecycleVeto.Veto;
			}
			return LifecycleVeto.NoVeto;
		}

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
			RiaSession i;
			if (!s.TryGetRiaSession(out i) || (i.Mode & RiaSessionMode.AllowRevisionUpdate) == RiaSessionMode.None)
            {
				return LifecycleVeto.Veto;
			}
			return LifecycleVeto.NoVeto;
		}

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
			RiaSession i;
			if (!s.TryGetRiaSession(out i) || (i.Mode & RiaSessionMode.AllowRevisionDelete) == RiaSessionMode.None)
            {
				return LifecycleVeto.Veto;
			}
			return LifecycleVeto.NoVeto;
		}

        public virtual long ElementGroupItemId
        {
			get { return _elementGroupItemId; }
		}

        /// <summary>
        /// Queries at the given point without changing ContextRevisionPointId, so other callers of
        /// the property are unaffected.
        /// </summary>
        public virtual IElementRevision GetGroupItemTarget(long contextRevisionPointId)
        {
			return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _groupItemTarget, contextRevisionPointId);
		}

        public virtual ElementGroupRevision GetGroup(long contextRevisionPointId)
        {
			return RevisionQueryService.GetInverseRelationshipRevision<ElementGroupRevision>(_session, "IElementRevision", "ElementGroupRevision", "ElementGroupId", "ElementGroupRevisionPointId", _group, contextRevisionPointId);
		}

        public static bool operator ==(ElementGroupItemRevision item1, ElementGroupItemRevision item2)
        {
			// Casting to object avoids calling this operator again. Two nulls are equal, and null
			// against a non-null is false.
			if ((object)item1 != null)
            {
				return item1.Equals(item2);
			}
			return (object)item2 == null;
		}

        public static bool operator !=(ElementGroupItemRevision item1, ElementGroupItemRevision item2)
        {
			return !(item1 == item2);
		}

        /// <summary>
        /// Returns the stored key without a query or session. The backing field is a long, so the
        /// result is never null.
        /// </summary>
        public virtual long? GetGroupItemTargetId()
        {
			return _groupItemTarget;
		}

        public virtual long? GetGroupId()
        {
			return _group;
		}

        public virtual IElementRevision GetGroupItemTarget(IEntityRevisionCache entityRevisionCache)
        {
			// Same lookup at ContextRevisionPointId, but the cache is handed to the service as
			// well.
			return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _groupItemTarget, ContextRevisionPointId, entityRevisionCache);
		}

        public virtual ElementGroupRevision GetGroup(IEntityRevisionCache entityRevisionCache)
        {
			return RevisionQueryService.GetInverseRelationshipRevision<ElementGroupRevision>(_session, "IElementRevision", "ElementGroupRevision", "ElementGroupId", "ElementGroupRevisionPointId", _group, ContextRevisionPointId, entityRevisionCache);
		}

        private long _id;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private Guid _uuid;
        private bool _deletedRevisionStub;
        private Guid _cuid;
        private long _elementGroupItemRevisionPointId;
        private bool _stub;
        private Guid _ouid;
        /// <summary>
        /// Keys of the related element and group, which the lookups use to find their revisions.
        /// </summary>
        protected long _groupItemTarget;
        protected long _group;
        protected ISession _session;
        private long _elementGroupItemId;
	}

}
