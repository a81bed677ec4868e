/*
 * Copies a chosen set of requirements from a source project into the current project, and can also
 * copy their test cases, attached file products and the relationships among them. The constructor
 * loads the projects, query and options from the input view data and builds one shared cache plus
 * a query helper and several synchronizers that all receive that cache. ExecuteImport then runs a
 * fixed sequence: check export rights, load the source elements into the cache, create the target
 * package and directory structure, copy the elements and then their relationships, save the chosen
 * options as project settings, and finally turn the synchronizers' log entries into a report for
 * the dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject;

internal class DeriveRequirementsImportService
{
    /// <summary>
    /// Report row colours, set once in the static constructor; AddEntryData picks one of them for
    /// each report row.
    /// </summary>
    private static readonly Color _createdOrUpdatedColor;
    private static readonly Color _skippedDueToErrorColor;
    private static readonly Color _createdOrUpdatedWithWarningColor;
    private static readonly Color _skippedColor;
    private static readonly ILog _logger;
    /// <summary>
    /// Filled while test cases are loaded and then handed to the file product loading step, so
    /// attachments of those test cases can be found; it stays empty when test cases are not
    /// requested.
    /// </summary>
    private readonly HashSet<long> _sourceTestCaseIds = [];
    private readonly HashSet<long> _sourceFileProductIds = [];
    private readonly RiaSession _riaSession;
    private readonly ISession _session;
    private readonly EntityComponent.Entities.Project _sourceProject;
    private readonly QueryInstance _sourceQuery;
    private readonly EntityComponent.Entities.Project _contextProject;
    private readonly IPackage _contextPackage;
    private readonly bool _createRequirementsHierarchically;
    private readonly bool _createAttachments;
    private readonly bool _createTestCases;
    /// <summary>
    /// Raw ids as received from the view data; _sourceRequirementIds is the parsed, de-duplicated
    /// numeric form used for all queries.
    /// </summary>
    private readonly List<EntityId> _sourceRequirementEntityIds;
    private readonly List<long> _sourceRequirementIds;
    /// <summary>
    /// Single cache shared by the query helper and every synchronizer; it holds the loaded source
    /// elements and the source-to-target package and directory id mappings that later steps read.
    /// </summary>
    private readonly DeriveRequirementsImportCache _cache;
    private readonly DeriveRequirementsQueryHelper _queryHelper;
    private readonly DeriveRequirementsRequirementSynchronizer _requirementSynchronizer;
    private readonly DeriveRequirementsRelationshipSynchronizer _relationshipSynchronizer;
    private readonly DeriveRequirementsFileProductSynchronizer _fileProductSynchronizer;
    private readonly DeriveRequirementsTestCaseSynchronizer _testCaseSynchronizer;
    private readonly DeriveRequirementsStereoTypeSynchronizer _stereotypeSynchronizer;

    static DeriveRequirementsImportService()
    {
        _createdOrUpdatedColor = ColorTranslator.FromHtml("#e2f2aa");
        _skippedDueToErrorColor = ColorTranslator.FromHtml("#FFF97148");
        _createdOrUpdatedWithWarningColor = ColorTranslator.FromHtml("#FFFDD033");
        _skippedColor = ColorTranslator.FromHtml("#FFE1E1E1");
        _logger = LogManager.GetLogger(typeof(DeriveRequirementsImportService));
        // Loads log4net settings from the application configuration before any import logs.
        log4net.Config.XmlConfigurator.Configure();
    }

    /// <summary>
    /// Reads every option up front, so the rest of the class only works with fields; each
    /// synchronizer gets the same cache and stereotype synchronizer instance.
    /// </summary>
    public DeriveRequirementsImportService(RiaSession session, DeriveRequirementsFromProjectRequirementsInfoViewData inputViewData)
    {
        _riaSession = session;
        _session = session.GetNHibernateSession();
        _contextProject = _riaSession.QueryEntity<EntityComponent.Entities.Project>(inputViewData.EntityId);
        _sourceProject = _riaSession.QueryEntity<EntityComponent.Entities.Project>(inputViewData.SourceProjectId);
        _sourceQuery = _riaSession.QueryEntity<QueryInstance>(inputViewData.SourceQueryId);
        _createRequirementsHierarchically = inputViewData.CreateRequirementsHierarchically;
        _createAttachments = inputViewData.CreateAttachments;
        _createTestCases = inputViewData.CreateTestCases;
        _sourceRequirementEntityIds = inputViewData.SourceRequirementIds;
        _cache = new DeriveRequirementsImportCache();

        // In non-hierarchical mode all requirements go into one chosen package, so a target
        // package id must be supplied; in hierarchical mode _contextPackage stays null.
        if (!_createRequirementsHierarchically)
        {
            if (inputViewData.TargetPackageId == null)
            {
                throw new Exception("Target package is required when creating requirements non-hierarchically");
            }

            _contextPackage = _riaSession.QueryEntity<IPackage>(inputViewData.TargetPackageId);
        }

        // Removes duplicate string ids before parsing, so ids "12", "12", "7" become [12, 7]; a
        // non-numeric id makes long.Parse throw and the constructor fails.
        _sourceRequirementIds = _sourceRequirementEntityIds.Select(i => i.Id).Distinct().Select(i => long.Parse(i)).ToList();
        _queryHelper = new DeriveRequirementsQueryHelper(_session, _sourceProject, _cache);
        _stereotypeSynchronizer = new DeriveRequirementsStereoTypeSynchronizer(_riaSession, _sourceProject, _contextProject, _cache);
        _requirementSynchronizer = new DeriveRequirementsRequirementSynchronizer(_riaSession, _sourceProject, _contextProject, _cache, _stereotypeSynchronizer);
        _fileProductSynchronizer = new DeriveRequirementsFileProductSynchronizer(_riaSession, _sourceProject, _contextProject, _cache, _stereotypeSynchronizer);
        _testCaseSynchronizer = new DeriveRequirementsTestCaseSynchronizer(_riaSession, _sourceProject, _contextProject, _cache, _stereotypeSynchronizer);
        _relationshipSynchronizer = new DeriveRequirementsRelationshipSynchronizer(_riaSession, _sourceProject, _contextProject, _cache, _stereotypeSynchronizer);
    }

    /// <summary>
    /// The order matters: the cache must be filled before the target structure is built, and the
    /// target package and directory mappings must exist before elements are synchronized. Settings
    /// are saved only after every element step has finished without throwing.
    /// </summary>
    public ImportLogDialogData ExecuteImport()
    {
        ValidateExportRights();
        InitSourceElementsInfo();
        CreateOrUpdateTargetOwnersStructure();
        CreateOrUpdateElements();
        TryUpdateDeriveSettings();

        return PrepareLogDialog();
    }

    private void ValidateExportRights()
    {
        _logger.Info("Derive requirements from project: Validating export rights...");

        // The source project must grant QueryExport rights to the current session; otherwise the
        // import stops before anything is read or written.
        if (!ExportImportRightsHelper.HasNecessaryExportImportRights(_riaSession, _sourceProject, EntityComponent.EntityEnums.ExportImportRights.QueryExport, true, true))
        {
            _logger.Error("Derive requirements failed: user cannot access source project " + _sourceProject.Name + " or does not have required export rights (expected: QueryExport).");
            // The message is a pipe-separated string holding a marker, a resource key and the
            // source project name as its argument.
            throw new Exception("_MESSAGE_|DeriveRequirementsFromProjectDialog_Error_SourceProjectNoAccess|" + _sourceProject.Name);
        }

        _logger.Info("Derive requirements from project: Validating export rights finished.");
    }

    /// <summary>
    /// A failure while reading the settings is logged and the method returns without saving, so the
    /// import result is still reported; failures while saving are not caught.
    /// </summary>
    private void TryUpdateDeriveSettings()
    {
        _logger.Info("Derive requirements from project: Updating settings...");
        DeriveRequirementFromProjectSettings? settings = null;

        try
        {
            // Only the first settings object of the project is used; a null list or an empty list
            // both lead to a new one being created below.
            settings = _contextProject.GetDeriveRequirementFromProjectSettings(_riaSession)?.FirstOrDefault();
        }
        catch (Exception e)
        {
            _logger.Error("Derive requirements from project: Query settings failed.", e);
            return;
        }

        if (settings == null)
        {
            // A new settings object is saved once here so it is persisted, then its option fields
            // are set and it is saved again below.
            settings = new DeriveRequirementFromProjectSettings(_riaSession)
            {
                Name = string.Empty,
                Project = _contextProject,
                StereoType = _riaSession.GetGlobalStereoTypeByType(typeof(DeriveRequirementFromProjectSettings))
            };

            _riaSession.SaveOrUpdate(settings);
        }

        // A missing source query is stored as an empty string rather than null.
        settings.SourceQueryUuid = _sourceQuery == null ? string.Empty : _sourceQuery.Uuid.ToString();
        settings.CreateAttachments = _createAttachments;
        settings.CreateRequirementsHierarchically = _createRequirementsHierarchically;
        settings.CreateTestCases = _createTestCases;
        // Null in hierarchical mode, since _contextPackage is only set for non-hierarchical
        // imports.
        settings.TargetPackage = _contextPackage;

        _riaSession.SaveOrUpdate(settings);
        _logger.Info("Derive requirements from project: Updating settings finished.");
    }

    /// <summary>
    /// Relationships come last so that requirements, test cases and file products have all been
    /// processed before any relationship between them is copied.
    /// </summary>
    private void CreateOrUpdateElements()
    {
        CreateOrUpdateRequirements();
        CreateOrUpdateTestCases();
        CreateOrUpdateFileProducts();
        CreateRelationships();
    }

    private void CreateOrUpdateRequirements()
    {
        _logger.Info("Derive requirements from project: Transferring requirements...");

        if (_createRequirementsHierarchically)
        {
            CreateOrUpdateRequirementsHierarchically();
        }
        else
        {
            CreateOrUpdateRequirements(_contextPackage);
        }

        _logger.Info("Derive requirements from project: Transferring requirements finished.");
    }

    /// <summary>
    /// Every requirement goes into the same package regardless of its source package, e.g.
    /// requirements from source packages 5 and 9 are both placed into target package 42.
    /// </summary>
    private void CreateOrUpdateRequirements(IPackage targetPackage)
    {
        // Map target requirement based on source package Id
        var sourcePackageIds = _cache.GetSourceRequirements().Select(i => i.Package.Id).Distinct();
        _queryHelper.MapTargetRequirements(sourcePackageIds, targetPackage.Id);
        

        // Synchronize all requirements with same target
        foreach (var sourceRequirement in _cache.GetSourceRequirements())
        {
            _requirementSynchronizer.Synchronize(sourceRequirement, targetPackage);
        }
    }

    /// <summary>
    /// Requirements are grouped by source package; each group goes into the target package that
    /// CreateOrUpdateTargetOwnersStructureForRequirements recorded in the cache for that source
    /// package.
    /// </summary>
    private void CreateOrUpdateRequirementsHierarchically()
    {
        foreach (var sourceRequirementGroupPerParentPackage in _cache.GetSourceRequirements().GroupBy(i => i.Package))
        {
            if (sourceRequirementGroupPerParentPackage.Key == null)
            {
                throw new NullReferenceException("Parent package is not defined for the requirement.");
            }

            // Fails when the cache has no mapping for this package, and again below when the
            // mapped id no longer resolves to an entity.
            if (!_cache.TryGetTargetPackageId(sourceRequirementGroupPerParentPackage.Key.Id, out var targetPackageId))
            {
                throw new Exception("Target package for source package could not be resolved");
            }

            var targetPackage = _riaSession.QueryEntity<IPackage>(targetPackageId);

            if (targetPackage == null)
            {
                throw new Exception("Target package for source package could not be resolved");
            }

            // The helper is called once per group with that group's source package id and its own
            // target package id.
            _queryHelper.MapTargetRequirements(sourceRequirementGroupPerParentPackage.Key.Id, targetPackage.Id);

            foreach (var sourceRequirement in sourceRequirementGroupPerParentPackage)
            {
                _requirementSynchronizer.Synchronize(sourceRequirement, targetPackage);
            }
        }
    }

    /// <summary>
    /// Does nothing when no file products were loaded. Otherwise it runs two passes: first each
    /// file product is synchronized into the target directory mapped from its source directory,
    /// then, after a flush, file streams are updated for every source file product.
    /// </summary>
    private void CreateOrUpdateFileProducts()
    {
        var sourceFileProducts = _cache.GetSourceFileProducts();

        if (sourceFileProducts == null || sourceFileProducts.Count == 0)
        {
            return;
        }

        _logger.Info("Derive requirements from project: Transferring file products...");

        foreach (var fileProductGroupPerParentDirectory in sourceFileProducts.GroupBy(i => i.ParentDirectoryProduct))
        {
            if (fileProductGroupPerParentDirectory.Key == null)
            {
                throw new NullReferenceException("Parent directory is not defined for the attachment.");
            }

            if (!_cache.TryGetTargetDirectoryId(fileProductGroupPerParentDirectory.Key.Id, out var targetDirectoryId))
            {
                throw new Exception("Target directory for source directory could not be resolved");
            }

            var targetDirectory = _riaSession.QueryEntity<DirectoryProduct>(targetDirectoryId);

            if (targetDirectory == null)
            {
                throw new Exception("Target directory for source directory could not be resolved");
            }

            // Existing files in the target directory are looked up by name; ToDictionary throws if
            // two of them share a name.
            var existingTargetFileProducts = targetDirectory.FileProducts.ToDictionary(i => i.Name);

            foreach (var fileProduct in fileProductGroupPerParentDirectory)
            {
                _fileProductSynchronizer.Synchronize(fileProduct, targetDirectory, existingTargetFileProducts);
            }
        }

        // Sends the pending inserts and updates from the loop above to the database before the
        // second pass over the same file products writes their streams.
        _session.Flush();

        foreach (var sourceFileProduct in sourceFileProducts)
        {
            _fileProductSynchronizer.UpdateFileStreams(sourceFileProduct);
        }

        _logger.Info("Derive requirements from project: Transferring file products finished.");
    }

    /// <summary>
    /// Uses the same per-owner grouping and package lookup as the hierarchical requirement path;
    /// the owner of a test case must be a package.
    /// </summary>
    private void CreateOrUpdateTestCases()
    {
        var sourceTestCases = _cache.GetSourceTestCases();

        if (sourceTestCases == null || sourceTestCases.Count == 0)
        {
            return;
        }

        _logger.Info("Derive requirements from project: Transferring test cases...");

        foreach (var sourceTestCaseGroupPerParentPackage in sourceTestCases.GroupBy(i => i.Owner))
        {
            // A null owner and an owner that is not a package both raise the same exception.
            if (sourceTestCaseGroupPerParentPackage.Key is not IPackage sourceOwner)
            {
                throw new NullReferenceException("Parent package is not defined for the test case.");
            }

            if (!_cache.TryGetTargetPackageId(sourceOwner.Id, out var targetPackageId))
            {
                throw new Exception("Target package for source package could not be resolved");
            }

            var targetPackage = _riaSession.QueryEntity<IPackage>(targetPackageId);

            if (targetPackage == null)
            {
                throw new Exception("Target package for source package could not be resolved");
            }

            // Existing target test cases are picked by their full subtype name, once per target
            // package, and the same list is passed to every synchronize call for that group.
            var existingTargetTestCases = targetPackage.DomainElements.Where(i => i.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase").ToList();

            foreach (var sourceTestCase in sourceTestCaseGroupPerParentPackage)
            {
                _testCaseSynchronizer.Synchronize(sourceTestCase, targetPackage, existingTargetTestCases);
            }
        }

        _logger.Info("Derive requirements from project: Transferring test cases finished.");
    }

    private void CreateRelationships()
    {
        CreateRelationshipsBetweenRequirements();
        CreateTestCaseVerifyRelationships();
        CreateAttachmentRelationships();
    }

    /// <summary>
    /// Relationships between the selected requirements are copied whatever options were chosen;
    /// they are queried here from the requirement ids rather than from the cache.
    /// </summary>
    private void CreateRelationshipsBetweenRequirements()
    {
        var relationshipsBetweenRequirements = _queryHelper.GetSourceRelationshipsBetweenRequirements(_sourceRequirementIds);

        if (relationshipsBetweenRequirements.Count == 0)
        {
            return;
        }

        _logger.Info("Derive requirements from project: Transferring relationships between requirements...");

        foreach (var sourceRelationship in relationshipsBetweenRequirements)
        {
            _relationshipSynchronizer.CreateRelationship(sourceRelationship);
        }

        _logger.Info("Derive requirements from project: Transferring relationships between requirements finished.");
    }

    /// <summary>
    /// Verify relationships between test cases and requirements are only copied when test cases
    /// were requested.
    /// </summary>
    private void CreateTestCaseVerifyRelationships()
    {
        if (!_createTestCases)
        {
            return;
        }

        if (_cache.GetSourceTestCaseVerifyRships().Count == 0)
        {
            return;
        }

        _logger.Info("Derive requirements from project: Transferring verify relationships...");

        foreach (var sourceRelationship in _cache.GetSourceTestCaseVerifyRships())
        {
            _relationshipSynchronizer.CreateRelationship(sourceRelationship);
        }

        _logger.Info("Derive requirements from project: Transferring verify relationships finished.");
    }

    /// <summary>
    /// Requirement attachments need only the attachments option; test case attachments need both
    /// the attachments and the test case options.
    /// </summary>
    private void CreateAttachmentRelationships()
    {
        if (!_createAttachments)
        {
            return;
        }

        if (_cache.GetSourceRequirementAttachRships().Count > 0)
        {
            _logger.Info("Derive requirements from project: Transferring requirement attachments...");

            foreach (var sourceRelationship in _cache.GetSourceRequirementAttachRships())
            {
                _relationshipSynchronizer.CreateRelationship(sourceRelationship);
            }

            _logger.Info("Derive requirements from project: Transferring requirement attachments finished.");
        }

        // Returning here also skips the test case attachment step below.
        if (!_createTestCases)
        {
            return;
        }

        if (_cache.GetSourceTestCaseAttachRships().Count == 0)
        {
            return;
        }

        _logger.Info("Derive requirements from project: Transferring test case attachments...");

        foreach (var sourceRelationship in _cache.GetSourceTestCaseAttachRships())
        {
            _relationshipSynchronizer.CreateRelationship(sourceRelationship);
        }

        _logger.Info("Derive requirements from project: Transferring test case attachments finished.");
    }

    /// <summary>
    /// Test cases must be loaded before file products, because loading them fills
    /// _sourceTestCaseIds, which then widens the file product search to test case attachments.
    /// </summary>
    private void InitSourceElementsInfo()
    {
        _logger.Info("Derive requirements from project: Preparing source elements...");

        _queryHelper.InitSourceRequirements(_riaSession, _sourceRequirementIds);
        if (_createTestCases)
        {
            _queryHelper.InitSourceTestCases(_sourceRequirementIds, _sourceTestCaseIds);
        }

        if (_createAttachments)
        {
            // A copy of the test case id set is passed as a list; the file product id set is
            // handed to the helper to fill.
            _queryHelper.InitSourceFileProducts(_sourceRequirementIds, _sourceTestCaseIds.ToList(), _sourceFileProductIds);
        }

        _logger.Info("Derive requirements from project: Preparing source elements finished.");
    }

    /// <summary>
    /// One parent synchronizer serves all three passes, so packages shared by requirements and test
    /// cases are handled by the same instance.
    /// </summary>
    private void CreateOrUpdateTargetOwnersStructure()
    {
        var parentSynchronizer = new DeriveRequirementsParentSynchronizer(_riaSession, _sourceProject, _contextProject, _cache, _stereotypeSynchronizer);

        CreateOrUpdateTargetOwnersStructureForRequirements(parentSynchronizer);
        CreateOrUpdateTargetOwnersStructureForTestCases(parentSynchronizer);
        CreateOrUpdateTargetOwnersStructureForFileProducts(parentSynchronizer);
    }

    private void CreateOrUpdateTargetOwnersStructureForRequirements(DeriveRequirementsParentSynchronizer parentSynchronizer)
    {
        if (!_createRequirementsHierarchically)
        {
            // Since requirements are stored inside package we can directly call queryHelper instead
            return;
        }

        _logger.Info("Derive requirements from project: Update package hierarchy for requirements...");
        // Grouping then taking the keys yields each distinct source package once, so each parent
        // is ensured only once.
        foreach (var sourceRequirementParent in _cache.GetSourceRequirements().GroupBy(i => i.Package).Select(i => i.Key))
        {
            if (sourceRequirementParent == null)
            {
                throw new NullReferenceException("Parent package is not defined for the requirement.");
            }

            parentSynchronizer.EnsureTargetExists(sourceRequirementParent);
        }

        _logger.Info("Derive requirements from project: Update package hierarchy for requirements finished.");
    }

    private void CreateOrUpdateTargetOwnersStructureForTestCases(DeriveRequirementsParentSynchronizer parentSynchronizer)
    {
        if (!_createTestCases)
        {
            return;
        }

        _logger.Info("Derive requirements from project: Update package hierarchy for test cases...");
        foreach (var sourceTestCaseParent in _cache.GetSourceTestCases().GroupBy(i => i.Owner).Select(i => i.Key))
        {
            // A null owner or an owner that is not a package throws, matching the check in
            // CreateOrUpdateTestCases.
            if (sourceTestCaseParent is not IPackage sourceOwner)
            {
                throw new NullReferenceException("Parent package is not defined for the test case.");
            }

            parentSynchronizer.EnsureTargetExists(sourceOwner);
        }

        _logger.Info("Derive requirements from project: Update package hierarchy for test cases finished.");
    }

    private void CreateOrUpdateTargetOwnersStructureForFileProducts(DeriveRequirementsParentSynchronizer parentSynchronizer)
    {
        if (!_createAttachments)
        {
            return;
        }

        _logger.Info("Derive requirements from project: Update package hierarchy for file products...");
        // Each distinct source directory of the loaded file products is ensured once, which lets
        // CreateOrUpdateFileProducts resolve its target directory id from the cache.
        foreach (var sourceFileProductParent in _cache.GetSourceFileProducts().GroupBy(i => i.ParentDirectoryProduct).Select(i => i.Key))
        {
            if (sourceFileProductParent == null)
            {
                throw new NullReferenceException("Parent directory is not defined for the attachment.");
            }

            parentSynchronizer.EnsureTargetExists(sourceFileProductParent);
        }

        _logger.Info("Derive requirements from project: Update package hierarchy for file products finished.");
    }

    /// <summary>
    /// Report rows appear grouped by source: requirements, then test cases, then file products,
    /// then relationships; the stereotype synchronizer contributes no rows.
    /// </summary>
    private ImportLogDialogData PrepareLogDialog()
    {
        _logger.Info("Derive requirements from project: Preparing report...");
        var logResult = _riaSession.QueryViewData<ImportLogDialogData>(null, 0);
        foreach (var logEntry in _requirementSynchronizer.LogEntries)
        {
            CreateLogEntry(logResult, logEntry);
        }
        foreach (var logEntry in _testCaseSynchronizer.LogEntries)
        {
            CreateLogEntry(logResult, logEntry);
        }
        foreach (var logEntry in _fileProductSynchronizer.LogEntries)
        {
            CreateLogEntry(logResult, logEntry);
        }
        foreach (var logEntry in _relationshipSynchronizer.LogEntries)
        {
            CreateLogEntry(logResult, logEntry);
        }

        _logger.Info("Derive requirements from project: Preparing report finished.");

        return logResult;
    }

    /// <summary>
    /// A view data object is created for every entry, but only Created, Updated and Skipped results
    /// are added to the report; entries with any other result produce no row.
    /// </summary>
    private void CreateLogEntry(ImportLogDialogData logResult, DeriveImportLogEntry entryToAdd)
    {
        var importLogEntry = _riaSession.InitViewData<ImportLogEntryViewData>(null, 0, new List<Filter>());

        switch (entryToAdd.Result)
        {
            case DeriveImportResult.Created:
            case DeriveImportResult.Updated:
                AddCreateOrUpdateEntryData(logResult, importLogEntry, entryToAdd);
                break;

            case DeriveImportResult.Skipped:
                AddEntryData(logResult, importLogEntry, entryToAdd, _skippedColor);
                break;
        }
    }

    /// <summary>
    /// Entries with details are shown in the warning colour; e.g. an updated requirement with two
    /// detail messages gets the warning colour, and one with none gets the plain created-or-updated
    /// colour.
    /// </summary>
    private void AddCreateOrUpdateEntryData(ImportLogDialogData logResult, ImportLogEntryViewData importLogEntry, DeriveImportLogEntry entryToAdd)
    {
        var color = entryToAdd.Details.Count == 0 ? _createdOrUpdatedColor : _createdOrUpdatedWithWarningColor;

        AddEntryData(logResult, importLogEntry, entryToAdd, color);
    }

    /// <summary>
    /// The detail list is assigned directly from the log entry, and the row is added to the report
    /// in the order the calls arrive.
    /// </summary>
    private void AddEntryData(ImportLogDialogData logResult, ImportLogEntryViewData importLogEntry, DeriveImportLogEntry entryToAdd, Color color)
    {
        importLogEntry.LogText = entryToAdd.Message;
        importLogEntry.Details = entryToAdd.Details;
        importLogEntry.LogTextColor = color;
        logResult.LogEntriesList.Add(importLogEntry);
    }
}
