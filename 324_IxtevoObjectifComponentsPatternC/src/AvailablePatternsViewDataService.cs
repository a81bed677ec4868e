/*
 * Builds the list of patterns that can be applied to an element and marks each one as having a
 * valid variation configuration or not. CopyFromEntity records the context element and turns its
 * available patterns into AvailablePatternViewData items. AfterCopyFromEntity then walks those
 * items, so it relies on AvailablePatterns already being filled. Validity is checked against the
 * element's hierarchy below its project. The element's owner ids, minus those of the project's
 * owners, are joined into a comma list. That list is passed to a native SQL query, run once per
 * pattern through the NHibernate session.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using StringExtensions = Ixtevo.Objectif.Components.CoreComponent.CoreCommon.StringExtensions;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class AvailablePatternsViewDataService : EntityViewDataServiceBase<AvailablePatternsViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            AvailablePatternsViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int expansion = Math.Max(0, depth-1);
            IEnumerable<Pattern> availablePatterns = new List<Pattern>();

            var element = sourceEntity as IElement;
            // A source that is not an IElement is skipped and gets an empty list.
            if (element != null && !element.IsInPattern())
            {
                // Only an element not already in a pattern gets its available patterns; one inside
                // a pattern keeps the empty list.
                availablePatterns = element.GetAvailablePatterns(session);
            }

            // The context id and name are set for any IElement, including one that is inside a
            // pattern.
            if (element != null)
            {
                resultViewData.ContextElementId = EntityService.GetEntityId(session, element);
                resultViewData.ContextElementName = element.Name;
            }

            resultViewData.AvailablePatterns = ViewDataServiceFactory.QueryViewDataCollection<AvailablePatternViewData>(
                session, availablePatterns, depth, filter);
        }

        protected override void AfterCopyFromEntity(
            RiaSession session,
            AvailablePatternsViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            var element = sourceEntity as IElement;
            var project = element?.GetElementContext(session) as Project;
            // A source that is not an IElement, or whose context is not a Project, leaves every
            // IsConfigurationValid flag as CopyFromEntity left it.
            if (element == null || project == null)
            {
                return;
            }

            // Example: if the project's ids come out as 1 and 5 and its Id is 5, only "1" is
            // removed from the element's ids. Element ids 1, 5, 8 and 9 then become "5,8,9".
            // Except also drops duplicates. The aggregate takes the first id as its seed and
            // appends the rest with commas.
            var hierarchy = GetHierarchicalIds(element, GetHierarchicalIds(project, project.Id))
                .Aggregate((acc, str) => acc == string.Empty ? (acc += str) : (acc += "," + str));

            foreach (var availablePattern in resultViewData.AvailablePatterns.Items)
            {
                // The pattern is loaded again by the view's EntityId. If none is found, the item
                // is marked invalid without running the query.
                var pattern = EntityService.QueryEntity<Pattern>(session, availablePattern.EntityId);
                availablePattern.IsConfigurationValid = pattern != null && IsConfigurationValid(session, pattern, hierarchy);
            }
        }

        private static bool IsConfigurationValid(RiaSession session, Pattern sourceEntity, string hierarchy)
        {
            // A pattern without variation assets has nothing to match, so it counts as valid
            // without touching the database.
            if (sourceEntity.VariationAssets.Count == 0)
            {
                return true;
            }

            var nhSession = session.GetNHibernateSession();

            var sb = new StringBuilder();
            sb.AppendLine("WITH HierarchyConfigurations (VariationPointId, VariationId)");
            sb.AppendLine("AS");
            sb.AppendLine("(");
            // These are the variations selected by configurations whose client element is one of
            // the hierarchy ids, each paired with the owner of the variation as its variation
            // point.
            sb.AppendLine("SELECT DISTINCT vre.OwnerID, vr.VariationID");
            sb.AppendLine("FROM VariationConfiguration vc");
            sb.AppendLine("JOIN IDependsRelationship vc_dr ON vc_dr.IDependsRelationshipID = vc.VariationConfigurationID");
            sb.AppendLine("JOIN Variation vr ON vc_dr.ServerElementID = vr.VariationID");
            sb.AppendLine("JOIN IElement vre ON vr.VariationID = vre.IElementID");
            sb.AppendLine("WHERE vc_dr.ClientElementID IN (:hierarchyIds)");
            sb.AppendLine("),");
            sb.AppendLine("PatternConfigurations (VariationPointId, VariationId)");
            sb.AppendLine("AS");
            sb.AppendLine("(");
            // These are the variations the pattern itself depends on through its variation assets,
            // in the same variation point and variation shape.
            sb.AppendLine("SELECT DISTINCT vre.OwnerID, vr.VariationID");
            sb.AppendLine("FROM VariationAsset va");
            sb.AppendLine("JOIN IDependsRelationship va_dr ON va.VariationAssetID = va_dr.IDependsRelationshipID");
            sb.AppendLine("JOIN Variation vr ON vr.VariationID = va_dr.ServerElementID");
            sb.AppendLine("JOIN IElement vre ON vr.VariationID = vre.IElementID");
            sb.AppendLine("WHERE va_dr.ClientElementID = :patternId");
            sb.AppendLine("),");
            sb.AppendLine("CombinedResult (HierarchyCount, PatternCount)");
            sb.AppendLine("AS");
            sb.AppendLine("(");
            // Despite the column names, the first column counts the pattern's rows, and the second
            // counts hierarchy rows whose variation is one the pattern uses.
            sb.AppendLine("SELECT (SELECT DISTINCT COUNT(pc.VariationPointId) FROM PatternConfigurations pc),");
            sb.AppendLine("(SELECT DISTINCT COUNT(hc.VariationPointId) FROM HierarchyConfigurations hc");
            sb.AppendLine("JOIN PatternConfigurations pc ON pc.VariationId = hc.VariationId)");
            sb.AppendLine(")");
            // Returns 1 when the two counts match. Example: a pattern using variations A and B is
            // valid if the hierarchy selects both (2 = 2), and invalid if it selects only A (1
            // against 2).
            sb.AppendLine("SELECT CASE WHEN HierarchyCount = PatternCount THEN 1 ELSE 0 END FROM CombinedResult");
            var query = sb.ToString();

            // The comma list is turned back into numbers for the IN parameter list. Parsing uses
            // the invariant culture, the same culture the removed project id was formatted with.
            var hierarchyIds = hierarchy.Split(',').Select(id => long.Parse(id, CultureInfo.InvariantCulture)).ToList();

            return nhSession.CreateSQLQuery(query)
                .SetParameterList("hierarchyIds", hierarchyIds)
                .SetParameter("patternId", sourceEntity.Id)
                .UniqueResult<int>() != 0;
        }

        private static IList<string> GetHierarchicalIds(IElement entity, long contextIdToRemove) =>
            GetHierarchicalIds(entity, new List<string> { contextIdToRemove.ToString(CultureInfo.InvariantCulture) });

        /// <summary>
        /// Ids come from HierarchicalOwnerId split by SplitValueWithComma, with empty entries
        /// dropped. The result is a new list.
        /// </summary>
        private static IList<string> GetHierarchicalIds(IElement entity, IList<string> contextIdsToRemove) =>
            StringExtensions.SplitValueWithComma(entity.HierarchicalOwnerId, StringSplitOptions.RemoveEmptyEntries).Except(contextIdsToRemove).ToList();
    }
}
