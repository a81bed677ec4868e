/*
 * Represents one saved revision of a task definition, loaded by NHibernate and tied to
 * TaskDefinition by its RevisionedEntityType attribute. The type-specific TaskDefinitionId and
 * TaskDefinitionRevisionPointId are also offered as OriginalId and RevisionPointId. The ILifecycle
 * hooks store the session on load and let a write through only when the session's RiaSession mode
 * holds the matching Allow flag.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;
using System;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Read-only snapshot of one task definition at one revision point.
    /// </summary>
    [RevisionedEntityType(typeof(TaskDefinition))]
    public class TaskDefinitionRevision : ILifecycle, IRevision
    {
        private long _id;
        private long _taskDefinitionId;
        private EntityRevisionKind _revisionKind;
        private Guid _uuid;
        private bool _deletedRevisionStub;
        private long _taskDefinitionRevisionPointId;
        /// <summary>
        /// Assigned in OnLoad and otherwise untouched here; being protected, it is readable from
        /// derived code.
        /// </summary>
        protected ISession _session;

        public virtual long Id => _id;
        public virtual long TaskDefinitionId => _taskDefinitionId;
        public TaskDefinitionRevision()
        {
            // empty contructor for Hibernate
        }

        public virtual EntityRevisionKind RevisionKind => _revisionKind;
        public virtual long ContextRevisionPointId { get; set; }
        /// <summary>
        /// OriginalId points back to the live task definition's id; RevisionPointId gives the
        /// revision point this row belongs to.
        /// </summary>
        public virtual long OriginalId => TaskDefinitionId;
        public virtual Guid Uuid => _uuid;
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }
        public virtual long TaskDefinitionRevisionPointId => _taskDefinitionRevisionPointId;
        public virtual long RevisionPointId => TaskDefinitionRevisionPointId;

        #region ILifecycle Members

        /// <summary>
        /// Stores the loading session and resets the context to this record's revision point.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // Callers may set ContextRevisionPointId, but each load resets it to this row's own
            // revision point.
            ContextRevisionPointId = TaskDefinitionRevisionPointId;
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession) && riaSession.Mode.HasFlag(global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionAdd))
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            // Updates need AllowRevisionUpdate, a flag separate from Add and Delete, so a mode can
            // allow new revisions while refusing changes to stored ones.
            if (s.TryGetRiaSession(out riaSession) && riaSession.Mode.HasFlag(global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionUpdate))
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession) && riaSession.Mode.HasFlag(global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionDelete))
            {
                return LifecycleVeto.NoVeto;
            }
            // Reached when the session has no RiaSession or lacks AllowRevisionDelete; the delete
            // is vetoed.
            return LifecycleVeto.Veto;
        }
        #endregion ILifecycle Members
    }
}
