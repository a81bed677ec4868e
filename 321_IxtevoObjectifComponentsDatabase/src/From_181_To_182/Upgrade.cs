/*
 * Moves the ixteVo_PL schema from 181 to 182 by inserting one HourlyRate row for each Project,
 * ProjectUser and User that has a parseable rate but no HourlyRate or HourlyRateRevision row yet.
 * CreateHourlyRates reads the three tables with GetHourlyRateInfos, and GetHourlyRateInsertBlock
 * turns each qualifying entity into a VALUES tuple. GenerateDefaultHourlyRates then sends the
 * tuples in batches. New IDs come from NHibernateHiLoGenerator, which UpgradeDatabase initializes
 * first. Rates are stored as text, and both parsing and writing use a dot as the decimal
 * separator.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_181_To_182
{
    /// <summary>
    /// Upgrade of DatabaseSchema from Version 181 to 182.
    ///
    /// This upgrade generates a default hourly rate for all projects and project users and users.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// Decides which of the three owner foreign-key columns gets the entity ID in a generated
        /// row. The other two columns are written as NULL.
        /// </summary>
        internal enum HourlyRateOwnerKind
        {
            Project,
            ProjectUser,
            User,
        }

        /// <summary>
        /// Holds one result row of GetHourlyRateInfos: the entity ID, its parsed rate (null if
        /// empty or unparseable), and how many HourlyRate and HourlyRateRevision rows already
        /// reference it.
        /// </summary>
        private class EntityHourlyRateInfo
        {
            public EntityHourlyRateInfo(long contextKey, double? contextHourlyRate, long contextHourlyRateCount, long contextHourlyRateRevCount)
            {
                Id = contextKey;
                HourlyRate = contextHourlyRate;
                HourlyRateCount = contextHourlyRateCount;
                HourlyRateRevisionsCount = contextHourlyRateRevCount;
            }

            public long Id { get; private set; }
            public double? HourlyRate { get; private set; }
            public long HourlyRateCount { get; private set; }
            public long HourlyRateRevisionsCount { get; private set; }
        }

        /// <summary>
        /// The column order must match the tuple built in GetHourlyRateInsertBlock. Tuples are
        /// appended after VALUES, separated by commas.
        /// </summary>
        private const string insertStatement = "INSERT INTO [HourlyRate] ([HourlyRateID], [Version], [SemanticVersion], [Uuid], [Ouid], [Stub], [InternalHourlyRate], [ExternalHourlyRate], [UserID], [ProjectUserID], [ProjectID]) VALUES";

        private bool _revisionSessionDataSet = false;

        public static readonly CultureInfo CultureInfo = new CultureInfo("de-DE");
        public static readonly CultureInfo CultureInfoEnUS = new CultureInfo("en-US");

        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));

        public static readonly NumberFormatInfo NumberFormatInfo;
        static Upgrade()
        {
            // The field refers to the de-DE culture's own NumberFormat object, so the separators
            // set below change that culture too. A culture created by name is writable, so these
            // assignments succeed.
            NumberFormatInfo = CultureInfo.NumberFormat;

            // Decimal separator in DatabaseSchema is a dot.
            NumberFormatInfo.CurrencyDecimalSeparator = ".";
            NumberFormatInfo.CurrencyGroupSeparator = ",";

            NumberFormatInfo.NumberDecimalSeparator = ".";
            // With "," as the group separator, ConvertHourlyRateToDouble reads "1,234.5" as
            // 1234.5.
            NumberFormatInfo.NumberGroupSeparator = ",";
        }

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
            _logger.Info($"Starting Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1}");

            var type = GetType();
            if (string.IsNullOrEmpty(type.Namespace))
            {
                throw new System.Exception($"Upgrade 'Ixtevo_PL' from Schema Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} failed. Error: Can't get embedded scripts.");
            }

            SqlSessionRevisionHandler.CreateRevisionData revData;
            _revisionSessionDataSet = sqlSession.TryGetExtendedSessionData(SqlSessionRevisionHandler.CreateRevisionData.SESSION_DATA_KEY_CREATE_REVISION, out revData);

            // Must run before CreateHourlyRates, because every generated row calls
            // NHibernateHiLoGenerator.Generate.
            NHibernateHiLoGenerator.Initialize();

            CreateHourlyRates(sqlSession);

            _logger.Info($"Upgrade from Schema Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} finished successfully.");
        }

        public override long SupportedDatabaseSchemaVersion
        {
            get { return 181; }
        }

        private void CreateHourlyRates(SqlSession sqlSession)
        {
            // Projects keep their rate in DEFAULTHOURLYRATE and the others in HOURLYRATE. The
            // prefix names the HourlyRate foreign-key column, for example ProjectID.
            var projectInfos = GetHourlyRateInfos(sqlSession, "DEFAULTHOURLYRATE", "Project", "PROJECT");
            var projectUserInfos = GetHourlyRateInfos(sqlSession, "HOURLYRATE", "ProjectUser", "PROJECTUSER");
            var userInfos = GetHourlyRateInfos(sqlSession, "HOURLYRATE", "User", "USER");

            GenerateDefaultHourlyRates(sqlSession,
                projectInfos, projectUserInfos, userInfos);
        }

        private void GenerateDefaultHourlyRates(SqlSession sqlSession, IList<EntityHourlyRateInfo> projectInfos, IList<EntityHourlyRateInfo> projectUserInfos, IList<EntityHourlyRateInfo> userInfos)
        {
            var insertStatements = new List<string>();

            foreach (var item in projectInfos)
            {
                GetHourlyRateInsertBlock(sqlSession, item, insertStatements, HourlyRateOwnerKind.Project);
            }
            foreach (var item in projectUserInfos)
            {
                GetHourlyRateInsertBlock(sqlSession, item, insertStatements, HourlyRateOwnerKind.ProjectUser);
            }
            foreach (var item in userInfos)
            {
                GetHourlyRateInsertBlock(sqlSession, item, insertStatements, HourlyRateOwnerKind.User);
            }

            // With no tuples, no statement is sent, since an INSERT with an empty VALUES list
            // would not be valid.
            if (!insertStatements.Any())
            {
                return;
            }

            _logger.Info($"Upgrading hourly rates...");
            while (insertStatements.Count > 0)
            {
                // SQL Server accepts at most 1000 rows in one VALUES list, so 2500 tuples go out
                // as batches of 1000, 1000 and 500.
                int takeCount = Math.Min(1000, insertStatements.Count);
                var takeInserts = insertStatements.GetRange(0, takeCount);

                insertStatements.RemoveRange(0, takeCount);

                var textBuilder = new StringBuilder();
                textBuilder.AppendLine(insertStatement);

                // Only the first tuple has no leading comma; each later one is prefixed with a
                // comma on its own line.
                bool isFirst = true;
                foreach (var insert in takeInserts)
                {
                    textBuilder.AppendLine(string.Format("{0}{1}",
                        isFirst ? string.Empty : ",",
                        insert));
                    isFirst = false;
                }

                var query = textBuilder.ToString() + ";";
                DatabaseActions.ExecuteSqlScriptAction(sqlSession, query);
            }
        }

        private void GetHourlyRateInsertBlock(SqlSession sqlSession, EntityHourlyRateInfo item, IList<string> insertStatements, HourlyRateOwnerKind ownerKind)
        {
            // Entities that already have any HourlyRate row or revision are left as they are. A
            // missing or unparseable rate produces no row.
            if (item.HourlyRateCount > 0 || item.HourlyRateRevisionsCount > 0
                || item.HourlyRate == null)
            {
                return;
            }

            var hourlyRateId = NHibernateHiLoGenerator.Generate(sqlSession);

            var uuidGuid = Guid.NewGuid();
            // Each generated row gets a fresh Uuid, but its Ouid is the empty Guid.
            var ouid = Guid.Empty;

            // Exactly one of the three ID columns receives the entity ID, formatted with
            // InvariantCulture. For a User with ID 42, the tuple ends with "42, NULL, NULL".
            var userId = ownerKind != HourlyRateOwnerKind.User ? "NULL" : item.Id.ToString(CultureInfo.InvariantCulture);
            var projectUserId = ownerKind != HourlyRateOwnerKind.ProjectUser ? "NULL" : item.Id.ToString(CultureInfo.InvariantCulture);
            var projectId = ownerKind != HourlyRateOwnerKind.Project ? "NULL" : item.Id.ToString(CultureInfo.InvariantCulture);

            var convertedHourlyRate = ConvertDoubleToSqlString(item.HourlyRate.Value);

            // The literal {1} and {0} write Version 1, SemanticVersion 0 and Stub 0. The same
            // converted rate fills both InternalHourlyRate and ExternalHourlyRate, so 12.5 gives
            // "12.5, 12.5".
            var insertStatement = $"({hourlyRateId}, {1}, {0}, '{uuidGuid}', '{ouid}', {0}, {convertedHourlyRate}, {convertedHourlyRate}, {userId},"
                + $" {projectUserId}, {projectId})";

            insertStatements.Add(insertStatement);
        }

        private IList<EntityHourlyRateInfo> GetHourlyRateInfos(SqlSession sqlSession, string hourlyRateColumn, string revisionPrefix, string entityTableName)
        {
            var queryBuilder = new StringBuilder();
            // Both counts come from correlated subqueries on the entity's ID, so one query returns
            // everything the skip rule needs.
            queryBuilder.AppendFormat($"SELECT  e.ID");
            queryBuilder.AppendFormat($", [{hourlyRateColumn}]");
            queryBuilder.AppendFormat($", (SELECT COUNT(1) FROM [HourlyRate] WHERE {revisionPrefix}ID = e.[ID]) HourlyRatesCount");
            queryBuilder.AppendFormat($", (SELECT COUNT(1) FROM [HourlyRateRevision] WHERE [{revisionPrefix}ID] = e.[ID]) HourlyRatesRevCount");
            queryBuilder.AppendFormat($" FROM [{entityTableName}] e");

            return DatabaseActions.ExecuteSqlReaderCommand(sqlSession, queryBuilder.ToString(),
                record => GetEntityHourlyRateInfo(record));
        }

        private static EntityHourlyRateInfo GetEntityHourlyRateInfo(SqlDataReader record)
        {
            // Columns are read in SELECT order: the ID as a 64-bit integer, the rate as a nullable
            // string, then the two COUNT results as 32-bit integers.
            var key = record.GetInt64(0);
            var hourlyRate = ConvertHourlyRateToDouble(record.IsDBNull(1) ? null : record.GetString(1));
            var hourlyRateCount = record.GetInt32(2);
            var hourlyRateRevCount = record.GetInt32(3);

            return new EntityHourlyRateInfo(key, hourlyRate, hourlyRateCount, hourlyRateRevCount);
        }

        public static double? ConvertHourlyRateToDouble(string hourlyRate)
        {
            if (string.IsNullOrEmpty(hourlyRate))
            {
                return null;
            }

            try
            {
                // Any parse failure, such as text containing letters, is caught and returns null.
                // That entity is then skipped instead of stopping the upgrade.
                return Convert.ToDouble(hourlyRate, NumberFormatInfo);
            }
            catch
            {
                return null;
            }
        }

        public static string ConvertDoubleToSqlString(double value)
        {
            // The output always uses a dot and at least one decimal, with no grouping. For example,
            // 1234.56 gives "1234.56" and 12 gives "12.0".
            return value.ToString("0.0##############", CultureInfoEnUS);
        }
    }
}
