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
	/// Extensions for the entity ConfigurableAiAssistantPromptRevision
	/// </summary>
	public static class ConfigurableAiAssistantPromptRevisionExtension
	{
		/// <summary>
		/// Gets ConfigurableAiAssistantPromptRevision for given ConfigurableAiAssistantPromptRevisionPointId
		/// </summary>
		public static ConfigurableAiAssistantPromptRevision GetRevisionByRevisionPointId(
			this ConfigurableAiAssistantPrompt entity, RiaSession session, long revisionPointId)
		{

			// The RiaSession is converted first, and entity is checked only inside the delegate.
			var nhSession = session.GetNHibernateSession();
			return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
		}

		/// <summary>
		/// Gets ConfigurableAiAssistantPromptRevision for given ConfigurableAiAssistantPromptRevisionPointId
		/// </summary>
		public static ConfigurableAiAssistantPromptRevision GetRevisionByRevisionPointId(
			this ConfigurableAiAssistantPrompt entity, NHibernate.ISession session, long revisionPointId)
		{
			// A null entity throws ArgumentException here, because entity.Id is read next.
			if (entity == null) {
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			// The entity's Id and the given revision point select the revision; the name strings
			// pass through as they stand.
			return RevisionQueryService.GetRevisionByRevisionPointId<ConfigurableAiAssistantPromptRevision>(
				session, "ConfigurableAiAssistantPromptRevision", "ConfigurableAiAssistantPromptId","ConfigurableAiAssistantPromptRevisionPointId" , entity.Id, revisionPointId);
		}

		/// <summary>
		/// Gets all revisions of ConfigurableAiAssistantPromptRevision in the given time frame
		/// </summary>
		/// <param name="entity">Entity</param>
		/// <param name="session">RiaSession</param>
		/// <param name="startRevisionTime">Start time</param>
		/// <param name="endRevisionTime">End time</param>
		public static ReadOnlyCollection<ConfigurableAiAssistantPromptRevision> GetRevisionsByRevisionTime(
			this ConfigurableAiAssistantPrompt entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Entity and session are both checked before conversion, unlike the RiaSession
			// overloads of the point and last-revision lookups.
			if (entity == null) {
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			
			if (session == null) {
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// The selection uses entity.Uuid rather than entity.Id, and no prompt-id column name
			// is passed.
			return RevisionQueryService.GetRevisionsByRevisionTime<ConfigurableAiAssistantPromptRevision>(
				session.GetNHibernateSession(), "ConfigurableAiAssistantPromptRevision", "ConfigurableAiAssistantPromptRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Gets last revision
		/// </summary>
		public static ConfigurableAiAssistantPromptRevision GetLastRevision(this ConfigurableAiAssistantPrompt entity, RiaSession session)
		{
		
			// This converts the session and delegates, with no null check of its own.
			var nhSession = session.GetNHibernateSession();                    
			return entity.GetLastRevision(nhSession);
		}

		/// <summary>
		/// Gets last revision
		/// </summary>
		public static ConfigurableAiAssistantPromptRevision GetLastRevision(this ConfigurableAiAssistantPrompt entity, NHibernate.ISession session)
		{
			// A null entity is rejected before entity.Id is dereferenced.
			if (entity == null) {
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
            
		// Only the entity's Id is passed, with no revision point, so "last" is determined inside
		// the query service.
		return RevisionQueryService.GetLastRevision<ConfigurableAiAssistantPromptRevision>(
				session, "ConfigurableAiAssistantPromptRevision", "ConfigurableAiAssistantPromptId","ConfigurableAiAssistantPromptRevisionPointId" , entity.Id);
		}

		/// <summary>
		/// Gets deleted revisions
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ConfigurableAiAssistantPromptRevision> GetDeletedEntities(
			this ConfigurableAiAssistantPrompt entity, RiaSession session, System.Guid systemUuid)
		{

			// This check is repeated by the overload it calls.
			if (session == null) {
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Calling this is the same as calling the three-argument overload with start point 0.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Gets deleted revisions
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ConfigurableAiAssistantPromptRevision> GetDeletedEntities(
			this ConfigurableAiAssistantPrompt entity, NHibernate.ISession session, System.Guid systemUuid)
		{

			// NHibernate callers get the same default start point of 0.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}


		/// <summary>
		/// Gets deleted revisions
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ConfigurableAiAssistantPromptRevision> GetDeletedEntities(
			this ConfigurableAiAssistantPrompt entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid)
		{

			if (session == null) {
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// The RiaSession is converted here and handed to the NHibernate overload.
			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Gets deleted revisions
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ConfigurableAiAssistantPromptRevision> GetDeletedEntities(
			this ConfigurableAiAssistantPrompt entity, NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
		{
			// The entity is never dereferenced in this chain, and only the prompt revision type
			// and the start point shape the query.
			return RevisionQueryService.GetDeletedEntities<ConfigurableAiAssistantPromptRevision>(
				session, "ConfigurableAiAssistantPromptRevision", "ConfigurableAiAssistantPromptRevisionPointId", startRevisionPointId, systemUuid); 
		}
	}
}
