/*
 * Holds three static lists of stereotype names that serve as fixed lookup sets. The name
 * "Artifact" is in both the selection blacklist and the common context-element list, so checking
 * membership in one list tells you nothing about the other. Each list keeps the order written
 * here.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Constants
{
    public static class PatternStereoTypes
    {
        public static readonly IList<string> SelectionBlacklistedStereoTypes = new List<string>()
        {
            "Artifact",
            "ArtifactRelationship",
            "DomainElement",
            "DomainDependency"
        };

        public static readonly IList<string> ContextElementCommonStereoTypes = new List<string>()
        {
            "Package",
            "FileProduct",
            "Artifact",
            "DirectoryProduct"
        };

        public static readonly IList<string> ContextElementProjectSpecificStereoTypes = new List<string>()
        {
            "Activity",
            "Block",
            "Class",
            "Goal",
            "Document",
            "Requirement",
            "Persona",
            "Project",
            "Stakeholder",
            "TestCase",
            "UseCase"
        };
    }
}
