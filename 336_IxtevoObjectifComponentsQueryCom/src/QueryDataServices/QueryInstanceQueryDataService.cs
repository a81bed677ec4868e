/*
 * Serves the rows of a query instance as a JSON array for the "QueryInstance" query type. The
 * public QueryDataAsJson checks the session and entity, verifies export rights and validates
 * property names. It then runs the query without extra view data or filters and hands the
 * resulting grid to the private overload. That overload builds export settings from the variables,
 * switches the thread culture, collects master and detail columns and row data, and serializes
 * them with QueryInstanceResultToJsonConverter, restoring the culture afterwards.
 * ExportQueryToJsonFile skips querying and writes the same JSON to a file for columns and rows
 * that are already prepared.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.QueryDataServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryDataServices
{
    public class QueryInstanceQueryDataService : QueryDataServiceBase
    {
        /// <summary>
        /// One logger shared by all instances; each failure path below logs its message before
        /// throwing.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(QueryInstanceQueryDataService));

        public override string QueryType { get { return "QueryInstance"; } }

        public override object LocateQueryContextEntity(RiaSession session, string queryPath)
        {
            return QueryContextEntity<QueryInstance>(session, queryPath);
        }

        public override string QueryDataAsJson(RiaSession session, object contextEntity, Dictionary<string, object> variables)
        {
            if(session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            // Both a null entity and an entity of another type end up in this ArgumentException.
            var queryInstance = contextEntity as QueryInstance;
            if(queryInstance == null)
            {
                _logger.Error("The context entity must be QueryInstance.");
                throw new ArgumentException("The context entity must be QueryInstance.", nameof(contextEntity));
            }

            var queryService = new QueryGridService();
            // Called first, ahead of property validation and query execution.
            queryService.VerifyExportImportRights(session, queryInstance);

            // Validation runs before the query, so duplicate or reserved property names fail
            // without executing it; the English message is both logged and thrown.
            var queryPropertyValidationResult = QueryInstanceResultToJsonConverter.ValidateQueryInstanceProperties(queryInstance);
            if(queryPropertyValidationResult.StatusCode != QueryPropertyValidationStatusCode.Ok)
            {
                _logger.Error(queryPropertyValidationResult.GetErrorMessage());
                throw new Exception(queryPropertyValidationResult.GetErrorMessage());
            }

            var queryResult = queryService.Query(session, queryInstance, Enumerable.Empty<RiaFramework.RiaViewData.ViewData>(), Enumerable.Empty<RiaFramework.RiaFilter.Filter>());
            // A null result and any result of another type are both treated as a failed query.
            var queryGridViewData = queryResult as QueryGridViewData;
            if(queryGridViewData == null)
            {
                _logger.Error("Could not execute query for query instance " + queryInstance.Name + ".");
                throw new Exception("Could not execute query for query instance " + queryInstance.Name + ".");
            }

            return this.QueryDataAsJson(session, queryInstance, queryGridViewData, variables);
        }

        public void ExportQueryToJsonFile(FileInfo outputFileInfo, QueryInstance queryInstance, Dictionary<string, ReportColumnInfo> masterColumns, Dictionary<string, ReportColumnInfo> detailColumns, List<ReportRowData> rows)
        {
            var jsonSerializer = new QueryInstanceResultToJsonConverter(queryInstance, masterColumns, detailColumns, rows);
            var json = jsonSerializer.SerializeQueryResultAsJson();

            // FileMode.Create replaces an existing file; Encoding.UTF8.GetBytes writes no
            // byte-order mark.
            using (var fileStream = new FileStream(outputFileInfo.FullName, FileMode.Create))
            {
                var resultBytes = Encoding.UTF8.GetBytes(json);
                fileStream.Write(resultBytes, 0, resultBytes.Length);
            }
        }

        private string QueryDataAsJson(RiaSession session, QueryInstance queryInstance, QueryGridViewData queryGridViewData, Dictionary<string, object> variables)
        {
            var exportGridViewData = QueryInstanceExportSettingsManager.InitExportSettings(variables);
            // Created before the culture is changed, so the finally block can restore the thread
            // culture whether conversion succeeds or throws.
            var culture = new ThreadCultureInfo();
            try
            {
                ExportQueryCommon.SetCultureFromSettingsOrContextGeographicalRegion(session, queryInstance, exportGridViewData);

                Dictionary<string, ReportColumnInfo> masterColumns;
                Dictionary<string, ReportColumnInfo> detailColumns;
                Dictionary<string, ColumnViewData> columnsByKey;
                string error;

                // The error text from TryInitQueryColumns is rethrown as a plain Exception, which
                // the catch below logs.
                if(!this.TryInitQueryColumns(queryInstance, queryGridViewData, out masterColumns, out detailColumns, out columnsByKey, out error))
                {
                    throw new Exception(error);
                }

                var rows = ExportQueryUtil.GetRowData(queryGridViewData, masterColumns, detailColumns, columnsByKey, exportGridViewData);

                var converter = new QueryInstanceResultToJsonConverter(queryInstance, masterColumns, detailColumns, rows);
                return converter.SerializeQueryResultAsJson();
            }
            catch(Exception ex)
            {
                _logger.Error(ex.Message, ex);
                throw;
            }
            finally
            {
                culture.RestoreCultureInfo();
            }
        }

        /// <summary>
        /// All three out dictionaries are always non-null. They are passed empty to
        /// GetExcelColumnInfos and then checked. No master columns, or a detail query with no
        /// detail columns, returns false with a message naming the query.
        /// </summary>
        private bool TryInitQueryColumns(QueryInstance queryInstance, QueryGridViewData grid, out Dictionary<string, ReportColumnInfo> masterColumns, out Dictionary<string, ReportColumnInfo> detailColumns, out Dictionary<string, ColumnViewData> columnsByKey, out string error)
        {
            error = null;
            masterColumns = new Dictionary<string, ReportColumnInfo>();
            detailColumns = new Dictionary<string, ReportColumnInfo>();
            columnsByKey = new Dictionary<string, ColumnViewData>();

            ExportQueryCommon.GetExcelColumnInfos(grid.Columns.Items, masterColumns, detailColumns, columnsByKey);
            if(masterColumns.Count == 0)
            {
                error = "Query " + queryInstance.Name + " does not contain any columns.";
                return false;
            }

            if(queryInstance.DetailQueryInstance != null && detailColumns.Count == 0)
            {
                error = "Detail query of query " + queryInstance.Name + " does not contain any columns.";
                return false;
            }

            return true;
        }
    }
}
