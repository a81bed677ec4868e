/*
 * Applies a decrypted XMI import to an existing project, variant or original, and adds helpers for
 * export and for checking where a variant may be placed. Each update expects an
 * EntitiesExportImport stored in the session under "ActiveExportImport" by an earlier step. It
 * first copies the conflict decisions into that import's context. Only when some entity is marked
 * to override its target does it resolve the project, check access, optionally take a revision,
 * run the import and flush. The temporary file is deleted after a successful run. Export goes the
 * other way: it checks access, creates replication points when revisions are on, and writes the
 * whole project or the checked entities to a stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using IElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;
using IPackage = Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage;
using EntitiesExportImport = Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
    public partial class ReplicationService : IModelService
    {
        /// <summary>
        /// Applies a template import to a project: an override merge runs as a variant update, then
        /// the template source fields found in session data are written back, since the import
        /// overwrites them. It returns null. The file is deleted only when nothing throws, because
        /// File.Delete runs after the using block.
        /// </summary>
        public ViewData UpdateProjectFromTemplateXmiStream(RiaSession session, object contextEntity,
            ConflictBrowserViewData inputViewData, IEnumerable<Filter> filter)
        {
            _logger.Info("UpdateProjectFromTemplateXmiStream: started.");

            // Create the decrypted file stream for import.
            using (var inputStream = new ExportImportEncryptedStream(inputViewData.FilePath, ExportImportEncryptedStream.TransformType.Decrypt))
            {
                try
                {
                    // Throws when no import was stored in the session. The finally block still
                    // closes the stream.
                    if (!session.TryGetExtendedSessionData<EntitiesExportImport.EntitiesExportImport>("ActiveExportImport", out var import))
                    {
                        throw new ArgumentException("ActiveExportImport is not set.");
                    }

                    // A full-system import resolves conflicts from the import context alone.
                    // Otherwise the entities reviewed in the conflict browser supply the
                    // decisions.
                    if (inputViewData.IsFullSystemImport)
                    {
                       ConflictBrowserBuilder.UpdateConflictsForFullImport(import.ImportContext);
                    }
                    else
                    {
                        ConflictBrowserBuilder.UpdateConflicts(inputViewData.ConflictEntities.Items, import.ImportContext);
                    }

                    // When no entity is marked to override its target, nothing is imported or
                    // flushed, but the file is still deleted.
                    if (import.ImportContext.EntitiesToMerge.Any(c => c.OverrideTarget))
                    {
                        var project = session.QueryEntity(inputViewData.EntityId) as Project;

                        // The import is scoped by the topmost organization's id together with the
                        // project id.
                        object topmostProjectId = project.GetTopmostOrganization().Id;

                        LogVariantMerge(session, import.ImportContext, true);

                        import.UpdateVariantFromXmiStream(inputStream, topmostProjectId, project.Id, session);

                        // Only the overwrite merge info is used here. Its entity is reloaded from
                        // the session so the restored fields land on the persistent instance.
                        ImportContextHelper.TryGetVariantMergeInfo(import.ImportContext, out _,
                            out var overwriteMergeInfo,
                            out _);

                        var mergedProject = overwriteMergeInfo?.Entity as Project;
                        if (mergedProject != null)
                        {
                            mergedProject = session.QueryEntity<Project>(mergedProject.Id);
                            if (mergedProject != null)
                            {
                                // Restore important values for the project which are written by the import!
                                if (session.TryGetExtendedSessionData<long?>("SourceTemplateRevisionPointId", out var templateRevisionPointID))
                                {
                                    mergedProject.SourceTemplateRevisionPointId = templateRevisionPointID;
                                }
                                if (session.TryGetExtendedSessionData<Guid?>("SourceTemplateUuid", out var templateUuid))
                                {
                                    mergedProject.SourceTemplateUuid = templateUuid;
                                }
                                session.SaveOrUpdate(mergedProject);
                            }
                        }
                        // One flush covers both the merge and the restored template fields.
                        session.Flush();
                    }
                }
                finally
                {
                    inputStream.Close();
                }
            }

            // Runs only after the stream is closed and disposed.
            File.Delete(inputViewData.FilePath);

            _logger.Info("UpdateProjectFromTemplateXmiStream: finished.");
            return null;
        }

        /// <summary>
        /// Merges into a variant. It shares its flow with UpdateOriginalFromXmiStream, differs only
        /// in the flag passed on, and returns null.
        /// </summary>
        public ViewData UpdateVariantFromXmiStream(RiaSession session, object contextEntity,
            ConflictBrowserViewData inputViewData, IEnumerable<Filter> filter)
        {
            _logger.Info("UpdateVariantFromXmiStream: started.");

            UpdateVariantOrOriginalFromXmiStream(session, inputViewData, true);

            _logger.Info("UpdateVariantFromXmiStream: finished.");

            return null;
        }

        public ViewData UpdateOriginalFromXmiStream(RiaSession session, object contextEntity, 
            ConflictBrowserViewData inputViewData, IEnumerable<Filter> filter)
        {
            _logger.Info("UpdateOriginalFromXmiStream: started.");

            UpdateVariantOrOriginalFromXmiStream(session, inputViewData, false);

            _logger.Info("UpdateOriginalFromXmiStream: finished.");

            return null;
        }

        /// <summary>
        /// Same flow as the template update, without restoring template fields. Access checks, the
        /// optional revision and the import itself happen in
        /// InternalUpdateVariantOrOriginalFromXmiStream.
        /// </summary>
        private void UpdateVariantOrOriginalFromXmiStream(RiaSession session,
            ConflictBrowserViewData inputViewData, bool isVariantUpdate)
        {
            // Create the decrypted file stream for import.
            using (var inputStream = new ExportImportEncryptedStream(inputViewData.FilePath, ExportImportEncryptedStream.TransformType.Decrypt))
            {
                try
                {
                    if (!session.TryGetExtendedSessionData<EntitiesExportImport.EntitiesExportImport>("ActiveExportImport", out var import))
                    {
                        throw new ArgumentException("ActiveExportImport is not set.");
                    }

                    if (inputViewData.IsFullSystemImport)
                    {
                        ConflictBrowserBuilder.UpdateConflictsForFullImport(import.ImportContext);
                    }
                    else
                    {
                        ConflictBrowserBuilder.UpdateConflicts(inputViewData.ConflictEntities.Items, import.ImportContext);
                    }

                    if (import.ImportContext.EntitiesToMerge.Any(c => c.OverrideTarget))
                    {
                        var project = session.QueryEntity(inputViewData.EntityId) as Project;

                        object topmostProjectId = project.GetTopmostOrganization().Id;

                        // The project and its topmost organization give the ids the import is
                        // scoped to. The flag picks variant or original.
                        InternalUpdateVariantOrOriginalFromXmiStream(session, inputStream, import, topmostProjectId, project.Id, isVariantUpdate);

                        session.Flush();
                    }
                }
                finally
                {
                    inputStream.Close();
                }
            }

            File.Delete(inputViewData.FilePath);
        }

        /// <summary>
        /// Reads the variant uuid and the source and target merge info from the import context. It
        /// throws when any is missing or either entity is not an element. Both access checks run
        /// before anything is written. When revision creation is requested in session data, a
        /// revision of the source merge info's entity is taken and the revision context reset, so
        /// the state before the merge is kept.
        /// </summary>
        private void InternalUpdateVariantOrOriginalFromXmiStream(RiaSession outerSession, Stream inputStream, EntitiesExportImport.EntitiesExportImport import,
            object topmostEntityId, long systemId, bool isVariantUpdate)
        {
            if (!ImportContextHelper.TryGetVariantMergeInfo(import.ImportContext, out var variantUuid,
                out var mergeSourceInfo,
                out var mergeTargetInfo))
            {
                throw new Exception("Could not retrieve variant merge info");
            }

            var targetEntity = mergeSourceInfo.Entity as IElement;
            var mergeTarget = mergeTargetInfo.Entity as IElement;

            if (targetEntity == null || mergeTarget == null)
            {
                throw new Exception("Could not retrieve variant merge info");
            }

            // The element owning the variant, found by the uuid read from the merge info.
            var variantOwner = GetElementPerUuid(outerSession, variantUuid);

            AssertElementRight(outerSession, variantOwner, AccessKind.Read); // for the project that contains the merge source
            AssertElementRight(outerSession, targetEntity, AccessKind.Create); // For the target owner, e.g. the overridden object

            LogVariantMerge(outerSession, variantUuid, mergeSourceInfo, isVariantUpdate, true);

            if (outerSession.TryGetExtendedSessionData<CreateRevisionExtendedSessionData>(
                CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out var createRevisionData))
            {
                // The message key records whether the snapshot comes before a merge to the variant
                // or to the original.
                RevisionService.CreateRevisionOnDemand(outerSession, targetEntity,
                    isVariantUpdate ? "RevisionCreateMessage_StateBeforeMergeToVariant" : "RevisionCreateMessage_StateBeforeMergeToOriginal");
                // Resets the revision context so the import's own changes are not counted into the
                // snapshot just taken.
                CreateRevisionEventHandlers.ResetRevisionContext(outerSession, createRevisionData);
            }

            if (isVariantUpdate)
            {
                import.UpdateVariantFromXmiStream(inputStream, topmostEntityId, systemId, outerSession);
            }
            else
            {
                import.UpdateOriginalFromXmiStream(inputStream, topmostEntityId, systemId, outerSession);
            }
        }

        /// <summary>
        /// Resolves the owner chosen in the select-variant-owner dialog. SameOwner gives the
        /// original's own owner and takes precedence over ProjectAsOwner. ProjectAsOwner gives the
        /// nearest owner whose type name is Project. Otherwise the element picked in the dialog is
        /// returned.
        /// </summary>
        private EntityId GetSelectedElementFromVariantDialog(RiaSession session,
            SelectVariantOwnerDialogData selectVariantOwnerDialog, IElement originalEntity)
        {
            if (selectVariantOwnerDialog.SameOwner)
            {
                return session.GetEntityId(originalEntity.Owner);
            }

            if (selectVariantOwnerDialog.ProjectAsOwner)
            {
                var entityOwner = originalEntity.Owner;

                while (entityOwner != null)
                {
                    // Compared by entity type name, walking up one owner at a time.
                    if (entityOwner.EntityTypeName == "Project")
                    {
                        return session.GetEntityId(entityOwner);
                    }
                    entityOwner = entityOwner.Owner;
                }

                return session.GetEntityId(entityOwner);
            }

            return selectVariantOwnerDialog.SelectedElementId;
        }

        /// <summary>
        /// Writes the project to fileStream after verifying export access, with template projects
        /// flagged as such. A full export creates one replication point on the project when
        /// revisions are enabled and exports everything. A partial export walks the dialog's entity
        /// tree, creating a point per checked entity and collecting those entities with their
        /// types. Without revision session data the revision point id passed is -1.
        /// </summary>
        private void SaveProjectToStream(RiaSession session, ExportPackagesDialogData exportPackageDialog,
            Project project, ReplicationPointViewData replicationPointData,
            CreateRevisionExtendedSessionData sessionData, bool revisionsEnabled, Stream fileStream)
        {
            var import = new EntitiesExportImport.EntitiesExportImport();

            ElementHierarchyAccessExportValidator.Instance.VerifyAccessKindOfProjectToExport(session, project, 
                project.ProjectKind == ProjectKind.TemplateProject);

            // Write the project to the given stream.
            if (exportPackageDialog.IsFullSystemExport)
            {
                if (revisionsEnabled)
                {
                    // Runs CreateReplicationPoint of ReplicationPointService by name, with the
                    // project as context and replicationPointData as the only input.
                    ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationPointService",
                        "CreateReplicationPoint", project, new List<ViewData>
                        {
                            replicationPointData
                        }, new Filter[0]);
                }

                // Stays null when the project has no topmost organization, and the export receives
                // null.
                object topmostOrganizationId = null;

                var topOrganization = project.GetTopmostOrganization();
                if (topOrganization != null)
                {
                    topmostOrganizationId = topOrganization.Id;
                }

                import.ExportProjectAsXmi(session, project.Id, 
                    topmostOrganizationId, fileStream, revisionsEnabled,
                    sessionData?.RevisionPointId ?? -1L, true);
            }
            else
            {
                // Keyed by numeric entity id, so an entity checked twice is exported once.
                var entitiesToExportFully = new Dictionary<object, Type>();

                foreach (var rootEntity in exportPackageDialog.EntitiesToExport.Items)
                {
                    CollectSelectedEntities(session, rootEntity, entitiesToExportFully,
                        revisionsEnabled, replicationPointData);
                }

                object topmostOrganizationId = null;

                var topOrganization = project.GetTopmostOrganization();
                if (topOrganization != null)
                {
                    topmostOrganizationId = topOrganization.Id;
                }

                var exportInfo = new EntitiesExportImport.XmiExportInfo(project.Id, topmostOrganizationId,
                    ExportImportBaseComponent.XmiExportImport.Enumerations.ExportContextKind.Project,
                    entitiesToExportFully);

                import.ExportPartialProjectAsXmi(session, exportInfo, fileStream, revisionsEnabled,
                    sessionData?.RevisionPointId ?? -1L,
                    ExportType.Default, true);
            }
        }

        /// <summary>
        /// Walks the view-data tree depth-first. A checked entity with an id is added, and children
        /// are visited whether or not their parent is checked, so a checked child under an
        /// unchecked parent is still exported. When revisions are enabled, each checked entity gets
        /// its replication point before its type is resolved.
        /// </summary>
        private static void CollectSelectedEntities(RiaSession session,
            ExportEntityViewData entityViewData, Dictionary<object, Type> entitiesToExportFully,
            bool revisionsEnabled, ViewData replicationPointData)
        {
            if (entityViewData.IsChecked && entityViewData.Id != null)
            {
                if (revisionsEnabled)
                {
                    var element = session.QueryEntity(entityViewData.Id);
                    ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationPointService",
                        "CreateReplicationPoint", element, new List<ViewData>
                        {
                            replicationPointData
                        }, new Filter[0]);
                }

                // Throws for a type name the entity service doesn't know. Replication points
                // already created for this and earlier entities remain.
                if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityViewData.Id.EntityTypeId, out var targetType))
                {
                    throw new ArgumentNullException($"EntityType '{entityViewData.Id.EntityTypeId}' is not a known entity or wrapper type.");
                }

                // The id is converted to long, so one entity always maps to the same dictionary
                // key.
                var entityId = Convert.ToInt64(entityViewData.Id.Id);

                if (!entitiesToExportFully.ContainsKey(entityId))
                {
                    entitiesToExportFully.Add(entityId, targetType);
                }
            }

            foreach (var childEntityViewData in entityViewData.SubEntitiesToExport.Items)
            {
                CollectSelectedEntities(session, childEntityViewData, entitiesToExportFully,
                    revisionsEnabled, replicationPointData);
            }
        }

        /// <summary>
        /// Scans the stream for organization info and returns true only when the file names an
        /// organization with both a uuid and an owner uuid.
        /// </summary>
        private bool CheckForFullOrganization(Stream inputStream, bool verifyExportKind)
        {
            EntitiesExportImport.Data.XmiFileOrganizationInfo fileBasedOrganizationInfo = null;
            EntitiesExportImport.EntitiesExportImport.ScanXmiForOrganization(inputStream, verifyExportKind, ref fileBasedOrganizationInfo);
            return (!string.IsNullOrEmpty(fileBasedOrganizationInfo.Uuid) && !string.IsNullOrEmpty(fileBasedOrganizationInfo.OwnerUuid));
        }

        /// <summary>
        /// Creates merge replication points after an import, but only when revision data is in the
        /// session and the import context holds the branch point it came from. All points share one
        /// view data: the session's revision point id and time, the current project's uuid, a new
        /// uuid, and the branch point's uuid as source.
        /// </summary>
        private void CreateMergeReplicationPoint(RiaSession session)
        {
            if (!session.TryGetExtendedSessionData<EntitiesExportImport.EntitiesExportImport>("ActiveExportImport", out var import))
            {
                throw new ArgumentException("ActiveExportImport is not set.");
            }

            if (session.TryGetExtendedSessionData<CreateRevisionExtendedSessionData>(
                    CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out var data) &&
                import.ImportContext.BranchReplicationPoint != null)
            {
                var replicationPointDataView = new ReplicationPointViewData()
                {
                    ReplicationPointId = data.RevisionPointId,
                    Time = data.RevisionPointTime,
                    SystemUuid = session.GetProject().Uuid,
                    Uuid = Guid.NewGuid(),
                    SourceUuid = import.ImportContext.BranchReplicationPoint.Uuid,
                    Kind = ReplicationPointKind.Merge,
                    Description = string.Empty
                };

                // Picks the non-stub imported entities whose parent is missing or a stub, i.e. the
                // top of each really imported subtree. Each is loaded through NHibernate by its
                // type and id.
                foreach (var replicationTargetEntity in import.ImportContext.ImportedTopLevelEntities.Where(e => (e.Parent == null || e.Parent.XmiIsStub) && (!e.XmiIsStub)))
                {
                    var targetEntity = session.GetNHibernateSession().Get(replicationTargetEntity.Type, replicationTargetEntity.Id);

                    ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationPointService",
                        "CreateReplicationPoint", targetEntity, new List<ViewData>
                        {
                            replicationPointDataView
                        }, new Filter[0]);
                }
            }
        }

        /// <summary>
        /// Walks up SuperStereotype from stereoType and returns true when targetStereoType is met
        /// on the way, stereoType itself included, comparing references. Example: A's super is B,
        /// B's super is C, and the target is C: A and B don't match, C does.
        /// </summary>
        private static bool StereoTypeEqualsStereoTypeOrSubStereoType(IStereoType stereoType, IStereoType targetStereoType)
        {
            if (stereoType == targetStereoType)
            {
                return true;
            }

            if (stereoType.SuperStereotype != null)
            {
                return StereoTypeEqualsStereoTypeOrSubStereoType(stereoType.SuperStereotype, targetStereoType);
            }

            return false;
        }

        /// <summary>
        /// Ancestor test on the hierarchical owner id: the child's id must begin with the father's
        /// and differ from it, so an element is never its own father.
        /// </summary>
        private static bool IsFatherOfElement(IElement father, IElement child)
        {
            return child.HierarchicalOwnerId.StartsWith(father.HierarchicalOwnerId) &&
                   father.HierarchicalOwnerId != child.HierarchicalOwnerId;
        }

        /// <summary>
        /// Adds element and, recursively, every owned element with its known entity type. An id
        /// already present is not added again, but its owned elements are still visited. Throws for
        /// a runtime type the entity service doesn't know.
        /// </summary>
        private static void CollectEntitiesToExportFully(IElement element, ref Dictionary<object, Type> entitiesToExportFully)
        {
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(element.GetType().FullName, out var targetType))
            {
                throw new ArgumentNullException($"EntityType '{element.EntityTypeName}' is not a known entity or wrapper type.");
            }

            if (!entitiesToExportFully.ContainsKey(element.Id))
            {
                entitiesToExportFully.Add(element.Id, targetType);
            }

            foreach (var ownedElement in element.OwnedElements)
            {
                CollectEntitiesToExportFully(ownedElement, ref entitiesToExportFully);
            }
        }

        public static Organization GetTopMostOrganization(RiaSession session)
        {
            // The topmost organization is one with no owner. With several, the first the query
            // returns is used; with none, the result is null.
            return session.GetNHibernateSession().CreateCriteria(typeof(Organization)).Add(Restrictions.IsNull("Owner")).List<Organization>()
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns the chosen owner when it may hold a variant of originalEntity, and throws
        /// otherwise. A project may own a variant of a process or package. When the original sits
        /// under a project, the new owner must be an activity for an activity or a package for a
        /// package. Artifacts need an owner whose type key and stereotype fit an aggregation
        /// allowed by the original's stereotype. Directory products need an owner typed IPackage or
        /// DirectoryProduct. Anything else needs its owner's entity type name.
        /// </summary>
        private static IElement GetVariantEntityOwner(RiaSession session,
            IElement originalEntityOwner, IElement originalEntity, EntityId variantEntityOwnerId)
        {
            var variantEntityOwner = GetEntity<IElement>(session, variantEntityOwnerId);
            if (variantEntityOwner == null)
            {
                throw new ArgumentException("New parent entity is not valid.");
            }

            var isProcess = originalEntity is Activity;
            var isPackage = originalEntity is IPackage;
            var isArtifact = originalEntity is Artifact;
            var isDirectoryProduct = originalEntity is DirectoryProduct;
            var isValidProcessParent = isProcess || isPackage;

            if (variantEntityOwner is Project && isValidProcessParent)
            {
                return variantEntityOwner;
            }

            if (originalEntityOwner is Project && isValidProcessParent)
            {
                if ((variantEntityOwner is Activity && isProcess) ||
                    (variantEntityOwner is IPackage && isPackage))
                {
                    return variantEntityOwner;
                }
                throw new Exception("Variant must have same parent type as original element.");
            }

            if (isArtifact)
            {
                var validMergeTargetFound = false;

                // The type key is the runtime type's full name, except for domain elements, domain
                // dependencies and diagram elements, which use their subtype name.
                var stereoTypeHierarchy = variantEntityOwner.StereoType.GetStereoTypeHierarchy(session);
                var entityKey = variantEntityOwner.GetType().FullName;
                if (variantEntityOwner is IDomainElement)
                {
                    entityKey = (variantEntityOwner as IDomainElement).SubtypeName;
                }
                else if (variantEntityOwner is IDomainDependency)
                {
                    entityKey = (variantEntityOwner as IDomainDependency).SubtypeName;
                }
                else if (variantEntityOwner is IDiagramElement)
                {
                    entityKey = (variantEntityOwner as IDiagramElement).SubtypeName;
                }

                var availableEntities = GetAvailableStereoTypeAggregations(originalEntity.StereoType);

                foreach (var moveTarget in availableEntities)
                {
                    if (moveTarget.Key != entityKey)
                        continue;

                    // The owner fits when its stereotype hierarchy string ends with the hierarchy
                    // string of any stereotype allowed for this type key.
                    if (moveTarget.Value.Select(i => i.GetStereoTypeHierarchy(session)).ToList().Any(stereoTypeHierarchy.EndsWith))
                    {
                        validMergeTargetFound = true;
                        break;
                    }
                }

                if (validMergeTargetFound)
                {
                    return variantEntityOwner;
                }
                throw new Exception("_MESSAGE_|ReplicationService_Exception_CannotCreateVariantForArtifactTargetElementIsInvalid");
            }

            if (isDirectoryProduct)
            {
                // Directory products check only the owner's type name, not the original owner's,
                // so they may move between packages and directory products.
                if (variantEntityOwner.EntityTypeName != "IPackage" &&
                    variantEntityOwner.EntityTypeName != "DirectoryProduct")
                {
                    throw new Exception("Variant must have same parent type as original element.");
                }
            }
            else if (variantEntityOwner.EntityTypeName != originalEntityOwner.EntityTypeName)
            {
                throw new Exception("Variant must have same parent type as original element.");
            }
            return variantEntityOwner;
        }
    }
}
