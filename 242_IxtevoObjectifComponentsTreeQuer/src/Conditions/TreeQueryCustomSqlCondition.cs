/*
 * Builds custom SQL filter conditions over element hierarchies, direct children, foreign-key lists
 * and stereotypes, and turns them back into WHERE fragments. Each factory writes a SQL predicate
 * against the {JoinTableAlias} placeholder and adds a negation if asked. It then puts the
 * predicate, escaped, as the text of a Param XML element whose attributes carry the context
 * navigation path and entity type name, and stores it in a SqlCondition.
 * TreeQueryCustomSqlFragmentBuilder later parses that Param, copies the attributes into its join
 * settings and returns the inner text. SQL escaping is applied before XML escaping, so reading the
 * XML back undoes only the XML layer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Conditions;

public static class HierarchicalElementExistsConditions
{
    /// <summary>
    /// Matches context rows for which some element of the given type has a HierarchicalOwnerId that
    /// is a strict prefix of the context's own. In LIKE, '_' needs one more character and '%'
    /// allows further ones. With a hypothetical value 'A1', the context value 'A1B' matches but
    /// 'A1' itself does not.
    /// </summary>
    public static ConditionBase CreateHierarchicalParentExistsSqlCondition(bool negate, string contextElementNavigationPath,
        string parentElementEntityTypeName)
    {
        // Doubled braces put a literal {JoinTableAlias} placeholder into the SQL instead of
        // interpolating a value. Single quotes in the type name are doubled so the name stays one
        // literal.
        string sqlCondition =
            $"Exists (SELECT 'x' FROM IElement parentElement WHERE parentElement.EntityTypeName = '{EscapeSqlLiteral(parentElementEntityTypeName)}' and  {{JoinTableAlias}}.HierarchicalOwnerId Like parentElement.HierarchicalOwnerId + '_%')";

        if (negate)
        {
            sqlCondition = "Not " + sqlCondition;
        }

        string param = $"<Param ConditionContextEntityNavigationPath=\"{EscapeXml(contextElementNavigationPath)}\" ConditionContextEntityTypeName=\"IElement\">{EscapeXml(sqlCondition)}</Param>";
        SqlCondition customCondition = new SqlCondition {Type = typeof(TreeQueryCustomSqlFragmentBuilder).FullName, Param = param};

        return customCondition;
    }

    /// <summary>
    /// Matches one level only: an element of the given type whose OwnerID equals the context's
    /// IElementID. Negation is spliced in as NOT EXISTS rather than wrapped around the predicate.
    /// </summary>
    public static ConditionBase CreateDirectChildExistsSqlCondition(bool negate, string contextElementNavigationPath,
        string childElementEntityTypeName)
    {
        string sqlCondition =
            $"(SELECT 'x' FROM IElement childElement WHERE childElement.EntityTypeName = '{EscapeSqlLiteral(childElementEntityTypeName)}' and childElement.OwnerID = {{JoinTableAlias}}.IElementID)";

        sqlCondition = (negate ? "NOT EXISTS " : "EXISTS ") + sqlCondition;

        string param = $"<Param ConditionContextEntityNavigationPath=\"{EscapeXml(contextElementNavigationPath)}\" ConditionContextEntityTypeName=\"IElement\">{EscapeXml(sqlCondition)}</Param>";
        SqlCondition customCondition = new SqlCondition {Type = typeof(TreeQueryCustomSqlFragmentBuilder).FullName, Param = param};

        return customCondition;
    }

    /// <summary>
    /// Mirror of the parent check. The child's HierarchicalOwnerId must extend the context's by at
    /// least one character, so descendants at any depth match but the context element itself does
    /// not.
    /// </summary>
    public static ConditionBase CreateHierarchicalChildExistsSqlCondition(bool negate, string contextElementNavigationPath,
        string childElementEntityTypeName)
    {
        string sqlCondition =
            $"Exists (SELECT 'x' FROM IElement childElement WHERE childElement.EntityTypeName = '{EscapeSqlLiteral(childElementEntityTypeName)}' and  childElement.HierarchicalOwnerId Like {{JoinTableAlias}}.HierarchicalOwnerId + '_%')";

        if (negate)
        {
            sqlCondition = "Not " + sqlCondition;
        }

        string param = $"<Param ConditionContextEntityNavigationPath=\"{EscapeXml(contextElementNavigationPath)}\" ConditionContextEntityTypeName=\"IElement\">{EscapeXml(sqlCondition)}</Param>";
        SqlCondition customCondition = new SqlCondition() {Type = typeof(TreeQueryCustomSqlFragmentBuilder).FullName, Param = param};

        return customCondition;
    }

    /// <summary>
    /// Compares against a caller-supplied value rather than a subquery. With a hypothetical 'A1',
    /// the predicate becomes {JoinTableAlias}.HierarchicalOwnerId like 'A1_%'.
    /// </summary>
    public static ConditionBase CreateIsHierarchicalChildSqlCondition(bool negate, string contextElementNavigationPath,
        string parentElementHierarchicalOwnerId)
    {
        string sqlCondition =
            $"{{JoinTableAlias}}.HierarchicalOwnerId like '{EscapeSqlLiteral(parentElementHierarchicalOwnerId)}_%'";

        if (negate)
        {
            sqlCondition = "Not " + sqlCondition;
        }

        string param = $"<Param ConditionContextEntityNavigationPath=\"{EscapeXml(contextElementNavigationPath)}\" ConditionContextEntityTypeName=\"IElement\">{EscapeXml(sqlCondition)}</Param>";
        SqlCondition customCondition = new SqlCondition { Type = typeof(TreeQueryCustomSqlFragmentBuilder).FullName, Param = param };

        return customCondition;
    }

    /// <summary>
    /// Keys are written unquoted and comma-joined, so keys 1, 2, 3 give [col] IN (1,2,3). The
    /// column is bracket-quoted with ']' doubled. The entity type attribute is written empty, so
    /// the builder's JoinEntityTypeName becomes an empty string.
    /// </summary>
    public static ConditionBase CreateForeignKeyInSqlCondition(bool negate, string contextElementNavigationPath, string foreignKeyColumn, params long[] projectKeys)
    {
        string sqlCondition = $"{{JoinTableAlias}}.[{EscapeSqlIdentifier(foreignKeyColumn)}] IN ({string.Join<long>(",", projectKeys)})";
        
        if (negate)
        {
            sqlCondition = "Not " + sqlCondition;
        }
        
        string param = $"<Param ConditionContextEntityNavigationPath=\"{EscapeXml(contextElementNavigationPath)}\" ConditionContextEntityTypeName=\"{string.Empty}\">{EscapeXml(sqlCondition)}</Param>";
        SqlCondition customCondition = new SqlCondition { Type = typeof(TreeQueryCustomSqlFragmentBuilder).FullName, Param = param };

        return customCondition;
    }
    
    /// <summary>
    /// Uses '%' rather than '_%', so a HierarchicalSuperStereotypeId equal to that of the named
    /// stereotype also matches, not only longer ones starting with it.
    /// </summary>
    public static ConditionBase CreateStereoTypeCondition(bool negate, string elementStereoTypeNavigationPath,
        string stereoTypeName)
    {
        string sqlCondition =
            $"Exists (SELECT 'x' FROM IStereoType filterStereoType WHERE filterStereoType.Name = '{EscapeSqlLiteral(stereoTypeName)}' and  {{JoinTableAlias}}.HierarchicalSuperStereotypeId Like filterStereoType.HierarchicalSuperStereotypeId + '%')";

        if (negate)
        {
            sqlCondition = "Not " + sqlCondition;
        }

        string param = $"<Param ConditionContextEntityNavigationPath=\"{EscapeXml(elementStereoTypeNavigationPath)}\" ConditionContextEntityTypeName=\"IStereoType\">{EscapeXml(sqlCondition)}</Param>";
        SqlCondition customCondition = new SqlCondition {Type = typeof(TreeQueryCustomSqlFragmentBuilder).FullName, Param = param};

        return customCondition;
    }

    /// <summary>
    /// Matches by exact name. Each name is quote-escaped and quoted, so A and B's give 'A','B''s'.
    /// An empty sequence gives IN ('').
    /// </summary>
    public static ConditionBase CreateMultipleStereoTypesCondition(bool negate, string elementStereoTypeNavigationPath, IEnumerable<string> stereotypes)
    {
        string joinedStereotypes = "'" + String.Join("','", stereotypes.Select(EscapeSqlLiteral)) + "'";
        string sqlCondition = $"{{JoinTableAlias}}.Name IN ({joinedStereotypes})";

        if (negate)
        {
            sqlCondition = "Not " + sqlCondition;
        }

        string param = $"<Param ConditionContextEntityNavigationPath=\"{EscapeXml(elementStereoTypeNavigationPath)}\" ConditionContextEntityTypeName=\"IStereoType\">{EscapeXml(sqlCondition)}</Param>";
        SqlCondition customCondition = new SqlCondition { Type = typeof(TreeQueryCustomSqlFragmentBuilder).FullName, Param = param };

        return customCondition;
    }

    /// <summary>
    /// Null passes through as null, which string interpolation renders as an empty string.
    /// </summary>
    private static string EscapeSqlLiteral(string value)
    {
        return value?.Replace("'", "''");
    }

    private static string EscapeSqlIdentifier(string identifier)
    {
        return identifier?.Replace("]", "]]");
    }

    /// <summary>
    /// SecurityElement.Escape replaces &lt;, &gt;, &amp;, double quote and apostrophe with
    /// entities, so the value fits both inside the double-quoted attributes and as element text.
    /// </summary>
    private static string EscapeXml(string value)
    {
        return value == null ? null : SecurityElement.Escape(value);
    }
}

[SqlFilterFragmentBuilderConfiguration(true,false,true)]
public class TreeQueryCustomSqlFragmentBuilder : SqlFilterFragmentBuilderBase<SqlCondition, object>
{
    public override bool IsAvailableInSessionContext(RiaSession session)
    {
        return true;
    }

    /// <summary>
    /// Parses the Param written by the factories. An attribute that is present overwrites the
    /// inherited JoinNavigationPath or JoinEntityTypeName, so this call changes the builder's join
    /// settings as well as returning the fragment. InnerText gives back the SQL with the XML
    /// escaping undone.
    /// </summary>
    protected override string GetWhereConditionFragment(RiaSession session, SqlCondition condition)
    {
        XmlNode conditionNode;
        using (XmlTextReader reader = new XmlTextReader(new StringReader(condition.Param)))
        {
            // A DTD causes an exception instead of being processed, and no external resources are
            // resolved while reading.
            reader.DtdProcessing = DtdProcessing.Prohibit;
            reader.XmlResolver = null;
            conditionNode = new XmlDocument().ReadNode(reader);
        }

        if (conditionNode.Attributes["ConditionContextEntityNavigationPath"] != null)
        {
            JoinNavigationPath = conditionNode.Attributes["ConditionContextEntityNavigationPath"].Value;
        }

        if (conditionNode.Attributes["ConditionContextEntityTypeName"] != null)
        {
            JoinEntityTypeName = conditionNode.Attributes["ConditionContextEntityTypeName"].Value;
        }

        return conditionNode.InnerText;
    }
}
