/*
 * Provides export, audit logging, access checks and template-merge steps for the replication
 * service. ExportElement resolves the context to an element, checks rights, logs the action and
 * writes a compressed XMI package to a temp file whose path it returns.
 * ShowDifferencesFromTemplateToContextOrganization exports an organization's template to a temp
 * file and computes differences against the organization. InitConflictBrowserViewData stores the
 * EntitiesExportImport under the session key "ActiveExportImport", and
 * UpdateOrganizationFromTemplateXmiStream throws unless that key was set earlier in the same
 * session. The logging methods join one context line and per-entity lines into a single
 * newline-separated log entry.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
  public partial class ReplicationService : IModelService
  {
    /// <summary>
    /// Returns null when the context is neither an IElement nor a wrapper around one. Otherwise it
    /// returns dialog data holding the temp file path, and that file is left on disk for the caller
    /// to use.
    /// </summary>
    private ViewData ExportElement(
      RiaSession session,
      object contextEntity,
      IEnumerable<ViewData> inputViewDatas,
      IEnumerable<Filter> filter,
      ExportType exportType)
    {
      IElement exportElement = null;
      // A wrapper is unwrapped through GetInstance, and an instance that is not an IElement leaves
      // exportElement null, so the method returns null.
      if (contextEntity is AbstractDomainEntityWrapper domainEntityWrapper)
        exportElement = domainEntityWrapper.GetInstance() as IElement;
      else if (contextEntity is IElement elementEntity)
        exportElement = elementEntity;
      if (exportElement == null)
        return null;
      // Variant exports skip the SXMI export-rights check, while every other export type must pass
      // it.
      if (exportType != ExportType.Variant)
        ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, ExportImportRights.SxmiExport);
      var contextKind = ExportContextKind.Project;
      Organization organization = null;
      Project project = session.GetProjectOrDefault();
      // The project context wins. The organization is read only when the session has no project,
      // so exactly one of project and organization is used below.
      if (project == null)
      {
        contextKind = ExportContextKind.Organization;
        organization = session.GetOrganization();
      }
      // GetTempFileName creates an empty file on disk, and the compressing stream then writes into
      // that file.
      string tempFileName = Path.GetTempFileName();
      var importEncryptedStream = new ExportImportEncryptedStream(tempFileName, ExportImportEncryptedStream.TransformType.Compress);
      try
      {
        var entitiesExportImport = new EntitiesExportImport();
        var entityIdToTypeMap = new Dictionary<object, Type>();
        // The map holds only this one element, so the partial export is seeded from that single
        // entity.
        entityIdToTypeMap.Add(exportElement.Id, exportElement.GetType());
        // Only Default exports are logged. The IElement cast lets the ?? operator combine the
        // Project and Organization types.
        if (exportType == ExportType.Default)
          this.LogExportAction(session, (IElement) project ?? organization, exportElement, null);
        if (project != null)
          ElementHierarchyAccessExportValidator.Instance.VerifyAccessKindOfProjectEntitiesToExport(session, project, new List<IElement>()
          {
            exportElement
          }, false);
        else
          ElementHierarchyAccessExportValidator.Instance.VerifyAccessKindOfOrganizationEntitiesToExport(session, organization, new List<IElement>()
          {
            exportElement
          }, false);
        // The context id is the project id or the organization id, matching contextKind. The
        // topmost organization of the session is always passed as the second id.
        XmiExportInfo exportInfo = new XmiExportInfo(project != null ? project.Id : organization.Id, GetTopMostOrganization(session).Id, contextKind, entityIdToTypeMap);
        // The boolean argument is true only when exporting from a project with ExportType.Default.
        entitiesExportImport.ExportPartialProjectAsXmi(session, exportInfo, importEncryptedStream, false, -1L, exportType, project != null && exportType == ExportType.Default, null);
      }
      finally
      {
        // Closing in finally releases the temp file even when validation or export throws. In that
        // case the exception propagates and no dialog data is returned.
        importEncryptedStream.Close();
      }
      return new ExportPackagesDialogData()
      {
        FilePath = tempFileName
      };
    }

    /// <summary>
    /// Queries on the mapped "Uuid" property and takes the first match, or the default value when
    /// there is no match.
    /// </summary>
    private static TReturnEntity GetEntityPerUuid<TReturnEntity>(
      RiaSession session,
      Guid uuid)
    {
      return session.GetNHibernateSession().CreateCriteria(typeof (TReturnEntity)).Add(Restrictions.Eq("Uuid", uuid)).List<TReturnEntity>().FirstOrDefault<TReturnEntity>();
    }

    private void LogExportAction(
      RiaSession session,
      IElement contextProjectOrOrganization,
      IElement exportContext,
      IList<IElement> additionalExportElements)
    {
      // Logging is skipped without error when there is no context, no database user, or nothing to
      // report.
      if (contextProjectOrOrganization == null)
        return;
      DatabaseUser database = session.GetDatabaseUserOrDefault();
      if (database == null)
        return;
      // There is something to report when an export context exists or the additional list has at
      // least one element.
      if (!(exportContext != null || additionalExportElements != null && additionalExportElements.Any<IElement>()))
        return;
      IList<string> stringList = new List<string>();
      stringList.Add(ExportImportLogHelper.GetContextActionInfo("export", database, contextProjectOrOrganization));
      if (exportContext != null)
        stringList.Add(ReplicationService.GetEntityInfo(exportContext, "Entity", contextProjectOrOrganization));
      additionalExportElements?.ForEach<IElement>(e => stringList.Add(ReplicationService.GetEntityInfo(e, "Entity", contextProjectOrOrganization)));
      // The fold puts Environment.NewLine only between entries. For example, ["ctx", "Entity: a"]
      // becomes "ctx" + newline + "Entity: a", with no leading newline.
      this._logger.Info(stringList.Aggregate<string, string>(string.Empty, (acc, st) => !(acc == string.Empty) ? acc += Environment.NewLine + st : acc += st));
    }

    private void LogVariantMerge(
      RiaSession session,
      ImportContext context,
      bool mergeIntoVariant)
    {
      Guid sourceGuid;
      VariantEntityInformation variantEntityInformation;
      VariantEntityInformation entityInformation;
      // Logging goes ahead when variant merge info is found, or when there is exactly one variant
      // source-to-target owner pair.
      if (!ImportContextHelper.TryGetVariantMergeInfo(context, out sourceGuid, out variantEntityInformation, out entityInformation) && (context.VariantSourceToTargetOwnerPair == null || context.VariantSourceToTargetOwnerPair.Count != 1))
        return;
      this.LogVariantMerge(session, sourceGuid, variantEntityInformation, mergeIntoVariant, context.Configuration.IsVariantInProject);
    }

    private void LogVariantMerge(
      RiaSession session,
      Guid sourceGuid,
      VariantEntityInformation variantEntityInfo,
      bool mergeIntoVariant,
      bool isVariantInProject)
    {
      IElement entity1 = null;
      IElement entity2 = null;
      try
      {
        // Any exception from the lookup is swallowed, and so is a failed cast, leaving the
        // entities null. The method then returns without logging.
        entity1 = session.GetNHibernateSession().CreateCriteria(typeof (IElement)).Add(Restrictions.Eq("Uuid", sourceGuid)).List<IElement>().FirstOrDefault<IElement>();
        entity2 = variantEntityInfo.Entity as IElement;
      }
      catch (Exception)
      {
      }
      if (entity1 == null || entity2 == null)
        return;
      // Without mergeIntoVariant the action is MergeToOriginal. With a variant in a project it is
      // MergeToVariant, and otherwise MergeOrganizationFromTemplate. This overload does not check
      // whether the target is a Project.
      ReplicationService.VariantAction performedAction = !mergeIntoVariant ? ReplicationService.VariantAction.MergeToOriginal : (mergeIntoVariant && isVariantInProject ? ReplicationService.VariantAction.MergeToVariant : ReplicationService.VariantAction.MergeOrganizationFromTemplate);
      this.LogVariantAction(session, entity1, entity2, performedAction);
    }

    /// <summary>
    /// Same mapping as the overload above, except that a template merge into a Project target
    /// yields MergeProjectFromTemplate.
    /// </summary>
    private ReplicationService.VariantAction GetMergeVariantAction(
      bool mergeIntoVariant,
      bool isVariantInProject,
      IElement targetElement)
    {
      if (!mergeIntoVariant)
        return ReplicationService.VariantAction.MergeToOriginal;
      if (isVariantInProject)
        return ReplicationService.VariantAction.MergeToVariant;
      return !(targetElement is Project) ? ReplicationService.VariantAction.MergeOrganizationFromTemplate : ReplicationService.VariantAction.MergeProjectFromTemplate;
    }

    private void LogVariantAction(
      RiaSession session,
      IElement sourceEntity,
      IElement targetEntity,
      ReplicationService.VariantAction performedAction)
    {
      DatabaseUser databaseUserOrDefault = session.GetDatabaseUserOrDefault();
      IElement contextElement = session.GetContextOrDefault();
      string performedActionString;
      // Only the fallback "create variant" case relabels the target as "Parent entity".
      string targetEntityRole = "Target entity";
      switch (performedAction)
      {
        case ReplicationService.VariantAction.MergeOrganizationFromTemplate:
          performedActionString = "update organization from template";
          // Template merges log against the target entity as the context instead of the session's
          // context element.
          contextElement = targetEntity;
          break;
        case ReplicationService.VariantAction.MergeProjectFromTemplate:
          performedActionString = "update project from template";
          contextElement = targetEntity;
          break;
        case ReplicationService.VariantAction.MergeToOriginal:
          performedActionString = "update original from variant";
          break;
        case ReplicationService.VariantAction.MergeToVariant:
          performedActionString = "update variant from original";
          break;
        // Any action not listed above, such as variant creation, is logged as "create variant".
        default:
          performedActionString = "create variant";
          targetEntityRole = "Parent entity";
          break;
      }
      // The check comes after the switch, so a template merge still logs when the session has no
      // context but a target entity exists.
      if (databaseUserOrDefault == null || contextElement == null)
        return;
      IList<string> source = new List<string>();
      source.Add(ExportImportLogHelper.GetContextActionInfo(performedActionString, databaseUserOrDefault, contextElement));
      string entityInfo1 = ReplicationService.GetEntityInfo(sourceEntity, "Source entity", contextElement);
      // GetEntityInfo returns null for a null entity, so a missing source or target simply drops
      // its line.
      if (!string.IsNullOrWhiteSpace(entityInfo1))
        source.Add(entityInfo1);
      string entityInfo2 = ReplicationService.GetEntityInfo(targetEntity, targetEntityRole, contextElement);
      if (!string.IsNullOrWhiteSpace(entityInfo2))
        source.Add(entityInfo2);
      if (!source.Any<string>())
        return;
      // The lines are joined with newlines, in the same way as LogExportAction.
      this._logger.Info(source.Aggregate<string, string>(string.Empty, (acc, st) => !(acc == string.Empty) ? acc += Environment.NewLine + st : acc += st));
    }

    /// <summary>
    /// Returns the first element whose "Uuid" equals the given value, or null when none matches.
    /// </summary>
    private static IElement GetElementPerUuid(RiaSession session, Guid elementGuid)
    {
      return session.GetNHibernateSession().CreateCriteria(typeof (IElement)).Add(Restrictions.Eq("Uuid", elementGuid)).List<IElement>().FirstOrDefault<IElement>();
    }

    /// <summary>
    /// Produces text such as "Source entity: &lt;entity info&gt;", where the entity info is
    /// rendered relative to the given context. Returns null when the entity is null.
    /// </summary>
    private static string GetEntityInfo(IElement entity, string role, IElement context)
    {
      return entity == null ? null : string.Format("{0}: {1}", role, entity.GetEntityInfo(context));
    }

    /// <summary>
    /// Throws InsufficientAccessRightsException carrying both the required kind and the actual kind
    /// when the check fails.
    /// </summary>
    private static void AssertElementRight(
      RiaSession session,
      IElement elementToCheck,
      AccessKind requiredAccessKind)
    {
      AccessKind existingAccessKind;
      if (!ReplicationService.CheckRequiredElementRight(session, elementToCheck, requiredAccessKind, out existingAccessKind))
        throw new InsufficientAccessRightsException(requiredAccessKind, existingAccessKind);
    }

    /// <summary>
    /// Convenience overload that discards the existing kind. When no kind is given, Create is
    /// required.
    /// </summary>
    private static bool CheckRequiredElementRight(
      RiaSession session,
      IElement elementToCheck,
      AccessKind requiredAccessKind = AccessKind.Create)
    {
      AccessKind existingAccessKind;
      return ReplicationService.CheckRequiredElementRight(session, elementToCheck, requiredAccessKind, out existingAccessKind);
    }

    private static bool CheckRequiredElementRight(
      RiaSession session,
      IElement elementToCheck,
      AccessKind requiredAccessKind,
      out AccessKind existingAccessKind)
    {
      EntityId entityId = EntityService.GetEntityId(session, elementToCheck);
      existingAccessKind = entityId.ElementAccessKind;
      // The element's kind is the enum's default (zero) value, or shares at least one flag bit
      // with the required kind. Either case passes.
      return existingAccessKind == default (AccessKind) || (int) (existingAccessKind & requiredAccessKind) > 0;
    }

    /// <summary>
    /// Does nothing for non-elements. Otherwise it marks the entity as modified and schedules a
    /// revision for transaction commit. It always returns null.
    /// </summary>
    public ViewData CreateAutoRevision(
      RiaSession session,
      object contextEntity,
      IEnumerable<ViewData> inputViewDatas,
      IEnumerable<Filter> filter)
    {
      if (!(contextEntity is IElement))
        return null;
      EntityService.AddModifiedEntities(session, new EntityId[1]
      {
        EntityService.GetEntityId(session, contextEntity)
      });
      CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, contextEntity);
      return null;
    }

    public ViewData ShowDifferencesFromTemplateToContextOrganization(
      RiaSession session,
      object contextEntity,
      IEnumerable<ViewData> inputViewDatas,
      IEnumerable<Filter> filter)
    {
      this._logger.Info("ShowDifferencesFromTemplateToContextOrganization: started.");
      Organization contextOrganization = contextEntity as Organization;
      // Only an Organization context is accepted.
      if (contextOrganization == null)
        throw new ArgumentException("Context entity is not an Organization.", nameof (contextEntity));
      Organization organizationTemplate = GetOrganizationTemplate(session, contextOrganization);
      string tempFileName = Path.GetTempFileName();
      this._logger.Info("ShowDifferencesFromTemplateToContextOrganization: exporting.");
      // The template itself is the only root entity, exported with MergeFromTemplate. This type
      // skips the Variant-only access validation in ExportOrganizationVariantOriginalEntities.
      ReplicationService.ExportOrganizationVariantOriginalEntities(session, organizationTemplate, new List<IElement>()
      {
        organizationTemplate
      }, tempFileName, ExportType.MergeFromTemplate);
      this._logger.Info("ShowDifferencesFromTemplateToContextOrganization: exporting... finished.");
      this._logger.Info("ShowDifferencesFromTemplateToContextOrganization: calculating differences.");
      // The temp file is not deleted here; its path goes on into the difference calculation.
      ViewData viewData = ShowDifferencesFromXmiToVariant(session, contextOrganization, organizationTemplate, contextOrganization, tempFileName, false, false);
      this._logger.Info("ShowDifferencesFromTemplateToContextOrganization: calculating differences... finished.");
      this._logger.Info("ShowDifferencesFromTemplateToContextOrganization: finished.");
      return viewData;
    }

    public ViewData UpdateOrganizationFromTemplateXmiStream(
      RiaSession session,
      object contextEntity,
      ConflictBrowserViewData inputViewData,
      IEnumerable<Filter> filter)
    {
      this._logger.Info("UpdateOrganizationFromTemplateXmiStream: started.");
      // The client-supplied path is accepted only when it resolves inside the temp folder, and its
      // full path is used from here on.
      string xmiFilePath = ReplicationService.GetTempFolderFilePath(inputViewData.FilePath);
      using (var import = new ExportImportEncryptedStream(xmiFilePath, ExportImportEncryptedStream.TransformType.Decompress))
      {
        try
        {
          EntitiesExportImport activeExportImport;
          // The prior show-differences step must have stored the active import in the session,
          // otherwise this throws.
          if (!session.TryGetExtendedSessionData<EntitiesExportImport>("ActiveExportImport", out activeExportImport))
            throw new ArgumentException("ActiveExportImport is not set.");
          // A full-system import updates all conflicts; otherwise only the conflict entities sent
          // by the client are updated.
          if (inputViewData.IsFullSystemImport)
            ConflictBrowserBuilder.UpdateConflictsForFullImport(activeExportImport.ImportContext);
          else
            ConflictBrowserBuilder.UpdateConflicts(inputViewData.ConflictEntities.Items, activeExportImport.ImportContext);
          // The merge runs only when at least one conflict has OverrideTarget set. Otherwise
          // nothing is applied, but the file is still deleted.
          if (activeExportImport.ImportContext.EntitiesToMerge.Any<ConflictInformation>(c => c.OverrideTarget))
          {
            Organization entity = EntityService.QueryEntity(session, inputViewData.EntityId) as Organization;
            // Conflicting entities are replaced using the id of the organization's topmost
            // organization.
            object idOfEntityToReplaceConflictingEntitiesWith = entity.GetTopmostOrganization().Id;
            this.LogVariantMerge(session, activeExportImport.ImportContext, true);
            activeExportImport.UpdateVariantFromXmiStream(import, idOfEntityToReplaceConflictingEntitiesWith, entity.Id, session);
            // Flush sends the merged changes to the database within the current session.
            session.Flush();
          }
        }
        finally
        {
          import.Close();
        }
      }
      // Deletion happens after the stream is disposed. It is skipped when anything above throws.
      File.Delete(xmiFilePath);
      this._logger.Info("UpdateOrganizationFromTemplateXmiStream: finished.");
      return null;
    }

    private static string GetTempFolderFilePath(string filePath)
    {
      string tempFolder = Path.GetFullPath(Path.GetTempPath());
      // The trailing separator makes the prefix match whole folder names only. With a temp folder
      // of "C:\Temp\", "C:\TempOther\x.xmi" fails while "C:\Temp\x.xmi" passes.
      if (!tempFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
        tempFolder += Path.DirectorySeparatorChar;
      string fullPath = Path.GetFullPath(filePath);
      // The comparison ignores case, so "c:\temp\X" matches "C:\Temp\".
      if (!fullPath.StartsWith(tempFolder, StringComparison.OrdinalIgnoreCase))
        throw new ArgumentException("File path is not located in the temporary folder.", nameof (filePath));
      return fullPath;
    }

    private static void ExportOrganizationVariantOriginalEntities(
      RiaSession session,
      Organization organizationEntity,
      IList<IElement> originalEntities,
      string xmiFilePath,
      ExportType exportType = ExportType.Default)
    {
      // The ids of the child organizations are passed to the export.
      IList<long> childOrganizationIds = organizationEntity.GetChildOrganizationIds(session.GetNHibernateSession());
      // Only the presence of create-revision session data matters; its value is discarded.
      bool hasCreateRevisionData = session.TryGetExtendedSessionData<CreateRevisionExtendedSessionData>(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out CreateRevisionExtendedSessionData _);
      using (var exportEncryptedStream = new ExportImportEncryptedStream(xmiFilePath, ExportImportEncryptedStream.TransformType.Compress))
      {
        var entitiesExportImport = new EntitiesExportImport();
        var entityIdToTypeMap = new Dictionary<object, Type>();
        foreach (IElement originalEntity in originalEntities)
          entityIdToTypeMap.Add(Convert.ToInt64(originalEntity.Id), originalEntity.GetType());
        Organization topmostOrganization = organizationEntity.GetTopmostOrganization();
        // Export needs a topmost organization as the root id and fails with an exception naming
        // the organization when there is none.
        if (topmostOrganization == null)
          throw new Exception("Export couldn't be performed, because top most Organization of Organization '" + organizationEntity.Name + "' doesn't exist.");
        // Only Variant exports validate access to the listed entities.
        if (exportType == ExportType.Variant)
          ElementHierarchyAccessExportValidator.Instance.VerifyAccessKindOfOrganizationEntitiesToExport(session, organizationEntity, originalEntities, false);
        XmiExportInfo exportInfo = new XmiExportInfo(organizationEntity.Id, topmostOrganization.Id, ExportContextKind.Organization, entityIdToTypeMap);
        // The using block closes the compressed stream once the export returns or throws.
        entitiesExportImport.ExportPartialOrganizationAsXmi(session, exportInfo, exportEncryptedStream, hasCreateRevisionData, -1L, childOrganizationIds, exportType, null);
      }
    }

    /// <summary>
    /// Converts the Guid to its string form and delegates to the string overload.
    /// </summary>
    private static Dictionary<string, KeyValuePair<object, object>> InitOriginalToVariantMap(
      Guid xmiEntityUuid,
      IElement systemEntity)
    {
      return ReplicationService.InitOriginalToVariantMap(xmiEntityUuid.ToString(), systemEntity);
    }

    private static Dictionary<string, KeyValuePair<object, object>> InitOriginalToVariantMap(
      string xmiEntityUuid,
      IElement systemEntity)
    {
      // Single-entry map from the XMI uuid string to a pair of the system entity and its owner.
      return new Dictionary<string, KeyValuePair<object, object>>()
      {
        {
          xmiEntityUuid,
          new KeyValuePair<object, object>( systemEntity,  systemEntity.Owner)
        }
      };
    }

    private static ConflictBrowserViewData InitConflictBrowserViewData(
      RiaSession session,
      EntitiesExportImport import,
      IEnumerable<ConflictInformation> conflictInfos,
      string exportFilePath,
      ref bool hasConflicts)
    {
      // Returns null for a null or empty conflict list, or when the query reports no conflict
      // data.
      if (conflictInfos == null || !conflictInfos.Any<ConflictInformation>())
        return null;
      ConflictBrowserViewData viewData;
      if (!ConflictBrowserBuilder.QueryEntityConflictDatas(session, conflictInfos, import.ImportContext, out viewData))
        return null;
      // hasConflicts is only ever set to true, so a value already true in the caller stays true.
      hasConflicts = true;
      viewData.FilePath = exportFilePath;
      // Keeps the import in the session so UpdateOrganizationFromTemplateXmiStream can reuse its
      // ImportContext.
      session.SetExtendedSessionData("ActiveExportImport", import);
      return viewData;
    }
  }
}
