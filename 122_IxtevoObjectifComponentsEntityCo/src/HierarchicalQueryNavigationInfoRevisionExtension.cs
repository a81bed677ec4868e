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
    public static class HierarchicalQueryNavigationInfoRevisionExtension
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
        public static HierarchicalQueryNavigationInfoRevision GetRevisionByRevisionPointId(this HierarchicalQueryNavigationInfo entity, RiaSession session, long revisionPointId)
        {
            // The session is not null-checked here; the entity check happens in the ISession
            // overload it forwards to.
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
        public static HierarchicalQueryNavigationInfoRevision GetRevisionByRevisionPointId(this HierarchicalQueryNavigationInfo entity, ISession session, long revisionPointId)
        {
			// Checked before entity.Id is read below.
			if (entity == null)
            {
                throw new ArgumentException(@"Entity cannot be null.", nameof(entity));
            }
            // Lookup uses the numeric Id against the HierarchicalQueryNavigationInfoId column. The
            // string names must match the revision mapping.
            return RevisionQueryService.GetRevisionByRevisionPointId<HierarchicalQueryNavigationInfoRevision>(session, @"HierarchicalQueryNavigationInfoRevision", @"HierarchicalQueryNavigationInfoId", @"HierarchicalQueryNavigationInfoRevisionPointId", entity.Id, revisionPointId);
		}

		/// <summary>
        /// Возвращает ревизии для данной сущности, которые была созданы в ревизионных пунктах, в период времени с startRevisionTime по endRevisionTime включая эти границы.
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию.</param>
        /// <param name="session">Риа-сессия.</param>
        /// <param name="startRevisionTime">Начало границы.</param>
        /// <param name="endRevisionTime">Конец границы.</param>
        /// <returns>Ревизии данной сущности.</returns>
        public static ReadOnlyCollection<HierarchicalQueryNavigationInfoRevision> GetRevisionsByRevisionTime(this HierarchicalQueryNavigationInfo entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
			// Entity is checked first, so when both arguments are null the entity is the one
			// reported.
			if (entity == null)
            {
                throw new ArgumentException(@"Entity cannot be null.", nameof(entity));
            }
            // The session is validated here because there is no ISession overload of this method
            // to forward to.
            if (session == null)
			{
				throw new ArgumentException(@"RiaSession cannot be null.", @"session");
			}
			var nhSession = session.GetNHibernateSession();
            // The entity is matched by Uuid rather than Id. Both time bounds are inclusive.
            return RevisionQueryService.GetRevisionsByRevisionTime<HierarchicalQueryNavigationInfoRevision>(nhSession, @"HierarchicalQueryNavigationInfoRevision", @"HierarchicalQueryNavigationInfoRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
        /// Возвращает последнюю ревизию сущности.
		/// В качестве сессии используется RiaSessionV1
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию</param>
        /// <param name="session">Риа-сессия.</param>
        /// <returns>Последняя ревизия сущности{@link RiaSession#getRevisionPointId()} равному revisionPointId.</returns>
        public static HierarchicalQueryNavigationInfoRevision GetLastRevision(this HierarchicalQueryNavigationInfo entity, RiaSession session)
        {
            // A null RIA session is not caught with ArgumentException; it fails on this call.
            var nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Возвращает последнюю ревизию сущности.
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию</param>
        /// <param name="session">NHibernate-сессия.</param>
        /// <returns>Последняя ревизия сущности{@link RiaSession#getRevisionPointId()} равному revisionPointId.</returns>
        public static HierarchicalQueryNavigationInfoRevision GetLastRevision(this HierarchicalQueryNavigationInfo entity, ISession session)
        {
			// Null entity is rejected before entity.Id is read.
			if (entity == null)
            {
                throw new ArgumentException(@"Entity cannot be null.", nameof(entity));
            }
            // Returns the newest revision for this Id; the behaviour when none exists belongs to
            // the query service.
            return RevisionQueryService.GetLastRevision<HierarchicalQueryNavigationInfoRevision>(session, @"HierarchicalQueryNavigationInfoRevision", @"HierarchicalQueryNavigationInfoId", @"HierarchicalQueryNavigationInfoRevisionPointId", entity.Id);
		}


		#endregion

		#region Получение удаленных ревизий
		/// <summary>
		/// Получить удаленные за период ревизии данной сущности.
		/// </summary>
		/// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
		/// <param name="session">Риа-сессия.</param>
		/// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
		public static IEnumerable<HierarchicalQueryNavigationInfoRevision> GetDeletedEntities(this HierarchicalQueryNavigationInfo entity, RiaSession session, Guid systemUuid)
		{
		    // The entity is not used by the deleted-entity queries, so a null entity is allowed;
		    // only the session is checked.
		    if (session == null)
		    {
		        throw new ArgumentException(@"RiaSession cannot be null.", @"session");
		    }
			// 0L as the start point includes all deleted revisions.
			return entity.GetDeletedEntities(session, 0L, systemUuid);
		}

        /// <summary>
        /// Получить удаленные за период ревизии данной сущности.
        /// </summary>
        /// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
        /// <param name="session">NHibernate-сессия.</param>
        /// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
        public static IEnumerable<HierarchicalQueryNavigationInfoRevision> GetDeletedEntities(this HierarchicalQueryNavigationInfo entity, ISession session, Guid systemUuid)
        {
            // No session check; a null ISession reaches the query service unchanged.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

		/// <summary>
		/// Получить удаленные за период ревизии данной сущности.
		/// </summary>
		/// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
		/// <param name="session">Риа-сессия.</param>
		/// <param name="startRevisionPointId">Начало границы. Для получения всех ревизий передайте 0.</param>
		/// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
		public static IEnumerable<HierarchicalQueryNavigationInfoRevision> GetDeletedEntities(this HierarchicalQueryNavigationInfo entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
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
        public static IEnumerable<HierarchicalQueryNavigationInfoRevision> GetDeletedEntities(this HierarchicalQueryNavigationInfo entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Returns deleted HierarchicalQueryNavigationInfo revisions after startRevisionPointId
            // for systemUuid, regardless of which entity the call was made on.
            return RevisionQueryService.GetDeletedEntities<HierarchicalQueryNavigationInfoRevision>(session, @"HierarchicalQueryNavigationInfoRevision", @"HierarchicalQueryNavigationInfoRevisionPointId", startRevisionPointId, systemUuid);
        }

		#endregion
    }
}
