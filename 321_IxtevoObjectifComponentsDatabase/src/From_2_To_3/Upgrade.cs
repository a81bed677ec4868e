/*
 * Takes the ixteVo_PL schema from version 2 to 3 by running two embedded SQL scripts one after the
 * other on the same SqlSession. For each file name, UpgradeDatabase builds a manifest resource
 * name from this class's namespace. It reads that resource into a string and passes it to
 * DatabaseActions.ExecuteSqlScriptAction. The namespace check runs once before the loop, and the
 * start and finish messages are logged once for the whole pair.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_2_To_3
{
	// ReSharper disable once UnusedMember.Global
	public class Upgrade : UpgradeBase
	{
		/// <summary>
		/// Array order is execution order, so ixteVo_PL-2-3.sql runs before ixteVo_PL-2-3_2.sql.
		/// </summary>
		private string[] ScriptFileNames = new[]
		{
			"ixteVo_PL-2-3.sql", "ixteVo_PL-2-3_2.sql"
		};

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

			foreach(var fileName in ScriptFileNames)
			{ 
				string resourceName = $"{type.Namespace}.SqlScripts.{fileName}";

				Logger.Info("Getting embedded Script Resources...");

				using (Stream resourceStream = type.Assembly.GetManifestResourceStream(resourceName))
				{
					// If the second resource is missing, the first script has already been
					// executed by the time this throws.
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
			}

			Logger.Info($"Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} finished successfully.");
		}

		public override string SupportedDatabaseSchemaName => "ixteVo_PL";
		public override long SupportedDatabaseSchemaVersion => 0x02;
	}
}
