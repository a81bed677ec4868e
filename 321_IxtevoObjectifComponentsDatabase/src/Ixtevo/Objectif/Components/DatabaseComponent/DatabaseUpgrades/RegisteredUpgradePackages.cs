/*
 * Maps a database schema name and a pair of versions to the class that performs that single
 * upgrade step, found by reflection in this assembly. GetNamespaceMapping turns the schema name
 * into the package namespace segment, and GetUpgradeAction builds the full type name from that
 * segment and the two version numbers, then creates an instance through the parameterless
 * constructor and casts it to UpgradeBase.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades
{
    using System;

    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

    public class RegisteredUpgradePackages
    {
        public static string GetNamespaceMapping(string supportedDatabaseSchemaName)
        {
            // The switch is case-sensitive and knows one schema, so any other name, including a
            // differently cased one, throws NotSupportedException.
            switch (supportedDatabaseSchemaName)
            {
                case "ixteVo_PL":
                    return "Ixtevo_PL";

                default:
                    throw new NotSupportedException(
                        $"upgrade a database with schemaname {supportedDatabaseSchemaName} is not supported");
            }
        }

        /// <summary>
        /// Resolves the single step upgrade class by naming convention, e.g. schema "ixteVo_PL"
        /// from 41 to 42 looks up "...UpgradePackages.Ixtevo_PL.From_41_To_42.Upgrade" in this
        /// assembly.
        /// </summary>
        public static UpgradeBase GetUpgradeAction(string supportedDatabaseSchemaName,
            long supportedDatabaseSchemaVersion, long createdDatabaseSchemaVersion)
        {
            // Called outside the try block, so an unsupported schema name reaches the caller as
            // NotSupportedException rather than being wrapped.
            var namespaceMapping = GetNamespaceMapping(supportedDatabaseSchemaName);

            var packageNamespace = typeof(RegisteredUpgradePackages).Namespace;
            var upgradeTypeName =
                $@"{packageNamespace}.UpgradePackages.{namespaceMapping}.From_{supportedDatabaseSchemaVersion}_To_{createdDatabaseSchemaVersion}.Upgrade";

            try
            {
                // Assembly.GetType returns null for an unknown name instead of throwing, hence the
                // explicit check; that exception, and any failure in construction or in the cast,
                // is wrapped by the catch below.
                var upgradeType = typeof(RegisteredUpgradePackages).Assembly.GetType(upgradeTypeName);
                if (upgradeType == null)
                {
                    // no upgrade from suppordVersion to nextVersion exist.
                    throw new Exception("UpgradePackage not found.");
                }
                else
                {
                    return (UpgradeBase)Activator.CreateInstance(upgradeType);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(
                    $"No upgrade found for databaseschema {supportedDatabaseSchemaName} in version {supportedDatabaseSchemaVersion}",
                    ex);
            }
        }
    }
}
