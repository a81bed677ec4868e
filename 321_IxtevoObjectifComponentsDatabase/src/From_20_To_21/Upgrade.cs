/*
 * Moves the schema from version 20 to 21 by reading one script embedded in the assembly and
 * running it through DatabaseActions.ExecuteSqlScriptAction on the caller's SqlSession. No
 * prerequisite is checked. If the resource is missing, the method throws before anything is
 * executed.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_20_To_21
{
    /// <summary>
    /// Upgrade package that moves a ixteVo_PL schema from version 20 to 21 by running one embedded
    /// SQL script.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// This is a bare file name; UpgradeDatabase adds the namespace and the "SqlScripts"
        /// segment in front of it.
        /// </summary>
        private const string ScriptFileName = "ixteVo_PL-20-21.sql";

        /// <summary>
        /// Always true, so this step has no precondition.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            Logger.Info(
                string.Format("Starting Upgrade from Schem Version {0} to {1}",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            var executingType = typeof(Upgrade);
            // The resource name is built from this namespace, so the script cannot be found
            // without one.
            if (string.IsNullOrEmpty(executingType.Namespace))
            {
                throw new Exception(
                    string.Format(
                        string.Format(
                            "Upgrade 'Ixtevo_PL' from Schem Version {0} to {1} failed. Error: Can't get embedded scripts.",
                            SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1)));
            }

            // The name resolves to "<namespace>.SqlScripts.ixteVo_PL-20-21.sql" and must match
            // the embedded resource exactly.
            var manifestResourceName = string.Format("{0}.SqlScripts.{1}",
                executingType.Namespace,
                ScriptFileName);

            Logger.Info("Getting embedded Script Resources...");
            // A name with no matching resource yields null, not an exception, which is why null is
            // tested next.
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
                    // The whole script is read into one string and passed in a single call, not
                    // statement by statement.
                    var sqlScript = reader.ReadToEnd();

                    DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                }
            }
            
            Logger.Info(
                string.Format("Upgrade from Schem Version {0} to {1} finished successfully.",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        public override string SupportedDatabaseSchemaName => "ixteVo_PL";

        /// <summary>
        /// This is the version upgraded from; the log messages derive the target as 21 + 0, that is
        /// 20 + 1 = 21.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion => 20;
    }
}
