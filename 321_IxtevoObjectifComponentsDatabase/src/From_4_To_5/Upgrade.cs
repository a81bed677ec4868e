/*
 * Runs the embedded script ixteVo_PL-4-5.sql to move the ixteVo_PL schema from version 4 to 5. The
 * resource name joins this class's namespace, "SqlScripts" and the file name. The stream is read
 * to the end, and the text is passed with the caller's SqlSession to
 * DatabaseActions.ExecuteSqlScriptAction. The success message is written only after that call
 * returns.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_4_To_5
{
	// ReSharper disable once UnusedMember.Global
	public class Upgrade : UpgradeBase
	{
		private const string ScriptFileName = "ixteVo_PL-4-5.sql";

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
				throw new Exception($"Upgrade 'Ixtevo_PL' from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} failed. Error: Can't get embedded scripts.");
			}

			// For this package the name is
			// "...Ixtevo_PL.From_4_To_5.SqlScripts.ixteVo_PL-4-5.sql".
			string resourceName = $"{type.Namespace}.SqlScripts.{ScriptFileName}";

			Logger.Info("Getting embedded Script Resources...");

			using (Stream resourceStream = type.Assembly.GetManifestResourceStream(resourceName))
			{
				// GetManifestResourceStream returns null when the name matches no embedded
				// resource, for instance when ScriptFileName and the embedded file's name differ.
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
		/// <summary>
		/// This package applies to a database at schema version 4.
		/// </summary>
		public override long SupportedDatabaseSchemaVersion => 0x04;
	}
}
