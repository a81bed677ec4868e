/*
 * Shared visibility check for query predicates, which matches a query's context entity type and
 * stereotype against a parameter string. Alternatives are separated by ';', and each alternative
 * is a full type name optionally followed by '|' and a stereotype name. Both public entry points
 * resolve the query's owning context and then run the same parsing. Stereotype names are resolved
 * per owning Project or Organization and cached in session data.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    internal static class QueryPredicateValidator
    {
        /// <summary>
        /// Session key for a dictionary from "{contextId}_{stereoTypeName}" to the resolved
        /// stereotype, or to null if the name was not found.
        /// </summary>
        private const string StereoTypeCacheSessionKey = "QueryPredicateValidatorCache";
        /// <summary>
        /// Separates alternative conditions; satisfying any one of them is enough.
        /// </summary>
        private static readonly char[] TypeConditionsSplitChars = { ';' };
        /// <summary>
        /// Separates the full type name from an optional stereotype name.
        /// </summary>
        private static readonly char[] TypeConditionSplitChars = { '|' };


        /// <summary>
        /// Uses the query's EntityOrWrapperTypeFullName and ContextStereoType; a null query or an
        /// unresolved owner gives false.
        /// </summary>
        internal static bool MeetsHierarchicalQueryTypeAndStereoTypeConditions(RiaSession session, HierarchicalQuery hierarchicalQuery, string queryCondition)
        {
            if (hierarchicalQuery == null)
            {
                return false;
            }

            // Owning project or organization, used later to resolve stereotype names.
            var owner = session.GetContext(hierarchicalQuery);
            if (owner == null)
            {
                return false;
            }

            return MeetsQueryTypeAndStereoTypeConditions(session, owner, hierarchicalQuery.EntityOrWrapperTypeFullName,
                hierarchicalQuery.ContextStereoType, queryCondition);
        }

        /// <summary>
        /// Same flow for a query instance, taking the type name and stereotype from its QueryType;
        /// a null instance or a null type gives false.
        /// </summary>
        internal static bool MeetsQueryInstanceTypeAndStereoTypeConditions(RiaSession session, QueryInstance? queryInstance, string queryCondition)
        {
            var queryType = queryInstance?.QueryType;

            if (queryType == null)
            {
                return false;
            }

            // Non-null here, because a null instance already returned false through queryType.
            var queryOwner = session.GetContext(queryInstance!);
            if (queryOwner == null)
            {
                return false;
            }

            return MeetsQueryTypeAndStereoTypeConditions(session, queryOwner, queryType.ContextElementFullName,
                queryType.ContextStereoType, queryCondition);
        }

        /// <summary>
        /// Tries each ';'-separated condition in order and stops at the first match. Example: with
        /// "N.Artifact|S;N.Project" and type "N.Project", the first condition fails on type and the
        /// second passes on type alone.
        /// </summary>
        internal static bool MeetsQueryTypeAndStereoTypeConditions(RiaSession session,
            IElement contextProjectOrOrganization, string contextEntityOrWrapperTypeFullName,
            IStereoType? contextStereoType, string queryCondition)
        {
            // Determines whether a Query is visible or not
            if (string.IsNullOrEmpty(queryCondition))
            {
                return false;
            }

            // RemoveEmptyEntries drops the empty pieces from input such as "A;;B" or a trailing
            // ';', so ";" alone yields zero conditions and false.
            var typeConditions = queryCondition.Split(TypeConditionsSplitChars, StringSplitOptions.RemoveEmptyEntries);

            if (typeConditions.Length == 0)
            {
                return false;
            }

            foreach (var typeCondition in typeConditions)
            {
                if (MeetsTypeAndStereoTypeCondition(session, contextProjectOrOrganization,
                        contextEntityOrWrapperTypeFullName, contextStereoType, typeCondition))
                {
                    // For visibility, it's enough that the Query satisfies one type condition
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The type part must equal the context type name exactly (ordinal, case-sensitive) before
        /// the stereotype part is considered.
        /// </summary>
        private static bool MeetsTypeAndStereoTypeCondition(RiaSession session,
            IElement? context, string contextEntityOrWrapperTypeFullName,
            IStereoType? contextStereoType, string queryCondition)
        {
            // An empty condition accepts any type and any stereotype.
            if (queryCondition.Length == 0)
            {
                // All types with all StereoTypes
                return true;
            }

            var typeAndStereoTypeCondition = queryCondition.Split(TypeConditionSplitChars);

            if (typeAndStereoTypeCondition.Length == 0)
            {
                return false;
            }

            // The first segment is compared with the full type name, so a short or namespace-less
            // name never matches.
            if (typeAndStereoTypeCondition[0] != contextEntityOrWrapperTypeFullName)
            {
                // A different type
                return false;
            }

            // Example: "N.Artifact" with a matching type passes, whatever the query's stereotype
            // is.
            if (typeAndStereoTypeCondition.Length == 1)
            {
                // All types with all stereotypes
                return true;
            }

            // Only the segment after the first '|' is used; any later segments are ignored.
            return MeetsStereoTypeCondition(session, context, contextEntityOrWrapperTypeFullName, contextStereoType, typeAndStereoTypeCondition[1]);
        }

        private static bool MeetsStereoTypeCondition(RiaSession session, IElement? context, string contextEntityOrWrapperTypeFullName, IStereoType? contextStereoType, string stereoTypeCondition)
        {
            // Checked before the type filter, so "N.Project|" with a blank stereotype gives false
            // even for types that otherwise ignore stereotypes.
            if (string.IsNullOrWhiteSpace(stereoTypeCondition))
            {
                return false;
            }

            // Only specify StereoType on Correspondence and Artifact
            if ((contextEntityOrWrapperTypeFullName != typeof(Artifact).FullName)
                && (contextEntityOrWrapperTypeFullName != typeof(ArtifactRelationship).FullName))
            {
                // Any type other than Artifact or ArtifactRelationship passes once its type name
                // matches.
                return true;
            }

            // Determine if the StereoType is a valid stereo type of input context. No need to calculate this every time.
            var queryStereoType = GetContextStereoType(session, context, stereoTypeCondition);

            // The name does not resolve in the owning context.
            if (queryStereoType == null)
            {
                // Type and Stereotype mismatch therefore query not visible
                return false;
            }

            // The resolved stereotype must equal the query's own context stereotype; a query
            // without a context stereotype fails.
            return contextStereoType != null && queryStereoType.Equals(contextStereoType);
        }

        /// <summary>
        /// Resolves a stereotype name in the project or organization returned by GetContext for
        /// contextElement. Results, including null, are cached per session under
        /// "{contextId}_{name}".
        /// </summary>
        private static IStereoType? GetContextStereoType(RiaSession session, IElement contextElement, string contextStereoTypeName)
        {
            #region Extended session data initialization

            // The dictionary is created once per session and stored before first use, so later
            // additions land in the stored instance.
            if (!session.TryGetExtendedSessionData(StereoTypeCacheSessionKey, out IDictionary<string, IStereoType?>? stereoTypeByStereoTypeHidDictionary))
            {
                stereoTypeByStereoTypeHidDictionary = new Dictionary<string, IStereoType?>();
                session.SetExtendedSessionData(StereoTypeCacheSessionKey, stereoTypeByStereoTypeHidDictionary);
            }

            #endregion

            // The callers pass an owner that was already resolved, and GetContext is applied to it
            // again; its result sets both the cache key and the lookup.
            var context = session.GetContext(contextElement);

            if (context == null)
            {
                return null;
            }

            // Example: context id 7 and name "S" give the key "7_S".
            var key = $"{context!.Id}_{contextStereoTypeName}";

            // A cached null is returned as null, so a name missing from a context is resolved only
            // once per session.
            if (stereoTypeByStereoTypeHidDictionary!.ContainsKey(key))
            {
                return stereoTypeByStereoTypeHidDictionary[key];
            }


            // Projects and organizations each resolve the name through their own
            // GetStereoTypeByName extension.
            if (context is Project project)
            {
                var stereoTypeForProject = project.GetStereoTypeByName(session, contextStereoTypeName);

                stereoTypeByStereoTypeHidDictionary[key] = stereoTypeForProject;

                return stereoTypeForProject;
            }
            else if (context is Organization organization)
            {
                var stereoTypeForOrganization = organization.GetStereoTypeByName(session, contextStereoTypeName);

                stereoTypeByStereoTypeHidDictionary[key] = stereoTypeForOrganization;

                return stereoTypeForOrganization;
            }
            else
            {
                // Any other kind of context throws, and nothing is cached for it.
                throw new Exception("StereoType " + contextStereoTypeName + " does not exist.");
            }
        }
    }
}
