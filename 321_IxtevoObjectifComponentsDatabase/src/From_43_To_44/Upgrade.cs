/*
 * Upgrades an "ixteVo_PL" database from schema version 43 to 44 inside one SqlSession.
 * UpgradeDatabase reads each listed SQL script from the assembly's embedded resources, runs it,
 * then merges stereotypes, creates organization top-most packages and records a revision for each
 * system. The revision step runs only when the session holds revision data under its key. It reads
 * all systems joined to IElement and calls the CreateRevisionOnDemand procedure once per system.
 * The SqlCommands built here run on the session's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_43_To_44
{
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        public override long SupportedDatabaseSchemaVersion
        {
            // This is the source version; the target is always this value plus one, as the log
            // messages compute it.
            get { return 43; }
        }

        /// <summary>
        /// Scripts run in array order. Each name resolves to a resource such as
        /// "&lt;namespace&gt;.SqlScripts.ixteVo_PL-43-44.sql".
        /// </summary>
        string[] ScriptFileNames = new string[]
        {
            "ixteVo_PL-43-44.sql"
        };

        /// <summary>
        /// There are no checks; the upgrade is always allowed to run.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(string.Format("Starting Upgrade from Schema Version {0} to {1}",
                SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            //get embedded scripts
            var type = typeof(Upgrade);
            // The resource name is built from the namespace, so without one no script could be
            // found.
            if (string.IsNullOrEmpty(type.Namespace))
            {
                throw new Exception(string.Format(
                    "Upgrade '{0}' from Schema Version {1} to {2} failed. Error: Can't get embedded scripts.",
                    "Ixtevo_PL", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (string scriptFileName in ScriptFileNames)
            {
                string resourceName = string.Format("{0}.SqlScripts.{1}", type.Namespace, scriptFileName);
                _logger.Info("Getting embedded Script Resources...");
                
                // GetManifestResourceStream returns null for an unknown name, which the next check
                // turns into an exception.
                using (Stream stream = type.Assembly.GetManifestResourceStream(resourceName))
                {
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", resourceName));
                    }

                    _logger.Info("Execute Script...");
                    using (var reader = new StreamReader(stream))
                    {
                        var script = reader.ReadToEnd();
                        
                        // If a script fails, the exception stops the upgrade before any of the
                        // later steps.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, script);
                    }
                }
            }

            // Stereotype merging runs after all scripts and before packages and revisions are
            // created.
            var mergeStereoTypes = new StereoTypeMerger();
            mergeStereoTypes.MergeStereoTypes(sqlSession);

            //an error in the sql script would have thrown, so this happens only if the script executed succesfully
            OrganizationPackageUpgrade.CreateOrganizationTopMostPackages(sqlSession);
            CreateRevisionForAllSystems(sqlSession);

            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                            SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        static void CreateRevisionForAllSystems(SqlSession sqlSession)
        {
            SqlSessionRevisionHandler.CreateRevisionData sessionData = null;

            // A session without revision data skips revision creation silently, and the upgrade
            // still counts as successful.
            if (!sqlSession.TryGetExtendedSessionData(SqlSessionRevisionHandler.CreateRevisionData.SESSION_DATA_KEY_CREATE_REVISION, out sessionData))
            {
                return;
            }

            foreach (var system in GetSystems(sqlSession))
            {
                // Each system is passed with its own entity type name, its Uuid and the fixed base
                // type "IElement".
                CreateRevisionForEntity(sqlSession, sessionData, system.SystemId, system.EntityTypeName, "IElement", system.UUid);
            }
        }

        static void CreateRevisionForEntity(SqlSession sqlSession, SqlSessionRevisionHandler.CreateRevisionData sessionData,
                                         long entityId, string entityTypeName, string baseEntityTypeName, Guid systemUuid)
        {
            const string saveCommand = "EXECUTE CreateRevisionOnDemand" +
                                       " @RevisionPointID = @RevisionPointID," +
                                       " @RevisionPointTime = @RevisionPointTime," +
                                       " @RevisionPointDescription = @RevisionPointDescription," +
                                       " @RevisionPointUserName = @RevisionPointUserName," +
                                       " @EntityId = @EntityId," +
                                       " @EntityTypeName = @EntityTypeName," +
                                       " @BaseTypeName = @BaseTypeName,"+
                                       "@SystemUuid = @SystemUuid";

            var command = new SqlCommand(saveCommand, sqlSession.SqlConnection, sqlSession.SqlTransaction);
            // Every revision created in one upgrade shares the session's revision point id and
            // time.
            command.Parameters.AddWithValue("@RevisionPointID", sessionData.RevisionPointId);
            command.Parameters.AddWithValue("@RevisionPointTime", sessionData.RevisionPointTime);
            // Description and user name are stored as empty strings.
            command.Parameters.AddWithValue("@RevisionPointDescription", string.Empty);
            command.Parameters.AddWithValue("@RevisionPointUserName", string.Empty);
            command.Parameters.AddWithValue("@EntityId", entityId);
            command.Parameters.AddWithValue("@EntityTypeName", entityTypeName);
            command.Parameters.AddWithValue("@BaseTypeName", baseEntityTypeName);
            command.Parameters.AddWithValue("@SystemUuid", systemUuid);

            // The message is used if the execution fails.
            DatabaseActions.ExecuteNonQuery(command, string.Format("Could not create revision."));
        }

        /// <summary>
        /// Rows are collected into a list so the reader is closed before the caller runs further
        /// commands on the same connection. An open reader would block those commands unless
        /// multiple active result sets are enabled.
        /// </summary>
        private static List<ISystemInfo> GetSystems(SqlSession session)
        {
            var cmd = new SqlCommand(" SELECT [IElementID],[EntityTypeName],[Uuid]" +
                               " FROM [ISystem]" +
                               " INNER JOIN IElement On [ISystemID] = [IElementID] ",
                               session.SqlConnection, session.SqlTransaction);

            List<ISystemInfo> systems = new List<ISystemInfo>();
            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                // An empty result yields an empty list, so no revisions are created.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ISystemInfo info = new ISystemInfo();
                        // GetInt64 requires a bigint column. A NULL value in any of the three
                        // columns makes these reads or the Guid cast throw.
                        info.SystemId = reader.GetInt64(0);
                        info.EntityTypeName = reader.GetString(1);
                        info.UUid = (Guid)reader.GetValue(2);
                        systems.Add(info);
                    }
                }
            }

            return systems;
        }

        /// <summary>
        /// Holds one row of the system query, reduced to the values that revision creation needs.
        /// </summary>
        private class ISystemInfo
        {
            public long SystemId { get; set; }
            public string EntityTypeName { get; set; }
            public Guid UUid { get; set; }
        }
    }
}
