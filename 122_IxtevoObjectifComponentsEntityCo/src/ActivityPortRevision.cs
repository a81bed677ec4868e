/*
 * Holds a stored revision of an activity port: its own revision point, entity id and IsInput flag,
 * plus lookups of the activities and element it connects and of the accepted port state revisions
 * it owns. Relationships are read through _clientElement, _serverElement and _owner, and the
 * Subsets attributes declare these properties as the dependency's ClientElement and ServerElement
 * and the element's Owner. Each lookup uses either ContextRevisionPointId or an explicit revision
 * point; the accepted port states also have a cache overload.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Criterion;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityPort))]
    public class ActivityPortRevision : IDependsRelationshipRevision
    {
        private long _activityPortRevisionPointId;
        private long _activityPortId;
        private bool _isInput;
        protected long _activity;

        public ActivityPortRevision() { }

        public virtual long ActivityPortRevisionPointId
        {
            get { return _activityPortRevisionPointId; }
        }

        public virtual long ActivityPortId
        {
            get { return _activityPortId; }
        }

        public virtual bool IsInput
        {
            get { return _isInput; }
        }

        /// <summary>
        /// Specialises the dependency's client end: resolves _clientElement to an ActivityRevision
        /// at ContextRevisionPointId through the mapping variant of the query service, which takes
        /// no separate base type name.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual ActivityRevision SourceActivity
        {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(this._session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._clientElement, this.ContextRevisionPointId); }
        }

        public virtual ActivityRevision GetSourceActivity(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(this._session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._clientElement, contextRevisionPointId);
        }

        /// <summary>
        /// The server end is resolved from _serverElement and typed only as IElementRevision, so
        /// callers must test the concrete type themselves.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision Element
        {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(this._session, "IElementRevision", "IElementId", "IElementRevisionPointId", this._serverElement, this.ContextRevisionPointId); }
        }

        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision GetElement(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(this._session, "IElementRevision", "IElementId", "IElementRevisionPointId", this._serverElement, contextRevisionPointId);
        }

        /// <summary>
        /// Loads the accepted port state revisions owned by this port, matched on the ActivityPort
        /// member against _activityPortId, the entity id rather than the revision point, at
        /// ContextRevisionPointId with the supplied cache.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<AcceptedActivityPortStateRevision> GetAcceptedActivityPortStates(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AcceptedActivityPortStateRevision>(this._session, "AcceptedActivityPortStateRevision", "AcceptedActivityPortStateRevision", "AcceptedActivityPortStateId", "ActivityPort", "AcceptedActivityPortStateRevisionPointId", this._activityPortId, this.ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// The port's owner, read from _owner; it resolves to the same revision type as
        /// SourceActivity but through a different stored id.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ActivityRevision Activity
        {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(this._session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._owner, this.ContextRevisionPointId); }
        }

        public virtual ActivityRevision GetActivity(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(this._session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._owner, contextRevisionPointId);
        }

        /// <summary>
        /// Returns the service's result as is: unlike the working times in
        /// ActivityResourceRevision, no Delete revisions are filtered out and no context point is
        /// stamped on the items.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<AcceptedActivityPortStateRevision> GetAcceptedActivityPortStates(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AcceptedActivityPortStateRevision>(this._session, "AcceptedActivityPortStateRevision", "AcceptedActivityPortStateRevision", "AcceptedActivityPortStateId", "ActivityPort", "AcceptedActivityPortStateRevisionPointId", this._activityPortId, contextRevisionPointId);
        }

        public virtual System.Collections.ObjectModel.ReadOnlyCollection<AcceptedActivityPortStateRevision> AcceptedActivityPortStates
        {
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AcceptedActivityPortStateRevision>(this._session, "AcceptedActivityPortStateRevision", "AcceptedActivityPortStateRevision", "AcceptedActivityPortStateId", "ActivityPort", "AcceptedActivityPortStateRevisionPointId", this._activityPortId, this.ContextRevisionPointId); }
        }
    }
}
