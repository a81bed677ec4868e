/*
 * Turns stereotype ids into readable name paths by running raw SQL through an NHibernate session.
 * It reads IStereoType, or IStereoTypeRevision filtered by RevisionSqlUtil when a RevisionPoint is
 * given. The shared pipeline first gathers the context ids and loads each one's comma-separated
 * hierarchy id path. It then flattens those paths into every ancestor id, loads the names of those
 * ids, and builds a reversed name path joined with "|". Public entry points either write that
 * string into ViewData properties through reflection or return it as an id-to-path dictionary. A
 * separate query finds the Milestone stereotype and the stereotypes in a project that lie beneath
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService {
    public class StereoTypeSqlService {
        private ISession NHibernateSession { get; set; }

        public StereoTypeSqlService(ISession nHibernateSession) {
            NHibernateSession = nHibernateSession;
        }

        /// <summary>
        /// Passes a null revision point, so stereotypes are read from the current table.
        /// </summary>
        public void SetStereotypeHierarchy(IEnumerable<ViewData> viewDatas, string stereoTypeEntityIdPropertyName, string stereoTypeHierarchyPropertyName) {
            SetStereotypeHierarchy(viewDatas, stereoTypeEntityIdPropertyName, stereoTypeHierarchyPropertyName, null);
        }

        /// <summary>
        /// The order of steps matters: the names can be loaded only after the hierarchy paths have
        /// revealed every ancestor id that the paths refer to.
        /// </summary>
        public void SetStereotypeHierarchy(IEnumerable<ViewData> viewDatas, string stereoTypeEntityIdPropertyName, string stereoTypeHierarchyPropertyName, RevisionPoint contextRevisionPoint) {
            var contextStereoTypeIds = GetStereoTypeIds(viewDatas, stereoTypeEntityIdPropertyName);
            var hierarchicalSuperStereoTypeIds = LoadHierarchicalSuperStereoTypeIds(contextStereoTypeIds, contextRevisionPoint);
            var stereoTypeIds = GetAllStereoTypeIds(hierarchicalSuperStereoTypeIds);
            var stereoTypeNames = LoadStereoTypeNames(stereoTypeIds, contextRevisionPoint);

            SetStereotypeHierarchy(viewDatas, stereoTypeEntityIdPropertyName, stereoTypeHierarchyPropertyName, hierarchicalSuperStereoTypeIds, stereoTypeNames);
        }

        /// <summary>
        /// Returns the Milestone stereotype id together with the ids of stereotypes in the given
        /// project whose hierarchy path extends Milestone's path. Throws ArgumentNullException for
        /// a null project, and Exception when no row named Milestone exists.
        /// </summary>
        public HashSet<long> GetAllMileStoneStereoTypeIdsForContext(Project elementContext, RevisionPoint contextRevisionPoint) {
            if (elementContext == null) {
                throw new ArgumentNullException("elementContext");
            }

            string stereoTypeTable;
            string stereoTypeIdColumn = "IStereoTypeID";
            string stereoTypeRevisionPointIdColumn = "";
            string hierarchicalSuperStereoTypeIdColumn = "HierarchicalSuperStereotypeId";

            string conditionalPart;
            // Without a revision point there is no extra condition. With one, the revision table
            // is used and the condition built by RevisionSqlUtil is appended after "And".
            if (contextRevisionPoint == null) {
                stereoTypeTable = "IStereoType";
                conditionalPart = "";
            } else {
                stereoTypeTable = "IStereoTypeRevision";
                conditionalPart = "And " + RevisionSqlUtil.BuildGetEntityRevisionPointCondition(contextRevisionPoint, stereoTypeTable, "RevisionKind", stereoTypeTable, stereoTypeTable, "IStereoTypeRevisionPointID", stereoTypeIdColumn, stereoTypeIdColumn, stereoTypeRevisionPointIdColumn);
            }

            // If several rows are named Milestone, FirstOrDefault takes whichever row the database
            // returns first.
            string stereoTypeQuery = string.Format("SELECT [IStereoTypeID], [HierarchicalSuperStereotypeId] FROM [{0}] WHERE [Name] = 'Milestone'", stereoTypeTable);
            Hashtable milestoneStereoType = NHibernateSession.CreateSQLQuery(stereoTypeQuery)
                .SetResultTransformer(new AliasToEntityMapResultTransformer())
                .List()
                .Cast<Hashtable>()
                .FirstOrDefault();
            if (milestoneStereoType == null) {
                throw new Exception("Stereotype Milestone not found.");
            }

            // The casts require the id column to come back as a long and the path column as a
            // string; any other type throws InvalidCastException.
            long milestoneStereotypeId = (long)milestoneStereoType[stereoTypeIdColumn];
            string milestoneStereotypeHierarchyIdPath = (string)milestoneStereoType[hierarchicalSuperStereoTypeIdColumn];
            string stereoTypeCombinedQuery = string.Format("SELECT [IStereoTypeID] FROM [{0}] WHERE [{1}] LIKE :hierarchyIdPathPattern AND [ParentAsProjectID] = {2} {3}", stereoTypeTable, hierarchicalSuperStereoTypeIdColumn, elementContext.Id, conditionalPart);
            // In LIKE, "_" needs at least one more character and "%" allows any number after it. A
            // path P therefore matches only longer paths that start with P, never P itself.
            IQuery stereotypeQuery = NHibernateSession.CreateSQLQuery(stereoTypeCombinedQuery)
                .SetString("hierarchyIdPathPattern", milestoneStereotypeHierarchyIdPath + "_%")
                .SetResultTransformer(new AliasToEntityMapResultTransformer());
            HashSet<long> returnList = new HashSet<long>();
            foreach (Hashtable row in stereotypeQuery.List().Cast<Hashtable>()) {
                long stereotypeId = (long)row[stereoTypeIdColumn];
                if (!returnList.Contains(stereotypeId)) {
                    returnList.Add(stereotypeId);
                }
            }
            // Milestone itself is added here, even when its ParentAsProjectID is not the given
            // project.
            if (!returnList.Contains(milestoneStereotypeId)) {
                returnList.Add(milestoneStereotypeId);
            }
            return returnList;
        }

        /// <summary>
        /// Maps each requested id to its name path. An id that has no stored hierarchy maps to
        /// null, because TryGetValue resets its out value on a miss.
        /// </summary>
        public Dictionary<string, string> GetStereotypeHierarchyById(List<string> contextStereoTypeIds, RevisionPoint contextRevisionPoint) {
            var hierarchicalSuperStereoTypeIds = LoadHierarchicalSuperStereoTypeIds(contextStereoTypeIds, contextRevisionPoint);
            var stereoTypeIds = GetAllStereoTypeIds(hierarchicalSuperStereoTypeIds);
            var stereoTypeNames = LoadStereoTypeNames(stereoTypeIds, contextRevisionPoint);
            return GetStereotypeHierarchy(contextStereoTypeIds, hierarchicalSuperStereoTypeIds, stereoTypeNames);
        }

        private Dictionary<string, string> GetStereotypeHierarchy(List<string> contextStereoTypeIds, Dictionary<string, string> hierarchicalSuperStereoTypeIds, Dictionary<string, string> stereoTypeNamesById) {
            Dictionary<string, string> returnHierarchy = new Dictionary<string, string>();

            // Dictionary.Add throws if the same id appears twice in contextStereoTypeIds.
            foreach (string contextStereoTypeId in contextStereoTypeIds) {
                string hierarchy = BuildStereoTypeHierarchy(contextStereoTypeId, hierarchicalSuperStereoTypeIds, stereoTypeNamesById);

                returnHierarchy.Add(contextStereoTypeId, hierarchy);
            }

            return returnHierarchy;
        }

        /// <summary>
        /// ViewData items that lack either named property, or whose id value is not a non-null
        /// EntityId, are left unchanged. The hierarchy property must accept a string.
        /// </summary>
        private void SetStereotypeHierarchy(IEnumerable<ViewData> viewDatas, string stereoTypeEntityIdPropertyName, string stereoTypeHierarchyPropertyName, Dictionary<string, string> hierarchicalSuperStereoTypeIds, Dictionary<string, string> stereoTypeNamesById) {
            foreach (ViewData viewData in viewDatas) {
                PropertyInfo stereoTypeEntityIdPropertyInfo = viewData.GetType().GetProperty(stereoTypeEntityIdPropertyName);
                PropertyInfo stereoTypeHierarchyPropertyInfo = viewData.GetType().GetProperty(stereoTypeHierarchyPropertyName);
                if (stereoTypeEntityIdPropertyInfo != null && stereoTypeHierarchyPropertyInfo != null) {
                    EntityId stereoTypeEntityId = stereoTypeEntityIdPropertyInfo.GetValue(viewData, null) as EntityId;
                    if (stereoTypeEntityId != null) {
                        string hierarchy = BuildStereoTypeHierarchy(stereoTypeEntityId.Id, hierarchicalSuperStereoTypeIds, stereoTypeNamesById);
                        stereoTypeHierarchyPropertyInfo.SetValue(viewData, hierarchy, null);
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the comma-separated path and replaces each id with its name. For example,
        /// "3,7,12" with names {3:A, 7:B, 12:C} gives "C|B|A". An id without a name leaves an empty
        /// segment, as in "C||A". When the id is absent from the path map, the result is null.
        /// </summary>
        private string BuildStereoTypeHierarchy(string stereoTypeId, Dictionary<string, string> hierarchicalSuperStereoTypeIds, Dictionary<string, string> stereoTypeNamesById) {
            string hierarchy = string.Empty;
            if (hierarchicalSuperStereoTypeIds.TryGetValue(stereoTypeId, out hierarchy)) {
                string[] hierarchyParts = hierarchy.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
                string[] names = new string[hierarchyParts.Length];
                int nameIndex = 0;

                // Walks the parts from the last to the first so that the first name written is
                // that of the last id in the stored path.
                for (int i = hierarchyParts.GetUpperBound(0); i >= hierarchyParts.GetLowerBound(0); i--) {
                    string name = string.Empty;
                    if (stereoTypeNamesById.TryGetValue(hierarchyParts[i], out name)) {
                        names[nameIndex] = name;
                    } else {
                        names[nameIndex] = string.Empty;
                    }

                    nameIndex++;
                }

                hierarchy = string.Join("|", names);
            }

            return hierarchy;
        }

        /// <summary>
        /// Every ViewData must expose the id property, because the result of GetProperty is used
        /// here without a check. Duplicate ids are removed and first-seen order is kept.
        /// </summary>
        private List<string> GetStereoTypeIds(IEnumerable<ViewData> viewDatas, string stereoTypeEntityIdPropertyName) {
            var returnList = new List<string>();

            foreach (ViewData viewData in viewDatas) {
                EntityId stereoTypeEntityId = viewData.GetType().GetProperty(stereoTypeEntityIdPropertyName).GetValue(viewData, null) as EntityId;
                if (stereoTypeEntityId != null && !returnList.Contains(stereoTypeEntityId.Id)) {
                    returnList.Add(stereoTypeEntityId.Id);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Keeps only ids that parse as long and writes them back in canonical form, so "007"
        /// becomes "7" and "abc" is dropped. Only digits and a minus sign can then reach the IN
        /// list.
        /// </summary>
        private static List<string> GetNumericIds(List<string> ids) {
            var returnList = new List<string>();

            foreach (string id in ids) {
                long value;
                if (long.TryParse(id, out value)) {
                    returnList.Add(value.ToString());
                }
            }

            return returnList;
        }

        private Dictionary<string, string> LoadHierarchicalSuperStereoTypeIds(List<string> stereoTypeIds, RevisionPoint contextRevisionPoint) {
            List<string> numericStereoTypeIds = GetNumericIds(stereoTypeIds);
            // Returns early because an empty list would produce "In ()", which is not valid SQL.
            if (numericStereoTypeIds.Count == 0) {
                return new Dictionary<string, string>();
            }

            string stereoTypeStatement;
            string stereoTypeIdColumn = "IStereoTypeID";
            string stereoTypeTable;
            string hierarchicalSuperStereoTypeIdColumn = "HierarchicalSuperStereotypeId";
            // For ["4","9"] this gives "In (4,9) ". The trailing space keeps it apart from any
            // text that follows it.
            string idListStatement = string.Format("In ({0}) ", string.Join(",", numericStereoTypeIds));
            if (contextRevisionPoint == null) {
                stereoTypeTable = "IStereoType";
                stereoTypeStatement = string.Format("Select {0} As Id, {1} As HId From {2} Where {0} {3}", stereoTypeIdColumn, hierarchicalSuperStereoTypeIdColumn, stereoTypeTable, idListStatement);
            } else {
                stereoTypeTable = "IStereoTypeRevision";
                // In revision mode the IN list is handed to RevisionSqlUtil, which builds the
                // whole WHERE condition.
                string revisionInfoStatement = RevisionSqlUtil.BuildGetEntityRevisionPointCondition(contextRevisionPoint, stereoTypeTable, "RevisionKind", stereoTypeTable, stereoTypeTable, "IStereoTypeRevisionPointID", stereoTypeIdColumn, stereoTypeIdColumn, idListStatement);
                stereoTypeStatement = string.Format("Select {0} As Id, {1} As HId From {2} Where {3}", stereoTypeIdColumn, hierarchicalSuperStereoTypeIdColumn, stereoTypeTable, revisionInfoStatement);
            }

            IQuery stereotypeQuery = NHibernateSession.CreateSQLQuery(stereoTypeStatement)
                .SetResultTransformer(new AliasToEntityMapResultTransformer());

            Dictionary<string, string> returnList = new Dictionary<string, string>();
            foreach (Hashtable row in stereotypeQuery.List().Cast<Hashtable>()) {
                long id = (long)row["Id"];
                string hId = (string)row["HId"];
                // Add throws if the query returns more than one row for the same id, so each id
                // must yield exactly one row under the chosen condition.
                returnList.Add(id.ToString(), hId);
            }

            return returnList;
        }

        /// <summary>
        /// Flattens every path into a list of distinct ids. For example, {"12":"3,7,12", "9":"3,9"}
        /// gives ["3","7","12","9"], and empty segments from doubled commas are dropped.
        /// </summary>
        private List<string> GetAllStereoTypeIds(Dictionary<string, string> hierarchicalSuperStereoTypeIds) {
            List<string> returnList = new List<string>();

            foreach (KeyValuePair<string, string> item in hierarchicalSuperStereoTypeIds) {
                foreach (string itemId in item.Value.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)) {
                    if (!returnList.Contains(itemId)) {
                        returnList.Add(itemId);
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// Follows the same pattern as LoadHierarchicalSuperStereoTypeIds, but selects Name instead
        /// of the hierarchy path.
        /// </summary>
        private Dictionary<string, string> LoadStereoTypeNames(List<string> stereoTypeIds, RevisionPoint contextRevisionPoint) {
            List<string> numericStereoTypeIds = GetNumericIds(stereoTypeIds);
            if (numericStereoTypeIds.Count == 0) {
                return new Dictionary<string, string>();
            }

            string stereoTypeStatement;
            string stereoTypeIdColumn = "IStereoTypeID";
            string stereoTypeTable;
            string nameColumn = "Name";
            string idListStatement = string.Format("In ({0}) ", string.Join(",", numericStereoTypeIds));
            if (contextRevisionPoint == null) {
                stereoTypeTable = "IStereoType";
                stereoTypeStatement = string.Format("Select {0} As Id, {1} As Name From {2} Where {0} {3}", stereoTypeIdColumn, nameColumn, stereoTypeTable, idListStatement);
            } else {
                stereoTypeTable = "IStereoTypeRevision";
                string revisionInfoStatement = RevisionSqlUtil.BuildGetEntityRevisionPointCondition(contextRevisionPoint, stereoTypeTable, "RevisionKind", stereoTypeTable, stereoTypeTable, "IStereoTypeRevisionPointID", stereoTypeIdColumn, stereoTypeIdColumn, idListStatement);
                stereoTypeStatement = string.Format("Select {0} As Id, {1} As Name From {2} Where {3}", stereoTypeIdColumn, nameColumn, stereoTypeTable, revisionInfoStatement);
            }

            IQuery stereotypeQuery = NHibernateSession.CreateSQLQuery(stereoTypeStatement)
                .SetResultTransformer(new AliasToEntityMapResultTransformer());

            Dictionary<string, string> returnList = new Dictionary<string, string>();
            foreach (Hashtable row in stereotypeQuery.List().Cast<Hashtable>()) {
                long id = (long)row["Id"];
                string name = (string)row["Name"];
                // The duplicate-id rule applies here as well: a second row with the same id makes
                // Add throw.
                returnList.Add(id.ToString(), name);
            }

            return returnList;
        }
    }
}
