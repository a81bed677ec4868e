/*
 * Upgrades an ixteVo_PL database from schema version 134 to 135 in two ordered phases on one
 * SqlSession. ExecuteScripts first runs each embedded SQL script named in _scriptFileNames. Then
 * CreateViewGroupIsPlaceholderPropertyType looks up the global stereotype with a fixed UUID and,
 * if that stereotype exists and has no boolean "IsPlaceholder" property type yet, creates one
 * together with a default property set to false. The namespace check in UpgradeDatabase guards the
 * resource names that ExecuteScripts builds. An exception from either phase skips the final
 * success log.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_134_To_135
{
    /// <summary>
    /// Upgrades the ixteVo_PL schema from version 134 to 135. It runs the embedded SQL scripts,
    /// then adds a boolean IsPlaceholder property type to the view group stereotype.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// Only one script is listed; ExecuteScripts runs the entries in array order.
        /// </summary>
        private readonly string[] _scriptFileNames = { "ixteVo_PL-134-135.sql" };

        /// <summary>
        /// These are fixed identifiers, so every upgraded database gets the same UUIDs. The first
        /// is used to look up an existing stereotype; the other two are assigned to the new rows.
        /// </summary>
        private const string ViewGroupStereoTypeUuid = "94e7ce13-297b-4ec1-a5da-3eaa8a33e85a";
        private const string ViewGroupIsPlaceholderPropertyTypeUuid = "DB62D874-5486-421E-97FC-42D108A56443";
        private const string ViewGroupIsPlaceholderPropertyUuid = "A6C0E53E-198A-475D-BE04-7B7525DC4F04";

        #region implemented abstract members of SqlUpgradeBase

        /// <summary>
        /// This step has no precondition and returns true without using the session.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override string SupportedDatabaseSchemaName => "ixteVo_PL";

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            Logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}",
                SupportedDatabaseSchemaVersion,
                SupportedDatabaseSchemaVersion + 1));

            var upgradeClassType = typeof(Upgrade);
            // ExecuteScripts reads contextType.Namespace without checking it again, so this guard
            // must run before that call.
            if (string.IsNullOrEmpty(upgradeClassType.Namespace))
                throw new Exception(string.Format(
                    "Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            // Scripts run before the property type is created. The stereotype and property type
            // lookups below therefore see any changes the script makes.
            ExecuteScripts(sqlSession, upgradeClassType);

            // This call can finish without doing anything: if the stereotype is missing or the
            // property type already exists, it returns early without an error.
            CreateViewGroupIsPlaceholderPropertyType(sqlSession);

            Logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                SupportedDatabaseSchemaVersion,
                SupportedDatabaseSchemaVersion + 1));
        }

        private void ExecuteScripts(SqlSession sqlSession, Type contextType)
        {
            foreach (var scriptFileName in _scriptFileNames)
            {
                // With typeof(Upgrade) this gives the namespace ending in From_134_To_135 plus
                // ".SqlScripts.ixteVo_PL-134-135.sql".
                var scriptResource = string.Format("{0}.SqlScripts.{1}", contextType.Namespace, scriptFileName);
                Logger.Info("Getting embedded Script Resources...");
                using (var resStream = contextType.Assembly.GetManifestResourceStream(scriptResource))
                {
                    // A null result means no embedded resource matches this name exactly. The
                    // upgrade stops before the property type step.
                    if (resStream == null)
                        throw new Exception(string.Format("Could not find {0} Script Resource.", scriptResource));

                    Logger.Info("Execute Script...");
                    using (var streamReader = new StreamReader(resStream))
                    {
                        // The whole file is read as a single string and handed to
                        // ExecuteSqlScriptAction.
                        var scriptString = streamReader.ReadToEnd();

                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptString);
                    }
                }
            }
        }

        /// <summary>
        /// This is the starting version; the target 135 is computed as this value plus 1.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion => 134;

        #endregion

        private void CreateViewGroupIsPlaceholderPropertyType(SqlSession sqlSession)
        {
            var viewGroupStereoTypeId = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, ViewGroupStereoTypeUuid);
            // A database without the view group stereotype gets no IsPlaceholder property type,
            // and this is not reported as an error.
            if (viewGroupStereoTypeId == null) return;

            var isPlaceholderPropertyType = PropertyTypeUpgrade.GetPropertyTypeByName(sqlSession,
                viewGroupStereoTypeId.Value, "IsPlaceholder", (long)PropertyTypeType.PTT_BOOLEANPROPERTY);
            // The lookup matches both the name and the boolean type. Because an existing property
            // type means nothing is created, running this step again does not add a duplicate.
            if (isPlaceholderPropertyType != null) return;

            // The boolean type is cast to long for the lookup but to int here, as each helper's
            // parameter requires. The returned id links the default property created next.
            var isPlaceholderPropertyTypeId = PropertyTypeUpgrade.CreatePropertyType(
                sqlSession, "IsPlaceholder", ViewGroupIsPlaceholderPropertyTypeUuid,
                (int)PropertyTypeType.PTT_BOOLEANPROPERTY, viewGroupStereoTypeId.Value);

            // The default property starts at false and receives its own fixed UUID.
            PropertyTypeUpgrade.CreateDefaultProperty(sqlSession, isPlaceholderPropertyTypeId,
                ViewGroupIsPlaceholderPropertyUuid, false);
        }
    }
}
