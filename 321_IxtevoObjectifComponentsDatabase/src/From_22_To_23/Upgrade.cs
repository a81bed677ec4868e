/*
 * Moves the schema from version 22 to 23, and is allowed only while the PObject table holds no
 * rows. CheckPrerequisites tests for that on the session's own connection and transaction.
 * UpgradeDatabase registers two global stereotypes and three global meta types, then runs five
 * embedded scripts in array order. A missing script resource throws and leaves the later scripts
 * unrun.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_22_To_23
{
    /// <summary>
    /// Upgrade package that moves a ixteVo_PL schema from version 22 to 23. It is only allowed
    /// while PObject has no rows; it registers global stereotypes and meta types, then runs five
    /// scripts.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Executed in this order: the drops, the unique-key drops, the main upgrade, the Uuid_Stub
        /// script, then procedures and triggers.
        /// </summary>
        private string[] ScriptFileNames = new[]
        {
            "ixteVo_PL-22-23_DropStatements.sql",
            "ixteVo_PL-22-23_DropUniqeKeys.sql",
            "ixteVo_PL-22-23_DBUpgrade.sql",
            "ixteVo_PL-22-23_Uuid_Stub.sql",
            "ixteVo_PL-22-23_Procedures_Triggers.sql"
        };

        /// <summary>
        /// Gates the upgrade on the current data; it returns false as soon as PObject has a row.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {

            // Binding the command to the session's connection and transaction makes the query see
            // the session's uncommitted work. The session's connection may also require this
            // binding to accept a command while a transaction is open.
            var query = new SqlCommand()
            {
                CommandText = "Select * from PObject",
                Connection = sqlSession.SqlConnection,
                Transaction = sqlSession.SqlTransaction
            };

            // ExecuteScalar gives the first column of the first row, or null when no rows come
            // back. A row whose first column is SQL NULL yields DBNull.Value, not null. So any row
            // at all makes this false.
            return query.ExecuteScalar() == null;
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            Logger.Info(
                string.Format("Starting Upgrade from Schema Version {0} to {1}",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            var executingType = typeof(Upgrade);
            // The namespace is the prefix of every script resource name, so without it the scripts
            // cannot be found.
            if (string.IsNullOrEmpty(executingType.Namespace))
            {
                throw new Exception(
                    string.Format(
                        string.Format(
                            "Upgrade 'Ixtevo_PL' from Schem Version {0} to {1} failed. Error: Can't get embedded scripts.",
                            SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1)));
            }
            
            //create Global Stereotypes
            StereoTypeUpgrade.CreateGlobalStereoType(sqlSession, "CoreSystem",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.ISystem",
                "14329aae-f4fe-49cb-9434-e55627d5788c");


            // The second global stereotype, created right after the first. Like it, it takes a
            // name, an entity type name and a fixed GUID string.
            StereoTypeUpgrade.CreateGlobalStereoType(sqlSession, "CoreUser",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.CoreUser",
                "8db5c9d1-6506-443c-bc74-0c8c212a4725");

            // The meta types are registered by name only, after both stereotypes and before any
            // script.
            MetaTypeUpgrade.CreateGlobalMetaType(sqlSession, "SYSTEM");
            MetaTypeUpgrade.CreateGlobalMetaType(sqlSession, "COREUSER");
            MetaTypeUpgrade.CreateGlobalMetaType(sqlSession, "SYSTEMGROUP");

            foreach (var fileName in ScriptFileNames)
            {
                var manifestResourceName = string.Format("{0}.SqlScripts.{1}",
                    executingType.Namespace,
                    fileName);

                Logger.Info("Getting embedded Script Resources...");
                // A name with no matching resource returns null, which is turned into an exception
                // below.
                using (var stream = executingType.Assembly.GetManifestResourceStream(manifestResourceName))
                {
                    if (stream == null)
                    {
                        throw new Exception(
                            string.Format("Could not find {0} Script Resource.", manifestResourceName));
                    }

                    Logger.Info("Execute Script...");
                    using (var reader = new StreamReader(stream))
                    {
                        // The entire script is read into memory and executed in one call on the
                        // shared session.
                        var sqlScript = reader.ReadToEnd();

                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }

            }
            
            Logger.Info(
                string.Format("Upgrade from Schem Version {0} to {1} finished successfully.",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        public override string SupportedDatabaseSchemaName => "ixteVo_PL";

        public override long SupportedDatabaseSchemaVersion => 22;
    }
}
