/*
 * Finds the patterns that can be applied to an element and decides whether an element or a
 * stereotype may be owned by a given parent. GetAvailablePatterns builds an HQL string from a
 * pattern-location clause, an organization filter and kind/stereotype conditions, then runs it
 * through the NHibernate session. It then filters the rows in memory with the refinement and
 * extension checks from ApplyPatternUtils, gated by the caller's create and write rights. The
 * ownership checks first compare contexts, then use reflection on properties whose
 * SubsetsAttribute names "Owner" to find the allowed owner types, on the entity, on its domain
 * wrapper, or on a plain System.Type. Artifacts are judged instead by their available parent
 * artifact stereotypes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreExtensions
{
    public static class ElementExtension
    {
        /// <summary>
        /// Get available patterns for the given element
        /// </summary>
        /// <param name="contextElement">Element that should be patterned</param>
        /// <param name="session">Session</param>
        /// <returns>Collection of available patterns</returns>
        public static IEnumerable<Pattern> GetAvailablePatterns(this IElement contextElement, RiaSession session)
        {
            // The context is read after the null check below, so that check protects this call.
            if (contextElement == null)
            {
                return new List<Pattern>();
            }
            IElement context = contextElement.GetElementContext(session);

            // The id list is pasted into "IN (…)" clauses, so trailing whitespace and then
            // trailing commas are removed; for example "3,7,12, " becomes "3,7,12", giving IN
            // (3,7,12).
            string commandContextStereoType = contextElement.StereoType.HierarchicalSuperStereotypeId.TrimEnd().TrimEnd(',');
            // Relationship stereotypes use a query that only admits extension kinds; all other
            // elements use the query that admits both refinement and extension kinds.
            string query = contextElement.StereoType.IsArtifactRelationship()
                ? context.GetArtifactRelationshipPatternQuery(commandContextStereoType)
                : context.GetDefaultPatternQuery(commandContextStereoType);

            // Access rights are read once for the command element and then applied to every
            // pattern the query returns.
            EntityId entityId = EntityService.GetEntityId(session, contextElement);
            bool hasWriteRight = entityId.HasWriteAccessKind();
            bool hasCreateRight = entityId.HasCreateAccessKind();

            NHibernate.ISession nHibernateSession = session.GetNHibernateSession();
            IQuery patternQuery = nHibernateSession.CreateQuery(query);
            // Prefix match: every pattern whose hierarchical owner id starts with the context's
            // id, so patterns anywhere below the context are found.
            patternQuery.SetString("contextOwnerIdPattern", context.HierarchicalOwnerId + "%");
            // The query text only contains :subContextOwnerIdPattern when
            // GenerateOrganizationFilters ran, which happens under the same Organization test, so
            // the two must stay in step.
            if (context is Organization)
            {
                patternQuery.SetString("subContextOwnerIdPattern", context.HierarchicalOwnerId + "_%");
            }

            IList<Pattern> availablePatterns = patternQuery.List<Pattern>();

            return FilterAvailablePatterns(session, contextElement, availablePatterns, hasWriteRight, hasCreateRight);
        }

        /// <summary>
        /// Refinement is checked first and needs the create right; the continue keeps a pattern
        /// that also passes as an extension from being added twice. Extension needs the write
        /// right.
        /// </summary>
        private static IList<Pattern> FilterAvailablePatterns(RiaSession session, IElement commandContext, IList<Pattern> availablePatterns, bool hasWriteRight, bool hasCreateRight)
        {
            IList<Pattern> filteredPatternList = new List<Pattern>();
            foreach (Pattern pattern in availablePatterns)
            {
                if (hasCreateRight && commandContext.IsRefinementPatternForElement(session, pattern))
                {
                    filteredPatternList.Add(pattern);
                    continue;
                }

                if (hasWriteRight && commandContext.IsExtensionPatternForElement(session, pattern))
                {
                    filteredPatternList.Add(pattern);
                }
            }

            return filteredPatternList;
        }

        /// <summary>
        /// Selects patterns that are either a refinement kind whose context stereotype is in the
        /// command element's stereotype list, or an extension kind with exactly one child of such a
        /// stereotype flagged IsPatternContext. The "= 1" mirrors the in-memory one-context rule,
        /// although that rule also counts flagged relationships. Results are ordered by pattern
        /// name.
        /// </summary>
        private static string GetDefaultPatternQuery(this IElement context, string commandContextStereoType)
        {
            StringBuilder queryBuilder = new StringBuilder();

            context.GenerateSelectPatternStatements(queryBuilder);
            context.GenerateOrganizationFilters(queryBuilder);

            queryBuilder.AppendLine("AND (");
            queryBuilder.AppendLine(2, "(");
            queryBuilder.AppendLine(4, $"p.PatternKind IN ({(int)PatternKind.Refinement}, {(int)PatternKind.RefinementAndExtention}) AND");
            queryBuilder.AppendLine(4, $"p.ContextStereoType.Id IN ({commandContextStereoType})");
            queryBuilder.AppendLine(2, ") OR");
            queryBuilder.AppendLine(2, "(");
            queryBuilder.AppendLine(4, $"p.PatternKind IN ({(int)PatternKind.Extension}, {(int)PatternKind.RefinementAndExtention}) AND");
            queryBuilder.AppendLine(4, "(");
            queryBuilder.AppendLine(6, "SELECT COUNT(*)");
            queryBuilder.AppendLine(6, "FROM IElement c");
            queryBuilder.AppendLine(6, "JOIN c.AllProperties cp");
            queryBuilder.AppendLine(6, "JOIN cp.PropertyType cpt");
            queryBuilder.AppendLine(6, $"WHERE c.Owner.Id = p.Id AND c.StereoType.Id IN ({commandContextStereoType}) AND cpt.Name = '{ApplyPatternUtils.IsPatternContextPropertyName}' AND cp.ValueAsBool = 1");
            queryBuilder.AppendLine(4, ") = 1");
            queryBuilder.AppendLine(2, ")");
            queryBuilder.AppendLine(")");
            queryBuilder.AppendLine("ORDER BY p.Name");

            return queryBuilder.ToString();
        }

        /// <summary>
        /// Extension kinds only: the pattern must hold exactly one flagged relationship of a
        /// matching stereotype whose owner and server element both sit directly in the pattern.
        /// </summary>
        private static string GetArtifactRelationshipPatternQuery(this IElement context, string commandContextStereoType)
        {
            StringBuilder queryBuilder = new StringBuilder();

            context.GenerateSelectPatternStatements(queryBuilder);
            context.GenerateOrganizationFilters(queryBuilder);

            queryBuilder.AppendLine("AND (");
            queryBuilder.AppendLine(2, $"p.PatternKind IN ({(int)PatternKind.Extension}, {(int)PatternKind.RefinementAndExtention}) AND");
            queryBuilder.AppendLine(2, "(");
            queryBuilder.AppendLine(4, "SELECT COUNT(*)");
            queryBuilder.AppendLine(4, "FROM ArtifactRelationship ar");
            queryBuilder.AppendLine(4, "JOIN ar.Owner c");
            queryBuilder.AppendLine(4, "JOIN ar.ServerElement sv");
            queryBuilder.AppendLine(4, "JOIN ar.AllProperties cp");
            queryBuilder.AppendLine(4, "JOIN cp.PropertyType cpt");
            queryBuilder.AppendLine(4, "WHERE c.Owner.Id = p.Id");
            queryBuilder.AppendLine(4, $"  AND sv.Owner.Id = p.Id");
            queryBuilder.AppendLine(4, $"  AND ar.StereoType.Id IN ({commandContextStereoType})");
            // Only the template-context property is counted here; the remaining checks happen
            // later in memory.
            queryBuilder.AppendLine(4, $"  AND cpt.Name = '{ApplyPatternUtils.IsPatternContextPropertyName}'");
            queryBuilder.AppendLine(4, "  AND cp.ValueAsBool = 1");
            queryBuilder.AppendLine(2, ") = 1");
            queryBuilder.AppendLine(")");
            queryBuilder.AppendLine("ORDER BY p.Name");

            return queryBuilder.ToString();
        }

        /// <summary>
        /// Writes the FROM clause and the first WHERE condition. Every clause added after it starts
        /// with AND, so it must come first.
        /// </summary>
        private static void GenerateSelectPatternStatements(this IElement context, StringBuilder queryBuilder, string patternAlias = "p")
        {
            queryBuilder.AppendLine($"FROM Pattern AS {patternAlias}");
            queryBuilder.AppendLine($"WHERE {patternAlias}.HierarchicalOwnerId LIKE :contextOwnerIdPattern");
        }

        /// <summary>
        /// Only for an organization context: drops patterns that sit inside a project or
        /// organization nested below this organization. "_%" makes subCtx ids strictly longer than
        /// the organization's id, and "%_" requires the pattern id to be strictly longer than the
        /// sub-context id. With organization "A", project "AB" and pattern "ABC", the pattern is
        /// excluded, while a pattern "AD" stays if no sub-context id is a prefix of it.
        /// </summary>
        private static void GenerateOrganizationFilters(this IElement context, StringBuilder queryBuilder, string patternAlias = "p")
        {
            if (!(context is Organization _))
            {
                return;
            }

            queryBuilder.AppendLine("AND NOT EXISTS (");
            int tabIndentCount = 2;
            queryBuilder.AppendLine(tabIndentCount, $"SELECT 1 FROM IElement subCtx");
            queryBuilder.AppendLine(tabIndentCount, $"WHERE subCtx.EntityTypeName IN ('Project', 'Organization')");
            queryBuilder.AppendLine(tabIndentCount, "AND subCtx.HierarchicalOwnerId LIKE :subContextOwnerIdPattern");
            queryBuilder.AppendLine(tabIndentCount, $"AND {patternAlias}.HierarchicalOwnerId LIKE subCtx.HierarchicalOwnerId + '%_'");
            queryBuilder.AppendLine(")");
        }

        /// <summary>
        /// Both elements must resolve to the same context object, compared by reference because the
        /// operands are interfaces. The parent's type, or its wrapper's type, must then fit an
        /// owner type taken from the child. An artifact child must also have a parent whose
        /// stereotype derives from one of its allowed parent stereotypes; any other child passes
        /// once the type test succeeds.
        /// </summary>
        public static bool CanHaveEntityAsOwner(this IElement contextElement, RiaSession session, IElement possibleParentEntity)
        {
            IElement contextProjectOrOrganization = contextElement.GetElementContext();
            if (contextProjectOrOrganization != possibleParentEntity.GetElementContext())
            {
                return false;
            }

            IDomainEntityWrapper parentWrapperInstance = GetEntityWrapperOrNull(session, possibleParentEntity);
            if (!contextElement.GetPossibleOwnerTypes(session).Any(ownerType => ownerType.IsAssignableFrom(possibleParentEntity.GetType())
                                                                                || parentWrapperInstance != null && ownerType.IsAssignableFrom(parentWrapperInstance.GetType())))
            {
                return false;
            }

            var commandedAsArtifact = contextElement as Artifact;
            if (commandedAsArtifact != null)
            {
                // Starts false so an artifact with no allowed parent stereotypes is refused.
                bool isParentValid = false;
                foreach (IStereoType stereotype in commandedAsArtifact.StereoType.GetAvailableParentArtifactStereoTypes(session, contextProjectOrOrganization))
                {
                    if (possibleParentEntity.StereoType.IsStereotypeOrSubStereotypeOf(stereotype))
                    {
                        isParentValid = true;
                        break;
                    }
                }

                return isParentValid;
            }

            return true;
        }

        private static IEnumerable<System.Type> GetPossibleOwnerTypes(this IElement element, RiaSession session)
        {
            // Reflects over the wrapper's type when one exists, and over the element's own type
            // otherwise, keeping the types of the properties whose SubsetsAttribute names "Owner".
            return ((object)GetEntityWrapperOrNull(session, element) ?? element)
                   .GetType()
                   .GetProperties()
                   .Where(prop => System.Attribute.IsDefined(prop, typeof(SubsetsAttribute)) && SubsetsAttribute.GetFromType(prop).PropertyName == "Owner")
                   .Select(prop => prop.PropertyType)
                   // There may be duplicates from the interfaces that they all inherit from.
                   .Distinct();
        }

        /// <summary>
        /// Checked in this order: an existing wrapper is returned as is; domain elements,
        /// dependencies and diagram elements are mapped to wrappers by their SubtypeName; anything
        /// else, null included, gives null.
        /// </summary>
        public static IDomainEntityWrapper GetEntityWrapperOrNull(RiaSession session, object element)
        {
            switch (element)
            {
                case IDomainEntityWrapper wrapper:
                    return wrapper;

                case IDomainElement domainElement:
                    return EntityService.GetWrapperInstance(session, domainElement.SubtypeName, element);

                case IDomainDependency dependency:
                    return EntityService.GetWrapperInstance(session, dependency.SubtypeName, element);
                case IDiagramElement diagramElement:
                    return EntityService.GetWrapperInstance(session, diagramElement.SubtypeName, element);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Determine whether an entity with the given stereo type is a valid child that can be added to the given parent entity <paramref name="possibleParentEntity"/>.
        /// </summary>
        public static bool CanHaveEntityAsOwner(this IStereoType possibleChildStereoType, RiaSession session, IElement possibleParentEntity)
        {
            // Resolves the parent's context through the session and refuses on a null session,
            // parent or context before delegating.
            if (session == null)
            {
                return false;
            }
            if (possibleParentEntity == null)
            {
                return false;
            }

            IElement contextProjectOrOrganization = possibleParentEntity.GetElementContext(session);
            if (contextProjectOrOrganization == null)
            {
                return false;
            }

            return possibleChildStereoType.CanHaveEntityAsOwner(session, possibleParentEntity, contextProjectOrOrganization);
        }

        /// <summary>
        /// Works from the stereotype alone, before any child instance exists. A stereotype with no
        /// resolvable type is refused.
        /// </summary>
        public static bool CanHaveEntityAsOwner(this IStereoType possibleChildStereoType, RiaSession session, IElement possibleParentEntity, IElement contextProjectOrOrganization)
        {
            if (session == null)
            {
                return false;
            }
            if (possibleParentEntity == null)
            {
                return false;
            }
            if (possibleChildStereoType == null)
            {
                return false;
            }
            System.Type objectifType = possibleChildStereoType.GetObjectifTypeType();
            if (objectifType == null)
            {
                return false;
            }

            // Artifact children are judged only by stereotype: the parent's stereotype must be, or
            // derive from, one of the allowed parent stereotypes, and no owner-type check follows.
            if (typeof(Artifact).IsAssignableFrom(objectifType))
            {
                foreach (IStereoType stereotype in possibleChildStereoType.GetAvailableParentArtifactStereoTypes(session, contextProjectOrOrganization))
                {
                    if (possibleParentEntity.StereoType.IsStereotypeOrSubStereotypeOf(stereotype))
                    {
                        return true;
                    }
                }
                return false;
            }

            // The parent's wrapper type is preferred, so owner types declared on wrapper classes
            // can match.
            System.Type parentType = GetEntityWrapperOrNull(session, possibleParentEntity)?.GetType() ?? possibleParentEntity.GetType();

            foreach (var possibleOwnerType in objectifType.GetPossibleOwnerTypes())
            {
                if (possibleOwnerType.IsAssignableFrom(parentType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Static counterpart of the element overload. It reads properties of the type itself, adds
        /// no wrapper types, and does not remove duplicates. A null type gives an empty list, so
        /// CanHaveEntityAsOwner then returns false.
        /// </summary>
        private static IEnumerable<System.Type> GetPossibleOwnerTypes(this System.Type possibleChildType)
        {
            List<System.Type> possibleTypeList = new List<System.Type>();
            if (possibleChildType == null)
            {
                return possibleTypeList;
            }

            foreach (System.Reflection.PropertyInfo prop in possibleChildType.GetProperties())
            {
                var subsetsAttribute = prop.GetOwnerSubsetsAttribute();
                if (subsetsAttribute == null)
                {
                    continue;
                }

                // When the attribute names subtypes, only those wrapper types are used, and nothing
                // is added for a name that is not known.
                if (!string.IsNullOrEmpty(subsetsAttribute.SubTypeName))
                {
                    foreach (var subTypeName in subsetsAttribute.SubTypeNames)
                    {
                        if (EntityService.TryGetKnownEntityWrapperTypeByFullName(subTypeName, out System.Type knownType))
                        {
                            possibleTypeList.Add(knownType);
                        }
                    }

                    continue;
                }

                // Without subtype names the property's declared type is the allowed owner type.
                possibleTypeList.Add(prop.PropertyType);
            }

            return possibleTypeList;
        }

        private static SubsetsAttribute GetOwnerSubsetsAttribute(this System.Reflection.PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                return null;
            }

            // A missing attribute makes PropertyName null through ?., which is not "Owner", so
            // null is returned for that case as well.
            var subsetsAttribute = SubsetsAttribute.GetFromType(propertyInfo);
            if (subsetsAttribute?.PropertyName != "Owner")
            {
                return null;
            }

            return subsetsAttribute;
        }
        /// <summary>
        /// Retrieves the <see cref="SubsetsAttribute"/> from a propertyInfo instance, if present.
        /// </summary>
        /// <param name="propertyInfo">PropertyInfo instance</param>
        /// <param name="subsetsAttribute">Resulting SubsetsAttribute instance, or null when not found.</param>
        /// <returns>True when present, false if otherwise.</returns>
        public static bool TryGetSubsetsAttribute(this System.Reflection.PropertyInfo propertyInfo, out SubsetsAttribute subsetsAttribute)
        {
            // The out value is set before the null check so that it is assigned on every return
            // path, as C# requires.
            subsetsAttribute = null;
            if (propertyInfo == null)
            {
                return false;
            }

            subsetsAttribute = SubsetsAttribute.GetFromType(propertyInfo);
            return subsetsAttribute != null;
        }
        /// <summary>
        /// Retrieves the <see cref="SubsetsAttribute"/> from a methodInfo instance, if present.
        /// </summary>
        /// <param name="propertyInfo">MethodInfo instance</param>
        /// <param name="subsetsAttribute">Resulting SubsetsAttribute instance, or null when not found.</param>
        /// <returns>True when present, false if otherwise.</returns>
        public static bool TryGetSubsetsAttribute(this System.Reflection.MethodInfo propertyInfo, out SubsetsAttribute subsetsAttribute)
        {
            // Same contract as the PropertyInfo overload, applied to a method.
            subsetsAttribute = null;
            if (propertyInfo == null)
            {
                return false;
            }

            subsetsAttribute = SubsetsAttribute.GetFromType(propertyInfo);
            return subsetsAttribute != null;
        }
    }
}
