/*
 * Filter predicate that passes an element only when a raw SQL count finds no matching elements
 * under the element's hierarchical owner. Invoke parses the parameter into a map from stereotype
 * path prefixes to excluded element ids, builds the SELECT text, appends one OR-ed clause per map
 * entry, then binds parameters using the same running index that built the text. An empty
 * parameter returns true without querying.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Predicates
{
    /// <summary>
    /// <see cref="PredicateBase{TEntity}"/>
    /// </summary>
    [PredicateConfiguration(true)]
    public class FormRelationshipTargetStereotypeHierarchiesContainsAllIdsIn : PredicateBase<IElement>
    {
        /// <summary>
        /// Example to only return form relationships which targets are hierarchical super stereotypes of CommonObject but not hierarchical super stereotypes of C++Class/Cpp_Mail_Type/CrossMeasurementValsOfLevelIncludedGroup.
        /// 
        /// Get(@"/FormRelationship/All/[Capability('ReadFormRelationship')].FormRelationshipTargetStereotypeHierarchiesContainsAllIdsIn[CommonObject?C++Class%7CCpp_Mail_Type%7CCrossMeasurementValsOfLevelIncludedGroup]");
        /// 
        /// The predicate parameter should have a syntax like StereotypePath?Path1|Path2|Path3;StereotypePath?Path1|Path3;StereotypePath
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="element">Element instance</param>
        /// <param name="propertyName">Property name</param>
        /// <param name="predicateParameter">Predicate parameter</param>
        /// <returns>True if the predicate parameter is empty or no element below the hierarchical owner of the element matches the stereotype conditions</returns>
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string predicateParameter)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (string.IsNullOrEmpty(predicateParameter))
            {
                return true;
            }

            // A parameter made only of separators, such as ";;", gives an empty map; no AND clause
            // is then added and the count covers every element under the owner.
            var stereoTypeConditions = GetStereoTypeConditions(predicateParameter);
            var queryBuilder = new System.Text.StringBuilder();

            BuildQuery(queryBuilder, element);
            AppendStereoTypeConditions(queryBuilder, stereoTypeConditions);

            var query = session.GetNHibernateSession().CreateSQLQuery(queryBuilder.ToString());
            // The trailing % turns the LIKE into a prefix match on the owner id.
            query.SetString("hierarchicalOwnerId", element.HierarchicalOwnerId + "%");

            int index = 0;
            // This loop walks the same unmodified dictionary as AppendStereoTypeConditions, so
            // stereoType{n} and excludedIds{n} bind to the clause that was built with index n.
            foreach (var condition in stereoTypeConditions)
            {
                query.SetString("stereoType" + index, condition.Key + "%");
                // The id list is bound only for entries that have ids, matching the text branch
                // that references :excludedIds{n}; binding it for an empty entry would name a
                // parameter absent from the SQL.
                if (condition.Value.Count != 0)
                {
                    query.SetParameterList("excludedIds" + index, condition.Value.ToArray());
                }

                index++;
            }

            int result = query.UniqueResult<int>();
            return result == 0;
        }

        private static void BuildQuery(System.Text.StringBuilder queryBuilder, IElement element)
        {
            queryBuilder.AppendLine("SELECT Count(1) FROM [IElement] e");
            queryBuilder.AppendLine("INNER JOIN [IStereoType] s ON e.[StereoTypeID] = s.[IStereoTypeID]");
            queryBuilder.AppendLine("WHERE HierarchicalOwnerId like :hierarchicalOwnerId");
        }

        private static void AppendStereoTypeConditions(
            System.Text.StringBuilder queryBuilder,
            IDictionary<string, IList<string>> stereoTypeConditions)
        {
            if (stereoTypeConditions.Count == 0)
            {
                return;
            }

            queryBuilder.AppendLine("AND (");

            bool handleOr = true;
            int index = 0;
            foreach (var condition in stereoTypeConditions)
            {
                // Do not create OR before first condition
                if (!handleOr)
                {
                    queryBuilder.AppendLine("OR");
                }
                else
                {
                    handleOr = false;
                }

                if (condition.Value.Count == 0)
                {
                    // Example: "A?x|y;B" gives the clause with "A%" excluding x and y, then OR,
                    // then this clause with "B%".
                    queryBuilder.AppendLine(string.Format("(s.[HierarchicalSuperStereotypeId] LIKE :stereoType{0})", index));
                }
                else
                {
                    queryBuilder.AppendLine(string.Format("(s.[HierarchicalSuperStereotypeId] LIKE :stereoType{0} AND e.[IElementID] NOT IN (:excludedIds{0}))", index));
                }

                index++;
            }

            queryBuilder.AppendLine(");");
        }

        private static IDictionary<string, IList<string>> GetStereoTypeConditions(string predicateParameter)
        {
            // RemoveEmptyEntries drops empty segments, so ";A;;B" yields only "A" and "B".
            string[] stereoTypeConditions = Split(predicateParameter, ';');

            var stereoTypeConditionsDictionary = new Dictionary<string, IList<string>>();

            foreach (var condition in stereoTypeConditions)
            {
                string[] splitStereoTypeCondition = Split(condition, '?');

                // Duplicate stereotype paths keep only their first occurrence; later ones and
                // their id lists are ignored.
                if (splitStereoTypeCondition.Length != 0
                    && !string.IsNullOrWhiteSpace(splitStereoTypeCondition[0])
                    && !stereoTypeConditionsDictionary.ContainsKey(splitStereoTypeCondition[0]))
                {
                    IList<string> subTypePaths = new List<string>();
                    // Ids are read only when the condition splits into exactly two parts; a
                    // condition with more than one '?' keeps its path but gets no excluded ids.
                    if (splitStereoTypeCondition.Length == 2)
                    {
                        // Blank and whitespace-only ids are removed, so "A?x| |y" excludes only x
                        // and y.
                        subTypePaths = Split(splitStereoTypeCondition[1], '|').Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
                    }

                    stereoTypeConditionsDictionary.Add(splitStereoTypeCondition[0], subTypePaths);
                }
            }

            return stereoTypeConditionsDictionary;
        }

        private static string[] Split(string stringToSplit, char splitChar)
        {
            return stringToSplit.Split(new[] { splitChar }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
