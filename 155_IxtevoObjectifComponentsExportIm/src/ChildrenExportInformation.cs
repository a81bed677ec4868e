/*
 * Groups child entity identifiers by the name of the collection that holds them, so export code
 * can record children as it meets them and later read them back one collection at a time; an
 * export state value is kept alongside.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    internal class ChildrenExportInformation
    {
        #region Properties

        public ExportState ExportState { get; set; }

        #endregion Properties

        #region Methods

        public void AddChildEntity(string collectionName, EntityIdentifier entityId)
        {
            // The set for a collection name is created the first time that name is seen. Being a
            // HashSet, it keeps a single entry when the same identifier is added twice.
            if (!_childCollectionNameAndIds.TryGetValue(
                        collectionName, out HashSet<EntityIdentifier> entityIds))
            {
                entityIds = new HashSet<EntityIdentifier>();
                _childCollectionNameAndIds.Add(collectionName, entityIds);
            }
            entityIds.Add(entityId);
        }

        public IEnumerable<EntityIdentifier> GetChildEntitiesByCollectionName(string collectionName)
        {
            if (_childCollectionNameAndIds.TryGetValue(
                        collectionName, out HashSet<EntityIdentifier> entityIds))
            {
                // Returns the live set, so children added later under the same name show up
                // through an earlier result.
                return entityIds;
            }

            // An unknown name yields a new empty collection instead of null, so callers can
            // enumerate without checking.
            return new Collection<EntityIdentifier>();
        }

        #endregion Methods

        #region Variables

        private readonly Dictionary<string, HashSet<EntityIdentifier>> _childCollectionNameAndIds =
            new Dictionary<string, HashSet<EntityIdentifier>>();

        #endregion Variables
    }
}
