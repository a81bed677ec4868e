/*
 * Pairs a Guid with a dictionary of variation assets and an optional list of essential variations,
 * offering two constructors depending on whether that list is supplied.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionInfos
{
    class VariationInfo
    {
        #region ctros

        /// <summary>
        /// Keeps the given list reference as is, so passing null leaves EssentialVariations null.
        /// </summary>
        internal VariationInfo(Guid uuid, Dictionary<string, IEnumerable<string>> variationAssets, IList<EssentialVariationInfo> essentialVariations)
        {
            Uuid = uuid;
            VariationAssets = variationAssets;
            EssentialVariations = essentialVariations;
        }

        /// <summary>
        /// For callers without essential variations: it supplies a fresh empty list, so
        /// EssentialVariations is never null after this constructor.
        /// </summary>
        internal VariationInfo(Guid uuid, Dictionary<string, IEnumerable<string>> variationAssets)
        {
            Uuid = uuid;
            VariationAssets = variationAssets;
            EssentialVariations = new List<EssentialVariationInfo>();
        }

        #endregion

        #region properties

        internal Guid Uuid { get; set; }

        internal Dictionary<string, IEnumerable<string>> VariationAssets { get; set; }

        internal IList<EssentialVariationInfo> EssentialVariations { get; set; }

        #endregion
    }
}
