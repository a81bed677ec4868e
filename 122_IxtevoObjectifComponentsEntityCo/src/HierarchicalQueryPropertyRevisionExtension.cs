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
    public static class HierarchicalQueryPropertyRevisionExtension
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
        public static HierarchicalQueryPropertyRevision GetRevisionByRevisionPointId(this HierarchicalQueryProperty entity, RiaSession session, long revisionPointId)
        {
            // The RIA session is not null-checked here; the entity check happens in the ISession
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
        public static HierarchicalQueryPropertyRevision GetRevisionByRevisionPointId(this HierarchicalQueryProperty entity, ISession session, long revisionPointId)
        {
			// Checked before entity.Id is read, so a null entity raises ArgumentException rather
			// than NullReferenceException.
			if (entity == null)
            {
                throw new ArgumentException(@"Entity cannot be null.", nameof(entity));
            }
            // Lookup uses the numeric Id against the HierarchicalQueryPropertyId column. The
            // string arguments must match the mapped entity and property names of the revision
            // type.
            return RevisionQueryService.GetRevisionByRevisionPointId<HierarchicalQueryPropertyRevision>(session, @"HierarchicalQueryPropertyRevision", @"HierarchicalQueryPropertyId", @"HierarchicalQueryPropertyRevisionPointId", entity.Id, revisionPointId);
		}

		/// <summary>
        /// Возвращает ревизии для данной сущности, которые была созданы в ревизионных пунктах, в период времени с startRevisionTime по endRevisionTime включая эти границы.
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию.</param>
        /// <param name="session">Риа-сессия.</param>
        /// <param name="startRevisionTime">Начало границы.</param>
        /// <param name="endRevisionTime">Конец границы.</param>
        /// <returns>Ревизии данной сущности.</returns>
        public static ReadOnlyCollection<HierarchicalQueryPropertyRevision> GetRevisionsByRevisionTime(this HierarchicalQueryProperty entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
			// Entity is validated before session, so when both are null the reported parameter is
			// the entity.
			if (entity == null)
            {
                throw new ArgumentException(@"Entity cannot be null.", nameof(entity));
            }
            // This RIA overload checks the session itself because it has no ISession counterpart
            // that would do it.
            if (session == null)
			{
				throw new ArgumentException(@"RiaSession cannot be null.", @"session");
			}
			var nhSession = session.GetNHibernateSession();
            // The entity is matched by Uuid here, not by Id. Both time bounds are inclusive.
            return RevisionQueryService.GetRevisionsByRevisionTime<HierarchicalQueryPropertyRevision>(nhSession, @"HierarchicalQueryPropertyRevision", @"HierarchicalQueryPropertyRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
        /// Возвращает последнюю ревизию сущности.
		/// В качестве сессии используется RiaSessionV1
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию</param>
        /// <param name="session">Риа-сессия.</param>
        /// <returns>Последняя ревизия сущности{@link RiaSession#getRevisionPointId()} равному revisionPointId.</returns>
        public static HierarchicalQueryPropertyRevision GetLastRevision(this HierarchicalQueryProperty entity, RiaSession session)
        {
            // There is no session null check; a null RIA session fails on this call.
            var nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Возвращает последнюю ревизию сущности.
        /// </summary>
        /// <param name="entity">Сущность, для которой нужно найти ревизию</param>
        /// <param name="session">NHibernate-сессия.</param>
        /// <returns>Последняя ревизия сущности{@link RiaSession#getRevisionPointId()} равному revisionPointId.</returns>
        public static HierarchicalQueryPropertyRevision GetLastRevision(this HierarchicalQueryProperty entity, ISession session)
        {
			// Null entity is rejected before entity.Id is read.
			if (entity == null)
            {
                throw new ArgumentException(@"Entity cannot be null.", nameof(entity));
            }
            // Returns the newest revision for this Id; the outcome when none exist is decided by
            // the query service.
            return RevisionQueryService.GetLastRevision<HierarchicalQueryPropertyRevision>(session, @"HierarchicalQueryPropertyRevision", @"HierarchicalQueryPropertyId", @"HierarchicalQueryPropertyRevisionPointId", entity.Id);
		}


		#endregion

		#region Получение удаленных ревизий
		/// <summary>
		/// Получить удаленные за период ревизии данной сущности.
		/// </summary>
		/// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
		/// <param name="session">Риа-сессия.</param>
		/// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
		public static IEnumerable<HierarchicalQueryPropertyRevision> GetDeletedEntities(this HierarchicalQueryProperty entity, RiaSession session, Guid systemUuid)
		{
		    // The entity is never read by the deleted-entity overloads, so only the session is
		    // validated.
		    if (session == null)
		    {
		        throw new ArgumentException(@"RiaSession cannot be null.", @"session");
		    }
			// Start point 0L means every deleted revision is included.
			return entity.GetDeletedEntities(session, 0L, systemUuid);
		}

        /// <summary>
        /// Получить удаленные за период ревизии данной сущности.
        /// </summary>
        /// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
        /// <param name="session">NHibernate-сессия.</param>
        /// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
        public static IEnumerable<HierarchicalQueryPropertyRevision> GetDeletedEntities(this HierarchicalQueryProperty entity, ISession session, Guid systemUuid)
        {
            // No session validation here; a null ISession goes straight to the query service.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

		/// <summary>
		/// Получить удаленные за период ревизии данной сущности.
		/// </summary>
		/// <param name="entity"> Сущность, для которой нужно найти ревизии</param>
		/// <param name="session">Риа-сессия.</param>
		/// <param name="startRevisionPointId">Начало границы. Для получения всех ревизий передайте 0.</param>
		/// <returns>Список ревизий сущностей, удаленных в данном периоде.</returns>
		public static IEnumerable<HierarchicalQueryPropertyRevision> GetDeletedEntities(this HierarchicalQueryProperty entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
		    // Validate the session before dereferencing it to get the NHibernate session.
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
        public static IEnumerable<HierarchicalQueryPropertyRevision> GetDeletedEntities(this HierarchicalQueryProperty entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The result covers all deleted HierarchicalQueryProperty revisions after
            // startRevisionPointId for systemUuid, not just those of this entity.
            return RevisionQueryService.GetDeletedEntities<HierarchicalQueryPropertyRevision>(session, @"HierarchicalQueryPropertyRevision", @"HierarchicalQueryPropertyRevisionPointId", startRevisionPointId, systemUuid);
        }

		#endregion
    }
}
