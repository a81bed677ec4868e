/*
 * Upgrades an ixteVo_PL database from schema version 59 to 60. It first runs the embedded script,
 * as the script-only steps do, and then repairs enum property types in code. For each
 * IEnumPropertyType with at least one value, the repair makes sure a default IProperty row, found
 * through PropertyTypeWhereIAmDefaultID, exists and holds an enum value taken from
 * GetFirstEnumValue. All commands share the caller's session connection and transaction, so the
 * repair sees the tables as the script left them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_59_To_60
{
	/// <summary>
	/// Moves the ixteVo_PL schema from version 59 to 60. It runs the embedded script, then repairs
	/// choice-list property types so that each has a default value.
	/// </summary>
	public class Upgrade : UpgradeBase
	{
		#region Overrides of UpgradeBase

		/// <summary>
		/// Returns true without querying, so nothing is checked first.
		/// </summary>
		public override bool CheckPrerequisites(SqlSession sqlSession)
		{
			return true;
		}

		public override string SupportedDatabaseSchemaName
		{
			get { return "ixteVo_PL"; }
		}

		public override void UpgradeDatabase(SqlSession sqlSession)
		{
			_logger.Info(String.Format("Starting Upgrade from Schem Version {0} to {1}",
				SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

			Type thisClass = typeof(Upgrade);

			// Script resource names start with this namespace, so a type without one cannot load
			// the script.
			if (String.IsNullOrEmpty(thisClass.Namespace))
				throw new Exception(String.Format(
					"Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
						SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

			foreach (string scriptFileName in ScriptFileNames)
			{
				// For example "ixteVo_PL-59-60.sql" resolves to "<this
				// namespace>.SqlScripts.ixteVo_PL-59-60.sql".
				string namespaceName = String.Format("{0}.SqlScripts.{1}", thisClass.Namespace, scriptFileName);
				_logger.Info("Getting embedded Script Resources...");

				// Get SQL scripts as embedded resource stream
				using (Stream strm = thisClass.Assembly.GetManifestResourceStream(namespaceName))
				{
					// A null stream means no embedded resource has that name.
					if (strm == null)
						throw new Exception(String.Format("Could not find {0} Script Resource.", namespaceName));

					_logger.Info("Execute Script...");
					using (StreamReader rdr = new StreamReader(strm))
					{
						string script = rdr.ReadToEnd();
						DatabaseActions.ExecuteSqlScriptAction(sqlSession, script);
					}
				}
			}

			// Runs after the script so the repair works on the upgraded tables.
			CheckEnumPropertyTypes(sqlSession);

			_logger.Info(String.Format("Upgrade from Schem Version {0} to {1} finished successfully.",
				SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
		}

		/// <summary>
		/// The generator is initialized before the first repair, which draws new IProperty IDs from
		/// it. Missing default rows are added first, and each inserted row already carries an enum
		/// value, so the second repair does not pick them up.
		/// </summary>
		private static void CheckEnumPropertyTypes(SqlSession sqlSession)
		{
			NHibernateHiLoGenerator.Initialize();
			RepairEnumPropertyTypesWithoutDefaultValue(sqlSession);
			RepairEnumPropertyDefaultValuesWithoutEnumValue(sqlSession);
		}

		/// <summary>
		/// The left outer join keeps enum property types that no default row points to; for them
		/// IPropertyID is null. All IDs are collected and the reader closed before the inserts,
		/// which run on the same connection.
		/// </summary>
		private static void RepairEnumPropertyTypesWithoutDefaultValue(SqlSession sqlSession)
		{
			var propertyTypeIds = new List<object>();

			const string selectPropertyTypesWithoutDefaultValueStatement = 
				"select IPropertyTypeID from IPropertyType left outer join IProperty on IPropertyTypeID = PropertyTypeWhereIAmDefaultID where EntityTypeName = 'IEnumPropertyType' and IPropertyID is null";
			using (var selectCommand = new SqlCommand(selectPropertyTypesWithoutDefaultValueStatement, sqlSession.SqlConnection, sqlSession.SqlTransaction))
			{
				SqlDataReader reader = selectCommand.ExecuteReader();
				while (reader.Read())
				{
					propertyTypeIds.Add(reader.GetValue(0));
				}
				reader.Close();
			}

			foreach (var propertyTypeId in propertyTypeIds)
			{
				var firstPropertyTypeValueId = GetFirstEnumValue(sqlSession, propertyTypeId);
				// A type with no enum values gets no default row and is left as it is.
				if (firstPropertyTypeValueId != null)
				{
					// The new row is both of this type and its default, so the same ID fills
					// PropertyTypeID and PropertyTypeWhereIAmDefaultID.
					const string insertStatement =
						"INSERT INTO [IProperty] ([IPropertyID],[Version],[SemanticVersion],[Ouid],[Uuid],[Stub],[ValueAsEnumValueID],[PropertyTypeID],[PropertyTypeWhereIAmDefaultID]) " +
						"VALUES (@propertyId,1,0,'00000000-0000-0000-0000-000000000000',NEWID(),0,@enumValueId,@propertyTypeId,@propertyTypeId)";
					using (var insertCommand = new SqlCommand(insertStatement, sqlSession.SqlConnection, sqlSession.SqlTransaction))
					{
						insertCommand.Parameters.AddWithValue("@propertyId", NHibernateHiLoGenerator.Generate(sqlSession));
						insertCommand.Parameters.AddWithValue("@enumValueId", firstPropertyTypeValueId);
						insertCommand.Parameters.AddWithValue("@propertyTypeId", propertyTypeId);
						insertCommand.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>
		/// Finds enum property types whose default row exists but has no enum value; a type with
		/// several such rows is listed once per row.
		/// </summary>
		private static void RepairEnumPropertyDefaultValuesWithoutEnumValue(SqlSession sqlSession)
		{
			var propertyTypesIds = new List<object>();

			const string selectPropertyTypesWithoutEnumValueStatement =
				"select IPropertyTypeID from IPropertyType inner join IProperty on IPropertyTypeID = PropertyTypeWhereIAmDefaultID where EntityTypeName = 'IEnumPropertyType' and ValueAsEnumValueID is null";
			using (var selectCommand = new SqlCommand(selectPropertyTypesWithoutEnumValueStatement, sqlSession.SqlConnection, sqlSession.SqlTransaction))
			{
				SqlDataReader reader = selectCommand.ExecuteReader();
				while (reader.Read())
				{
					propertyTypesIds.Add(reader.GetValue(0));
				}
				reader.Close();
			}

			foreach (var propertyTypeId in propertyTypesIds)
			{
				var firstPropertyTypeValueId = GetFirstEnumValue(sqlSession, propertyTypeId);
				if (firstPropertyTypeValueId != null)
				{
					// Sets the value on every default row of that type, not only the ones that
					// were null.
					const string updateStatement =
						"update IProperty set ValueAsEnumValueID = @enumValueId where PropertyTypeWhereIAmDefaultID = @propertyTypeId";
					using (var insertCommand = new SqlCommand(updateStatement, sqlSession.SqlConnection, sqlSession.SqlTransaction))
					{
						insertCommand.Parameters.AddWithValue("@enumValueId", firstPropertyTypeValueId);
						insertCommand.Parameters.AddWithValue("@propertyTypeId", propertyTypeId);
						insertCommand.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>
		/// ExecuteScalar returns the first column of the first row the query returns, or null when
		/// no row is returned; a null type ID is sent as DBNull.
		/// </summary>
		private static object GetFirstEnumValue(SqlSession sqlSession, object propertTypeId)
		{
			object firstPropertyTypeValueId;
			const string selectFirstEnumValue = "select IEnumPropertyTypeValueID from IEnumPropertyTypeValue where ParentID = @parentId";
			using (var selectCommand = new SqlCommand(selectFirstEnumValue, sqlSession.SqlConnection, sqlSession.SqlTransaction))
			{
				selectCommand.Parameters.AddWithValue("@parentId", propertTypeId ?? DBNull.Value);
				firstPropertyTypeValueId = selectCommand.ExecuteScalar();
			}
			return firstPropertyTypeValueId;
		}

		/// <summary>
		/// Start version; logs report 59 to 60.
		/// </summary>
		public override long SupportedDatabaseSchemaVersion
		{
			get { return 59; }
		}

		#endregion

		/// <summary>
		/// Scripts run in array order, all before the enum repair.
		/// </summary>
		private string[] ScriptFileNames = new[] { "ixteVo_PL-59-60.sql" };

		private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));
	}
}
