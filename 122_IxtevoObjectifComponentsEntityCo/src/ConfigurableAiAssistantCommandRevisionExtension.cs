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
	/// Extensions for the entity ConfigurableAiAssistantCommandRevision
	/// </summary>
	public static class ConfigurableAiAssistantCommandRevisionExtension
	{
		/// <summary>
		/// Gets ConfigurableAiAssistantCommandRevision for given ConfigurableAiAssistantCommandRevisionPointId
		/// </summary>
		public static ConfigurableAiAssistantCommandRevision GetRevisionByRevisionPointId(
			this ConfigurableAiAssistantCommand entity, RiaSession session, long revisionPointId)
		{

			// This converts to the NHibernate session and delegates. The entity null check happens
			// only in the delegate, after this conversion has run.
			var nhSession = session.GetNHibernateSession();
			return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
		}

		/// <summary>
		/// Gets ConfigurableAiAssistantCommandRevision for given ConfigurableAiAssistantCommandRevisionPointId
		/// </summary>
		public static ConfigurableAiAssistantCommandRevision GetRevisionByRevisionPointId(
			this ConfigurableAiAssistantCommand entity, NHibernate.ISession session, long revisionPointId)
		{
			// A null entity is rejected with ArgumentException naming "entity", because entity.Id
			// is read below.
			if (entity == null) {
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			// The lookup uses the entity's Id together with the given revision point. The three
			// strings are handed to the query service as they stand.
			return RevisionQueryService.GetRevisionByRevisionPointId<ConfigurableAiAssistantCommandRevision>(
				session, "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandId","ConfigurableAiAssistantCommandRevisionPointId" , entity.Id, revisionPointId);
		}

		/// <summary>
		/// Gets all revisions of ConfigurableAiAssistantCommandRevision in the given time frame
		/// </summary>
		/// <param name="entity">Entity</param>
		/// <param name="session">RiaSession</param>
		/// <param name="startRevisionTime">Start time</param>
		/// <param name="endRevisionTime">End time</param>
		public static ReadOnlyCollection<ConfigurableAiAssistantCommandRevision> GetRevisionsByRevisionTime(
			this ConfigurableAiAssistantCommand entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Both arguments are checked before any conversion. This differs from the RiaSession
			// overloads of GetRevisionByRevisionPointId and GetLastRevision, which check neither.
			if (entity == null) {
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			
			if (session == null) {
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Unlike the Id-based queries, this one selects by entity.Uuid and passes no entity-id
			// column name; the two times go through unchanged.
			return RevisionQueryService.GetRevisionsByRevisionTime<ConfigurableAiAssistantCommandRevision>(
				session.GetNHibernateSession(), "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Gets last revision
		/// </summary>
		public static ConfigurableAiAssistantCommandRevision GetLastRevision(this ConfigurableAiAssistantCommand entity, RiaSession session)
		{
		
			// This converts the session and delegates, with the entity checked only in the
			// delegate.
			var nhSession = session.GetNHibernateSession();                    
			return entity.GetLastRevision(nhSession);
		}

		/// <summary>
		/// Gets last revision
		/// </summary>
		public static ConfigurableAiAssistantCommandRevision GetLastRevision(this ConfigurableAiAssistantCommand entity, NHibernate.ISession session)
		{
			// A null entity throws here before entity.Id is read.
			if (entity == null) {
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
            
		// Only entity.Id goes in, with no revision point, so the query service decides which
		// revision counts as last.
		return RevisionQueryService.GetLastRevision<ConfigurableAiAssistantCommandRevision>(
				session, "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandId","ConfigurableAiAssistantCommandRevisionPointId" , entity.Id);
		}

		/// <summary>
		/// Gets deleted revisions
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ConfigurableAiAssistantCommandRevision> GetDeletedEntities(
			this ConfigurableAiAssistantCommand entity, RiaSession session, System.Guid systemUuid)
		{

			// The overload called below repeats this session check.
			if (session == null) {
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Passing 0 makes this identical to the three-argument form with start point 0. The
			// int literal converts to long, which selects the RiaSession overload.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Gets deleted revisions
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ConfigurableAiAssistantCommandRevision> GetDeletedEntities(
			this ConfigurableAiAssistantCommand entity, NHibernate.ISession session, System.Guid systemUuid)
		{

			// This gives NHibernate callers the same default start point of 0.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}


		/// <summary>
		/// Gets deleted revisions
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ConfigurableAiAssistantCommandRevision> GetDeletedEntities(
			this ConfigurableAiAssistantCommand entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid)
		{

			if (session == null) {
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// After the null check, this converts the session and delegates to the NHibernate
			// overload.
			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Gets deleted revisions
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ConfigurableAiAssistantCommandRevision> GetDeletedEntities(
			this ConfigurableAiAssistantCommand entity, NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
		{
			// No GetDeletedEntities overload reads entity; it only selects the revision type
			// through overload resolution, so a null entity reaches the query service without
			// error here.
			return RevisionQueryService.GetDeletedEntities<ConfigurableAiAssistantCommandRevision>(
				session, "ConfigurableAiAssistantCommandRevision", "ConfigurableAiAssistantCommandRevisionPointId", startRevisionPointId, systemUuid); 
		}
	}
}
