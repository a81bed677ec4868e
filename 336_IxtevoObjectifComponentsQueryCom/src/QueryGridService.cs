/*
 * Serves the query grid's server-side operations: ExecuteCommand maps an operation id to querying,
 * row updates, locating a query, exporting, creating or validating a new row, or listing top-level
 * entity ids. Query is the hub of the class: it resolves the context (a Form, a QueryInstance or a
 * QueryInstanceReference) into a MasterQueryService and runs it, and LocateAndQuery, ExportQuery
 * and QueryTopLevelEntityIds all call it to obtain their QueryGridViewData. ExportQuery first
 * checks export rights. It then takes settings either from a task configuration's XML or from
 * fixed defaults plus the client's view datas, splits the grid's columns into master and detail
 * sets, and writes an Excel, Word, CSV, PDF, XML or JSON file, switching the thread culture while
 * it works. SaveEntityToCreate and ValidateAddNewRowContent share one path that builds a new
 * element from an add-new row and fills its editable columns through a fixed, ordered list of
 * property resolvers.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using log4net;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.GenericFactories;
    using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationRevisors;
    using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationValidation;
    using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
    using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
    using Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryDataServices;
    using Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService;
    using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Infrastructure for QueryGrid
    /// </summary>
    public class QueryGridService : IModelService
    {
        /// <summary>
        /// Shared logger; ExportQuery writes the message of any failed export here before
        /// rethrowing the exception.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(QueryGridService));

        /// <summary>
        /// The right handed to ExportImportRightsHelper by VerifyExportImportRights, which
        /// ExportQuery calls before it reads any configuration or runs the query.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_QUERY_EXPORT = ExportImportRights.QueryExport;

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="operationId">The command id.</param>
        /// <param name="session">Current RIA session.</param>
        /// <param name="contextEntity">Context Entity of the DialogViewData. An ITraceableObject.</param>
        /// <param name="inputViewDatas">enumeration of input viewdatas</param>
        /// <param name="filter">filter definition</param>
        /// <returns>The data for the Dialog.</returns>
        /// <exception cref="System.Exception">
        /// Thrown when <paramref name="operationId" /> is unknown.
        /// </exception>
        public ViewData ExecuteCommand(
                string operationId,
                RiaSession session,
                object contextEntity,
                IEnumerable<ViewData> inputViewDatas,
                IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // Ids are matched by exact, case-sensitive string equality. Each branch forwards all
            // four arguments unchanged, and any other id, including null, reaches the throw at the
            // end.
            if (operationId == "Query")
            {
                result = this.Query(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "Update")
            {
                result = this.Update(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "LocateAndQuery")
            {
                result = this.LocateAndQuery(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ExportQuery")
            {
                result = this.ExportQuery(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveEntityToCreate")
            {
                result = this.SaveEntityToCreate(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ValidateAddNewRowContent")
            {
                result = this.ValidateAddNewRowContent(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryTopLevelEntityIds")
            {
                result = this.QueryTopLevelEntityIds(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Executes QueryInstance with General IDColumn.
        /// </summary>
        /// <param name="session">Current ria session.</param>
        /// <param name="contextQueryInstance">QueryInstance context.</param>
        /// <returns>The entity ids.</returns>
        public static IEnumerable<long> ExecuteQueryWithIdColumnsOnly(
                RiaSession session,
                QueryInstance contextQueryInstance)
        {
            // A null instance is rejected here, before a MasterQueryService is built around it.
            if (contextQueryInstance == null)
            {
                throw new ArgumentNullException("contextQueryInstance");
            }

            // An empty filter list is passed, so the ids come from the query instance with no
            // extra client filters applied.
            var queryService = new MasterQueryService(session, contextQueryInstance, new List<Filter>());
            return queryService.ExecuteQueryWithIdColumnsOnly();
        }

        /// <summary>
        /// Executes a given QueryInstance and retrieves the QueryGrid. The Query-Service
        /// may handle multilevel queries. It identifies the QueryType of the given query and choses
        /// the appropriate MasterQueryService.
        /// </summary>
        /// <param name="session">Current ria session.</param>
        /// <param name="contextEntity">Context Entity of the DialogViewData, Must be a DataContractProxy.</param>
        /// <param name="inputViewDatas">enumeration of input viewdatas</param>
        /// <param name="filter">filter definition</param>
        /// <returns>The configured QueryGrid.</returns>
        public ViewData Query(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            // The input is inspected only when there is exactly one; its runtime type decides
            // whether either variable is set. With zero inputs or several, both stay null, no
            // entity-id redirection happens and the full grid is returned.
            var queryGridViewDataWithEntityId = inputViewDatas.Count() == 1 ? inputViewDatas.First() as QueryGridViewData : null;
            var rowViewData = inputViewDatas.Count() == 1 ? inputViewDatas.First() as RowViewData : null;

            if (queryGridViewDataWithEntityId != null)
            {
                // QueryFormId takes precedence over EntityId. Either way the context is reloaded
                // through EntityService as a Form, replacing whatever context entity the caller
                // passed.
                if (queryGridViewDataWithEntityId.QueryFormId != null)
                {
                    contextEntity = EntityService.QueryEntity(session, queryGridViewDataWithEntityId.QueryFormId);
                }
                else if (queryGridViewDataWithEntityId.EntityId != null)
                {
                    // An EntityId is followed only when its type id equals the full CLR name of
                    // Form; any other entity type leaves the context untouched.
                    if (queryGridViewDataWithEntityId.EntityId.EntityTypeId == typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Form).FullName)
                    {
                        contextEntity = EntityService.QueryEntity(session, queryGridViewDataWithEntityId.EntityId);
                    }
                }
            }

            // A Form is unwrapped to its ContextQueryInstance. contextQueryForm is kept so the
            // form's id can be stamped on the result after the query has run.
            var contextQueryForm = contextEntity as Ixtevo.Objectif.Components.EntityComponent.Entities.Form;
            if (contextQueryForm != null)
            {
                contextEntity = contextQueryForm.ContextQueryInstance;
            }

            MasterQueryService queryService;
            // Only QueryInstance and QueryInstanceReference can be executed. In both cases the row
            // view data, when present, is handed to MasterQueryService together with the filters.
            if (contextEntity is QueryInstance)
            {
                queryService = new MasterQueryService(session, (QueryInstance)contextEntity, rowViewData, filter);
            }
            else if (contextEntity is QueryInstanceReference)
            {
                queryService = new MasterQueryService(session, (QueryInstanceReference)contextEntity, rowViewData, filter);
            }
            else
            {
                // The exception message carries the runtime type name of the unsupported context.
                throw new Exception($"_MESSAGE_|QueryServices_Exceptions_ContextTypeNotSupported|{contextEntity.GetType().Name}");
            }

            QueryGridViewData queryGridViewData = queryService.ExecuteQuery();

            // The requesting grid's InstanceId is copied onto the fresh result, so the reply
            // carries the same InstanceId as the request.
            if (queryGridViewDataWithEntityId != null)
            {
                queryGridViewData.InstanceId = queryGridViewDataWithEntityId.InstanceId;
            }

            if (contextQueryForm != null)
            {
                // Set only when the context came from a Form, so a later request can send
                // QueryFormId back and be resolved again through the Form branch above.
                queryGridViewData.QueryFormId = contextQueryForm.GetEntityId(session);
            }

            // In single-row mode the caller receives a RowViewData instead of a grid. The result
            // is null when the query yields no rows, or when the first row's entity differs from
            // the requested one with versions ignored. For example, a request for entity 42 whose
            // query returns entity 57 first yields null.
            if (rowViewData != null)
            {
                var firstRow = queryGridViewData.Rows.Items.FirstOrDefault();
                if (firstRow == null)
                {
                    return null;
                }

                // The grid's filter is copied onto the row because the grid itself is discarded
                // and only the row is returned.
                firstRow.Filter = queryGridViewData.Filter;

                if (!firstRow.EntityId.EqualsIgnoreVersion(rowViewData.EntityId))
                {
                    return null;
                }

                return firstRow;
            }

            return queryGridViewData;
        }

        /// <summary>
        /// Save changes made on QueryGrid.
        /// </summary>
        /// <param name="session">Current ria session.</param>
        /// <param name="contextEntity">Context Entity of the DialogViewData, Must be a DataContractProxy.</param>
        /// <param name="inputViewDatas">enumeration of input viewdatas</param>
        /// <param name="filter">filter definition</param>
        /// <returns>A revised QueryGridViewData.</returns>
        public ViewData Update(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Unlike Query, this method does not unwrap Forms or references, so the context must
            // already be a QueryInstance. Only the first input view data is considered, and it
            // must be a RowViewData.
            var queryInstance = contextEntity as QueryInstance;
            var rowData = inputViewDatas.FirstOrDefault() as RowViewData;

            if (queryInstance == null)
            {
                throw new ArgumentException("ContextEntity must not be null and of type QueryInstance.");
            }

            if (rowData == null)
            {
                throw new Exception("No row found to update.");
            }

            // RowUpdateService performs the write. Null is returned, so this call sends no revised
            // grid back to the client.
            RowUpdateService.Update(session, queryInstance, rowData);
            return null;
        }

        /// <summary>
        /// Entity search in wrapper queries.
        /// </summary>
        /// <param name="session">Current RIA server session.</param>
        /// <param name="contextEntity">Context Entity of the DialogViewData, Must be a DataContractProxy.</param>
        /// <param name="inputViewDatas">enumeration of input viewdatas</param>
        /// <param name="filter">filter definition</param>
        /// <returns>Built query grid.</returns>
        public ViewData LocateAndQuery(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ElementLocatorViewData currentQuery = null;

            // Only the first input is checked for an ElementLocatorViewData. If it is one, the
            // QueryInstance located from it replaces the incoming context entity.
            if (inputViewDatas.Any())
            {
                currentQuery = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
            }

            if (currentQuery != null)
            {
                contextEntity = LocateElementsServices.QueryEntity<QueryInstance>(session, currentQuery);
            }

            // A locator that finds nothing, or no locator together with a null context, yields
            // null rather than an exception.
            if (contextEntity == null)
            {
                return null;
            }

            // The same input view datas are passed on, so Query may still treat a single one of
            // them as a grid or row request.
            return this.Query(session, contextEntity, inputViewDatas, filter);
        }

        /// <summary>
        /// Exporting QueryGrid View Datas as an Excel File.
        /// </summary>
        /// <param name="session">Current RIA server session.</param>
        /// <param name="contextEntity">Context Entity of the DialogViewData, Must be a DataContractProxy.</param>
        /// <param name="inputViewDatas">enumeration of input viewdatas</param>
        /// <param name="filter">filter definition</param>
        /// <returns>QueryGridViewData.</returns>
        public ViewData ExportQuery(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // configuration values
            bool overwriteFile = false;
            // Every setting below is assigned in both branches of the context check, so all of
            // them are definitely set before the format switch uses them.
            string filePath;
            string csvSeperator;
            bool calculateExcelColumnWidthFromContent;
            int minimumColumnWidth;
            Color? headerFontColor;
            Color? headerRowColor;
            Color? borderColor;
            Color? fontColor;
            bool exportDataToTempFile;

            ExportFormatKind exportFormatKind;

            // Rights are checked against the raw context first, before any configuration is read,
            // any query is run or any file is touched.
            this.VerifyExportImportRights(session, contextEntity);

            QueryInstance queryInstance;
            ExportGridViewData exportSettings = null;

            // There are two modes. A task configuration supplies its format, target path and
            // styling from XML and writes a file named after the grid. Any other context uses
            // fixed defaults, writes a uniquely named file to the temp directory and returns a
            // description of it.
            var objectifTaskConfiguration = contextEntity as ObjectifTaskConfiguration;
            if (objectifTaskConfiguration != null)
            {
                // Task-driven exports leave the file on disk and return no file description.
                exportDataToTempFile = false;

                if (objectifTaskConfiguration.ContextElement == null)
                {
                    throw new ArgumentException("Error in ExportQuery: no contextElement found");
                }

                string formatKind;
                // The format, target and style settings all come from the task's extended XML; a
                // false return aborts the export with an exception.
                if (!ExportQueryCommon.GetConfiguration(
                                                        objectifTaskConfiguration.ExtendedTaskConfigurationAsXml,
                                                        out formatKind,
                                                        out filePath,
                                                        out overwriteFile,
                                                        out minimumColumnWidth,
                                                        out calculateExcelColumnWidthFromContent,
                                                        out csvSeperator,
                                                        out headerFontColor,
                                                        out headerRowColor,
                                                        out borderColor,
                                                        out fontColor,
                                                        false))
                {
                    throw new Exception("Error in ExportQuery: can't read configuration");
                }

                // The format name is matched against ExportFormatKind case-insensitively, so "pdf"
                // and "Pdf" both parse. An empty format, an empty path or an unknown name is
                // rejected.
                if (string.IsNullOrEmpty(formatKind) || string.IsNullOrEmpty(filePath)
                    || !Enum.TryParse<ExportFormatKind>(formatKind, true, out exportFormatKind))
                {
                    throw new Exception("Error in ExportQuery: invalid configuration");
                }

                // The literal %temp% in any letter case becomes the process temp directory; any
                // other path is used exactly as configured.
                if (filePath.ToLower() == "%temp%")
                {
                    filePath = Path.GetTempPath();
                }

                // A context element that is not a QueryInstance becomes null here and is rejected
                // by the check after the branch.
                queryInstance = objectifTaskConfiguration.ContextElement as QueryInstance;
            }
            else
            {
                // Interactive export defaults: Excel format, overwrite on, a minimum column width
                // of 150, no width calculation from content, and fixed header, header-row, border
                // and font colours parsed from hex strings by ColorConverter.
                exportDataToTempFile = true;
                minimumColumnWidth = 150;
                overwriteFile = true;
                filePath = Path.GetTempPath();
                calculateExcelColumnWidthFromContent = false;
                csvSeperator = null;
                headerFontColor = (Color?)new ColorConverter().ConvertFromString("#666666");
                headerRowColor = (Color?)new ColorConverter().ConvertFromString("#f2f2f2");
                borderColor = (Color?)new ColorConverter().ConvertFromString("#cccccc");
                fontColor = (Color?)new ColorConverter().ConvertFromString("#000000");
                exportFormatKind = ExportFormatKind.Excel;

                // A exportSettings is only available when we export from QC directly and not within an ObjectifTaskConfiguration.
                if (inputViewDatas != null)
                {
                    // The first ExportGridViewData sent by the client overrides the format. It is
                    // also passed on later for the culture choice and for building row data.
                    exportSettings = inputViewDatas.OfType<ExportGridViewData>().FirstOrDefault();
                    if (exportSettings != null)
                    {
                        exportFormatKind = exportSettings.ExportMode;
                    }
                }

                // A separator chosen in the dialog overrides the null default; if none is given,
                // the CSV branch falls back to a comma.
                var selectCSVSeparatorDialogData = inputViewDatas.OfType<SelectCSVSeparatorDialogData>().FirstOrDefault();
                if (selectCSVSeparatorDialogData != null)
                {
                    csvSeperator = selectCSVSeparatorDialogData.SelectedSeparator;
                }

                queryInstance = contextEntity as QueryInstance;
            }

            if (queryInstance == null)
            {
                throw new Exception("Error in ExportQuery: invalid contextElement");
            }

            // JSON export validates the query instance's properties before the query is run, so an
            // unsupported instance fails without being executed; the localized message becomes the
            // exception text.
            if (exportFormatKind == ExportFormatKind.Json)
            {
                // Validate QueryInstance.
                QueryPropertyValidationResult validateQueryResult =
                                QueryInstanceResultToJsonConverter.ValidateQueryInstanceProperties(queryInstance);
                if (validateQueryResult.StatusCode != QueryPropertyValidationStatusCode.Ok)
                {
                    throw new Exception(validateQueryResult.GetLocalizedErrorMessage());
                }
            }

            // Query is called with no input view datas, so the result is the full grid and never a
            // single row; the caller's filter still applies.
            QueryGridViewData queryGridViewData = this.Query(session, queryInstance, Enumerable.Empty<ViewData>(), filter)
                as QueryGridViewData;

            if (queryGridViewData == null)
            {
                throw new Exception("Error in ExportQuery: can't query data for export");
            }

            // The default font for the query's context is handed to the Excel, Word, CSV and PDF
            // writers.
            var font = DefaultFontService.GetDefaultFontForContext(session, queryInstance);

            string file;
            // Task exports name the file after the grid, with each character that is invalid in
            // file names replaced by an underscore, so "Open/Closed" becomes "Open_Closed".
            // Interactive exports use a 32-hex-digit GUID, so concurrent exports do not share a
            // name.
            if (!exportDataToTempFile)
            {
                file = queryGridViewData.Name;
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    file = file.Replace(c, '_');
                }
            }
            else
            {
                file = Guid.NewGuid().ToString("N");
            }

            // Paired with RestoreCultureInfo in the finally block, so the culture set below does
            // not outlive this call, even when the export throws.
            var threadCultureInfo = new ThreadCultureInfo();

            try
            {
                // The culture is set before any row data is built, so culture-dependent formatting
                // in the following steps uses it.
                ExportQueryCommon.SetCultureFromSettingsOrContextGeographicalRegion(session, queryInstance, exportSettings);

                // GetExcelColumnInfos fills these from the grid columns: master and detail column
                // infos keyed by column key, plus masterColumnsLocks, which is passed on to
                // GetRowData.
                Dictionary<string, ReportColumnInfo> masterColumns = new Dictionary<string, ReportColumnInfo>();
                Dictionary<string, ReportColumnInfo> detailColumns = new Dictionary<string, ReportColumnInfo>();

                Dictionary<string, ColumnViewData> masterColumnsLocks = new Dictionary<string, ColumnViewData>();

                ExportQueryCommon.GetExcelColumnInfos(queryGridViewData.Columns.Items, masterColumns, detailColumns, masterColumnsLocks);

                if (!masterColumns.Any())
                {
                    // when there are no masterColumns, there is no pivot material, no sense having details
                    return new ResultViewData { StringResult = "QueryGridService_ErrorMessage_NoMasterColumns" };
                }

                // A query that has a detail query must contribute at least one detail column. Both
                // of these checks return a message key in a ResultViewData instead of throwing.
                if (queryInstance.DetailQueryInstance != null && !detailColumns.Any())
                {
                    return new ResultViewData { StringResult = "QueryGridService_ErrorMessage_NoDetailColumns" };
                }

                // JSON always asks for strongly typed values and creates export settings when the
                // client sent none; the other formats use the client's settings, or null.
                if (exportFormatKind == ExportFormatKind.Json)
                {
                    if (exportSettings == null)
                    {
                        exportSettings = new ExportGridViewData();
                    }

                    exportSettings.ReturnStronglyTypedValues = true;
                }

                // Rows are built once and shared by whichever writer the switch picks.
                var rowData = ExportQueryUtil.GetRowData(queryGridViewData, masterColumns, detailColumns, masterColumnsLocks, exportSettings);

                FileInfo outputFileInfo;
                // Each case builds the path as folder, file name and extension, and returns null
                // without writing when that file exists and overwriting is off; otherwise
                // FileMode.Create truncates any existing file. Excel and CSV share
                // ExcelReportGenerator, Word and PDF share WordReportGenerator, and the extension
                // argument tells the generator which output to produce.
                switch (exportFormatKind)
                {
                    case ExportFormatKind.Excel:
                        outputFileInfo = new FileInfo(Path.Combine(filePath, file) + ".xlsx");
                        if (outputFileInfo.Exists && !overwriteFile)
                        {
                            return null;
                        }

                        using (FileStream fs = new FileStream(outputFileInfo.FullName, FileMode.Create))
                        {
                            var excelGenerator = new ExcelReportGenerator(minimumColumnWidth, calculateExcelColumnWidthFromContent, headerFontColor, headerRowColor, borderColor, fontColor);
                            excelGenerator.Export(masterColumns, detailColumns, rowData, fs, font.FontFamily, font.FontSize);
                        }

                        break;
                    case ExportFormatKind.Word:
                        outputFileInfo = new FileInfo(Path.Combine(filePath, file) + ".docx");
                        if (outputFileInfo.Exists && !overwriteFile)
                        {
                            return null;
                        }

                        using (FileStream fs = new FileStream(outputFileInfo.FullName, FileMode.Create))
                        {
                            var wordGenerator = new WordReportGenerator(minimumColumnWidth, calculateExcelColumnWidthFromContent, headerFontColor, headerRowColor, borderColor, fontColor);
                            wordGenerator.Export(masterColumns, detailColumns, rowData, fs, font.FontFamily, font.FontSize, ".docx");
                        }

                        break;
                    case ExportFormatKind.Csv:
                        outputFileInfo = new FileInfo(Path.Combine(filePath, file) + ".csv");
                        if (outputFileInfo.Exists && !overwriteFile)
                        {
                            return null;
                        }

                        // An empty separator, whether from the configuration or from the dialog,
                        // falls back to a comma.
                        if (string.IsNullOrEmpty(csvSeperator))
                        {
                            csvSeperator = ",";
                        }

                        using (FileStream fs = new FileStream(outputFileInfo.FullName, FileMode.Create))
                        {
                            var csvGenerator = new ExcelReportGenerator(minimumColumnWidth, calculateExcelColumnWidthFromContent, headerFontColor, headerRowColor, borderColor, fontColor);
                            csvGenerator.Export(masterColumns, detailColumns, rowData, fs, font.FontFamily, font.FontSize, ".csv", csvSeperator);
                        }

                        break;
                    case ExportFormatKind.Pdf:
                        outputFileInfo = new FileInfo(Path.Combine(filePath, file) + ".pdf");
                        if (outputFileInfo.Exists && !overwriteFile)
                        {
                            return null;
                        }

                        using (FileStream fs = new FileStream(outputFileInfo.FullName, FileMode.Create))
                        {
                            var pdfGenerator = new WordReportGenerator(minimumColumnWidth, calculateExcelColumnWidthFromContent, headerFontColor, headerRowColor, borderColor, fontColor);
                            pdfGenerator.Export(masterColumns, detailColumns, rowData, fs, font.FontFamily, font.FontSize, ".pdf");
                        }

                        break;
                    case ExportFormatKind.Xml:
                        outputFileInfo = new FileInfo(Path.Combine(filePath, file) + ".xml");
                        if (outputFileInfo.Exists && !overwriteFile)
                        {
                            return null;
                        }

                        // The calculateExcelColumnWidthFromContent value is passed as ExportXml's
                        // ignoreRtf flag, so RTF text is flattened to plain text only when that
                        // setting is true.
                        using (FileStream fs = new FileStream(outputFileInfo.FullName, FileMode.Create))
                        {
                            this.ExportXml(session, queryInstance, fs, masterColumns, detailColumns, rowData, calculateExcelColumnWidthFromContent);
                        }

                        break;
                    case ExportFormatKind.Json:
                        outputFileInfo = new FileInfo(Path.Combine(filePath, file) + ".json");
                        if (outputFileInfo.Exists && !overwriteFile)
                        {
                            return null;
                        }

                        // The JSON writer receives the FileInfo itself, so no stream is opened in
                        // this method.
                        var queryInstanceQueryDataService = new QueryInstanceQueryDataService();
                        queryInstanceQueryDataService.ExportQueryToJsonFile(outputFileInfo, queryInstance, masterColumns, detailColumns, rowData);
                        break;
                    default:
                        throw new Exception("Error in ExportQuery: unknown Exportformat: " + System.Enum.GetName(typeof(ExportFormatKind), exportFormatKind));
                }

                // Only interactive exports return a description. Refresh is needed because
                // FileInfo caches Exists and Length from its creation, which happened before the
                // file was written.
                if (exportDataToTempFile)
                {
                    outputFileInfo.Refresh();
                    if (outputFileInfo.Exists)
                    {
                        return new FileInfoViewData
                        {
                            FilePath = outputFileInfo.FullName,
                            Name = outputFileInfo.Name,
                            FileSizeInBytes = outputFileInfo.Length
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the bare throw then rethrows the original exception
                // with its stack trace intact.
                _logger.Error(ex.Message);
                throw;
            }
            finally
            {
                threadCultureInfo.RestoreCultureInfo();
            }

            // Reached by task-driven exports, and by interactive exports whose file does not exist
            // after writing.
            return null;
        }

        /// <summary>
        /// Export query grid data as xml file.
        /// </summary>
        /// <param name="session">Current RIA server session.</param>
        /// <param name="queryInstance">Context QueryInstance.</param>
        /// <param name="outputFileStream">FileStream of xml file.</param>
        /// <param name="masterColumns">Dictionary of master columns.</param>
        /// <param name="detailColumns">Dictionary of detail columns.</param>
        /// <param name="rows">Collection of rows.</param>
        /// <param name="ignoreRtf">Flag to ignore RTF columns.</param>
        public void ExportXml(RiaSession session, QueryInstance queryInstance, Stream outputFileStream, Dictionary<string, ReportColumnInfo> masterColumns, Dictionary<string, ReportColumnInfo> detailColumns, List<ReportRowData> rows, bool ignoreRtf)
        {
            // UTF-8 with tab indentation. CloseOutput keeps its default of false, so disposing the
            // writer leaves the stream open for the caller to close.
            var xmlSettings = new XmlWriterSettings
            {
                Indent = true,
                Encoding = System.Text.Encoding.UTF8,
                IndentChars = "\t",
            };

            using (XmlWriter xmlWriter = XmlWriter.Create(outputFileStream, xmlSettings))
            {
                xmlWriter.WriteStartDocument();
                // The root element is named after the query's stereotype, reduced to XML name
                // characters, and carries the query name as an attribute.
                xmlWriter.WriteStartElement(this.ValidateElementName(queryInstance.StereoType.Name)); // root node name
                xmlWriter.WriteAttributeString("Name", queryInstance.Name);

                // Master row elements are named after the query type's context stereotype,
                // otherwise after the global stereotype found by its full type name, and otherwise
                // "Entity".
                var masterElementName = "Entity";
                if (queryInstance.QueryType.ContextStereoType != null)
                {
                    masterElementName = queryInstance.QueryType.ContextStereoType.Name;
                }
                else if (queryInstance.QueryType.ContextElementFullName != null)
                {
                    masterElementName = session.GetGlobalStereoTypeByFullTypeName(queryInstance.QueryType.ContextElementFullName)?.Name;
                }

                foreach (var masterRowData in rows)
                {
                    var nvc = masterRowData.Data;
                    // Rows whose data is null or empty are skipped entirely, together with their
                    // details.
                    if (nvc != null && nvc.Any())
                    {
                        xmlWriter.WriteStartElement(this.ValidateElementName(masterElementName));
                        this.WriteXmlElementString(nvc, masterColumns, xmlWriter, ignoreRtf);

                        List<Dictionary<string, object>> detailRowDataList = masterRowData.DetailData;
                        if (detailRowDataList != null && detailRowDataList.Any())
                        {
                            this.XmlWriteDetailColumns(session, queryInstance, xmlWriter, detailRowDataList, detailColumns, ignoreRtf);
                        }

                        xmlWriter.WriteEndElement(); // close entity node
                    }
                }

                // WriteEndDocument closes any elements that are still open before the writer
                // itself is closed.
                xmlWriter.WriteEndDocument();
                xmlWriter.Close();
            }
        }

        /// <summary>
        /// Writes a single Details element with one child per non-null detail dictionary. The
        /// children are named from the detail query's type in the same way as master rows, falling
        /// back to "EntityDetail". Nothing is written when there is no detail query or when every
        /// entry is null.
        /// </summary>
        private void XmlWriteDetailColumns(RiaSession session, QueryInstance queryInstance, XmlWriter xmlWriter, List<Dictionary<string, object>> detailRowDataList, Dictionary<string, ReportColumnInfo> detailColumns, bool ignoreRtf)
        {
            var detailRowData = detailRowDataList.Where(dic => dic != null);
            if (queryInstance.DetailQueryInstance != null && detailRowData.Any())
            {
                var detailElementName = "EntityDetail";
                if (queryInstance.DetailQueryInstance.QueryType.ContextStereoType != null)
                {
                    detailElementName = queryInstance.DetailQueryInstance.QueryType.ContextStereoType.Name;
                }
                else if (queryInstance.DetailQueryInstance.QueryType.ContextElementFullName != null)
                {
                    detailElementName = session.GetGlobalStereoTypeByFullTypeName(queryInstance.DetailQueryInstance.QueryType.ContextElementFullName)?.Name;
                }

                xmlWriter.WriteStartElement("Details");
                foreach (var rowData in detailRowData)
                {
                    xmlWriter.WriteStartElement(this.ValidateElementName(detailElementName));
                    this.WriteXmlElementString(rowData, detailColumns, xmlWriter, ignoreRtf);
                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one child element per column, in the dictionary's enumeration order, named after
        /// the column's display name reduced to XML name characters and holding the row's value as
        /// text. Columns with a null key or info, a blank display name, or a name that reduces to
        /// nothing are skipped. A column missing from the row produces an empty element.
        /// </summary>
        private void WriteXmlElementString(Dictionary<string, object> rowData, Dictionary<string, ReportColumnInfo> masterColumns, XmlWriter xmlWriter, bool ignoreRtf)
        {
            foreach (KeyValuePair<string, ReportColumnInfo> pair in masterColumns)
            {
                var columnKey = pair.Key;
                var masterColumnInfo = pair.Value;

                if (columnKey == null || masterColumnInfo == null)
                {
                    continue;
                }

                var masterColumnInfoDisplayName = masterColumnInfo.DisplayName;
                if (string.IsNullOrWhiteSpace(masterColumnInfoDisplayName))
                {
                    continue;
                }

                object rowValue;
                if (!rowData.TryGetValue(columnKey, out rowValue))
                {
                    rowValue = string.Empty;
                }

                var xmlElementName = this.ValidateElementName(masterColumnInfoDisplayName);
                var xmlElementString = this.ConvertRowValueToString(rowValue, ignoreRtf);

                if (!string.IsNullOrWhiteSpace(xmlElementName))
                {
                    xmlWriter.WriteElementString(xmlElementName, xmlElementString);
                }
            }
        }

        /// <summary>
        /// Keeps only the characters XmlConvert accepts as NCName characters, dropping spaces,
        /// colons and most punctuation; for example "Due Date (UTC)" becomes "DueDateUTC".
        /// </summary>
        private string ValidateElementName(string content)
        {
            return new string(content.Where(ch => XmlConvert.IsNCNameChar(ch)).ToArray());
        }

        /// <summary>
        /// Turns a cell value into element text. A null or blank value gives an empty string. Text
        /// starting with an RTF header is flattened to plain text with CRLFs removed when ignoreRtf
        /// is set. A ReportStateData yields its StateText in place of its ToString result.
        /// </summary>
        private string ConvertRowValueToString(object rowValue, bool ignoreRtf)
        {
            var returnValue = rowValue?.ToString();

            if (string.IsNullOrWhiteSpace(returnValue))
            {
                return string.Empty;
            }

            if (returnValue.StartsWith("{\\rtf") & ignoreRtf)
            {
                returnValue = RtfConverter.ConvertToPlainText(returnValue).Replace("\r\n", string.Empty);
            }

            if (rowValue.GetType() == typeof(ReportStateData))
            {
                returnValue = ((ReportStateData)rowValue).StateText;
            }

            return returnValue;
        }

        /// <summary>
        /// Save the entity to create from new row.
        /// </summary>
        /// <param name="session">Current RIA server session.</param>
        /// <param name="contextEntity">Context Entity of the DialogViewData, must be queryinstance - context is only supported in query-grid.</param>
        /// <param name="inputViewDatas">input queryGridViewData with the new row.</param>
        /// <param name="filter">filter definition</param>
        /// <returns>ResultViewData.</returns>
        public ViewData SaveEntityToCreate(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var queryInstance = contextEntity as QueryInstance;
            if (queryInstance == null)
            {
                throw new Exception("contextEntity must be queryInstance");
            }

            // The grid supplies the column definitions and the row supplies the values. Both must
            // be among the inputs, and the first of each type is used.
            var queryGridView = inputViewDatas.OfType<QueryGridViewData>().FirstOrDefault();
            if (queryGridView == null)
            {
                throw new Exception("inputViewData must be QueryGridViewData");
            }

            var entityToCreateRow = inputViewDatas.OfType<RowViewData>().FirstOrDefault();
            if (entityToCreateRow == null)
            {
                throw new Exception("there is no entityToCreateRow defined");
            }

            // Builds and fills the entity without persisting it. A non-empty validation message is
            // thrown as the exception text.
            var entityToCreate = CreateNewInstanceFromAddNewRow(session, queryInstance, queryGridView, entityToCreateRow);

            var validationMessage = PostDeserializationValidationService.Validate(session, entityToCreate);
            if (!string.IsNullOrEmpty(validationMessage))
            {
                throw new Exception(validationMessage);
            }

            // Revisors run only after validation passes and before SaveOrUpdate, so the revised
            // values are the ones stored; null is returned on success.
            PostDeserializationRevisorService.Revise(session, entityToCreate);
            session.SaveOrUpdate(entityToCreate);

            return null;
        }

        /// <summary>
        /// Instantiates the query's ToCreateEntityType and unwraps an IDomainEntityWrapper to reach
        /// its IElement. It then sets the stereotype and owner from the query instance's create
        /// settings and fills the properties. The object returned is the created instance itself,
        /// which is the wrapper when there is one, so resolvers and later validation work on that
        /// object.
        /// </summary>
        private static object CreateNewInstanceFromAddNewRow(RiaSession session, QueryInstance queryInstance, QueryGridViewData queryGridView, RowViewData entityToCreateRow)
        {
            var entityToCreate = GenericFactoryService.CreateInstanceOfType(session, queryInstance.ToCreateEntityType);
            if (entityToCreate == null)
            {
                throw new Exception("queryInstance has invalid toCreateEntityType");
            }

            IElement element = entityToCreate as IElement;

            IDomainEntityWrapper wrapper = entityToCreate as IDomainEntityWrapper;
            if (wrapper != null)
            {
                element = wrapper.GetInstance() as IElement;
            }

            if (element == null)
            {
                throw new Exception("invalid type of entityToCreate");
            }

            // Stereotype and owner are set on the unwrapped element before any column value is
            // resolved.
            element.StereoType = session.GetContextOrGlobalStereoType(queryInstance.ToCreateEntityStereotype, session.GetContext(queryInstance));
            element.Owner = queryInstance.ToCreateEntityTarget;

            ResolvePropertiesFromAddNewRow(session, queryInstance, queryGridView, entityToCreateRow, entityToCreate);
            return entityToCreate;
        }

        /// <summary>
        /// For each editable grid column, finds the query property whose UUID string equals the
        /// column key. If the row holds a value for that key, the value is written through the
        /// first resolver that accepts the property name. Read-only columns and columns without a
        /// matching property are ignored.
        /// </summary>
        private static void ResolvePropertiesFromAddNewRow(RiaSession session, QueryInstance queryInstance, QueryGridViewData queryGridView, RowViewData entityToCreateRow, object newInstance)
        {
            foreach (var column in queryGridView.Columns.Items)
            {
                if (!column.ReadOnly)
                {
                    // get Column
                    MasterQueryService mqService = new MasterQueryService(session, queryInstance);
                    var metaProperty = mqService.GetPropertyInfos().FirstOrDefault(p => p.QueryPropertyUuid.ToString() == column.Key);

                    if (metaProperty != null && entityToCreateRow.Values.TryGetValue(column.Key, out object rowValue))
                    {
                        // Handle type enum on input
                        if (column.PropertyTypeKind == PropertyTypeKind.Enum)
                        {
                            // retrieve value from enumvalue
                            if (rowValue == null)
                            {
                                continue;
                            }

                            // Enum cells arrive as numeric ids; for example "3" with EnumValues
                            // {3: "Open"} becomes "Open". An id missing from EnumValues keeps the
                            // raw value, and long.Parse throws on text that is not a number.
                            if (column.EnumValues.TryGetValue(
                                                                long.Parse(rowValue.ToString()),
                                                                out string enumText))
                            {
                                rowValue = enumText;
                            }
                        }

                        // Important! Date is a structure not a strong type.
                        if ((column.PropertyTypeKind != PropertyTypeKind.Date && column.PropertyTypeKind != PropertyTypeKind.DateTime) || rowValue != null)
                        {
                            var propertyName = metaProperty.PropertyName;
                            // A fresh resolver array is built for each property. Its order (class,
                            // wrapper class, user-defined, artifact) decides which resolver wins
                            // when several can resolve the same name.
                            var propertyResolver = GetAvailablePropertyResolver(session)?.FirstOrDefault(pr => pr.CanResolveProperty(newInstance, propertyName));

                            if (propertyResolver != null)
                            {
                                // User-defined properties are never set to null; every other
                                // resolver may receive a null value.
                                if (!(propertyResolver is UserDefinedPropertyResolver)
                                    || rowValue != null)
                                {
                                    propertyResolver.SetPropertyValue(newInstance, propertyName, rowValue);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new array on each call; the order matters because callers take the first
        /// resolver that can resolve a given property.
        /// </summary>
        private static IPropertyResolver[] GetAvailablePropertyResolver(RiaSession session)
        {
            return new IPropertyResolver[]
            {
                new ClassPropertyResolver(),
                new WrapperInstanceClassPropertyResolver(),
                new UserDefinedPropertyResolver(session),
                new ArtifactPropertyResolver(session),
            };
        }

        /// <summary>
        /// Validates the content of a new row (RowViewData).
        /// </summary>
        /// <param name="session">Current RIA server session.</param>
        /// <param name="contextEntity">Context Entity of the DialogViewData, must be queryinstance - context is only supported in query-grid.</param>
        /// <param name="inputViewDatas">input queryGridViewData with the new row.</param>
        /// <param name="filter">filter definition</param>
        /// <returns>ResultViewData.</returns>
        public ViewData ValidateAddNewRowContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Performs the same input checks and entity construction as SaveEntityToCreate but
            // neither revises nor saves. The built entity is discarded, and a null result means
            // the row passed validation.
            var queryInstance = contextEntity as QueryInstance;
            if (queryInstance == null)
            {
                throw new Exception("contextEntity must be queryInstance");
            }

            var queryGridView = inputViewDatas.OfType<QueryGridViewData>().FirstOrDefault();
            if (queryGridView == null)
            {
                throw new Exception("inputViewData must be QueryGridViewData");
            }

            var entityToCreateRow = inputViewDatas.OfType<RowViewData>().FirstOrDefault();
            if (entityToCreateRow == null)
            {
                throw new Exception("there is no entityToCreateRow defined");
            }

            var entityToCreate = CreateNewInstanceFromAddNewRow(session, queryInstance, queryGridView, entityToCreateRow);

            var validationMessage = PostDeserializationValidationService.Validate(session, entityToCreate);
            if (!string.IsNullOrEmpty(validationMessage))
            {
                throw new Exception(validationMessage);
            }

            return null;
        }

        /// <summary>
        /// This method returns a Result with a list of EntityIds which builds a QueryGrid based on top level entities.
        /// </summary>
        /// <param name="session">Riasession.</param>
        /// <param name="contextEntity">context of query grid.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>The EntityIds based on top level entity.</returns>
        public ViewData QueryTopLevelEntityIds(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            // Query is called with no inputs and no filters, so the caller's input view datas and
            // filter are ignored and every row of the context's query is listed.
            var queryGridView = this.Query(session, contextEntity, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as QueryGridViewData;
            if (queryGridView == null)
            {
                throw new Exception($"_MESSAGE_|QueryServices_Exceptions_ContextTypeNotSupported|{contextEntity.GetType().Name}");
            }

            // Each row's EntityId.Id is added to StringListResult, one entry per row, in row
            // order.
            return new ResultViewData { StringListResult = queryGridView.Rows.Items.Select(r => r.EntityId.Id).ToList() };
        }

        /// <summary>
        /// Passes the QueryExport right to ExportImportRightsHelper for the given context;
        /// ExportQuery calls this before doing any other work.
        /// </summary>
        public void VerifyExportImportRights(RiaSession session, object contextEntity)
        {
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_QUERY_EXPORT);
        }
    }
}
