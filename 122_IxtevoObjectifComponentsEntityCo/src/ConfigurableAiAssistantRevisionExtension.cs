/*
 * This file contains generated code. Modifications will be lost when the code is regenerated. 
 */

using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Extensions for the entity ConfigurableAiAssistantRevision
	/// </summary>
	public static class ConfigurableAiAssistantRevisionExtension
	{
		/// <summary>
		/// Gets ConfigurableAiAssistantRevision for given ConfigurableAiAssistantRevisionPointId
		/// </summary>
		public static ConfigurableAiAssistantRevision GetRevisionByRevisionPointId(
			this ConfigurableAiAssistant entity, RiaSession session, long revisionPointId)
		{

			// The conversion runs before the delegate checks entity for null.
			var nhSession = session.GetNHibernateSession();
			return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
		}

		/// <summary>
		/// Gets ConfigurableAiAssistantRevision for given ConfigurableAiAssistantRevisionPointId
		/// </summary>
		public static ConfigurableAiAssistantRevision GetRevisionByRevisionPointId(
			this ConfigurableAiAssistant entity, NHibernate.ISession session, long revisionPointId)
		{
			// This guard is needed because entity.Id is read in the query call.
			if (entity == null) {
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			// The Id and revision point pick the assistant revision, and the strings are forwarded
			// verbatim.
			return RevisionQueryService.GetRevisionByRevisionPointId<ConfigurableAiAssistantRevision>(
				session, "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId","ConfigurableAiAssistantRevisionPointId" , entity.Id, revisionPointId);
		}

		/// <summary>
		/// Gets all revisions of ConfigurableAiAssistantRevision in the given time frame
		/// </summary>
		/// <param name="entity">Entity</param>
		/// <param name="session">RiaSession</param>
		/// <param name="startRevisionTime">Start time</param>
		/// <param name="endRevisionTime">End time</param>
		public static ReadOnlyCollection<ConfigurableAiAssistantRevision> GetRevisionsByRevisionTime(
			this ConfigurableAiAssistant entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Both arguments are validated up front in this overload only.
			if (entity == null) {
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			
			if (session == null) {
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// This time-range query is keyed by entity.Uuid instead of entity.Id.
			return RevisionQueryService.GetRevisionsByRevisionTime<ConfigurableAiAssistantRevision>(
				session.GetNHibernateSession(), "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Gets last revision
		/// </summary>
		public static ConfigurableAiAssistantRevision GetLastRevision(this ConfigurableAiAssistant entity, RiaSession session)
		{
		
			// This converts the session and delegates, leaving the entity check to the delegate.
			var nhSession = session.GetNHibernateSession();                    
			return entity.GetLastRevision(nhSession);
		}

		/// <summary>
		/// Gets last revision
		/// </summary>
		public static ConfigurableAiAssistantRevision GetLastRevision(this ConfigurableAiAssistant entity, NHibernate.ISession session)
		{
			// A null entity fails here with ArgumentException, not later inside the query service.
			if (entity == null) {
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
            
		// No revision point is supplied; the query service picks the last revision for entity.Id.
		return RevisionQueryService.GetLastRevision<ConfigurableAiAssistantRevision>(
				session, "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId","ConfigurableAiAssistantRevisionPointId" , entity.Id);
		}

		/// <summary>
		/// Gets deleted revisions
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ConfigurableAiAssistantRevision> GetDeletedEntities(
			this ConfigurableAiAssistant entity, RiaSession session, System.Guid systemUuid)
		{

			// The called overload performs this same session check again.
			if (session == null) {
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// This is equivalent to the three-argument form with a start revision point of 0.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Gets deleted revisions
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ConfigurableAiAssistantRevision> GetDeletedEntities(
			this ConfigurableAiAssistant entity, NHibernate.ISession session, System.Guid systemUuid)
		{

			// This gives the same default of 0 for NHibernate sessions.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}


		/// <summary>
		/// Gets deleted revisions
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ConfigurableAiAssistantRevision> GetDeletedEntities(
			this ConfigurableAiAssistant entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid)
		{

			if (session == null) {
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// The RiaSession is converted, then passed on with the caller's start point.
			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Gets deleted revisions
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ConfigurableAiAssistantRevision> GetDeletedEntities(
			this ConfigurableAiAssistant entity, NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
		{
			// Only the assistant revision type, the start point and systemUuid reach the query;
			// the entity argument is not used.
			return RevisionQueryService.GetDeletedEntities<ConfigurableAiAssistantRevision>(
				session, "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantRevisionPointId", startRevisionPointId, systemUuid); 
		}
	}
}
