/*
 * Adds revision lookups to a live CustomizedViewTypeContext. Each RiaSession overload obtains the
 * NHibernate session with GetNHibernateSession and calls the ISession overload of the same name.
 * The ISession overloads pass fixed revision and column name strings, with the entity's Id or
 * Uuid, to RevisionQueryService. The GetDeletedEntities forms without a start point default it to
 * 0.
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

  public static class CustomizedViewTypeContextRevisionExtension
  {
    /// <summary>
    /// Unwraps the session before checking anything. A null entity is caught only in the ISession
    /// overload.
    /// </summary>
    public static CustomizedViewTypeContextRevision GetRevisionByRevisionPointId(this CustomizedViewTypeContext entity, RiaSession session, long revisionPointId)
    {
      ISession nhiberateSession = session.GetNHibernateSession();
      // Because nhiberateSession is declared as ISession, overload resolution picks the ISession
      // version and this does not call itself.
      return entity.GetRevisionByRevisionPointId(nhiberateSession,  revisionPointId);
    }
    
    public static CustomizedViewTypeContextRevision GetRevisionByRevisionPointId(this CustomizedViewTypeContext entity, ISession session, long revisionPointId)
    {
      // Rejects a null entity with ArgumentException naming "entity".
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.","entity");
        
      // Uses entity.Id for the id column and revisionPointId for the revision-point column, and
      // returns one revision.
      return RevisionQueryService.GetRevisionByRevisionPointId<CustomizedViewTypeContextRevision>(session, "CustomizedViewTypeContextRevision",
                                                               "CustomizedViewTypeContextId", "CustomizedViewTypeContextRevisionPointId", entity.Id, revisionPointId);
   }

    /// <summary>
    /// Has no ISession twin. It checks the entity and the session before unwrapping.
    /// </summary>
    public static System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeContextRevision> GetRevisionsByRevisionTime(this CustomizedViewTypeContext entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.","entity");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.","session");
      
      ISession nhiberateSession = session.GetNHibernateSession();
      
      // Passes entity.Uuid instead of Id and no id column. The time range goes through untouched.
      return RevisionQueryService.GetRevisionsByRevisionTime<CustomizedViewTypeContextRevision>(nhiberateSession, "CustomizedViewTypeContextRevision",
                                                                         "CustomizedViewTypeContextRevisionPointId",
                                                                         entity.Uuid, startRevisionTime, endRevisionTime);
    }
    
    public static CustomizedViewTypeContextRevision GetLastRevision(this CustomizedViewTypeContext entity, RiaSession session)
    {
      // Unwraps the session and relies on the ISession overload for the entity check.
      ISession nhiberateSession = session.GetNHibernateSession();
      return entity.GetLastRevision(nhiberateSession);
    }
    public static CustomizedViewTypeContextRevision GetLastRevision(this CustomizedViewTypeContext entity, ISession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.","entity");
     
      // Gives the id and revision-point columns but no revision point, and gets the last revision
      // for entity.Id.
      return RevisionQueryService.GetLastRevision<CustomizedViewTypeContextRevision>(session, "CustomizedViewTypeContextRevision", 
                                        "CustomizedViewTypeContextId", "CustomizedViewTypeContextRevisionPointId", entity.Id);

    }
    
    /// <summary>
    /// After the session check, the literal 0 picks the RiaSession and long overload, which checks
    /// and unwraps the session. For example, GetDeletedEntities(s, g) is the same as
    /// GetDeletedEntities(s, 0, g).
    /// </summary>
    public static IEnumerable<CustomizedViewTypeContextRevision> GetDeletedEntities(this CustomizedViewTypeContext entity, RiaSession session, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.","session");
      
      return entity.GetDeletedEntities(session, 0, systemUuid);
    }
    
    public static IEnumerable<CustomizedViewTypeContextRevision> GetDeletedEntities(this CustomizedViewTypeContext entity, ISession session, Guid systemUuid)
    {
      // Defaults the start point to 0, without checking any argument.
      return entity.GetDeletedEntities(session, 0, systemUuid);
    }
    
    public static IEnumerable<CustomizedViewTypeContextRevision> GetDeletedEntities(this CustomizedViewTypeContext entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.","session");
      
      // Unwraps the session and forwards the given start point.
      return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }
    
    public static IEnumerable<CustomizedViewTypeContextRevision> GetDeletedEntities(this CustomizedViewTypeContext entity, ISession session, long startRevisionPointId, Guid systemUuid)
    {
      // The service receives the start point and systemUuid but nothing from entity. So the result
      // does not depend on the entity this is called on, and a null entity is never read.
      return RevisionQueryService.GetDeletedEntities<CustomizedViewTypeContextRevision>(session,
                                                                    "CustomizedViewTypeContextRevision", 
                                                                    "CustomizedViewTypeContextRevisionPointId",
                                                                    startRevisionPointId,
                                                                    systemUuid);
    }
    
  }
}
