/*
 * Moves the ixteVo_PL schema from version 261 to 262. It first runs each embedded SQL script, then
 * converts RTF text in IProperty.ValueAsString to plain text. Conversion works in batches: each
 * batch selects up to 1000 rows whose ValueAsString starts with {\rtf and whose mt_isRTFUpdated is
 * NULL, and converts them in parallel. It then writes ValueAsStringAsPlainText and sets
 * mt_isRTFUpdated = 1 through parameterized UPDATE commands of 100 rows each. Marking the rows is
 * what makes the next SELECT return new ones, and the loop stops when a SELECT finds none. The
 * UPDATE commands are bound to the session's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using System.Data.SqlClient;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.RtfUpgrade;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_261_To_262
{
   /// <summary>
   /// Schema step for "ixteVo_PL" from version 261 to 262. It runs the embedded SQL scripts, then
   /// converts RTF property values to plain text in batches.
   /// </summary>
   public class Upgrade : UpgradeBase
   {
      #region private members

      private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

      /// <summary>
      /// Caps the SELECT's TOP clause, and sets the interval for progress logging.
      /// </summary>
      private static readonly long _maxRecordsToProcess = 1000;
		/// <summary>
		/// Rows per UPDATE command. Each row adds two parameters, so one command carries at most
		/// 200, within SQL Server's limit of 2100 parameters per command.
		/// </summary>
		private static readonly int _maxRecordsToUpdate = 100;
		private static readonly string _querySqlScript;
		private static readonly string _updateSqlQuery;
		private static readonly string _rtfParam = "@rtf";
      private static readonly string _idParam = "@id";

		/// <summary>
		/// Limits RTF conversion to 8 concurrent workers per batch.
		/// </summary>
		private static readonly ParallelOptions ParallelOptions = new ParallelOptions { MaxDegreeOfParallelism = 8 };

      #endregion
      #region construction and destruction

      static Upgrade()
      {
         var builder = new StringBuilder();
         builder.AppendLine("SELECT TOP({0}) p.IPropertyID, p.[ValueAsString] FROM IProperty p");
         builder.AppendLine("JOIN IPropertyType pt ON pt.IPropertyTypeID = p.PropertyTypeID");
         // In string.Format the doubled brace becomes a single one, so CHARINDEX = 1 tests that
         // the text begins with {\rtf. Rows with NULL text fail this test and never reach
         // GetRtfRecord.
         builder.AppendLine("WHERE pt.[Type] IN (0, 12) AND p.[mt_isRTFUpdated] IS NULL AND CHARINDEX('{{\\rtf', p.[ValueAsString]) = 1");
			_querySqlScript = builder.ToString();

			builder.Clear();
			// There is one statement per row. Its placeholders are filled with per-row parameter
			// names such as @rtf42 and @id42, so no values are written into the SQL text.
			builder.AppendLine("UPDATE [IProperty] SET [ValueAsStringAsPlainText] = {0}, [mt_isRTFUpdated] = 1 WHERE [IPropertyID] = {1};");
			_updateSqlQuery = builder.ToString();
		}

      #endregion
      #region public methods

      public override bool CheckPrerequisites(SqlSession sqlSession)
      {
         return true;
      }

      public override string SupportedDatabaseSchemaName { get { return "ixteVo_PL"; } }

      public override void UpgradeDatabase(SqlSession sqlSession)
      {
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
			// Reached only after every script resource was found and executed.
			ConvertIPropertyRtf(sqlSession);
			_logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, upgradeTo));        
		}

      public override long SupportedDatabaseSchemaVersion
      {
         get { return 261; }
      }

      #endregion

      #region private methods

      private void ConvertIPropertyRtf(SqlSession sqlSession)
		{
			_logger.InfoFormat("Converting IProperty.ValueAsString to plain text...");

			long lastProcessedId = 0;
			long processedRecords = 0;

			var hasMoreRecords = true;

			while (hasMoreRecords)
			{
				// Each call handles one batch. It returns false once the SELECT finds no
				// unconverted rows.
				hasMoreRecords = ConvertIPropertyRtfBatch(sqlSession, ref lastProcessedId, ref processedRecords);
			}

			_logger.InfoFormat(string.Format("Converting IProperty.ValueAsString to plain text finished... Processed items: {0}", processedRecords));

		}

		private bool ConvertIPropertyRtfBatch(SqlSession sqlSession,
			ref long lastProcessedId, ref long processedRecords)
		{
			var querySql = string.Format(_querySqlScript,
				_maxRecordsToProcess, lastProcessedId);

			var items = DatabaseActions.ExecuteSqlReaderCommand(sqlSession,
				querySql, GetRtfRecord);

			if (items.Count == 0)
			{
				return false;
			}

			lastProcessedId = items.Max(rtfText => rtfText.Id);

			// Each delegate writes only to its own record, so no locking is needed.
			// Parallel.ForEach returns after every item is converted, so all conversions finish
			// before any UPDATE runs.
			Parallel.ForEach(items, ParallelOptions, (rtfText) =>
					{
						rtfText.PlainText = ConvertRtfToPlainText(rtfText.RtfText);
			});

			UpdatePlainText(sqlSession, items);

			processedRecords += items.Count;

			// Logs only when the running total is a multiple of 1000. Batches of 1000 and 1000 log
			// at 2000, but a final batch of 350, reaching 2350, does not; the closing message in
			// ConvertIPropertyRtf reports that total.
			if (processedRecords % _maxRecordsToProcess == 0)
			{
				_logger.InfoFormat(string.Format("Converting IProperty.ValueAsString to plain text... Processed items: {0}", processedRecords));
			}

			return true;
      }

		private void UpdatePlainText(SqlSession session, List<RtfRecord> items)
		{
			// For 1000 items this gives 10 chunks of 100. For 250 it gives chunks of 100, 100 and
			// 50.
			var chunkedItems = SplitList(items, _maxRecordsToUpdate);

			foreach (var itemsList in chunkedItems)
			{
				using (var updateCmd = new SqlCommand(GenerateUpdateSqlQueryScript(itemsList),
					session.SqlConnection, session.SqlTransaction))
				{
					SetUpdateCmdParameters(updateCmd, itemsList);

					DatabaseActions.ExecuteNonQuery(updateCmd, "Entities were not updated.");
				}
			}
		}

		private string GenerateUpdateSqlQueryScript(IList<RtfRecord> itemsToUpdate)
		{
			var batch = new StringBuilder();

			foreach (var item in itemsToUpdate)
			{
				// For Id 42 this appends SET [ValueAsStringAsPlainText] = @rtf42 ... WHERE
				// [IPropertyID] = @id42, which matches the names SetUpdateCmdParameters adds.
				batch.AppendFormat(_updateSqlQuery, _rtfParam + item.Id, _idParam + item.Id);

			}

			return batch.ToString();
		}

		private void SetUpdateCmdParameters(SqlCommand sqlCommand, IList<RtfRecord> itemsToUpdate)
		{
			foreach (var item in itemsToUpdate)
			{
				// A Size of -1 declares NVARCHAR(MAX), so the parameter does not truncate long
				// plain text.
				var parameterToUpdate = new SqlParameter
				{
					ParameterName = _rtfParam + item.Id,
					SqlDbType = System.Data.SqlDbType.NVarChar,
					Size = -1,
				};

            var parameterIdToUpdate = new SqlParameter(_idParam + item.Id, item.Id);
            
            // Null, empty or whitespace-only conversions are stored as an empty string, so a
            // converted row never gets NULL plain text.
            parameterToUpdate.Value = string.IsNullOrWhiteSpace(item.PlainText) ? string.Empty :
					item.PlainText;


				sqlCommand.Parameters.Add(parameterIdToUpdate);
				sqlCommand.Parameters.Add(parameterToUpdate);
			}
		}

		private static RtfRecord GetRtfRecord(SqlDataReader record)
		{
         // The casts require IPropertyID to come back as a 64-bit integer and ValueAsString as a
         // string. Any other type throws InvalidCastException.
         return new RtfRecord
			{
				Id = (long)record["IPropertyID"],
				RtfText = (string)record["ValueAsString"]
			};
		}

		private static string ConvertRtfToPlainText(string rtfToConvert)
		{
			// Null input yields null, which SetUpdateCmdParameters later turns into an empty
			// string.
			if (rtfToConvert == null)
			{
				return null;
			}
			return RtfConverter.GetRtfAsPlainText(rtfToConvert);
		}

		private static IList<IList<TItemType>> SplitList<TItemType>(List<TItemType> sourceCollection, int chunkSize)
		{
			IList<IList<TItemType>> chunks = new List<IList<TItemType>>();

			// An empty list returns no chunks before chunkSize is validated.
			if (sourceCollection.Count == 0)
			{
				return chunks;
			}

			if (chunkSize <= 0)
			{
				throw new ArgumentException("Length of the list must be > 0.", "chunkSize");
			}

			for (int i = 0; i < sourceCollection.Count; i += chunkSize)
			{
				// Math.Min trims the last chunk: with 250 items and a size of 100, i = 200 takes
				// the remaining 50.
				chunks.Add(sourceCollection.GetRange(i, Math.Min(chunkSize, sourceCollection.Count - i)));
			}
			return chunks;
		}
		#endregion
		#region private members

		/// <summary>
		/// Resolved in UpgradeDatabase as namespace + ".SqlScripts." + this name.
		/// </summary>
		private readonly string[] _scriptFileNames = { "ixteVo_PL_261_262.sql" };

      #endregion
   }
}
