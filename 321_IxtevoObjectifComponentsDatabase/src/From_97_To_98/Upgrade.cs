/*
 * Upgrades the ixteVo_PL schema from 97 to 98 by running six embedded SQL scripts in three groups,
 * in a fixed order. The first group runs the drops, the meta start and the manual changes. The
 * revision script comes next, then the meta end and the creates. One shared helper loads each
 * group, resolving every file name to a resource in this assembly. If a resource is missing, the
 * helper throws and the remaining scripts never run, while scripts already executed stay executed.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_97_To_98
{
    /// <summary>
    /// Upgrade step for the ixteVo_PL schema from version 97 to 98, running three groups of
    /// embedded scripts in a fixed sequence.
    /// </summary>
    public class Upgrade : UpgradeBase
	{
        public override bool CheckPrerequisites(SqlSession sqlSession)
		{
			return true;
		}

		public override void UpgradeDatabase(SqlSession sqlSession)
		{
			_logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
								
			Type contextType = typeof (Upgrade);
			// The namespace is checked once before any group runs, so an empty namespace means no
			// script is executed.
			if (string.IsNullOrEmpty(contextType.Namespace))
			{
				throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
				                                  SupportedDatabaseSchemaVersion,
				                                  SupportedDatabaseSchemaVersion + 1));
			}
			// The three calls must stay in this order, since the groups run strictly one after
			// another.
			ExecuteUpgradeScripts(sqlSession, contextType, _scriptFileNames);
			ExecuteUpgradeScripts(sqlSession, contextType, _revisionScriptFileNames);
			ExecuteUpgradeScripts(sqlSession, contextType, _cleaningScriptFileNames);
			_logger.Info(string.Format("Upgrade from Schem Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
		}

		/// <summary>
		/// Builds names as namespace + ".SqlScripts." + file name. For example,
		/// "ixteVo_PL-97-98_Drops.sql" becomes
		/// "Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_97_To_98.SqlScripts.ixteVo_PL-97-98_Drops.sql".
		/// </summary>
		private void ExecuteUpgradeScripts(SqlSession sqlSession, Type contextType, string[] scriptFileNames)
		{
			foreach ( string scriptFileName in scriptFileNames )
			{
				var manifestResourceStreamName = string.Format("{0}.SqlScripts.{1}", contextType.Namespace, scriptFileName);

				_logger.Info("Getting embedded Script Resources...");
				
				// The lookup returns null instead of throwing when no resource has this exact
				// name, hence the check below.
				using ( Stream stream = contextType.Assembly.GetManifestResourceStream(manifestResourceStreamName) )
				{
					if ( stream == null )
					{
						throw new Exception(string.Format("Could not find {0} Script Resource.",
						                                  manifestResourceStreamName));
					}

					_logger.Info("Execute Script...");
					
					using ( var reader = new StreamReader(stream) )
					{
						var sqlScripts = reader.ReadToEnd();

						// Each script is read whole and executed in one call before the next file
						// is opened.
						DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScripts);
					}
				}
			}
		}

		public override string SupportedDatabaseSchemaName
		{
			get { return "ixteVo_PL"; }
		}

		public override long SupportedDatabaseSchemaVersion
		{
			// The step starts from 97, and the logs compute the target as 97 + 1 = 98.
			get { return 97; }
		}
		
		/// <summary>
		/// Runs first, in listed order: the drops, then the meta start script, then the manual
		/// changes.
		/// </summary>
		private readonly string[] _scriptFileNames = new[]
        {
            "ixteVo_PL-97-98_Drops.sql",
            "ixteVo_PL-97-98_ManualChangesMetaStart.sql",
            "ixteVo_PL-97-98_ManualChanges.sql"
		};
        
		/// <summary>
		/// Runs on its own after every script in the first group has finished.
		/// </summary>
		private readonly string[] _revisionScriptFileNames = new[]
        {
        	"ixteVo_PL-97-98_ManualChangesRev.sql"
        };
		
		/// <summary>
		/// Runs last: the meta end script, which pairs with the meta start script in the first
		/// group, then the creates.
		/// </summary>
		private readonly string[] _cleaningScriptFileNames = new[]
        {
			 "ixteVo_PL-97-98_ManualChangesMetaEnd.sql",
            "ixteVo_PL-97-98_Creates.sql"
        };
		
		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));
		
    }
}
