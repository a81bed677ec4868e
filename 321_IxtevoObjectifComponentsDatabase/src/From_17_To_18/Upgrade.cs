/*
 * Upgrades an ixteVo_PL schema from version 17 to 18 by taking one SQL script from this assembly's
 * embedded resources and running its whole text on the caller's session through
 * DatabaseActions.ExecuteSqlScriptAction. The resource name comes from this class's namespace,
 * which ties the class to its SqlScripts folder.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_17_To_18
{
	public class Upgrade : UpgradeBase
	{
		/// <summary>
		/// This name is appended after "&lt;namespace&gt;.SqlScripts." and must match the embedded
		/// file exactly.
		/// </summary>
		private const string ScriptFileName = "ixteVo_PL-17-18.sql";

		private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

		/// <summary>
		/// Returns true without checking anything in the session.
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

			// Produces "...Ixtevo_PL.From_17_To_18.SqlScripts.ixteVo_PL-17-18.sql".
			string scriptResourceName = string.Format("{0}.SqlScripts.{1}", type.Namespace, ScriptFileName);

			Logger.Info("Getting embedded Script Resources...");
			using (Stream scriptResourceStream = type.Assembly.GetManifestResourceStream(scriptResourceName))
			{
				// A null result means no embedded resource has that name, and nothing has run yet.
				if (scriptResourceStream == null)
				{
					throw new Exception($"Could not find {scriptResourceName} Script Resource.");
				}

				Logger.Info("Execute Script...");
				using (StreamReader scriptStreamReader = new StreamReader(scriptResourceStream))
				{
					// The complete text is passed in a single call, so it executes as one script.
					string sqlScriptsContent = scriptStreamReader.ReadToEnd();
					DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScriptsContent);
				}
			}

			Logger.Info($"Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} finished successfully.");
		}

		public override string SupportedDatabaseSchemaName
		{
			get { return "ixteVo_PL"; }
		}

		public override long SupportedDatabaseSchemaVersion
		{
			// This is the starting version; the logged target is 18.
			get { return 17; }
		}
	}
}
