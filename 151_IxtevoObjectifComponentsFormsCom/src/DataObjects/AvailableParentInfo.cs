/*
 * Holds a candidate parent's full type name and two string lists about its context stereotype, and
 * refuses to build when any of them is missing. A built object always has a non-null name and at
 * least one item in each list. The lists are stored by reference as passed, so later changes by
 * the caller show through.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects
{
    public class AvailableParentInfo
    {
        public AvailableParentInfo(string fullTypeName, List<string> contextStereoTypeHierarchies, List<string> contextHierarchicalSuperStereotypeIds)
        {
            // Only null is rejected here, so an empty name passes.
            FullTypeName = fullTypeName ?? throw new ArgumentNullException(nameof(fullTypeName));
            
            if (contextStereoTypeHierarchies == null || contextStereoTypeHierarchies.Count == 0)
            {
                throw new ArgumentException("contextStereoTypeHierarchies must be not null and contain at least one element", nameof(contextStereoTypeHierarchies));
            }
            
            if (contextHierarchicalSuperStereotypeIds == null || contextHierarchicalSuperStereotypeIds.Count == 0)
            {
                throw new ArgumentException("contextHierarchicalSuperStereotypeIds must be not null and contain at least one element", nameof(contextHierarchicalSuperStereotypeIds));
            }

            ContextStereoTypeHierarchies = contextStereoTypeHierarchies;
            ContextHierarchicalSuperStereotypeIds = contextHierarchicalSuperStereotypeIds;
        }

        public string FullTypeName { get;}

        public List<string> ContextStereoTypeHierarchies { get; }

        public List<string> ContextHierarchicalSuperStereotypeIds { get; }
    }
}
