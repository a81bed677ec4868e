/*
 * Brings an ixteVo_PL database from schema version 153 to the next version by running SQL scripts
 * stored as embedded resources. UpgradeDatabase derives each resource name from the namespace,
 * reads the script text with a StreamReader and executes it on the given SqlSession through
 * DatabaseActions.ExecuteSqlScriptAction, logging at start and end.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_153_To_154
{
  /// <summary>
  /// One upgrade step for the ixteVo_PL schema, from 153 to 154; the target is always
  /// SupportedDatabaseSchemaVersion plus one.
  /// </summary>
  public class Upgrade : UpgradeBase
  {
    /// <summary>
    /// Scripts run in this order; every entry must be embedded under this namespace's SqlScripts
    /// path.
    /// </summary>
    private readonly string[] _scriptFileNames = new[]
    {
      "ixteVo_PL-153-154.sql"
    };

    private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

    public override bool CheckPrerequisites(SqlSession sqlSession)
    {
      // The step never refuses to run; this always returns true.
      return true;
    }

    public override string SupportedDatabaseSchemaName
    {
      get
      {
        return "ixteVo_PL"; // Named Scheme "PL" (=Patch Level) which needs to be checked and updated.
      }
    }

    public override void UpgradeDatabase(SqlSession sqlSession)
    {
      Logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion,
        SupportedDatabaseSchemaVersion + 1));

      var upgradeType = typeof(Upgrade);

      // An empty namespace leaves no way to find the scripts, so this throws before any SQL
      // executes.
      if (String.IsNullOrEmpty(upgradeType.Namespace))
      {
        throw new Exception(string.Format(
          "Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
          SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
      }

      foreach (var scriptFileName in _scriptFileNames)
      {
        // Gives the namespace plus .SqlScripts.ixteVo_PL-153-154.sql as the manifest name.
        var resourceName = string.Format("{0}.SqlScripts.{1}", upgradeType.Namespace, scriptFileName);

        Logger.Info("Getting embedded Script Resources...");
        using (var stream = upgradeType.Assembly.GetManifestResourceStream(resourceName))
        {
          // GetManifestResourceStream returns null when no embedded file has this name.
          if (stream == null)
          {
            throw new Exception(string.Format("Could not find {0} Script Resource.", resourceName));
          }

          Logger.Info("Execute Script...");
          using (var reader = new StreamReader(stream))
          {
            var scriptContent = reader.ReadToEnd();
            // A failure propagates uncaught, skipping later scripts and the success message.
            DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptContent);
          }
        }
      }

      Logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
        SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
    }

    public override long SupportedDatabaseSchemaVersion
    {
      get
      {
        return 153; //always the current version
      }
    }
  }
}
