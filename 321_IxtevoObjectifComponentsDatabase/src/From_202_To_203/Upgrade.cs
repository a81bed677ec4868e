using System;
using System.IO;
using System.Reflection;

using log4net;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_202_To_203
{
	/// <summary>
	/// Class <c>Upgrade</c> provides everything which is needed for database upgrade.
	/// </summary>
	public class Upgrade : UpgradeBase
	{
		#region ctor

		#endregion	// ctor

		#region Public methods

		/// <summary>
		/// The single embedded script run by this step. Its name must match the file under the
		/// SqlScripts folder beside this class, because the resource name is built from it.
		/// </summary>
		private readonly string[] _scriptFileNames = new string[] { @"ixteVo_PL_202_203.sql" };

		// ----------------------------------------------------------------------------
		#region UpgradeBase
		/// <summary>
		/// Check, if all prerequisites/preconditions are available for database upgrade.
		/// </summary>
		/// <param name="sqlSession">Object containing the DB-connection during the upgrade process.</param>
		/// <returns>Always <see langword="true"/>.</returns>
		public override bool CheckPrerequisites(SqlSession sqlSession)
		{
			return true;
		}

		/// <summary>
		/// Upgrade the database of a ixteVo project.
		/// </summary>
		/// <param name="sqlSession">Object containing the DB-connection during the upgrade process.</param>
		public override void UpgradeDatabase(SqlSession sqlSession)
		{
			// The target version is derived: 202 + 1 gives 203.
			_logger.Info(string.Format("Starting Upgrade from Schema Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
			var thisClassType = typeof(Upgrade);
			// The resource name is built from this namespace. Without one, the lookup could not
			// find the scripts, so the step stops before any SQL runs.
			if (string.IsNullOrEmpty(thisClassType.Namespace))
			{
				throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
			}
			// Scripts run in array order. An exception from any script ends the step, and later
			// scripts are skipped.
			foreach (var _scriptFileName in _scriptFileNames)
			{
				// For this class the name becomes
				// "...From_202_To_203.SqlScripts.ixteVo_PL_202_203.sql". Moving the class or
				// renaming the folder breaks the lookup.
				var resourceName = $"{thisClassType.Namespace}.SqlScripts.{_scriptFileName}";

				// access resource file and execute the SQL statement
				_logger.Info("Getting embedded Script Resources...");
				// GetManifestResourceStream returns null rather than throwing when the name is not
				// embedded in this assembly.
				using (var resourceStream = thisClassType.Assembly.GetManifestResourceStream(resourceName))
				{
					// A missing script fails the step outright, so the schema is never reported as
					// upgraded without its SQL.
					if (resourceStream == null)
					{
						throw new Exception(string.Format("Could not find {0} Script Resource.", resourceName));
					}
					_logger.Info("Execute Script...");
					using (var resourceReader = new StreamReader(resourceStream))
					{
						// The whole script is read into memory and handed over as one string.
						var sql = resourceReader.ReadToEnd();
						DatabaseActions.ExecuteSqlScriptAction(sqlSession, sql);
					}
				}
			}

			// Logged only when every script has run without throwing.
			_logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
		}

		/// <summary>
		/// Version of the database schema that is handled by this package
		/// </summary>
		public override long SupportedDatabaseSchemaVersion => 202;

		/// <summary>
		/// Name of the database schema that is handled by this package
		/// </summary>
		public override string SupportedDatabaseSchemaName => "ixteVo_PL";
		#endregion	// UpgradeBase

		#endregion	// Public methods

		#region Private methods

		#endregion	// Private methods

		#region Private members

		private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

		#endregion	// Private members

	}	// class Upgrade
}	// namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_202_To_203
