/*
 * Creates an EntityId from the entityTypeId, entitySuperTypeId, id and version properties of a
 * JSON object.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Newtonsoft.Json.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Converter
{
    public class EntityIdJsonConverter : JsonCreationConverter<EntityId>
    {
        protected override EntityId Create(System.Type objectType, JObject jObject)
        {
            var entityTypeId = GetProperty<string>("entityTypeId", jObject);
            var entitySuperTypeId = GetProperty<string>("entitySuperTypeId", jObject);
            var id = GetProperty<string>("id", jObject);
            var version = GetProperty<long>("version", jObject);
            return new EntityId(entityTypeId, entitySuperTypeId, id, version);
        }

        /// <summary>
        /// A property that is absent gives default(T), so a missing id becomes null and a missing
        /// version becomes 0.
        /// </summary>
        private T GetProperty<T>(string propertyName, JObject jObject)
        {
            if (jObject[propertyName] != null)
            {
                return jObject[propertyName].Value<T>();
            }
            return default(T);
        }
    }
}
