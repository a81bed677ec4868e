/*
 * Adds revision lookups to Extension entities by forwarding to RevisionQueryService with the
 * ExtensionRevision table name and its ExtensionId and ExtensionRevisionPointId columns. Each
 * RiaSession overload unwraps the session with GetNHibernateSession and calls the matching
 * ISession overload, where the work is done. Lookups by revision point or for the latest revision
 * key on entity.Id, and the time-range lookup keys on entity.Uuid. The deleted-entity lookups take
 * nothing from the entity, only a start point (0 by default) and a system Uuid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods for the <see cref="Extension" />-class.
    /// </summary>
    public static class ExtensionRevisionExtension
    {
        /// <summary>
        /// Unwraps the session and hands off; the entity check follows in the ISession overload.
        /// </summary>
        public static ExtensionRevision GetRevisionByRevisionPointId(this Extension entity, RiaSession session, long revisionPointId)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhibernateSession, revisionPointId);
        }

        public static ExtensionRevision GetRevisionByRevisionPointId(this Extension entity, ISession session, long revisionPointId)
        {
            // A null entity fails fast with ArgumentException naming the parameter, before any
            // query.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // For Id 3 and point 50 this asks for the ExtensionRevision row with ExtensionId 3 at
            // revision point 50.
            return RevisionQueryService.GetRevisionByRevisionPointId<ExtensionRevision>(session, "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", entity.Id, revisionPointId);
        }

        public static ReadOnlyCollection<ExtensionRevision> GetRevisionsByRevisionTime(this Extension entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // This overload validates session itself because it calls GetNHibernateSession inline
            // rather than delegating.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Only the revision-point column is named; rows are matched by entity.Uuid between the
            // two revision times.
            return RevisionQueryService.GetRevisionsByRevisionTime<ExtensionRevision>(session.GetNHibernateSession(), "ExtensionRevision", "ExtensionRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static ExtensionRevision GetLastRevision(this Extension entity, RiaSession session)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhibernateSession);
        }

        public static ExtensionRevision GetLastRevision(this Extension entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Without a revision point, RevisionQueryService is left to select the latest revision
            // for entity.Id.
            return RevisionQueryService.GetLastRevision<ExtensionRevision>(session, "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", entity.Id);
        }

        public static IEnumerable<ExtensionRevision> GetDeletedEntities(this Extension entity, RiaSession session, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Resolves to the RiaSession overload with a start point of 0, which checks session
            // again before unwrapping.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<ExtensionRevision> GetDeletedEntities(this Extension entity, ISession session, System.Guid systemUuid)
        {
            // Delegates to the ISession overload with start point 0.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<ExtensionRevision> GetDeletedEntities(this Extension entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<ExtensionRevision> GetDeletedEntities(this Extension entity, ISession session, long startRevisionPointId, System.Guid systemUuid)
        {
            // The entity argument is unused here, so any Extension reference, even null, gives the
            // same result for the same start point and systemUuid.
            return RevisionQueryService.GetDeletedEntities<ExtensionRevision>(session, "ExtensionRevision", "ExtensionRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
