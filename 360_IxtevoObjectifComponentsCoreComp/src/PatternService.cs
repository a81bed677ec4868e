/*
 * Answers two pattern queries for a context element, each picked by an operation id. Both return a
 * SimpleElementsViewData that lists the patterns available to the element, each with its entity id
 * and name, after filtering them by pattern kind. A context that is not an element returns null.
 * So does an Activity whose kind is not Actor.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary>
    /// Provides Functionality for managing Patterns
    /// </summary>
    public class PatternService : IModelService
    {
        #region IModelService implementation

        /// <summary>
        /// Operation ids are matched exactly and are case-sensitive; any other id throws an
        /// Exception that names the id.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;

            if ("GetAllRefinePatternsForContext" == operationId)
            {
                viewData = GetAllRefinePatternsForContext(session, contextEntity, inputViewDatas, filter);
            }
            else if ("GetAllPatternsForContext" == operationId)
            {
                viewData = GetAllPatternsForContext(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return viewData;
        }

        #endregion

        /// <summary>
        /// Returns all Refine Patterns for a certain context
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData GetAllRefinePatternsForContext(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Refinement only: pure refinements and combined refinement-and-extension patterns are
            // listed, pure extensions are skipped.
            return InternalGetAllPatternsForContext(session, contextEntity, true, false);
        }

        /// <summary>
        /// Returns all Patterns for a certain context
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData GetAllPatternsForContext(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Both flags are set, so all three pattern kinds are listed.
            return InternalGetAllPatternsForContext(session, contextEntity, true, true);
        }

        private ViewData InternalGetAllPatternsForContext(RiaSession session, object contextEntity, bool queryRefinement,
            bool queryExtension)
        {
            // TryCastToIElement decides whether the context counts as an element; when it fails
            // the result is null rather than an empty list.
            if (!contextEntity.TryCastToIElement(out var element))
            {
                return null;
            }

            var viewData = new SimpleElementsViewData();
            viewData.Elements = new RiaFramework.RiaViewData.ViewDataCollection<SimpleElementViewData>();
            // A non-Actor Activity returns null and the view data built above is discarded.
            if (contextEntity is Activity activity && ActivityKind.Actor != activity.ActivityKind)
            {
                return null;
            }

            foreach (var pattern in element.GetAvailablePatterns(session))
            {
                // Each pattern is kept only if its kind matches a requested flag; for example, a
                // pure Extension pattern is skipped when only refinements are requested.
                switch (pattern.PatternKind)
                {
                    case PatternKind.Extension:
                        if (!queryExtension)
                        {
                            continue;
                        }

                        break;
                    case PatternKind.Refinement:
                        if (!queryRefinement)
                        {
                            continue;
                        }

                        break;
                    // A combined pattern is kept when either flag is set.
                    case PatternKind.RefinementAndExtention:
                        if (!queryExtension && !queryRefinement)
                        {
                            continue;
                        }

                        break;
                    default:
                        // Any other pattern kind is never listed.
                        continue;
                }

                var svd = new SimpleElementViewData()
                {
                    EntityId = EntityService.GetEntityId(session, pattern),
                    Name = pattern.Name
                };
                // Each listed pattern is exposed with read access only.
                svd.EntityId.ElementAccessKind = RiaFramework.RiaAccessScopes.AccessKind.Read;
                viewData.Elements.Items.Add(svd);
            }

            return viewData;
        }
    }
}
