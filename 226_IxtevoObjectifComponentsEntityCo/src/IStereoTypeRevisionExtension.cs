/*
 * Reads stereotype revisions in two ways: some helpers walk the SuperStereotype chain in memory to
 * gather property types, text snippets or the bound CLR type, and others build NHibernate HQL
 * queries that pick, for each stereotype id, the newest revision at or before a given revision
 * point. The in-memory helpers build on GetContextPropertyTypes, which decides which property
 * types a project or organization context can see. Each RiaSession overload unwraps the NHibernate
 * session and forwards to its ISession twin. Query results get the caller's revision point written
 * into ContextRevisionPointId before they are returned. Most lookups swallow exceptions and report
 * failure as false, null or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions
{
    public static class IStereoTypeRevisionExtension
    {
        /// <summary>
        /// Get all PropertyTypes of this and all supertypes (using ContextProjectOrOrganization to check visibility).
        /// In the case of a property being hidden in a supertype AND a subtype, only the hidden version is returned.
        /// The function is used to create mappings to the property types.
        /// </summary>
        public static IDictionary<string, IPropertyTypeRevision> GetAllPropertyTypes(
            this IStereoTypeRevision stereoType, IElementRevision contextProjectOrOrganization)
        {
            var mappings = new Dictionary<string, IPropertyTypeRevision>();
            // Walks from the given stereotype up through SuperStereotype until null, collecting
            // only the property types visible in the given context at each level.
            for (var runstereo = stereoType; runstereo != null; runstereo = runstereo.SuperStereotype)
                foreach (var propertyType in runstereo.GetContextPropertyTypes(contextProjectOrOrganization))
                {
                    // An entry is only added when its name is not yet present, so the most derived
                    // definition wins. Example: if a subtype and its supertype both expose a
                    // visible property type named Status, the subtype's instance is stored and the
                    // supertype's is skipped.
                    if (!mappings.ContainsKey(propertyType.Name))
                        mappings[propertyType.Name] = propertyType;
                }

            return mappings;
        }

        public static Type GetObjectifTypeType(this IStereoTypeRevision stereoType)
        {
            // A null stereotype ends the recursion, so a chain with no ObjectiFType anywhere
            // yields null.
            if (stereoType == null) return null;
            // An empty ObjectiFType defers to the supertype, so the first non-empty value found
            // while walking up decides the type.
            if (string.IsNullOrEmpty(stereoType.ObjectiFType)) return GetObjectifTypeType(stereoType.SuperStereotype);

            Type type;
            // The name is resolved only among types EntityService knows as entities or entity
            // wrappers; an unknown name returns null and does not fall back to the supertype.
            if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(stereoType.ObjectiFType, out type))
                return type;
            return null;
        }

        // ReSharper disable once InconsistentNaming
        public static IPropertyTypeRevision GetPropertyTypeByName(this IStereoTypeRevision stereoType, string propertyTypeName,
            IElementRevision contextProjectOrOrganization)
        {
            // A null or empty name throws ArgumentException before any lookup.
            if (string.IsNullOrEmpty(propertyTypeName))
                throw new ArgumentException("propertyTypeName must not be null or empty.");

            // This level's visible property types are searched first by exact, case-sensitive
            // name, and the first match wins.
            var result =
                GetContextPropertyTypes(stereoType, contextProjectOrOrganization).FirstOrDefault(
                    propType => propType.Name == propertyTypeName
                );
            // The search recurses into the supertype only when nothing matched here, so a
            // subtype's definition hides an equally named one above it; null comes back once the
            // top of the chain is passed without a match.
            if (result == null && stereoType.SuperStereotype != null)
                result = GetPropertyTypeByName(stereoType.SuperStereotype, propertyTypeName, contextProjectOrOrganization);
            return result;
        }

        public static List<IPropertyTypeRevision> CollectInheritedPropertyTypes(this IStereoTypeRevision stereoType,
            IEnumerable<IPropertyTypeRevision> alreadyKnownPropertyTypes,
            IElementRevision context)
        {
            // Copies the known items so the caller's sequence is not modified; a null argument
            // makes the List constructor throw ArgumentNullException.
            var currentPropertyTypes = new List<IPropertyTypeRevision>(alreadyKnownPropertyTypes);

            if (stereoType != null)
            {
                // Adds this level's visible property types that are not already present; Contains
                // compares with Equals, not by Name as GetAllPropertyTypes does.
                foreach (var stereoTypeProperty in stereoType.GetContextPropertyTypes(context))
                    if (!currentPropertyTypes.Contains(stereoTypeProperty))
                        currentPropertyTypes.Add(stereoTypeProperty);
                // Recurses one level up; at the root SuperStereotype is null, which the null check
                // above turns into the end case. The result keeps the known items first, then this
                // level, then the ancestors.
                currentPropertyTypes = stereoType.SuperStereotype.CollectInheritedPropertyTypes(currentPropertyTypes, context);
            }

            // RETURN
            return FilterPropertyTypes(currentPropertyTypes).ToList();
        }

        /// <summary>
        /// Keeps every item except enum property types whose Values list is empty, and evaluation
        /// is deferred until enumeration; null input gives null. CollectInheritedPropertyTypes
        /// applies it at every recursion level, so an empty enum type is removed whichever level
        /// added it.
        /// </summary>
        private static IEnumerable<IPropertyTypeRevision> FilterPropertyTypes(IEnumerable<IPropertyTypeRevision> propertyTypes)
        {
            if (propertyTypes == null)
                return null;

            return
                propertyTypes.Where(cur => !(cur is IEnumPropertyTypeRevision) || ((IEnumPropertyTypeRevision) cur).Values.Count > 0);
        }


        /// <summary>
        /// A stereotype counts as global when it belongs to neither an organization nor a project;
        /// GetContextPropertyTypes and GetContextTextSnippets branch on this.
        /// </summary>
        public static bool IsGlobal(this IStereoTypeRevision contextStereoType)
        {
            return contextStereoType.ParentAsOrganization == null && contextStereoType.ParentAsProject == null;
        }

        public static IEnumerable<IPropertyTypeRevision> GetContextPropertyTypes(this IStereoTypeRevision contextStereoType,
            IElementRevision contextElement)
        {
            IList<IPropertyTypeRevision> result;
            // Only global stereotypes are filtered; a project- or organization-owned stereotype
            // returns its PropertyTypes list as is and ignores contextElement.
            if (contextStereoType.IsGlobal())
            {
                // A property type with no context project or organization is kept. One tied to a
                // context is kept only if that context is the given element, compared with ==.
                // Example: a property type whose ContextProject is P is returned for
                // contextElement P and left out for any other element.
                result =
                    contextStereoType.PropertyTypes.Where(pt =>
                    {
                        // Global PropertyTypes are always visibie.
                        if (pt.ContextOrganization != null || pt.ContextProject != null)
                            return pt.ContextProject == contextElement || pt.ContextOrganization == contextElement;

                        return true;
                    }).ToList();
            }
            else
                result = contextStereoType.PropertyTypes;

            // RETURN
            return result;
        }

        public static IList<IStereoTypeRevision> GetArtifactRelationshipsAsSource(this IStereoTypeRevision contextStereoType,
            RiaSession session,
            IElementRevision elementContext)
        {
            // Unwraps the NHibernate session from the RiaSession and delegates to the ISession
            // overload.
            return GetArtifactRelationshipsAsSource(contextStereoType, session.GetNHibernateSession(), elementContext);
        }

        public static IList<IStereoTypeRevision> GetArtifactRelationshipsAsSource(this IStereoTypeRevision contextStereoType,
            ISession session,
            IElementRevision elementContext)
        {
            // Source direction: the shared query compares the candidates' RshipSourceStereoType
            // with the id list.
            return contextStereoType.GetArtifactRelationships(session, false, elementContext);
        }

        public static IList<IStereoTypeRevision> GetArtifactRelationshipsAsTarget(this IStereoTypeRevision contextStereoType,
            RiaSession session,
            IElementRevision elementContext)
        {
            return GetArtifactRelationshipsAsTarget(contextStereoType, session.GetNHibernateSession(), elementContext);
        }

        public static IList<IStereoTypeRevision> GetArtifactRelationshipsAsTarget(this IStereoTypeRevision contextStereoType,
            ISession session,
            IElementRevision elementContext)
        {
            // Target direction: the shared query compares the candidates' RshipTargetStereotype
            // with the id list.
            return contextStereoType.GetArtifactRelationships(session, true, elementContext);
        }


        /// <summary>
        /// Builds one HQL query that returns, for each stereotype id, its newest revision at or
        /// before the context stereotype's revision point. A row qualifies only if its source or
        /// target field is among the ids in HierarchicalSuperStereotypeId and it is global or owned
        /// by elementContext; deleted rows are dropped afterwards.
        /// </summary>
        private static IList<IStereoTypeRevision> GetArtifactRelationships(this IStereoTypeRevision contextStereoType,
                                                                           ISession session,
                                                                           bool isQueryForTarget,
                                                                           IElementRevision elementContext)
        {
            // The flag only chooses which property of the candidate revisions is compared with the
            // id list; both strings are used as mapped property names.
            var fromString = isQueryForTarget ? "RshipTargetStereotype" : "RshipSourceStereoType";

            var queryString = new System.Text.StringBuilder();
            queryString.AppendLine("FROM IStereoTypeRevision AS rev");
            queryString.AppendLine("WHERE rev.IStereoTypeRevisionPointId IN (");
            queryString.AppendLine("SELECT MAX(sub.IStereoTypeRevisionPointId)");
            queryString.AppendLine("FROM IStereoTypeRevision AS sub");
            // HierarchicalSuperStereotypeId is placed into the IN list as text after trimming
            // trailing whitespace and then trailing commas, e.g. "4,9,15, " becomes "4,9,15".
            queryString.AppendLine(
                string.Format("WHERE sub.{0} IN ({1}) AND",
                              fromString,
                              contextStereoType.HierarchicalSuperStereotypeId.TrimEnd().TrimEnd(',')
                              ));
            // Revisions newer than the context point are left out, and MAX then picks the latest
            // remaining one per IStereoTypeId.
            queryString.AppendLine(
                string.Format("sub.IStereoTypeRevisionPointId <= {0} AND", contextStereoType.ContextRevisionPointId));
            queryString.AppendLine(
                string.Format(
                              "((sub.ParentAsOrganization IS NULL AND sub.ParentAsProject IS NULL) OR"));
            // Candidates must be global or owned by elementContext, whose IElementId is formatted
            // straight into the query text.
            queryString.AppendLine(
                string.Format("(sub.ParentAsOrganization = {0} OR sub.ParentAsProject = {0})) AND",
                              elementContext.IElementId));
            queryString.AppendLine("sub.IStereoTypeId = rev.IStereoTypeId");
            queryString.AppendLine("GROUP BY sub.IStereoTypeId)");
            // The correlated count requires that no revision of the same stereotype lies after rev
            // and at or before the context point, so rev is the newest in that window.
            queryString.AppendLine("AND (");
            queryString.AppendLine("SELECT COUNT(*)");
            queryString.AppendLine("FROM IStereoTypeRevision AS futureRev");
            queryString.AppendLine("WHERE futureRev.IStereoTypeRevisionPointId > rev.IStereoTypeRevisionPointId AND");
            queryString.AppendLine(
                string.Format("futureRev.IStereoTypeRevisionPointId <= {0} AND", contextStereoType.ContextRevisionPointId));
            queryString.AppendLine("futureRev.IStereoTypeId = rev.IStereoTypeId) = 0");

            var queryStr = queryString.ToString();

            var query = session.CreateQuery(queryStr);
            IList<IStereoTypeRevision> list = new List<IStereoTypeRevision>();
            // Deleted revisions are dropped in memory after the query, so a stereotype whose
            // newest revision is a delete disappears instead of falling back to an older revision.
            foreach (var result in query.List<IStereoTypeRevision>().Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                // Stamps the caller's revision point onto each result; this is the field these
                // methods read when they build follow-up queries from a revision.
                result.ContextRevisionPointId = contextStereoType.ContextRevisionPointId;
                list.Add(result);
            }
            return list;
        }

        public static bool TryGetGlobalStereoTypeByFullTypeName(RiaSession session, string fullTypeName,
                                                                long contextRevisionPoint, out IStereoTypeRevision stereoTypeRevision)
        {
            // Unwraps the NHibernate session and forwards.
            return TryGetGlobalStereoTypeByFullTypeName(session.GetNHibernateSession(), fullTypeName, contextRevisionPoint, out stereoTypeRevision);
        }

        /// <summary>
        /// Finds the newest revision, at or before contextRevisionPoint, of a stereotype bound to
        /// the given full type name; both values are bound as named parameters.
        /// </summary>
        public static bool TryGetGlobalStereoTypeByFullTypeName(ISession session, string fullTypeName, long contextRevisionPoint,
            out IStereoTypeRevision stereoTypeRevision)
        {
            stereoTypeRevision = null;

            try
            {
                var queryString = "from IStereoTypeRevision as rev " + Environment.NewLine;
                queryString = queryString + "where rev.ObjectiFType = :keyAttribute and" + Environment.NewLine;
                queryString = queryString + "      rev.IStereoTypeRevisionPointId in (" + Environment.NewLine;
                queryString = queryString + "   select MAX(sub.IStereoTypeRevisionPointId)" + Environment.NewLine;
                queryString = queryString + "   from IStereoTypeRevision as sub" + Environment.NewLine;
                // Grouping by IStereoTypeId means each stereotype that shares this ObjectiFType
                // contributes its own latest revision within the window.
                queryString = queryString + "   where sub.IStereoTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
                queryString = queryString + "         sub.ObjectiFType = rev.ObjectiFType" + Environment.NewLine;
                queryString += "   group by sub.IStereoTypeId)";

                var results = session.CreateQuery(queryString).SetParameter("keyAttribute", fullTypeName)
                                     .SetParameter("revisionAttribute", contextRevisionPoint)
                                     .List<IStereoTypeRevision>();

                if (results.Count == 0) return false;

                // When several rows match, only the first returned row is used.
                var result = results[0];
                // A deleted latest revision counts as not found; older revisions are not
                // consulted.
                if (result.RevisionKind == global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete) return false;
                result.ContextRevisionPointId = contextRevisionPoint;
                stereoTypeRevision = result;
                return true;
            }
            catch (Exception)
            {
                // Any exception, including a failed query, is reported as false with
                // stereoTypeRevision left null.
                return false;
            }
        }

        public static IStereoTypeRevision GetContextOrGlobalStereoType(RiaSession session, string contextStereoTypeName,
                                                                       long contextRevisionPoint,
                                                                       IElementRevision contextProjectOrOrganizationRevision)
        {
            IStereoTypeRevision result;
            // Throwing wrapper around TryGetContextOrGlobalStereoType: a miss raises a plain
            // Exception that names the stereotype.
            if (!TryGetContextOrGlobalStereoType(session, contextStereoTypeName, contextRevisionPoint,
                                                 contextProjectOrOrganizationRevision, out result))
                throw new Exception(string.Format("StereoType {0} does not exist.", contextStereoTypeName));

            return result;
        }

        public static bool TryGetContextOrGlobalStereoType(RiaSession session, string stereoTypeName,
                                                           long contextRevisionPoint,
                                                           IElementRevision contextProjectOrOrganizationRevision,
                                                           out IStereoTypeRevision contextOrGlobalStereoTypeRevision)
        {
            contextOrGlobalStereoTypeRevision = null;

            try
            {
                // Dispatches on the runtime type of the context. Projects and organizations run
                // their own name lookup, and anything else, including null, goes to the global
                // lookup. The bool results of these calls are ignored; success is judged by
                // whether the out value is non-null.
                if (contextProjectOrOrganizationRevision is ProjectRevision)
                    (contextProjectOrOrganizationRevision as ProjectRevision).TryGetStereoTypeByName(session, stereoTypeName,
                                                                                                     contextRevisionPoint,
                                                                                                     out
                                                                                                         contextOrGlobalStereoTypeRevision);
                else if (contextProjectOrOrganizationRevision is OrganizationRevision)
                    (contextProjectOrOrganizationRevision as OrganizationRevision).TryGetStereoTypeByName(session, stereoTypeName,
                                                                                                          contextRevisionPoint,
                                                                                                          out
                                                                                                              contextOrGlobalStereoTypeRevision);
                else
                    TryGetGlobalStereoTypeByName(session.GetNHibernateSession(), stereoTypeName,
                                                 contextRevisionPoint,
                                                 out contextOrGlobalStereoTypeRevision);
            }
            catch (Exception)
            {
                // An exception from any branch is reported as false.
                return false;
            }

            return (contextOrGlobalStereoTypeRevision != null);
        }

        /// <summary>
        /// Matches by Name and requires ContextKind Global in both the outer query and the
        /// subquery, so project- or organization-scoped stereotypes with the same name are never
        /// returned.
        /// </summary>
        public static bool TryGetGlobalStereoTypeByName(ISession session, string stereoTypeName, long contextRevisionPoint,
                                                        out IStereoTypeRevision stereoTypeRevision)
        {
            stereoTypeRevision = null;

            try
            {
                var queryString = "from IStereoTypeRevision as rev " + Environment.NewLine;
                queryString = queryString + "where rev.Name = :nameAttribute and" + Environment.NewLine;
                queryString = queryString + "      rev.ContextKind = :contextKindAttribute and" + Environment.NewLine;
                queryString = queryString + "      rev.IStereoTypeRevisionPointId in (" + Environment.NewLine;
                queryString = queryString + "   select MAX(sub.IStereoTypeRevisionPointId)" + Environment.NewLine;
                queryString = queryString + "   from IStereoTypeRevision as sub" + Environment.NewLine;
                queryString = queryString + "   where sub.IStereoTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
                queryString = queryString + "         sub.ContextKind = rev.ContextKind and" + Environment.NewLine;
                queryString = queryString + "         sub.Name = rev.Name" + Environment.NewLine;
                queryString += "   group by sub.IStereoTypeId)";

                var results = session.CreateQuery(queryString).SetParameter("nameAttribute", stereoTypeName)
                                     .SetParameter("contextKindAttribute", StereoTypeContextKind.Global)
                                     .SetParameter("revisionAttribute", contextRevisionPoint)
                                     .List<IStereoTypeRevision>();

                if (results.Count == 0) return false;

                var result = results[0];
                // As in the type-name lookup, a deleted latest revision means not found.
                if (result.RevisionKind == global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete) return false;
                result.ContextRevisionPointId = contextRevisionPoint;
                stereoTypeRevision = result;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static IList<IStereoTypeRevision> GetStereoTypeWithAllSubStereoTypes(this IStereoTypeRevision stereoTypeRevision,
                                                                                RiaSession session,
                                                                                IElementRevision elementContextRevision,
                                                                                long revisionPointId)
        {
            var nSession = session.GetNHibernateSession();
            // Unwraps the NHibernate session and forwards.
            return GetStereoTypeWithAllSubStereoTypes(stereoTypeRevision, nSession, elementContextRevision, revisionPointId);
        }
        
        public static IList<IStereoTypeRevision> GetStereoTypeWithAllSubStereoTypes(this IStereoTypeRevision stereoTypeRevision,
                                                                                ISession session,
                                                                                IElementRevision elementContextRevision,
                                                                                long revisionPointId)
        {
            // Errors are swallowed by the empty catch below, so a failing query yields an empty
            // list.
            IList<IStereoTypeRevision> resultList = new List<IStereoTypeRevision>();
            try
            {
                var isProjectOrOrg = false;
                var contextString = string.Empty;
                // A project or organization context also admits revisions owned by that element;
                // any other context admits only the ContextKind condition.
                if (elementContextRevision is ProjectRevision)
                {
                    isProjectOrOrg = true;
                    contextString = "sub.ParentAsProject = :keyProjectOrOrgId";
                }
                else if (elementContextRevision is OrganizationRevision)
                {
                    isProjectOrOrg = true;
                    contextString = "sub.ParentAsOrganization = :keyProjectOrOrgId";
                }

                var queryString = "FROM IStereoTypeRevision AS rev " + Environment.NewLine;
                // Prefix match: the parameter is this revision's HierarchicalSuperStereotypeId
                // plus "%". The stereotype itself and every revision whose hierarchical id starts
                // with that text match, e.g. "4,9," matches "4,9," and "4,9,15,".
                queryString += string.Format("WHERE rev.HierarchicalSuperStereotypeId LIKE :keyHierarchicalId AND {0}",
                                  Environment.NewLine);

                queryString = queryString + "      rev.IStereoTypeRevisionPointId IN (" + Environment.NewLine;
                queryString = queryString + "     SELECT MAX(sub.IStereoTypeRevisionPointId)" + Environment.NewLine;
                queryString = queryString + "     FROM IStereoTypeRevision AS sub" + Environment.NewLine;
                queryString = queryString + "     WHERE sub.IStereoTypeRevisionPointId <= :keyRevisionPointId AND" + Environment.NewLine;
                // ContextKind is compared with Global as an ordered value, so Global and any kind
                // ordered below it qualify.
                queryString += "           (sub.ContextKind <= :keyGlobalKey";

                // The parenthesis opened above is closed in both branches, and for a project or
                // organization the owner test is ORed in first.
                queryString += isProjectOrOrg
                                  ? string.Format(" OR {0}) AND{1}", contextString, Environment.NewLine)
                                  : ") AND" + Environment.NewLine;

                queryString += "           sub.IStereoTypeId = rev.IStereoTypeId";
                queryString = queryString + "     GROUP BY sub.IStereoTypeId)" + Environment.NewLine;
                // The same newest-in-window check as in GetArtifactRelationships: no revision of
                // the same stereotype may lie after rev and at or before the revision point.
                queryString = queryString + "   AND (" + Environment.NewLine;
                queryString = queryString + "     SELECT COUNT(*)" + Environment.NewLine;
                queryString = queryString + "     FROM IStereoTypeRevision AS futureRev" + Environment.NewLine;
                queryString = queryString + "     WHERE futureRev.IStereoTypeRevisionPointId > rev.IStereoTypeRevisionPointId AND" + Environment.NewLine;
                queryString += "           futureRev.IStereoTypeRevisionPointId <= :keyRevisionPointId AND";

                queryString += "           futureRev.IStereoTypeId = rev.IStereoTypeId";
                queryString += ") = 0 AND" + Environment.NewLine;
                // Unlike the other queries here, this one excludes rows by RevisionKind inside the
                // HQL instead of after loading.
                queryString += "rev.RevisionKind <> -1";

                var query = session.CreateQuery(queryString)
                                   .SetParameter("keyHierarchicalId", stereoTypeRevision.HierarchicalSuperStereotypeId + "%")
                                   .SetParameter("keyGlobalKey", StereoTypeContextKind.Global)
                                   .SetParameter("keyRevisionPointId", revisionPointId);

                // The owner parameter appears only in the project or organization text, so it is
                // bound only then; binding it otherwise would name a parameter the query does not
                // contain.
                if (isProjectOrOrg)
                    query.SetParameter("keyProjectOrOrgId", elementContextRevision.IElementId);

                foreach (var result in query.List<IStereoTypeRevision>())
                {
                    // Stamps the requested revision point onto each result, as the other query
                    // methods do.
                    result.ContextRevisionPointId = revisionPointId;
                    resultList.Add(result);
                }
            }
            catch (Exception)
            {
            }
            return resultList;
        }

        public static bool TryGetGlobalStereoTypeByType(RiaSession session, Type type, long contextRevisionPoint,
                                                        out IStereoTypeRevision stereoTypeRevision)
        {
            return TryGetGlobalStereoTypeByType(session.GetNHibernateSession(), type, contextRevisionPoint, out stereoTypeRevision);
        }

        public static bool TryGetGlobalStereoTypeByType(ISession session, Type type, long contextRevisionPoint,
            out IStereoTypeRevision stereoTypeRevision)
        {
            // Looks up by the type's FullName, so a match needs ObjectiFType to hold the
            // namespace-qualified name.
            return TryGetGlobalStereoTypeByFullTypeName(session, type.FullName, contextRevisionPoint, out stereoTypeRevision);
        }

        /// <summary>
        /// Maps a revision to its non-revisioned IStereoType entity by Uuid. Null inputs, a null
        /// NHibernate session, zero or several matches and any exception all give null.
        /// </summary>
        public static Entities.IStereoType GetStereoType(this IStereoTypeRevision stereoTypeRevisionRevision, RiaSession session)
        {
            if ((stereoTypeRevisionRevision == null) ||
                (session == null))
                return null;

            var nHsession = session.GetNHibernateSession();
            if (nHsession == null) return null;
            try
            {
                var stereoType = nHsession.CreateCriteria<Entities.IStereoType>()
                                      .Add(Restrictions.Eq("Uuid", stereoTypeRevisionRevision.Uuid)).List<Entities.IStereoType>();
                if (stereoType.Count == 1)
                    return stereoType.First();
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Get the TextSnippets of this stereotype (using contextElement to check visibility).
        /// </summary>
        public static IEnumerable<TextSnippetRevision> GetContextTextSnippets(this IStereoTypeRevision contextStereoType,
            IElementRevision contextElement)
        {
            IList<TextSnippetRevision> result;
            // For a global stereotype only snippets whose context project or organization is the
            // given element are returned; unlike GetContextPropertyTypes, no branch here keeps
            // snippets that have no context. Other stereotypes return all their snippets.
            if (contextStereoType.IsGlobal())
            {
                result =
                    contextStereoType.TextSnippets.Where(ts => ts.ContextProject == contextElement || ts.ContextOrganization == contextElement).ToList();
            }
            else
                result = contextStereoType.TextSnippets;
            return result;
        }

        public static bool IsArtifactRelationship(this IStereoTypeRevision contextStereoType)
        {
            // Compares against the simple class name of ArtifactRelationship, so a stereotype
            // matches when it or any stereotype up its SuperStereotype chain has exactly that
            // Name.
            var artifactRelationshipName = typeof (Entities.ArtifactRelationship).Name;
            if (contextStereoType == null)
                return false;

            for (var runstereo = contextStereoType; runstereo != null; runstereo = runstereo.SuperStereotype)
            {
                if (runstereo.Name == artifactRelationshipName)
                    return true;
            }

            return false;
        }
    }
}
