/*
 * Checks the upgrade registry against the target schema version declared on the upgrades assembly.
 * A package must lead from one version below the target to the target, and lookups for an unknown
 * schema or an absent step must fail.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades;
using Xunit;

namespace DatabaseUpgrades.Tests
{
    public class RegisteredUpgradePackagesTests
    {
        [Fact]
        public void DeclaredTargetVersionIsReachedByTheLastPackage()
        {
            var target = typeof(UpgradeActions).Assembly.GetCustomAttributes(false)
                .OfType<UpgradeSchemaToVersionAttribute>().Single(a => a.SchemaName == "ixteVo_PL");

            var lastStep = RegisteredUpgradePackages.GetUpgradeAction("ixteVo_PL", target.UpgradeToSchemaVersion - 1, target.UpgradeToSchemaVersion);

            Assert.Equal(target.UpgradeToSchemaVersion - 1, lastStep.SupportedDatabaseSchemaVersion);
            Assert.Equal("ixteVo_PL", lastStep.SupportedDatabaseSchemaName);
        }

        [Fact]
        public void UnknownSchemaOrMissingStepIsRejected()
        {
            Assert.Throws<NotSupportedException>(() => RegisteredUpgradePackages.GetUpgradeAction("otherSchema", 1, 2));
            // Assert.Throws requires the exact type, so a missing step throws the base Exception,
            // while an unknown schema throws NotSupportedException.
            var missing = Assert.Throws<Exception>(() => RegisteredUpgradePackages.GetUpgradeAction("ixteVo_PL", 276, 278));
            Assert.Contains("No upgrade found", missing.Message);
        }
    }
}
