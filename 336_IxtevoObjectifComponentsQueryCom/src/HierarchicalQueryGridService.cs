/*
 * Serves a hierarchical query grid to clients through a string-keyed command dispatch. It covers
 * grid and subtree loading, row updates, file export, listing row entity ids, and reading or
 * writing RTF cell values. Query, LoadSubTree and Update resolve a HierarchicalQuery from the
 * context entity, either directly or from a navigation info's target query. They optionally load a
 * dynamic context element by id and then delegate to a freshly built HierarchicalQueryDataService.
 * Export checks rights first and takes its settings from a task configuration or from fixed
 * defaults. It queries the whole grid, writes the file under temporarily switched cultures and
 * restores those cultures in a finally block. No instance state is kept, so each call builds its
 * own services and resolvers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices
{
    #region using

    #endregion

    #region namespace additions

    #endregion

    /// <summary>
    /// Stateless service whose operations are reached through ExecuteCommand; every method works
    /// only on its arguments and on services it creates per call.
    /// </summary>
    public class HierarchicalQueryGridService : IModelService
    {
        /// <summary>
        /// Right that ExportHierarchicalQuery verifies for the context entity before it reads any
        /// configuration or queries data.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_QUERY_EXPORT = ExportImportRights.QueryExport;

        
        /// <summary>
        /// Returns either the whole grid or the rows below one previously loaded row, depending on
        /// whether the caller passes back row state in inputViewDatas.
        /// </summary>
        public ViewData Query(RiaSession session,
                              object contextEntity,
                              IEnumerable<ViewData> inputViewDatas,
                              IEnumerable<Filter> filter)
        {
            #region original

            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            // A navigation info takes precedence: its TargetQuery replaces the query, and the
            // navigation info itself is passed on to QueryRowData.
            HierarchicalQueryNavigationInfo queryNavigationInfo = contextEntity as HierarchicalQueryNavigationInfo;
            HierarchicalQuery query = contextEntity as HierarchicalQuery;
            if (queryNavigationInfo != null)
            {
                query = queryNavigationInfo.TargetQuery;
            }

            if (query == null)
            {
                // Thrown when the context is neither a query nor a navigation info; the message
                // uses the _MESSAGE_|key|type-name layout shared by the other unsupported-context
                // errors here.
                throw new Exception("_MESSAGE_|QueryServices_Exceptions_ContextTypeNotSupported|" + contextEntity.GetType().Name);
            }

            // Load the old state back, if there is state passed to this method, otherwise initialize the entire grid
            HierarchicalQueryRowViewData rootRow = null;
            IElement dynamicQueryContextEntity = null;
            // State is only read when exactly one view data is passed; with zero or several, the
            // full grid is queried without a dynamic context.
            if (inputViewDatas.Count() == 1)
            {
                ViewData inputViewData = inputViewDatas.First();
                // If the single view data is not a row, rootRow stays null but its dynamic context
                // id is still used, so QueryGrid runs in that context.
                rootRow = inputViewData as HierarchicalQueryRowViewData;
                // Returns null for a null id and throws MultiUserException when the referenced
                // entity no longer exists.
                dynamicQueryContextEntity = InitHierarchicalQueryDynamicContextEntity(session, inputViewData.DynamicQueryContextEntityId);
            }

            HierarchicalQueryDataService stateService = new HierarchicalQueryDataService(session, query, dynamicQueryContextEntity);
            // A restored root row yields only that row's data; otherwise the grid is built from
            // its initial state.
            return rootRow != null ? stateService.QueryRowData(rootRow, queryNavigationInfo) : stateService.QueryGrid();

            #endregion
        } // Query()

        /// <summary>
        /// Maps an operation id to a method by exact, case-sensitive comparison; the LoadSubTree
        /// overloads are not reachable from here, and an unknown id throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "Query")
            {
                result = this.Query(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "Update")
            {
                result = this.Update(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ExportHierarchicalQuery")
            {
                result = this.ExportHierarchicalQuery(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryEntireGrid")
            {
                // Routes to the public overload, which always queries without a dynamic context
                // element.
                result = this.QueryEntireGrid(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryTopLevelEntityIds")
            {
                result = this.QueryTopLevelEntityIds(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryRtfColumnValue")
            {
                result = this.QueryRtfColumnValue(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateRtfColumnValue")
            {
                result = this.UpdateRtfColumnValue(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return result;
        }

        /// <summary>
        /// Loads all rows of a subtree of a query grid. Please note that every row in between the given child row and the root row has to be present in the query grid as well.
        /// </summary>
        public ViewData LoadSubTree(RiaSession session, 
                                    object contextEntity, 
                                    EntityId dynamicQueryContextEntityId, 
                                    SubTreeRequest subTreeRequest)
        {
            #region original

            // Query the context elements
            InitHierarchicalQueryContext(session, contextEntity, dynamicQueryContextEntityId, out var query, out var queryNavigationInfo, out var dynamicQueryContextEntity);
            // Delegates to the data service; the summary's rule that all rows between the
            // requested row and the root must already be in the grid applies here.
            HierarchicalQueryDataService service = new HierarchicalQueryDataService(session, query, dynamicQueryContextEntity);
            return service.LoadSubTree(subTreeRequest, queryNavigationInfo);

            #endregion
        } // LoadSubTree()

        /// <summary>
        /// Loads all rows of a subtree of a query grid. Please note that every row in between the given child row and the root row has to be present in the query grid as well.
        /// </summary>
        public ViewData LoadSubTree(RiaSession session, 
                                    object contextEntity,
                                    EntityId dynamicQueryContextEntityId, 
                                    ViewDataId contextViewDataId,
                                    int depth)
        {
            #region original

            // Query the context elements
            InitHierarchicalQueryContext(session, contextEntity, dynamicQueryContextEntityId, out var query, out var queryNavigationInfo, out var dynamicQueryContextEntity);
            // Same path as the SubTreeRequest overload, but the subtree is named by a view data id
            // and a depth.
            HierarchicalQueryDataService service = new HierarchicalQueryDataService(session, query, dynamicQueryContextEntity);
            return service.LoadSubTree(contextViewDataId, depth, queryNavigationInfo);

            #endregion
        } // LoadSubTree()

        /// <summary>
        /// Updates a column value.
        /// </summary>
        public ViewData Update(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first view data counts; a null collection, an empty one or a first item
            // that is not a row throws before any context is resolved.
            if (!((inputViewDatas == null ? null : inputViewDatas.FirstOrDefault()) is HierarchicalQueryRowViewData row))
            {
                throw new Exception("No row found to update.");
            }

            // The row carries its own dynamic context id; the navigation info is discarded because
            // updating does not use it.
            InitHierarchicalQueryContext(session, contextEntity, row.DynamicQueryContextEntityId, out var query, out _, out var dynamicQueryContextEntity);
            HierarchicalQueryDataService service = new HierarchicalQueryDataService(session, query, dynamicQueryContextEntity);
            service.Update(row);
            // Always returns null; results of the update are not sent back.
            return null;
        } // Update()

        #region private methods

        /// <summary>
        /// Shared resolution for LoadSubTree and Update; the dynamic context is loaded before the
        /// query type is checked, so a deleted context entity raises MultiUserException even when
        /// the context type is also unsupported.
        /// </summary>
        private void InitHierarchicalQueryContext(RiaSession session, object contextEntity, EntityId dynamicQueryContextEntityId, out HierarchicalQuery query, out HierarchicalQueryNavigationInfo queryNavigationInfo, out IElement dynamicQueryContextEntity)
        {
            #region original

            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            dynamicQueryContextEntity = InitHierarchicalQueryDynamicContextEntity(session, dynamicQueryContextEntityId);

            queryNavigationInfo = contextEntity as HierarchicalQueryNavigationInfo;
            query = contextEntity as HierarchicalQuery;
            if (queryNavigationInfo != null)
            {
                query = queryNavigationInfo.TargetQuery;
            }

            if (query == null)
            {
                throw new Exception("_MESSAGE_|QueryServices_Exceptions_ContextTypeNotSupported|" + contextEntity.GetType().Name);
            }

            #endregion
        } // InitHierarchicalQueryContext()

        /// <summary>
        /// A null id means "no dynamic context" and gives null; a non-null id whose entity cannot
        /// be found is treated as deleted by another user.
        /// </summary>
        private IElement InitHierarchicalQueryDynamicContextEntity(RiaSession session, EntityId dynamicQueryContextEntityId)
        {
            #region original

            if (dynamicQueryContextEntityId == null)
            {
                return null;
            }

            IElement dynamicQueryContextEntity = EntityService.QueryEntity<IElement>(session, dynamicQueryContextEntityId);

            if (dynamicQueryContextEntity == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            return dynamicQueryContextEntity;

            #endregion
        } // InitHierarchicalQueryDynamicContextEntity()

        /// <summary>
        /// Writes the whole grid to a file. A task configuration context writes to a configured
        /// folder and returns null; any other context writes to the temp folder and returns a
        /// FileInfoViewData for download.
        /// </summary>
        public ViewData ExportHierarchicalQuery(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Both branches below assign this again; the task branch reads it from configuration
            // and the interactive branch forces overwriting.
            bool overwriteIfExists = false;

            IElement dynamicQueryContextEntity = null;
            string taskRtf, fileName, separatorString;
            ExportFormatKind exportFormat;
            int defaultRowHeight;
            bool showHeader;
            Color? captionTextColor, captionBackgroundColor, cellTextColor, cellBackgroundColor;
            bool sendFileToClient;
            HierarchicalQuery query;


            ExportGridViewData exportGridViewData = null;

            // Runs before any branch, so a missing right stops both task-driven and interactive
            // exports.
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_QUERY_EXPORT);

            // can be null if called with context menu
            if (contextEntity is ObjectifTaskConfiguration taskConfiguration)
            {
                // Task-driven exports leave the file on disk and hand nothing back to a client.
                sendFileToClient = false;
                if (taskConfiguration == null)
                {
                    throw new ArgumentException("Error in ExportHierarchicalQuery: no task configuration found");
                }
                if (taskConfiguration.ContextElement == null)
                {
                    throw new ArgumentException("Error in ExportHierarchicalQuery: no contextElement found");
                }
                // Reads the format name, target folder, overwrite flag, row height, header flag,
                // separator and four colors from the task's XML; a false result means the XML
                // could not be read.
                if (
                    !ExportQueryCommon.GetConfiguration(taskConfiguration.ExtendedTaskConfigurationAsXml, out taskRtf, out fileName, out overwriteIfExists, 
                                                        out defaultRowHeight, out showHeader, out separatorString, 
                                                        out captionTextColor, out captionBackgroundColor, out cellTextColor, out cellBackgroundColor, isHierarchicalConfig: true))
                {
                    throw new Exception("Error in ExportHierarchicalQuery: can't read configuration");
                }
                // The format string must name an ExportFormatKind member; for example "Pdf" parses
                // to ExportFormatKind.Pdf, while an empty value or unknown name throws.
                if (string.IsNullOrEmpty(taskRtf) || string.IsNullOrEmpty(fileName) || !Enum.TryParse(taskRtf, out exportFormat))
                {
                    throw new Exception("Error in ExportHierarchicalQuery: invalid configuration");
                }
                // The configured value is a folder, later combined with the export file name;
                // "%temp%" in any letter case maps to the system temp path.
                if (fileName.ToLower() == "%temp%")
                {
                    fileName = Path.GetTempPath();
                }
                // A context element that is not a HierarchicalQuery leaves query null, which is
                // rejected after the branch; no dynamic context is set here, so the file is named
                // after the grid alone.
                query = taskConfiguration.ContextElement as HierarchicalQuery;
            }
            else
            {
                // Interactive export uses fixed defaults, which the optional input view datas can
                // partly override.
                ColorConverter colorConverter = new ColorConverter();

                sendFileToClient = true;
                // Fixed layout for downloads: row height 150, no header, gray caption text on a
                // light gray caption background, and default cell colors.
                defaultRowHeight = 150;
                overwriteIfExists = true;
                fileName = Path.GetTempPath();
                showHeader = false;
                separatorString = null;
                captionTextColor = GetColor(colorConverter, "#666666");
                captionBackgroundColor = GetColor(colorConverter, "#f2f2f2");
                cellTextColor = null;
                cellBackgroundColor = null;
                // Excel is the default unless an ExportGridViewData supplies another ExportMode.
                exportFormat = ExportFormatKind.Excel;
                query = contextEntity as HierarchicalQuery;

                // check if we have a formatted output viewdata (called via QE button)
                if (TryGetViewData(inputViewDatas, out exportGridViewData))
                {
                    exportFormat = exportGridViewData.ExportMode;
                }
                // check if we have a selectCSVSeparator (if called via cell button, else default if from settings)
                if (TryGetViewData(inputViewDatas, out SelectCSVSeparatorDialogData selectCSVSeparatorDialogData))
                {
                    // The separator only matters for CSV; when none is given, the CSV case falls
                    // back to a comma.
                    separatorString = selectCSVSeparatorDialogData.SelectedSeparator;
                }

                // Unlike InitHierarchicalQueryDynamicContextEntity, a missing entity here yields
                // null rather than a MultiUserException.
                dynamicQueryContextEntity = GetDynamicQueryContextEntity(session, inputViewDatas);
            }

            if (query == null)
            {
                throw new Exception("Error in ExportHierarchicalQuery: invalid contextElement");
            }

            // query the entire grid
            HierarchicalQueryGridViewData hierarchicalGrid = this.QueryEntireGrid(session, query, dynamicQueryContextEntity);
            // Rows are loaded to unlimited depth so every level ends up in the exported file.
            if (hierarchicalGrid == null)
            {
                throw new Exception("Error in ExportHierarchicalQuery: can't query data for export");
            }
            
            // The font family and size from this are passed to every report generator.
            FontViewData defaultFont = DefaultFontService.GetDefaultFontForContext(session, query);

            // Name the file in the format of [queryname (context)] or a random name for the download
            string exportFileName = GetServerExportFileName(hierarchicalGrid, dynamicQueryContextEntity, sendFileToClient);


            // keep settings and set culture from settings
            CultureInfo previousFormattingCulture = Thread.CurrentThread.CurrentCulture;
            // All three cultures are captured before the try, so the finally block can restore
            // them whether the export returns early, succeeds or throws.
            CultureInfo previousUiCulture = Thread.CurrentThread.CurrentUICulture;
            CultureInfo previousLocalizationCulture = LocalizationManager.Instance.CurrentCulture;

            try
            {
                // A null culture leaves the current cultures in place. Otherwise thread
                // formatting, UI culture and localization are all switched, so numbers, dates and
                // localized texts in the file follow the settings.
                CultureInfo cultureFromSettings = ExportQueryCommon.GetCultureFromSettingsOrContextGeographicalRegion(session, query, exportGridViewData);
                if (cultureFromSettings != null)
                {
                    Thread.CurrentThread.CurrentCulture = cultureFromSettings;
                    Thread.CurrentThread.CurrentUICulture = cultureFromSettings;
                    LocalizationManager.Instance.CurrentCulture = cultureFromSettings;
                }


                // Get all Columns and the export flag
                Dictionary<string, ReportColumnInfo> masterTableReportColumns = new Dictionary<string, ReportColumnInfo>();
                Dictionary<string, ColumnViewData> columnsOnEveryPage = new Dictionary<string, ColumnViewData>();

                // Fills both dictionaries from the grid columns by column key; the third argument
                // is passed as null.
                ExportQueryCommon.GetExcelColumnInfos(hierarchicalGrid.Columns.Items, masterTableReportColumns, null, columnsOnEveryPage);
                // Having no exportable master columns is reported as a message key in a
                // ResultViewData rather than an exception, and the finally block still restores
                // the cultures.
                if (!masterTableReportColumns.Any())
                {
                    return new ResultViewData() { StringResult = "QueryGridService_ErrorMessage_NoMasterColumns" };
                }

                // Converts the grid's tree of rows into report rows matching the collected
                // columns; the ExportGridViewData may be null for task-driven exports.
                List<HierarchicalReportRowData> reportData = ExportHierarchicalQueryUtil.GetRowData(hierarchicalGrid, masterTableReportColumns, columnsOnEveryPage, exportGridViewData);

                FileInfo fi;
                // Each case builds folder plus generated name plus extension, returns null without
                // writing when the file exists and overwriting is off, and otherwise creates or
                // truncates the file with FileMode.Create.
                switch (exportFormat)
                {
                    case ExportFormatKind.Excel:
                        fi = new FileInfo(Path.Combine(fileName, exportFileName) + ".xlsx");
                        if (fi.Exists && !overwriteIfExists)
                        {
                            return null;
                        }

                        using (FileStream fs = new FileStream(fi.FullName, FileMode.Create))
                        {
                            new ExcelReportGenerator(defaultRowHeight, showHeader, captionTextColor, captionBackgroundColor, cellTextColor, cellBackgroundColor).ExportHierarchical(
                                masterTableReportColumns, reportData, fs, defaultFont.FontFamily,
                                defaultFont.FontSize);
                        }

                        break;
                    // Word and PDF share WordReportGenerator; the extension argument selects the
                    // output kind.
                    case ExportFormatKind.Word:
                        fi = new FileInfo(Path.Combine(fileName, exportFileName) + ".docx");
                        if (fi.Exists && !overwriteIfExists)
                        {
                            return null;
                        }

                        using (FileStream fs = new FileStream(fi.FullName, FileMode.Create))
                        {
                            new WordReportGenerator(defaultRowHeight, showHeader, captionTextColor, captionBackgroundColor, cellTextColor, cellBackgroundColor).ExportHierarchical(
                                masterTableReportColumns, reportData, fs, defaultFont.FontFamily,
                                defaultFont.FontSize, ".docx");
                        }

                        break;
                    case ExportFormatKind.Pdf:
                        fi = new FileInfo(Path.Combine(fileName, exportFileName) + ".pdf");
                        if (fi.Exists && !overwriteIfExists)
                        {
                            return null;
                        }

                        using (FileStream fs = new FileStream(fi.FullName, FileMode.Create))
                        {
                            new WordReportGenerator(defaultRowHeight, showHeader, captionTextColor, captionBackgroundColor, cellTextColor, cellBackgroundColor).ExportHierarchical(
                                masterTableReportColumns, reportData, fs, defaultFont.FontFamily,
                                defaultFont.FontSize, ".pdf");
                        }

                        break;
                    // CSV is produced by ExcelReportGenerator with the ".csv" extension and the
                    // chosen separator.
                    case ExportFormatKind.Csv:
                        fi = new FileInfo(Path.Combine(fileName, exportFileName) + ".csv");
                        if (fi.Exists && !overwriteIfExists)
                        {
                            return null;
                        }

                        // Falls back to a comma when neither the configuration nor a
                        // SelectCSVSeparatorDialogData supplied a separator.
                        if (string.IsNullOrEmpty(separatorString))
                        {
                            separatorString = ",";
                        }

                        using (FileStream fs = new FileStream(fi.FullName, FileMode.Create))
                        {
                            new ExcelReportGenerator(defaultRowHeight, showHeader, captionTextColor, captionBackgroundColor, cellTextColor, cellBackgroundColor).ExportHierarchical(
                                masterTableReportColumns, reportData, fs, defaultFont.FontFamily,
                                defaultFont.FontSize, ".csv", separatorString);
                        }

                        break;

                    // Any ExportFormatKind value without a case above ends the export here, after
                    // the cultures are restored.
                    default:
                        throw new Exception("Error in ExportQuery: unknown Exportformat: " + Enum.GetName(typeof(ExportFormatKind), exportFormat));
                }

                /////////////////////////////////////////////////
                // prepare file for download if called via button
                if (sendFileToClient)
                {
                    // FileInfo caches its state from the Exists check made before writing; without
                    // Refresh, Exists and Length would still describe the file before it was
                    // written.
                    fi.Refresh();
                    if (fi.Exists)
                    {
                        // The download response carries the full server path, file name and size
                        // of the written file.
                        return new FileInfoViewData() { FilePath = fi.FullName, Name=fi.Name, FileSizeInBytes = fi.Length };
                    }
                }
            }
            catch (Exception e)
            {
                // Logs only the message, then rethrows with the original stack trace intact.
                _logger.Error(e.Message);
                throw;
            }
            finally
            {
                // Restored in all cases so later work on this thread runs under the caller's
                // cultures again.
                Thread.CurrentThread.CurrentCulture = previousFormattingCulture;
                Thread.CurrentThread.CurrentUICulture = previousUiCulture;
                LocalizationManager.Instance.CurrentCulture = previousLocalizationCulture;
            }

            // Reached by task-driven exports and by a download whose file is missing after
            // writing.
            return null;
        } // ExportHierarchicalQuery()

        
        /// <summary>
        /// Reads the dynamic context from the first EntityContextViewData; no such view data, or
        /// one without an EntityId, gives null.
        /// </summary>
        private IElement GetDynamicQueryContextEntity(RiaSession session, IEnumerable<ViewData> inputViewDataCollection)
        {
            if (!TryGetViewData(inputViewDataCollection, out EntityContextViewData result))
            {
                return null;
            }

            if (result?.EntityId == null)
            {
                return null;
            }

            IElement entity = EntityService.QueryEntity<IElement>(session, result.EntityId);
            return entity;
        } // GetDynamicQueryContextEntity()

        /// <summary>
        /// Accepts only a HierarchicalQuery, not a navigation info. It keeps RTF values unconverted
        /// and expands every level by passing int.MaxValue as the depth.
        /// </summary>
        private HierarchicalQueryGridViewData QueryEntireGrid(RiaSession session, object contextEntity, IElement dynamicQueryContextEntity)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            HierarchicalQuery query = contextEntity as HierarchicalQuery;
            if (query == null)
            {
                throw new Exception("_MESSAGE_|QueryServices_Exceptions_ContextTypeNotSupported|" + contextEntity.GetType().Name);
            }

            HierarchicalQueryDataService service = (dynamicQueryContextEntity == null)
                                                    ? new HierarchicalQueryDataService(session, query, showRtfAsPlainText: false)
                                                    : new HierarchicalQueryDataService(session, query, dynamicQueryContextEntity, showRtfAsPlainText: false);

            return service.QueryGrid(depth: int.MaxValue);
        }

        /// <summary>
        /// Ignores inputViewDatas and filter and always queries without a dynamic context element.
        /// </summary>
        public ViewData QueryEntireGrid(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return QueryEntireGrid(session, contextEntity, null);
        }

        /// <summary>
        /// Builds the grid with the data service's default depth and returns the EntityId.Id of
        /// each item in Rows.Items as a string list.
        /// </summary>
        public ViewData QueryTopLevelEntityIds(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            HierarchicalQuery query = contextEntity as HierarchicalQuery;
            if (query == null)
            {
                throw new Exception($"_MESSAGE_|QueryServices_Exceptions_ContextTypeNotSupported|{contextEntity.GetType().Name}");
            }

            HierarchicalQueryDataService service = new HierarchicalQueryDataService(session, query);

            HierarchicalQueryGridViewData hierarchicalQueryViewData = service.QueryGrid();

            ViewData viewData = new ResultViewData()
                                {
                                    StringListResult = hierarchicalQueryViewData.Rows.Items.Select(r => r.EntityId.Id).ToList()
                                };

            return viewData;
        }

        /// <summary>
        /// Downloads get a random 32-hex-digit name from the "N" Guid format. Saved files are named
        /// after the grid, with the context name in parentheses when it is not blank; for example,
        /// grid "Cost/Plan" in context "A" becomes "Cost_Plan (A)".
        /// </summary>
        private static string GetServerExportFileName(HierarchicalQueryGridViewData hierarchicalGrid, IElement dynamicQueryContextElement, bool sendFileToClient)
        {
            #region original

            if (sendFileToClient)
            {
                return Guid.NewGuid().ToString("N");
            }
            String res = String.IsNullOrWhiteSpace(dynamicQueryContextElement?.Name) ? hierarchicalGrid.Name : hierarchicalGrid.Name + " (" + dynamicQueryContextElement.Name + ")";
            // Characters that are invalid in file names, such as '\', '/' or ':', are replaced
            // with '_'.
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                res = res.Replace(invalidChar, '_');
            }
            return res;

            #endregion
        } // GetServerExportFileName()

        /// <summary>
        /// Parses a color string such as "#666666" into a Color; a null converter or a result that
        /// is not a Color gives null.
        /// </summary>
        static Color? GetColor(ColorConverter converter, string colorAsString)
        {
            object result = converter?.ConvertFrom(colorAsString);
            if (result is Color color)
            {
                return color;
            }
            return null;
        } //GetColor()

        /// <summary>
        /// Returns the first item of the requested type; a null collection or no match returns
        /// false with viewData set to null.
        /// </summary>
        private static bool TryGetViewData<TViewDataType>(IEnumerable<ViewData> viewDataCollection, out TViewDataType viewData) where TViewDataType : ViewData
        {
            viewData = null;

            if (viewDataCollection == null)
            {
                return false;
            }

            viewData = viewDataCollection.OfType<TViewDataType>().FirstOrDefault();
            return viewData != null;
        } // TryGetViewData()


        /// <summary>
        /// Gets the value of an RTF column for a specific row.
        /// </summary>
        /// <param name="session">The current <see cref="RiaSession"/>.</param>
        /// <param name="contextEntity">The query context entity.</param>
        /// <param name="inputViewDatas">A single <see cref="HierarchicalQueryRTFCellValueViewData"/> that contains the value.</param>
        /// <param name="filter">A filter (currently not used).</param>
        /// <returns>A <see cref="HierarchicalQueryRTFCellValueViewData"/> with filled values.</returns>
        public ViewData QueryRtfColumnValue(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first view data counts, and it must be the RTF cell view data; the row
            // entity and the column definition are then loaded by their ids.
            HierarchicalQueryRTFCellValueViewData sourceViewData = inputViewDatas?.FirstOrDefault() as HierarchicalQueryRTFCellValueViewData;

            if (sourceViewData == null)
            {
                throw new Exception("Error in QueryRtfColumnValue: no HierarchicalQueryRTFCellValueViewData found.");
            }

            object sourceElement = EntityService.QueryEntity(session, sourceViewData.SourceEntityId);

            HierarchicalQueryProperty property = EntityService.QueryEntity<HierarchicalQueryProperty>(session, sourceViewData.ColumnEntityId);

            string rtfPropertyValue = GetRtfPropertyValue(session, sourceElement, property);

            // The result reuses the source entity id as its own EntityId, so the client can match
            // it to the row it asked about.
            HierarchicalQueryRTFCellValueViewData result = new HierarchicalQueryRTFCellValueViewData()
                                                             {
                                                                 EntityId = sourceViewData.SourceEntityId,
                                                                 SourceEntityId = sourceViewData.SourceEntityId,
                                                                 ColumnEntityId = sourceViewData.ColumnEntityId,
                                                                 RTFValue = rtfPropertyValue
                                                             };
            return result;
        } // QueryRtfColumnValue()

        /// <summary>
        /// Updates the value of an RTF column for a specific row.
        /// </summary>
        /// <param name="session">The current <see cref="RiaSession"/>.</param>
        /// <param name="contextEntity">The query context entity.</param>
        /// <param name="inputViewDatas">A single <see cref="HierarchicalQueryRTFCellValueViewData"/> that contains the value.</param>
        /// <param name="filter">A filter (currently not used).</param>
        /// <returns>Nothing.</returns>
        public ViewData UpdateRtfColumnValue(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Same lookup as QueryRtfColumnValue, but RTFValue is written to the property instead
            // of read.
            HierarchicalQueryRTFCellValueViewData sourceViewData = inputViewDatas?.FirstOrDefault() as HierarchicalQueryRTFCellValueViewData;

            if (sourceViewData == null)
            {
                throw new Exception("Error in QueryRtfColumnValue: no HierarchicalQueryRTFCellValueViewData found.");
            }

            object sourceElement = EntityService.QueryEntity(session, sourceViewData.SourceEntityId);

            HierarchicalQueryProperty property = EntityService.QueryEntity<HierarchicalQueryProperty>(session, sourceViewData.ColumnEntityId);

            UpdateRtfPropertyValue(session, sourceElement, property, sourceViewData.RTFValue);

            return null;
        } // UpdateRtfColumnValue()

        /// <summary>
        /// Chooses how to write by property kind; a kind without a case here is ignored silently.
        /// </summary>
        private void UpdateRtfPropertyValue(RiaSession session, object contextElement, HierarchicalQueryProperty property, string rtfValue)
        {
            switch (property.PropertyKind)
            {
                case QueryPropertyKind.USER_DEFINED_PROPERTY:
                    this.SetUserDefinedPropertyValue(session, contextElement, property, rtfValue);
                    break;
                case QueryPropertyKind.BUILD_IN_PROPERTY:
                    this.SetPropertyValue<ClassPropertyResolver>(session, contextElement, property, rtfValue);
                    break;
                case QueryPropertyKind.DOMAIN_ELEMENT_PROPERTY:
                    this.SetPropertyValue<WrapperInstanceClassPropertyResolver>(session, contextElement, property, rtfValue);
                    break;
            }
        } // UpdateRtfPropertyValue()


        /// <summary>
        /// Reads with the resolver matching the property kind; any other kind yields null.
        /// </summary>
        private string GetRtfPropertyValue(RiaSession session, object contextElement, HierarchicalQueryProperty property)
        {
            switch (property.PropertyKind)
            {
                case QueryPropertyKind.USER_DEFINED_PROPERTY:
                    return this.GetRtfUserDefinedPropertyValue(session, contextElement, property);
                case QueryPropertyKind.BUILD_IN_PROPERTY:
                    return this.GetPropertyValue<ClassPropertyResolver>(session, contextElement, property.PropertyName);
                case QueryPropertyKind.DOMAIN_ELEMENT_PROPERTY:
                    return this.GetPropertyValue<WrapperInstanceClassPropertyResolver>(session, contextElement, property.PropertyName);
                default:
                    return null;
            }
        } // GetRtfPropertyValue()

        /// <summary>
        /// Resolves the user-defined property as XHtml. A failed resolution or a null property
        /// yields null; otherwise the stored string value is returned.
        /// </summary>
        private string GetRtfUserDefinedPropertyValue(RiaSession session, object contextElement, HierarchicalQueryProperty queryProperty)
        {
            UserDefinedPropertyResolver resolver = new UserDefinedPropertyResolver(session) { ResolveAllStereoTypeProperties = false };

            bool success = resolver.TryResolveProperty(contextElement, queryProperty.PropertyName, PropertyTypeKind.XHtml, out _, out IProperty property);

            if (!success)
            {
                return null;
            }

            if (property == null)
            {
                return null;
            }

            return property.ValueAsString;
        } // GetRtfUserDefinedPropertyValue()


        /// <summary>
        /// Creates a new resolver of the given type for each call through its parameterless
        /// constructor and returns the value only when it is a string; any other type gives null.
        /// </summary>
        private string GetPropertyValue<TPropertyResolver>(RiaSession session, object contextElement, string propertyName)
            where TPropertyResolver : IPropertyResolver, new()
        {
            TPropertyResolver propertyResolver = new TPropertyResolver();

            object result = propertyResolver.GetPropertyValue(contextElement, propertyName);

            if (result is string stringResult)
            {
                return stringResult;
            }

            return null;
        } // GetPropertyValue()

        /// <summary>
        /// Writes the string through a user-defined property resolver set up the same way as the
        /// one used for reading.
        /// </summary>
        private void SetUserDefinedPropertyValue(RiaSession session, object contextElement, HierarchicalQueryProperty queryProperty, string propertyValue)
        {
            UserDefinedPropertyResolver resolver = new UserDefinedPropertyResolver(session) { ResolveAllStereoTypeProperties = false };

            resolver.SetPropertyValue(contextElement, queryProperty.PropertyName, propertyValue);
        } // SetUserDefinedPropertyValue()


        /// <summary>
        /// Counterpart of GetPropertyValue: a new resolver of the given type writes the string
        /// under the column's property name.
        /// </summary>
        private void SetPropertyValue<TPropertyResolver>(RiaSession session, object contextElement, HierarchicalQueryProperty queryProperty, string propertyValue)
            where TPropertyResolver : IPropertyResolver, new()
        {
            TPropertyResolver propertyResolver = new TPropertyResolver();

            propertyResolver.SetPropertyValue(contextElement, queryProperty.PropertyName, propertyValue);
        }

        #endregion

        #region static fields

        /// <summary>
        /// Used by the export to record a failure's message before rethrowing.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(QueryGridService));

        #endregion
        #region constructors

        /// <summary>
        /// Nothing to initialize, because every operation creates what it needs per call.
        /// </summary>
        public HierarchicalQueryGridService()
        {
        }

        #endregion
    }
}
