/*
 * Brings the ixteVo_PL schema from version 37 to 38 in two steps on the caller's SqlSession. It
 * first creates a global stereotype named "ViewGroup" for the ViewGroup entity type through
 * StereoTypeUpgrade, then runs each SQL script listed in ScriptFileNames, in array order, reading
 * each from a resource embedded in the assembly that holds this class. Each script's full text
 * goes to DatabaseActions.ExecuteSqlScriptAction. Log and error texts compute the target version
 * as SupportedDatabaseSchemaVersion plus one, here 38.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_37_To_38
{
    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

    /// <summary>
    /// Upgrade 'Ixtevo_PL' from Schema Version 37 to 38.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Must match the embedded resource's file name exactly, casing included, because manifest
        /// resource lookup is case-sensitive.
        /// </summary>
        private string[] ScriptFileNames = {"ixteVo_PL-37-38.sql"};

        /// <summary>
        /// Always reports the prerequisites as met, so nothing is checked before UpgradeDatabase
        /// runs.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            var packageType = typeof (Upgrade);

            // The namespace is the resource name prefix; without one the upgrade throws before the
            // stereotype or any script is written.
            if (string.IsNullOrEmpty(packageType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            // Runs after the namespace guard and before the script loop, so a missing namespace
            // stops the upgrade before the stereotype is created, while a missing script resource
            // throws only after it was created. The arguments are the stereotype name, the full
            // entity type name and a fixed Uuid string.
            StereoTypeUpgrade.CreateGlobalStereoType(
                sqlSession,
                "ViewGroup",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup",
                "94e7ce13-297b-4ec1-a5da-3eaa8a33e85a");

            foreach (var scriptFileName in ScriptFileNames)
            {
                // Example: "<namespace>.SqlScripts.ixteVo_PL-37-38.sql".
                var scriptResourceName = string.Format("{0}.SqlScripts.{1}", packageType.Namespace, scriptFileName);

                _logger.Info("Getting embedded Script Resources...");
                using (var scriptStream = packageType.Assembly.GetManifestResourceStream(scriptResourceName))
                {
                    // An unknown resource name yields a null stream rather than an exception, so
                    // it is checked here and reported by name.
                    if (scriptStream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", scriptResourceName));
                    }

                    _logger.Info("Execute Script...");
                    using (var reader = new StreamReader(scriptStream))
                    {
                        var scriptText = reader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptText);
                    }
                }
            }

            _logger.Info(string.Format("Upgrade from Schem Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        public override long SupportedDatabaseSchemaVersion
        {
            // Source version of this package; the target, 38, is computed by adding one wherever
            // it is logged.
            get { return 37; }
        }
    }
}
