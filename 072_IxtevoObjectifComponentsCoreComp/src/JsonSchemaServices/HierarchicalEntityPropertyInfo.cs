/*
 * Models a tree of entity property descriptions: each node wraps one EntityPropertyInfo, keeps its
 * children keyed by string and links back to its parent, so callers can walk down through
 * SubProperties or up through the parent chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
    public class HierarchicalEntityPropertyInfo
    {
        public EntityPropertyInfo Property { get; set; }
        public Dictionary<string, HierarchicalEntityPropertyInfo> SubProperties { get; set; }
        public HierarchicalEntityPropertyInfo ParentProperty { get; set; }

        public bool HasSubProperties
        {
            get
            {
                return SubProperties != null && SubProperties.Any();
            }
        }

        /// <summary>
        /// Follows parent links up to the root ancestor; returns null when this node has no parent,
        /// so a root never reports itself.
        /// </summary>
        public HierarchicalEntityPropertyInfo TopMostProperty
        {
            get
            {
                var result = ParentProperty;
                while (result != null && result.ParentProperty != null)
                {
                    result = result.ParentProperty;
                }
                return result;
            }
        }

        /// <summary>
        /// Starts with an empty dictionary so HasSubProperties is false and children can be added
        /// without a null check.
        /// </summary>
        public HierarchicalEntityPropertyInfo()
        {
            SubProperties = new Dictionary<string, HierarchicalEntityPropertyInfo>();
        }

        /// <summary>
        /// Recurses up the chain, yielding the nearest parent first and the root last; a root
        /// yields nothing.
        /// </summary>
        public IEnumerable<HierarchicalEntityPropertyInfo> GetParentsBottomUp()
        {
            if (ParentProperty == null)
            {
                yield break;
            }
            yield return ParentProperty;
            foreach (var propertyInfo in ParentProperty.GetParentsBottomUp())
            {
                yield return propertyInfo;
            }
        }

        /// <summary>
        /// Reverse buffers the whole chain, so the root comes first and the nearest parent last.
        /// </summary>
        public IEnumerable<HierarchicalEntityPropertyInfo> GetParentsTopDown()
        {
            return GetParentsBottomUp().Reverse();
        }
    }
}
