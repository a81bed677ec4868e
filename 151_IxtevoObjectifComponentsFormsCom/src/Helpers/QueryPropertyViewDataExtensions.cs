/*
 * Prepares query property view data: it flags whole property sets read-only, merges property
 * collections, prefixes keys with a navigation path, sets up and tests the source and target
 * collections of relationship properties, and stores a raw value on a query property together with
 * a matching kind. SetIsReadOnlyRecursive passes the read-only flag down through
 * MarkPropertiesReadOnly, and InitiallyEmptyOrDefault builds on IsNullOrEmpty. Most methods change
 * the objects passed in rather than building new ones.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers
{
    internal static class QueryPropertyViewDataExtensions
    {
        /// <summary>
        /// A null set is ignored, but all three child collections must be non-null, because
        /// MarkPropertiesReadOnly reads their Items without checking.
        /// </summary>
        public static void SetIsReadOnlyRecursive(this QueryPropertiesViewData properties, bool isReadOnly = true)
        {
            if (properties == null)
            {
                return;
            }

            properties.Properties.MarkPropertiesReadOnly(isReadOnly);
            properties.EnumProperties.MarkPropertiesReadOnly(isReadOnly);
            properties.Relationships.MarkPropertiesReadOnly(isReadOnly);
        }

        public static void AddAdditionalProperties<T>(this ViewDataCollection<T> targetPropertiesCollection,
            IEnumerable<T> additionalPropertiesCollection)
            where T : ViewData, IQueryProperty
        {
            // A null sequence adds nothing. Each item is appended as it is, so items already in
            // the target are not filtered out here.
            if (additionalPropertiesCollection == null)
            {
                return;
            }

            foreach (var additionalProperty in additionalPropertiesCollection)
            {
                targetPropertiesCollection.Add(additionalProperty);
            }
        }

        public static void MarkPropertiesReadOnly<T>(this ViewDataCollection<T> propertiesCollection, bool isReadOnly)
            where T : ViewData, IQueryProperty
        {
            foreach (IQueryProperty queryPropertyViewData in propertiesCollection.Items)
            {
                queryPropertyViewData.IsReadOnly = isReadOnly;
            }
        }

        public static void UpdateKeysAndAddPropertiesToResult<T>(this ViewDataCollection<T> source, ViewDataCollection<T> target, string navigationPart)
            where T : ViewData, IQueryProperty
        {
            // Changes the source items themselves: each key gains the prefix, and that same
            // instance is added to the target. For example, navigationPart "Owner" and key "Name"
            // give "Owner.Name", and a second call on the same items gives "Owner.Owner.Name".
            foreach (T property in source.Items)
            {
                property.Key = navigationPart + "." + property.Key;
                target.Add(property);
            }
        }

        /// <summary>
        /// True only when both Targets and Sources are null or have no items.
        /// </summary>
        public static bool InitiallyEmptyOrDefault(this QueryRelationshipPropertyViewData queryRelationshipProperty)
        {
            var result = IsNullOrEmpty(queryRelationshipProperty.Targets) && IsNullOrEmpty(queryRelationshipProperty.Sources);
            return result;
        }

        /// <summary>
        /// The sides cross over: a source context stores the new empty collection in Targets, and
        /// any other context stores it in Sources. The same instance is returned so the caller can
        /// fill it.
        /// </summary>
        public static ViewDataCollection<QueryRelationshipTargetViewData> InitContextCollection(this QueryRelationshipPropertyViewData queryRelationshipProperty, bool isSource)
        {
            var propertiesCollection = new ViewDataCollection<QueryRelationshipTargetViewData>();
            if (isSource)
            {
                queryRelationshipProperty.Targets = propertiesCollection;
            }
            else
            {
                queryRelationshipProperty.Sources = propertiesCollection;
            }

            return propertiesCollection;
        }

        public static bool IsNullOrEmpty(this ViewDataCollection<QueryRelationshipTargetViewData> collection)
        {
            // A null collection or null Items counts as empty through the null-conditional access.
            var result = collection?.Items == null || collection.Items.Count == 0;
            return result;
        }

        /// <summary>
        /// The type checks run in order and the first match wins; int and long both map to Integer.
        /// </summary>
        public static void SetValueAndPropertyTypeKind(this QueryPropertyViewData queryProperty, object valueAsObject)
        {
            if (valueAsObject is string valueAsString)
            {
                queryProperty.Value = valueAsString;
                queryProperty.PropertyTypeKind = PropertyTypeKind.Text;
                return;
            }

            if (valueAsObject is byte[] valueAsByteArray)
            {
                // Byte arrays are stored as Base64 text, so {1,2,3} becomes "AQID", with the kind
                // set to Binary.
                queryProperty.Value = Convert.ToBase64String(valueAsByteArray);
                queryProperty.PropertyTypeKind = PropertyTypeKind.Binary;
                return;
            }

            if (valueAsObject is bool valueAsBoolean)
            {
                queryProperty.Value = valueAsBoolean;
                queryProperty.PropertyTypeKind = PropertyTypeKind.Boolean;
                return;
            }

            if (valueAsObject is int valueAsInteger)
            {
                queryProperty.Value = valueAsInteger;
                queryProperty.PropertyTypeKind = PropertyTypeKind.Integer;
                return;
            }

            if (valueAsObject is long valueAsLong)
            {
                queryProperty.Value = valueAsLong;
                queryProperty.PropertyTypeKind = PropertyTypeKind.Integer;
                return;
            }

            if (valueAsObject is double valueAsDouble)
            {
                queryProperty.Value = valueAsDouble;
                queryProperty.PropertyTypeKind = PropertyTypeKind.Number;
                return;
            }

            if (valueAsObject is DateTime valueAsDateTime)
            {
                queryProperty.Value = valueAsDateTime;
                queryProperty.PropertyTypeKind = PropertyTypeKind.DateTime;
                // Only a DateTime under the key "TimeStamp" that comes from an attribute or an
                // attribute filter is marked UTC. Other DateTime values leave IsUtc as it was.
                if ((queryProperty.PropertySource == QueryPropertySourceKind.Attribute ||
                     queryProperty.PropertySource == QueryPropertySourceKind.AttributeFilter) && queryProperty.Key == "TimeStamp")
                {
                    queryProperty.IsUtc = true;
                }

                return;
            }

            // Any other type, such as decimal or Guid, is stored as its ToString text, and
            // PropertyTypeKind is left unchanged. A null value stays null.
            queryProperty.Value = valueAsObject?.ToString();
        }
    }
}
