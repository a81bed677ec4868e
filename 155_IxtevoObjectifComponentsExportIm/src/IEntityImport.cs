/*
 * Contract for importing one entity type from XMI. Elements arrive through an XmlReader and either
 * become new entities or are merged into existing ones, with the parent's identifier and the child
 * property name locating where they belong. Every member except GetEntityType,
 * CanExecuteExtendedMerge and ForceMergeForSingleChild receives the import context. Separate
 * members handle unsaved entities, missing references and file stream columns.
 */
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public interface IEntityImport
    {
        void Initialize(ImportContextBase context);

        bool EvaluateReferencesAndMerge(
            ConflictInformation mergeInformation,
            ImportContextBase contextBase);

        bool TryGetEntity(
            XmlReader xmlReader,
            ImportContextBase contextBase,
            out object entity);

        /// <summary>
        /// Merges the element at the reader into the entity given by entityId under the parent's
        /// named child property. The overload below adds the ElementImportMode to apply.
        /// </summary>
        object MergeEntityFromElement(
            object entityId,
            EntityIdentifier parent,
            string parentChildPropertyName,
            XmlReader xmlReader,
            ImportContextBase contextBase);

        object MergeEntityFromElement(
            object entityId,
            EntityIdentifier parent,
            string parentChildPropertyName,
            XmlReader xmlReader,
            ImportContextBase contextBase,
            ElementImportMode childImportMode);

        /// <summary>
        /// Takes the same parameters as the merge overload that carries an ElementImportMode.
        /// </summary>
        object ProcessExternalProjectReference(
            object entityId,
            EntityIdentifier parent,
            string parentChildPropertyName,
            XmlReader xmlReader,
            ImportContextBase contextBase,
            ElementImportMode childImportMode);

        /// <summary>
        /// Unlike the merge overloads this takes no entityId, only the parent, the property name
        /// and the reader.
        /// </summary>
        object CreateEntityFromElement(
            EntityIdentifier parent,
            string parentChildPropertyName,
            XmlReader xmlReader,
            ImportContextBase contextBase);

        Dictionary<string, string> GetAttributes(
            Dictionary<string, string> xmlAttributes,
            ImportContextBase context); // entity attributes are evaluated from xml attributes

        Dictionary<string, string> GetReferences(
            Dictionary<string, string> xmlReferences,
            ImportContextBase context); // entity references are evaluated from xml references

        void MergeTopLevelUnsavedEntity(
            UnsavedEntity unsavedEntity,
            ImportContextBase contextBase);

        void CreateUnsavedChildEntity(
            UnsavedEntity unsavedEntity,
            ImportContextBase context);

        /// <summary>
        /// Of the three unsaved-entity members, only the child merge also takes the parent's
        /// ElementImportMode.
        /// </summary>
        void MergeUnsavedChildEntity(
            UnsavedEntity unsavedEntity,
            ImportContextBase contextBase,
            ElementImportMode parentImportMode);

        void UpdateReference(
            string xmiId,
            MissingReferenceAttribute missingReference,
            ImportContextBase contextBase);

        void ReadChildEntities(
            EntityIdentifier entityIdentifier,
            ImportContextBase context);

        // entity attributes and references are retrieved from an xml attribute or a referenced entity
        bool TryGetValue(string attributeName, string attributeValue, ImportContextBase contextBase, out object value);

        long GetLastRevisionId(
            object entity,
            ImportContextBase contextBase);

        bool CheckForModificationsOnTarget(
            object entity,
            ImportContextBase contextBase,
            ReplicationPointInformation targetReplicationPoint);

        /// <summary>
        /// to check whether import mode requires to create a new element or is allowed to merge
        /// </summary>
        bool EntityCanBeMerged(ImportContextBase context);

        /// <summary>
        /// Both file stream members take the column name and a reader positioned at the element
        /// that holds its content.
        /// </summary>
        void UpdateFileStream(
            object entity,
            string fileStreamColumnName,
            XmlReader reader,
            ImportContextBase contextBase);

        bool CheckEqualityOnFileStreams(
            object entity,
            string fileStreamColumnName,
            XmlReader reader,
            ImportContextBase context);

        /// <summary>
        /// The bool reports whether an identifier was found, and childIdentifier carries the
        /// identifier derived from the parent and the element's attributes.
        /// </summary>
        bool TryGetUniqueEntityIdentifier(
            EntityIdentifier parentIdentifier,
            Dictionary<string, string> attributes,
            ImportContextBase contextBase,
            out EntityIdentifier childIdentifier);

        /// <summary>
        /// Receives both identifiers, the reader and the parent's ElementImportMode, so the answer
        /// can depend on where the element sits and how its parent is imported.
        /// </summary>
        bool IsMergeOrCreateAllowed(
            XmlReader xmlReader,
            EntityIdentifier parentIdentifier,
            string parentChildPropertyName,
            EntityIdentifier childIdentifier,
            ImportContextBase contextBase,
            ElementImportMode parentImportMode);

        /// <summary>
        /// These two take only a property or collection name, so their answers cannot depend on the
        /// import context.
        /// </summary>
        bool CanExecuteExtendedMerge(string propertyOrCollectionName);

        bool ForceMergeForSingleChild(string propertyOrCollectionName);

        /// <summary>
        /// The name lists are requested per context, so the attributes and references read can
        /// differ between import runs.
        /// </summary>
        IEnumerable<string> GetAttributeNames(ImportContextBase context);

        IEnumerable<string> GetReferenceNames(ImportContextBase context);

        /// <returns>all child collection names whose child collection count is expected to be 1</returns>
        IEnumerable<string> GetSingleChildCollectionNames(ImportContextBase context);

        System.Type GetEntityType();

        /// <summary>Not relevant while importing pattern</summary>
        IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context);
    }
}
