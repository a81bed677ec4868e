/*
 * Adds a named property with one fixed value to the domain elements of a given subtype, both in
 * the current-state table IDomainElementProperty and in the history table
 * IDomainElementPropertyRevision. All work is raw SQL on the caller's SqlSession connection and
 * transaction. Typed public overloads box the value and forward to two private workers. The
 * current-state worker inserts one row per matching element. The revision worker first plans
 * property revisions from the elements' non-Update revisions, reusing property ids and Uuids, then
 * inserts them while skipping any that already exist. New ids come from NHibernateHiLoGenerator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades
{
  public static class IDomainElementPropertyUpgrade
  {
    /// <summary>
    /// Each public overload boxes its typed value and forwards to the private object version.
    /// There, the runtime type of the value decides which single ValueAs column is filled.
    /// </summary>
    public static void CreatePropertyForSubtypeName(SqlSession session, string subtypeName, string propertyName, string value)
    {
      CreatePropertyForSubtypeName(session, subtypeName, propertyName, (object)value);
    }

    public static void CreatePropertyForSubtypeName(SqlSession session, string subtypeName, string propertyName, bool value)
    {
      CreatePropertyForSubtypeName(session, subtypeName, propertyName, (object)value);
    }

    public static void CreatePropertyForSubtypeName(SqlSession session, string subtypeName, string propertyName, long value)
    {
      CreatePropertyForSubtypeName(session, subtypeName, propertyName, (object)value);
    }

    public static void CreatePropertyForSubtypeName(SqlSession session, string subtypeName, string propertyName, double value)
    {
      CreatePropertyForSubtypeName(session, subtypeName, propertyName, (object)value);
    }

    public static void CreatePropertyForSubtypeName(SqlSession session, string subtypeName, string propertyName, byte[] value)
    {
      CreatePropertyForSubtypeName(session, subtypeName, propertyName, (object)value);
    }

    public static void CreatePropertyForSubtypeName(SqlSession session, string subtypeName, string propertyName, DateTime value)
    {
      CreatePropertyForSubtypeName(session, subtypeName, propertyName, (object)value);
    }

    /// <summary>
    /// Reads the ids of all IDomainElement rows with a matching SubtypeName into a list and closes
    /// the reader before inserting. The inserts reuse the same connection, and ADO.NET normally
    /// allows only one open reader per connection. No match means no insert. No check is made for
    /// an existing property of that name, so each call adds one new row per element.
    /// </summary>
    private static void CreatePropertyForSubtypeName(SqlSession session, string subtypeName, string propertyName, object value)
    {
      // Called before any Generate call in this path so the generator is ready to hand out ids.
      NHibernateHiLoGenerator.Initialize();
      var list = new List<long>();
      using (var command = new SqlCommand("SELECT [IDomainElementID] FROM [IDomainElement] WHERE [SubtypeName] = @subtypeName", session.SqlConnection, session.SqlTransaction))
      {
        command.Parameters.Add(new SqlParameter("@subtypeName", subtypeName));
        var reader = command.ExecuteReader();
        while (reader.Read())
        {
          list.Add(reader.GetInt64(0));
        }
        reader.Close();
      }
      foreach (var domainElementId in list)
      {
        CreateIDomainElementProperty(session, domainElementId, propertyName, value);
      }
    }

    /// <summary>
    /// Inserts one current-state property row with a fresh generator id, Version 1, SemanticVersion
    /// 0, an empty Ouid, a new random Uuid, Stub false, and the owning element's id as
    /// DomainElementID.
    /// </summary>
    private static void CreateIDomainElementProperty(SqlSession session, long domainElementId, string propertyName, object value)
    {
      var propertyId = NHibernateHiLoGenerator.Generate(session);
      using (var command = new SqlCommand("INSERT INTO [IDomainElementProperty] " +
        "([IDomainElementPropertyID], [Version], [SemanticVersion], [Ouid], [PropertyName], " +
        "[ValueAsString], [ValueAsBool], [ValueAsLong], [ValueAsDouble], [Uuid], [Stub], " +
        "[ValueAsByteArray], [ValueAsDateTime], [ValueAsRtf], [ValueAsRtfAsPlainText], [DomainElementID])" +
        "VALUES (@propId, @version, @sVersion, @ouid, @propName, " +
        "@valueAsString, @valueAsBool, @valueAsLong, @valueAsDouble, @uuid, @stub, @valueAsByteArray, " +
        "@valueAsDateTime, @valueAsRtf, @valueAsRtfAsPlainText, @domainElementId)",
        session.SqlConnection, session.SqlTransaction))
      {
        command.Parameters.Add(new SqlParameter("@propId", propertyId));
        command.Parameters.Add(new SqlParameter("@version", 1));
        command.Parameters.Add(new SqlParameter("@sVersion", Convert.ToInt32(0)));
        command.Parameters.Add(new SqlParameter("@ouid", Guid.Empty));
        command.Parameters.Add(new SqlParameter("@propName", propertyName));
        command.Parameters.Add(new SqlParameter("@uuid", Guid.NewGuid()));
        command.Parameters.Add(new SqlParameter("@stub", false));
        command.Parameters.Add(new SqlParameter("@domainElementId", domainElementId));
        // The as casts give null for any other runtime type, so exactly one ValueAs column gets
        // the value and the rest get DBNull. For example, a boxed long 5 fills ValueAsLong with 5
        // only, while a null string or null byte array leaves every value column null.
        command.Parameters.Add(new SqlParameter("@valueAsString", value as string ?? (object)DBNull.Value));
        command.Parameters.Add(new SqlParameter("@valueAsBool", value as bool? ?? (object)DBNull.Value));
        command.Parameters.Add(new SqlParameter("@valueAsLong", value as long? ?? (object)DBNull.Value));
        command.Parameters.Add(new SqlParameter("@valueAsDouble", value as double? ?? (object)DBNull.Value));
        // The byte array parameter is declared VarBinary so it keeps a binary type even when its
        // value is DBNull.
        command.Parameters.Add(new SqlParameter("@valueAsByteArray", SqlDbType.VarBinary) { Value = value as byte[] ?? (object)DBNull.Value });
        command.Parameters.Add(new SqlParameter("@valueAsDateTime", value as DateTime? ?? (object)DBNull.Value));
        // The RTF columns are always null, as none of the overloads carry RTF content.
        command.Parameters.Add(new SqlParameter("@valueAsRtf", DBNull.Value));
        command.Parameters.Add(new SqlParameter("@valueAsRtfAsPlainText", DBNull.Value));
        command.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Revision counterparts of the overloads above; they box the value and forward to the private
    /// planning method.
    /// </summary>
    public static void CreatePropertyForSubtypeNameRevision(SqlSession session, string subtypeName, string propertyName, string value)
    {
      CreatePropertyForSubtypeNameRevision(session, subtypeName, propertyName, (object)value);
    }

    public static void CreatePropertyForSubtypeNameRevision(SqlSession session, string subtypeName, string propertyName, bool value)
    {
      CreatePropertyForSubtypeNameRevision(session, subtypeName, propertyName, (object)value);
    }

    public static void CreatePropertyForSubtypeNameRevision(SqlSession session, string subtypeName, string propertyName, long value)
    {
      CreatePropertyForSubtypeNameRevision(session, subtypeName, propertyName, (object)value);
    }

    public static void CreatePropertyForSubtypeNameRevision(SqlSession session, string subtypeName, string propertyName, double value)
    {
      CreatePropertyForSubtypeNameRevision(session, subtypeName, propertyName, (object)value);
    }

    public static void CreatePropertyForSubtypeNameRevision(SqlSession session, string subtypeName, string propertyName, byte[] value)
    {
      CreatePropertyForSubtypeNameRevision(session, subtypeName, propertyName, (object)value);
    }

    public static void CreatePropertyForSubtypeNameRevision(SqlSession session, string subtypeName, string propertyName, DateTime value)
    {
      CreatePropertyForSubtypeNameRevision(session, subtypeName, propertyName, (object)value);
    }

    /// <summary>
    /// Works in three stages: load all revisions of elements with the subtype, load all stored
    /// revisions of the property, then plan property revisions and insert the plan. Both lists are
    /// filled before any insert, so no reader is open during writes.
    /// </summary>
    private static void CreatePropertyForSubtypeNameRevision(SqlSession session, string subtypeName, string propertyName, object value)
    {
      NHibernateHiLoGenerator.Initialize();

      var domainElementRevisions = new List<DomainElementRevision>();
      var propertyRevisions = new List<DomainElementPropertyRevision>();
      var propertiesToCreate = new List<DomainElementPropertyRevision>();

      // Element revisions are found by joining IDomainElementRevision to IElementRevision on their
      // shared id. RevisionKind is read as an int and cast to the local enum.
      using (var command = new SqlCommand(
        "SELECT [IDomainElementID], [IDomainElementRevisionPointID], [RevisionKind], [Uuid] FROM [IDomainElementRevision] " +
        "JOIN [IElementRevision] ON [IDomainElementRevisionID] = [IElementRevisionID] WHERE [SubtypeName] = @subtypeName",
        session.SqlConnection, session.SqlTransaction))
      {
        command.Parameters.Add(new SqlParameter("@subtypeName", subtypeName));
        var reader = command.ExecuteReader();
        while (reader.Read())
        {
          domainElementRevisions.Add(new DomainElementRevision
          {
            DomainElementId = reader.GetInt64(0),
            DomainElementRevisionPointId = reader.GetInt64(1),
            RevisionKind = (EntityRevisionKind)reader.GetInt32(2),
            Uuid = reader.GetGuid(3)
          });
        }
        reader.Close();
      }

      // Each stored property revision is paired with the Uuid of the element revision whose
      // IElementID equals its DomainElementID, so stored and planned entries can both be grouped
      // by element Uuid.
      using (var command = new SqlCommand(
        "SELECT p.[DomainElementID], p.[IDomainElementPropertyId], p.[IDomainElementPropertyRevisionPointId], p.[RevisionKind], " +
        "p.[Uuid], e.[Uuid] FROM [IDomainElementPropertyRevision] p JOIN [IElementRevision] e ON e.[IElementID] = p.[DomainElementID] " +
        "WHERE p.[PropertyName] = @propertyName", session.SqlConnection, session.SqlTransaction))
      {
        command.Parameters.Add(new SqlParameter("@propertyName", propertyName));
        var reader = command.ExecuteReader();
        while (reader.Read())
        {
          propertyRevisions.Add(new DomainElementPropertyRevision
          {
            DomainElementId = reader.GetInt64(0),
            DomainElementPropertyId = reader.GetInt64(1),
            DomainElementPropertyRevisionPointId = reader.GetInt64(2),
            RevisionKind = (EntityRevisionKind)reader.GetInt32(3),
            PropertyUuid = reader.GetGuid(4),
            ElementUuid = reader.GetGuid(5),
          });
        }
        reader.Close();
      }

      foreach (var domainElement in domainElementRevisions)
      {
        // Update revisions (kind 0) get no property revision; every other kind, such as Create or
        // Delete, is planned.
        if (domainElement.RevisionKind == 0)
        {
          continue;
        }

        // Planned and stored entries are matched by element Uuid. The Uuid from the first stored
        // revision is reused so the property's revisions for that element share one Uuid.
        // Guid.Empty marks that none was found.
        var entriesForElement = propertiesToCreate.FindAll(entry => entry.ElementUuid == domainElement.Uuid);
        var entriesWithElement = propertyRevisions.FindAll(entry => entry.ElementUuid == domainElement.Uuid);
        var propertyUuid = entriesWithElement.Count > 0 ? entriesWithElement.First().PropertyUuid : Guid.Empty;

        if (entriesForElement.Any())
        {
          // With no stored revision, the Uuid already chosen for an earlier planned entry of this
          // element is reused.
          if (propertyUuid == Guid.Empty)
          {
            propertyUuid = entriesForElement.First().PropertyUuid;
          }

          // Entries for the same DomainElementId share the property id of the first planned one,
          // so a Create and a Delete of one element point at one IDomainElementPropertyID.
          var entriesForRevision = entriesForElement.FindAll(entry => entry.DomainElementId == domainElement.DomainElementId);
          if (entriesForRevision.Any())
          {
            var domainElementPropertyId = entriesForRevision.First().DomainElementPropertyId;
            var existing = entriesForRevision.FirstOrDefault(entry => entry.RevisionKind == domainElement.RevisionKind);
            if (existing != null)
            {
              // Keeps the planned entry with the lower revision point for this element id and
              // kind. For example, if a planned Create sits at point 12 and this Create is at 9,
              // the old entry is removed and replaced by one at 9; at 15 the old entry stays.
              if (entriesWithElement.Contains(existing) ||
                domainElement.DomainElementRevisionPointId >= existing.DomainElementPropertyRevisionPointId)
              {
                continue;
              }
              propertiesToCreate.Remove(existing);
            }
            propertiesToCreate.Add(new DomainElementPropertyRevision
            {
              DomainElementPropertyId = domainElementPropertyId,
              DomainElementId = domainElement.DomainElementId,
              DomainElementPropertyRevisionPointId = domainElement.DomainElementRevisionPointId,
              RevisionKind = domainElement.RevisionKind,
              ElementUuid = domainElement.Uuid,
              PropertyUuid = propertyUuid,
            });
          }
          else
          {
            // Same element Uuid but a different DomainElementId gets a new property id while
            // sharing the Uuid.
            propertiesToCreate.Add(new DomainElementPropertyRevision
            {
              DomainElementPropertyId = NHibernateHiLoGenerator.Generate(session),
              DomainElementId = domainElement.DomainElementId,
              DomainElementPropertyRevisionPointId = domainElement.DomainElementRevisionPointId,
              RevisionKind = domainElement.RevisionKind,
              ElementUuid = domainElement.Uuid,
              PropertyUuid = propertyUuid,
            });
          }
        }
        else
        {
          // First planned entry for this element Uuid. It gets a new property id and either the
          // stored Uuid or, when none exists, a fresh one.
          propertiesToCreate.Add(new DomainElementPropertyRevision
          {
            DomainElementPropertyId = NHibernateHiLoGenerator.Generate(session),
            DomainElementId = domainElement.DomainElementId,
            DomainElementPropertyRevisionPointId = domainElement.DomainElementRevisionPointId,
            RevisionKind = domainElement.RevisionKind,
            ElementUuid = domainElement.Uuid,
            PropertyUuid = propertyUuid != Guid.Empty ? propertyUuid : Guid.NewGuid(),
          });
        }
      }

      // Inserts run only after planning, so entries removed during replacement never reach the
      // database.
      foreach (var propertyToCreate in propertiesToCreate)
      {
        CreateIDomainElementPropertyRevision(session, propertyToCreate.DomainElementPropertyId, propertyToCreate.DomainElementId, propertyToCreate.DomainElementPropertyRevisionPointId, propertyToCreate.RevisionKind, propertyToCreate.PropertyUuid, propertyName, value);
      }
    }

    /// <summary>
    /// Skips the insert when a revision already exists for the same DomainElementID, property name
    /// and revision kind, so repeated runs add no second row for that combination. COUNT(*) yields
    /// an int, which matches the cast.
    /// </summary>
    private static void CreateIDomainElementPropertyRevision(SqlSession session, long domainElementPropertyId, long domainElementId, long revisionPointId, EntityRevisionKind revisionKind, Guid uuid, string propertyName, object value)
    {
      using (var checkCommand = new SqlCommand(
        "SELECT COUNT(*) FROM [IDomainElementPropertyRevision] WHERE [DomainElementID] = @domainElementId " +
        "AND [PropertyName] = @propertyName AND [RevisionKind] = @revisionKind",
        session.SqlConnection, session.SqlTransaction))
      {
        checkCommand.Parameters.Add(new SqlParameter("@domainElementId", domainElementId));
        checkCommand.Parameters.Add(new SqlParameter("@propertyName", propertyName));
        checkCommand.Parameters.Add(new SqlParameter("@revisionKind", revisionKind));
        if ((int)checkCommand.ExecuteScalar() > 0)
        {
          return; // Entry already exists
        }
      }

      // The insert supplies no IDomainElementPropertyRevisionID. Version and EntityVersion start
      // at 1, and the value columns follow the same single-column rule as the current-state
      // insert.
      using (var command = new SqlCommand("INSERT INTO [IDomainElementPropertyRevision] " +
        "([Version], [EntityVersion], [Ouid], [RevisionKind], [IDomainElementPropertyID], [IDomainElementPropertyRevisionPointID], " +
        "[PropertyName], [ValueAsString], [ValueAsBool], [ValueAsLong], [ValueAsDouble], [Uuid], [Stub], " +
        "[ValueAsByteArray], [ValueAsDateTime], [ValueAsRtf], [DomainElementID])" +
        "VALUES (@version, @entityVersion, @ouid, @revisionKind, @propID, @revisionPointID, @propName, " +
        "@valueAsString, @valueAsBool, @valueAsLong, @valueAsDouble, @uuid, @stub, @valueAsByteArray, " +
        "@valueAsDateTime, @valueAsRtf, @domainElementId)",
        session.SqlConnection, session.SqlTransaction))
      {
        command.Parameters.Add(new SqlParameter("@version", 1));
        command.Parameters.Add(new SqlParameter("@entityVersion", 1));
        command.Parameters.Add(new SqlParameter("@ouid", Guid.Empty));
        command.Parameters.Add(new SqlParameter("@revisionKind", revisionKind));
        command.Parameters.Add(new SqlParameter("@propID", domainElementPropertyId));
        command.Parameters.Add(new SqlParameter("@revisionPointID", revisionPointId));
        command.Parameters.Add(new SqlParameter("@propName", propertyName));
        command.Parameters.Add(new SqlParameter("@uuid", uuid));
        command.Parameters.Add(new SqlParameter("@stub", false));
        command.Parameters.Add(new SqlParameter("@domainElementId", domainElementId));
        command.Parameters.Add(new SqlParameter("@valueAsString", value as string ?? (object)DBNull.Value));
        command.Parameters.Add(new SqlParameter("@valueAsBool", value as bool? ?? (object)DBNull.Value));
        command.Parameters.Add(new SqlParameter("@valueAsLong", value as long? ?? (object)DBNull.Value));
        command.Parameters.Add(new SqlParameter("@valueAsDouble", value as double? ?? (object)DBNull.Value));
        command.Parameters.Add(new SqlParameter("@valueAsByteArray", SqlDbType.VarBinary) { Value = value as byte[] ?? (object)DBNull.Value });
        command.Parameters.Add(new SqlParameter("@valueAsDateTime", value as DateTime? ?? (object)DBNull.Value));
        command.Parameters.Add(new SqlParameter("@valueAsRtf", DBNull.Value));
        command.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Holds one row of the element revision query. Uuid is the element revision's Uuid and serves
    /// as the grouping key.
    /// </summary>
    [DebuggerDisplay("DEId = {DomainElementId}, DERPId = {DomainElementRevisionPointId}, Kind = {RevisionKind}, PropertyUuid = {Uuid}")]
    private class DomainElementRevision
    {
      public long DomainElementId { get; set; }

      public long DomainElementRevisionPointId { get; set; }

      public EntityRevisionKind RevisionKind { get; set; }

      public Guid Uuid { get; set; }
    }

    /// <summary>
    /// Used both for stored property revisions read from the database and for planned ones. Planned
    /// entries take the element revision point as their revision point.
    /// </summary>
    [DebuggerDisplay("DEId = {DomainElementId}, DEPId = {DomainElementPropertyId}, DEPRPId = {DomainElementPropertyRevisionPointId}, Kind = {RevisionKind}, PropertyUuid = {PropertyUuid}, ElementUuid = {ElementUuid}")]
    private class DomainElementPropertyRevision
    {
      public long DomainElementId { get; set; }

      public long DomainElementPropertyId { get; set; }

      public long DomainElementPropertyRevisionPointId { get; set; }

      public EntityRevisionKind RevisionKind { get; set; }

      public Guid PropertyUuid { get; set; }

      public Guid ElementUuid { get; set; }
    }

    /// <summary>
    /// The values must match the integers in the RevisionKind columns, since the readers cast
    /// stored ints straight to this enum.
    /// </summary>
    private enum EntityRevisionKind
    {
      Delete = -1,
      Update = 0,
      Create = 1,
    }
  }
}
