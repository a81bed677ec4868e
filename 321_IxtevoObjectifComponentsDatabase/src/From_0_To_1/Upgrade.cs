/*
 * Upgrades the ixteVo_PL schema from version 0 to 1 by running one SQL script embedded in this
 * assembly. UpgradeDatabase derives the resource name from this class's namespace. It reads the
 * resource whole into a string and hands it, with the caller's SqlSession, to
 * DatabaseActions.ExecuteSqlScriptAction. SupportedDatabaseSchemaVersion holds the source version,
 * and the log lines add one to it for the target.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_0_To_1
{
	// ReSharper disable once UnusedMember.Global
	public class Upgrade : UpgradeBase
	{
		private const string ScriptFileName = "ixteVo_PL-0-1.sql";

		private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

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
				throw new Exception("Upgrade 'Ixtevo_PL' from version 0 to version 1 failed. Error: Can't get embedded scripts.");
			}

			// With this namespace the name becomes
			// "...Ixtevo_PL.From_0_To_1.SqlScripts.ixteVo_PL-0-1.sql", which must match the
			// embedded resource's manifest name exactly.
			string resourceName = $"{type.Namespace}.SqlScripts.{ScriptFileName}";

			Logger.Info("Getting embedded Script Resources...");

			using (Stream resourceStream = type.Assembly.GetManifestResourceStream(resourceName))
			{
				// A null stream means no embedded resource has that name, and throwing here stops
				// the upgrade before any SQL is sent.
				if (resourceStream == null)
				{
					throw new Exception($"Could not find {resourceName} Script Resource.");
				}

				Logger.Info("Execute Script...");

				using (StreamReader sqlStreamReader = new StreamReader(resourceStream))
				{
					string sqlScript = sqlStreamReader.ReadToEnd();
					DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
				}
			}

			Logger.Info($"Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} finished successfully.");
		}

		public override string SupportedDatabaseSchemaName => "ixteVo_PL";
		public override long SupportedDatabaseSchemaVersion => 0x00;
	}
}
