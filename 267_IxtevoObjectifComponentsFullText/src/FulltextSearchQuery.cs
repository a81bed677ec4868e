/*
 * Turns a user's search expression and the request settings into the state the query executors
 * read. That state holds the full-text function names, the search string, the hierarchy
 * constraints and, for 'Search Within', the ids of a prior query. Init builds an instance in a
 * fixed order: run the context query, decide how its ids reach the SQL, resolve stereotype
 * hierarchies, then parse the expression. A freetext expression becomes a space-separated term
 * list. Otherwise the parse tree is rewritten recursively into a CONTAINS condition with AND, OR,
 * NOT and inflectional forms.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Antlr.Runtime;
    using Antlr.Runtime.Tree;
    using log4net;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchInterpreter;
    using Ixtevo.Objectif.Components.QueryComponent.QueryServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;
    using NHibernate.Classic;

    /// <summary>
    /// Class to collect query expressions for a fulltext search, parsed from search expression
    /// </summary>
    /// <remarks>
    /// <para>
    /// Prefix search term with <c>!!</c> if its exact terms do not contain typical inflection template
    /// and should be searched as it is. Note that contains query supports only '<c>*</c>' wild characters
    /// and therefore can only inflect search terms with all-stars or star-suffix/infix templates,
    /// like inflect all-star templates <c>(*)</c> to all form of used search term, e.g. for <c>addresses</c>
    /// cities, addresses, etc. are searched. But if the inflection template does not contain only stars, user should
    /// type !!xxyzz* in the search term box, to search only for search term in the form of it is specified, so
    /// addresses is searched (the !! will be striped off and the searches will be carried as provided).
    /// </para>
    /// <para>
    /// By default, infection search is included in all property searches which uses contains for fulltext search.
    /// It has no effect on searches which uses freetext.
    /// </para>
    /// </remarks>
    internal class FulltextSearchQuery
    {
        /// <summary>
        /// Up to this many prior-query ids are passed as SQL IN lists; above it,
        /// FilterWithQueryResults is set and filtering happens in memory instead.
        /// </summary>
        private const long MaxCountToExecuteWithInStatement = 5000;

        /// <summary>
        /// Each IN block holds at most this many ids, e.g. 2500 ids give blocks of 1000, 1000 and
        /// 500.
        /// </summary>
        private const int InStatementMaxItemsSize = 1000;

        /// <summary>
        /// A CONTAINS group stops adding children once the running term count reaches this value.
        /// </summary>
        private const int MaxTermsCount = 10;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(FulltextSearchQuery));
        
        /// <summary>
        /// Gets or sets a <see cref="bool"/> value indicating whether this search request is for 'Search Within'.
        /// </summary>
        /// <remarks>
        /// A 'Search Within' request returns a subset elements of query results whose
        /// search terms are matching.
        /// </remarks>
        public bool IsSearchWithQuery { get; set; }

        /// <summary>
        /// True only when a 'Search Within' query returned at least one id; ExecuteSearch returns
        /// nothing when it is false for such a request.
        /// </summary>
        public bool HasQueryResults { get; set; }
            
        /// <summary>
        /// Distinct ids of the prior query. The set is empty whenever IN blocks were built, because
        /// building them removes every id from the list.
        /// </summary>
        public HashSet<long> QueryResults { get; set; }
        /// <summary>
        /// Comma-separated id lists, set only when a 'Search Within' query returned at most
        /// MaxCountToExecuteWithInStatement ids; the list is empty for zero ids and null otherwise.
        /// </summary>
        public List<string> QueryInStatementBlocks { get; set; }
        /// <summary>
        /// When true, EntityQueryExecutor keeps only results whose id is in QueryResults.
        /// </summary>
        public bool FilterWithQueryResults { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="FulltextFunction"/> value of the fulltext search.
        /// </summary>
        public FulltextFunction SearchFunction { get; set; }

        /// <summary>
        /// Gets or sets a search query to use with fulltext search.
        /// </summary>
        public string SearchQuery { get; set; }

        /// <summary>
        /// Gets or sets search constraint for stereotype hierarchy identifier.
        /// </summary>
        public IList<string> StereoTypeHierarchyIds { get; set; }

        /// <summary>
        /// Gets or sets search constraint for element hierarchy identifier.
        /// </summary>
        public string ElementHierarchyId { get; set; }

        /// <summary>
        /// Gives the scalar predicate name for SearchFunction; any other enum value throws.
        /// </summary>
        public string SearchFunctionName
        {
            get
            {
                switch (SearchFunction)
                {
                    case FulltextFunction.FreeText:
                        return "FREETEXT";
                    case FulltextFunction.Contains:
                        return "CONTAINS";
                    default:
                        throw new Exception("Only 'CONTAINS' and 'FREETEXT' functions can be used.");
                }
            }
        }

        /// <summary>
        /// Gives the rowset function whose KEY column the executors join against; any other enum
        /// value throws.
        /// </summary>
        public string TableSearchFunctionName
        {
            get
            {
                switch (SearchFunction)
                {
                    case FulltextFunction.FreeText:
                        return "FREETEXTTABLE";
                    case FulltextFunction.Contains:
                        return "CONTAINSTABLE";
                    default:
                        throw new Exception("Only 'CONTAINSTABLE' and 'FREETEXTTABLE' functions can be used.");
                }
            }
        }

        /// <summary>
        /// Builds an instance whose steps must run in this order. The prior query is run first,
        /// then the stereotype hierarchies are resolved, then the expression is parsed. A failing
        /// context query or stereotype lookup therefore surfaces even when the expression is
        /// invalid.
        /// </summary>
        public static FulltextSearchQuery Init(ISession session, string elementHierarchyId, FullTextSearchRequestInfo searchRequest)
        {
            List<long> queryResults = null;
            List<string> queryInStatementBlocks = null;
            bool filterWithQueryResults = false;
            var hasQueryResults = false;
            if (searchRequest.IsSearchWithQuery)
            {
                queryResults = ExecuteQuery(session, searchRequest);
                if (queryResults != null)
                {
                    var count = queryResults.LongCount();
                    hasQueryResults = count > 0;
                    // Example: 4200 ids stay under the limit and become five IN blocks, four of
                    // 1000 and one of 200; 6000 ids set the flag and no blocks are built.
                    filterWithQueryResults = count > MaxCountToExecuteWithInStatement;
                    if (!filterWithQueryResults)
                    {
                        queryInStatementBlocks = new List<string>();
                        while (queryResults.Count > 0)
                        {
                            var take = Math.Min(InStatementMaxItemsSize, queryResults.Count);
                            queryInStatementBlocks.Add(string.Join(",", queryResults.GetRange(0, take)));
                            // Consumes the list from the front, so after the loop queryResults is
                            // empty and the HashSet built below holds no ids.
                            queryResults.RemoveRange(0, take);
                        }
                    }
                }
            }

            // A 'Search Within' request is always kept to the current element hierarchy, even when
            // cross-project search was requested.
            bool searchCrossProject = searchRequest.CrossProjectSearch && !searchRequest.IsSearchWithQuery;

            var instance = new FulltextSearchQuery
            {
                ElementHierarchyId = searchCrossProject ? null : elementHierarchyId,
                StereoTypeHierarchyIds = GetStereoTypeHierarchies(session, searchRequest.ContextStereoType, searchCrossProject),
                IsSearchWithQuery = searchRequest.IsSearchWithQuery,
                HasQueryResults = hasQueryResults,
                QueryResults = queryResults == null ? null : new HashSet<long>(queryResults.Distinct()),
                FilterWithQueryResults = filterWithQueryResults,
                QueryInStatementBlocks = queryInStatementBlocks,
            };

            var lexer = new SearchInterpreterLexer(new ANTLRStringStream(searchRequest.SearchExpression));
            var parser = new SearchInterpreterParser(new CommonTokenStream(lexer));
            // The tree root feeds both branches below; the parser's IsFreetext flag, read after
            // parsing, decides which one runs.
            var searchTerms = parser.parse().Tree as CommonTree;
            // Errors from either the lexer or the parser reject the whole expression with a
            // validation failure instead of searching with a partial tree.
            if (parser.NumberOfSyntaxErrors + lexer.NumberOfSyntaxErrors > 0)
            {
                Logger.ErrorFormat("Search query '{0}' could not be parsed", searchRequest.SearchExpression);
                throw new ValidationFailure("FulltextSearch_SearchTerm_NotValid");
            }

            instance.SearchFunction = parser.IsFreetext ? FulltextFunction.FreeText : FulltextFunction.Contains;
            if (parser.IsFreetext)
            {
                IList<string> contentTerms = new List<string>();
                CollectFreetextSearchTerms(searchTerms, contentTerms);
                // Example: terms abc and it's give the string 'abc it''s ' with quotes doubled and
                // a trailing space after each term.
                instance.SearchQuery = contentTerms.Aggregate(string.Empty, (aggr, termToken) => aggr + NormalizeTermString(termToken) + " ");
            }
            else
            {
                var searchTermsBuilder = new StringBuilder();
                // Starts with an empty builder and a term count of zero; the returned string is
                // the full CONTAINS condition.
                instance.SearchQuery = BuildContainsQueryTerms(searchTermsBuilder, searchTerms, 0);
            }
            return instance;
        }

        private static List<long> ExecuteQuery(ISession session,
                                               FullTextSearchRequestInfo searchRequest)
        {
            // 'Search Within' depends on the context query, so a request without one is rejected
            // before anything runs.
            if (searchRequest.ContextQueryInstance == null)
            {
                throw new Exception("Full-text search could not be executed because query is not set.");
            }

            try
            {
                // Only the id column is fetched, and the ids are copied into a list because Init
                // later splits and empties that list.
                return QueryGridService.ExecuteQueryWithIdColumnsOnly(session.GetRiaSession(), searchRequest.ContextQueryInstance).ToList();
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception, and the message names the
                // query that failed.
                throw new Exception(string.Format("Could not execute query '{0}' for full-text search.", searchRequest.ContextQueryInstance.Name), e);
            }
        }

        /// <summary>
        /// Returns the hierarchy ids the search is limited to. Outside cross-project search this is
        /// only the context stereotype's own id. In cross-project search it walks up the super
        /// stereotypes to the first one owned by neither an organization nor a project. It then
        /// collects every stereotype with the same name under that ancestor.
        /// </summary>
        private static IList<string> GetStereoTypeHierarchies(ISession nhibernateSession, IStereoType contextStereoType, bool crossProjectSearch)
        {
            IList<string> stereoTypeHieararchies = new List<string>();
            if (!crossProjectSearch)
            {
                stereoTypeHieararchies.Add(contextStereoType.HierarchicalSuperStereotypeId);
                return stereoTypeHieararchies;
            }
            
            // A stereotype with no organization or project owner is already shared, so its own
            // hierarchy id covers it.
            if (contextStereoType.ParentAsOrganization == null && contextStereoType.ParentAsProject == null)
            {
                // Project independent &  Organization/Project independent stereotypes
                stereoTypeHieararchies.Add(contextStereoType.HierarchicalSuperStereotypeId);
                return stereoTypeHieararchies;                
            }

            
            var actualParentType = contextStereoType.SuperStereotype;
            // Stops at the first ancestor with no organization or project owner; when none exists
            // the loop ends with actualParentType null.
            for (; actualParentType != null; actualParentType = actualParentType.SuperStereotype)
            {
                if (actualParentType.ParentAsOrganization == null && actualParentType.ParentAsProject == null)
                {
                    break;
                }
            }

            // Without a shared ancestor no similar stereotypes can be collected, so the context
            // stereotype alone is used.
            if (actualParentType == null)
            {
                // Project independent &  Organization/Project independent stereotypes
                stereoTypeHieararchies.Add(contextStereoType.HierarchicalSuperStereotypeId);
                return stereoTypeHieararchies;
            }

            // Search all similar stereotypes in diff. projects
            // Hierarchical super stereotype ids are in the form of '#ABCD0000_1234ABCD_1234ABCD_..'
            // The first bit is called p1 and child ids are named after their parents as  p1_p2, p1_p2_p3.
            var sqlHierarchicalSuperSterotypeIds =
            @"SELECT [HierarchicalSuperStereotypeId] FROM [IStereoType] 
                WHERE [HierarchicalSuperStereotypeId] LIKE :hierarchyPrefix AND [Name] = :stereoTypeName";

            // Both values are bound as parameters; the pattern is the ancestor's hierarchy id
            // followed by '_%', so rows named like the context stereotype under that id are
            // returned.
            var stereoTypeHierarchyIds = nhibernateSession.CreateSQLQuery(sqlHierarchicalSuperSterotypeIds)
                .SetString("hierarchyPrefix", actualParentType.HierarchicalSuperStereotypeId + "_%")
                .SetString("stereoTypeName", contextStereoType.Name)
                .List<string>();

            return stereoTypeHierarchyIds;
        }

        /// <summary>
        /// Collect all content terms from the root node.
        /// </summary>
        /// <param name="rootTermNode">
        /// The root term node to collect all sub search terms.
        /// </param>
        /// <param name="searchTermsCollection">
        /// Collected terms placeholder. 
        /// </param>
        /// <remarks>
        /// <para>
        /// Note that it is possible to collect terms from different condition context.
        /// </para>
        /// </remarks>
        public static void CollectFreetextSearchTerms(CommonTree rootTermNode, IList<string> searchTermsCollection)
        {
            // A TERM node is collected as a leaf without descending; other node types only pass
            // the walk on to their children, so the AND, OR and NOT structure is dropped.
            if (rootTermNode.Type == SearchInterpreterParser.TERM)
            {
                searchTermsCollection.Add(rootTermNode.Text);
                return;
            }

            if (rootTermNode.ChildCount == 0)
            {
                return;
            }

            foreach (var childTerm in rootTermNode.Children.OfType<CommonTree>())
            {
                CollectFreetextSearchTerms(childTerm, searchTermsCollection);
            }
        }

        /// <summary>
        /// Build query terms based on parsed search terms in the root node.
        /// </summary>
        /// <param name="containsBuilder">
        /// The string builder where resulting query terms will be placed.
        /// </param>
        /// <param name="rootTermNode">
        /// The root/parent node to be used to create a query.
        /// </param>
        /// <param name="collectedTermsCount">
        /// The collected terms count up until to the rootTermNode, to issue an error,
        /// if <see cref="MaxTermsCount"/> terms count is reached.
        /// </param>
        public static string BuildContainsQueryTerms(StringBuilder containsBuilder, CommonTree rootTermNode, int collectedTermsCount)
        {
            // Parsed conditions are always have root node of AND|OR|NOT, which
            // are exactly OR_GROUP|AND_GROUP|NOT terminals. If there is only
            // one child and if it is not a node for condition, just skip.
            var node = rootTermNode;
            // When the root is not a group, the first child that is a group or a term is used
            // instead, so a root wrapping a single term yields that term without parentheses.
            if (rootTermNode.Type != SearchInterpreterParser.OR_GROUP && rootTermNode.Type != SearchInterpreterParser.AND_GROUP)
            {
                node = rootTermNode.Children == null ? null : rootTermNode.Children.OfType<CommonTree>().FirstOrDefault(
                        n => n.Type == SearchInterpreterParser.OR_GROUP ||
                             n.Type == SearchInterpreterParser.AND_GROUP ||
                             n.Type == SearchInterpreterParser.EXACT_VALUE ||
                             n.Type == SearchInterpreterParser.TERM ||
                             n.Type == SearchInterpreterParser.INFECTION_TERM);
            }

            // At most one of the following branches matches node; each appends to containsBuilder,
            // and the returned string is the builder's whole content.
            if (node.Type == SearchInterpreterParser.OR_GROUP)
            {
                ProcessConditionGroup(containsBuilder, node, "OR", collectedTermsCount);
            }

            if (node.Type == SearchInterpreterParser.AND_GROUP)
            {
                ProcessConditionGroup(containsBuilder, node, "AND", collectedTermsCount);
            }

            if (node.Type == SearchInterpreterParser.EXACT_VALUE ||
                node.Type == SearchInterpreterParser.TERM ||
                node.Type == SearchInterpreterParser.INFECTION_TERM)
            {
                AppendSearchTerm(containsBuilder, node, false);
            }

            return containsBuilder.ToString();
        }

        /// <summary>
        /// Writes one group's children in parentheses joined by joinOperator and recurses into
        /// nested groups with their own operator. It returns the running term count so the limit
        /// spans the whole tree. Example: OR_GROUP(a, AND_GROUP(b, c)) gives '(a OR', a line break,
        /// '(b AND', a line break, ' c))'.
        /// </summary>
        private static int ProcessConditionGroup(StringBuilder containsBuilder, CommonTree conditionNode, string joinOperator, int collectedTermsCount)
        {
            // we have to check because of group conditions !
            containsBuilder.Append("(");
            bool first = true;
            var totalCount = collectedTermsCount;
            for (var index = 0; index < conditionNode.ChildCount; ++index)
            {
                var childNode = conditionNode.Children[index] as CommonTree;
                switch (childNode.Type)
                {
                    case SearchInterpreterParser.AND_GROUP:
                    case SearchInterpreterParser.OR_GROUP:
                        var opCondition = childNode.Type == SearchInterpreterParser.OR_GROUP;
                        if (!first)
                        {
                            containsBuilder.AppendLine(" " + joinOperator);
                        }
                        totalCount = ProcessConditionGroup(containsBuilder, childNode, opCondition ? "OR" : "AND", totalCount);
                        break;
                    case SearchInterpreterParser.TERM:
                    case SearchInterpreterParser.INFECTION_TERM:
                    case SearchInterpreterParser.EXACT_VALUE:
                        if (!first)
                        {
                            containsBuilder.AppendLine(" " + joinOperator);
                        }
                        AppendSearchTerm(containsBuilder, childNode, !first);
                        totalCount += 1;
                        break;
                    // NOT_GROUP is only a marker: the negated term is the next sibling, read and
                    // skipped here, and a later NOT is written on one line, e.g. ' AND NOT x'.
                    case SearchInterpreterParser.NOT_GROUP:
                        if (!first)
                        {
                            containsBuilder.Append(" " + joinOperator);
                        }
                        containsBuilder.Append(" NOT");
                        var notTerm = conditionNode.Children[index + 1] as CommonTree;
                        AppendSearchTerm(containsBuilder, notTerm, !first);
                        ++index; // we have already consumed the next node
                        totalCount += 1;
                        break;
                }

                // Once the count reaches the limit the remaining children of this group are left
                // out, and the closing parenthesis is still written.
                if (totalCount == MaxTermsCount)
                {
                    break;
                }

                // Every handled child makes later children of this group get the join operator in
                // front of them.
                first = false;
            }

            containsBuilder.Append(")");
            return totalCount;
        }

        /// <summary>
        /// An INFECTION_TERM becomes an OR of the literal pattern and its inflectional forms with
        /// every star removed, e.g. addr* gives ("addr*" OR FORMSOF(INFLECTIONAL, "addr")); other
        /// terms are written as their text with quotes doubled.
        /// </summary>
        private static void AppendSearchTerm(StringBuilder containsBuilder, CommonTree termNode, bool appendSpace)
        {
            var isWildcardTerm = termNode.Type == SearchInterpreterParser.INFECTION_TERM;

            var termString = NormalizeTermString(termNode.Text);
            if (appendSpace)
            {
                containsBuilder.Append(" ");
            }

            if (isWildcardTerm)
            {
                var excludedTermsString = termString.Replace("*", string.Empty);
                containsBuilder.Append(string.Format(@"(""{0}"" OR FORMSOF(INFLECTIONAL, ""{1}""))", termString, excludedTermsString));
            }
            else
            {
                containsBuilder.Append(termString);
            }
        }

        /// <summary>
        /// The executors place the search string inside a single-quoted SQL literal, so each quote
        /// is doubled, e.g. it's becomes it''s.
        /// </summary>
        private static string NormalizeTermString(string searchTerm)
        {
            return searchTerm.Replace("'", "''");
        }
    }
}
