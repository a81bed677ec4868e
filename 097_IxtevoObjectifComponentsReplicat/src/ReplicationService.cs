/*
 * Exposes replication operations (exporting, importing, variants and element groups) to the
 * framework through one entry point, ExecuteCommand, which picks a handler by operation id. Export
 * handlers write the chosen project, organization or element group to a new temporary file,
 * encrypted or plain XMI, and return its path in a view data. The client later sends that view
 * data back to DeleteTempExportFile, which removes the file only if it lies inside the system temp
 * folder or PATH.TMP_EXPORT_DIRECTORY. ImportProject depends on an earlier operation having stored
 * an EntitiesExportImport in the session under "ActiveExportImport"; its ImportContext carries the
 * conflicts that the user's choices update before the stream is merged. The remaining handlers add
 * criteria-checked elements to an element group and keep one recently imported XMI path per user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationEntityWrappers;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using log4net;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
    public partial class ReplicationService : IModelService
    {
        private const string LocalizationKey_MigrationException_SchemaVersionUnknown = "ReplicationService_Exceptions_Migration_SchemaVersionUnknown";
        private const string LocalizationKey_MigrationException_SchemaVersionDiffers = "ReplicationService_Exceptions_Migration_SchemaVersionDiffers";
        private const string LocalizationKey_MigrationException_StubProjectMerge = "ReplicationService_Exceptions_Migration_StubProjectMerge";

        /// <summary>
        /// 0x00020000 is 131072 bytes (128 KiB), used as the write buffer of the FileStream for
        /// plain XMI exports.
        /// </summary>
        private const int FS_BUFFERSIZE = 0x00020000;

        /// <summary>
        /// Rights passed to ExportImportRightsHelper.VerifyExportImportRights before an export
        /// stream is opened: encrypted exports need SxmiExport and plain exports need XmiExport.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_IMPORT = ExportImportRights.SxmiImport;
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_XMI_EXPORT = ExportImportRights.XmiExport;
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_IMPORT_PROCESS_COMPONENTS = ExportImportRights.ImportProcessComponentsFromCatalog;

        #region IModelService Members

        /// <summary>
        /// Generic entry point for operations invoking this service.
        /// </summary>
        /// <param name="operationId"></param>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
                                       IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Stays null for handlers that return null, such as DeleteTempExportFile,
            // ImportProject and CheckNewReferencesForElementGroup, so the caller gets null for
            // them.
            ViewData returnValue = null;

            // Matching is exact and case-sensitive; an id with no case reaches the default branch
            // and throws.
            switch (operationId)
            {
                case "ExportProject":
                    // Typed handlers get only the first input view data, cast directly: an element
                    // of another type throws InvalidCastException, while an empty sequence passes
                    // null through to the handler.
                    returnValue = ExportProject(session, contextEntity,
                        (ExportPackagesDialogData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                case "ImportProject":
                    returnValue = ImportProject(session, contextEntity,
                        (ConflictBrowserViewData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                case "GetTempFilePathForImport":
                    returnValue = GetTempFilePathForImport(session, contextEntity,
                        inputViewDatas, filter);
                    break;
                case "DeleteTempExportFile":
                    returnValue = DeleteTempExportFile(session, contextEntity,
                        inputViewDatas, filter);
                    break;
                case "ShowDifferencesFromXmiToProject":
                    returnValue = ShowDifferencesFromXmiToProject(session, contextEntity,
                        (ImportProjectDialogData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                case "QueryConflictDetail":
                    returnValue = QueryConflictDetail(session, contextEntity,
                        (ConflictEntityInformationData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                case "ExportElementGroup":
                    returnValue = ExportElementGroup(session, contextEntity, inputViewDatas, filter);
                    break;
                case "CheckNewReferencesForElementGroup":
                    returnValue = CheckNewReferencesForElementGroup(session, contextEntity, inputViewDatas, filter);
                    break;
                case "CreateVariant":
                    returnValue = CreateVariant(session, contextEntity, inputViewDatas, filter);
                    break;
                case "GetSelectVariantOwnerDialog":
                    returnValue = GetSelectVariantOwnerDialog(session, contextEntity, inputViewDatas, filter);
                    break;
                case "GetVariantsBrowser":
                    returnValue = GetVariantsBrowser(session, contextEntity, inputViewDatas, filter);
                    break;
                case "ShowDifferencesFromOriginalToVariant":
                    returnValue = ShowDifferencesFromOriginalToVariant(session, contextEntity, inputViewDatas, filter);
                    break;
                case "UpdateVariantFromXmiStream":
                    returnValue = UpdateVariantFromXmiStream(session, contextEntity,
                        (ConflictBrowserViewData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                case "GetTemplateVariants":
                    returnValue = GetTemplateVariants(session, contextEntity, inputViewDatas, filter);
                    break;
                case "ShowDifferencesFromTemplateToProject":
                    returnValue = ShowDifferencesFromTemplateToProject(session, contextEntity, inputViewDatas, filter);
                    break;
                case "ShowDifferencesFromVariantToOriginal":
                    returnValue = ShowDifferencesFromVariantToOriginal(session, contextEntity, inputViewDatas, filter);
                    break;
                case "UpdateOriginalFromXmiStream":
                    returnValue = UpdateOriginalFromXmiStream(session, contextEntity,
                        (ConflictBrowserViewData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                case "ShowDifferencesFromOriginalToContextVariant":
                    returnValue = ShowDifferencesFromOriginalToContextVariant(session, contextEntity,
                        inputViewDatas, filter);
                    break;
                case "ShowDifferencesFromTemplateToContextProject":
                    returnValue = ShowDifferencesFromTemplateToContextProject(session, contextEntity,
                        inputViewDatas, filter);
                    break;
                case "ExportOrganization":
                    returnValue = ExportOrganization(session, contextEntity,
                        (ExportOrganizationDialogData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                case "QueryBrowserForElementGroupCriterion":
                    returnValue = QueryBrowserForElementGroupCriterion(session, contextEntity,
                        inputViewDatas, filter);
                    break;
                case "ExportElement":
                    returnValue = ExportElement(session, contextEntity, inputViewDatas, filter);
                    break;
                case "SaveRecentlyImportedXmiFileSetting":
                    returnValue = SaveRecentlyImportedXmiFileSetting(session, contextEntity,
                        (ImportProjectDialogData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                case "ShowDifferencesFromRevisionToCurrentOrRevision":
                    returnValue = ShowDifferencesFromRevisionToCurrentOrRevision(session, contextEntity,
                        inputViewDatas, filter);
                    break;
                case "QueryConflictDetailForXmiMerge":
                    returnValue = QueryConflictDetailForXmiMerge(session, contextEntity,
                        (ConflictEntityInformationData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                case "UpdateProjectFromTemplateXmiStream":
                    returnValue = UpdateProjectFromTemplateXmiStream(session, contextEntity,
                        (ConflictBrowserViewData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                case "CreateAutoRevision":
                    returnValue = CreateAutoRevision(session, contextEntity,
                        inputViewDatas, filter);
                    break;
                case "ShowDifferencesFromTemplateToContextOrganization":
                    returnValue = ShowDifferencesFromTemplateToContextOrganization(session, contextEntity,
                        inputViewDatas, filter);
                    break;
                case "UpdateOrganizationFromTemplateXmiStream":
                    returnValue = UpdateOrganizationFromTemplateXmiStream(session, contextEntity,
                        (ConflictBrowserViewData)inputViewDatas.FirstOrDefault(), filter);
                    break;
                default:
                    // The message holds the unmatched id, so a misspelled operation shows up as
                    // given by the caller.
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return returnValue;
        }

        #endregion IModelService Members

        /// <summary>
        /// Query path file for a new xmi
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData GetTempFilePathForImport(RiaSession session, object contextEntity,
                                             IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only a path is built here; no file is created. The GUID gives every call a distinct
            // name, and because the path lies under PATH.TMP_EXPORT_DIRECTORY, IsTempFilePath
            // accepts it, which lets ImportProject delete the file after a successful import.
            string fileName = Guid.NewGuid().ToString() + ".xmi";
            string file = Path.Combine(PATH.TMP_EXPORT_DIRECTORY, fileName);

            return new TempFileViewData { FilePath = file };
        }

        /// <summary>
        /// Deletes the temporary export file.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view data.</param>
        /// <param name="filter">The filter.</param>
        public ViewData DeleteTempExportFile(RiaSession session, object contextEntity,
                                             IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first view data counts, and its runtime type decides which property holds
            // the path; null or any other type deletes nothing and raises no error.
            var myInputViewData = inputViewDatas.FirstOrDefault();

            if (myInputViewData is Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ExportPackagesDialogData)
            {
                DeleteTempFile(((Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ExportPackagesDialogData)myInputViewData).FilePath);
            }
            else if (myInputViewData is Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ExportOrganizationDialogData)
            {
                DeleteTempFile(((Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ExportOrganizationDialogData)myInputViewData).FilePath);
            }
            else if (myInputViewData is ResultViewData)
            {
                // For a ResultViewData the file path is carried in StringResult rather than in a
                // FilePath property.
                DeleteTempFile(((ResultViewData)myInputViewData).StringResult);
            }

            return null;
        }

        private static void DeleteTempFile(string path)
        {
            // The path comes from the client, so this check keeps deletion limited to the two temp
            // folders; anything else throws before File.Delete runs.
            if (!IsTempFilePath(path))
            {
                throw new UnauthorizedAccessException(string.Format("File is not a temporary file: {0}", path));
            }

            // File.Delete does not throw when the file is already gone, so repeating the request
            // for the same path is harmless as long as its folder still exists.
            File.Delete(path);
        }

        private static bool IsTempFilePath(string path)
        {
            // The system temp folder holds files from Path.GetTempFileName (all exports here), and
            // the export folder holds paths from GetTempFilePathForImport; a path in either one
            // counts as temporary.
            return IsInsideFolder(path, Path.GetTempPath()) || IsInsideFolder(path, PATH.TMP_EXPORT_DIRECTORY);
        }

        private static bool IsInsideFolder(string path, string folder)
        {
            // A null or empty folder resolves to the current working directory. GetFullPath also
            // collapses ".." segments, so "C:\Temp\..\Windows\x" becomes "C:\Windows\x" before it
            // is compared.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // Appending the separator keeps sibling folders from matching by prefix: with base
            // "C:\Temp\" the path "C:\Temp2\a.xmi" fails, whereas a bare "C:\Temp" would have
            // matched it.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            // The comparison ignores case, matching file systems that treat paths
            // case-insensitively; a null path makes GetFullPath throw ArgumentNullException.
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        public ViewData QueryConflictDetail(RiaSession session, object contextEntity, ConflictEntityInformationData inputViewData, IEnumerable<Filter> filter)
        {
            // Builds the conflict detail for the single entity described by the view data; the
            // context entity and filter are not used.
            return ConflictDetailBuilder.QueryEntityConflictDetail(session, inputViewData);
        }

        public ViewData QueryBrowserForElementGroupCriterion(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Always queries for the session's current project, whatever the context entity, with
            // SelectReference.Both passed as its integer value.
            return ViewDataServiceFactory.QueryViewData<SelectStereoTypesDialogData>(session, session.GetProject(), (int)SelectReference.Both, filter);
        }

        #region private

        //Check is the selected target IElement context is in the same pattern as the context IElement
        private void CheckIfTagetIsInSamePatternAsContextEntity(IElement targetElementInstance, IEnumerable<IElement> entitiesToCopy)
        {
            // The target's pattern may be null. An element whose own pattern is null never fails
            // the check, while one with a pattern fails unless it is the same object as the
            // target's pattern; for example, target in no pattern and element in pattern P throws.
            Pattern owningPatternOfContextEntity = targetElementInstance.GetOwningPattern();

            foreach (var copyElementInstanceItem in entitiesToCopy)
            {
                Pattern owningPatternOfCopyEntity = copyElementInstanceItem.GetOwningPattern();

                if (owningPatternOfCopyEntity != null && owningPatternOfContextEntity != owningPatternOfCopyEntity)
                {
                    // The message uses the "_MESSAGE_|key|argument" form, with the offending
                    // element's name after the second bar; the method stops at the first mismatch.
                    throw new InvalidOperationException("_MESSAGE_|ElementGroup_Exception_SelectedElementsAreInDifferentPattern|" + copyElementInstanceItem.Name);
                }
            }
        }

        #endregion private

        public ViewData ExportElement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Forwards to the overload that takes an ExportType, fixing it to ExportType.Default.
            return ExportElement(session, contextEntity, inputViewDatas, filter, ExportType.Default);
        }

        public ViewData ExportElementGroup(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A direct cast, so a context entity that is not an ElementGroup throws
            // InvalidCastException before any file is created.
            var contextElementGroup = (ElementGroup)contextEntity;

            var project = session.GetProject();

            // GetTempFileName creates an empty file in the system temp folder and returns its
            // path; the encrypted stream then writes into that file, and IsTempFilePath accepts
            // the location for later deletion.
            string tempXmiFile = Path.GetTempFileName();

            // Element groups are always written through the encrypted stream; no plain-XMI branch
            // exists here.
            using (ExportImportEncryptedStream stream = new ExportImportEncryptedStream(tempXmiFile, ExportImportEncryptedStream.TransformType.Write))
            {
                EntitiesExportImport entitiesExportImport = new EntitiesExportImport();
                Dictionary<object, Type> entitiesToExportFullyDictionary = new Dictionary<object, Type>();
                // The dictionary maps entity id to entity type; the group itself is listed first,
                // and the same dictionary is then passed by ref to CollectEntitiesToExportFully
                // for each item's target.
                entitiesToExportFullyDictionary.Add(contextElementGroup.Id, typeof(ElementGroup));
                IList<IElement> groupItemTargetList = new List<IElement>();

                foreach (var groupItem in contextElementGroup.GroupItems)
                {
                    groupItemTargetList.Add(groupItem.GroupItemTarget);
                    CollectEntitiesToExportFully(groupItem.GroupItemTarget, ref entitiesToExportFullyDictionary);
                }

                // Logging happens before the access check, so the export is logged even when
                // VerifyAccessKindOfProjectEntitiesToExport then throws.
                LogExportAction(session, project, contextElementGroup, groupItemTargetList);

                // ToList makes a separate list, so adding the group for the access check leaves
                // groupItemTargetList as only the item targets.
                var allElementsToExport = groupItemTargetList.ToList<IElement>();
                allElementsToExport.Add(contextElementGroup);
                ElementHierarchyAccessExportValidator.Instance.VerifyAccessKindOfProjectEntitiesToExport(session, project, allElementsToExport);

                // The export is described in project context, tied to the project id and the
                // session's topmost organization id, with the collected dictionary naming what is
                // exported fully.
                XmiExportInfo exportInfo = new XmiExportInfo(project.Id, GetTopMostOrganization(session).Id,
                    ExportContextKind.Project, entitiesToExportFullyDictionary);

                entitiesExportImport.ExportPartialProjectAsXmi(session, exportInfo, stream, false, -1, ExportType.Default, true, null);
            }

            // The client receives the temp path and later returns this view data to
            // DeleteTempExportFile, whose ExportPackagesDialogData branch removes the file.
            return new ExportPackagesDialogData
            {
                FilePath = tempXmiFile
            };
        }

        /// <summary>
        /// Adds the given elements to the element group as its items. Each must meet one of the
        /// group's criteria (its stereotype is the criterion's or derives from it); if any does
        /// not, none is added and the message names those that do not. An element the group
        /// holds already is not added again.
        /// </summary>
        public ViewData CheckNewReferencesForElementGroup(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var elementGroup = contextEntity as ElementGroup;
            if (elementGroup == null)
            {
                throw new ArgumentException("Context entity is not an element group.", "contextEntity");
            }

            // Each view data is resolved by its EntityId; wrappers are unwrapped to their domain
            // instance, and anything that is not an IElement (including a null result) is dropped
            // by OfType without an error.
            var elements = inputViewDatas
                .Select(viewData => EntityService.QueryEntity(session, viewData.EntityId))
                .Select(entity => entity is AbstractDomainEntityWrapper wrapper ? wrapper.GetInstance() : entity)
                .OfType<IElement>()
                .ToList();

            var criteria = elementGroup.ElementGroupCriteria;
            // A group with no criteria accepts every element. With criterion stereotype C, an
            // element whose stereotype is B where B's super stereotype is C is valid; an element
            // whose chain never reaches C is listed as invalid.
            var invalidElements = criteria.Any()
                ? elements.Where(element => !criteria.Any(criterion => IsOfStereoTypeOrSubStereoType(element.StereoType, criterion.StereoType))).ToList()
                : new List<IElement>();
            if (invalidElements.Any())
            {
                // The throw comes before any item is created, so one invalid element leaves the
                // group unchanged; all offending names are joined with commas.
                throw new Exception("_MESSAGE_|ElementGroup_Exception_SelectedElementsDoNotSatisfyCriteria|" + string.Join(",", invalidElements.Select(element => element.Name)));
            }

            // An element already targeted by a group item (by Equals) is skipped, so resubmitting
            // the same selection adds nothing.
            foreach (var element in elements.Where(element => elementGroup.GroupItems.All(item => !Equals(item.GroupItemTarget, element))))
            {
                var groupItem = new ElementGroupItem { GroupItemTarget = element };
                elementGroup.AddItemToGroupItems(groupItem);
                // Each new item is attached to the group first and then saved on its own through
                // the session.
                session.SaveOrUpdate(groupItem);
            }

            return null;
        }

        private static bool IsOfStereoTypeOrSubStereoType(IStereoType stereoType, IStereoType criterionStereoType)
        {
            // Walks up the SuperStereotype chain from the element's stereotype: for A whose super
            // is B whose super is C, a C criterion matches on the third step. A null stereotype
            // returns false at once.
            for (var current = stereoType; current != null; current = current.SuperStereotype)
            {
                if (Equals(current, criterionStereoType))
                {
                    return true;
                }
            }
            return false;
        }

        public ViewData ExportOrganization(RiaSession session, object contextEntity, ExportOrganizationDialogData inputViewData, IEnumerable<Filter> filter)
        {
            // The organization comes from the view data's EntityId; contextEntity is used only for
            // the rights check.
            Organization topOrganization = EntityService.QueryEntity<Organization>(session, inputViewData.EntityId);
            // This value and the two below are passed as null and false on every call from this
            // method.
            ReplicationPointViewData replicationPoint = null;
            CreateRevisionExtendedSessionData createRevisionStateData = null;

            var createRevisionsStateData = false;
            var fname = Path.GetTempFileName();
            // The flag selects both the required right and the stream type; the rights check runs
            // after GetTempFileName has already created the empty file.
            if (inputViewData.IsEncrypted)
            {
                ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);

                using (ExportImportEncryptedStream stream = new ExportImportEncryptedStream(fname, ExportImportEncryptedStream.TransformType.Write))
                {
                    SaveOrganizationToStream(session, inputViewData, topOrganization, replicationPoint, createRevisionStateData, createRevisionsStateData, stream);
                }
            }
            else
            {
                ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_XMI_EXPORT);

                // FileMode.Create truncates the empty temp file, and FileShare.None blocks other
                // access while it is written.
                using (FileStream stream = new FileStream(fname, FileMode.Create, FileAccess.Write, FileShare.None, FS_BUFFERSIZE))
                {
                    SaveOrganizationToStream(session, inputViewData, topOrganization, replicationPoint, createRevisionStateData, createRevisionsStateData, stream);
                }
            }
            // The client later returns this view data to DeleteTempExportFile, whose
            // ExportOrganizationDialogData branch removes the file.
            return new ExportOrganizationDialogData
            {
                FilePath = fname
            };
        }

        public ViewData ExportProject(RiaSession session, object contextEntity, ExportPackagesDialogData inputViewData, IEnumerable<Filter> filter)
        {
            _logger.Info("ExportProject: started.");
            // The project comes from the view data's EntityId, not from contextEntity, which only
            // takes part in the rights check.
            Project exportProject = EntityService.QueryEntity<Project>(session, inputViewData.EntityId);
            ReplicationPointViewData replicationPoint = null;
            CreateRevisionExtendedSessionData createRevisionStateData = null;
            var createRevisionsStateData = false;

            var fname = Path.GetTempFileName();
            if (inputViewData.IsEncrypted)
            {
                ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);

                using (ExportImportEncryptedStream stream = new ExportImportEncryptedStream(fname, ExportImportEncryptedStream.TransformType.Write))
                {
                    SaveProjectToStream(session, inputViewData, exportProject, replicationPoint, createRevisionStateData, createRevisionsStateData, stream);

                    // Completes the encrypted output while the stream is still open, before the
                    // using block disposes it.
                    stream.FlushFinalBlock();
                }
            }
            else
            {
                ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_XMI_EXPORT);

                using (FileStream stream = new FileStream(fname, FileMode.Create, FileAccess.Write, FileShare.None, FS_BUFFERSIZE))
                {
                    SaveProjectToStream(session, inputViewData, exportProject, replicationPoint, createRevisionStateData, createRevisionsStateData, stream);
                }
            }
            _logger.Info("ExportProject: finished.");

            return new ExportPackagesDialogData
            {
                FilePath = fname
            };
        }

        public ViewData ImportProject(RiaSession session, object contextEntity, ConflictBrowserViewData inputViewData, IEnumerable<Filter> filter)
        {
            // The import file is always read through the decrypting stream and stays open until
            // the merge below has finished.
            using (ExportImportEncryptedStream stream = new ExportImportEncryptedStream(inputViewData.FilePath, ExportImportEncryptedStream.TransformType.Read))
            {
                try
                {
                    // An earlier operation must have placed the EntitiesExportImport in the
                    // session; its ImportContext holds the conflicts and merge entries that this
                    // method acts on.
                    if (!session.TryGetExtendedSessionData("ActiveExportImport", out EntitiesExportImport entitiesExportImport))
                    {
                        throw new ArgumentException("ActiveExportImport is not set.");
                    }

                    // A full system import updates conflicts across the whole import context;
                    // otherwise the user's per-entity choices from ConflictEntities.Items are
                    // applied.
                    if (inputViewData.IsFullSystemImport)
                    {
                        ConflictBrowserBuilder.UpdateConflictsForFullImport(entitiesExportImport.ImportContext);
                    }
                    else
                    {
                        ConflictBrowserBuilder.UpdateConflicts(inputViewData.ConflictEntities.Items, entitiesExportImport.ImportContext);
                    }

                    // The system is updated only when at least one merge entry has OverrideTarget
                    // set; otherwise nothing is written, but the file is still deleted below.
                    if (entitiesExportImport.ImportContext.EntitiesToMerge.Any(c => c.OverrideTarget))
                    {
                        // Despite its name, this variable holds the context Project; the as-cast
                        // gives null for any other entity type, which leads to the exception
                        // below.
                        Project topOrganization = EntityService.QueryEntity(session, inputViewData.EntityId) as Project;

                        if (topOrganization == null)
                        {
                            throw new Exception("Context Project entity to import could not be found.");
                        }

                        var topMostOrganizationId = topOrganization.GetTopmostOrganization().Id;

                        // EntityId.Id must parse as a long or FormatException is thrown; the
                        // import type comes from the stored context's configuration.
                        entitiesExportImport.UpdateSystemFromXmiStream(stream, topMostOrganizationId, long.Parse(inputViewData.EntityId.Id), session,
                            entitiesExportImport.ImportContext.Configuration.ImportType);

                        // Pushes the pending changes from the merge to the store before the method
                        // returns.
                        session.Flush();
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    stream.Close();
                }
            }

            // Runs only after the import succeeds, since any exception leaves the method before
            // this point; a user file outside the temp folders is never deleted.
            if (IsTempFilePath(inputViewData.FilePath))
            {
                File.Delete(inputViewData.FilePath);
            }

            return null;
        }

        public ViewData SaveRecentlyImportedXmiFileSetting(RiaSession session, object contextEntity, ImportProjectDialogData inputViewData, IEnumerable<Filter> filter)
        {
            if (inputViewData == null)
            {
                throw new ArgumentNullException("inputViewData");
            }

            // Without a session user nothing is saved and the call returns null quietly.
            var user = session.GetSessionUserOrDefault();
            if (user == null)
            {
                return null;
            }

            // Materialized once so the duplicate check and the removal loop see the same settings.
            var recentlyImportedXmiFileSettingList = user.GetRecentlyImportedXmiFileSetting(session).ToList();
            // Keeps one entry per user: if the path is new, every existing setting is removed and
            // a single new one is saved. For example, with [A] stored, importing B leaves [B];
            // importing B again changes nothing. Paths are compared with case-sensitive string
            // equality.
            if (recentlyImportedXmiFileSettingList.All(setting => setting.Path != inputViewData.FilePath))
            {
                foreach (var recentlyImportedXmiFileSetting in recentlyImportedXmiFileSettingList.Select(setting => setting.Instance))
                {
                    recentlyImportedXmiFileSetting.Remove();
                }

                // Both the wrapper and its instance get empty names, and the stereotype is the
                // global one registered for RecentlyImportedXmiFileSetting.
                RecentlyImportedXmiFileSetting rixfs = new RecentlyImportedXmiFileSetting(session)
                {
                    Name = string.Empty,
                    Instance =
				    {
				        Name = string.Empty
				    },
                    StereoType = session.GetGlobalStereoTypeByType(typeof (RecentlyImportedXmiFileSetting)),
                    User = user,
                    Path = inputViewData.FilePath
                };
                session.SaveOrUpdate(rixfs);
            }

            return null;
        }
    }
}
