/*
 * The user step reads CoreUser and CoreUserRevision and merges them into one list keyed by
 * CoreUserID. It registers the DatabaseUser global stereotype and looks up its ID. For each user
 * it then inserts an IElement row and a DatabaseUser row sharing one generated ID, and points the
 * matching CoreUser and CoreUserRevision rows at that ID. Every command uses the session's
 * connection and transaction, and the step runs between the main script and the postscript.
 */
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_65_To_66
{
    /// <summary>
    /// Upgrades a ixteVo_PL database from schema 65 to 66. It runs the main script, then creates
    /// one DatabaseUser element per distinct core user, then runs the postscript.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// Run before the user migration; a missing resource throws before any user is written.
        /// </summary>
        private string[] ScriptFileNames = new[] { "ixteVo_PL-65-66.sql" };
        /// <summary>
        /// Run after the user migration; a missing resource throws after the users have already
        /// been written through the session.
        /// </summary>
        private string[] PostScriptFileNames = new[] { "ixteVo_PL-65-66_postscript.sql" };

        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Name, type names and Uuid of the stereotype that CreateDatabaseUsers registers and then
        /// looks up again by this Uuid.
        /// </summary>
        private const string StereotypeName = "DatabaseUser";
        private const string EntityTypeName = "DatabaseUser";
        private const string EntityFullTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser";
        private const string Uuid = "786b293b-d9a2-42fd-9d6e-da704d374340";

        /// <summary>
        /// The VALUES list matches the parameters set in CreateDataBaseUserAndUpdateCoreUser;
        /// DatabaseUserID receives the same value used as IElementID.
        /// </summary>
        private const string CreateDBUserSql = "INSERT INTO [DatabaseUser] ([DatabaseUserID], [Login], [FullName], [EMail], [PasswordHash], [PasswordSalt], [IsDisabled], [IsAdministrator], [DefaultRootPath])" +
            "VALUES (@DatabaseUserID, @Login, @FullName, @EMail, @PasswordHash, @PasswordSalt, @IsDisabled, @IsAdministrator, @DefaultRootPath)";
        /// <summary>
        /// This update and the next change every row carrying the given CoreUserId, in the live
        /// table and in the revision table.
        /// </summary>
        private const string UpdateCoreUserToDBUserSql = "update [CoreUser] set [DatabaseUserID] = @DatabaseUserID where CoreUserId = @CoreUserId";
        private const string UpdateCoreUserRevisionToDBUserSql = "update [CoreUserRevision] set [DatabaseUserID] = @DatabaseUserID where CoreUserId = @CoreUserId";
        /// <summary>
        /// Inserts the base element row for a new DatabaseUser; its IElementID becomes the
        /// DatabaseUserID.
        /// </summary>
        private const string CreateElementSql = "INSERT INTO [IElement] ([IElementID], [Version], [SemanticVersion], [EntityTypeName], [HierarchicalOwnerId], " +
                "[Name], [Uuid], [Ouid], [Stub], [TimeStamp], [StereoTypeID], [ReferencedElementID], [CurrentStateID], [OwnerID])" +
            "VALUES (@id, @version, @sVersion, @eTypeName, @hId, @name, @uuid, @ouid, @stub, @timestamp, @sId, @reId, @csId, @ownerId)";

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override string SupportedDatabaseSchemaName
        {
            get
            {
                return "ixteVo_PL";
            }
        }

        /// <summary>
        /// Reads both tables, appends revisions after current users and keeps the first entry per
        /// CoreUserID, so a CoreUser row wins over a revision with the same ID. Example: CoreUser
        /// {1 anna} and revisions {1 anna, 3 bob} give {1 from CoreUser, 3 bob}.
        /// </summary>
        private List<CoreUserInfo> GetCoreUsers(SqlSession session)
        {
            var getCoreUsersSql = "SELECT [CoreUserID], [Login], [FullName], [EMail] " +
                ", [PasswordHash], [PasswordSalt], [IsDisabled], [IsAdministrator], [DefaultRootPath]" +
                "FROM [CoreUser] ";
            var getCoreUserRevisionsSql = "SELECT [CoreUserID], [Login], [FullName], [EMail] " +
                ", [PasswordHash], [PasswordSalt], [IsDisabled], [IsAdministrator], [DefaultRootPath]" +
                "FROM [CoreUserRevision] ";

            var coreUserInfos = ReadCoreUserInfos(session, getCoreUsersSql);
            var coreUserRevisionInfos = ReadCoreUserInfos(session, getCoreUserRevisionsSql);

            if(coreUserRevisionInfos.Count > 0)
            {
                coreUserInfos.AddRange(coreUserRevisionInfos);
            }
            
            return coreUserInfos.Distinct(new CoreUserEqualityComparer()).ToList();
        }

        /// <summary>
        /// Within one query, a row whose Login already appeared is skipped, so for duplicate logins
        /// only the first CoreUserID read is kept. Example: rows (1 anna), (2 anna) give only 1.
        /// The comparison is ordinal and case-sensitive, and NULL logins have become empty strings,
        /// so all NULL-login rows collapse into one.
        /// </summary>
        private List<CoreUserInfo> ReadCoreUserInfos(SqlSession session, String getUserInfosSql)
        {
            var coreUserInfos = new List<CoreUserInfo>();
            using (SqlCommand cmd = new SqlCommand(getUserInfosSql, session.SqlConnection, session.SqlTransaction))
            {
                SqlDataReader reader = cmd.ExecuteReader();
                while(reader.Read())
                {
                    var userInfo = ReadUserInfo(reader);
                    if(!coreUserInfos.Any(cur => cur.Login == userInfo.Login))
                    {
                        coreUserInfos.Add(userInfo);
                    }
                }
                // Closed before returning because the connection allows only one open reader and
                // more commands follow.
                reader.Close();
            }
            return coreUserInfos;
        }

        /// <summary>
        /// Ordinals follow the SELECT column order. NULL text becomes an empty string and NULL
        /// binaries become null. CoreUserID, IsDisabled and IsAdministrator are read without a NULL
        /// check, so a NULL there throws.
        /// </summary>
        private CoreUserInfo ReadUserInfo(SqlDataReader reader)
        {
            return new CoreUserInfo()
            {
                CoreUserID = reader.GetInt64(0),
                Login = reader.IsDBNull(1) ? String.Empty : reader.GetString(1),
                FullName = reader.IsDBNull(2) ? String.Empty : reader.GetString(2),
                EMail = reader.IsDBNull(3) ? String.Empty : reader.GetString(3),
                PasswordHash = reader.IsDBNull(4) ? null : (byte[])reader.GetSqlBinary(4),
                PasswordSalt = reader.IsDBNull(5) ? null : (byte[])reader.GetSqlBinary(5),
                IsDisabled = reader.GetBoolean(6),
                IsAdministrator = reader.GetBoolean(7),
                DefaultRootPath = reader.IsDBNull(8) ? String.Empty : reader.GetString(8) 
            };
        }

        /// <summary>
        /// Returns the ID of the stereotype with the given Uuid; if no row matches, ExecuteScalar
        /// yields null and the unboxing cast throws.
        /// </summary>
        private static Int64 GetStereotypeId(SqlSession session, String stereotypeUuid)
        {
            using (SqlCommand cmd = new SqlCommand("Select [IStereotypeID] from [IStereotype] where Uuid = @uuid", session.SqlConnection, session.SqlTransaction))
            {
                cmd.Parameters.Add(new SqlParameter("@uuid", (object)stereotypeUuid ?? DBNull.Value));
                return (Int64)(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// The generator is initialized before any Generate call. The stereotype is created before
        /// its ID is looked up and is tagged with the target version, 65 + 1 = 66. With no core
        /// users, only the stereotype is created.
        /// </summary>
        private void CreateDatabaseUsers(SqlSession session)
        {
            NHibernateHiLoGenerator.Initialize();
            var coreUsers = GetCoreUsers(session);

            StereoTypeUpgrade.CreateGlobalStereoType(session, StereotypeName, EntityFullTypeName, Uuid, (int)SupportedDatabaseSchemaVersion + 1);

            long databaseUserStereoTypeId = GetStereotypeId(session, Uuid);

            foreach (var userInfo in coreUsers)
            {
                CreateDataBaseUserAndUpdateCoreUser(session, userInfo, databaseUserStereoTypeId);
            }
        }

        /// <summary>
        /// Runs four statements per user in a fixed order: the IElement row, the DatabaseUser row
        /// with the same ID, then the CoreUser and CoreUserRevision links.
        /// </summary>
        private static void CreateDataBaseUserAndUpdateCoreUser(SqlSession session, CoreUserInfo userInfo, long stereotypeId)
        {
            var id = NHibernateHiLoGenerator.Generate(session);
            using (SqlCommand cmd = new SqlCommand(CreateElementSql, session.SqlConnection, session.SqlTransaction))
            {
                cmd.Parameters.Add(new SqlParameter("@id", id));
                cmd.Parameters.Add(new SqlParameter("@version", 1));
                cmd.Parameters.Add(new SqlParameter("@sVersion", Convert.ToInt32(0)));
                cmd.Parameters.Add(new SqlParameter("@eTypeName", EntityTypeName));
                // The hierarchical owner path is the element's own ID followed by a comma; for
                // example, 4711 gives '4711,'.
                cmd.Parameters.Add(new SqlParameter("@hId", string.Format("{0},", id)));
                cmd.Parameters.Add(new SqlParameter("@name", string.Empty));
                // Each element gets a fresh random Uuid, and the timestamp is local time on the
                // machine running the upgrade.
                cmd.Parameters.Add(new SqlParameter("@uuid", Guid.NewGuid()));
                cmd.Parameters.Add(new SqlParameter("@ouid", Guid.Empty));
                cmd.Parameters.Add(new SqlParameter("@stub", false));
                cmd.Parameters.Add(new SqlParameter("@timestamp", System.DateTime.Now));
                cmd.Parameters.Add(new SqlParameter("@sId", stereotypeId));
                // Referenced element, current state and owner are all stored as NULL.
                cmd.Parameters.Add(new SqlParameter("@reId", DBNull.Value));
                cmd.Parameters.Add(new SqlParameter("@csId", DBNull.Value));
                cmd.Parameters.Add(new SqlParameter("@ownerId", DBNull.Value));
                cmd.ExecuteNonQuery();
            }

            using (SqlCommand cmd = new SqlCommand(CreateDBUserSql, session.SqlConnection, session.SqlTransaction))
            {
                cmd.Parameters.Add(new SqlParameter("@DatabaseUserID", id));
                cmd.Parameters.Add(new SqlParameter("@Login", userInfo.Login));
                // Empty strings produced by ReadUserInfo are turned back into NULL for FullName,
                // EMail and DefaultRootPath; Login is passed unchanged, so a NULL login is stored
                // as an empty string.
                cmd.Parameters.Add(new SqlParameter("@FullName", (userInfo.FullName == String.Empty) ? DBNull.Value : userInfo.FullName));
                cmd.Parameters.Add(new SqlParameter("@EMail", (userInfo.EMail == String.Empty) ? DBNull.Value : userInfo.EMail));
                    
                // Size -1 makes the parameter varbinary(max); a null array is written as NULL.
                cmd.Parameters.Add(new SqlParameter("@PasswordHash", SqlDbType.VarBinary, -1));
                cmd.Parameters["@PasswordHash"].Value = (userInfo.PasswordHash != null) ? userInfo.PasswordHash : DBNull.Value;

                cmd.Parameters.Add(new SqlParameter("@PasswordSalt", SqlDbType.VarBinary, -1));
                cmd.Parameters["@PasswordSalt"].Value = (userInfo.PasswordSalt != null) ? userInfo.PasswordSalt : DBNull.Value;
                
                cmd.Parameters.Add(new SqlParameter("@IsDisabled", userInfo.IsDisabled));
                cmd.Parameters.Add(new SqlParameter("@IsAdministrator", userInfo.IsAdministrator));
                cmd.Parameters.Add(new SqlParameter("@DefaultRootPath", (userInfo.DefaultRootPath == String.Empty) ? DBNull.Value : userInfo.DefaultRootPath));
                cmd.ExecuteNonQuery();
            }

            // Links by CoreUserID, so every row with that ID in each table gets the new
            // DatabaseUserID, including revision rows dropped from the list as duplicates.
            using (SqlCommand cmd = new SqlCommand(UpdateCoreUserToDBUserSql, session.SqlConnection, session.SqlTransaction))
            {
                cmd.Parameters.Add(new SqlParameter("@DatabaseUserID", id));
                cmd.Parameters.Add(new SqlParameter("@CoreUserId", userInfo.CoreUserID));
                cmd.ExecuteNonQuery();
            }

            using (SqlCommand cmd = new SqlCommand(UpdateCoreUserRevisionToDBUserSql, session.SqlConnection, session.SqlTransaction))
            {
                cmd.Parameters.Add(new SqlParameter("@DatabaseUserID", id));
                cmd.Parameters.Add(new SqlParameter("@CoreUserId", userInfo.CoreUserID));
                cmd.ExecuteNonQuery();
            }
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(String.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            var currentType = typeof(Upgrade);

            if(string.IsNullOrEmpty(currentType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (var fileName in ScriptFileNames)
            {
                var scriptName = string.Format("{0}.SqlScripts.{1}", currentType.Namespace, fileName);
                _logger.Info("Getting embedded Script Resources...");

                using (var stream = currentType.Assembly.GetManifestResourceStream(scriptName))
                {
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", scriptName));
                    }

                    _logger.Info("Execute Script...");

                    using (StreamReader reader = new StreamReader(stream))
                    {
                        String sqlStatement = reader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlStatement);
                    }
                }
            }

            // Runs after the main script and before the postscript, so it works on the schema left
            // by the first script and the postscript sees the migrated users.
            CreateDatabaseUsers(sqlSession);

            // Loads and runs the postscript names the same way as the main script.
            foreach (var fileName in PostScriptFileNames)
            {
                var scriptName = string.Format("{0}.SqlScripts.{1}", currentType.Namespace, fileName);
                _logger.Info("Getting embedded Script Resources...");

                using (var stream = currentType.Assembly.GetManifestResourceStream(scriptName))
                {
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", scriptName));
                    }

                    _logger.Info("Execute Script...");

                    using (StreamReader reader = new StreamReader(stream))
                    {
                        String sqlStatement = reader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlStatement);
                    }
                }
            }

            _logger.Info(String.Format("Upgrade from Schem Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        public override long SupportedDatabaseSchemaVersion
        {
            get
            {
                // Source version; the stereotype and the log messages both use 66.
                return 65;
            }
        }

        /// <summary>
        /// Treats two users as equal by CoreUserID alone. A null on either side is never equal, and
        /// GetHashCode expects a non-null argument.
        /// </summary>
        private class CoreUserEqualityComparer : IEqualityComparer<CoreUserInfo>
        {
            public bool Equals(CoreUserInfo x, CoreUserInfo y)
            {
                if (x == null || y == null)
                {
                    return false;
                }
                return x.CoreUserID.Equals(y.CoreUserID); 
            }

            public int GetHashCode(CoreUserInfo obj)
            {
                return obj.CoreUserID.GetHashCode(); 
            }
        }

        /// <summary>
        /// Row snapshot used for reads from both tables. Text fields are empty rather than null,
        /// while the binary fields may be null.
        /// </summary>
        private class CoreUserInfo
        {
            public Int64 CoreUserID { get; set; }
            public Boolean IsAdministrator { get; set; }
            public Boolean IsDisabled { get; set; }
            public String FullName { get; set; }
            public String EMail { get; set; }
            public String DefaultRootPath { get; set; }
            public String Login { get; set; }
            public byte[] PasswordHash { get; set; }
            public byte[] PasswordSalt { get; set; }
        }
    }
}
