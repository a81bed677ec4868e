/*
 * Upgrades an ixteVo_PL database from schema version 60 to 61 by running the embedded scripts
 * named in ScriptFileNames, in array order, on the caller's session. Each name is prefixed with
 * this namespace and SqlScripts to find the resource, whose full text is passed to
 * DatabaseActions. The logs report the start version and that version plus one.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_60_To_61
{
	/// <summary>
	/// Moves the ixteVo_PL schema from version 60 to 61 by running one embedded SQL script.
	/// </summary>
	public class Upgrade : UpgradeBase
	{
		#region Overrides of UpgradeBase

		/// <summary>
		/// Returns true without touching the session, so no precondition applies.
		/// </summary>
		public override bool CheckPrerequisites(SqlSession sqlSession)
		{
			return true;
		}

		public override string SupportedDatabaseSchemaName
		{
			get { return "ixteVo_PL"; }
		}

		public override void UpgradeDatabase(SqlSession sqlSession)
		{
			_logger.Info(String.Format("Starting Upgrade from Schem Version {0} to {1}",
				SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

			Type thisClass = typeof(Upgrade);

			// Resource lookup needs this namespace, so without one the upgrade throws before any
			// script runs.
			if (String.IsNullOrEmpty(thisClass.Namespace))
				throw new Exception(String.Format(
					"Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
						SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

			foreach (string scriptFileName in ScriptFileNames)
			{
				// For example "ixteVo_PL-60-61.sql" becomes "<this
				// namespace>.SqlScripts.ixteVo_PL-60-61.sql".
				string namespaceName = String.Format("{0}.SqlScripts.{1}", thisClass.Namespace, scriptFileName);
				_logger.Info("Getting embedded Script Resources...");

				// Get SQL scripts as embedded resource stream
				using (Stream strm = thisClass.Assembly.GetManifestResourceStream(namespaceName))
				{
					// Null means the assembly embeds no resource of that name.
					if (strm == null)
						throw new Exception(String.Format("Could not find {0} Script Resource.", namespaceName));

					_logger.Info("Execute Script...");
					using (StreamReader rdr = new StreamReader(strm))
					{
						string script = rdr.ReadToEnd();
						// The script runs whole, in one call on the session passed in.
						DatabaseActions.ExecuteSqlScriptAction(sqlSession, script);
					}
				}
			}
			_logger.Info(String.Format("Upgrade from Schem Version {0} to {1} finished successfully.",
				SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
		}

		/// <summary>
		/// The version upgraded from; logs print 60 to 61.
		/// </summary>
		public override long SupportedDatabaseSchemaVersion
		{
			get { return 60; }
		}

		#endregion

		/// <summary>
		/// One script, run in array order.
		/// </summary>
		private string[] ScriptFileNames = new[] { "ixteVo_PL-60-61.sql" };

		private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));
	}
}
