/*
 * Builds conflict-browser view data from XMI differences in two ways: a stored revision against
 * another revision or the current element, and an uploaded encrypted XMI file against a project.
 * For revision compares, each side is exported to a temporary partial XMI file, both paths go to
 * XmiConflictBrowserBuilder, and a finally block deletes those files whatever the outcome.
 * SetRevisionInfo then copies revision point data onto the browser and stores the conflict
 * information in extended session data under a fixed key. For file compares, rights are checked,
 * the file is decrypted and validated as a project export, an import type is chosen from UUID and
 * migration GUID, and the differences are computed. Helpers also prepare the variant owner dialog
 * and the template variants dialog.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
    public partial class ReplicationService : IModelService
    {
        #region Revision compare

        /// <summary>
        /// Takes one or two ElementHistoryEntryViewData inputs. With one, that revision is compared
        /// with the current version of contextEntity; with two, the first revision is compared with
        /// the second. Any other count, or inputs of another type, fails the argument checks below.
        /// Returns null when an export or the difference build produces nothing.
        /// </summary>
        public ViewData ShowDifferencesFromRevisionToCurrentOrRevision(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Declared outside the try so the finally block can delete whichever temporary files
            // were already created.
            bool compareWithOtherRevision = false;
            ElementHistoryEntryViewData revisionOrCurrent = null, otherRevision = null;
            string pathToPartialXmiBase = null, pathToPartialXmiRevisionOrCurrent = null;
            try
            {
                var inputViewDataList = inputViewDatas.ToList();
                // For example, three inputs match neither branch, so revisionOrCurrent stays null
                // and the ArgumentException below is thrown.
                if (inputViewDataList.Count == 1)
                {
                    revisionOrCurrent = inputViewDataList[0] as ElementHistoryEntryViewData;
                }
                else if (inputViewDataList.Count == 2)
                {
                    compareWithOtherRevision = true;
                    revisionOrCurrent = inputViewDataList[0] as ElementHistoryEntryViewData;
                    otherRevision = inputViewDataList[1] as ElementHistoryEntryViewData;
                }

                if (revisionOrCurrent == null)
                {
                    throw new ArgumentException("No revisions to compare found.", "inputViewDatas");
                }

                // Catches two inputs where the second is not a history entry; the first alone is
                // not enough in that case.
                if (compareWithOtherRevision && otherRevision == null)
                {
                    throw new ArgumentException("No revisions to compare found.", "inputViewDatas");
                }

                var revisionService = new RevisionService();
                var entity = EntityService.QueryEntity(session, revisionOrCurrent.EntityId);

                _logger.Info("Revision compare : exporting base revision...");
                // A result that is not FileInfoViewData becomes null through the cast and is
                // handled like a failed export.
                var firstResult = revisionService.ExportRevisionForRevisionCompare(session, entity, revisionOrCurrent, filter) as FileInfoViewData;
                _logger.Info("Revision compare : exporting base revision finished");

                if (firstResult == null)
                {
                    return null;
                }

                // The path is recorded right away so the finally block deletes the file even if a
                // later step throws.
                pathToPartialXmiBase = firstResult.FilePath;

                ActiveXmiConflictInformation activeXmiConflictInformation;

                // otherRevision is only non-null on the two-input path, so this branch is the
                // revision-to-revision compare.
                if (otherRevision != null)
                {
                    var otherEntity = EntityService.QueryEntity(session, otherRevision.EntityId);
                    _logger.Info("Revision compare : exporting revision to compare...");
                    var secondResult = revisionService.ExportRevisionForRevisionCompare(session, otherEntity, otherRevision, filter) as FileInfoViewData;
                    _logger.Info("Revision compare : exporting revision to compare finished");

                    if (secondResult == null)
                    {
                        return null;
                    }

                    pathToPartialXmiRevisionOrCurrent = secondResult.FilePath;
                }
                else
                {
                    // rule: get element to which verion points, if not in revision. Need to get element for version of other revision
                    if (contextEntity is IElementRevision)
                    {
                        // The revision entity is replaced by the live element with the same UUID;
                        // if none is found the result is null and the check below rejects it.
                        contextEntity = GetEntityPerUuid<IElement>(session, (contextEntity as IElementRevision).Uuid);
                    }
                    else if (contextEntity is AbstractDomainEntityWrapperRevision)
                    {
                        // If the unwrapped instance is not a domain element revision,
                        // contextEntity stays the wrapper and is exported as it is.
                        var wrapperInstance = (contextEntity as AbstractDomainEntityWrapperRevision).GetInstance();
                        var domainEntityRevision = wrapperInstance as IDomainElementRevision;
                        if (domainEntityRevision != null)
                        {
                            contextEntity = GetEntityPerUuid<IElement>(session, domainEntityRevision.Uuid);
                        }
                    }

                    // if entity is null export current version does not work -> error message
                    if (contextEntity == null)
                    {
                        // The message-key string is logged by the catch block below and rethrown
                        // to the caller.
                        throw new Exception("_MESSAGE_|ConflictDialog_CurrentVersionDeleted");
                    }

                    _logger.Info("Revision compare : exporting entity to compare...");
                    // A result that is not ExportPackagesDialogData is treated as a failed export.
                    var secondResult = ExportElement(session, contextEntity, null, filter, ExportType.RevisionCompare) as ExportPackagesDialogData;
                    _logger.Info("Revision compare : exporting entity to compare finished");

                    if (secondResult == null)
                    {
                        return null;
                    }

                    pathToPartialXmiRevisionOrCurrent = secondResult.FilePath;
                }

                _logger.Info("Revision compare : processing differences...");
                // In current-version mode contextEntity is the resolved live element; in
                // revision-to-revision mode it is still the caller's value. The builder fills
                // activeXmiConflictInformation through the out parameter.
                var result = XmiConflictBrowserBuilder.ShowDifferencesBetweenRevisionAndCurrentOrRevision(session, contextEntity, pathToPartialXmiBase, pathToPartialXmiRevisionOrCurrent, out activeXmiConflictInformation);
                _logger.Info("Revision compare : processing differences finished");

                if (result == null)
                {
                    return null;
                }

                SetRevisionInfo(session, activeXmiConflictInformation, revisionOrCurrent, otherRevision, result, compareWithOtherRevision);
                return result;
            }
            catch (Exception ex)
            {
                // Logs and rethrows with the original stack; the finally block still removes the
                // temporary files.
                _logger.Error(ex);
                throw;
            }
            finally
            {
                // File.Delete does not throw when the file is already gone, so a file removed
                // elsewhere does not mask the real result.
                if (!string.IsNullOrEmpty(pathToPartialXmiBase))
                {
                    File.Delete(pathToPartialXmiBase);
                }

                if (!string.IsNullOrEmpty(pathToPartialXmiRevisionOrCurrent))
                {
                    File.Delete(pathToPartialXmiRevisionOrCurrent);
                }
            }
        }

        /// <summary>
        /// Copies revision point ids onto the conflict information, fills the dates and
        /// descriptions shown in the browser, and marks which kind of comparison produced it.
        /// </summary>
        private static void SetRevisionInfo(RiaSession session, ActiveXmiConflictInformation activeXmiConflictInformation, ElementHistoryEntryViewData sourceRevisionViewData, ElementHistoryEntryViewData targetRevisionViewData,
            ConflictBrowserViewData conflictBrowser, bool isConflictsBetweenRevisions)
        {
            activeXmiConflictInformation.RevisionRevisionPointId = sourceRevisionViewData.RevisionPointId;
            // Without a target revision, the value set by the builder is kept, with a missing
            // value replaced by its type's default.
            activeXmiConflictInformation.RevisionOrOriginalRevisionPointId = (targetRevisionViewData != null) ? targetRevisionViewData.RevisionPointId : activeXmiConflictInformation.RevisionOrOriginalRevisionPointId.GetValueOrDefault();

            // Requires the source view data to carry a revision point id; a null value makes
            // .Value throw InvalidOperationException.
            var revisionPoint = session.GetRevisionPointInstance(activeXmiConflictInformation.RevisionRevisionPointId.Value);
            conflictBrowser.BaseRevisionDate = revisionPoint.Time;
            conflictBrowser.BaseRevisionDescription = revisionPoint.Description;
            
            // Only a revision-to-revision compare has a second revision point whose date and
            // description can be shown.
            if (isConflictsBetweenRevisions)
            {
                if (activeXmiConflictInformation.RevisionOrOriginalRevisionPointId.HasValue)
                {
                    var otherRp = session.GetRevisionPointInstance(activeXmiConflictInformation.RevisionOrOriginalRevisionPointId.Value);
                    conflictBrowser.ContextRevisionDate = otherRp.Time;
                    conflictBrowser.ContextRevisionDescription = otherRp.Description;
                }
            }
            
            // Stored under a fixed key, so a later compare in the same session replaces this one.
            session.SetExtendedSessionData("ActiveXmiConflictInformation", activeXmiConflictInformation);
            conflictBrowser.ImportType = isConflictsBetweenRevisions ? ReplicationConstants.ImportType.ConflictOnRevisions : ReplicationConstants.ImportType.ConflictOnRevisionWithCurrentVersion;
            conflictBrowser.IsXmiMerge = true;
        }

        #endregion

        #region Conflict on element - xmi merge

        /// <summary>
        /// Delegates entirely to XmiConflictDetailBuilder; contextEntity and filter are not used.
        /// </summary>
        public ViewData QueryConflictDetailForXmiMerge(RiaSession session, Object contextEntity, ConflictEntityInformationData inputViewData, IEnumerable<Filter> filter)
        {
            return XmiConflictDetailBuilder.QueryEntityConflictDetail(session, inputViewData);
        }

        #endregion

        /// <summary>
        /// Compares the encrypted XMI file at inputViewData.FilePath with the project identified by
        /// inputViewData.EntityId and returns the conflict browser data.
        /// </summary>
        public ViewData ShowDifferencesFromXmiToProject(RiaSession session, object contextEntity, ImportProjectDialogData inputViewData, IEnumerable<Filter> filter)
        {
            // If the rights check throws, the method leaves before the uploaded file is opened or
            // deleted.
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, ExportImportRights.SxmiImport);
            ConflictBrowserViewData conflictBrowserViewData = null;

            // Set through ref by InitConflictBrowserViewData when later processing still needs the
            // uploaded file; otherwise the file is deleted at the end.
            bool deleteFileAfterDelayedProcessing = false;

            // The same decrypting stream is handed in turn to the organization check, the project
            // scan and the difference search.
            using (var encryptedInputStream = new ExportImportEncryptedStream(inputViewData.FilePath, ExportImportEncryptedStream.TransformType.Decrypt))
            {
                try
                {
                    var exportImport = new EntitiesExportImport();

                    var contextProject = EntityService.QueryEntity<Project>(session, inputViewData.EntityId);
                    long rootOrganizationId = contextProject.GetTopmostOrganization().Id;

                    // A file holding a full organization is rejected here, so only project exports
                    // reach the scan below.
                    if (this.CheckForFullOrganization(encryptedInputStream, false))
                    {
                        throw new ArgumentException("_MESSAGE_|ReplicationService_Exception_NoValidProjectFile");
                    }

                    // check whether xmi file is real xmi properly
                    XmiFileProjectInfo xmiFileProjectInfo = null;
                    // ScanXmiForProject fills xmiFileProjectInfo by ref; a null result or an
                    // invalid project definition means no importable project was found.
                    EntitiesExportImport.ScanXmiForProject(encryptedInputStream, ref xmiFileProjectInfo);
                    
                    if (xmiFileProjectInfo == null || !xmiFileProjectInfo.HasValidProjectDefinition())
                    {
                        throw new ArgumentException("_MESSAGE_|ReplicationService_Exception_NoProjectFoundForImport");
                    }

                    var importType = GetImportTypeForShowDifferencesFromXmiToProject(xmiFileProjectInfo, contextProject, out bool importInSameProject);
                    // Only migration merges are checked further; plain merges pass straight
                    // through.
                    AssertXmiFileConsistencyForShowDifferencesFromXmiToProject(session, xmiFileProjectInfo, importType);

                    // Guid.Parse throws FormatException if the file's owner UUID is not a valid
                    // GUID string.
                    var ownerUuidForConflictBrowser = new List<Guid> { Guid.Parse(xmiFileProjectInfo.OwnerUuid) };
                    var containingUuidToContainerVariantMap = InitOriginalToVariantMap(xmiFileProjectInfo.Uuid, contextProject);

                    var conflictList = exportImport.FindDifferenceFromXmiToProject(encryptedInputStream, rootOrganizationId, contextProject, importType, importInSameProject, session, ownerUuidForConflictBrowser, containingUuidToContainerVariantMap, false, false);

                    conflictBrowserViewData = InitConflictBrowserViewData(session, exportImport, conflictList, inputViewData.FilePath, ref deleteFileAfterDelayedProcessing);
                }
                finally
                {
                    // Dispose at the end of the using closes it again; either way the file is
                    // released before the delete below.
                    encryptedInputStream.Close();
                }
            }

            // Reached only when no exception was thrown, so a failed compare leaves the uploaded
            // file on disk.
            if (!deleteFileAfterDelayedProcessing)
            {
                File.Delete(inputViewData.FilePath);
            }

            return conflictBrowserViewData;
        }

        #region Private helper methods

        /// <summary>
        /// Runs the schema version check and then the stub check, and only for a migration merge.
        /// </summary>
        private void AssertXmiFileConsistencyForShowDifferencesFromXmiToProject(RiaSession riaSession, XmiFileProjectInfo xmiFileProjectInfo, ImportType importType)
        {
            if (importType != ImportType.MigrateMerge)
            {
                return;
            }

            this.AssertXmiFileSchemaVersionForFindDifferenceFromXmiToMigratedProject(riaSession, xmiFileProjectInfo, importType);

            this.AssertXmiFileProjectNotStubForFindDifferenceFromXmiToMigratedProject(riaSession, xmiFileProjectInfo, importType);
        }

        /// <summary>
        /// This method gets the exported database schema version from xmi file and compares it with the schema of database.
        /// In case both are identically, everything is ok.
        /// In cse they are differently XMI files are faulty.
        /// </summary>
        private void AssertXmiFileSchemaVersionForFindDifferenceFromXmiToMigratedProject(RiaSession riaSession, XmiFileProjectInfo xmiFileProjectInfo, ImportType importType)
        {
            if (importType != ImportType.MigrateMerge)
            {
                return;
            }

            // A missing, empty or whitespace schema version aborts before the database is queried.
            if (string.IsNullOrWhiteSpace(xmiFileProjectInfo.ExportProductSchemaVersion))
            {
                this._logger.Error("Migration aborted: The import file does not contain a schema version. Reason: Schema version is required to process migration to the database.");
                throw new ArgumentException("_MESSAGE_|ReplicationService_Exceptions_Migration_SchemaVersionUnknown");
            }

            // The versions are compared by exact, case-sensitive string equality, so any textual
            // difference counts as a mismatch.
            var databaseSchemaVersion = riaSession.GetNHibernateSession().GetCurrentDatabaseSchemaVersion();

            // Check if ImportFileSchemaVersion equals the databaseSchemaVersion.
            // If it differs, the XMI file is faulty.
            if (xmiFileProjectInfo.ExportProductSchemaVersion == databaseSchemaVersion)
            {
                return;
            }

            var errorMessage = GetInvalidSchemaVersionOnCreateMigrationProjectErrorMessage(xmiFileProjectInfo, databaseSchemaVersion);
            this._logger.Error(errorMessage);
            // The message key is followed by the file version and the database version, each after
            // a pipe.
            throw new InvalidOperationException("_MESSAGE_|ReplicationService_Exceptions_Migration_SchemaVersionDiffers|" +
                xmiFileProjectInfo.ExportProductSchemaVersion + "|" + databaseSchemaVersion);
        }

        /// <summary>
        /// Checks the stub flag only; the caller ensures this runs just for a migration merge, so
        /// importType is not consulted here.
        /// </summary>
        private void AssertXmiFileProjectNotStubForFindDifferenceFromXmiToMigratedProject(RiaSession riaSession, XmiFileProjectInfo xmiFileProjectInfo, ImportType importType)
        {
            // Any value other than false aborts, because a migration merge needs a fully exported
            // project.
            if (xmiFileProjectInfo.IsStub == false)
            {
                return;
            }

            this._logger.Error("Migration aborted: The project could not be updated from xmi file. Reason: Project must be fully exported.");
            throw new ArgumentException("_MESSAGE_|ReplicationService_Exceptions_Migration_StubProjectMerge");
        }

        /// <summary>
        /// Builds the multi-line text that is written to the log; the exception carries only the
        /// message key and both versions.
        /// </summary>
        private string GetInvalidSchemaVersionOnCreateMigrationProjectErrorMessage(XmiFileProjectInfo xmiFileProjectInfo, string databaseSchemaVersion)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"Migration failed: Project '{xmiFileProjectInfo.Name}' cannot be migrated.");
            sb.AppendLine($"   Schema version of import file to merge: {xmiFileProjectInfo.ExportProductSchemaVersion}");
            sb.AppendLine($"   Schema version of database: {databaseSchemaVersion}");
            return sb.ToString();
        }

        /// <summary>
        /// Chooses the import type and whether the file belongs to the same project. UUID differs:
        /// Merge, not same. Same UUID without migration info: Merge, same. Same UUID and equal
        /// migration GUID: Merge, same. Same UUID with a different migration GUID: MigrateMerge,
        /// not same.
        /// </summary>
        private static ImportType GetImportTypeForShowDifferencesFromXmiToProject(XmiFileProjectInfo xmiFileProjectInfo, Project contextProject, out bool importInSameProject)
        {
            importInSameProject = false;
            var importType = ImportType.Merge;

            // The file's UUID string is compared with Guid.ToString(), which gives lowercase
            // hyphenated text; the comparison is case-sensitive.
            if (xmiFileProjectInfo.Uuid != contextProject.Uuid.ToString())
            {
                return importType;
            }

            // This is key for merging data from another migration XMI export, because it's UUIDs are equal but its migration guids are different.
            // Project is *not* migrated and XMI project is not from migration (like all other XMI exports)
            if (!xmiFileProjectInfo.HasMigratedFromOtherSystemInfo)
            {
                importInSameProject = true;
                return importType;
            }

            // Project is migrated and MigrationGuids are equal
            if (xmiFileProjectInfo.MigrationGuid == contextProject.MigrationGuid.ToString())
            {
                importInSameProject = true;
                return importType;
            }

            // Otherwise it is an merge of migrated data from different migrations
            importInSameProject = false;
            importType = ImportType.MigrateMerge;
            return importType;
        }

        /// <summary>
        /// Validates that the context is an element that may get a variant and opens the owner
        /// selection dialog. The caller's filter is ignored and replaced by one built here.
        /// </summary>
        public ViewData GetSelectVariantOwnerDialog(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // If we got an AbstractDomainEntityWrapper as context entity, we need to get the instance.
            // Otherwise we cannot cast context entity to IElement.
            // Use case: We are in tree dialog and create a variant from an element (e.g. activity, artifact, file).
            IElement originalEntity;
            var contextWrapper = contextEntity as AbstractDomainEntityWrapper;
            if (contextWrapper != null)
            {
                originalEntity = contextWrapper.GetInstance() as IElement;
            }
            else
            {
                originalEntity = contextEntity as IElement;
            }

            if (originalEntity == null)
            {
                throw new ArgumentException("Context entity is not element.", "contextEntity");
            }

            // Only real activities may get variants; any other ActivityKind means a reference and
            // is rejected.
            if (originalEntity is Activity && ((Activity)originalEntity).ActivityKind != ActivityKind.Activity)
            {
                throw new Exception("_MESSAGE_|ReplicationService_Exception_CannotCreateVariantOfActivityReference");
            }

            if (this.IsEntityInExtension(originalEntity))
            {
                throw new Exception(string.Format("_MESSAGE_|ReplicationService_Exception_CannotCreateVariantInExtension|{0}", originalEntity.Name));
            }

            var allowedStereotypes = new List<string>();
            // allowedStereotypes starts empty and is passed to the filter builder, so whatever the
            // builder adds decides the artifact check below.
            filter = new List<Filter>(BuildStereotypeAndTypeFilterForSelectVariantOwnerDialog(session, originalEntity, allowedStereotypes));

            // An artifact with no allowed owner stereotypes has no valid parent, so the dialog
            // would have nothing to offer.
            if (originalEntity is Artifact && !allowedStereotypes.Any())
            {
                throw new Exception("_MESSAGE_|ReplicationService_Exception_CannotCreateVariantForArtifactNoValidParentElementFound");
            }

            // The original contextEntity, possibly still a wrapper, is passed on rather than the
            // unwrapped element.
            return CreateSelectVariantOwnerDialogData(session, contextEntity, filter, allowedStereotypes);
        }

        /// <summary>
        /// Determines whether the specified element is located in an extension.
        /// </summary>
        /// <param name="originalEntity">The element to be checked.</param>
        /// <returns>
        /// <c>true</c> if the specified element is in extension; otherwise, <c>false</c>.
        /// </returns>
        private bool IsEntityInExtension(IElement originalEntity)
        {
            // Only file and directory products are checked; every other element type returns false
            // without calling IsInExtension.
            return (originalEntity is FileProduct || originalEntity is DirectoryProduct) && originalEntity.IsInExtension();
        }


        /// <summary>
        /// Requires a Project whose ProjectKind is Project and queries
        /// UpdateTemplateVariantDialogData for it; inputViewDatas and filter are not used.
        /// </summary>
        public ViewData GetTemplateVariants(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextProject = contextEntity as Project;
            if (contextProject == null)
            {
                throw new ArgumentException("contextEntity is not project.", "contextEntity");
            }

            if (contextProject.ProjectKind != ProjectKind.Project)
            {
                throw new ArgumentException("contextEntity is not template.", "contextEntity");
            }

            return ViewDataServiceFactory.QueryViewData<UpdateTemplateVariantDialogData>(session, contextProject, 0);
        }

        #endregion
    }
}
