/*
 * Adds revision lookups to a live ActivityRealizePackageRship. Each RiaSession overload unwraps
 * the NHibernate session with GetNHibernateSession and hands off to its ISession twin. That twin
 * passes fixed revision and column name strings, plus the entity's Id or Uuid, to
 * RevisionQueryService. The shorter overloads fill in defaults, such as a start revision point of
 * 0 for GetDeletedEntities.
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

  public static class ActivityRealizePackageRshipRevisionExtension
  {
    /// <summary>
    /// Unwraps the session before any argument check. A null entity is rejected only afterwards, by
    /// the ISession overload.
    /// </summary>
    public static ActivityRealizePackageRshipRevision GetRevisionByRevisionPointId(this ActivityRealizePackageRship entity, RiaSession session, long revisionPointId)
    {
      ISession nhiberateSession = session.GetNHibernateSession();
      // nhiberateSession is typed ISession, so this call binds to the ISession overload below and
      // does not recurse.
      return entity.GetRevisionByRevisionPointId(nhiberateSession,  revisionPointId);
    }
    
    public static ActivityRealizePackageRshipRevision GetRevisionByRevisionPointId(this ActivityRealizePackageRship entity, ISession session, long revisionPointId)
    {
      // A null entity raises ArgumentException (not ArgumentNullException) naming the entity
      // parameter.
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.","entity");
        
      // Sends entity.Id for the id column and revisionPointId for the revision-point column, and
      // gets back a single revision of this relationship.
      return RevisionQueryService.GetRevisionByRevisionPointId<ActivityRealizePackageRshipRevision>(session, "ActivityRealizePackageRshipRevision",
                                                               "ActivityRealizePackageRshipId", "ActivityRealizePackageRshipRevisionPointId", entity.Id, revisionPointId);
   }

    /// <summary>
    /// This lookup has only a RiaSession form, and it checks both arguments before it touches the
    /// session.
    /// </summary>
    public static System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizePackageRshipRevision> GetRevisionsByRevisionTime(this ActivityRealizePackageRship entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.","entity");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.","session");
      
      ISession nhiberateSession = session.GetNHibernateSession();
      
      // Identifies the entity by Uuid rather than Id, and passes no id column. The start and end
      // times go to the service unchanged.
      return RevisionQueryService.GetRevisionsByRevisionTime<ActivityRealizePackageRshipRevision>(nhiberateSession, "ActivityRealizePackageRshipRevision",
                                                                         "ActivityRealizePackageRshipRevisionPointId",
                                                                         entity.Uuid, startRevisionTime, endRevisionTime);
    }
    
    public static ActivityRealizePackageRshipRevision GetLastRevision(this ActivityRealizePackageRship entity, RiaSession session)
    {
      // Unwraps the session and defers to the ISession overload, which does the null-entity check.
      ISession nhiberateSession = session.GetNHibernateSession();
      return entity.GetLastRevision(nhiberateSession);
    }
    public static ActivityRealizePackageRshipRevision GetLastRevision(this ActivityRealizePackageRship entity, ISession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.","entity");
     
      // Uses the same id and revision-point column pair as GetRevisionByRevisionPointId but passes
      // no revision point. The service then returns its last revision for entity.Id.
      return RevisionQueryService.GetLastRevision<ActivityRealizePackageRshipRevision>(session, "ActivityRealizePackageRshipRevision", 
                                        "ActivityRealizePackageRshipId", "ActivityRealizePackageRshipRevisionPointId", entity.Id);

    }
    
    /// <summary>
    /// Checks the session here. The literal 0 then binds to the RiaSession and long overload, which
    /// checks the session again and unwraps it. For example, GetDeletedEntities(s, g) behaves
    /// exactly like GetDeletedEntities(s, 0, g).
    /// </summary>
    public static IEnumerable<ActivityRealizePackageRshipRevision> GetDeletedEntities(this ActivityRealizePackageRship entity, RiaSession session, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.","session");
      
      return entity.GetDeletedEntities(session, 0, systemUuid);
    }
    
    public static IEnumerable<ActivityRealizePackageRshipRevision> GetDeletedEntities(this ActivityRealizePackageRship entity, ISession session, Guid systemUuid)
    {
      // Same default start point of 0 as the RiaSession form, but with no null check of its own.
      return entity.GetDeletedEntities(session, 0, systemUuid);
    }
    
    public static IEnumerable<ActivityRealizePackageRshipRevision> GetDeletedEntities(this ActivityRealizePackageRship entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.","session");
      
      // Unwraps the session and passes the caller's start revision point through unchanged.
      return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }
    
    public static IEnumerable<ActivityRealizePackageRshipRevision> GetDeletedEntities(this ActivityRealizePackageRship entity, ISession session, long startRevisionPointId, Guid systemUuid)
    {
      // The entity serves only as the receiver. The service gets the start revision point and
      // systemUuid but no Id or Uuid, so the result cannot depend on which entity this is called
      // on, and a null entity is never dereferenced.
      return RevisionQueryService.GetDeletedEntities<ActivityRealizePackageRshipRevision>(session,
                                                                    "ActivityRealizePackageRshipRevision", 
                                                                    "ActivityRealizePackageRshipRevisionPointId",
                                                                    startRevisionPointId,
                                                                    systemUuid);
    }
    
  }
}
