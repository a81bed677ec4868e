/*
 * Represents a read-only revision record of an accepted activity port state that NHibernate loads.
 * NHibernate fills its private fields and its ILifecycle hooks. OnLoad stores the session and sets
 * ContextRevisionPointId to the record's own revision point. The StateElement and ActivityPort
 * accessors pass that session, a stored related id and a revision point to RevisionQueryService to
 * find the matching related revision. Equality and hashing depend only on Id.
 */
using System;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(AcceptedActivityPortState))]
    public class AcceptedActivityPortStateRevision : IRevision, ILifecycle
    {
		private long _id;
		private long _requiredActivityPortStateId;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;
		private Guid _cuid;
		private Guid _uuid;
		private bool _deletedRevisionStub;
		private bool _stub;
		private Guid _ouid;
		private long _acceptedActivityPortStateRevisionPointId;
		private long _requiredActivityPortStateRevisionPointId;
		/// <summary>
		/// Id of the related state element, which RevisionQueryService matches against the
		/// "IStateElementId" column. It is protected rather than private and is never set in the
		/// code shown here.
		/// </summary>
		protected long _stateElement;
		/// <summary>
		/// Id of the related activity port, which the ActivityPort accessors match against the
		/// "ActivityPortId" column.
		/// </summary>
		protected long _activityPort;
		/// <summary>
		/// Stays null until OnLoad runs. Every navigation accessor passes this field straight to
		/// RevisionQueryService, so any call to them needs a loaded instance.
		/// </summary>
		protected NHibernate.ISession _session;

		/// <summary>
		/// Gets Id.
		/// </summary>
		public virtual long Id
		{
			get { return _id; }
		}

		/// <summary>
		/// Gets RequiredActivityPortStateId.
		/// </summary>
		public virtual long RequiredActivityPortStateId
		{
			get { return _requiredActivityPortStateId; }
		}

		/// <summary>
		/// Gets Version.
		/// </summary>
		public virtual long Version
		{
			get { return _version; }
		}
        
		/// <summary>
		/// Default constructor, used by NHibernate to create new instances
		/// </summary>
		public AcceptedActivityPortStateRevision()
		{
		}
		
		/// <summary>
		/// Gets EntityVersion.
		/// </summary>
		public virtual long EntityVersion
		{
			get { return _entityVersion; }
		}

		/// <summary>
		/// Gets RevisionKind.
		/// </summary>
		public virtual EntityRevisionKind RevisionKind
		{
			get { return _revisionKind; }
		}

		/// <summary>
		/// Gets and sets ContextRevisionPointId
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }

		/// <summary>
		/// Gets OriginalId
		/// </summary>
		public virtual long OriginalId
		{
			// Returns the id of the revisioned entity, not this row's Id. The value comes from the
			// field declared next to AcceptedActivityPortStateId.
			get { return AcceptedActivityPortStateId; }
		}

		/// <summary>
		/// Gets Uuid
		/// </summary>
		public virtual Guid Uuid
		{
			get { return _uuid; }
		}

		/// <summary>
		/// Gets Cuid
		/// </summary>
		public virtual Guid Cuid
		{
			get { return _cuid; }
		}

		/// <summary>
		/// Gets and sets DeletedRevisionStub
		/// </summary>
		public virtual bool DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}

		/// <summary>
		/// Gets Ouid
		/// </summary>
		public virtual Guid Ouid
		{
			get { return _ouid; }
		}

		/// <summary>
		/// Gets AcceptedActivityPortStateRevisionPointId.
		/// </summary>
		public virtual long AcceptedActivityPortStateRevisionPointId
		{
			get { return _acceptedActivityPortStateRevisionPointId; }
		}

		/// <summary>
		/// Gets Stub
		/// </summary>
		public virtual bool Stub
		{
			get { return _stub; }
		}

		/// <summary>
		/// Convenient method equal to AcceptedActivityPortStateRevisionPointId.
		/// </summary>
		public virtual long RevisionPointId
		{
			// Returns the same value as AcceptedActivityPortStateRevisionPointId, giving a shared
			// name for the revision point.
			get { return AcceptedActivityPortStateRevisionPointId; }
		}

		/// <summary>
		/// Gets RequiredActivityPortStateRevisionPointId.
		/// </summary>
		public virtual long RequiredActivityPortStateRevisionPointId
		{
			get { return _requiredActivityPortStateRevisionPointId; }
		}

		/// <summary>
		/// Gets StateElement.
		/// </summary>
		public virtual IStateElementRevision StateElement
		{
			// Runs a new query on each read and uses ContextRevisionPointId as the revision point.
			// For example, if the context point is 42, it resolves the state element revision in
			// effect at point 42.
			get { return RevisionQueryService.GetInverseRelationshipRevision<IStateElementRevision>(_session, "IElementRevision", "IStateElementRevision", "IStateElementId", "IStateElementRevisionPointId", _stateElement, ContextRevisionPointId); }
		}

		/// <summary>
		/// Gets StateElement.
		/// </summary>
		/// <param name="contextRevisionPointId">Context revision point id</param>
		public virtual IStateElementRevision GetStateElement(long contextRevisionPointId)
		{
			// Same lookup as the StateElement property, but uses the given point and leaves
			// ContextRevisionPointId untouched.
			return RevisionQueryService.GetInverseRelationshipRevision<IStateElementRevision>(_session, "IElementRevision", "IStateElementRevision", "IStateElementId", "IStateElementRevisionPointId", _stateElement, contextRevisionPointId);
		}

		/// <summary>
		/// Gets ActivityPort.
		/// </summary>
		public virtual ActivityPortRevision ActivityPort
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<ActivityPortRevision>(_session, "IElementRevision", "ActivityPortRevision", "ActivityPortId", "ActivityPortRevisionPointId", _activityPort, ContextRevisionPointId); }
		}

		/// <summary>
		/// Gets ActivityPort.
		/// </summary>
		/// <param name="contextRevisionPointId">Context revision point id</param>
		public virtual ActivityPortRevision GetActivityPort(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ActivityPortRevision>(_session, "IElementRevision", "ActivityPortRevision", "ActivityPortId", "ActivityPortRevisionPointId", _activityPort, contextRevisionPointId);
		}

        #region Equals and HashCode

        public override bool Equals(object obj)
        {
            var item = obj as AcceptedActivityPortStateRevision;
            // The cast to object makes this a reference null check, so the overloaded == operator
            // is not called from inside Equals.
            if ((object)item == null)
            {
                return false;
            }

            // Two instances are equal when their Id values are equal, whatever their other fields
            // hold.
            return this.Id == item.Id;
        }

        public override int GetHashCode()
        {
            // Builds the hash from a fixed prefix plus Id, so any two instances that Equals treats
            // as equal produce the same hash.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RequiredActivityPortStateRevision" + "|" + this.Id.ToString()).GetHashCode();
        }
        #endregion

        #region ILifecycle Members
        void ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            // The session is replaced only when NHibernate passes a different one, so the stored
            // field always refers to the session that last loaded this object.
            if (_session != s)
            {
                _session = s;
            }
            // Sets the navigation context to the revision point of this record. Related objects
            // therefore resolve as they were at this revision unless the caller later changes the
            // context.
            this.ContextRevisionPointId = _acceptedActivityPortStateRevisionPointId;
        }

        LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Returns NoVeto when the session has no RiaSession or when the RiaSession mode lacks
            // AllowRevisionAdd. It returns Veto only when a RiaSession exists and the flag is set.
            if (!s.TryGetRiaSession(out riaSession) || ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0))
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Same check as OnSave, but tested against the AllowRevisionUpdate flag.
            if (!s.TryGetRiaSession(out riaSession) || ((riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0))
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Same check as OnSave, but tested against the AllowRevisionDelete flag.
            if (!s.TryGetRiaSession(out riaSession) || ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0))
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }
        #endregion
		/// <summary>
		/// Backing field for both AcceptedActivityPortStateId and OriginalId.
		/// </summary>
		private long _acceptedActivityPortStateId;
		/// <summary>
		/// Gets AcceptedActivityPortStateId.
		/// </summary>
		public virtual long AcceptedActivityPortStateId
		{
			get { return _acceptedActivityPortStateId; }
		}

        public static bool operator ==(AcceptedActivityPortStateRevision item1, AcceptedActivityPortStateRevision item2)
        {
            // If item1 is non-null, the result comes from Equals, which gives false when item2 is
            // null. If item1 is null, the result is true only when item2 is also null.
            if ((object)item1 != null)
            {
                return item1.Equals(item2);
            }
            return (object)item2 == null;
        }

        public static bool operator !=(AcceptedActivityPortStateRevision item1, AcceptedActivityPortStateRevision item2)
        {
            return !(item1 == item2);
        }

		/// <summary>
		/// Gets StateElement id.
		/// </summary>
		public virtual long? GetStateElementId()
		{
			// The long field converts implicitly to long?, so this returns the stored id and never
			// null.
			return _stateElement;
		}

		/// <summary>
		/// Gets ActivityPort id.
		/// </summary>
		public virtual long? GetActivityPortId()
		{
			return _activityPort;
		}

		/// <summary>
		/// Gets StateElement.
		/// </summary>
		/// <param name="entityRevisionCache">Entity revision cache</param>
		public virtual IStateElementRevision GetStateElement(IEntityRevisionCache entityRevisionCache)
		{
			// Passes entityRevisionCache on to RevisionQueryService and still uses
			// ContextRevisionPointId as the revision point.
			return RevisionQueryService.GetInverseRelationshipRevision<IStateElementRevision>(_session, "IElementRevision", "IStateElementRevision", "IStateElementId", "IStateElementRevisionPointId", _stateElement, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Gets ActivityPort.
		/// </summary>
		/// <param name="entityRevisionCache">Entity revision cache</param>
		public virtual ActivityPortRevision GetActivityPort(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ActivityPortRevision>(_session, "IElementRevision", "ActivityPortRevision", "ActivityPortId", "ActivityPortRevisionPointId", _activityPort, ContextRevisionPointId, entityRevisionCache);
		}

    }
}
