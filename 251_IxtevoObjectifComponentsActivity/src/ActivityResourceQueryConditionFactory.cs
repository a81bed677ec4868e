using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Conditions;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Static factory to create conditions for activity resource queries.
    /// </summary>
    public static class ActivityResourceQueryConditionFactory
    {
        /// <summary>
        /// Creates the is not pattern activity resource condition.
        /// </summary>
        /// <param name="activityNavigationPath">The activity navigation path.</param>
        /// <returns></returns>
        public static ConditionBase CreateIsNotPatternActivityResourceCondition(string activityNavigationPath)
        {
            // The true flag and the "Pattern" element type are passed to the hierarchical parent
            // exists condition as shown. The summary describes this as excluding resources whose
            // activity is a template.
            return HierarchicalElementExistsConditions.CreateHierarchicalParentExistsSqlCondition(true, activityNavigationPath, "Pattern");
        }

        /// <summary>
        /// Creates a criteria which checks if the queried activity resource is a child of a leaf activity.
        /// </summary>
        /// <param name="activityResourceNavigationPath">The activity navigation path.</param>
        /// <returns></returns>
        public static ConditionBase CreateIsActivityResourceOfLeafActivityFilter(string activityResourceNavigationPath)
        {
            const string elementTypeAlias = "childActivityElement";
            // The activity resource is kept only when no Activity element shares its OwnerId,
            // meaning its activity has no child activities. The {JoinTableAlias} token is not a C#
            // interpolation but a placeholder left in the text.
            var subSql = "Not Exists (SELECT 'x' FROM " + "IElement" +
                         $" {elementTypeAlias} " +
                         "WHERE " + $"{elementTypeAlias}." + "EntityTypeName" +
                         " = '" + nameof(Activity) + "'" + " and " +
                         $" {elementTypeAlias}." + "OwnerId" +
                         " = {JoinTableAlias}.OwnerId)";

            // The navigation path is placed unescaped inside an XML attribute, so it must not
            // contain quotes or angle brackets.
            var param = "<Param " +
                        "ConditionContextEntityNavigationPath" + "=\"" + activityResourceNavigationPath + "\" " +
                        "ConditionContextEntityTypeName" + "=\"" + "IElement" + "\">" +
                        subSql +
                        "</Param>";

            // The custom SQL fragment builder named by Type reads the Param text.
            return new SqlCondition
            {
                Type = typeof(TreeQueryCustomSqlFragmentBuilder).FullName,
                Param = param
            };
        }
    }
}
