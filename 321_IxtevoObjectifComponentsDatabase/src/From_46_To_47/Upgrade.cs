/*
 * Raises a database's schema version from 46 to 47 by writing fixed UUIDs onto selected property
 * types and their enum values, rather than by running a script. UpgradeDatabase calls
 * UpdateUuidsForGlobalPropertyTypes. For each property type, that method passes a stereotype UUID,
 * a property type name, the type's new UUID and a map from value name to value UUID.
 * UpdatePropertyTypeUuid finds the matching ids through ReadPropertyTypeIds, then updates the type
 * and its values in both the live and the revision tables. Every command is built on the session's
 * connection and transaction, so all the writes share that transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_46_To_47
{
    /// <summary>
    /// Upgrades a ixteVo_PL database from schema version 46 to 47 without a script: it writes
    /// fixed UUIDs onto global property types and their enum values, in both the live and the
    /// revision tables.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        #region Private Fields

        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));
        #endregion

        #region Public Methods
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // No precondition is checked, so the upgrade always reports that it can run.
            return true;
        }
		#endregion

		#region Public Properties
		public override string SupportedDatabaseSchemaName => "ixteVo_PL";

		/// <summary>
		/// The target version, used only in log and error text, is this value plus one, which is
		/// 47.
		/// </summary>
		public override long SupportedDatabaseSchemaVersion => 46L;
		#endregion

		public override void UpgradeDatabase(SqlSession sqlSession)
		{
			_logger.Info(String.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

			Type thisType = typeof(Upgrade);

			// No embedded script is read here, yet an empty namespace still aborts the upgrade at
			// this point, before any UUID is written.
			if (String.IsNullOrEmpty(thisType.Namespace))
				throw new Exception(String.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

			// All writes happen in this one call. An exception from any command propagates out of
			// it and skips the success log line.
			UpdateUuidsForGlobalPropertyTypes(sqlSession);

			_logger.Info(String.Format("Upgrade from Schem Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
		}

		#region Private Methods
		/// <summary>
		/// Sets the fixed UUIDs of the global property types and their enum values.
		/// </summary>
		private void UpdateUuidsForGlobalPropertyTypes(SqlSession session)
        {
            // RequirementQualityKind
            var enumUuids = new Dictionary<string, string>()
            {
                { "Übertragbarkeit", "30d3116c-df7d-4edc-89bc-a6a697719ac2" },
                { "Benutzbarkeit", "a9aea834-cf9e-459b-a6a4-14f224b9134f" },
                { "Zuverlässigkeit", "be481a84-ff4a-480a-9cf0-4e4116cbf122" },
                { "Sicherheit", "0b926c90-aa1c-4a50-af0c-67a91ce4ef69" },
                { "Performance", "d6d29e85-4f58-4516-b9ff-3ecbe63ea594" },
                { "Änderbarkeit", "2550b6cc-00c8-4f81-b824-cbd0cd921277" },
            };

            // Keys are compared with the enum rows' Name column as whole strings, so they must
            // equal the stored labels character for character. A duplicate key in any of these
            // initializers would throw ArgumentException when the dictionary is built.
            UpdatePropertyTypeUuid(session, "D3DAB9D8-9DC0-4370-BBB8-466E25880EFF", "RequirementQualityKind", "35f7518d-936a-4d7a-abb0-4915c6d0ebc0", enumUuids);

            // Commitment
            enumUuids = new Dictionary<string, string>()
            {
                { "Kommentar", "5754359b-84f3-421a-8c1d-01023eb83008" },
                { "Pflicht (muss)", "468fa7e8-646b-44b2-a432-66e6cc399a70" },
                { "Wunsch (sollte)", "3e607cf4-d716-4d91-b353-a56811b8f43d" },
                { "Absicht (wird)", "87a0212f-bbf5-42d7-98a8-bcece9646eb7" },
            };

            // Several property types below share this stereotype UUID. Rows are selected by the
            // pair of stereotype UUID and property type name, so these calls do not touch each
            // other's rows.
            UpdatePropertyTypeUuid(session, "58D912F5-4088-4961-ABC4-C8A5D486C711", "Commitment", "f3e6e75d-74ae-464c-b2d2-d885525e137c", enumUuids);

            // OccurrenceProbability
            enumUuids = new Dictionary<string, string>()
            {
                { "0 - 100%", "4ca5eae0-ed93-4ed3-bc65-7053e67c5886" },
                { "10 - unter 10%", "ff42c7e6-3e5f-42ef-b57f-2defff1b28d2" },
                { "9 - 10%", "84b3f175-c9ee-43f1-be18-edae238acc1a" },
                { "8 - 20%", "40fb85ad-506c-4c0e-8ac5-ae749a1aa5b4" },
                { "7 - 30%", "8f759597-8710-46f1-9cc5-4f856f088dce" },
                { "6 - 40%", "e563643d-8e5c-4786-bacc-08a4f10b4b44" },
                { "5 - 50%", "57bd94d9-6540-463a-902e-5bd26fd04870" },
                { "4 - 60%", "1167ff01-a342-4884-822d-561cf2fde542" },
                { "3 - 70%", "8e367a98-7540-45b2-8fc7-8f649ddcc8ed" },
                { "2 - 80%", "1bd1bc7d-3486-4e99-8278-13a47da4f244" },
                { "1 - 90%", "81f22461-ec97-46ab-aa8d-a92ea58b78b7" },
            };

            // A key such as "5 - 50%" is matched as a single string and is never parsed into
            // numbers.
            UpdatePropertyTypeUuid(session, "58D912F5-4088-4961-ABC4-C8A5D486C711", "OccurrenceProbability", "7e2590ae-38e4-4908-a2e7-57159fb9246d", enumUuids);

            // Priority
            enumUuids = new Dictionary<string, string>()
            {
                { "Niedrig", "a891f3d0-5a82-4e39-9e44-ccd0a2cbef2a" },
                { "Kritisch", "d836dc0c-092b-4249-9e2b-695272290e7d" },
                { "Hoch", "74a0e51a-d73a-40cf-9ccd-63f233d2e09c" },
                { "Mittel", "f5419284-b4ea-4284-8977-efde3f681871" },
            };

            // The name "Priority" is used again further down, under a different stereotype UUID
            // and with other value UUIDs. Each call only reaches property types whose parent
            // stereotype has its own UUID.
            UpdatePropertyTypeUuid(session, "58D912F5-4088-4961-ABC4-C8A5D486C711", "Priority", "70b04919-1ea3-4f40-a9fc-bb5877cd8456", enumUuids);

            // RiskPriority
            enumUuids = new Dictionary<string, string>()
            {
                { "Niedrig", "53412c24-931e-4529-8cd4-9bdbf875c6c9" },
                { "Kritisch", "9ae177bd-eee5-46de-b218-8af7c0bbde5f" },
                { "Hoch", "f193d529-e441-43b6-8172-50ba74b45cc7" },
                { "Mittel", "5d1d7e42-f545-4a80-8146-b1a79038073b" },
            };

            // The same value names as Priority get different UUIDs here. The enum update also
            // filters on ParentID, the property type id, so equal names under different types stay
            // apart.
            UpdatePropertyTypeUuid(session, "58D912F5-4088-4961-ABC4-C8A5D486C711", "RiskPriority", "5023e5a5-6f83-43cb-b8ee-7e174da524bf", enumUuids);

            // Stability
            enumUuids = new Dictionary<string, string>()
            {
                { "Volatil", "604bf8f8-f822-4b81-be28-a54a39d6ebe4" },
                { "Fest", "2fa28f0f-6f8b-45d6-b53d-9eac532b67ed" },
                { "Gefestigt", "d53fc09c-8c84-4167-95f6-73dfa0349eb2" },
            };

            UpdatePropertyTypeUuid(session, "58D912F5-4088-4961-ABC4-C8A5D486C711", "Stability", "af0b6df9-f411-48c0-9655-683242aa9502", enumUuids);

            // Einfluss
            enumUuids = new Dictionary<string, string>()
            {
                { "Gering", "76870806-8fff-437f-a2e5-479130410aac" },
                { "Sehr hoch", "a3d909c7-7b70-49c1-b2ba-9ca6738646ec" },
                { "Hoch", "fa2d761a-5d31-4797-8a64-c21f16963e6b" },
                { "Mittel", "8db5d33f-c43c-48f2-bbc2-e567bdd30383" },
            };

            // This call and the next use a new stereotype UUID. If no property type named like
            // this exists under it, the call writes nothing.
            UpdatePropertyTypeUuid(session, "3ADFE80E-311E-4AD9-908F-CF18188E1415", "Einfluss", "1de40c89-3503-4685-b715-e418cbfb0b61", enumUuids);

            // Motivation
            enumUuids = new Dictionary<string, string>()
            {
                { "Gering", "aaf02ae9-90fa-4056-9fc7-5b9568754128" },
                { "Sehr hoch", "02b16755-8dcd-45ec-92b5-0739dc5e282b" },
                { "Hoch", "7f0d2a95-8d0d-4654-a840-f47dcccf5bd2" },
                { "Mittel", "4e6b9071-e9b6-482a-962d-257a60f880c5" },
            };

            UpdatePropertyTypeUuid(session, "3ADFE80E-311E-4AD9-908F-CF18188E1415", "Motivation", "6e1451d0-084b-492d-8a47-a9ca5372b924", enumUuids);

            // RequirementConditionKind
            enumUuids = new Dictionary<string, string>()
            {
                { "Lieferbestandteile", "2e55838b-a393-4513-a8ba-58bcd02a563f" },
                { "Rechtlich/Vertraglich", "5c30ea5a-b18c-4937-ad8d-034bd173f495" },
                { "Technologie/Infrastruktur", "aefb37ab-bd89-4ac6-995f-84f0d7a1969d" },
            };

            UpdatePropertyTypeUuid(session, "28205A01-C870-45ED-BD28-E31CF1667938", "RequirementConditionKind", "94f07e15-b09f-4a66-9c90-450eeef4ec47", enumUuids);

            // Criticality
            enumUuids = new Dictionary<string, string>()
            {
                { "Gering", "39c42bcc-16c3-414f-8d7b-13736ab7eed2" },
                { "Sehr hoch", "029d4ba7-ef49-4a3d-829f-5ead72555cdd" },
                { "Hoch", "97f9d436-a16d-4a5a-9345-fa16fa76d11e" },
                { "Mittel", "26bda9d4-ea85-4e25-bc60-ec6ca57fa70e" },
            };

            UpdatePropertyTypeUuid(session, "D7BFA801-30D0-4176-99FD-F154184F347C", "Criticality", "877c5f76-7b0c-4392-b98f-fb3aa3161514", enumUuids);

            // Priority
            enumUuids = new Dictionary<string, string>()
            {
                { "Gering", "eae8f74d-a0f8-4d4a-9d0e-b7869c97958c" },
                { "Sehr hoch", "911ea74f-516a-476c-99c5-ff41d30e7e0b" },
                { "Hoch", "4ef59bb0-894c-4e68-b69a-034e6ef1b37b" },
                { "Mittel", "dddf74fd-46e6-4bb2-b5fd-685234076fc5" },
            };

            UpdatePropertyTypeUuid(session, "D7BFA801-30D0-4176-99FD-F154184F347C", "Priority", "f365691d-e30b-4b16-8623-78e95d690153", enumUuids);

            // Stability
            enumUuids = new Dictionary<string, string>()
            {
                { "Volatil", "bb64374a-c334-442a-8fe6-fd94818df67e" },
                { "Fest", "d38c3553-244d-4757-9bc2-38eef3a1195a" },
                { "Gefestigt", "2b3a0014-27c1-49eb-ab58-9d4a2b31d83d" },
            };

            UpdatePropertyTypeUuid(session, "D7BFA801-30D0-4176-99FD-F154184F347C", "Stability", "d3bfb341-b941-4249-b680-65360567cba6", enumUuids);
        }

        /// <summary>
        /// For every matching property type id, this writes the type UUID to the live table and
        /// then to the revision table, then writes the value UUIDs to both. If two property types
        /// with this name sit under the same stereotype, both receive the same UUIDs.
        /// </summary>
        private void UpdatePropertyTypeUuid(SqlSession session, string stereoTypeUuid, string propertyTypeName, string propertyTypeUuid, Dictionary<string, string> uuidsByValueName)
        {
            var propertyTypeIds = ReadPropertyTypeIds(session, stereoTypeUuid, propertyTypeName);
            // When nothing matches, the call returns quietly: no row is written and no error is
            // raised.
            if (propertyTypeIds.Count == 0)
                return;

            foreach (var propertyTypeId in propertyTypeIds)
            {
                // The revision table is updated by the same id, so every revision row of this
                // property type gets the same UUID.
                UpdatePropertyTypeUuid(session, propertyTypeId, propertyTypeUuid, false);
                UpdatePropertyTypeUuid(session, propertyTypeId, propertyTypeUuid, true);
                UpdateEnumPropertyTypeValueUuids(session, propertyTypeId, uuidsByValueName, false);
                UpdateEnumPropertyTypeValueUuids(session, propertyTypeId, uuidsByValueName, true);
            }
        }

        /// <summary>
        /// Joins each property type to its parent stereotype and returns the ids of types whose
        /// stereotype has the given UUID and whose Name equals the given name. An empty list means
        /// nothing matched.
        /// </summary>
        private List<long> ReadPropertyTypeIds(SqlSession session, string stereoTypeUuid, string propertyTypeName)
        {
            var command = new SqlCommand(
                " Select IPropertyType.IPropertyTypeID " +
                " From IPropertyType " +
                " Inner Join IStereoType On IPropertyType.ParentID = IStereoTypeID " +
                " Where IStereoType.Uuid = @uuid And IPropertyType.Name = @name ",
                session.SqlConnection, session.SqlTransaction);
            // Guid.Parse throws FormatException on a malformed string before the query runs.
            // AddWithValue with a Guid sends the value as a uniqueidentifier parameter.
            command.Parameters.AddWithValue("@uuid", Guid.Parse(stereoTypeUuid));
            command.Parameters.AddWithValue("@name", propertyTypeName);

            var propertyTypeIds = new List<long>();
            using (var reader = command.ExecuteReader())
            {
                if (reader.HasRows)
                {
                    while (reader.Read())
                        propertyTypeIds.Add(reader.GetInt64(0));
                }
            }

            return propertyTypeIds;
        }

        /// <summary>
        /// This overload takes the long id. It sets Uuid on the rows with that IPropertyTypeID, in
        /// IPropertyType or, when updateRevisionTable is true, in IPropertyTypeRevision.
        /// </summary>
        private void UpdatePropertyTypeUuid(SqlSession session, long propertyTypeId, string uuid, bool updateRevisionTable)
        {
            // The table name is written into the SQL text because a table name cannot be a
            // parameter. It can only be one of these two literals.
            var tableName = updateRevisionTable ? "IPropertyTypeRevision" : "IPropertyType";
            var command = new SqlCommand(
                String.Format(" Update [{0}] ", tableName) + " Set [Uuid] = @uuid Where [IPropertyTypeID] =@id ",
                session.SqlConnection, session.SqlTransaction);
            command.Parameters.AddWithValue("@uuid", Guid.Parse(uuid));
            command.Parameters.AddWithValue("@id", propertyTypeId);

            // The second argument is the message DatabaseActions.ExecuteNonQuery is given for a
            // failed update.
            DatabaseActions.ExecuteNonQuery(command, "Could not update propertyType uuids");
        }

        /// <summary>
        /// Runs one UPDATE per dictionary entry, matching enum rows by ParentID equal to the
        /// property type id and by Name. For Stability that is three updates per table, so six
        /// across the live and revision calls.
        /// </summary>
        private void UpdateEnumPropertyTypeValueUuids(SqlSession session, long propertyTypeId, Dictionary<string, string> uuidsByValueName, bool updateRevisionTable)
        {
            var tableName = updateRevisionTable ? "IEnumPropertyTypeValueRevision" : "IEnumPropertyTypeValue";
            // Enumeration order of the dictionary has no effect on the result, since each update
            // targets rows with a different Name.
            foreach (var valueUuid in uuidsByValueName)
            {
                var command = new SqlCommand(
                    String.Format(" Update [{0}] ", tableName) + " Set [Uuid] = @uuid Where [ParentID] =@id and [Name]=@name ",
                    session.SqlConnection, session.SqlTransaction);
                command.Parameters.AddWithValue("@uuid", Guid.Parse(valueUuid.Value));
                command.Parameters.AddWithValue("@id", propertyTypeId);
                command.Parameters.AddWithValue("@name", valueUuid.Key);

                DatabaseActions.ExecuteNonQuery(command, "Could not update propertyType value uuids");
            }
        }
        #endregion
    }
}
