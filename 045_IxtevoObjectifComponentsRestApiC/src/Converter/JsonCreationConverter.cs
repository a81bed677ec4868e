/*
 * Lets a subclass construct the target object from the fully loaded JSON object, for example
 * through a non-default constructor. The serializer then populates the remaining settable
 * properties of that object from the same JSON.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Converter
{
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jObject);

        public override bool CanConvert(Type objectType)
        {
            // Matches T and any type assignable to T, so subclasses of T are also read through
            // Create.
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override bool CanWrite
        {
            // With CanWrite false, Json.NET serializes values of T in its usual way and does not
            // call WriteJson.
            get { return false; }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null returns null without calling Create.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Load JObject from stream
            var jObject = JObject.Load(reader);

            // Create target object based on JObject
            var target = Create(objectType, jObject);

            // Populate needs its own reader over the loaded JObject, because the original reader
            // has already moved past the object.
            using (var copyReader = CopyReaderForObject(reader, jObject))
            {
                // Populate the object properties
                serializer.Populate(copyReader, target);
            }

            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        /// <summary>
        /// Copies the original reader's culture, date, float, depth and multiple-content settings
        /// so that values are parsed during population the same way as in the outer read.
        /// </summary>
        private static JsonReader CopyReaderForObject(JsonReader reader, JObject jObject)
        {
            var jObjectReader = jObject.CreateReader();
            jObjectReader.Culture = reader.Culture;
            jObjectReader.DateFormatString = reader.DateFormatString;
            jObjectReader.DateParseHandling = reader.DateParseHandling;
            jObjectReader.DateTimeZoneHandling = reader.DateTimeZoneHandling;
            jObjectReader.FloatParseHandling = reader.FloatParseHandling;
            jObjectReader.MaxDepth = reader.MaxDepth;
            jObjectReader.SupportMultipleContent = reader.SupportMultipleContent;
            return jObjectReader;
        }
    }
}
