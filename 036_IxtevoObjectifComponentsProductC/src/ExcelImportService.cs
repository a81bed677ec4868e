using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImport;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{

    public class ExcelImportService : IModelService
    {
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT = ExportImportRights.ArtefactImport;

        #region Interface Implementation
        /// <summary>
        /// Execute a command (service method) with the given operationId on this factory's entity
        /// </summary>
        /// <param name="operationId">The ID of the operation/command to execute</param>
        /// <param name="session">The current session</param>
        /// <param name="contextEntity">The entity to execute the operation on</param>
        /// <param name="inputViewDatas">Input view data of all given templates</param>
        /// <param name="filter">The filter to use for relationship navigation</param>
        /// <returns>Returns new view datas if requested by the operation</returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData responseViewData = null;
            // Operation ids are matched exactly and case-sensitively; anything else throws.
            if (operationId == "ImportArtefactsFromExcel")
            {
                responseViewData = ImportArtefactsFromExcel(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ImportArtefactsFromExcelAndWriteLogAsFileProduct")
            {
                responseViewData = ImportArtefactsFromExcelAndWriteLogAsFileProduct(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}"); //No translation required; Technical error
            }

            return responseViewData;
        }
        #endregion Interface Implementation

        #region Business Logic
        public ViewData ImportArtefactsFromExcel(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Rights are verified before the input is inspected, so a caller without
            // ArtefactImport rights fails even when no dialog data was sent.
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT);

            // Only the first dialog of that type is used; with none, the command returns null
            // without error.
            var artefactsFromExcelDialogData = inputViewDatas.OfType<ArtefactsFromExcelDialogData>().FirstOrDefault();
            if (artefactsFromExcelDialogData == null)
            {
                return null;
            }

            if (!(contextEntity is FileProduct fileProduct))
            {
                throw new Exception(string.Format("_MESSAGE_|FileProduct_Exception_ContextEntityIsNotFileProduct|"));
            }

            // The owner must exist and grant write access; otherwise the import stops here, before
            // any importer is created.
            var targetOwner = GetTargetOwnerFromDialog(session, artefactsFromExcelDialogData);
            var targetOwnerId = EntityService.GetEntityId(session, targetOwner);
            if (!targetOwnerId.HasWriteAccessKind())
            {
                throw new InsufficientAccessRightsException(AccessKind.Write, targetOwnerId.ElementAccessKind);
            }

            // Without a mapping dialog nothing is imported and null is returned, after the rights
            // and owner checks have already passed.
            var mappingDialog = artefactsFromExcelDialogData.MappingDialog;
            if (mappingDialog == null)
            {
                return null;
            }

            var masterMappingWithoutWorkloads = mappingDialog.Master;
            var detailMappingWithWorkloads = mappingDialog.Detail;
            // GetArtefactImporterFromFactory returns null only for a null mapping. So a null
            // master here means the dialog had no Master mapping, while a missing Detail simply
            // leaves detailImporter null.
            var masterImporter = GetArtefactImporterFromFactory(masterMappingWithoutWorkloads);
            var detailImporter = GetArtefactImporterFromFactory(detailMappingWithWorkloads);
            if (masterImporter == null)
            {
                throw new Exception("TargetPackage_Exception_NotFound");
            }

            // ExcelImporter performs the actual import; the response is its ImportDialog, which
            // carries the results back to the caller.
            var excelImporter = new ExcelImporter(session, fileProduct, artefactsFromExcelDialogData, targetOwner);
            excelImporter.Execute(masterImporter, detailImporter);

            return excelImporter.ImportDialog;
        }

        public ViewData ImportArtefactsFromExcelAndWriteLogAsFileProduct(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT);

            var settings = inputViewDatas.OfType<ArtefactImportSettingViewData>().FirstOrDefault();
            if (settings == null)
            {
                return null;
            }

            if (!(contextEntity is FileProduct fileProduct))
            {
                throw new Exception(string.Format("_MESSAGE_|FileProduct_Exception_ContextEntityIsNotFileProduct|"));
            }

            // The dialog service is resolved by its fully qualified name string and receives every
            // settings item of this type, not only the first one checked above.
            var artefactImportDialogData = ModelServiceFactory.ExecuteCommand(
                session,
                "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService",
                "CreateDialogAndMappingsFromFile",
                fileProduct,
                inputViewDatas.OfType<ArtefactImportSettingViewData>(),
                Enumerable.Empty<Filter>()
            ) as ArtefactsFromExcelDialogData;

            if (artefactImportDialogData == null)
            {
                throw new Exception(string.Format("_MESSAGE_|ArtefactsFromExcelDialogDataNotFound"));
            }

            // Passing fileProduct as the context means the rights and FileProduct checks run again
            // inside ImportArtefactsFromExcel.
            artefactImportDialogData = ImportArtefactsFromExcel(session, fileProduct, new[] { artefactImportDialogData }, filter) as ArtefactsFromExcelDialogData;
            var importLogDialog = artefactImportDialogData.ArtefactsImportErrorDialog;
            // For a source named "Requirements.xlsx" this gives "Requirements_importLog.log". It
            // is looked up by exact name among the files of the same parent directory.
            var logFileName = $"{Path.GetFileNameWithoutExtension(fileProduct.Name)}_importLog.log";
            var existingLogFile = fileProduct.ParentDirectoryProduct.FileProducts.FirstOrDefault(fp => fp.Name == logFileName);

            var now = DateTime.UtcNow;
            if (existingLogFile == null)
            {
                // A new log file takes the global FileProduct stereotype and the initial state of
                // that stereotype's state machine in the parent directory's context. Its size and
                // checksum start at 0 and empty and are filled in after writing.
                var stereoType = session.GetGlobalStereoTypeByType(typeof(FileProduct));
                var initialState = stereoType.GetContextStateMachine(session, session.GetContext(fileProduct.ParentDirectoryProduct)).GetInitialState();
                existingLogFile = new FileProduct
                {
                    Name = logFileName,
                    StereoType = stereoType,
                    CurrentState = initialState,
                    FileCreationDate = now,
                    FileAccessDate = now,
                    FileModificationDate = now,
                    FileSizeInBytes = 0,
                    Checksum = string.Empty
                };
                existingLogFile.ParentDirectoryProduct = fileProduct.ParentDirectoryProduct;
                session.Save(existingLogFile);
                session.Flush(); //Flush directly because further operations depend on it
            }
            else
            {
                // For an existing log only the access and modification dates move; the creation
                // date is kept.
                existingLogFile.FileAccessDate = now;
                existingLogFile.FileModificationDate = now;
                session.Save(existingLogFile);
                session.Flush(); //Flush directly because further operations depend on it
            }

            using (var fileStream = existingLogFile.GetFileStream("Content", false, FileAccess.ReadWrite))
            {
                // Truncating first ensures no bytes from a longer earlier log remain after the new
                // text.
                fileStream.SetLength(0);
                // Each entry's LogText is localized and the entries are joined with
                // Environment.NewLine, with no trailing newline. The text is encoded as UTF-8
                // without a byte order mark.
                using (var spreadsheetStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(
                                                                     string.Join(
                                                                         Environment.NewLine,
                                                                         importLogDialog.LogEntriesList.Items.Select(entry => LocalizationService.Localize(entry.LogText))
                                                                     )
                                                                 )))
                {
                    spreadsheetStream.CopyTo(fileStream);
                }

                // Rewinds so the MD5 hash covers the content just written. BitConverter formats it
                // as uppercase hex byte pairs separated by hyphens.
                fileStream.Position = 0;
                using (var md5 = System.Security.Cryptography.MD5.Create())
                {
                    existingLogFile.Checksum = BitConverter.ToString(md5.ComputeHash(fileStream));
                }

                // Length after writing equals the number of encoded log bytes, since the stream
                // was truncated first.
                existingLogFile.FileSizeInBytes = fileStream.Length;
                fileStream.Close();
            }

            // The revision is created when the transaction commits. The command itself returns no
            // view data.
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, existingLogFile, true, true);
            return null;
        }
        #endregion Business Logic

        #region Classes, structures and methods
        /// <summary>
        /// Chooses the owner by priority. A selected activity id wins; otherwise, if the artefact
        /// type name is exactly the IElement interface name, any element is looked up by the
        /// package id; in all other cases only a package is accepted. Each branch throws if the
        /// lookup finds nothing.
        /// </summary>
        private static IElement GetTargetOwnerFromDialog(RiaSession session, ArtefactsFromExcelDialogData excelImportDialog)
        {
            IElement targetOwner;
            if (excelImportDialog.SelectedActivityId != null)
            {
                targetOwner = EntityService.QueryEntity<Activity>(session, excelImportDialog.SelectedActivityId);
                if (targetOwner == null)
                {
                    throw new Exception("TargetActivity_Exception_NotFound");
                }
            }
            else if (excelImportDialog.ArtefactTypeFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
            {
                targetOwner = EntityService.QueryEntity<IElement>(session, excelImportDialog.SelectedPackageId);
                if (targetOwner == null)
                {
                    throw new Exception("TargetPackage_Exception_NotFound");
                }
            }
            else
            {
                targetOwner = EntityService.QueryEntity<IPackage>(session, excelImportDialog.SelectedPackageId);
                if (targetOwner == null)
                {
                    throw new Exception("TargetPackage_Exception_NotFound");
                }
            }

            return targetOwner;
        }

        /// <summary>
        /// Returns null for a null mapping, which lets the optional detail mapping be absent. A
        /// missing type name, or a type that ArtefactImportersFactory does not know, throws with a
        /// message key, the latter including the type name.
        /// </summary>
        private static IArtefactImporter GetArtefactImporterFromFactory(ArtefactsExcelMappingViewData mapping)
        {
            if (mapping == null)
            {
                return null;
            }
            var artefactType = mapping.ArtefactTypeFullName;
            if (string.IsNullOrEmpty(artefactType))
            {
                throw new Exception(string.Format("_MESSAGE_|ArtefactType_Exception_ArtefactType|"));
            }
            if (!ArtefactImportersFactory.TryGetArtefactImporter(artefactType, out var artefactImporter))
            {
                throw new Exception(string.Format("_MESSAGE_|ArtefactType_Exception_ArtefactImporterNotFound|<{0}>", artefactType));
            }
            return artefactImporter;
        }
        #endregion Classes, structures and methods
    }
}
