/*
 * Works out the display name for an entity in an XMI entity map, for the many entity types whose
 * own Name attribute is not what should be shown. GetNewEntityName is the entry point. It calls
 * GetSpecialEntityName, which picks a resolver by the entity's exact runtime type. Most resolvers
 * read a reference attribute as an xmi id, look that entity up in the map (sometimes over several
 * hops) and read a name from it. When no special name comes back, the entity's own "Name"
 * attribute is used. Every method is static and keeps no state of its own; each result depends
 * only on the passed map and entity.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Collections.Concurrent;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers
{
    internal static class XmiMergeEntityNameResolver
    {
        /// <summary>
        /// Compares EntityType by equality, so a subtype of a listed type matches none of the
        /// branches. All three outs start empty, so a type with no branch returns false with an
        /// empty localization key and stereotype. Success is judged only by whether name ended up
        /// non-empty, never by the boolean a resolver returns.
        /// </summary>
        private static bool GetSpecialEntityName(XmiEntityMap context, XmiEntityInformation entityInfo, out string name, out string nameLocalizationKey, out string stereoTypeId)
        {
            name = string.Empty;
            nameLocalizationKey = string.Empty;
            stereoTypeId = string.Empty;
            
            //Project User
            if(entityInfo.EntityType == typeof(ProjectUser))
            {
                GetNewProjectUserEntityName(context, entityInfo, out name);
            }
            //User
            else if (entityInfo.EntityType == typeof(User))
            {
                GetNewUserEntityName(context, entityInfo, out name);
            }
            //WorkingWeekday
            else if (entityInfo.EntityType == typeof(WorkingWeekday))
            {
                GetNewWorkingWeekdayEntityName(context, entityInfo, out name);
            }
            //DocumentComposition / ProjectGroupProfileRshp / ActivityPort
            else if (entityInfo.EntityType == typeof(DocumentComposition) || entityInfo.EntityType == typeof(ProjectGroupProfileRshp) || entityInfo.EntityType == typeof(ActivityPort))
            {
                // These three types share one rule: the name of the entity their "ServerElement"
                // attribute points to. The four-argument overload drops that entity's stereotype,
                // so stereoTypeId stays empty here.
                GetEntityDefaultName(context, entityInfo, "ServerElement", out name);
            }
            //ProjectGroupMember
            else if (entityInfo.EntityType == typeof(ProjectGroupMember))
            {
                GetNewProjectGroupMemberEntityName(context, entityInfo, out name);
            }
            //IProperty
            else if (entityInfo.EntityType == typeof(Components.EntityComponent.Entities.IProperty))
            {
                GetEntityDefaultName(context, entityInfo, "PropertyType", out name);
            }
            //PatternElementConfiguration
            else if (entityInfo.EntityType == typeof(PatternElementConfiguration))
            {
                GetEntityDefaultName(context, entityInfo, "PatternElement", out name);
            }
            //ControlFlow
            else if (entityInfo.EntityType == typeof(ControlFlow))
            {
                GetEntityDefaultName(context, entityInfo, "SourceActivity", out name);
            }
            //QueryInstanceContextElement
            else if (entityInfo.EntityType == typeof(QueryInstanceContextElement))
            {
                GetEntityDefaultName(context, entityInfo, "Element", out name);
            }
            //ElementGroupItem
            else if (entityInfo.EntityType == typeof(ElementGroupItem))
            {
                GetEntityDefaultName(context, entityInfo, "GroupItemTarget", out name);
            }
            //IAbstractDiagramNode, IAbstractDiagramEdge, IAbstractDiagramRegion, IAbstractDiagramLane
            else if (entityInfo.EntityType == typeof(IAbstractDiagramNode) ||
                    entityInfo.EntityType == typeof(IAbstractDiagramEdge) ||
                    entityInfo.EntityType == typeof(IAbstractDiagramRegion) ||
                    entityInfo.EntityType == typeof(IAbstractDiagramLane))
            {
                GetEntityDefaultName(context, entityInfo, "SemanticElement", out name);
            }
            //ActivityResource
            else if (entityInfo.EntityType == typeof(ActivityResource))
            {
                // The only branch that can set stereoTypeId. When no resource resolves, name stays
                // empty and this method returns false, but the localization key set inside still
                // reaches the caller of GetNewEntityName along with the fallback Name.
                GetActivityResourceName(context, entityInfo, out name, out nameLocalizationKey, out stereoTypeId);
            }
            //ContextElementConfiguration
            else if (entityInfo.EntityType == typeof(ContextElementConfiguration))
            {
                // Puts the key string itself into name, so this branch always counts as resolved.
                // The caller gets the same text as both name and nameLocalizationKey, for the view
                // to localize.
                name = "ConflictBrowser_ContextElementConfiguration_NameLocalization";
                nameLocalizationKey = name;
            }
            //AvailableHierarchicalQueryForStereotype
            else if (entityInfo.EntityType == typeof(AvailableHierarchicalQueryForStereotype))
            {
                GetNewAvailableHierarchicalQueryForStereotype(context, entityInfo, out name);
            }
            //IDomainDependency - ViewGroupReferenceItem
            else if (entityInfo.EntityType == typeof(IDomainDependency))
            {
                // Only the ViewGroupReferenceItem subtype gets a resolved name. A missing
                // SubtypeName or any other subtype leaves name empty, so GetNewEntityName falls
                // back to the entity's own Name attribute.
                if (entityInfo.Attributes.TryGetValue("SubtypeName", out string subType) && subType == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
                {
                    GetEntityDefaultName(context, entityInfo, "ServerElement", out name);
                }
            }
            // A name made only of whitespace passes this check, while the Try methods below reject
            // such a name with IsNullOrWhiteSpace.
            return !string.IsNullOrEmpty(name);
        }

        /// <summary>
        /// ActivityResource
        ///    - ProjectGroup
        ///    - ProjectUser
        ///    - ResourcePool from ResourceRequest
        ///    - ActivityResourceProjectUserTreeViewModel_UnspecifiedResource
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="entityInfo">EntityInfo</param>
        /// <param name="name">Name</param>
        /// <param name="nameLocalizationKey">Name Localization Key</param>
        /// <param name="stereoTypeId">Stereo Type Id</param>
        /// <returns>ActivityResource name resolved.</returns>
        private static bool GetActivityResourceName(XmiEntityMap context, 
                                                    XmiEntityInformation entityInfo, 
                                                    out string name, 
                                                    out string nameLocalizationKey, 
                                                    out string stereoTypeId)
        {
            //Default name value.
            nameLocalizationKey = string.Empty;
            // ProjectGroup
            if (TryGetProjectGroupNameFromReference(context, entityInfo, "ProjectGroup", out name, out stereoTypeId))
            {
                // The attempts run in a fixed order, and the first one that yields a non-blank
                // name wins. For example, if both the "ProjectGroup" and "ProjectUser" attributes
                // resolve, the group's name and stereotype are returned.
                return true;
            }
            // ProjectUser
            if (TryGetProjectUserNameFromReference(context, entityInfo, "ProjectUser", out name, out stereoTypeId))
            {
                return true;
            }
            // ResourcePool from ResourceRequest
            if (TryGetResourcePoolNameFromResourceRequest(context, entityInfo, "ResourceRequest", out name, out stereoTypeId))
            {
                return true;
            }
            //For other we return a localization name for use in the view.
            nameLocalizationKey = "ActivityResourceProjectUserTreeViewModel_UnspecifiedResource";
            // Each earlier attempt resets name and stereoTypeId to empty first, so what reaches
            // the caller here is whatever the last attempt left.
            return false;
        }

        /// <summary>
        /// Try to get ProjectGroup name from a reference.
        /// Scenario:
        ///     XmiEntityInformation ActivityResource:
        ///     Reference Attribute    propertyName = "ReferenceId"
        ///     XmiEntityMap contain XmiEntityInformation ProjectGroup where xmiId = reference Attribute Value.
        /// </summary>
        /// <param name="context">Context Entity Map.</param>
        /// <param name="entityInfo">Entity Information with a reference.</param>
        /// <param name="contextPropertyName">Reference attribute name.</param>
        /// <param name="name">Name</param>
        /// <param name="stereoTypeId">Stereotype Id of the target entity.</param>
        /// <returns>True if ProjectGroup is contained in entityInfo.
        /// False if Not.</returns>
        internal static bool TryGetProjectGroupNameFromReference(XmiEntityMap context, 
                                                                XmiEntityInformation entityInfo, 
                                                                string contextPropertyName, 
                                                                out string name, 
                                                                out string stereoTypeId)
        {
            name = string.Empty;
            stereoTypeId = string.Empty;      
            // Reads the attribute named by contextPropertyName and uses its value as an xmi id.
            // When the map holds no entity with that id, the method returns false with both outs
            // empty.
            if (!context.TryGetEntityByXmiId(XmiAttributeHelper.GetAttribute(entityInfo.Attributes, contextPropertyName), out XmiEntityInformation ownerEntityInfo))
            {
                return false;
            }
            // The name and stereotype are taken from the referenced entity, not from entityInfo.
            // They stay in the outs even when a blank name makes the result false.
            name = XmiAttributeHelper.GetNameAttribute(ownerEntityInfo.Attributes);
            stereoTypeId = XmiAttributeHelper.GetStereoTypeAttribute(ownerEntityInfo.Attributes);
            return !string.IsNullOrWhiteSpace(name);
        }

        /// <summary>
        /// Try to get ProjectUser name from a reference.
        /// Scenario:
        ///     XmiEntityInformation ActivityResource:
        ///     Reference Attribute    propertyName = "ReferenceId"
        ///     XmiEntityMap contain XmiEntityInformation ProjectUser where xmiId = reference Attribute Value.
        /// </summary>
        /// <param name="context">Context Entity Map.</param>
        /// <param name="entityInfo">Entity Information with a reference.</param>
        /// <param name="contextPropertyName">Reference attribute name.</param>
        /// <param name="name">Name</param>
        /// <param name="stereoTypeId">Stereotype Id of the target entity.</param>
        /// <returns>True if ProjectUser is contained in entityInfo.
        /// False if Not.</returns>
        internal static bool TryGetProjectUserNameFromReference(XmiEntityMap context, 
                                                                XmiEntityInformation entityInfo, 
                                                                string contextPropertyName, 
                                                                out string name, 
                                                                out string stereoTypeId)
        {
            name = string.Empty;
            stereoTypeId = string.Empty;
            if (!context.TryGetEntityByXmiId(XmiAttributeHelper.GetAttribute(entityInfo.Attributes, contextPropertyName), out XmiEntityInformation ownerEntityInfo))
                {
                return false;
            }
            // Unlike the group case, the name is not read from the ProjectUser itself. It comes
            // from two more hops: ProjectUser to User, then User to DatabaseUser's FullName.
            GetNewProjectUserEntityName(context, ownerEntityInfo, out name);
            stereoTypeId = XmiAttributeHelper.GetStereoTypeAttribute(ownerEntityInfo.Attributes);
            return !string.IsNullOrWhiteSpace(name);
        }
        /// <summary>
        /// Try to get ResourcePool name from a ResourceRequest.
        /// Scenario:
        ///     XmiEntityInformation ActivityResource:
        ///     Reference Attribute to ResourceRequest propertyName = "ReferenceId"
        ///     XmiEntityMap contain XmiEntityInformation ResourceRequest where xmiId = reference Attribute Value.
        ///     ResourceRequest with a XmiEntityInformation ResourcePool reference.
        /// </summary>
        /// <param name="context">Context Entity Map.</param>
        /// <param name="entityInfo">Entity Information with a ResourceRequest reference.</param>
        /// <param name="contextPropertyName">Reference attribute name.</param>
        /// <param name="name">Name</param>
        /// <param name="stereoTypeId">Stereotype Id of the target entity.</param>
        /// <returns>True if ResourcePool is contained in ResourceRequest.
        /// False if Not.</returns>
        internal static bool TryGetResourcePoolNameFromResourceRequest(XmiEntityMap context, 
                                                                    XmiEntityInformation entityInfo, 
                                                                    string contextPropertyName, 
                                                                    out string name, 
                                                                    out string stereoTypeId)
        {
            name = string.Empty;
            stereoTypeId = string.Empty;
            if (!context.TryGetEntityByXmiId(XmiAttributeHelper.GetAttribute(entityInfo.Attributes, contextPropertyName), out XmiEntityInformation ownerEntityInfo))
                {
                return false;
            }
            // Two hops in all: from the entity to the ResourceRequest, then from the
            // ResourceRequest's "ResourcePool" reference to the pool's name. The pool's stereotype
            // is discarded, so the stereotype returned is the ResourceRequest's own.
            GetEntityDefaultName(context, ownerEntityInfo, "ResourcePool", out name, out _);
            stereoTypeId = XmiAttributeHelper.GetStereoTypeAttribute(ownerEntityInfo.Attributes);
            return !string.IsNullOrWhiteSpace(name);
        }        

        /// <summary>
        /// The returned name comes from GetSpecialEntityName whenever that yields a non-empty name.
        /// Otherwise it is the entity's own "Name" attribute. The two outs are always assigned by
        /// GetSpecialEntityName, even on the fallback path.
        /// </summary>
        internal static string GetNewEntityName(XmiEntityMap context, XmiEntityInformation entityInfo, out string nameLocalizationKey, out string stereoTypeId)
        {
            if (GetSpecialEntityName(context, entityInfo, out string newEntityName, out nameLocalizationKey, out stereoTypeId))
            {
                return newEntityName;
            }
            
            return XmiAttributeHelper.GetAttribute(entityInfo.Attributes, "Name");
        }

        /// <summary>
        /// Follows "User" to a User entity and hands that entity on to the User resolver. For
        /// example, ProjectUser (User = u1) leads to u1 (DatabaseUser = d1), and the result is d1's
        /// FullName. A lookup that fails at either hop leaves name empty.
        /// </summary>
        private static void GetNewProjectUserEntityName(XmiEntityMap context, XmiEntityInformation entityInfo, out string name)
        {
            name = string.Empty;
            if (!context.TryGetEntityByXmiId(XmiAttributeHelper.GetAttribute(entityInfo.Attributes, "User"), out XmiEntityInformation userEntityInfo))
            {
                return;
            }
            GetNewUserEntityName(context, userEntityInfo, out name);
        }

        /// <summary>
        /// Reads "FullName" through GetAttribute rather than GetNameAttribute, because the
        /// DatabaseUser entity's display text lives under that key.
        /// </summary>
        private static void GetNewUserEntityName(XmiEntityMap context, XmiEntityInformation entityInfo, out string name)
        {
            name = string.Empty;
            if (!context.TryGetEntityByXmiId(XmiAttributeHelper.GetAttribute(entityInfo.Attributes, "DatabaseUser"), out XmiEntityInformation userEntityInfo))
            {
                return;
            }
            name = XmiAttributeHelper.GetAttribute(userEntityInfo.Attributes, "FullName");
        }

        private static void GetNewWorkingWeekdayEntityName(XmiEntityMap context, XmiEntityInformation entityInfo, out string name)
        {
            // No reference is followed here; the name is the entity's own "Weekday" attribute
            // value, taken as stored.
            name = XmiAttributeHelper.GetAttribute(entityInfo.Attributes, "Weekday");
        }
        
        /// <summary>
        /// Adds one hop in front of the ProjectUser chain: "MemberProjectUser", then "User", then
        /// "DatabaseUser", then FullName. Three lookups in all, and any one that fails leaves name
        /// empty.
        /// </summary>
        private static void GetNewProjectGroupMemberEntityName(XmiEntityMap context, XmiEntityInformation entityInfo, out string name)
        {
            name = string.Empty;
            if (!context.TryGetEntityByXmiId(XmiAttributeHelper.GetAttribute(entityInfo.Attributes, "MemberProjectUser"), out XmiEntityInformation projectUserEntityInfo))
            {
                return;
            }
            GetNewProjectUserEntityName(context, projectUserEntityInfo, out name);
        }

        /// <summary>
        /// Overload for callers that need only the name; the referenced entity's stereotype is
        /// discarded.
        /// </summary>
        private static void GetEntityDefaultName(XmiEntityMap context, XmiEntityInformation entityInfo, string contextPropertyName, out string name)
        {
            GetEntityDefaultName(context, entityInfo, contextPropertyName, out name, out _);
        }
        
        /// <summary>
        /// One-hop resolver used by most entity types. It looks up the entity named by the
        /// contextPropertyName reference and returns that entity's name and stereotype attributes.
        /// When the lookup fails, both outs stay empty and the caller treats the name as
        /// unresolved.
        /// </summary>
        private static void GetEntityDefaultName(XmiEntityMap context, 
                                                XmiEntityInformation entityInfo, 
                                                string contextPropertyName, 
                                                out string name, 
                                                out string stereoTypeId)
        {
            name = string.Empty;
            stereoTypeId = string.Empty;
            if (!context.TryGetEntityByXmiId(XmiAttributeHelper.GetAttribute(entityInfo.Attributes, contextPropertyName), out XmiEntityInformation ownerEntityInfo))
            {
                return;
            }
            name = XmiAttributeHelper.GetNameAttribute(ownerEntityInfo.Attributes);
            stereoTypeId = XmiAttributeHelper.GetStereoTypeAttribute(ownerEntityInfo.Attributes);
        }

        /// <summary>
        /// One hop through "HierarchicalQuery", returning that query's name attribute; no
        /// stereotype is collected.
        /// </summary>
        private static void GetNewAvailableHierarchicalQueryForStereotype(XmiEntityMap context, XmiEntityInformation entityInfo, out string name)
        {
            name = string.Empty;
            if (!context.TryGetEntityByXmiId(XmiAttributeHelper.GetAttribute(entityInfo.Attributes, "HierarchicalQuery"), out XmiEntityInformation hierarchicalQueryEntityInfo))
            {
                return;
            }
            name = XmiAttributeHelper.GetNameAttribute(hierarchicalQueryEntityInfo.Attributes);
        }
    }
}
