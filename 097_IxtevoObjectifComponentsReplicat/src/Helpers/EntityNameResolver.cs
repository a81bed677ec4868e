/*
 * Works out display names for entities whose own name is not meaningful, mostly by following one
 * reference to another entity and using that entity's name. Two paths exist. The import path takes
 * an ImportContext and a NewEntityInformation, reads an xmi id from an attribute, and resolves it
 * through GetNewOrExistingEntity. That lookup prefers entities created by the same import and
 * falls back to entities already in the database. The DiffServer path takes live entity objects,
 * dispatches on their runtime type and walks navigation properties. The TryGet…FromReference
 * methods also return the stereotype the name should be shown under.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using EntitiesExportImport = Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers
{
    /// <summary>
    /// Every member is static and keeps no state; each lookup uses only the ImportContext or entity
    /// passed in, so calls can be made in any order.
    /// </summary>
    internal static class EntityNameResolver
    {
        #region get new name

        /// <summary>
        /// Picks a naming rule by exact Type equality on EntityType, so a subclass or implementing
        /// type that is not listed matches no branch and yields false. Example: a ControlFlow whose
        /// SourceActivity attribute points to a new activity with Name "Review" gets "Review" and
        /// returns true.
        /// </summary>
        internal static bool GetSpecialEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            // Starts empty so that unmatched types, and branches whose helper finds nothing, fall
            // through to a false return.
            name = string.Empty;
            if (entityInfo.EntityType == typeof(EntityComponent.Entities.ProjectUser))
            {
                GetNewProjectUserEntityName(context, entityInfo, out name);
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.User))
            {
                GetNewUserEntityName(context, entityInfo, out name);
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.PatternElementConfiguration))
            {
                GetNewPatternElementConfigurationEntityName(context, entityInfo, out name);
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.ControlFlow))
            {
                GetNewControlFlowEntityName(context, entityInfo, out name);
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.QueryInstanceContextElement))
            {
                GetNewQueryInstanceContextElementEntityName(context, entityInfo, out name);
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.WorkingWeekday))
            {
                GetNewWorkingWeekdayEntityName(context, entityInfo, out name);
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.DocumentComposition) ||
                        entityInfo.EntityType == typeof(EntityComponent.Entities.ProjectGroupProfileRshp) ||
                        entityInfo.EntityType == typeof(EntityComponent.Entities.ActivityPort))
            {
                // In this path these three types are all named after the entity their
                // ServerElement attribute references, as is the view group reference dependency
                // handled further down.
                GetNewDependsRshpEntityName(context, entityInfo, out name);
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.ProjectGroupMember))
            {
                GetNewProjectGroupMemberEntityName(context, entityInfo, out name);
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.IProperty))
            {
                GetNewPropertyEntityName(context, entityInfo, out name);
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.ElementGroupItem))
            {
                GetNewElementGroupItemEntityName(context, entityInfo, out name);
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.StereoTypeAggregation))
            {
                GetNewStereoTypeAggregationEntityName(context, entityInfo, out name);
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.IAbstractDiagramNode) ||
                        entityInfo.EntityType == typeof(EntityComponent.Entities.IAbstractDiagramEdge) ||
                        entityInfo.EntityType == typeof(EntityComponent.Entities.IAbstractDiagramRegion) ||
                        entityInfo.EntityType == typeof(EntityComponent.Entities.IAbstractDiagramLane))
            {
                // Diagram nodes, edges, regions and lanes take the name of the element they
                // depict, reached through the SemanticElement attribute.
                GetDiagramElementSemanticName(context, entityInfo, out name);
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.IDomainDependency))
            {
                string subtypeName;
                // Only a dependency whose SubtypeName attribute holds the full
                // ViewGroupReferenceItem type name gets a name; any other subtype, or a missing
                // attribute, leaves name empty and the method returns false.
                if (entityInfo.Attributes.TryGetValue("SubtypeName", out subtypeName))
                {
                    if (subtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
                        GetNewDependsRshpEntityName(context, entityInfo, out name);
                }
            }
            else if (entityInfo.EntityType == typeof(EntityComponent.Entities.AvailableHierarchicalQueryForStereotype))
            {
                // AvailableHierarchicalQueryForStereotype stores a HierarchicalQuery
                // which may not be exported in the xml and therefore may not
                // be a new entity. If so, use the entity id to retrieve its name
                GetNewAvailableHierarchicalQueryForStereotype(context, entityInfo, out name);
            }

            // IsNullOrEmpty also covers helpers that can leave name null, such as a TryGetValue
            // that misses its key.
            return !string.IsNullOrEmpty(name);
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Resolves one reference attribute whose value is an xmi id. A new entity from the same
        /// import is preferred, and existing entities are searched only when no new entity has that
        /// id. Both outputs stay null when the attribute dictionary is null or lacks the key, and
        /// callers test entityInfo before entity.
        /// </summary>
        internal static void GetNewOrExistingEntity<T>(EntitiesExportImport.ImportContext context, Dictionary<string, string> entityInfoAttributes, string xmiIdAttributeName, out ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out T entity) where T : class
        {
            entityInfo = null;
            entity = null;
            // The ContainsKey check keeps the indexer on the next line from throwing
            // KeyNotFoundException for an absent attribute.
            if (entityInfoAttributes == null || !entityInfoAttributes.ContainsKey(xmiIdAttributeName))
                return;

            string xmiId = entityInfoAttributes[xmiIdAttributeName];
            // Short-circuits: when the id maps to a new entity, the existing lookup is skipped and
            // entity stays null, so a new entity wins even if an existing one shares the id.
            if (!context.XmiIdToNewEntityMapping.TryGetNewEntityByXmiId(xmiId, out entityInfo))
                context.XmiIdToEntityIdMapping.TryGetEntityByXmiId<T>(xmiId, context, out entity);
        }

        /// <summary>
        /// Names a group member only through its MemberProjectUser reference. A member that
        /// references no project user keeps an empty name here, which makes the dispatcher return
        /// false.
        /// </summary>
        private static void GetNewProjectGroupMemberEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;
            ExportImportBaseComponent.XmiExportImport.NewEntityInformation projectUser;
            EntityComponent.Entities.ProjectUser projectUserEntity;
            GetNewOrExistingEntity(context, entityInfo.Attributes, "MemberProjectUser", out projectUser, out projectUserEntity);

            // A new project user is resolved through the import path; an existing one goes to the
            // ProjectUser overload in the DiffServer region, which reads
            // User.DatabaseUser.FullName.
            if (projectUser != null)
                GetNewProjectUserEntityName(context, projectUser, out name);
            else if (projectUserEntity != null)
                GetSpecialEntityName(projectUserEntity, ref name);
        }

        /// <summary>
        /// Uses the Name attribute of a new semantic element or the Name property of an existing
        /// one. Most helpers below repeat this pattern with a different attribute key.
        /// </summary>
        private static void GetDiagramElementSemanticName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;
            ExportImportBaseComponent.XmiExportImport.NewEntityInformation semanticElementInfo;
            EntityComponent.Entities.IElement semanticElement;
            GetNewOrExistingEntity(context, entityInfo.Attributes, "SemanticElement", out semanticElementInfo, out semanticElement);

            if (semanticElementInfo != null)
            {
                string semanticElementName;
                // A new element without a Name attribute leaves name empty; there is no fallback
                // to the existing-entity lookup.
                if (semanticElementInfo.Attributes.TryGetValue("Name", out semanticElementName))
                    name = semanticElementName;
            }
            else if (semanticElement != null)
            {
                name = semanticElement.Name;
            }
        }

        /// <summary>
        /// The import path uses the ServerElement reference for every type routed here, whatever
        /// their own type.
        /// </summary>
        private static void GetNewDependsRshpEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;
            ExportImportBaseComponent.XmiExportImport.NewEntityInformation serverElementInfo;
            EntityComponent.Entities.IElement serverElement;
            GetNewOrExistingEntity(context, entityInfo.Attributes, "ServerElement", out serverElementInfo, out serverElement);

            if (serverElementInfo != null)
            {
                string serverElementName;
                if (serverElementInfo.Attributes.TryGetValue("Name", out serverElementName))
                    name = serverElementName;
            }
            else if (serverElement != null)
            {
                name = serverElement.Name;
            }
        }

        /// <summary>
        /// WorkingWeekday is named from its own attribute rather than a reference. The Weekday
        /// attribute text is used as is, while the DiffServer overload calls ToString on the
        /// Weekday property.
        /// </summary>
        private static void GetNewWorkingWeekdayEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;
            if (entityInfo.Attributes.ContainsKey("Weekday"))
                name = entityInfo.Attributes["Weekday"];
        }

        /// <summary>
        /// Users are named by their DatabaseUser's FullName, not by a Name attribute; a new
        /// database user contributes its FullName attribute.
        /// </summary>
        private static void GetNewUserEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation databaseUserInfo;
            EntityComponent.Entities.DatabaseUser databaseUser;
            GetNewOrExistingEntity(context, entityInfo.Attributes, "DatabaseUser", out databaseUserInfo, out databaseUser);

            if (databaseUserInfo != null)
            {
                string fullName;
                if (databaseUserInfo.Attributes.TryGetValue("FullName", out fullName))
                    name = fullName;
            }
            else if (databaseUser != null)
            {
                name = databaseUser.FullName;
            }
        }

        /// <summary>
        /// Pattern element configurations take the name of the referenced PatternElement.
        /// </summary>
        private static void GetNewPatternElementConfigurationEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation patternElementInfo;
            EntityComponent.Entities.IElement patternElement;
            GetNewOrExistingEntity(context, entityInfo.Attributes, "PatternElement", out patternElementInfo, out patternElement);

            if (patternElementInfo != null)
            {
                string patternName;
                if (patternElementInfo.Attributes.TryGetValue("Name", out patternName))
                    name = patternName;
            }
            else if (patternElement != null)
            {
                name = patternElement.Name;
            }
        }

        /// <summary>
        /// Control flows are named after their SourceActivity; the DiffServer overload follows the
        /// same reference.
        /// </summary>
        private static void GetNewControlFlowEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation sourceActivityInfo;
            EntityComponent.Entities.IElement sourceActivity;
            GetNewOrExistingEntity(context, entityInfo.Attributes, "SourceActivity", out sourceActivityInfo, out sourceActivity);

            if (sourceActivityInfo != null)
            {
                string sourceActivityName;
                if (sourceActivityInfo.Attributes.TryGetValue("Name", out sourceActivityName))
                    name = sourceActivityName;
            }
            else if (sourceActivity != null)
            {
                name = sourceActivity.Name;
            }
        }

        /// <summary>
        /// The attribute key is "Element", which matches the Element property the DiffServer
        /// overload reads.
        /// </summary>
        private static void GetNewQueryInstanceContextElementEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation originElementInfo;
            EntityComponent.Entities.IElement originElement;
            GetNewOrExistingEntity(context, entityInfo.Attributes, "Element", out originElementInfo, out originElement);

            if (originElementInfo != null)
            {
                string originElementName;
                if (originElementInfo.Attributes.TryGetValue("Name", out originElementName))
                    name = originElementName;
            }
            else if (originElement != null)
            {
                name = originElement.Name;
            }
        }

        /// <summary>
        /// Follows two references, ProjectUser to User and then User to DatabaseUser. A new project
        /// user pointing at a new user with a new database user therefore yields that database
        /// user's FullName attribute.
        /// </summary>
        private static void GetNewProjectUserEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;
            ExportImportBaseComponent.XmiExportImport.NewEntityInformation userInfo;
            EntityComponent.Entities.User user;
            GetNewOrExistingEntity(context, entityInfo.Attributes, "User", out userInfo, out user);

            // A new user goes back through GetNewUserEntityName; an existing user is read directly
            // through its DatabaseUser.
            if (userInfo != null)
                GetNewUserEntityName(context, userInfo, out name);
            else if (user != null)
                name = user.DatabaseUser.FullName;
        }

        /// <summary>
        /// Takes the reference attribute key as a parameter; the only caller shown passes
        /// "ResourcePool". Here TryGetValue writes straight into name, so a new pool without a Name
        /// attribute leaves name null instead of empty.
        /// </summary>
        private static void GetNewResourcePoolEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, string propertyName, out string name)
        {
            name = string.Empty;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation resourcePoolInfo;
            EntityComponent.Entities.ResourcePool resourcePool;
            GetNewOrExistingEntity(context, entityInfo.Attributes, propertyName, out resourcePoolInfo, out resourcePool);

            if (resourcePoolInfo != null)
            {
                resourcePoolInfo.Attributes.TryGetValue("Name", out name);
            }
            else if (resourcePool != null)
            {
                name = resourcePool.Name;
            }
        }

        /// <summary>
        /// Names a reference to a project group and also returns the stereotype to show with it.
        /// For a new group the stereotype comes from GetContextStereoType and may be an
        /// IStereoType, a NewEntityInformation or null; for an existing group it is the group's
        /// StereoType.
        /// </summary>
        internal static bool TryGetProjectGroupNameFromReference(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, string propertyName, out string name, out object redirectedStereoType)
        {
            name = string.Empty;
            redirectedStereoType = null;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation projectGroupInfo;
            EntityComponent.Entities.ProjectGroup projectGroup;
            GetNewOrExistingEntity(context, entityInfo.Attributes, propertyName, out projectGroupInfo, out projectGroup);

            if (projectGroupInfo != null)
            {
                // projectGroup is null on this branch because the existing lookup is skipped once
                // a new entity is found. GetContextStereoType therefore resolves the new group's
                // own StereoType attribute.
                redirectedStereoType = GetContextStereoType(context, projectGroupInfo, projectGroup);
                // The result depends on the Name attribute. A new group without one returns false
                // with name null, even though redirectedStereoType may already be set.
                return projectGroupInfo.Attributes.TryGetValue("Name", out name);
            }
            else if (projectGroup != null)
            {
                redirectedStereoType = projectGroup.StereoType;
                name = projectGroup.Name;
                return true;
            }

            // Neither a new nor an existing group was found, so name stays empty and the
            // stereotype null.
            return false;
        }

        /// <summary>
        /// Same shape as the project group variant, but the name comes through the ProjectUser to
        /// User to DatabaseUser chain.
        /// </summary>
        internal static bool TryGetProjectUserNameFromReference(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, string propertyName, out string name, out object redirectedStereoType)
        {
            name = string.Empty;
            redirectedStereoType = null;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation projectUserInfo;
            EntityComponent.Entities.ProjectUser projectUser;
            GetNewOrExistingEntity(context, entityInfo.Attributes, propertyName, out projectUserInfo, out projectUser);

            if (projectUserInfo != null)
            {
                redirectedStereoType = GetContextStereoType(context, projectUserInfo, projectUser);
                GetNewProjectUserEntityName(context, projectUserInfo, out name);
                // Returns true even when the chain produced an empty name, so callers cannot rely
                // on the result alone to know a name was found.
                return true;
            }
            else if (projectUser != null)
            {
                redirectedStereoType = projectUser.StereoType;
                // The null-conditional chain gives a null name, still with true, when the user or
                // its database user is missing.
                name = projectUser.User?.DatabaseUser?.FullName;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Follows a ResourceRequest reference and names it after that request's ResourcePool.
        /// </summary>
        internal static bool TryGetResourcePoolNameFromResourceRequest(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, string propertyName, out string name, out object redirectedStereoType)
        {
            name = string.Empty;
            // Starts as string.Empty rather than null, so a false return hands back an empty
            // string as the stereotype, unlike the two sibling methods, which leave it null.
            redirectedStereoType = string.Empty;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation resourceRequestInfo;
            EntityComponent.Entities.ResourceRequest resourceRequest;
            GetNewOrExistingEntity(context, entityInfo.Attributes, propertyName, out resourceRequestInfo, out resourceRequest);

            if (resourceRequestInfo != null)
            {
                redirectedStereoType = GetContextStereoType(context, resourceRequestInfo, resourceRequest);
                // Second hop: the new request's own ResourcePool attribute is resolved new-first
                // again.
                GetNewResourcePoolEntityName(context, resourceRequestInfo, "ResourcePool", out name);
                return true;
            }
            else if (resourceRequest != null)
            {
                redirectedStereoType = resourceRequest.StereoType;
                // The name is null when the request has no pool, and the method still returns
                // true.
                name = resourceRequest.ResourcePool?.Name;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get stereo type from a NewEntityInformation object or an Entity - First checking for an IStereoType property
        /// on the Entity object, then checking for a "StereoType" attribute on the NewEntityInformation object.
        /// </summary>
        private static object GetContextStereoType(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, EntityComponent.Entities.IElement entity)
        {
            // An existing entity's StereoType is returned immediately, even when it is null.
            if (entity != null)
                return entity.StereoType;

            if (entityInfo == null)
                return null;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityStereoTypeInfo;
            EntityComponent.Entities.IStereoType entityStereoType;
            // The StereoType attribute is resolved new-first. When the stereotype is itself new,
            // entityStereoType stays null and the NewEntityInformation is returned, so callers
            // must accept either type in the returned object.
            GetNewOrExistingEntity(context, entityInfo.Attributes, "StereoType", out entityStereoTypeInfo, out entityStereoType);

            if (entityStereoType != null)
                return entityStereoType;

            // Null when the attribute is absent or resolves to nothing.
            return entityStereoTypeInfo;
        }
        #endregion

        #region DiffServer

        /// <summary>
        /// Names an entity that exists in the database through the overload below that fits its
        /// type; a domain dependency of a view group reference item is named as that item. False
        /// when no overload fits or the one that fits finds no name.
        /// </summary>
        internal static bool GetSpecialEntityName(Ixtevo.RiaFramework.RiaServices.RiaSession session, object entity, out string name, out string nameLocalizationKey, out EntityComponent.Entities.IStereoType redirectedStereoType)
        {
            // Resets all three outputs so that the default case, and any overload that returns
            // early, leave empty strings and a null stereotype.
            name = string.Empty;
            nameLocalizationKey = string.Empty;
            redirectedStereoType = null;
            // Cases are tested top to bottom and the first match wins. An entity that fits several
            // patterns is named by the earlier case, so moving a case changes which rule applies.
            switch (entity)
            {
                case EntityComponent.Entities.WorkingWeekday workingWeekday:
                    return GetSpecialEntityName(workingWeekday, ref name);
                case EntityComponent.Entities.ControlFlow controlFlow:
                    return GetSpecialEntityName(controlFlow, ref name);
                case EntityComponent.Entities.PatternElementConfiguration patternElementConfiguration:
                    return GetSpecialEntityName(patternElementConfiguration, ref name);
                case EntityComponent.Entities.IDiagramElement diagramElement:
                    return GetSpecialEntityName(diagramElement, ref name);
                case EntityComponent.Entities.QueryInstanceContextElement queryInstanceContextElement:
                    return GetSpecialEntityName(queryInstanceContextElement, ref name);
                case ViewGroupReferenceItem viewGroupReferenceItem:
                    return GetSpecialEntityName(viewGroupReferenceItem, ref name);
                // The when guard compares SubtypeName to the wrapper's full type name before
                // wrapping the entity through EntityService.GetWrapperInstance. If the wrapper is
                // not a ViewGroupReferenceItem, the as cast gives null and the overload returns
                // false.
                case EntityComponent.Entities.IDomainDependency domainDependency when domainDependency.SubtypeName == typeof(ViewGroupReferenceItem).FullName:
                    return GetSpecialEntityName(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(session, domainDependency.SubtypeName, domainDependency) as ViewGroupReferenceItem, ref name);
                case EntityComponent.Entities.ProjectGroupProfileRshp projectGroupProfileRshp:
                    return GetSpecialEntityName(projectGroupProfileRshp, ref name);
                case EntityComponent.Entities.ActivityPort activityPort:
                    return GetSpecialEntityName(activityPort, ref name);
                case EntityComponent.Entities.DocumentComposition documentComposition:
                    return GetSpecialEntityName(documentComposition, ref name);
                case EntityComponent.Entities.User user:
                    return GetSpecialEntityName(user, ref name);
                case EntityComponent.Entities.ProjectUser projectUser:
                    return GetSpecialEntityName(projectUser, ref name);
                case EntityComponent.Entities.DatabaseUser databaseUser:
                    return GetSpecialEntityName(databaseUser, ref name);
                case EntityComponent.Entities.ProjectGroupMember projectGroupMember:
                    return GetSpecialEntityName(projectGroupMember, ref name);
                case EntityComponent.Entities.IProperty property:
                    return GetSpecialEntityName(property, ref name);
                case EntityComponent.Entities.ElementGroupItem elementGroupItem:
                    return GetSpecialEntityName(elementGroupItem, ref name);
                case EntityComponent.Entities.StereoTypeAggregation stereoTypeAggregation:
                    return GetSpecialEntityName(stereoTypeAggregation, ref name);
                case EntityComponent.Entities.UniqueId uniqueId:
                    return GetSpecialEntityName(uniqueId, ref name);
                case EntityComponent.Entities.UniqueIdSettings uniqueIdSettings:
                    return GetSpecialEntityName(uniqueIdSettings, ref name);
                case EntityComponent.Entities.ActivityResource activityResource:
                    // This is the only case that can set all three outputs.
                    return GetSpecialEntityName(activityResource, ref name, ref nameLocalizationKey, out redirectedStereoType);
                case EntityComponent.Entities.ContextElementConfiguration contextElementConfiguration:
                    // Sets only the localization key; name stays empty, so the display text must
                    // come from resolving that key.
                    return GetSpecialEntityName(contextElementConfiguration, ref nameLocalizationKey);
                case EntityComponent.Entities.AvailableHierarchicalQueryForStereotype availableHierarchicalQueryForStereotype:
                    return GetSpecialEntityName(availableHierarchicalQueryForStereotype, ref name, out redirectedStereoType);
                default:
                    return false;
            }
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.WorkingWeekday entity, ref string name)
        {
            if (entity == null)
                return false;

            // Uses the string form of the Weekday property.
            name = entity.Weekday.ToString();
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.ControlFlow entity, ref string name)
        {
            if (entity == null)
                return false;

            // Follows the same SourceActivity reference the import path uses.
            name = entity.SourceActivity.Name;
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.PatternElementConfiguration entity, ref string name)
        {
            // Returns false when the referenced pattern element is missing, otherwise its Name.
            if (entity == null || entity.PatternElement == null)
                return false;

            name = entity.PatternElement.Name;
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.IDiagramElement entity, ref string name)
        {
            // Diagram elements are named after their SemanticElement, the same reference the
            // import path reads from attributes.
            if (entity == null || entity.SemanticElement == null)
                return false;

            name = entity.SemanticElement.Name;
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.QueryInstanceContextElement entity, ref string name)
        {
            // Returns false when no Element is set, otherwise that element's Name.
            if (entity == null || entity.Element == null)
                return false;

            name = entity.Element.Name;
            return true;
        }

        private static bool GetSpecialEntityName(ViewGroupReferenceItem entity, ref string name)
        {
            if (entity == null)
                return false;

            // Reaches through the wrapper's Instance to its ServerElement, the reference the
            // import path also uses for these dependencies.
            name = entity.Instance.ServerElement.Name;
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.ProjectGroupProfileRshp entity, ref string name)
        {
            if (entity == null)
                return false;

            // Without a TargetProfile there is nothing to name.
            if (entity.TargetProfile == null)
                return false;

            name = entity.TargetProfile.Name;
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.ActivityPort entity, ref string name)
        {
            if (entity == null)
                return false;

            // Activity ports are named after their Element here, while the import path follows
            // ServerElement instead.
            if (entity.Element == null)
                return false;

            name = entity.Element.Name;
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.DocumentComposition entity, ref string name)
        {
            if (entity == null)
                return false;

            // Document compositions are named after the ChildDocument; a missing child gives
            // false.
            if (entity.ChildDocument == null)
                return false;

            name = entity.ChildDocument.Name;
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.User entity, ref string name)
        {
            if (entity == null)
                return false;

            // Users are named by their DatabaseUser's FullName, matching the import path.
            if (entity.DatabaseUser == null)
                return false;

            name = entity.DatabaseUser.FullName;
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.ProjectUser entity, ref string name)
        {
            if (entity == null)
                return false;

            // Both hops of the chain must exist before FullName is read.
            if (entity.User == null || entity.User.DatabaseUser == null)
                return false;

            name = entity.User.DatabaseUser.FullName;
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.DatabaseUser entity, ref string name)
        {
            if (entity == null)
                return false;

            name = entity.FullName;
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.ProjectGroupMember entity, ref string name)
        {
            // Prefers MemberProjectUser and falls back to MemberProjectGroup's Name. It returns
            // true for every non-null member, even when neither reference is set or the project
            // user's chain is incomplete; in that case name stays as passed in, which is empty
            // from the dispatcher.
            if (entity == null)
                return false;

            if (entity.MemberProjectUser != null)
                GetSpecialEntityName(entity.MemberProjectUser, ref name);
            else if (entity.MemberProjectGroup != null)
                name = entity.MemberProjectGroup.Name;

            return true;
        }

        /// <summary>
        /// In the import path, properties are named after the PropertyType they reference.
        /// </summary>
        private static void GetNewPropertyEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation propertyTypeInfo;
            EntityComponent.Entities.IPropertyType propertyType;
            GetNewOrExistingEntity(context, entityInfo.Attributes, "PropertyType", out propertyTypeInfo, out propertyType);

            if (propertyTypeInfo != null)
            {
                string propertyTypeName;
                if (propertyTypeInfo.Attributes.TryGetValue("Name", out propertyTypeName))
                    name = propertyTypeName;
            }
            else if (propertyType != null)
            {
                name = propertyType.Name;
            }
        }

        /// <summary>
        /// Element group items are named after their GroupItemTarget.
        /// </summary>
        private static void GetNewElementGroupItemEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation groupItemTargetInfo;
            EntityComponent.Entities.IElement groupItemTarget;
            GetNewOrExistingEntity(context, entityInfo.Attributes, "GroupItemTarget", out groupItemTargetInfo, out groupItemTarget);

            if (groupItemTargetInfo != null)
            {
                string groupItemTargetName;
                if (groupItemTargetInfo.Attributes.TryGetValue("Name", out groupItemTargetName))
                    name = groupItemTargetName;
            }
            else if (groupItemTarget != null)
            {
                name = groupItemTarget.Name;
            }
        }

        /// <summary>
        /// Stereotype aggregations are named after their ParentElementStereoType.
        /// </summary>
        private static void GetNewStereoTypeAggregationEntityName(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation parentElementStereoTypeInfo;
            EntityComponent.Entities.IStereoType parentElementStereoType;
            GetNewOrExistingEntity(context, entityInfo.Attributes, "ParentElementStereoType", out parentElementStereoTypeInfo, out parentElementStereoType);

            if (parentElementStereoTypeInfo != null)
            {
                string parentElementStereoTypeName;
                if (parentElementStereoTypeInfo.Attributes.TryGetValue("Name", out parentElementStereoTypeName))
                    name = parentElementStereoTypeName;
            }
            else if (parentElementStereoType != null)
            {
                name = parentElementStereoType.Name;
            }
        }

        /// <summary>
        /// Delegates to the IPropertyType overload, which reports true even for an empty name.
        /// </summary>
        private static bool GetSpecialEntityName(EntityComponent.Entities.IProperty entity, ref string name)
        {
            if (entity == null || entity.PropertyType == null)
                return false;

            return GetSpecialEntityName(entity.PropertyType, ref name);
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.ElementGroupItem entity, ref string name)
        {
            if (entity == null || entity.GroupItemTarget == null)
                return false;

            name = entity.GroupItemTarget.Name;

            // Unlike most overloads, success here also requires a non-empty name.
            return !string.IsNullOrEmpty(name);
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.IPropertyType entity, ref string name)
        {
            if (entity == null)
                return false;

            name = entity.Name;
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.StereoTypeAggregation entity, ref string name)
        {
            if (entity == null || entity.ParentElementStereoType == null)
                return false;

            return GetSpecialEntityName(entity.ParentElementStereoType, ref name);
        }

        /// <summary>
        /// UniqueId, UniqueIdSettings and StereoTypeAggregation all take the name of a stereotype
        /// through the IStereoType overload.
        /// </summary>
        private static bool GetSpecialEntityName(EntityComponent.Entities.UniqueId entity, ref string name)
        {
            if (entity == null || entity.StereoType == null)
                return false;

            return GetSpecialEntityName(entity.StereoType, ref name);
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.UniqueIdSettings entity, ref string name)
        {
            if (entity == null || entity.StereoType == null)
                return false;

            return GetSpecialEntityName(entity.StereoType, ref name);
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.IStereoType entity, ref string name)
        {
            if (entity == null)
                return false;

            name = entity.Name;
            return true;
        }

        /// <summary>
        /// Tries ProjectGroup, then ResourceRequest, then ProjectUser, and falls back to a
        /// localization key. Every non-null entity returns true.
        /// </summary>
        private static bool GetSpecialEntityName(EntityComponent.Entities.ActivityResource entity, ref string name, ref string nameLocalizationKey, out EntityComponent.Entities.IStereoType redirectedStereoType)
        {
            // Overwrites the key passed by ref, so any key set by the caller does not survive.
            nameLocalizationKey = string.Empty;
            redirectedStereoType = null;

            if (entity == null)
                return false;

            if (entity.ProjectGroup != null)
            {
                name = entity.ProjectGroup.Name;
                redirectedStereoType = entity.ProjectGroup.StereoType;
                return true;
            }

            if (entity.ResourceRequest != null)
            {
                // The name is null when the request has no pool; the method still returns true, as
                // TryGetResourcePoolNameFromResourceRequest does.
                name = entity.ResourceRequest.ResourcePool?.Name;
                redirectedStereoType = entity.ResourceRequest.StereoType;
                return true;
            }

            // A ProjectUser counts only when its User and DatabaseUser chain resolves; otherwise
            // control drops to the fallback with name untouched.
            if (entity.ProjectUser != null && GetSpecialEntityName(entity.ProjectUser, ref name))
            {
                redirectedStereoType = entity.ProjectUser.StereoType;
                return true;
            }

            // Fallback when no reference resolved: name stays as passed in and the display text
            // comes from this key.
            nameLocalizationKey = "ActivityResourceProjectUserTreeViewModel_UnspecifiedResource";
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.ContextElementConfiguration contextElementConfiguration, ref string nameLocalizationKey)
        {
            if (contextElementConfiguration == null)
                return false;

            nameLocalizationKey = "ConflictBrowser_ContextElementConfiguration_NameLocalization";
            return true;
        }

        private static bool GetSpecialEntityName(EntityComponent.Entities.AvailableHierarchicalQueryForStereotype availableHierarchicalQueryForStereotype, ref string name, out EntityComponent.Entities.IStereoType redirectedStereoType)
        {
            redirectedStereoType = null;
            // Both the query and the stereotype must be set; the stereotype is returned so the
            // query's name can be shown under it.
            if (availableHierarchicalQueryForStereotype?.HierarchicalQuery == null || availableHierarchicalQueryForStereotype?.StereoType == null)
                return false;

            name = availableHierarchicalQueryForStereotype.HierarchicalQuery.Name;
            redirectedStereoType = availableHierarchicalQueryForStereotype.StereoType;
            return true;
        }

        /// <summary>
        /// Names the entity by its HierarchicalQuery reference. On the new path TryGetValue writes
        /// straight into name, so a missing Name attribute gives null, which the dispatcher's
        /// IsNullOrEmpty treats as no name.
        /// </summary>
        private static void GetNewAvailableHierarchicalQueryForStereotype(EntitiesExportImport.ImportContext context, ExportImportBaseComponent.XmiExportImport.NewEntityInformation entityInfo, out string name)
        {
            name = string.Empty;

            ExportImportBaseComponent.XmiExportImport.NewEntityInformation availableHierarchicalQueryForStereotypeInfo;
            EntityComponent.Entities.HierarchicalQuery availableHierarchicalQueryForStereotype;
            GetNewOrExistingEntity(context, entityInfo.Attributes, "HierarchicalQuery", out availableHierarchicalQueryForStereotypeInfo, out availableHierarchicalQueryForStereotype);

            if (availableHierarchicalQueryForStereotypeInfo != null)
            {
                availableHierarchicalQueryForStereotypeInfo.Attributes.TryGetValue("Name", out name);
            }
            else if (availableHierarchicalQueryForStereotype != null)
            {
                name = availableHierarchicalQueryForStereotype.Name;
            }
        }

        #endregion
    }
}
