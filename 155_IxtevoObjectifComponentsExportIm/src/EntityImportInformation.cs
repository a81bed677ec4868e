using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Information about deleted entities and child entities during the import.
    /// </summary>
    public class EntityImportInformation
    {
        /// <summary>
        /// As a set it makes repeated deletions of the same identifier collapse into one entry.
        /// </summary>
        private readonly HashSet<EntityRevisionImportIdentifier> _deletedEntities = new HashSet<EntityRevisionImportIdentifier>();
        private readonly Dictionary<EntityIdentifier, ChildrenImportInformation> _idToImportTypeMapping =
            new Dictionary<EntityIdentifier, ChildrenImportInformation>();

        /// <summary>
        /// Adds deleted entity to collection
        /// </summary>
        public void AddDeletedEntity(EntityRevisionImportIdentifier entityId)
        {
            _deletedEntities.Add(entityId);
        }

        /// <summary>
        /// Gets all explicitly deleted entities
        /// </summary>
        public IEnumerable<EntityRevisionImportIdentifier> GetDeletedEntities()
        {
            return _deletedEntities;
        }
        
        /// <summary>
        /// Adds the specified child.
        /// </summary>
        /// <param name="parentId">The parent id.</param>
        /// <param name="collectionName">The collection name.</param>
        /// <param name="entityId">The entity id.</param>
        public void AddChildEntity(EntityIdentifier parentId, string collectionName, EntityImportIdentifier entityId)
        {
            ChildrenImportInformation importInfo;
            // Creates the parent entry on the first child added, so AreChildEntitiesLoaded then
            // reports true for that parent.
            if (!_idToImportTypeMapping.TryGetValue(parentId, out importInfo))
            {
                importInfo = new ChildrenImportInformation();
                _idToImportTypeMapping.Add(parentId, importInfo);
            }

            importInfo.AddChildEntity(collectionName, entityId);
        }

        /// <summary>
        /// Gets the children by type.
        /// </summary>
        /// <param name="parentId">The parent id.</param>
        /// <param name="collectionName">Name of the collection.</param>
        /// <returns>A collection of entity import identifier.</returns>
        public IEnumerable<EntityImportIdentifier> GetChildEntitiesByCollectionName(EntityIdentifier parentId, string collectionName)
        {
            ChildrenImportInformation importInfo;
            if (_idToImportTypeMapping.TryGetValue(parentId, out importInfo))
            {
                return importInfo.GetChildEntitiesByCollectionName(collectionName);
            }

            // Unknown parents get a new empty collection, never null.
            return new Collection<EntityImportIdentifier>();
        }

        /// <summary>
        /// Clears information about child entities for specified parent
        /// </summary>
        public void ClearChildEntities(EntityIdentifier parentId)
        {
            // Removing the entry also makes AreChildEntitiesLoaded return false for this parent
            // until a child is added again.
            _idToImportTypeMapping.Remove(parentId);
        }

        /// <summary>
        /// Gets whether children entities are loaded
        /// </summary>
        /// <param name="parentId"> Id of parent entity </param>
        public bool AreChildEntitiesLoaded(EntityIdentifier parentId)
        {
            // True once any child has been added and until it is cleared; a parent with no
            // recorded children reads as not loaded.
            return _idToImportTypeMapping.ContainsKey(parentId);
        }
    }
}
