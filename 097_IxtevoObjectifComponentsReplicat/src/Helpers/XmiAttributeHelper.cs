/*
 * Reads named values from an XMI element's attribute dictionary. Each getter passes a fixed key to
 * GetAttribute: either a plain property name or one of the xmi-prefixed names held in the static
 * fields.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers
{
	internal static class XmiAttributeHelper
	{
		internal static string XmiIdAttribute = "xmi:id";

		internal static string XmiOuidAttribute = "xmi:ouid";

		internal static string XmiTypeAttribute = "xmi:type";

		internal static string XmiUuidAttribute = "xmi:uuid";

		internal static string GetNameAttribute(IDictionary<string, string> attributes)
		{
			return GetAttribute(attributes, "Name");
		}

		internal static string GetValueAsReferenceAttribute(IDictionary<string, string> attributes)
		{
			return GetAttribute(attributes, "ValueAsReference");
		}

		internal static string GetPropertyNameAttribute(IDictionary<string, string> attributes)
		{
			return GetAttribute(attributes, "PropertyName");
		}

		internal static string GetStereoTypeAttribute(IDictionary<string, string> attributes)
		{
			return GetAttribute(attributes, "StereoType");
		}

		internal static string GetSubtypeNameAttribute(IDictionary<string, string> attributes)
		{
			return GetAttribute(attributes, "SubtypeName");
		}

		internal static string GetXmiId(IDictionary<string, string> attributes)
		{
			return GetAttribute(attributes, XmiIdAttribute);
		}

		internal static string GetXmiOuid(IDictionary<string, string> attributes)
		{
			return GetAttribute(attributes, XmiOuidAttribute);
		}

		internal static string GetXmiType(IDictionary<string, string> attributes)
		{
			return GetAttribute(attributes, XmiTypeAttribute);
		}

		internal static string GetXmiUuid(IDictionary<string, string> attributes)
		{
			return GetAttribute(attributes, XmiUuidAttribute);
		}

		/// <summary>
		/// A missing key yields an empty string rather than null, so callers test results with
		/// IsNullOrEmpty or IsNullOrWhiteSpace. Matching follows the dictionary's own key comparer,
		/// and a null stored under the key is returned as null.
		/// </summary>
		internal static string GetAttribute(IDictionary<string, string> attributes, string attributeQualifiedName)
		{
			if (attributes.TryGetValue(attributeQualifiedName, out string value))
			{
				return value;
			}
			return string.Empty;
		}
	}
}
