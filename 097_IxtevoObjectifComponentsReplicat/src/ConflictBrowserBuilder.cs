/*
 * Turns the flat list of import conflicts into the tree of a conflict browser, and writes import
 * marks back onto the conflicts. QueryEntityConflictDatas makes one view data per unresolved
 * conflict. It then climbs the conflict's comma-separated hierarchical id, adding ChildChanged
 * entries for each owner. All entries go into one dictionary keyed by hierarchical id; its lists
 * hold several entries when root-variant copies share an id. GetConflictBrowser hangs these
 * entries under the organization or project root with rights flags, then internal delete
 * conflicts, depending deletes and references are filled in. UpdateConflicts and
 * UpdateConflictsForFullImport later set OverrideTarget on the ConflictInformation objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Reflection;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers;
using ImportType = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportType;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
    /// <summary>
    /// Creates the conflict information tree.
    /// </summary>
    internal class ConflictBrowserBuilder
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ConflictBrowserBuilder));
        private static readonly string UniqueIdEntityName = "Unique Identifier";
        private static readonly string UniqueIdSettingsEntityName = "Unique Identifier Settings";
        /// <summary>
        /// Full name of IStereoType. View data stores its type as a name string in EntityType, so
        /// IsRootStereoType compares against this string rather than against a Type.
        /// </summary>
        private static readonly string stereoTypeType = typeof(IStereoType).FullName;

        /// <summary>
        /// Fills conflictBrowser and returns true once some conflict's owner chain reaches context
        /// depth. Otherwise, for example with an empty or fully auto-resolved list, it returns
        /// false and conflictBrowser stays null. Every later step shares the dictionary built in
        /// the loop. The resolvable-delete pass must run before the reference pass, because it
        /// marks view data invalid and the reference pass skips invalid entries.
        /// </summary>
        internal static bool QueryEntityConflictDatas(
            RiaSession session,
            IEnumerable<ConflictInformation> conflictInfos,
            ImportContext context,
            out ConflictBrowserViewData conflictBrowser)
        {
            _logger.Info("QueryEntityConflictDatas: started");
            
            conflictBrowser = null;
            var conflictEntities = new Dictionary<string, IList<ConflictEntityViewData>>();
            // True when the import has root variants. In that case the same hierarchical id can
            // appear in several variant copies, which are told apart by xmi ids rather than by
            // hierarchical id alone.
            bool hasRootVariants = context.RootVariantsHierarchicalKeys.Any();

            // Each owner walk that reaches context depth overwrites this value, so the last such
            // walk decides the context id. It stays null when no walk gets there.
            string contextId = null;

            // Automatically resolved conflicts get neither an entry of their own nor owner entries
            // here.
            foreach (ConflictInformation conflictInfo in conflictInfos.Where(ci => !ci.IsAutomaticallyResolved))
            {
                // Conflicts on the three domain or diagram property wrapper types get no entry of
                // their own. Instead, this flag asks the first owner handled below to be shown as
                // an Attribute change.
                var setWrapperProperty = IsDomainPropertyConflict(conflictInfo.EntityType);
                if (!setWrapperProperty)
                {
                    QueryConflictViewData(context, conflictInfo, session, conflictEntities, hasRootVariants);
                }

                // Owner id and owner type id are cut back in lockstep, one segment per step. For
                // "5,12,30," the walk visits "5,12," and then "5,", where the context check
                // normally stops it.
                string ownerHierarchicalId = GetHierarchicalOwnerId(conflictInfo.HierarchicalEntityId);
                string ownerHierarchicalTypeId = GetHierarchicalOwnerId(conflictInfo.HierarchicalEntityTypeId);
                EntityIdentifier parentIdentifier = conflictInfo.ParentIdentifier;
                while (ownerHierarchicalId != string.Empty)
                {
                    // The id is the last non-empty segment, for example "12" for "5,12,".
                    // Convert.ToInt64 further down expects these segments to be numeric.
                    string ownerId = GetIdFromHierarchicalId(ownerHierarchicalId);
                    //if parent is a profile or a stereotype the type id points to profile id
                    Type ownerType = GetTypeFromEntityTypeId(GetIdFromHierarchicalId(ownerHierarchicalTypeId));

                    // An id with at most one comma is the organization or project itself: "5," has
                    // one comma and counts as context, while "5,12," has two and does not.
                    var ownerIsContext = ownerHierarchicalId.Count(c => c == ',') <= 1;
                    var isStereotypeOwner = ownerType == typeof(IStereoType);

                    // A stereotype at context depth does not end the walk. It gets its own entry
                    // like any other owner, and the walk goes on upward.
                    if (ownerIsContext && !isStereotypeOwner)
                    {
                        contextId = ownerId;
                        break;
                    }

                    // First time this owner id is seen: the owner is loaded and a placeholder
                    // entry is added for it.
                    if (!conflictEntities.TryGetValue(ownerHierarchicalId, out IList<ConflictEntityViewData> ownerConflictDatas))
                    {
                        object ownerEntity = ConflictEntityHelper.LoadEntity(session, ownerType, Convert.ToInt64(ownerId));
                        // Passing null conflict information makes CopyConflictInfo mark the entry
                        // ChildChanged, meaning only something below it conflicts.
                        ConflictEntityViewData ownerConflictDataViewData = GetConflictData(session, ownerEntity, ownerHierarchicalId, null);

                        // Inside a root variant the owner takes the xmi id of the matching parent
                        // identifier, so copies of the same entity in different variants can later
                        // be matched by xmi path.
                        if (context.RootVariantsHierarchicalKeys.Any(vr => ownerHierarchicalId.StartsWith(vr)))
                        {
                            SetConflictViewDataXmiIds(parentIdentifier, ownerConflictDataViewData);
                        }

                        SetWrapperPropertyConflict(setWrapperProperty, ownerType, ownerConflictDataViewData);
                        // The wrapper property marks only the nearest owner. Clearing the flag
                        // keeps every higher owner as ChildChanged.
                        setWrapperProperty = false;

                        conflictEntities.Add(
                            ownerHierarchicalId,
                            new List<ConflictEntityViewData>() { ownerConflictDataViewData });

                        // The parent identifier climbs one level per step, so it keeps pointing at
                        // the identifier of the current owner.
                        parentIdentifier = parentIdentifier?.Parent;
                    }
                    else
                    {
                        // The owner is already known and does not lie strictly below a root
                        // variant key; the variant root itself counts as outside. One entry per
                        // hierarchical id is enough here, so the existing one is reused.
                        if (!hasRootVariants || !context.RootVariantsHierarchicalKeys
                            .Any(vr => ownerHierarchicalId.StartsWith(vr) && ownerHierarchicalId != vr))
                        {
                            var ownerConflictData = ownerConflictDatas.FirstOrDefault(cd => cd.HierarchicalEntityId == ownerHierarchicalId);
                            // Only a ChildChanged placeholder is turned into an Attribute change.
                            // An owner that has a conflict of its own keeps its kind.
                            if (ownerConflictData != null
                                && ownerConflictData.ConflictKind == ConflictKind.ChildChanged
                                && setWrapperProperty)
                            {
                                SetWrapperPropertyConflict(setWrapperProperty, ownerType, ownerConflictData);
                            }

                            setWrapperProperty = false;
                            
                            // The walk keeps climbing past known owners so that contextId is still
                            // reached. It advances by hand here because continue skips the advance
                            // at the end of the loop.
                            ownerHierarchicalId = GetHierarchicalOwnerId(ownerHierarchicalId);
                            ownerHierarchicalTypeId = GetHierarchicalOwnerId(ownerHierarchicalTypeId);

                            parentIdentifier = parentIdentifier?.Parent;
                            continue;
                        }

                        // Below a root variant an existing list may hold copies from other
                        // variants. An existing entry is therefore reused only when its xmi id
                        // equals the stripped xmi id of the current parent identifier.
                        if (parentIdentifier != null)
                        {
                            string xmiNumber = GetIdFromXmiId(parentIdentifier.XmiId);
                            if (ownerConflictDatas.Any(cd => cd.XmiId == xmiNumber))
                            {
                                // The entry must match both that xmi id and this hierarchical id
                                // before it can take the wrapper-property change.
                                var ownerConflictData = ownerConflictDatas.FirstOrDefault(cd => cd.XmiId == xmiNumber && cd.HierarchicalEntityId == ownerHierarchicalId);
                                if (ownerConflictData != null
                                    && ownerConflictData.ConflictKind == ConflictKind.ChildChanged
                                    && setWrapperProperty)
                                {
                                    SetWrapperPropertyConflict(setWrapperProperty, ownerType, ownerConflictData);
                                }

                                setWrapperProperty = false;

                                ownerHierarchicalId = GetHierarchicalOwnerId(ownerHierarchicalId);
                                ownerHierarchicalTypeId = GetHierarchicalOwnerId(ownerHierarchicalTypeId);

                                parentIdentifier = parentIdentifier.Parent;
                                continue;
                            }
                        }

                        // No copy of this owner exists yet for the current variant. A further
                        // entry is appended to the same list, so one hierarchical id then holds
                        // one entry per variant copy.
                        object owner = ConflictEntityHelper.LoadEntity(session, ownerType, Convert.ToInt64(ownerId));
                        ConflictEntityViewData ownerConflictViewData = GetConflictData(session, owner, ownerHierarchicalId, null);

                        if (context.RootVariantsHierarchicalKeys.Any(vr => ownerHierarchicalId.StartsWith(vr)))
                        {
                            SetConflictViewDataXmiIds(parentIdentifier, ownerConflictViewData);
                        }

                        SetWrapperPropertyConflict(setWrapperProperty, ownerType, ownerConflictViewData);
                        setWrapperProperty = false;

                        ownerConflictDatas.Add(ownerConflictViewData);

                        parentIdentifier = parentIdentifier?.Parent;
                    }

                    // Normal step upward after a new owner entry has been created.
                    ownerHierarchicalId = GetHierarchicalOwnerId(ownerHierarchicalId);
                    ownerHierarchicalTypeId = GetHierarchicalOwnerId(ownerHierarchicalTypeId);
                }
            }

            if (contextId == null)
            {
                _logger.Info("QueryEntityConflictDatas: finished.");
                return false;
            }

            _logger.Info("QueryEntityConflictDatas: creating conflict browser.");
            // contextId is the bare id, for example "5". The overloads append a comma so it
            // matches the owner ids of top-level entries.
            conflictBrowser = GetConflictBrowser(session, context, conflictEntities, hasRootVariants, contextId);
            _logger.Info("QueryEntityConflictDatas: creating conflict browser... finished.");

            _logger.Info("QueryEntityConflictDatas: calculating resolvable conflicts.");
            // conflictInfos is passed unfiltered, and each pass applies its own filter.
            InitializeResolvableInternalConflicts(conflictInfos, conflictEntities);
            _logger.Info("QueryEntityConflictDatas: calculating resolvable conflicts... finished.");

            _logger.Info("QueryEntityConflictDatas: calculating reference conflicts.");
            InitializeReferenceConflicts(context, conflictInfos, conflictEntities);
            _logger.Info("QueryEntityConflictDatas: calculating reference conflicts... finished.");

            _logger.Info("QueryEntityConflictDatas: finished.");
            return true;
        }

        /// <summary>
        /// True for a stereotype entry whose owner id has at most one comma, such as owner "" or
        /// "5,", so the entry belongs at the top of the tree. All other entries give false.
        /// </summary>
        private static bool IsRootStereoType(ConflictEntityViewData conflictEntityViewData)
        {
            if (conflictEntityViewData.EntityType == stereoTypeType)
            {
                return conflictEntityViewData.HierarchicalOwnerEntityId.Count(c => c == ',') <= 1;
            }

            return false;
        }

        /// <summary>
        /// Chooses the root: the session's organization for merges into an organization, otherwise
        /// the session's project.
        /// </summary>
        private static ConflictBrowserViewData GetConflictBrowser(
            RiaSession riaSession,
            ImportContext context,
            Dictionary<string, IList<ConflictEntityViewData>> conflictEntities,
            bool hasRootVariants,
            string contextId)
        {
            if (context.IsMergeInOrganization())
            {
                return GetConflictBrowser(riaSession, context, conflictEntities, hasRootVariants, contextId, riaSession.GetOrganization());
            }
            else
            {
                return GetConflictBrowser(riaSession, context, conflictEntities, hasRootVariants, contextId, riaSession.GetProject());
            }
        }

        /// <summary>
        /// Organization root, for which no rights check is ever requested. The context id plus a
        /// comma, for example "5,", is the owner id that top-level entries carry.
        /// </summary>
        private static ConflictBrowserViewData GetConflictBrowser(
            RiaSession riaSession,
            ImportContext context,
            Dictionary<string, IList<ConflictEntityViewData>> conflictEntities,
            bool hasRootVariants,
            string organizationId,
            Organization organization)
        {
            var conflictBrowser = new ConflictBrowserViewData
            {
                EntityId = EntityService.GetEntityId(riaSession, organization),
                ConflictEntities = new ViewDataCollection<ConflictEntityViewData>()
            };

            var rootConflictEntityViewDatas = conflictBrowser.ConflictEntities;

            InitConflictEntities(
                riaSession,
                context,
                conflictBrowser.EntityId,
                rootConflictEntityViewDatas,
                conflictEntities,
                organizationId + ",",
                hasRootVariants,
                false);

            return conflictBrowser;
        }

        /// <summary>
        /// Project root. The tree is built the same way as for an organization, but rights may need
        /// checking.
        /// </summary>
        private static ConflictBrowserViewData GetConflictBrowser(
            RiaSession riaSession,
            ImportContext context,
            Dictionary<string, IList<ConflictEntityViewData>> conflictEntities,
            bool hasRootVariants,
            string projectId,
            Project project)
        {
            bool requiresRightsCheck = false;

            // && binds tighter than ||. The check therefore applies to a new version of a variant
            // in the project, or to any transaction-scope import. Even then, CanIgnoreRightsCheck
            // can switch it off.
            if (context.Configuration.IsVariantInProject
                && context.Configuration.ImportType == ImportType.CreateNewVersion
                || context.Configuration.ImportType == ImportType.CreateTransactionScope)
            {
                requiresRightsCheck = !CanIgnoreRightsCheck(riaSession, project);
            }

            var conflictBrowser = new ConflictBrowserViewData
            {
                EntityId = EntityService.GetEntityId(riaSession, project),
                ConflictEntities = new ViewDataCollection<ConflictEntityViewData>()
            };

            var rootConflictEntityViewDatas = conflictBrowser.ConflictEntities;

            InitConflictEntities(
                riaSession,
                context,
                conflictBrowser.EntityId,
                rootConflictEntityViewDatas,
                conflictEntities,
                projectId + ",",
                hasRootVariants,
                requiresRightsCheck);

            return conflictBrowser;
        }

        /// <summary>
        /// Builds the first level of the tree. Elements go straight under the root, stereotypes go
        /// under one synthetic "Stereotypes" node, and each selected entry then gets its subtree
        /// through GetSubConflictEntities.
        /// </summary>
        private static void InitConflictEntities(
            RiaSession session,
            ImportContext context,
            EntityId contextEntityId,
            ViewDataCollection<ConflictEntityViewData> rootConflictEntityViewDatas,
            Dictionary<string, IList<ConflictEntityViewData>> conflictEntities,
            string contextHid,
            bool hasRootVariants,
            bool requiresRightsCheck)
        {
            // Synthetic grouping node with no entity, so it has no Identifier or EntityType.
            // Because it has no conflict information, it is ChildChanged.
            var stereoTypeConflictEntity = CreateConflictData(session, null, "Stereotypes", string.Empty, "Stereotypes", string.Empty, null, false, string.Empty);

            // Takes every list that holds a direct child of the context or a root stereotype, and
            // flattens it. All entries of such a list are taken, including other variant copies
            // with the same hierarchical id.
            foreach (ConflictEntityViewData contextConflictDataEntity in conflictEntities
                .Where(kvp => kvp.Value.Any(c => c.HierarchicalOwnerEntityId == contextHid) || kvp.Value.Any(IsRootStereoType))
                .SelectMany(tlv => tlv.Value))
            {
                // Copied for each entry, so that clearing it for a stereotype does not switch off
                // checks for later entries.
                bool needRightsCheck = requiresRightsCheck;
                var entityType = GetTypeFromEntityTypeId(contextConflictDataEntity.EntityType);
                if (ConflictEntityHelper.IsTypeOrSubTypeOf(entityType, typeof(IElement)))
                {
                    ConflictEntityViewData rootElement = contextConflictDataEntity;

                    if (rootElement.Name == "<global>")
                    {
                        rootElement.Name = "Packages";
                    }

                    // Marks the entry as top level with a parent that is not being created. The
                    // context's element access kind is what it inherits whenever it takes a parent
                    // value.
                    UpdateContextEntityRights(rootElement, requiresRightsCheck, true, false, contextEntityId.ElementAccessKind);
                    rootConflictEntityViewDatas.Add(rootElement);

                }
                else if (ConflictEntityHelper.IsTypeOrSubTypeOf(entityType, typeof(IStereoType)))
                {
                    needRightsCheck = false;
                    stereoTypeConflictEntity.SubConflictEntities.Add(contextConflictDataEntity);
                }

                // Entries that are neither elements nor stereotypes are not added to the root, yet
                // their children are still attached to them here.
                GetSubConflictEntities(session, contextConflictDataEntity, conflictEntities, context, hasRootVariants, needRightsCheck);
            }

            // The synthetic node is shown only when at least one stereotype was put under it.
            if (stereoTypeConflictEntity.SubConflictEntities.Items.Count > 0)
            {
                rootConflictEntityViewDatas.Add(stereoTypeConflictEntity);
            }
        }

        /// <summary>
        /// True when the check can be skipped: either the database user is admin in the project, or
        /// the project is of kind Project and the session has no project user.
        /// </summary>
        private static bool CanIgnoreRightsCheck(RiaSession session, Project project)
        {
            var currentDatabaseUser = session.GetDatabaseUser();
            if (currentDatabaseUser.IsAdminInContext(project))
            {
                return true;
            }

            var contextUser = session.GetProjectUserOrDefault();
            // SingleUser folders does not contain ProjectUser object
            return project.ProjectKind == ProjectKind.Project && contextUser == null;
        }

        /// <summary>
        /// Sets the entry's effective access kind and, when checks are on, whether it is disabled
        /// for lack of rights. Callers run this before descending, because the children inherit
        /// ExistingOrCalculatedAccessKind from this entry.
        /// </summary>
        private static void UpdateContextEntityRights(
            ConflictEntityViewData contextConflictEntity,
            bool requiresAccessCheck,
            bool isTopLevelEntity,
            bool isParentCreated,
            AccessKind parentEntityAccessKind)
        {
            var instanceType = GetTypeFromEntityTypeId(contextConflictEntity.EntityType);
            bool isElement = ConflictEntityHelper.IsTypeOrSubTypeOf(instanceType, typeof(IElement));

            // For non-element entities view data is filled with root elements access kind
            if (!isElement)
            {
                contextConflictEntity.ExistingOrCalculatedAccessKind = parentEntityAccessKind;
            }
            else if (contextConflictEntity.Identifier == null)
            {
                // For new elements identifier is null
                contextConflictEntity.ExistingOrCalculatedAccessKind = parentEntityAccessKind;
            }
            else
            {
                // For existing elements use what we get from import context
                contextConflictEntity.ExistingOrCalculatedAccessKind = contextConflictEntity.Identifier.ElementAccessKind;
            }
            // Without checks only the effective kind is set, and IsDisabledWithInsufficientRights
            // keeps its earlier value.
            if (!requiresAccessCheck)
            {
                return;
            }

            /*
             In some cases we need special access kind to import conflict to target.
             For element entities we require to have read access also in case of:
                1. Parent is deleted -> in target we don't have privilege to delete parent so we need read access.
                2. Parent is created in target and child isn't the root of the new element in subtree -> target is read-only
            */

            // If declared access kind for parent is None, we need also set None as target can get write access.
            if (parentEntityAccessKind == AccessKind.None)
            {
                contextConflictEntity.ExistingOrCalculatedAccessKind = parentEntityAccessKind;
            }

            AccessKind requiredAccessKind;
            // Only deletes, creates and attribute changes need a particular right. ChildChanged
            // and any other kind leave the disabled flag as it is.
            switch (contextConflictEntity.ConflictKind)
            {
                case ConflictKind.DeletedInSource:
                    requiredAccessKind = GetSpecialRequiredAccessKindForDeleteOrCreate(ConflictKind.DeletedInSource, instanceType, isElement, isTopLevelEntity, isParentCreated);
                    break;
                case ConflictKind.DeletedInTarget:
                    requiredAccessKind = GetSpecialRequiredAccessKindForDeleteOrCreate(ConflictKind.DeletedInTarget, instanceType, isElement, isTopLevelEntity, isParentCreated);
                    break;
                case ConflictKind.Attribute:
                    requiredAccessKind = AccessKind.Write;
                    break;
                default:
                    return;
            }

            // The entry is disabled when its effective kind is not 0 and shares no flag bit with
            // the required kind. An effective kind of 0 therefore leaves the entry enabled.
            contextConflictEntity.IsDisabledWithInsufficientRights = (contextConflictEntity.ExistingOrCalculatedAccessKind != 0) && ((requiredAccessKind & contextConflictEntity.ExistingOrCalculatedAccessKind) == 0);
        }

        /// <summary>
        /// Maps a delete or create conflict to the right it needs. Any other kind throws
        /// ArgumentException.
        /// </summary>
        private static AccessKind GetSpecialRequiredAccessKindForDeleteOrCreate(ConflictKind conflictKind, Type entityType, bool isElement, bool isTopLevelEntity, bool isParentCreated)
        {
            if (conflictKind != ConflictKind.DeletedInSource && conflictKind != ConflictKind.DeletedInTarget)
            {
                throw new ArgumentException("Only delete or create conflicts are accepted.");
            }

            // For a top-level entry, or one whose parent is not being created, relationship
            // elements and properties, positions and ranks need only Write. For example, an
            // association deleted in source under an existing parent needs Write, but under a
            // parent that is being created it needs Delete.
            if (isTopLevelEntity || !isParentCreated)
            {
                if (isElement)
                {
                    if (IsRelationship(entityType))
                    {
                        return AccessKind.Write;
                    }
                }
                else if (typeof(IProperty).IsAssignableFrom(entityType) || typeof(ElementPosition).IsAssignableFrom(entityType) || typeof(ElementRank).IsAssignableFrom(entityType))
                {
                    return AccessKind.Write;
                }
            }

            // DeletedInSource needs Delete and DeletedInTarget needs Create.
            return conflictKind == ConflictKind.DeletedInSource ? AccessKind.Delete : AccessKind.Create;
        }

        /// <summary>
        /// Runs after all children were handled, so a parent becomes disabled only when every child
        /// is disabled. It never clears a flag that is already set, and it leaves childless entries
        /// and unchecked trees alone.
        /// </summary>
        private static void UpdateContextIsDisabledWithInsufficientRightsFlag(ConflictEntityViewData contextConflictEntity, bool requiresAccessCheck)
        {
            if (!requiresAccessCheck)
            {
                return;
            }

            if (contextConflictEntity.IsDisabledWithInsufficientRights)
            {
                return;
            }

            if (!contextConflictEntity.SubConflictEntities.Items.Any())
            {
                return;
            }

            contextConflictEntity.IsDisabledWithInsufficientRights = contextConflictEntity.SubConflictEntities.Items.All(i => i.IsDisabledWithInsufficientRights);
        }

        /// <summary>
        /// Fills ReferencedEntities. For each entity that references others by xmi id, it records
        /// the referenced entries whose conflicts are DeletedInTarget. Source-side deletes, and
        /// entries marked invalid by the resolvable-delete pass, take no part.
        /// </summary>
        private static void InitializeReferenceConflicts(
            ImportContext context,
            IEnumerable<ConflictInformation> conflictInfos,
            Dictionary<string, IList<ConflictEntityViewData>> allConflictEntities)
        {
            bool ConflictEntityFilterPredicate(ConflictEntityViewData ci) => ci.ConflictKind != ConflictKind.DeletedInSource && !ci.IsInvalid;
            bool ConflictInformationFilterPredicate(ConflictInformation dc) => dc.ConflictKind != XmiImportConflictKind.DeletedInSource;

            var conflicts = GetConflictInformation(conflictInfos, ConflictInformationFilterPredicate);
            var conflictEntities = GetConflicts(allConflictEntities, ConflictEntityFilterPredicate);
            // Entries of any multi-variant kind are left out, so only entries with
            // MultiVariantKind None can be linked; variantSingleConflicts holds exactly these.
            var multiVariantConflicts = GetMultiVariantConflicts(conflictEntities);
            var variantSingleConflicts = conflictEntities.Except(multiVariantConflicts).ToList();
            var dependencyRelationships = new Dictionary<ConflictEntityViewData, IList<ConflictEntityViewData>>();

            foreach (var xmiIdDependency in context.XmiIdToReferencedEntityXmiIds)
            {
                // The dependant may have any conflict kind the filters let through, which excludes
                // only DeletedInSource.
                var dependant = GetConflictEntityViewData(conflicts, xmiIdDependency.Key, variantSingleConflicts, false);
                if (dependant == null)
                {
                    continue;
                }

                foreach (var dependencyXmiId in xmiIdDependency.Value)
                {
                    // A referenced entity is recorded only when its conflict is DeletedInTarget.
                    var dependency = GetConflictEntityViewData(conflicts, dependencyXmiId, variantSingleConflicts, true);
                    if (dependency == null)
                    {
                        continue;
                    }

                    // A per-dependant list keeps each referenced entry once, even when the xmi map
                    // lists it twice.
                    if (!dependencyRelationships.TryGetValue(dependant, out var referencedEntities))
                    {
                        referencedEntities = new List<ConflictEntityViewData>();
                        dependencyRelationships.Add(dependant, referencedEntities);
                    }

                    if (!referencedEntities.Contains(dependency))
                    {
                        referencedEntities.Add(dependency);
                        dependant.ReferencedEntities.Items.Add(
                            new ReferencedEntityViewData
                            {
                                ConflictUuid = dependency.ConflictInfoUuid,
                                HierarchicalEntityId = dependency.HierarchicalEntityId,
                            });
                    }
                }
            }
        }

        /// <summary>
        /// Goes from xmi id to conflict information, then to the first candidate entry with that
        /// hierarchical id. Returns null when either step finds nothing, or, with
        /// processOnlyDeletedInTarget, when the conflict is not DeletedInTarget.
        /// </summary>
        private static ConflictEntityViewData GetConflictEntityViewData(
            IList<ConflictInformation> conflictInfos,
            string conflictXmiId,
            IList<ConflictEntityViewData> availableConflicts,
            bool processOnlyDeletedInTarget)
        {
            var conflictInfo = conflictInfos.FirstOrDefault(ci => ci.XmiId == conflictXmiId);
            if (conflictInfo == null)
            {
                return null;
            }

            if (processOnlyDeletedInTarget && conflictInfo.ConflictKind != XmiImportConflictKind.DeletedInTarget)
            {
                return null;
            }

            return availableConflicts.FirstOrDefault(cd => cd.HierarchicalEntityId == conflictInfo.HierarchicalEntityId);
        }

        /// <summary>
        /// Works only on source-side deletes (DeletedInSource and not invalid) and on conflicts
        /// that list resolvable internal delete conflicts. Multi-variant deletes that share a
        /// hierarchical id invalidate the conflicts depending on them, while single ones collect
        /// depending deletes. The remaining conflicts then record their internal deletes.
        /// </summary>
        private static void InitializeResolvableInternalConflicts(
            IEnumerable<ConflictInformation> conflictInfos,
            Dictionary<string, IList<ConflictEntityViewData>> conflictEntities)
        {
            bool ConflictEntityFilterPredicate(ConflictEntityViewData cd) => cd.ConflictKind == ConflictKind.DeletedInSource && !cd.IsInvalid;

            bool ConflictInformationFilterPredicate(ConflictInformation ci) => !ci.IsAutomaticallyResolved && ci.HasResolvableInternalDeleteConflicts;

            var conflictEntityViewData = GetConflicts(conflictEntities, ConflictEntityFilterPredicate);
            // Multi-variant deletes are split by hierarchical id. With entries X, X and Y, X forms
            // a group of two and goes to variantMultiConflicts, while Y goes to
            // variantSingleConflicts.
            var multiVariantConflicts = GetMultiVariantConflicts(conflictEntityViewData);
            var variantMultiConflicts = GetVariantMultiConflicts(multiVariantConflicts);
            var variantSingleConflicts = GetVariantSingleConflicts(multiVariantConflicts, variantMultiConflicts);
            // ToList makes a fresh list, so removals by FilterResolvableConflictInfos do not touch
            // the caller's sequence.
            var conflicts = GetConflictInformation(conflictInfos, ConflictInformationFilterPredicate);

            if (variantMultiConflicts.Count > 0)
            {
                FilterResolvableConflictInfos(
                    variantMultiConflicts
                        .Select(gr => gr.FirstOrDefault().Identifier.Id)
                        .ToList(),
                    conflictEntityViewData,
                    conflicts);
            }

            if (variantSingleConflicts.Count > 0)
            {
                CollectDependingDeleteConflicts(variantSingleConflicts, conflictEntityViewData, conflicts);
            }

            // Only conflicts that survived the filtering step reach this loop.
            foreach (var conflictInfo in conflicts)
            {
                ConflictEntityViewData parentConflictEntityViewData = GetConflictEntityViewDataOfConflictInformation(conflictEntityViewData, conflictInfo);

                if (parentConflictEntityViewData == null)
                {
                    continue;
                }
                foreach (var key in conflictInfo.ResolvableInternalConflicts)
                {
                    // Each key is turned into a string and matched against Identifier.Id of
                    // DeletedInSource entries across the whole dictionary, not only the filtered
                    // candidates, and invalid entries are not excluded.
                    string conflictKey = key.Value.ToString();
                    var childConflictEntityViewData = conflictEntities
                        .SelectMany(kvp => kvp.Value)
                        .FirstOrDefault(vd => vd.ConflictKind == ConflictKind.DeletedInSource && vd.Identifier.Id == conflictKey);

                    // The child is recorded when it lies outside the parent's hierarchical
                    // subtree, or when its parent xmi path begins with the parent's. For example,
                    // a parent ParentXmiId "a," and a child ParentXmiId "a,b," match.
                    if (!childConflictEntityViewData.HierarchicalEntityId.StartsWith(parentConflictEntityViewData.HierarchicalEntityId) ||
                        (childConflictEntityViewData.ParentXmiId.StartsWith(parentConflictEntityViewData.ParentXmiId)))
                    {
                        parentConflictEntityViewData.InternalDeleteConflicts.Add(
                            new DeleteConflictEntityViewData
                            {
                                EntityId = childConflictEntityViewData.Identifier
                            });
                    }
                }
            }
        }

        private static ConflictEntityViewData GetConflictEntityViewDataOfConflictInformation(IEnumerable<ConflictEntityViewData> conflictEntities, ConflictInformation conflictInformation)
        {
            return conflictEntities.FirstOrDefault(vd => vd.ConflictInfoUuid == conflictInformation.ConflictInformationUuid);
        }

        /// <summary>
        /// Drops the conflicts whose resolvable internal deletes name one of the given ids, and
        /// marks their entries invalid. It then repeats with the dropped conflicts' own
        /// hierarchical ids, so invalidity spreads along chains of dependent deletes.
        /// </summary>
        private static void FilterResolvableConflictInfos(
            IList<string> manyToOneDeleteIds,
            IList<ConflictEntityViewData> conflictEntities,
            IList<ConflictInformation> conflictInfos)
        {
            IList<string> missingEntitiesInParentConflicts = new List<string>();
            foreach (var hierarchicalId in manyToOneDeleteIds)
            {
                var identifier = GetIdFromHierarchicalId(hierarchicalId);
                foreach (var conflictInfo in conflictInfos
                    .Where(ci =>
                        ci.ResolvableInternalConflicts.Any(
                            c => c.ToString() == identifier))
                    .ToList())
                {
                    // The Where result is copied with ToList, so removing from conflictInfos
                    // inside the loop is allowed. Each conflict is dropped at most once, so the
                    // recursion ends.
                    conflictInfos.Remove(conflictInfo);
                    ConflictEntityViewData conflictEntityViewData = GetConflictEntityViewDataOfConflictInformation(conflictEntities, conflictInfo);

                    if (conflictEntityViewData != null)
                    {
                        conflictEntityViewData.IsInvalid = true;
                    }

                    if (!missingEntitiesInParentConflicts.Contains(conflictInfo.HierarchicalEntityId))
                    {
                        missingEntitiesInParentConflicts.Add(conflictInfo.HierarchicalEntityId);
                    }
                }
            }

            if (missingEntitiesInParentConflicts.Count > 0)
            {
                FilterResolvableConflictInfos(
                    missingEntitiesInParentConflicts,
                    conflictEntities,
                    conflictInfos);
            }
        }

        /// <summary>
        /// For each single-variant delete, finds the conflicts whose resolvable internal deletes
        /// name its id, and adds their entries to its DependingDeleteConflicts. It then does the
        /// same for the entries just added, so each level of the chain gets its direct dependers.
        /// </summary>
        private static void CollectDependingDeleteConflicts(
            IList<ConflictEntityViewData> manyToOneSingleDeleteIds,
            IList<ConflictEntityViewData> conflictEntities,
            IList<ConflictInformation> conflictInfos)
        {
            IList<ConflictEntityViewData> foundParentViewDatas = new List<ConflictEntityViewData>();
            foreach (var hierarchicalId in manyToOneSingleDeleteIds)
            {
                // Matching uses the last segment of the entry's hierarchical id, for example "42"
                // for "3,17,42,".
                var identifier = GetIdFromHierarchicalId(hierarchicalId.HierarchicalEntityId);
                foreach (var conflictInfo in conflictInfos
                    .Where(ci =>
                        ci.ResolvableInternalConflicts.Any(
                            c => c.ToString() == identifier))
                    .ToList())
                {
                    ConflictEntityViewData viewData = GetConflictEntityViewDataOfConflictInformation(conflictEntities, conflictInfo);

                    // An entity already listed, compared with EqualsIgnoreVersion, is not added
                    // again, and only newly added entries are carried into the next round.
                    if (viewData != null && !hierarchicalId.DependingDeleteConflicts.Items.Any(dc => dc.EntityId.EqualsIgnoreVersion(viewData.Identifier)))
                    {
                        var childnDeleteConflictEntityViewData = new DeleteConflictEntityViewData { EntityId = viewData.Identifier };
                        hierarchicalId.DependingDeleteConflicts.Add(childnDeleteConflictEntityViewData);

                        if (!foundParentViewDatas.Contains(viewData))
                        {
                            foundParentViewDatas.Add(viewData);
                        }
                    }
                }
            }

            // Each pair is added once and only new additions continue, so the recursion stops when
            // a round adds nothing.
            if (foundParentViewDatas.Count > 0)
            {
                CollectDependingDeleteConflicts(
                    foundParentViewDatas,
                    conflictEntities,
                    conflictInfos);
            }
        }

        /// <summary>
        /// Used for owner entries inside a root variant. XmiId becomes the parent identifier's
        /// stripped xmi id, and ParentXmiId becomes its hierarchical xmi id without the last
        /// segment; for example, "a,b,c," gives "a,b,". A null identifier yields empty strings.
        /// </summary>
        private static void SetConflictViewDataXmiIds(
            EntityIdentifier parentIdentifier,
            ConflictEntityViewData ownerConflictData)
        {
            if (parentIdentifier == null)
            {
                ownerConflictData.XmiId = string.Empty;
                ownerConflictData.ParentXmiId = string.Empty;
                return;
            }

            string xmiId = parentIdentifier.XmiId;
            ownerConflictData.XmiId = GetIdFromXmiId(xmiId);
            ownerConflictData.ParentXmiId = string.IsNullOrWhiteSpace(parentIdentifier.HierarchicalXmiId) ? string.Empty : GetHierarchicalOwnerId(parentIdentifier.HierarchicalXmiId);
        }

        /// <summary>
        /// Drops everything up to and including the first underscore, so "x_12" gives "12". Without
        /// an underscore IndexOf returns -1 and the whole string is kept. Blank input gives an
        /// empty string.
        /// </summary>
        private static string GetIdFromXmiId(string xmiId)
        {
            return !string.IsNullOrWhiteSpace(xmiId) ? xmiId.Substring(xmiId.IndexOf('_') + 1) : string.Empty;
        }

        /// <summary>
        /// Turns an owner entry into an Attribute change when the conflict below was a property
        /// wrapper and the owner is a domain element, a domain dependency or a diagram element
        /// type. Otherwise nothing changes.
        /// </summary>
        private static void SetWrapperPropertyConflict(bool isWrapperProperty, Type ownerType, ConflictEntityViewData ownerConflictData)
        {
            if (isWrapperProperty)
            {
                // Wrapper property changes are identified as update
                if (ownerType == typeof(IDomainElement)
                    || ownerType == typeof(IDomainDependency)
                    || ConflictEntityHelper.IsTypeOrSubTypeOf(ownerType, typeof(IDiagramElement)))
                {
                    ownerConflictData.ConflictKind = ConflictKind.Attribute;
                }
            }
        }

        /// <summary>
        /// Creates the entry for one conflict. Entities with a long id, other than DeletedInTarget
        /// conflicts, are loaded from the database. Everything else is described from the import
        /// context.
        /// </summary>
        private static void QueryConflictViewData(
            ImportContext context,
            ConflictInformation conflictInformation,
            RiaSession session,
            Dictionary<string, IList<ConflictEntityViewData>> conflictEntities,
            bool hasRootVariants)
        {
            ConflictEntityViewData conflictData;
            // The pattern both checks the id and unboxes it. An EntityId that is not a long takes
            // the import-context path.
            if (conflictInformation.ConflictKind != XmiImportConflictKind.DeletedInTarget && conflictInformation.EntityId is long entityId)
            {
                // Get object from database
                object entity = ConflictEntityHelper.LoadEntity(session, conflictInformation.EntityType, entityId);
                conflictData = GetConflictData(session, entity, conflictInformation.HierarchicalEntityId, conflictInformation);
                AddConflictData(conflictEntities, conflictData.HierarchicalEntityId, conflictData);
            }
            else
            {
                // Get new object information from import context
                conflictData = GetNewEntityConflictData(session, conflictInformation, context);
                AddConflictData(conflictEntities, conflictData.HierarchicalEntityId, conflictData);
            }

            // Inside a root variant the entry records its parent's full hierarchical xmi id, so
            // the xmi-path match in GetSubConflictEntities can attach it under the right variant
            // copy.
            if (hasRootVariants && context.RootVariantsHierarchicalKeys.Any(rv => conflictInformation.HierarchicalEntityId.StartsWith(rv)))
            {
                conflictData.ParentXmiId = conflictInformation.ParentIdentifier.HierarchicalXmiId;
                conflictData.XmiId = GetIdFromXmiId(conflictInformation.XmiId);
            }
        }

        /// <summary>
        /// Appends to the list for the id, creating the list on first use, so every entry with the
        /// same hierarchical id is kept.
        /// </summary>
        private static void AddConflictData(Dictionary<string, IList<ConflictEntityViewData>> conflictEntities, string hierarchicalEntityId, ConflictEntityViewData conflictData)
        {
            if (!conflictEntities.ContainsKey(hierarchicalEntityId))
            {
                conflictEntities.Add(hierarchicalEntityId, new List<ConflictEntityViewData> { conflictData });
            }
            else
            {
                conflictEntities.TryGetValue(hierarchicalEntityId, out var conflictDatas);
                conflictDatas.Add(conflictData);
            }
        }

/// <summary>
/// Recursively adds subconflict entities to parentConflict.
/// </summary>
/// <param name="riaSession">riaSession object</param>
/// <param name="parentConflict">parent conflict</param>
/// <param name="conflictEntities">conflictEntities dictionary</param>
/// <param name="context">import context</param>
/// <param name="hasRootVariants">Has at least one root variant in the folder</param>
/// <param name="requiresRightsCheck">Should check access kind</param>
        private static void GetSubConflictEntities(
            RiaSession riaSession,
            ConflictEntityViewData parentConflict,
            Dictionary<string, IList<ConflictEntityViewData>> conflictEntities,
            ImportContext context,
            bool hasRootVariants,
            bool requiresRightsCheck)
        {
            // The xmi-path filter is used once the parent lies inside a root variant, because
            // several copies can share an owner id there.
            bool hasVariantsAtThisLevel = hasRootVariants && context.RootVariantsHierarchicalKeys.Any(rv => parentConflict.HierarchicalEntityId.StartsWith(rv));
            // Under a variant, a child must also match the parent's xmi path. With ParentXmiId
            // "a,b," and XmiId "c", only children with ParentXmiId "a,b,c," are taken.
            var actualSubConflictsList = hasVariantsAtThisLevel
                ? conflictEntities.SelectMany(kvp => kvp.Value).Where(c => c.HierarchicalOwnerEntityId == parentConflict.HierarchicalEntityId && c.ParentXmiId == parentConflict.ParentXmiId + parentConflict.XmiId + ",").ToList()
                : conflictEntities.SelectMany(kvp => kvp.Value).Where(c => c.HierarchicalOwnerEntityId == parentConflict.HierarchicalEntityId).ToList();

            bool hasManyToOne = false;
            IEnumerable<EntityId> manyToOneIds = new List<EntityId>();
            if (hasVariantsAtThisLevel)
            {
                // Children that share an Identifier at this level are many-to-one.
                hasManyToOne = GetManyToOneEntities(actualSubConflictsList, ref manyToOneIds);
            }

            foreach (ConflictEntityViewData contextConflictDataEntity in actualSubConflictsList)
            {
                // Many-to-one children at the first variant level are marked
                // VariantSingleFiltered.
                if (hasManyToOne && manyToOneIds.Contains(contextConflictDataEntity.Identifier))
                {
                    contextConflictDataEntity.MultiVariantKind = MultiVariantKind.VariantSingleFiltered;
                }

                // Rights are set before recursing, because the children inherit this entry's
                // effective access kind. The parent counts as being created when it has no
                // Identifier.
                UpdateContextEntityRights(contextConflictDataEntity, requiresRightsCheck, false, parentConflict.Identifier == null, parentConflict.ExistingOrCalculatedAccessKind);
                parentConflict.SubConflictEntities.Add(contextConflictDataEntity);
                // Once inside a variant, every lower level uses the filtered walk, which also
                // derives MultiVariantKind from the parent.
                if (hasVariantsAtThisLevel)
                {
                    GetFilteredSubConflictEntities(riaSession, contextConflictDataEntity, conflictEntities, requiresRightsCheck);
                }
                else
                {
                    GetSubConflictEntities(riaSession, contextConflictDataEntity, conflictEntities, context, hasRootVariants, requiresRightsCheck);
                }
            }

            // Called after the loop, so the children's flags are already final.
            UpdateContextIsDisabledWithInsufficientRightsFlag(parentConflict, requiresRightsCheck);
        }

        /// <summary>
        /// Groups the children that are not DeletedInTarget by Identifier, and returns in
        /// manyToOneIds those that occur more than once. DeletedInTarget entries come from
        /// GetNewEntityConflictData, which sets no Identifier, so grouping them would put unrelated
        /// new entities under one null key.
        /// </summary>
        private static bool GetManyToOneEntities(IEnumerable<ConflictEntityViewData> subConflictEntities, ref IEnumerable<EntityId> manyToOneIds)
        {
            manyToOneIds = subConflictEntities
                    .Where(item => item.ConflictKind != ConflictKind.DeletedInTarget)
                    .GroupBy(item => item.Identifier)
                    .Where(gr => gr.Count() > 1)
                    .Select(gr => gr.Key);

            return manyToOneIds.LongCount() > 0;
        }

        /// <summary>
        /// Works like GetSubConflictEntities below a root variant, but always applies the xmi-path
        /// filter. Each child's MultiVariantKind follows from its parent's kind and from whether it
        /// is many-to-one at its own level.
        /// </summary>
        private static void GetFilteredSubConflictEntities(
            RiaSession riaSession,
            ConflictEntityViewData parentConflict,
            Dictionary<string, IList<ConflictEntityViewData>> conflictEntities,
            bool requiresRightsCheck)
        {
            var actualSubConflictsList = conflictEntities
                .SelectMany(kvp => kvp.Value)
                .Where(c => c.HierarchicalOwnerEntityId == parentConflict.HierarchicalEntityId && c.ParentXmiId == parentConflict.ParentXmiId + parentConflict.XmiId + ",")
                .ToList();

            IEnumerable<EntityId> manyToOneIds = new List<EntityId>();
            var hasManyToOne = GetManyToOneEntities(actualSubConflictsList, ref manyToOneIds);
            foreach (ConflictEntityViewData contextConflictDataEntity in actualSubConflictsList)
            {
                UpdateMultiVariantKindProperty(contextConflictDataEntity, parentConflict, hasManyToOne, manyToOneIds);
                UpdateContextEntityRights(contextConflictDataEntity, requiresRightsCheck, false, parentConflict.Identifier == null, parentConflict.ExistingOrCalculatedAccessKind);
                parentConflict.SubConflictEntities.Add(contextConflictDataEntity);
                GetFilteredSubConflictEntities(riaSession, contextConflictDataEntity, conflictEntities, requiresRightsCheck);
            }

            UpdateContextIsDisabledWithInsufficientRightsFlag(parentConflict, requiresRightsCheck);
        }

        /// <summary>
        /// A child that is not many-to-one, under a VariantSingleFiltered, ManyToOne or
        /// VariantMultiFiltered parent, becomes VariantMultiFiltered. A many-to-one child under
        /// ManyToOne, VariantMultiFiltered or VariantSingleFiltered becomes ManyToOne, and under
        /// None it becomes VariantSingleFiltered. Any other case, such as a plain child of a None
        /// parent, keeps its kind.
        /// </summary>
        private static void UpdateMultiVariantKindProperty(ConflictEntityViewData subConflictEntity, ConflictEntityViewData parentConflict, bool lookUpForManyToOne, IEnumerable<EntityId> manyToOneIds)
        {
            var isThisEntityManyToOne = lookUpForManyToOne && manyToOneIds.Contains(subConflictEntity.Identifier);
            if (!isThisEntityManyToOne)
            {
                if (parentConflict.MultiVariantKind == MultiVariantKind.VariantSingleFiltered || parentConflict.MultiVariantKind == MultiVariantKind.ManyToOne
                    || parentConflict.MultiVariantKind == MultiVariantKind.VariantMultiFiltered)
                {
                    subConflictEntity.MultiVariantKind = MultiVariantKind.VariantMultiFiltered;
                    return;
                }
            }

            if (isThisEntityManyToOne)
            {
                if (parentConflict.MultiVariantKind == MultiVariantKind.ManyToOne || parentConflict.MultiVariantKind == MultiVariantKind.VariantMultiFiltered)
                {
                    subConflictEntity.MultiVariantKind = MultiVariantKind.ManyToOne;
                    return;
                }
            }
            if (isThisEntityManyToOne && parentConflict.MultiVariantKind == MultiVariantKind.VariantSingleFiltered)
            {
                subConflictEntity.MultiVariantKind = MultiVariantKind.ManyToOne;
                return;
            }

            if (isThisEntityManyToOne && parentConflict.MultiVariantKind == MultiVariantKind.None)
            {
                subConflictEntity.MultiVariantKind = MultiVariantKind.VariantSingleFiltered;
                return;
            }
        }

        private static bool IsElementEntity(ConflictEntityViewData contextConflictEntityViewData)
        {
            Type entityType = GetTypeFromEntityTypeId(contextConflictEntityViewData.EntityType);
            return ConflictEntityHelper.IsTypeOrSubTypeOf(entityType, typeof(IElement));
        }

        /// <summary>
        /// Gets the conflict data for entity.
        /// </summary>
        /// <param name="entity">The Objectif entity.</param>
        /// <param name="hierarchicalEntityId">The hierarchical entity id.</param>
        private static ConflictEntityViewData GetConflictData(
            RiaSession session,
            object entity,
            string hierarchicalEntityId,
            ConflictInformation conflictInformation)
        {
            ConflictEntityViewData conflictData;
            // Special names come from EntityNameResolver, which can also supply a redirected
            // stereotype. Otherwise a reflected Name property is used.
            string name = GetName(session, entity, out string nameLocalizationKey, out IStereoType redirectedStereoType);
            var entityType = entity.GetType();
            // Without a stereotype, both the name and the hierarchy default to the CLR type name.
            string stereotypeName = entityType.Name;
            string stereoTypeHierarchy = stereotypeName;

            bool setLocalizationKeys = true;
            // The first matching case wins. Entities of other types keep the type-name defaults.
            switch (entity)
            {
                case IElement element:
                    //Stereo Type of an element should be set via this property because this propery can be null and redirectedStereoType can have value
                    var elementStereoType = redirectedStereoType ?? element.StereoType;
                    // The name comes from element.StereoType when it is set, else from the
                    // redirected stereotype. The hierarchy uses the redirected stereotype when there is one.
                    stereotypeName = (element.StereoType ?? elementStereoType).Name;
                    stereoTypeHierarchy = elementStereoType.GetStereoTypeHierarchy(session);
                    break;

                // Group items without a target stereotype fall through and keep the type name.
                case ElementGroupItem egi when egi.GroupItemTarget?.StereoType != null:
                    {
                        var groupItemTargetStereoType = egi.GroupItemTarget.StereoType;
                        stereotypeName = groupItemTargetStereoType.Name;
                        stereoTypeHierarchy = groupItemTargetStereoType.GetStereoTypeHierarchy(session);
                        break;
                    }

                case IStereoType stereoType:
                    stereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);
                    break;

                // Here the redirected stereotype replaces the type name, and localization keys are
                // not taken from the entity.
                case AvailableHierarchicalQueryForStereotype _ when redirectedStereoType != null:
                    {
                        var redirectedStereoTypeAsStereotype = redirectedStereoType;
                        setLocalizationKeys = false;
                        stereotypeName = redirectedStereoTypeAsStereotype.Name;
                        stereoTypeHierarchy = redirectedStereoTypeAsStereotype.GetStereoTypeHierarchy(session);
                        break;
                    }
            }

            conflictData = CreateConflictData(session, entity, name, hierarchicalEntityId, stereotypeName, stereoTypeHierarchy, conflictInformation, setLocalizationKeys, nameLocalizationKey);

            return conflictData;
        }

        /// <summary>
        /// Builds a view data with all collections empty. Identifier, EntityType and
        /// StereoTypeHierarchy are filled only for a real entity, and the hierarchy falls back to
        /// the stereotype name when it is blank.
        /// </summary>
        private static ConflictEntityViewData CreateConflictData(
            RiaSession riaSession,
            object entity,
            string name,
            string hierarchicalEntityId,
            string stereotypeName,
            string stereoTypeHierarchy,
            ConflictInformation conflictInfo,
            bool setLocalizationKeys,
            string nameLocalizationKey)
        {
            ConflictEntityViewData conflictData = new ConflictEntityViewData
            {
                MultiVariantKind = MultiVariantKind.None,
                SubConflictEntities = new ViewDataCollection<ConflictEntityViewData>(),
                InternalDeleteConflicts = new ViewDataCollection<DeleteConflictEntityViewData>(),
                DependingDeleteConflicts = new ViewDataCollection<DeleteConflictEntityViewData>(),
                ReferencedEntities = new ViewDataCollection<ReferencedEntityViewData>(),
                Name = name,
                NameLocalizationKey = nameLocalizationKey,
                StereoTypeName = stereotypeName,
                HierarchicalEntityId = hierarchicalEntityId,
                HierarchicalOwnerEntityId = GetHierarchicalOwnerId(hierarchicalEntityId)
            };

            if (entity != null)
            {
                var entityId = EntityService.GetEntityId(riaSession, entity);
                conflictData.Identifier = entityId;
                conflictData.StereoTypeHierarchy = !string.IsNullOrWhiteSpace(stereoTypeHierarchy) ? stereoTypeHierarchy : stereotypeName;
                conflictData.EntityType = entityId.EntityTypeId;
            }

            ConflictEntityHelper.SetNameAndStereoTypeFromEntity(conflictData, entity, setLocalizationKeys);
            // CopyConflictInfo runs last. It resets the xmi ids and sets the conflict kind, which
            // is ChildChanged when conflictInfo is null. When conflict information is present, it
            // also recomputes the owner id from it.
            CopyConflictInfo(conflictData, conflictInfo);

            return conflictData;
        }

        /// <summary>
        /// Describes an entity that exists only in the import data. Only the copied conflict fields
        /// and ReferencedEntities are set before the lookup. If the import context has no
        /// new-entity record for the xmi id, the method stops there.
        /// </summary>
        private static ConflictEntityViewData GetNewEntityConflictData(RiaSession session, ConflictInformation newElementConflictInfo, ImportContext context)
        {
            ConflictEntityViewData conflictData = new ConflictEntityViewData
            {
                MultiVariantKind = MultiVariantKind.None,
                ReferencedEntities = new ViewDataCollection<ReferencedEntityViewData>()
            };

            CopyConflictInfo(conflictData, newElementConflictInfo);

            if (!context.XmiIdToNewEntityMapping.TryGetNewEntityByXmiId(newElementConflictInfo.XmiId, newElementConflictInfo.ParentIdentifier, out var entityInfo))
            {
                return conflictData;
            }

            conflictData.SubConflictEntities = new ViewDataCollection<ConflictEntityViewData>();

            //Name
            object redirectedStereoType = null;
            // An activity resource is named after the user, group or resource pool it references.
            // A context element configuration gets only a localization key. Anything else uses a
            // special name or its Name attribute.
            if (newElementConflictInfo.EntityType == typeof(ActivityResource))
            {
                SetActivityResourceName(context, newElementConflictInfo, entityInfo, conflictData, out redirectedStereoType);
            }
            else if (newElementConflictInfo.EntityType == typeof(ContextElementConfiguration))
            {
                conflictData.NameLocalizationKey = "ConflictBrowser_ContextElementConfiguration_NameLocalization";
            }
            else
            {
                conflictData.Name = GetNewEntityName(newElementConflictInfo, context, entityInfo);
            }

            // Stereotype information
            string stereoTypeName = null;
            string stereoTypeHierarchy = null;

            // An explicit StereoType attribute is resolved through its xmi id. Otherwise only
            // group items can get a stereotype, from their target. The redirected stereotype is
            // set only on the activity-resource path.
            if (entityInfo.Attributes.ContainsKey("StereoType"))
            {
                TryGetStereoTypeNameAndHierarchy(session, context, conflictData, newElementConflictInfo, entityInfo, redirectedStereoType, ref stereoTypeName, ref stereoTypeHierarchy);
            }
            else
            {
                TryGetStereoTypeInformation(session, context, conflictData, newElementConflictInfo, entityInfo, ref stereoTypeName, ref stereoTypeHierarchy);
            }

            // The type and hierarchical id come from the import record, not from the conflict
            // information.
            conflictData.EntityType = entityInfo.EntityType.FullName;
            conflictData.HierarchicalEntityId = entityInfo.HierarchicalEntityId;

            ConflictEntityHelper.SetNameAndStereoTypeFromXmi(conflictData, entityInfo.EntityType, stereoTypeName, stereoTypeHierarchy, entityInfo.Attributes);

            return conflictData;
        }

        /// <summary>
        /// Copies the conflict info.
        /// </summary>
        /// <param name="conflictData">The conflict data.</param>
        /// <param name="conflictInfo">The conflict info.</param>
        private static void CopyConflictInfo(ConflictEntityViewData conflictData, ConflictInformation conflictInfo)
        {
            // Both xmi ids start out empty, so the string comparisons and concatenations in the
            // tree walk never meet null here.
            conflictData.XmiId = string.Empty;
            conflictData.ParentXmiId = string.Empty;

            if (conflictInfo == null)
            {
                // No conflict information means the entry stands only for changes below it.
                conflictData.ConflictKind = ConflictKind.ChildChanged;
            }
            else
            {
                conflictData.ConflictKind = GetEntityConflictKind(conflictInfo.ConflictKind);
                conflictData.Description = conflictInfo.Description;
                conflictData.ConflictInfoUuid = conflictInfo.ConflictInformationUuid;
                conflictData.IsInvalid = conflictInfo.IsInvalid;
                // Replaces the owner id that CreateConflictData computed with one taken from the
                // conflict's own hierarchical id.
                conflictData.HierarchicalOwnerEntityId = GetHierarchicalOwnerId(conflictInfo.HierarchicalEntityId);
            }

            if (conflictInfo == null)
            {
                return;
            }

            var parentIdentifier = conflictInfo.ParentIdentifier;

            // This is the raw xmi id with its prefix. QueryConflictViewData replaces it with the
            // stripped form inside root variants.
            conflictData.XmiId = string.IsNullOrWhiteSpace(conflictInfo.XmiId) ? string.Empty : conflictInfo.XmiId;

            if (conflictInfo.ParentIdentifier == null)
            {
                conflictData.ParentXmiId = string.Empty;
                return;
            }

            // The parent identifier's hierarchical xmi id with its last segment removed, so
            // "a,b,c," gives "a,b,".
            conflictData.ParentXmiId = string.IsNullOrWhiteSpace(parentIdentifier.HierarchicalXmiId) ? string.Empty : GetHierarchicalOwnerId(parentIdentifier.HierarchicalXmiId);
        }

        /// <summary>
        /// Full import: every conflict that is not auto-resolved, is valid, and is neither a
        /// source-side delete nor Unchanged is set to override the target. Nothing is switched off.
        /// </summary>
        internal static void UpdateConflictsForFullImport(ImportContext context)
        {
            foreach (ConflictInformation conflict in context.EntitiesToMerge.Where(e => !e.IsAutomaticallyResolved && !e.IsInvalid && e.ConflictKind != XmiImportConflictKind.DeletedInSource && !(e.ConflictKind == XmiImportConflictKind.Unchanged)))
            {
                conflict.OverrideTarget = true;
            }
        }

/// <summary>
/// Updates <see cref="ConflictInformation.OverrideTarget"/> and
/// <see cref="ConflictInformation.ForceOverrideTargetOnParentImport"/> flags of
/// corresponding <see cref="ConflictEntityViewData"/>.
/// </summary>
        internal static void UpdateConflicts(IEnumerable<ConflictEntityViewData> conflictEntities, ImportContext context)
        {
            // Walks the browser tree depth first. ChildChanged placeholders have no flags of their
            // own, but their subtrees are still visited.
            foreach (ConflictEntityViewData data in conflictEntities)
            {
                if (data.ConflictKind != ConflictKind.ChildChanged)
                {
                    bool isParentCreateConflict = false;

                    // The view data is linked to its conflict by ConflictInfoUuid. Entries without
                    // a match skip this step.
                    ConflictInformation conflictInfo = context.EntitiesToMerge.FirstOrDefault(c => c.ConflictInformationUuid == data.ConflictInfoUuid);
                    if (conflictInfo != null)
                    {
                        isParentCreateConflict = conflictInfo.ConflictKind == XmiImportConflictKind.DeletedInTarget;
                        // For creates (DeletedInTarget), an unset mark counts as yes, so
                        // IsMarkedForImport null or true gives OverrideTarget true. For other
                        // kinds only an explicit true does.
                        if (isParentCreateConflict)
                        {
                            conflictInfo.OverrideTarget = data.IsMarkedForImport != false;
                        }
                        else
                        {
                            conflictInfo.OverrideTarget = data.IsMarkedForImport == true;
                        }
                    }

                    // Conflicts whose parent element id ends with this entry's hierarchical id
                    // follow its mark, with null counting as no. The recursion below runs
                    // afterwards, so a child with its own view data and a matching conflict has
                    // its flag set again from that data.
                    if (data.HierarchicalEntityId != null && !data.IsVariantDisabled)
                    {
                        // Update child conflicts as well
                        foreach (var childConflictInfo in context.EntitiesToMerge.Where(c => c.ParentElementHierarchicalEntityId.EndsWith(data.HierarchicalEntityId)))
                        {
                            childConflictInfo.OverrideTarget = data.IsMarkedForImport == true;

                            // Make sure that force commit will change creates to updates
                            if (isParentCreateConflict && !childConflictInfo.OverrideTarget && childConflictInfo.ConflictKind == XmiImportConflictKind.DeletedInTarget && IsDomainPropertyConflict(childConflictInfo.EntityType))
                            {
                                // Applies when the parent is a create whose mark is null or false,
                                // so these children did not get OverrideTarget. Invalid children
                                // are not forced.
                                childConflictInfo.ForceOverrideTargetOnParentImport = !childConflictInfo.IsInvalid;
                            }
                        }
                    }
                }

                UpdateConflicts(data.SubConflictEntities.Items, context);
            }
        }

        /// <summary>
        /// Exact type comparison against the three property wrapper types, so subtypes do not
        /// match.
        /// </summary>
        private static bool IsDomainPropertyConflict(Type conflictContextType)
        {
            return conflictContextType == typeof(IDomainElementProperty)
                || conflictContextType == typeof(IDiagramElementProperty)
                || conflictContextType == typeof(IDomainDependencyProperty);
        }

        /// <summary>
        /// Resolves a full type name to a known entity or wrapper type, ignoring the returned
        /// success flag.
        /// </summary>
        private static Type GetTypeFromEntityTypeId(string entityTypeId)
        {
            EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityTypeId, out var type);
            return type;
        }

        /// <summary>
        /// Relationship element types for which GetSpecialRequiredAccessKindForDeleteOrCreate asks
        /// for Write. Matching uses IsAssignableFrom, so implementing types count too.
        /// </summary>
        private static bool IsRelationship(Type type)
        {
            if (typeof(IDependsRelationship).IsAssignableFrom(type)
                || typeof(IAggregation).IsAssignableFrom(type)
                || typeof(IAssociation).IsAssignableFrom(type)
                || typeof(IGeneralisation).IsAssignableFrom(type)
                || typeof(IActorGeneralization).IsAssignableFrom(type)
                || typeof(ICommunicatesRelationship).IsAssignableFrom(type)
                || typeof(IUseCaseGeneralization).IsAssignableFrom(type)
                || typeof(IUsesRelationship).IsAssignableFrom(type)
                || typeof(IUsesRelationship).IsAssignableFrom(type))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Drops the last segment of a comma-separated id and keeps the trailing comma. Both
        /// "3,17,42," and "3,17,42" give "3,17,". Both "5," and any id without a comma give an
        /// empty string, which ends the owner walk.
        /// </summary>
        private static string GetHierarchicalOwnerId(string hierarchicalEntityId)
        {
            if (!hierarchicalEntityId.Contains(','))
            {
                return string.Empty;
            }

            if (hierarchicalEntityId.EndsWith(","))
            {
                hierarchicalEntityId = hierarchicalEntityId.Remove(hierarchicalEntityId.LastIndexOf(','));
            }

            return hierarchicalEntityId.Substring(0, hierarchicalEntityId.LastIndexOf(',') + 1);
        }

        /// <summary>
        /// Returns the last non-empty segment, so "3,17," gives "17". The input must contain at
        /// least one segment, because Last throws on an empty sequence.
        /// </summary>
        private static string GetIdFromHierarchicalId(string hierarchicalEntityId)
        {
            return hierarchicalEntityId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Last();
        }

        /// <summary>
        /// Only the two delete kinds keep their meaning. Every other import kind is shown as an
        /// Attribute change.
        /// </summary>
        private static ConflictKind GetEntityConflictKind(XmiImportConflictKind conflictKind)
        {
            switch (conflictKind)
            {
                case XmiImportConflictKind.DeletedInSource:
                    return ConflictKind.DeletedInSource;
                case XmiImportConflictKind.DeletedInTarget:
                    return ConflictKind.DeletedInTarget;
                default:
                    return ConflictKind.Attribute;
            }
        }

        /// <summary>
        /// A special name from EntityNameResolver wins. Otherwise the Name attribute is used, or an
        /// empty string when it is absent.
        /// </summary>
        private static string GetNewEntityName(ConflictInformation elementConflictInfo, ImportContext context, NewEntityInformation entityInfo)
        {
            if (EntityNameResolver.GetSpecialEntityName(context, entityInfo, out string specialEntityName))
            {
                return specialEntityName;
            }

            return entityInfo.Attributes.ContainsKey("Name") ? entityInfo.Attributes["Name"] : string.Empty;
        }

        /// <summary>
        /// Reads Name by reflection when no special name exists. A missing property or a null value
        /// gives an empty string.
        /// </summary>
        private static string GetName(RiaSession session, object entity, out string nameLocalizationKey, out IStereoType redirectedStereoType)
        {
            if (EntityNameResolver.GetSpecialEntityName(session, entity, out string specialEntityName, out nameLocalizationKey, out redirectedStereoType))
            {
                return specialEntityName;
            }

            var nameProperty = entity.GetType().GetProperty("Name");
            if (nameProperty != null)
            {
                var nameValue = nameProperty.GetValue(entity, null);

                if (nameValue == null)
                {
                    return string.Empty;
                }

                return nameValue.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Resolves the stereotype referenced by the StereoType attribute, preferring an entity
        /// already in the target over one in the import data. The name always comes from that
        /// stereotype, but a non-empty redirected hierarchy replaces its own. Returns false for a
        /// blank xmi id, or when neither lookup finds it; the new-entity lookup also needs a Name
        /// attribute.
        /// </summary>
        private static bool TryGetStereoTypeNameAndHierarchy(
            RiaSession session,
            ImportContext context,
            ConflictEntityViewData conflictData,
            ConflictInformation newElementConflictInfo,
            NewEntityInformation newEntityInfo,
            object redirectedStereoType,
            ref string stereoTypeName,
            ref string stereoTypeHierarchy)
        {
            string stereotypeXmiId = newEntityInfo.Attributes["StereoType"];
            if (string.IsNullOrWhiteSpace(stereotypeXmiId))
            {
                return false;
            }

            string redirectedStereoTypeHierarchy = null;
            if (redirectedStereoType is IStereoType redirectedSt) //if redirectedStereoType is defined from DB redirected Stereotype's hierarchy is available
            {
                redirectedStereoTypeHierarchy = redirectedSt.GetStereoTypeHierarchy(session);
            }
            else if (redirectedStereoType is NewEntityInformation redirectedNewEntityStereotype) //if redirectedStereoType is defined from import context hierarchy search is needed 
            {
                redirectedStereoTypeHierarchy = GetStereoTypeHierarchy(context, redirectedNewEntityStereotype);
            }

            // Existing stereotypes are tried before new ones, so a stereotype known on both sides
            // takes its name from the target entity.
            if (context.XmiIdToEntityIdMapping.TryGetEntityByXmiId<IStereoType>(stereotypeXmiId, context, out var stereoType))
            {
                stereoTypeName = stereoType.Name;
                stereoTypeHierarchy = !string.IsNullOrEmpty(redirectedStereoTypeHierarchy) ? redirectedStereoTypeHierarchy : stereoType.GetStereoTypeHierarchy(session);
                return true;
            }

            if (context.XmiIdToNewEntityMapping.TryGetNewEntityByXmiId(stereotypeXmiId, newElementConflictInfo.ParentIdentifier, out var stereotypeEntityInfo)
                && stereotypeEntityInfo.Attributes.ContainsKey("Name"))
            {
                stereoTypeName = stereotypeEntityInfo.Attributes["Name"];
                stereoTypeHierarchy = !string.IsNullOrEmpty(redirectedStereoTypeHierarchy) ? redirectedStereoTypeHierarchy : GetStereoTypeHierarchy(context, stereotypeEntityInfo);
                return true;
            }

            return false;
        }

/// <summary>
/// Tries to get the stereotype name and hierarchy for the specified new element.
/// </summary>
        private static bool TryGetStereoTypeInformation(
            RiaSession session,
            ImportContext context,
            ConflictEntityViewData conflictData,
            ConflictInformation newElementConflictInfo,
            NewEntityInformation entityInfo,
            ref string stereoTypeName,
            ref string stereoTypeHierarchy)
        {
            // Both outputs are cleared first. No path below sets them and then returns false, so a
            // false result leaves them null.
            stereoTypeName = null;
            stereoTypeHierarchy = null;

            return 
                TryGetElementGroupItemStereoTypeInformation(
                    session,
                    context,
                    conflictData,
                    newElementConflictInfo,
                    entityInfo,
                    ref stereoTypeName,
                    ref stereoTypeHierarchy);
        }

        /// <summary>
        /// Applies only to ElementGroupItem records, where the group item target, resolved as a new
        /// or existing entity, supplies the stereotype. A new target is tried first and decides the
        /// result, even when it has no stereotype.
        /// </summary>
        private static bool TryGetElementGroupItemStereoTypeInformation(
            RiaSession session,
            ImportContext context,
            ConflictEntityViewData conflictData,
            ConflictInformation newElementConflictInfo,
            NewEntityInformation entityInfo,
            ref string stereoTypeName,
            ref string stereoTypeHierarchy)
        {
            if (entityInfo.EntityType != typeof(ElementGroupItem))
            {
                return false;
            }

            EntityNameResolver.GetNewOrExistingEntity(
                context,
                entityInfo.Attributes,
                nameof(ElementGroupItem.GroupItemTarget),
                out NewEntityInformation newGroupItemTargetInfo,
                out IElement existingGroupItemTarget);

            if (newGroupItemTargetInfo != null)
            {
                return TryGetStereoTypeNameAndHierarchy(session, context, conflictData, newElementConflictInfo, newGroupItemTargetInfo, null, ref stereoTypeName, ref stereoTypeHierarchy);
            }

            if (existingGroupItemTarget != null && existingGroupItemTarget.StereoType != null)
            {
                stereoTypeName = existingGroupItemTarget.StereoType.Name;
                stereoTypeHierarchy = existingGroupItemTarget.StereoType.GetStereoTypeHierarchy(session);
                return true;
            }

            return  false;
        }

        /// <summary>
        /// Builds a chain of names from this stereotype up through its super-stereotypes, joined by
        /// "|". A new stereotype A whose super-stereotype B has the existing parent C gives
        /// "A|B|C", so the chain can cross from import records into existing stereotypes. Returns
        /// null when the first name is missing or blank; a later missing name just ends the chain.
        /// </summary>
        private static string GetStereoTypeHierarchy(ImportContext context, NewEntityInformation newStereoTypeInformation)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (newStereoTypeInformation == null)
            {
                throw new ArgumentNullException(nameof(newStereoTypeInformation));
            }

            IList<string> nameList = new List<string>();
            if (!TryGetStereoTypeName(newStereoTypeInformation, out string name))
            {
                return null;
            }

            nameList.Add(name);


            // Each step may return an import record or an existing stereotype, and both helpers
            // accept either.
            bool isSuperStereotype = TryGetParentStereoType(context, newStereoTypeInformation, out object currentStereoType);
            while (isSuperStereotype)
            {
                if (!TryGetStereoTypeName(currentStereoType, out name))
                {
                    break;
                }

                nameList.Add(name);
                isSuperStereotype = TryGetParentStereoType(context, currentStereoType, out currentStereoType);
            }

            return string.Join("|", nameList);
        }

        /// <summary>
        /// Finds the super-stereotype of an import record, looking first among new records and then
        /// among existing entities by xmi id, or of an existing stereotype. Exceptions are
        /// swallowed and give false.
        /// </summary>
        private static bool TryGetParentStereoType(ImportContext context, object contextStereoType, out object parentStereoType)
        {
            parentStereoType = null;

            try
            {
                switch (contextStereoType)
                {
                    case NewEntityInformation newEntity:
                        {
                            if (newEntity.Attributes.ContainsKey("SuperStereotype"))
                            {
                                string superStereoTypeXmiId = newEntity.Attributes["SuperStereotype"];
                                if (context.XmiIdToNewEntityMapping.TryGetNewEntityByXmiId(superStereoTypeXmiId, out var superStereoTypeInfo))
                                {
                                    parentStereoType = superStereoTypeInfo;
                                }
                                else if (context.XmiIdToEntityIdMapping.TryGetEntityByXmiId<IStereoType>(superStereoTypeXmiId, context, out IStereoType superStereoType))
                                {
                                    parentStereoType = superStereoType;
                                }
                            }

                            break;
                        }

                    case IStereoType stereoType:
                        {
                            parentStereoType = stereoType.SuperStereotype;
                            break;
                        }
                }
            }
            catch
            {
            }

            return parentStereoType != null;
        }

        /// <summary>
        /// Returns the name of an import record or an existing stereotype. Blank names and
        /// exceptions give false.
        /// </summary>
        private static bool TryGetStereoTypeName(object contextStereoType, out string stereoTypeName)
        {
            stereoTypeName = null;

            try
            {
                switch (contextStereoType)
                {
                    case NewEntityInformation newEntity:
                        {
                            if (newEntity.Attributes.ContainsKey("Name"))
                            {
                                stereoTypeName = newEntity.Attributes["Name"];
                            }

                            break;
                        }

                    case IStereoType stereoType:
                        {
                            stereoTypeName = stereoType.Name;
                            break;
                        }
                }
            }
            catch
            {
            }

            return !string.IsNullOrWhiteSpace(stereoTypeName);
        }

        /// <summary>
        /// Flattens every dictionary list and filters the entries into a new list.
        /// </summary>
        private static IList<ConflictEntityViewData> GetConflicts(
            Dictionary<string,
            IList<ConflictEntityViewData>> conflictEntities,
            Func<ConflictEntityViewData, bool> filterPredicate)
        {
            return conflictEntities
                .SelectMany(tlv => tlv.Value)
                .Where(filterPredicate)
                .ToList();
        }

        private static IList<ConflictEntityViewData> GetMultiVariantConflicts(IList<ConflictEntityViewData> conflicts)
        {
            return conflicts
                .Where(vd => vd.MultiVariantKind != MultiVariantKind.None)
                .ToList();
        }

        /// <summary>
        /// Groups by hierarchical id and keeps only groups with more than one entry, meaning ids
        /// that occur more than once.
        /// </summary>
        private static List<IGrouping<string, ConflictEntityViewData>> GetVariantMultiConflicts(IList<ConflictEntityViewData> conflicts)
        {
            return conflicts
                .GroupBy(vd => vd.HierarchicalEntityId)
                .Where(gr => gr.Count() > 1)
                .ToList();
        }

        /// <summary>
        /// Keeps the entries whose hierarchical id forms no multi-entry group.
        /// </summary>
        private static IList<ConflictEntityViewData> GetVariantSingleConflicts(IList<ConflictEntityViewData> deleteVariantConflicts, List<IGrouping<string, ConflictEntityViewData>> deleteVariantMultiConflicts)
        {
            return deleteVariantConflicts
                .Where(vd => deleteVariantMultiConflicts.All(gr => gr.Key != vd.HierarchicalEntityId))
                .ToList();
        }

        private static IList<ConflictInformation> GetConflictInformation(IEnumerable<ConflictInformation> conflictInformation, Func<ConflictInformation, bool> filterPredicate)
        {
            return conflictInformation
                .Where(filterPredicate)
                .ToList();
        }

        /// <summary>
        /// Tries the user, then the group, then the resource-pool request. Because of
        /// short-circuiting, the first success names the entry and its redirected stereotype is the
        /// one kept. If none succeeds, only the unspecified-resource localization key is set, and
        /// redirectedStereoType holds whatever the last resolver returned.
        /// </summary>
        private static void SetActivityResourceName(
            ImportContext context,
            ConflictInformation newElementConflictInfo,
            NewEntityInformation newEntityInformation,
            ConflictEntityViewData conflictData,
            out object redirectedStereoType)
        {
            string name = string.Empty;
            redirectedStereoType = null;
            if (EntityNameResolver.TryGetProjectUserNameFromReference(context, newEntityInformation, nameof(ActivityResource.ProjectUser), out name, out redirectedStereoType)
                || EntityNameResolver.TryGetProjectGroupNameFromReference(context, newEntityInformation, nameof(ActivityResource.ProjectGroup), out name, out redirectedStereoType)
                || EntityNameResolver.TryGetResourcePoolNameFromResourceRequest(context, newEntityInformation, nameof(ActivityResource.ResourceRequest), out name, out redirectedStereoType))
            {
                conflictData.Name = name;
            }
            else
            {
                conflictData.NameLocalizationKey = "ActivityResourceProjectUserTreeViewModel_UnspecifiedResource";
            }
        }
    }
}
