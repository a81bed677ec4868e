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
    public static class HierarchicalQueryJoinRevisionExtension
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
        public static HierarchicalQueryJoinRevision GetRevisionByRevisionPointId(this HierarchicalQueryJoin entity, RiaSession session, long revisionPointId)
        {
            // The RIA session is not null-checked here; the entity null check happens in the
            // ISession overload it forwards to.
            var nhSession = session.GetNHibernateSession();
            // Forwarding keeps a single place for the entity check and the query call, so both
            // overloads behave the same for a given NHibernate session.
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
        public static HierarchicalQueryJoinRevision GetRevisionByRevisionPointId(this HierarchicalQueryJoin entity, ISession session, long revisionPointId)
        {
			// The check comes before the query because entity.Id is read below; a null entity
			// raises ArgumentException, not NullReferenceException.
			if (entity == null)
            {
                throw new ArgumentException(@"Entity cannot be null.", nameof(entity));
            }
            // Lookup is by the numeric Id against the HierarchicalQueryJoinId column, unlike the
            // time-range query, which matches by Uuid. The string arguments must match the mapped
            // entity and property names.
            return RevisionQueryService.GetRevisionByRevisionPointId<HierarchicalQueryJoinRevision>(session, @"HierarchicalQueryJoinRevision", @"HierarchicalQueryJoinId", @"HierarchicalQueryJoinRevisionPointId", entity.Id, revisionPointId);
		}

		/// <summary>
        /// Возвращает ревизии для данной сущности, которые была созданы в ревизионных пунктах, в период времени с startRevisionTime по endRevisionTime включая эти границы.
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию.</param>
        /// <param name="session">Риа-сессия.</param>
        /// <param name="startRevisionTime">Начало границы.</param>
        /// <param name="endRevisionTime">Конец границы.</param>
        /// <returns>Ревизии данной сущности.</returns>
        public static ReadOnlyCollection<HierarchicalQueryJoinRevision> GetRevisionsByRevisionTime(this HierarchicalQueryJoin entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
			// Entity is checked before session, so when both are null the error names the entity.
			if (entity == null)
            {
                throw new ArgumentException(@"Entity cannot be null.", nameof(entity));
            }
            // Unlike the RIA overloads of GetRevisionByRevisionPointId and GetLastRevision, this
            // method checks the session itself, because it has no ISession overload to forward to.
            if (session == null)
			{
				throw new ArgumentException(@"RiaSession cannot be null.", @"session");
			}
			var nhSession = session.GetNHibernateSession();
            // The entity is matched by Uuid, not Id, so revisions are found by Uuid rather than by
            // the numeric Id. Both time bounds are inclusive.
            return RevisionQueryService.GetRevisionsByRevisionTime<HierarchicalQueryJoinRevision>(nhSession, @"HierarchicalQueryJoinRevision", @"HierarchicalQueryJoinRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
        /// Возвращает последнюю ревизию сущности.
		/// В качестве сессии используется RiaSessionV1
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию</param>
        /// <param name="session">Риа-сессия.</param>
        /// <returns>Последняя ревизия сущности{@link RiaSession#getRevisionPointId()} равному revisionPointId.</returns>
        public static HierarchicalQueryJoinRevision GetLastRevision(this HierarchicalQueryJoin entity, RiaSession session)
        {
            // There is no null check on session here; a null RIA session fails on this call rather
            // than with ArgumentException.
            var nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Возвращает последнюю ревизию сущности.
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию</param>
        /// <param name="session">NHibernate-сессия.</param>
        /// <returns>Последняя ревизия сущности{@link RiaSession#getRevisionPointId()} равному revisionPointId.</returns>
        public static HierarchicalQueryJoinRevision GetLastRevision(this HierarchicalQueryJoin entity, ISession session)
        {
			// Null entity is rejected before entity.Id is read.
			if (entity == null)
            {
                throw new ArgumentException(@"Entity cannot be null.", nameof(entity));
            }
            // Returns the newest revision by revision point for this Id; the result for an entity
            // with no revisions depends on the query service.
            return RevisionQueryService.GetLastRevision<HierarchicalQueryJoinRevision>(session, @"HierarchicalQueryJoinRevision", @"HierarchicalQueryJoinId", @"HierarchicalQueryJoinRevisionPointId", entity.Id);
		}


		#endregion

		#region Получение удаленных ревизий
		/// <summary>
		/// Получить удаленные за период ревизии данной сущности.
		/// </summary>
		/// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
		/// <param name="session">Риа-сессия.</param>
		/// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
		public static IEnumerable<HierarchicalQueryJoinRevision> GetDeletedEntities(this HierarchicalQueryJoin entity, RiaSession session, Guid systemUuid)
		{
		    // The entity itself is never checked or read in any GetDeletedEntities overload; it
		    // only selects the overload, so a null entity is accepted.
		    if (session == null)
		    {
		        throw new ArgumentException(@"RiaSession cannot be null.", @"session");
		    }
			// 0L as the start revision point means all deleted revisions from the beginning are
			// returned.
			return entity.GetDeletedEntities(session, 0L, systemUuid);
		}

        /// <summary>
        /// Получить удаленные за период ревизии данной сущности.
        /// </summary>
        /// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
        /// <param name="session">NHibernate-сессия.</param>
        /// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
        public static IEnumerable<HierarchicalQueryJoinRevision> GetDeletedEntities(this HierarchicalQueryJoin entity, ISession session, Guid systemUuid)
        {
            // No session check here; a null ISession is passed straight on to the query service.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

		/// <summary>
		/// Получить удаленные за период ревизии данной сущности.
		/// </summary>
		/// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
		/// <param name="session">Риа-сессия.</param>
		/// <param name="startRevisionPointId">Начало границы. Для получения всех ревизий передайте 0.</param>
		/// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
		public static IEnumerable<HierarchicalQueryJoinRevision> GetDeletedEntities(this HierarchicalQueryJoin entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
		    // The session is checked before GetNHibernateSession is called, so a null session
		    // raises ArgumentException.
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
        public static IEnumerable<HierarchicalQueryJoinRevision> GetDeletedEntities(this HierarchicalQueryJoin entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The query is not keyed on the entity: it returns deleted revisions of every
            // HierarchicalQueryJoin after startRevisionPointId for the given systemUuid.
            return RevisionQueryService.GetDeletedEntities<HierarchicalQueryJoinRevision>(session, @"HierarchicalQueryJoinRevision", @"HierarchicalQueryJoinRevisionPointId", startRevisionPointId, systemUuid);
        }

		#endregion
    }
}
