/*
 * Upgrades an ixteVo_PL database from schema version 55 to 56 in code, without an embedded script.
 * For each element that has both planned development and planned test effort, it stores one
 * PlannedWorkload property holding the sum. UpgradeDatabase runs HandleWorkloadForRequirement on
 * the current property table and then on the revision table. Each pass reads the sums first and
 * then changes rows with commands that share the session's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_55_To_56
{
	/// <summary>
	/// Moves the ixteVo_PL schema from version 55 to 56 with no script. It merges planned
	/// development and test effort into a single PlannedWorkload value.
	/// </summary>
	public class Upgrade : UpgradeBase
	{
		#region Overrides of UpgradeBase

		/// <summary>
		/// Returns true without querying, so no precondition is checked.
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

			// No script is loaded here, yet the same namespace guard as in the script-based steps
			// still throws when the type has no namespace.
			if (String.IsNullOrEmpty(typeof(Upgrade).Namespace))
				throw new Exception(String.Format(
					"Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
						SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

			// false works on IDomainElementProperty and true on IDomainElementPropertyRevision;
			// both passes do the same work.
			HandleWorkloadForRequirement(sqlSession, false);
			HandleWorkloadForRequirement(sqlSession, true);

			_logger.Info(String.Format("Upgrade from Schem Version {0} to {1} finished successfully.",
				SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
		}

		/// <summary>
		/// The order of statements matters. Sums are read before any row changes. The rename must
		/// precede the conversion so that renamed rows are converted too. Rows of elements that
		/// have both efforts are left for the per-element update.
		/// </summary>
		private static void HandleWorkloadForRequirement(SqlSession sqlSession, bool revision)
		{
			string domainElementPropertyTableName = revision ? "IDomainElementPropertyRevision" : "IDomainElementProperty";
			// 8 hours of 36,000,000,000 ticks each, giving 288,000,000,000 per stored unit of
			// effort.
			const long weeksFactor = 8 /* hours per day */ * 36000000000 /* ticks per hour */;

			// The self-join yields one row per element that has both properties, carrying the sum
			// of their two values.
			var selectStatement =
				"SELECT prop1.DomainElementID, prop1.ValueAsLong + prop2.ValueAsLong " +
				String.Format("FROM {0} prop1 INNER JOIN {0} prop2 ", domainElementPropertyTableName) +
				"ON prop1.DomainElementID = prop2.DomainElementID where prop1.PropertyName = 'PlannedDevelopmentEffort' and prop2.PropertyName = 'PlannedTestEffort'";
			var workloadUpdates = new List<KeyValuePair<long, long>>();
			using (SqlCommand selectCommand = new SqlCommand(selectStatement, sqlSession.SqlConnection, sqlSession.SqlTransaction))
			{
				SqlDataReader reader = selectCommand.ExecuteReader();
				try
				{
					while (reader.Read())
					{
						long domainElementId = Convert.ToInt64(reader[0]);
						// For example, development 2 and test 1 give 3 * 288,000,000,000 =
						// 864,000,000,000.
						long calculatedValue = Convert.ToInt64(reader[1]) * weeksFactor;

						workloadUpdates.Add(new KeyValuePair<long, long>(domainElementId, calculatedValue));
					}
				}
				finally
				{
					reader.Close();
				}
			}

			// A test effort row without a development effort row takes the development name, so it
			// is kept as the workload row.
			using (SqlCommand renameCommand = new SqlCommand(String.Format(
				"update {0} set PropertyName = 'PlannedDevelopmentEffort' where PropertyName = 'PlannedTestEffort' and DomainElementID not in (select DomainElementID from {0} where PropertyName = 'PlannedDevelopmentEffort')",
				domainElementPropertyTableName), sqlSession.SqlConnection, sqlSession.SqlTransaction))
			{
				renameCommand.ExecuteNonQuery();
			}

			// An element with only one of the two efforts has no sum above; its row is converted
			// to ticks on its own.
			using (SqlCommand convertCommand = new SqlCommand(String.Format(
				"update {0} set ValueAsLong = ValueAsLong * @factor where PropertyName = 'PlannedDevelopmentEffort' and DomainElementID not in (select DomainElementID from {0} where PropertyName = 'PlannedTestEffort')",
				domainElementPropertyTableName), sqlSession.SqlConnection, sqlSession.SqlTransaction))
			{
				// Rows of elements that also have a test row do not match, so elements in
				// workloadUpdates keep their raw value until the loop below overwrites it.
				convertCommand.Parameters.AddWithValue("@factor", weeksFactor);
				convertCommand.ExecuteNonQuery();
			}

			string updateStatement = String.Format("update {0} set ValueAsLong = @value where DomainElementID = @domainElementId and PropertyName = 'PlannedDevelopmentEffort'",
				domainElementPropertyTableName);
			// Key is the element ID and Value the tick total read before any change; each update
			// sets that element's development row.
			foreach (KeyValuePair<long, long> workloadUpdate in workloadUpdates)
			{
				using (SqlCommand insertCommand = new SqlCommand(updateStatement, sqlSession.SqlConnection, sqlSession.SqlTransaction))
				{
					insertCommand.Parameters.AddWithValue("@value", workloadUpdate.Value);
					insertCommand.Parameters.AddWithValue("@domainElementId", workloadUpdate.Key);
					insertCommand.ExecuteNonQuery();
				}
			}

			// Every development row, whether summed, converted alone or renamed from test effort,
			// gets the new name, so no PlannedDevelopmentEffort row remains after this.
			using (SqlCommand insertCommand = new SqlCommand(String.Format(
				"update {0} set PropertyName = 'PlannedWorkload' where PropertyName = 'PlannedDevelopmentEffort'",
				domainElementPropertyTableName), sqlSession.SqlConnection, sqlSession.SqlTransaction))
			{
				insertCommand.ExecuteNonQuery();
			}
			// The test rows still present belong to elements that also had development effort, and
			// their value is already part of the workload sum.
			using (SqlCommand insertCommand = new SqlCommand(String.Format(
				"delete from {0} where PropertyName = 'PlannedTestEffort'",
				domainElementPropertyTableName), sqlSession.SqlConnection, sqlSession.SqlTransaction))
			{
				insertCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Start version; logs report 55 to 56.
		/// </summary>
		public override long SupportedDatabaseSchemaVersion
		{
			get { return 55; }
		}

		#endregion

		private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));
	}
}
