/*
 * String names of element subtypes for packages, classes, use cases, actors, requirements, test
 * cases and activity diagrams, grouped under the section comments. Each one is a const, so its
 * text is compiled into every caller. Changing a value means rebuilding the callers, and text
 * stored elsewhere under the old value will no longer match.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public class SubTypeNames
    {
        // common
        public const string PACKAGE_DIAGRAM = "PackageDiagram";
        public const string PACKAGE_NODE = "PackageNode";

        /// <summary>
        /// Import and merge each have a link plus shared and unique parts, the same
        /// Link/SharedPart/UniquePart pattern as the class aggregation and generalisation groups.
        /// </summary>
        public const string PACKAGE_IMPORT_LINK = "PackageImportLink";
        public const string PACKAGE_IMPORT_SHARED_PART = "PackageImportSharedPart";
        public const string PACKAGE_IMPORT_UNIQUE_PART = "PackageImportUniquePart";

        public const string PACKAGE_MERGE = "PackageMerge";
        public const string PACKAGE_MERGE_LINK = "PackageMergeLink";
        public const string PACKAGE_MERGE_SHARED_PART = "PackageMergeSharedPart";
        public const string PACKAGE_MERGE_UNIQUE_PART = "PackageMergeUniquePart";

        public const string PACKAGE_CONTAINMENT_LINK = "PackageContainmentLink";

        /// <summary>
        /// Most groups pair a node with a diagram, as ClassNode with ClassDiagram.
        /// </summary>
        public const string CLASS_NODE = "ClassNode";
        public const string CLASS_DIAGRAM = "ClassDiagram";

        public const string CLASS_ASSOCIATION = "ClassAssociation";
        public const string CLASS_ASSOCIATION_LINK = "ClassAssociationLink";
        public const string CLASS_DEPENDS_RELATIONSHIP_LINK = "ClassDependsRelationshipLink";

        public const string CLASS_AGGREGATION = "ClassAggregation";
        public const string CLASS_AGGREGATION_LINK = "ClassAggregationLink";
        public const string CLASS_AGGREGATION_SHARED_PART = "ClassAggregationSharedPart";
        public const string CLASS_AGGREGATION_UNIQUE_PART = "ClassAggregationUniquePart";

        /// <summary>
        /// The class names spell Generalisation with an s, while the use case and actor names use
        /// Generalization with a z; string comparisons must use the exact spelling.
        /// </summary>
        public const string CLASS_GENERALISATION = "ClassGeneralisation";
        public const string CLASS_GENERALISATION_LINK = "ClassGeneralisationLink";
        public const string CLASS_GENERALISATION_SHARED_PART = "ClassGeneralisationSharedPart";
        public const string CLASS_GENERALISATION_UNIQUE_PART = "ClassGeneralisationUniquePart";

        // uml
        public const string USECASE_NODE = "UseCaseNode";
        public const string USECASE_DIAGRAM = "UseCaseDiagram";
        public const string USECASE_COMMUNICATES_LINK = "UseCaseCommunicatesLink";
        public const string USECASE_EXTENDS_LINK = "UseCaseExtendsLink";
        public const string USECASE_INCLUDES_LINK = "UseCaseIncludesLink";
        public const string USECASE_GENERALIZATION_LINK = "UseCaseGeneralizationLink";
        public const string USECASE_EXTENSION_POINT = "UseCaseExtensionPoint";
        public const string USECASE_EXTENSION_POINT_RELATIONSHIP = "UseCaseExtensionPointRelationship";
        // uml
        public const string ACTOR_NODE = "ActorNode";
        public const string ACTOR_GENERALIZATION_LINK = "ActorGeneralizationLink";

        // requirement
        public const string REQUIREMENT = "Requirement";
        public const string REQUIREMENT_NODE = "RequirementNode";
        /// <summary>
        /// The constant is named PACKDIAGSOURCENODE, but its value is
        /// "RequirementPackageDiagramNode", and callers see only the value.
        /// </summary>
        public const string REQUIREMENT_PACKDIAGSOURCENODE = "RequirementPackageDiagramNode";
        /// <summary>
        /// The value uses the plural "RequirementsDiagram", unlike the other singular names.
        /// </summary>
        public const string REQUIREMENT_DIAGRAM = "RequirementsDiagram";
        public const string REQUIREMENT_DERIVED_LINK = "RequirementDerivedLink";
        public const string REQUIREMENT_CONTAINS_LINK = "RequirementContainsLink";
        public const string REQUIREMENT_REFINES_LINK = "RequirementRefinesLink";
        public const string REQUIREMENT_VERIFY_LINK = "RequirementVerifyLink";
        public const string REQUIREMENT_SATISFIES_LINK = "RequirementSatisfiesLink";
        public const string REQUIREMENT_CLASSDIAGRAMNODE = "RequirementClassDiagramNode";
        public const string REQUIREMENT_USECASEDIAGRAMNODE = "RequirementUseCaseDiagramNode";

        // testcase
        public const string TESTCASE = "TestCase";
        public const string TESTCASE_NODE = "TestCaseNode";

        //ActivityDiagram
        public const string ACTIVITY_DIAGRAM = "ActivityDiagram";
        public const string ACTIVITY_NODE = "ActivityNode";
    }
}
