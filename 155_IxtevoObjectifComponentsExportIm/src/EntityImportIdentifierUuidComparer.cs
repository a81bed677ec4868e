/*
 * Compares EntityImportIdentifier values only by their Uuid and hashes by Uuid, so hash sets and
 * dictionaries group identifiers that share a Uuid.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    internal class EntityImportIdentifierUuidComparer : IEqualityComparer<EntityImportIdentifier>
    {
        public bool Equals(EntityImportIdentifier x, EntityImportIdentifier y)
        {
            return x.Uuid == y.Uuid;
        }

        public int GetHashCode(EntityImportIdentifier obj)
        {
            return obj.Uuid.GetHashCode();
        }
    }
}
