/*
 * Gives IPackage entities revision lookups through RevisionQueryService, passing the revision type
 * name and the columns that link a revision to its package and revision point. RiaSession
 * overloads unwrap the NHibernate ISession and delegate to ISession overloads, which check the
 * entity and call the service. It also adds a time-range query on an IPackageRevision itself: that
 * query builds its HQL inline, binds the revision's Uuid and the time bounds, and drops revisions
 * of kind Delete from the list before returning it. The deleted-entity lookups ignore the entity
 * and filter by start revision point id and system Uuid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  public static class IPackageRevisionExtension
  {
    /// <summary>
    /// Returns Revision that corresponds to the RevisionPointId.
    /// </summary>
    public static IPackageRevision GetRevisionByRevisionPointId(this IPackage entity,
      RiaSession session,
      long revisionPointId)
    {
      // The session is used without a null check, and the entity check happens only in the
      // ISession overload reached next.
      ISession nhibernateSession = session.GetNHibernateSession();
      return entity.GetRevisionByRevisionPointId(nhibernateSession,
        revisionPointId);
    }

    /// <summary>
    /// Returns all revisions of the entity that have RevisionPoints in the defind timespan.
    /// </summary>
    public static ReadOnlyCollection<IPackageRevision> GetRevisionsByRevisionTime(this IPackage entity,
      RiaSession session,
      DateTime startRevisionTime,
      DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");

      ISession nhibernateSession = session.GetNHibernateSession();
      // The package is matched by its Uuid, so every revision sharing that Uuid within the window
      // can be returned.
      return RevisionQueryService.GetRevisionsByRevisionTime<IPackageRevision>(nhibernateSession,
        "IPackageRevision",
        "IPackageRevisionPointId",
        entity.Uuid,
        startRevisionTime,
        endRevisionTime);
    }

    public static IPackageRevision GetRevisionByRevisionPointId(this IPackage entity,
      ISession session,
      long revisionPointId)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");

      // Finds one revision by entity.Id in the IPackageId column and the given revision point id.
      return RevisionQueryService.GetRevisionByRevisionPointId<IPackageRevision>(session,
        "IPackageRevision",
        "IPackageId",
        "IPackageRevisionPointId",
        entity.Id, 
        revisionPointId);
    }

    public static IPackageRevision GetLastRevision(this IPackage entity,
      RiaSession session)
    {
      // Only unwraps the session and forwards, so argument checks come from the ISession overload.
      ISession nhibernateSession = session.GetNHibernateSession();
      return entity.GetLastRevision(nhibernateSession);
    }

    public static IPackageRevision GetLastRevision(this IPackage entity,
      ISession session)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");

      return RevisionQueryService.GetLastRevision<IPackageRevision>(session,
        "IPackageRevision",
        "IPackageId",
        "IPackageRevisionPointId",
        entity.Id);
    }

    #region //Deleted Revisions
    public static IEnumerable<IPackageRevision> GetDeletedEntities(this IPackage entity,
      RiaSession session,
      Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");

      // Defaults the start revision point id to 0L and forwards to the RiaSession overload with a
      // start id, which checks the session again.
      return entity.GetDeletedEntities(session, 0L, systemUuid);
    }

    public static IEnumerable<IPackageRevision> GetDeletedEntities(this IPackage entity,
      ISession session,
      Guid systemUuid)
    {
      // Applies the same 0L default on the ISession path.
      return entity.GetDeletedEntities(session, 0L, systemUuid);
    }

    public static IEnumerable<IPackageRevision> GetDeletedEntities(this IPackage entity,
      RiaSession session,
      long startRevisionPointId,
      Guid systemUuid)
    {
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      
      return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
    }

    public static IEnumerable<IPackageRevision> GetDeletedEntities(this IPackage entity,
      ISession session,
      long startRevisionPointId,
      Guid systemUuid)
    {
      // The entity is never dereferenced, so it only steers overload resolution; the query depends
      // on the type name, the column name, the start id and systemUuid.
      return RevisionQueryService.GetDeletedEntities<IPackageRevision>(session,
        "IPackageRevision",
        "IPackageRevisionPointId",
        startRevisionPointId,
        systemUuid);
    }
    #endregion

    /// <summary>
    /// Returns all revisions of the element, which were added to RevisionPoint with time
    /// between defined range.
    /// </summary>
    public static ReadOnlyCollection<IPackageRevision> GetRevisionsByRevisionTime(this IPackageRevision entity,
      RiaSession session,
      DateTime startRevisionTime,
      DateTime endRevisionTime)
    {
      if (entity == null)
        throw new ArgumentException("Entity cannot be null.", "entity");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      // Equal start and end times are allowed and select only revision points stamped at exactly
      // that instant.
      if (startRevisionTime > endRevisionTime)
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      // Holds the start time to the lower bound of SqlDateTime so the bound parameter fits the
      // database datetime range. End needs no separate check, because it is already at least as
      // large as start.
      if (startRevisionTime < System.Data.SqlTypes.SqlDateTime.MinValue)
        throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");

      // The NewLine pieces only lay the HQL out on several lines. The subquery collects the ids of
      // revision points whose Time falls within the inclusive range, and the outer query keeps
      // this Uuid's revisions that point at one of them.
      string qstr = "from IPackageRevision as rev " + Environment.NewLine;
      qstr += "where rev.Uuid = :entityUuid and " + Environment.NewLine;
      qstr += "      rev.IPackageRevisionPointId in (" + Environment.NewLine;
      qstr += "          select rp.Id" + Environment.NewLine;
      qstr += "          from RevisionPoint as rp" + Environment.NewLine;
      qstr += "          where (rp.Time >= :startTime and" + Environment.NewLine;
      qstr += "                 rp.Time <= :endTime))" + Environment.NewLine;
      // Ordering by revision point id returns revisions in the order their revision points were
      // created, as given by the id sequence.
      qstr += "order by rev.IPackageRevisionPointId";

      IList<IPackageRevision> revisions = session.GetNHibernateSession()
        .CreateQuery(qstr)
        .SetParameter("entityUuid", entity.Uuid)
        .SetParameter("startTime", startRevisionTime)
        .SetParameter("endTime", endRevisionTime)
        .List<IPackageRevision>();
      
      // Delete revisions are loaded by the query and only removed here in memory. A window that
      // holds nothing but a deletion therefore yields an empty collection.
      return new ReadOnlyCollection<IPackageRevision>(revisions.Where(
        rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList());
    }
  }
}
