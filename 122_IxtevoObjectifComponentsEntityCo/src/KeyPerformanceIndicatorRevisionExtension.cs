/*
 * Adds revision lookups to a live KeyPerformanceIndicator. Each RiaSession overload turns the
 * session into an NHibernate ISession with GetNHibernateSession and then calls the ISession
 * overload of the same name. The ISession overloads hand RevisionQueryService fixed revision and
 * column name strings plus the entity's Id or Uuid. Where no start point is given,
 * GetDeletedEntities uses 0.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  using System;
  using System.Collections.Generic;
  using NHibernate;
  using NHibernate.Criterion;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
  using Ixtevo.RiaFramework.RiaServicesNHibernate;
  using Ixtevo.RiaFramework.RiaServices;

  public static class KeyPerformanceIndicatorRevisionExtension
  {
    /// <summary>
    /// Unwraps the session first. The null-entity check happens in the ISession overload it calls.
    /// </summary>
    public static KeyPerformanceIndicatorRevision GetRevisionByRevisionPointId(this KeyPerformanceIndicator entity, RiaSession session, long revisionPointId)
    {
      ISession nhiberateSession = session.GetNHibernateSession();
      // The ISession type of nhiberateSession selects the overload below, so there is no
      // recursion.
      return entity.GetRevisionByRevisionPointId(nhiberateSession,  revisionPointId);
    }
    
    public static KeyPerformanceIndicatorRevision GetRevisionByRevisionPointId(this KeyPerformanceIndicator entity, ISession session, long revisionPointId)
    {
      // Throws ArgumentException with parameter name "entity" when the entity is null.
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.","entity");
        
      // Sends entity.Id as the id value and revisionPointId as the revision point, and returns a
      // single revision.
      return RevisionQueryService.GetRevisionByRevisionPointId<KeyPerformanceIndicatorRevision>(session, "KeyPerformanceIndicatorRevision",
                                                               "KeyPerformanceIndicatorId", "KeyPerformanceIndicatorRevisionPointId", entity.Id, revisionPointId);
   }

    /// <summary>
    /// Exists only with a RiaSession, and validates the entity and the session before using either.
    /// </summary>
    public static System.Collections.ObjectModel.ReadOnlyCollection<KeyPerformanceIndicatorRevision> GetRevisionsByRevisionTime(this KeyPerformanceIndicator entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.","entity");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.","session");
      
      ISession nhiberateSession = session.GetNHibernateSession();
      
      // Identifies the indicator by Uuid, not Id, and passes no id column. The start and end times
      // are forwarded unchanged.
      return RevisionQueryService.GetRevisionsByRevisionTime<KeyPerformanceIndicatorRevision>(nhiberateSession, "KeyPerformanceIndicatorRevision",
                                                                         "KeyPerformanceIndicatorRevisionPointId", 
                                                                         entity.Uuid, startRevisionTime, endRevisionTime);
    }
    
    public static KeyPerformanceIndicatorRevision GetLastRevision(this KeyPerformanceIndicator entity, RiaSession session)
    {
      // Unwraps the session and delegates. The ISession overload checks the entity.
      ISession nhiberateSession = session.GetNHibernateSession();
      return entity.GetLastRevision(nhiberateSession);
    }
    public static KeyPerformanceIndicatorRevision GetLastRevision(this KeyPerformanceIndicator entity, ISession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.","entity");
     
      // Passes no revision point, only entity.Id with the two column names, so the service returns
      // the last revision.
      return RevisionQueryService.GetLastRevision<KeyPerformanceIndicatorRevision>(session, "KeyPerformanceIndicatorRevision", 
                                        "KeyPerformanceIndicatorId", "KeyPerformanceIndicatorRevisionPointId", entity.Id);

    }
    
    /// <summary>
    /// Checks the session, then the literal 0 binds to the RiaSession and long overload, which
    /// checks the session again. For example, GetDeletedEntities(s, g) matches
    /// GetDeletedEntities(s, 0, g).
    /// </summary>
    public static IEnumerable<KeyPerformanceIndicatorRevision> GetDeletedEntities(this KeyPerformanceIndicator entity, RiaSession session, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.","session");
      
      return entity.GetDeletedEntities(session, 0, systemUuid);
    }
    
    public static IEnumerable<KeyPerformanceIndicatorRevision> GetDeletedEntities(this KeyPerformanceIndicator entity, ISession session, Guid systemUuid)
    {
      // Uses 0 as the start point, with no null check.
      return entity.GetDeletedEntities(session, 0, systemUuid);
    }
    
    public static IEnumerable<KeyPerformanceIndicatorRevision> GetDeletedEntities(this KeyPerformanceIndicator entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.","session");
      
      // Unwraps the session and keeps the caller's start point.
      return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }
    
    public static IEnumerable<KeyPerformanceIndicatorRevision> GetDeletedEntities(this KeyPerformanceIndicator entity, ISession session, long startRevisionPointId, Guid systemUuid)
    {
      // Only the start point and systemUuid reach the service. The result therefore does not vary
      // with the entity, and a null entity is never dereferenced.
      return RevisionQueryService.GetDeletedEntities<KeyPerformanceIndicatorRevision>(session,
                                                                    "KeyPerformanceIndicatorRevision", 
                                                                    "KeyPerformanceIndicatorRevisionPointId",
                                                                    startRevisionPointId,
                                                                    systemUuid);
    }
    
  }
}
