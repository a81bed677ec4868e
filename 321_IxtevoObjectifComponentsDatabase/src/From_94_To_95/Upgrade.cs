/*
 * Applies the 94-to-95 change to the ixteVo_PL schema through entity-upgrade helpers alone, with
 * no SQL scripts. Two stereotypes are looked up by fixed ids. Each found stereotype gets a new
 * property type: a boolean with a default property, or an enum with three values. A missing
 * stereotype skips its block without error, and the step still logs success.
 */
using System;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_94_To_95
{
    /// <summary>
    /// Upgrade step for the ixteVo_PL schema from version 94 to 95, done only through entity
    /// helpers with no SQL scripts.
    /// </summary>
    public class Upgrade : UpgradeBase
	{
        /// <summary>
        /// Always returns true, so this step never blocks on prerequisites.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
		{
			return true;
		}

		public override void UpgradeDatabase(SqlSession sqlSession)
		{
			_logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", 
				SupportedDatabaseSchemaVersion, 
				SupportedDatabaseSchemaVersion + 1));
			
			// The lookup returns a nullable id. When it has no value, the whole block below is
			// skipped rather than failing the upgrade.
			var documentationStereoTypeId = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, "270a06c6-7975-4b57-8118-016c31bf8a8c");
			if (documentationStereoTypeId.HasValue)
            {
                // The id returned here feeds CreateDefaultProperty on the next line, so the two
                // calls must stay in this order.
                var newDefaultPropertyType = PropertyTypeUpgrade.CreatePropertyType(sqlSession, "IsDocumentationRelevant", "EC3FA88C-91BE-4AB6-A8A2-90C52A5F35ED", (int)PropertyTypeType.PTT_BOOLEANPROPERTY, documentationStereoTypeId.Value);
                PropertyTypeUpgrade.CreateDefaultProperty(sqlSession, newDefaultPropertyType, "89E43607-8653-4386-A457-E30C7DAE8CF0", true);
            }
			
			var configurationItemStereoTypeId = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, "cc54d9b8-06a0-4e0e-b35a-2e32ce945770");
			if (configurationItemStereoTypeId.HasValue)
            {
                // The 95-to-96 step looks up the same id "D4DF92CE-4A4E-48EC-9880-B0C1B37F6B7D" to
                // add another value, so this id must not change.
                var newPropertyType = PropertyTypeUpgrade.CreateEnumPropertyType(sqlSession, "VariationConfiguration", "D4DF92CE-4A4E-48EC-9880-B0C1B37F6B7D", configurationItemStereoTypeId.Value);

                // Only this first value passes the trailing true; the other two values omit that
                // argument.
                PropertyTypeUpgrade.CreateEnumPropertyTypeValue(sqlSession, "Inherited Variations", "0F73D091-B693-4290-A1AB-5AFB20F7D7A3", newPropertyType, true);
                PropertyTypeUpgrade.CreateEnumPropertyTypeValue(sqlSession, "No Variations", "0A54D9CE-1C3C-4E2E-B08F-0AF7CB95463F", newPropertyType);
                PropertyTypeUpgrade.CreateEnumPropertyTypeValue(sqlSession, "All Elements", "2CDDB867-AF57-4E0B-948B-4A1636FB80E9", newPropertyType);
            }
			
			_logger.Info(string.Format("Upgrade from Schem Version {0} to {1} finished successfully.", 
				SupportedDatabaseSchemaVersion, 
				SupportedDatabaseSchemaVersion + 1));
		}

		public override string SupportedDatabaseSchemaName
		{
			get { return "ixteVo_PL"; }
		}

		public override long SupportedDatabaseSchemaVersion
		{
			// The step starts from 94, and the log messages compute the target version as 94 + 1 =
			// 95.
			get { return 94; }
		}
		
		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));
    }
}
