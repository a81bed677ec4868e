/*
 * Retrieves stored revisions of a DescriptionTemplate through extension methods that call
 * RevisionQueryService with the name "DescriptionTemplateRevision" and column names from nameof.
 * Every lookup except the time-range one has an ISession overload holding the logic. The matching
 * RiaSession overload only converts the session with GetNHibernateSession and forwards. Lookups by
 * revision point and the last revision identify the template by its Id, while the time-range
 * lookup uses its Uuid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NHibernate;
using log4net;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class DescriptionTemplateRevisionExtension
    {
        /// <summary>
        /// The session is converted before anything is checked; the entity null check happens in
        /// the ISession overload.
        /// </summary>
        public static DescriptionTemplateRevision GetRevisionByRevisionPointId(
			this DescriptionTemplate entity, RiaSession session, Int64 revisionPointId)
		{
			var nhibernateSession = session.GetNHibernateSession();

			return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
		}

		// This method returns entity revisions that belong to entity with the given
        // entity uuid and which all were modified between the given time periods (including
        // the values which were given with startRevisionTime and endRevisionTime parameters).
        public static ReadOnlyCollection<DescriptionTemplateRevision> GetRevisionsByRevisionTime(
            this DescriptionTemplate entity, RiaSession session, DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
			// These checks run in order (entity, then session) and must precede the
			// GetNHibernateSession call on session.
			if(entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

            if(session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

			var nhibernateSession = session.GetNHibernateSession();

			// The template's Uuid, the revision point column name and both time bounds go to the
			// service unchanged.
			return RevisionQueryService.GetRevisionsByRevisionTime<DescriptionTemplateRevision>(nhibernateSession,
				"DescriptionTemplateRevision", nameof(DescriptionTemplateRevision.DescriptionTemplateRevisionPointId),
				entity.Uuid, startRevisionTime, endRevisionTime);
        }
        
        /// <summary>
        /// The service gets the DescriptionTemplateId column paired with entity.Id and the revision
        /// point column paired with revisionPointId, asking for this template's revision at that
        /// point.
        /// </summary>
        public static DescriptionTemplateRevision GetRevisionByRevisionPointId(
          this DescriptionTemplate entity, ISession session, Int64 revisionPointId)
        {
          if(entity == null)
          {
            throw new ArgumentException("Entity cannot be null.", "entity");
          }

          return RevisionQueryService.GetRevisionByRevisionPointId<DescriptionTemplateRevision>(session,
            "DescriptionTemplateRevision", nameof(DescriptionTemplateRevision.DescriptionTemplateId),
            nameof(DescriptionTemplateRevision.DescriptionTemplateRevisionPointId),
            entity.Id, revisionPointId);
        }
        /// <summary>
        /// This delegates directly; only entity is validated, inside the ISession overload.
        /// </summary>
        public static DescriptionTemplateRevision GetLastRevision(
			this DescriptionTemplate entity, RiaSession session)
		{
			var nhibernateSession = session.GetNHibernateSession();

			return GetLastRevision(entity, nhibernateSession);
		}

        /// <summary>
        /// This uses the same column pair and entity.Id as the lookup by point but leaves out a
        /// point id, so which revision is last is decided by the service.
        /// </summary>
        public static DescriptionTemplateRevision GetLastRevision(
            this DescriptionTemplate entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<DescriptionTemplateRevision>(session,
                "DescriptionTemplateRevision",
                nameof(DescriptionTemplateRevision.DescriptionTemplateId),
                nameof(DescriptionTemplateRevision.DescriptionTemplateRevisionPointId),
                entity.Id);
        }
        
        /// <summary>
        /// This passes 0 as the start point. As an Int64 it binds to the RiaSession overload with
        /// startRevisionPointId, which checks session once more and then unwraps it.
        /// </summary>
        public static IEnumerable<DescriptionTemplateRevision> GetDeletedEntities(
            this DescriptionTemplate entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// For an ISession, 0 binds to the ISession overload taking a start point, which calls the
        /// service.
        /// </summary>
        public static IEnumerable<DescriptionTemplateRevision> GetDeletedEntities(
          this DescriptionTemplate entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// session is checked before its NHibernate session is taken; startRevisionPointId passes
        /// through as given.
        /// </summary>
        public static IEnumerable<DescriptionTemplateRevision> GetDeletedEntities(
            this DescriptionTemplate entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<DescriptionTemplateRevision> GetDeletedEntities(
          this DescriptionTemplate entity, ISession session, Int64 startRevisionPointId,
          Guid systemUuid)
        {
          // Each GetDeletedEntities overload ends in this call. It sends the revision type name,
          // the revision point column, the start point and systemUuid.
          return RevisionQueryService.GetDeletedEntities<DescriptionTemplateRevision>(session,
            "DescriptionTemplateRevision",
            nameof(DescriptionTemplateRevision.DescriptionTemplateRevisionPointId),
            startRevisionPointId, systemUuid);
        }
    }
}
