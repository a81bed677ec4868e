/*
 * Keeps a per-session cache that maps a stereotype id to the patterns offered for that stereotype
 * in the insert command menu, and reads patterns from it. The dictionary is stored once in the RIA
 * session's extended session data under a fixed key. The first read through
 * GetContextPatternCommandsFromCache builds it with InitContextPatternCommandsCache. Building
 * combines filtered single-stereotype patterns with extension patterns. Both go through
 * InitOrAddStereoTypePattern, which creates each list on first use and drops duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.DataObjects;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.CommandsCache
{
    internal static class PatternCommandsService
    {
        #region fields 

        /// <summary>
        /// The only key under which the cache lives in the session, so one session holds a single
        /// cache whatever context element later calls pass.
        /// </summary>
        private const string ExtendedSessionDataKey = @"PatternCommandCache";

        #endregion

        #region public methods

        /// <summary>
        /// Gets the available patterns for the insert directly command menu. If the cache is not built, it is built
        /// first.
        /// </summary>
        /// <param name="contextStereoType">The context element stereo type.</param>
        /// <param name="riaSession">The RIA session.</param>
        /// <param name="contextProjectOrOrganization">The context element.</param>
        /// <returns>Empty collection if contextStereoType or contextProjectOrOrganization is null; otherwise collection of patterns.</returns>
        /// <exception cref="ArgumentNullException">riaSession is null.</exception>
        public static IList<Pattern> GetAvailablePatternCommandsFromCache(this IStereoType contextStereoType,
            RiaSession riaSession, IElement contextProjectOrOrganization)
        {
            if (riaSession == null)
            {
                throw new ArgumentNullException("riaSession");
            }

            if (contextStereoType == null)
            {
                return new List<Pattern>();
            }

            if (contextProjectOrOrganization == null)
            {
                return new List<Pattern>();
            }

            // get patterns from cache
            IList<Pattern> patterns;
            // A found list is the cached list itself, so changes made by a caller show up in later
            // lookups. A stereotype id with no entry gets a fresh empty list instead.
            return GetContextPatternCommandsFromCache(riaSession, contextProjectOrOrganization)
                .TryGetValue(contextStereoType.Id, out patterns)
                ? patterns
                : new List<Pattern>();
        }
        
        public static IDictionary<long, IList<Pattern>> GetContextPatternCommandsFromCache(RiaSession riaSession, IElement contextProjectOrOrganization)
        {
            if (riaSession == null) {
                throw new ArgumentNullException("riaSession");
            }

            if (contextProjectOrOrganization == null) {
                return new Dictionary<long, IList<Pattern>>();
            }

            IDictionary<long, IList<Pattern>> contextPatternCommands;

            // When a cache is already stored it is returned as is, even if it was built for a
            // different project or organization than contextProjectOrOrganization.
            if (!riaSession.TryGetExtendedSessionData(ExtendedSessionDataKey, out contextPatternCommands)) {
                contextPatternCommands = InitContextPatternCommandsCache(riaSession, contextProjectOrOrganization);
            }

            return contextPatternCommands;
        }


        public static IDictionary<long, IList<Pattern>> InitContextPatternCommandsCache(this RiaSession riaSession, IElement contextProjectOrOrganization)
        {
            if (riaSession == null) {
                throw new ArgumentNullException("riaSession");
            }

            if (contextProjectOrOrganization == null)
            {
                return new Dictionary<long, IList<Pattern>>();
            }

            // get patterns for the active project or org
            IDictionary<long, IList<Pattern>> patterns;
            // An existing cache is left untouched, and this call then returns a new empty
            // dictionary rather than the stored one.
            if (riaSession.TryGetExtendedSessionData(ExtendedSessionDataKey, out patterns))
            {
                return new Dictionary<long, IList<Pattern>>();
            }

            var singleStereoTypePatterns = PatternExtensions.GetContextPatterns(riaSession, contextProjectOrOrganization, true);

            var extensionPatterns = PatternExtensions.GetContextExtensionPatternInfos(riaSession, contextProjectOrOrganization, true);

            var stereoTypeToPatternCache = new Dictionary<long, IList<Pattern>>();
            
            // set the cache into riaSession extended session data for future queries
            riaSession.SetExtendedSessionData(ExtendedSessionDataKey, stereoTypeToPatternCache);

            // add single stereotype patterns
            foreach (var singleStereoTypePattern in singleStereoTypePatterns)
            {
                // add top level patterns that are valid refinements
                if (singleStereoTypePattern.ApplyCommandIsTopLevelCommandInContextMenu 
                    && singleStereoTypePattern.IsValidRefinementPattern())
                {
                    // Only patterns that are top-level context-menu commands with a non-null
                    // context stereotype and a Refinement or RecursiveRefinement kind are kept,
                    // each under its own ContextStereoType.Id.
                    InitOrAddStereoTypePattern(stereoTypeToPatternCache, singleStereoTypePattern);
                }
            }

            // add multi stereo type patterns
            foreach (var extensionPattern in extensionPatterns)
            {
                // Extension patterns are not filtered. Each is loaded by its PatternId and filed
                // under the extension's ContextElementStereoTypeId, so one pattern can appear
                // under several stereotype ids.
                var pattern = EntityService.QueryEntity<Pattern>(riaSession, extensionPattern.PatternId);
                InitOrAddStereoTypePattern(stereoTypeToPatternCache, pattern, extensionPattern.ContextElementStereoTypeId);
            }

            return stereoTypeToPatternCache;
        }


        #endregion

        #region private methods

        /// <summary>
        /// Files the pattern under its own context stereotype. A pattern without one is skipped
        /// silently.
        /// </summary>
        private static void InitOrAddStereoTypePattern(IDictionary<long, IList<Pattern>> stereoTypeIdToPatternCollection, Pattern pattern)
        {
            if (pattern.ContextStereoType == null)
            {
                return;
            }

            InitOrAddStereoTypePattern(stereoTypeIdToPatternCollection, pattern, pattern.ContextStereoType.Id);
        }

        private static void InitOrAddStereoTypePattern(IDictionary<long, IList<Pattern>> stereoTypeIdToPatternCollection, Pattern pattern, long stereoTypeId)
        {
            IList<Pattern> patterns;
            // The list for a stereotype is created and registered on first use, so lookups never
            // find an id mapped to null.
            if (!stereoTypeIdToPatternCollection.TryGetValue(stereoTypeId, out patterns))
            {
                patterns = new List<Pattern>();
                stereoTypeIdToPatternCollection.Add(stereoTypeId, patterns);
            }

            // Skips a pattern already in the list, so adding pattern P under id 5 twice leaves
            // [P]. The Count check avoids calling Contains on an empty list.
            if (patterns.Count > 0 && patterns.Contains(pattern))
            {
                return;
            }

            patterns.Add(pattern);
        }

        private static bool IsValidRefinementPattern(this Pattern pattern)
        {
            if (pattern.ContextStereoType == null)
            {
                return false;
            }

            // Any kind other than the two refinement kinds, or a missing context stereotype,
            // excludes the pattern from the single-stereotype part of the cache.
            return pattern.PatternKind == PatternKind.Refinement ||
                   pattern.PatternKind == PatternKind.RecursiveRefinement;
        }

        #endregion
    }
}
