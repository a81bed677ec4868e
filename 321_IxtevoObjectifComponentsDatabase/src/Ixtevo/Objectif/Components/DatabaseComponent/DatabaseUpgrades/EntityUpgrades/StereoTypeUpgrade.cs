namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades
{
    using System;
    using System.Data.SqlClient;
    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

    /// <summary>
    /// Classes that wraps upgrade sql stuff for istereotypes. This classes creates new global stereotypes and system specific stereotypes
    /// on upgrade.
    /// </summary>
    public static class StereoTypeUpgrade
    {
        /// <summary>
        /// Checks if a global istereotype exists
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <param name="uuid">Uuid that should be checked.</param>
        /// <returns>true if istereotypes exists, otherwise else.</returns>
        public static bool CheckGlobalStereoTypeExists(SqlSession session, string uuid)
        {
            // ExecuteScalar returns the first column of the first row, so any matching row counts
            // as existing, and no match gives null.
            using (SqlCommand command = new SqlCommand("select * from IStereoType where Uuid = @uuid", session.SqlConnection, session.SqlTransaction))
            {
                // A null uuid is sent as an empty string, so the query still runs and matches only
                // rows whose Uuid is empty.
                command.Parameters.Add(new SqlParameter("@uuid", uuid ?? string.Empty));
                return command.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// Retrieves the stereotype id of a global iStereoType. Returns null if there is no global iStereoType with the specified uuid.
        /// </summary>
        /// <param name="session">The sql session.</param>
        /// <param name="uuid">The iStereoType uuid.</param>
        /// <returns></returns>
        public static long? GetGlobalStereoTypeId(SqlSession session, string uuid)
        {
            using (var command = new SqlCommand("select IStereoTypeID from IStereoType where Uuid = @uuid", session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@uuid", uuid ?? string.Empty));
                var id = command.ExecuteScalar();
                // DBNull covers a matching row whose IStereoTypeID column is null; both cases are
                // reported as "not found".
                if (id == null || id == DBNull.Value)
                {
                    return null;
                }

                // The unboxing cast needs the column to come back as a bigint; any other numeric
                // type throws InvalidCastException.
                return (long)id;
            }
        }

        /// <summary>
        /// Checks if a top stereotype of a particular system exists.
        /// </summary>
        /// <param name="session">The sql session.</param>
        /// <param name="uuid">The global iStereoType uuid.</param>
        /// <param name="systemId">The system id of the top stereotype.</param>
        /// <returns></returns>
        public static bool CheckStereoTypeExists(SqlSession session, string uuid, long systemId)
        {
            // The system id is compared with ParentID, which only the pre-60 insert layout writes;
            // later layouts write the system into ParentAsSystemID or ParentAsProjectID.
            using (SqlCommand command = new SqlCommand("select * from IStereoType where Uuid = @uuid and ParentID = @parentId", session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@uuid", uuid ?? string.Empty));
                command.Parameters.Add(new SqlParameter("@parentId", systemId));
                return command.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// Checks if a sub stereotype of a particular system exists.
        /// </summary>
        /// <param name="session">The sql session.</param>
        /// <param name="uuid">The global iStereoType uuid.</param>
        /// <param name="superStereoTypeId">The ID of the super stereotype.</param>
        /// <returns></returns>
        public static bool CheckSubStereoTypeExists(SqlSession session, string uuid, long superStereoTypeId)
        {
            // check if istereotype already exists
            return GetSubStereoTypeId(session, uuid, superStereoTypeId).HasValue;
        }

        /// <summary>
        /// Retrieves the stereotype id of top stereotype. Returns null if there is no top iStereoType with the specified uuid.
        /// </summary>
        /// <param name="session">The sql session.</param>
        /// <param name="uuid">The iStereoType uuid.</param>
        /// <param name="systemId">The system ID.</param>
        /// <returns></returns>
        public static long? GetTopLevelStereoTypeId(SqlSession session, string uuid, long systemId)
        {
            // This uses the same ParentID filter as CheckStereoTypeExists, so on a schema where
            // ParentID is no longer written, no top stereotype is found.
            using (var command = new SqlCommand("select IStereoTypeID from IStereoType where Uuid = @uuid and ParentID = @parentId", session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@uuid", uuid ?? string.Empty));
                command.Parameters.Add(new SqlParameter("@parentId", systemId));
                var id = command.ExecuteScalar();
                if (id == null || id == DBNull.Value)
                {
                    return null;
                }

                return (long)id;
            }
        }

        /// <summary>
        /// Retrieves the stereotype id of a sub stereotype. Returns null if there is no sub iStereoType with the specified uuid and super stereotype ID.
        /// </summary>
        /// <param name="session">The sql session.</param>
        /// <param name="uuid">The iStereoType uuid.</param>
        /// <param name="superStereoTypeId">The super stereotype ID.</param>
        /// <returns></returns>
        public static long? GetSubStereoTypeId(SqlSession session, string uuid, long superStereoTypeId)
        {
            // The match is on the direct super stereotype only, so the same uuid can exist once
            // under each parent.
            using (var command = new SqlCommand("select IStereoTypeID from IStereoType where Uuid = @uuid and SuperStereotypeID = @superId", session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@uuid", uuid ?? string.Empty));
                command.Parameters.Add(new SqlParameter("@superId", superStereoTypeId));
                var id = command.ExecuteScalar();
                if (id == null || id == DBNull.Value)
                {
                    return null;
                }

                return (long)id;
            }
        }

        /// <summary>
        /// Creates a new global istereotype. This methods checks if a istereotype already exists. If so no stereotypes are created.
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <param name="name">Name of the new istereotype</param>
        /// <param name="objectifType">The objectif type.</param>
        /// <param name="uuid">The uuid of the new iStereoType.</param>
        public static void CreateGlobalStereoType(SqlSession session, string name, string objectifType, string uuid)
        {
            // Schema version 0 is below 60, so this overload always inserts with the oldest column
            // layout.
            CreateGlobalStereoType(session, name, objectifType, uuid, 0);
        }

        /// <summary>
        /// Creates a new global istereotype. This methods checks if a istereotype already exists. If so no stereotypes are created.
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <param name="name">Name of the new istereotype</param>
        /// <param name="objectifType">The objectif type.</param>
        /// <param name="uuid">The uuid of the new iStereoType.</param>
        /// <param name="targetDatabaseSchemaVersion">The target database schema version.</param>
        public static void CreateGlobalStereoType(SqlSession session, string name, string objectifType, string uuid, int targetDatabaseSchemaVersion)
        {
            // The HiLo generator is initialized before any insert because CreateStereoType draws
            // its id from it.
            NHibernateHiLoGenerator.Initialize();
            if (!CheckGlobalStereoTypeExists(session, uuid))
            {
                // DBNull as the system id marks a global stereotype: ParentID stays null before
                // 60, and ContextKind becomes 0 from 60 on.
                CreateStereoType(session, name, uuid, objectifType, DBNull.Value, targetDatabaseSchemaVersion);
            }
        }

        /// <summary>
        /// Gets or creates a new global istereotype. This methods checks if a istereotype already exists. If so, the stereotype ID is returned.
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <param name="name">Name of the new istereotype</param>
        /// <param name="objectifType">The objectif type.</param>
        /// <param name="uuid">The uuid of the new iStereoType.</param>
        /// <param name="targetDatabaseSchemaVersion">The target database schema version.</param>
        /// <param name="superStereoTypeId">The ID of the super stereotype.</param>
        /// <param name="hierarchicalSuperStereoTypeId">The hierarchical ID of the super stereotype.</param>
        /// <returns>ID of the created/found global stereotype.</returns>
        public static long GetOrCreateGlobalStereoType(SqlSession session, string name, string objectifType, string uuid, int targetDatabaseSchemaVersion, long superStereoTypeId, string hierarchicalSuperStereoTypeId)
        {
            NHibernateHiLoGenerator.Initialize();
            // Only the uuid is matched, so an existing stereotype with this uuid is returned even
            // if it hangs under a different super stereotype.
            long? globalStereoTypeId = GetGlobalStereoTypeId(session, uuid);
            if (!globalStereoTypeId.HasValue)
            {
                // On a schema below 60 a given super id leaves the system column null; this call
                // passes DBNull in either case.
                globalStereoTypeId = CreateStereoType(session, name, uuid, objectifType, DBNull.Value, superStereoTypeId, hierarchicalSuperStereoTypeId, targetDatabaseSchemaVersion);
            }

            return globalStereoTypeId.Value;
        }

        /// <summary>
        /// Creates a new top level istereotype for each system in the project. This methods checks if a top istereotype already exists and doesnt creates new one(s).
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <param name="name">Name of the new istereotype</param>
        /// <param name="objectifType">The objectif type.</param>
        /// <param name="uuid">The uuid of the new iStereoType.</param>
        public static void CreateTopLevelStereoType(SqlSession session, string name, string objectifType, string uuid)
        {
            NHibernateHiLoGenerator.Initialize();
            // Each system gets its own copy under the same uuid, so the uuid alone does not
            // identify one row here.
            foreach (long systemId in ISystemUpgrade.GetSystemIds(session))
            {
                if (!CheckStereoTypeExists(session, uuid, systemId))
                {
                    // Version 0 keeps the pre-60 layout, where the system id is written to
                    // ParentID, the column CheckStereoTypeExists reads.
                    CreateStereoType(session, name, uuid, objectifType, systemId, 0);
                }
            }
        }

        /// <summary>
        /// Creates a new second level istereotype. This methods checks if a second level istereotype already exists and doesnt creates new one(s).
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <param name="name">Name of the new istereotype</param>
        /// <param name="objectifType">The objectif type.</param>
        /// <param name="topLevelStereoTypeUuid">The top level istereotype</param>
        /// <param name="uuid">The uuid of the new iStereoType.</param>
        public static void CreateSecondLevelStereoType(SqlSession session, string name, string objectifType, string topLevelStereoTypeUuid, string uuid)
        {
            NHibernateHiLoGenerator.Initialize();
            foreach (long systemId in ISystemUpgrade.GetSystemIds(session))
            {
                long? parentId = GetTopLevelStereoTypeId(session, topLevelStereoTypeUuid, systemId);
                // Systems without the top-level stereotype are skipped silently, so the top level
                // must be created before this is called.
                if (parentId != null)
                {
                    if (!CheckSubStereoTypeExists(session, uuid, (long)parentId))
                    {
                        // The hierarchical id of the parent is built as "parentId,", which assumes
                        // the top-level stereotype has no ancestors. For a parent 42 and a new id
                        // 57 this gives "42,57,".
                        CreateStereoType(session, name, uuid, objectifType, systemId, (long)parentId, string.Format("{0},", parentId), 0);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the stereo type.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="name">The name.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="objectifType">Type of the objectif.</param>
        /// <param name="systemId">The system id.</param>
        /// <param name="targetDatabaseSchemaVersion">The target database schema version.</param>
        private static void CreateStereoType(SqlSession session, string name, string uuid, string objectifType, object systemId, int targetDatabaseSchemaVersion)
        {
            // A null super stereotype id means a top or global stereotype with no super link.
            CreateStereoType(session, name, uuid, objectifType, systemId, null, null, targetDatabaseSchemaVersion);
        }

        /// <summary>
        /// Creates the stereo type.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="name">The name.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="objectifType">Type of the objectif.</param>
        /// <param name="systemId">The system id.</param>
        /// <param name="superStereoTypeId">The super stereotype ID.</param>
        /// <param name="hierarchicalSuperStereotypeId">The hierarchical super stereotype ID.</param>
        /// <param name="targetDatabaseSchemaVersion">The target database schema version.</param>
        /// <returns>The id of the new created stereotype.</returns>
        private static long CreateStereoType(SqlSession session, string name, string uuid, string objectifType, object systemId, long? superStereoTypeId, string hierarchicalSuperStereotypeId, int targetDatabaseSchemaVersion)
        {
            string commandText;

            // The column set depends on the target schema version: below 60 uses ParentID and
            // StateMachineID, from 60 to 87 uses ParentAsSystemID, and 88 and above uses
            // ParentAsProjectID. In both newer layouts the system id goes through @sysid.
            if (targetDatabaseSchemaVersion < 60)
            {
                commandText = "insert into IStereoType ([IStereoTypeID], [Version], [SemanticVersion], [HierarchicalSuperStereotypeId], [Name], [BuildIn], [Visible], [InStepType], [ObjectiFType], [Rationale], [Selectable], [Uuid], [Stub], [StateMachineID], [SuperStereotypeID], [ParentID]) values (@id, @version, @sversion, @hid, @name, @buildin, @vis, @istype, @otype, @rat, @sel, @uuid, @stub, @smid, @superid, @sysid)";
            }
            else if (targetDatabaseSchemaVersion < 88)
            {
                // The values list follows the closing column parenthesis with no space between
                // them; SQL Server accepts this.
                commandText = "insert into IStereoType ([IStereoTypeID], [Version], [SemanticVersion], [HierarchicalSuperStereotypeId], [Name], [BuildIn], [Visible], [InStepType], [ObjectiFType], [Rationale], [Selectable], [Uuid], [Stub], [SuperStereotypeID], [ContextKind], [ParentAsOrganizationID], [ParentAsSystemID], [Ouid])" +
                    "values (@id, @version, @sversion, @hid, @name, @buildin, @vis, @istype, @otype, @rat, @sel, @uuid, @stub, @superid, @contextkind, @orgid, @sysid, @ouid)";
            }
            else
            {
                commandText = "insert into IStereoType ([IStereoTypeID], [Version], [SemanticVersion], [HierarchicalSuperStereotypeId], [Name], [BuildIn], [Visible], [InStepType], [ObjectiFType], [Rationale], [Selectable], [Uuid], [Stub], [SuperStereotypeID], [ContextKind], [ParentAsOrganizationID], [ParentAsProjectID], [Ouid])" +
                    "values (@id, @version, @sversion, @hid, @name, @buildin, @vis, @istype, @otype, @rat, @sel, @uuid, @stub, @superid, @contextkind, @orgid, @sysid, @ouid)";
            }

            using (SqlCommand command = new SqlCommand(commandText, session.SqlConnection, session.SqlTransaction))
            {
                // The id is generated before the hierarchical id is built, because the row's own
                // id is the last segment of that path.
                long id = NHibernateHiLoGenerator.Generate(session);
                command.Parameters.Add(new SqlParameter("@id", id));
                command.Parameters.Add(new SqlParameter("@version", 1));
                command.Parameters.Add(new SqlParameter("@sversion", System.Convert.ToInt32(0)));

                if (string.IsNullOrWhiteSpace(hierarchicalSuperStereotypeId))
                {
                    // A root row gets just its own id with a trailing comma, e.g. 57 becomes
                    // "57,".
                    command.Parameters.Add(new SqlParameter("@hid", string.Format("{0},", id)));
                }
                else
                {
                    // The parent path is expected to end with a comma, so appending gives, for
                    // example, "42," plus 57 = "42,57,".
                    command.Parameters.Add(new SqlParameter("@hid", string.Format("{0}{1},", hierarchicalSuperStereotypeId, id)));
                }

                command.Parameters.Add(new SqlParameter("@name", name));
                command.Parameters.Add(new SqlParameter("@buildin", true));
                command.Parameters.Add(new SqlParameter("@vis", true));
                command.Parameters.Add(new SqlParameter("@istype", string.Empty));
                command.Parameters.Add(new SqlParameter("@otype", objectifType));
                command.Parameters.Add(new SqlParameter("@rat", DBNull.Value));
                command.Parameters.Add(new SqlParameter("@sel", true));
                command.Parameters.Add(new SqlParameter("@uuid", uuid));
                command.Parameters.Add(new SqlParameter("@stub", false));

                if (targetDatabaseSchemaVersion < 60)
                {
                    command.Parameters.Add(new SqlParameter("@smid", DBNull.Value));
                    // Before version 60 only one of the super stereotype and ParentID is set: a
                    // sub stereotype has a null ParentID even though a system id was passed in.
                    if (!superStereoTypeId.HasValue)
                    {
                        command.Parameters.Add(new SqlParameter("@superid", DBNull.Value));
                        command.Parameters.Add(new SqlParameter("@sysid", systemId));
                    }
                    else
                    {
                        command.Parameters.Add(new SqlParameter("@superid", (long)superStereoTypeId));
                        command.Parameters.Add(new SqlParameter("@sysid", DBNull.Value));
                    }
                }
                else
                {
                    if (!superStereoTypeId.HasValue)
                    {
                        command.Parameters.Add(new SqlParameter("@superid", DBNull.Value));
                    }
                    else
                    {
                        command.Parameters.Add(new SqlParameter("@superid", (long)superStereoTypeId));
                    }

                    // Both null and DBNull count as "no system". In that case ContextKind is 0;
                    // with a system it is 3.
                    if (systemId == null || systemId == DBNull.Value)
                    {
                        command.Parameters.Add(new SqlParameter("@contextkind", System.Convert.ToInt32(0)));
                        command.Parameters.Add(new SqlParameter("@sysid", DBNull.Value));
                    }
                    else
                    {
                        command.Parameters.Add(new SqlParameter("@contextkind", System.Convert.ToInt32(3)));
                        command.Parameters.Add(new SqlParameter("@sysid", systemId));
                    }

                    command.Parameters.Add(new SqlParameter("@orgid", DBNull.Value));
                    // Ouid is written as the empty Guid for every stereotype created here.
                    command.Parameters.Add(new SqlParameter("@ouid", System.Guid.Empty));
                }

                command.ExecuteNonQuery();
                return id;
            }
        }
    }
}
