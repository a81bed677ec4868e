/*
 * Brings the ixteVo_PL schema from version 6 to 7 by executing the embedded script
 * ixteVo_PL-6-7.sql. The script is read from a manifest resource whose name is this class's
 * namespace followed by ".SqlScripts." and the file name. It is then run on the caller's
 * SqlSession with DatabaseActions.ExecuteSqlScriptAction. Start and finish messages are logged
 * around this step.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_6_To_7
{
	// ReSharper disable once UnusedMember.Global
	public class Upgrade : UpgradeBase
	{
		private const string ScriptFileName = "ixteVo_PL-6-7.sql";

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

			// This resolves to "...Ixtevo_PL.From_6_To_7.SqlScripts.ixteVo_PL-6-7.sql", and a
			// mismatch with the embedded name leads to the exception below.
			string resourceName = $"{type.Namespace}.SqlScripts.{ScriptFileName}";

			Logger.Info("Getting embedded Script Resources...");

			using (Stream resourceStream = type.Assembly.GetManifestResourceStream(resourceName))
			{
				if (resourceStream == null)
				{
					throw new Exception($"Could not find {resourceName} Script Resource.");
				}

				Logger.Info("Execute Script...");

				using (StreamReader sqlStreamReader = new StreamReader(resourceStream))
				{
					// ReadToEnd loads the whole script into memory, so it is passed as one string
					// in a single call.
					string sqlScript = sqlStreamReader.ReadToEnd();
					DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
				}
			}

			Logger.Info($"Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} finished successfully.");
		}

		public override string SupportedDatabaseSchemaName => "ixteVo_PL"; 
		public override long SupportedDatabaseSchemaVersion => 0x06;
	}
}
