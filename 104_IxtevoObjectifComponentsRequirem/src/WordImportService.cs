/*
 * Runs a server-side import of requirements from a Word file product in three steps, all
 * dispatched by ExecuteCommand from an operation id. QueryImportRequirementsFromWordDialog reads
 * the document's section names into a settings view. QueryImportRequirementsFromWordImportsView
 * then loads the document again and splits it into headings of the chosen level, and lists them as
 * selectable imports. CreateRequirementsFromImportsView turns the selected imports into new or
 * updated requirements in a chosen package and reports one result per import. The imports view
 * carries a ServerFilePath under a per-machine temp directory between calls, and DeleteServerFile
 * removes that file at the end.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{

    public class WordImportService : IModelService
    {
        /// <summary>
        /// Only CreateRequirementsFromImportsView writes to this logger, for a failed create or
        /// update and for a result view that could not be queried.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(MailService));

        /// <summary>
        /// Every public entry point except DeleteServerFile checks this right on the context entity
        /// before doing any work.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT = ExportImportRights.ArtefactImport;

        /// <summary>
        /// Each read creates the directory if it is missing, so callers can combine paths with it
        /// and open or write files without checking first.
        /// </summary>
        private static string TempDirectory
        {
            get
            {
                string tempDirectory = Path.Combine(Path.GetTempPath(), @"ixteVo\WordImport");

                if (!Directory.Exists(tempDirectory))
                    Directory.CreateDirectory(tempDirectory);

                return tempDirectory;
            }
        }

        /// <summary>
        /// Keeps the product's base name and extension and inserts a fresh GUID, so repeated
        /// imports of the same file get distinct paths; for example "Spec.docx" becomes
        /// "Spec_&lt;guid&gt;.docx".
        /// </summary>
        private static string GetNewTempFileName(string fileProductName)
        {
            string tempFileName = Path.GetFileNameWithoutExtension(fileProductName);
            string fileExtension = Path.GetExtension(fileProductName);
            return string.Format("{0}_{1}{2}", tempFileName, Guid.NewGuid(), fileExtension);
        }

        /// <summary>
        /// Decides whether a client-supplied path may be opened or deleted. It resolves both sides
        /// to full paths before comparing, so ".." segments cannot climb out of the directory.
        /// </summary>
        private static bool IsInTempDirectory(string path)
        {
            // The trailing separator keeps a sibling folder from matching:
            // "...\WordImportX\a.docx" does not start with "...\WordImport\", but
            // "...\WordImport\a.docx" does.
            string baseDirectory = Path.GetFullPath(TempDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath;
            try
            {
                // GetFullPath throws on malformed input, which is treated the same as a path
                // outside the directory.
                fullPath = Path.GetFullPath(path);
            }
            catch
            {
                // Any failure while resolving the path counts as outside the temp directory.
                return false;
            }
            // The comparison ignores case, so a path that differs from the directory only in
            // letter case still counts as inside it.
            return fullPath.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase);
        }

        #region handling of imports view from word

        /// <summary>
        /// Builds the list of importable headings for the dialog. It expects the dialog data with
        /// its settings view as the first input view data, and it creates the imports view if the
        /// client has none yet. The document is read from the temp file named in ServerFilePath
        /// when that file can be opened, and from the file product's stored content otherwise.
        /// </summary>
        public ViewData QueryImportRequirementsFromWordImportsView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // verify corresponding export/import rights
             ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT);

            // need to get a kind of dialog data
            ImportRequirementsFromWordDialogData importRequirementsFromWordDialogData = inputViewDatas.FirstOrDefault() as ImportRequirementsFromWordDialogData;
            // A missing or wrongly typed first input view data fails here.
            if (importRequirementsFromWordDialogData == null)
                throw new Exception("inputViewDatas empty");
            if (importRequirementsFromWordDialogData.SettingsView == null)
                throw new Exception("settingsView not set");
            
            // fetch required base data
            ImportRequirementsFromWordSettingsViewData settingsViewData = importRequirementsFromWordDialogData.SettingsView;

            // On the first call the client has no imports view yet, so it is queried and attached
            // to the dialog data; on later calls the existing one, with its ServerFilePath, is
            // reused.
            if (importRequirementsFromWordDialogData.ImportsView == null)
            {
                ImportRequirementsFromWordImportsViewData importRequirementsFromWordImportsViewData = ViewDataServiceFactory.QueryViewData<ImportRequirementsFromWordImportsViewData>(session, contextEntity, ViewDataServices.None);
                if (importRequirementsFromWordImportsViewData == null)
                    throw new Exception("Query importsViewData failed");

                importRequirementsFromWordDialogData.ImportsView = importRequirementsFromWordImportsViewData;
            }

            // The context entity must be the Word file product itself, since its content is the
            // fallback source of the document.
            FileProduct fileProduct = contextEntity as FileProduct;
            if (fileProduct == null)
                throw new Exception("_MESSAGE_|FileProduct_Exception_ContextEntityIsNotFileProduct");

            Stream fileProductStream;
            bool isFileServerStream;
            // The stored path is used only when it is set and resolves inside the temp directory;
            // any other value makes the method read the file product's content instead.
            if (string.IsNullOrEmpty(importRequirementsFromWordDialogData.ImportsView.ServerFilePath) || !IsInTempDirectory(importRequirementsFromWordDialogData.ImportsView.ServerFilePath))
            {
                fileProductStream = fileProduct.GetContentFileStream(FileAccess.Read);
                isFileServerStream = false;
            }
            else // try to use the existing file shared
            {
                // If the temp file was deleted or cannot be opened for reading, the method falls
                // back to the stored content rather than failing.
                try
                {
                    fileProductStream = new FileStream(importRequirementsFromWordDialogData.ImportsView.ServerFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    isFileServerStream = true;
                }
                catch
                {
                    fileProductStream = fileProduct.GetContentFileStream(FileAccess.Read);
                    isFileServerStream = false;
                }
            }


            ITextDocument textDocument;
            // The stream is disposed right after loading, so the temp file is not held open while
            // headings are extracted.
            using (fileProductStream)
            {
                textDocument = new DocumentFactory().LoadTextDocument(fileProductStream);
            }

            // when the document was not taken from the shared directory, assign a new temp path
            if (!isFileServerStream)
                importRequirementsFromWordDialogData.ImportsView.ServerFilePath = Path.Combine(TempDirectory, GetNewTempFileName(fileProduct.Name));

            // The heading level comes from the settings view, which the dialog query sets to 2.
            // The section list depends on isFileServerStream, as described on
            // GetSectionIndizesToParse. The flag and the temp path are passed on to the document.
            IEnumerable<HeadingWithChildren> headingsWithChildren = textDocument.GetHeadingsWithChildren((int)settingsViewData.HeadingLevel, GetSectionIndizesToParse(settingsViewData, isFileServerStream), isFileServerStream, importRequirementsFromWordDialogData.ImportsView.ServerFilePath);

            // The list is cleared and rebuilt, so calling this again with changed settings
            // replaces the earlier headings. Every new entry starts selected.
            importRequirementsFromWordDialogData.ImportsView.AvailableImports.Items.Clear();

            foreach (HeadingWithChildren headingWithChildren in headingsWithChildren)
            {
                importRequirementsFromWordDialogData.ImportsView.AvailableImports.Add(new ImportRequirementsFromWordAvailableImportViewData
                {
                    Name = headingWithChildren.Heading,
                    Description = headingWithChildren.ChildrenContentRtf,
                    IsSelected = true
                });
            }

            return importRequirementsFromWordDialogData.ImportsView;
        }

        /// <summary>
        /// if document exists already in Server Temp, any selection is ignored
        /// </summary>
        private IEnumerable<int> GetSectionIndizesToParse(ImportRequirementsFromWordSettingsViewData settingsViewData, bool documentExists)
        {
            // Section numbers are 1-based and follow the order of settingsViewData.Sections. With
            // three sections and only the second unselected, this yields 1 and 3; when
            // documentExists is true it yields 1, 2 and 3.
            int index = 1;
            foreach (ImportRequirementsFromWordSectionViewData section in settingsViewData.Sections.Items)
            {
                if (section.IsSelected || documentExists)
                    yield return index;

                index++;
            }
        }

        #endregion

        #region creating requirements

        /// <summary>
        /// Records what happened to one requirement during the first loop of
        /// CreateRequirementsFromImportsView, so the second loop can build its result view after
        /// the flush.
        /// </summary>
        private struct RequirementImportInfo
        {
            internal Requirement Requirement { get; set; }

            internal RequirementImportResult RequirementImportResult { get; set; }
        }

        /// <summary>
        /// UpdateFailed entries still point to the existing requirement, whereas a failed create
        /// never produces an entry of this kind; those failures go straight into the results view.
        /// </summary>
        private enum RequirementImportResult
        {
            Created,
            Updated,
            CreateFailed,
            UpdateFailed,
        }

        /// <summary>
        /// Creates or updates one requirement per selected import in the package chosen in the
        /// imports view. It matches an import to an existing requirement by exact name and writes
        /// the import's heading text into Content. After flushing the session it queries a result
        /// view for each touched requirement. Failures are reported per import in the results view
        /// and do not stop the rest.
        /// </summary>
        public ViewData CreateRequirementsFromImportsView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // VerifyCreateAccess for the editor ui
             ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT);

            // requirement view datas
            ImportRequirementsFromWordImportsViewData importRequirementsFromWordImportsViewData = inputViewDatas.FirstOrDefault() as ImportRequirementsFromWordImportsViewData;
            if (importRequirementsFromWordImportsViewData == null)
                throw new ArgumentNullException("inputViewDatas");
            // The package comes from the client's selection, not from the context entity, so a
            // missing selection is rejected before any query.
            if (importRequirementsFromWordImportsViewData.SelectedPackageId == null)
                throw new ArgumentNullException("inputViewDatas", "selected package is null");

            // base data
            IPackage packageToImport = EntityService.QueryEntity<IPackage>(session, importRequirementsFromWordImportsViewData.SelectedPackageId);
            if (packageToImport == null)
                throw new Exception("_MESSAGE_|RequirementsComponent_Exception_SelectedPackageQueryFailed");

            // verify create rights for selected package
            EntityId packageId = EntityService.GetEntityId(session, packageToImport);

            // Create and write access are both required on the target package, because the import
            // may add new requirements and change existing ones.
            if (!packageId.HasCreateAccessKind())
            {
                throw new InsufficientAccessRightsException(AccessKind.Create, packageId.ElementAccessKind);
            }

            if (!packageId.HasWriteAccessKind())
            {
                throw new InsufficientAccessRightsException(AccessKind.Write, packageId.ElementAccessKind);
            }

            // All created requirements get the global requirement stereotype, which is also used
            // for the fallback result entries.
            IStereoType requirementStereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(Requirement));

            // try/catch for each important import item
            List<Requirement> existingRequirements = packageToImport.GetRequirements(session).ToList();
            IEnumerable<ImportRequirementsFromWordAvailableImportViewData> selectedImports = importRequirementsFromWordImportsViewData.AvailableImports.Items.Where(i => i.IsSelected);

            // fetching result view data
            ImportRequirementsFromWordResultsViewData importRequirementsFromWordResultsViewData = ViewDataServiceFactory.QueryViewData<ImportRequirementsFromWordResultsViewData>(session, contextEntity, ViewDataServices.None);
            if (importRequirementsFromWordResultsViewData == null)
                throw new Exception("Query resultsViewData failed");

            List<RequirementImportInfo> createdOrUpdatedRequirements = new List<RequirementImportInfo>();

            // Sets the revision point description before any requirement is saved or updated.
            CreateRevisionService.SetRevisionPointDesciption(session, "Word Import");
            foreach (ImportRequirementsFromWordAvailableImportViewData import in selectedImports)
            {
                bool? isUpdateRequirement = null; // null in case of an error before the requirement is created or updated; for log

                Requirement existingRequirement = null;
                try
                {
                    existingRequirement = existingRequirements.FirstOrDefault(requirement => requirement.Name == import.Name);

                    // created requirements
                    if (existingRequirement == null)
                    {
                        isUpdateRequirement = false;

                        // New requirements are marked fixed with zero planned workload and take
                        // the import's Rich Text Format heading content as their Content.
                        Requirement newRequirement = new Requirement(session)
                        {
                            Name = import.Name,
                            StereoType = requirementStereoType,
                            Content = import.Description,
                            Package = packageToImport,
                            IsFixed = true,
                            PlannedWorkload = 0
                        };

                        // The identifier is generated after the object exists because generation
                        // reads the stereotype and instance set in the initializer.
                        newRequirement.Identifier = GenerateNewIdentifier(session, newRequirement);
                        session.Save(newRequirement);

                        createdOrUpdatedRequirements.Add(new RequirementImportInfo
                        {
                            Requirement = newRequirement,
                            RequirementImportResult = RequirementImportResult.Created
                        });

                        // set wordimport state for each created requirement
                        session.BeforeOperationCompletedEvent += delegate
                        {
                            try
                            {
                                StateHandler.ChangeState(session, newRequirement.Instance, "ImportedFromFile");
                            }
                            catch (Exception)
                            {
                            }
                        };
                    }
                    // updated requirements
                    else
                    {
                        isUpdateRequirement = true;

                        // Only Content is overwritten on an update; name, stereotype, identifier
                        // and package stay as they were.
                        existingRequirement.Content = import.Description;
                        session.SaveOrUpdate(existingRequirement);
                        // Updates request an automatic revision on transaction commit; new
                        // requirements do not.
                        CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, existingRequirement);

                        createdOrUpdatedRequirements.Add(new RequirementImportInfo
                        {
                            Requirement = existingRequirement,
                            RequirementImportResult = RequirementImportResult.Updated
                        });

                        // set wordimport state for each updated requirement
                        session.BeforeOperationCompletedEvent += delegate
                        {
                            try
                            {
                                StateHandler.ChangeState(session, existingRequirement.Instance, "ImportedFromFile");
                            }
                            catch (Exception)
                            {
                            }
                        };
                    }
                }
                catch (Exception e)
                {
                    // this requirement has to be handled as not updated or created
                    //  => viewdata Failurereason has to be set
                    _logger.Error(string.Format("Word-Import: Error {0} requirement", isUpdateRequirement.GetValueOrDefault() ? "updating" : "creating"), e);
                    // A null flag, as when the name lookup itself throws, is treated as a create
                    // failure by GetValueOrDefault.
                    if (isUpdateRequirement.GetValueOrDefault())
                    {
                        // An update failure keeps the existing requirement in the list so the
                        // second loop can still query its current data and mark it failed.
                        createdOrUpdatedRequirements.Add(new RequirementImportInfo
                        {
                            Requirement = existingRequirement,
                            RequirementImportResult = RequirementImportResult.UpdateFailed
                        });
                    }
                    else
                    {
                        // if creation failed, create the result entry here
                        // because no requirement is created to be queried later
                        importRequirementsFromWordResultsViewData.Results.Add(new ImportRequirementsFromWordResultViewData
                        {
                            Name = import.Name,
                            StereoTypeId = EntityService.GetEntityId(session, requirementStereoType),
                            StereoTypeName = requirementStereoType.Name,
                            IsImportFailed = true,
                            ImportFailureReason = "RequirementsComponent_Exceptions_CreateFailed",
                            IsUpdatedRequirement = false
                        });
                    }
                }
                
            }

            // Pending saves are flushed before the second loop queries a result view data for each
            // requirement.
            session.Flush();

            // Results from this loop are appended after any create failures already added above,
            // so the results view lists those failures first and the remaining imports in their
            // selection order.
            foreach (RequirementImportInfo createdOrUpdatedRequirementsImportInfo in createdOrUpdatedRequirements)
            {
                ImportRequirementsFromWordResultViewData resultViewData = ViewDataServiceFactory.QueryViewData<ImportRequirementsFromWordResultViewData>(session, createdOrUpdatedRequirementsImportInfo.Requirement, ViewDataServices.None);
                // If the result query returns nothing, a failed entry is built from the
                // requirement's name, with a reason chosen from the recorded result: Created maps
                // to CreateFailed and anything else to UpdateFailed.
                if (resultViewData == null)
                {
                    _logger.Error("Word-Import: Querying the updated requirement failed.");
                    resultViewData = new ImportRequirementsFromWordResultViewData
                    {
                        Name = createdOrUpdatedRequirementsImportInfo.Requirement.Name,
                        StereoTypeId = EntityService.GetEntityId(session, requirementStereoType),
                        StereoTypeName = requirementStereoType.Name,
                        IsImportFailed = true,
                        ImportFailureReason = createdOrUpdatedRequirementsImportInfo.RequirementImportResult == RequirementImportResult.Created ? "RequirementsComponent_Exceptions_CreateFailed" : "RequirementsComponent_Exceptions_UpdateFailed"
                    };
                }
                // Updated and UpdateFailed both count as updates, so the client can tell an
                // overwritten requirement from a new one even when the update failed.
                resultViewData.IsUpdatedRequirement = createdOrUpdatedRequirementsImportInfo.RequirementImportResult == RequirementImportResult.Updated || createdOrUpdatedRequirementsImportInfo.RequirementImportResult == RequirementImportResult.UpdateFailed;
                // handle cases of exceptions that didn't prevent the requirement to be created or updated
                if (createdOrUpdatedRequirementsImportInfo.RequirementImportResult == RequirementImportResult.UpdateFailed)
                {
                    resultViewData.IsImportFailed = true;
                    resultViewData.ImportFailureReason = "RequirementsComponent_Exceptions_UpdateFailed";
                }
                importRequirementsFromWordResultsViewData.Results.Add(resultViewData);
            }

            return importRequirementsFromWordResultsViewData;
        }

        /// <summary>
        /// The final argument to GenerateIdentifier is always true for requirements created by this
        /// service.
        /// </summary>
        private static string GenerateNewIdentifier(RiaSession session, Requirement requirement)
        {
            return Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration.IdentifierGeneration.GenerateIdentifier(session, requirement.StereoType, requirement.Instance, true);
        }

        #endregion

        #region handling of settings dialog

        /// <summary>
        /// Opens the import dialog for a Word file product. It reads the document from the
        /// product's stored content, never from the temp directory, and fills the settings view
        /// with one selected entry per section name. The heading level is set to 2. The section
        /// order here fixes the 1-based numbers that GetSectionIndizesToParse later sends to the
        /// document.
        /// </summary>
        public ViewData QueryImportRequirementsFromWordDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // VerifyCreateAccess for the editor ui
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT);

            FileProduct fileProduct = contextEntity as FileProduct;
            if (fileProduct == null)
                throw new Exception("_MESSAGE_|FileProduct_Exception_ContextEntityIsNotFileProduct");

            ImportRequirementsFromWordDialogData importRequirementsFromWordDialogData = ViewDataServiceFactory.QueryViewData<ImportRequirementsFromWordDialogData>(session, contextEntity, ViewDataServices.None);
            if (importRequirementsFromWordDialogData == null)
                throw new Exception("query dialog failed");

            // in this sub view data, the right settings will be stored
            ImportRequirementsFromWordSettingsViewData settingsViewData = ViewDataServiceFactory.QueryViewData<ImportRequirementsFromWordSettingsViewData>(session, contextEntity, ViewDataServices.None);
            if (settingsViewData == null)
                throw new Exception("query settings failed");

            // Level 2 is the starting value the client sees; the imports view query later casts
            // whatever value the settings carry to int.
            settingsViewData.HeadingLevel = 2;

            // The content stream is disposed once the section names are read.
            using (Stream activeFileProductStream = fileProduct.GetContentFileStream(FileAccess.Read))
            {
                IEnumerable<string> sectionNames = new DocumentFactory().LoadTextDocument(activeFileProductStream).GetSectionNames();

                foreach (string sectionName in sectionNames)
                {
                    // Sections are appended to whatever the queried settings view already holds,
                    // each one initially selected.
                    settingsViewData.Sections.Add(new ImportRequirementsFromWordSectionViewData
                    {
                        Name = sectionName,
                        IsSelected = true
                    });
                }
            }

            // The settings view is attached to the dialog data so that the imports view query can
            // find it as SettingsView on the same object.
            importRequirementsFromWordDialogData.SettingsView = settingsViewData;

            return importRequirementsFromWordDialogData;
        }

        #endregion

        #region Implementation of IModelService

        /// <summary>
        /// Maps the operation id to one of four public methods, using exact, case-sensitive string
        /// comparison, and returns that method's view data. Any other id throws, so a new operation
        /// needs its own branch here.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "QueryImportRequirementsFromWordImportsView")
            {
                result = QueryImportRequirementsFromWordImportsView(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateRequirementsFromImportsView")
            {
                result = CreateRequirementsFromImportsView(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryImportRequirementsFromWordDialog")
            {
                result = QueryImportRequirementsFromWordDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteServerFile")
            {
                result = DeleteServerFile(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Removes the temp copy of the document named by an imports view. It always returns null,
        /// whether or not anything was deleted.
        /// </summary>
        public ViewData DeleteServerFile(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ImportRequirementsFromWordImportsViewData importRequirementsFromWordImportsViewData = inputViewDatas.FirstOrDefault() as ImportRequirementsFromWordImportsViewData;
            // A missing imports view or an empty path means there is nothing to delete, so the
            // call returns without touching the file system.
            if (importRequirementsFromWordImportsViewData == null || string.IsNullOrEmpty(importRequirementsFromWordImportsViewData.ServerFilePath))
                return null;

            // Only paths inside the temp directory are deleted; any other path is left alone
            // without an error.
            if (!IsInTempDirectory(importRequirementsFromWordImportsViewData.ServerFilePath))
                return null;

            try
            {
                // File.Delete does not throw when the file is already gone, and any other failure,
                // such as a locked file, is swallowed so the call still returns normally.
                File.Delete(importRequirementsFromWordImportsViewData.ServerFilePath);
            }
            catch
            {
                // ignore if not deleted
            }

            return null;
        }
    }
}
