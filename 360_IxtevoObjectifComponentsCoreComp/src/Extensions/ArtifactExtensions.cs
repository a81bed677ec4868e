using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions
{
    public static class ArtifactExtensions
    {
        /// <summary>
        /// A null artifact yields an empty list rather than an exception.
        /// </summary>
        public static IList<ArtifactParentTypeInfo> GetAvailableStereoTypeAggregations(this Artifact artifact)
        {
            if (artifact == null)
            {
                return new List<ArtifactParentTypeInfo>();
            }

            return artifact.StereoType.GetAvailableStereoTypeAggregations();
        }

        /// <summary>
        /// Walks from the given stereotype up through its super stereotypes and stops at the first
        /// level that contributes any aggregation, so inherited rules apply only when the nearer
        /// levels define none.
        /// </summary>
        public static IList<ArtifactParentTypeInfo> GetAvailableStereoTypeAggregations(this IStereoType contextStereoType)
        {
            IDictionary<string, IList<IStereoType>> stereotypesByClassnameDict = new Dictionary<string, IList<IStereoType>>();
            for (IStereoType stereoType = contextStereoType;
                 stereoType != null;
                 stereoType = stereoType.SuperStereotype)
            {
                foreach (StereoTypeAggregation aggregation in stereoType.ParentElementStereoTypeAggregations)
                {
                    IStereoType parentStereoType = aggregation.ParentElementStereoType;
                    string className = parentStereoType.GetObjectifType();
                    // Pattern parents are never offered as allowed parent types.
                    if (className == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                    {
                        continue;
                    }

                    // It is very important that for each class name the collection contains compatible hierarchical stereotypes only (e.g. Component+),
                    // (otherwise any method of this class would fail!) and only the "most global" allowed stereotypes (resulting in more matches for
                    // a child element lookup for example. Entities are an exception here: stereotype "component", "taxonomized" is ambiguous as
                    // example, but then the user has to care about being unambiguous when setting "component" stereotype (i.e. forbid this one).
                    if (!stereotypesByClassnameDict.TryGetValue(className, out var stereotypes))
                    {
                        stereotypesByClassnameDict.Add(className, new List<IStereoType>(new[] { parentStereoType }));
                    }
                    else
                    {
                        // maybe we have to replace some specialized stereotypes
                        if (!stereotypes.Any(s => IsSubStereoType(parentStereoType, s)))
                        {
                            foreach (var specialized in stereotypes
                                .Where(a => IsSubStereoType(a, parentStereoType))
                                .ToList())
                            {
                                stereotypes.Remove(specialized);
                            }

                            stereotypes.Add(parentStereoType);
                        }
                    }
                }

                // Aggregations found at a more specific level hide those of super stereotypes.
                if (stereotypesByClassnameDict.Any())
                {
                    break; // we have found some aggregations here => that is all
                }
            }

            return stereotypesByClassnameDict
                .Select(kvp => new ArtifactParentTypeInfo { TypeName = kvp.Key, RootStereoTypes = kvp.Value })
                .ToList();
        }

        /// <summary>
        /// One stereotype counts as a sub stereotype of another when its hierarchical id starts
        /// with the other's id; equal ids count as well.
        /// </summary>
        private static readonly Func<IStereoType, IStereoType, bool> IsSubStereoType =
            (src, trg) => src.HierarchicalSuperStereotypeId.StartsWith(trg.HierarchicalSuperStereotypeId);

        public static bool IsStereoTypeValidForArtifactParent(this Artifact configuredArtifact, IStereoType expectedStereoType)
        {
            // A null expected stereotype is treated as the model root and always accepted.
            if (expectedStereoType == null)
            {
                // Model root has no stereotype
                return true;
            }

            foreach (var rootStereoType in GetAvailableStereoTypeAggregations(configuredArtifact).SelectMany(it => it.RootStereoTypes))
            {
                // Accepted when the expected stereotype equals or specializes any allowed root
                // stereotype, whatever its class name.
                if (expectedStereoType.IsStereotypeOrSubStereotypeOfByHierarchy(rootStereoType))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
