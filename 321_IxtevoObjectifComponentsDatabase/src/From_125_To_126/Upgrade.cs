/*
 * Moves an ixteVo_PL database from schema version 125 to 126. UpgradeDatabase first runs each
 * listed embedded script, located by a resource name built from this type's namespace. It then
 * calls CreateProjectGroupIsPlaceholderProperty on the same session. That method finds the
 * ProjectGroup stereotype by UUID, creates a property type on it through PropertyTypeUpgrade, and
 * adds a default property for the returned type id. A missing resource or stereotype throws and
 * stops the step.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_125_To_126
{
    /// <summary>
    /// Upgrade step for ixteVo_PL from 125 to 126. It runs the embedded scripts and then adds an
    /// IsPlaceholder property type to the project group stereotype.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly log4net.ILog Logger =
            log4net.LogManager.GetLogger(typeof (Upgrade));

        /// <summary>
        /// Executed in array order. Each name requires a matching embedded resource under this
        /// namespace's SqlScripts segment.
        /// </summary>
        private readonly string[] _scriptFileNames =
        {
            "ixteVo_PL-125-126.sql",
        };

        /// <summary>
        /// The UUID used to look up the stereotype that the new property type is attached to.
        /// </summary>
        private const string ProjectGroupStereotypeUuid = "8F223387-3562-4D8C-9852-86E805DDED1B";

        #region Methods
        #region Overrides

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // Returns true without checks, so nothing here blocks the step.
            return true;
        }

        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            Logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion,
                                      SupportedDatabaseSchemaVersion + 1));

            Type thisType = typeof (Upgrade);

            // Every resource name starts with the namespace, so the step throws before running
            // anything if it is missing.
            if (string.IsNullOrEmpty(thisType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (string scriptName in _scriptFileNames)
            {
                // This resolves to …From_125_To_126.SqlScripts.ixteVo_PL-125-126.sql.
                string scriptResource = string.Format("{0}.SqlScripts.{1}",
                                                      thisType.Namespace,
                                                      scriptName);
                Logger.Info(@"Getting embedded Script Resources...");
                // Null means no resource by that name, which the check turns into an error naming
                // it. The stream is disposed even if the script fails.
                using (Stream resource = thisType.Assembly.GetManifestResourceStream(scriptResource))
                {
                    if (resource == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.",
                                                          scriptResource));
                    }

                    Logger.Info(@"Execute Script...");
                    using (StreamReader streamReader = new StreamReader(resource))
                    {
                        string sqlScript = streamReader.ReadToEnd();
                        // If this throws, the remaining scripts and the property creation are
                        // skipped.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }
            }

            // Runs only after all scripts have returned.
            CreateProjectGroupIsPlaceholderProperty(sqlSession);

            Logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                                      SupportedDatabaseSchemaVersion,
                                      SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// The stereotype id must exist before anything is created, so the lookup failure throws
        /// with nothing written.
        /// </summary>
        private void CreateProjectGroupIsPlaceholderProperty(SqlSession sqlSession)
        {
            long? projectGroupStereotypeId = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, ProjectGroupStereotypeUuid);

            if (!projectGroupStereotypeId.HasValue)
            {
                throw new Exception("ProjectGroup stereotype not found.");
            }

            // The returned id ties the default property created next to this new property type.
            // The other arguments are passed as given.
            long newPropertyTypeId = PropertyTypeUpgrade.CreatePropertyType(sqlSession,
                                                                            "IsPlaceholder",
                                                                            "542E94D9-1808-49C6-8BC5-800118C4E45D",
                                                                            4,
                                                                            projectGroupStereotypeId.Value);

            // Must follow CreatePropertyType because it needs that call's returned id. The UUID,
            // false and null are passed as given.
            PropertyTypeUpgrade.CreateDefaultProperty(
                sqlSession,
                newPropertyTypeId,
                "73626A64-B28F-4552-9DAB-6D6E52B1FEE7",
                false,
                null);
        }

        public override long SupportedDatabaseSchemaVersion
        {
            // This is the starting version. The target, 126, is this plus one in every log line.
            get { return 125; }
        }

        #endregion Overrides
        #endregion Methods
    }
}
