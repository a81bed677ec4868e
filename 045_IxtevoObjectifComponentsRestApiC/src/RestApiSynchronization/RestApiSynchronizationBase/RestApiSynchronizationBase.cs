/*
 * Synchronizes a project's requirements with the items of a remote REST API in both directions,
 * and leaves the remote calls to subclasses through abstract methods. Import and Export both run
 * Synchronize, which gives each configuration its own snapshot-isolated session. For each one it
 * validates the configuration, makes sure the item-id string property exists, runs PerformImport
 * or PerformExport, then commits. Import matches remote items to requirements through the stored
 * item id and creates, updates or deletes requirements; export does the same the other way,
 * starting from the target package or a configured query. Outcomes accumulate as log entries and
 * exceptions, which CreateSynchronizationResult turns into view data.
 */
using System;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;


using log4net;
using Newtonsoft.Json;
using NHibernate.Criterion;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOps;

using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;

using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.RestApiSynchronization.RestApiSynchronizationBase
{
    /// <summary>
    /// Base for a remote synchronization. One instance processes every configuration passed to the
    /// constructor and keeps the collected log entries and exceptions for
    /// CreateSynchronizationResult.
    /// </summary>
    public abstract class RestApiSynchronizationBase
    {
        /// <summary>
        /// Shared log4net logger; AppendToNetLogger also mirrors each synchronization log entry
        /// here.
        /// </summary>
        protected static readonly ILog _logger = LogManager.GetLogger(typeof(RestApiSynchronizationBase));

        /// <summary>
        /// Filled by QueryRestApiItemsWithQueryStrings during an import, keyed by item type name.
        /// CreateRequirement and UpdateRequirement skip items whose type is a key here but whose id
        /// is not in that key's list; when the field is null, nothing is filtered.
        /// </summary>
        private Dictionary<string, IEnumerable<string>> _apiTypesWithQueriedApiItemsIds;

        /// <summary>
        /// Caller's session: inner sessions copy its session info and identity, and after each
        /// commit it receives the ids of the entities that changed.
        /// </summary>
        protected readonly RiaSession _outerSession;
        /// <summary>
        /// Configurations to process in list order, each in its own inner session.
        /// </summary>
        protected readonly List<RestApiConfiguration> _restApiConfigurations;

        /// <summary>
        /// Assigned at the start of each loop pass in Synchronize, so subclasses can read the
        /// configuration being processed; it holds the outer-session instance, not the one
        /// re-queried in the inner session.
        /// </summary>
        protected RestApiConfiguration _currentRestApiConfiguration;

        /// <summary>
        /// Created on first use and then reused for every wrapper property read or write.
        /// </summary>
        private ClassPropertyResolver _classPropertyResolver;

        /// <summary>
        /// Query and hierarchical query sources for export must have one of these execution kinds;
        /// any other kind throws in QueryRequirementsInSourceQuery.
        /// </summary>
        private static ExecutionKind[] ValidQueryExecutionKindForExport = new ExecutionKind[] { ExecutionKind.Query, ExecutionKind.Report, ExecutionKind.Feature };

        /// <summary>
        /// Grows across all configurations and calls and is never cleared here;
        /// CreateSynchronizationResult adds a NoElements entry only if this is still empty.
        /// </summary>
        public List<RestApiSynchronizationLogEntry> LogEntries { get; private set; }
        /// <summary>
        /// Only errors recorded through AddSynchronizationException end up here;
        /// CreateSynchronizationResult reports failure when the list is not empty.
        /// </summary>
        public IList<Exception> SynchronizationExceptions { get; private set; }

        /// <summary>
        /// When true, import deletes requirements (or their references) with no matching remote
        /// item, and export deletes remote items of mapped types that no requirement points to.
        /// </summary>
        private bool _deleteRemovedItems;
        /// <summary>
        /// When true, neither direction creates anything new: import skips unknown remote items and
        /// export skips requirements with no existing remote item, and both log the skip.
        /// </summary>
        private bool _onlyUpdateExistingItems;

        /// <summary>
        /// Name of the string property on requirements that stores the remote item id, which links
        /// a requirement to its remote item.
        /// </summary>
        protected string _restApiItemIdPropertyName;
        /// <summary>
        /// Prefix placed before many localization message keys, before the revision point
        /// description and before the log text key.
        /// </summary>
        protected string _localizationKey;

        /// <summary>
        /// Neutral form of a remote item as produced by the subclass queries: Id matches the stored
        /// requirement property, TypeName selects the artifact mapping, and Fields is looked up by
        /// each property mapping's SourceKey.
        /// </summary>
        protected class RestApiItem
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string TypeName { get; set; }
            public Dictionary<string, object> Fields { get; set; }
            public RestApiItem() { }
        }

        /// <summary>
        /// Only stores the arguments and starts empty result lists; no session work happens until
        /// Import or Export is called.
        /// </summary>
        public RestApiSynchronizationBase(RiaSession outerSession, List<RestApiConfiguration> restApiConfigurations, bool deleteRemovedItems, bool onlyUpdateExistingItems, string restApiItemIdPropertyName, string localizationKey)
        {
            _outerSession = outerSession;
            _restApiConfigurations = restApiConfigurations;
            SynchronizationExceptions = new List<Exception>();
            LogEntries = new List<RestApiSynchronizationLogEntry>();
            _deleteRemovedItems = deleteRemovedItems;
            _onlyUpdateExistingItems = onlyUpdateExistingItems;
            _restApiItemIdPropertyName = restApiItemIdPropertyName;
            _localizationKey = localizationKey;
        }

        /// <summary>
        /// Returns the remote items that already exist, which export compares against; a null
        /// result makes PerformExport stop without exporting.
        /// </summary>
        protected abstract IEnumerable<RestApiItem> QueryRestApiItems(RiaSession session, RestApiConfiguration configuration, AdditionalRestApiConfiguration restApiConfiguration, bool onlyDeserializeRequiredFields);
        /// <summary>
        /// Returns the remote items to import and fills the per-type id lists used as a query
        /// filter; a null result makes PerformImport stop.
        /// </summary>
        protected abstract IEnumerable<RestApiItem> QueryRestApiItemsWithQueryStrings(RiaSession session, RestApiConfiguration configuration, AdditionalRestApiConfiguration restApiConfiguration, out Dictionary<string, IEnumerable<string>> apiTypesWithQueriedApiItemsIds);
        /// <summary>
        /// Called by DeleteNotMappedRestApiItems for each remote item of a mapped type that no
        /// requirement links to.
        /// </summary>
        protected abstract void DeleteRestApiItem(RiaSession session, AdditionalRestApiConfiguration restApiConfiguration, RestApiItem restApiItem);

        /// <summary>
        /// Writes the prepared field values to an existing remote item and returns the item as it
        /// now stands; synchronizationMessages collects warnings for the log entry.
        /// </summary>
        protected abstract RestApiItem UpdateRestApiItem(RiaSession session, RestApiConfiguration configuration, AdditionalRestApiConfiguration restApiConfiguration, RestApiArtifactMappingConfiguration restApiItemTypeMapping, RestApiItem restApiItem, Requirement requirement, Dictionary<string, object> fieldsToUpdate, List<string> synchronizationMessages);
        /// <summary>
        /// Creates a remote item of the mapped type in the given project and returns it; its Id is
        /// then stored on the requirement by LinkRequirementToRestApiItem.
        /// </summary>
        protected abstract RestApiItem CreateRestApiItem(RiaSession session, RestApiConfiguration configuration, AdditionalRestApiConfiguration configurationData, string restApiProjectId, RestApiArtifactMappingConfiguration restApiItemTypeMapping, Requirement requirement, Dictionary<string, object> fieldsToUpdate, List<string> synchronizationMessages);

        /// <summary>
        /// Both checks run after TryInitRestService and before any data is read; an exception from
        /// either one aborts the configuration.
        /// </summary>
        protected abstract void CheckProjectAccess(RestApiConfiguration configuration, AdditionalRestApiConfiguration restApiConfigurationData);
        protected abstract void CheckLogin(RestApiConfiguration restApiConfiguration);

        /// <summary>
        /// Converts a requirement date-time into whatever value the remote API accepts; it receives
        /// null when the property has no DateTime value.
        /// </summary>
        protected abstract object GetCompatibleDateTimeObject(DateTime? dateTimeToConvert);

        /// <summary>
        /// Import for one configuration. The requirements in the target package are keyed by their
        /// stored item id before the remote items are queried, so each remote item can be matched
        /// to its requirement.
        /// </summary>
        private void PerformImport(RiaSession session, RestApiConfiguration configuration, AdditionalRestApiConfiguration restApiConfigurationData)
        {
            var project = configuration.Project;
            IPackage targetPackage = configuration.TargetPackage;

            // Import has nowhere to create requirements without a target package, so the
            // configuration fails and Synchronize rethrows.
            if (targetPackage == null)
            {
                throw new Exception(GetMessageExceptionString("Synchronization_NoTargetPackageConfigured", configuration.Name));
            }

            var synchronizedRequirements = QueryRequirementsInSynchronizationPackage(session, project, configuration, out var referencesInSynchronizationPackage);
            // Null means loading the requirements failed and was already recorded as a
            // synchronization exception, so nothing is imported for this configuration.
            if (synchronizedRequirements == null) { return; }
            var synchronizedRequirementsByRestApiReqId = GetRequirementsByRestApiReqId(session, synchronizedRequirements, project);
            // The out argument replaces the query-filter field that CreateRequirement and
            // UpdateRequirement read later.
            var restApiItems = QueryRestApiItemsWithQueryStrings(session, configuration, restApiConfigurationData, out _apiTypesWithQueriedApiItemsIds);

            if (restApiItems == null) { return; }

            ImportReqItemsFromRestApi(session, configuration, restApiConfigurationData, project, targetPackage, synchronizedRequirementsByRestApiReqId, restApiItems, referencesInSynchronizationPackage);
        }

        /// <summary>
        /// Builds a map from item id to requirement. Requirements with an empty id are left out,
        /// and if two requirements share an id the first one wins; the second is logged as skipped
        /// and is neither updated nor deleted. For example, two requirements both holding "12" give
        /// a map with one "12" entry and one error log entry.
        /// </summary>
        private Dictionary<string, Requirement> GetRequirementsByRestApiReqId(RiaSession session, List<Requirement> synchronizedRequirements, Project project)
        {
            var requirementsByRestApiReqId = new Dictionary<string, Requirement>();
            foreach (var requirement in synchronizedRequirements)
            {
                string Id = requirement.Instance.GetPropertyValueAsString(_restApiItemIdPropertyName, project);
                if (!string.IsNullOrWhiteSpace(Id))
                {
                    if (!requirementsByRestApiReqId.ContainsKey(Id))
                    {
                        requirementsByRestApiReqId.Add(Id, requirement);
                    }
                    else
                    {
                        string message = GetMessageExceptionString(_localizationKey + "Synchronization_RequirementIgnored_ItemReferenceNotUnique", Id);
                        AddLogEntry(session, true, requirement, null, Id, RestApiSynchronisationResultKind.SkippedDueToAnError, new List<string> { message }, null);
                    }
                }
            }

            return requirementsByRestApiReqId;
        }

        /// <summary>
        /// Imports each remote item in turn. The synchronized map is used up as items are matched,
        /// so the requirements left in it afterwards are the ones with no remote item, which are
        /// the deletion candidates.
        /// </summary>
        private void ImportReqItemsFromRestApi(RiaSession session, RestApiConfiguration configuration, AdditionalRestApiConfiguration jiraConfiguration, Project project, IPackage targetPackage, Dictionary<string, Requirement> synchronizedRequirementsByRestApiItemId, IEnumerable<RestApiItem> restApiItems, List<RequirementReference> referencesInSynchronizationPackage)
        {
            _logger.InfoFormat("Importing Rest Api Items.");
            var importedRequirementsByRestApiItemId = new Dictionary<string, Requirement>();
            // Computed once per import so each item's check against other configurations' target
            // packages does not repeat the package tree walk.
            var configurationsTargetPackagesHierarchies = GetProjectRestApiConfigurationsTargetPackageHierarchies(session, project);

            foreach (var restApiItem in restApiItems)
            {
                var requirement = ImportReqItemFromRestApi(session, jiraConfiguration, project, targetPackage, restApiItem, synchronizedRequirementsByRestApiItemId, configurationsTargetPackagesHierarchies);

                if (requirement != null)
                {
                    // Only requirements that were created or updated go in here; skipped items are
                    // missing from what AfterImport receives.
                    importedRequirementsByRestApiItemId.Add(restApiItem.Id, requirement);
                }
            }

            _logger.InfoFormat("Importing Rest Api Items finished.");

            // The Any test skips the deletion step when every stored id was matched by a remote
            // item.
            if (_deleteRemovedItems && synchronizedRequirementsByRestApiItemId.Any())
            {
                DeleteRequirementsForRemovedRestApiItems(session, synchronizedRequirementsByRestApiItemId, referencesInSynchronizationPackage);
            }
            AfterImport(session, configuration, restApiItems, importedRequirementsByRestApiItemId);
        }

        /// <summary>
        /// When the requirement only reaches the synchronization package through a reference, only
        /// that reference is deleted and the requirement stays in its own package; otherwise the
        /// requirement itself is deleted. A Deleted log entry is written before each delete.
        /// </summary>
        private void DeleteRequirementsForRemovedRestApiItems(RiaSession session, Dictionary<string, Requirement> synchronizedRequirementsByRestApiItemId, List<RequirementReference> referencesInSynchronizationPackage)
        {
            _logger.InfoFormat("Deleting requirements no longer existing in Rest Api Project.");
            if (synchronizedRequirementsByRestApiItemId.Any())
            {
                foreach (Requirement requirementToRemove in synchronizedRequirementsByRestApiItemId.Values)
                {
                    // The null-conditional covers the failed-query path, where the reference list
                    // is null.
                    RequirementReference requirementReferenceToRemove = referencesInSynchronizationPackage?.FirstOrDefault(reqRef => reqRef.Requirement.Id == requirementToRemove.Id);
                    if (requirementReferenceToRemove != null)
                    {
                        _logger.InfoFormat("Deleting requirement reference {0}.", requirementReferenceToRemove.Name);
                        AddLogEntry(session, true, requirementReferenceToRemove.Requirement, null, RestApiSynchronisationResultKind.Deleted, null);
                        session.Delete(requirementReferenceToRemove);
                    }
                    else
                    {
                        _logger.InfoFormat("Deleting requirement {0}.", requirementToRemove.Name);
                        AddLogEntry(session, true, requirementToRemove, null, RestApiSynchronisationResultKind.Deleted, null);
                        session.Delete(requirementToRemove);
                    }
                }
            }
            _logger.InfoFormat("Deleting requirements finished.");
        }

        /// <summary>
        /// Decides one remote item's fate: update the matched requirement, create a new one, or
        /// skip because of the settings. Returns the requirement that was written, or null.
        /// </summary>
        private Requirement ImportReqItemFromRestApi(RiaSession session, AdditionalRestApiConfiguration configurationData, Project project, IPackage targetPackage, RestApiItem restApiItem, Dictionary<string, Requirement> synchronizedRequirementsByRestApiItemId, IEnumerable<IPackage> configurationsTargetPackagesHierarchies)
        {
            _logger.DebugFormat("Importing Rest Api Item {0}.", restApiItem.Id);

            Requirement requirement;

            if (synchronizedRequirementsByRestApiItemId.TryGetValue(restApiItem.Id, out requirement))
            {
                IEnumerable<IPackage> packagesOfReferences = GetPackagesOfRequirementReferences(requirement);
                // A requirement found in more than one configuration's target package is not
                // updated here, so two configurations cannot overwrite each other.
                if (DoesReferenceExistInOtherConfigurationsTargetPackage(targetPackage, requirement.Package, configurationsTargetPackagesHierarchies, packagesOfReferences))
                {
                    string message = GetMessageExceptionString("Synchronization_Error_MultipleReferencesInConfigurationTargetPackages", requirement.Name);
                    AddLogEntry(session, true, requirement, null, RestApiSynchronisationResultKind.SkippedDueToAnError, message, null);
                    return null;
                }

                var updated = UpdateRequirement(session, configurationData, project, requirement, restApiItem);
                // The entry is removed before the update result is checked, so a requirement whose
                // update was skipped still counts as present and is not deleted later.
                synchronizedRequirementsByRestApiItemId.Remove(restApiItem.Id);

                if (!updated) { return null; }
            }
            else if (!_onlyUpdateExistingItems)
            {
                requirement = CreateRequirement(session, configurationData, project, targetPackage, restApiItem);
            }
            else
            {
                AddLogEntry(session, false, null, restApiItem, RestApiSynchronisationResultKind.SkippedDueToTheImportSettings, GetMessageExceptionString(_localizationKey + "Synchronization_ItemIgnored_IsNewAndOnlyUpdatingExisting"), null);
            }

            // Created and updated requirements get an automatic revision, described with the
            // localization key, which is taken when the transaction commits.
            if (requirement != null)
            {
                CreateRevisionService.SetRevisionPointDesciption(session, _localizationKey + " Import");
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement);
            }

            _logger.DebugFormat("Importing Rest Api Items {0} finished.", restApiItem.Id);

            return requirement;
        }

        /// <summary>
        /// Creates a requirement from a remote item. Type mapping and the query filter are checked
        /// first, so nothing is built for items that would be skipped. Any exception is logged and
        /// rethrown wrapped, which rolls back the whole configuration in Synchronize.
        /// </summary>
        private Requirement CreateRequirement(RiaSession session, AdditionalRestApiConfiguration configurationData, Project project, IPackage targetPackage, RestApiItem restApiItem)
        {
            try
            {
                _logger.DebugFormat("Rest Api Item {0}: Creating Requirement {1}.", restApiItem.Id, restApiItem.Name);
                var artifactMapping = GetArtifactMappingForRestApiItemType(restApiItem.TypeName, configurationData);

                if (artifactMapping == null)
                {
                    AddLogEntry(session, false, null, restApiItem, RestApiSynchronisationResultKind.SkippedDueToTheImportSettings, GetMessageExceptionString(_localizationKey + "Synchronization_ItemIgnored_ItemTypeNotMapped", restApiItem.TypeName), null);
                    return null;
                }

                // Query filter: if the dictionary is {"Bug": ["1", "2"]}, a Bug with id "3" is
                // skipped and a Task is not filtered, because its type is not a key.
                if (_apiTypesWithQueriedApiItemsIds != null && _apiTypesWithQueriedApiItemsIds.ContainsKey(restApiItem.TypeName))
                {
                    var apiItemTypeQueriedItemIds = _apiTypesWithQueriedApiItemsIds[restApiItem.TypeName];
                    if (apiItemTypeQueriedItemIds != null && !apiItemTypeQueriedItemIds.Contains(restApiItem.Id))
                    {
                        AddLogEntry(session, false, null, restApiItem, RestApiSynchronisationResultKind.SkippedDueToTheImportSettings, GetMessageExceptionString(_localizationKey + "Synchronization_ItemIgnored_QueryFilter", restApiItem.TypeName), null);
                        return null;
                    }
                }

                var requirement = new Requirement(session) { Package = targetPackage, Name = restApiItem.Name };

                var synchronizationMessages = new List<string>();

                // The stereotype must be set before the property values, since user-defined
                // properties resolve through it, and before the identifier, which is generated
                // from it.
                UpdateStereoType(session, project, requirement, restApiItem, artifactMapping);
                UpdateRequirementPropertyValues(session, project, requirement, restApiItem, artifactMapping, true, synchronizationMessages);

                AfterUpdateRequirementPropertyValuesCreate(session, project, requirement, restApiItem);

                // The identifier is generated only after the stereotype and properties are in
                // place, so generation sees the final stereotype and instance.
                requirement.Identifier = IdentifierGeneration.GenerateIdentifier(session, requirement.StereoType, requirement.Instance, true);

                session.SaveOrUpdate(requirement);

                var logEntry = AddLogEntry(session, false, requirement, restApiItem, RestApiSynchronisationResultKind.Inserted, synchronizationMessages, null);

                // Writes the remote id into the item-id property; if that fails, the failure is
                // recorded and attached to this log entry rather than thrown.
                LinkRequirementToRestApiItem(session, project, requirement, restApiItem.Id, logEntry);
                return requirement;
            }
            catch (Exception ex)
            {
                string message = GetMessageExceptionString(_localizationKey + "Synchronization_Import_Error_Create_Failed", restApiItem.Id);
                var logEntry = AddLogEntry(session, false, null, restApiItem, RestApiSynchronisationResultKind.SkippedDueToAnError, new List<string> { message, ex.Message }, ex);
                throw new Exception(message, ex);
            }
        }

        /// <summary>
        /// Same checks and steps as CreateRequirement, applied to an existing requirement. It
        /// returns false for a configuration skip and rethrows wrapped on error, which aborts the
        /// configuration.
        /// </summary>
        private bool UpdateRequirement(RiaSession session, AdditionalRestApiConfiguration configurationData, Project project, Requirement requirement, RestApiItem restApiItem)
        {
            try
            {
                _logger.DebugFormat("Rest Api Item {0}: Updating Requirement {1}.", restApiItem.Id, requirement.Name);
                var artifactMapping = GetArtifactMappingForRestApiItemType(restApiItem.TypeName, configurationData);

                if (artifactMapping == null)
                {
                    AddLogEntry(session, false, requirement, restApiItem, RestApiSynchronisationResultKind.SkippedDueToTheImportSettings, GetMessageExceptionString(_localizationKey + "Synchronization_ItemIgnored_ItemTypeNotMapped", restApiItem.TypeName), null);
                    return false;
                }

                if (_apiTypesWithQueriedApiItemsIds != null && _apiTypesWithQueriedApiItemsIds.ContainsKey(restApiItem.TypeName))
                {
                    var apiItemTypeQueriedItemIds = _apiTypesWithQueriedApiItemsIds[restApiItem.TypeName];
                    if (apiItemTypeQueriedItemIds != null && !apiItemTypeQueriedItemIds.Contains(restApiItem.Id))
                    {
                        AddLogEntry(session, false, requirement, restApiItem, RestApiSynchronisationResultKind.SkippedDueToTheImportSettings, GetMessageExceptionString(_localizationKey + "Synchronization_ItemIgnored_QueryFilter", restApiItem.TypeName), null);
                        return false;
                    }
                }

                var synchronizationMessages = new List<string>();

                UpdateStereoType(session, project, requirement, restApiItem, artifactMapping);
                UpdateRequirementPropertyValues(session, project, requirement, restApiItem, artifactMapping, true, synchronizationMessages);
                AfterUpdateRequirementPropertyValuesUpdate(session, project, requirement, restApiItem);

                session.SaveOrUpdate(requirement);

                AddLogEntry(session, false, requirement, restApiItem, RestApiSynchronisationResultKind.Updated, synchronizationMessages, null);

                return true;
            }
            catch (Exception ex)
            {
                string message = GetMessageExceptionString(_localizationKey + "Synchronization_Import_Error_Update_Failed", requirement.Name, restApiItem.Id);
                AddLogEntry(session, false, requirement, restApiItem, RestApiSynchronisationResultKind.SkippedDueToAnError, new List<string> { message, ex.Message }, ex);
                throw new Exception(message, ex);
            }
        }

        /// <summary>
        /// Collects the packages that hold the requirement and its references, keeps those inside
        /// any configuration's target package tree, and returns true when more than one is left and
        /// they do not all sit under the current configuration's package. For example, a
        /// requirement in configuration A's package that is referenced from configuration B's
        /// package gives two packages, one outside A's tree, so the result is true.
        /// </summary>
        private bool DoesReferenceExistInOtherConfigurationsTargetPackage(IPackage currentConfigPackage, IPackage referencedRequirementPackage, IEnumerable<IPackage> targetPackagesHierarchies, IEnumerable<IPackage> packagesOfReferences)
        {
            var packagesOfReferencesEditable = new List<IPackage>(packagesOfReferences);
            // The requirement's own package is added only if a reference does not already sit
            // there, so one package is not counted twice.
            if (!packagesOfReferencesEditable.Any(p => p.Id == referencedRequirementPackage.Id))
            {
                packagesOfReferencesEditable.Add(referencedRequirementPackage);
            }

            var referencesOutsideCurrentConfigTargetPackage = packagesOfReferencesEditable.Where(p => targetPackagesHierarchies.Any(tp => tp.Id == p.Id));
            return referencesOutsideCurrentConfigTargetPackage.Count() > 1 && !AreAllPackagesInPackageHierarchy(currentConfigPackage, referencesOutsideCurrentConfigTargetPackage);
        }

        /// <summary>
        /// Flattens each configured target package and all its descendants into one list, with
        /// duplicates removed by Id.
        /// </summary>
        private IEnumerable<IPackage> GetProjectRestApiConfigurationsTargetPackageHierarchies(RiaSession session, Project project)
        {
            var configurations = project.GetRestApiConfigurations(session);
            var targetPackages = configurations.Select(c => c.TargetPackage);
            var targetPackagesHierarchy = new List<IPackage>(targetPackages);

            foreach (var targetPackage in targetPackages)
            {
                targetPackagesHierarchy.AddRange(targetPackage.Packages.WithChildren(p => p.Packages));
            }

            return targetPackagesHierarchy.DistinctBy(p => p.Id);
        }

        /// <summary>
        /// One entry per reference, so a package holding several references to the requirement
        /// appears several times.
        /// </summary>
        private IEnumerable<IPackage> GetPackagesOfRequirementReferences(Requirement referencedRequirement)
        {
            return referencedRequirement.RequirementReferences.Select(rr => rr.ParentPackage);
        }

        /// <summary>
        /// True when every given package is the root package or one of its descendants, compared by
        /// Id.
        /// </summary>
        private bool AreAllPackagesInPackageHierarchy(IPackage package, IEnumerable<IPackage> packages)
        {
            var packageHierarchy = package.Packages.WithChildren(p => p.Packages).ToList();
            packageHierarchy.Add(package);
            return packages.All(p1 => packageHierarchy.Any(p2 => p1.Id == p2.Id));
        }

        /// <summary>
        /// Switches rich-text handling in both directions: when on, export turns RTF into HTML and
        /// import turns HTML into RTF for XHtml mappings; when off, export sends plain text.
        /// </summary>
        public bool IsHtmlRtfConversionEnabled { get; set; } = false;

        public void Export()
        {
            Synchronize(true);
        }

        public void Import()
        {
            Synchronize(false);
        }

        /// <summary>
        /// Default export conversion for rich text; subclasses can override it and add warnings to
        /// synchronizationMessages.
        /// </summary>
        protected virtual object ConvertRtf(Requirement requirement, RestApiArtifactPropertyMappingConfiguration propertyMapping, string propertyName, string rtf, List<string> synchronizationMessages)
        {
            if (IsHtmlRtfConversionEnabled)
            {
                return RtfConverter.ConvertToHtml(rtf);
            }
            return RtfConverter.ConvertToPlainText(rtf);
        }

        /// <summary>
        /// Returning false makes Synchronize roll back and skip the configuration without an error.
        /// </summary>
        protected virtual bool TryInitRestService(RestApiConfiguration restApiConfiguration)
        {
            return true;
        }

        protected virtual void AfterUpdateRequirementPropertyValuesUpdate(RiaSession session, Project context, Requirement requirement, RestApiItem issue)
        {
        }

        protected virtual void AfterUpdateRequirementPropertyValuesCreate(RiaSession session, Project context, Requirement requirement, RestApiItem issue)
        {
        }

        protected virtual void AfterImport(RiaSession session, RestApiConfiguration configuration, IEnumerable<RestApiItem> restApiItems, Dictionary<string, Requirement> importedRequirementsByRestApiItemId)
        {
        }

        protected virtual void AfterExport(RiaSession session, Project project, List<Requirement> requirements)
        {
        }

        /// <summary>
        /// Runs one direction for each configuration in its own snapshot-isolated inner session.
        /// The configuration is re-loaded by id in that session so its related entities load there.
        /// An export failure is recorded and the loop goes on with the next configuration, while an
        /// import failure is rethrown and stops the remaining ones; in both cases that
        /// configuration's changes are rolled back.
        /// </summary>
        private void Synchronize(bool isExport)
        {
            foreach (var restApiConfiguration in _restApiConfigurations)
            {
                _currentRestApiConfiguration = restApiConfiguration;
                // The id and name are read from the outer-session instance before the inner
                // session exists, so they can be used to re-query the configuration and to log an
                // error if loading fails.
                var restApiConfigurationId = EntityService.GetEntityId(_outerSession, restApiConfiguration);
                var restApiConfigurationName = restApiConfiguration.Name;

                using (RiaSession innerSession = new RiaSession(_outerSession.SessionInfo, _outerSession.Identity))
                {
                    innerSession.BeginTransaction(IsolationLevel.Snapshot);
                    try
                    {
                        var configuration = EntityService.QueryEntity<RestApiConfiguration>(innerSession, restApiConfigurationId);
                        _logger.InfoFormat("Processing Rest Api configuration {0}.", configuration.Name);

                        // An empty additional configuration and one without a project id are
                        // reported with the same message.
                        if (string.IsNullOrWhiteSpace(configuration.AdditionalConfiguration))
                        {
                            throw new Exception(GetMessageExceptionString(_localizationKey + "Synchronization_NoProjectConfigured", configuration.Name));
                        }

                        var restApiConfigurationData = AdditionalRestApiConfiguration.CreateFromSerializedString(configuration.AdditionalConfiguration);

                        if (restApiConfigurationData == null || string.IsNullOrWhiteSpace(restApiConfigurationData.ProjectId))
                        {
                            throw new Exception(GetMessageExceptionString(_localizationKey + "Synchronization_NoProjectConfigured", configuration.Name));
                        }

                        // Runs before login and the remote checks, so the item-id property exists
                        // for both directions; its changes are committed or rolled back with the
                        // rest of the configuration.
                        GetOrCreateRestApiReqIdPropertyType(innerSession, configuration.Project);

                        if (!TryInitRestService(configuration)) { innerSession.Rollback(); continue; }

                        CheckLogin(configuration);
                        CheckProjectAccess(configuration, restApiConfigurationData);

                        if (isExport)
                        {
                            PerformExport(innerSession, configuration, restApiConfigurationData);
                        }
                        else
                        {
                            PerformImport(innerSession, configuration, restApiConfigurationData);
                        }

                        _logger.InfoFormat("Processing Rest Api configuration {0} finished.", configuration.Name);

                        // Flush before Commit writes the pending changes; only after the commit
                        // does the outer session learn which entities changed.
                        innerSession.Flush();
                        innerSession.Commit();

                        _outerSession.AddModifiedEntities(EntityService.GetModifiedEntityIds(innerSession).ToArray());
                    }
                    catch (Exception e)
                    {
                        innerSession.Rollback();

                        _logger.ErrorFormat("Synchronization for configuration {0} failed. {1}", restApiConfigurationName, e.Message);

                        if (isExport)
                        {
                            // Continue synchronizing other configurations
                            AddSynchronizationException(e.Message, e.InnerException);
                            continue;
                        }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the global requirement stereotype has a string property named after the item
        /// id. Sub-stereotypes in the project that define their own property with that name have it
        /// renamed with a "_Deprecated" suffix, and each affected requirement's value is copied
        /// back under the plain name. The global property is returned.
        /// </summary>
        private IPropertyType GetOrCreateRestApiReqIdPropertyType(RiaSession session, Project project)
        {
            var requirementStereoType = session.GetGlobalStereoTypeByType(typeof(Requirement));

            if (requirementStereoType == null)
            {
                throw new Exception(GetMessageExceptionString("Synchronization_Error_StereoTypeNotFound", "Requirement"));
            }

            var jiraItemIdPropertyType = requirementStereoType.GetOrCreatePropertyType(session, _restApiItemIdPropertyName,
                PropertyTypeType.PTT_STRINGPROPERTY, project);

            var allSubStereoTypes = requirementStereoType
                .GetAllSubStereoTypesForContext(session, project).Where(s => s.PropertyTypes.Any(p => p.Name == _restApiItemIdPropertyName));

            // This requirement list, limited to the project's owner hierarchy and to those
            // stereotypes, is loaded before the renaming loop; allSubStereoTypes is a deferred
            // filter on the property name and could select other stereotypes once names change.
            var normalPropertiesInSubStereoTypesOfContext = session.GetNHibernateSession()
                .CreateCriteria<IDomainElement>()
                .Add(Restrictions.Eq("SubtypeName", typeof(Requirement).FullName))
                .Add(Restrictions.Like("HierarchicalOwnerId", project.HierarchicalOwnerId + "%"))
                .Add(Restrictions.In("StereoType.Id", allSubStereoTypes.Select(s => s.Id.ToString()).ToArray()))
                .List<IDomainElement>();

            foreach (var stereoType in allSubStereoTypes)
            {
                var propertyType = stereoType.GetOrCreatePropertyType(session, _restApiItemIdPropertyName,
                    PropertyTypeType.PTT_STRINGPROPERTY, project);

                // Stache actual value under deprecated property type name, that we can change the name of the property type
                propertyType.Name = _restApiItemIdPropertyName + "_Deprecated"; 
                session.SaveOrUpdate(propertyType);
            }

            // Reads each value under the renamed property and writes it again under the plain
            // name, which after the rename no longer matches a property on the sub-stereotype.
            foreach (var element in normalPropertiesInSubStereoTypesOfContext)
            {
                var cachedValue = element.GetPropertyValueAsString(_restApiItemIdPropertyName + "_Deprecated", project);

                // save actual value under new property type
                element.SetPropertyValueAsString(session, _restApiItemIdPropertyName, cachedValue, project);
                session.SaveOrUpdate(element);
            }

            return jiraItemIdPropertyType;
        }

        /// <summary>
        /// Wraps the package query: on failure it records a synchronization exception and returns
        /// null with a null reference list, and callers then stop processing this configuration
        /// instead of throwing.
        /// </summary>
        private List<Requirement> QueryRequirementsInSynchronizationPackage(RiaSession session, Project project, RestApiConfiguration configuration, out List<RequirementReference> referencesInSynchronizationPackage)
        {
            try
            {
                var package = configuration.TargetPackage;

                _logger.Info("Querying requirements for synchronization.");
                var requirements = GetRequirementsForSynchronization(session, project, package, out referencesInSynchronizationPackage);
                _logger.InfoFormat("Found {0} Requirements in Package {1} for synchronization.", requirements.Count, package.Name);
                return requirements;
            }
            catch (Exception ex)
            {
                _logger.Error("Could not query requirements.", ex);
                AddSynchronizationException(GetMessageExceptionString("Synchronization_Error_LoadingRequirements"), ex);
            }

            referencesInSynchronizationPackage = null;
            return null;
        }

        /// <summary>
        /// Returns the requirements in the package and all its sub-packages, plus the requirements
        /// that references in those packages point to. The out list holds only the references that
        /// added a requirement. A referenced requirement from another project is logged and left
        /// out. If two references point to the same outside requirement, only the first is kept,
        /// because the second finds the requirement already in the list.
        /// </summary>
        private List<Requirement> GetRequirementsForSynchronization(RiaSession session, Project project, IPackage package, out List<RequirementReference> referencesInSynchronizationPackage)
        {
            var requirements = package.WithChildren(p => p.Packages).SelectMany(p => p.GetRequirements(session)).ToList();
            var allReferencesInSynchronizationPackage = package.WithChildren(p => p.Packages).SelectMany(p => p.GetRequirementReferences(session)).ToList();

            referencesInSynchronizationPackage = new List<RequirementReference>();

            foreach (var requirementReference in allReferencesInSynchronizationPackage)
            {
                var referencedRequirement = requirementReference.Requirement;

                if (!requirements.Any(req => req.Id == referencedRequirement.Id))
                {
                    var requirementProject = referencedRequirement.Instance.GetElementContext(session);

                    if (requirementProject != project)
                    {
                        var reason = GetMessageExceptionString("Synchronization_RequirementIgnored_WrongProject", requirementProject.Name);
                        AddLogEntry(session, true, referencedRequirement, null, RestApiSynchronisationResultKind.SkippedDueToTheImportSettings, reason, null);
                    }
                    else
                    {
                        referencesInSynchronizationPackage.Add(requirementReference);
                        requirements.Add(referencedRequirement);
                    }
                }
            }

            return requirements;
        }

        /// <summary>
        /// Splits a mapped name of the form "Type|Property". For example, "A|B" gives type "A" and
        /// property "B", while "Name" or "A|B|C" give a null type and the whole string as the
        /// property name; empty parts are dropped, so "|B" also gives a null type.
        /// </summary>
        private void GetTypeAndPropertyNameFromMappedPropertyName(string mappedPropertyName, out string typeName, out string propertyName)
        {
            typeName = null;
            propertyName = mappedPropertyName;

            var names = mappedPropertyName.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 2)
            {
                typeName = names[0];
                propertyName = names[1];
            }
        }

        /// <summary>
        /// Import-side lookup: the first mapping whose SourceName equals the remote item's type
        /// name, or null when there is no match or no mappings.
        /// </summary>
        private RestApiArtifactMappingConfiguration GetArtifactMappingForRestApiItemType(string restApiItemName, AdditionalRestApiConfiguration configuration)
        {
            if (configuration.ArtifactMappings == null || !configuration.ArtifactMappings.Any())
            {
                return null;
            }

            return configuration.ArtifactMappings.FirstOrDefault(m => m.SourceName == restApiItemName);
        }

        /// <summary>
        /// Export for one configuration. The requirement source is the target package when neither
        /// query is configured, and the query results otherwise. Existing remote items are loaded
        /// once with only the required fields, then compared with each requirement.
        /// </summary>
        private void PerformExport(RiaSession session, RestApiConfiguration configuration, AdditionalRestApiConfiguration restApiConfigurationData)
        {
            var project = configuration.Project;

            List<Requirement> requirements;

            if (configuration.QueryInstance == null && configuration.HierarchicalQuery == null)
            {
                requirements = QueryRequirementsInSynchronizationPackage(session, project, configuration, out var referencesInSynchronizationPackage);
            }
            else
            {
                requirements = QueryRequirementsInSourceQuery(session, project, configuration);
            }

            if (requirements == null) { return; }

            var existingRestApiItems = QueryRestApiItems(session, configuration, restApiConfigurationData, true);

            if (existingRestApiItems == null) { return; }

            // Collects the remote items written in this run, so two requirements holding the same
            // item id cannot both update that item.
            var updatedRestApiItems = new List<RestApiItem>();

            ExportRequirements(session, configuration, restApiConfigurationData, project, requirements, existingRestApiItems, updatedRestApiItems);
        }

        /// <summary>
        /// Runs the configured query through the model service and turns its result rows into
        /// requirements. Both query kinds must target requirements and have an allowed execution
        /// kind. If both are configured, the hierarchical query result replaces the first one. The
        /// result is then limited to the target package tree.
        /// </summary>
        private List<Requirement> QueryRequirementsInSourceQuery(RiaSession session, Project project, RestApiConfiguration configuration)
        {
            var queryInstance = configuration.QueryInstance;
            var hierarchicalQuery = configuration.HierarchicalQuery;

            ViewData queryResult = null;

            if (queryInstance != null)
            {
                if (typeof(Requirement).FullName != queryInstance.QueryType?.ContextElementFullName)
                {
                    throw new Exception(GetMessageExceptionString("Synchronization_Error_InvalidQueryInstance_ContextType"));
                }

                if (!ValidQueryExecutionKindForExport.Contains(queryInstance.ExecutionKind))
                {
                    throw new Exception(GetMessageExceptionString("Synchronization_Error_InvalidQueryInstance_ExecutionKind"));
                }

                queryResult = ModelServiceFactory.ExecuteCommand(session,
                    "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService",
                    "Query",
                    queryInstance,
                    new ViewData[0],
                    new List<Filter>());
            }

            if (hierarchicalQuery != null)
            {
                if (typeof(Requirement).FullName != hierarchicalQuery.EntityOrWrapperTypeFullName)
                {
                    throw new Exception(GetMessageExceptionString("Synchronization_Error_InvalidHierarchicalQuery_ContextType"));
                }

                if (!ValidQueryExecutionKindForExport.Contains(hierarchicalQuery.ExecutionKind))
                {
                    throw new Exception(GetMessageExceptionString("Synchronization_Error_InvalidHierarchicalQuery_ExecutionKind"));
                }

                queryResult = ModelServiceFactory.ExecuteCommand(session,
                    "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryGridService",
                    "Query",
                    hierarchicalQuery,
                    new ViewData[0],
                    new List<Filter>());
            }

            if (queryResult == null) { return null; }

            // The rows and their items are read by reflection from the property names Rows and
            // Items; only rows whose entity type id is the requirement type are loaded.
            var rows = queryResult.GetType().GetProperty("Rows").GetValue(queryResult, null);
            var items = (IEnumerable)rows.GetType().GetProperty("Items").GetValue(rows, null);
            var requirements = new List<Requirement>();
            foreach (var item in items)
            {
                var row = item as ViewData;
                if (row != null && row.EntityId.EntityTypeId == typeof(Requirement).FullName)
                {
                    requirements.Add(EntityService.QueryEntity<Requirement>(session, row.EntityId));
                }
            }

            return FilterRequirementsWichAreNotInPackageHierarchy(requirements, configuration.TargetPackage);
        }

        /// <summary>
        /// Keeps a requirement if its own package, or the parent package of any of its references,
        /// lies in the target package or below it; the rest are dropped.
        /// </summary>
        private List<Requirement> FilterRequirementsWichAreNotInPackageHierarchy(IEnumerable<Requirement> requirements, IPackage targetPackage)
        {
            var packageHierarchy = targetPackage.Packages.WithChildren(p => p.Packages).ToList();

            packageHierarchy.Add(targetPackage);

            var result = new List<Requirement>();

            foreach (var requirement in requirements)
            {
                if (packageHierarchy.Any(p => p.Id == requirement.Package?.Id))
                {
                    result.Add(requirement);
                }
                else
                {
                    var requirementReferencePackageIds = requirement.RequirementReferences.Select(rr => rr.ParentPackage?.Id);

                    if (packageHierarchy.Any(p => requirementReferencePackageIds.Contains(p.Id)))
                    {
                        result.Add(requirement);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Exports each requirement, collecting the remote ids they link to, then optionally
        /// deletes remote items that no requirement points to. AfterExport receives the requirement
        /// list as passed in.
        /// </summary>
        private void ExportRequirements(RiaSession session, RestApiConfiguration configuration, AdditionalRestApiConfiguration restApiConfigurationData, Project project, List<Requirement> requirements, IEnumerable<RestApiItem> existingRestApiItems, List<RestApiItem> updatedRestApiItems)
        {
            _logger.InfoFormat("Exporting requirements.");

            // collect all item ids which were mapped to requirements
            var mappedRestApiItemIds = new HashSet<string>();

            foreach (var requirement in requirements)
            {
                ExportRequirement(session, configuration, restApiConfigurationData, project, requirement, restApiConfigurationData.ProjectId, existingRestApiItems, updatedRestApiItems, mappedRestApiItemIds);
            }

            _logger.InfoFormat("Exporting requirements finished.");

            if (_deleteRemovedItems)
            {
                // With a query source the exported set can be smaller than the package. The set of
                // ids to keep is therefore rebuilt from the package contents, so items linked to
                // package requirements that the query did not return are not deleted.
                if (configuration.QueryInstance != null || configuration.HierarchicalQuery != null)
                {
                    var requirementsInSynchronizationPackage = QueryRequirementsInSynchronizationPackage(session, project, configuration, out var referencesInSynchronizationPackage);
                    mappedRestApiItemIds = new HashSet<string>();
                    foreach (var requirement in requirementsInSynchronizationPackage)
                    {
                        var itemId = requirement.Instance.GetPropertyValueAsString(_restApiItemIdPropertyName, project);
                        if (!string.IsNullOrEmpty(itemId))
                        {
                            mappedRestApiItemIds.Add(itemId);
                        }
                    }
                }

                DeleteNotMappedRestApiItems(session, restApiConfigurationData, existingRestApiItems, mappedRestApiItemIds);
            }

            AfterExport(session, project, requirements);
        }

        /// <summary>
        /// The stored id is added to the kept set before the item is looked up, so a requirement
        /// whose item was not found still protects that id from deletion.
        /// </summary>
        private void ExportRequirement(RiaSession session, RestApiConfiguration configuration, AdditionalRestApiConfiguration restApiConfigurationData, Project project, Requirement requirement, string restApiProjectId, IEnumerable<RestApiItem> existingRestApiItems, List<RestApiItem> updatedRestApiItems, HashSet<string> mappedRestApiItemIds)
        {
            _logger.DebugFormat("Exporting requirement {0}.", requirement.Name);

            var restApiItemId = requirement.Instance.GetPropertyValueAsString(_restApiItemIdPropertyName, project);
            _logger.DebugFormat("Requirement {0}: Rest Api Item Id {1}.", requirement.Name, restApiItemId);

            if (!string.IsNullOrWhiteSpace(restApiItemId))
            {
                mappedRestApiItemIds.Add(restApiItemId);
            }

            RestApiItem existingRestApiItem = null;

            if (!string.IsNullOrWhiteSpace(restApiItemId))
            {
                // Matching is by exact string equality of item id; with an empty stored id nothing
                // matches, and the requirement is treated as new.
                existingRestApiItem = existingRestApiItems.FirstOrDefault(wi => wi.Id.ToString() == restApiItemId);
            }

            RestApiItem updatedRestApiItem = null;
            if (existingRestApiItem != null)
            {
                // A second requirement pointing to an item already written in this run is logged
                // as an error and skipped, so the first requirement's values stay in place.
                if (updatedRestApiItems.Any(wi => wi.Id == existingRestApiItem.Id))
                {
                    string message = GetMessageExceptionString(_localizationKey + "Synchronization_RequirementIgnored_ItemAlreadyUpdated", existingRestApiItem.Id);
                    AddLogEntry(session, true, requirement, null, RestApiSynchronisationResultKind.SkippedDueToAnError, message, null);
                    return;
                }

                updatedRestApiItem = UpdateRestApiItem(session, configuration, restApiConfigurationData, requirement, existingRestApiItem);
            }
            else if (!_onlyUpdateExistingItems)
            {
                updatedRestApiItem = CreateRestApiItem(session, configuration, project, restApiConfigurationData, restApiProjectId, requirement);
            }
            else
            {
                AddLogEntry(session, true, requirement, null, RestApiSynchronisationResultKind.SkippedDueToTheImportSettings, GetMessageExceptionString("Synchronization_RequirementIgnored_IsNewAndOnlyUpdatingExisting"), null);
            }

            if (updatedRestApiItem != null)
            {
                updatedRestApiItems.Add(updatedRestApiItem);
            }

            _logger.DebugFormat("Exporting requirement {0} finished.", requirement.Name);
        }

        /// <summary>
        /// Finds the artifact mapping from the requirement's stereotype name, builds the field
        /// values and passes them to the abstract update. Failures are recorded both as a
        /// synchronization exception and as a log entry, and null is returned so export continues
        /// with the next requirement.
        /// </summary>
        private RestApiItem UpdateRestApiItem(RiaSession session, RestApiConfiguration configuration, AdditionalRestApiConfiguration restApiConfiguration, Requirement requirement, RestApiItem existingRestApiItem)
        {
            try
            {
                _logger.DebugFormat("Requirement {0}: Updating Rest Api Item.", requirement.Name);
                var mapping = GetArtifactMappingForStereoType(requirement.StereoType, restApiConfiguration);

                if (mapping == null)
                {
                    AddLogEntry(session, true, requirement, existingRestApiItem, RestApiSynchronisationResultKind.SkippedDueToTheImportSettings, GetMessageExceptionString("Synchronization_RequirementIgnored_StereoTypeNotMapped", requirement.StereoType.Name), null);
                    return null;
                }

                var synchronizationMessages = new List<string>();
                var restApiItemFields = GetRequirementFieldsToUpdateRestApiItem(session, requirement, mapping, false, synchronizationMessages);

                var updatedRestApiItem = UpdateRestApiItem(session, configuration, restApiConfiguration, mapping, existingRestApiItem, requirement, restApiItemFields, synchronizationMessages);
                AddLogEntry(session, true, requirement, updatedRestApiItem, RestApiSynchronisationResultKind.Updated, synchronizationMessages, null);

                return updatedRestApiItem;
            }
            catch (Exception ex)
            {
                string message = GetMessageExceptionString(_localizationKey + "Synchronization_Export_Error_Update_Failed", existingRestApiItem.Id, requirement.Name);
                AddSynchronizationException(message, ex);
                AddLogEntry(session, true, requirement, existingRestApiItem, RestApiSynchronisationResultKind.SkippedDueToAnError, new List<string> { message, ex.Message }, ex);
            }

            return null;
        }

        /// <summary>
        /// Creates the remote item through the abstract overload. Errors go to the synchronization
        /// exceptions and the log, then return null. The link back to the requirement is written
        /// only after a successful create, outside the try block.
        /// </summary>
        private RestApiItem CreateRestApiItem(RiaSession session, RestApiConfiguration configuration, Project project, AdditionalRestApiConfiguration configurationData, string restApiProjectId, Requirement requirement)
        {
            RestApiItem restApiItem;
            RestApiSynchronizationLogEntry ItemLogEntry;

            try
            {
                _logger.DebugFormat("Requirement {0}: Creating Rest Api Item.", requirement.Name);
                var mapping = GetArtifactMappingForStereoType(requirement.StereoType, configurationData);

                if (mapping == null)
                {
                    ItemLogEntry = AddLogEntry(session, true, requirement, null, RestApiSynchronisationResultKind.SkippedDueToTheImportSettings, GetMessageExceptionString("Synchronization_RequirementIgnored_StereoTypeNotMapped", requirement.StereoType.Name), null);
                    return null;
                }

                var itemType = mapping.SourceName;

                var synchronizationMessages = new List<string>();
                var restApiItemFields = GetRequirementFieldsToUpdateRestApiItem(session, requirement, mapping, false, synchronizationMessages);

                restApiItem = CreateRestApiItem(session, configuration, configurationData, restApiProjectId, mapping, requirement, restApiItemFields, synchronizationMessages);
                ItemLogEntry = AddLogEntry(session, true, requirement, restApiItem, RestApiSynchronisationResultKind.Inserted, synchronizationMessages, null);
            }
            catch (Exception ex)
            {
                string message = GetMessageExceptionString(_localizationKey + "Synchronization_Export_Error_Create_Failed", requirement.Name);
                AddSynchronizationException(message, ex);
                ItemLogEntry = AddLogEntry(session, true, requirement, null, RestApiSynchronisationResultKind.SkippedDueToAnError, new List<string> { message, ex.Message }, ex);

                return null;
            }

            LinkRequirementToRestApiItem(session, project, requirement, restApiItem.Id, ItemLogEntry);

            return restApiItem;
        }

        /// <summary>
        /// Export-side lookup: the first mapping whose MappedStereoTypeName equals the stereotype's
        /// name, or null.
        /// </summary>
        protected RestApiArtifactMappingConfiguration GetArtifactMappingForStereoType(IStereoType stereoType, AdditionalRestApiConfiguration configurationData)
        {
            if (configurationData.ArtifactMappings == null || !configurationData.ArtifactMappings.Any())
            {
                return null;
            }

            return configurationData.ArtifactMappings.FirstOrDefault(m => m.MappedStereoTypeName == stereoType.Name);
        }

        /// <summary>
        /// Only items whose type has an artifact mapping can be deleted, so remote items of
        /// unmapped types are never touched by export.
        /// </summary>
        private void DeleteNotMappedRestApiItems(RiaSession session, AdditionalRestApiConfiguration configurationData, IEnumerable<RestApiItem> existingRestApiItems, HashSet<string> mappedRestApiItemIds)
        {
            _logger.InfoFormat("Deleting Rest Api Items not mapped to requirements.");

            foreach (var itemToDelete in existingRestApiItems)
            {
                if (GetArtifactMappingForRestApiItemType(itemToDelete.TypeName, configurationData) != null)
                {
                    if (!mappedRestApiItemIds.Contains(itemToDelete.Id))
                    {
                        DeleteRestApiItem(session, configurationData, itemToDelete);
                    }
                }
            }

            _logger.InfoFormat("Deleting Rest Api Items finished.");
        }

        /// <summary>
        /// Convenience overload wrapping one detail message in a list.
        /// </summary>
        protected RestApiSynchronizationLogEntry AddLogEntry(RiaSession session, bool contextIsRequirement, Requirement requirement, RestApiItem restApiItem, RestApiSynchronisationResultKind resultKind, string detailMessage, Exception exception)
        {
            return AddLogEntry(session, contextIsRequirement, requirement, restApiItem, resultKind, new List<string> { detailMessage }, exception);
        }

        /// <summary>
        /// Overload with no detail messages; passes an empty list rather than null.
        /// </summary>
        protected RestApiSynchronizationLogEntry AddLogEntry(RiaSession session, bool contextIsRequirement, Requirement requirement, RestApiItem restApiItem, RestApiSynchronisationResultKind resultKind, Exception exception)
        {
            return AddLogEntry(session, contextIsRequirement, requirement, restApiItem, resultKind, new List<string>(), exception);
        }

        /// <summary>
        /// Takes the remote id from the item when one is given.
        /// </summary>
        protected RestApiSynchronizationLogEntry AddLogEntry(RiaSession session, bool contextIsRequirement, Requirement requirement, RestApiItem restApiItem, RestApiSynchronisationResultKind resultKind, List<string> detailMessages, Exception exception)
        {
            var restApiItemId = restApiItem == null ? null : restApiItem.Id;
            return AddLogEntry(session, contextIsRequirement, requirement, restApiItem, restApiItemId, resultKind, detailMessages, exception);
        }

        /// <summary>
        /// Central overload that all others reach. The separate id is used only when no item is
        /// passed, as in the duplicate-id case, where there is an id but no item. The entry is kept
        /// in LogEntries and also written to log4net.
        /// </summary>
        protected RestApiSynchronizationLogEntry AddLogEntry(RiaSession session, bool contextIsRequirement, Requirement requirement, RestApiItem restApiItem, string restApiItemId, RestApiSynchronisationResultKind resultKind, List<string> detailMessages, Exception exception)
        {
            var logEntry = new RestApiSynchronizationLogEntry();

            logEntry.ContextIsRequirement = contextIsRequirement;

            if (requirement != null)
            {
                logEntry.RequirementId = EntityService.GetEntityId(session, requirement);
                logEntry.RequirementName = requirement.Name;
            }

            if (restApiItem == null)
            {
                logEntry.RestApiItemId = restApiItemId;
            }
            else
            {
                logEntry.RestApiItemId = restApiItem.Id;
                logEntry.RestApiItemTypeName = restApiItem.TypeName;
                logEntry.RestApiItemName = restApiItem.Name;
            }

            logEntry.ResultKind = resultKind;
            logEntry.DetailMessages = detailMessages;

            LogEntries.Add(logEntry);

            AppendToNetLogger(logEntry, exception);

            return logEntry;
        }

        /// <summary>
        /// Localizes the entry text and each detail line and joins them with newlines. It logs at
        /// error level when there is an exception or the result is SkippedDueToAnError, otherwise
        /// at debug level.
        /// </summary>
        private void AppendToNetLogger(RestApiSynchronizationLogEntry logEntry, Exception exception)
        {
            var message = LocalizationManager.Instance.LocalizeString(logEntry.ToStringForClientLocalization(_localizationKey + "Synchronization_RestApiItem"), false, true, false);

            if (logEntry.DetailMessages != null)
            {
                foreach (var detailMessage in logEntry.DetailMessages)
                {
                    message += Environment.NewLine + LocalizationManager.Instance.LocalizeString(detailMessage, false, true, false);
                }
            }

            if (exception != null || logEntry.ResultKind == RestApiSynchronisationResultKind.SkippedDueToAnError)
            {
                _logger.Error(message, exception);
            }
            else
            {
                _logger.Debug(message);
            }
        }

        /// <summary>
        /// Builds a localizable message token: key "X" with parameters "a" and "b" gives
        /// "_MESSAGE_|X|a|b", with parameters appended in order and separated by bars.
        /// </summary>
        protected string GetMessageExceptionString(string exceptionKey, params string[] parameters)
        {
            var exceptionString = string.Format("_MESSAGE_|{0}", exceptionKey);

            foreach (var param in parameters)
            {
                exceptionString = string.Format("{0}|{1}", exceptionString, param);
            }

            return exceptionString;
        }

        /// <summary>
        /// Stored exceptions are reported through CreateSynchronizationResult as their message
        /// followed by the inner exception's message.
        /// </summary>
        protected void AddSynchronizationException(string exceptionMessage, Exception innerException = null)
        {
            SynchronizationExceptions.Add(new Exception(exceptionMessage, innerException));
        }

        /// <summary>
        /// Attaches extra detail lines to an existing entry, starting the list if it is null; a
        /// null entry is ignored, which happens when the entry could not be created.
        /// </summary>
        private void AddDetailToLogEntry(RestApiSynchronizationLogEntry logEntry, List<string> detailMessages)
        {
            if (logEntry == null)
            {
                return;
            }

            if (logEntry.DetailMessages == null)
            {
                logEntry.DetailMessages = new List<string>();
            }
            logEntry.DetailMessages.AddRange(detailMessages);
        }

        /// <summary>
        /// Builds the result view data in a separate session that is always rolled back, so
        /// building it never persists anything. Success is false when any synchronization exception
        /// was recorded.
        /// </summary>
        public AzureRestApiSynchronizationResultViewData CreateSynchronizationResult(RiaSession outerSession)
        {
            using (RiaSession session = new RiaSession(outerSession.SessionInfo, outerSession.Identity))
            {
                session.BeginTransaction(IsolationLevel.Snapshot);
                try
                {
                    var resultViewData = new AzureRestApiSynchronizationResultViewData();
                    // Adds a NoElements entry when nothing was logged, so the result dialog is
                    // never empty; it goes into LogEntries, so later calls do not add another.
                    if (!LogEntries.Any())
                    {
                        AddLogEntry(session, false, null, null, RestApiSynchronisationResultKind.NoElements, string.Empty, null);
                    }

                    resultViewData.ImportLogDialog = this.GetLogResult(session, LogEntries);

                    if (this.SynchronizationExceptions != null && this.SynchronizationExceptions.Any())
                    {
                        resultViewData.Success = false;
                        resultViewData.ExceptionMessages = new List<string>();
                        foreach (var exception in this.SynchronizationExceptions)
                        {
                            resultViewData.ExceptionMessages.Add(exception.Message);

                            if (exception.InnerException != null)
                            {
                                resultViewData.ExceptionMessages.Add(exception.InnerException.Message);
                            }
                        }
                    }
                    else
                    {
                        resultViewData.Success = true;
                    }

                    return resultViewData;
                }
                finally
                {
                    session.Rollback();
                }
            }
        }

        /// <summary>
        /// Turns each log entry into a dialog row holding the localizable text, the detail lines
        /// and a color chosen by result kind. Inserted and Updated share a color; Deleted,
        /// NoElements and CannotCreateDependsDependency share another; other kinds get the default.
        /// </summary>
        private ImportLogDialogData GetLogResult(RiaSession session, List<RestApiSynchronizationLogEntry> logEntries)
        {
            var logDialogData = ViewDataServiceFactory.QueryViewData<ImportLogDialogData>(session, null, 0);

            Color transparentColor = ColorTranslator.FromHtml("#FFFDD033");
            Color errorColor = ColorTranslator.FromHtml("#FFF97148");
            Color lightgray = ColorTranslator.FromHtml("#FFE1E1E1");
            Color deep_purple = ColorTranslator.FromHtml("#e2f2aa");
            Color light_blue = ColorTranslator.FromHtml("#FFC5E6FC");

            foreach (RestApiSynchronizationLogEntry entry in logEntries)
            {
                var logEntry = ViewDataServiceFactory.InitViewData<ImportLogEntryViewData>(session, null, 0, new List<Filter>());
                logEntry.LogText = entry.ToStringForClientLocalization(_localizationKey + "Synchronization_RestApiItem");
                logEntry.Details = entry.DetailMessages;

                switch (entry.ResultKind)
                {
                    case RestApiSynchronisationResultKind.SkippedDueToAnError:
                        logEntry.LogTextColor = errorColor;
                        break;
                    case RestApiSynchronisationResultKind.SkippedDueToTheImportSettings:
                        logEntry.LogTextColor = lightgray;
                        break;
                    case RestApiSynchronisationResultKind.Inserted:
                        logEntry.LogTextColor = deep_purple;
                        break;
                    case RestApiSynchronisationResultKind.Updated:
                        logEntry.LogTextColor = deep_purple;
                        break;
                    case RestApiSynchronisationResultKind.Unchanged:
                        logEntry.LogTextColor = light_blue;
                        break;
                    case RestApiSynchronisationResultKind.Deleted:
                    case RestApiSynchronisationResultKind.NoElements:
                    case RestApiSynchronisationResultKind.CannotCreateDependsDependency:
                        logEntry.LogTextColor = transparentColor;
                        break;
                    default:
                        logEntry.LogTextColor = ColorTranslator.FromHtml("#FFFFFF");
                        break;
                }

                logDialogData.LogEntriesList.Add(logEntry);
            }
            return logDialogData;
        }

        /// <summary>
        /// Sets the requirement's stereotype from the mapping. A missing stereotype is logged and
        /// then thrown, which makes the surrounding create or update fail.
        /// </summary>
        private void UpdateStereoType(RiaSession session, Project project, Requirement requirement, RestApiItem restApiItem, RestApiArtifactMappingConfiguration mapping)
        {
            var stereoType = project.GetStereoTypeByName(session, mapping.MappedStereoTypeName);
            if (stereoType == null)
            {
                string message = GetMessageExceptionString(_localizationKey + "Synchronization_Error_StereoTypeForItemTypeNotFound", mapping.MappedStereoTypeName, mapping.SourceName);
                AddLogEntry(session, false, requirement, restApiItem, RestApiSynchronisationResultKind.SkippedDueToAnError, message, null);
                throw new Exception(message);
            }
            requirement.StereoType = stereoType;
        }

        /// <summary>
        /// Copies mapped remote fields onto the requirement. Mappings marked only-to-remote are
        /// skipped, and so are fields absent from the item. A field present with a null value is
        /// still processed. Enum values go through the value mappings first.
        /// </summary>
        private void UpdateRequirementPropertyValues(RiaSession session, Project project, Requirement requirement, RestApiItem restApiItem, RestApiArtifactMappingConfiguration mapping, bool updateStereoType, List<string> synchronizationMessages)
        {
            foreach (RestApiArtifactPropertyMappingConfiguration propertyMapping in mapping.PropertyMappings)
            {
                if (propertyMapping.SynchronizationDirection == RestApiSynchronizationDirection.OnlyToRestApi)
                {
                    continue;
                }

                object fieldValue;
                var fieldValueFound = TryGetFieldValue(restApiItem.Fields, propertyMapping.SourceKey, out fieldValue);

                if (!fieldValueFound)
                {
                    _logger.DebugFormat("Value for mapped field ({0} - {1}) not found.", propertyMapping.SourceKey, propertyMapping.MappedPropertyName);
                    continue;
                }

                if (propertyMapping.PropertyTypeKind == PropertyTypeKind.Enum)
                {
                    // A null enum field is turned into the property's "none" or "-" value when it
                    // has one; otherwise a warning is added and the property is left as it is.
                    if (fieldValue == null)
                    {
                        if(TryGetEnumPropertyMappingForNullValue(requirement, propertyMapping.MappedPropertyName, out fieldValue))
                        {
                        } 
                        else
                        {
                            var message = GetMessageExceptionString("Synchronization_Warning_MappedEnumValueEmpty", propertyMapping.SourceName);
                            synchronizationMessages.Add(message);
                            continue;
                        }
                    }
                    else
                    {
                        // An unmapped enum value yields null and a warning, and the property keeps
                        // its current value.
                        fieldValue = GetMappedEnumValueFromFieldValue(propertyMapping, fieldValue.ToString(), synchronizationMessages);
                        if (fieldValue == null) { continue; }
                    }
                }

                if (propertyMapping.MappedPropertyIsBuiltIn)
                {
                    UpdateBuiltInPropertyValue(session, project, requirement, restApiItem, propertyMapping, fieldValue);
                }
                else
                {
                    UpdateUserDefinedPropertyValue(session, project, requirement, propertyMapping, fieldValue);
                }
            }
        }

        /// <summary>
        /// Finds an empty-looking value for an enum property the requirement already has: values
        /// are checked in position order, and the first named "none" (any case) or "-" is returned.
        /// For example, values High, None, "-" give "None". Without the property, or without such a
        /// value, the result is false.
        /// </summary>
        private bool TryGetEnumPropertyMappingForNullValue(Requirement requirement, string propertyName, out object fieldValue)
        {
            fieldValue = null;
            IProperty property = requirement.Instance.GetProperty(propertyName);
            if (property == null)
            {
                return false;
            }

            var enumProperty = property.PropertyType as IEnumPropertyType;
            if (enumProperty != null)
            {
                foreach (IEnumPropertyTypeValue enumPropertyTypeValue in enumProperty.Values.OrderBy(v => v.Position))
                {
                    if (!string.IsNullOrEmpty(enumPropertyTypeValue.Name))
                    {
                        if(enumPropertyTypeValue.Name.Equals("none", StringComparison.OrdinalIgnoreCase) || enumPropertyTypeValue.Name == "-")
                        {
                            fieldValue = enumPropertyTypeValue.Name;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Distinguishes an absent key (false) from a key whose value is null (true with null); a
        /// null field dictionary counts as absent.
        /// </summary>
        private bool TryGetFieldValue(Dictionary<string, object> fields, string fieldName, out object fieldValue)
        {
            fieldValue = null;
            if (fields != null)
            {
                if (fields.TryGetValue(fieldName, out fieldValue))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps a remote enum value to the local value name by exact SourceKey match; when there is
        /// no match it logs, adds a warning and returns null.
        /// </summary>
        private string GetMappedEnumValueFromFieldValue(RestApiArtifactPropertyMappingConfiguration propertyMapping, string fieldValue, List<string> synchronizationMessages)
        {
            var valueMapping = propertyMapping.PropertyValueMappings.FirstOrDefault(v => v.SourceKey == fieldValue);

            if (valueMapping != null)
            {
                return valueMapping.MappedPropertyValueName;
            }

            var message = GetMessageExceptionString("Synchronization_Warning_MappedEnumValueNotFound", fieldValue, propertyMapping.SourceName);
            _logger.Info(LocalizationManager.Instance.LocalizeString(message, false, true, false));
            synchronizationMessages.Add(message);
            return null;
        }

        /// <summary>
        /// Three built-in targets: "CurrentState" runs a state transition, "Name" sets the name
        /// directly, and anything else goes through the wrapper property path.
        /// </summary>
        protected void UpdateBuiltInPropertyValue(RiaSession session, Project project, Requirement requirement, RestApiItem restApiItem, RestApiArtifactPropertyMappingConfiguration propertyMapping, object fieldValue)
        {
            if (propertyMapping.MappedPropertyName == "CurrentState")
            {
                UpdateRequirementState(session, project, requirement, restApiItem, fieldValue.ToString());
            }
            else if (propertyMapping.MappedPropertyName == "Name")
            {
                requirement.Name = fieldValue.ToString();
            }
            else
            {
                UpdateWrapperPropertyValue(session, requirement, propertyMapping, fieldValue);
            }
        }

        /// <summary>
        /// Uses the state machine of the current state, or the context's machine when there is no
        /// state yet. A missing machine only logs a warning; an unknown state name, compared
        /// case-insensitively, is logged and thrown. Exit actions of the old state run right away,
        /// and entry and state actions are deferred.
        /// </summary>
        private void UpdateRequirementState(RiaSession session, Project project, Requirement requirement, RestApiItem restApiItem, string newStateName)
        {
            var stateMachine = requirement.Instance.CurrentState == null ? null : requirement.Instance.CurrentState.StateMachine;

            if (stateMachine == null)
            {
                stateMachine = requirement.Instance.GetContextStateMachine(session, project);
            }

            if (stateMachine == null)
            {
                _logger.WarnFormat(string.Format("Requirement {0} has no state machine assigned.", requirement.Name));
                return;
            }

            IState newState = stateMachine.States.OfType<IState>().FirstOrDefault(state => state.Name.Equals(newStateName, StringComparison.InvariantCultureIgnoreCase));

            if (newState == null)
            {
                string message = GetMessageExceptionString("Synchronization_Error_StateNotFound", newStateName, stateMachine.Name);
                AddLogEntry(session, false, requirement, restApiItem, RestApiSynchronisationResultKind.SkippedDueToAnError, message, null);
                throw new Exception(message);
            }

            // Setting the state the requirement already has does nothing, so no actions run.
            if (requirement.Instance.CurrentState != newState)
            {
                if (requirement.Instance.CurrentState != null)
                {
                    ActionHandler.ExecuteActions(session, requirement.Instance, null, InvokeType.ExitStateAction);
                }

                requirement.Instance.CurrentState = newState;

                InitActionsForInitialState(session, requirement.Instance);
            }
        }

        /// <summary>
        /// Queues the entry and state actions to run when the session reports its operation
        /// completed; each call adds one more handler.
        /// </summary>
        private static void InitActionsForInitialState(RiaSession session, IElement contextElement)
        {
            session.BeforeOperationCompletedEvent += (sender, eventArgs) =>
            {
                ActionHandler.ExecuteActions(session, contextElement, null, InvokeType.EntryStateAction);
                ActionHandler.ExecuteActions(session, contextElement, null, InvokeType.StateAction);
            };
        }

        /// <summary>
        /// Writes a built-in wrapper property, but only for mapped names of the form
        /// "&lt;requirement type full name&gt;|Property"; others are ignored. PlannedWorkload is
        /// converted from man-hours with an eight-hour span in ticks, and null becomes 0. With
        /// conversion on, XHtml text is turned into RTF using the context's default font.
        /// </summary>
        private void UpdateWrapperPropertyValue(RiaSession session, Requirement requirement, RestApiArtifactPropertyMappingConfiguration propertyMapping, object fieldValue)
        {
            GetTypeAndPropertyNameFromMappedPropertyName(propertyMapping.MappedPropertyName, out var typeName, out var propertyName);

            if (typeName != typeof(Requirement).FullName)
            {
                return;
            }

            if (propertyName == nameof(Requirement.PlannedWorkload))
            {
                var doubleFieldValue = fieldValue != null ? Convert.ToDouble(fieldValue) : 0d;
                requirement.PlannedWorkload = TickCalculator.Calculate(doubleFieldValue, WorkloadUnit.ManHours, TimeSpan.TicksPerHour * 8);
                return;
            }

            if (_classPropertyResolver == null)
            {
                _classPropertyResolver = new ClassPropertyResolver();
            }

            if (!_classPropertyResolver.CanResolveProperty(requirement, propertyName))
            {
                return;
            }

            if (IsHtmlRtfConversionEnabled && propertyMapping.PropertyTypeKind == PropertyTypeKind.XHtml)
            {
                var text = fieldValue as string;

                if (text != null)
                {
                    FontViewData defaultFont = DefaultFontService.GetDefaultFontForContext(session, requirement);
                    var rtf = RtfConverter.ConvertFromHtml(text, defaultFont.FontFamily, defaultFont.FontSize);
                    _classPropertyResolver.SetPropertyValue(requirement, propertyName, rtf);
                    return;
                }
            }

            _classPropertyResolver.SetPropertyValue(requirement, propertyName, fieldValue);
        }

        /// <summary>
        /// Writes a user-defined property through the resolver. Large-string property types are
        /// first written directly on the matching property; there is no return after that, so the
        /// resolver below also sets the value if it can resolve the property.
        /// </summary>
        protected void UpdateUserDefinedPropertyValue(RiaSession session, Project project, Requirement requirement, RestApiArtifactPropertyMappingConfiguration propertyMapping, object fieldValue)
        {
            var stereoType = requirement.StereoType;

            if (stereoType != null)
            {
                var propertyType = stereoType.GetPropertyTypeByName(propertyMapping.MappedPropertyName, session.GetContext());
                if (propertyType != null && propertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY)
                {
                    UpdateLargeTextProperty(requirement, propertyType, fieldValue);
                }
            }

            var propertyResolver = new UserDefinedPropertyResolver(session);

            // The resolver check uses Text in place of XHtml, since XHtml content is stored as
            // text here.
            if (!propertyResolver.CanResolveProperty(requirement, propertyMapping.MappedPropertyName, GetPropertyTypeKindForUserDefinedPropertyResolver(propertyMapping.PropertyTypeKind)))
            {
                return;
            }

            if (IsHtmlRtfConversionEnabled && propertyMapping.PropertyTypeKind == PropertyTypeKind.XHtml)
            {
                var text = fieldValue as string;

                if (text != null)
                {
                    FontViewData defaultFont = DefaultFontService.GetDefaultFontForContext(session, requirement);
                    var rtf = RtfConverter.ConvertFromHtml(text, defaultFont.FontFamily, defaultFont.FontSize);
                    propertyResolver.SetPropertyValue(requirement, propertyMapping.MappedPropertyName, rtf);
                    return;
                }
            }

            propertyResolver.SetPropertyValue(requirement, propertyMapping.MappedPropertyName, fieldValue);
        }

        private PropertyTypeKind GetPropertyTypeKindForUserDefinedPropertyResolver(PropertyTypeKind propertyTypeKind)
        {
            if (propertyTypeKind == PropertyTypeKind.XHtml)
            {
                return PropertyTypeKind.Text;
            }
            return propertyTypeKind;
        }

        /// <summary>
        /// Sets the string value of the requirement's property of that type, or adds a new property
        /// when there is none; a value that is not a string is stored as null.
        /// </summary>
        private void UpdateLargeTextProperty(Requirement requirement, IPropertyType propertyType, object fieldValue)
        {
            var property = requirement.AllProperties.FirstOrDefault(prop => prop.PropertyType.Equals(propertyType));
            if (property != null)
            {
                property.ValueAsString = fieldValue as string;
            }
            else
            {
                var newProperty = new IProperty
                {
                    Parent = requirement.Instance,
                    PropertyType = propertyType,
                    ValueAsString = fieldValue as string
                };
                requirement.AddItemToAllProperties(newProperty);
            }
        }

        /// <summary>
        /// Re-loads the requirement by id in this session before writing the remote id to it. Any
        /// failure is logged, added to the synchronization exceptions and appended to the given log
        /// entry instead of being thrown, so the create still counts.
        /// </summary>
        private void LinkRequirementToRestApiItem(RiaSession session, Project project, Requirement requirement, string itemId, RestApiSynchronizationLogEntry logEntry)
        {
            try
            {
                var requirementToUpdate = EntityService.QueryEntity<Requirement>(session, requirement.Id);
                requirementToUpdate.Instance.SetPropertyValueAsString(session, _restApiItemIdPropertyName, itemId, project);
                session.SaveOrUpdate(requirementToUpdate);
            }
            catch (Exception ex)
            {
                var message = GetMessageExceptionString(_localizationKey + "Synchronization_Export_Error_Create_LinkRequirement_Failed", requirement.Name, itemId);
                _logger.Error(LocalizationManager.Instance.LocalizeString(message, false, true, false), ex);
                AddSynchronizationException(message, ex);
                AddDetailToLogEntry(logEntry, new List<string> { message, ex.Message });
            }
        }

        /// <summary>
        /// Builds the field map sent to the remote API, keyed by each mapping's SourceKey. Mappings
        /// marked only-to-local are skipped. When addWorkItemType is true, the item type goes first
        /// under "System.WorkItemType".
        /// </summary>
        private Dictionary<string, object> GetRequirementFieldsToUpdateRestApiItem(RiaSession session, Requirement requirement, RestApiArtifactMappingConfiguration mapping, bool addWorkItemType, List<string> synchronizationMessages)
        {
            var fieldsToUpdate = new Dictionary<string, object>();
            if (addWorkItemType)
            {
                fieldsToUpdate.Add("System.WorkItemType", mapping.SourceName);
            }

            foreach (RestApiArtifactPropertyMappingConfiguration propertyMapping in mapping.PropertyMappings)
            {
                if (propertyMapping.SynchronizationDirection == RestApiSynchronizationDirection.OnlyToObjectif)
                {
                    continue;
                }

                if (propertyMapping.MappedPropertyIsBuiltIn)
                {
                    var fieldValue = GetBuiltInPropertyValue(session, propertyMapping, requirement, synchronizationMessages);
                    AddFieldToUpdate(fieldsToUpdate, propertyMapping, fieldValue);
                }
                else
                {
                    // Date and DateTime properties that resolved are sent even when null, so an
                    // empty local date clears the remote field; other null values are left out and
                    // the remote field is not changed.
                    var acceptsNullValue = propertyMapping.PropertyTypeKind == PropertyTypeKind.Date || propertyMapping.PropertyTypeKind == PropertyTypeKind.DateTime;  
                    var fieldValue = GetUserDefinedPropertyValue(session, propertyMapping, requirement, synchronizationMessages, out var propertyResolved);
                    AddFieldToUpdate(fieldsToUpdate, propertyMapping, fieldValue, propertyResolved && acceptsNullValue);
                }
            }

            return fieldsToUpdate;
        }

        /// <summary>
        /// Drops a null value unless acceptsNullValue is true, logging at debug level which mapping
        /// had no value.
        /// </summary>
        private void AddFieldToUpdate(Dictionary<string, object> fieldsToUpdate, RestApiArtifactPropertyMappingConfiguration propertyMapping, object fieldValue, bool acceptsNullValue = false)
        {
            if (!acceptsNullValue && fieldValue == null)
            {
                _logger.DebugFormat("Value for mapped property (Rest Api Key '{0}' - {1}) not found.", propertyMapping.SourceKey, propertyMapping.MappedPropertyName);
                return;
            }
            fieldsToUpdate.Add(propertyMapping.SourceKey, fieldValue);
        }

        /// <summary>
        /// Built-in values for export: the current state name mapped back to a remote enum key, the
        /// name as is, or a wrapper property.
        /// </summary>
        private object GetBuiltInPropertyValue(RiaSession session, RestApiArtifactPropertyMappingConfiguration propertyMapping, Requirement requirement, List<string> synchronizationMessages)
        {
            if (propertyMapping.MappedPropertyName == "CurrentState")
            {
                return GetEnumValueFromPropertyTypeValue(propertyMapping, requirement.Instance.CurrentState.Name, synchronizationMessages);
            }
            else if (propertyMapping.MappedPropertyName == nameof(Requirement.Name))
            {
                return requirement.Name;
            }
            else
            {
                return GetWrapperPropertyValue(propertyMapping, requirement, synchronizationMessages);
            }
        }

        /// <summary>
        /// Reverse enum lookup by local value name, returning the remote SourceKey; when there is
        /// no match it logs, adds a warning and returns null, so the field is not sent.
        /// </summary>
        private string GetEnumValueFromPropertyTypeValue(RestApiArtifactPropertyMappingConfiguration propertyMapping, string mappedPropertyTypeValueName, List<string> synchronizationMessages)
        {
            var valueMapping = propertyMapping.PropertyValueMappings.FirstOrDefault(v => v.MappedPropertyValueName == mappedPropertyTypeValueName);

            if (valueMapping != null)
            {
                return valueMapping.SourceKey;
            }

            var message = GetMessageExceptionString("Synchronization_Warning_MappedEnumValueNotFound", mappedPropertyTypeValueName, propertyMapping.MappedPropertyName);
            _logger.Info(LocalizationManager.Instance.LocalizeString(message, false, true, false));
            synchronizationMessages.Add(message);
            return null;
        }

        /// <summary>
        /// Reads a built-in wrapper property for export under the same "&lt;requirement type full
        /// name&gt;|Property" rule as the write path. PlannedWorkload ticks become man-hours using
        /// the eight-hour span, and XHtml text goes through ConvertRtf.
        /// </summary>
        private object GetWrapperPropertyValue(RestApiArtifactPropertyMappingConfiguration propertyMapping, Requirement requirement, List<string> synchronizationMessages)
        {
            var type = propertyMapping.PropertyTypeKind;
            GetTypeAndPropertyNameFromMappedPropertyName(propertyMapping.MappedPropertyName, out var typeName, out var propertyName);

            if (typeName != typeof(Requirement).FullName)
            {
                return null;
            }

            if (propertyName == nameof(Requirement.PlannedWorkload))
            {
                return TickCalculator.ConvertTicksInTimeUnit(requirement.PlannedWorkload, WorkloadUnit.ManHours, TimeSpan.TicksPerHour * 8);
            }

            if (_classPropertyResolver == null)
            {
                _classPropertyResolver = new ClassPropertyResolver();
            }

            if (!_classPropertyResolver.CanResolveProperty(requirement, propertyName))
            {
                return null;
            }

            var propertyValue = _classPropertyResolver.GetPropertyValue(requirement, propertyName);
            if (type == PropertyTypeKind.XHtml)
            {
                var text = propertyValue as string;
                if (text != null)
                {
                    propertyValue = ConvertRtf(requirement, propertyMapping, propertyName, text, synchronizationMessages);
                }
            }

            return propertyValue;
        }

        /// <summary>
        /// Reads a user-defined property for export. wasPropertyResolved tells the caller whether a
        /// null result means "empty" or "not found". Large-string properties are read directly.
        /// Other values then pass through XHtml conversion, reverse enum mapping and the subclass's
        /// date-time conversion, in that order.
        /// </summary>
        private object GetUserDefinedPropertyValue(RiaSession session, RestApiArtifactPropertyMappingConfiguration propertyMapping, Requirement requirement, List<string> synchronizationMessages, out bool wasPropertyResolved)
        {
            var type = propertyMapping.PropertyTypeKind;
            wasPropertyResolved = false;

            var stereoType = requirement.StereoType;

            if (stereoType != null)
            {
                var propertyType = stereoType.GetPropertyTypeByName(propertyMapping.MappedPropertyName, session.GetContext());

                if (propertyType != null && propertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY)
                {
                    wasPropertyResolved = true;
                    var propertyValue = requirement.Instance.GetPropertyValueAsString(propertyMapping.MappedPropertyName, session.GetContext(requirement.Instance));
                    if (type == PropertyTypeKind.XHtml)
                    {
                        return ConvertRtf(requirement, propertyMapping, propertyMapping.MappedPropertyName, propertyValue, synchronizationMessages);
                    }
                    return propertyValue;
                }
            }

            var propertyResolver = new UserDefinedPropertyResolver(session);
            if (!propertyResolver.TryResolveProperty(requirement, propertyMapping.MappedPropertyName, type))
            {
                wasPropertyResolved = false;
                return null;
            }

            wasPropertyResolved = true;

            var value = propertyResolver.GetPropertyValue(requirement, propertyMapping.MappedPropertyName, type);

            if (type == PropertyTypeKind.XHtml)
            {
                var text = value as string;
                if (text != null)
                {
                    value = ConvertRtf(requirement, propertyMapping, propertyMapping.MappedPropertyName, text, synchronizationMessages);
                }
            }

            if (value != null && type == PropertyTypeKind.Enum)
            {
                value = GetEnumValueFromPropertyTypeValue(propertyMapping, value.ToString(), synchronizationMessages);
            }

            if (type == PropertyTypeKind.DateTime)
            {
                // A value that is not a DateTime reaches the conversion as null.
                value = GetCompatibleDateTimeObject(value as DateTime?);
            }

            return value;
        }

        private static bool IsRTF(string text)
        {
            return !string.IsNullOrWhiteSpace(text) && text.StartsWith("{\\rtf1");
        }
    }
}
