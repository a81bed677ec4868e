/*
 * Predicate names as string constants; each value equals its member name except
 * ElementHasIdInPredicate, so code comparing names must match the values exactly.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    public static class PredicateType
    {
        public const String IsTemplateProject = "IsTemplateProject";
        public const String IsTemplateOrganization = "IsTemplateOrganization";
        public const String IsOfType = "IsOfType";
        public const String StereoTypeIsOrIsChildByName = "StereoTypeIsOrIsChildByName";
        public const String IsElementInPatternHierarchy = "IsElementInPatternHierarchy";
        public const String IsFormForEditOfElements = "IsFormForEditOfElements";
        /// <summary>
        /// The three AnyElementInHierarchy names differ only in their endings, so each value must
        /// be copied exactly.
        /// </summary>
        public const String AnyElementInHierarchyHasStereotypeHierarchicalIdIn = "AnyElementInHierarchyHasStereotypeHierarchicalIdIn";
        public const String AnyElementInHierarchyHasFormForEditOfElements = "AnyElementInHierarchyHasFormForEditOfElements";
        public const String AnyElementInHierarchyHasStereotype = "AnyElementInHierarchyHasStereotype";
        /// <summary>
        /// Value is ElementHasIdIn, without the Predicate suffix, so using the member name as text
        /// would not match it.
        /// </summary>
        public const string ElementHasIdInPredicate = "ElementHasIdIn";
        public const string HasStereoTypeOrSubStereoTypeByName = "HasStereoTypeOrSubStereoTypeByName";
        public const string IsInChildHierarchyOf = "IsInChildHierarchyOf";
    }
}
