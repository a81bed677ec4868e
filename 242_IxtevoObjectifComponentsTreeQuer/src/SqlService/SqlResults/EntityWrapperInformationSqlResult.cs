/*
 * Records, per entity type name and id, the full type name of a wrapper type; adds and lookups
 * share one composite string key, and a lookup reports whether a wrapper name was recorded.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults
{
    public class EntityWrapperInformationSqlResult
    {
        private Dictionary<string /*EntityType:EntityId*/, string /*EntityWrapperTypeName*/> _wrapperFullTypeNamesByEntity = new Dictionary<string, string>();

        /// <summary>
        /// Gets the entity key.
        /// </summary> 
        /// <param name="entityTypeName">The full qualified name of the entity.</param>
        public static string GetEntityKey(string entityTypeName, long entityId)
        {
            // Type name "Order" with id 42 gives the key "Order:42"; adds and lookups must both
            // build keys here so that they match.
            return entityTypeName + ":" + entityId.ToString();
        }

        public void AddWrapperFullTypeName(string entityTypeName, long entityId, string wrapperFullTypeName) {
            var entityKey = GetEntityKey(entityTypeName, entityId);
            // The first wrapper name added for a key is kept, and later adds for the same key are
            // silently ignored.
            if(!_wrapperFullTypeNamesByEntity.ContainsKey(entityKey)) {
                this._wrapperFullTypeNamesByEntity.Add(entityKey, wrapperFullTypeName);
            }
        }

        public bool TryGetEntityWrapperFullTypeNameForEntity(string entityTypeName, long id, out string wrapperFullTypeName)
        {
            return _wrapperFullTypeNamesByEntity.TryGetValue(GetEntityKey(entityTypeName, id), out wrapperFullTypeName);
        }
    }
}
