/*
 * Converts RTF text stored in a table column to plain text in batches during a database upgrade. A
 * public Convert sets the table and key names, then the private Convert marks every row whose
 * column starts with an RTF header, counts the marked rows and loops: read up to ProcessLen marked
 * rows, convert them in parallel, each on its own STA thread through a WPF FlowDocument, and write
 * each result back while clearing the mark. Subclasses override the SQL builders and parameter
 * setup to change where results go. Table, key and batch size live on the instance and are
 * overwritten by each Convert call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.RtfUpgrade
{
    using System.Data;
    using System.Data.SqlClient;

    internal class EntityRtfUpgrader
    {
        /// <summary>
        /// Marker column that the table must have: the prepare step sets it to 1, each update sets
        /// it back to NULL, and the count and batch queries select rows where it is not NULL.
        /// </summary>
        protected const string ProcessedFieldName = "mtInternalProcessed";

        protected string EntityTable { get; private set; }
        protected string PrimaryKey { get; private set; }
        protected long ProcessLen { get; private set; }

        private static readonly ILog Logger = LogManager.GetLogger(typeof(EntityRtfUpgrader));

        /// <summary>
        /// Caps concurrent conversions at 8; each converting worker blocks on its own STA thread,
        /// so up to 8 such threads run at once.
        /// </summary>
        internal static readonly ParallelOptions ParallelOptions = new ParallelOptions { MaxDegreeOfParallelism = 8 };

        public void Convert(SqlSession sqlSession, string entityTable, string rtfColumn)
        {
            this.EntityTable = entityTable;
            // The default key name is the table name plus "ID", e.g. table "Item" gives "ItemID".
            this.PrimaryKey = string.Format("{0}ID", entityTable);
            Convert(sqlSession, rtfColumn);
        }

        public void Convert(SqlSession sqlSession, string entityTable, string primaryKey, string rtfColumn)
        {
            this.EntityTable = entityTable;
            this.PrimaryKey = primaryKey;
            Convert(sqlSession, rtfColumn);
        }

        /// <summary>
        /// Shared body of both public overloads; it relies on EntityTable and PrimaryKey already
        /// being set by them.
        /// </summary>
        private void Convert(SqlSession sqlSession, string rtfColumn)
        {
            // this procedure uses RichtextPlugin, Wpf, St, uses parallelism
            // so it should be executed in STA for single batch
            ProcessLen = 100;
            Logger.InfoFormat("Upgrading {0}", EntityTable);
            // Order matters: rows must be marked before they are counted, and the count fixes how
            // many batches are read.
            PrepareUpgrade(sqlSession, rtfColumn);
            var rowsCount = GetItemsCount(sqlSession);
            PersistPlainText(sqlSession, rtfColumn, rowsCount);
            Logger.InfoFormat("Upgrading {0} finished", EntityTable);
        }

        private void PrepareUpgrade(SqlSession sqlSession, string rtfColumn)
        {
            string sqlCommandString = GetPrepareSql(rtfColumn);

            DatabaseActions.ExecuteSqlCommand(sqlSession, sqlCommandString);
        }

        protected virtual string GetPrepareSql(string rtfColumn)
        {
            // The doubled braces in the format become a single brace, so the pattern is '{\rtf1%';
            // NULL values never match and stay unmarked, while rows already marked earlier keep
            // their mark and are counted too.
            return string.Format("UPDATE e SET e.[{0}] = 1 FROM [{1}] e WHERE e.[{2}] LIKE '{{\\rtf1%'",
                ProcessedFieldName, EntityTable, rtfColumn);
        }

        private long GetItemsCount(SqlSession sqlSession)
        {
            string sqlCommandString = GetItemsCountSql();

            var i = (DatabaseActions.ExecuteSqlScalarCommand(sqlSession, sqlCommandString)).ToString();
            // The scalar count is converted to long through its string form.
            return long.Parse(i);
        }

        protected virtual string GetItemsCountSql()
        {
            return string.Format("SELECT COUNT(*) FROM {0} WHERE [{1}] IS NOT NULL", EntityTable, ProcessedFieldName);
        }

        /// <summary>
        /// rowsCount fixes the number of passes up front; rows marked after counting are not waited
        /// for.
        /// </summary>
        private void PersistPlainText(SqlSession sqlSession, string rtfColumn, long rowsCount)
        {
            var queryRtfSql = GetQueryRtfSql(rtfColumn);
            long count = rowsCount;
            long lastProcessedId = 0;

            // Example: 250 marked rows give passes with count 250, 150 and 50, then -50 ends the
            // loop, so three batches of up to 100 rows. This works because each update clears the
            // mark, so the next TOP query returns rows not yet converted.
            while (count > 0)
            {
                lastProcessedId += count > this.ProcessLen ? this.ProcessLen : count;

                count -= this.ProcessLen;

                // read processed records
                var rtfTextes = DatabaseActions.ExecuteSqlReaderCommand(sqlSession, queryRtfSql,
                    r => GetRtfRecord(r, PrimaryKey, rtfColumn));

                // convert parallel                
                Parallel.ForEach(rtfTextes, ParallelOptions,
                    rtfText => { rtfText.PlainText = ConvertWithTash(rtfText.Id, rtfText.RtfText); }); 

                // persist processed records
                UpdatePlainText(sqlSession, rtfColumn, rtfTextes);
            }
        }

        protected virtual string GetQueryRtfSql(string rtfColumn)
        {
            // There is no ORDER BY, so which marked rows form a batch is left to the server.
            return string.Format("SELECT TOP {0} {1}, {2} FROM {3} WHERE [{4}] IS NOT NULL",
                ProcessLen, PrimaryKey, rtfColumn, EntityTable, ProcessedFieldName);
        }

        private void UpdatePlainText(SqlSession session, string rtfColumn, IList<RtfRecord> items)
        {
            string sqlCommandString = GetUpdateSql(rtfColumn);

            foreach (var record in items)
            {
                using (var sqlCommand = new SqlCommand(sqlCommandString, session.SqlConnection, session.SqlTransaction))
                {
                    SetUpdateCmdParameters(sqlCommand, record);

                    DatabaseActions.ExecuteNonQuery(sqlCommand, "Entity was not updated");
                }
            }
        }

        protected virtual string GetUpdateSql(string rtfColumn)
        {
            // The default target column is the source column plus "AsPlainText", e.g. "Notes"
            // gives "NotesAsPlainText"; the mark is cleared in the same statement.
            return string.Format("UPDATE [{0}] SET [{1}] = @pt, [{2}] = NULL WHERE [{3}] = @id",
                EntityTable,
                string.Format("{0}AsPlainText", rtfColumn),
                ProcessedFieldName,
                PrimaryKey);
        }

        protected virtual void SetUpdateCmdParameters(SqlCommand sqlCommand, RtfRecord record)
        {
            var id = new SqlParameter("@id", record.Id);
            var plainTextParam = new SqlParameter
            {
                ParameterName = "@pt",
                SqlDbType = SqlDbType.NVarChar,
                Size = -1,
                Value =
                    string.IsNullOrWhiteSpace(record.PlainText) ? string.Empty : record.PlainText
            };

            sqlCommand.Parameters.Add(id);
            sqlCommand.Parameters.Add(plainTextParam);
        }

        private static RtfRecord GetRtfRecord(SqlDataReader record, string primaryKey, string rtfColumn)
        {
            // The key column must hold a 64-bit integer because it is unboxed to long; rows marked
            // by the prepare step matched LIKE, so their RTF value is not NULL.
            return new RtfRecord
            {
                Id = (long)record[primaryKey],
                RtfText = (string)record[rtfColumn]
            };

        }

        private static string ConvertWithTash(long id, string rtfToConvert)
        {
            if (rtfToConvert == null)
            {
                return null;
            }

            var formattedText = rtfToConvert;
            // Values without an RTF header are returned unchanged; for RTF, Result blocks the
            // calling worker until the STA thread has finished.
            return formattedText.StartsWith(@"{\rtf") ? StartTask(formattedText).Result : formattedText;
        }

        /// <summary>
        /// The conversion runs on a new STA thread because the WPF document classes require one;
        /// any exception is logged and yields null, so the returned task always completes
        /// successfully.
        /// </summary>
        public static Task<string> StartTask(string formattedText)
        {
            var tcs = new TaskCompletionSource<string>();
            var thread = new Thread(() =>
            {
                try
                {
                    var plainText = ExtractPlainText(formattedText);
                    tcs.SetResult(plainText);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    tcs.SetResult(null);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return tcs.Task;
        }

        private static string ExtractPlainText(string formattedText)
        {                        
            string plainText = null;

            var rtbArea = new FlowDocument();

            TextRange rtfTextRange = new TextRange(rtbArea.ContentStart, rtbArea.ContentEnd);
            // The RTF string is encoded as UTF-8 bytes for TextRange.Load; saving the same range
            // as DataFormats.Text produces the plain text, and the stream is rewound before it is
            // read back.
            using (MemoryStream textStream = new MemoryStream(Encoding.UTF8.GetBytes(formattedText)))
            {
                rtfTextRange.Load(textStream, DataFormats.Rtf);

                using (MemoryStream rtfStream = new MemoryStream())
                {
                    rtfTextRange.Save(rtfStream, DataFormats.Text);
                    rtfStream.Position = 0;
                    plainText = new StreamReader(rtfStream).ReadToEnd();
                }
            }

            return plainText;
        }
    }
}
