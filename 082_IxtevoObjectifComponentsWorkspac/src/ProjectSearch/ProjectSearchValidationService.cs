/*
 * Compares the stereotypes and query instances held by a ProjectSearchViewData against two lists
 * built by an older logic, and writes any differences to the debug log. ValidateAndLogErrors runs
 * the stereotype comparison and logs its errors, then does the same for queries. Each comparison
 * only appends text to an error list the caller supplies, and AppendValidationErrors turns a
 * non-empty list into a header line plus one debug line per entry. Nothing is thrown or returned,
 * so mismatches show up only in the log.
 */
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.ProjectSearch
{
    internal static class ProjectSearchValidationService
    {
        /// <summary>
        /// Messages go under the logger named for ProjectSearchService, not for this class, so log
        /// filtering must target that name.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof (ProjectSearchService));

        public static void ValidateAndLogErrors(
            ProjectSearchViewData resultViewData,
            IList<SearchStereotypeViewData> oldLogicStereoTypes,
            IList<SearchQueryViewData> oldLogicQueryInstances)
        {
            // Separate lists keep each category's header line tied to its own errors, and a
            // category with no errors produces no output at all.
            IList<string> stereoTypeErrors = new List<string>();
            IList<string> queryErrors = new List<string>();
            
            ValidateStereoTypes(resultViewData.AvailableStereotypes.Items, oldLogicStereoTypes, stereoTypeErrors);
            AppendValidationErrors("stereotypes", stereoTypeErrors);
            
            ValidateQueries(resultViewData.AvailableQueries.Items, oldLogicQueryInstances, queryErrors);
            AppendValidationErrors("query instances", queryErrors);
        }

        private static void ValidateStereoTypes(
            List<SearchStereotypeViewData> contextStereoTypes,
            IList<SearchStereotypeViewData> oldLogicStereoTypes,
            IList<string> errors)
        {
            // The two-way listing of unmatched IDs runs only when the counts differ. With equal
            // counts, an old entry whose ID is absent from the new list is not reported anywhere,
            // while a new entry without an old partner is still caught by the loop below. Example:
            // new IDs 1,2,3 against old IDs 1,2 yield a "(new)" line for 3 here and then a "no
            // matching" line for 3 in the loop.
            if (contextStereoTypes.Count != oldLogicStereoTypes.Count)
            {
                // add information
                foreach (var oldLogicStereoType in oldLogicStereoTypes.Where(s => contextStereoTypes.All(i => i.EntityId.Id != s.EntityId.Id)))
                {
                    errors.Add(" missing stereotype (old): " + oldLogicStereoType.Name);
                }
                foreach (var oldLogicStereoType in contextStereoTypes.Where(s => oldLogicStereoTypes.All(i => i.EntityId.Id != s.EntityId.Id)))
                {
                    errors.Add(" missing stereotype (new) : " + oldLogicStereoType.Name);
                }
            }

            foreach (var item in contextStereoTypes)
            {
                // Entries are paired by EntityId.Id alone; if the old list holds that ID twice,
                // only the first is compared.
                var st = oldLogicStereoTypes.FirstOrDefault(s => s.EntityId.Id == item.EntityId.Id);

                if (st == null)
                {
                    errors.Add(" no matching stereotype found (old) : " + item.Name);
                    // Without a partner there is nothing to compare, so the field checks are
                    // skipped.
                    continue;
                }

                // The pairing used EntityId.Id, but this line compares whole EntityId values with
                // the != operator, so the result depends on how that type defines the operator.
                if (item.EntityId != st.EntityId)
                {
                    errors.Add(" stereotype EntityId differs : " + item.Name);
                }
                if (item.StereoTypeHierarchy != st.StereoTypeHierarchy)
                {
                    errors.Add(" stereotype StereoTypeHierarchy differs : " + item.Name);
                }
                if (item.Name != st.Name)
                {
                    errors.Add(" stereotype Name differs : " + item.Name);
                }
                if (item.ObjectiFType != st.ObjectiFType)
                {
                    errors.Add(" stereotype ObjectiFType differs : " + item.Name);
                }
                if (item.OwnerEntityId != st.OwnerEntityId)
                {
                    errors.Add(" stereotype OwnerEntityId differs : " + item.Name);
                }
            }
        }

        private static void ValidateQueries(
            List<SearchQueryViewData> contextQueryInstances,
            IList<SearchQueryViewData> oldLogicQueryInstances,
            IList<string> errors)
        {
            // The same rules as the stereotype check apply: unmatched IDs are listed only when the
            // counts differ.
            if (contextQueryInstances.Count != oldLogicQueryInstances.Count)
            {
                // add information
                foreach (var oldLogicQuery in oldLogicQueryInstances.Where(s => contextQueryInstances.All(i => i.EntityId.Id != s.EntityId.Id)))
                {
                    errors.Add(" missing query instance (old): " + oldLogicQuery.Name);
                }
                foreach (var oldLogicQuery in contextQueryInstances.Where(s => oldLogicQueryInstances.All(i => i.EntityId.Id != s.EntityId.Id)))
                {
                    errors.Add(" missing query instance (new) : " + oldLogicQuery.Name);
                }
            }

            foreach (var item in contextQueryInstances)
            {
                var st = oldLogicQueryInstances.FirstOrDefault(s => s.EntityId.Id == item.EntityId.Id);

                if (st == null)
                {
                    errors.Add(" no matching query instance found (old) : " + item.Name);
                    continue;
                }

                if (item.EntityId != st.EntityId)
                {
                    // Query messages carry the ID in parentheses after the name, unlike the
                    // stereotype messages.
                    errors.Add(" query instance EntityId differs : " + item.Name + " (" + item.EntityId.Id + ")");
                }
                if (item.StereoTypeHierarchy != st.StereoTypeHierarchy)
                {
                    errors.Add(" query instance StereoTypeHierarchy differs : " + item.Name + " (" + item.EntityId.Id + ")");
                }
                if (item.Name != st.Name)
                {
                    errors.Add(" query instance Name differs : " + item.Name + " (" + item.EntityId.Id + ")");
                }
                if (item.QueryObjectifType != st.QueryObjectifType)
                {
                    errors.Add(" query instance QueryObjectifType differs : " + item.Name + " (" + item.EntityId.Id + ")");
                }
                if (item.QueryTypeId != st.QueryTypeId)
                {
                    errors.Add(" query instance QueryTypeId differs : " + item.Name + " (" + item.EntityId.Id + ")");
                }
                if (item.QueryStereoType != st.QueryStereoType)
                {
                    errors.Add(" query instance QueryStereoType differs : " + item.Name + " (" + item.EntityId.Id + ")");
                }
                if (item.StereoTypeId != st.StereoTypeId)
                {
                    errors.Add(" query instance StereoTypeId differs : " + item.Name + " (" + item.EntityId.Id + ")");
                }
                if (item.OwnerEntityId != st.OwnerEntityId)
                {
                    errors.Add(" query instance OwnerEntityId differs : " + item.Name + " (" + item.EntityId.Id + ")");
                }
            }
        }

        private static void AppendValidationErrors(string context, IList<string> errors)
        {
            // An empty list returns before the header is written, so a category with no errors
            // writes nothing.
            if (!errors.Any())
            {
                return;
            }
            // Everything is written at Debug level, so the report is visible only when that level
            // is enabled for this logger.
            _logger.Debug("Project search initialization for " + context + " failed. errors:");
            foreach (var err in errors)
            {
                _logger.Debug(err);
            }
        }
    }
}
