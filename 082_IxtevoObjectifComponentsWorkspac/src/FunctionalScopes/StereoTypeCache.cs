/*
 * Indexes a project's stereotypes two ways: project-level ones by name, built once in the
 * constructor, and subtree lists per hierarchy root, built on first request and memoized. Later
 * changes to the passed list reach only subtrees not yet cached.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.FunctionalScopes
{
    internal class StereoTypeCache
    {
        private readonly Dictionary<string, IList<IStereoType>> stereoTypeHierarchyByHierarchicalId;

        public StereoTypeCache(IList<IStereoType> allProjectStereoTypes)
        {
            ContextStereoTypes = allProjectStereoTypes;
            stereoTypeHierarchyByHierarchicalId = new Dictionary<string, IList<IStereoType>>();

            GlobalStereoTypeByName = new Dictionary<string, IStereoType>();
            var stereotypes = ContextStereoTypes.Where(st => st.ContextKind == StereoTypeContextKind.Project);
            foreach (var stereoType in stereotypes)
            {
                // With duplicate names the first project stereotype in list order wins, so Add
                // never throws.
                if (!GlobalStereoTypeByName.ContainsKey(stereoType.Name))
                {
                    GlobalStereoTypeByName.Add(stereoType.Name, stereoType);
                }
            }
        }

        public IList<IStereoType> ContextStereoTypes { get; private set; }

        public Dictionary<string, IStereoType> GlobalStereoTypeByName { get; private set; }

        public IList<IStereoType> GetStereoTypeHierarchy(IStereoType hierarchyRootStereoType)
        {
            IList<IStereoType> stereoTypes;
            if (!stereoTypeHierarchyByHierarchicalId.TryGetValue(
                hierarchyRootStereoType.HierarchicalSuperStereotypeId, out stereoTypes))
            {
                // Prefix match: for root id "1.2", ids "1.2" and "1.2.5" match and "1.3" does not,
                // so the root itself is included when it is in the list.
                stereoTypes =
                    ContextStereoTypes.Where(
                        st => st.HierarchicalSuperStereotypeId.StartsWith(
                                  hierarchyRootStereoType.HierarchicalSuperStereotypeId)).ToList();
                stereoTypeHierarchyByHierarchicalId.Add(hierarchyRootStereoType.HierarchicalSuperStereotypeId, stereoTypes);
            }

            // Repeated calls for one root id return the same cached list instance.
            return stereoTypes;
        }
    }
}
