/*
 * Collects the variation records for one component, identified by a Guid, sorted into five
 * separate lists by kind: view types, view type compositions, view type extensions, view
 * attributes and command types.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionInfos
{
    class ComponentVariationInfo
    {
        #region ctors

        /// <summary>
        /// All five lists are created here and their setters are private, so none of them is ever
        /// null and callers can add to or clear them but never swap them out.
        /// </summary>
        internal ComponentVariationInfo()
        {
            ViewTypeVariationInfos = new List<VariationInfo>();
            ViewTypeCompositionVariationInfos = new List<VariationInfo>();
            ViewTypeExtensionVariationInfos = new List<VariationInfo>();
            ViewAttributeVariationInfos = new List<VariationInfo>();
            CommandTypeVariationInfos = new List<VariationInfo>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Not set by the constructor, so it keeps the default Guid until a caller assigns it.
        /// </summary>
        internal Guid ComponentUuid { get; set; }

        internal List<VariationInfo> ViewTypeVariationInfos { get; private set; }

        internal List<VariationInfo> ViewTypeCompositionVariationInfos { get; private set; }

        internal List<VariationInfo> ViewTypeExtensionVariationInfos { get; private set; }

        internal List<VariationInfo> ViewAttributeVariationInfos { get; private set; }

        internal List<VariationInfo> CommandTypeVariationInfos { get; private set; }

        #endregion
    }
}
