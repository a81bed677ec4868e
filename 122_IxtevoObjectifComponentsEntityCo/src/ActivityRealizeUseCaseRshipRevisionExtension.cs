/*
 * Adds revision lookups to a live ActivityRealizeUseCaseRship. The RiaSession overloads convert to
 * an NHibernate ISession with GetNHibernateSession and then call the matching ISession overload.
 * The ISession overloads call RevisionQueryService with fixed revision and column name strings and
 * the entity's Id or Uuid. The overloads of GetDeletedEntities without a start point use 0.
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

  public static class ActivityRealizeUseCaseRshipRevisionExtension
  {
    /// <summary>
    /// The session is unwrapped first. The null-entity check comes later, in the ISession overload.
    /// </summary>
    public static ActivityRealizeUseCaseRshipRevision GetRevisionByRevisionPointId(this ActivityRealizeUseCaseRship entity, RiaSession session, long revisionPointId)
    {
      ISession nhiberateSession = session.GetNHibernateSession();
      // The ISession-typed argument selects the overload below, so this call does not recurse.
      return entity.GetRevisionByRevisionPointId(nhiberateSession,  revisionPointId);
    }
    
    public static ActivityRealizeUseCaseRshipRevision GetRevisionByRevisionPointId(this ActivityRealizeUseCaseRship entity, ISession session, long revisionPointId)
    {
      // A null entity is reported as ArgumentException with the parameter name "entity".
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.","entity");
        
      // Passes entity.Id for the id column and revisionPointId for the revision-point column, and
      // returns a single revision.
      return RevisionQueryService.GetRevisionByRevisionPointId<ActivityRealizeUseCaseRshipRevision>(session, "ActivityRealizeUseCaseRshipRevision",
                                                               "ActivityRealizeUseCaseRshipId", "ActivityRealizeUseCaseRshipRevisionPointId", entity.Id, revisionPointId);
   }

    /// <summary>
    /// Only a RiaSession form exists here, and both arguments are checked before the session is
    /// unwrapped.
    /// </summary>
    public static System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision> GetRevisionsByRevisionTime(this ActivityRealizeUseCaseRship entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.","entity");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.","session");
      
      ISession nhiberateSession = session.GetNHibernateSession();
      
      // Passes entity.Uuid rather than Id, and no id column. The time bounds are forwarded as
      // given.
      return RevisionQueryService.GetRevisionsByRevisionTime<ActivityRealizeUseCaseRshipRevision>(nhiberateSession, "ActivityRealizeUseCaseRshipRevision",
                                                                         "ActivityRealizeUseCaseRshipRevisionPointId",
                                                                         entity.Uuid, startRevisionTime, endRevisionTime);
    }
    
    public static ActivityRealizeUseCaseRshipRevision GetLastRevision(this ActivityRealizeUseCaseRship entity, RiaSession session)
    {
      // Defers to the ISession overload after unwrapping. That overload does the entity check.
      ISession nhiberateSession = session.GetNHibernateSession();
      return entity.GetLastRevision(nhiberateSession);
    }
    public static ActivityRealizeUseCaseRshipRevision GetLastRevision(this ActivityRealizeUseCaseRship entity, ISession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.","entity");
     
      // No revision point is passed, only entity.Id with the id and revision-point column names,
      // and the service returns the last revision.
      return RevisionQueryService.GetLastRevision<ActivityRealizeUseCaseRshipRevision>(session, "ActivityRealizeUseCaseRshipRevision", 
                                        "ActivityRealizeUseCaseRshipId", "ActivityRealizeUseCaseRshipRevisionPointId", entity.Id);

    }
    
    /// <summary>
    /// The session is checked here. The literal 0 then binds to the RiaSession and long overload,
    /// which checks the session once more and unwraps it. For example, GetDeletedEntities(s, g)
    /// equals GetDeletedEntities(s, 0, g).
    /// </summary>
    public static IEnumerable<ActivityRealizeUseCaseRshipRevision> GetDeletedEntities(this ActivityRealizeUseCaseRship entity, RiaSession session, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.","session");
      
      return entity.GetDeletedEntities(session, 0, systemUuid);
    }
    
    public static IEnumerable<ActivityRealizeUseCaseRshipRevision> GetDeletedEntities(this ActivityRealizeUseCaseRship entity, ISession session, Guid systemUuid)
    {
      // Forwards with a start point of 0 and performs no null checks.
      return entity.GetDeletedEntities(session, 0, systemUuid);
    }
    
    public static IEnumerable<ActivityRealizeUseCaseRshipRevision> GetDeletedEntities(this ActivityRealizeUseCaseRship entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.","session");
      
      // Converts the session and forwards the caller's start revision point.
      return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }
    
    public static IEnumerable<ActivityRealizeUseCaseRshipRevision> GetDeletedEntities(this ActivityRealizeUseCaseRship entity, ISession session, long startRevisionPointId, Guid systemUuid)
    {
      // Neither Id nor Uuid reaches the service, only the start point and systemUuid. The result
      // is therefore the same whichever entity this is called on, and entity may be null.
      return RevisionQueryService.GetDeletedEntities<ActivityRealizeUseCaseRshipRevision>(session,
                                                                    "ActivityRealizeUseCaseRshipRevision", 
                                                                    "ActivityRealizeUseCaseRshipRevisionPointId",
                                                                    startRevisionPointId,
                                                                    systemUuid);
    }
    
  }
}
