/*
 * Moves the ixteVo_PL schema from version 254 to 255. It loads each listed SQL script from this
 * assembly's embedded resources and runs its whole text through
 * DatabaseActions.ExecuteSqlScriptAction on the given SqlSession. Scripts run in array order. If a
 * resource is missing, an exception is thrown before completion is logged.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_254_To_255
{
   /// <summary>
   /// Schema step for "ixteVo_PL" from version 254 to 255. It only runs embedded SQL scripts.
   /// </summary>
   public class Upgrade : UpgradeBase
   {
      #region private members

      private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));
      /// <summary>
      /// Each entry is looked up as namespace + ".SqlScripts." + name. The file must be embedded
      /// under that exact, case-matching path.
      /// </summary>
      private readonly string[] _scriptFileNames = { "ixteVo_PL_254_255.sql" };

      #endregion
      #region construction and destruction


      #endregion
      #region public methods

      /// <summary>
      /// Always returns true, so no database state is checked before the upgrade.
      /// </summary>
      public override bool CheckPrerequisites(SqlSession sqlSession)
      {
         return true;
      }

      public override string SupportedDatabaseSchemaName { get { return "ixteVo_PL"; } }

      public override void UpgradeDatabase(SqlSession sqlSession)
      {
         // The end version is computed as 254 + 1 = 255. The log messages and the error text both
         // use it.
         var upgradeTo = SupportedDatabaseSchemaVersion + 1;
         _logger.Info(string.Format("Starting Upgrade from Schema Version {0} to {1}", SupportedDatabaseSchemaVersion, upgradeTo));

         var thisAssembly = typeof(Upgrade);

         if (string.IsNullOrEmpty(thisAssembly.Namespace))
         {
            throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, upgradeTo));
         }

         foreach (var scriptFileName in _scriptFileNames)
         {
            var resourceName = thisAssembly.Namespace + ".SqlScripts." + scriptFileName;

            _logger.Info("Getting embedded Script Resources...");

            using (var stream = thisAssembly.Assembly.GetManifestResourceStream(resourceName))
            {
               // A null stream means no embedded resource matched the built name. Throwing here
               // keeps the step from reporting success without running its script.
               if (stream == null)
               {
                  throw new Exception("Could not find " + resourceName + " Script Resource.");
               }

               _logger.Info("Execute Script...");

               using (var streamReader = new StreamReader(stream))
               {
                  var script = streamReader.ReadToEnd();

                  DatabaseActions.ExecuteSqlScriptAction(sqlSession, script);
               }
            }
         }

         _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, upgradeTo));
      }

      public override long SupportedDatabaseSchemaVersion
      {
         get { return 254; }
      }

      #endregion
   }
}
