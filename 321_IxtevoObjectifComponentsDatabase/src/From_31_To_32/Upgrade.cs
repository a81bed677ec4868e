/*
 * Runs the embedded SQL script for the ixteVo_PL schema step from version 31 to 32 against the
 * caller's SqlSession. UpgradeDatabase first checks that the type has a namespace. It then builds
 * the script's manifest resource name from that namespace, reads the resource from this type's
 * assembly and passes the whole text to DatabaseActions. It logs before and after, and throws if
 * the resource cannot be found.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;
using System;
using System.IO;
using System.Reflection;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_31_To_32
{
	/// <summary>
	/// Upgrade step that moves a ixteVo_PL database from schema version 31 to 32 by running its
	/// embedded SQL script.
	/// </summary>
	public class Upgrade : UpgradeBase
	{
		#region Private fields
		private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

		/// <summary>
		/// Each entry becomes "&lt;namespace&gt;.SqlScripts.&lt;name&gt;" when looked up, so these
		/// names must match the embedded files exactly.
		/// </summary>
		private string[] ScriptFileNames = new[]
		{ 
			"ixteVo_PL-31-32.sql" 
		};
		#endregion

		#region Public methods

		/// <summary>
		/// Always returns true, so nothing stops this step from running.
		/// </summary>
		public override bool CheckPrerequisites(SqlSession sqlSession)
		{
			return true;
		}

		public override void UpgradeDatabase(SqlSession sqlSession)
		{
			_logger.Info($"Starting Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1}");

			var upgradeDatabaseAssembly = typeof(Upgrade);
			// The namespace is needed to build resource names, so the step fails here before any
			// SQL runs.
			if (string.IsNullOrEmpty(upgradeDatabaseAssembly.Namespace))
			{
				throw new Exception($"Upgrade 'Ixtevo_PL' from Schema Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} failed. Error: Can't get embedded scripts.");
			}

			foreach (var scriptFile in ScriptFileNames)
			{
				var manifestResourceName = $"{upgradeDatabaseAssembly.Namespace}.SqlScripts.{scriptFile}";
				_logger.Info("Getting embedded Script Resources...");
				using (var stream = upgradeDatabaseAssembly.Assembly.GetManifestResourceStream(manifestResourceName))
				{
					if (stream == null)
					{
						throw new Exception($"Could not find {manifestResourceName} Script Resource.");
					}
					_logger.Info("Execute Script...");
					using (var reader = new StreamReader(stream))
					{
						// The script is read fully into memory and executed as one string.
						var scriptText = reader.ReadToEnd();
						DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptText);
					}
				}
			}

			_logger.Info($"Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} finished successfully.");
		}

		#endregion

		#region Public properties
		public override string SupportedDatabaseSchemaName
		{
			get { return "ixteVo_PL"; }
		}

		/// <summary>
		/// This is the source version, and the target shown in the logs is 32.
		/// </summary>
		public override long SupportedDatabaseSchemaVersion
		{
			get { return 31; }
		}
		#endregion
	}
}
