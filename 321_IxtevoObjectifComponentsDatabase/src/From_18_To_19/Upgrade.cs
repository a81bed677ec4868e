/*
 * Takes an ixteVo_PL schema from version 18 to 19 in two phases on the same session. First it
 * calls StereoTypeUpgrade.CreateTopLevelStereoType for an Activity stereotype; then it loads four
 * embedded SQL scripts and executes each one's full text through
 * DatabaseActions.ExecuteSqlScriptAction, one by one in array order. Any failure throws
 * immediately, leaving work from earlier phases or scripts already applied and later ones not run.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_18_To_19
{
	public class Upgrade : UpgradeBase
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

		/// <summary>
		/// These are executed in exactly this order, so reordering the array changes the order of
		/// the drop, upgrade, create and procedure scripts. Each entry is looked up as
		/// "&lt;namespace&gt;.SqlScripts.&lt;entry&gt;".
		/// </summary>
		private string[] ScriptFileNames = new string[]{
			"ixteVo_PL-18-19_DropStatements.sql",
			"ixteVo_PL-18-19_DBUpgrade.sql",
			"ixteVo_PL-18-19_CreateTables.sql",
			"ixteVo_PL-18-19_Procedures_Triggers.sql"
		};

		/// <summary>
		/// Returns true without using the session.
		/// </summary>
		public override bool CheckPrerequisites(SqlSession sqlSession)
		{
			return true;
		}

		public override void UpgradeDatabase(SqlSession sqlSession)
		{
			Logger.Info($"Starting Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1}");
			Type type = typeof(Upgrade);
			if (string.IsNullOrEmpty(type.Namespace))
			{
				throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schem Version {0} to {1} failed. Error: Can't get embedded scripts.",
					SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
			}

			// This runs before any script file, so the stereotype call has already been made even
			// if one of the scripts below fails.
			CreateActivityStereoType(sqlSession);

			foreach (string scriptFileName in ScriptFileNames)
			{
				string scriptResourceName = string.Format("{0}.SqlScripts.{1}", type.Namespace, scriptFileName);

				Logger.Info("Getting embedded Script Resources...");
				using (Stream scriptResourceStream = type.Assembly.GetManifestResourceStream(scriptResourceName))
				{
					if (scriptResourceStream == null)
					{
						// Scripts earlier in the array have already been executed when this
						// throws, and the loop ends here without running the rest.
						throw new Exception($"Could not find {scriptResourceName} Script Resource.");
					}

					Logger.Info("Execute Script...");
					using (StreamReader scriptStreamReader = new StreamReader(scriptResourceStream))
					{
						string sqlScriptsContent = scriptStreamReader.ReadToEnd();
						DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScriptsContent);
					}
				}
			}

			Logger.Info(
				$"Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} finished successfully.");
		}

		/// <summary>
		/// Passes a fixed name, a full entity type name and an identifier string, unchanged, on the
		/// session shared with the scripts.
		/// </summary>
		private void CreateActivityStereoType(SqlSession sqlSession)
		{
			StereoTypeUpgrade.CreateTopLevelStereoType(
				sqlSession,
				"Activity",
				"Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
				"F4DACFDE-50E0-42BE-8E1D-F000505631F7");
		}

		public override string SupportedDatabaseSchemaName
		{
			get { return "ixteVo_PL"; }
		}

		public override long SupportedDatabaseSchemaVersion
		{
			// This is the version upgraded from; logs show 18 to 19.
			get { return 18; }
		}
	}
}
