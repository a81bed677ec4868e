using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Helper
{
    /// <summary>
    /// This class is used if a filter condition refers to a Query Property. 
    /// The property IndirectionTarget of the Condition has the name of the Query Property.
    /// The client needs to know the following information about the source of the Query Property:
    ///     If the Query Property is derived from an entity it shares the same instance within an instance query, but has many root items in a catalog.
    ///     (The case of a Query Property to a dependent property (with and without dependent entity) and for domain wrapper entities must be handled additionally)
    /// </summary>
    public static class QueryInstanceConditionHelper
    {

        /// <summary>
        /// Gets the navigation path and property name used for an instance condition.
        /// </summary>
        /// <param name="queryPropertyKey">Query property key that is used in the IndirectionTarget property of the condition.</param>
        /// <param name="queryPropertyFilterPropertyNavigationPath">Filter property navigation path that is used in the IndirectionTarget property of the condition.</param>
        /// <param name="baseQueryNavigationPath">Navigation path of base query which the condition is applied to.</param>
        /// <param name="navigationPath">Resulting query navigation path for the condition.</param>
        /// <param name="propertyName">Resulting entity property name on the entity specified by the navigation path for the condition.</param>
        public static void GetConditionNavigationPathAndPropertyName(string queryPropertyKey, string queryPropertyFilterPropertyNavigationPath, string baseQueryNavigationPath, out string navigationPath, out string propertyName)
        {
            // A non-blank filter navigation path replaces the query property key completely.
            var correctKey = queryPropertyKey;

            // get Filter path of nav.prop.
            if (!string.IsNullOrWhiteSpace(queryPropertyFilterPropertyNavigationPath))
            {
                correctKey = queryPropertyFilterPropertyNavigationPath;
            }

            // Only the last dot splits the key. Everything before it becomes navigation and the
            // rest becomes the property.
            var lastDotIndex = correctKey.LastIndexOf('.');

            // if the key was complex
            if (lastDotIndex >= 0 && correctKey.Length > lastDotIndex + 1)
            {
                navigationPath = baseQueryNavigationPath + "." + correctKey.Substring(0, lastDotIndex);
                propertyName = correctKey.Substring(lastDotIndex + 1);
            }
            else
            {
                navigationPath = baseQueryNavigationPath;
                propertyName = correctKey;
            }
        }
    }
}
