/*
 * Applies a stored pattern to a project or organization model by copying the chosen elements
 * through a temporary XMI file. ExecuteCommand sends its one operation to ApplyPattern, which
 * resolves the context element and the dialog data, gathers the top-level pattern and its nested
 * sub-patterns with their elements and placeholders, and builds an ApplyPatternInfo that holds the
 * name and property replacements. ApplyPatternAndUpdateSettings checks rights, exports the
 * collected elements to the file, writes recent settings, and re-imports the file either as a new
 * copy or as an extension of the context element. During the import the ApplyPatternInfo sits in
 * extended session data and the session mode is changed, and both are reset in a finally block.
 * The saved-to-source map that the import returns decides which element is opened for editing
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Pattern;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices
{
    public class ApplyPatternService : IModelService
    {
        /// <summary>
        /// Fully qualified wrapper type names that are compared against SubtypeName when a
        /// placeholder view group's owned children are collected. An owned element of any other
        /// subtype is not carried into the export.
        /// </summary>
        private static readonly IList<string> ViewGroupPlaceholderChildren;
        /// <summary>
        /// Key for the ApplyPatternInfo in the session's extended data while an import runs.
        /// InitPatternExport stores the object under this key and FinalizeApplyPattern removes it,
        /// so both must use this same constant.
        /// </summary>
        private const string ApplyPatternExtendedSessionDataKey = "ApplyPatternInfo";
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ApplyPatternService));

        /// <summary>
        /// Buffer size for the temporary XMI file streams: 128 * 1024 = 131072 bytes. The same size
        /// is used when export writes the file and when import reads it back.
        /// </summary>
        private const int FS_BUFFERSIZE = 128 * 1024;

        /// <summary>
        /// Fills the placeholder child list once, before the type is first used; after that the
        /// list is only read.
        /// </summary>
        static ApplyPatternService()
        {
            ViewGroupPlaceholderChildren = new List<string>
                                        {
                                            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem",
                                            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem",
                                            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem",
                                            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem",
                                            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupSeparatorItem"
                                        };
        }

        /// <summary>
        /// Executes the given command for this model service.
        /// </summary>
        /// <param name="operationId">Unique identifier of operation</param>
        /// <param name="session">current session</param>
        /// <param name="contextEntity">the workspace model type objects</param>
        /// <param name="inputViewDatas">input view datas (can be null if no input view datas are required for this command)</param>
        /// <param name="filter">filter (can be null)</param>
        /// <returns>the result view date</returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData commandResultViewData = null;

            // Only the "ApplyPattern" id is handled and any other id throws. A null result can
            // still come back, because ApplyPattern returns null when there is no element to edit.
            switch (operationId)
            {
                case "ApplyPattern":
                    commandResultViewData = ApplyPattern(session, contextEntity, inputViewDatas, filter);
                    break;
                default:
                    throw new Exception($"Unknown operation id: {operationId}");
            }

            return commandResultViewData;
        }

        /// <summary>
        /// Does every check before any rights check, export or write, so a malformed request fails
        /// without changing the model. The result is the edit view data of the element the pattern
        /// names for editing, or null when it names none or that element can't be located after the
        /// import.
        /// </summary>
        public ViewData ApplyPattern(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement commandContextEntity = GetApplyPatternContextEntity(session, contextEntity);
            PatternSettingDialogData patternSettingDialogData = GetApplyPatternDialogData(inputViewDatas);

            // GetElementContext lifts the command element to its enclosing context. Project takes
            // priority: the Organization cast is tried only when the Project cast yields null, so
            // at most one of the two instances is set.
            IElement contextEntityByContext = commandContextEntity.GetElementContext(session);
            Project projectInstance = contextEntityByContext as Project;
            Organization organizationInstance = (projectInstance == null) ? contextEntityByContext as Organization : null;

            if (projectInstance == null && organizationInstance == null)
            {
                throw new Exception("Instance of current project is null.");
            }

            // The two dialog flags must differ. For example, create=true and extend=false passes;
            // false/false throws "no action was selected"; true/true throws "not unique".
            if (patternSettingDialogData.ApplyCreateFromPattern == patternSettingDialogData.ApplyExtendByPattern)
            {
                if (patternSettingDialogData.ApplyCreateFromPattern == false)
                {
                    throw new Exception("Cannot apply pattern, because no action was selected.");
                }
                throw new Exception("Cannot apply pattern, because apply pattern action is not unique.");
            }

            // Both the users below and the import depend on this session info, so a session of any
            // other type is rejected before any work starts.
            ObjectifSessionInfo sessionInfo = session.SessionInfo as ObjectifSessionInfo;
            if (sessionInfo == null)
            {
                throw new Exception("ObjectifSessionInfo is null.");
            }

            // All three users are read in either case. The project branch then passes ProjectUser
            // and the organization branch passes User, with DatabaseUser shared by both.
            DatabaseUser databaseUser = sessionInfo.GetDatabaseUser(session);
            ProjectUser projectUser = sessionInfo.GetProjectUser(session);
            User user = sessionInfo.GetUser(session);

            // Collection runs before the placeholders are built. It throws MultiUserException as
            // soon as any pattern, composition, element or target id in the dialog no longer
            // resolves to an entity.
            IList<PatternToExport> patternsToExport = CollectPatternsToExport(session, commandContextEntity, patternSettingDialogData);
            // Null-conditional access lets a dialog without placeholder lists produce empty
            // collections instead of failing; both Init methods also return empty for empty lists.
            IList<TextPlaceholderInfo> textPlaceholders = InitTextPlaceholders(patternSettingDialogData.NamePlaceholders?.Items);
            IDictionary<string, IList<PropertyPlaceholderInfo>> propertyPlaceholders = InitPropertyPlaceholders(patternSettingDialogData.PropertyPlaceholders?.Items);
            // The constructor is chosen by the context type; the organization branch is used only
            // when the context is not a Project, which the earlier check guarantees is then an
            // Organization.
            ApplyPatternInfo patternInfo = (contextEntityByContext is Project)
                ? new ApplyPatternInfo(commandContextEntity, projectInstance, databaseUser, projectUser, textPlaceholders, propertyPlaceholders)
                : new ApplyPatternInfo(commandContextEntity, organizationInstance, databaseUser, user, textPlaceholders, propertyPlaceholders);

            // The returned map goes from the id of each saved copy to the UUID of its source
            // element, which GetEntityToEdit uses to find the copy of the element to edit.
            IDictionary<string, string> entityMap = ApplyPatternAndUpdateSettings(session, patternSettingDialogData, patternInfo, commandContextEntity, patternsToExport);

            return GetEntityToEdit(session, patternSettingDialogData, entityMap);
        }

        /// <summary>
        /// Requires exactly one input view data of type PatternSettingDialogData. A null sequence,
        /// zero or several items, or an item of another type each throw an argument exception.
        /// </summary>
        private PatternSettingDialogData GetApplyPatternDialogData(IEnumerable<ViewData> inputViewDatas)
        {
            if (inputViewDatas == null)
            {
                throw new ArgumentNullException(nameof(inputViewDatas), "Parameter cannot be null.");
            }

            if (inputViewDatas.Count() != 1)
            {
                throw new ArgumentException("Count of elements in collection is not valid.", nameof(inputViewDatas));
            }

            PatternSettingDialogData applyPatternDialogData = inputViewDatas.ElementAt(0) as PatternSettingDialogData;
            if (applyPatternDialogData == null)
            {
                throw new ArgumentException("Input view data is not 'PatternSettingDialogData", nameof(inputViewDatas));
            }

            return applyPatternDialogData;
        }

        /// <summary>
        /// Accepts either a domain entity wrapper, which is unwrapped through GetInstance, or an
        /// object that is already an IElement. A null argument, or a value that doesn't end up as
        /// an IElement, throws.
        /// </summary>
        private IElement GetApplyPatternContextEntity(RiaSession session, object contextEntity)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException(nameof(contextEntity), "Parameter cannot be null.");
            }

            IElement commandContext;
            AbstractDomainEntityWrapper contextAsEntityWrapper = contextEntity as AbstractDomainEntityWrapper;
            commandContext = (contextAsEntityWrapper != null) ? (contextAsEntityWrapper.GetInstance() as IElement) : (contextEntity as IElement);
            if (commandContext != null)
            {
                return commandContext;
            }

            throw new ArgumentException("Context entity is not element.", nameof(contextEntity));
        }

        /// <summary>
        /// Turns the dialog's name placeholders into TextPlaceholderInfo entries, keeping the order
        /// of the dialog and each item's IsNamePlaceholder flag.
        /// </summary>
        private IList<TextPlaceholderInfo> InitTextPlaceholders(List<PatternElementNamePlaceholderViewData> namePlaceholders)
        {
            List<TextPlaceholderInfo> textPlaceholders = new List<TextPlaceholderInfo>();
            if (namePlaceholders == null || namePlaceholders.Count == 0)
            {
                return textPlaceholders;
            }

            foreach (PatternElementNamePlaceholderViewData item in namePlaceholders)
            {
                // Items with an empty or null PlaceholderValue are skipped, because they have no
                // text to search for.
                if (!string.IsNullOrEmpty(item.PlaceholderValue))
                {
                    // An empty substitute falls back to the placeholder itself. For example,
                    // placeholder "Customer" with an empty substitute yields ("Customer",
                    // "Customer"), so the text stays unchanged, while substitute "Client" yields
                    // ("Customer", "Client").
                    string replacementValue = (!string.IsNullOrEmpty(item.SubstituteValue)) ? item.SubstituteValue : item.PlaceholderValue;
                    textPlaceholders.Add(
                        new TextPlaceholderInfo(
                            item.PlaceholderValue,
                            replacementValue,
                            item.IsNamePlaceholder));
                }
            }

            return textPlaceholders;
        }

        /// <summary>
        /// Builds, per requesting entity identifier, the list of property values to put in place of
        /// date placeholders during the import.
        /// </summary>
        private IDictionary<string, IList<PropertyPlaceholderInfo>> InitPropertyPlaceholders(List<PatternPropertyPlaceholderViewData> propertyPlaceholders)
        {
            Dictionary<string, IList<PropertyPlaceholderInfo>> propertyPlaceholdersDictionary = new Dictionary<string, IList<PropertyPlaceholderInfo>>();
            if (propertyPlaceholders == null || propertyPlaceholders.Count == 0)
            {
                return propertyPlaceholdersDictionary;
            }

            foreach (PatternPropertyPlaceholderViewData item in propertyPlaceholders)
            {
                // Items without requesting entities add nothing, whatever their kind or value.
                if (item.RequestingEntities?.Items != null)
                {
                    // Only Date and DateTime kinds have a case. Items of any other kind fall
                    // through the switch and add no entries.
                    switch (item.PropertyTypeKind)
                    {
                        case PropertyTypeKind.Date:
                        case PropertyTypeKind.DateTime:
                            {
                                // The substitute must be a boxed DateTime; a null value or a value
                                // of another type is skipped without an error.
                                if (item.SubstituteValue is DateTime)
                                {
                                    DateTime dateTimeValue = (DateTime)item.SubstituteValue;
                                    foreach (PatternPropertyPlaceholderEntityViewData requestingEntity in item.RequestingEntities.Items)
                                    {
                                        // An entity with no listed property names gets no
                                        // dictionary key at all.
                                        if (requestingEntity.Properties.Count != 0)
                                        {
                                            IList<PropertyPlaceholderInfo> propertyValues;
                                            // Entries for the same identifier from different items
                                            // are merged into one list. For example, one item
                                            // asking entity E1 for "Start" and another asking E1
                                            // for "End" give E1 -> [Start, End].
                                            if (!propertyPlaceholdersDictionary.TryGetValue(requestingEntity.UniqueIdentifier, out propertyValues))
                                            {
                                                propertyValues = new List<PropertyPlaceholderInfo>();
                                                propertyPlaceholdersDictionary.Add(requestingEntity.UniqueIdentifier, propertyValues);
                                            }

                                            foreach (string propertyName in requestingEntity.Properties)
                                            {
                                                propertyValues.Add(new PropertyPlaceholderInfo(propertyName, item.PropertyTypeKind, dateTimeValue));
                                            }
                                        }
                                    }
                                }

                                break;
                            }
                    }
                }
            }

            return propertyPlaceholdersDictionary;
        }

        /// <summary>
        /// Finds the element the executed pattern marks for editing after the apply. If that
        /// element lies under the pattern, the method finds its newly created copy instead.
        /// </summary>
        private ApplyPatternElementToEditViewData GetEntityToEdit(RiaSession session, PatternSettingDialogData patternSettingDialogData, IDictionary<string, string> entityMap)
        {
            Pattern executedPattern = EntityService.QueryEntity<Pattern>(session, patternSettingDialogData.EntityId);
            // Returns null when the pattern no longer resolves or names no element to edit.
            IElement elementToEdit = executedPattern?.ElementToEditAfterApplyPattern;
            if (elementToEdit == null)
            {
                return null;
            }

            // When the pattern's HierarchicalOwnerId is not a prefix of the element's, the flag is
            // true and the element is used as it is. When it is a prefix, the element belongs to
            // the pattern source, and the flag stays false until a copy is found in the map.
            bool isInPattern = !elementToEdit.HierarchicalOwnerId.StartsWith(executedPattern.HierarchicalOwnerId);
            if (!isInPattern)
            {
                string uuid = elementToEdit.Uuid.ToString();
                // Looks for the entry whose value equals the element's UUID; its key is read as
                // the long id of the saved copy. The first such entry wins, and keys that don't
                // parse as long are skipped.
                foreach (KeyValuePair<string, string> map in entityMap)
                {
                    if (map.Value == uuid && long.TryParse(map.Key, out long id))
                    {
                        elementToEdit = EntityService.QueryEntity<IElement>(session, id);
                        isInPattern = true;
                        break;
                    }
                }
            }

            // The element sits in the pattern but has no copy in the import result, so nothing is
            // offered for editing.
            if (!isInPattern)
            {
                return null;
            }

            return ViewDataServiceFactory.QueryViewData<ApplyPatternElementToEditViewData>(session, elementToEdit);
        }

        /// <summary>
        /// Runs the apply in a fixed order: gather all maps from the collected patterns, validate
        /// project groups and placeholder rights, export, write settings, then import. Rights and
        /// validation failures throw before the temporary file is created or any setting is
        /// written.
        /// </summary>
        private IDictionary<string, string> ApplyPatternAndUpdateSettings(
                    RiaSession session,
                    PatternSettingDialogData patternDialog,
                    ApplyPatternInfo patternInfo,
                    IElement entityToExtend,
                    IList<PatternToExport> patternsToExport)
        {
            Pattern topMostPattern = null;
            IList<Guid> subPatternUuids = new List<Guid>();
            IList<IElement> patternContextElements = new List<IElement>();
            IList<IElement> patternBoundaryEntities = new List<IElement>();
            IDictionary<string, object> patternBoundaryToOwnerMap = new Dictionary<string, object>();
            IDictionary<string, string> patternBoundaryToNameMapping = new Dictionary<string, string>();
            IDictionary<string, PlaceholderTarget> patternPlaceholders = new Dictionary<string, PlaceholderTarget>();
            IDictionary<ProjectGroup, ProjectGroup> projectGroupMapping = new Dictionary<ProjectGroup, ProjectGroup>();
            IList<ProjectGroup> patternBoundaryProjectGroups = new List<ProjectGroup>();

            // The kind is computed from the dialog's create and extend flags up front, and
            // WritePatternSettings stores it with the recent settings.
            PatternKind patternExecutionKind = GetPatternExecutionKind(patternDialog);
            bool applyAsExtension = patternDialog.ApplyExtendByPattern;
            // Maps each target owner's HierarchicalOwnerId to that owner's name. The first name
            // seen for an id is kept and later ones are ignored.
            IDictionary<string, string> hierarchicalOwnerIdMap = new Dictionary<string, string>();

            LogStepStart("preparing pattern to export");
            foreach (PatternToExport patternToExport in patternsToExport)
            {
                // Project groups are collected only in a project context. Groups that count as
                // placeholder elements in that project are left out of the validation list.
                if (patternInfo.Project != null)
                {
                    IList<ProjectGroup> projectGroups = patternToExport.PatternEntity.ProjectGroups
                        .Where(pg => !pg.IsPatternPlaceholderElement(patternInfo.Project))
                        .ToList();

                    foreach (ProjectGroup projectGroup in projectGroups)
                    {
                        patternBoundaryProjectGroups.Add(projectGroup);
                    }
                }

                // The pattern flagged as top-most supplies the UUID passed to the import; every
                // other collected pattern goes into the sub-pattern UUID list. If several were
                // flagged, the last one would win.
                if (patternToExport.IsTopMostPattern)
                {
                    topMostPattern = patternToExport.PatternEntity;
                }
                else
                {
                    subPatternUuids.Add(patternToExport.PatternEntity.Uuid);
                }

                // Context elements are gathered only when extending, and only when the pattern has
                // one set.
                if (applyAsExtension && patternToExport.PatternContextElement != null)
                {
                    patternContextElements.Add(patternToExport.PatternContextElement);
                }

                // Each boundary element's stereotype rights and its new parent's rights are
                // asserted before anything is exported, so a single failure stops the whole apply.
                foreach (KeyValuePair<IElement, IElement> map in patternToExport.PatternElements)
                {
                    map.Key.AssertBoundaryEntityStereotypeRights(session, patternInfo.Project);
                    map.Value.AssertBoundaryEntityParentRights(session);

                    patternBoundaryEntities.Add(map.Key);
                    // Dictionary.Add throws on a duplicate key, so a given element UUID may appear
                    // as a boundary element only once across all collected patterns.
                    patternBoundaryToOwnerMap.Add(map.Key.Uuid.ToString(), map.Value);

                    if (!hierarchicalOwnerIdMap.ContainsKey(map.Value.HierarchicalOwnerId))
                    {
                        hierarchicalOwnerIdMap.Add(map.Value.HierarchicalOwnerId, map.Value.Name);
                    }
                }

                foreach (KeyValuePair<Guid, string> map in patternToExport.PatternElementToNameMap)
                {
                    // Keyed by element UUID text, so this stays aligned with the owner map above;
                    // a duplicate UUID throws here as well.
                    patternBoundaryToNameMapping.Add(map.Key.ToString(), map.Value);
                }

                // Placeholders map a pattern element to the existing model element that stands in
                // for it when the pattern is applied.
                foreach (KeyValuePair<IElement, IElement> map in patternToExport.PatternPlaceholders)
                {
                    if (patternInfo.Project != null)
                    {
                        // Only pairs where both sides are project groups, in a project context,
                        // are added to the group mapping used by the validation.
                        if (map.Key is ProjectGroup && map.Value is ProjectGroup)
                        {
                            projectGroupMapping.Add((ProjectGroup)map.Key, (ProjectGroup)map.Value);
                        }
                    }

                    if (!hierarchicalOwnerIdMap.ContainsKey(map.Value.HierarchicalOwnerId))
                    {
                        hierarchicalOwnerIdMap.Add(map.Value.HierarchicalOwnerId, map.Value.Name);
                    }

                    // PlaceholderTarget keeps both the target element and that target's current
                    // owner. A duplicate placeholder UUID throws.
                    patternPlaceholders.Add(map.Key.Uuid.ToString(), new PlaceholderTarget(map.Value, map.Value.Owner));
                    // Pulls into the boundary list the relationships between this placeholder and
                    // other elements of its pattern, so they are exported with the pattern.
                    CollectPlaceholderEntities(map.Key, patternBoundaryEntities, patternContextElements);
                }
            }

            // Called once, after every pattern has been processed, so ApplyPatternInfo sees the
            // complete owner-name map.
            patternInfo.InitTargetNamesByHierarchicalOwnerId(hierarchicalOwnerIdMap);
            LogStepEnd("preparing pattern to export");

            // Project group validation runs only in a project context; organizations skip it.
            if (patternInfo.Project != null)
            {
                LogStepStart("validating project groups");
                ActivityResourceValidator.ValidatePatternProjectGroups(patternInfo.Project, patternBoundaryProjectGroups, projectGroupMapping);
                LogStepEnd("validating project groups");
            }

            LogStepStart("validating placeholder target rights");
            // Runs before the export, so a placeholder target without rights stops the apply
            // before the temporary file is written.
            AssertPlaceholderEntityTargetRights(session, applyAsExtension, patternBoundaryToOwnerMap, patternPlaceholders);
            LogStepEnd("validating placeholder target rights");

            // GetTempFileName creates an empty uniquely named file and returns its path; the
            // export then overwrites it through FileMode.Create.
            string xmiFilePath = Path.GetTempFileName();
            // Boundary entities come first and context elements after them; the combined list is
            // exactly the set of entities written to the XMI file.
            IList<IElement> elementsToExport = new List<IElement>(patternBoundaryEntities).Concat(patternContextElements).ToList();

            LogStepStart("exporting pattern");
            ExportPatternEntities(session, patternInfo, elementsToExport, xmiFilePath);
            LogStepEnd("exporting pattern");

            // Settings are written and flushed between export and import, so they are stored even
            // though the import's outcome is decided later.
            WritePatternSettings(session, patternInfo, patternsToExport, patternExecutionKind, applyAsExtension);

            LogStepStart("applying pattern");
            // Create mode imports a new copy under the mapped owners. Extend mode also passes the
            // context element UUIDs and the element being extended, so the imported entities
            // attach to it.
            IDictionary<string, string> resultMappingTable = (applyAsExtension == false)
                ? ImportCreatePatternEntities(session, patternInfo, topMostPattern.Uuid, subPatternUuids, patternBoundaryToOwnerMap, patternBoundaryToNameMapping, patternPlaceholders, xmiFilePath)
                : ImportDockPatternEntities(session, patternInfo, topMostPattern.Uuid, patternContextElements.Select(p => p.Uuid).ToList(), subPatternUuids, entityToExtend, patternBoundaryToOwnerMap, patternBoundaryToNameMapping, patternPlaceholders, xmiFilePath);
            LogStepEnd("applying pattern");

            return resultMappingTable;
        }

        /// <summary>
        /// Stores the chosen patterns, kind and extend flag as recent settings for the current
        /// project user or organization user.
        /// </summary>
        private void WritePatternSettings(
            RiaSession session,
            ApplyPatternInfo patternInfo,
            IList<PatternToExport> patternsToExport,
            PatternKind executionKind,
            bool applyAsExtension)
        {
            PatternSettingsWriter patternSettingsWriter = null;
            if (patternInfo.Project != null)
            {
                patternSettingsWriter = new PatternSettingsWriter(session, patternInfo.Project, patternInfo.ProjectUser, executionKind, applyAsExtension);
            }
            else if (patternInfo.Organization != null)
            {
                patternSettingsWriter = new PatternSettingsWriter(session, patternInfo.Organization, patternInfo.OrganizationUser, executionKind, applyAsExtension);
            }

            // Returns without writing anything when the info has neither a project nor an
            // organization.
            if (patternSettingsWriter == null)
            {
                return;
            }

            LogStepStart("updating pattern settings");
            patternSettingsWriter.UpdateRecentlySettings(patternsToExport);
            // Flush pushes the pending setting changes to the database before the following import
            // begins.
            session.Flush();
            LogStepEnd("updating pattern settings");
        }

        /// <summary>
        /// Asserts target rights for every placeholder's target element; the first failing check
        /// throws and ends the loop.
        /// </summary>
        private void AssertPlaceholderEntityTargetRights(
            RiaSession session,
            bool applyAsExtension,
            IDictionary<string, object> patternBoundaryToParentMapping,
            IDictionary<string, PlaceholderTarget> patternPlaceholderToElementMap)
        {
            foreach (PlaceholderTarget placeholderEntity in patternPlaceholderToElementMap.Select(i => i.Value))
            {
                placeholderEntity.TargetElement.CastToIElement().AssertPlaceholderEntityTargetRights(session);
            }
        }

        /// <summary>
        /// Builds the ordered list of patterns to export: the selected pattern first, then its
        /// sub-patterns depth first, each with its elements and placeholders.
        /// </summary>
        private static IList<PatternToExport> CollectPatternsToExport(
            RiaSession session,
            IElement commandContext,
            PatternSettingDialogData patternSettingDialogData)
        {
            LogStepStart("collecting patterns to export");
            // A pattern id that no longer resolves is reported as a version conflict, the same as
            // for every other lookup during collection.
            Pattern pattern = GetEntity(session, patternSettingDialogData.EntityId) as Pattern;
            if (pattern == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            IList<PatternToExport> patternsToExport = new List<PatternToExport>();
            // The top-level entry has no ParentComposition; only sub-pattern entries get one.
            PatternToExport patternToExport = new PatternToExport { PatternEntity = pattern };
            patternsToExport.Add(patternToExport);

            foreach (PatternElementViewData patternElement in patternSettingDialogData.PatternElements.Items)
            {
                AddPatternElementToExport(session, commandContext, patternToExport, patternElement, patternSettingDialogData.ApplyExtendByPattern);
            }

            // Recursion adds patterns in pre-order. For example, with selected pattern P whose
            // sub-patterns are A (containing A1) and B, the list becomes [P, A, A1, B].
            foreach (SubPatternCompositionViewData subPattern in patternSettingDialogData.SubPatterns.Items)
            {
                CollectSubPatternsToExport(session, commandContext, subPattern, patternsToExport, patternSettingDialogData.ApplyExtendByPattern);
            }

            LogStepEnd("collecting patterns to export");
            return patternsToExport;
        }

        /// <summary>
        /// Resolves one composition, checks it against the dialog, adds its child pattern with its
        /// elements, then recurses into the nested sub-patterns.
        /// </summary>
        private static void CollectSubPatternsToExport(
            RiaSession session,
            IElement commandContext,
            SubPatternCompositionViewData subPatternComposition,
            IList<PatternToExport> patternsToExport,
            bool isExtendByPattern)
        {
            PatternComposition patternComposition = GetEntity(session, subPatternComposition.EntityId) as PatternComposition;
            if (patternComposition == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The composition's child id, formatted with the invariant culture, must equal the id
            // text in the view data. For example, child id 57 must match "57", or the apply stops.
            if (patternComposition.ChildPattern.Id.ToString(CultureInfo.InvariantCulture) != subPatternComposition.ChildPatternId.Id)
            {
                throw new Exception(string.Format("PatternComposition entity is not valid."));
            }

            PatternToExport patternToExport = new PatternToExport { PatternEntity = patternComposition.ChildPattern, ParentComposition = patternComposition };
            patternsToExport.Add(patternToExport);

            foreach (PatternElementViewData patternElement in subPatternComposition.PatternElements.Items)
            {
                AddPatternElementToExport(session, commandContext, patternToExport, patternElement, isExtendByPattern);
            }

            foreach (SubPatternCompositionViewData subPattern in subPatternComposition.SubPatterns.Items)
            {
                CollectSubPatternsToExport(session, commandContext, subPattern, patternsToExport, isExtendByPattern);
            }
        }

        /// <summary>
        /// Sorts one dialog element into the pattern's context element, its placeholders or its
        /// boundary elements with a new parent and name.
        /// </summary>
        private static void AddPatternElementToExport(
            RiaSession session,
            IElement commandContext,
            PatternToExport patternToExport,
            PatternElementViewData patternElement,
            bool isExtendByPattern)
        {
            IElement patternElementToExport = GetEntity(session, patternElement.EntityId);
            if (patternElementToExport == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // In extend mode an element flagged as context becomes the pattern's context element.
            // If several are flagged, the last one processed replaces the earlier ones.
            if (isExtendByPattern == true &&
                patternElement.IsPatternContextElement == true)
            {
                patternToExport.PatternContextElement = patternElementToExport;
                if (patternElementToExport is ArtifactRelationship artifactRelationship)
                {
                    // A relationship context needs a relationship as the command context, since
                    // its ends supply the placeholder targets.
                    if (!(commandContext is ArtifactRelationship commandContextArtifactRelationship))
                    {
                        throw new Exception("Command context is invalid.");
                    }

                    // The pattern relationship's client and server ends are mapped as placeholders
                    // onto the matching ends of the command relationship, so the extension
                    // attaches at those ends.
                    AddPatternPlaceholder(artifactRelationship.ClientElement, commandContextArtifactRelationship.ClientElement, patternToExport);
                    AddPatternPlaceholder(artifactRelationship.ServerElement, commandContextArtifactRelationship.ServerElement, patternToExport);
                }

                // Context elements return here, so their NewTargetId is never looked up.
                return;
            }

            // A target id that no longer resolves is reported as a deleted parent rather than a
            // version conflict.
            IElement newParentEntity = GetEntity(session, patternElement.NewTargetId);
            if (newParentEntity == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.ParentEntityDeleted);
            }

            if (patternElement.IsPlaceholderElement)
            {
                AddPatternPlaceholder(patternElementToExport, newParentEntity, patternToExport);
            }
            else
            {
                patternToExport.PatternElements.Add(patternElementToExport, newParentEntity);
                // The new name is keyed by the element UUID and ends up in the boundary-to-name
                // map that the import uses for renaming.
                patternToExport.PatternElementToNameMap.Add(patternElementToExport.Uuid, patternElement.NewName);
            }
        }

        private static void AddPatternPlaceholder(IElement patternElementToExport, IElement newParentEntity, PatternToExport patternToExport)
        {
            patternToExport.PatternPlaceholders.Add(patternElementToExport, newParentEntity);
        }

        /// <summary>
        /// Loads an entity by id and returns it as an IElement, unwrapping a domain entity wrapper
        /// first. Null arguments throw; a missing entity or one that isn't an IElement yields null.
        /// </summary>
        private static IElement GetEntity(RiaSession session, EntityId contextEntityId)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (contextEntityId == null)
            {
                throw new ArgumentNullException(nameof(contextEntityId));
            }

            object entity = EntityService.QueryEntity(session, contextEntityId);
            if (entity == null)
            {
                return null;
            }

            AbstractDomainEntityWrapper contextAsEntityWrapper = entity as AbstractDomainEntityWrapper;
            return (contextAsEntityWrapper != null) ? contextAsEntityWrapper.GetInstance() as IElement : entity as IElement;
        }

        /// <summary>
        /// Writes the given entities to the XMI file as a partial export of the context, scoped to
        /// the top-most organization and marked as a pattern export.
        /// </summary>
        private static void ExportPatternEntities(
            RiaSession session,
            ApplyPatternInfo applyPatternInfo,
            IList<IElement> patternBoundaryEntities,
            string xmiFilePath)
        {
            // The flag is true only when the session holds revision data under that key; the
            // retrieved object itself is not used here.
            bool createRevision = session.TryGetExtendedSessionData<CreateRevisionExtendedSessionData>(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out CreateRevisionExtendedSessionData createRevisionSessionData);
            using (FileStream objectifXmiStream = new FileStream(xmiFilePath, FileMode.Create, FileAccess.Write, FileShare.None, FS_BUFFERSIZE))
            {
                EntitiesExportImport entityExport = new EntitiesExportImport();
                // Keys are the entity ids converted to Int64, mapped to their runtime types;
                // ToDictionary throws if two exported entities share an id.
                Dictionary<object, Type> typedChildren = patternBoundaryEntities.ToDictionary(childToExport => (object)Convert.ToInt64(childToExport.Id), childToExport => childToExport.GetType());

                // The export is anchored on the top-most organization, so the method fails with
                // the context's kind and name in the message when there is none.
                Organization topMostOrganization = applyPatternInfo.GetTopMostOrganization();
                if (topMostOrganization == null)
                {
                    string contextKindName = (applyPatternInfo.ExportContextKind == ExportContextKind.Project) ? "Project" : "Organization";
                    throw new Exception("Export couldn't be performed, because top most Organization of " + contextKindName + " '" + applyPatternInfo.ContextName + "' doesn't exist.");
                }

                XmiExportInfo xmiExportInfo = new XmiExportInfo(
                    applyPatternInfo.ContextId,
                    topMostOrganization.Id, applyPatternInfo.ExportContextKind,
                    typedChildren);

                // Project and organization contexts call different partial exports; the
                // organization export also gets the ids of that organization's child
                // organizations.
                switch (applyPatternInfo.ExportContextKind)
                {
                    case ExportContextKind.Project:
                        entityExport.ExportPartialProjectAsXmi(session, xmiExportInfo, objectifXmiStream, createRevision, -1L, ExportType.Pattern);
                        break;
                    case ExportContextKind.Organization:
                        entityExport.ExportPartialOrganizationAsXmi(session, xmiExportInfo, objectifXmiStream, createRevision, -1L, applyPatternInfo.Organization?.GetChildOrganizationIds(session.GetNHibernateSession()), ExportType.Pattern);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the XMI file back and creates a fresh copy of the pattern entities, renaming
        /// boundary elements through the pre-save callback, then validates and returns the
        /// saved-to-source map.
        /// </summary>
        private IDictionary<string, string> ImportCreatePatternEntities(
            RiaSession session,
            ApplyPatternInfo patternInfo,
            Guid patternUuid,
            IList<Guid> subPatternUuids,
            IDictionary<string, object> patternBoundaryToOwnerMap,
            IDictionary<string, string> patternBoundaryToNameMapping,
            IDictionary<string, PlaceholderTarget> patternPlaceholders,
            string xmiFilePath)
        {
            IDictionary<string, string> resultIds = new Dictionary<string, string>();
            using (FileStream objectifXmiStream = new FileStream(xmiFilePath, FileMode.Open, FileAccess.Read, FileShare.None, FS_BUFFERSIZE))
            {
                // Captured before the try, so the finally block always has a mode to put back,
                // even if initialisation throws.
                RiaSessionMode originalSessionMode = session.Mode;
                try
                {
                    EntitiesExportImport entitiesExportImport;
                    long topmostEntityId;
                    // Initialisation may change originalSessionMode through the ref argument, and
                    // that changed value is what later validation and the finally block use.
                    InitPatternExport(session, patternInfo, ref originalSessionMode, out entitiesExportImport, out topmostEntityId);

                    // The callback runs for each boundary entity before saving and hands its new
                    // name to ApplyPatternInfo.
                    entitiesExportImport.ApplyCreatingPattern(
                        objectifXmiStream,
                        topmostEntityId,
                        patternInfo.ContextId,
                        session,
                        patternUuid,
                        subPatternUuids,
                        patternBoundaryToOwnerMap,
                        patternBoundaryToNameMapping,
                        patternPlaceholders,
                        (entity, name) => BoundaryEntityPreSaveAction(patternInfo, entity, name),
                        false);

                    resultIds = ExecutePatternPostImportActionsAndGetSavedEntityIds(session, patternInfo, originalSessionMode, entitiesExportImport);
                }
                finally
                {
                    // Runs on success and on failure, removing the session data, setting the mode
                    // and closing the stream.
                    FinalizeApplyPattern(session, originalSessionMode, objectifXmiStream);
                }
            }

            // The delete runs after the using block has disposed the stream; with FileShare.None
            // the file cannot be removed while it is still open.
            File.Delete(xmiFilePath);
            return resultIds;
        }

        /// <summary>
        /// Same flow as the create import, but it also passes the context element UUIDs and the
        /// element being extended, so the imported pattern attaches to that element instead of
        /// standing alone.
        /// </summary>
        private IDictionary<string, string> ImportDockPatternEntities(
            RiaSession session,
            ApplyPatternInfo patternInfo,
            Guid patternUuid,
            IList<Guid> patternContextUuids,
            IList<Guid> subPatternUuids,
            IElement entityToExtend,
            IDictionary<string, object> patternBoundaryEntityToOwnerMap,
            IDictionary<string, string> patternBoundaryToNameMapping,
            IDictionary<string, PlaceholderTarget> patternPlaceholders,
            string xmiFilePath)
        {
            IDictionary<string, string> resultIds = new Dictionary<string, string>();
            using (FileStream objectifXmiStream = new FileStream(xmiFilePath, FileMode.Open, FileAccess.Read, FileShare.None, FS_BUFFERSIZE))
            {
                RiaSessionMode originalSessionMode = session.Mode;

                try
                {
                    EntitiesExportImport entitiesExportImport;
                    long topmostEntityId;
                    InitPatternExport(session, patternInfo, ref originalSessionMode, out entitiesExportImport, out topmostEntityId);

                    entitiesExportImport.ApplyDockingPattern(
                        objectifXmiStream,
                        topmostEntityId,
                        patternInfo.ContextId,
                        session,
                        patternUuid,
                        patternContextUuids,
                        subPatternUuids,
                        entityToExtend,
                        patternBoundaryEntityToOwnerMap,
                        patternBoundaryToNameMapping,
                        patternPlaceholders,
                        (entity, name) => BoundaryEntityPreSaveAction(patternInfo, entity, name));

                    resultIds = ExecutePatternPostImportActionsAndGetSavedEntityIds(session, patternInfo, originalSessionMode, entitiesExportImport);
                }
                finally
                {
                    FinalizeApplyPattern(session, originalSessionMode, objectifXmiStream);
                }
            }

            File.Delete(xmiFilePath);
            return resultIds;
        }

        /// <summary>
        /// Prepares an import: a fresh importer, the id of the top-most organization as the topmost
        /// entity, and the ApplyPatternInfo placed in session data so code running inside the
        /// import can reach it.
        /// </summary>
        private void InitPatternExport(
            RiaSession session,
            ApplyPatternInfo patternInfo,
            ref RiaSessionMode sessionMode,
            out EntitiesExportImport entitiesExportImport,
            out long topmostEntityId)
        {
            entitiesExportImport = new EntitiesExportImport();
            // Uses the same top-most organization lookup as ExportPatternEntities, which has
            // already thrown if there is none.
            topmostEntityId = patternInfo.GetTopMostOrganization().Id;
            session.SetExtendedSessionData(ApplyPatternExtendedSessionDataKey, patternInfo);

            // Session mode has to be READ_WRITE, because revision is in this session fault set to true
             sessionMode &= ~RiaSessionMode.READ_ONLY;
        }

        /// <summary>
        /// Applies the name replacements to every newly added element, validates the import, and
        /// returns the importer's map from saved entity ids to source UUIDs.
        /// </summary>
        private IDictionary<string, string> ExecutePatternPostImportActionsAndGetSavedEntityIds(
            RiaSession session,
            ApplyPatternInfo patternInfo,
            RiaSessionMode sessionMode,
            EntitiesExportImport entitiesExportImport)
        {
            UpdateNamesAndValidate(session, sessionMode, entitiesExportImport.ImportContext, (entity, name) => BoundaryEntityPreSaveAction(patternInfo, entity, name));
            return entitiesExportImport.ImportContext.SavedEntityToSourceEntityUuidMapping;
        }

        /// <summary>
        /// Must run after each import: it removes the session data stored by InitPatternExport,
        /// sets the session mode and closes the input stream.
        /// </summary>
        private void FinalizeApplyPattern(RiaSession session, RiaSessionMode originalSessionMode, FileStream inputStream)
        {
            session.RemoveExtendedSessionData(ApplyPatternExtendedSessionDataKey);
            session.Mode = originalSessionMode;
            inputStream.Close();
        }

        /// <summary>
        /// Reads the session's added, updated and deleted ids; only the added ones are used.
        /// </summary>
        private static void UpdateNamesAndValidate(RiaSession session, RiaSessionMode sessionMode, ImportContext importContext, Action<object, string> action)
        {
            IList<EntityId> addEntityIds = new List<EntityId>();
            IList<EntityId> updateEntityIds = new List<EntityId>();
            IList<EntityId> deleteEntityIds = new List<EntityId>();
            EntityService.GetModifiedEntityIds(session, addEntityIds, updateEntityIds, deleteEntityIds);

            // Keeps only added entities whose supertype is IElement. ToList takes a snapshot, so
            // renames made inside the loop cannot alter the list being iterated.
            foreach (EntityId id in addEntityIds.Where(id => id.EntitySuperTypeId == typeof(IElement).FullName).ToList())
            {
                IElement element = EntityService.QueryEntity<IElement>(session, id);
                if (element != null)
                {
                    // Passes each element's current name, so every newly added element gets the
                    // text placeholder replacement, not only the boundary elements that were
                    // renamed before saving.
                    action(element, element.Name);
                }
            }

            // The mode is set before validation, so EntityValidator runs with the mode prepared by
            // InitPatternExport.
            session.Mode = sessionMode;
            EntityValidator.Validate(session, importContext);
        }

        /// <summary>
        /// Delegates to ApplyPatternInfo with fixed extra arguments; it serves both as the import's
        /// pre-save callback and as the post-import rename step.
        /// </summary>
        private void BoundaryEntityPreSaveAction(ApplyPatternInfo patternInfo, object entity, string newName)
        {
            patternInfo.ReplaceEntityName(entity, newName, true, null);
        }

        /// <summary>
        /// True only when the element has an owning pattern and that pattern equals the given one;
        /// elements outside any pattern give false.
        /// </summary>
        private static bool IsInPattern(IElement targetToCheck, IElement parentPattern)
        {
            Pattern pattern = targetToCheck.GetOwningPattern();
            return pattern != null && parentPattern.Equals(pattern);
        }

        /// <summary>
        /// Adds to the boundary list the relationships and children that link a placeholder to
        /// other elements of the same pattern, so they are exported together.
        /// </summary>
        private static void CollectPlaceholderEntities(IElement placeholderEntity, IList<IElement> placeholderBoundaryEntities, IList<IElement> patternContextElements)
        {
            // Placeholders not owned directly by a Pattern add nothing.
            Pattern parentPattern = placeholderEntity.Owner as Pattern;
            if (parentPattern == null)
            {
                return;
            }

            // Takes dependencies where this placeholder is the server and the client lies in the
            // same pattern; relationships already in the context or boundary lists are not added
            // twice.
            IList<IDependsRelationship> clientRelationships = placeholderEntity.Clients.Where(rs => IsInPattern(rs.ClientElement, parentPattern)).ToList();
            foreach (IDependsRelationship clientRelationship in clientRelationships)
            {
                if (!patternContextElements.Contains(clientRelationship) &&
                    !placeholderBoundaryEntities.Contains(clientRelationship))
                {
                    placeholderBoundaryEntities.Add(clientRelationship);
                }
            }

            // The mirror case: dependencies where the placeholder is the client and the server
            // lies in the same pattern.
            IList<IDependsRelationship> serverRelationships = placeholderEntity.Servers.Where(rs => IsInPattern(rs.ServerElement, parentPattern)).ToList();
            foreach (IDependsRelationship serverRelationship in serverRelationships)
            {
                if (!patternContextElements.Contains(serverRelationship) &&
                    !placeholderBoundaryEntities.Contains(serverRelationship))
                {
                    placeholderBoundaryEntities.Add(serverRelationship);
                }
            }

            // Each type-specific collector returns at once unless the placeholder has its type, so
            // only the matching ones add anything.
            CollectClassPlaceholderEntities(parentPattern, placeholderEntity, placeholderBoundaryEntities);
            CollectUseCasePlaceholderEntities(parentPattern, placeholderEntity, placeholderBoundaryEntities);
            CollectActorPlaceholderEntities(parentPattern, placeholderEntity, placeholderBoundaryEntities);
            CollectActivityPlaceholderEntities(parentPattern, placeholderEntity, placeholderBoundaryEntities);
            CollectViewGroupPlaceholderEntities(parentPattern, placeholderEntity, placeholderBoundaryEntities);
        }

        /// <summary>
        /// For class placeholders, adds generalisations, aggregations and associations whose other
        /// class lies in the same pattern.
        /// </summary>
        private static void CollectClassPlaceholderEntities(Pattern pattern, IElement placeholderEntity, IList<IElement> placeholderBoundaryEntities)
        {
            IClass placeholderClass = placeholderEntity as IClass;
            if (placeholderClass == null)
            {
                return;
            }

            // These lists are added with a duplicate check, so a relationship already collected
            // is not added again.
            IList<IGeneralisation> supertypeGeneralisation = placeholderClass.SuperTypes.Where(gr => IsInPattern(gr.SuperClass, pattern)).ToList();
            foreach (IGeneralisation generalisation in supertypeGeneralisation)
            {
                if (!placeholderBoundaryEntities.Contains(generalisation))
                {
                    placeholderBoundaryEntities.Add(generalisation);
                }
            }

            // Aggregations are kept when their part lies in the pattern.
            IList<IAggregation> classParts = placeholderClass.Parts.Where(aggr => IsInPattern(aggr.Part, pattern)).ToList();
            foreach (IAggregation classPart in classParts)
            {
                if (!placeholderBoundaryEntities.Contains(classPart))
                {
                    placeholderBoundaryEntities.Add(classPart);
                }
            }

            // Associations are kept when their second class lies in the pattern.
            IList<IAssociation> classAssociations = placeholderClass.SecondClasses.Where(asso => IsInPattern(asso.SecondClass, pattern)).ToList();
            foreach (IAssociation classAssociation in classAssociations)
            {
                if (!placeholderBoundaryEntities.Contains(classAssociation))
                {
                    placeholderBoundaryEntities.Add(classAssociation);
                }
            }
        }

        /// <summary>
        /// For actor placeholders, adds communication links to use cases and actor generalisations
        /// that stay inside the pattern.
        /// </summary>
        private static void CollectActorPlaceholderEntities(Pattern pattern, IElement placeholderEntity, IList<IElement> placeholderBoundaryEntities)
        {
            IActor placeholderActor = placeholderEntity as IActor;
            if (placeholderActor == null)
            {
                return;
            }

            IList<ICommunicatesRelationship> communicatesRelationships = placeholderActor.CommunicatesRelationships.Where(cr => IsInPattern(cr.UseCase, pattern)).ToList();
            foreach (ICommunicatesRelationship communicatesRelationship in communicatesRelationships)
            {
                if (!placeholderBoundaryEntities.Contains(communicatesRelationship))
                {
                    placeholderBoundaryEntities.Add(communicatesRelationship);
                }
            }

            // Generalisations are kept when the generalised actor lies in the pattern.
            IList<IActorGeneralization> actorGeneralisations = placeholderActor.Generalizations.Where(gr => IsInPattern(gr.GeneralizedActor, pattern)).ToList();
            foreach (IActorGeneralization actorGeneralisation in actorGeneralisations)
            {
                if (!placeholderBoundaryEntities.Contains(actorGeneralisation))
                {
                    placeholderBoundaryEntities.Add(actorGeneralisation);
                }
            }
        }

        /// <summary>
        /// For use case placeholders, adds extend, generalisation and include relationships whose
        /// other use case lies in the same pattern.
        /// </summary>
        private static void CollectUseCasePlaceholderEntities(Pattern pattern, IElement placeholderEntity, IList<IElement> placeholderBoundaryEntities)
        {
            IUseCase placeholderUseCase = placeholderEntity as IUseCase;
            if (placeholderUseCase == null)
            {
                return;
            }

            IList<IExtendsRelationship> extendedRelationships = placeholderUseCase.ExtendedRelationships.Where(er => IsInPattern(er.ExtendedUseCase, pattern)).ToList();
            foreach (IExtendsRelationship extendedRelationship in extendedRelationships)
            {
                if (!placeholderBoundaryEntities.Contains(extendedRelationship))
                {
                    placeholderBoundaryEntities.Add(extendedRelationship);
                }
            }

            // Use case generalisations are kept when the generalised use case lies in the pattern.
            IList<IUseCaseGeneralization> useCaseGeneralisations = placeholderUseCase.Generalizations.Where(gr => IsInPattern(gr.GeneralizedUseCase, pattern)).ToList();
            foreach (IUseCaseGeneralization useCaseGeneralisation in useCaseGeneralisations)
            {
                if (!placeholderBoundaryEntities.Contains(useCaseGeneralisation))
                {
                    placeholderBoundaryEntities.Add(useCaseGeneralisation);
                }
            }

            // Include relationships are kept when the included use case lies in the pattern.
            IList<IUsesRelationship> includedRelationships = placeholderUseCase.IncludedRelationships.Where(ir => IsInPattern(ir.IncludedUseCase, pattern)).ToList();
            foreach (IUsesRelationship includedRelationship in includedRelationships)
            {
                if (!placeholderBoundaryEntities.Contains(includedRelationship))
                {
                    placeholderBoundaryEntities.Add(includedRelationship);
                }
            }
        }

        /// <summary>
        /// For activity placeholders, adds the control flows that connect this activity to other
        /// activities of the same pattern.
        /// </summary>
        private static void CollectActivityPlaceholderEntities(Pattern pattern, IElement placeholderEntity, IList<IElement> placeholderBoundaryEntities)
        {
            Activity placeholderActivity = placeholderEntity as Activity;
            if (placeholderActivity == null)
            {
                return;
            }

            // Incoming flows are kept when their source activity lies in the pattern.
            IList<ControlFlow> inputControlFlowsRelationships = placeholderActivity.InputControlFlows.Where(icf => IsInPattern(icf.SourceActivity, pattern)).ToList();
            foreach (ControlFlow inputControlFlow in inputControlFlowsRelationships)
            {
                if (!placeholderBoundaryEntities.Contains(inputControlFlow))
                {
                    placeholderBoundaryEntities.Add(inputControlFlow);
                }
            }

            // Outgoing flows are kept when their target activity lies in the pattern.
            IList<ControlFlow> outputControlFlowsRelationships = placeholderActivity.OutputControlFlows.Where(icf => IsInPattern(icf.TargetActivity, pattern)).ToList();
            foreach (ControlFlow outputControlFlow in outputControlFlowsRelationships)
            {
                if (!placeholderBoundaryEntities.Contains(outputControlFlow))
                {
                    placeholderBoundaryEntities.Add(outputControlFlow);
                }
            }
        }

        /// <summary>
        /// For view group placeholders, adds owned items whose subtype is in the static list, plus
        /// the group's child view groups.
        /// </summary>
        private static void CollectViewGroupPlaceholderEntities(Pattern pattern, IElement placeholderEntity, IList<IElement> placeholderBoundaryEntities)
        {
            ViewGroup placeholderViewGroup = placeholderEntity as ViewGroup;
            if (placeholderViewGroup == null)
            {
                return;
            }

            // Only owned domain elements whose SubtypeName exactly matches one of the listed full
            // type names are included.
            foreach (IDomainElement domainElement in placeholderViewGroup.OwnedElements.OfType<IDomainElement>().Where(de => ViewGroupPlaceholderChildren.Contains(de.SubtypeName)))
            {
                if (!placeholderBoundaryEntities.Contains(domainElement))
                {
                    placeholderBoundaryEntities.Add(domainElement);
                }
            }

            // The same subtype filter is applied to owned domain dependencies.
            foreach (IDomainDependency domainDependency in placeholderViewGroup.OwnedElements.OfType<IDomainDependency>().Where(dd => ViewGroupPlaceholderChildren.Contains(dd.SubtypeName)))
            {
                if (!placeholderBoundaryEntities.Contains(domainDependency))
                {
                    placeholderBoundaryEntities.Add(domainDependency);
                }
            }

            // Only the direct ChildViewGroups collection is walked; this method does not recurse
            // into deeper groups.
            foreach (ViewGroup childViewGroup in placeholderViewGroup.ChildViewGroups)
            {
                if (!placeholderBoundaryEntities.Contains(childViewGroup))
                {
                    placeholderBoundaryEntities.Add(childViewGroup);
                }
            }
        }

        /// <summary>
        /// Writes the opening info line for a step, for example "Execute pattern - exporting
        /// pattern...".
        /// </summary>
        private static void LogStepStart(string step)
        {
            _logger.InfoFormat("Execute pattern - {0}...", step);
        }

        /// <summary>
        /// Writes the closing line for the same step text, so each phase shows up in the log as a
        /// start/finished pair.
        /// </summary>
        private static void LogStepEnd(string step)
        {
            _logger.InfoFormat("Execute pattern - {0} finished", step);
        }

        /// <summary>
        /// Maps the dialog's IsCreatePattern and IsExtendPattern flags to a kind: both set gives
        /// RefinementAndExtention, only extend gives Extension, and only create or neither gives
        /// Refinement.
        /// </summary>
        private PatternKind GetPatternExecutionKind(PatternSettingDialogData patternDialog)
        {
            if (patternDialog.IsCreatePattern && patternDialog.IsExtendPattern)
            {
                return PatternKind.RefinementAndExtention;
            }

            return (patternDialog.IsExtendPattern) ? PatternKind.Extension : PatternKind.Refinement;
        }
    }
}
