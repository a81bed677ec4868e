/*
 * Upgrades the ixteVo_PL database schema from version 274 to 275 by running SQL scripts embedded
 * in this assembly. The static constructor sets the logger and the script list. UpgradeDatabase
 * then loads each script as a manifest resource, reads it whole, and passes the text with the
 * caller's session to DatabaseActions.ExecuteSqlScriptAction. CheckPrerequisites imposes no
 * condition.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_274_To_275
{
  public class Upgrade : UpgradeBase
  {
    private static readonly ILog _logger;
    /// <summary>
    /// Scripts run in array order. Each name is resolved under this type's namespace plus
    /// ".SqlScripts.".
    /// </summary>
    private static readonly string[] _scriptFileNames;

    static Upgrade()
    {
      _logger = LogManager.GetLogger(typeof(Upgrade));
      _scriptFileNames = new[]
      {
        "ixteVo_PL_274_275.sql"
      };
    }

    public override bool CheckPrerequisites(SqlSession sqlSession)
    {
      return true;
    }

    public override string SupportedDatabaseSchemaName
    {
      get
      {
        return "ixteVo_PL";
      }
    }

    public override void UpgradeDatabase(SqlSession sqlSession)
    {
      // The target version is derived from the supported one (274 + 1 = 275) and appears only in
      // log and error text.
      var upgradedSchemaVersion = SupportedDatabaseSchemaVersion + 1;
      _logger.Info(string.Format("Starting Upgrade from Schema Version {0} to {1}", SupportedDatabaseSchemaVersion, upgradedSchemaVersion));

      var type = typeof(Upgrade);
      // The namespace forms the prefix of every resource name, so without it no script can be
      // located.
      if (string.IsNullOrEmpty(type.Namespace))
      {
        throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, upgradedSchemaVersion));
      }

      foreach (var scriptFileName in _scriptFileNames)
      {
        var manifestResourceStreamName = type.Namespace + ".SqlScripts." + scriptFileName;
        _logger.Info("Getting embedded Script Resources...");
        using (var embeddedStream = type.Assembly.GetManifestResourceStream(manifestResourceStreamName))
        {
          // A resource not embedded under exactly the composed name yields null, which aborts the
          // upgrade before that script runs.
          if (embeddedStream == null)
          {
            throw new Exception("Could not find " + manifestResourceStreamName + " Script Resource.");
          }
          _logger.Info("Execute Script...");
          using (var streamReader = new StreamReader(embeddedStream))
          {
            string scriptContent = streamReader.ReadToEnd();
            DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptContent);
          }
        }
      }

      _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, upgradedSchemaVersion));
    }

    public override long SupportedDatabaseSchemaVersion
    {
      get
      {
        return 274;
      }
    }
  }
}
