/*
 * Answers whether a matching pattern exists among the patterns whose hierarchical owner id starts
 * with the element's own, using a single native SQL count. The static constructor builds the query
 * text once. Invoke parses the container id, loads the container and turns its stereotype's
 * HierarchicalSuperStereotypeId string into an id list. It then binds that list and the owner-id
 * prefix as parameters. A pattern counts if it is a refinement kind with a listed context
 * stereotype, or an extension kind with exactly one child of a listed stereotype whose
 * IsPatternContext property is true.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternPredicates
{
    /// <summary>
    /// Checks if a element is inside a pattern. searches recursively in the owner hierarchy.
    /// </summary>
    [PredicateConfiguration(true)]
    public class IsPatternInHierarchy : PredicateBase<IElement>
    {
        /// <summary>
        /// Holds no per-call values, since those are bound as named parameters, so all calls share
        /// one text.
        /// </summary>
        private static readonly string QueryString;

        static IsPatternInHierarchy()
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.AppendLine("SELECT COUNT(ce.[PatternID])");
            stringBuilder.AppendLine("FROM [Pattern] AS ce");
            stringBuilder.AppendLine("INNER JOIN [IElement] AS e ON ce.[PatternID] = e.[IElementID]");
            stringBuilder.AppendLine("WHERE e.[HierarchicalOwnerId] LIKE :hierarchicalOwnerId AND");
            stringBuilder.AppendLine("(");
            stringBuilder.AppendLine(" (");
            stringBuilder.AppendLine("    ce.[ContextStereoTypeID] IN (:stereotypeIds)");
            stringBuilder.AppendLine("    AND");
            //Pattern Kind Refinement Or RefinementAndExtention
            stringBuilder.AppendLine(string.Format("   ce.[PatternKind] IN ({0}, {1})", (int)PatternKind.Refinement, (int)PatternKind.RefinementAndExtention));
            stringBuilder.AppendLine(" )");
            stringBuilder.AppendLine(" OR");
            stringBuilder.AppendLine(" (");
            // Enum values are written into the text as integers, so renumbering PatternKind
            // changes what the stored query selects.
            stringBuilder.AppendLine(string.Format("   ce.[PatternKind] IN ({0}, {1})", (int)PatternKind.Extension, (int)PatternKind.RefinementAndExtention));
            stringBuilder.AppendLine("    AND");
            stringBuilder.AppendLine("    (");
            stringBuilder.AppendLine("       SELECT COUNT(*)");
            stringBuilder.AppendLine("       FROM [IElement] child");
            stringBuilder.AppendLine("       INNER JOIN [IProperty] p ON p.ParentID = child.[IElementID]");
            stringBuilder.AppendLine("       INNER JOIN [IPropertyType] pt ON p.[PropertyTypeID] = pt.[IPropertyTypeID]");
            stringBuilder.AppendLine("       WHERE child.[OwnerID] = ce.[PatternID] AND child.[StereoTypeID] IN (:stereotypeIds) AND pt.[Name] = 'IsPatternContext' AND p.[ValueAsBool] = 1");
            // Exactly one flagged child must match; zero or two such children exclude the pattern.
            stringBuilder.AppendLine("    ) = 1");
            stringBuilder.AppendLine("  )");
            stringBuilder.AppendLine(")");

            QueryString = stringBuilder.ToString();
        }

        /// <param name="param">id from pattern container as string from type IElementId</param>
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
        {
            if (element == null)
            {
                throw new System.ArgumentNullException(nameof(element));
            }

            // A non-numeric or empty parameter returns false before any tracing or database
            // access.
            if (!long.TryParse(param, out long patternContainerId))
            {
                return false;
            }

            Trace.TraceInformation("Invoke IsPatternInHierarchy on element <" + element.GetQualifiedTechnicalName(".") + "> with param <" + param + ">");

            ISession nhSession = session.GetNHibernateSession();

            IElement patternContainer = session.Get<IElement>(patternContainerId);

            // A missing container, or one that itself lies inside a pattern, gives false.
            if (patternContainer == null || patternContainer.IsInPattern())
            {
                return false;
            }

            // Trailing whitespace and then trailing commas are removed so Split(',') yields no
            // empty last id; for example, "3,7, " becomes "3,7" and binds ids 3 and 7.
            string stereotypeIds = patternContainer.StereoType.HierarchicalSuperStereotypeId.TrimEnd();
            stereotypeIds = stereotypeIds.TrimEnd(',');

            IList<int> subElementCounts = nhSession.CreateSQLQuery(QueryString)
                .SetString("hierarchicalOwnerId", element.HierarchicalOwnerId + "%")
                .SetParameterList("stereotypeIds", stereotypeIds.Split(','))
                .List<int>();

            // COUNT yields one row, so this is true only when that single count is above zero.
            return subElementCounts.Count == 1 && subElementCounts[0] > 0;
        }

    }
}
