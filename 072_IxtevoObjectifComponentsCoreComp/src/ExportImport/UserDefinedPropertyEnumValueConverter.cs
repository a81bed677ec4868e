/*
 * Reads a user-defined property's enum values from JSON as an array whose items are objects with
 * Name and Position or plain strings. A plain string's position is its index in the array. A
 * single object is read as one value, and any other top-level token yields null. Writing hands the
 * value back to the serializer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    internal class UserDefinedPropertyEnumValueConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Accepts the value type itself or any type whose IEnumerable item type is that value
            // type, as found by GetItemTypeOfEnumerable.
            return objectType == typeof(UserDefinedPropertyEnumValueExportImportData) ||
                GetItemTypeOfEnumerable(objectType) == typeof(UserDefinedPropertyEnumValueExportImportData);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);

            if (token.Type == JTokenType.Object)
            {
                return token.ToObject<UserDefinedPropertyEnumValueExportImportData>();
            }

            if (token.Type == JTokenType.Array)
            {
                JArray array = token as JArray;

                if (array == null)
                {
                    throw new JsonSerializationException("Token is of type array but cannot be converted to an array.");
                }

                // The list's element type is objectType's first generic argument, so
                // IEnumerable<UserDefinedPropertyEnumValueExportImportData> gives
                // List<UserDefinedPropertyEnumValueExportImportData>.
                Type itemType = objectType.GetGenericArguments().First();
                IList list = Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType)) as IList;

                if (list == null)
                {
                    throw new JsonSerializationException("Cannot create instance of enumerable.");
                }

                foreach (JToken item in array)
                {
                    // A string item takes its index in the array as Position, and object items are
                    // counted too, so ["Low", {…}, "High"] gives High position 2. Object items
                    // keep the Position they carry.
                    if (item.Type == JTokenType.String)
                    {
                        list.Add(new UserDefinedPropertyEnumValueExportImportData
                        {
                            Name = item.Value<string>(),
                            Position = array.IndexOf(item)
                        });
                    }
                    else if (item.Type == JTokenType.Object)
                    {
                        list.Add(item.ToObject<UserDefinedPropertyEnumValueExportImportData>());
                    }
                    else
                    {
                        // Numbers, nulls and nested arrays inside the array are rejected.
                        throw new JsonSerializationException("Token must be of type string or object.");
                    }
                }

                return list;
            }

            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Output goes through the serializer's normal handling, so values are written as
            // objects and not in the string shorthand that ReadJson accepts.
            serializer.Serialize(writer, value);
        }

        /// <summary>
        /// Returns T for IEnumerable&lt;T&gt; itself, otherwise T from an implemented
        /// IEnumerable&lt;T&gt; interface, or object when there is none. If several such interfaces
        /// exist, the last one found wins.
        /// </summary>
        private Type GetItemTypeOfEnumerable(Type enumerableType)
        {
            Type itemType = typeof(object);

            if (enumerableType.IsGenericType && enumerableType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                return enumerableType.GetGenericArguments()[0];
            }

            foreach (Type type in enumerableType.GetInterfaces())
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                {
                    itemType = type.GetGenericArguments()[0];
                }
            }

            return itemType;
        }
    }
}
