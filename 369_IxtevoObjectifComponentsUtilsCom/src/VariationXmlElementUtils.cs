/*
 * Writes XML describing the feature variations attached to model elements. Each public method
 * takes an element (a PIM element, a view class, a view attribute or a command attribute) and
 * writes the element's own feature variation assets as VariationPoint elements. Assets of related
 * classes follow, each group wrapped in an EssentialVariations element tagged with the kind of
 * relation: the view type, its entity, and a command's context, input and next views. Only assets
 * whose variation point's stereotype is, or derives from, FeatureVariationPoint are written.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils
{
    public static class VariationXmlElementUtils
    {
        /// <summary>
        /// Property names read as references on a command attribute to find its input and next view
        /// classes.
        /// </summary>
        internal const string INPUT_VIEW = "InputView";
        internal const string NEXT_VIEW = "NextView";

        public static void WriteVariationElements(IElement pimElement, 
            ref XmlWriter targetXmlWriter)
        {
            // A null element writes nothing and leaves the writer as it was.
            if (pimElement == null)
            {
                return;
            }

            WriteVariationElements(GetFeatureVariationAssets(pimElement), ref targetXmlWriter);
        }

        public static void WriteViewTypeVariationElements(IClass pimView,
            ref XmlWriter targetXmlWriter)
        {
            if (pimView == null)
            {
                return;
            }

            WriteVariationElements(GetFeatureVariationAssets(pimView), ref targetXmlWriter);

            // If RIAUtil.GetEntity returns null, GetFeatureVariationAssets yields an empty
            // sequence and no entity block is written.
            IClass businessEntity = RIAUtil.GetEntity(pimView);
            WriteEssentialVariationsElements(EssentialVariationKind.EssentialEntityTypeVariations,
                GetFeatureVariationAssets(businessEntity), ref targetXmlWriter);
        }

        public static void WriteViewAttributeVariationElements(IAttribute viewAttribute,
            ref XmlWriter targetXmlWriter)
        {
            if (viewAttribute == null)
            {
                return;
            }

            WriteVariationElements(GetFeatureVariationAssets(viewAttribute), ref targetXmlWriter);
            // Without a parent view type there is no entity to look up either, so the method stops
            // after the attribute's own variations.
            IClass viewType = viewAttribute.Parent;
            if (viewType == null)
            {
                return;
            }

            WriteEssentialVariationsElements(EssentialVariationKind.EssentialViewTypeVariations,
                GetFeatureVariationAssets(viewType), ref targetXmlWriter);

            IClass businessEntity = RIAUtil.GetEntity(viewType);
            WriteEssentialVariationsElements(EssentialVariationKind.EssentialEntityTypeVariations,
                GetFeatureVariationAssets(businessEntity), ref targetXmlWriter);
        }

        public static void WriteCmdAttributeVariationElements(IAttribute cmdAttribute,
            ref XmlWriter targetXmlWriter)
        {
            if (cmdAttribute == null)
            {
                return;
            }

            WriteVariationElements(GetFeatureVariationAssets(cmdAttribute), ref targetXmlWriter);

            IClass cmdContextType = cmdAttribute.Parent;
            // Unlike the view-attribute case, a null context type does not end the method: its
            // block is simply empty, and the input and next views are still written.
            WriteEssentialVariationsElements(EssentialVariationKind.EssentialCmdContextViewTypeVariations,
                GetFeatureVariationAssets(cmdContextType), ref targetXmlWriter);
            if (cmdContextType != null)
            {
                IClass businessEntity = RIAUtil.GetEntity(cmdContextType);
                WriteEssentialVariationsElements(EssentialVariationKind.EssentialEntityTypeVariations,
                    GetFeatureVariationAssets(businessEntity), ref targetXmlWriter);
            }

            // The as cast drops references that are not classes, so they are skipped just like
            // missing ones.
            IClass inputViewType = cmdAttribute.GetPropertyValueAsReference(INPUT_VIEW) as IClass;
            if (inputViewType != null)
            {
                WriteEssentialVariationsElements(EssentialVariationKind.EssentialCmdInputViewTypeVariations,
                GetFeatureVariationAssets(inputViewType), ref targetXmlWriter);

                IClass businessEntity = RIAUtil.GetEntity(inputViewType);
                WriteEssentialVariationsElements(EssentialVariationKind.EssentialEntityTypeVariations,
                    GetFeatureVariationAssets(businessEntity), ref targetXmlWriter);
            }

            IClass nextViewType = cmdAttribute.GetPropertyValueAsReference(NEXT_VIEW) as IClass;
            if (nextViewType != null)
            {
                WriteEssentialVariationsElements(EssentialVariationKind.EssentialCmdNextViewTypeVariations,
                GetFeatureVariationAssets(nextViewType), ref targetXmlWriter);

                IClass businessEntity = RIAUtil.GetEntity(nextViewType);
                WriteEssentialVariationsElements(EssentialVariationKind.EssentialEntityTypeVariations,
                    GetFeatureVariationAssets(businessEntity), ref targetXmlWriter);
            }
        }

        private static void WriteEssentialVariationsElements(EssentialVariationKind essentialVariationType,
            IEnumerable<VariationAsset> essentialFeatureVariationAssets, ref XmlWriter targetXmlWriter)
        {
            // An empty set emits nothing, so no empty EssentialVariations wrapper appears;
            // otherwise Type holds the enum member name, e.g. "EssentialEntityTypeVariations".
            if (!essentialFeatureVariationAssets.Any())
            {
                return;
            }

            targetXmlWriter.WriteStartElement("EssentialVariations");
            targetXmlWriter.WriteAttributeString("Type", essentialVariationType.ToString());
            WriteVariationElements(essentialFeatureVariationAssets, ref targetXmlWriter);
            targetXmlWriter.WriteEndElement();
        }

        private static void WriteVariationElements(IEnumerable<VariationAsset> featureVariationAssets,
            ref XmlWriter targetXmlWriter)
        {
            // Distinct variation points come out in first-seen order, each becoming a
            // VariationPoint with one VariationAsset child per matching asset. Example: assets
            // with variations A and B on point P and C on point Q give P containing A and B, then
            // Q containing C. Distinct and == compare references unless VariationPoint overrides
            // equality.
            foreach (VariationPoint variationPoint 
                in featureVariationAssets.Select((VariationAsset va) => { return va.Variation.VariationPoint; }).Distinct())
            {
                targetXmlWriter.WriteStartElement("VariationPoint");
                targetXmlWriter.WriteAttributeString("Name", variationPoint.Name);

                foreach (VariationAsset variationAsset
                    in featureVariationAssets.Where((VariationAsset va) => { return va.Variation.VariationPoint == variationPoint; }))
                {
                    targetXmlWriter.WriteStartElement("VariationAsset");
                    targetXmlWriter.WriteAttributeString("Variation", variationAsset.Variation.Name);
                    targetXmlWriter.WriteEndElement();
                }
                targetXmlWriter.WriteEndElement();
            }
        }

        private static IEnumerable<VariationAsset> GetFeatureVariationAssets(IElement element)
        {
            // A null element gives an empty sequence; otherwise the filter is lazy and runs again
            // each time the result is enumerated.
            if (element == null)
            {
                return Enumerable.Empty<VariationAsset>();
            }
            return element.VariationAssets.Where((VariationAsset va) => {
                return va.Variation.VariationPoint.StereoType.IsStereotypeOrSubStereotypeOf(
                "FeatureVariationPoint"); } );
        }
    }
}
