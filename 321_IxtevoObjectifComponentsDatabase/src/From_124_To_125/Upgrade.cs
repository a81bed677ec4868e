/*
 * Moves an ixteVo_PL database from schema version 124 to 125. UpgradeDatabase first looks up the
 * DomainElement global stereotype by its fixed UUID. It then calls
 * StereoTypeUpgrade.GetOrCreateGlobalStereoType three times, passing that id both as a number and
 * as text. Only after those calls return does RunScripts load the embedded SQL by a
 * namespace-derived resource name and run it on the same session. A missing DomainElement
 * stereotype or script resource ends the step with an exception, and nothing after that point
 * runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_124_To_125
{
    /// <summary>
    /// Upgrade step for ixteVo_PL from 124 to 125. It registers the RelationGroup, SpecHierarchy
    /// and Specification stereotypes under DomainElement, then runs the embedded scripts.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly log4net.ILog Logger =
            log4net.LogManager.GetLogger(typeof (Upgrade));

        /// <summary>
        /// Run by RunScripts in this order. Each name needs an embedded resource under this
        /// namespace's SqlScripts segment.
        /// </summary>
        private readonly string[] _scriptFileNames =
        {
            "ixteVo_PL-124-125.sql",
        };

        private const string DomainDependencyStereotypeUuid = "9e61da6f-46d5-408b-bebd-c34edab0357c";
        /// <summary>
        /// The id found under this UUID is passed to each of the three stereotype calls below.
        /// </summary>
        private const string DomainElementStereotypeUuid = "0e66c36e-5f2d-4784-9287-aef5628a096d";
        private const string RequirementStereotypeUuid = "58d912f5-4088-4961-abc4-c8a5d486c711";

        /// <summary>
        /// The fixed UUIDs handed to GetOrCreateGlobalStereoType for the three stereotypes, one per
        /// call.
        /// </summary>
        private const string RelationGroupStereotypeUuid = "87a88ab8-ec0d-413c-b508-af4be4712a31";
        private const string SpecificationStereotypeUuid = "7552a6d1-269f-4b5c-8fa2-ad6887837e4a";
        private const string SpecHierarchyStereotypeUuid = "c5995b20-0e3e-47eb-815d-5cec818abdf4";

        #region Methods
        #region Overrides

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // No checks are made, so this step is always allowed to run.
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

            // Null means no stereotype has this UUID. The three calls below need its id, so the
            // step stops before creating anything.
            long? domainElementId = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, DomainElementStereotypeUuid);

            if (!domainElementId.HasValue)
            {
                throw new Exception("DomainElement stereotype not found.");
            }

            // This is the target version, 125, which is cast to int for each stereotype call.
            long plword298Version = SupportedDatabaseSchemaVersion + 1;
            // The arguments are the stereotype name, the full wrapper type name, its UUID, the
            // version, the DomainElement id, and that id as text with a trailing comma, so an id
            // of 42 becomes "42,".
            StereoTypeUpgrade.GetOrCreateGlobalStereoType(
                sqlSession,
                "RelationGroup",
                "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup",
                RelationGroupStereotypeUuid,
                (int)plword298Version,
                domainElementId.Value,
                domainElementId + ",");

            // Uses the same DomainElement id, its "42,"-style text and the version as the call
            // above.
            StereoTypeUpgrade.GetOrCreateGlobalStereoType(
                sqlSession,
                "SpecHierarchy",
                "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy",
                SpecHierarchyStereotypeUuid,
                (int)plword298Version,
                domainElementId.Value,
                domainElementId + ",");

            // This is the last of the three calls. If any call throws, the scripts below do not
            // run.
            StereoTypeUpgrade.GetOrCreateGlobalStereoType(
                sqlSession,
                "Specification",
                "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification",
                SpecificationStereotypeUuid,
                (int)plword298Version,
                domainElementId.Value,
                domainElementId + ",");

            // Runs only after all three stereotype calls have returned.
            RunScripts(sqlSession);

            Logger.Info(string.Format("Upgrade from Schem Version {0} to {1} finished successfully.",
                                      SupportedDatabaseSchemaVersion,
                                      SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// Reads each listed script from the assembly's embedded resources and executes it on the
        /// session, in array order, stopping at the first failure.
        /// </summary>
        private void RunScripts(SqlSession sqlSession)
        {
            Type thisType = typeof (Upgrade);

            // The resource prefix is the namespace, so without one the lookup cannot work and the
            // step throws first.
            if (string.IsNullOrEmpty(thisType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (string scriptName in _scriptFileNames)
            {
                // This yields …From_124_To_125.SqlScripts.ixteVo_PL-124-125.sql.
                string scriptResource = string.Format("{0}.SqlScripts.{1}",
                                                      thisType.Namespace,
                                                      scriptName);
                Logger.Info(@"Getting embedded Script Resources...");
                // A null stream means no such resource. The using blocks dispose the stream and
                // reader even if execution throws.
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
                        // The whole file runs as one script. Any exception propagates out of
                        // UpgradeDatabase before the success log.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }
            }
        }

        private long GetOrCreateGlobalStereoType(
            SqlSession sqlSession,
            string name,
            string objectifTypeName,
            string uuid)
        {
            long? globalStereoTypeId = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, uuid);

            if (!globalStereoTypeId.HasValue)
            {
                StereoTypeUpgrade.CreateGlobalStereoType(
                    sqlSession,
                    name,
                    objectifTypeName,
                    uuid,
                    (int)(SupportedDatabaseSchemaVersion + 1));
                globalStereoTypeId = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, uuid);
            }

            if (!globalStereoTypeId.HasValue)
            {
                throw new Exception(string.Format("StereoType {0} does not exist.", name));
            }

            return globalStereoTypeId.Value;
        }

        public override long SupportedDatabaseSchemaVersion
        {
            // This is the starting version. The target, 125, is derived as this plus one both in
            // the logs and in the stereotype calls.
            get { return 124; }
        }

        #endregion Overrides
        #endregion Methods
    }
}
