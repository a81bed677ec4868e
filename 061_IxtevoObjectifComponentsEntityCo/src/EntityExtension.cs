/*
 * Compares an entity identifier's string Id with a numeric primary key.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Globalization;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class EntityExtension
    {
        /// <summary>
        /// Returns false for a null identifier, an empty Id or a key below 1; otherwise compares
        /// with the invariant text, so key 42 matches "42" but not "042".
        /// </summary>
        public static bool KeyEquals(this EntityId entityId, long primaryKeyToCompare)
        {
            if (string.IsNullOrEmpty(entityId?.Id))
            {
                return false;
            }

            if (primaryKeyToCompare < 1)
            {
                return false;
            }

            return entityId.Id == primaryKeyToCompare.ToString(CultureInfo.InvariantCulture);
        }
    }
}
