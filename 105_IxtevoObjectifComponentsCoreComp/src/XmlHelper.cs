/*
 * Reads typed attribute values from LINQ to XML elements, and collects nested variation and
 * stereotype-aggregation data into info objects. The attribute readers treat a missing attribute
 * differently: GetAttributeValue throws, GetAttributeValueOrDefault returns an empty string, and
 * AttributeExists and TryGetBooleanAttributeValue return false. GetVariationInfoFromXElement calls
 * GetVariationAssetsFromXElement on the element itself and again, through
 * GetEssentialVariationsFromXElement, on each EssentialVariations child, so both levels use the
 * same VariationPoint and VariationAsset layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionInfos;
using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.StereotypeInfos;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator
{
    /// <summary>
    /// Helper class for infos from XML parsing
    /// </summary>
    public static class XmlHelper
    {
        public static bool AttributeExists(XElement element, string attributeName)
        {
            return element.Attribute(attributeName) != null;
        }

        public static string GetAttributeValue(XElement element, string attributeName)
        {
            var xmlAttribute = element.Attribute(attributeName);
            // A missing attribute is an error here; callers that allow it to be absent check
            // AttributeExists first or use GetAttributeValueOrDefault.
            if (xmlAttribute == null)
            {
                throw new ArgumentNullException(string.Format("Couldn't find Attribute '{0}' on Element '{1}'", attributeName, element.Name));
            }
            return xmlAttribute.Value;
        }

        public static string GetAttributeValueOrDefault(XElement element, string attributeName)
        {
            var xmlAttribute = element.Attribute(attributeName);
            return xmlAttribute != null ? xmlAttribute.Value : string.Empty;
        }

        public static Guid GetGuidAttributeValue(XElement element, string attributeName)
        {
            // A missing attribute throws from GetAttributeValue, and a value that is present but
            // not a valid Guid makes Guid.Parse throw a FormatException.
            return Guid.Parse(GetAttributeValue(element, attributeName));
        }

        public static bool GetBooleanAttributeValue(XElement element, string attributeName)
        {
            // bool.Parse accepts only "True" or "False", ignoring case and surrounding whitespace,
            // so a value such as "1" or "yes" throws.
            return bool.Parse(GetAttributeValue(element, attributeName));
        }

        public static bool TryGetBooleanAttributeValue(XElement element, string attributeName)
        {
            // The && short-circuits, so a missing attribute returns false without parsing. A
            // present attribute must still parse, so "yes" throws instead of returning false.
            return element.Attribute(attributeName) != null && bool.Parse(GetAttributeValue(element, attributeName));
        }

        internal static VariationInfo GetVariationInfoFromXElement(Guid elementUuid, XElement xElement)
        {
            var variationAssets = GetVariationAssetsFromXElement(xElement);
            var essentialVariations = GetEssentialVariationsFromXElement(xElement);

            // When neither variation points nor essential variations were found, the method
            // returns null rather than an empty VariationInfo, so callers must handle null.
            if (!(variationAssets.Any() || essentialVariations.Any()))
            {
                return null;
            }
            return new VariationInfo(elementUuid, variationAssets, essentialVariations);
        }

        internal static Dictionary<string, IEnumerable<string>> GetVariationAssetsFromXElement(XElement xElement)
        {
            var variationAssets = new Dictionary<string, IEnumerable<string>>();
            foreach (var variationPoint in xElement.Elements("VariationPoint"))
            {
                var variationPointName = GetAttributeValueOrDefault(variationPoint, "Name");

                // VariationPoint elements with no Name attribute or only whitespace as the Name
                // are skipped entirely.
                if (!string.IsNullOrWhiteSpace(variationPointName))
                {
                    // A VariationAsset that has no Variation attribute adds an empty string
                    // instead of being dropped.
                    var includedVariations = variationPoint.Elements("VariationAsset")
                        .Select(elem => GetAttributeValueOrDefault(elem, "Variation"))
                        .ToList();
                    // A point is kept only if it has at least one VariationAsset child.
                    if (includedVariations.Any())
                    {
                        // Dictionary.Add throws if two VariationPoint elements share a name, for
                        // example two named "Color" that both have assets.
                        variationAssets.Add(variationPointName, includedVariations);
                    }
                }
            }

            return variationAssets;
        }

        private static IList<EssentialVariationInfo> GetEssentialVariationsFromXElement(XElement xElement)
        {
            var essentialVariations = new List<EssentialVariationInfo>();
            foreach (var essentialVariationElement in xElement.Elements("EssentialVariations"))
            {
                var variationAssets = GetVariationAssetsFromXElement(essentialVariationElement);
                // Each EssentialVariations child becomes one EssentialVariationInfo, and a group
                // whose points all yield nothing is left out.
                if (variationAssets.Any())
                {
                    essentialVariations.Add(new EssentialVariationInfo(variationAssets));
                }
            }

            return essentialVariations;
        }

        internal static List<StereotypeAggregationInfo> GetStereotypeAggregationsFromXElement(XElement xElement)
        {
            var stereotypeAggregations = new List<StereotypeAggregationInfo>();
            foreach (var stereotypeAggregationElement in xElement.Elements("StereotypeAggregation"))
            {
                Guid? uuid = null;
                Guid? assetUuid = null;
                if (AttributeExists(stereotypeAggregationElement, "Uuid"))
                {
                    uuid = GetGuidAttributeValue(stereotypeAggregationElement, "Uuid");
                }

                if (AttributeExists(stereotypeAggregationElement, "OwnerStereotypeUuid"))
                {
                    assetUuid = GetGuidAttributeValue(stereotypeAggregationElement, "OwnerStereotypeUuid");
                }

                // An aggregation is added only when both Uuid and OwnerStereotypeUuid exist. If
                // either is absent, the element is skipped without an error, but a malformed value
                // has already thrown above.
                if (uuid.HasValue && assetUuid.HasValue)
                {
                    var stereotypeAggregationInfo = new StereotypeAggregationInfo()
                    {
                        Uuid = uuid.Value,
                        ParentElementStereoTypeUuid = assetUuid.Value,
                    };
                    stereotypeAggregations.Add(stereotypeAggregationInfo);
                }
            }

            return stereotypeAggregations;
        }
    }
}
