using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using log4net;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.RtfUpgrade;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_114_To_115
{
    ///<summary>
    /// The <see cref="Upgrade"/> class implements the database upgrade from schema version 114 to 115.
    ///</summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// The logger is named after this class, and both helper methods log through it.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// The <see cref="_startScriptNames"/> contains a compareable list of all upgrade
        /// scripts that are to be executed first.
        /// </summary>
        private readonly string[] _startScriptNames = new[]
                                                          {
                                                              "ixteVo_PL-114-115_1_upgrade.sql"
                                                          };

        /// <summary>
        /// The <see cref="_endScriptNames"/> contains a compareable list of all upgrade
        /// scripts that are to be executed after <see cref="_startScriptNames"/> and rtf conversion.
        /// </summary>
        private readonly string[] _endScriptNames = new[]
                                                        {
                                                            "ixteVo_PL-114-115_2_upgrade.sql",
                                                        };
        #region Methods

        #region public

        /// <summary>
        /// The <see cref="CheckPrerequisites"/> method checks if the
        /// prerequisites for the upgrade have been met (currently not
        /// implemented).
        /// </summary>
        /// <param name="sqlSession">The <see cref="SqlSession"/> object is
        /// used to communicate with the database during the prerequisite check.
        /// </param>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // This always returns true, so nothing is checked before the upgrade.
            return true;
        }

        /// <summary>
        /// The <see cref="UpgradeDatabase"/> method executes a database upgrade from
        /// schema version <see cref="SupportedDatabaseSchemaVersion"/> to <see cref="SupportedDatabaseSchemaVersion"/> + 1.
        /// </summary>
        /// <param name="sqlSession">The <see cref="SqlSession"/> object is used to
        /// communicate with the database during upgrade.</param>
        /// <exception cref="Exception">If the embedded scripts can't be found, an
        /// <see cref="Exception"/> is thrown so the user can be informed of the failed upgrade.</exception>
        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // The log shows 114 as the start and SupportedDatabaseSchemaVersion + 1, that is 115,
            // as the end.
            Logger.Info(
                string.Format("Starting Upgrade from Schema Version {0} to {1}",
                              SupportedDatabaseSchemaVersion,
                              SupportedDatabaseSchemaVersion + 1));

            // This type fixes the resource prefix and the assembly searched by ExecuteScripts.
            var contextType = typeof(Upgrade);
            // This is checked before any phase runs. Without a namespace no script name could
            // match.
            if (string.IsNullOrEmpty(contextType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            // The first script must run before the rich-text conversion, and the second only after
            // it. Reordering these calls changes the data the conversion reads.
            ExecuteScripts(sqlSession, contextType, _startScriptNames);
            // The conversion is done in code rather than SQL. It runs only if the first script
            // succeeded.
            UpdateElementRtfFields(sqlSession);
            // The closing script runs only after every conversion has completed.
            ExecuteScripts(sqlSession, contextType, _endScriptNames);

            // This is reached only if all three phases finished.
            Logger.Info(
                string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                              SupportedDatabaseSchemaVersion,
                              SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// Runs the given embedded scripts in order and throws at the first missing resource.
        /// </summary>
        private static void ExecuteScripts(SqlSession sqlSession, Type contextType, string[] scriptFiles)
        {
            foreach (var filename in scriptFiles)
            {
                // Example: "<this namespace>.SqlScripts.ixteVo_PL-114-115_1_upgrade.sql".
                var resName = string.Format("{0}.SqlScripts.{1}", contextType.Namespace, filename);
                Logger.Info("Getting embedded Script Resources...");
                using (var stream = contextType.Assembly.GetManifestResourceStream(resName))
                {
                    // Scripts already executed stay applied, and the later phases do not run.
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", resName));
                    }

                    Logger.Info("Execute Script...");
                    using (var streamReader = new StreamReader(stream))
                    {
                        string script = streamReader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, script);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the rich-text columns of many tables, one call per table and column. Each call
        /// runs only if the ones before it did not throw.
        /// </summary>
        private void UpdateElementRtfFields(SqlSession sqlSession)
        {
            var entityRtfUpgrader = new EntityRtfUpgrader();

            // Two-argument calls give the table and the column to convert.
            entityRtfUpgrader.Convert(sqlSession, "IClassProperty", "Note");
            // Calls with three arguments also pass "ID", placed between the table and the
            // converted column.
            entityRtfUpgrader.Convert(sqlSession, "Activity", "ID", "Note");
            entityRtfUpgrader.Convert(sqlSession, "ClassExtensionPoint", "Note");
            entityRtfUpgrader.Convert(sqlSession, "DescriptionTemplate", "TemplateContent");
            entityRtfUpgrader.Convert(sqlSession, "DirectoryProduct", "DirectoryDescription");
            entityRtfUpgrader.Convert(sqlSession, "ElementGroup", "Content");
            entityRtfUpgrader.Convert(sqlSession, "FileProduct", "FileDescription");
            entityRtfUpgrader.Convert(sqlSession, "GlossaryEntry", "GlossaryEntryDescription");
            entityRtfUpgrader.Convert(sqlSession, "IAbstractDiagram", "DiagramDescription");
            entityRtfUpgrader.Convert(sqlSession, "IActor", "ActorDescription");
            entityRtfUpgrader.Convert(sqlSession, "IActorGeneralization", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IAggregation", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IAssociation", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IAttribute", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IClass", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IClassEvent", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IClassProperty", "Note");
            entityRtfUpgrader.Convert(sqlSession, "ICommunicatesRelationship", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IDelegate", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IDependsRelationship", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IDescription", "Content");
            entityRtfUpgrader.Convert(sqlSession, "IEnumeration", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IEnumerationValue", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IExtendsRelationship", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IGeneralisation", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IMethod", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IPackage", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IState", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IStateMachine", "Note");
            // A table with several rich-text columns gets one call per column.
            entityRtfUpgrader.Convert(sqlSession, "IUseCase", "ShortDescription");
            entityRtfUpgrader.Convert(sqlSession, "IUseCase", "PreCondition");
            entityRtfUpgrader.Convert(sqlSession, "IUseCase", "SuccessGuarantee");
            entityRtfUpgrader.Convert(sqlSession, "IUseCase", "MinimalGuarantee");
            entityRtfUpgrader.Convert(sqlSession, "IUseCaseGeneralization", "Note");
            entityRtfUpgrader.Convert(sqlSession, "IUsesRelationship", "Note");
            entityRtfUpgrader.Convert(sqlSession, "ModelActivity", "Note");
            entityRtfUpgrader.Convert(sqlSession, "ModelActivityElement", "Note");
            entityRtfUpgrader.Convert(sqlSession, "ModelActivityPartition", "Note");
            entityRtfUpgrader.Convert(sqlSession, "Organization", "Note");
            entityRtfUpgrader.Convert(sqlSession, "Pattern", "Rationale");
            // This is another call that passes "ID" as the extra argument.
            entityRtfUpgrader.Convert(sqlSession, "Project", "ID", "Note");
            entityRtfUpgrader.Convert(sqlSession, "ProjectUser", "ID", "Note");
            entityRtfUpgrader.Convert(sqlSession, "ResourceRequest", "ID", "RequestDescription");
            entityRtfUpgrader.Convert(sqlSession, "UseCaseFlow", "StartCondition");
            entityRtfUpgrader.Convert(sqlSession, "UseCaseFlowStep", "StepDescription");
            entityRtfUpgrader.Convert(sqlSession, "UseCaseStory", "Note");
            entityRtfUpgrader.Convert(sqlSession, "WorkingDay", "Description");
            entityRtfUpgrader.Convert(sqlSession, "WorkingType", "Description");
        }

        /// <summary>
        /// The <see cref="SupportedDatabaseSchemaName"/> property returns
        /// the required database schema name for the database to be upgraded.
        /// </summary>
        public override string SupportedDatabaseSchemaName
        {
            // This must match the stored schema name for this step to be chosen.
            get { return "ixteVo_PL"; }
        }

        /// <summary>
        /// The <see cref="SupportedDatabaseSchemaVersion"/> property returns
        /// the required database schema version for the database to be
        /// upgraded.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            // The start version; the upgrade leads to 115.
            get { return 114;  }
        }

        #endregion public

        #endregion Methods
    }
}
