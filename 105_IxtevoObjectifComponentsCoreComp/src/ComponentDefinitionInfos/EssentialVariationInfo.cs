/*
 * Wraps a dictionary that maps string keys to sequences of strings; the constructor stores the
 * given reference as is, so later changes to that dictionary show through.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionInfos
{
    class EssentialVariationInfo
    {
        #region ctors
        internal EssentialVariationInfo(Dictionary<string, IEnumerable<string>> essentialVariations)
        {
            EssentialVariations = essentialVariations;
        }

        #endregion

        #region properties

        internal Dictionary<string, IEnumerable<string>> EssentialVariations { get; set; }

        #endregion
    }
}
