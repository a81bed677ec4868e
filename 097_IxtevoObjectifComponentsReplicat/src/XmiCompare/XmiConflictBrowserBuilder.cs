/*
 * Builds a tree of conflict view data that shows how an element or element revision differs
 * between two XMI files. The public entry point resolves the context entity and lets
 * XmiConflictAnalyzer fill a shared ActiveXmiConflictInformation. It then groups each conflict to
 * merge in a dictionary keyed by hierarchical id, and adds placeholder entries for the ancestors
 * between each conflict and the context entity. The tree is assembled from the context entity
 * downward by matching each entry's owner id to a parent's hierarchical id. Hierarchical ids are
 * comma-separated paths of XMI ids, and several helpers derive an owner path or the last id from
 * them.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaServices;

    public class XmiConflictBrowserBuilder
    {
        /// <summary>
        /// Returns null when the context entity is not an element or revision, when the analyzer
        /// finds nothing to merge, or when no root conflict can be built. compareContext is
        /// assigned before any check, so the caller gets it in every case, including the null ones.
        /// </summary>
        public static ConflictBrowserViewData ShowDifferencesBetweenRevisionAndCurrentOrRevision(
            RiaSession session,
            object contextEntity,
            string revisionFilePath,
            string originalOrRevisionFilePath,
            out ActiveXmiConflictInformation compareContext)
        {
            IElement contextElement = null;
            IElementRevision contextRevision = null;
            compareContext = new ActiveXmiConflictInformation();

            // The context may be an element, a domain entity wrapper around an element or
            // revision, or a revision itself. The element check comes first, so an object that
            // matches both is treated as an element.
            IElement iElement = contextEntity as IElement;
            if (iElement != null)
            {
                contextElement = iElement;
            }
            else
            {
                IDomainEntityWrapper domainEntityWrapper = contextEntity as IDomainEntityWrapper;
                if (domainEntityWrapper != null)
                {
                    object stagedDataInstance = domainEntityWrapper.GetInstance();

                    IElement wrapperElement = stagedDataInstance as IElement;
                    if (wrapperElement != null)
                    {
                        contextElement = wrapperElement;
                    }
                    else
                    {
                        IElementRevision contextRevForWrapper = stagedDataInstance as IElementRevision;
                        if (contextRevForWrapper != null)
                        {
                            contextRevision = contextRevForWrapper;
                        }
                    }
                }
                else
                {
                    IElementRevision elemRevision = contextEntity as IElementRevision;
                    if (elemRevision != null)
                    {
                        contextRevision = elemRevision;
                    }
                }
            }

            if (contextElement == null && contextRevision == null)
            {
                return null;
            }
            else
            {
                // One of the two is non-null here, so the uuid always comes from whichever was
                // resolved.
                Guid contextElementOrRevUuid = contextElement != null ? contextElement.Uuid : contextRevision.Uuid;

                // With a project in the session, the organization comes from the project;
                // otherwise it comes from the session's own organization. In both cases it is
                // walked to the topmost one.
                Organization topmostOrganization = null;
                var project = session.GetProjectOrDefault();
                if (project != null)
                {
                    topmostOrganization = project.GetTopmostOrganization();
                }
                else
                {
                    topmostOrganization = session.GetOrganization().GetTopmostOrganization();
                }

                // Fills compareContext with both XMI dictionaries and the import context whose
                // EntitiesToMerge drive the rest of the build.
                XmiConflictAnalyzer.FindDifferenceBetweenVersions(session, compareContext, contextElementOrRevUuid, revisionFilePath, originalOrRevisionFilePath, topmostOrganization);

                if (!compareContext.Import.ImportContext.EntitiesToMerge.Any())
                {
                    return null;
                }

                // The uuid is passed separately because GetConflictBrowser looks the context up by
                // uuid in the original-or-revision dictionary, while the object itself is only
                // used for the session entity id.
                var conflictBrowser = GetConflictBrowser(session, compareContext, (contextElement != null ? contextElement : contextRevision), contextElementOrRevUuid);
                if (!conflictBrowser.ConflictEntities.Items.Any())
                {
                    return null;
                }

                conflictBrowser.IsXmiMerge = true;
                return conflictBrowser;
            }
        }

        /// <summary>
        /// Throws when the context uuid is missing from the original-or-revision dictionary,
        /// because every later lookup and the stop condition of the parent walk depend on the
        /// context's XMI and hierarchical ids.
        /// </summary>
        private static ConflictBrowserViewData GetConflictBrowser(RiaSession session, ActiveXmiConflictInformation compareContext, object contextElementOrRevision, Guid contextElementOrRevisionUuid)
        {
            XmiEntityInformation contextEntityInformation;
            if (!compareContext.XmiDictionaryOfOriginalOrRevision.TryGetEntityByUuid(contextElementOrRevisionUuid.ToString(), out contextEntityInformation))
            {
                throw new Exception("Failed to load context entity");
            }

            //// key == hierarchical ID, value == ConflictEntityViewData
            var conflictEntities = new Dictionary<string, IList<ConflictEntityViewData>>();

            foreach (XmiConflictInformation conflict in compareContext.Import.ImportContext.EntitiesToMerge.OfType<XmiConflictInformation>())
            {
                // Embedded properties such as ElementPosition or the domain property types get no
                // entry of their own. Their kind is carried up to the owner instead.
                EmbeddedPropertyKind embeddedPropertyKind = GetEmbeddedPropertyKind(conflict.EntityType);

                // Property can only in conflict as a part of its owning main entity
                if (embeddedPropertyKind == EmbeddedPropertyKind.None)
                {
                    QueryConflictViewData(compareContext, conflict, session, conflictEntities);
                }

                // For example, for owner path "a,b,c," the walk visits "a,b,c," then "a,b," and
                // stops at "a," when that path leaves no owner or when the context entity's XMI id
                // is reached.
                string hierarchicalOwnerEntityId = conflict.ParentElementHierarchicalEntityId;

                //// Add hierarchical parents of this conflict, if not added already.
                bool loopParents = hierarchicalOwnerEntityId != string.Empty && (contextEntityInformation.XmiId != conflict.XmiId);
                while (loopParents)
                {
                    // The last id of the path is the parent's XMI id, e.g. "c" for "a,b,c,".
                    string conflictParentElementId = GetIdFromHierarchicalId(hierarchicalOwnerEntityId);

                    XmiEntityInformation parentEntityInfo;
                    if (!compareContext.XmiDictionaryOfOriginalOrRevision.TryGetEntityByXmiId(conflictParentElementId, out parentEntityInfo))
                    {
                        // A parent not found in the original-or-revision dictionary ends the walk
                        // for this conflict, so the ancestors above it are added only if another
                        // conflict reaches them.
                        break;
                    }

                    //// Add this element as a new parent conflict
                    IList<ConflictEntityViewData> existingConflicts;
                    if (!conflictEntities.TryGetValue(hierarchicalOwnerEntityId, out existingConflicts))
                    {
                        // The placeholder has no conflict information, so CopyConflictInfo marks
                        // it ChildChanged and clears its XmiId and owner id. That is why both are
                        // set explicitly below.
                        var parentConflictData = GetXmiEntityConflictData(session, compareContext.XmiDictionaryOfOriginalOrRevision, null, parentEntityInfo.XmiId);
                        SetWrapperPropertyConflict(embeddedPropertyKind, parentEntityInfo.EntityType, parentConflictData);
                        // Only the direct owner of an embedded property can be promoted to an
                        // Attribute conflict. Resetting the kind keeps higher ancestors at
                        // ChildChanged.
                        embeddedPropertyKind = EmbeddedPropertyKind.None;

                        parentConflictData.HierarchicalOwnerEntityId = GetHierarchicalOwnerId(hierarchicalOwnerEntityId);
                        parentConflictData.XmiId = parentEntityInfo.XmiId;
                        AddConflictData(conflictEntities, hierarchicalOwnerEntityId, parentConflictData);
                    }
                    else
                    {
                        // When an entry already exists, it is promoted only if it is still a
                        // ChildChanged placeholder. A real conflict keeps the kind it got from its
                        // own conflict information.
                        ConflictEntityViewData existingConflict = existingConflicts.FirstOrDefault();
                        if (existingConflict != null && existingConflict.ConflictKind == ConflictKind.ChildChanged)
                        {
                            SetWrapperPropertyConflict(embeddedPropertyKind, parentEntityInfo.EntityType, existingConflict);
                        }

                        embeddedPropertyKind = EmbeddedPropertyKind.None;
                    }

                    hierarchicalOwnerEntityId = GetHierarchicalOwnerId(hierarchicalOwnerEntityId);
                    if (hierarchicalOwnerEntityId == string.Empty || contextEntityInformation.XmiId == parentEntityInfo.XmiId)
                    {
                        loopParents = false;
                    }
                }
            }

            // The dictionary now holds real conflicts and ancestor placeholders. Order across
            // conflicts does not matter: a placeholder added before its own conflict is processed
            // is later filled in by QueryConflictViewData.
            return GetConflictBrowser(session, compareContext, contextElementOrRevision, contextEntityInformation, conflictEntities);
        }

        /// <summary>
        /// Only the first entry stored under the context's hierarchical id becomes the root. Its
        /// descendants are then attached recursively.
        /// </summary>
        private static ConflictBrowserViewData GetConflictBrowser(RiaSession session, ActiveXmiConflictInformation context, object contextElementOrRevision, XmiEntityInformation contextEntityInformation, Dictionary<string, IList<ConflictEntityViewData>> conflictEntities)
        {
            var conflictBrowser = new ConflictBrowserViewData
            {
                ConflictEntities = new RiaFramework.RiaViewData.ViewDataCollection<ConflictEntityViewData>()
            };

            conflictBrowser.EntityId = session.GetEntityId(contextElementOrRevision);

            IList<ConflictEntityViewData> entityViewDataList;
            // The context entity's key is expected to be present. The caller only gets here when
            // there is at least one entity to merge, but if no entry has this key, the browser is
            // returned empty.
            if (!conflictEntities.TryGetValue(contextEntityInformation.HierarchicalEntityId, out entityViewDataList))
            {
                return conflictBrowser;
            }

            var rootConflict = entityViewDataList.FirstOrDefault();
            conflictBrowser.ConflictEntities.Add(rootConflict);

            GetSubConflictEntities(rootConflict, conflictEntities);

            return conflictBrowser;
        }

        private static void GetSubConflictEntities(ConflictEntityViewData parentConflict, Dictionary<string, IList<ConflictEntityViewData>> conflictEntities)
        {
            // Children are all entries, in any list, whose owner id equals this entry's
            // hierarchical id. Each call scans the whole dictionary, so the cost grows with the
            // square of the entry count.
            IEnumerable<ConflictEntityViewData> subConflictEntities = conflictEntities.SelectMany(kvp => kvp.Value).Where(c => c.HierarchicalOwnerEntityId == parentConflict.HierarchicalEntityId);
            foreach (var conflictEntity in subConflictEntities)
            {
                parentConflict.SubConflictEntities.Add(conflictEntity);
                GetSubConflictEntities(conflictEntity, conflictEntities);
            }
        }

        /// <summary>
        /// Promotes an owner entry to an Attribute conflict when an embedded property change
        /// belongs to it. Wrapper properties promote only domain elements, domain dependencies and
        /// diagram element types. ElementPosition promotes any IElement owner. Any other owner
        /// keeps its current kind.
        /// </summary>
        private static void SetWrapperPropertyConflict(EmbeddedPropertyKind embeddedPropertyKind, Type ownerType, ConflictEntityViewData ownerConflictData)
        {
            //// The embedded type is not a supported embedded property
            if (embeddedPropertyKind == EmbeddedPropertyKind.None)
            {
                return;
            }

            //// Check if conflict must be promoted to modification conflict
            switch (embeddedPropertyKind)
            {
                case EmbeddedPropertyKind.WrapperProperty:
                    if (ownerType == typeof(IDomainElement) || ownerType == typeof(IDomainDependency) || ConflictEntityHelper.IsTypeOrSubTypeOf(ownerType, typeof(IDiagramElement)))
                    {
                        ownerConflictData.ConflictKind = ConflictKind.Attribute;
                    }

                    break;

                case EmbeddedPropertyKind.ElementProperty:
                    if (typeof(IElement).IsAssignableFrom(ownerType))
                    {
                        ownerConflictData.ConflictKind = ConflictKind.Attribute;
                    }

                    break;
            }
        }

        private static string GetIdFromHierarchicalId(string hierarchicalEntityId)
        {
            // Empty segments are dropped so that a trailing comma does not yield an empty last id.
            // For example, "a,b,c," gives "c".
            return hierarchicalEntityId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Last();
        }

        private static void QueryConflictViewData(ActiveXmiConflictInformation context, XmiConflictInformation conflictInformation, RiaSession session, Dictionary<string, IList<ConflictEntityViewData>> conflictEntities)
        {
            // A conflict deleted in the source exists only in the revision file, so both the map
            // and the XMI id come from the revision side.
            bool isRevision = conflictInformation.ConflictKind == XmiImportConflictKind.DeletedInSource;
            var entityMap = isRevision ? context.XmiDictionaryOfRevision : context.XmiDictionaryOfOriginalOrRevision;
            string contextXmiId = isRevision ? conflictInformation.RevisionXmiId : conflictInformation.XmiId;

            IList<ConflictEntityViewData> existingConflictData;
            if (conflictEntities.TryGetValue(conflictInformation.HierarchicalEntityId, out existingConflictData))
            {
                ConflictEntityViewData existingConflict = existingConflictData.FirstOrDefault();
                // An entry with an empty ConflictInfoUuid is a parent placeholder created without
                // conflict information. It is filled in place so the entity appears once, keeping
                // any children already linked to its hierarchical id.
                if (existingConflict != null && existingConflict.ConflictInfoUuid == Guid.Empty)
                {
                    InitializeConflictEntityViewData(existingConflict, entityMap, conflictInformation, contextXmiId);
                    return;
                }
            }

            //// Create a new entity view since no placeholder existed
            var actualConflictData = GetXmiEntityConflictData(session, entityMap, conflictInformation, contextXmiId);
            // The new entry is keyed by the hierarchical id read from the entity map. If the XMI
            // id is not in that map, InitializeConflictEntityViewData returns early and that id
            // stays unset on the entry.
            AddConflictData(conflictEntities, actualConflictData.HierarchicalEntityId, actualConflictData);
        }

        private static void AddConflictData(Dictionary<string, IList<ConflictEntityViewData>> conflictEntities, string hierarchicalEntityId, ConflictEntityViewData conflictData)
        {
            IList<ConflictEntityViewData> existingList;
            if (conflictEntities.TryGetValue(hierarchicalEntityId, out existingList))
            {
                existingList.Add(conflictData);
            }
            else
            {
                conflictEntities.Add(hierarchicalEntityId, new List<ConflictEntityViewData> { conflictData });
            }
        }

        /// <summary>
        /// Entries start with selection disabled and with empty referenced and sub-conflict
        /// collections. A null conflictInformation produces a ChildChanged placeholder.
        /// </summary>
        private static ConflictEntityViewData GetXmiEntityConflictData(RiaSession session, XmiEntityMap contextEntityMap, ConflictInformation conflictInformation, string contextXmiId)
        {
            var conflictData = new ConflictEntityViewData()
            {
                MultiVariantKind = default(MultiVariantKind),
                IsSelectionDisabled = true,
                ReferencedEntities = new RiaFramework.RiaViewData.ViewDataCollection<ReferencedEntityViewData>(),
                SubConflictEntities = new RiaFramework.RiaViewData.ViewDataCollection<ConflictEntityViewData>()
            };

            InitializeConflictEntityViewData(conflictData, contextEntityMap, conflictInformation, contextXmiId);
            return conflictData;
        }

        private static void InitializeConflictEntityViewData(ConflictEntityViewData conflictData, XmiEntityMap contextEntityMap, ConflictInformation conflictInformation, string contextXmiId)
        {
            CopyConflictInfo(conflictData, conflictInformation);

            XmiEntityInformation entityInformation;
            // When the entity is missing from the map, only the copied conflict data is kept.
            // Name, type, stereotype and hierarchical id stay unset.
            if (!contextEntityMap.TryGetEntityByXmiId(contextXmiId, out entityInformation))
            {
                return;
            }

            string referenceKey;
            string localizedEntityName;
            conflictData.Name = XmiMergeEntityNameResolver.GetNewEntityName(contextEntityMap, entityInformation, out referenceKey, out localizedEntityName);
            conflictData.NameLocalizationKey = referenceKey;

            string stereoTypeName = null;
            string stereoTypeHierarchy = null;
            // A direct StereoType attribute takes precedence. Without one, the stereotype is
            // looked up through a group item's target, which covers only ElementGroupItem
            // entities.
            string stereoTypeId = XmiAttributeHelper.GetAttribute(entityInformation.Attributes, "StereoType");
            if (!string.IsNullOrWhiteSpace(stereoTypeId))
            {
                // localizedEntityName is passed as the redirected stereotype id. When it resolves
                // in the map, the hierarchy is built from that entity, while the name still comes
                // from the directly referenced stereotype.
                TryGetStereoTypeNameAndHierarchy(contextEntityMap, stereoTypeId, localizedEntityName, ref stereoTypeName, ref stereoTypeHierarchy);
            }
            else
            {
                TryGetStereoTypeInformation(contextEntityMap, entityInformation, out stereoTypeName, out stereoTypeHierarchy);
            }

            conflictData.EntityType = entityInformation.EntityType.FullName;
            conflictData.HierarchicalEntityId = entityInformation.HierarchicalEntityId;

            ConflictEntityHelper.SetNameAndStereoTypeFromXmi(conflictData, entityInformation.EntityType, stereoTypeName, stereoTypeHierarchy, entityInformation.Attributes);
        }

        private static void CopyConflictInfo(ConflictEntityViewData conflictData, ConflictInformation conflictInformation)
        {
            // Both ids are cleared first so that a reused placeholder or a null conflict never
            // keeps stale values.
            conflictData.XmiId = string.Empty;
            conflictData.ParentXmiId = string.Empty;

            if (conflictInformation == null)
            {
                conflictData.ConflictKind = ConflictKind.ChildChanged;
                return;
            }

            conflictData.ConflictKind = GetEntityConflictKind(conflictInformation.ConflictKind);
            conflictData.Description = conflictInformation.Description;
            conflictData.ConflictInfoUuid = conflictInformation.ConflictInformationUuid;
            conflictData.IsInvalid = conflictInformation.IsInvalid;
            // The owner id is taken from the conflict's hierarchical path, e.g. "a,b,c," gives
            // "a,b,", which links the entry to its parent in GetSubConflictEntities.
            conflictData.HierarchicalOwnerEntityId = GetHierarchicalOwnerId(conflictInformation.HierarchicalEntityId);

            EntityIdentifier parentIdentifier = conflictInformation.ParentIdentifier;
            conflictData.XmiId = string.IsNullOrWhiteSpace(conflictInformation.XmiId) ? string.Empty : conflictInformation.XmiId;
            if (conflictInformation.ParentIdentifier == null)
            {
                conflictData.ParentXmiId = string.Empty;
            }
            else
            {
                // ParentXmiId is the owner path of the parent's hierarchical XMI id, not the
                // parent's own id. A blank id gives an empty string.
                conflictData.ParentXmiId = string.IsNullOrWhiteSpace(parentIdentifier.HierarchicalXmiId) ? string.Empty : GetHierarchicalOwnerId(parentIdentifier.HierarchicalXmiId);
            }
        }

        private static string GetStereoTypeHierarchy(XmiEntityMap entityMap, XmiEntityInformation stereoType)
        {
            if (entityMap == null)
            {
                throw new ArgumentNullException("entityMap");
            }

            if (stereoType == null)
            {
                throw new ArgumentNullException("stereoType");
            }

            // Produces the stereotype name followed by each super stereotype name, joined by "|",
            // e.g. "Child|Base|Root". The walk ends at the first SuperStereotype reference that
            // does not resolve in the map.
            StringBuilder stringBuilder = new StringBuilder(XmiAttributeHelper.GetNameAttribute(stereoType.Attributes));
            XmiEntityInformation superStereoType;
            if (!entityMap.TryGetEntityByXmiId(XmiAttributeHelper.GetAttribute(stereoType.Attributes, "SuperStereotype"), out superStereoType))
            {
                return stringBuilder.ToString();
            }

            do
            {
                stringBuilder.Append("|");
                stringBuilder.Append(XmiAttributeHelper.GetNameAttribute(superStereoType.Attributes));

                if (!entityMap.TryGetEntityByXmiId(
                    XmiAttributeHelper.GetAttribute(superStereoType.Attributes, "SuperStereotype"),
                    out superStereoType))
                {
                    superStereoType = null;
                }
            }
            while (superStereoType != null);

            return stringBuilder.ToString();
        }

        private static ConflictKind GetEntityConflictKind(XmiImportConflictKind conflictKind)
        {
            // Only the two deletion kinds map one-to-one. Every other import conflict kind is
            // shown as an Attribute conflict.
            return conflictKind == XmiImportConflictKind.DeletedInTarget ? ConflictKind.DeletedInTarget : (conflictKind == XmiImportConflictKind.DeletedInSource ? ConflictKind.DeletedInSource : ConflictKind.Attribute);
        }

        private static string GetHierarchicalOwnerId(string hierarchicalEntityId)
        {
            // A path with no comma has no owner. "a," also yields an empty owner, because after
            // the trailing comma is removed no comma is left.
            if (!hierarchicalEntityId.Contains(","))
            {
                return string.Empty;
            }

            if (hierarchicalEntityId.EndsWith(","))
            {
                // The trailing comma is removed first so that the next LastIndexOf finds the
                // separator before the last id. For example, "a,b,c," becomes "a,b,c", and the
                // owner is then "a,b,".
                hierarchicalEntityId = hierarchicalEntityId.Remove(hierarchicalEntityId.LastIndexOf(','));
            }

            return hierarchicalEntityId.Substring(0, hierarchicalEntityId.LastIndexOf(',') + 1); 
        }

        /// <summary>
        /// Returns embedded kind of the given entity type or none if the type does not represent a embedded entity type.
        /// </summary>
        /// <param name="entityType">entity type</param>
        /// <returns>embedded kind</returns>
        private static EmbeddedPropertyKind GetEmbeddedPropertyKind(Type entityType)
        {
            // ElementPosition is checked first and classed as an element property. The three
            // domain property interfaces are wrapper properties. Matches are by exact type, so
            // derived types return None.
            if (entityType == typeof(ElementPosition))
            {
                return EmbeddedPropertyKind.ElementProperty;
            }
            else if (IsDomainPropertyType(entityType))
            {
                return EmbeddedPropertyKind.WrapperProperty;
            }

            return EmbeddedPropertyKind.None;
        }

        /// <summary>
        /// Find out if an entity is a domain property.
        /// </summary>
        /// <param name="entityType">The entity type of the entity to check</param>
        /// <returns>true if type is domain property</returns>
        private static bool IsDomainPropertyType(Type entityType)
        {
            // Types are compared by identity, so only these three interface types match, not types
            // that implement them.
            return entityType == typeof(IDomainElementProperty)
                || entityType == typeof(IDiagramElementProperty)
                || entityType == typeof(IDomainDependencyProperty);
        }

        private static bool TryGetStereoTypeNameAndHierarchy(
            XmiEntityMap contextEntityMap,
            string stereoTypeId,
            string redirectedStereoTypeId,
            ref string stereoTypeName,
            ref string stereoTypeHierarchy)
        {
            // Returns false and leaves both ref values unchanged when the id is blank or does not
            // resolve, so the caller keeps its earlier values, null here.
            if (string.IsNullOrWhiteSpace(stereoTypeId))
            {
                return false;
            }

            XmiEntityInformation userFriendlyStereoType;
            if (!contextEntityMap.TryGetEntityByXmiId(stereoTypeId, out userFriendlyStereoType))
            {
                return false;
            }

            // The hierarchy may come from the redirected stereotype while the displayed name
            // always comes from the one referenced directly.
            XmiEntityInformation deepStereoType = userFriendlyStereoType;
            XmiEntityInformation possiblyRealStereoType;
            if (!string.IsNullOrWhiteSpace(redirectedStereoTypeId)
                && contextEntityMap.TryGetEntityByXmiId(redirectedStereoTypeId, out possiblyRealStereoType))
            {
                deepStereoType = possiblyRealStereoType;
            }

            stereoTypeName = XmiAttributeHelper.GetNameAttribute(userFriendlyStereoType.Attributes);
            stereoTypeHierarchy = GetStereoTypeHierarchy(contextEntityMap, deepStereoType);

            return true;
        }

        private static bool TryGetStereoTypeInformation(XmiEntityMap context, XmiEntityInformation entityInfo, out string stereoTypeName, out string stereoTypeHierarchy)
        {
            stereoTypeName = null;
            stereoTypeHierarchy = null;
            // Only group items borrow a stereotype, and they take it from the entity named by
            // their GroupItemTarget attribute. Any other type returns false with both outputs
            // null.
            if (entityInfo.EntityType != typeof(ElementGroupItem))
            {
                return false;
            }

            string targetXmiId = XmiAttributeHelper.GetAttribute(entityInfo.Attributes, "GroupItemTarget");
            XmiEntityInformation groupItemTarget;
            if (!context.TryGetEntityByXmiId(targetXmiId, out groupItemTarget))
            {
                return false;
            }

            var stereoTypeId = XmiAttributeHelper.GetAttribute(groupItemTarget.Attributes, "StereoType");
            return !string.IsNullOrWhiteSpace(stereoTypeId)
                   && TryGetStereoTypeNameAndHierarchy(context, stereoTypeId, null, ref stereoTypeName, ref stereoTypeHierarchy);
        }
    }
}
