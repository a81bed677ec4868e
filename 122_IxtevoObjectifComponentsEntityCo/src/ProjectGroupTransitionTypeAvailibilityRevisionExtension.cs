using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Удобные методы расширения для получения ревизий.
    /// Содержит следующие методы расширения.
    /// Для получения ревизии сущности
    ///   - GetRevisionByRevisionPointId
    ///   - GetRevisionsByRevisionTime
    ///   - GetLastRevision
    /// Для получения удаленных сущностей
    ///   - GetDeletedEntities
    /// </summary>
    public static class ProjectGroupTransitionTypeAvailibilityRevisionExtension
    {
        #region Получение ревизии сущности.
        
        /// <summary>
        /// Возвращает ревизию для данной сущности, которая была создана в ревизии ревизионного пункта с идентификатором revisionPointId.
        /// Если ревизия, созданная в данном ревизионном пункте, не найдена, то будет возвращена ревизия, созданная в ближайшем пункте до данного.
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию.</param>
        /// <param name="session">Риа-сессия.</param>
        /// <param name="revisionPointId">Идентификатор ревизионного пункта, в котором была создана ревизия ревизионного пункта с идентификатором revisionPointId. Для получения последней ревизии передайте {@link RiaSession#getRevisionPointId()}.</param>
        /// <returns>Ревизия данной сущности.</returns>
        public static ProjectGroupTransitionTypeAvailibilityRevision GetRevisionByRevisionPointId(this ProjectGroupTransitionTypeAvailibility entity, RiaSession session, long revisionPointId)
        {
            // The RIA session is not null-checked; the entity check is done in the ISession
            // overload.
            var nhSession = session.GetNHibernateSession();
            // Forwarding keeps one place for the entity check and the query call.
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Возвращает ревизию для данной сущности, которая была создана в ревизии ревизионного пункта с идентификатором revisionPointId.
        /// Если ревизия, созданная в данном ревизионном пункте, не найдена, то будет возвращена ревизия, созданная в ближайшем пункте до данного.
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию.</param>
        /// <param name="session">NHibernate-сессия.</param>
        /// <param name="revisionPointId">Идентификатор ревизионного пункта, в котором была создана ревизия ревизионного пункта с идентификатором revisionPointId. Для получения последней ревизии передайте {@link RiaSession#getRevisionPointId()}.</param>
        /// <returns>Ревизия данной сущности.</returns>
        public static ProjectGroupTransitionTypeAvailibilityRevision GetRevisionByRevisionPointId(this ProjectGroupTransitionTypeAvailibility entity, ISession session, long revisionPointId)
        {
			// Checked before entity.Id is read below.
			if (entity == null)
            {
                throw new ArgumentException(@"Entity cannot be null.", nameof(entity));
            }
            // Lookup uses the numeric Id against the ProjectGroupTransitionTypeAvailibilityId
            // column. The names keep the entity's spelling and must match the mapping exactly.
            return RevisionQueryService.GetRevisionByRevisionPointId<ProjectGroupTransitionTypeAvailibilityRevision>(session, @"ProjectGroupTransitionTypeAvailibilityRevision", @"ProjectGroupTransitionTypeAvailibilityId", @"ProjectGroupTransitionTypeAvailibilityRevisionPointId", entity.Id, revisionPointId);
		}

		/// <summary>
        /// Возвращает ревизии для данной сущности, которые была созданы в ревизионных пунктах, в период времени с startRevisionTime по endRevisionTime включая эти границы.
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию.</param>
        /// <param name="session">Риа-сессия.</param>
        /// <param name="startRevisionTime">Начало границы.</param>
        /// <param name="endRevisionTime">Конец границы.</param>
        /// <returns>Ревизии данной сущности.</returns>
        public static ReadOnlyCollection<ProjectGroupTransitionTypeAvailibilityRevision> GetRevisionsByRevisionTime(this ProjectGroupTransitionTypeAvailibility entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
			// Entity is checked before session, so it is the one reported when both are null.
			if (entity == null)
            {
                throw new ArgumentException(@"Entity cannot be null.", nameof(entity));
            }
            // This overload validates the session itself because it has no ISession counterpart.
            if (session == null)
			{
				throw new ArgumentException(@"RiaSession cannot be null.", @"session");
			}
			var nhSession = session.GetNHibernateSession();
            // The entity is matched by Uuid, not Id. Both bounds are inclusive.
            return RevisionQueryService.GetRevisionsByRevisionTime<ProjectGroupTransitionTypeAvailibilityRevision>(nhSession, @"ProjectGroupTransitionTypeAvailibilityRevision", @"ProjectGroupTransitionTypeAvailibilityRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
        /// Возвращает последнюю ревизию сущности.
		/// В качестве сессии используется RiaSessionV1
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию</param>
        /// <param name="session">Риа-сессия.</param>
        /// <returns>Последняя ревизия сущности{@link RiaSession#getRevisionPointId()} равному revisionPointId.</returns>
        public static ProjectGroupTransitionTypeAvailibilityRevision GetLastRevision(this ProjectGroupTransitionTypeAvailibility entity, RiaSession session)
        {
            // There is no null check on session before this call.
            var nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Возвращает последнюю ревизию сущности.
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию</param>
        /// <param name="session">NHibernate-сессия.</param>
        /// <returns>Последняя ревизия сущности{@link RiaSession#getRevisionPointId()} равному revisionPointId.</returns>
        public static ProjectGroupTransitionTypeAvailibilityRevision GetLastRevision(this ProjectGroupTransitionTypeAvailibility entity, ISession session)
        {
			// Null entity is rejected before entity.Id is read.
			if (entity == null)
            {
                throw new ArgumentException(@"Entity cannot be null.", nameof(entity));
            }
            // Returns the newest revision for this Id; the result when none exists comes from the
            // query service.
            return RevisionQueryService.GetLastRevision<ProjectGroupTransitionTypeAvailibilityRevision>(session, @"ProjectGroupTransitionTypeAvailibilityRevision", @"ProjectGroupTransitionTypeAvailibilityId", @"ProjectGroupTransitionTypeAvailibilityRevisionPointId", entity.Id);
		}


		#endregion

		#region Получение удаленных ревизий
		/// <summary>
		/// Получить удаленные за период ревизии данной сущности.
		/// </summary>
		/// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
		/// <param name="session">Риа-сессия.</param>
		/// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
		public static IEnumerable<ProjectGroupTransitionTypeAvailibilityRevision> GetDeletedEntities(this ProjectGroupTransitionTypeAvailibility entity, RiaSession session, Guid systemUuid)
		{
		    // The entity is not read by the deleted-entity overloads; only the session is
		    // validated.
		    if (session == null)
		    {
		        throw new ArgumentException(@"RiaSession cannot be null.", @"session");
		    }
			// 0L includes every deleted revision.
			return entity.GetDeletedEntities(session, 0L, systemUuid);
		}

        /// <summary>
        /// Получить удаленные за период ревизии данной сущности.
        /// </summary>
        /// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
        /// <param name="session">NHibernate-сессия.</param>
        /// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
        public static IEnumerable<ProjectGroupTransitionTypeAvailibilityRevision> GetDeletedEntities(this ProjectGroupTransitionTypeAvailibility entity, ISession session, Guid systemUuid)
        {
            // No session validation; a null ISession goes straight to the query service.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

		/// <summary>
		/// Получить удаленные за период ревизии данной сущности.
		/// </summary>
		/// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
		/// <param name="session">Риа-сессия.</param>
		/// <param name="startRevisionPointId">Начало границы. Для получения всех ревизий передайте 0.</param>
		/// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
		public static IEnumerable<ProjectGroupTransitionTypeAvailibilityRevision> GetDeletedEntities(this ProjectGroupTransitionTypeAvailibility entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
		    // The session is checked before it is dereferenced.
		    if (session == null)
		    {
		        throw new ArgumentException(@"RiaSession cannot be null.", @"session");
		    }
            var nhSession = session.GetNHibernateSession();
			return entity.GetDeletedEntities(nhSession, startRevisionPointId, systemUuid);
		}

        /// <summary>
        /// Получить удаленные за период ревизии данной сущности.
        /// </summary>
        /// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
        /// <param name="session">NHibernate-сессия.</param>
        /// <param name="startRevisionPointId">Начало границы. Для получения всех ревизий передайте 0.</param>
        /// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
        public static IEnumerable<ProjectGroupTransitionTypeAvailibilityRevision> GetDeletedEntities(this ProjectGroupTransitionTypeAvailibility entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Returns all deleted ProjectGroupTransitionTypeAvailibility revisions after
            // startRevisionPointId for systemUuid, independent of the entity the call was made on.
            return RevisionQueryService.GetDeletedEntities<ProjectGroupTransitionTypeAvailibilityRevision>(session, @"ProjectGroupTransitionTypeAvailibilityRevision", @"ProjectGroupTransitionTypeAvailibilityRevisionPointId", startRevisionPointId, systemUuid);
        }

		#endregion
    }
}
