/*
 * Holds one stored revision of a formula parameter as an object loaded by NHibernate. Ids, kind,
 * uuid and revision-point number are exposed read-only. The ILifecycle hooks remember the loading
 * session and allow inserts, updates or deletes only when the session's RiaSession mode permits
 * them. Nothing here assigns those fields, so their values are whatever the persistence layer
 * loads.
 */
using System;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Read-only snapshot of one formula parameter at one revision point; the referenced entity is
    /// resolved in FormulaParameterRevision.cs.
    /// </summary>
    public partial class FormulaParameterRevision
    {
        private long _id;
        private long _formulaParameterId;
        private EntityRevisionKind _revisionKind;
        private Guid _uuid;
        private bool _deletedRevisionStub;
        private long _formulaParameterRevisionPointId;
        /// <summary>
        /// Nullable, so having no value stays distinct from 0.
        /// </summary>
        protected long? _referencedEntity;
        /// <summary>
        /// Set only in OnLoad; null until a session has loaded the object.
        /// </summary>
        protected ISession _session;

        public virtual long Id => _id;
        public virtual long FormulaParameterId => _formulaParameterId;
        public FormulaParameterRevision()
        {
            // empty contructor for Hibernate
        }

        public virtual EntityRevisionKind RevisionKind => _revisionKind;
        public virtual long ContextRevisionPointId { get; set; }
        public virtual long OriginalId => FormulaParameterId;
        public virtual Guid Uuid => _uuid;
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }
        public virtual long FormulaParameterRevisionPointId => _formulaParameterRevisionPointId;
        public virtual long RevisionPointId => FormulaParameterRevisionPointId;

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
            // Every load resets ContextRevisionPointId to this record's revision point,
            // overwriting whatever a caller set before.
            ContextRevisionPointId = FormulaParameterRevisionPointId;
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            // The session must map to a RiaSession and also carry AllowRevisionAdd; without a
            // RiaSession the save is vetoed whatever the flags. Example: a mode holding only
            // AllowRevisionAdd lets this insert through, while OnUpdate and OnDelete still veto.
            if (s.TryGetRiaSession(out riaSession) && riaSession.Mode.HasFlag(global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionAdd))
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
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
            return LifecycleVeto.Veto;
        }
        #endregion ILifecycle Members
    }
}
