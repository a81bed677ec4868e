/*
 * Groups the child entities found during an import by the name of the collection they belong to.
 * AddChildEntity creates each per-name set on first use, and GetChildEntitiesByCollectionName
 * reads it back. Both work on the one dictionary, so a read sees every child added before it under
 * that name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Content information for import child entities.
    /// </summary>
    internal class ChildrenImportInformation
    {
        #region Fields

        private readonly Dictionary<string, HashSet<EntityImportIdentifier>> _childCollectionNameAndIds =
            new Dictionary<string, HashSet<EntityImportIdentifier>>();

        #endregion Fields

        #region Methods

        public void AddChildEntity(string collectionName, EntityImportIdentifier entityId)
        {
            HashSet<EntityImportIdentifier> childEntityIds;
            if (!_childCollectionNameAndIds.TryGetValue(collectionName, out childEntityIds))
            {
                // The set compares entries with EntityImportIdentifierUuidComparer, so Add below
                // quietly drops an identifier that this comparer treats as equal to one already
                // stored.
                childEntityIds = new HashSet<EntityImportIdentifier>(new EntityImportIdentifierUuidComparer());
                _childCollectionNameAndIds.Add(collectionName, childEntityIds);
            }

            childEntityIds.Add(entityId);
        }

        public IEnumerable<EntityImportIdentifier> GetChildEntitiesByCollectionName(string collectionName)
        {
            HashSet<EntityImportIdentifier> entitiesCollection;
            if (_childCollectionNameAndIds.TryGetValue(collectionName, out entitiesCollection))
            {
                return entitiesCollection;
            }

            // An unknown name yields a fresh empty collection, so callers can enumerate the result
            // without a null check.
            return new Collection<EntityImportIdentifier>();
        }

        #endregion Methods
    }
}
