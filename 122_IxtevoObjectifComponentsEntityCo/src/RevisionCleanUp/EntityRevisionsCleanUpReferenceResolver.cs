/*
 * Finds foreign-key references to revisions held in an EntityRevisionsCleanUpCacheManager, pulls
 * more revision trees into that cache, and marks revisions as stubs.
 * ResolveExternalEntityRevisions runs the passes in order. It first records every reference into
 * cached revisions, flagging a reference as external when its referencing entity is not cached. It
 * then collects the revision trees behind removable entities, dashboard elements and
 * uuid-referencing settings, and finally invokes the stub action stored with each external
 * reference that is left. Collection runs over the NHibernate session through
 * CollectEntityRevisionsWithChildren and the Collect...Children methods. Stub marking climbs to
 * parents, follows recorded references and descends to property children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUpInfrastructure;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using log4net;
using NHibernate;
using ISession = NHibernate.ISession;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUp
{
    /// <summary>
    /// One instance serves one clean-up run. It holds the NHibernate session, the shared cache
    /// manager and the removable-entity list for that run. ResolveExternalEntityRevisions runs all
    /// passes in order. The internal Collect...Children methods can also be called on their own
    /// with a list of owner ids, and they then only add revisions to the cache.
    /// </summary>
    public class EntityRevisionsCleanUpReferenceResolver
    {
        /// <summary>
        /// Taken from the RiaSession in the constructor. Every revision query, every load of a
        /// referencing revision, and the loading and removal of live IDomainElement entities go
        /// through this one session.
        /// </summary>
        private readonly ISession _nhSession;
        /// <summary>
        /// Read once in the constructor and later filtered three ways: removable entities or
        /// removable settings with a foreign key, dashboard elements, and settings with domain
        /// element uuid reference properties. An entry that matches more than one filter is
        /// processed by each pass it matches.
        /// </summary>
        private readonly ICollection<RemovableEntityInfo> _removableEntityInfos;
        /// <summary>
        /// Shared with the caller, which sees all results in the same instance. The collect pass
        /// starts by reading ids out of it, so it must already hold the revisions to clean up, or
        /// every collector returns at once. The resolver adds revisions, records references and
        /// marks stubs only through this object.
        /// </summary>
        private readonly EntityRevisionsCleanUpCacheManager _cacheManager;
        /// <summary>
        /// The RiaSession given to the constructor, kept beside the NHibernate session that is
        /// taken from it.
        /// </summary>
        private readonly RiaSession _riaSessionInstance;

        /// <summary>
        /// Wires the resolver to the caller's session and cache manager. Nothing is queried here
        /// except the removable-entity list. Entities registered after construction are therefore
        /// not seen by this instance.
        /// </summary>
        public EntityRevisionsCleanUpReferenceResolver(RiaSession session, EntityRevisionsCleanUpCacheManager cacheManager)
        {
            // Every query in this class uses this session, so revisions and live entities are read
            // in the caller's session.
            _nhSession = session.GetNHibernateSession();
            _cacheManager = cacheManager;
            _riaSessionInstance = session;
            // Loaded eagerly here, so all three resolve passes filter the same snapshot of
            // removable entity infos.
            _removableEntityInfos = RemovableEntityAttributeExtensions.GetAllRemovableEntities();
        }

        /// <summary>
        /// Runs the passes in a fixed order. References are collected first, so the resolve passes
        /// have reference infos to look up. The three resolve passes then pull revision trees into
        /// the cache. Stub marking runs last, so it sees the external references that are left
        /// after all of them. Start, end and total time are logged at Info level.
        /// </summary>
        internal void ResolveExternalEntityRevisions()
        {
            _logger.Info("Resolving entity revision references for clean up of entity revisions started.");
            // Each inner pass starts its own Stopwatch. This outer one measures the whole run,
            // including the logging of every pass.
            Stopwatch watch = Stopwatch.StartNew();

            // Fills the cache manager's reference infos. The resolve passes and the stub pass both
            // read those infos, so this call has to stay first.
            CollectExternalEntityRevisions();
            // Handles entries flagged as removable entities or removable settings with a foreign
            // key. Their referencing revisions and child trees are added to the cache.
            ResolveRemovableExternalReferences();
            // Handles dashboard elements whose referencing domain element revisions come back from
            // the deleted-revision query.
            ResolveRemovableDashBoardElementReferences();
            // The only pass that changes live data: it calls Remove on matching persistent
            // IDomainElement entities after their revisions are collected.
            ResolveRemovableExternalSettingsReferences();
            // Invokes the stored stub action of every external reference still registered once the
            // passes above are done.
            MarkContextRevisionsAsStubForExternalReferences();

            watch.Stop();
            _logger.Info($"Resolving entity revision references for clean up of entity revisions finished ({GetExecutionTimeAsString(watch)}).");
        }

        /// <summary>
        /// Each action was created in CollectReferencingEntityRevisions. When run, it calls
        /// MarkRevisionAsStub for the referenced revision at the referencing revision's point.
        /// Marking one revision can spread to its parents, to the references recorded for it and to
        /// its property children, so one action may flag many revisions.
        /// </summary>
        private void MarkContextRevisionsAsStubForExternalReferences()
        {
            _logger.Info($"Marking revisions as stub for clean up of entity revisions started.");
            Stopwatch watch = Stopwatch.StartNew();

            // The list is fetched once before the loop. Actions invoked here work on the revision
            // cache and do not re-read this list.
            IList<RevisionReferenceInfo> externalReferenceInfos = _cacheManager.GetExternalReferenceInfos();
            foreach (RevisionReferenceInfo externalReferenceInfo in externalReferenceInfos)
            {
                // Every reference info added in this class gets a lambda from
                // CollectReferencingEntityRevisions, so those infos have an action to invoke here.
                externalReferenceInfo.MarkRevisionAsStubAction.Invoke();
            }

            watch.Stop();
            _logger.Info($"Marking revisions as stub for clean up of entity revisions finished ({GetExecutionTimeAsString(watch)}).");
        }

        /// <summary>
        /// Runs one collector per referenced revision type. Each collector reads the ids of that
        /// type already in the cache and registers every foreign key pointing at them. None of the
        /// collectors calls AddEntityRevisionsToCache, so the order of these calls does not change
        /// which ids a later collector reads.
        /// </summary>
        private void CollectExternalEntityRevisions()
        {
            _logger.Info("Collecting of entity revision references for clean up of entity revisions started.");
            Stopwatch watch = Stopwatch.StartNew();

            // Element references come first and form the largest group. They cover plain foreign
            // keys into any cached element, followed by keys into derived element types such as
            // ActivityRevision or UserRevision, each read from its own derived-type id list.
            CollectIElementRevisionReferencingEntityRevisions();
            CollectIPropertyTypeRevisionReferencingEntityRevisions();
            CollectRemoteServiceAuthenticationRevisionReferencingEntityRevisions();
            CollectAvailableDocumentTemplateForStereotypeRevisionReferencingEntityRevisions();
            CollectCostCategoryRevisionReferencingEntityRevisions();
            CollectCustomizedViewTypePathRevisionReferencingEntityRevisions();
            CollectGeographicalRegionRevisionReferencingEntityRevisions();
            CollectGlobalSettingGroupRevisionReferencingEntityRevisions();
            CollectHierarchicalQueryJoinRevisionReferencingEntityRevisions();
            CollectIEnumPropertyTypeValueRevisionReferencingEntityRevisions();
            CollectIEventTypeRevisionReferencingEntityRevisions();
            CollectIStereoTypeRevisionReferencingEntityRevisions();
            CollectRemoteProjectRevisionReferencingEntityRevisions();
            CollectWorkingTypeRevisionReferencingEntityRevisions();

            watch.Stop();
            _logger.Info($"Collecting of entity revision references for clean up of entity revisions finished ({GetExecutionTimeAsString(watch)}).");

            // Logs the external references found so far. They are logged again after
            // ResolveRemovableExternalReferences, so the two lists can be compared in the log.
            LogRemainingExternalReferences();
        }

        /// <summary>
        /// For each removable entity, or removable setting with a foreign key, maps its entity type
        /// to a revision type and resolves the external references to it. An entity type with no
        /// revision type in the cache manager is skipped. Types that never had revisions therefore
        /// add nothing here.
        /// </summary>
        private void ResolveRemovableExternalReferences()
        {
            _logger.Info("Resolve of removable external references for clean up of entity revisions started.");
            Stopwatch watch = Stopwatch.StartNew();

            // Where yields each entry at most once, so an entry with both flags set is still
            // resolved only once.
            foreach (RemovableEntityInfo removableEntityInfo in _removableEntityInfos.Where(r => r.IsRemovableEntity || r.IsRemovableSettingWithForeignKey))
            {
                // A null result means the cache manager knows no revision type for the entity
                // type. Skipping it keeps null away from the IsAssignableFrom chain in
                // CollectEntityRevisionsWithChildren.
                Type revisionType = _cacheManager.GetRevisionTypeForEntityType(removableEntityInfo.EntityType);
                if (revisionType == null)
                    continue;
                // The revision type and the entry go on together, because the reference lookup
                // needs both the type and the wrapper's full name.
                ResolveRemovableExternalReference(revisionType, removableEntityInfo);
            }

            watch.Stop();
            _logger.Info($"Resolve of removable external references for clean up of entity revisions finished ({GetExecutionTimeAsString(watch)}).");

            // Logged a second time, so the references left after this pass can be compared with
            // those listed after collection. The dashboard and settings passes do not log this
            // list.
            LogRemainingExternalReferences();
        }

        /// <summary>
        /// Passes on only the entries flagged as having domain element uuid reference properties.
        /// The per-entry method checks for itself whether the property map is missing or empty and
        /// whether the entity type is an IDomainElement.
        /// </summary>
        private void ResolveRemovableExternalSettingsReferences()
        {
            _logger.Info("Resolve of removable external settings references for clean up of entity revisions started.");
            Stopwatch watch = Stopwatch.StartNew();

            // Unlike the foreign-key pass, no revision type is looked up here. The per-entry
            // method resolves revision types for the referenced element types instead.
            foreach (RemovableEntityInfo removableEntityInfo in _removableEntityInfos.Where(r => r.IsRemovableSettingWithDomainElementUuidReferenceProperty))
            {
                ResolveSettingWithDomainElementUuidReferencePropertyReferences(removableEntityInfo);
            }

            watch.Stop();
            _logger.Info($"Resolve of removable external settings references for clean up of entity revisions finished ({GetExecutionTimeAsString(watch)}).");
        }

        /// <summary>
        /// Handles entries flagged as dashboard elements. The per-entry method returns early when a
        /// wrapper type is missing, the entity type is not an IDomainElement, or any lookup comes
        /// back empty.
        /// </summary>
        private void ResolveRemovableDashBoardElementReferences()
        {
            _logger.Info("Resolve of removable dashboard element references for clean up of entity revisions started.");
            Stopwatch watch = Stopwatch.StartNew();

            // Each dashboard entry is handled on its own. An entry with nothing to resolve returns
            // before the cache manager is prepared.
            foreach (RemovableEntityInfo removableEntityInfo in _removableEntityInfos.Where(r => r.IsDashBoardElement))
            {
                ResolveRemovableDashBoardElementReference(removableEntityInfo);
            }

            watch.Stop();
            _logger.Info($"Resolve of removable dashboard element references for clean up of entity revisions finished ({GetExecutionTimeAsString(watch)}).");
        }

        /// <summary>
        /// Looks up the external reference infos for revisionType and the wrapper's full name. The
        /// ids of the referencing entities in those infos are then collected as revisions of
        /// revisionType, together with their children, with removeFromExternalReferences set.
        /// </summary>
        private void ResolveRemovableExternalReference(Type revisionType, RemovableEntityInfo removableEntityInfo)
        {
            // The null-conditional passes null as the wrapper name when the entry has no
            // WrapperType. The lookup still runs with that null.
            IList<RevisionReferenceInfo> removableReferenceInfos = _cacheManager.GetExternalRemovableReferenceInfos(revisionType, removableEntityInfo.WrapperType?.FullName);
            // With no infos the method returns before PrepareForReferenceCollection, so types
            // without references leave the cache manager untouched.
            if (removableReferenceInfos.Count == 0)
                return;

            // Called right before each collection in every resolve pass. Each such collection then
            // runs with removeFromExternalReferences set to true.
            _cacheManager.PrepareForReferenceCollection();
            // Several infos can share a referencing entity, so the ids are deduplicated first. For
            // example, infos with ids 7, 7 and 9 give the list [7, 9] for the revision query.
            CollectEntityRevisionsWithChildren(revisionType, removableReferenceInfos.Select(i => i.ReferencingEntityOriginalId).Distinct().ToList(), true);
        }

        /// <summary>
        /// Handles removable settings whose properties hold the unique identifier of another domain
        /// element instead of a foreign key. For each property, the identifiers cached for the
        /// referenced type's revisions are matched against that property on elements of the
        /// setting's wrapper type. The matching elements have their revision trees collected, and
        /// those still persistent are then removed as live entities.
        /// </summary>
        private void ResolveSettingWithDomainElementUuidReferencePropertyReferences(RemovableEntityInfo removableEntityInfo)
        {
            // The null check must stay ahead of the Count check two lines down. A map that is
            // present but empty is handled there.
            if (removableEntityInfo.DomainElementUuidReferenceProperties == null) return;
            if (!typeof(IDomainElement).IsAssignableFrom(removableEntityInfo.EntityType)) return;
            if (removableEntityInfo.DomainElementUuidReferenceProperties.Count == 0) return;

            // Key is used as the property name to query and Value as the entity type whose
            // revisions supply the identifiers.
            foreach (KeyValuePair<string, Type> referencedElementTypes in removableEntityInfo.DomainElementUuidReferenceProperties)
            {
                string uniqueIdentifierPropertyName = referencedElementTypes.Key;
                Type referencedElementEntityType = referencedElementTypes.Value;
                // Only the revision type is used further. It keys the unique identifier lookup in
                // the cache manager.
                Type referencedElementRevisionType = _cacheManager.GetRevisionTypeForEntityType(referencedElementEntityType);

                // A referenced type without cached unique identifiers is skipped, and no query is
                // run for that property.
                if (_cacheManager.TryGetEntityUniqueIdentifiersFromCache(referencedElementRevisionType, out List<string> entityUniqueIdentifiers))
                {
                    // The session query receives the cached identifiers, the wrapper's full type
                    // name and the property name, and returns the original ids of the matching
                    // domain elements.
                    List<long> removedElementOriginalIds = _nhSession.QueryDomainElementsOriginalIdsByReferencedElementUniqueIdentifierProperty(entityUniqueIdentifiers, removableEntityInfo.WrapperType.FullName, uniqueIdentifierPropertyName);
                    // No matches means nothing to collect or remove for this property. The loop
                    // goes on to the next pair without preparing the cache manager.
                    if (removedElementOriginalIds.Count == 0)
                        continue;

                    // Prepared once for each property with matches, so one setting entry can
                    // trigger several collections.
                    _cacheManager.PrepareForReferenceCollection();
                    // As in the other passes, removeFromExternalReferences is true here, so
                    // these revisions are collected and taken off the external references.
                    CollectEntityRevisionsWithChildren(typeof(IDomainElementRevision), removedElementOriginalIds, true);

                    // Runs after the revisions are collected. Each matched id is then loaded as a
                    // live IDomainElement through the same session.
                    foreach (var entityRevisionOriginalId in removedElementOriginalIds)
                    {
                        var removedEntity = _nhSession.Get<IDomainElement>(entityRevisionOriginalId);
                        // Ids with no live entity, and entities that are not persistent, are
                        // passed over. Only existing persistent entities are removed.
                        if (removedEntity != null && removedEntity.IsEntityPersistent)
                        {
                            removedEntity.Remove();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles removable dashboard elements. The external references to the entity's revision
        /// type made through the wrapper type give distinct referencing ids. These ids are passed
        /// to GetDeletedDomainElementRevisionEntityOriginalIds, and only the ids it returns are
        /// collected as IDomainElementRevision trees.
        /// </summary>
        private void ResolveRemovableDashBoardElementReference(RemovableEntityInfo removableEntityInfo)
        {
            // The wrapper's full name is needed for the reference lookup below, so entries without
            // a wrapper type stop here.
            if (removableEntityInfo.WrapperType == null) return;
            if (!typeof(IDomainElement).IsAssignableFrom(removableEntityInfo.EntityType)) return;

            // Maps the dashboard entity type to its revision type. That type selects which
            // external reference infos belong to this entry.
            Type removableDashBoardElementRevisionType = _cacheManager.GetRevisionTypeForEntityType(removableEntityInfo.EntityType);
            // Uses the same cache manager lookup as the foreign-key pass, but with the wrapper
            // type guaranteed by the guard above.
            IList<RevisionReferenceInfo> removableReferenceInfos = _cacheManager.GetExternalRemovableReferenceInfos(removableDashBoardElementRevisionType, removableEntityInfo.WrapperType.FullName);
            // All early returns in this method sit before PrepareForReferenceCollection, so a
            // dashboard type with nothing to resolve does not touch the cache manager.
            if (removableReferenceInfos.Count == 0) return;

            // Several references can come from one dashboard entity. For example, referencing ids
            // 12, 12 and 30 give [12, 30].
            List<long> removableDashBoardEntityOriginalIds = removableReferenceInfos.Select(i => i.ReferencingEntityOriginalId).Distinct().ToList();
            if (removableDashBoardEntityOriginalIds.Count == 0) return;

            // Only the ids this session query returns go on to collection. An empty result ends
            // the method.
            List<long> removableDomainElementRevisionEntityIds = _nhSession.GetDeletedDomainElementRevisionEntityOriginalIds(removableDashBoardEntityOriginalIds);
            if (removableDomainElementRevisionEntityIds.Count == 0) return;

            // Prepared once for each dashboard entry that has deleted domain element revisions,
            // right before the collection that uses them.
            _cacheManager.PrepareForReferenceCollection();
            CollectEntityRevisionsWithChildren(typeof(IDomainElementRevision), removableDomainElementRevisionEntityIds, true);
        }

        /// <summary>
        /// Dispatches on revisionType through an if-else chain. The first branch whose type
        /// IsAssignableFrom revisionType queries the revisions of entityOriginalIds by that type's
        /// id column and adds them to the cache. Owner branches pass the returned ids to their
        /// Collect...Children method. A revisionType matching no branch collects nothing.
        /// </summary>
        private void CollectEntityRevisionsWithChildren(Type revisionType, List<long> entityOriginalIds, bool removeFromExternalReferences = false)
        {
            // The chain stops at the first match, so a new branch must go before any broader type
            // it derives from. Otherwise the broader branch takes it.
            if (typeof(IElementRevision).IsAssignableFrom(revisionType))
            {
                // Queried by the column "IElementId". The ids returned by
                // AddEntityRevisionsToCache become the owners for all element child relations.
                // removeFromExternalReferences is handed down unchanged, so the whole tree is
                // collected under the same setting.
                List<long> ownerEntityOriginalIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<IElementRevision>(entityOriginalIds, "IElementId"), removeFromExternalReferences);
                CollectIElementRevisionChildren(ownerEntityOriginalIds, removeFromExternalReferences);
            }
            else if (typeof(IPropertyTypeRevision).IsAssignableFrom(revisionType))
            {
                // Property types own children of their own: properties that use them as default,
                // and enum values of cached enum property types.
                List<long> propertyTypeOriginalIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<IPropertyTypeRevision>(entityOriginalIds, "IPropertyTypeId"), removeFromExternalReferences);
                CollectIPropertyTypeRevisionChildren(propertyTypeOriginalIds, removeFromExternalReferences);
            }
            else if (typeof(RemoteServiceAuthenticationRevision).IsAssignableFrom(revisionType))
            {
                // A leaf branch. The revisions are added to the cache and the returned ids are
                // dropped, because no child relation of this type is collected in this class.
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<RemoteServiceAuthenticationRevision>(entityOriginalIds, "RemoteServiceAuthenticationId"), removeFromExternalReferences);
            }
            else if (typeof(AcceptedActivityPortStateRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<AcceptedActivityPortStateRevision>(entityOriginalIds, "AcceptedActivityPortStateId"), removeFromExternalReferences);
            }
            else if (typeof(ActivityBudgetRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ActivityBudgetRevision>(entityOriginalIds, "ActivityBudgetId"), removeFromExternalReferences);
            }
            else if (typeof(ActivityCostRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ActivityCostRevision>(entityOriginalIds, "ActivityCostId"), removeFromExternalReferences);
            }
            else if (typeof(ActivityWorkingTimeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ActivityWorkingTimeRevision>(entityOriginalIds, "ActivityWorkingTimeId"), removeFromExternalReferences);
            }
            else if (typeof(AssignedResourcePoolRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<AssignedResourcePoolRevision>(entityOriginalIds, "AssignedResourcePoolId"), removeFromExternalReferences);
            }
            else if (typeof(AvailableDocumentTemplateForStereotypeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<AvailableDocumentTemplateForStereotypeRevision>(entityOriginalIds, "AvailableDocumentTemplateForStereotypeId"), removeFromExternalReferences);
            }
            else if (typeof(AvailableHierarchicalQueryForStereotypeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<AvailableHierarchicalQueryForStereotypeRevision>(entityOriginalIds, "AvailableHierarchicalQueryForStereotypeId"), removeFromExternalReferences);
            }
            else if (typeof(CalendarRevision).IsAssignableFrom(revisionType))
            {
                // Calendars continue down to working weekdays, and from there to working day time
                // intervals.
                List<long> calendarEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<CalendarRevision>(entityOriginalIds, "CalendarId"), removeFromExternalReferences);
                CollectCalendarRevisionChildren(calendarEntityIds, removeFromExternalReferences);
            }
            else if (typeof(ClassExtensionPointConstraintRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ClassExtensionPointConstraintRevision>(entityOriginalIds, "ClassExtensionPointConstraintId"), removeFromExternalReferences);
            }
            else if (typeof(ConfigurableAiAssistantCommandRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ConfigurableAiAssistantCommandRevision>(entityOriginalIds, "ConfigurableAiAssistantCommandId"), removeFromExternalReferences);
            }
            else if (typeof(ConfigurableAiAssistantPromptRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ConfigurableAiAssistantPromptRevision>(entityOriginalIds, "ConfigurableAiAssistantPromptId"), removeFromExternalReferences);
            }
            else if (typeof(ContextElementConfigurationRevision).IsAssignableFrom(revisionType))
            {
                // Context element configurations continue to the available hierarchical query and
                // document template records whose ContextElementConfiguration points at them.
                List<long> contextElementConfigurationEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ContextElementConfigurationRevision>(entityOriginalIds, "ContextElementConfigurationId"), removeFromExternalReferences);
                CollectContextElementConfigurationRevisionChildren(contextElementConfigurationEntityIds, removeFromExternalReferences);
            }
            else if (typeof(CostCategoryRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<CostCategoryRevision>(entityOriginalIds, "CostCategoryId"), removeFromExternalReferences);
            }
            else if (typeof(CostCenterResourceRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<CostCenterResourceRevision>(entityOriginalIds, "CostCenterResourceId"), removeFromExternalReferences);
            }
            else if (typeof(CostCenterWorkingTimeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<CostCenterWorkingTimeRevision>(entityOriginalIds, "CostCenterWorkingTimeId"), removeFromExternalReferences);
            }
            else if (typeof(CustomizedViewAttributeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<CustomizedViewAttributeRevision>(entityOriginalIds, "CustomizedViewAttributeId"), removeFromExternalReferences);
            }
            else if (typeof(CustomizedViewTypePathRevision).IsAssignableFrom(revisionType))
            {
                // Customized view type paths nest. Their children method recurses until a level
                // returns no child paths.
                List<long> customizedViewTypePathEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<CustomizedViewTypePathRevision>(entityOriginalIds, "CustomizedViewTypePathId"), removeFromExternalReferences);
                CollectCustomizedViewTypePathRevisionChildren(customizedViewTypePathEntityIds, removeFromExternalReferences);
            }
            else if (typeof(DatabaseSchemaRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<DatabaseSchemaRevision>(entityOriginalIds, "DatabaseSchemaId"), removeFromExternalReferences);
            }
            else if (typeof(DescriptionTemplateRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<DescriptionTemplateRevision>(entityOriginalIds, "DescriptionTemplateId"), removeFromExternalReferences);
            }
            else if (typeof(ElementGroupCriterionRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ElementGroupCriterionRevision>(entityOriginalIds, "ElementGroupCriterionId"), removeFromExternalReferences);
            }
            else if (typeof(ElementGroupItemRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ElementGroupItemRevision>(entityOriginalIds, "ElementGroupItemId"), removeFromExternalReferences);
            }
            else if (typeof(ElementLockRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ElementLockRevision>(entityOriginalIds, "ElementLockId"), removeFromExternalReferences);
            }
            else if (typeof(ElementPositionRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ElementPositionRevision>(entityOriginalIds, "ElementPositionId"), removeFromExternalReferences);
            }
            else if (typeof(ElementPropertyReferenceRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ElementPropertyReferenceRevision>(entityOriginalIds, "ElementPropertyReferenceId"), removeFromExternalReferences);
            }
            else if (typeof(ElementRankRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ElementRankRevision>(entityOriginalIds, "ElementRankId"), removeFromExternalReferences);
            }
            else if (typeof(EmployeePresenceEntryRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<EmployeePresenceEntryRevision>(entityOriginalIds, "EmployeePresenceEntryId"), removeFromExternalReferences);
            }
            else if (typeof(EmployeePresenceRevision).IsAssignableFrom(revisionType))
            {
                // Employee presences continue to their entries, found through the EmployeePresence
                // column.
                List<long> employeePresenceEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<EmployeePresenceRevision>(entityOriginalIds, "EmployeePresenceId"), removeFromExternalReferences);
                CollectEmployeePresenceRevisionChildren(employeePresenceEntityIds, removeFromExternalReferences);
            }
            else if (typeof(EntityDuplicationSettingsRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<EntityDuplicationSettingsRevision>(entityOriginalIds, "EntityDuplicationSettingsId"), removeFromExternalReferences);
            }
            else if (typeof(ExtensionCommandRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ExtensionCommandRevision>(entityOriginalIds, "ExtensionCommandId"), removeFromExternalReferences);
            }
            else if (typeof(ExtensionParameterRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ExtensionParameterRevision>(entityOriginalIds, "ExtensionParameterId"), removeFromExternalReferences);
            }
            else if (typeof(FileItemRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<FileItemRevision>(entityOriginalIds, "FileItemId"), removeFromExternalReferences);
            }
            else if (typeof(FromCodeReferenceRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<FromCodeReferenceRevision>(entityOriginalIds, "FromCodeReferenceId"), removeFromExternalReferences);
            }
            else if (typeof(FunctionalScopeCompositionRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<FunctionalScopeCompositionRevision>(entityOriginalIds, "FunctionalScopeCompositionId"), removeFromExternalReferences);
            }
            else if (typeof(FunctionalScopeStereotypeConfigurationRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<FunctionalScopeStereotypeConfigurationRevision>(entityOriginalIds, "FunctionalScopeStereotypeConfigurationId"), removeFromExternalReferences);
            }
            else if (typeof(GeographicalRegionRevision).IsAssignableFrom(revisionType))
            {
                // Geographical regions continue to their yearly holidays, found through the
                // GeographicalRegion column.
                List<long> geographicalRegionEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<GeographicalRegionRevision>(entityOriginalIds, "GeographicalRegionId"), removeFromExternalReferences);
                CollectGeographicalRegionRevisionChildren(geographicalRegionEntityIds, removeFromExternalReferences);
            }
            else if (typeof(GlobalSettingGroupRevision).IsAssignableFrom(revisionType))
            {
                // Global setting groups nest through ParentGlobalSettingGroup, so collection
                // recurses one level per nesting depth.
                List<long> globalSettingGroupEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<GlobalSettingGroupRevision>(entityOriginalIds, "GlobalSettingGroupId"), removeFromExternalReferences);
                CollectGlobalSettingGroupRevisionChildren(globalSettingGroupEntityIds, removeFromExternalReferences);
            }
            else if (typeof(GlobalSettingRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<GlobalSettingRevision>(entityOriginalIds, "GlobalSettingId"), removeFromExternalReferences);
            }
            else if (typeof(HierarchicalQueryContextElementRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<HierarchicalQueryContextElementRevision>(entityOriginalIds, "HierarchicalQueryContextElementId"), removeFromExternalReferences);
            }
            else if (typeof(HierarchicalQueryJoinRevision).IsAssignableFrom(revisionType))
            {
                // Hierarchical query joins nest through ParentQueryJoin, so collection recurses
                // until a level has no child joins.
                List<long> hierarchicalQueryJoinEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<HierarchicalQueryJoinRevision>(entityOriginalIds, "HierarchicalQueryJoinId"), removeFromExternalReferences);
                CollectHierarchicalQueryJoinRevisionChildren(hierarchicalQueryJoinEntityIds, removeFromExternalReferences);
            }
            else if (typeof(HierarchicalQueryNavigationInfoRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<HierarchicalQueryNavigationInfoRevision>(entityOriginalIds, "HierarchicalQueryNavigationInfoId"), removeFromExternalReferences);
            }
            else if (typeof(HierarchicalQueryPropertyRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<HierarchicalQueryPropertyRevision>(entityOriginalIds, "HierarchicalQueryPropertyId"), removeFromExternalReferences);
            }
            else if (typeof(HourlyRateRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<HourlyRateRevision>(entityOriginalIds, "HourlyRateId"), removeFromExternalReferences);
            }
            else if (typeof(ICodeRevision).IsAssignableFrom(revisionType))
            {
                // Codes continue to their named codes and from-code references, both found through
                // the Code column.
                List<long> codeEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ICodeRevision>(entityOriginalIds, "ICodeId"), removeFromExternalReferences);
                CollectICodeRevisionChildren(codeEntityIds, removeFromExternalReferences);
            }
            else if (typeof(IDiagramElementPropertyRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<IDiagramElementPropertyRevision>(entityOriginalIds, "IDiagramElementPropertyId"), removeFromExternalReferences);
            }
            else if (typeof(IDomainDependencyPropertyRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<IDomainDependencyPropertyRevision>(entityOriginalIds, "IDomainDependencyPropertyId"), removeFromExternalReferences);
            }
            else if (typeof(IDomainElementPropertyRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<IDomainElementPropertyRevision>(entityOriginalIds, "IDomainElementPropertyId"), removeFromExternalReferences);
            }
            else if (typeof(IEnumPropertyTypeValueRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<IEnumPropertyTypeValueRevision>(entityOriginalIds, "IEnumPropertyTypeValueId"), removeFromExternalReferences);
            }
            else if (typeof(IEventTypeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<IEventTypeRevision>(entityOriginalIds, "IEventTypeId"), removeFromExternalReferences);
            }
            else if (typeof(INamedCodeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<INamedCodeRevision>(entityOriginalIds, "INamedCodeId"), removeFromExternalReferences);
            }
            else if (typeof(IPropertyRevision).IsAssignableFrom(revisionType))
            {
                // Properties continue to the element property references found through the
                // Property column.
                List<long> propertyEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<IPropertyRevision>(entityOriginalIds, "IPropertyId"), removeFromExternalReferences);
                CollectIPropertyRevisionChildren(propertyEntityIds, removeFromExternalReferences);
            }
            else if (typeof(IStateMachineActionRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<IStateMachineActionRevision>(entityOriginalIds, "IStateMachineActionId"), removeFromExternalReferences);
            }
            else if (typeof(IStateMachineGuardRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<IStateMachineGuardRevision>(entityOriginalIds, "IStateMachineGuardId"), removeFromExternalReferences);
            }
            else if (typeof(IStereoTypeRevision).IsAssignableFrom(revisionType))
            {
                // Stereotypes own the widest child set. Property types among these children are
                // expanded again, while the other child types are added as leaves.
                List<long> stereoTypeEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<IStereoTypeRevision>(entityOriginalIds, "IStereoTypeId"), removeFromExternalReferences);
                CollectIStereoTypeRevisionChildren(stereoTypeEntityIds, removeFromExternalReferences);
            }
            else if (typeof(KeyPerformanceIndicatorRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<KeyPerformanceIndicatorRevision>(entityOriginalIds, "KeyPerformanceIndicatorId"), removeFromExternalReferences);
            }
            else if (typeof(ModelActivityUseCaseReferenceRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ModelActivityUseCaseReferenceRevision>(entityOriginalIds, "ModelActivityUseCaseReferenceId"), removeFromExternalReferences);
            }
            else if (typeof(ObjectifTaskConfigurationRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ObjectifTaskConfigurationRevision>(entityOriginalIds, "ObjectifTaskConfigurationId"), removeFromExternalReferences);
            }
            else if (typeof(PatternElementConfigurationRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<PatternElementConfigurationRevision>(entityOriginalIds, "PatternElementConfigurationId"), removeFromExternalReferences);
            }
            else if (typeof(ProfileCommandTypeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ProfileCommandTypeRevision>(entityOriginalIds, "ProfileCommandTypeId"), removeFromExternalReferences);
            }
            else if (typeof(ProfileComponentRevision).IsAssignableFrom(revisionType))
            {
                // Profile components continue to five child types, all found through the
                // ProfileComponent column.
                List<long> profileComponentEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ProfileComponentRevision>(entityOriginalIds, "ProfileComponentId"), removeFromExternalReferences);
                CollectProfileComponentRevisionChildren(profileComponentEntityIds, removeFromExternalReferences);
            }
            else if (typeof(ProfilePropertyTypeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ProfilePropertyTypeRevision>(entityOriginalIds, "ProfilePropertyTypeId"), removeFromExternalReferences);
            }
            else if (typeof(ProfileStereoTypeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ProfileStereoTypeRevision>(entityOriginalIds, "ProfileStereoTypeId"), removeFromExternalReferences);
            }
            else if (typeof(ProfileViewAttributeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ProfileViewAttributeRevision>(entityOriginalIds, "ProfileViewAttributeId"), removeFromExternalReferences);
            }
            else if (typeof(ProfileViewTypeCompositionRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ProfileViewTypeCompositionRevision>(entityOriginalIds, "ProfileViewTypeCompositionId"), removeFromExternalReferences);
            }
            else if (typeof(ProfileViewTypeExtensionRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ProfileViewTypeExtensionRevision>(entityOriginalIds, "ProfileViewTypeExtensionId"), removeFromExternalReferences);
            }
            else if (typeof(ProfileViewTypeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ProfileViewTypeRevision>(entityOriginalIds, "ProfileViewTypeId"), removeFromExternalReferences);
            }
            else if (typeof(ProjectBudgetRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ProjectBudgetRevision>(entityOriginalIds, "ProjectBudgetId"), removeFromExternalReferences);
            }
            else if (typeof(ProjectGroupFunctionalScopeAssignmentRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ProjectGroupFunctionalScopeAssignmentRevision>(entityOriginalIds, "ProjectGroupFunctionalScopeAssignmentId"), removeFromExternalReferences);
            }
            else if (typeof(ProjectGroupMemberRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ProjectGroupMemberRevision>(entityOriginalIds, "ProjectGroupMemberId"), removeFromExternalReferences);
            }
            else if (typeof(ProjectGroupTransitionTypeAvailibilityRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ProjectGroupTransitionTypeAvailibilityRevision>(entityOriginalIds, "ProjectGroupTransitionTypeAvailibilityId"), removeFromExternalReferences);
            }
            else if (typeof(QueryInstanceContextElementRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<QueryInstanceContextElementRevision>(entityOriginalIds, "QueryInstanceContextElementId"), removeFromExternalReferences);
            }
            else if (typeof(RecentlySettingRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<RecentlySettingRevision>(entityOriginalIds, "RecentlySettingId"), removeFromExternalReferences);
            }
            else if (typeof(RemoteProjectRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<RemoteProjectRevision>(entityOriginalIds, "RemoteProjectId"), removeFromExternalReferences);
            }
            else if (typeof(SettingGroupRevision).IsAssignableFrom(revisionType))
            {
                // Setting groups continue to their recently settings, found through the
                // SettingGroup column.
                List<long> settingGroupEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<SettingGroupRevision>(entityOriginalIds, "SettingGroupId"), removeFromExternalReferences);
                CollectSettingGroupRevisionChildren(settingGroupEntityIds, removeFromExternalReferences);
            }
            else if (typeof(StaticPropertyRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<StaticPropertyRevision>(entityOriginalIds, "StaticPropertyId"), removeFromExternalReferences);
            }
            else if (typeof(StereoTypeAggregationRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<StereoTypeAggregationRevision>(entityOriginalIds, "StereoTypeAggregationId"), removeFromExternalReferences);
            }
            else if (typeof(StereoTypeBehaviourRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<StereoTypeBehaviourRevision>(entityOriginalIds, "StereoTypeBehaviourId"), removeFromExternalReferences);
            }
            else if (typeof(StereotypeDescriptionTemplateRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<StereotypeDescriptionTemplateRevision>(entityOriginalIds, "StereotypeDescriptionTemplateId"), removeFromExternalReferences);
            }
            else if (typeof(StereotypeExtensionRshipRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<StereotypeExtensionRshipRevision>(entityOriginalIds, "StereotypeExtensionRshipId"), removeFromExternalReferences);
            }
            else if (typeof(StereotypeSettingsRevision).IsAssignableFrom(revisionType))
            {
                // Stereotype settings continue to their description templates, found through the
                // StereotypeSettings column.
                List<long> stereotypeSettingsEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<StereotypeSettingsRevision>(entityOriginalIds, "StereotypeSettingsId"), removeFromExternalReferences);
                CollectStereotypeSettingsRevisionChildren(stereotypeSettingsEntityIds, removeFromExternalReferences);
            }
            else if (typeof(TextSnippetRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<TextSnippetRevision>(entityOriginalIds, "TextSnippetId"), removeFromExternalReferences);
            }
            else if (typeof(UniqueIdSettingsRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<UniqueIdSettingsRevision>(entityOriginalIds, "UniqueIdSettingsId"), removeFromExternalReferences);
            }
            else if (typeof(ViewGroupProjectGroupRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ViewGroupProjectGroupRevision>(entityOriginalIds, "ViewGroupProjectGroupId"), removeFromExternalReferences);
            }
            else if (typeof(ViewGroupUserRelationshipRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<ViewGroupUserRelationshipRevision>(entityOriginalIds, "ViewGroupUserRelationshipId"), removeFromExternalReferences);
            }
            else if (typeof(WorkingDayRevision).IsAssignableFrom(revisionType))
            {
                // Working days continue to time intervals through the WorkingDay column. Working
                // weekdays reach the same interval type through WorkingWeekday.
                List<long> workingDayEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<WorkingDayRevision>(entityOriginalIds, "WorkingDayId"), removeFromExternalReferences);
                CollectWorkingDayRevisionChildren(workingDayEntityIds, removeFromExternalReferences);
            }
            else if (typeof(WorkingDayTimeIntervalRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<WorkingDayTimeIntervalRevision>(entityOriginalIds, "WorkingDayTimeIntervalId"), removeFromExternalReferences);
            }
            else if (typeof(WorkingTypeRevision).IsAssignableFrom(revisionType))
            {
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<WorkingTypeRevision>(entityOriginalIds, "WorkingTypeId"), removeFromExternalReferences);
            }
            else if (typeof(WorkingWeekdayRevision).IsAssignableFrom(revisionType))
            {
                // Working weekdays continue to the same interval type as working days, but through
                // the WorkingWeekday column.
                List<long> workingWeekdayEntityIds = _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<WorkingWeekdayRevision>(entityOriginalIds, "WorkingWeekdayId"), removeFromExternalReferences);
                CollectWorkingWeekdayRevisionChildren(workingWeekdayEntityIds, removeFromExternalReferences);
            }
            else if (typeof(YearlyHolidaysRevision).IsAssignableFrom(revisionType))
            {
                // Last branch. A revisionType that fails every test falls through the chain, and
                // nothing is queried or cached.
                _cacheManager.AddEntityRevisionsToCache(_nhSession.QueryRevisions<YearlyHolidaysRevision>(entityOriginalIds, "YearlyHolidaysId"), removeFromExternalReferences);
            }
        }

        /// <summary>
        /// Takes the parent ids from what
        /// TryGetCurrentIterationEntityOriginalIdsOfDerivedTypeFromCache returns for
        /// TParentRevisionType, not from a list held by the caller. It then adds the TRevisionType
        /// revisions whose parentPropertyName points at those parents. The child ids are dropped,
        /// so use the ...AndGetChildIds variant when the children own further children.
        /// </summary>
        private void AddChildRevisionsToCache<TParentRevisionType, TRevisionType>(string parentPropertyName, bool removeFromExternalReferences = false)
            where TParentRevisionType : class, IRevision
            where TRevisionType : class, IRevision
        {
            // When the cache manager reports no such parents, no query is run.
            if (!_cacheManager.TryGetCurrentIterationEntityOriginalIdsOfDerivedTypeFromCache<TParentRevisionType>(out List<long> parentOriginalIds))
                return;
            AddChildRevisionsToCache<TRevisionType>(parentPropertyName, parentOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Explicit-owner form. It only drops the child ids that
        /// AddChildRevisionsToCacheAndGetChildIds returns.
        /// </summary>
        private void AddChildRevisionsToCache<TRevisionType>(string parentName, List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
            where TRevisionType : class, IRevision
        {
            this.AddChildRevisionsToCacheAndGetChildIds<TRevisionType>(parentName, ownerEntityOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Same parent lookup as the void form, but returns the child ids so callers can descend to
        /// the next level.
        /// </summary>
        private List<long> AddChildRevisionsToCacheAndGetChildIds<TParentRevisionType, TRevisionType>(string parentPropertyName, bool removeFromExternalReferences = false)
            where TParentRevisionType : class, IRevision
            where TRevisionType : class, IRevision
        {
            // A missing parent set yields a new empty list rather than null, which the
            // Collect...Children guards accept.
            if (!_cacheManager.TryGetCurrentIterationEntityOriginalIdsOfDerivedTypeFromCache<TParentRevisionType>(out List<long> parentOriginalIds))
                return new List<long>();
            return AddChildRevisionsToCacheAndGetChildIds<TRevisionType>(parentPropertyName, parentOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Core child query. ExecuteForeignKeyCriteria selects the TRevisionType revisions whose
        /// parentName refers to one of the owner ids, and the hits are added to the cache. For
        /// example, owners [4, 8] with three matching child revisions add those three and return
        /// the ids AddEntityRevisionsToCache reports for them.
        /// </summary>
        private List<long> AddChildRevisionsToCacheAndGetChildIds<TRevisionType>(string parentName, List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
            where TRevisionType : class, IRevision
        {
            // Null or empty owners return before any query, so recursive callers can pass the
            // result of a previous level straight in.
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return new List<long>();

            // Runs one query for the whole owner list rather than one per owner.
            var childEntities = _nhSession.ExecuteForeignKeyCriteria<TRevisionType>(parentName, ownerEntityOriginalIds);
            if (childEntities.Count == 0)
                return new List<long>();

            // Reached only with at least one child, so the cache manager is never called with an
            // empty batch from here.
            return _cacheManager.AddEntityRevisionsToCache(childEntities, removeFromExternalReferences);
        }

        #region CollectChildrenOf
        /// <summary>
        /// Collects every revision type below the given element revisions, then descends one level
        /// of element ownership and repeats. Relations written with two type arguments take their
        /// parent ids from the cache manager's current iteration of that parent type, not from
        /// ownerEntityOriginalIds. Relations with an explicit owner list use the argument.
        /// removeFromExternalReferences is handed to every call unchanged.
        /// </summary>
        internal void CollectIElementRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            // An empty or null list ends this level. It is also what stops the Owner recursion at
            // the bottom of the method.
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // IElementRevision - ProjectRevision - IPropertyTypeRevision
            List<long> propertyTypeOriginalIds = AddChildRevisionsToCacheAndGetChildIds<ProjectRevision, IPropertyTypeRevision>("ContextProject", removeFromExternalReferences);
            // Property types found under cached projects through ContextProject are expanded at
            // once. This adds the properties that default to them, those properties' references,
            // and enum values.
            CollectIPropertyTypeRevisionChildren(propertyTypeOriginalIds, removeFromExternalReferences);

            // IElementRevision - ProjectRevision - TextSnippetRevision
            AddChildRevisionsToCache<ProjectRevision, TextSnippetRevision>("ContextProject", removeFromExternalReferences);

            // IElementRevision - OrganizationRevision - IPropertyTypeRevision
            propertyTypeOriginalIds = AddChildRevisionsToCacheAndGetChildIds<OrganizationRevision, IPropertyTypeRevision>("ContextOrganization", removeFromExternalReferences);
            // The same expansion for property types under cached organizations, found through
            // ContextOrganization. The list variable is reused.
            CollectIPropertyTypeRevisionChildren(propertyTypeOriginalIds, removeFromExternalReferences);

            // IElementRevision - OrganizationRevision - TextSnippetRevision
            AddChildRevisionsToCache<OrganizationRevision, TextSnippetRevision>("ContextOrganization", removeFromExternalReferences);

            // IElementRevision - IPropertyRevision
            List<long> propertyEntityIds = AddChildRevisionsToCacheAndGetChildIds<IPropertyRevision>("Parent", ownerEntityOriginalIds, removeFromExternalReferences);
            // Uses the explicit owner list through the Parent column. The properties found then
            // get their element property references added.
            CollectIPropertyRevisionChildren(propertyEntityIds, removeFromExternalReferences);

            // IElementRevision - ElementPositionRevision
            AddChildRevisionsToCache<ElementPositionRevision>("Element", ownerEntityOriginalIds, removeFromExternalReferences);

            // IElementRevision - ICodeRevision - INamedCodeRevision
            List<long> codeEntityIds = AddChildRevisionsToCacheAndGetChildIds<ICodeRevision>("Element", ownerEntityOriginalIds, removeFromExternalReferences);
            // Code revisions of these elements, found through the Element column, lead on to their
            // named codes and from-code references.
            CollectICodeRevisionChildren(codeEntityIds, removeFromExternalReferences);

            // IElementRevision - ElementRankRevision
            AddChildRevisionsToCache<ElementRankRevision>("Element", ownerEntityOriginalIds, removeFromExternalReferences);

            // IElementRevision - ActivityPortRevision - AcceptedActivityPortStateRevision
            AddChildRevisionsToCache<ActivityPortRevision, AcceptedActivityPortStateRevision>("ActivityPort", removeFromExternalReferences);

            // IElementRevision - ActivityRevision - ActivityCostRevision
            AddChildRevisionsToCache<ActivityRevision, ActivityCostRevision>("Activity", removeFromExternalReferences);

            // IElementRevision - ActivityRevision - ActivityWorkingTimeRevision
            AddChildRevisionsToCache<ActivityRevision, ActivityWorkingTimeRevision>("Activity", removeFromExternalReferences);

            // IElementRevision - ActivityRevision - ActivityBudgetRevision
            AddChildRevisionsToCache<ActivityRevision, ActivityBudgetRevision>("Activity", removeFromExternalReferences);

            // IElementRevision - ClassExtensionPointRevision - ClassExtensionPointConstraintRevision
            AddChildRevisionsToCache<ClassExtensionPointRevision, ClassExtensionPointConstraintRevision>("ClassExtensionPoint", removeFromExternalReferences);

            // IElementRevision - ConfigurableAiAssistantRevision - ConfigurableAiAssistantPromptRevision
            AddChildRevisionsToCache<ConfigurableAiAssistantRevision, ConfigurableAiAssistantPromptRevision>("ConfigurableAiAssistant", removeFromExternalReferences);

            // IElementRevision - CostCenterRevision - CostCenterResourceRevision
            AddChildRevisionsToCache<CostCenterRevision, CostCenterResourceRevision>("CostCenter", removeFromExternalReferences);

            // IElementRevision - CostCenterRevision - CostCenterWorkingTimeRevision
            AddChildRevisionsToCache<CostCenterRevision, CostCenterWorkingTimeRevision>("CostCenter", removeFromExternalReferences);

            // IElementRevision - CustomizedViewTypeRevision - CustomizedViewTypePathRevision
            List<long> customizedViewTypePathEntityIds = AddChildRevisionsToCacheAndGetChildIds<CustomizedViewTypeRevision, CustomizedViewTypePathRevision>("CustomizedViewType", removeFromExternalReferences);
            // Paths hanging on cached customized view types are expanded recursively through
            // ParentCustomizedViewTypePath.
            CollectCustomizedViewTypePathRevisionChildren(customizedViewTypePathEntityIds, removeFromExternalReferences);

            // IElementRevision - CustomizedViewTypeRevision - CustomizedViewAttributeRevision
            AddChildRevisionsToCache<CustomizedViewTypeRevision, CustomizedViewAttributeRevision>("CustomizedViewType", removeFromExternalReferences);

            // IElementRevision - DatabaseUserRevision - EmployeePresenceRevision
            List<long> employeePresenceEntityIds = AddChildRevisionsToCacheAndGetChildIds<DatabaseUserRevision, EmployeePresenceRevision>("DatabaseUser", removeFromExternalReferences);
            // Employee presences of cached database users, followed by their entries.
            CollectEmployeePresenceRevisionChildren(employeePresenceEntityIds, removeFromExternalReferences);

            // IElementRevision - ElementGroupRevision - ElementGroupItemRevision
            AddChildRevisionsToCache<ElementGroupRevision, ElementGroupItemRevision>("Group", removeFromExternalReferences);

            // IElementRevision - ElementGroupRevision - ElementGroupCriterionRevision
            AddChildRevisionsToCache<ElementGroupRevision, ElementGroupCriterionRevision>("ElementGroup", removeFromExternalReferences);
            
            // IElementRevision - ExtensionRevision - StereotypeExtensionRshipRevision
            AddChildRevisionsToCache<ExtensionRevision, StereotypeExtensionRshipRevision>("Extension", removeFromExternalReferences);
            
            // IElementRevision - ExtensionRevision - ExtensionParameterRevision
            AddChildRevisionsToCache<ExtensionRevision, ExtensionParameterRevision>("Extension", removeFromExternalReferences);
            
            // IElementRevision - FunctionalScopeRevision - FunctionalScopeCompositionRevision
            AddChildRevisionsToCache<FunctionalScopeRevision, FunctionalScopeCompositionRevision>("IncludingFunctionalScope", removeFromExternalReferences);

            // IElementRevision - FunctionalScopeRevision - FunctionalScopeStereotypeConfigurationRevision
            AddChildRevisionsToCache<FunctionalScopeRevision, FunctionalScopeStereotypeConfigurationRevision>("FunctionalScope", removeFromExternalReferences);

            // IElementRevision - HierarchicalQueryRevision - HierarchicalQueryContextElementRevision
            AddChildRevisionsToCache<HierarchicalQueryRevision, HierarchicalQueryContextElementRevision>("HierarchicalQuery", removeFromExternalReferences);

            // IElementRevision - HierarchicalQueryRevision - HierarchicalQueryJoinRevision
            List<long> hierarchicalQueryJoinEntityIds = AddChildRevisionsToCacheAndGetChildIds<HierarchicalQueryRevision, HierarchicalQueryJoinRevision>("ParentQuery", removeFromExternalReferences);
            // Top-level joins found through ParentQuery start the recursion into nested joins.
            CollectHierarchicalQueryJoinRevisionChildren(hierarchicalQueryJoinEntityIds, removeFromExternalReferences);

            // IElementRevision - HierarchicalQueryRevision - HierarchicalQueryPropertyRevision
            AddChildRevisionsToCache<HierarchicalQueryRevision, HierarchicalQueryPropertyRevision>("HierarchicalQuery", removeFromExternalReferences);

            // IElementRevision - HierarchicalQueryRevision - HierarchicalQueryNavigationInfoRevision
            AddChildRevisionsToCache<HierarchicalQueryRevision, HierarchicalQueryNavigationInfoRevision>("HierarchicalQuery", removeFromExternalReferences);

            // IElementRevision - IDiagramElementRevision - IDiagramElementPropertyRevision
            AddChildRevisionsToCache<IDiagramElementRevision, IDiagramElementPropertyRevision>("DiagramElement", removeFromExternalReferences);

            // IElementRevision - IDomainDependencyRevision - IDomainDependencyPropertyRevision
            AddChildRevisionsToCache<IDomainDependencyRevision, IDomainDependencyPropertyRevision>("DomainDependency", removeFromExternalReferences);

            // IElementRevision - IDomainElementRevision - IDomainElementPropertyRevision
            AddChildRevisionsToCache<IDomainElementRevision, IDomainElementPropertyRevision>("DomainElement", removeFromExternalReferences);

            // IElementRevision - IStateMachineRevision - IEventTypeRevision
            AddChildRevisionsToCache<IStateMachineRevision, IEventTypeRevision>("StateMachine", removeFromExternalReferences);

            // IElementRevision - IStateMachineRevision - StereoTypeBehaviourRevision
            AddChildRevisionsToCache<IStateMachineRevision, StereoTypeBehaviourRevision>("StateMachine", removeFromExternalReferences);

            // IElementRevision - IStateRevision - IStateMachineActionRevision
            AddChildRevisionsToCache<IStateRevision, IStateMachineActionRevision>("ParentAsState", removeFromExternalReferences);

            // IElementRevision - ITransitionTypeRevision - IStateMachineActionRevision
            AddChildRevisionsToCache<ITransitionTypeRevision, IStateMachineActionRevision>("ParentAsTransition", removeFromExternalReferences);

            // IElementRevision - ITransitionTypeRevision - IStateMachineGuardRevision
            AddChildRevisionsToCache<ITransitionTypeRevision, IStateMachineGuardRevision>("TransitionType", removeFromExternalReferences);

            // IElementRevision - ITransitionTypeRevision - ProjectGroupTransitionTypeAvailibilityRevision
            AddChildRevisionsToCache<ITransitionTypeRevision, ProjectGroupTransitionTypeAvailibilityRevision>("TransitionType", removeFromExternalReferences);
            
            // IElementRevision - ModelActivityRevision - ModelActivityUseCaseReferenceRevision
            AddChildRevisionsToCache<ModelActivityRevision, ModelActivityUseCaseReferenceRevision>("ModelActivity", removeFromExternalReferences);

            // IElementRevision - OrganizationRevision - SettingGroupRevision
            List<long> settingGroupEntityIds = AddChildRevisionsToCacheAndGetChildIds<OrganizationRevision, SettingGroupRevision>("ParentAsOrganization", removeFromExternalReferences);
            // Setting groups under organizations continue to recently settings. The same relation
            // is repeated below for projects, project users and users, each through its own
            // ParentAs... column.
            CollectSettingGroupRevisionChildren(settingGroupEntityIds, removeFromExternalReferences);

            // IElementRevision - OrganizationRevision - UniqueIdSettingsRevision
            AddChildRevisionsToCache<OrganizationRevision, UniqueIdSettingsRevision>("ParentAsOrganization", removeFromExternalReferences);

            // IElementRevision - OrganizationRevision - IStereoTypeRevision
            List<long> stereoTypeEntityIds = AddChildRevisionsToCacheAndGetChildIds<OrganizationRevision, IStereoTypeRevision>("ParentAsOrganization", removeFromExternalReferences);
            // Stereotypes under organizations are fully expanded, property types included.
            // Project-owned stereotypes follow further down.
            CollectIStereoTypeRevisionChildren(stereoTypeEntityIds, removeFromExternalReferences);

            // IElementRevision - OrganizationRevision - ObjectifTaskConfigurationRevision
            AddChildRevisionsToCache<OrganizationRevision, ObjectifTaskConfigurationRevision>("Organization", removeFromExternalReferences);

            // IElementRevision - OrganizationRevision - StereotypeSettingsRevision
            List<long> stereotypeSettingsEntityIds = AddChildRevisionsToCacheAndGetChildIds<OrganizationRevision, StereotypeSettingsRevision>("Organization", removeFromExternalReferences);
            // Stereotype settings under organizations continue to their description templates.
            // Project-owned settings follow further down through the Project column.
            CollectStereotypeSettingsRevisionChildren(stereotypeSettingsEntityIds, removeFromExternalReferences);

            // IElementRevision - OrganizationRevision - ContextElementConfigurationRevision
            List<long> contextElementConfigurationEntityIds = AddChildRevisionsToCacheAndGetChildIds<OrganizationRevision, ContextElementConfigurationRevision>("Organization", removeFromExternalReferences);
            // Context element configurations under organizations continue to their availability
            // records. Project-owned configurations follow further down.
            CollectContextElementConfigurationRevisionChildren(contextElementConfigurationEntityIds, removeFromExternalReferences);

            // IElementRevision - PatternRevision - PatternElementConfigurationRevision
            AddChildRevisionsToCache<PatternRevision, PatternElementConfigurationRevision>("Pattern", removeFromExternalReferences);

            // IElementRevision - ProfileRevision - ProfileStereoTypeRevision
            AddChildRevisionsToCache<ProfileRevision, ProfileStereoTypeRevision>("Profile", removeFromExternalReferences);

            // IElementRevision - ProfileRevision - ProfilePropertyTypeRevision
            AddChildRevisionsToCache<ProfileRevision, ProfilePropertyTypeRevision>("Profile", removeFromExternalReferences);

            // IElementRevision - ProfileRevision - ProfileComponentRevision
            List<long> profileComponentEntityIds = AddChildRevisionsToCacheAndGetChildIds<ProfileRevision, ProfileComponentRevision>("Profile", removeFromExternalReferences);
            // Profile components of cached profiles continue to their view, attribute, command,
            // extension and composition records.
            CollectProfileComponentRevisionChildren(profileComponentEntityIds, removeFromExternalReferences);

            // IElementRevision - ProjectGroupRevision - ProjectGroupMemberRevision
            AddChildRevisionsToCache<ProjectGroupRevision, ProjectGroupMemberRevision>("ProjectGroup", removeFromExternalReferences);

            // IElementRevision - ProjectGroupRevision - HourlyRateRevision
            AddChildRevisionsToCache<ProjectGroupRevision, HourlyRateRevision>("ProjectGroup", removeFromExternalReferences);

            // IElementRevision - ProjectGroupRevision - ProjectGroupFunctionalScopeAssignmentRevision
            AddChildRevisionsToCache<ProjectGroupRevision, ProjectGroupFunctionalScopeAssignmentRevision>("ParentProjectGroup", removeFromExternalReferences);

            // IElementRevision - ProjectRevision - CostCategoryRevision
            AddChildRevisionsToCache<ProjectRevision, CostCategoryRevision>("Project", removeFromExternalReferences);

            // IElementRevision - ProjectRevision - CalendarRevision
            List<long> calendarEntityIds = AddChildRevisionsToCacheAndGetChildIds<ProjectRevision, CalendarRevision>("Project", removeFromExternalReferences);
            // Calendars can belong to projects, project users, resource pool users or users. Each
            // owner type is collected separately, and each calendar list continues to weekdays and
            // intervals.
            CollectCalendarRevisionChildren(calendarEntityIds, removeFromExternalReferences);

            // IElementRevision - ProjectRevision - WorkingDayRevision
            List<long> workingDayEntityIds = AddChildRevisionsToCacheAndGetChildIds<ProjectRevision, WorkingDayRevision>("Project", removeFromExternalReferences);
            // Working days of projects continue to their time intervals. User-owned working days
            // follow further down.
            CollectWorkingDayRevisionChildren(workingDayEntityIds, removeFromExternalReferences);

            // IElementRevision - ProjectRevision - SettingGroupRevision
            settingGroupEntityIds = AddChildRevisionsToCacheAndGetChildIds<ProjectRevision, SettingGroupRevision>("ParentAsProject", removeFromExternalReferences);
            // Reuses the list variable for project-owned setting groups, found through
            // ParentAsProject.
            CollectSettingGroupRevisionChildren(settingGroupEntityIds, removeFromExternalReferences);

            // IElementRevision - ProjectRevision - IStereoTypeRevision
            stereoTypeEntityIds = AddChildRevisionsToCacheAndGetChildIds<ProjectRevision, IStereoTypeRevision>("ParentAsProject", removeFromExternalReferences);
            // Project-owned stereotypes, found through ParentAsProject, are expanded like the
            // organization-owned ones above.
            CollectIStereoTypeRevisionChildren(stereoTypeEntityIds, removeFromExternalReferences);

            // IElementRevision - ProjectRevision - UniqueIdSettingsRevision
            AddChildRevisionsToCache<ProjectRevision, UniqueIdSettingsRevision>("ParentAsProject", removeFromExternalReferences);

            // IElementRevision - ProjectRevision - ObjectifTaskConfigurationRevision
            AddChildRevisionsToCache<ProjectRevision, ObjectifTaskConfigurationRevision>("Project", removeFromExternalReferences);

            // IElementRevision - ProjectRevision - RemoteProjectRevision
            AddChildRevisionsToCache<ProjectRevision, RemoteProjectRevision>("Project", removeFromExternalReferences);

            // IElementRevision - ProjectRevision - RemoteServiceAuthenticationRevision
            AddChildRevisionsToCache<ProjectRevision, RemoteServiceAuthenticationRevision>("Project", removeFromExternalReferences);

            // IElementRevision - ProjectRevision - StereotypeSettingsRevision
            stereotypeSettingsEntityIds = AddChildRevisionsToCacheAndGetChildIds<ProjectRevision, StereotypeSettingsRevision>("Project", removeFromExternalReferences);
            // Project-owned stereotype settings, found through the Project column, continue to
            // their description templates.
            CollectStereotypeSettingsRevisionChildren(stereotypeSettingsEntityIds, removeFromExternalReferences);

            // IElementRevision - ProjectRevision - ExtensionCommandRevision
            AddChildRevisionsToCache<ProjectRevision, ExtensionCommandRevision>("Project", removeFromExternalReferences);

            // IElementRevision - ProjectRevision - HourlyRateRevision
            AddChildRevisionsToCache<ProjectRevision, HourlyRateRevision>("Project", removeFromExternalReferences);

            // IElementRevision - ProjectRevision - ProjectBudgetRevision
            AddChildRevisionsToCache<ProjectRevision, ProjectBudgetRevision>("Project", removeFromExternalReferences);

            // IElementRevision - ProjectRevision - AssignedResourcePoolRevision
            AddChildRevisionsToCache<ProjectRevision, AssignedResourcePoolRevision>("AssignedProject", removeFromExternalReferences);

            // IElementRevision - ProjectRevision - EntityDuplicationSettingsRevision
            AddChildRevisionsToCache<ProjectRevision, EntityDuplicationSettingsRevision>("Project", removeFromExternalReferences);

            // IElementRevision - ProjectRevision - ContextElementConfigurationRevision
            contextElementConfigurationEntityIds = AddChildRevisionsToCacheAndGetChildIds<ProjectRevision, ContextElementConfigurationRevision>("Project", removeFromExternalReferences);
            // Project-owned context element configurations continue to their availability records.
            CollectContextElementConfigurationRevisionChildren(contextElementConfigurationEntityIds, removeFromExternalReferences);

            // IElementRevision - ProjectRevision - ConfigurableAiAssistantCommandRevision
            AddChildRevisionsToCache<ProjectRevision, ConfigurableAiAssistantCommandRevision>("Project", removeFromExternalReferences);

            // IElementRevision - ProjectUserRevision - CalendarRevision
            calendarEntityIds = AddChildRevisionsToCacheAndGetChildIds<ProjectUserRevision, CalendarRevision>("ProjectUser", removeFromExternalReferences);
            // Calendars of cached project users, found through the ProjectUser column.
            CollectCalendarRevisionChildren(calendarEntityIds, removeFromExternalReferences);

            // IElementRevision - ProjectUserRevision - SettingGroupRevision
            settingGroupEntityIds = AddChildRevisionsToCacheAndGetChildIds<ProjectUserRevision, SettingGroupRevision>("ParentAsProjectUser", removeFromExternalReferences);
            // Setting groups of project users, found through ParentAsProjectUser.
            CollectSettingGroupRevisionChildren(settingGroupEntityIds, removeFromExternalReferences);

            // IElementRevision - ProjectUserRevision - ViewGroupUserRelationshipRevision
            AddChildRevisionsToCache<ProjectUserRevision, ViewGroupUserRelationshipRevision>("ProjectUser", removeFromExternalReferences);

            // IElementRevision - ProjectUserRevision - HourlyRateRevision
            AddChildRevisionsToCache<ProjectUserRevision, HourlyRateRevision>("ProjectUser", removeFromExternalReferences);

            // IElementRevision - QueryInstanceRevision - QueryInstanceContextElementRevision
            AddChildRevisionsToCache<QueryInstanceRevision, QueryInstanceContextElementRevision>("QueryInstance", removeFromExternalReferences);

            // IElementRevision - ResourcePoolRevision - HourlyRateRevision
            AddChildRevisionsToCache<ResourcePoolRevision, HourlyRateRevision>("ResourcePool", removeFromExternalReferences);

            // IElementRevision - ResourcePoolUserRevision - CalendarRevision
            calendarEntityIds = AddChildRevisionsToCacheAndGetChildIds<ResourcePoolUserRevision, CalendarRevision>("ResourcePoolUser", removeFromExternalReferences);
            // Calendars of cached resource pool users, found through the ResourcePoolUser column.
            CollectCalendarRevisionChildren(calendarEntityIds, removeFromExternalReferences);

            // IElementRevision - SourceFileRevision - FileItemRevision
            AddChildRevisionsToCache<SourceFileRevision, FileItemRevision>("SourceFile", removeFromExternalReferences);

            // IElementRevision - UserRevision - CalendarRevision
            calendarEntityIds = AddChildRevisionsToCacheAndGetChildIds<UserRevision, CalendarRevision>("User", removeFromExternalReferences);
            // Calendars of cached users, found through the User column.
            CollectCalendarRevisionChildren(calendarEntityIds, removeFromExternalReferences);

            // IElementRevision - UserRevision - WorkingDayRevision
            workingDayEntityIds = AddChildRevisionsToCacheAndGetChildIds<UserRevision, WorkingDayRevision>("User", removeFromExternalReferences);
            // User-owned working days, found through the User column, continue to their time
            // intervals.
            CollectWorkingDayRevisionChildren(workingDayEntityIds, removeFromExternalReferences);

            // IElementRevision - UserRevision - SettingGroupRevision
            settingGroupEntityIds = AddChildRevisionsToCacheAndGetChildIds<UserRevision, SettingGroupRevision>("ParentAsUser", removeFromExternalReferences);
            // Setting groups of users, found through ParentAsUser.
            CollectSettingGroupRevisionChildren(settingGroupEntityIds, removeFromExternalReferences);

            // IElementRevision - UserRevision - ViewGroupUserRelationshipRevision
            AddChildRevisionsToCache<UserRevision, ViewGroupUserRelationshipRevision>("User", removeFromExternalReferences);

            // IElementRevision - UserRevision - HourlyRateRevision
            AddChildRevisionsToCache<UserRevision, HourlyRateRevision>("User", removeFromExternalReferences);

            // IElementRevision - ValueStreamRevision - ProjectBudgetRevision
            AddChildRevisionsToCache<ValueStreamRevision, ProjectBudgetRevision>("ValueStream", removeFromExternalReferences);

            // IElementRevision - ValueStreamRevision - AssignedResourcePoolRevision
            AddChildRevisionsToCache<ValueStreamRevision, AssignedResourcePoolRevision>("AssignedValueStream", removeFromExternalReferences);

            // IElementRevision - ViewGroupRevision - ViewGroupProjectGroupRevision
            AddChildRevisionsToCache<ViewGroupRevision, ViewGroupProjectGroupRevision>("ViewGroup", removeFromExternalReferences);

            // Element revisions whose Owner is one of the current owners are added. They form the
            // next level of the recursion.
            List<long> ownerIds = AddChildRevisionsToCacheAndGetChildIds<IElementRevision>("Owner", ownerEntityOriginalIds, removeFromExternalReferences);
            // Recurses once per ownership level. Owners [1] with children 2 and 3 give a call with
            // [2, 3]. If only 3 owns element 4, the next call gets [4]. A level with no owned
            // elements ends at the guard. Each level runs the whole relation list above again,
            // including the cache-read parent relations.
            CollectIElementRevisionChildren(ownerIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Collects the properties whose PropertyTypeWhereIAmDefault points at the given property
        /// types, and their element property references. Then it adds the enum values of enum
        /// property types taken from the cache manager, not from ownerEntityOriginalIds.
        /// </summary>
        internal void CollectIPropertyTypeRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // IPropertyTypeRevision - IPropertyRevision
            List<long> propertyEntityIds = AddChildRevisionsToCacheAndGetChildIds<IPropertyRevision>("PropertyTypeWhereIAmDefault", ownerEntityOriginalIds, removeFromExternalReferences);
            // Default-value properties continue to their element property references.
            CollectIPropertyRevisionChildren(propertyEntityIds, removeFromExternalReferences);

            // IPropertyTypeRevision - IEnumPropertyTypeRevision - IEnumPropertyTypeValueRevision
            AddChildRevisionsToCache<IEnumPropertyTypeRevision, IEnumPropertyTypeValueRevision>("Parent", removeFromExternalReferences);
        }

        /// <summary>
        /// Two levels deep: weekdays are found through the Calendar column, then their intervals
        /// through WorkingWeekday.
        /// </summary>
        internal void CollectCalendarRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // CalendarRevision - WorkingWeekdayRevision
            List<long> workingWeekdayEntityIds = AddChildRevisionsToCacheAndGetChildIds<WorkingWeekdayRevision>("Calendar", ownerEntityOriginalIds, removeFromExternalReferences);
            // The weekday ids returned above become the owners for the interval query.
            CollectWorkingWeekdayRevisionChildren(workingWeekdayEntityIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Adds both availability record types whose ContextElementConfiguration points at the
        /// given configurations. Both are leaves.
        /// </summary>
        internal void CollectContextElementConfigurationRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // ContextElementConfigurationRevision - AvailableHierarchicalQueryForStereotypeRevision
            AddChildRevisionsToCache<AvailableHierarchicalQueryForStereotypeRevision>("ContextElementConfiguration", ownerEntityOriginalIds, removeFromExternalReferences);

            // ContextElementConfigurationRevision - AvailableDocumentTemplateForStereotypeRevision
            AddChildRevisionsToCache<AvailableDocumentTemplateForStereotypeRevision>("ContextElementConfiguration", ownerEntityOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Self-referencing. Each call adds the paths whose ParentCustomizedViewTypePath is in the
        /// owner list and recurses on them. For example, owners [5], then children [6], then no
        /// children ends after three calls.
        /// </summary>
        internal void CollectCustomizedViewTypePathRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // CustomizedViewTypePathRevision - CustomizedViewTypePathRevision(Self Reference)
            List<long> customizedViewTypePathEntityIds = AddChildRevisionsToCacheAndGetChildIds<CustomizedViewTypePathRevision>("ParentCustomizedViewTypePath", ownerEntityOriginalIds, removeFromExternalReferences);
            // Recursion depth equals the nesting depth of the paths. The guard stops it on the
            // first empty level.
            CollectCustomizedViewTypePathRevisionChildren(customizedViewTypePathEntityIds, removeFromExternalReferences);
        }

        /// <summary>
        /// A single leaf relation: entries found through the EmployeePresence column.
        /// </summary>
        internal void CollectEmployeePresenceRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // EmployeePresenceRevision - EmployeePresenceEntryRevision
            AddChildRevisionsToCache<EmployeePresenceEntryRevision>("EmployeePresence", ownerEntityOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// A single leaf relation: yearly holidays found through the GeographicalRegion column.
        /// </summary>
        internal void CollectGeographicalRegionRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // GeographicalRegionRevision - YearlyHolidaysRevision
            AddChildRevisionsToCache<YearlyHolidaysRevision>("GeographicalRegion", ownerEntityOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Self-referencing through ParentGlobalSettingGroup. Each call collects one nesting level
        /// and recurses on the ids it added.
        /// </summary>
        internal void CollectGlobalSettingGroupRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // GlobalSettingGroupRevision - GlobalSettingGroupRevision(Self Reference)
            List<long> globalSettingGroupEntityIds = AddChildRevisionsToCacheAndGetChildIds<GlobalSettingGroupRevision>("ParentGlobalSettingGroup", ownerEntityOriginalIds, removeFromExternalReferences);
            CollectGlobalSettingGroupRevisionChildren(globalSettingGroupEntityIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Self-referencing through ParentQueryJoin. Nested joins are collected one level per call
        /// until a level adds none.
        /// </summary>
        internal void CollectHierarchicalQueryJoinRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // HierarchicalQueryJoinRevision - HierarchicalQueryJoinRevision(Self Reference)
            List<long> hierarchicalQueryJoinEntityIds = AddChildRevisionsToCacheAndGetChildIds<HierarchicalQueryJoinRevision>("ParentQueryJoin", ownerEntityOriginalIds, removeFromExternalReferences);
            CollectHierarchicalQueryJoinRevisionChildren(hierarchicalQueryJoinEntityIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Two leaf relations of code revisions, both found through the Code column against the
        /// same owner list.
        /// </summary>
        internal void CollectICodeRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // ICodeRevision - INamedCodeRevision
            AddChildRevisionsToCache<INamedCodeRevision>("Code", ownerEntityOriginalIds, removeFromExternalReferences);

            // ICodeRevision - FromCodeReferenceRevision
            AddChildRevisionsToCache<FromCodeReferenceRevision>("Code", ownerEntityOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// A single leaf relation: element property references found through the Property column.
        /// </summary>
        internal void CollectIPropertyRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // IPropertyRevision - ElementPropertyReferenceRevision
            AddChildRevisionsToCache<ElementPropertyReferenceRevision>("Property", ownerEntityOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Property types are expanded through CollectIPropertyTypeRevisionChildren. Static
        /// properties, description templates, event types, aggregations and text snippets are
        /// leaves. Aggregations are matched on ChildElementStereoType rather than a generic parent
        /// column.
        /// </summary>
        internal void CollectIStereoTypeRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // IStereoTypeRevision - IPropertyTypeRevision
            List<long> propertyTypeOriginalIds = AddChildRevisionsToCacheAndGetChildIds<IPropertyTypeRevision>("Parent", ownerEntityOriginalIds, removeFromExternalReferences);
            // Property types of the given stereotypes, found through Parent, are expanded before
            // the leaf relations below.
            CollectIPropertyTypeRevisionChildren(propertyTypeOriginalIds, removeFromExternalReferences);

            // IStereoTypeRevision - StaticPropertyRevision
            AddChildRevisionsToCache<StaticPropertyRevision>("Parent", ownerEntityOriginalIds, removeFromExternalReferences);

            // IStereoTypeRevision - DescriptionTemplateRevision
            AddChildRevisionsToCache<DescriptionTemplateRevision>("StereoType", ownerEntityOriginalIds, removeFromExternalReferences);

            // IStereoTypeRevision - IEventTypeRevision
            AddChildRevisionsToCache<IEventTypeRevision>("StereoType", ownerEntityOriginalIds, removeFromExternalReferences);

            // IStereoTypeRevision - StereoTypeAggregationRevision
            AddChildRevisionsToCache<StereoTypeAggregationRevision>("ChildElementStereoType", ownerEntityOriginalIds, removeFromExternalReferences);

            // IStereoTypeRevision - TextSnippetRevision
            AddChildRevisionsToCache<TextSnippetRevision>("StereoType", ownerEntityOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Five leaf relations, all found through the ProfileComponent column against the same
        /// owner list.
        /// </summary>
        internal void CollectProfileComponentRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // ProfileComponentRevision - ProfileViewTypeRevision
            AddChildRevisionsToCache<ProfileViewTypeRevision>("ProfileComponent", ownerEntityOriginalIds, removeFromExternalReferences);

            // ProfileComponentRevision - ProfileViewAttributeRevision
            AddChildRevisionsToCache<ProfileViewAttributeRevision>("ProfileComponent", ownerEntityOriginalIds, removeFromExternalReferences);

            // ProfileComponentRevision - ProfileCommandTypeRevision
            AddChildRevisionsToCache<ProfileCommandTypeRevision>("ProfileComponent", ownerEntityOriginalIds, removeFromExternalReferences);

            // ProfileComponentRevision - ProfileViewTypeExtensionRevision
            AddChildRevisionsToCache<ProfileViewTypeExtensionRevision>("ProfileComponent", ownerEntityOriginalIds, removeFromExternalReferences);

            // ProfileComponentRevision - ProfileViewTypeCompositionRevision
            AddChildRevisionsToCache<ProfileViewTypeCompositionRevision>("ProfileComponent", ownerEntityOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// A single leaf relation: recently settings found through the SettingGroup column.
        /// </summary>
        internal void CollectSettingGroupRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // SettingGroupRevision - RecentlySettingRevision
            AddChildRevisionsToCache<RecentlySettingRevision>("SettingGroup", ownerEntityOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// A single leaf relation: description templates found through the StereotypeSettings
        /// column.
        /// </summary>
        internal void CollectStereotypeSettingsRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // StereotypeSettingsRevision - StereotypeDescriptionTemplateRevision
            AddChildRevisionsToCache<StereotypeDescriptionTemplateRevision>("StereotypeSettings", ownerEntityOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Adds the time intervals of working days. Intervals of working weekdays are added by the
        /// next method through another column.
        /// </summary>
        internal void CollectWorkingDayRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // WorkingDayRevision - WorkingDayTimeIntervalRevision
            AddChildRevisionsToCache<WorkingDayTimeIntervalRevision>("WorkingDay", ownerEntityOriginalIds, removeFromExternalReferences);
        }

        /// <summary>
        /// Adds the time intervals of working weekdays through the WorkingWeekday column.
        /// </summary>
        internal void CollectWorkingWeekdayRevisionChildren(List<long> ownerEntityOriginalIds, bool removeFromExternalReferences = false)
        {
            if (ownerEntityOriginalIds == null || ownerEntityOriginalIds.Count == 0)
                return;

            // WorkingWeekdayRevision - WorkingDayTimeIntervalRevision
            AddChildRevisionsToCache<WorkingDayTimeIntervalRevision>("WorkingWeekday", ownerEntityOriginalIds, removeFromExternalReferences);
        }
        #endregion

        #region CollectReferencingEntityRevisions
        /// <summary>
        /// Registers every foreign key from TReferencingRevisionType's entity table into the given
        /// referenced ids. Each row loads its referencing revision. The reference is recorded with
        /// an action that marks the referenced revision as stub at that revision's point. The
        /// reference is flagged external when the referencing entity is missing from its type's
        /// revision cache. Nothing is added to the revision cache here.
        /// </summary>
        private void CollectReferencingEntityRevisions<TTReferencedRevisionType, TReferencingRevisionType>(List<long> referencedEntityOriginalIds, string foreignKeyColumn)
            where TTReferencedRevisionType : class, IRevision
            where TReferencingRevisionType : class, IRevision
        {
            // Null or empty ids return before any lookup or query.
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // The query is written against the entity type that the cache manager maps
            // TReferencingRevisionType to, using that type's Name.
            Type referencingEntityType = _cacheManager.GetEntityTypeForRevisionType(typeof(TReferencingRevisionType));
            // Each returned row carries the referencing entity's original id, its revision id and
            // the referenced original id. The loops below use only these three fields.
            IList<ForeignKeyReference> referencingEntityData = _nhSession.ExecuteForeignKeyQuery(referencingEntityType.Name, foreignKeyColumn, referencedEntityOriginalIds);
            // With no rows, the cache for the referencing type is not fetched.
            if (referencingEntityData.Count == 0) return;

            // Fetched once per call. It is used only to decide, for each referencing entity,
            // whether its references are external.
            IEntityRevisionCache contextRevisionCache = _cacheManager.GetCacheForRevisionType<TReferencingRevisionType, IEntityRevisionCache>();

            // Rows are grouped first by referencing entity, then by referenced entity. For
            // example, rows (entity 10 to 5, revision 100), (10 to 5, revision 101) and (11 to 6,
            // revision 102) give entity 10 one inner group with two rows and entity 11 one group,
            // so three references are recorded.
            foreach (var foreignKeyReferencesByReferencingEntityId in referencingEntityData.GroupBy(r => r.EntityOriginalId))
            {
                // Decided per referencing entity, so all rows of one entity share the same
                // isExternalReference value.
                bool isExternalReference = !contextRevisionCache.ContainsVersionedEntity(foreignKeyReferencesByReferencingEntityId.Key);

                // The inner group key is the referenced id that each lambda below closes over.
                foreach (var foreignKeyReferencesByReferencedEntityId in foreignKeyReferencesByReferencingEntityId.GroupBy(i => i.ReferenceOriginalId))
                {
                    long referencedEntityOriginalId = foreignKeyReferencesByReferencedEntityId.Key;

                    foreach (ForeignKeyReference foreignKeyReference in foreignKeyReferencesByReferencedEntityId)
                    {
                        // Each row loads its own revision by EntityRevisionId. An entity with
                        // several revisions therefore gives one reference per revision, each with
                        // its own revision point.
                        var referenceInstance = _nhSession.Get<TReferencingRevisionType>(foreignKeyReference.EntityRevisionId);
                        // The lambda captures referencedEntityOriginalId and referenceInstance,
                        // both declared inside the loops, so each stored action keeps its own
                        // values. It runs only later, from the stub pass or from
                        // MarkReferencedRevisionsAsStub. It then looks up the referenced revision
                        // in the cache at referenceInstance.RevisionPointId.
                        _cacheManager.AddExternalReference<TReferencingRevisionType, TTReferencedRevisionType>(referenceInstance, referencedEntityOriginalId, () => MarkRevisionAsStub<TTReferencedRevisionType>(referencedEntityOriginalId, referenceInstance.RevisionPointId, referenceInstance.RevisionKind), isExternalReference);
                    }
                }
            }
        }

        /// <summary>
        /// Uses all cached element ids for plain element foreign keys. For each derived type, it
        /// then asks the cache for that type's ids alone, because some keys point only at that
        /// type. A derived type missing from the cache skips its relations. A referencing type can
        /// appear with several columns, such as ClientElementID and ServerElementID, and each
        /// column is queried on its own.
        /// </summary>
        private void CollectIElementRevisionReferencingEntityRevisions()
        {
            // Without cached element revisions there is nothing to reference, so none of the
            // relations below are queried, derived ones included.
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<IElementRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // IElementRevision - ConfigurableAiAssistantRevision
            CollectReferencingEntityRevisions<IElementRevision, ConfigurableAiAssistantRevision>(referencedEntityOriginalIds, "AiAssistantStorageLocationID");

            // IElementRevision - IDependsRelationshipRevision
            CollectReferencingEntityRevisions<IElementRevision, IDependsRelationshipRevision>(referencedEntityOriginalIds, "ClientElementID");

            // IElementRevision - DocumentRevision
            CollectReferencingEntityRevisions<IElementRevision, DocumentRevision>(referencedEntityOriginalIds, "ContextElementID");

            // IElementRevision - CustomizedViewTypeRevision
            CollectReferencingEntityRevisions<IElementRevision, CustomizedViewTypeRevision>(referencedEntityOriginalIds, "ContextElementID");

            // IElementRevision - ObjectifTaskConfigurationRevision
            CollectReferencingEntityRevisions<IElementRevision, ObjectifTaskConfigurationRevision>(referencedEntityOriginalIds, "ContextElementID");

            // IElementRevision - HierarchicalQueryContextElementRevision
            CollectReferencingEntityRevisions<IElementRevision, HierarchicalQueryContextElementRevision>(referencedEntityOriginalIds, "ContextElementID");

            // IElementRevision - PatternElementConfigurationRevision
            CollectReferencingEntityRevisions<IElementRevision, PatternElementConfigurationRevision>(referencedEntityOriginalIds, "DefaultTargetElementID");

            // IElementRevision - FromCodeReferenceRevision
            CollectReferencingEntityRevisions<IElementRevision, FromCodeReferenceRevision>(referencedEntityOriginalIds, "ElementID");

            // IElementRevision - FileItemRevision
            CollectReferencingEntityRevisions<IElementRevision, FileItemRevision>(referencedEntityOriginalIds, "ElementID");

            // IElementRevision - SettingGroupRevision
            CollectReferencingEntityRevisions<IElementRevision, SettingGroupRevision>(referencedEntityOriginalIds, "ElementID");

            // IElementRevision - QueryInstanceContextElementRevision
            CollectReferencingEntityRevisions<IElementRevision, QueryInstanceContextElementRevision>(referencedEntityOriginalIds, "ElementID");

            // IElementRevision - PatternRevision
            CollectReferencingEntityRevisions<IElementRevision, PatternRevision>(referencedEntityOriginalIds, "ElementToEditAfterApplyPatternID");

            // IElementRevision - ReviewRevision
            CollectReferencingEntityRevisions<IElementRevision, ReviewRevision>(referencedEntityOriginalIds, "ElementToReviewID");

            // IElementRevision - ElementGroupItemRevision
            CollectReferencingEntityRevisions<IElementRevision, ElementGroupItemRevision>(referencedEntityOriginalIds, "GroupItemTargetID");

            // IElementRevision - PatternElementConfigurationRevision
            CollectReferencingEntityRevisions<IElementRevision, PatternElementConfigurationRevision>(referencedEntityOriginalIds, "PatternElementID");

            // IElementRevision - RecentlySettingRevision
            CollectReferencingEntityRevisions<IElementRevision, RecentlySettingRevision>(referencedEntityOriginalIds, "RecentlySettingElementID");

            // IElementRevision - ClassExtensionPointConstraintRevision
            CollectReferencingEntityRevisions<IElementRevision, ClassExtensionPointConstraintRevision>(referencedEntityOriginalIds, "ReferenceID");

            // IElementRevision - IElementRevision(Self Reference)
            CollectReferencingEntityRevisions<IElementRevision, IElementRevision>(referencedEntityOriginalIds, "ReferencedElementID");

            // IElementRevision - ElementPropertyReferenceRevision
            CollectReferencingEntityRevisions<IElementRevision, ElementPropertyReferenceRevision>(referencedEntityOriginalIds, "ReferencedElementID");

            // IElementRevision - IDiagramElementRevision
            CollectReferencingEntityRevisions<IElementRevision, IDiagramElementRevision>(referencedEntityOriginalIds, "SemanticElementID");

            // IElementRevision - IDependsRelationshipRevision
            CollectReferencingEntityRevisions<IElementRevision, IDependsRelationshipRevision>(referencedEntityOriginalIds, "ServerElementID");

            // IElementRevision - RecentlySettingRevision
            CollectReferencingEntityRevisions<IElementRevision, RecentlySettingRevision>(referencedEntityOriginalIds, "SettingContextElementID");

            // IElementRevision - QueryInstanceRevision
            CollectReferencingEntityRevisions<IElementRevision, QueryInstanceRevision>(referencedEntityOriginalIds, "ToCreateEntityTargetID");

            // IElementRevision - IPropertyRevision
            CollectReferencingEntityRevisions<IElementRevision, IPropertyRevision>(referencedEntityOriginalIds, "ValueAsReferenceID");

            // IElementRevision - IDomainElementPropertyRevision
            CollectReferencingEntityRevisions<IElementRevision, IDomainElementPropertyRevision>(referencedEntityOriginalIds, "ValueAsReferenceID");

            // IElementRevision - IDomainDependencyPropertyRevision
            CollectReferencingEntityRevisions<IElementRevision, IDomainDependencyPropertyRevision>(referencedEntityOriginalIds, "ValueAsReferenceID");

            // IElementRevision - AbstractModelActivityGroupRevision - ModelActivityGroupElementReferenceRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<AbstractModelActivityGroupRevision>(out List<long> referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<AbstractModelActivityGroupRevision, ModelActivityGroupElementReferenceRevision>(referencedDerivedEntityOriginalIds, "ModelActivityGroupID");

            // IElementRevision - ActivityRevision - ActivityResourceWorkingTimeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ActivityRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ActivityRevision, ActivityResourceWorkingTimeRevision>(referencedDerivedEntityOriginalIds, "Activity");

            // IElementRevision - ActivityRevision - KeyPerformanceIndicatorRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ActivityRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ActivityRevision, KeyPerformanceIndicatorRevision>(referencedDerivedEntityOriginalIds, "ActivityID");

            // IElementRevision - ActivityRevision - ActivityRevision(Self Reference)
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ActivityRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ActivityRevision, ActivityRevision>(referencedDerivedEntityOriginalIds, "ReferencedActivity");

            // IElementRevision - ActivityRevision - ControlFlowRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ActivityRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ActivityRevision, ControlFlowRevision>(referencedDerivedEntityOriginalIds, "SourceActivity");

            // IElementRevision - ClassExtensionPointRevision - ClassExtendsRelationshipRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ClassExtensionPointRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ClassExtensionPointRevision, ClassExtendsRelationshipRevision>(referencedDerivedEntityOriginalIds, "ClassExtensionPointID");

            // IElementRevision - ConfigurableAiAssistantRevision - IStateMachineActionRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ConfigurableAiAssistantRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ConfigurableAiAssistantRevision, IStateMachineActionRevision>(referencedDerivedEntityOriginalIds, "ConfigurableAiAssistantID");

            // IElementRevision - ConfigurableAiAssistantRevision - ConfigurableAiAssistantCommandRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ConfigurableAiAssistantRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ConfigurableAiAssistantRevision, ConfigurableAiAssistantCommandRevision>(referencedDerivedEntityOriginalIds, "ConfigurableAiAssistantID");

            // IElementRevision - DatabaseUserRevision - FileProductRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<DatabaseUserRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<DatabaseUserRevision, FileProductRevision>(referencedDerivedEntityOriginalIds, "CheckOutUserID");

            // IElementRevision - DatabaseUserRevision - UserRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<DatabaseUserRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<DatabaseUserRevision, UserRevision>(referencedDerivedEntityOriginalIds, "DatabaseUserID");

            // IElementRevision - DirectoryProductRevision - DirectoryProductReferenceRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<DirectoryProductRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<DirectoryProductRevision, DirectoryProductReferenceRevision>(referencedDerivedEntityOriginalIds, "ReferencedDirectoryProductID");

            // IElementRevision - DirectoryProductRevision - IPackageRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<DirectoryProductRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<DirectoryProductRevision, IPackageRevision>(referencedDerivedEntityOriginalIds, "SolutionDirectoryID");

            // IElementRevision - DirectoryProductRevision - AvailableDocumentTemplateForStereotypeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<DirectoryProductRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<DirectoryProductRevision, AvailableDocumentTemplateForStereotypeRevision>(referencedDerivedEntityOriginalIds, "TargetDirectoryProductID");

            // IElementRevision - DocumentRevision - IElementRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<DocumentRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<DocumentRevision, IElementRevision>(referencedDerivedEntityOriginalIds, "DescribingDocumentID");

            // IElementRevision - DocumentTemplateRevision - StereotypeDescriptionTemplateRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<DocumentTemplateRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<DocumentTemplateRevision, StereotypeDescriptionTemplateRevision>(referencedDerivedEntityOriginalIds, "DescriptionDocumentTemplateID");

            // IElementRevision - DocumentTemplateRevision - AvailableDocumentTemplateForStereotypeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<DocumentTemplateRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<DocumentTemplateRevision, AvailableDocumentTemplateForStereotypeRevision>(referencedDerivedEntityOriginalIds, "DocumentTemplateID");

            // IElementRevision - ExtensionRevision - ObjectifTaskConfigurationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ExtensionRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ExtensionRevision, ObjectifTaskConfigurationRevision>(referencedDerivedEntityOriginalIds, "ExecutedExtensionID");

            // IElementRevision - ExtensionRevision - FileProductRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ExtensionRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ExtensionRevision, FileProductRevision>(referencedDerivedEntityOriginalIds, "ExtensionID");

            // IElementRevision - ExtensionRevision - IStateMachineActionRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ExtensionRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ExtensionRevision, IStateMachineActionRevision>(referencedDerivedEntityOriginalIds, "ExtensionID");

            // IElementRevision - ExtensionRevision - ExtensionCommandRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ExtensionRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ExtensionRevision, ExtensionCommandRevision>(referencedDerivedEntityOriginalIds, "ExtensionID");

            // IElementRevision - ExtensionSchemaRevision - ConfigurableAiAssistantRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ExtensionSchemaRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ExtensionSchemaRevision, ConfigurableAiAssistantRevision>(referencedDerivedEntityOriginalIds, "RequestContextSchemaID");

            // IElementRevision - ExtensionSchemaRevision - ExtensionRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ExtensionSchemaRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ExtensionSchemaRevision, ExtensionRevision>(referencedDerivedEntityOriginalIds, "RequestSchemaID");

            // IElementRevision - ExtensionSchemaRevision - ExtensionRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ExtensionSchemaRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ExtensionSchemaRevision, ExtensionRevision>(referencedDerivedEntityOriginalIds, "ResponseSchemaID");

            // IElementRevision - ExtensionSchemaRevision - ConfigurableAiAssistantRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ExtensionSchemaRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ExtensionSchemaRevision, ConfigurableAiAssistantRevision>(referencedDerivedEntityOriginalIds, "ResponseSchemaID");

            // IElementRevision - FormRevision - PatternRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<FormRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<FormRevision, PatternRevision>(referencedDerivedEntityOriginalIds, "FormToEditAfterApplyPatternID");

            // IElementRevision - FunctionalScopeRevision - ProjectGroupFunctionalScopeAssignmentRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<FunctionalScopeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<FunctionalScopeRevision, ProjectGroupFunctionalScopeAssignmentRevision>(referencedDerivedEntityOriginalIds, "FunctionalScopeID");

            // IElementRevision - FunctionalScopeRevision - FunctionalScopeCompositionRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<FunctionalScopeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<FunctionalScopeRevision, FunctionalScopeCompositionRevision>(referencedDerivedEntityOriginalIds, "IncludedFunctionalScopeID");

            // IElementRevision - HierarchicalQueryRevision - AvailableHierarchicalQueryForStereotypeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<HierarchicalQueryRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<HierarchicalQueryRevision, AvailableHierarchicalQueryForStereotypeRevision>(referencedDerivedEntityOriginalIds, "HierarchicalQueryID");

            // IElementRevision - HierarchicalQueryRevision - HierarchicalQueryNavigationInfoRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<HierarchicalQueryRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<HierarchicalQueryRevision, HierarchicalQueryNavigationInfoRevision>(referencedDerivedEntityOriginalIds, "TargetQueryID");

            // IElementRevision - IAbstractDiagramLaneRevision - IAbstractDiagramLaneNodeReferenceRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IAbstractDiagramLaneRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IAbstractDiagramLaneRevision, IAbstractDiagramLaneNodeReferenceRevision>(referencedDerivedEntityOriginalIds, "AbstractDiagramLaneID");

            // IElementRevision - IAbstractDiagramRegionRevision - IAbstractDiagramRegionNodeReferenceRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IAbstractDiagramRegionRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IAbstractDiagramRegionRevision, IAbstractDiagramRegionNodeReferenceRevision>(referencedDerivedEntityOriginalIds, "AbstractDiagramRegionID");

            // IElementRevision - IActorRevision - IActorGeneralizationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IActorRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IActorRevision, IActorGeneralizationRevision>(referencedDerivedEntityOriginalIds, "GeneralizedActorID");

            // IElementRevision - IAttributeRevision - IAggregationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IAttributeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IAttributeRevision, IAggregationRevision>(referencedDerivedEntityOriginalIds, "ContainerAttributeID");

            // IElementRevision - IAttributeRevision - IAssociationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IAttributeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IAttributeRevision, IAssociationRevision>(referencedDerivedEntityOriginalIds, "FirstAttributeID");

            // IElementRevision - IAttributeRevision - IAggregationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IAttributeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IAttributeRevision, IAggregationRevision>(referencedDerivedEntityOriginalIds, "PartAttributeID");

            // IElementRevision - IAttributeRevision - IAssociationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IAttributeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IAttributeRevision, IAssociationRevision>(referencedDerivedEntityOriginalIds, "SecondAttributeID");

            // IElementRevision - IClassPropertyRevision - IAttributeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IClassPropertyRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IClassPropertyRevision, IAttributeRevision>(referencedDerivedEntityOriginalIds, "ClassPropertyID");

            // IElementRevision - IClassPropertyRevision - IAggregationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IClassPropertyRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IClassPropertyRevision, IAggregationRevision>(referencedDerivedEntityOriginalIds, "ContainerPropertyID");

            // IElementRevision - IClassPropertyRevision - IAssociationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IClassPropertyRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IClassPropertyRevision, IAssociationRevision>(referencedDerivedEntityOriginalIds, "FirstPropertyID");

            // IElementRevision - IClassPropertyRevision - IAggregationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IClassPropertyRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IClassPropertyRevision, IAggregationRevision>(referencedDerivedEntityOriginalIds, "PartPropertyID");
            
            // IElementRevision - IClassPropertyRevision - IAssociationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IClassPropertyRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IClassPropertyRevision, IAssociationRevision>(referencedDerivedEntityOriginalIds, "SecondPropertyID");

            // IElementRevision - IClassRevision - IAggregationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IClassRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IClassRevision, IAggregationRevision>(referencedDerivedEntityOriginalIds, "ContainerID");

            // IElementRevision - IClassRevision - IAssociationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IClassRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IClassRevision, IAssociationRevision>(referencedDerivedEntityOriginalIds, "FirstClassID");

            // IElementRevision - IClassRevision - IAggregationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IClassRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IClassRevision, IAggregationRevision>(referencedDerivedEntityOriginalIds, "PartID");

            // IElementRevision - IClassRevision - IAssociationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IClassRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IClassRevision, IAssociationRevision>(referencedDerivedEntityOriginalIds, "SecondClassID");

            // IElementRevision - IClassRevision - IGeneralisationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IClassRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IClassRevision, IGeneralisationRevision>(referencedDerivedEntityOriginalIds, "SuperClassID");
            
            // IElementRevision - IDiagramElementRevision - IAbstractDiagramEdgeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IDiagramElementRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IDiagramElementRevision, IAbstractDiagramEdgeRevision>(referencedDerivedEntityOriginalIds, "CommonElementID");

            // IElementRevision - IDiagramElementRevision - IAbstractDiagramEdgeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IDiagramElementRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IDiagramElementRevision, IAbstractDiagramEdgeRevision>(referencedDerivedEntityOriginalIds, "SourceID");

            // IElementRevision - IDiagramElementRevision - IAbstractDiagramEdgeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IDiagramElementRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IDiagramElementRevision, IAbstractDiagramEdgeRevision>(referencedDerivedEntityOriginalIds, "TargetID");

            // IElementRevision - IDiagramElementRevision - IAbstractUniqueEdgePartRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IDiagramElementRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IDiagramElementRevision, IAbstractUniqueEdgePartRevision>(referencedDerivedEntityOriginalIds, "UniqueElementID");

            // IElementRevision - IPackageRevision - IUseCaseRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IPackageRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IPackageRevision, IUseCaseRevision>(referencedDerivedEntityOriginalIds, "ArchitectureComponentID");

            // IElementRevision - IStateElementRevision - AcceptedActivityPortStateRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IStateElementRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IStateElementRevision, AcceptedActivityPortStateRevision>(referencedDerivedEntityOriginalIds, "StateElementID");

            // IElementRevision - IStateMachineRevision - IEventTypeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IStateMachineRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IStateMachineRevision, IEventTypeRevision>(referencedDerivedEntityOriginalIds, "StateMachineWhereIAmDefaultEventID");

            // IElementRevision - IStateMachineRevision - IStateElementRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IStateMachineRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IStateMachineRevision, IStateElementRevision>(referencedDerivedEntityOriginalIds, "StateMachineWhereIAmInitialStateID");

            // IElementRevision - IStateRevision - IElementRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IStateRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IStateRevision, IElementRevision>(referencedDerivedEntityOriginalIds, "CurrentStateID");

            // IElementRevision - IStateRevision - ConfigurableAiAssistantRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IStateRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IStateRevision, ConfigurableAiAssistantRevision>(referencedDerivedEntityOriginalIds, "InitialStateForTargetElementsID");

            // IElementRevision - ITypeRevision - IMethodRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ITypeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ITypeRevision, IMethodRevision>(referencedDerivedEntityOriginalIds, "ReturnTypeID");

            // IElementRevision - ITypeRevision - IDelegateRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ITypeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ITypeRevision, IDelegateRevision>(referencedDerivedEntityOriginalIds, "ReturnTypeID");

            // IElementRevision - ITypeRevision - IClassPropertyRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ITypeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ITypeRevision, IClassPropertyRevision>(referencedDerivedEntityOriginalIds, "TypeID");

            // IElementRevision - ITypeRevision - IParameterRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ITypeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ITypeRevision, IParameterRevision>(referencedDerivedEntityOriginalIds, "TypeID");

            // IElementRevision - ITypeRevision - IAttributeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ITypeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ITypeRevision, IAttributeRevision>(referencedDerivedEntityOriginalIds, "TypeID");
            
            // IElementRevision - ITypeRevision - IClassEventRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ITypeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ITypeRevision, IClassEventRevision>(referencedDerivedEntityOriginalIds, "TypeID");

            // IElementRevision - IUseCaseRevision - IExtendsRelationshipRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IUseCaseRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IUseCaseRevision, IExtendsRelationshipRevision>(referencedDerivedEntityOriginalIds, "ExtendedUseCaseID");

            // IElementRevision - IUseCaseRevision - IUseCaseGeneralizationRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IUseCaseRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IUseCaseRevision, IUseCaseGeneralizationRevision>(referencedDerivedEntityOriginalIds, "GeneralizedUseCaseID");

            // IElementRevision - IUseCaseRevision - IUsesRelationshipRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IUseCaseRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IUseCaseRevision, IUsesRelationshipRevision>(referencedDerivedEntityOriginalIds, "IncludedUseCaseID");

            // IElementRevision - IUseCaseRevision - ICommunicatesRelationshipRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IUseCaseRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IUseCaseRevision, ICommunicatesRelationshipRevision>(referencedDerivedEntityOriginalIds, "UseCaseID");

            // IElementRevision - IUseCaseRevision - ModelActivityUseCaseReferenceRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<IUseCaseRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<IUseCaseRevision, ModelActivityUseCaseReferenceRevision>(referencedDerivedEntityOriginalIds, "UseCaseID");

            // IElementRevision - ModelActivityElementRevision - ModelActivityGroupElementReferenceRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ModelActivityElementRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ModelActivityElementRevision, ModelActivityGroupElementReferenceRevision>(referencedDerivedEntityOriginalIds, "ModelActivityElementID");

            // IElementRevision - ModelActivityElementRevision - IClassRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ModelActivityElementRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ModelActivityElementRevision, IClassRevision>(referencedDerivedEntityOriginalIds, "ModelActivityObjectElementID");

            // IElementRevision - ModelActivityRevision - ModelActivityElementRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ModelActivityRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ModelActivityRevision, ModelActivityElementRevision>(referencedDerivedEntityOriginalIds, "CalledModelActivityID");

            // IElementRevision - MultiReviewCommentRevision - ReviewCommentRshipRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<MultiReviewCommentRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<MultiReviewCommentRevision, ReviewCommentRshipRevision>(referencedDerivedEntityOriginalIds, "MultiReviewCommentID");

            // IElementRevision - OrganizationRevision - IPropertyTypeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<OrganizationRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<OrganizationRevision, IPropertyTypeRevision>(referencedDerivedEntityOriginalIds, "ContextOrganizationID");

            // IElementRevision - OrganizationRevision - TextSnippetRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<OrganizationRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<OrganizationRevision, TextSnippetRevision>(referencedDerivedEntityOriginalIds, "ContextOrganizationID");

            // IElementRevision - OrganizationRevision - ProfileRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<OrganizationRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<OrganizationRevision, ProfileRevision>(referencedDerivedEntityOriginalIds, "OrganizationID");

            // IElementRevision - OrganizationRevision - ViewGroupRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<OrganizationRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<OrganizationRevision, ViewGroupRevision>(referencedDerivedEntityOriginalIds, "UserOrganizationID");

            // IElementRevision - ProjectGroupRevision - ProjectGroupMemberRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectGroupRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectGroupRevision, ProjectGroupMemberRevision>(referencedDerivedEntityOriginalIds, "MemberProjectGroup");

            // IElementRevision - ProjectGroupRevision - ActivityResourceRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectGroupRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectGroupRevision, ActivityResourceRevision>(referencedDerivedEntityOriginalIds, "ProjectGroup");

            // IElementRevision - ProjectGroupRevision - ViewGroupProjectGroupRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectGroupRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectGroupRevision, ViewGroupProjectGroupRevision>(referencedDerivedEntityOriginalIds, "ProjectGroupID");

            // IElementRevision - ProjectGroupRevision - ProjectGroupTransitionTypeAvailibilityRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectGroupRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectGroupRevision, ProjectGroupTransitionTypeAvailibilityRevision>(referencedDerivedEntityOriginalIds, "ProjectGroupID");

            // IElementRevision - ProjectRevision - IPropertyTypeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectRevision, IPropertyTypeRevision>(referencedDerivedEntityOriginalIds, "ContextProjectID");

            // IElementRevision - ProjectRevision - TextSnippetRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectRevision, TextSnippetRevision>(referencedDerivedEntityOriginalIds, "ContextProjectID");

            // IElementRevision - ProjectRevision - DirectoryProductRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectRevision, DirectoryProductRevision>(referencedDerivedEntityOriginalIds, "MailAttachmentInboxProjectID");

            // IElementRevision - ProjectRevision - ActivityRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectRevision, ActivityRevision>(referencedDerivedEntityOriginalIds, "Project");

            // IElementRevision - ProjectRevision - ActivityResourceRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectRevision, ActivityResourceRevision>(referencedDerivedEntityOriginalIds, "Project");

            // IElementRevision - ProjectRevision - ProfileRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectRevision, ProfileRevision>(referencedDerivedEntityOriginalIds, "ProjectID");

            // IElementRevision - ProjectRevision - ValueStreamRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectRevision, ValueStreamRevision>(referencedDerivedEntityOriginalIds, "ValueStreamProjectID");

            // IElementRevision - ProjectUserRevision - ProjectGroupMemberRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectUserRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectUserRevision, ProjectGroupMemberRevision>(referencedDerivedEntityOriginalIds, "MemberProjectUser");

            // IElementRevision - ProjectUserRevision - ActivityResourceRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectUserRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectUserRevision, ActivityResourceRevision>(referencedDerivedEntityOriginalIds, "ProjectUser");

            // IElementRevision - ProjectUserRevision - ActivityCostRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectUserRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectUserRevision, ActivityCostRevision>(referencedDerivedEntityOriginalIds, "ProjectUser");

            // IElementRevision - ProjectUserRevision - ActivityWorkingTimeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectUserRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectUserRevision, ActivityWorkingTimeRevision>(referencedDerivedEntityOriginalIds, "ProjectUser");

            // IElementRevision - ProjectUserRevision - EntityDuplicationSettingsRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ProjectUserRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ProjectUserRevision, EntityDuplicationSettingsRevision>(referencedDerivedEntityOriginalIds, "ProjectUserID");

            // IElementRevision - QueryInstanceRevision - FormRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<QueryInstanceRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<QueryInstanceRevision, FormRevision>(referencedDerivedEntityOriginalIds, "ContextQueryInstanceID");

            // IElementRevision - QueryJoinRevision - QueryPropertyRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<QueryJoinRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<QueryJoinRevision, QueryPropertyRevision>(referencedDerivedEntityOriginalIds, "QueryJoinID");

            // IElementRevision - QueryTypeRevision - QueryTypeRevision(Self Reference)
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<QueryTypeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<QueryTypeRevision, QueryTypeRevision>(referencedDerivedEntityOriginalIds, "DetailQueryTypeID");

            // IElementRevision - QueryTypeRevision - QueryInstanceRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<QueryTypeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<QueryTypeRevision, QueryInstanceRevision>(referencedDerivedEntityOriginalIds, "QueryTypeID");

            // IElementRevision - QueryTypeRevision - QueryPropertyRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<QueryTypeRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<QueryTypeRevision, QueryPropertyRevision>(referencedDerivedEntityOriginalIds, "QueryTypeID");

            // IElementRevision - ResourcePoolRevision - ResourceRequestRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ResourcePoolRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ResourcePoolRevision, ResourceRequestRevision>(referencedDerivedEntityOriginalIds, "ResourcePool");

            // IElementRevision - ResourcePoolRevision - AssignedResourcePoolRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ResourcePoolRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ResourcePoolRevision, AssignedResourcePoolRevision>(referencedDerivedEntityOriginalIds, "ResourcePoolID");

            // IElementRevision - ResourceRequestRevision - ActivityResourceRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ResourceRequestRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ResourceRequestRevision, ActivityResourceRevision>(referencedDerivedEntityOriginalIds, "ResourceRequest");

            // IElementRevision - UseCaseFlowStepRevision - UseCaseFlowRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<UseCaseFlowStepRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<UseCaseFlowStepRevision, UseCaseFlowRevision>(referencedDerivedEntityOriginalIds, "ResumeStepID");

            // IElementRevision - UseCaseFlowStepRevision - UseCaseFlowRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<UseCaseFlowStepRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<UseCaseFlowStepRevision, UseCaseFlowRevision>(referencedDerivedEntityOriginalIds, "StartStepID");

            // IElementRevision - UserRevision - ResourceRequestRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<UserRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<UserRevision, ResourceRequestRevision>(referencedDerivedEntityOriginalIds, "CreatingUser");

            // IElementRevision - UserRevision - ResourcePoolUserRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<UserRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<UserRevision, ResourcePoolUserRevision>(referencedDerivedEntityOriginalIds, "User");

            // IElementRevision - UserRevision - ProjectUserRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<UserRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<UserRevision, ProjectUserRevision>(referencedDerivedEntityOriginalIds, "User");

            // IElementRevision - UserRevision - CostCenterResourceRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<UserRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<UserRevision, CostCenterResourceRevision>(referencedDerivedEntityOriginalIds, "UserID");

            // IElementRevision - UserRevision - CostCenterWorkingTimeRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<UserRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<UserRevision, CostCenterWorkingTimeRevision>(referencedDerivedEntityOriginalIds, "UserID");

            // IElementRevision - ViewGroupRevision - ViewGroupUserRelationshipRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<ViewGroupRevision>(out referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<ViewGroupRevision, ViewGroupUserRelationshipRevision>(referencedDerivedEntityOriginalIds, "ViewGroupID");
        }

        /// <summary>
        /// Property types are referenced by other property types, properties and profile property
        /// types through PropertyTypeID, and by customized view attributes through
        /// StereoTypePropertyTypeID. All four relations use the full list of cached property type
        /// ids.
        /// </summary>
        private void CollectIPropertyTypeRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<IPropertyTypeRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // IPropertyTypeRevision - IPropertyTypeRevision(Self Reference)
            CollectReferencingEntityRevisions<IPropertyTypeRevision, IPropertyTypeRevision>(referencedEntityOriginalIds, "PropertyTypeID");

            // IPropertyTypeRevision - IPropertyRevision
            CollectReferencingEntityRevisions<IPropertyTypeRevision, IPropertyRevision>(referencedEntityOriginalIds, "PropertyTypeID");

            // IPropertyTypeRevision - ProfilePropertyTypeRevision
            CollectReferencingEntityRevisions<IPropertyTypeRevision, ProfilePropertyTypeRevision>(referencedEntityOriginalIds, "PropertyTypeID");

            // IPropertyTypeRevision - CustomizedViewAttributeRevision
            CollectReferencingEntityRevisions<IPropertyTypeRevision, CustomizedViewAttributeRevision>(referencedEntityOriginalIds, "StereoTypePropertyTypeID");
        }

        /// <summary>
        /// Only endpoint authentications are referenced here, by remote projects through
        /// ServiceAuthenticationID. The base id list serves only as the early-exit check, and the
        /// derived ids come from a separate cache lookup.
        /// </summary>
        private void CollectRemoteServiceAuthenticationRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<RemoteServiceAuthenticationRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // RemoteServiceAuthenticationRevision - RemoteServiceEndpointAuthenticationRevision - RemoteProjectRevision
            if (_cacheManager.TryGetEntityOriginalIdsOfDerivedTypeFromCache<RemoteServiceEndpointAuthenticationRevision>(out var referencedDerivedEntityOriginalIds))
                CollectReferencingEntityRevisions<RemoteServiceEndpointAuthenticationRevision, RemoteProjectRevision>(referencedDerivedEntityOriginalIds, "ServiceAuthenticationID");
        }

        /// <summary>
        /// Availability records are referenced by state machine actions and task configurations
        /// through two different columns, both using the full cached id list.
        /// </summary>
        private void CollectAvailableDocumentTemplateForStereotypeRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<AvailableDocumentTemplateForStereotypeRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // AvailableDocumentTemplateForStereotypeRevision - IStateMachineActionRevision
            CollectReferencingEntityRevisions<AvailableDocumentTemplateForStereotypeRevision, IStateMachineActionRevision>(referencedEntityOriginalIds, "AvailableDocumentTemplateForStereotypeID");

            // AvailableDocumentTemplateForStereotypeRevision - ObjectifTaskConfigurationRevision
            CollectReferencingEntityRevisions<AvailableDocumentTemplateForStereotypeRevision, ObjectifTaskConfigurationRevision>(referencedEntityOriginalIds, "GeneratedDocumentTemplateID");
        }

        /// <summary>
        /// Cost categories are referenced by activity costs through the CostCategory column.
        /// </summary>
        private void CollectCostCategoryRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<CostCategoryRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // CostCategoryRevision - ActivityCostRevision
            CollectReferencingEntityRevisions<CostCategoryRevision, ActivityCostRevision>(referencedEntityOriginalIds, "CostCategory");
        }

        /// <summary>
        /// Customized view type paths are referenced by customized view attributes through
        /// CustomizedViewTypePathID.
        /// </summary>
        private void CollectCustomizedViewTypePathRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<CustomizedViewTypePathRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // CustomizedViewTypePathRevision - CustomizedViewAttributeRevision
            CollectReferencingEntityRevisions<CustomizedViewTypePathRevision, CustomizedViewAttributeRevision>(referencedEntityOriginalIds, "CustomizedViewTypePathID");
        }

        /// <summary>
        /// Geographical regions are referenced by organizations, projects and users, all through
        /// the same GeographicalRegionID column in their own tables.
        /// </summary>
        private void CollectGeographicalRegionRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<GeographicalRegionRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // GeographicalRegionRevision - OrganizationRevision
            CollectReferencingEntityRevisions<GeographicalRegionRevision, OrganizationRevision>(referencedEntityOriginalIds, "GeographicalRegionID");

            // GeographicalRegionRevision - ProjectRevision
            CollectReferencingEntityRevisions<GeographicalRegionRevision, ProjectRevision>(referencedEntityOriginalIds, "GeographicalRegionID");

            // GeographicalRegionRevision - UserRevision
            CollectReferencingEntityRevisions<GeographicalRegionRevision, UserRevision>(referencedEntityOriginalIds, "GeographicalRegionID");
        }

        /// <summary>
        /// Global setting groups are referenced by global settings through the GlobalSettingGroup
        /// column.
        /// </summary>
        private void CollectGlobalSettingGroupRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<GlobalSettingGroupRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // GlobalSettingGroupRevision - GlobalSettingRevision
            CollectReferencingEntityRevisions<GlobalSettingGroupRevision, GlobalSettingRevision>(referencedEntityOriginalIds, "GlobalSettingGroup");
        }

        /// <summary>
        /// Hierarchical query joins are referenced by hierarchical query properties through
        /// QueryJoinID.
        /// </summary>
        private void CollectHierarchicalQueryJoinRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<HierarchicalQueryJoinRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // HierarchicalQueryJoinRevision - HierarchicalQueryPropertyRevision
            CollectReferencingEntityRevisions<HierarchicalQueryJoinRevision, HierarchicalQueryPropertyRevision>(referencedEntityOriginalIds, "QueryJoinID");
        }

        /// <summary>
        /// Enum values are referenced by properties through ValueAsEnumValueID.
        /// </summary>
        private void CollectIEnumPropertyTypeValueRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<IEnumPropertyTypeValueRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // IEnumPropertyTypeValueRevision - IPropertyRevision
            CollectReferencingEntityRevisions<IEnumPropertyTypeValueRevision, IPropertyRevision>(referencedEntityOriginalIds, "ValueAsEnumValueID");
        }

        /// <summary>
        /// Event types are referenced by transition types through EventTypeID.
        /// </summary>
        private void CollectIEventTypeRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<IEventTypeRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // IEventTypeRevision - ITransitionTypeRevision
            CollectReferencingEntityRevisions<IEventTypeRevision, ITransitionTypeRevision>(referencedEntityOriginalIds, "EventTypeID");
        }

        /// <summary>
        /// The largest group after elements. Most configuration types point at stereotypes through
        /// ContextStereoTypeID or StereoTypeID, and stereotypes point at each other through
        /// RshipSourceStereoTypeID, RshipTargetStereotypeID and SuperStereotypeID.
        /// ConfigurableAiAssistantRevision is queried with three columns and
        /// HierarchicalQueryJoinRevision with two. Every relation uses the full cached id list.
        /// </summary>
        private void CollectIStereoTypeRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<IStereoTypeRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // IStereoTypeRevision - IPropertyTypeRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, IPropertyTypeRevision>(referencedEntityOriginalIds, "AcceptedStereoTypeID");

            // IStereoTypeRevision - ConfigurableAiAssistantRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, ConfigurableAiAssistantRevision>(referencedEntityOriginalIds, "ContextElementStereoTypeID");

            // IStereoTypeRevision - DocumentTemplateRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, DocumentTemplateRevision>(referencedEntityOriginalIds, "ContextStereoTypeID");

            // IStereoTypeRevision - DocumentRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, DocumentRevision>(referencedEntityOriginalIds, "ContextStereoTypeID");

            // IStereoTypeRevision - PatternRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, PatternRevision>(referencedEntityOriginalIds, "ContextStereoTypeID");

            // IStereoTypeRevision - FormRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, FormRevision>(referencedEntityOriginalIds, "ContextStereoTypeID");

            // IStereoTypeRevision - QueryTypeRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, QueryTypeRevision>(referencedEntityOriginalIds, "ContextStereoTypeID");

            // IStereoTypeRevision - QueryJoinRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, QueryJoinRevision>(referencedEntityOriginalIds, "ContextStereoTypeID");

            // IStereoTypeRevision - ExtensionSchemaRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, ExtensionSchemaRevision>(referencedEntityOriginalIds, "ContextStereoTypeID");

            // IStereoTypeRevision - ExtensionRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, ExtensionRevision>(referencedEntityOriginalIds, "ContextStereoTypeID");

            // IStereoTypeRevision - HierarchicalQueryRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, HierarchicalQueryRevision>(referencedEntityOriginalIds, "ContextStereoTypeID");

            // IStereoTypeRevision - HierarchicalQueryJoinRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, HierarchicalQueryJoinRevision>(referencedEntityOriginalIds, "ContextStereoTypeID");

            // IStereoTypeRevision - EntityDuplicationSettingsRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, EntityDuplicationSettingsRevision>(referencedEntityOriginalIds, "ContextStereoTypeID");

            // IStereoTypeRevision - HierarchicalQueryJoinRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, HierarchicalQueryJoinRevision>(referencedEntityOriginalIds, "DerivedContextStereoTypeID");

            // IStereoTypeRevision - HierarchicalQueryRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, HierarchicalQueryRevision>(referencedEntityOriginalIds, "DerivedContextStereoTypeID");

            // IStereoTypeRevision - StereoTypeAggregationRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, StereoTypeAggregationRevision>(referencedEntityOriginalIds, "ParentElementStereoTypeID");

            // IStereoTypeRevision - IStereoTypeRevision(Self Reference)
            CollectReferencingEntityRevisions<IStereoTypeRevision, IStereoTypeRevision>(referencedEntityOriginalIds, "RshipSourceStereoTypeID");

            // IStereoTypeRevision - IStereoTypeRevision(Self Reference)
            CollectReferencingEntityRevisions<IStereoTypeRevision, IStereoTypeRevision>(referencedEntityOriginalIds, "RshipTargetStereotypeID");

            // IStereoTypeRevision - CustomizedViewTypeRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, CustomizedViewTypeRevision>(referencedEntityOriginalIds, "SourceContextElementStereoTypeID");

            // IStereoTypeRevision - IElementRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, IElementRevision>(referencedEntityOriginalIds, "StereoTypeID");

            // IStereoTypeRevision - ProfileStereoTypeRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, ProfileStereoTypeRevision>(referencedEntityOriginalIds, "StereoTypeID");

            // IStereoTypeRevision - StereoTypeBehaviourRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, StereoTypeBehaviourRevision>(referencedEntityOriginalIds, "StereoTypeID");

            // IStereoTypeRevision - UniqueIdSettingsRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, UniqueIdSettingsRevision>(referencedEntityOriginalIds, "StereoTypeID");

            // IStereoTypeRevision - ElementGroupCriterionRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, ElementGroupCriterionRevision>(referencedEntityOriginalIds, "StereoTypeID");

            // IStereoTypeRevision - StereotypeSettingsRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, StereotypeSettingsRevision>(referencedEntityOriginalIds, "StereoTypeID");

            // IStereoTypeRevision - StereotypeExtensionRshipRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, StereotypeExtensionRshipRevision>(referencedEntityOriginalIds, "StereoTypeID");

            // IStereoTypeRevision - ExtensionCommandRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, ExtensionCommandRevision>(referencedEntityOriginalIds, "StereoTypeID");

            // IStereoTypeRevision - FunctionalScopeStereotypeConfigurationRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, FunctionalScopeStereotypeConfigurationRevision>(referencedEntityOriginalIds, "StereoTypeID");

            // IStereoTypeRevision - AvailableHierarchicalQueryForStereotypeRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, AvailableHierarchicalQueryForStereotypeRevision>(referencedEntityOriginalIds, "StereoTypeID");

            // IStereoTypeRevision - AvailableDocumentTemplateForStereotypeRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, AvailableDocumentTemplateForStereotypeRevision>(referencedEntityOriginalIds, "StereoTypeID");

            // IStereoTypeRevision - ConfigurableAiAssistantCommandRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, ConfigurableAiAssistantCommandRevision>(referencedEntityOriginalIds, "StereoTypeID");

            // IStereoTypeRevision - PatternElementConfigurationRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, PatternElementConfigurationRevision>(referencedEntityOriginalIds, "StereotypeRestrictionForTargetElementID");

            // IStereoTypeRevision - IStereoTypeRevision(Self Reference)
            CollectReferencingEntityRevisions<IStereoTypeRevision, IStereoTypeRevision>(referencedEntityOriginalIds, "SuperStereotypeID");

            // IStereoTypeRevision - CustomizedViewTypeRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, CustomizedViewTypeRevision>(referencedEntityOriginalIds, "TargetContextElementStereoTypeID");

            // IStereoTypeRevision - ConfigurableAiAssistantRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, ConfigurableAiAssistantRevision>(referencedEntityOriginalIds, "TargetElementStereoTypeID");

            // IStereoTypeRevision - ConfigurableAiAssistantRevision
            CollectReferencingEntityRevisions<IStereoTypeRevision, ConfigurableAiAssistantRevision>(referencedEntityOriginalIds, "TargetRshipStereoTypeID");
        }
        
        /// <summary>
        /// Remote projects are referenced by activities through RemoteProjectID.
        /// </summary>
        private void CollectRemoteProjectRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<RemoteProjectRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // RemoteProjectRevision - ActivityRevision
            CollectReferencingEntityRevisions<RemoteProjectRevision, ActivityRevision>(referencedEntityOriginalIds, "RemoteProjectID");
        }

        /// <summary>
        /// Working types are referenced by working days through WorkingTypeID.
        /// </summary>
        private void CollectWorkingTypeRevisionReferencingEntityRevisions()
        {
            var referencedEntityOriginalIds = _cacheManager.GetEntityOriginalIdsFromCache<WorkingTypeRevision>();
            if (referencedEntityOriginalIds == null || referencedEntityOriginalIds.Count == 0)
                return;

            // WorkingTypeRevision - WorkingDayRevision
            CollectReferencingEntityRevisions<WorkingTypeRevision, WorkingDayRevision>(referencedEntityOriginalIds, "WorkingTypeID");
        }
        #endregion

        #region MarkRevisionAsStub
        /// <summary>
        /// Resolves a referenced entity to the revision current at revisionPointId. Among the
        /// cached instances of revisionOriginalEntityId, in the order returned, it takes the last
        /// one whose point is not after revisionPointId. For example, points 3, 7 and 12 with
        /// revisionPointId 10 give the instance at 7. With revisionPointId 2 none qualifies and
        /// nothing is marked.
        /// </summary>
        private void MarkRevisionAsStub<TRevisionType>(long revisionOriginalEntityId, long revisionPointId, EntityRevisionKind revisionKind, bool processParent = true)
            where TRevisionType : class, IRevision
        {
            // The cache is chosen by TRevisionType. For the stored actions, this is the referenced
            // type given to CollectReferencingEntityRevisions.
            var lastVersion = _cacheManager
                .GetCacheForRevisionType<TRevisionType, IEntityRevisionCache>()
                .GetInstancesOfRevision<TRevisionType>(revisionOriginalEntityId)
                .LastOrDefault(i => i.RevisionPointId <= revisionPointId);

            // A null lastVersion is ended by the guard in InternalMarkRevisionAsStub.
            InternalMarkRevisionAsStub(lastVersion, processParent);
        }

        /// <summary>
        /// Used for parents and children loaded from the session. The instance is swapped for the
        /// cache manager's copy, and instances the cache does not hold are ignored, so this path
        /// marks only cached revisions.
        /// </summary>
        private void MarkRevisionAsStub<TRevisionType>(TRevisionType revisionInstance, bool processParent = true)
            where TRevisionType : class, IRevision
        {
            if (revisionInstance == null)
                return;

            // Looked up by Id rather than OriginalId, so the exact revision loaded from the
            // session is matched.
            var cachedRevisionInstance = _cacheManager.GetCachedRevisionInstance<TRevisionType>(revisionInstance.Id);
            if (cachedRevisionInstance == null)
                return;

            InternalMarkRevisionAsStub(cachedRevisionInstance, processParent);
        }

        /// <summary>
        /// Marks one revision and spreads the mark: first up to its parent, then along the
        /// references recorded for it, then down to its property children.
        /// </summary>
        private void InternalMarkRevisionAsStub<TRevisionType>(TRevisionType revisionInstance, bool processParent = true)
            where TRevisionType : class, IRevision
        {
            if (revisionInstance == null)
                return;

            // Checked before anything else. Once the flag is set on a revision, later paths
            // reaching it end here without marking or spreading again.
            if (revisionInstance.DeletedRevisionStub)
                return;

            // Marking comes before the spreading calls, so the revision has been handed to the
            // cache manager before any parent, reference or child can lead back to it.
            _cacheManager.MarkRevisionAsStub(revisionInstance);

            // processParent decides only whether the climb happens. References and children are
            // handled either way.
            MarkParentRevisionAsStub(revisionInstance, processParent);
            // Runs the stored actions of references made by this revision, so the stub can spread
            // to the revisions it pointed at.
            MarkReferencedRevisionsAsStub(revisionInstance);
            // Children are marked with processParent false, so they do not climb back to this
            // revision.
            MarkChildRevisionsAsStub(revisionInstance);
        }

        /// <summary>
        /// Finds the owning revision by testing revisionInstance against each child type in turn,
        /// passing the typed parent id, the parent's id property and the revision point to the bool
        /// overload. Most blocks end the method at the first parent id that is set. A revision
        /// matching several types is therefore handled by the first matching block that has a
        /// parent id.
        /// </summary>
        private void MarkParentRevisionAsStub<TRevisionType>(TRevisionType revisionInstance, bool processParent)
            where TRevisionType : class, IRevision
        {
            if (revisionInstance == null)
                return;

            // The climb stops at projects and whenever processParent is false. Children reached
            // from MarkChildRevisionsAsStub arrive with false, so marking a child never climbs
            // back to the parent that reached it.
            if (!processParent || revisionInstance is ProjectRevision)
                return;

            // Property types mark both their context project and their context organization and do
            // not return. They then also reach the IPropertyTypeRevision block further down, which
            // marks their parent stereotype.
            if (revisionInstance is IPropertyTypeRevision pt)
            {
                MarkParentRevisionAsStub<ProjectRevision>(pt.GetContextProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent);
                MarkParentRevisionAsStub<OrganizationRevision>(pt.GetContextOrganizationId(), "OrganizationId", revisionInstance.RevisionPointId, processParent);
            }

            // Text snippets mark context project and organization without returning. They then
            // also reach the TextSnippetRevision block near the end, which marks their stereotype.
            if (revisionInstance is TextSnippetRevision ts)
            {
                MarkParentRevisionAsStub<ProjectRevision>(ts.GetContextProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent);
                MarkParentRevisionAsStub<OrganizationRevision>(ts.GetContextOrganizationId(), "OrganizationId", revisionInstance.RevisionPointId, processParent);
            }

            // From here on, each block returns as soon as a parent id is set, even when no parent
            // revision is found for it. The bool overload reports only whether the id was usable.
            if (revisionInstance is AcceptedActivityPortStateRevision acceptedActivityPortState)
            {
                if (MarkParentRevisionAsStub<ActivityPortRevision>(acceptedActivityPortState.GetActivityPortId(), "ActivityPortId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ActivityBudgetRevision activityBudget)
            {
                if (MarkParentRevisionAsStub<ActivityRevision>(activityBudget.GetActivityId(), "ActivityId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ActivityCostRevision activityCost)
            {
                if (MarkParentRevisionAsStub<ActivityRevision>(activityCost.GetActivityId(), "ActivityId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ActivityWorkingTimeRevision activityWorkingTime)
            {
                if (MarkParentRevisionAsStub<ActivityRevision>(activityWorkingTime.GetActivityId(), "ActivityId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is AssignedResourcePoolRevision assignedResourcePool)
            {
                // Assigned resource pools belong to a project or a value stream, and the project
                // id is tried first.
                if (MarkParentRevisionAsStub<ProjectRevision>(assignedResourcePool.GetAssignedProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ValueStreamRevision>(assignedResourcePool.GetAssignedValueStreamId(), "ValueStreamId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is AvailableDocumentTemplateForStereotypeRevision availableDocumentTemplateForStereotype)
            {
                if (MarkParentRevisionAsStub<ContextElementConfigurationRevision>(availableDocumentTemplateForStereotype.GetContextElementConfigurationId(), "ContextElementConfigurationId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is AvailableHierarchicalQueryForStereotypeRevision availableHierarchicalQueryForStereotype)
            {
                if (MarkParentRevisionAsStub<ContextElementConfigurationRevision>(availableHierarchicalQueryForStereotype.GetContextElementConfigurationId(), "ContextElementConfigurationId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Owners are tried in the order user, project user, resource pool user, project. For a
            // calendar with no user id and project user id 42, the first call returns false, the
            // second returns true, and the method ends without checking the resource pool user or
            // the project.
            if (revisionInstance is CalendarRevision calendar)
            {
                if (MarkParentRevisionAsStub<UserRevision>(calendar.GetUserId(), "UserId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectUserRevision>(calendar.GetProjectUserId(), "ProjectUserId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ResourcePoolUserRevision>(calendar.GetResourcePoolUserId(), "ResourcePoolUserId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectRevision>(calendar.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ClassExtensionPointConstraintRevision classExtensionPointConstraint)
            {
                if (MarkParentRevisionAsStub<ClassExtensionPointRevision>(classExtensionPointConstraint.GetClassExtensionPointId(), "ClassExtensionPointId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ConfigurableAiAssistantCommandRevision configurableAiAssistantCommand)
            {
                if (MarkParentRevisionAsStub<ProjectRevision>(configurableAiAssistantCommand.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ConfigurableAiAssistantPromptRevision configurableAiAssistantPrompt)
            {
                if (MarkParentRevisionAsStub<ConfigurableAiAssistantRevision>(configurableAiAssistantPrompt.GetConfigurableAiAssistantId(), "ConfigurableAiAssistantId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Context element configurations try their project first, then their organization.
            if (revisionInstance is ContextElementConfigurationRevision contextElementConfiguration)
            {
                if (MarkParentRevisionAsStub<ProjectRevision>(contextElementConfiguration.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<OrganizationRevision>(contextElementConfiguration.GetOrganizationId(), "OrganizationId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is CostCategoryRevision costCategory)
            {
                if (MarkParentRevisionAsStub<ProjectRevision>(costCategory.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is CostCenterResourceRevision costCenterResource)
            {
                if (MarkParentRevisionAsStub<CostCenterRevision>(costCenterResource.GetCostCenterId(), "CostCenterId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is CostCenterWorkingTimeRevision costCenterWorkingTime)
            {
                if (MarkParentRevisionAsStub<CostCenterRevision>(costCenterWorkingTime.GetCostCenterId(), "CostCenterId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is CustomizedViewAttributeRevision customizedViewAttribute)
            {
                if (MarkParentRevisionAsStub<CustomizedViewTypeRevision>(customizedViewAttribute.GetCustomizedViewTypeId(), "CustomizedViewTypeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // A nested path marks its parent path first. Only top-level paths, with no parent path
            // id, reach the customized view type directly. The view type is reached through the
            // top of the chain when the paths along it are cached.
            if (revisionInstance is CustomizedViewTypePathRevision customizedViewTypePath)
            {
                if (MarkParentRevisionAsStub<CustomizedViewTypePathRevision>(customizedViewTypePath.GetParentCustomizedViewTypePathId(), "CustomizedViewTypePathId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<CustomizedViewTypeRevision>(customizedViewTypePath.GetCustomizedViewTypeId(), "CustomizedViewTypeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is DescriptionTemplateRevision descriptionTemplate)
            {
                // The parent's id property is "IStereoTypeId", and the parent is looked up as an
                // IStereoTypeRevision.
                if (MarkParentRevisionAsStub<IStereoTypeRevision>(descriptionTemplate.GetStereoTypeId(), "IStereoTypeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ElementGroupCriterionRevision elementGroupCriterion)
            {
                if (MarkParentRevisionAsStub<ElementGroupRevision>(elementGroupCriterion.GetElementGroupId(), "ElementGroupId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ElementGroupItemRevision elementGroupItem)
            {
                if (MarkParentRevisionAsStub<ElementGroupRevision>(elementGroupItem.GetGroupId(), "ElementGroupId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ElementPositionRevision elementPosition)
            {
                // Element positions, and element ranks below, climb to their element through
                // "IElementId".
                if (MarkParentRevisionAsStub<IElementRevision>(elementPosition.GetElementId(), "IElementId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ElementPropertyReferenceRevision elementPropertyReference)
            {
                if (MarkParentRevisionAsStub<IPropertyRevision>(elementPropertyReference.GetPropertyId(), "IPropertyId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ElementRankRevision elementRank)
            {
                if (MarkParentRevisionAsStub<IElementRevision>(elementRank.GetElementId(), "IElementId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is EmployeePresenceRevision employeePresence)
            {
                if (MarkParentRevisionAsStub<DatabaseUserRevision>(employeePresence.GetDatabaseUserId(), "DatabaseUserId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is EmployeePresenceEntryRevision employeePresenceEntry)
            {
                if (MarkParentRevisionAsStub<EmployeePresenceRevision>(employeePresenceEntry.GetEmployeePresenceId(), "EmployeePresenceId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is EntityDuplicationSettingsRevision entityDuplicationSettings)
            {
                if (MarkParentRevisionAsStub<ProjectRevision>(entityDuplicationSettings.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ExtensionCommandRevision extensionCommand)
            {
                if (MarkParentRevisionAsStub<ProjectRevision>(extensionCommand.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ExtensionParameterRevision extensionParameter)
            {
                if (MarkParentRevisionAsStub<ExtensionRevision>(extensionParameter.GetExtensionId(), "ExtensionId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is FileItemRevision fileItem)
            {
                if (MarkParentRevisionAsStub<SourceFileRevision>(fileItem.GetSourceFileId(), "SourceFileId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is FromCodeReferenceRevision fromCodeReference)
            {
                if (MarkParentRevisionAsStub<ICodeRevision>(fromCodeReference.GetCodeId(), "ICodeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is FunctionalScopeCompositionRevision functionalScopeComposition)
            {
                if (MarkParentRevisionAsStub<FunctionalScopeRevision>(functionalScopeComposition.GetIncludingFunctionalScopeId(), "FunctionalScopeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is FunctionalScopeStereotypeConfigurationRevision functionalScopeStereotypeConfiguration)
            {
                if (MarkParentRevisionAsStub<FunctionalScopeRevision>(functionalScopeStereotypeConfiguration.GetFunctionalScopeId(), "FunctionalScopeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Nested setting groups climb to their parent group. A top-level group has no parent
            // id, so the bool overload returns false and the method goes on to the later checks.
            if (revisionInstance is GlobalSettingGroupRevision globalSettingGroup)
            {
                if (MarkParentRevisionAsStub<GlobalSettingGroupRevision>(globalSettingGroup.GetParentGlobalSettingGroupId(), "GlobalSettingGroupId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is HierarchicalQueryContextElementRevision hierarchicalQueryContextElement)
            {
                if (MarkParentRevisionAsStub<HierarchicalQueryRevision>(hierarchicalQueryContextElement.GetHierarchicalQueryId(), "HierarchicalQueryId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // A nested join marks its parent join first. Only a top-level join climbs to its
            // hierarchical query.
            if (revisionInstance is HierarchicalQueryJoinRevision hierarchicalQueryJoin)
            {
                if (MarkParentRevisionAsStub<HierarchicalQueryJoinRevision>(hierarchicalQueryJoin.GetParentQueryJoinId(), "HierarchicalQueryJoinId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<HierarchicalQueryRevision>(hierarchicalQueryJoin.GetParentQueryId(), "HierarchicalQueryId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is HierarchicalQueryNavigationInfoRevision hierarchicalQueryNavigationInfo)
            {
                if (MarkParentRevisionAsStub<HierarchicalQueryRevision>(hierarchicalQueryNavigationInfo.GetHierarchicalQueryId(), "HierarchicalQueryId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is HierarchicalQueryPropertyRevision hierarchicalQueryProperty)
            {
                if (MarkParentRevisionAsStub<HierarchicalQueryRevision>(hierarchicalQueryProperty.GetHierarchicalQueryId(), "HierarchicalQueryId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Hourly rates try five owners in order: user, resource pool, project user, project
            // group, project. The first set id ends the method.
            if (revisionInstance is HourlyRateRevision hourlyRate)
            {
                if (MarkParentRevisionAsStub<UserRevision>(hourlyRate.GetUserId(), "UserId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ResourcePoolRevision>(hourlyRate.GetResourcePoolId(), "ResourcePoolId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectUserRevision>(hourlyRate.GetProjectUserId(), "ProjectUserId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectGroupRevision>(hourlyRate.GetProjectGroupId(), "ProjectGroupId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectRevision>(hourlyRate.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Code revisions climb to their element. This block sits before the general
            // IElementRevision block further down.
            if (revisionInstance is ICodeRevision code)
            {
                if (MarkParentRevisionAsStub<IElementRevision>(code.GetElementId(), "IElementId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is IDiagramElementPropertyRevision diagramElementProperty)
            {
                if (MarkParentRevisionAsStub<IDiagramElementRevision>(diagramElementProperty.GetDiagramElementId(), "IDiagramElementId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is IDomainDependencyPropertyRevision domainDependencyProperty)
            {
                if (MarkParentRevisionAsStub<IDomainDependencyRevision>(domainDependencyProperty.GetDomainDependencyId(), "IDomainDependencyId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is IDomainElementPropertyRevision domainElementProperty)
            {
                if (MarkParentRevisionAsStub<IDomainElementRevision>(domainElementProperty.GetDomainElementId(), "IDomainElementId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // An element climbs to its owner element. The owner climbs in turn, element by
            // element, until one has no owner id or is a ProjectRevision, which the check at the
            // top stops.
            if (revisionInstance is IElementRevision element)
            {
                if (MarkParentRevisionAsStub<IElementRevision>(element.GetOwnerId(), "IElementId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is IEnumPropertyTypeValueRevision enumPropertyTypeValue)
            {
                if (MarkParentRevisionAsStub<IEnumPropertyTypeRevision>(enumPropertyTypeValue.GetParentId(), "IEnumPropertyTypeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Event types try their state machine first, then their stereotype. These are the two
            // owners under which they are collected.
            if (revisionInstance is IEventTypeRevision eventType)
            {
                if (MarkParentRevisionAsStub<IStateMachineRevision>(eventType.GetStateMachineId(), "IStateMachineId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<IStereoTypeRevision>(eventType.GetStereoTypeId(), "IStereoTypeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is INamedCodeRevision namedCode)
            {
                if (MarkParentRevisionAsStub<ICodeRevision>(namedCode.GetCodeId(), "ICodeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Properties try their parent element first, then the property type for which they are
            // the default.
            if (revisionInstance is IPropertyRevision property)
            {
                if (MarkParentRevisionAsStub<IElementRevision>(property.GetParentId(), "IElementId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<IPropertyTypeRevision>(property.GetPropertyTypeWhereIAmDefaultId(), "IPropertyTypeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Property types reached here have already marked their context project and
            // organization in the block near the top.
            if (revisionInstance is IPropertyTypeRevision propertyType)
            {
                if (MarkParentRevisionAsStub<IStereoTypeRevision>(propertyType.GetParentId(), "IStereoTypeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // State machine actions try their transition type first, then their state.
            if (revisionInstance is IStateMachineActionRevision stateMachineAction)
            {
                if (MarkParentRevisionAsStub<ITransitionTypeRevision>(stateMachineAction.GetParentAsTransitionId(), "ITransitionTypeId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<IStateRevision>(stateMachineAction.GetParentAsStateId(), "IStateId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is IStateMachineGuardRevision stateMachineGuard)
            {
                if (MarkParentRevisionAsStub<ITransitionTypeRevision>(stateMachineGuard.GetTransitionTypeId(), "ITransitionTypeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Stereotypes try their organization first, then their project.
            if (revisionInstance is IStereoTypeRevision stereotype)
            {
                if (MarkParentRevisionAsStub<OrganizationRevision>(stereotype.GetParentAsOrganizationId(), "OrganizationId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectRevision>(stereotype.GetParentAsProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ModelActivityUseCaseReferenceRevision modelActivityUseCaseReference)
            {
                if (MarkParentRevisionAsStub<ModelActivityRevision>(modelActivityUseCaseReference.GetModelActivityId(), "ModelActivityId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Task configurations try their organization first, then their project.
            if (revisionInstance is ObjectifTaskConfigurationRevision objectifTaskConfiguration)
            {
                if (MarkParentRevisionAsStub<OrganizationRevision>(objectifTaskConfiguration.GetOrganizationId(), "OrganizationId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectRevision>(objectifTaskConfiguration.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is PatternElementConfigurationRevision patternElementConfiguration)
            {
                if (MarkParentRevisionAsStub<PatternRevision>(patternElementConfiguration.GetPatternId(), "PatternId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Profile view, command and extension records climb to their profile component, and
            // components climb to their profile.
            if (revisionInstance is ProfileCommandTypeRevision profileCommandType)
            {
                if (MarkParentRevisionAsStub<ProfileComponentRevision>(profileCommandType.GetProfileComponentId(), "ProfileComponentId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ProfileComponentRevision profileComponent)
            {
                if (MarkParentRevisionAsStub<ProfileRevision>(profileComponent.GetProfileId(), "ProfileId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ProfilePropertyTypeRevision profilePropertyType)
            {
                if (MarkParentRevisionAsStub<ProfileRevision>(profilePropertyType.GetProfileId(), "ProfileId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ProfileStereoTypeRevision profileStereoType)
            {
                if (MarkParentRevisionAsStub<ProfileRevision>(profileStereoType.GetProfileId(), "ProfileId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ProfileViewAttributeRevision profileViewAttribute)
            {
                if (MarkParentRevisionAsStub<ProfileComponentRevision>(profileViewAttribute.GetProfileComponentId(), "ProfileComponentId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ProfileViewTypeRevision profileViewType)
            {
                if (MarkParentRevisionAsStub<ProfileComponentRevision>(profileViewType.GetProfileComponentId(), "ProfileComponentId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ProfileViewTypeCompositionRevision profileViewTypeComposition)
            {
                if (MarkParentRevisionAsStub<ProfileComponentRevision>(profileViewTypeComposition.GetProfileComponentId(), "ProfileComponentId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ProfileViewTypeExtensionRevision profileViewTypeExtension)
            {
                if (MarkParentRevisionAsStub<ProfileComponentRevision>(profileViewTypeExtension.GetProfileComponentId(), "ProfileComponentId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Project budgets try their project first, then their value stream.
            if (revisionInstance is ProjectBudgetRevision projectBudget)
            {
                if (MarkParentRevisionAsStub<ProjectRevision>(projectBudget.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ValueStreamRevision>(projectBudget.GetValueStreamId(), "ValueStreamId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ProjectGroupFunctionalScopeAssignmentRevision projectGroupFunctionalScopeAssignment)
            {
                if (MarkParentRevisionAsStub<ProjectGroupRevision>(projectGroupFunctionalScopeAssignment.GetParentProjectGroupId(), "ProjectGroupId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ProjectGroupMemberRevision projectGroupMember)
            {
                if (MarkParentRevisionAsStub<ProjectGroupRevision>(projectGroupMember.GetProjectGroupId(), "ProjectGroupId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ProjectGroupTransitionTypeAvailibilityRevision projectGroupTransitionTypeAvailibility)
            {
                if (MarkParentRevisionAsStub<ITransitionTypeRevision>(projectGroupTransitionTypeAvailibility.GetTransitionTypeId(), "ITransitionTypeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is QueryInstanceContextElementRevision queryInstanceContextElement)
            {
                if (MarkParentRevisionAsStub<QueryInstanceRevision>(queryInstanceContextElement.GetQueryInstanceId(), "QueryInstanceId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is RecentlySettingRevision recentlySetting)
            {
                if (MarkParentRevisionAsStub<SettingGroupRevision>(recentlySetting.GetSettingGroupId(), "SettingGroupId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is RemoteProjectRevision remoteProject)
            {
                if (MarkParentRevisionAsStub<ProjectRevision>(remoteProject.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is RemoteServiceAuthenticationRevision remoteServiceAuthentication)
            {
                if (MarkParentRevisionAsStub<ProjectRevision>(remoteServiceAuthentication.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Setting groups try four owners in order: organization, project, project user, user.
            if (revisionInstance is SettingGroupRevision settingGroup)
            {
                if (MarkParentRevisionAsStub<OrganizationRevision>(settingGroup.GetParentAsOrganizationId(), "OrganizationId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectRevision>(settingGroup.GetParentAsProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectUserRevision>(settingGroup.GetParentAsProjectUserId(), "ProjectUserId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<UserRevision>(settingGroup.GetParentAsUserId(), "UserId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is StaticPropertyRevision staticProperty)
            {
                if (MarkParentRevisionAsStub<IStereoTypeRevision>(staticProperty.GetParentId(), "IStereoTypeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is StereoTypeAggregationRevision stereoTypeAggregation)
            {
                if (MarkParentRevisionAsStub<IStereoTypeRevision>(stereoTypeAggregation.GetChildElementStereoTypeId(), "IStereoTypeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is StereoTypeBehaviourRevision stereoTypeBehaviour)
            {
                if (MarkParentRevisionAsStub<IStateMachineRevision>(stereoTypeBehaviour.GetStateMachineId(), "IStateMachineId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is StereotypeDescriptionTemplateRevision stereotypeDescriptionTemplate)
            {
                if (MarkParentRevisionAsStub<StereotypeSettingsRevision>(stereotypeDescriptionTemplate.GetStereotypeSettingsId(), "StereotypeSettingsId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is StereotypeExtensionRshipRevision stereotypeExtensionRship)
            {
                if (MarkParentRevisionAsStub<ExtensionRevision>(stereotypeExtensionRship.GetExtensionId(), "ExtensionId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is StereotypeSettingsRevision stereotypeSettings)
            {
                if (MarkParentRevisionAsStub<OrganizationRevision>(stereotypeSettings.GetOrganizationId(), "OrganizationId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectRevision>(stereotypeSettings.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is TextSnippetRevision textSnippet)
            {
                if (MarkParentRevisionAsStub<IStereoTypeRevision>(textSnippet.GetStereoTypeId(), "IStereoTypeId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is UniqueIdSettingsRevision uniqueIdSettings)
            {
                if (MarkParentRevisionAsStub<OrganizationRevision>(uniqueIdSettings.GetParentAsOrganizationId(), "OrganizationId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectRevision>(uniqueIdSettings.GetParentAsProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is ViewGroupProjectGroupRevision viewGroupProjectGroup)
            {
                if (MarkParentRevisionAsStub<ViewGroupRevision>(viewGroupProjectGroup.GetViewGroupId(), "ViewGroupId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // View group user relationships try the user first, then the project user.
            if (revisionInstance is ViewGroupUserRelationshipRevision viewGroupUserRelationship)
            {
                if (MarkParentRevisionAsStub<UserRevision>(viewGroupUserRelationship.GetUserId(), "UserId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectUserRevision>(viewGroupUserRelationship.GetProjectUserId(), "ProjectUserId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Working days try their user first, then their project.
            if (revisionInstance is WorkingDayRevision workingDay)
            {
                if (MarkParentRevisionAsStub<UserRevision>(workingDay.GetUserId(), "UserId", revisionInstance.RevisionPointId, processParent))
                    return;

                if (MarkParentRevisionAsStub<ProjectRevision>(workingDay.GetProjectId(), "ProjectId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Intervals try their weekday first, then their working day.
            if (revisionInstance is WorkingDayTimeIntervalRevision workingDayTimeInterval)
            {
                if (MarkParentRevisionAsStub<WorkingWeekdayRevision>(workingDayTimeInterval.GetWorkingWeekdayId(), "WorkingWeekdayId", revisionInstance.RevisionPointId, processParent))
                    return;
                if (MarkParentRevisionAsStub<WorkingDayRevision>(workingDayTimeInterval.GetWorkingDayId(), "WorkingDayId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            if (revisionInstance is WorkingWeekdayRevision workingWeekday)
            {
                if (MarkParentRevisionAsStub<CalendarRevision>(workingWeekday.GetCalendarId(), "CalendarId", revisionInstance.RevisionPointId, processParent))
                    return;
            }

            // Last block. It returns whether or not a region id is set, because nothing follows
            // it.
            if (revisionInstance is YearlyHolidaysRevision yearlyHolidays)
            {
                MarkParentRevisionAsStub<GeographicalRegionRevision>(yearlyHolidays.GetGeographicalRegionId(), "GeographicalRegionId", revisionInstance.RevisionPointId, processParent);
                return;
            }
        }

        /// <summary>
        /// Returns false only when the parent id is missing or below 1, so callers can fall through
        /// to the next possible owner. For any usable id it returns true, whether or not a parent
        /// revision is found. The parent goes through the cached-instance overload with
        /// processParent passed on, so the climb continues above it.
        /// </summary>
        private bool MarkParentRevisionAsStub<TParentType>(long? parentRevisionOriginalId, string parentProperty, long revisionPointId, bool processParent = true)
            where TParentType : class, IRevision
        {
            // Ids of 0 or below are treated like a missing id.
            if (!parentRevisionOriginalId.HasValue || parentRevisionOriginalId.Value < 1)
                return false;

            // Queried by parent id, parent id property and revision point, then ordered by
            // RevisionPointId, taking the last. For example, matches at points 2 and 5 give the
            // one at 5.
            var parentEntityRevision = _nhSession
                .ExecuteForeignKeyCriteria<TParentType>(parentRevisionOriginalId.Value, parentProperty, revisionPointId)
                .OrderBy(r => r.RevisionPointId)
                .LastOrDefault();

            // A null parent is accepted here, because the overload returns on null. A parent the
            // cache does not hold is not marked either.
            MarkRevisionAsStub(parentEntityRevision, processParent);
            return true;
        }

        /// <summary>
        /// Scans every context reference info and invokes the stub action of those recorded for
        /// this exact revision. The referencing type must be assignable from the instance's runtime
        /// type, and original id, revision point and revision kind must all match. A revision with
        /// references at several points triggers only those at its own point.
        /// </summary>
        private void MarkReferencedRevisionsAsStub<TRevisionType>(TRevisionType revisionInstance)
            where TRevisionType : class, IRevision
        {

            // The runtime type is used because TRevisionType can be a broad interface that would
            // not match the specific referencing types stored in the infos.
            Type revisionInstanceType = revisionInstance.GetType();

            foreach (RevisionReferenceInfo referenceInfo in _cacheManager.GetContextReferenceInfos())
            {
                if (referenceInfo.ReferencingEntityType.IsAssignableFrom(revisionInstanceType)
                    && referenceInfo.ReferencingEntityOriginalId == revisionInstance.OriginalId
                    && referenceInfo.ReferencingEntityRevisionPointId == revisionInstance.RevisionPointId
                    && referenceInfo.ReferencingEntityRevisionKind == revisionInstance.RevisionKind)
                {
                    // Infos without an action are skipped by the null-conditional.
                    referenceInfo.MarkRevisionAsStubAction?.Invoke();
                }
            }
        }

        /// <summary>
        /// Only property-like children are marked: diagram element properties, domain dependency
        /// properties, domain element properties and, for any element, its properties found through
        /// Parent. The checks do not return, so a revision matching several interfaces has each
        /// matching child set marked.
        /// </summary>
        private void MarkChildRevisionsAsStub<TRevisionType>(TRevisionType revisionInstance)
            where TRevisionType : class, IRevision
        {
            if (revisionInstance is IDiagramElementRevision diagramElement)
            {
                MarkChildRevisionsAsStub<IDiagramElementPropertyRevision>(diagramElement, "DiagramElement");
            }

            if (revisionInstance is IDomainDependencyRevision domainDependency)
            {
                MarkChildRevisionsAsStub<IDomainDependencyPropertyRevision>(domainDependency, "DomainDependency");
            }

            if (revisionInstance is IDomainElementRevision domainElement)
            {
                MarkChildRevisionsAsStub<IDomainElementPropertyRevision>(domainElement, "DomainElement");
            }

            // Any element revision has its properties marked through the Parent column, in
            // addition to the more specific sets above.
            if (revisionInstance is IElementRevision element)
            {
                MarkChildRevisionsAsStub<IPropertyRevision>(element, "Parent");
            }
        }

        /// <summary>
        /// Queries the child revisions by parent original id, navigation property and revision
        /// point, groups them by child OriginalId, and marks the last revision of each group with
        /// processParent false. For example, children 20 with two revisions and 21 with one give
        /// two marked revisions.
        /// </summary>
        private void MarkChildRevisionsAsStub<TChildRevisionType>(IRevision revisionInstance, string navigationProperty, bool processParent = false)
            where TChildRevisionType : class, IRevision
        {
            var childEntityRevisions = _nhSession
                .ExecuteForeignKeyCriteria<TChildRevisionType>(revisionInstance.OriginalId, navigationProperty, revisionInstance.RevisionPointId)
                .GroupBy(childRev => childRev.OriginalId);

            foreach (var childEntityRevisionGroup in childEntityRevisions)
            {
                // LastOrDefault takes the group's last element in query order. Groups from GroupBy
                // are never empty, so a revision is always passed on.
                var currentChildEntityRevision = childEntityRevisionGroup.LastOrDefault();
                MarkRevisionAsStub<TChildRevisionType>(currentChildEntityRevision, processParent);
            }
        }
        #endregion

        /// <summary>
        /// Formats a stopwatch as minutes, two-digit seconds and three-digit milliseconds for the
        /// log lines of every pass.
        /// </summary>
        private string GetExecutionTimeAsString(Stopwatch watch)
        {
            // Minutes are the floor of TotalMinutes, so long runs do not wrap at the hour. For
            // example, 61 minutes 5.25 seconds gives "Execution time: 61:05.250", and 75.042
            // seconds gives "1:15.042".
            return string.Format("Execution time: {0}:{1:D2}.{2:D3}", Math.Floor(watch.Elapsed.TotalMinutes), watch.Elapsed.Seconds, watch.Elapsed.Milliseconds);
        }

        /// <summary>
        /// Writes one line per external reference held by the cache manager, after a header written
        /// only for the first one. An empty list logs nothing.
        /// </summary>
        private void LogRemainingExternalReferences()
        {
            bool anyExternalReference = false;

            foreach (RevisionReferenceInfo externalReference in _cacheManager.GetExternalReferenceInfos())
            {
                // The flag makes the header appear once, and only when at least one reference
                // exists.
                if (!anyExternalReference)
                {
                    _logger.Info("\tRemaining external references:");
                    anyExternalReference = true;
                }

                // Names the referencing type and original id, the referenced type and id, and the
                // referencing revision point and kind. For example: "IPropertyRevision (12)
                // referencing IElementRevision (5) in revision point 40", followed by the kind.
                string referenceMessage = $"{externalReference.ReferencingEntityType.Name} ({externalReference.ReferencingEntityOriginalId}) referencing {externalReference.ReferencedEntityType.Name} ({externalReference.ReferencedEntityOriginalId}) in revision point {externalReference.ReferencingEntityRevisionPointId} (revision kind: {externalReference.ReferencingEntityRevisionKind})";
                _logger.Info($"\t- {referenceMessage}");
            }
        }

        /// <summary>
        /// A static log4net logger named after this class and shared by all instances. Every pass
        /// logs its start and finish through it at Info level.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(EntityRevisionsCleanUpReferenceResolver));
    }
}
