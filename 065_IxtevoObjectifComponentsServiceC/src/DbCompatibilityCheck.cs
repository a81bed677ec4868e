/*
 * Decides whether a database can be used by this server. It reads the database information over a
 * SQL connection and checks, in order: connection errors, schema name, server version, and the
 * schema version against the assembly's upgrade attributes. On failure it returns false and an
 * error string built as pipe-separated message keys and arguments. The same file defines an
 * assembly-level attribute that declares consumed variations per variation point, and a helper
 * that merges all such attributes into one dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    /// <summary>
    /// This class implements the IDbCompatibilityCheck to check for any database version or database server compatibility issues
    /// </summary>
    public class DbCompatibilityCheck : IDbCompatibilityCheck
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(DbCompatibilityCheck));
        /// <summary>
        /// The first failing check decides the message. errorMessage stays empty only when true is
        /// returned.
        /// </summary>
        public bool IsCompatible(string connString, out string errorMessage)
        {
            DatabaseInfo currentDatabaseInfo = null;
            errorMessage = string.Empty;
            // Get the required DB version from the Db Upgrade part
            List<UpgradeSchemaToVersionAttribute> schemaUpgradeInfos = typeof(UpgradeActions).Assembly.GetCustomAttributes(false).OfType<UpgradeSchemaToVersionAttribute>().ToList();
            // The finally block closes the connection before the using block disposes it, on
            // success and on the SQL error path alike.
            using (SqlConnection connection = new SqlConnection(connString))
            {
                try
                {
                    // Only SqlException is translated into a message; any other exception from
                    // reading the database information propagates to the caller.
                    currentDatabaseInfo = DatabaseActions.GetDatabaseInfo(connection, null);
                }
                catch (SqlException sqlEx)
                {
                    _logger.Error(sqlEx.Message, sqlEx);
                    // try create an error message depending on the Sql Number
                    string currentIdentity = string.Empty;
                    try
                    {
                        // The connection string is parsed only to name the account in the message.
                        // With integrated security that is the current Windows account, otherwise
                        // the SQL user id. A parse failure leaves the name empty and selects the
                        // general message variants.
                        SqlConnectionStringBuilder connectionStringProvider = new SqlConnectionStringBuilder(connString);
                        currentIdentity = connectionStringProvider.IntegratedSecurity ? WindowsIdentity.GetCurrent().Name : connectionStringProvider.UserID;
                    }
                    catch (Exception) { /* no action here */ }
                    // Error numbers not listed fall back to the general connection message.
                    switch (sqlEx.Number)
                    {
                        case 18456: //login failed
                        // Only the listed states get the user or password hint. Any other state
                        // for this error number uses the general message.
                        switch (sqlEx.State)
                            {
                                case 1:
                                case 2:
                                case 5:
                                case 7:
                                case 8:
                                case 9:
                                    // The account name and a line break are passed as arguments
                                    // ahead of the specific hint appended on the next line.
                                    errorMessage = !string.IsNullOrWhiteSpace(currentIdentity) ? string.Format("_MESSAGE_|SqlServerConnection_Fail_User|{0}|{1}", 
                                                                                                               currentIdentity, Environment.NewLine)
                                                                                               : string.Format("_MESSAGE_|SqlServerConnection_Fail_General|{0}", Environment.NewLine);
                                    errorMessage += "_MESSAGE_|SqlServerConnection_Error_18456_UserPass";
                                    break;
                                default:
                                    errorMessage = "_MESSAGE_|SqlServerConnection_Error_General";
                                    break;
                            }
                            break;
                        case 4060: //logged in but no access to database, rights
                            errorMessage = !string.IsNullOrWhiteSpace(currentIdentity) ? string.Format("_MESSAGE_|SqlServerConnection_Fail_User|{0}|{1}", currentIdentity, Environment.NewLine)
                                                                                       : string.Format("_MESSAGE_|SqlServerConnection_Fail_General{0}", Environment.NewLine);
                            errorMessage += "_MESSAGE_|SqlServerConnection_Error_4060_Rights";
                            break;
                        case 18470: //Login ok without any rights
                            errorMessage = !string.IsNullOrWhiteSpace(currentIdentity) ? string.Format("_MESSAGE_|SqlServerConnection_Error_18470_User|{0}", currentIdentity)
                                                                                       : string.Format("_MESSAGE_|SqlServerConnection_Error_18470_General");
                            break;
                        default:
                            errorMessage = "_MESSAGE_|SqlServerConnection_Error_General";
                            break;
                    }
                    return false;
                }
                finally
                {
                    connection.Close();
                }
            }
            // This also covers a null result from GetDatabaseInfo, through the null-conditional
            // access.
            if (string.IsNullOrEmpty(currentDatabaseInfo?.SchemaName))
            {
                errorMessage = "_MESSAGE_|DbCompatibilityCheck_Exceptions_MissingSchemaName";
                return false;
            }

            // Without a server version no version check is possible, so the database is treated as
            // incompatible. The data source is named in the message when known.
            if (currentDatabaseInfo.ServerVersion == null)
            {
                errorMessage = string.IsNullOrEmpty(currentDatabaseInfo.DataSource) ? "_MESSAGE_|DatabaseActions_Exceptions_CannotCheckServerVersionNoInstanceName"
                                                                                    : "_MESSAGE_|DatabaseActions_Exceptions_CannotCheckServerVersion|" + currentDatabaseInfo.DataSource;
                return false;
            }

            // A server whose major version is below 13 is rejected.
            if (currentDatabaseInfo.ServerVersion.Major < 13)
            {
                errorMessage = string.IsNullOrEmpty(currentDatabaseInfo.DataSource) ? "_MESSAGE_|DatabaseActions_Exceptions_ServerVersionNotSupportedNoInstanceName"
                                                                                    : "_MESSAGE_|DatabaseActions_Exceptions_ServerVersionNotSupported|" + currentDatabaseInfo.DataSource;
                return false;
            }

            // The required version comes from the first upgrade attribute whose schema name equals
            // the database's schema name.
            UpgradeSchemaToVersionAttribute schemaUpgradeAttribute = schemaUpgradeInfos.FirstOrDefault(a => a.SchemaName == currentDatabaseInfo.SchemaName);
            // A schema name that no upgrade attribute knows is reported as incompatible, with only
            // the current schema number.
            if (schemaUpgradeAttribute == null)
            {
                errorMessage = string.Format("_MESSAGE_|DbCompatibilityCheck_Exceptions_IncompatibleDbVersion|{0}|{1}", currentDatabaseInfo.SchemaNumber, string.Empty);
                return false;
            }
            // An older schema needs an upgrade. For example, database schema 40 against an
            // attribute target of 42 gives "DbNotUpgraded|40|42".
            if (currentDatabaseInfo.SchemaNumber < schemaUpgradeAttribute.UpgradeToSchemaVersion)
            {
                errorMessage = string.Format("_MESSAGE_|DbCompatibilityCheck_Exceptions_DbNotUpgraded|{0}|{1}", currentDatabaseInfo.SchemaNumber,
                                                                                                               schemaUpgradeAttribute.UpgradeToSchemaVersion);
                return false;
            }

            // A schema newer than the target is also rejected, so only an exact match reaches the
            // final return true.
            if (currentDatabaseInfo.SchemaNumber > schemaUpgradeAttribute.UpgradeToSchemaVersion)
            {
                errorMessage = String.Format("_MESSAGE_|DbCompatibilityCheck_Exceptions_IncompatibleDbVersion|{0}|{1}", currentDatabaseInfo.SchemaNumber,
                                                                                                                         schemaUpgradeAttribute.UpgradeToSchemaVersion);
                return false;
            }
            return true;
        }
    }

   /// <summary>
   /// Several instances may be applied to one assembly, including several for the same variation
   /// point; GetConsumedVariations merges those.
   /// </summary>
   [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
   public class ConsumedVariationsAttribute : Attribute
   {
      internal string VariationPoint { get; private set; }
      internal IEnumerable<string> ConsumedVariations { get; private set; }

      public ConsumedVariationsAttribute(string variationPoint, params string[] consumedVariations)
      {
         VariationPoint = variationPoint;
         ConsumedVariations = consumedVariations;
      }

      /// <summary>
      /// Reads only the executing assembly's attributes. For example, two attributes for point "P"
      /// with ("a","b") and ("b","c") yield one entry P → a, b, c.
      /// </summary>
      public static Dictionary<string, IEnumerable<string>> GetConsumedVariations()
      {
         IEnumerable<ConsumedVariationsAttribute> attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(ConsumedVariationsAttribute), false).Cast<ConsumedVariationsAttribute>();
         Dictionary<string, IEnumerable<string>> dict = new Dictionary<string, IEnumerable<string>>();

         foreach (ConsumedVariationsAttribute attribute in attributes)
         {
            // For a repeated variation point the entry is replaced by the union of the existing
            // and new values, with duplicates removed.
            if (dict.ContainsKey(attribute.VariationPoint))
            {
               List<string> mods = dict[attribute.VariationPoint].ToList();
               mods.AddRange(attribute.ConsumedVariations);
               dict[attribute.VariationPoint] = mods.Distinct();
            }
            else
            {
               dict.Add(attribute.VariationPoint, attribute.ConsumedVariations.Distinct());
            }
         }
         return dict;
      }
   }


}
