/*
 * Imports artefacts from an uploaded spreadsheet or CSV file on two levels: top-level rows become
 * master artefacts under the target owner, and the detail rows of each row become artefacts under
 * the master created from it. The constructor parses the file into row infos once. Execute
 * initializes the master importer, imports master rows, imports details per imported master when a
 * detail importer is given, saves the settings and builds the dialog's colored log. Each importer
 * call on a row adds one log entry.
 */
using Ixtevo.Objectif.Components.ServiceComponent;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImport;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using ArtefactImportData = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImport {
    public class ExcelImporter {
        public ArtefactsFromExcelDialogData ImportDialog { get; private set; }
        private RiaSession Session { get; set; }
        private FileProduct File { get; set; }
        private IElement TargetOwner { get; set; }
        private ArtefactsExcelMappingViewData MasterMapping { get; set; }
        private ArtefactsExcelMappingViewData DetailMapping { get; set; }
        private IEnumerable<RowInfo> HierachicalRowInfos { get; set; }
        private List<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData.ArtefactImportLogEntry> LogEntries { get; set; }

        /// <summary>
        /// The session is flushed each time a pass's success counter reaches a multiple of this
        /// value, e.g. after the 1000th and 2000th rows.
        /// </summary>
        private const int MaxImportedArtefactsCount = 1000;

        public ExcelImporter(RiaSession session, FileProduct fileProduct,
            ArtefactsFromExcelDialogData importDialog, IElement targetOwner) {
            Session = session;
            File = fileProduct;
            ImportDialog = importDialog;
            TargetOwner = targetOwner;
            MasterMapping = importDialog.MappingDialog.Master;
            DetailMapping = importDialog.MappingDialog.Detail;
            // MasterMapping has to be assigned first, because GetRowInfos reads its CSV separator
            // to parse the file.
            HierachicalRowInfos = GetRowInfos(File);
            LogEntries = new List<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData.ArtefactImportLogEntry>();
        }

        public void Execute(CoreComponent.CoreServices.ArtefactImportServices.IArtefactImporter masterImporter,
            CoreComponent.CoreServices.ArtefactImportServices.IArtefactImporter detailImporter) {
            
                ExcelArtefactImporterInitializer artefactImporterInitializer = new ExcelArtefactImporterInitializer(Session,
                            File, TargetOwner, MasterMapping, masterImporter, MasterMapping.CsvSeparator) {
                    CreateNewArtefacts = ImportDialog.CreateNewArtefacts,
                    ChangeExistingArtefacts = ImportDialog.ChangeExistingArtefacts,
                };
                // Identification by identifier is used only when the dialog asks for it and the
                // data has an identifier.
                artefactImporterInitializer.IdentifiedByIdentifier = ImportDialog.IdentifiedByIdentifier && ImportDialog.HasIdentifier;
                // Must run before GetMappedColumns, which reads the Settings that Init creates.
                artefactImporterInitializer.Init();

                var mappedColumns = artefactImporterInitializer.GetMappedColumns();
                
                ExcuteImport(masterImporter, detailImporter, mappedColumns);

                // Settings are stored only after the import has run.
                artefactImporterInitializer.SaveFileProductSetting();
                SetLogText(LogEntries);
                // Stores the dialog data, now holding the log and error flag set above, in the
                // session under this key.
                Session.SetExtendedSessionData("ArtefactsFromExcelDialogData", ImportDialog);
        }

        private void ExcuteImport(CoreComponent.CoreServices.ArtefactImportServices.IArtefactImporter masterImporter,
            CoreComponent.CoreServices.ArtefactImportServices.IArtefactImporter detailImporter,
            Dictionary<long, ExcelColumnToArtefactPropertyMapping> mappedColumns) {
                var rowInfoToArtefactMapping = ImportMasterArtefacts(masterImporter, mappedColumns);
                // Without a detail importer only master rows are imported.
                if (detailImporter == null) {
                    return;
                }
                ImportDetailArtefacts(detailImporter, rowInfoToArtefactMapping);
        }

        /// <summary>
        /// Rows whose import returns no artefact are left out of the returned dictionary, so their
        /// detail rows are never imported.
        /// </summary>
        private Dictionary<RowInfo, object> ImportMasterArtefacts(CoreComponent.CoreServices.ArtefactImportServices.IArtefactImporter masterImporter,
            Dictionary<long, ExcelColumnToArtefactPropertyMapping> mappedColumns) {
            var masterArtefacts = new Dictionary<RowInfo, object>();
            int importedArtefactsCount = 0;
            foreach (var masterRowInfo in HierachicalRowInfos)
            {
                var propertyNameToExcelValueMapping = CreatePropertyNameToExcelValueMapping(mappedColumns, masterRowInfo);
                object importedMaster = ImportArtefact(masterImporter, masterRowInfo, propertyNameToExcelValueMapping, ref importedArtefactsCount);
                if (importedMaster != null)
                {
                    masterArtefacts.Add(masterRowInfo, importedMaster);
                }
            }

            // Flushes pending changes before the post-import step, which receives every artefact
            // this pass returned.
            Session.Flush();
            masterImporter.PostImportArtefacts(Session, masterArtefacts.Select(row => row.Value), TargetOwner);
            return masterArtefacts;
        }

        private void ImportDetailArtefacts(CoreComponent.CoreServices.ArtefactImportServices.IArtefactImporter detailImporter,
            Dictionary<RowInfo, object> rowInfoToArtefactMapping) {

                // Walks the same row infos as the master pass and handles only rows for which the
                // master pass produced an artefact.
                foreach (var masterRowInfo in HierachicalRowInfos)
                {
                    if (rowInfoToArtefactMapping.ContainsKey(masterRowInfo))
                    {
                        // The master artefact becomes the owner of its details, so each master
                        // gets its own initializer with the detail mapping, using the master
                        // mapping's separator that GetRowInfos parsed the file with.
                        IElement masterArtefact = rowInfoToArtefactMapping[masterRowInfo] as IElement;
                        ExcelArtefactImporterInitializer artefactImporterInitializer = new ExcelArtefactImporterInitializer(Session,
                            File, masterArtefact, DetailMapping, detailImporter, MasterMapping.CsvSeparator) {
                            CreateNewArtefacts = ImportDialog.CreateNewArtefacts,
                            ChangeExistingArtefacts = ImportDialog.ChangeExistingArtefacts,
                            IdentifiedByIdentifier = ImportDialog.IdentifiedByIdentifier && ImportDialog.HasIdentifier
                        };
                        artefactImporterInitializer.Init();

                        var detailArtefacts = new Dictionary<RowInfo, object>();
                        var mappedColumns = artefactImporterInitializer.GetMappedColumns();
                        // The flush counter restarts per master, so it counts the detail rows of
                        // one master only.
                        int importedArtefactsCount = 0;
                        foreach (var detailRowInfo in masterRowInfo.DetailRows)
                        {
                            var propertyNameToExcelValueMapping = CreatePropertyNameToExcelValueMapping(mappedColumns, detailRowInfo);
                            object importedDetail = ImportArtefact(detailImporter, detailRowInfo, propertyNameToExcelValueMapping, ref importedArtefactsCount);
                            if (importedDetail != null) {
                                detailArtefacts.Add(detailRowInfo, importedDetail);
                            }
                        }
                        Session.Flush();
                        detailImporter.PostImportArtefacts(Session, detailArtefacts.Select(row => row.Value), masterArtefact);

                        // Runs once per master; the key depends only on the importer's artefact
                        // type, so each call overwrites the same stored setting.
                        artefactImporterInitializer.SaveFileProductSetting();
                    }
                }
        }

        /// <summary>
        /// Passes the row's values to the importer and logs the outcome whether or not it
        /// succeeded, with a 1-based row number (RowIdx 0 is logged as row 1) and the returned
        /// artefact, which may be null. Returns that artefact.
        /// </summary>
        private object ImportArtefact(CoreComponent.CoreServices.ArtefactImportServices.IArtefactImporter importer,
            RowInfo rowInfo, Dictionary<string, string> propertyNameToExcelValueMapping, ref int importedArtefactsCount)
        {
            if (importer.ImportArtefact(propertyNameToExcelValueMapping, out ArtefactImportData.ArtefactImportLogEntry logEntry, out object importedArtefact))
            {
                if (logEntry.ArtefactImportResult == ArtefactImportData.ArtefactImportResult.Inserted
                    || logEntry.ArtefactImportResult == ArtefactImportData.ArtefactImportResult.Updated)
                {
                    if(importedArtefact.TryCastToIElement(out IElement artifactAsElement)) {
                        // For inserted or updated elements the state change to ImportedFromFile
                        // waits until the session operation completes; any exception it throws is
                        // caught and ignored.
                        Session.BeforeOperationCompletedEvent += (RiaSession srcSession, EventArgs args) => {
                            try
                            {
                                StateHandler.ChangeState(Session, artifactAsElement, "ImportedFromFile");
                            }
                            catch (Exception)
                            {
                                //ignore
                            }
                        };
                    }
                }
                
                // Only importer calls that return true count toward the flush threshold.
                importedArtefactsCount++;
                if (IsMaxImportedCountReached(importedArtefactsCount)) {
                    Session.Flush();
                }
            }

            logEntry.RowIndex = (rowInfo.RowIdx + 1);
            logEntry.CreatedOrUpdatedArtefact = importedArtefact;
            LogEntries.Add(logEntry);

            return importedArtefact;
        }

        private IEnumerable<RowInfo> GetRowInfos(FileProduct fileProduct) {
            IEnumerable<RowInfo> result;
            using (Stream fileToUploadStream = fileProduct.GetFileStream(fileProduct.ContentIdentifier, FileAccess.Read)) {
                result = CellsService.GetCellsServiceFromExtension(fileProduct.FileExtension, MasterMapping.CsvSeparator).GetRowInfosFromExcel(fileToUploadStream);
            }
            return result;
        }
        
        /// <summary>
        /// Starts with an empty string for each mapped property, then fills in the cells whose
        /// column is mapped. A column without value mappings passes the raw cell text, while one
        /// with value mappings translates it: with H mapped to High, a cell H gives High and a cell
        /// X keeps the empty string. ToDictionary throws if two mapped columns share a property
        /// name.
        /// </summary>
        private static Dictionary<string, string> CreatePropertyNameToExcelValueMapping(Dictionary<long, ExcelColumnToArtefactPropertyMapping> mappedColumns, RowInfo rowInfo) {
            var result = mappedColumns.Values.ToDictionary(v => v.ArtefactPropertyName, v => string.Empty);
            foreach (var existingValue in rowInfo.ExistingValues)
            {
                ExcelColumnToArtefactPropertyMapping columnProperty;
                if (mappedColumns.TryGetValue(existingValue.Key, out columnProperty))
                {
                    var existingPropName = columnProperty.ArtefactPropertyName;
                    var allMappings = columnProperty.ExcelValueToArtefactValueMappings;
                    if (!allMappings.Any())
                    {
                        result[existingPropName] = existingValue.Value;
                    }
                    else if (allMappings.Any(prop => prop.ExcelValue == existingValue.Value))
                    {
                        result[existingPropName] = allMappings.Where(prop => prop.ExcelValue == existingValue.Value).Select(s => s.PropertyValue).FirstOrDefault();
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// True on each multiple of MaxImportedArtefactsCount, e.g. for 1000 and 2000 but not for
        /// 999 or 1001.
        /// </summary>
        private static bool IsMaxImportedCountReached(int importedArtefactsCount) {
            return importedArtefactsCount % MaxImportedArtefactsCount == 0;
        }

        /// <summary>
        /// Adds one view entry per log entry to the import log dialog, creating the dialog on first
        /// use, colors each entry by its result and writes the whole log as HTML.
        /// </summary>
        public void SetLogText(List<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData.ArtefactImportLogEntry> logEntries)
        {
            if (logEntries == null)
            {
                return;
            }

            if (ImportDialog.ArtefactsImportErrorDialog == null)
            {
                ImportDialog.ArtefactsImportErrorDialog = ViewDataServiceFactory.QueryViewData<ImportLogDialogData>(Session, null);
            }

            var importLog = new Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData.ArtefactImportLog();
            foreach (var entry in logEntries)
            {
                importLog.LogEntries.Add(entry);

                // Entries that carry an artefact get view data queried for it; the others get
                // empty initialized view data.
                var importLogEntry = entry.CreatedOrUpdatedArtefact != null
                    ? ViewDataServiceFactory.QueryViewData<ImportLogEntryViewData>(Session, entry.CreatedOrUpdatedArtefact)
                    : ViewDataServiceFactory.InitViewData<ImportLogEntryViewData>(Session, null, 0, new List<Filter>());

                importLogEntry.LogText = entry.ToStringForClientLocalization();

                // Errors show light coral, inserts light green, updates light blue, settings
                // skips, unchanged and information rows light gray, and any other result white.
                if (entry.ArtefactImportResult == Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData.ArtefactImportResult.SkippedDueToAnError)
                {
                    importLogEntry.LogTextColor = Color.LightCoral;
                }
                else if (entry.ArtefactImportResult == Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData.ArtefactImportResult.SkippedDueToTheImportSettings)
                {
                    importLogEntry.LogTextColor = Color.LightGray;
                }
                else if (entry.ArtefactImportResult == Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData.ArtefactImportResult.Inserted)
                {
                    importLogEntry.LogTextColor = Color.LightGreen;
                }
                else if (entry.ArtefactImportResult == Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData.ArtefactImportResult.Updated)
                {
                    importLogEntry.LogTextColor = Color.LightBlue;
                }
                else if (entry.ArtefactImportResult == Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData.ArtefactImportResult.Unchanged)
                {
                    importLogEntry.LogTextColor = Color.LightGray;
                }
                else if (entry.ArtefactImportResult == Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData.ArtefactImportResult.Information)
                {
                    importLogEntry.LogTextColor = Color.LightGray;
                }
                else
                {
                    importLogEntry.LogTextColor = ColorTranslator.FromHtml("#FFFFFF");
                }
                ImportDialog.ArtefactsImportErrorDialog.LogEntriesList.Add(importLogEntry);
            }
            ImportDialog.ArtefactsImportErrorDialog.LogText = importLog.ToHtml();
            // HasImportErrors is only set to true here, when any entry has messages; it is not
            // cleared when none do.
            if (importLog.LogEntries.Any(entry => entry.Messages.Count > 0))
            {
                ImportDialog.HasImportErrors = true;
            }
        }
    }
}
