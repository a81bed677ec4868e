/*
 * Holds a stored revision of a control flow between activities: its relationship type, a loop-back
 * flag and a delay given as a number plus a time unit. The source activity is resolved from the
 * stored _sourceActivity id, and the target activity from the _owner reference. Both are fetched
 * through RevisionQueryService as of ContextRevisionPointId, or as of a revision point the caller
 * passes in.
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
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    
    [RevisionedEntityType(typeof(ControlFlow))]
    [SerializableAttribute()]
    public partial class ControlFlowRevision : IElementRevision
    {
        
        #region Constructor

        /// <summary>
        /// Leaves every field at its default value.
        /// </summary>
        public ControlFlowRevision()
        {
        }

        #endregion //Constructor
        
        #region Property
        
        private long _controlFlowRevisionPointId;
        
        public virtual long ControlFlowRevisionPointId { get { return _controlFlowRevisionPointId; } }
        
        private long _controlFlowId;
        
        public virtual long ControlFlowId { get { return _controlFlowId; } }
        
        private ControlFlowRelationshipType _relationshipType;
        
        public virtual ControlFlowRelationshipType RelationshipType { get { return _relationshipType; } }
        
        private bool _isLoopBack;
        
        public virtual bool IsLoopBack { get { return _isLoopBack; } }
        
        private long _delayDuration;
        
        /// <summary>
        /// The number has no unit of its own; read it together with DelayDurationUnit.
        /// </summary>
        public virtual long DelayDuration { get { return _delayDuration; } }
        
        private TimeUnit _delayDurationUnit;
        
        public virtual TimeUnit DelayDurationUnit { get { return _delayDurationUnit; } }
        
        /// <summary>
        /// Stored id of the source activity. It is a plain long, so GetSourceActivityId always
        /// returns a value.
        /// </summary>
        protected long _sourceActivity;


        public virtual System.Nullable<Int64> GetSourceActivityId()
        {
            return _sourceActivity;
        }

        public virtual ActivityRevision GetSourceActivity(IEntityRevisionCache entityRevisionCache)
        {
            // Uses the current ContextRevisionPointId and passes the cache to the service along
            // with the usual lookup arguments.
            return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(_session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _sourceActivity, this.ContextRevisionPointId, entityRevisionCache);
        }
        /// <summary>
        /// Returns the
        ///  revision.
        /// </summary>
        public virtual ActivityRevision SourceActivity
        {
            get
            {
                // The point is read on each access, so changing ContextRevisionPointId changes
                // which source activity revision is returned.
                return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(_session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _sourceActivity, this.ContextRevisionPointId);
            }
        }
        

        public virtual ActivityRevision GetSourceActivity(long contextRevisionPointId)
        {
            // Explicit-point variant that leaves ContextRevisionPointId unchanged.
            return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(_session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _sourceActivity, contextRevisionPointId);
        }
        
        protected long _targetActivity;

        /// <summary>
        /// Returns the
        ///  revision.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual ActivityRevision TargetActivity
        {
            get
            {
                // Resolves through _owner with GetInverseMappingRelationshipRevision, so the
                // target is the activity recorded as this element's owner. The Subsets attribute
                // ties this property to the Owner relationship of IElementRevision.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(_session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _owner, this.ContextRevisionPointId);
            }
        }

        public virtual ActivityRevision GetTargetActivity(long contextRevisionPointId)
        {
            // Same owner-based lookup as TargetActivity, at the revision point the caller
            // supplies.
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(_session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", _owner, contextRevisionPointId);
        }
        
        #endregion //Property
        


    }
}
