using System;
using System.IO;
using System.Xml;

using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// This class provides helper methods for the different entity import services.
    /// </summary>
    public static class ImportEntityHelper
    {
        /// <summary>
        /// Get an intermediary id in case the entity was not already persisted.
        /// The generated id is returned until the 'UpdateEntityAfterSave' was called.
        /// </summary>
        /// <param name="entityId">The entity id of the entity.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A string.</returns>
        internal static string GetIntermediaryEntityId(object entityId, ImportContextBase context)
        {
            // An id is generated only for an unsaved entity (null id); persisted entities get an
            // empty string, and each call with null produces a new id.
            var result = string.Empty;
            if (entityId == null)
            {
                result = context.GenerateNewIntermediaryId();
            }

            return result;
        }

        /// <summary>
        /// Get the hierarchical xmi id of the xmi id and his parent.
        /// </summary>
        /// <param name="xmiId">The xmi id.</param>
        /// <param name="parent">The parent entity identifier.</param>
        /// <returns>A string.</returns>
        internal static string GetHierarchicalXmiId(string xmiId, EntityIdentifier parent)
        {
            // Each level adds one segment ending in a comma, so the child segment is appended to
            // the parent's full string, giving something like "a,b,".
            var result = string.Empty;
            if (parent != null)
            {
                result += $"{parent.HierarchicalXmiId}";
            }

            // Keeps the text after the first '_'; with no underscore IndexOf returns -1, so the
            // whole xmiId is used. A null xmiId throws.
            result += $"{xmiId.Substring(xmiId.IndexOf('_') + 1)},";

            return result;
        }

        /// <summary>
        /// Gets the hierarchical entity id including the entity with the given id and his parent.
        /// </summary>
        /// <param name="entityId">The entity id.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="intermediaryEntityId">The intermediary entity identifier.</param>
        /// <returns>A string containing the hierarchical entity id.</returns>
        internal static string GetHierarchicalEntityId(object entityId, EntityIdentifier parent, string intermediaryEntityId)
        {
            var result = string.Empty;
            if (parent != null)
            {
                // Uses the same comma-terminated segment format as the xmi id, with the persisted
                // id or, when that is null, the intermediary id as the segment.
                result += $"{parent.HierarchicalEntityId}";
            }

            if (entityId != null)
            {
                result += $"{entityId},";
            }
            else
            {
                result += $"{intermediaryEntityId},";
            }

            return result;
        }

        /// <summary>
        /// Gets the element that is the closes parent element and contains the given hierarchical entity id.
        /// </summary>
        /// <param name="parent">The element that contains the child element.</param>
        /// <param name="hierarchicalEntityId">The hierarchical entity id of the child element.</param>
        /// <returns>The hierarchical entity id of the element that contains the child element.</returns>
        internal static string GetParentElementHierarchicalEntityId(EntityIdentifier parent, string hierarchicalEntityId)
        {
            var result = string.Empty;
            if (parent != null)
            {
                // Element and stereotype parents act as anchors; any other parent passes on its
                // own anchor, or falls back to the given child id when it has none.
                if (parent.Type.IsTypeOrSubTypeOf("IElement") || parent.Type.IsTypeOrSubTypeOf("IStereoType"))
                {
                    result = parent.HierarchicalEntityId;
                }
                else
                {
                    result = parent.ParentElementHierarchicalEntityId != string.Empty ? parent.ParentElementHierarchicalEntityId : hierarchicalEntityId;
                }
            }

            // A null parent yields an empty string, which the branch above treats as "no anchor"
            // when this value is later read as ParentElementHierarchicalEntityId.
            return result;
        }

        /// <summary>
        /// Gets the hierarchical type id of the entity type and his parent.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <returns>A string containing the hierarchical entity type id.</returns>
        internal static string GetHierarchicalEntityTypeId(EntityIdentifier parent, Type entityType)
        {
            var result = string.Empty;
            if (parent != null)
            {
                result += $"{parent.HierarchicalEntityTypeId}";
            }

            // Full type names are comma-terminated like the other hierarchical ids; for example, a
            // parent "A.P," with child type A.C becomes "A.P,A.C,".
            result += $"{entityType.FullName},";

            return result;
        }

        /// <summary>
        /// Determines whether or not the given type is exactly the base type or a subtype of it
        /// </summary>
        /// <param name="type">The type to check if it's a subtype of the given base type</param>
        /// <param name="baseTypeName">The base type name</param>
        /// <returns>True, if tye given type is the base type or a subtype of it, otherwise False</returns>
        internal static bool IsTypeOrSubTypeOf(this Type type, string baseTypeName)
        {
            // Matches by simple Name only, without namespace, and walks only the base class chain,
            // so interfaces are never matched.
            if (type.Name == baseTypeName)
            {
                return true;
            }

            if (type.BaseType == null)
            {
                return false;
            }

            return IsTypeOrSubTypeOf(type.BaseType, baseTypeName);
        }

        /// <summary>
        /// Gets the parent entity.
        /// </summary>
        /// <param name="parentIdentifier">The parent identifier.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A mapping entity.</returns>
        public static object GetParentEntity(EntityIdentifier parentIdentifier, ImportContextBase context)
        {
            return EntityManager.Load(parentIdentifier.Type, parentIdentifier.Id, context);
        }

        /// <summary>
        /// Adds to the XmiId to Entity mapping the Xmi Id and the entity id to the given mapping entities.
        /// </summary>
        /// <param name="xmiId">The xmi id.</param>
        /// <param name="entity">The mapping entity.</param>
        /// <param name="parentIdentifier">The parent identifier.</param>
        /// <param name="isNew">Determines whether the Xmi Id describes a new entity.</param>
        /// <param name="context">The import context.</param>
        internal static void AddXmiIdToEntityIdMapping(string xmiId, object entity, object parentIdentifier, bool isNew, ImportContextBase context)
        {
            var entityId = EntityManager.GetIdentifier(entity, context);
            context.XmiIdToEntityIdMapping.AddXmiIdToEntityIdMapping(xmiId, entityId, parentIdentifier, isNew, context);
        }

        /// <summary>
        /// Adds to the XmiId to external Entity mapping the Xmi Id and the entity id to the given mapping entities.
        /// </summary>
        /// <param name="xmiId">The xmi id.</param>
        /// <param name="entityId">The manual entity identifier.</param>
        /// <param name="context">The import context.</param>
        internal static void AddXmiIdToExternalEntityMapping(string xmiId, object entityId, ImportContextBase context)
        {
            context.XmiIdToEntityIdMapping.AddXmiIdToExternalEntityMapping(xmiId, entityId, context);
        }

        internal static void UpdateConflictEntityMap(ImportContextBase context, ConflictInformation conflictInfo, object entityId)
        {
            if (conflictInfo == null)
            {
                return;
            }

            // The entry is keyed by the created entityId, which is also the id the check uses.
            if (!context.MergeConflictEntityToCreatedEntityMap.ContainsKey(entityId))
            {
                context.MergeConflictEntityToCreatedEntityMap.Add(entityId, conflictInfo.EntityId);
            }
        }

        #region Old interface

        /// <summary>
        /// Compare the content of an xml node with the content of a stream.
        /// </summary>
        /// <param name="reader">The xml reader.</param>
        /// <param name="stream">The stream.</param>
        /// <returns>True, if both contain the same content.</returns>
        internal static bool CompareValueElements(XmlReader reader, Stream stream)
        {
            return reader.CompareBase64ToStream(stream);
        }
        #endregion
    }
}
